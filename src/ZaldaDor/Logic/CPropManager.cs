/*
 * Central entry point for the player's props. It keeps one CPropGroup of server ids per
 * enumPropType, records the newest buy time per config id, and routes items into CPropItemPool and
 * CPropEquipManager. Static helpers read local config and net properties, build icon paths, and
 * send use, recycle and compose requests as CDataArray packets. AddPropItem and DelPropItem keep
 * the pool, the type group, the combined enumPropType_All group and the equip manager in step, and
 * CPropSortByBuyTime reorders the groups by recorded buy time.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Localization;

namespace ZaldaDor.Logic
{
    public class CPropManager
    {
        public delegate int CheckPropByProperty(int propID, CDataArray parm);

        private CPropGroup[] m_groupArr;
        private Dictionary<int, long> m_buyTimeCache;

        private static CPropManager s_instance;
        public static CPropManager GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CPropManager();
            }
            return s_instance;
        }

        /// <summary>
        /// Merges new server values into the pooled item and marks the equip manager changed for
        /// function props, which are among those registered with it.
        /// </summary>
        public void FreshPropItem(int serverId, CDataProperty property)
        {
            CPropItemPool.GetInstance().UpdateProperty(serverId, property);
            CPropItem propItem = CPropItemPool.GetInstance().GetItem(serverId);
            if (propItem != null)
            {
                if (propItem.GetPropType() == enumPropType.enumPropType_Function)
                {
                    CPropEquipManager.GetInstance().IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Builds a fresh filtered group from the stored group of that type. The func delegate
        /// receives each item's config id and cd, and an item is kept unless func returns -1. The
        /// stored group is not modified.
        /// </summary>
        public CPropGroup GetGroup(int type, CheckPropByProperty func, CDataArray cd)
        {
            if (type < 0 || type >= (int)enumPropType.enumPropType_Max)
            {
                return null;
            }
            CPropGroup group = new CPropGroup();
            for (int i = 0; i < m_groupArr[type].GetCount(); i++)
            {
                int poolId = m_groupArr[type].GetList()[i];
                int configId = CPropManager.GetInstance().GetPropItem(poolId).configID;
                // 将item加入sortedGroup
                int index = func.Invoke(configId, cd);
                if (index != -1)
                    group.AddItem(poolId);
            }
            return group;
        }
        /// <summary>
        /// Empties every type group and the buy-time cache; the item pool and the equip manager are
        /// left as they are.
        /// </summary>
        public void ClearAll()
        {
            for (int i = 0; i < (int)enumPropType.enumPropType_Max; i++)
            {
                CPropGroup group = m_groupArr[i];
                if (group != null)
                    group.ClearAll();
            }
            m_buyTimeCache.Clear();
        }
        public CPropGroup GetGroup(int type)
        {
            if (type < 0 || type >= (int)enumPropType.enumPropType_Max)
            {
                return null;
            }
            return m_groupArr[type];
        }
        public CPropGroup GetGroup(enumPropType type)
        {
            return GetGroup((int)type);
        }

        /// <summary>
        /// Compares config id divided by 1000 with three PackType codes; for example, id 12345
        /// yields 12. A config id is added once per matching stack, so the list can contain
        /// duplicates.
        /// </summary>
        public List<int> GetCouponConfigList()
        {
            List<int> confList = new List<int>();

            CPropGroup group = GetInstance().GetGroup(enumPropType.enumPropType_All);
            if (group == null)
            {
                return null;
            }
            
            for (int i = 0; i < group.GetCount(); i++)
            {
                int itemID = group.GetItemByIndex(i);
                CPropItem item = GetInstance().GetPropItem(itemID);
                if (item != null)
                {
                    if(item.configID / 1000 == (int)PackType.EM_GOODTYPE_JIFENQUAN_CHARGEBACK
                        || item.configID / 1000 == (int)PackType.EM_GOODTYPE_JIFENQUAN_NOCHARGEBACK
                        || item.configID / 1000 == (int)PackType.EM_GOODTYPE_COUPON)
                    {
                        confList.Add(item.configID);
                    }
                }
            }

            return confList;
        }



        /// <summary>
        /// Sums Amount over every stack with this config id in the combined group. Chat bubbles,
        /// head boxes and enter-room animations are never added to that group, so they count 0
        /// here.
        /// </summary>
        public int GetPropAmount(int configId)
        {
            CPropGroup group = GetInstance().GetGroup(enumPropType.enumPropType_All);
            if (group == null)
            {
                return 0;
            }
            
            int num = 0;
            for (int i = 0; i < group.GetCount(); i++)
            {
                int itemId = group.GetItemByIndex(i);
                CPropItem item = GetInstance().GetPropItem(itemId);
                if (item != null && item.configID == configId)
                {
                    num += item.GetNetProperty().GetInt("Amount", 0);
                }
            }
            return num;
        }

        /// <summary>
        /// The pool add is ignored for a repeated server id, but the group adds still run, and
        /// groups ignore duplicates themselves. The buy time is recorded for every item. The equip
        /// manager is told about function, head box, chat bubble and enter-room animation props.
        /// </summary>
        public void AddPropItem(CPropItem item)
        {
            if (item == null)
            {
                return;
            }
            CPropItemPool.GetInstance().AddItem(item.serverID, item);
            AddPropItem(item.GetPropType(), item.serverID);
            if (item.GetPropType() != enumPropType.enumPropType_ChatBubble  &&
                item.GetPropType() != enumPropType.enumPropType_HeadBox     &&
                item.GetPropType() != enumPropType.enumPropType_EnterRoomAnim   )
            {
                AddPropItem(enumPropType.enumPropType_All, item.serverID);
            }
			SaveBuyTime(item.configID, item.buyTime);

            if (item.GetPropType() == enumPropType.enumPropType_Function ||
                item.GetPropType() == enumPropType.enumPropType_HeadBox ||
                item.GetPropType() == enumPropType.enumPropType_ChatBubble ||
                item.GetPropType() == enumPropType.enumPropType_EnterRoomAnim)
            {
                CPropEquipManager.GetInstance().AddEquipPropItem(item.configID, item.serverID);
            }
        }
        /// <summary>
        /// Slot 0 is rebuilt from the entire pool via SortGrop, while every other slot is only
        /// re-sorted within its own ids. Every slot must be non-null, which the constructor
        /// ensures.
        /// </summary>
        public void CPropSortByBuyTime()
        {
            for (int i = 0; i < (int)enumPropType.enumPropType_Max; i++)
            {
                CPropGroup group = m_groupArr[i];
                if (i == 0)
                {
                    group.SortGrop();
                }
                else
                {
                    group.SortSubGrop();
                }
            }
        }
        /// <summary>
        /// Creates a missing group slot before adding to it.
        /// </summary>
        private void AddPropItem(enumPropType type, int serverId)
        {
            CPropGroup group = m_groupArr[(int)type];
            if (group == null)
            {
                group = new CPropGroup();
                m_groupArr[(int)type] = group;
            }
            group.AddItem(serverId);
        }

        /// <summary>
        /// Removal from the equip manager happens only for function props. The id is then removed
        /// from its own type group and from the combined group, where removing an absent id does
        /// nothing.
        /// </summary>
        public void DelPropItem(int serverId)
        {
            CPropItem item = GetPropItem(serverId);
            if (item == null)
            {
                return;
            }
            CPropItemPool.GetInstance().DelItem(serverId);

            if (item.GetPropType() == enumPropType.enumPropType_Function)
            {
                CPropEquipManager.GetInstance().RemoveEquipPropItem(item.configID, item.serverID);
            }

            DelPropItem(item.GetPropType(), serverId);
            DelPropItem(enumPropType.enumPropType_All, serverId);
        }
        private void DelPropItem(enumPropType type, int serverId)
        {
            CPropGroup group = m_groupArr[(int)type];
            if (group == null)
            {
                return;
            }
            group.DelItem(serverId);
        }
        public CPropItem GetPropItem(int serverId)
        {
            return CPropItemPool.GetInstance().GetItem(serverId);
        }

        /// <summary>
        /// Collects every stack of a config within one type group; an out-of-range type gives an
        /// empty list.
        /// </summary>
        public List<CPropItem> GetAllItemByConfigId(int configId, int type)
        {
            List<CPropItem> itemList = new List<CPropItem>();

            CPropGroup group = GetGroup(type);
            if (group != null)
            {
                for (int i = 0; i < group.GetCount(); i++)
                {
                    CPropItem item = GetPropItem(group.GetItemByIndex(i));
                    if (item != null && item.configID == configId)
                    {
                        itemList.Add(item);
                    }
                }
            }

            return itemList;
        }

        /// <summary>
        /// The index applies to the filtered group, so the same index can name different items
        /// under different filters. Past the end, the -1 id normally finds nothing and null is
        /// returned.
        /// </summary>
        public CPropItem GetItem(int type, int index, CheckPropByProperty func, CDataArray cd)
        {
            CPropGroup group = GetGroup(type, func, cd);
            if (group == null)
            {
                return null;
            }
            return GetPropItem(group.GetItemByIndex(index));
        }
        public CPropItem GetItem(int type, int index)
        {
            CPropGroup group = GetGroup(type);
            if (group == null)
            {
                return null;
            }
            return GetPropItem(group.GetItemByIndex(index));
        }
        /// <summary>
        /// Returns 0 for a config id with no recorded purchase.
        /// </summary>
        public long GetBuyTime(int configID)
        {
            long time = 0;
            if (m_buyTimeCache.ContainsKey(configID))
            {
                time = m_buyTimeCache[configID];
            }
            return time;
        }
        /// <summary>
        /// Keeps the largest time seen for each config id; for example, 100 followed by 80 leaves
        /// 100.
        /// </summary>
        private void SaveBuyTime(int configID, long buyTime)
        {
            if (m_buyTimeCache.ContainsKey(configID))
            {
                long oldBuyTime = m_buyTimeCache[configID];
                if (buyTime > oldBuyTime)
                {
                    m_buyTimeCache[configID] = buyTime;
                }
            }
            else
            {
                m_buyTimeCache.Add(configID, buyTime);
            }
        }
        /// <summary>
        /// Zero-pads to at least five digits: 42 gives 00042, while 123456 stays 123456.
        /// </summary>
        public static string GetStrGoodsId(int nGoodsId)
        {
            return System.String.Format("{0:D5}", nGoodsId);
        }

        /// <summary>
        /// Returns an empty string for non-positive or unknown ids, and logs the unknown ones.
        /// Otherwise returns Texture/Props/ plus the padded id, passed through localization when
        /// needLocalizeIcon is non-zero.
        /// </summary>
        public static string GetIconPath(int nGoodsId)
        {
            if (nGoodsId <= 0)
            {
                return "";
            }
            CDataProperty cdGoods = GetLocalProperty(nGoodsId);
            if (cdGoods == null)
            {
                Debug.LogError("nGoodsId = " + nGoodsId);
                IHelp.GetLogManager().LogFile("nGoodsId = " + nGoodsId);
                return "";
            }
            string file = "Texture/Props/" + GetStrGoodsId(nGoodsId);

            bool isNeedLocalize = (cdGoods.GetInt("needLocalizeIcon", 0) == 0) ? false : true;
            if (isNeedLocalize)
                file = CLocalizationManager.GetLocalizePath(file);

            return file;
        }

        public static CDataProperty GetLocalProperty(int configId)
        {
            return CPropLocalConfig.GetInstance().GetProperty(configId);
        }
        public static CDataProperty GetNetProperty(int serverId)
        {
            return CPropItemPool.GetInstance().GetProperty(serverId);
        }

        public static string GetName(int configId)
        {
            CDataProperty cdReboot = GetLocalProperty(configId);
            if (cdReboot == null)
            {
                return "";
            }
            return cdReboot.GetWideStr("name", "");
        }
        /// <summary>
        /// Packet order is the command, the paid flag as 1 or 0, the server id, then the count;
        /// UseProp sends unpaid with count 1.
        /// </summary>
        public static void RequestUseItem(bool needPayed, int idForServer, int count)
        {
            CDataArray send_array = new CDataArray();
            send_array.Push((int)NetCmdType.CMDTYPE_PROP_USE);
            send_array.Push((needPayed) ? 1 : 0);
            send_array.Push(idForServer);
            send_array.Push(count);
            send_array.Flush();
        }
        public static void RequestRecycleItem(int configId, int barId, int count)
        {
            CDataArray send_array = new CDataArray();
            send_array.Push((int)NetCmdType.CMDTYPE_RECYCLE_PROP);
            send_array.Push(configId);
            send_array.Push(barId);
            send_array.Push(count);
            send_array.Flush();
        }

        /// <summary>
        /// Negative config ids are rejected locally; otherwise the command, the config id and a
        /// fixed 1 are sent.
        /// </summary>
        public void RequestComposeCloth(int configID)
        {
            if (configID < 0)
            {
                return;
            }

            CDataArray send_array = new CDataArray();
            send_array.Push((int)NetCmdType.CMDTYPE_COMPOSE_CLOTHES);
            send_array.Push(configID);
            send_array.Push(1);
            send_array.Flush();
        }

        /// <summary>
        /// Pre-creates a group for every type slot, so GetGroup returns null only for out-of-range
        /// types.
        /// </summary>
        private CPropManager()
        {
            m_groupArr = new CPropGroup[(int)enumPropType.enumPropType_Max];
            for (int i = 0; i < (int)enumPropType.enumPropType_Max; i++)
            {
                m_groupArr[i] = new CPropGroup();
            }
            m_buyTimeCache = new Dictionary<int, long>();
        }

        static CPropManager()
        {

        }
    }
}
