/// <summary>
/// Where the activity-buying window reads a good's row, laid out as ScenePersonalShopbuying reads
/// it: config id first, the gold price (above 0 when the good is paid in gold), the diamond price.
/// </summary>
public static class enum_GBV_Index
{
    public const int enum_GBV_Index_ItemId = 0;
    public const int enum_GBV_Index_PayType = 3;
    public const int enum_GBV_Index_Discount = 3;
    public const int enum_GBV_Index_DiscountDiamond = 4;
}
