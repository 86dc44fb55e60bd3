using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Friend requests sent from the friends window: search a role by name, follow a role.
    /// </summary>
    public enum enumChatOption
    {
        enumSearchMember = CustomClient.CustomClient_Search_Target_Friend,
        enumAddFocusMember = CustomClient.CustomClient_Add_Player_Focus,
    }
}
