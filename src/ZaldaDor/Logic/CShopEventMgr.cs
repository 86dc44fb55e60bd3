/*
 * Keeps shop state on the client and builds the shop's server requests. CShopItemData and
 * CShopGroupBuyingData carry one shop entry and the current group-buying offer. CShopManager is a
 * lazily created singleton that keeps one list of entries per category for each sex. It requests
 * those entries from the server page by page, tracks how many were requested against the total the
 * server reports, and updates or removes entries when ownership changes. It also builds buy and
 * quick-buy messages and drives the preview model, where ItemPreview decides whether an item
 * should be tried on and TryOn toggles the part or suit on the shop model; GetGroup creates
 * categories on first access, so most lookups fail only for negative types.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One shop entry as kept in a category list; PushGroupItem dedupes entries by itemServerID,
    /// while ownership updates match either modelID or itemServerID.
    /// </summary>
    public class CShopItemData
    {
        public CShopItemData()
        {
            modelID = 0;
            itemServerID = 0;
            itemPrice = 0;
            itemDiamond = 0;
            itemLife = 0;
            itemTag = ItemTag.COUNT;
            itemOwnd = false;
            itemFashion = 0;
            itemAmount = 1;
            itemVip = false;
            buyLimited = 0;
            qualityLevel = ItemQuality.DEFAULT;
            nleftNum = 0;
            nLeftTime = 0;
            nStartTime = 0;
            permanentCoinPrise = 0;
            permanentDiamondPrise = 0;
            CanBuyInEntityShop = false;
            LimitBuyNum = 0;
            CanBuyUseBindDiamond = 0;
            DeductBindDiamond = 0;
            DisCount = 1.0f;
        }
        public int modelID; //模型ID
        public int itemServerID;//服务器编号
        public int itemPrice;//价格 以万金币作为单位
        public int itemDiamond;//魔魂
        public int itemLife;//有效期 以小时作为单位, 127,128天
        public ItemTag itemTag;//物品标记
        public bool itemOwnd;//是否已经拥有
        public int itemFashion;//时尚度
        public int itemAmount;//可购买数量
        public bool itemVip;//只对VIP开放，其它人看到购买将弹出会员升级窗口
        public int buyLimited;//1如果已经拥有则不能再次购买, 0可以买0显示pkg按钮允许改变使用绑定魔魂
        public ItemQuality qualityLevel; //物品品质
        public int nleftNum;//限量数量
        public int nLeftTime;//剩余秒数
        public int nStartTime;//开始秒数
        public int permanentCoinPrise;//超值永久性道具 金币的价钱
        public int permanentDiamondPrise;//超值永久性道具 魔魂的价钱
        public bool CanBuyInEntityShop;
        public int LimitBuyNum; //限量产出数量
        public int CanBuyUseBindDiamond;//是否可以用绑定的魔魂购买
        public int DeductBindDiamond;//[保存折扣商品的绑定魔魂数量]
        public float DisCount;//[折扣力度 取值范围[0.1 到 1.0] ， 不打折为1.0]
    }

    /// <summary>
    /// Latest group-buying offer, overwritten field by field by UpdataGroupBuyingData; nConfigid
    /// stays -1 until the first update.
    /// </summary>
    public class CShopGroupBuyingData
    {
        public CShopGroupBuyingData()
        {
            nConfigid = -1;
            nLeftNum = 0;
            nLeftTime = 0;
            joinNum = 0;
            OriginPriceGold = 0;
            CurPrice = 0;
            OriginPriceGem = 0;
            CurPriceGem = 0;
            discount_info = "";
        }
        public int nConfigid;
        public int nLeftNum;
        public int nLeftTime;
        public int joinNum;
        public int OriginPriceGold;
        public int CurPrice;
        public int OriginPriceGem;
        public int CurPriceGem;
        public string discount_info;
    }
    public class CShopManager
    {
        /// <summary>
        /// Per-category cache. totalCount is -1 until SetGroupTotalCount supplies the server's
        /// total, and sendRequestCount is -1 until the first page is requested; after that it
        /// counts entries already asked for, which can run ahead of listDatas.Count while replies
        /// are pending.
        /// </summary>
        private class CShopItemGroup
        {
            public List<CShopItemData> listDatas = new List<CShopItemData>();
            public int totalCount = -1;
            public int sendRequestCount = -1;
        }
        /// <summary>
        /// Number of entries asked for in one page request, and the size of the first request when
        /// the total is still unknown.
        /// </summary>
        public static int SHOP_ITEM_COUNT_ONE_PAGE = 9;
        /// <summary>
        /// Category lists for male and female characters, keyed by category type and filled lazily
        /// by GetGroup.
        /// </summary>
        Dictionary<int, CShopItemGroup> m_listItemGroupMale;
        Dictionary<int, CShopItemGroup> m_listItemGroupFemale;

        private static CShopManager s_Instance = null;
        public List<CShopItemData> limitList;
        public List<CShopItemData> forSaleList;

        private int m_uiActivetype;//当前激活的主标签号
        private int m_uiActivePage;//当前激活的子标签号
        private int m_uiActiveItem;//当前激活的物品号
        private int m_uiActiveItemValidation;//激活物品的有效时间
        private int m_selectType;
        public CDataModelBool m_isNeedRefreshUI = new CDataModelBool();
        private bool m_bGroupBuyingChange;
        private CShopGroupBuyingData m_GroupBuyingData;
        /// <summary>
        /// Lazily creates the single manager; ClearAll resets its caches without replacing the
        /// instance.
        /// </summary>
        public static CShopManager GetInstance()
        {
            if (s_Instance != null)
                return s_Instance;

            s_Instance = new CShopManager();
            return s_Instance;
        }

        /// <summary>
        /// Clothing ids take the icon path from CItemManager, all other ids from CPropManager.
        /// </summary>
        public static string GetIconPath(int configId)
        {
            if (IsClothing(configId))
                return CItemManager.GetItemIconPath(configId);
            else
                return CPropManager.GetIconPath(configId);
        }

        /// <summary>
        /// 判断道具是否能被装备 即是否是个人物品   
        /// </summary>
        public static bool isPersonal(int configID)
        {
            CPropItem item = null;
            // When the local property names a logic class in "logicTypeName", that class is looked
            // up by name. Otherwise the class is picked from configID / 10000: 23456 gives 2 and
            // so InteractionPropItem, and unlisted quotients fall back to MiscPropItem.
            CDataProperty pProperty = CPropManager.GetLocalProperty(configID);
            if (null != pProperty && pProperty.Exist("logicTypeName"))            //Note:增加字段"logicTypeName"，直接给出道具类名，可在类中更新更详细的数据
            {
                item = CPropItem.GetItemByName(pProperty.GetWideStr("logicTypeName", ""));
            }
            else
            {
                //Note:原先的方法，使用ID来查找
                int nPropItemType = configID / 10000;
                switch (nPropItemType)
                {
                    case 0:
                    case 9:
                        item = new MiscPropItem();
                        break;
                    case 2:
                        item = new InteractionPropItem();
                        break;
                    case 3:
                        item = new PresentPropItem();
                        break;
                    case 1:
                    case 4:
                        item = new FunctionPropItem();
                        break;
                    case 7:
                    case 8:
                    case 10:
                        item = new WorkShopPropItem();
                        break;
					case 11:
						item = new PetPropType();
						break;
                    default:
                        item = new MiscPropItem();
                        break;
                }
            }

            // Only head box, chat bubble and enter-room animation props count as personal; every
            // other prop type returns false.
            if (item.GetPropType() == enumPropType.enumPropType_HeadBox ||
                item.GetPropType() == enumPropType.enumPropType_ChatBubble ||
                item.GetPropType() == enumPropType.enumPropType_EnterRoomAnim)
                return true;

            return false;
        }

        /// <summary>
        /// Every id at or above Common.MIN_CLOTH_CONFIG_ID is clothing and lower ids are props;
        /// GetIconPath, ItemPreview and the shop config all branch on this test.
        /// </summary>
        public static bool IsClothing(int configID)
        {
            return configID >= Common.MIN_CLOTH_CONFIG_ID;
        }

        /// <summary>
        /// Starts on the role-item main tab, page 0, with no active item (-1).
        /// </summary>
        private CShopManager()
        {
            m_uiActivePage = 0;
            m_uiActivetype = (int)enumSubShopPackage.enumSubShopPackage_Roleitem;
            m_uiActiveItem = -1;
            m_bGroupBuyingChange = false;
            m_GroupBuyingData = new CShopGroupBuyingData();
            limitList = new List<CShopItemData>();
            forSaleList = new List<CShopItemData>();
            m_listItemGroupMale = new Dictionary<int, CShopItemGroup>();
            m_listItemGroupFemale = new Dictionary<int, CShopItemGroup>();
        }
        /// <summary>
        /// Resets the tab selection and drops every cached category for both sexes, so the next
        /// page request starts again from entry 0. The limit and for-sale lists and the
        /// group-buying data are left as they are.
        /// </summary>
        public void ClearAll()
        {
            m_uiActivePage = 0;
            m_uiActivetype = (int)enumSubShopPackage.enumSubShopPackage_Roleitem;
            m_uiActiveItem = -1;
            m_listItemGroupMale.Clear();
            m_listItemGroupFemale.Clear();
        }
        public void SetActiveItem(int index)
        {
            m_uiActiveItem = index;
        }
        public int GetActiveItem()
        {
            return m_uiActiveItem;
        }
        public void SetActiveItemValidation(int validation)
        {
            m_uiActiveItemValidation = validation;
        }
        public int GetActiveItemValidation()
        {
            return m_uiActiveItemValidation;
        }

        /// <summary>
        /// isEnableUseCoupon matches coupon use types against this value.
        /// </summary>
        public int MainType
        {
            get
            {
                return m_uiActivetype;
            }
            set
            {
                m_uiActivetype = value;
            }
        }
        /// <summary>
        /// Sent as the first field after the API id in a buy request.
        /// </summary>
        public int SubType
        {
            get
            {
                return m_uiActivePage;
            }
            set
            {
                m_uiActivePage = value;
            }
        }

        /// <summary>
        /// Requests the next page of a category; nothing is sent when all reported entries have
        /// arrived, when the network state is neither lobby nor in game, or when enough entries
        /// were already requested. With totalCount 20 and sendRequestCount 9, nSendCount is min(9,
        /// 11) = 9, so entries 9..17 are asked for and sendRequestCount becomes 18. The next call
        /// asks for 18..19, and later calls stop. With an unknown total, only the first page 0..8
        /// is sent.
        /// </summary>
        public void SendRequestNextPageInfoToServer(int equipType, bool male)
        {
            CShopItemGroup pGroup = GetGroup(equipType, male);
            if (pGroup == null)
            {
                CRoot.GetInstance().GetLogService().Log(
                    "[Error]: CShopManager:SendRequestNextPageInfoToServer Can't Find quipType " + equipType);
                return;
            }

            // Stops when the received entries already equal the server total; an unknown total of
            // -1 never matches a count.
            if (pGroup.totalCount == pGroup.listDatas.Count)
            {
                return;
            }

            enumNetState state = CRoot.GetInstance().GetNetControl().GetNetState();
			if (enumNetState.enumNetStateLogonLobby != state 
				&& enumNetState.enumNetStateInGame != state)
            {
                return;
            }

            int nStart = 0;
            int nEnd = 0;
            // A server total of zero needs no request, so sendRequestCount becomes 0 and nothing
            // is sent.
            if (pGroup.totalCount == 0)
            {
                pGroup.sendRequestCount = 0;
                return;
            }
            if (0 < pGroup.totalCount)
            {
                if (pGroup.totalCount <= pGroup.sendRequestCount)
                {
                    return;
                }
                if (0 > pGroup.sendRequestCount)
                {
                    pGroup.sendRequestCount = 0;
                }
                int nSendCount = UnityEngine.Mathf.Min(SHOP_ITEM_COUNT_ONE_PAGE, pGroup.totalCount - pGroup.sendRequestCount);
                nStart = pGroup.sendRequestCount;
                // nEnd is inclusive, so the range nStart..nEnd holds exactly nSendCount entries;
                // sendRequestCount advances before the message is sent.
                nEnd = nStart + nSendCount - 1;
                pGroup.sendRequestCount += nSendCount;
            }
            else
            {
                // The total is still unknown: only the very first request goes out, and further
                // pages wait until SetGroupTotalCount supplies a positive total.
                if (0 <= pGroup.sendRequestCount)
                {
                    return;
                }

                nStart = 0;
                nEnd = (SHOP_ITEM_COUNT_ONE_PAGE - 1);
                pGroup.sendRequestCount = SHOP_ITEM_COUNT_ONE_PAGE;
            }

            // Sex is sent as 0 for male and 1 for female.
            int nSexType = male ? 0 : 1;
            CDataArray msg = new CDataArray();
            // Brand-region categories use a different API id and end after nStart and nEnd, while
            // ordinary categories also carry M_selectType. Both share the sex and category prefix,
            // and since fields are pushed positionally their order must not change.
            if (ShopBrandRegion.GetInstance().ISBrandRegion(equipType))
            {
                msg.Push((int)(enumAPIFun.GET_ownership_Part_ShopInfo));//请求物品信息
                msg.Push(nSexType);
                msg.Push(equipType);
            }
            else
            {
                msg.Push((int)(enumAPIFun.GET_Part_ShopInfo));//请求物品信息
                msg.Push(nSexType);
                msg.Push(equipType);
                msg.Push(nStart);
                msg.Push(nEnd);
                msg.Push(M_selectType);
                msg.Flush();
                return;
            }
            msg.Push(nStart);
            msg.Push(nEnd);
            msg.Flush();
        }

        /// <summary>
        /// Discards the cached activity category so its entries, total and request count start
        /// over, then requests the activity clothing with only the sex as argument.
        /// </summary>
        public void SendRequestActivityStoreItem(bool male)
        {
            CShopItemGroup pGroup = GetGroup((int)enumShopClothingType.enumShopClothingType_activity, male);
            if (pGroup != null)
            {
                pGroup.listDatas.Clear();
                pGroup.totalCount = -1;
                pGroup.sendRequestCount = -1;
            }

            CDataArray msg = new CDataArray();
            int nSexType = male ? 0 : 1;
            msg.Push((int)enumAPIFun.GET_Activity_ShopInfo);//请求活动服装信息
            msg.Push(nSexType);
            msg.Flush();
        }

        /// <summary>
        /// Adds an entry, or replaces in place the entry with the same itemServerID so its list
        /// position is kept, and leaves totalCount unchanged. Returns false only when the category
        /// cannot be found, which happens for a negative type.
        /// </summary>
        public bool PushGroupItem(int equipType, CShopItemData itemValue, bool male)
        {
            
            CShopItemGroup pGroup = GetGroup(equipType, male);
            if (pGroup == null)
            {
                CRoot.GetInstance().GetLogService().Log(
                    "[Error]: CShopManager:PushGroupItem Can't Find quipType " + equipType);
                return false;
            }
            bool bIsRepeat = false;
            for (int i = 0; i < pGroup.listDatas.Count; i++)
            {
                if (itemValue.itemServerID == pGroup.listDatas[i].itemServerID)
                {
                    bIsRepeat = true;
                    pGroup.listDatas[i] = itemValue;
                    break;
                }
            }
            if (!bIsRepeat)
            {
                pGroup.listDatas.Add(itemValue);
            }
            return true;
        }
        /// <summary>
        /// Sorts a category by tag priority (NEW, HOT, DISCOUNT, NORMAL, then any other tag) and,
        /// within one priority, by ascending itemServerID.
        /// </summary>
        public bool SortByTag(int equipType, bool male)
        {
            CShopItemGroup pGroup = GetGroup(equipType, male);
            if (pGroup == null)
            {
                IHelp.GetLogManager().Log(
                    "[Error]: CShopManager:PushGroupItem Can't Find quipType " + equipType);
                return false;
            }
            pGroup.listDatas.Sort(_SortFunctor);
            return true;
        }

        /// <summary>
        /// Finds the category of a clothing id from CItemManager's sub-model info and updates it.
        /// When nothing matches there, every brand region category is tried, its ID string parsed
        /// as the category number.
        /// </summary>
        public void UpdataShopItemState(int configID, bool bOwned)
        {
            int pcurModelID = 0;
            int pcurType = 0;
            int pcurIndex = 0;
            CItemManager.GetSubModelInfo(configID, ref pcurModelID, ref pcurType, ref pcurIndex);
            int itemType = (int)CItemManager.SubCategoryToEquipType(pcurType);

            if(!SetShopItemStateByConfigID(itemType, configID, bOwned))
            {
                for(int i = 0; i < ShopBrandRegion.GetInstance().GetBrandList().Count; i++)
                {
                    SetShopItemStateByConfigID(int.Parse(ShopBrandRegion.GetInstance().GetBrandList()[i].ID), configID, bOwned);
                }
            }
        }

        /// <summary>
        /// Updates entries whose modelID equals nConfigID for the main role's sex (sex 0 is male).
        /// Besides the given category it scans a parent group: 0..6 use group 0, 10..16 use group
        /// 10, all others group 30, and for 0, 10 or 30 both slots hold the same group. Entries
        /// with buyLimited 0 get their owned flag set, entries with buyLimited 1 are removed and
        /// lower the total by one, and other buyLimited values are not counted as found.
        /// </summary>
        public bool SetShopItemStateByConfigID(int nCategory, int nConfigID, bool bOwned)
        {
            bool male = (0 == IHelp.GetMainRole().GetSex());
            CShopItemGroup pGroup = GetGroup(nCategory, male);
            if (pGroup == null)
            {
                CRoot.GetInstance().GetLogService().Log(
                    "[Error]: CShopManager:SetShopItemState Can't Find quipType " + nCategory);
                return false;
            }
            CShopItemGroup[] pGroups = new CShopItemGroup[2];
            pGroups[0] = pGroup;
            if (nCategory >= 0 && nCategory <= 6)
            {
                pGroups[1] = GetGroup(0, male);
            }
            else if (nCategory >= 10 && nCategory <= 16)
            {
                pGroups[1] = GetGroup(10, male);
            }
            else
            {
                pGroups[1] = GetGroup(30, male);
            }

            bool bIsFound = false;
            for (int i = 0; i < pGroups.Length; i++)
            {
                for (int j = 0; j < pGroups[i].listDatas.Count; j++)
                {
                    CShopItemData pData = pGroups[i].listDatas[j];
                    if (nConfigID == pData.modelID)
                    {
                        if (pData.buyLimited == 0)
                        {
                            bIsFound = true;
                            pData.itemOwnd = bOwned;
                            continue;
                        }
                        else if (pData.buyLimited == 1)
                        {
                            bIsFound = true;
                            pGroups[i].listDatas.RemoveAt(j);
                            pGroups[i].totalCount--;
                            continue;
                        }
                    }
                }
            }
            return bIsFound;
        }
        /// <summary>
        /// Same update as SetShopItemStateByConfigID, but entries are matched by itemServerID
        /// across every cached category of the main role's sex, not one category and its parent
        /// group.
        /// </summary>
        public bool SetShopItemStateByServerID(int nCategory, int nServerItemID, bool bOwned)
        {
            bool male = (0 == IHelp.GetMainRole().GetSex());
            Dictionary<int, CShopItemGroup> pTargetDictionary;
            if (male == true)
            {
                pTargetDictionary = m_listItemGroupMale;
            }
            else
            {
                pTargetDictionary = m_listItemGroupFemale;
            }
            bool bIsFound = false;
            foreach (KeyValuePair<int, CShopItemGroup> pair in pTargetDictionary)
            {
                CShopItemGroup pGroup = pair.Value;
                for (int j = 0; j < pGroup.listDatas.Count; j++)
                {
                    CShopItemData pData = pGroup.listDatas[j];
                    if (nServerItemID == pData.itemServerID)
                    {
                        if (pData.buyLimited == 0)
                        {
                            bIsFound = true;
                            pData.itemOwnd = bOwned;
                            continue;
                        }
                        else if (pData.buyLimited == 1)
                        {
                            bIsFound = true;
                            pGroup.listDatas.RemoveAt(j);
                            pGroup.totalCount--;
                            continue;
                        }
                    }
                }
            }
            return bIsFound;
        }
        /// <summary>
        /// Records the server's total for a category; SendRequestNextPageInfoToServer uses it to
        /// size further page requests and to stop once all entries have arrived.
        /// </summary>
        public void SetGroupTotalCount(int equipType, int totalCount, bool male)
        {
            CShopItemGroup pGroup = GetGroup(equipType, male);
            if (pGroup == null)
            {
                CRoot.GetInstance().GetLogService().Log(
                    "[Error]: CShopManager:SetGroupTotalCount Can't Find equipType " + equipType);
                return;
            }
            pGroup.totalCount = totalCount;
        }
        /// <summary>
        /// Returns the category to its unrequested state, so the next page request starts at entry
        /// 0 again.
        /// </summary>
        public void ClearTargetGroup(int equipType, bool male)
        {
            CShopItemGroup pGroup = GetGroup(equipType, male);
            if (pGroup == null)
            {
                CRoot.GetInstance().GetLogService().Log(
                    "[Error]: CShopManager:SetGroupTotalCount Can't Find equipType " + equipType);
                return;
            }
            pGroup.totalCount = -1;
            pGroup.sendRequestCount = -1;
            pGroup.listDatas.Clear();
        }
        /// <summary>
        /// Returns null for a negative type or an index outside the list.
        /// </summary>
        public CShopItemData GetItem(int type, int index, bool male)
        {
            CShopItemGroup pGroup = GetGroup(type, male);
            if (pGroup == null)
            {
                return null;
            }
            if (pGroup.listDatas.Count <= index || 0 > index)
            {
                return null;
            }
            return pGroup.listDatas[index];
        }
        /// <summary>
        /// Copies up to nMaxCount entries starting at nStart into result, creating the list when
        /// null and clearing it otherwise; 20 cached entries with nStart 18 and nMaxCount 9 give 2
        /// entries. Returns false and leaves result untouched when nStart is past the end or
        /// nMaxCount is not positive.
        /// </summary>
        public bool GetItems(ref List<CShopItemData> result, enumShopClothingType type, int nStart, int nMaxCount, bool male)
        {
            CShopItemGroup pGroup = GetGroup((int)type, male);
            if (pGroup == null)
            {
                return false;
            }
            if (pGroup.listDatas.Count <= nStart || 0 >= nMaxCount)
            {
                return false;
            }
            int nCount = UnityEngine.Mathf.Min(nMaxCount, pGroup.listDatas.Count - nStart);

            if (result == null)
                result = new List<CShopItemData>();
            else
                result.Clear();
            for (int i = 0; i < nCount; i++)
            {
                result.Add(pGroup.listDatas[i + nStart]);
            }
            return true;
        }
        /// <summary>
        /// Reports received entries and the server total; a total of -1 means the server has not
        /// reported it yet.
        /// </summary>
        public bool GetItemGroupState(ref int nReceivedCount, ref int nTotalCount, int type, bool male)
        {
            CShopItemGroup pGroup = GetGroup(type, male);
            if (pGroup == null)
            {
                return false;
            }
            nReceivedCount = pGroup.listDatas.Count;
            nTotalCount = pGroup.totalCount;
            return true;
        }
        /// <summary>
        /// Returns -1 both for a negative type and for a category whose first page has not been
        /// requested.
        /// </summary>
        public int GetItemGroupSendCount(int type, bool male)
        {
            CShopItemGroup pGroup = GetGroup(type, male);
            if (pGroup == null)
            {
                return -1;
            }
            return pGroup.sendRequestCount;
        }

        /// <summary>
        /// Builds the purchase message by configuration id, with fields pushed positionally;
        /// couponConfigID defaults to 0.
        /// </summary>
        public void SendBuyRequestToServer(bool isWear, int configID, int amount, int validity, int cashType, int couponConfigID = 0)
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)enumAPIFun.Do_Shop_Buy_ServerItem);//购买物品
            msg.Push(SubType);
            msg.Push(isWear ? 1 : 0);//购买并穿戴
            msg.Push(1);//不保持清空，但在adjustShopItems unit_pg_shopping中应该扩展到其他标签
            msg.Push((int)enumDistribution.DISTRIBUTION_TYPE_CONFIG_ID);//以物品配置ID购买
            msg.Push(configID);
            msg.Push(amount);
            msg.Push(validity);
            msg.Push(cashType);
            msg.Push(couponConfigID);
            msg.Flush();
        }

        /// <summary>
        /// 物品预览
        /// </summary>
        /// <param name="modelID"></param>
        public void ItemPreview(int modelID)
        {
            // Negative ids are ignored. For props, any id whose id / 10000 is not 8 only opens a
            // detail or gift preview window; an id with quotient 8 is previewed as the target item
            // of its fragment formula, and nothing happens without a formula.
            if (modelID < 0)
            {
                return;
            }
            if (!IsClothing(modelID))
            {
                if (8 != modelID / 10000)//非碎片类道具
                {
                    if (GiftPreviewManager.GetInstance().WhetherGiftConfigID(modelID)) //如果礼物是限时限量的礼物Id
                    {
                        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_GiftPreview))
                        //如果当前界面UI是礼物预览的界面
                        {
                            CPropsDetailManager.GetInstance().CurPropConfigID = modelID;
                            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PropsDetail);
                        }
                        else
                        {
                            GiftPreviewManager.GetInstance().CurGiftPropID = modelID;
                            GiftPreviewManager.GetInstance().ShowGiftPreviewUI();
                        }
                    }
                    else
                    {
                        CPropsDetailManager.GetInstance().CurPropConfigID = modelID;
                        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PropsDetail);
                    }
                    return;
                }
                //碎片预览其合成的目标物品
                CFormula formula = CFragmentManager.GetInstance().GetFormula(modelID, false);
                if (formula == null)
                {
                    return;
                }
                modelID = formula.TargetItemID;
            }
            // Try-on happens only in the level named "personal".
            if (false == ZaldaDor.Framework.Level.CLevelManager.GetInstance().IsLevel("personal"))
            {
                return;
            }
            // Rebuilds the shop model and faces the role forward before comparing what is worn.
            Refresh();
            IHelp.GetMainRole().GetTransform().localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
            // An item already worn is detected here and only the display window is shown, because
            // calling TryOn on a worn item takes it off. Suits are compared with the main role's
            // worn suit, and other parts with the sub-model currently shown on the shop model for
            // that part.
            int targetWearModelID = -1;
            int parentType = CItemManager.GetInstance().GetPartIDByClothConfigID(modelID);
            if (parentType == (int)enumSubShopPackage.enumSubShopPackage_Suit
                || parentType == (int)enumSubShopPackage.enumSubShopPackage_MagicSuit)//套装类型
            {
                targetWearModelID = IHelp.GetMainRole().GetWearSuitID();
                if (modelID == targetWearModelID)
                {
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FirstRechargeDisplay);
                    return;
                }
            }
            else
            {
                ZaldaDor.Framework.Scene.CRoleModelItem pItem = shopModel.GetInstance().GetCurShopModel()
                    .GetModelItem(parentType);
                if (pItem != null)
                {
                    int sex = pItem.GetSexVal();
                    int subIndex = pItem.GetSubModelItemIndex();
                    //判断传入的modelID是否和目前试装对象的id一样
                    targetWearModelID = CItemManager.GetSubModelID(sex, parentType, subIndex);
                }
                if (targetWearModelID == modelID)
                {
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FirstRechargeDisplay);
                    return;
                }
            }
            // Otherwise the item is tried on and AutoPushAndClearUnused is given its id.
            targetWearModelID = modelID;
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FirstRechargeDisplay);
            GetInstance().TryOn(targetWearModelID);
            shopModel.GetInstance().AutoPushAndClearUnused(targetWearModelID);
        }

        /// <summary>
        /// Restores the shop model's sub-models, loads the role model when the main role is not
        /// active, resets the idle animation, and re-wears the suit from the main role's SuitId net
        /// property when it is positive.
        /// </summary>
        public void Refresh()
        {
            shopModel.GetInstance().GetCurShopModel().ResumeSubModels();
            if (!shopModel.GetInstance().IsMainRoleActive())
            {
                shopModel.GetInstance().GetCurShopModel().LoadRoleModel();
            }
            shopModel.GetInstance().GetCurShopModel().ResetIdleAnim();

            int mainRoleSuitID = IHelp.GetMainRole().GetNetProperty().GetInt("SuitId", 0);
            if (mainRoleSuitID > 0)
                IHelp.GetMainRole().WearSuit(mainRoleSuitID);
        }
        /// <summary>
        /// 试穿
        /// </summary>
        /// <param name="modelID"></param>
        public void TryOn(int modelID)
        {
            // Toggles one item on the shop model: wearing the item already shown takes it off, and
            // anything else replaces what occupies its slot. The change animation plays for every
            // sub-type except the magic staff.
            int pcurModelID = 0;
            int pcurType = 0;
            int pcurIndex = 0;
            CItemManager.GetSubModelInfo(modelID, ref pcurModelID, ref pcurType, ref pcurIndex);
            if (pcurType != (int)enumSubShopPackage.enumSubShopPackage_MagicStaff)
            {
                shopModel.GetInstance().GetCurShopModel().PlayChangeItemAnim();
            }
            int wearSuitId;
            // The worn suit is always taken off first; if it was the same suit the call ends with
            // it removed, otherwise the new suit is put on.
            if (pcurType == (int)enumSubShopPackage.enumSubShopPackage_Suit
                || pcurType == (int)enumSubShopPackage.enumSubShopPackage_MagicSuit)//试穿时替换显示状态的对象为整体模型
            {
                wearSuitId = shopModel.GetInstance().GetCurShopModel().GetWearSuitID();
                if (wearSuitId > 0)
                {
                    shopModel.GetInstance().GetCurShopModel().TakeOffSuit(wearSuitId);
                    if (wearSuitId == modelID)
                    {
                        return;
                    }
                }
                shopModel.GetInstance().GetCurShopModel().WearSuit(modelID);
            }
            else
            {
                wearSuitId = shopModel.GetInstance().GetCurShopModel().GetWearSuitID();
                // A single part first removes a worn suit that contains a part of the same
                // sub-type, so the suit and the new part do not both occupy that slot.
                if (wearSuitId > 0 && checkModelTypeBySuit(pcurType, wearSuitId))
                {
                    shopModel.GetInstance().GetCurShopModel().TakeOffSuit(wearSuitId);
                }
                ZaldaDor.Framework.Scene.CRoleModelItem pItem = shopModel.GetInstance().GetCurShopModel()
                    .GetModelItem(pcurType);//根据部件类型从管道中获取部件模型状态
                if (pItem != null)
                {
                    int sex = pItem.GetSexVal();
                    int subIndex = pItem.GetSubModelItemIndex();
                    int id = CItemManager.GetSubModelID(sex, pcurType, subIndex);//根据当前的可见状态获取性别，索引等模型
                    // The part currently shown is the one being tried, so it is taken off instead
                    // of worn again.
                    if (id == modelID)
                    {
                        shopModel.GetInstance().GetCurShopModel().TakeOffModel(modelID);
                        return;
                    }
                }
                shopModel.GetInstance().GetCurShopModel().WearSubModel(modelID, true, true);
            }
        }

        /// <summary>
        /// Reads the offer from positions 1 to 9 of the message, leaving position 0 unread; each
        /// missing integer defaults to -1 and the discount text to an empty string. The changed
        /// flag is raised for readers of IsGroupBuyingChanged, and nothing in this class lowers it.
        /// </summary>
        public void UpdataGroupBuyingData(CDataArray msg)
        {
            IsGroupBuyingChanged = true;
            int i = 0;
            m_GroupBuyingData.nConfigid = msg.GetInt(++i,-1);
			m_GroupBuyingData.nLeftNum = msg.GetInt(++i, -1);
			m_GroupBuyingData.nLeftTime = msg.GetInt(++i, -1);
			m_GroupBuyingData.joinNum = msg.GetInt(++i, -1);
			m_GroupBuyingData.OriginPriceGold = msg.GetInt(++i, -1);
			m_GroupBuyingData.CurPrice = msg.GetInt(++i, -1);
			m_GroupBuyingData.OriginPriceGem = msg.GetInt(++i, -1);
			m_GroupBuyingData.CurPriceGem = msg.GetInt(++i, -1);
            m_GroupBuyingData.discount_info = msg.GetWideStr(++i,"");
        }
        public CShopGroupBuyingData GetGroupBuyingData()
        {
            return m_GroupBuyingData;
        }

        /// <summary>
        /// Sends a need-to-buy request for the item and shows a confirm/cancel box naming it
        /// through the "byToolText" text template; onComfirmNeedBuy and cd are handed to the
        /// message box.
        /// </summary>
        public void QuickBuySingleItem(int itemId, OnMsgBoxClkCallBack onComfirmNeedBuy, CDataArray cd)
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)enumAPIFun.GET_NeedBuyItems);
            msg.Push(itemId);
            msg.Flush();

            //弹出“你需要购买 xxx物品，请问是否购买”的对话框
            string name = CPropManager.GetName(itemId);

            ZaldaDor.Framework.Misc.CMiscHelp.ShowMessageBox(
                enumMsgBoxType.enumMsgBox_ConfirmCancel,
                string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("byToolText"), name),
                onComfirmNeedBuy, cd);
        }

        /// <summary>
        /// 请求多种道具的具体信息
        /// </summary>
        /// <param name="itemList"></param>
        public void RequestMultiItemInfo(List<int> itemList)
        {
            // The API id is followed by each requested item id in list order; an empty list sends
            // the API id alone.
            CDataArray msg = new CDataArray();
            msg.Push((int)enumAPIFun.GET_NeedBuyItemsNum);

            for(int i = 0; i < itemList.Count; i++)
            {
                msg.Push(itemList[i]);
            }
            msg.Flush();
        }
        /// <summary>
        /// Same as the three-argument overload with no extra callback data.
        /// </summary>
        public void QuickBuySingleItem(int itemId, OnMsgBoxClkCallBack onComfirmNeedBuy)
        {
            QuickBuySingleItem(itemId, onComfirmNeedBuy, null);
        }

        public bool IsGroupBuyingChanged
        {
            get
            {
                return m_bGroupBuyingChange;
            }
            set
            {
                m_bGroupBuyingChange = value;
            }
        }

        /// <summary>
        /// A coupon applies when its "UseType" property, a comma-separated list such as "1,3",
        /// contains the current MainType; entries that are not integers are skipped.
        /// </summary>
        public bool isEnableUseCoupon(int configID)
        {
            String sCouponUseType = CPropManager.GetLocalProperty(configID).GetWideStr("UseType", "");
            String[] EnableUseConfigIds = sCouponUseType.Split(',');
            if (EnableUseConfigIds == null || EnableUseConfigIds.Length <= 0)
            {
                return false;
            }

            for(int i = 0;i<EnableUseConfigIds.Length;i++)
            {
                int nUseType;
                if(int.TryParse(EnableUseConfigIds[i], out nUseType) && nUseType == MainType)
                {
                    return true;
                }
            }
            return false;
        }

        //取消尝试套装获取带有当前试穿部件的套装ID无法清除前一套装问题
        private bool checkModelTypeBySuit(int type, int suitId)
        {
            // Reports whether a loaded suit config contains an item whose sub-type equals type; an
            // unknown suit, or one whose config has not finished loading, gives false.
            ZaldaDor.Framework.Scene.CRoleModelItem_SuitConfig suitCfg =
                     ZaldaDor.Framework.Scene.CRoleModelItem_SuitConfigManager.GetInstance().GetSuitCfg(suitId);
            if (null != suitCfg && suitCfg.IsDone())
            {
                int modelCount = suitCfg.GetItemCount();
                for (int i = 0; i < modelCount; i++)
                {
                    int pcurModelID = 0;
                    int pcurType = 0;
                    int pcurIndex = 0;
                    CItemManager.GetSubModelInfo(suitCfg.GetItemID(i), ref pcurModelID, ref pcurType, ref pcurIndex);
                    if ( type == pcurType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Negative types return null; any other type gets a group, created empty with totalCount
        /// and sendRequestCount at -1 on first access, so lookups also add categories.
        /// </summary>
        private CShopItemGroup GetGroup(int type, bool male)
        {
            int nTargetType = type;
            if (0 > nTargetType)
            {
                return null;
            }
            if (male)
            {
                if (false == m_listItemGroupMale.ContainsKey(nTargetType))
                {
                    m_listItemGroupMale[nTargetType] = new CShopItemGroup();
                }
                return m_listItemGroupMale[nTargetType];
            }
            else
            {
                if (false == m_listItemGroupFemale.ContainsKey(nTargetType))
                {
                    m_listItemGroupFemale[nTargetType] = new CShopItemGroup();
                }
                return m_listItemGroupFemale[nTargetType];
            }
            
        }

        /// <summary>
        /// Lower numbers sort first: NEW 0, HOT 1, DISCOUNT 2, NORMAL 3, and 4 for every other tag.
        /// </summary>
        private static int GetPriority(ItemTag tag)
        {
            switch (tag)
            {
                case ItemTag.NEW:
                    return 0;
                case ItemTag.HOT:
                    return 1;
                case ItemTag.DISCOUNT:
                    return 2;
                case ItemTag.NORMAL:
                    return 3;
                default:
                    return 4;
            }
        }
        /// <summary>
        /// Comparison for List.Sort: priorities decide first, and equal priorities fall back to the
        /// sign of the server id difference. Two HOT entries with ids 7 and 3 give 1, which puts 3
        /// first.
        /// </summary>
        private int _SortFunctor(CShopItemData lth, CShopItemData rth)
        {
            int nLeftPrio = GetPriority(lth.itemTag);
            int nRightPrio = GetPriority(rth.itemTag);

            if (nLeftPrio == nRightPrio)
            {
                return ZaldaDor.Framework.Misc.CMathHelp.Sign(lth.itemServerID - rth.itemServerID);
            }

            return ZaldaDor.Framework.Misc.CMathHelp.Sign(nLeftPrio - nRightPrio);
        }
        /// <summary>
        /// 临时的转换函数 应该有比较通用的方式来访问货币类型
        /// </summary>
        public int M_selectType
        {
            // The stored value is pushed as the last field of an ordinary category page request.
            get
            {
                return m_selectType;
            }
            set
            {
                m_selectType = value;
            }
        }
    }
}
