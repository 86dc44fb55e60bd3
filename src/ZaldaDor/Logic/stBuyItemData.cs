namespace ZaldaDor.Logic
{
    /// <summary>
    /// One good of the quick buy list: its config id and its price in gold, diamonds or bound
    /// diamonds (one of them).
    /// </summary>
    public class stBuyItemData
    {
        public int m_modelID;
        public int m_nGcash;
        public int m_nDiamond;
        public int m_nBindDiamond;
    }
}
