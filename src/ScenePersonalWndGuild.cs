/*
 * Drives the personal-page guild screen. When the page is shown it asks the guild manager for
 * either the player's own guild data or the public guild list, depending on membership. Update
 * then instantiates the matching sub-window prefab once the manager's change flags report that the
 * data has arrived, and ChageSubPage keeps only one of the two sub-windows active. Before the
 * own-guild window is built, Update waits out the list window's remaining animation time through
 * m_IsFirstTime and m_DelayTime, which it shares with ChageSubPage. While the page is visible the
 * UI camera is told via SendMessage to treat this object as its return target, and a kick-out or
 * guild-ID change sends the player back to the main page.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class ScenePersonalWndGuild : MonoBehaviour
{
    /// <summary>
    /// Prefab resource paths of the two sub-windows; OnDestroy also passes them to the resource
    /// manager to drop their cache entries.
    /// </summary>
    private static string s_strPathGuildList = "Prefab/ui/Guild/GuildList";
    private static string s_strPathMyGuild = "Prefab/ui/Guild/MyGuild";

    /// <summary>
    /// Roots of the instantiated sub-windows, null until Update creates them; the tests in Update
    /// use Unity's object truth test, so a destroyed window also counts as missing.
    /// </summary>
    private Transform m_WndGuildList = null;
    private Transform m_WndSelfGuildMain = null;
	/// <summary>
	/// Set by OnPageInit; OnPageShow moves it when the language is English, so OnPageInit has to
	/// run first for that path.
	/// </summary>
	private Transform m_picture;
    private bool isPageInit;
    /// <summary>
    /// ChageSubPage is only given the first two values, and it treats any value other than
    /// GuildList as the own-guild page.
    /// </summary>
    private enum enumGuildSubPage : byte
    {
        enumGuildSubPage_GuildList = 0,
        enumGuildSubPage_SelfGuild,
        enumGuildSubPage_Max,
    }

    /// <summary>
    /// Callback for the kick-out message box. Both arguments are ignored, so it behaves the same
    /// for any button: it deletes sign type 2, clears the camera's return target and asks the
    /// camera to go back to the main page.
    /// </summary>
    private void _OnDoConfirmCallBack(bool bConfirmed, CDataArray userData)
    {
        Camera uiRootCamera = IHelp.GetUICamera();
        if (null != uiRootCamera)
        {
            CSignsManager.GetInstance().DeleteType(2);
            uiRootCamera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
            uiRootCamera.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
        }
    }
    public void OnPageInit()
    {
		m_picture=CMiscHelp.GetChildComponent<Transform>(transform, "Panel/anchorLT/static_MyPackage");
    }


    /// <summary>
    /// ChageSubPage sets m_IsFirstTime when the list page is shown, and Update consumes it once to
    /// copy the list window's remaining animation time into m_DelayTime. m_DelayTime then counts
    /// down by frame time before the own-guild window is built.
    /// </summary>
    private bool m_IsFirstTime = false;
    private float m_DelayTime = 0.0f;

    void Update()
    {
        // The flag is reset right away, so each kick-out raises the message box only once.
        if (CGuildManager.GetInstance().BeKickOutGuildAndNeedBox)
        {
            CGuildManager.GetInstance().BeKickOutGuildAndNeedBox = false;
            CMiscHelp.ShowMessageBox(
                ZaldaDor.enumMsgBoxType.enumMsgBox_Confirm,
                CTextHelp.GetInstance().GetText("guild_has_kick_you_out"),
                new OnMsgBoxClkCallBack(_OnDoConfirmCallBack)
                );
        }

        // Builds the list window at most once, only for a non-member and only after the manager
        // reports new list data. The flag is left set here, and uiGuildList.Update clears it.
        if (CGuildManager.GetInstance().IsGuildListChanged && !m_WndGuildList && !CGuildManager.GetInstance().IsAlreayInGuild())
        {
            GameObject uiGuildlistGo = CMiscHelp.Instantiate(s_strPathGuildList) as GameObject;
            m_WndGuildList = uiGuildlistGo.transform;
            m_WndGuildList.SetParent(transform);
            m_WndGuildList.localScale = Vector3.one;
            m_WndGuildList.localPosition = Vector3.zero;
            m_WndGuildList.gameObject.SetActive(true);
            m_WndGuildList.name = "GuildList";
            ChageSubPage(enumGuildSubPage.enumGuildSubPage_GuildList);
        }
        else if (CGuildManager.GetInstance().IsSelfGuildBaseChanged && CGuildManager.GetInstance().IsSelfGuildMemberChanged
            && !m_WndSelfGuildMain && CGuildManager.GetInstance().IsAlreayInGuild())
        {
            // Example: if the list window reports 2.5 s left, m_DelayTime becomes 2.5 and takes
            // about 150 frames at 60 fps to reach zero. If the list page was never shown,
            // m_DelayTime stays at its initial 0 and the window is built on the first pass.
            if (m_IsFirstTime)
            {
                m_IsFirstTime = false;
                uiGuildList uiLst = m_WndGuildList.GetComponent<uiGuildList>();
                if (null == uiLst)
                {
                    m_DelayTime = 0.0f;
                }
                else
                {
                    m_DelayTime = uiLst.GetAnimReduceTime();
                }
            }

            if (m_DelayTime <= 0.0f)
            {
                GameObject uiMyGuildGo = CMiscHelp.Instantiate(s_strPathMyGuild) as GameObject;
                m_WndSelfGuildMain = uiMyGuildGo.transform;
                m_WndSelfGuildMain.SetParent(transform);
                m_WndSelfGuildMain.localScale = Vector3.one;
                m_WndSelfGuildMain.localPosition = Vector3.zero;
                m_WndSelfGuildMain.gameObject.SetActive(true);
                m_WndSelfGuildMain.name = "MyGuild";
                ChageSubPage(enumGuildSubPage.enumGuildSubPage_SelfGuild);
            }
            else
            {
                m_DelayTime -= Time.deltaTime;
            }
        }

        // The guild ID changed while the player is not in a guild: the flag is consumed and the
        // main personal page is shown instead of this one.
        if (CGuildManager.GetInstance().IsGuildIDChanged
           && !CGuildManager.GetInstance().IsAlreayInGuild())
        {
            CGuildManager.GetInstance().IsGuildIDChanged = false;
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Main);
        }
    }

    void OnPageShow()
    {
        if ("EN" == DMResourceInterface.GetCurrentLanguage())
        {
            m_picture.localPosition = new Vector3(120, -8, 0);
        }
        CMiscHelp.SetAvatarVisible(false);
        Camera uiRootCamera = IHelp.GetUICamera();
        if (null != uiRootCamera)
        {
            // Registers this GameObject as the camera's return target; OnPageHide, OnClkReturn and
            // the kick-out callback clear it again.
            uiRootCamera.transform.SendMessage("SetWatchReturnObj", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }

        // Members load their own guild's base info and non-members load the first guild list; the
        // state set here decides which data uiGuildList.Update reacts to.
        if (CGuildManager.GetInstance().IsAlreayInGuild())
        {
            CGuildManager.GetInstance().GuildListState = enumGuildListState.GUILD_LIST_MY_GUILD;
            CGuildManager.GetInstance().RequestGuildBaseInfo();
        }
        else
        {
            CGuildManager.GetInstance().GuildListState = enumGuildListState.GUILD_LIST_BASE_INFO;
            CGuildManager.GetInstance().RequestGuildListData();
        }
        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_Guild);
        // Clears any guild-ID change recorded before the page opened; otherwise the next Update
        // would satisfy the check at the end of Update and leave the page at once.
        CGuildManager.GetInstance().IsGuildIDChanged = false;

        //帮会按钮状态改变
        IHelp.GetMainRole().GetUserProperty().Add("IsGuildEdit", 0);
    }

    /// <summary>
    /// Each window is detached, destroyed and has its prefab cache cleared only if it was created;
    /// a window that was never opened leaves its cache entry alone.
    /// </summary>
    void OnDestroy()
    {
        if (null != m_WndGuildList)
        {
            m_WndGuildList.parent = null;
            CMiscHelp.Destroy(m_WndGuildList.gameObject);
            m_WndGuildList = null;

            IHelp.GetResManager().ClearCache(s_strPathGuildList);
        }

        if (null != m_WndSelfGuildMain)
        {
            m_WndSelfGuildMain.parent = null;
            CMiscHelp.Destroy(m_WndSelfGuildMain.gameObject);
            m_WndSelfGuildMain = null;

            IHelp.GetResManager().ClearCache(s_strPathMyGuild);
        }
    }

    void OnPageHide()
    {
        Camera uiRootCamera = IHelp.GetUICamera();
        if(null != uiRootCamera)
        {
            uiRootCamera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// In edit state with the own-guild window present, the click only ends editing and the page
    /// stays. In edit state without that window nothing happens. Otherwise the page returns to main
    /// the same way as the kick-out callback, without deleting signs.
    /// </summary>
    private void OnClkReturn()
    {
        if (CGuildManager.GetInstance().IsInEditState())
        {
            // 退出编辑状态
            if (null != m_WndSelfGuildMain)
            {
                m_WndSelfGuildMain.SendMessage("QuitEditState", SendMessageOptions.DontRequireReceiver);
                return;
            }
        }
        else
        {
            // 返回主页
            Camera uiRootCamera = IHelp.GetUICamera();
            if (null != uiRootCamera)
            {
                uiRootCamera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
                uiRootCamera.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Shows one window and hides the other, skipping any window not yet created. Only the list
    /// branch arms m_IsFirstTime, so the delay before the own-guild window applies only after the
    /// list has been shown.
    /// </summary>
    private void ChageSubPage(enumGuildSubPage page)
    {
        if (enumGuildSubPage.enumGuildSubPage_GuildList == page)
        {
            if (null != m_WndGuildList)
            {
                m_WndGuildList.gameObject.SetActive(true);
            }
            if (null != m_WndSelfGuildMain)
            {
                m_WndSelfGuildMain.gameObject.SetActive(false);
            }

            m_IsFirstTime = true;
        }
        else
        {
            if (null != m_WndGuildList)
            {
                m_WndGuildList.gameObject.SetActive(false);
            }
            if (null != m_WndSelfGuildMain)
            {
                m_WndSelfGuildMain.gameObject.SetActive(true);
            }
        }
    }
}
