using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Wish fountain replies, handed to CWishFountainMgr.
    /// </summary>
    public static class cbDraw
    {
        /// <summary>
        /// Gold total, free gold draws, gold cool-down, then the same three for diamonds, the
        /// diamond total price and its discount.
        /// </summary>
        public static void OnFreshDrawData(CDataArray msg)
        {
            int pos = 0;
            CDrawItemData data = new CDrawItemData();
            data.goldTotal = msg.GetInt(++pos, 0);
            data.freeGoldNum = msg.GetInt(++pos, 0);
            data.goldCDTime = msg.GetInt(++pos, 0);
            data.diamondTotal = msg.GetInt(++pos, 0);
            data.freeDiamondNum = msg.GetInt(++pos, 0);
            data.diamondCDTime = msg.GetInt(++pos, 0);
            data.diamondTotalPrice = msg.GetInt(++pos, 0);
            data.diamondDiscount = msg.GetInt(++pos, 0);
            CWishFountainMgr.GetInstance().FreshData(data);
        }

        /// <summary>
        /// A count, then item id, number, valid time and level of each legend item.
        /// </summary>
        public static void OnFreshLegendItemData(CDataArray msg)
        {
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                ItemData data = new ItemData();
                data.nItemID = msg.GetInt(++pos, 0);
                data.nNum = msg.GetInt(++pos, 0);
                data.nValid = msg.GetInt(++pos, 0);
                data.nLevel = msg.GetInt(++pos, 0);
                CWishFountainMgr.GetInstance().AddLegendItemData(data);
            }
            CWishFountainMgr.GetInstance().LegendItemDataReady = true;
        }

        public static void OnFreshPrize(CDataArray msg)
        {
            CWishFountainMgr.GetInstance().OnFreshPrize(msg);
        }
    }
}
