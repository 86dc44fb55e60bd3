using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Confession room replies, handed to CProfessManager.
    /// </summary>
    public static class cbProfess
    {
        /// <summary>
        /// The confession: target id and name, then confessor id and name. Gifts and boos go to
        /// the target.
        /// </summary>
        public static void OnProfess(CDataArray msg)
        {
            int pos = 0;
            long toId = msg.GetLong(++pos, 0);
            string toName = msg.GetWideStr(++pos, "");
            long fromId = msg.GetLong(++pos, 0);
            CProfessManager.GetInstance().SetProfessInfo(toId, toName, fromId, msg.GetWideStr(++pos, ""));
            CProfessManager.GetInstance().SetToUserId(toId);
        }

        /// <summary>
        /// A gift or boo thrown in the room, as the line the room shows.
        /// </summary>
        public static void OnGiftBoo(CDataArray msg)
        {
            CProfessManager.GetInstance().SetTxtInfo(msg.GetWideStr(1, ""));
        }
    }
}
