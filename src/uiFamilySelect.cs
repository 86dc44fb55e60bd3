/*
 * Main family page: it shows whose family is being viewed, the summed love value and a side panel
 * of applications, and opens the family window for the elder, peer or junior group. Love value
 * refreshes arrive through a watcher on the manager's NeedFreshLoveValue, added at init and
 * removed on hide. Showing the page also tells the UI camera to hide the gold and diamond root,
 * and hiding the page tells the camera to show it again.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System;

public class uiFamilySelect : IMonoBase
{
    GameObject m_application;
    DMListView m_applicationList;
    UILabel m_title;
    UILabel m_belowTitle;
    UILabel m_LoveValue;		//总售爱情值
    public override void OnPageInit()
    {
        m_application = transform.Find("applicationList").gameObject;
        m_applicationList = transform.Find("applicationList/list").GetComponent<DMListView>();
        m_title = transform.Find("Button/title/Label").GetComponent<UILabel>();
        m_belowTitle = transform.Find("Button/belowTitle/Label").GetComponent<UILabel>();
        m_LoveValue = CMiscHelp.GetChildComponent<UILabel>(transform, "Button/LoveValueRoot/value");

        BindBtnClk("applicationList/panel/root/cleanBtn", OnCleanBtn);
        BindBtnClk("applicationList/panel/root/closeBtn", OnCloseBtn);
        BindBtnClk("Button/button_ZB", OnShowElder);
        BindBtnClk("Button/button_PB", OnShowPeers);
        BindBtnClk("Button/button_WB", OnShowJunior);
        BindBtnClk("Button/help/btn", OnShowHelp);
        BindBtnClk("Button/button_ShowList", OnShowApplication);

        CFamilyManager.GetInstance().NeedFreshLoveValue.AddWatcher(FreshLoveValueUI);
    }

    public override void OnPageShow()
    {
        // The application panel starts closed on every showing and is toggled by the show-list and
        // close buttons.
        CMiscHelp.SetActive(m_application, false);

        Camera c = IHelp.GetUICamera();
        if (null != c)
        {
            // With DontRequireReceiver, SendMessage does nothing if no component on the camera
            // handles this message.
            c.gameObject.SendMessage("ShowGoldDiamondRoot", false, SendMessageOptions.DontRequireReceiver);
        }


        m_applicationList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        string Name = "";
        // When the viewed family belongs to the player, the name comes from the main role's
        // network property; otherwise it comes from the card info for curUserid.
        if(CFamilyManager.GetInstance().curUserid == IHelp.GetMainRole().GetUserId())
        {
            Name = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
        }
        else
        {
            Name = logicCardManager.GetInstance().GetUserCardInfo(CFamilyManager.GetInstance().curUserid).GetWideStr(enumCardParams.enumCardParam_Name);
        }
        m_title.text = string.Format(CTextHelp.GetInstance().GetText("taitou"), Name);
        // A negative sum leaves the label text as it was; a sum of 0 or more is written as is.
        if (0 <= CFamilyManager.GetInstance().SumLoveValue)
        {
            m_LoveValue.text = CFamilyManager.GetInstance().SumLoveValue.ToString();
        }
    }

    public override void OnPageHide()
    {
        CFamilyManager.GetInstance().NeedFreshLoveValue.RemoveWatcher(FreshLoveValueUI);

        Camera c = IHelp.GetUICamera();
        if (null != c)
        {
            c.gameObject.SendMessage("ShowGoldDiamondRoot", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    void FreshLoveValueUI(IEventBase et)
    {
        // The flag is checked and then reset, so the label is rewritten once per raise and later
        // events do nothing until the manager sets the flag again.
        if (CFamilyManager.GetInstance().NeedFreshLoveValue.Data)
        {
            m_LoveValue.text = CFamilyManager.GetInstance().SumLoveValue.ToString();
            CFamilyManager.GetInstance().NeedFreshLoveValue.Data = false;
        }
    }

    void OnCleanBtn(GameObject go)
    {
    }

    void OnCloseBtn(GameObject go)
    {
        CMiscHelp.SetActive(m_application, false);
    }

    void OnShowApplication(GameObject go)
    {
        CMiscHelp.SetActive(m_application, true);
    }

    void OnShowPeers(GameObject go)
    {
        // The three group buttons differ only in the main type stored on the manager before the
        // family window opens, with this page passed as the second page argument.
        CFamilyManager.GetInstance().curMainType = enumMainType.enumMainType_Peers;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FamilyWnd, enumPersonPage.PersonPage_FamilySelect);
    }

    void OnShowJunior(GameObject go)
    {
        CFamilyManager.GetInstance().curMainType = enumMainType.enumMainType_Junior;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FamilyWnd, enumPersonPage.PersonPage_FamilySelect);
    }

    void OnShowElder(GameObject go)
    {
        CFamilyManager.GetInstance().curMainType = enumMainType.enumMainType_Elder;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FamilyWnd, enumPersonPage.PersonPage_FamilySelect);
    }

    void OnShowHelp(GameObject go)
    {
        // The pivot is set to left before the confirm box with belowTitle opens.
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, "belowTitle", null);
    }
}
