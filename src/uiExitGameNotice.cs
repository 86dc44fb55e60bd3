/*
 * Exit-game notice page. It holds a vertical list with one cell per ExitGameNoticeConfig exit
 * entry, and two buttons: one hides the page, the other calls CAppOSHelp.FinalExit.
 */
using System;
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Framework.Misc;

public class uiExitGameNotice : IMonoBase 
{
    DMListView m_list;

    public override void OnPageInit()
    {
        m_list = CMiscHelp.GetChildComponent<DMListView>(this.transform, "PanelList");
        m_list.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        BindBtnClk("uiRootMin/root/BackToGameBtn/btn/btnCollider", BackToGame);
        BindBtnClk("uiRootMin/root/ExitGameBtn/btn/btnCollider", ConfirmExitGame);
    }

    public override void OnPageShow()
    {
        // When the exit list is empty, GenerateItemList is not called.
        if (ExitGameNoticeConfig.GetInstance().GetExitGameList().Count > 0)
        {
            m_list.GenerateItemList(ExitGameNoticeConfig.GetInstance().GetExitGameList().Count);
        }
    }

    public override void OnPageHide()
    {
        base.OnDestroy();
    }

    void BackToGame(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ExitGame);
    }

    void ConfirmExitGame(GameObject go)
    {
        CAppOSHelp.FinalExit();
    }
}
