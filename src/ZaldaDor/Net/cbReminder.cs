using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Notices the server keeps for the player (a kick, for one).
    /// </summary>
    public static class cbReminder
    {
        /// <summary>
        /// A count, then each notice's id and text. Each is shown, and once confirmed the server
        /// deletes it.
        /// </summary>
        public static void OnProcessNotifyMessage(CDataArray msg)
        {
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                CDataArray delete = new CDataArray();
                delete.Push((int)CustomClient.CustomClient_DELETE_NOTIFY_MESSAGE);
                delete.Push(msg.GetInt(++pos, 0));
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, msg.GetWideStr(++pos, ""), OnConfirm, delete);
            }
        }

        static void OnConfirm(bool isConfirmed, CDataArray delete)
        {
            delete.Flush();
        }
    }
}
