using System;
using System.Collections.Generic;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Net
{
    public static class CCustomMsgBroadCastProc
    {
        /// <summary>
        /// A broadcast id (CCustomMsgBroadCastID) and the texts its line is formatted with; the
        /// line scrolls as a system broadcast.
        /// </summary>
        public static void OnBroadCastMsg(CDataArray msg)
        {
            CCustomMsgBroadCastID id = (CCustomMsgBroadCastID)msg.GetInt(1, 0);
            List<object> args = new List<object>();
            for (int i = 2; i < msg.GetCount(); ++i)
            {
                args.Add(msg.GetWideStr(i, ""));
            }
            string text = string.Format(CTextHelp.GetInstance().GetText(id.ToString()), args.ToArray());
            CSystemBroadCast.GetInstance().AddBroadCast(new BroadMessage(text, CSystemBroadCast.SYSTEM_MSG_TYPE));
        }
    }
}
