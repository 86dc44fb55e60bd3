/*
 * Shows the coins the player got from the red bag whose ID CRedBagManager currently holds. After
 * OnPageInit binds the buttons and registers for per-frame updates, Update copies that bag's
 * AlreadyGet count into the label each frame, and does nothing while no result is cached. Both the
 * get and close buttons hide this page together with the open page.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System.Security.Cryptography;
using System.Web;

public class uiRedBagGet : IMonoBase
{
    Transform			m_GetCoinBtn;
    UILabel				m_GetCoinNum;

    static uiRedBagGet  s_Instance;

    /// <summary>
    /// Returns the page that OnPageInit registered. If OnPageInit has not run yet, it builds one
    /// with new, and that instance's label and buttons have not been looked up.
    /// </summary>
    public static uiRedBagGet GetInstance()
    {
        if (s_Instance != null)
        {
            return s_Instance;
        }
        s_Instance = new uiRedBagGet();
        return s_Instance;
    }
    static uiRedBagGet()
    {
    }

    public override void OnPageInit()
    {
        m_GetCoinNum = CMiscHelp.GetChildComponent<UILabel>(transform, @"hongbao/text/text 2");
        BindBtnClk(@"getBtn", OnClkGetCoin);
        BindBtnClk(@"hongbao/text", OnClkInfo);
        BindBtnClk(@"uiRootBoth/bk", OnClkClose);
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
        // Replaces any instance GetInstance built earlier, so later callers reach this page.
        s_Instance = this;
    }
    public override void Update()
    {
        RedBagResult redbagResult = CRedBagManager.GetInstance().GetRedBagResultByID(CRedBagManager.GetInstance().RedBagID);
        if( redbagResult == null )
            return;

        SetData(redbagResult);
    }
    public override void OnPageShow()
    {
    }

    public void SetData(RedBagResult result)
    {
        m_GetCoinNum.text = result.AlreadyGet.ToString();
    }

    void OnClkGetCoin(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagGet);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
    }

    void OnClkInfo(GameObject go)
    {
        int redbagID = CRedBagManager.GetInstance().RedBagID;
        if (redbagID > 0)
        {
            // The request goes out on every click, but the lookup right after it reads only what
            // the manager already holds. While no info is cached, the click leaves the pages as
            // they are.
            CRedBagManager.GetInstance().RequestGetRedBagInfo(redbagID);
            ZaldaDor.Logic.RedBagInfo redbagInfo = CRedBagManager.GetInstance().GetRedBagInfoByID(redbagID);
            if(redbagInfo == null)
                return;

            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagGet);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagResult);
        }
    }

    void OnClkClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagGet);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RedbagOpen);
    }
}
