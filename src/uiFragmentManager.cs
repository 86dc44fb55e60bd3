/*
 * Hosts three sub-panels (Compose, Decompose and HeCheng) with their tab bars and shows one at a
 * time. OnPageInit binds the roots and panels once. OnPageShow moves the title for English, hides
 * the chat button and opens the Compose tab. Tab buttons route to OnSwitchTab, which uiMaterialGet
 * also calls to jump straight to Decompose. Each switch hides every tab root, then shows the
 * chosen root and calls OnPageShow on the chosen panel and OnPageHide on the other two.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiFragmentManager : MonoBehaviour
{
    private Transform m_WndCommon;

    private Transform m_TabComposeRoot;
    private Transform m_TabDecomposeRoot;
    private Transform m_TabHeChengRoot;

    uiFragmentCompose m_WndCompose;
    uiFragmentDecompose m_WndDecompose;
    uiFragmentHeCheng m_WndHeCheng;
    private Transform m_picture;

    /// <summary>
    /// Guards the lookups so they run only on the first OnPageInit.
    /// </summary>
    private bool isPageInit = false;
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_WndCommon = transform.Find("subWnd_Common");

            m_TabComposeRoot = transform.Find("subWnd_Compose/subWnd_Main/tab");
            m_TabDecomposeRoot = transform.Find("subWnd_Decompose/subWnd_Main/tab");
            m_TabHeChengRoot = CMiscHelp.GetChildComponent<Transform>(transform, "subWnd_HeCheng/subWnd_Main/tab");

            m_WndCompose = transform.Find("subWnd_Compose").GetComponent<uiFragmentCompose>();

            m_WndHeCheng = CMiscHelp.GetChildComponent<uiFragmentHeCheng>(transform, "subWnd_HeCheng");

            m_WndDecompose = transform.Find("subWnd_Decompose").GetComponent<uiFragmentDecompose>();
            m_picture = CMiscHelp.GetChildComponent<Transform>(transform, "subWnd_Common/anchorLT/title");
        }
    }

    void OnPageShow()
    {
        // string.Compare returns 0 only for equal strings, so the title moves to (120, -8, 0) only
        // when the current language is "EN".
        if(0==string.Compare("EN", DMResourceInterface.GetCurrentLanguage()))
        {
            m_picture.localPosition = new Vector3(120, -8, 0);
        }
        // 会话窗口不再显示在列表tab界面上
        CChatManager.GetInstance().SetOpenChatBtnVisible(false);

        OnSwitchTab(TabType.Compose);
    }

    /// <summary>
    /// Restores the chat button hidden in OnPageShow.
    /// </summary>
    void OnPageHide()
    {
        CChatManager.GetInstance().SetOpenChatBtnVisible(true);
    }

    void OnButtonClickProc(GameObject destObj)
    {
        if (null == destObj || string.IsNullOrEmpty(destObj.name))
        {
            return;
        }

        switch (destObj.name)
        {
            case "btnTabCompose":
                OnSwitchTab(TabType.Compose);
                break;
            case "btnTabDecompose":
                OnSwitchTab(TabType.Decompose);
                break;
            case "btnTabHeCheng":
                OnSwitchTab(TabType.HeCheng);
                break;
        }
    }
    /// <summary>
    /// All three tab roots are turned off before the chosen one is turned on, so exactly one tab
    /// bar stays visible. A TabType outside the three cases leaves every root hidden and the panels
    /// untouched.
    /// </summary>
    public void OnSwitchTab(TabType tabType)
    {
        CMiscHelp.SetActive(m_TabComposeRoot, false);
        CMiscHelp.SetActive(m_TabHeChengRoot, false);
        CMiscHelp.SetActive(m_TabDecomposeRoot, false);
        CMiscHelp.SetActive(m_WndCommon, true);
        switch (tabType)
        {
            case TabType.Compose:
                CMiscHelp.SetActive(m_TabComposeRoot, true);
                _SetComposeVisible(true);
                _SetDecomposeVisible(false);
                _SetHeChengVisible(false);
                break;

           case TabType.Decompose:
                CMiscHelp.SetActive(m_TabDecomposeRoot, true);
                _SetComposeVisible(false);
                _SetDecomposeVisible(true);
                _SetHeChengVisible(false);
                break;

            case TabType.HeCheng:
                CMiscHelp.SetActive(m_TabHeChengRoot, true);
                _SetComposeVisible(false);
                _SetDecomposeVisible(false);
                _SetHeChengVisible(true);
                break;
        }
    }

    /// <summary>
    /// Shows by activating first and then calling OnPageShow, so the page's setup runs on an active
    /// object. Hides by calling OnPageHide before deactivating. A panel that was not found is
    /// skipped; the two methods below follow the same pattern.
    /// </summary>
    private void _SetComposeVisible(bool visible)
    {
        if (null == m_WndCompose)
        {
            return;
        }
        if (visible)
        {
            CMiscHelp.SetActive(m_WndCompose, true);
            m_WndCompose.OnPageShow();
        }
        else
        {
            m_WndCompose.OnPageHide();
            CMiscHelp.SetActive(m_WndCompose, false);
        }
    }

    private void _SetDecomposeVisible(bool visible)
    {
        if (null == m_WndDecompose)
        {
            return;
        }
        if (visible)
        {
            CMiscHelp.SetActive(m_WndDecompose, true);
            m_WndDecompose.OnPageShow();
        }
        else
        {
            m_WndDecompose.OnPageHide();
            CMiscHelp.SetActive(m_WndDecompose, false);
        }
    }
    private void _SetHeChengVisible(bool visible)
    {
        if (null == m_WndHeCheng)
        {
            return;
        }
        if (visible)
        {
            CMiscHelp.SetActive(m_WndHeCheng, true);
            m_WndHeCheng.OnPageShow();
        }
        else
        {
            m_WndHeCheng.OnPageHide();
            CMiscHelp.SetActive(m_WndHeCheng, false);
        }
    }
}
