/*
 * Keeps the client-side catalogue of customization items and exchanges list, buy and equip
 * messages with the server. Each Request method pushes a message and flushes it. The matching
 * Response method parses the reply and updates the CustomItemList for that type. Responses raise
 * IsCustomizationListChanged, or IsCustomizationCellChanged together with ChangedCellID. UI code
 * reads these and resets them through the public setters, because this class only ever sets them
 * to true. List lookups succeed only for the DanceShowAction type.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{    
    public class CCustomizationManager
    {
        private static CCustomizationManager s_Instance = null;
        /// <summary>
        /// Number of items asked for in one request; the request always starts at page 0.
        /// </summary>
        private static readonly int s_PageSize = 20;

        private CustomItemList m_ActionDanceShow;

        //是否列表内容发生改变
        private bool m_IsCustomizationDataChanged;

        //是否列表中的某物品状态发生改变
        private bool m_IsCustomizationCellChanged;
        /// <summary>
        /// Stays -1 until a buy or equip response names an item.
        /// </summary>
        private int m_ChangedCellID;
        
        public static CCustomizationManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CCustomizationManager();
            }

            return s_Instance;
        }

        /// <summary>
        /// Maps a type to its list. Any type other than DanceShowAction yields null, which every
        /// caller of this method treats as nothing to do.
        /// </summary>
        public CustomItemList GetItemListPtr(enumCustomizationType type)
        {
            switch(type)
            {
                case enumCustomizationType.DanceShowAction:
                    return m_ActionDanceShow;

                default:
                    return null;
            }
        }

        public void RequestCustomization(enumCustomizationType type, bool isForced)
        {
            CustomItemList curlist = GetItemListPtr(type);
            // && binds before ||. The network is skipped when the type has no list, or when the
            // list already has items and no refresh is forced. In that case only the list-changed
            // flag is raised, so the UI redraws from the cached items.
            if (curlist == null || curlist.GetItemCount() > 0 && !isForced)
            {
                IsCustomizationListChanged = true;
                return;
            }

            CDataArray msg = new CDataArray();

            msg.Push((int)CustomClient.CustomClient_Request_Customization_Data);                                                  //GetCustomizationList					
            // Payload after the message id: player sex, type, page index, page size.
            msg.Push(IHelp.GetMainRole().GetSex());
            msg.Push((int)type);
            msg.Push(0);                                                    //从第0页开始取
            msg.Push(s_PageSize);

            msg.Flush();
        }

        public void ResponseCustomization(CDataArray msg)
        {
            if (msg == null)
            {
                return;
            }

            int offset = 0;

            // Reply layout: index 1 sex, index 2 type, index 3 entries per item, index 4 item
            // count, then the items. The sex applies to every item in the reply.
            int fixedSex = msg.GetInt(++offset);            
            enumCustomizationType type = (enumCustomizationType)msg.GetInt(++offset, -1);
            CustomItemList curlist = GetItemListPtr(type);

            if (curlist == null)
            {
                return;
            }

            // An unknown type has already returned above, without clearing the list or raising the
            // flag.
            IsCustomizationListChanged = true;

            curlist.Clear();

            int EACH_LIST_ITEM_COUNT = msg.GetInt(++offset);

            int listCount = msg.GetInt(++offset);
            for (int i = 0; i < listCount; ++i)
            {
                // offset stays at 4, so each item starts one past 4 + i × stride. With a stride of
                // 9 (the nine values read below), item 0 uses indices 5 to 13 and item 1 uses
                // indices 14 to 22.
                int listOffset = offset + i * EACH_LIST_ITEM_COUNT;

                CustomItem item = new CustomItem();

                item.ID = msg.GetInt(++listOffset);		// key
                item.Name = msg.GetWideStr(++listOffset);
                item.VipLevel = msg.GetInt(++listOffset);
                item.Gold = msg.GetInt(++listOffset);
                item.Diamond = msg.GetInt(++listOffset);
                item.FixedSex = fixedSex;
                item.Validation = msg.GetInt(++listOffset);
                item.IsOwned = msg.GetInt(++listOffset) ==  1 ? true : false;
                item.IsEquiped = msg.GetInt(++listOffset) == 1 ? true : false;
                item.RemainderTime = msg.GetLong(++listOffset);
                
                // AddItem silently drops an item whose catalogue fields equal one already listed.
                curlist.AddItem(item);
            }
        }

        public void RequestBuy(enumCustomizationType type, /* DbID*/int ID)
        {
            CustomItemList curlist = GetItemListPtr(type);
            CustomItem item = curlist != null ? curlist.GetItemByID(ID) : null;

            if (item == null)
            {
                return;
            }

            // Nothing is sent when the item is not cached, or when CheckCurrencyState rejects its
            // gold and diamond prices.
            if (!CurrencyGetManager.CheckCurrencyState(item.Gold, item.Diamond))
            {
                return;
            }

            CDataArray msg = new CDataArray();

            msg.Push((int)CustomClient.CustomClient_Request_Customization_Buy);			
            msg.Push(ID);
            msg.Push((int)type);

            msg.Flush();
        }

        public void ResponseBuy(CDataArray msg)
        {
            if (msg == null)
            {
                return;
            }

            int offset = 0;

            int ID = msg.GetInt(++offset, -1);          //ID号  物品表中的ID
            enumCustomizationType type = (enumCustomizationType)msg.GetInt(++offset, -1);
            int resultValue = msg.GetInt(++offset, -1); //结果： (0成功，1不可用,2没有足够的金钱，3已购买，4vipLV不满足, 5内容丢失)
            long remainerTime = msg.GetLong(++offset, -1L);
            // On success the cached item is marked owned and given the returned remaining time.
            // The changed-cell ID and flag are set even when the type has no list.
            if (resultValue == 0)
            {
                CustomItemList curlist = GetItemListPtr(type);
                if (curlist != null)
                {
                    curlist.SetOwnState(ID, true);
                    curlist.SetRemainderTime(ID, remainerTime);
                }

                m_ChangedCellID = ID;
                IsCustomizationCellChanged = true;
            }
            else
            {
                // A failure code becomes a hint key; for example, result 2 shows
                // customization_buy_fail_2.
                CMiscHelp.ShowMessageHint("customization_buy_fail_" + resultValue, true);
            }
        }

        public void RequestEquip(enumCustomizationType type, int ID, bool isEquipAlready)
        {
            CDataArray msg = new CDataArray();

            msg.Push((int)CustomClient.CustomClient_Request_Customization_Equip);
            // Works as a toggle: an item already equipped is sent as Unequip, any other item as
            // Equip.
            msg.Push(isEquipAlready ? (int)enumCustomizationOption.Unequip : (int)enumCustomizationOption.Equip);
            msg.Push((int)type);
            msg.Push(ID);

            msg.Flush();
        }

        public void ResponseEquip(CDataArray msg)
        {
            if (msg == null)
            {
                return;
            }

            int offset = 0;

            int option = msg.GetInt(++offset, -1);          //操作类型： (1"装备"，2"取消")
            enumCustomizationType type = (enumCustomizationType)msg.GetInt(++offset, -1);
            int ID = msg.GetInt(++offset, -1);          //ID号  物品表中的ID
            int resultValue = msg.GetInt(++offset, -1); //结果： (0成功，1数据不存在,2数据已被装配，3数据未被装配)

            if (resultValue == 0)
            {
                // Any option value other than Equip is applied as unequipping.
                ChangeEquipState(type, ID, option == (int)enumCustomizationOption.Equip);
            }
            else
            {
                // For example, result 3 shows customization_equip_fail_3.
                CMiscHelp.ShowMessageHint("customization_equip_fail_" + resultValue, true);
            }
        }

        public void ChangeEquipState(enumCustomizationType type, int itemID, bool isEquip)
        {
            CustomItemList curlist = GetItemListPtr(type);
            if (curlist == null)
            {
                return;
            }

            // When the ID is not listed, the item is left alone, but the changed cell is still
            // reported below.
            curlist.SetEquipState(itemID, isEquip);

            m_ChangedCellID = itemID;
            IsCustomizationCellChanged = true;
        }

        #region public props

        public bool IsCustomizationListChanged
        {
            get
            {
                return m_IsCustomizationDataChanged;
            }
            set
            {
                m_IsCustomizationDataChanged = value;
            }
        }

        public bool IsCustomizationCellChanged
        {
            get
            {
                return m_IsCustomizationCellChanged;
            }
            set
            {
                m_IsCustomizationCellChanged = value;
            }
        }

        public int ChangedCellID
        {
            get
            {
                return m_ChangedCellID;
            }
            set
            {
                m_ChangedCellID = value;
            }
        }

        #endregion

        private CCustomizationManager()
        {
            // 表情动作演出列表
            m_ActionDanceShow = new CustomItemList();

            m_IsCustomizationDataChanged = false;
            m_IsCustomizationCellChanged = false;
            m_ChangedCellID = -1;
        }


    }
}
