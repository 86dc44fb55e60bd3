using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    public static class cbGiftPackage
    {
        /// <summary>
        /// A package's config id, a count, then config id, count and validity of each item in it.
        /// </summary>
        public static void OnReceiveGiftPackageData(CDataArray msg)
        {
            int pos = 0;
            GiftPreviewManager preview = GiftPreviewManager.GetInstance();
            preview.CurGiftPropID = msg.GetInt(++pos, 0);
            int count = msg.GetInt(++pos, 0);
            preview.GetCurGiftPackageList().Clear();
            for (int i = 0; i < count; ++i)
            {
                GiftPackageItemUnit unit = new GiftPackageItemUnit();
                unit.configID = msg.GetInt(++pos, 0);
                unit.count = msg.GetInt(++pos, 0);
                unit.vaild = msg.GetInt(++pos, 0);
                preview.GetCurGiftPackageList().Add(unit);
            }
            preview.NeedRefreshGiftPackageUI.Data = true;
        }
    }
}
