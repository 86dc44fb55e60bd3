/*
 * Notice page that registers for per-frame updates on init. Each frame it polls the login
 * broadcast and the server list, and once both are ready with non-empty text it writes that text
 * and sets the scroll range. Clicking the background hides the page and loads the login level.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;

public class uiNewMessageBox : IMonoBase
{
    const float F_WND_HEIGHT = 340f;

    UILabel m_labelMessage;
    DMScrollWnd m_scrollWnd;
    public override void OnPageInit()
    {
        m_labelMessage = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/uiRoot/panel1/wnd/content");
        m_scrollWnd = CMiscHelp.GetChildComponent<DMScrollWnd>(transform, "uiRootMin/uiRoot/panel1");
        BindBtnClk("uiRootBoth/Sprite (bg)", OnClkClosePage);

        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void Update()
    {
        string ret = "";
        if (logicLoginBroadCast.GetInstance().IsReady(ref ret) && logicServerList.GetInstance().IsReady() && !string.IsNullOrEmpty(ret) && null != m_labelMessage)
        {          
            m_labelMessage.text = ret;
            float fHeight = CFontHelp.GetDrawPixelHeight(m_labelMessage);
            // The scroll range is the drawn height beyond the 340 window: a height of 500 gives
            // 160, and shorter text gives 0.
            m_scrollWnd.m_fMax = F_WND_HEIGHT > fHeight ? 0 : fHeight - F_WND_HEIGHT;
        }
    }

    void OnClkClosePage(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_NewMessageBox);
        CLevelManager.GetInstance().LoadLevel("login");
    }
}
