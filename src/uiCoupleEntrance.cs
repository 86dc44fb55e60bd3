/*
 * A small entry menu that opens the couple wall or the marriage list, or closes itself when the
 * background is clicked.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net.Protocol;

public class uiCoupleEntrance : IMonoBase
{    
    /// <summary>
    /// Binds the background and the two icons, found by child path, to their click handlers.
    /// </summary>
    public override void OnPageInit()
    {
        this.BindBtnClk("uiRootBoth/bgClider 1/uiRootBoth-BG/bg", new UIEventListener.VoidDelegate(this.OnCloseBtn));
        this.BindBtnClk("uiRootMin/icon/icon1", new UIEventListener.VoidDelegate(this.OnClickCoupleWall));
        this.BindBtnClk("uiRootMin/icon/icon2", new UIEventListener.VoidDelegate(this.OnClkToMarry));
    }

    public override void OnPageHide()
    {
        base.OnDestroy();
    }

    private void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CoupleEntrance);
    }

    private void OnClickCoupleWall(GameObject go)
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_CoupleWall);
    }


    private void OnClkToMarry(GameObject go)
    {
        // Resets two CCandyManager flags, then requests page 1 of the marry list with select type
        // 0 before showing the list page.
        CCandyManager.GetInstance().Changed = false;
        CCandyManager.GetInstance().IsMarriySceneReady = false;
        CMsgRequestMarryList cnet = new CMsgRequestMarryList();
        cnet.nSelectType = 0;
        cnet.nPage = 1;
        CRoot.GetInstance().GetNetService().SendMsgStruct(cnet);

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MarryList);
    }
}
