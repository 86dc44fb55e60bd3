using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Two-player interaction replies: an invitation to answer, the answer to ours, and the
    /// interaction both roles play.
    /// </summary>
    public static class CCustomMsgProcInteractive
    {
        /// <summary>
        /// Sender id and name, then the action id. The player is asked, and the answer goes back
        /// with the sender and the action.
        /// </summary>
        public static void OnReceiveInviteMsgFromSender(CDataArray msg)
        {
            int pos = 0;
            CDataArray answer = new CDataArray();
            answer.Push((int)CustomClient.CustomClient_ACCEED_INTERACTIVE_ACTIONS);
            answer.Push(msg.GetLong(++pos, 0));
            string name = msg.GetWideStr(++pos, "");
            answer.Push(msg.GetInt(++pos, 0));
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel,
                string.Format(CTextHelp.GetInstance().GetText("interactive_invite", "{0}"), name), OnAnswerInvite, answer);
        }

        static void OnAnswerInvite(bool isConfirmed, CDataArray answer)
        {
            answer.Push(isConfirmed ? 1 : 0);
            answer.Flush();
        }

        /// <summary>
        /// The invited player's name and answer (1 accepted); a refusal is told to the player,
        /// an acceptance is followed by the interaction itself.
        /// </summary>
        public static void OnReceiveAcceedResultFromOther(CDataArray msg)
        {
            if (0 == msg.GetInt(2, 0))
            {
                CMsgManager.GetInstance().PushHint(string.Format(CTextHelp.GetInstance().GetText("interactive_refused", "{0}"), msg.GetWideStr(1, "")), true);
            }
        }

        // The action id, then the user ids of the role that asked and of its partner.
        public static void OnReceiveBeginInteractiveMsg(CDataArray msg)
        {
            CMutualAnimManager.GetInstance().PlayMutualAnim(msg.GetInt(1, 0).ToString(), msg.GetLong(2, 0), msg.GetLong(3, 0));
        }
    }
}
