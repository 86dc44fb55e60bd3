using System;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Net
{
    /// <summary>
    /// The bag: asks for its items once per lobby visit and hands item replies to the item and
    /// prop managers.
    /// </summary>
    public static class cbPackage
    {
        static bool s_bRequested = false;

        public static void ResetRequestState()
        {
            s_bRequested = false;
        }

        public static void RequestPackageItems()
        {
            if (s_bRequested)
            {
                return;
            }
            s_bRequested = true;
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CustomClient_REQUEST_ITEM_EQUIP_DATA);
            data.Flush();
        }

        /// <summary>
        /// Result of using or wearing an item; a failure shows its text.
        /// </summary>
        public static void OnFreshPackage(CDataArray msg)
        {
            int result = msg.GetInt(1, 0);
            if (0 != result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("item_equip_result_", result), true);
            }
        }

        /// <summary>
        /// The server id of an item gone from the bag: clothing, else a prop.
        /// </summary>
        public static void OnItemDelete(CDataArray msg)
        {
            int serverID = msg.GetInt(1, 0);
            if (!CItemManager.GetInstance().DeleteGroupItem(serverID))
            {
                CPropManager.GetInstance().DelPropItem(serverID);
            }
        }

        /// <summary>
        /// Goods gained (config id, count): queued for the reward pop-up, whose cells read the
        /// config id first and the count second.
        /// </summary>
        public static void OnGetItemNoticeProc(CDataArray msg)
        {
            CDataArray item = new CDataArray();
            item.Push(msg.GetInt(1, 0));
            item.Push(msg.GetInt(2, 0));
            GetItemWndManager.GetInstance().Push(item);
        }

        /// <summary>
        /// Seconds left of the transformation card, shown to the player.
        /// </summary>
        public static void OnGetChristmasLeftTime(CDataArray msg)
        {
            TimeSpan left = TimeSpan.FromSeconds(msg.GetInt(1, 0));
            CMsgManager.GetInstance().PushHint(string.Format(CTextHelp.GetInstance().GetText("bianshen_left_time"), left.Hours, left.Minutes), true);
        }
    }
}
