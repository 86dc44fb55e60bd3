using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Requests the shop pages send when their windows refresh.
    /// </summary>
    public enum enumMsgType
    {
        refreshwindow_grounp_message = (int)CustomClient.CustomClient_GROUP_BUYING_DATA,
        // No code fixes these two ids; they sit in a range no other request uses.
        refresh_shopCheckOut = 0x700,
        refreshwindow_EditPersonal,
    }
}
