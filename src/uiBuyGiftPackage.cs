/*
 * Purchase window for the gift-package activity with id 48. Showing the page makes that activity
 * current and requests its details. Update polls CActivityManager.CurrentActivityDetail every
 * frame and redraws only once the detail is ready and flagged as new, then clears the flag. The
 * award state decides whether the buy or the accept button is shown. Buying goes through a confirm
 * box and then the recharge manager; accepting calls AcceptAward directly.
 */
using System;
using ZaldaDor.Framework.Misc;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

public class uiBuyGiftPackage : IMonoBase
{
    public override void OnPageInit()
    {
        m_list = CMiscHelp.GetChildComponent<DMListView>(this.transform, "ItemList");
        m_title = transform.Find("uiRootMin/root/content/DH/DHbg").GetComponent<UITexture>();
        m_buyRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/root/content/btn/root/Wantroot");
        m_getRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/root/content/btn/root/Getroot");
        m_list.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);

        BindBtnClk("uiRootMin/root/content/btn/root/Wantroot/btn", Recharge);
        BindBtnClk("uiRootMin/root/content/btn/root/Getroot/btn", AcceptAward);
        BindBtnClk("uiRootMin/root/closeBtn", OnCloseBtn);
        // Registers for per-frame Update calls, which drive the polling of the activity detail.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void OnPageShow()
    {
        // The id is set before the request; Update picks up the reply once IsDataReady and
        // IsNewUpdate are set.
        CActivityManager.CurrentActivityID = 48;
        CActivityManager.GetInstance().RequestIndependentActivityDetail();
    }

    public override void OnPageHide()
    {
        base.OnDestroy();
    }

    public override void Update()
    {
        IActivityDetail info = CActivityManager.CurrentActivityDetail;
        if (info == null)
            return;
        if (!info.IsDataReady)
            return;

        if (info.IsNewUpdate)
        {
            OnFreshPage(info);
        }
    }

    void OnFreshPage(IActivityDetail activityInfo)
    {
        CActivityBuyGiftPackage info = activityInfo as CActivityBuyGiftPackage;
        if (info == null)
            return;

        CAwardInfo<int> data = info != null ? info.AwardArray : null;

        // The current price picks the banner: 1, 6, 30 and 68 each have their own texture, and any
        // other price leaves the previous one in place.
        if (info.GetCurPrice() == 1)
        {
            m_title.mainTexture = CMiscHelp.GetDestinationRes("ui/PurchasePacks/xiangou01") as Texture;
        }
        if (info.GetCurPrice() == 6)
        {
            m_title.mainTexture = CMiscHelp.GetDestinationRes("ui/PurchasePacks/xiangou02") as Texture;			
        }
        if (info.GetCurPrice() == 30)
        {
            m_title.mainTexture = CMiscHelp.GetDestinationRes("ui/PurchasePacks/xiangou03") as Texture;
        }
		if (info.GetCurPrice() == 68)
        {
            m_title.mainTexture = CMiscHelp.GetDestinationRes("ui/PurchasePacks/xiangou04") as Texture;
        }
        // Without award data the banner is still updated but IsNewUpdate stays set, so the page
        // tries again on each frame.
        if (data == null)
            return;

        m_state = data.AwardState;

        if (m_state == enumAwardState.EnableAccept)
        {
            CMiscHelp.SetActive(m_buyRoot, false);
            CMiscHelp.SetActive(m_getRoot, true);
        }
        else
        {
            CMiscHelp.SetActive(m_buyRoot, true);
            CMiscHelp.SetActive(m_getRoot, false);
        }

        // One list item per award; each cell fills itself by index from the same activity detail.
        m_list.GenerateItemList(data.AwardCount);

        info.IsNewUpdate = false;
    }

    void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_BuyGiftPakage);
    }

    private void Recharge(GameObject go)
    {
        IActivityDetail info = CActivityManager.CurrentActivityDetail;
        if (info == null)
            return;
        CActivityBuyGiftPackage acDetailInfo = info as CActivityBuyGiftPackage;
        if (acDetailInfo == null)
            return;

        int rmbCount = acDetailInfo.GetCurPrice();

        string Content = string.Format(
            CTextHelp.GetInstance().GetText("ConfirmBuyLimitedGiftPackage", "ConfirmBuyLimitedGiftPackage"),
            rmbCount.ToString());
        // Only a confirmed answer goes on to the recharge in OnMsgBoxClkCallBack.
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, Content, OnMsgBoxClkCallBack);
    }

    private void AcceptAward(GameObject go)
    {

        IActivityDetail info = CActivityManager.CurrentActivityDetail;
        if (info == null)
            return;

        CActivityBuyGiftPackage detailInfo = info as CActivityBuyGiftPackage;
        CAwardInfo<int> data = detailInfo != null ? detailInfo.AwardArray : null;

        if (data == null)
            return;

        m_state = data.AwardState;

        // The award is claimed only while its state is EnableAccept.
        if (enumAwardState.EnableAccept != m_state)
            return;

        CActivityManager.GetInstance().AcceptAward();
    }



    void OnMsgBoxClkCallBack(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed)
            return;

        IActivityDetail info = CActivityManager.CurrentActivityDetail;
        if (info == null)
            return;
        CActivityBuyGiftPackage acDetailInfo = info as CActivityBuyGiftPackage;
        if (acDetailInfo == null)
            return;

        int rmbCount = acDetailInfo.GetCurPrice();

        // The recharge unit is looked up by price; its id, title and description go to
        // ProcessRecharge with the price as text.
        CRechargeUnit rechargeUnit = CRechargeConfig.GetUnitByRMBCountAndIsRechargeItem(acDetailInfo.GetCurPrice());

        CRechargeManager.GetInstance().ProcessRecharge(rechargeUnit.ID,
                                                     rmbCount.ToString(),
                                                     rechargeUnit.Title,
                                                     rechargeUnit.Description); 
    }

    private ZaldaDor.Logic.enumAwardState m_state;
    DMListView m_list;
    Transform m_buyRoot;
    Transform m_getRoot;
    UITexture m_title;
    IActivityDetail activityInfo;
}
