/*
 * Switches the person pages between bag and shop through CWndController, always hiding the other
 * page before showing one, so at most one of the two is asked to show; CloseShopOrBag hides both.
 */
namespace ZaldaDor.Logic
{
    /// <summary>
    /// Bag and shop pages of the waiting and marry rooms.
    /// </summary>
    public static class CWaitingRoomCtrl
    {
        public static void Change2BagShow()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Shop);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MyPackage);
        }

        public static void Change2ShopShow()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MyPackage);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Shop);
        }

        public static void CloseShopOrBag()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MyPackage);
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Shop);
        }
    }
}
