namespace ZaldaDor.Logic
{
    /// <summary>
    /// Shop tabs: the role-item main tab, and the model categories (enumModelCategory vehicle,
    /// suit, dress suit) that try-on treats apart.
    /// </summary>
    public enum enumSubShopPackage
    {
        enumSubShopPackage_Roleitem = 2,
        enumSubShopPackage_MagicStaff = 30,
        enumSubShopPackage_Suit = 80,
        enumSubShopPackage_MagicSuit = 81,
    }

    /// <summary>
    /// Main pages of the package, compared with CMyPackageManager.MainType.
    /// </summary>
    public static class enumPackageMainPage
    {
        public const int Package_Page_Props = 4;
        public const int Package_Page_Class = 5;
    }

    /// <summary>
    /// Sex an award is meant for, as the role's sex value: 0 male, 1 female.
    /// </summary>
    public enum enumSexNeed
    {
        enumSexNeed_Male = 0,
        enumAexNeed_Famal = 1,
    }

    /// <summary>
    /// Customization equip request: 1 equip, 2 take off.
    /// </summary>
    public enum enumCustomizationOption
    {
        Equip = 1,
        Unequip = 2,
    }

    /// <summary>
    /// Slots of the data a pop-up menu is opened with, in the order its callers push them.
    /// </summary>
    public enum enumMainMenuParam
    {
        MAIN_MENU_PARAM_USERID = 0,
        MAIN_MENU_PARAM_FRIENDPAGETYPE = 2,
        MAIN_MENU_PARAM_FRIENDTYPE = 3,
        MAIN_MENU_PARAM_ISADAPTIVETEACHER = 4,
        MAIN_MENU_PARAM_ISSPECIALFRIEND = 5,
        // The guild menu's target is the role acting (its own duty, pushed 4th), native the row tapped (3rd).
        MAIN_MENU_PARAM_TARGETGUILDINDENTITY = 3,
        MAIN_MENU_PARAM_NATIVEGUILDINDENTITY = 2,
        MAIN_MENU_PARAM_TOP_LIST_TYPE = 2,
    }

    /// <summary>
    /// Pages and kinds of goods: the shop tab whose list scrolls, the package page of the shop
    /// cart, and the kinds of coupon by config id / 1000.
    /// </summary>
    public enum PackType
    {
        SCROLL = 1,
        CAR = 3,
        EM_GOODTYPE_COUPON = 15,
        EM_GOODTYPE_JIFENQUAN_CHARGEBACK = 16,
        EM_GOODTYPE_JIFENQUAN_NOCHARGEBACK = 17,
    }
}
