using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Contact requests the friend pages send, under the codes of CustomClient.
    /// </summary>
    public enum enumChatOption
    {
        enumAddFocusMember = CustomClient.CustomClient_Add_Player_Focus,
        enumSearchMember = CustomClient.CustomClient_Search_Target_Friend,
    }
}
