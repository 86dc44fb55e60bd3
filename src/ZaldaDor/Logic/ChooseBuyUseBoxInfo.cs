namespace ZaldaDor.Logic
{
    /// <summary>
    /// What the number picker (uiChooseBuyUseNumBox) shows: the item, its unit price, how many are
    /// owned or left, and whether it is bought, used, recycled or given.
    /// </summary>
    public class ChooseBuyUseBoxInfo
    {
        public string Titlename;
        public int Configid;
        public int severId;
        public int Price;
        public int Count;
        public int MaxCount = 99;
        public int LimtnCount;
        public int CashType;
        public string Name;
        public string IconPath;
        public string giftDesc;
        public string giftNotice;
        public ItemTag Itemtag;
        public bool isDiamond;
        public bool IsBuyOrUse;
        public bool IsBangzuan;
        public bool isContribShop;
        public bool isGift;
        public bool isRecycle;
    }
}
