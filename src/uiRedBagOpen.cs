/*
 * Runs the opening step for the red bag whose ID CRedBagManager holds, and moves to the get page
 * or an empty state as results arrive. OnPageShow resets the page to its closed look with the
 * effect shown. The open button and a background click send a get request. Update acts on each
 * result once by clearing its IsRefreshResult flag. Result 0 shows the sprite named kong with the
 * text, Result 1 shows this page again, and Result 2 requests the bag again and moves to the get
 * page. The text area opens the result page once the bag's info is cached.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System.Security.Cryptography;
using System.Web;

public class uiRedBagOpen : IMonoBase
{
    UISprite m_redbagOpen;
    Transform m_redbagBG;
    Transform m_redbagText;
    Transform m_redbagClk;
    UILabel m_redbagDesc;
    Transform m_texiao;

    public override void OnPageInit()
    {
        m_redbagOpen = CMiscHelp.GetChildComponent<UISprite>(transform, "hongbao/kaihongbao/kai");
        m_redbagBG = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootBoth/bk");
        m_redbagText = CMiscHelp.GetChildComponent<Transform>(transform, "hongbao/text");
        m_redbagDesc = CMiscHelp.GetChildComponent<UILabel>(transform, "hongbao/text/text 1");
        m_redbagClk = CMiscHelp.GetChildComponent<Transform>(transform, "hongbao/kaihongbao");
        m_texiao = CMiscHelp.GetChildComponent<Transform>(transform, "hongbao/kaihongbao/1090");

        BindBtnClk("uiRootBoth/bk", OnClkClose);
        BindBtnClk("hongbao/kaihongbao", OnClkOpenRedBag);
        BindBtnClk("hongbao/text", OnClkRedBagInfo);
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void Update()
    {
        RedBagResult redbagResult = CRedBagManager.GetInstance().GetRedBagResultByID(CRedBagManager.GetInstance().RedBagID);
        if (redbagResult == null)
        {
            return;
        }
        if (redbagResult.IsRefreshResult)
        {
            // Clearing the flag before acting keeps the page switches, and the get request in the
            // Result 2 branch, from repeating every frame while the same result stays cached.
            redbagResult.IsRefreshResult = false;
            if (redbagResult.Result == 0)
            {
                CMiscHelp.SetActive(m_redbagOpen.gameObject, true);
                m_redbagOpen.spriteName = "kong";
                CMiscHelp.SetActive(m_texiao.gameObject, false);
                CMiscHelp.SetActive(m_redbagText, true);
            }
            else if (redbagResult.Result == 1)
            {
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagOpen);
            }
            else if (redbagResult.Result == 2)
            {
                CRedBagManager.GetInstance().RequestGetRedBag(redbagResult.RedbagID);
                CRedBagManager.GetInstance().RedBagID = redbagResult.RedbagID;
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagGet);
            }
        }
    }

    public override void OnPageShow()
    {
        // Each show starts from the closed state, because Update changes the widgets only when a
        // fresh result arrives.
        CMiscHelp.SetActive(m_redbagOpen.gameObject, false);
        CMiscHelp.SetActive(m_redbagText, false);
        CMiscHelp.SetActive(m_texiao.gameObject, true);
    }

    void OnClkClose(GameObject go)
    {
        // Only the Result 0 branches make the text visible, so after that a background click just
        // closes the page. Before that, the click acts like the open button and also reads back
        // the cached result.
        if (m_redbagText.gameObject.activeSelf)
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
        }
        else
        {
            CRedBagManager.GetInstance().RequestGetRedBag(CRedBagManager.GetInstance().RedBagID);
            // With no result cached, the click only sends the request.
            RedBagResult redbagResult = CRedBagManager.GetInstance().GetRedBagResultByID(CRedBagManager.GetInstance().RedBagID);
            if (redbagResult == null)
            {
                return;
            }
            // The effect is hidden for any cached result, including Result 1, which leaves the
            // sprite and the text hidden.
            CMiscHelp.SetActive(m_texiao.gameObject, false);
            if (redbagResult.Result == 0)
            {
                CMiscHelp.SetActive(m_redbagOpen.gameObject, true);
                m_redbagOpen.spriteName = "kong";
                CMiscHelp.SetActive(m_redbagText, true);
            }
            // Result 2: the claim sent above is the coin request, so only the page changes.
            if (redbagResult.Result == 2)
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagGet);
            }
        }
    }

    void OnClkOpenRedBag(GameObject go)
    {
        CRedBagManager.GetInstance().RequestGetRedBag(CRedBagManager.GetInstance().RedBagID);
    }

    void OnClkRedBagInfo(GameObject go)
    {
        Debug.Log("clk info");
        int redbagID = CRedBagManager.GetInstance().RedBagID;
        if (redbagID > 0)
        {
            // This works like uiRedBagGet's info button, except that only this page is hidden
            // before the result page opens.
            CRedBagManager.GetInstance().RequestGetRedBagInfo(redbagID);
            ZaldaDor.Logic.RedBagInfo redbagInfo = CRedBagManager.GetInstance().GetRedBagInfoByID(redbagID);
            if (redbagInfo == null)
                return;

            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagResult);
        }
    }
}
