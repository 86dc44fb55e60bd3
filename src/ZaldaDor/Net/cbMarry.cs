using System;
using System.Collections.Generic;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Wedding replies, handed to CMarryListManager and CCandyManager. Result replies start with
    /// the result (0 is done); another result shows the action's result text.
    /// </summary>
    public static class cbMarry
    {
        static bool IsDone(CDataArray msg, string action)
        {
            int result = msg.GetInt(1, -1);
            if (0 != result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat(action, "_result_", result), true);
            }
            return 0 == result;
        }

        /// <summary>
        /// Result and the candies the window shows; each reader marks the count changed for it.
        /// </summary>
        public static void OnGetCandies(CDataArray msg)
        {
            if (IsDone(msg, "marry_get_candies"))
            {
                CCandyManager.GetInstance().SetCandyInfo(msg.GetInt(2, 0));
                CCandyManager.GetInstance().Changed = true;
            }
        }

        /// <summary>
        /// Result and the candies received.
        /// </summary>
        public static void OnGiveCandies(CDataArray msg)
        {
            if (IsDone(msg, "marry_give_candies"))
            {
                CCandyManager.GetInstance().SetGiveNum(msg.GetInt(2, 0));
                CCandyManager.GetInstance().Changed = true;
            }
        }

        public static void OnRefreshCandies(CDataArray msg)
        {
            CCandyManager.GetInstance().SetCandyInfo(msg.GetInt(1, 0));
            CCandyManager.GetInstance().Changed = true;
        }

        public static void OnMarryApply(CDataArray msg)
        {
            if (IsDone(msg, "marry_apply"))
            {
                CMarryListManager.GetInstance().RequestRoomPage(1);
            }
        }

        /// <summary>
        /// Whether a wedding is on (1) in the player's room.
        /// </summary>
        public static void OnRefreshMarryTag(CDataArray msg)
        {
            bool bOn = 0 != msg.GetInt(1, 0);
            CMarryListManager.GetInstance().MarryStart = bOn;
            CMarryListManager.GetInstance().MarryEnd = !bOn;
        }

        public static void OnStartMarry(CDataArray msg)
        {
            if (IsDone(msg, "marry_start"))
            {
                CMarryListManager.GetInstance().MarryStart = true;
                CMarryListManager.GetInstance().MarryEnd = false;
            }
        }

        public static void OnResponseBless(CDataArray msg)
        {
            if (IsDone(msg, "marry_bless"))
            {
                CMarryListManager.GetInstance().RequestBlessList();
            }
        }

        /// <summary>
        /// Result, a count, then rank, both names, vip levels and sexes, and the blessing of each.
        /// </summary>
        public static void OnResponseBlessList(CDataArray msg)
        {
            int pos = 0;
            int result = msg.GetInt(++pos, 0);
            int count = msg.GetInt(++pos, 0);
            List<BlessListData> list = new List<BlessListData>();
            for (int i = 0; i < count; ++i)
            {
                BlessListData data = new BlessListData();
                data.no = msg.GetInt(++pos, 0);
                data.name1 = msg.GetWideStr(++pos, "");
                data.vip1 = msg.GetInt(++pos, 0);
                data.sex1 = msg.GetInt(++pos, 0);
                data.name2 = msg.GetWideStr(++pos, "");
                data.vip2 = msg.GetInt(++pos, 0);
                data.sex2 = msg.GetInt(++pos, 0);
                data.bless = msg.GetInt(++pos, 0);
                list.Add(data);
            }
            CMarryListManager.GetInstance().ClearOldBlessData();
            CMarryListManager.GetInstance().InitBlessData(list, result);
        }
    }
}
