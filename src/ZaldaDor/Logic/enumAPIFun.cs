using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Shop requests the client sends, under the codes of CustomClient.
    /// </summary>
    public enum enumAPIFun
    {
        GET_Part_ShopInfo = CustomClient.CustomClient_REQUEST_SHOP_DATA,
        GET_ownership_Part_ShopInfo = CustomClient.CustomClient_Request_BrandStore_Info,
        GET_Activity_ShopInfo = CustomClient.CustomClient_SPECIAL_STORE_ITEM,
        Do_Shop_Buy_ServerItem = CustomClient.CustomClient_BUY_SHOP_ITEM,
        GET_NeedBuyItems = CustomClient.CustomClient_CUSTOMMSG_TEST_BUY_ITEM,
        GET_NeedBuyItemsNum = CustomClient.CustomClient_SIGLE_ITEM_INFO,
    }

    /// <summary>
    /// How a purchase names its goods.
    /// </summary>
    public enum enumDistribution
    {
        DISTRIBUTION_TYPE_SERVER_ID = 0,
        DISTRIBUTION_TYPE_CONFIG_ID = 1,
    }
}
