/*
 * Holds the package screen's selection state and routes item queries to one of two stores.
 * MainType, SubType, ActiveItem, LeftTime and the two flags are plain values that UI code reads
 * and writes on the single instance. The query methods compare the main page against
 * enumPackageMainPage constants and forward to CPropManager or CItemManager, returning counts or
 * CItemBase objects from there. IsEnableRenew and SetValidationDesc are helpers for an item's time
 * limit.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;


namespace ZaldaDor.Logic
{
    public class CMyPackageManager
    {
        int m_uiMainType;
        int m_uiSubType;
        int m_uiActiveItem;
        int m_LeftTime;
        bool m_IsRenewDataChanged;

        //客户端使用配置项，用于让UI界面切换选项
        public bool bNeedFreshUI { get; set; }

        public int MainType
        {
            get
            {
                return m_uiMainType;
            }
            set
            {
                m_uiMainType = value;
            }
        }
        public int SubType
        {
            get
            {
                return m_uiSubType;
            }
            set
            {
                m_uiSubType = value;
            }
        }

        public int ActiveItem
        {
            get
            {
                return m_uiActiveItem;
            }
            set
            {
                m_uiActiveItem = value;
            }
        }
        //在没有续时效的情况下，判断该道具是否是第一个倒数时间的道具
        public int LeftTime
        {
            get
            {
                return m_LeftTime;
            }
            set
            {
                m_LeftTime = value;
            }
        }
        public bool IsRenewDataChanged
        {
            get
            {
                return m_IsRenewDataChanged;
            }
            set
            {
                m_IsRenewDataChanged = value;
            }
        }

        #region 单件接口

        private static CMyPackageManager s_Instance = null;
        public static CMyPackageManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CMyPackageManager();
            }

            return s_Instance;

        }        
        #endregion

        CMyPackageManager()
        {
            bNeedFreshUI = false;
            m_uiMainType = 0;
            m_uiSubType = 0;
            // The active item starts at -1, while both tab indexes start at 0.
            m_uiActiveItem = -1;
            m_LeftTime = 0;
            m_IsRenewDataChanged = false;
        }

        /// <summary>
        /// An item qualifies only when three conditions hold. It is clothing or its config ID
        /// divided by 10000 is 6 (61234 / 10000 = 6), its validation lies in 0..998, and canRenew
        /// is non-zero. For example, a clothing item with validation 30 and canRenew 1 passes, but
        /// the same item with validation 999 or -1 does not.
        /// </summary>
        public static bool IsEnableRenew(CItemBase item)
        {
            if (item.type != PackageItemType.Clothing && item.configID / 10000 != 6)
                return false;
            if ((item.validation >= 999 || item.validation < 0))
                return false;
            if (item.canRenew == 0)
                return false;
            return true;
        }

        /// <summary>
        /// This overload applies the filter only on the props page. Every other page gets the
        /// unfiltered item group count.
        /// </summary>
        public int GetTotalCount(int mainType, int subType, CPropManager.CheckPropByProperty parm, CDataArray cd)
        {
            if (enumPackageMainPage.Package_Page_Props == mainType)
            {
                return CPropManager.GetInstance().GetGroup(subType, parm, cd).GetCount();
            }

            return CItemManager.GetInstance().GetItemGroupCount(subType);
        }

        /// <summary>
        /// Mirror of the overload above: the filter reaches only CItemManager, and the props page
        /// is counted unfiltered.
        /// </summary>
        public int GetTotalCount(int mainType, int subType, CItemManager.CheckItemByProperty parm, CDataArray cd)
        {
            if (enumPackageMainPage.Package_Page_Props == mainType)
            {
                return CPropManager.GetInstance().GetGroup(subType).GetCount();
            }
            return CItemManager.GetInstance().GetItemGroupCount(subType, parm, cd);
        }

        /// <summary>
        /// Unlike the filtered overloads, this one also serves the class page from CPropManager.
        /// </summary>
        public int GetTotalCount(int mainType, int subType)
        {
            if (
                enumPackageMainPage.Package_Page_Props == mainType ||
                enumPackageMainPage.Package_Page_Class == mainType
                )
            {
                return CPropManager.GetInstance().GetGroup(subType).GetCount();
            }

            return CItemManager.GetInstance().GetItemGroupCount(subType);
        }

        /// <summary>
        /// Returns null for any page other than props.
        /// </summary>
        public CItemBase GetPropData(int mainType, int subType, int index, CPropManager.CheckPropByProperty parm, CDataArray cd)
        {
            CItemBase item = null;

            if (enumPackageMainPage.Package_Page_Props == mainType)
            {
                item = CPropManager.GetInstance().GetItem(subType, index, parm, cd);
            }

            return item;
        }

        /// <summary>
        /// Returns null on the props page. Every other page is looked up in CItemManager with the
        /// filter.
        /// </summary>
        public CItemBase GetItemData(int mainType, int subType, int index, CItemManager.CheckItemByProperty parm, CDataArray cd)
        {
            CItemBase item = null;

            if (enumPackageMainPage.Package_Page_Props != mainType)
            {
                item = CItemManager.GetInstance().GetItem(subType, index, parm, cd);
            }

            return item;
        }

        /// <summary>
        /// Uses the same routing as the two-argument GetTotalCount, so a count and an index taken
        /// from that method address the same group.
        /// </summary>
        public CItemBase GetItemData(int mainType, int subType, int index)
        {
            CItemBase item = null;

            if (enumPackageMainPage.Package_Page_Props == mainType ||
                enumPackageMainPage.Package_Page_Class == mainType)
            {
                item = CPropManager.GetInstance().GetItem(subType, index);
            }
            else
            {
                item = CItemManager.GetInstance().GetItem(subType, index);
            }

            return item;
        }


        /// <summary>
        /// Chooses the store from the config ID alone. IDs below Common.MIN_CLOTH_CONFIG_ID are
        /// looked up as props by server ID, and all others as items.
        /// </summary>
        public CItemBase GetItemData(int configId, int serverId)
        {
            if (configId < Common.MIN_CLOTH_CONFIG_ID)
                return CPropManager.GetInstance().GetPropItem(serverId);
            else
                return CItemManager.GetInstance().GetItemByServerId(serverId);
        }

        /// <summary>
        /// Maps a day count to a localized label and color. Negative counts are red, 999 or more
        /// yellow, and 0 and other positive counts white, with positive counts filled into the
        /// "dayTimeParam" format. For example, dayLeft 5 takes the last branch and formats 5 into
        /// the text. A null label is ignored.
        /// </summary>
        public void SetValidationDesc(UILabel host, int dayLeft)
        {
            if (null == host)
                return;
            if (dayLeft < 0)
            {
                host.text = CTextHelp.GetInstance().GetText("dayOverTime");
                host.color = Color.red;
            }
            else if (dayLeft >= 999)
            {
                host.text = CTextHelp.GetInstance().GetText("dayForver");
                host.color = Color.yellow;
            }
            else if (dayLeft == 0)
            {
                host.text = CTextHelp.GetInstance().GetText("dayWithinOneday");
                host.color = Color.white;
            }
            else
            {
                host.text = string.Format(CTextHelp.GetInstance().GetText("dayTimeParam"), dayLeft);
                host.color = Color.white;
            }
        }

    }
}
