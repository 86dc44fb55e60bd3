using System;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Replies to what one player does for another (praise, follow, gifts); each starts with its
    /// result, shown as that action's result text.
    /// </summary>
    public static class CCustomMsgProcPlayerContact
    {
        static int ShowResult(CDataArray msg, string action)
        {
            int result = msg.GetInt(1, -1);
            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat(action, "_result_", result), true);
            return result;
        }

        public static void OnPrisePlayer(CDataArray msg)
        {
            ShowResult(msg, "prise_player");
        }

        /// <summary>
        /// Result and the guild member now followed.
        /// </summary>
        public static void OnAddFocus(CDataArray msg)
        {
            if (0 == ShowResult(msg, "add_focus") && CGuildManager.GetInstance().UpdateGuildMemberInfo(msg.GetLong(2, 0), "concern_ok", ""))
            {
                CGuildManager.GetInstance().IsSelfGuildMemberChanged = true;
            }
        }

        public static void OnGiveGift(CDataArray msg)
        {
            ShowResult(msg, "give_gift");
        }

        public static void OnSendOrRecvGiftResult(CDataArray msg)
        {
            ShowResult(msg, "give_glamour");
        }
    }
}
