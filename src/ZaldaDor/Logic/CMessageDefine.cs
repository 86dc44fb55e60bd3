using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Message ids the gift-sending page pushes, on the client codes that carry them.
    /// </summary>
    public static class CMessageDefine
    {
        public const int MSG_ADD_PRESENTS_REQ = (int)CustomClient.CustomClient_GIVE_ITEM;
    }
}
