namespace ZaldaDor.Logic
{
    // Renewal price of one owned item; the discount is in tenths
    public class CRenewItemInfo
    {
        public int m_configId;
        public int m_serverId;
        public int m_gCash;
        public int m_dCash;
        public int m_discount;
    }
}
