/*
 * Runs the magic workshop main menu, where each button opens another workshop page through
 * CWndController. The handbook button's visibility follows the manager's IsNeedShowHandBookBtn
 * flag through a watcher added at init and removed on destroy. The flood and upgrade buttons clear
 * that flag, which hides the button by way of ControlHandBookBtn, and OnPageShow turns it back on
 * each time the page shows.
 */
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;

public class uiMagicWorkShopMain : IMonoBase
{
    public override void OnPageInit()
    {
        mainIconPage = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/icon");
        handbookButton = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/HandbookButton");

        BindBtnClk("uiRootMin/Closebutton", OnCloseBtn);
        BindBtnClk("uiRootMin/icon/icon1", OnFloodBtn);
        BindBtnClk("uiRootMin/icon/icon2", OnUpgradeBtn);
        BindBtnClk("uiRootMin/icon/icon3", ShowHandBookPanel);
        BindBtnClk("uiRootMin/AdvancedMagic/MFQ/bg 3", ChooseItem);

        MagicWorkShopMainManager.GetInstance().IsNeedShowHandBookBtn.AddWatcher(ControlHandBookBtn);
    }

    public override void OnPageShow()
    {
        CMiscHelp.SetActive(handbookButton, true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        MagicWorkShopMainManager.GetInstance().IsNeedShowHandBookBtn.RemoveWatcher(ControlHandBookBtn);
    }

    private void OnFloodBtn(GameObject go)
    {
        // Clearing the flag before switching pages fires ControlHandBookBtn, which hides the
        // handbook button.
        MagicWorkShopMainManager.GetInstance().IsNeedShowHandBookBtn.Data = false;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopFlood);
    }

    private void OnUpgradeBtn(GameObject go)
    {
        MagicWorkShopMainManager.GetInstance().IsNeedShowHandBookBtn.Data = false;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopUpgrade);
    }

    private void ControlHandBookBtn(IEventBase ev)
    {
        // The button simply mirrors the flag's current value, so setting the flag to true or false
        // from anywhere shows or hides it.
        CMiscHelp.SetActive(handbookButton, MagicWorkShopMainManager.GetInstance().IsNeedShowHandBookBtn.Data);
    }

    private void ChooseItem(GameObject go)
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopChooseItem);
    }

    private void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WorkShopSelect);
    }
    
    private void ShowHandBookPanel(GameObject go)
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopIllustrated); 
    }
    #region var

    private Transform mainIconPage;
    private Transform handbookButton;
    
    #endregion
}
