/*
 * Shows a gift package's contents as a vertical list whose rows each hold several item cells.
 * OnPageShow subscribes to GiftPreviewManager's refresh flag and requests the package for the
 * current gift prop id. When the flag turns true, the handler clears it and rebuilds the rows.
 * OnPageHide removes the watcher.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using System;

public class uiGiftPreview : IMonoBase
{
    DMListView m_GiftPreviewList;
    

    public override void OnPageInit()
    {
        m_GiftPreviewList = CMiscHelp.GetChildComponent<DMListView>(transform, "GiftList");
        m_GiftPreviewList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        BindBtnClk("uiRootMin/btnClose", OnCloseBtn);
    }

    public override void OnPageShow()
    {
        GiftPreviewManager.GetInstance().NeedRefreshGiftPackageUI.AddWatcher(RefreshGiftPackageData);
        GiftPreviewManager.GetInstance().RequestGiftPackageInfo(GiftPreviewManager.GetInstance().CurGiftPropID);
    }

    public override void OnPageHide()
    {
        base.OnDestroy();
        GiftPreviewManager.GetInstance().NeedRefreshGiftPackageUI.RemoveWatcher(RefreshGiftPackageData);
    }

    private void RefreshGiftPackageData(IEventBase et)
    {
        // The flag is cleared before rebuilding, so the same data is not built twice. Rows round
        // up: 10 items at 4 per row gives 2.5, so 3 rows are generated.
        if (GiftPreviewManager.GetInstance().NeedRefreshGiftPackageUI.Data)
        {
            GiftPreviewManager.GetInstance().NeedRefreshGiftPackageUI.Data = false;

            int count = GiftPreviewManager.GetInstance().GetCurGiftPackageList().GetCount();//礼包物品数
            int childItemCount = CMiscConfig.GetInstance().GetInt("GiftPackageChildItemCount", 4);//ListView每个条目里的图片数

            double num = (count * 1.0f) / childItemCount;
            int itemCount=(int)Math.Ceiling(num);
            m_GiftPreviewList.GenerateItemList(itemCount);
        }

    }

    //点击关闭按钮
    private void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_GiftPreview);
    }
}
