/*
 * Holds two lookup tables for shop items: static per-item settings parsed from an XML text (name,
 * quality, fashion star, gem-embedding flag) keyed by id, and a pool of GoodsConfig records built
 * from CShopItemData and keyed by the server item id. The single instance comes from GetInstance.
 * Its private constructor creates both dictionaries and passes the resource path to PushTask from
 * the ITextBase base, and OnLoad fills the static table from the text it receives. For unknown ids
 * the getters fall back to an empty name, DEFAULT quality, zero or false, and GetName and
 * CanEmbed_Gem consult the static table only for ids that CShopManager.IsClothing accepts.
 */
using System.Collections.Generic;
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    public class CShopConfig : ITextBase
    {
        /// <summary>
        /// Static settings for one item id; OnLoad creates one instance for each XML node it
        /// accepts.
        /// </summary>
        public class StaticConfigUnit
        {
            public string Name;
            public ItemQuality QualityLevel; //品质 1白2蓝3紫 
            public int FashionStar;          //时尚星级
            public int CanEmbed_gem;         //标记是否可以镶嵌宝石 0不可以，1可以

            public StaticConfigUnit()
            {
                Name = "";
                QualityLevel = ItemQuality.DEFAULT;
                FashionStar = 0;
                CanEmbed_gem = 0;
            }
        }

        //缓存的商品信息
        public class GoodsConfig
        {
            public int _modelId;           //item的模型ID
            public int _price;             //价格以万点点为单位
            public int _diamond;           //魔魂
            public int _valid;             //有效期（秒为单位）
            public int _fashion;           //该道具增加的时尚值
            public ItemTag _tag;           //是否打折中
            public int _amount;            //叠加数量
            public bool _onlyForVip;       //只对VIP开放
            public int _buyLimited;        //0是可以多个的，1只能最多一个的物品
            public ItemQuality _qualityLevel;//品质颜色
            public int _permanentCoinPrise;//超值永久性的价钱
            public int _permanentDiamondPrise;//超值永久性道具 魔魂的价钱
            public int _canBeUseBindDiamond; //是否可以用绑定的魔魂购买
            public int DeductBindDiamond;    //[保存折扣商品的绑定魔魂数量]
            public float DisCount;           //[折扣力度，目前只有赠品专区用到]

            /// <summary>
            /// Copies each argument into the matching field; _amount is not a parameter and always
            /// starts at 1, whatever the source item's itemAmount is.
            /// </summary>
            public GoodsConfig(int modelId, int price, int diamond, int valid,
                    int fashion, ItemTag tag, bool onlyVip, int buyLimited, ItemQuality
                    level, int permanentCoinPrise, int permanentDiamondPrise, int 
                    canBeUseBindDiamond,int deductBindDiamond,float disCount)
            {
                _modelId = modelId;
                _price = price;
                _diamond = diamond;
                _valid = valid;
                _fashion = fashion;
                _tag = tag;
                _amount = 1;
                _onlyForVip = onlyVip;
                _buyLimited = buyLimited;
                _qualityLevel = level;
                _permanentCoinPrise = permanentCoinPrise;
                _permanentDiamondPrise = permanentDiamondPrise;
                _canBeUseBindDiamond = canBeUseBindDiamond;
                DeductBindDiamond = deductBindDiamond;
                DisCount = disCount;
            }
        }

        /// <summary>
        /// Goods records keyed by CShopItemData.itemServerID and filled only by AddGoodsConfig;
        /// Clear leaves this table untouched.
        /// </summary>
        private Dictionary<int, GoodsConfig> m_goodsPool;
        /// <summary>
        /// Static settings keyed by the XML id, filled by OnLoad and emptied by Clear.
        /// </summary>
        private Dictionary<int, StaticConfigUnit> m_Diction;
        private static CShopConfig s_Instance;

        /// <summary>
        /// Lazily creates the single instance on first call; the static table stays empty until
        /// OnLoad has filled it.
        /// </summary>
        public static CShopConfig GetInstance()
        {
            if (s_Instance != null)
                return s_Instance;

            s_Instance = new CShopConfig();
            return s_Instance;
        }

        /// <summary>
        /// 获得时尚星级
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetFashionStarValue(int id)
        {
            StaticConfigUnit unit = null;
            // TryGetValue leaves unit null on a miss, and a stored null is also treated as
            // missing, so unknown ids yield 0.
            if (m_Diction.TryGetValue(id, out unit) && unit != null)
                return unit.FashionStar;

            return 0;
        }

        /// <summary>
        /// 获得时尚品质
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ItemQuality GetQualityLevel(int id)
        {
            StaticConfigUnit unit = null;
            if (m_Diction.TryGetValue(id, out unit) && unit != null)
                return unit.QualityLevel;

            return ItemQuality.DEFAULT;
        }

        /// <summary>
        /// Clothing ids are answered from the static table, giving an empty string when absent; all
        /// other ids read the "name" field of the local property from CPropManager, which is also
        /// empty when that property is missing.
        /// </summary>
        public string GetName(int id)
        {
            if (CShopManager.IsClothing(id))
            {
                StaticConfigUnit unit = null;
                if (m_Diction.TryGetValue(id, out unit) && null != unit)
                    return unit.Name;
                else
                    return string.Empty;
            }
            CDataProperty localPropItem = CPropManager.GetLocalProperty(id);
            if (localPropItem != null)
                return localPropItem.GetWideStr("name", "");
            else
                return "";
        }

        /// <summary>
        /// True only for a clothing id whose static entry exists and has CanEmbed_gem equal to 1;
        /// any other stored value, such as 2, counts as not embeddable.
        /// </summary>
        public bool CanEmbed_Gem(int configId)
        {
            bool isCan = false;
            if (CShopManager.IsClothing(configId))
            {
                StaticConfigUnit unit = null;
                
                if (m_Diction.TryGetValue(configId, out unit) && unit != null)
                {
                    if (unit.CanEmbed_gem == 1)
                    {
                        isCan = true;
                    }
                    else
                    {
                        isCan = false;
                    }

                    return isCan;
                }
                else
                    return false;
            }
            else
                return false;
        }

        private CShopConfig()
        {
            m_Diction = new Dictionary<int, StaticConfigUnit>();
            m_goodsPool = new Dictionary<int, GoodsConfig>();
            PushTask("text/shopCfg", 0);
        }

        /// <summary>
        /// Empties only the static table; the goods pool keeps its records.
        /// </summary>
        public override void Clear()
        {
            if (m_Diction != null)
                m_Diction.Clear();
        }

        /// <summary>
        /// Each child of the first root node becomes one entry when its "id" value is positive; a
        /// missing id defaults to -1 and is skipped, and a repeated id overwrites the earlier
        /// entry. Any exception, including one from a missing root node, makes the load return
        /// false, but entries stored before the failure stay in the table.
        /// </summary>
        protected override bool OnLoad(string loadedObj, int UnUsed)
        {
            try
            {
                ZaldaDor.Framework.XML.DMXmlDocument doc = ZaldaDor.Framework.XML.DMXmlDocument.LoadXml(loadedObj);
                loadedObj = null;
                if (doc == null)
                    return false;

                ZaldaDor.Framework.XML.DMXmlNode rootNode = doc.FirstChild;
                ZaldaDor.Framework.XML.DMXmlNodeList nodeList = rootNode.ChildNodes;
                if (nodeList == null)
                    return false;

                ZaldaDor.Framework.XML.DMXmlNode xmlNode;
                for (int i = 0; i < nodeList.Count; i++)
                {
                    xmlNode = nodeList.Item(i);
                    int id = ZaldaDor.Framework.Misc.CMiscHelp.GetXmlElemInt(xmlNode, "id", -1);
                    if (id > 0)
                    {
                        StaticConfigUnit unit = new StaticConfigUnit();
                        unit.Name = xmlNode.GetAttribute("name");
                        // A missing "level" becomes 1 cast to ItemQuality; missing "fashion" and
                        // "Embed_gem" become 0.
                        unit.QualityLevel = (ItemQuality)ZaldaDor.Framework.Misc.CMiscHelp.GetXmlElemInt(xmlNode, "level", 1);
                        unit.FashionStar = ZaldaDor.Framework.Misc.CMiscHelp.GetXmlElemInt(xmlNode, "fashion", 0);
                        unit.CanEmbed_gem = ZaldaDor.Framework.Misc.CMiscHelp.GetXmlElemInt(xmlNode, "Embed_gem", 0);
                        m_Diction[id] = unit;
                    }
                }
                return true;
            }
            catch  
            {
            }
            return false;
        }

        /// <summary>
        /// Builds a GoodsConfig from the item and stores it under itemServerID, replacing any
        /// earlier record with the same server id.
        /// </summary>
        public void AddGoodsConfig(CShopItemData itemPtr)
        {
            m_goodsPool[itemPtr.itemServerID] = new GoodsConfig(
                itemPtr.modelID,
                itemPtr.itemPrice,
                itemPtr.itemDiamond,
                itemPtr.itemLife,
                itemPtr.itemFashion,
                itemPtr.itemTag,
                itemPtr.itemVip,
                itemPtr.buyLimited,
                itemPtr.qualityLevel,
                itemPtr.permanentCoinPrise,
                itemPtr.permanentDiamondPrise,
                itemPtr.CanBuyUseBindDiamond,
                itemPtr.DeductBindDiamond,
                itemPtr.DisCount);
        }

        /// <summary>
        /// configId must be the server item id used as the key by AddGoodsConfig; returns null when
        /// nothing was added under it.
        /// </summary>
        public GoodsConfig GetGoodsConfig(int configId)
        {
            GoodsConfig pItem = null;
            if (m_goodsPool.TryGetValue(configId, out pItem))
                return pItem;

            return null;
        }
    }
}
