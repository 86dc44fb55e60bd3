using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The magic workshop's settings from "text/magicWorkShopCfg": jewels (id, type, level,
    /// effect), the model categories a jewel's effect shows on, and the handbook's sample cloth
    /// for each sex (0 a boy).
    /// </summary>
    public class MagicWorkShopConfig : ITextBase
    {
        static MagicWorkShopConfig s_Instance;
        Dictionary<int, JewelData> m_Jewels = new Dictionary<int, JewelData>();
        List<int> m_Categories = new List<int>();
        Dictionary<int, int> m_HandbookCloths = new Dictionary<int, int>();

        public static MagicWorkShopConfig GetInstance()
        {
            return s_Instance ?? (s_Instance = new MagicWorkShopConfig());
        }

        MagicWorkShopConfig()
        {
            PushTask("text/magicWorkShopCfg");
        }

        public JewelData GetJewelDataByJewId(int jewelId)
        {
            JewelData data;
            return m_Jewels.TryGetValue(jewelId, out data) ? data : null;
        }

        // 0 for an id that is no jewel (nothing embedded).
        public int GetJevelLevelById(int jewelId)
        {
            JewelData data = GetJewelDataByJewId(jewelId);
            return null != data ? data.Level : 0;
        }

        // The jewels of a type by level: index 0 is level 1.
        public JewelData GetJewelEffectByTypeAndIndex(int type, int index)
        {
            foreach (JewelData data in m_Jewels.Values)
            {
                if (data.Type == type && data.Level == index + 1)
                {
                    return data;
                }
            }
            return null;
        }

        public List<int> GetCategoryList()
        {
            return m_Categories;
        }

        public int GetHandbookShowClothIdBySex(int sex)
        {
            int cloth;
            return m_HandbookCloths.TryGetValue(sex, out cloth) ? cloth : 0;
        }

        public override void Clear()
        {
            m_Jewels.Clear();
            m_Categories.Clear();
            m_HandbookCloths.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (null == element)
                {
                    continue;
                }
                switch (element.Name)
                {
                    case "jewel":
                        JewelData data = new JewelData();
                        data.JewelId = CMiscHelp.GetXmlElemInt(element, "id", 0);
                        data.Type = CMiscHelp.GetXmlElemInt(element, "type", 0);
                        data.Level = CMiscHelp.GetXmlElemInt(element, "level", 0);
                        data.EffectNme = CMiscHelp.GetXmlElemString(element, "effect", "");
                        m_Jewels[data.JewelId] = data;
                        break;
                    case "category":
                        m_Categories.Add(CMiscHelp.GetXmlElemInt(element, "id", 0));
                        break;
                    case "handbook":
                        m_HandbookCloths[CMiscHelp.GetXmlElemInt(element, "sex", 0)] = CMiscHelp.GetXmlElemInt(element, "cloth", 0);
                        break;
                }
            }
            return true;
        }
    }
}
