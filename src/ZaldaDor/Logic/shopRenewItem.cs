using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Renewal of owned items: asks the server for an item's renewal price, keeps the answer, and
    /// sends the renewal.
    /// </summary>
    public static class shopRenewItem
    {
        private static CRenewItemInfo s_Info;

        private static void Send(CustomClient cmd, int configId, int serverId)
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)cmd);
            msg.Push(configId);
            msg.Push(serverId);
            msg.Flush();
        }

        public static void RequestRenewItemInfo(int configId, int serverId)
        {
            s_Info = null;
            Send(CustomClient.CustomClient_GET_RENEW_ITEM_PRICE, configId, serverId);
        }

        public static void SetRenewItemInfo(CRenewItemInfo info)
        {
            s_Info = info;
        }

        // The price last answered, or null while it is asked
        public static CRenewItemInfo GetRenewItemInfo()
        {
            return s_Info;
        }

        public static void RenewMyItem(int configId, int serverId)
        {
            Send(CustomClient.CustomClient_RENEW_ITEM, configId, serverId);
        }
    }
}
