/*
 * Models crafting recipes and tracks the compose and decompose screen state. CFragment describes
 * one material by config id and looks up its owned count, icon and name from other managers on
 * each read. CFormula holds an ordered list of fragment and required-count pairs plus a fee and a
 * target id. CFragmentManager is a lazily created singleton caching formula lists by id: a cache
 * miss sends a request, marks the id as in progress in m_TaskController and returns null, and
 * AddFormula later stores the reply and clears the mark. It also keeps the selected print,
 * fragment and equip ids and the chosen compose count.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Task;
using System;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 图纸碎片信息类
    /// </summary>
    public class CFragment
    {
        private int m_ConfigID;
        private FragmentFixedType m_FixedType;      // 是否是当前显示的配方
        private ItemQuality m_Quality;              // 获取物品颜色品
        private int m_Validation;               // 物品开启等级
        private bool m_IsBlueprint;                 // 物品是否为图纸

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CFragment()
            : this(0, 999)
        {

        }

        /// <summary>
        /// 特定构造函数
        /// </summary>
        /// <param name="configID">物品ID</param>
        public CFragment(int configID)
            : this(configID, 999)
        {
        }

        /// <summary>
        /// The shorter constructors chain here with validation 999; FixedType starts at
        /// FragmentFixedType.Count and Quality at ItemQuality.DEFAULT until set.
        /// </summary>
        public CFragment(int configID, int validation)
        {
            /** 碎片ID
           * */
            ConfigID = configID;

            /** 碎片作为配方时状态
             * */
            FixedType = FragmentFixedType.Count;

            /** 碎片颜色：
             * */
            Quality = ItemQuality.DEFAULT;

            /** 物品开启等级
             * */
            Validation = validation;

            /** 物品是否为图纸图样
             * */
            IsBlueprint = false;
        }

        /// <summary>
        /// 物品拥有数量
        /// </summary>
        public int Count
        {
            // Not stored: each read asks CPropManager for the current amount of ConfigID, so the
            // value can differ between two reads.
            get
            {
                /** 获取某个物品的总数
                 * */
                return CPropManager.GetInstance().GetPropAmount(ConfigID);
            }
        }

        /// <summary>
        /// 碎片物品图片素材路径
        /// </summary>
        public string IconPath
        {
            get
            {
                /** 读取商城表，头像路径
                 * */
                string resName = CShopManager.GetIconPath(ConfigID);

                return resName;
            }
        }

        /// <summary>
        /// 物品名
        /// </summary>
        public string Name
        {
            get
            {
                return CPropManager.GetName(ConfigID);
            }
        }

        /// <summary>
        /// 返还时时装星数
        /// </summary>
        public int FashionStarCount
        {
            // Returns 0 for every fragment.
            get
            {
                return 0;
            }
        }

        /** 物品配置ID
         * */
        public int ConfigID
        {
            get
            {
                return m_ConfigID;
            }

            set
            {
                m_ConfigID = value;
            }
        }

        public FragmentFixedType FixedType
        {
            get
            {
                return m_FixedType;
            }

            set
            {
                m_FixedType = value;
            }
        }

        public ItemQuality Quality
        {
            get
            {
                return m_Quality;
            }

            set
            {
                m_Quality = value;
            }
        }

        public int Validation
        {
            get
            {
                return m_Validation;
            }

            set
            {
                m_Validation = value;
            }
        }

        public bool IsBlueprint
        {
            get
            {
                return m_IsBlueprint;
            }

            set
            {
                m_IsBlueprint = value;
            }
        }
    }

    /// <summary>
    /// A recipe: fragments with their required counts in insertion order, the fee currency and
    /// amount, and the target item id.
    /// </summary>
    public class CFormula
    {
        /// <summary>
        /// 碎片列表
        /// </summary>
        private List<KeyValuePair<CFragment, int>> m_FragmentList;

        /// <summary>
        /// 金钱类型
        /// </summary>
        private enumCurrencyType m_FeeType;

        /// <summary>
        /// 金钱数量
        /// </summary>
        private int m_FeeCount;

        /// <summary>
        /// 目标品ID
        /// </summary>
        private int m_TargetItemID;

        /// <summary>
        /// TargetItemID is -1 and FeeType is enumCurrencyType.COUNT until they are set.
        /// </summary>
        public CFormula()
            : this(-1)
        {
        }

        public CFormula(int targetItemID)
        {
            m_FragmentList = new List<KeyValuePair<CFragment, int>>();
            m_FeeType = enumCurrencyType.COUNT;
            m_FeeCount = 0;

            m_TargetItemID = targetItemID;
        }

        /// <summary>
        /// 添加碎片信息和碎片所需数量，碎片将按添加顺序存储
        /// </summary>
        /// <param name="info">碎片信息</param>
        /// <param name="needCount">碎片需求量</param>
        public void AddFragment(CFragment info, int needCount)
        {
            // A null fragment is dropped without error. Duplicate config ids are kept, and ID
            // lookups then find only the first.
            if (info == null)
            {
                /** 失败方式(1)
                 * */
                return;
            }

            m_FragmentList.Add(new KeyValuePair<CFragment, int>(info, needCount));
        }

        /// <summary>
        /// 将按添加顺序获取碎片信息
        /// </summary>
        /// <param name="index">碎片信息索引</param>
        /// <returns>碎片信息</returns>
        public CFragment GetFragmentByIndex(int index)
        {
            // An out-of-range index gives null here and 0 from GetNeedCountByIndex, because
            // _GetPairByIndex returns an empty pair.
            return _GetPairByIndex(index).Key;
        }

        /// <summary>
        /// 获取碎片信息通过碎片ID
        /// </summary>
        /// <param name="configID">碎片ID</param>
        /// <returns>碎片信息</returns>
        public CFragment GetFregmentByID(int configID)
        {
            return _GetPairByID(configID).Key;
        }

        /// <summary>
        /// 按添加顺序获取碎片所需数量
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns>碎片所需的数量</returns>
        public int GetNeedCountByIndex(int index)
        {
            return _GetPairByIndex(index).Value;
        }

        /// <summary>
        /// 获取碎片所需数量
        /// </summary>
        /// <param name="configID">碎片ID</param>
        /// <returns>碎片所需的数量</returns>
        public int GetNeedCountByID(int configID)
        {
            return _GetPairByID(configID).Value;
        }

        /// <summary>
        /// 当前配方可用性状态(输出配方的话需要专用接口)
        /// </summary>
        /// <returns>是否可用</returns>
        public bool IsValid()
        {
            // A formula counts as valid once it holds at least one fragment; fee and target are
            // not checked.
            if (FragmentCount <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 合成所需的金币类型
        /// </summary>
        public enumCurrencyType FeeType
        {
            get
            {
                return m_FeeType;
            }

            set
            {
                m_FeeType = value;
            }
        }

        /// <summary>
        /// 合成所需要的金币数量
        /// </summary>
        public int FeeCount
        {
            get
            {
                return m_FeeCount;
            }

            set
            {
                m_FeeCount = value;
            }
        }

        /// <summary>
        /// 合成物品ID
        /// </summary>
        public int TargetItemID
        {
            get
            {
                return m_TargetItemID;
            }

            set
            {
                m_TargetItemID = value;
            }
        }

        /// <summary>
        /// 获取公式内碎片的数量
        /// </summary>
        public int FragmentCount
        {
            get
            {
                if (m_FragmentList == null)
                {
                    return 0;
                }

                return m_FragmentList.Count;
            }
        }

        /// <summary>
        /// 索引是否合法
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns>是否合法</returns>
        private bool _IsValidIndex(int index)
        {
            if (index < 0 || index >= m_FragmentList.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Missing entries come back as a (null, 0) pair rather than an exception, and the public
        /// getters pass that straight through.
        /// </summary>
        private KeyValuePair<CFragment, int> _GetPairByIndex(int index)
        {
            if (!_IsValidIndex(index))
            {
                return new KeyValuePair<CFragment, int>(null, 0);
            }
               
            return m_FragmentList[index];
        }

        /// <summary>
        /// Linear search by ConfigID that returns the first match, e.g. pairs (A,2), (B,5), (A,1)
        /// searched for A's id give (A,2).
        /// </summary>
        private KeyValuePair<CFragment, int> _GetPairByID(int configID)
        {
            for (int i = 0, count = m_FragmentList.Count; i < count; ++i)
            {
                if (m_FragmentList[i].Key.ConfigID == configID)
                {
                    return m_FragmentList[i];
                }
            }

            return new KeyValuePair<CFragment, int>(null, 0);
        }
    }

    public class CFragmentManager
    {
        /// <summary>
        /// Tracks ids whose formula request is outstanding, so the same id is not requested again
        /// until AddFormula removes it.
        /// </summary>
        private ITaskBase<int> m_TaskController;
        /// <summary>
        /// Formula lists keyed by the id they were requested under; the first list stored for an id
        /// is kept.
        /// </summary>
        private Dictionary<int, List<CFormula>> m_FormulaList;

        private bool m_IsNeedRefreshAll;
        private int m_SelectedPrintID;
        private int m_SelectedPrintBarID;
        private int m_LastSelectedPrintID;
        private int m_SelectedFragmentID;
        private int m_SelectedFragmentBarID;
        private bool m_IsComposeFormulaReceived;

        private int m_FragmentUpdateCount;
        private int m_LastFragmentUpdateCount;
        private bool m_IsNeedRefreshUpdate;

        private int m_SelectedEquipID;
        private int m_SelectedEquipBarID;
        private int m_LastSelectedEquipID;
        private bool m_IsDecomposeFormulaReceived;

        /// <summary>
        /// Ids present in this dictionary are left out of RequestComposeMultiFormula.
        /// </summary>
        private Dictionary<int, int> m_ClothFragmentData;

        static CFragmentManager s_Instance;
        public static CFragmentManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CFragmentManager();
            }

            return s_Instance;
        }

        /// <summary>
        /// All selection ids start at -1 and IsNeedRefreshUpdate starts true; the other flags start
        /// false.
        /// </summary>
        private CFragmentManager()
        {
            m_TaskController = new ITaskBase<int>();
            m_FormulaList = new Dictionary<int, List<CFormula>>();

            m_ClothFragmentData = new Dictionary<int, int>();

            m_IsNeedRefreshAll = false;
            m_SelectedPrintID = -1;             // 当前选中图纸ID，-1为无选中
            m_SelectedPrintBarID = -1;             // 当前选中图纸的背包中ID
            m_LastSelectedPrintID = -1;             // 上一次选中的图纸ID，-1为无选中
            m_SelectedFragmentID = -1;          // 当前选中碎片的ID
            m_SelectedFragmentBarID = -1;          // 当前选配方后，选中的合成品在背包中的BarID
            m_IsComposeFormulaReceived = false;         // 是否已经收到服务器的配方信息反馈

            m_FragmentUpdateCount = -1;         // 配方的选中合成数
            m_LastFragmentUpdateCount = -1;         // 上一次配方的选中合成数
            m_IsNeedRefreshUpdate = true;

            m_SelectedEquipID = -1;         // 当前选中合成品的ID，-1为无选中
            m_SelectedEquipBarID = -1;          // 当前选中合成品的背包ID
            m_LastSelectedEquipID = -1;         // 上一次选中的合成品ID，-1为无选中
            m_IsDecomposeFormulaReceived = false;       // 是否已经收到服务器的分解配方信息反馈
        }

        /// <summary>
        /// 获取配方信息
        /// </summary>
        /// <param name="destID">物品ID</param>
        /// <param name="isDecompose">是否是分解配方</param>
        /// <returns>配方信息列表</returns>
        public CFormula GetFormula(int destID, bool isDecompose = false)
        {
            // Returns the first formula, at index 0, for destID.
            return GetFormula(destID, 0, isDecompose);
        }

        /// <summary>
        /// destID % 1000 / 10 chooses the lookup key. Example: 12325 gives 325 / 10 = 32, not 2, so
        /// the key becomes 12335; 1025 gives 25 / 10 = 2, so 1025 itself is used.
        /// </summary>
        public CFormula GetMaterialFormula(int destID)
        {
            /** 返回材料的配方
             * */
            if ((destID % 1000 / 10) != 2)
            {
                return GetMaterialFormula(destID, 0, true);
            }
            else
            {
                return GetMaterialFormula(destID, 0, false);
            }
        }

        public CFormula GetMaterialFormula(int destID, int formulaID, bool isHeCheng)
        {
            if (destID <= 0)
            {
                return null;
            }

            List<CFormula> formulaSet = null;
            // The cache is checked under the same id the request is sent for: destID + 10 when
            // isHeCheng is true, otherwise destID itself.
            if (!m_FormulaList.TryGetValue(isHeCheng ? destID + 10 : destID, out formulaSet))
            {
                /** SINCE:0105增加材料转化和碎片数量查询
                 * */
                if (isHeCheng)
                {
                    RequestComposeFormula(destID + 10);
                }
                else
                {
                    RequestComposeFormula(destID);
                }
            }

            // On a cache miss formulaSet is still null, so the caller gets null now and must ask
            // again after the reply is stored.
            if (formulaSet == null || formulaID < 0 || formulaID >= formulaSet.Count)
            {
                return null;
            }

            return formulaSet[formulaID];
        }

        /// <summary>
        /// 获取配方信息
        /// </summary>
        /// <param name="destID">物品ID</param>
        /// <param name="formulaID">配方ID</param>
        /// <param name="isDecompose">是否是分解配方</param>
        /// <returns>配方信息列表</returns>
        public CFormula GetFormula(int destID, int formulaID, bool isDecompose)
        {
            if (destID <= 0)
            {
                return null;
            }

            List<CFormula> formulaSet = null;
            // A miss sends a request. A decompose request is keyed by SelectedEquipBarID rather
            // than destID, so that bar id must be set before calling.
            if (!m_FormulaList.TryGetValue(destID, out formulaSet))
            {
                if (isDecompose)
                {
                    RequestDecomposeFormula(this.SelectedEquipBarID);
                }
                else
                {
                    RequestComposeFormula(destID);
                }
            }

            // formulaID must fall inside the cached list, e.g. a list of two formulas accepts 0
            // and 1 only.
            if ((formulaSet == null) || (formulaID < 0) || !(formulaID < formulaSet.Count))
            {
                return null;
            }
            return formulaSet[formulaID];
        }

        /// <summary>
        /// 临时测试方法，添加配方
        /// </summary>
        /// <param name="destID">配方物品类别ID</param>
        /// <param name="formula">配方</param>
        public void AddFormula(int destID, CFormula formula)
        {
            List<CFormula> formulaSet = new List<CFormula>();
            formulaSet.Add(formula);

            AddFormula(destID, formulaSet);
        }

        /// <summary>
        /// 临时测试方法，添加配方
        /// </summary>
        /// <param name="destID">配方物品类别ID</param>
        /// <param name="formulaSet">配方集</param>
        public void AddFormula(int destID, List<CFormula> formulaSet)
        {
            // The pending mark is cleared even when the id is already cached, so a repeated reply
            // ends the request without replacing the stored list.
            m_TaskController.RemoveTask(destID);
            if (m_FormulaList.ContainsKey(destID))
            {
                return;
            }

            m_FormulaList.Add(destID, formulaSet);
        }

        /// <summary>
        /// 检查碎片是否属于某个配方的碎片
        /// </summary>
        /// <param name="destID">合成品ID</param>
        /// <param name="fragmentID">碎片ID</param>
        /// <returns>是否属于某个配方</returns>
        public bool CheckFragment(int destID, int fragmentID)
        {
            List<CFormula> formulaSet = null;
            // Only formulas already cached are checked and no request is sent, so an uncached
            // destID returns false.
            if (m_FormulaList.TryGetValue(destID, out formulaSet) && formulaSet != null)
            {
                foreach (var formula in formulaSet)
                {
                    CFragment fragment = formula.GetFregmentByID(fragmentID);
                    if (fragment != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the live dictionary; entries that callers add here change which ids
        /// RequestComposeMultiFormula sends.
        /// </summary>
        public Dictionary<int, int> GetClothFragment()
        {
            return m_ClothFragmentData;
        }

        /// <summary>
        /// 获取对应品阶的资源
        /// </summary>
        /// <param name="quality">品阶</param>
        /// <returns>对应品阶的资源</returns>
        public string SafeGetQualityResName(ItemQuality quality)
        {
            // Quality is clamped to the DEFAULT..SPECIAL range so that an out-of-range value still
            // produces an existing frame sprite name.
            int qualityT = Mathf.Clamp((int)quality, (int)ItemQuality.DEFAULT, (int)ItemQuality.SPECIAL);
            // The sprite name is the fixed prefix followed by the clamped integer value of the
            // quality.
            return "dengjikuang0" + qualityT;
        }

        /// <summary>
        /// Returns -1 while the formula is not cached (a request is sent meanwhile) and 0 when
        /// fragmentID is not part of the first formula.
        /// </summary>
        public int GetFragmentNeedCount(int destID, int fragmentID)
        {
            CFormula formula = GetFormula(destID, false);

            if (formula == null)
            {
                return -1;
            }

            return formula.GetNeedCountByID(fragmentID);
        }

        /// <summary>
        /// Adjusts FragmentUpdateCount for the first formula of destID, using only its first
        /// fragment. The ceiling is the number of whole batches on hand: need 3 and have 10 give
        /// floor(10 / 3) = 3.
        /// </summary>
        public void SetUpdateMaterialCount(int destID, int option)
        {
            CFormula formula = GetFormula(destID, false);

            if (formula == null)
            {
                // With no formula yet, or not enough material, the count drops to 0 and the last
                // count to -1.
                FragmentUpdateCount = 0;
                LastFragmentUpdateCount = -1;

                return;
            }

            CFragment obj = formula.GetFragmentByIndex(0);

            int fragmentID = null != obj ? obj.ConfigID : -1;

            int needCount = formula.GetNeedCountByIndex(0);
            int haveCount = CPropManager.GetInstance().GetPropAmount(fragmentID);
            if (needCount > haveCount)
            {
                FragmentUpdateCount = 0;
                LastFragmentUpdateCount = -1;
                return;
            }

            int count = Mathf.FloorToInt(1.0f * haveCount / needCount);

            // Option 0 resets to 1, options 1 and 2 step down or up within 0 to the ceiling, and
            // option 3 jumps to the ceiling; other values leave the count unchanged. Example: with
            // ceiling 3 and current 3, option 2 keeps 3.
            switch (option)
            {
                case 0://设置最小
                    FragmentUpdateCount = 1;
                    LastFragmentUpdateCount = -1;
                    break;
                case 1://减一
                    FragmentUpdateCount = Mathf.Clamp(FragmentUpdateCount - 1, 0, count);
                    break;
                case 2://加一
                    FragmentUpdateCount = Mathf.Clamp(FragmentUpdateCount + 1, 0, count);
                    break;
                case 3://设置最大
                    FragmentUpdateCount = count;
                    break;
            }
        }

        /// <summary>
        /// Reports which step buttons apply as (sub, add) flags, using the same first-fragment
        /// ceiling as SetUpdateMaterialCount. Both flags are 0 without a formula or enough
        /// material.
        /// </summary>
        public Vector2 GetUpdateMaterialState(int destID)
        {
            CFormula formula = GetFormula(destID, false);

            if (formula == null)
            {
                return new Vector2(0, 0);
            }

            CFragment obj = formula.GetFragmentByIndex(0);

            int fragmentID = null != obj ? obj.ConfigID : -1;

            int needCount = formula.GetNeedCountByIndex(0);
            int haveCount = CPropManager.GetInstance().GetPropAmount(fragmentID);

            if (needCount > haveCount)
            {
                return new Vector2(0, 0);
            }

            int count = Mathf.FloorToInt(1.0f * haveCount / needCount);

            // sub needs the count above 1 and add needs it below the ceiling. With ceiling 3,
            // current 1 gives (0, 1), current 2 gives (1, 1) and current 3 gives (1, 0).
            int sub = FragmentUpdateCount > 1 ? 1 : 0;
            int add = FragmentUpdateCount < count ? 1 : 0;

            return new Vector2(sub, add);
        }

        public void RequestComposeMultiFormula(List<int> fragmentList)
        {
            if (fragmentList == null)
            {
                return;
            }

            CDataArray message = new CDataArray();
            message.Push((int)CustomClient.CustomClient_REQUEST_COMPOSE_MULTI_FORMULA);

            // Ids found in the cloth fragment dictionary are skipped; the rest follow the command
            // code in list order.
            for (int i = 0; i < fragmentList.Count; ++i)
            {
                int val = 0;
                if (!GetClothFragment().TryGetValue(fragmentList[i], out val))
                {
                    message.Push(fragmentList[i]);
                }
            }

            // The command code is the first element, so the message goes out only if at least one
            // id was appended after it.
            if (message.GetCount() > 1)
            {
                message.Flush();
            }
        }

        /// <summary>
        /// 请求配方
        /// </summary>
        /// <param name="blueprintID">合成品ID</param>
        public void RequestComposeFormula(int blueprintID)
        {
            // An id with a request in flight is not sent again; the mark is added only after
            // Flush.
            if (m_TaskController.IsProcessing(blueprintID))
            {
                return;
            }

            CDataArray message = new CDataArray();
            message.Push((int)CustomClient.CustomClient_REQUEST_COMPOSE_FORMULA);
            message.Push(blueprintID);
            message.Flush();
            m_TaskController.AddTask(blueprintID);
        }

        public static string DefaultMaterialLevel
        {
            get
            {
                /** NOTICE:默认材料等级 
                 * */
                return "3";
            }
        }

        public static string DefaultName
        {
            get
            {
                /** NOTICE:暂时采用默认"???"未知名称
                 * */
                return "???";
            }
        }

        public void RequestCompose(int blueprintID)
        {
            RequestCompose(blueprintID, 1);
        }

        public void RequestCompose(int blueprintID, int count)
        {
            // Invalid input shows a hint and sends nothing. The blueprint check runs first, so
            // when both values are invalid only that hint appears.
            if (blueprintID <= 0)
            {
                /** 必须选择配方信息
                     * */
                CMiscHelp.ShowMessageHint("workshop_select_blueprint_first", true);
                return;
            }

            if (count <= 0)
            {
                /** 请选择合成数量
                    * */
                CMiscHelp.ShowMessageHint("workshop_choose_compose_count", true);
                return;
            }

            CDataArray message = new CDataArray();

            message.Push((int)CustomClient.CustomClient_REQUEST_COMPOSE);
            message.Push(blueprintID);
            message.Push(count);

            message.Flush();
        }

        /// <summary>
        /// 请求分解配方
        /// </summary>
        /// <param name="itemBarID">分解品背包ID</param>
        public void RequestDecomposeFormula(int itemBarID)
        {
            // Uses the same m_TaskController as compose requests, keyed here by the bag id.
            if (m_TaskController.IsProcessing(itemBarID))
            {
                return;
            }

            CDataArray message = new CDataArray();
            message.Push((int)CustomClient.CustomClient_REQUEST_DECOMPOSE_FORMULA);
            message.Push(itemBarID);
            message.Flush();
            m_TaskController.AddTask(itemBarID);
        }

        /// <summary>
        /// 请求分解
        /// </summary>
        /// <param name="itemBarID">分解品背包ID</param>
        public void RequestDecompose(int itemBarID)
        {
            // Sent on every call, with no in-flight check.
            CDataArray message = new CDataArray();
            message.Push((int)CustomClient.CustomClient_REQUEST_DECOMPOSE);
            message.Push(itemBarID);
            message.Flush();
        }

        public bool IsNeedRefreshAll
        {
            get
            {
                return m_IsNeedRefreshAll;
            }

            // Setting true also raises IsNeedRefreshUpdate; setting false leaves it unchanged.
            set
            {
                m_IsNeedRefreshAll = value;
                if (value)
                {
                    IsNeedRefreshUpdate = value;
                }
            }
        }

        public bool IsComposeFormulaReceived
        {
            get
            {
                return m_IsComposeFormulaReceived;
            }

            // Setting true also raises IsNeedRefreshUpdate; setting false leaves it unchanged.
            set
            {
                m_IsComposeFormulaReceived = value;
                if (value)
                {
                    IsNeedRefreshUpdate = value;
                }
            }
        }

        public bool IsNeedRefreshUpdate
        {
            get
            {
                return m_IsNeedRefreshUpdate;
            }

            set
            {
                m_IsNeedRefreshUpdate = value;
            }
        }

        public bool IsDecomposeFormulaReceived
        {
            get
            {
                return m_IsDecomposeFormulaReceived;
            }

            set
            {
                m_IsDecomposeFormulaReceived = value;
            }
        }

        public int SelectedPrintID
        {
            get
            {
                return m_SelectedPrintID;
            }

            set
            {
                m_SelectedPrintID = value;
            }
        }

        public int SelectedPrintBarID
        {
            get
            {
                return m_SelectedPrintBarID;
            }

            set
            {
                m_SelectedPrintBarID = value;
            }
        }

        public int LastSelectedPrintID
        {
            get
            {
                return m_LastSelectedPrintID;
            }

            set
            {
                m_LastSelectedPrintID = value;
            }
        }

        public int SelectedFragmentID
        {
            get
            {
                return m_SelectedFragmentID;
            }

            // The value is kept only if it belongs to a cached formula for SelectedPrintID;
            // otherwise -1 is stored. SelectedPrintID must therefore be set, and its formula
            // cached, before this.
            set
            {
                m_SelectedFragmentID = (CheckFragment(SelectedPrintID, value) ? value : -1);
            }
        }

        public int SelectedFragmentBarID
        {
            get
            {
                return m_SelectedFragmentBarID;
            }

            set
            {
                m_SelectedFragmentBarID = value;
            }
        }

        /// <summary>
        /// Number of batches chosen for composing; -1 until SetUpdateMaterialCount first runs.
        /// </summary>
        public int FragmentUpdateCount
        {
            get
            {
                return m_FragmentUpdateCount;
            }

            set
            {
                m_FragmentUpdateCount = value;
            }
        }

        public int LastFragmentUpdateCount
        {
            get
            {
                return m_LastFragmentUpdateCount;
            }

            set
            {
                m_LastFragmentUpdateCount = value;
            }
        }

        public int SelectedEquipID
        {
            get
            {
                return m_SelectedEquipID;
            }

            set
            {
                m_SelectedEquipID = value;
            }
        }

        public int SelectedEquipBarID
        {
            get
            {
                return m_SelectedEquipBarID;
            }

            set
            {
                m_SelectedEquipBarID = value;
            }
        }

        public int LastSelectedEquipID
        {
            get
            {
                return m_LastSelectedEquipID;
            }

            set
            {
                m_LastSelectedEquipID = value;
            }
        }
    }
}
