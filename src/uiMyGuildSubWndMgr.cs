/*
 * Runs the guild page's member-management sub-windows: invite, join-request list, quit and
 * dissolve. Opening one goes through _SubWndActiveChangedHandler, which records it in
 * m_WndCurrentActive, shows a mask and stops the member list from dragging; the close handlers
 * hide the panel and mask and restore dragging. Every handler uses transforms looked up in
 * OnPageInit, which both OnEnable and Start trigger. Each frame, Update polls the guild manager's
 * join-request changed flag to rebuild the request list. It also counts down the dissolve time
 * that opening the dissolve panel computes.
 */
using System;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;



public class uiMyGuildSubWndMgr : MonoBehaviour
{
    /* ============================ public functions =================================== */
    void Awake()
    {
        // A zero remaining time means no countdown is running, so Update skips its timer branch
        // until the dissolve panel sets a value.
        m_ReduceTimeToFinalDissolve = TimeSpan.Zero;
    }

    /* ============================ delegates =================================== */
    public void OnPageInit()
    {
        m_JoinRequestList = this.transform.Find("JoinRequestListView").GetComponent<DMListView>();
        m_WndInvite = this.transform.Find("Common/anchorCenterMin/memberMgr/wndInvite");
        m_WndJoinRequest = this.transform.Find("Common/anchorCenterMin/memberMgr/wndJoinRequest");
        m_WndQuit = this.transform.Find("Common/anchorCenterMin/quit");
        m_WndDissolve = this.transform.Find("Common/anchorCenterMin/dissolve");
        m_WndMask = this.transform.Find("uiRootBoth");
        // Indexed by enumPage and sized by its Count; the MyPackage entry is looked up from the
        // parent, so the parent must contain that path.
        m_WndBottomArray = new GameObject[(int)enumPage.Count];
        m_WndBottomArray[(int)enumPage.InfoPage] = this.transform.Find("Common/anchorCenterMin/MainWnd").gameObject;
        m_WndBottomArray[(int)enumPage.MemberListPage] = this.transform.Find("Common/MemberListRoot/MemeberListView").gameObject;
        m_WndBottomArray[(int)enumPage.LogPage] = this.transform.Find("Common/anchorCenterMin/Log").gameObject;
        m_WndBottomArray[(int)enumPage.LogListPage] = this.transform.Find("LogListView").gameObject;
        m_WndBottomArray[(int)enumPage.MenuPage] = this.transform.Find("Common/anchorRT/MenuMgr").gameObject;
        m_WndBottomArray[(int)enumPage.BtnMgr] = this.transform.Find("Common/anchorRB/btnGuildMgr").gameObject;
        m_WndBottomArray[(int)enumPage.MyPackage] = this.transform.parent.Find("Panel/anchorLT/static_MyPackage").gameObject;
        m_invLabelInvite = this.transform.Find("Common/anchorCenterMin/memberMgr/btnInvite").gameObject;
        m_invLabelRequest = this.transform.Find("Common/anchorCenterMin/memberMgr/btnJoinInfo").gameObject;
        m_invInviteActive = this.transform.Find("Common/anchorCenterMin/memberMgr/btnInvite/root/activeInvite").gameObject;
        m_invInviteDisactive = this.transform.Find("Common/anchorCenterMin/memberMgr/btnInvite/root/disactiveInvite").gameObject;
        m_invRequestActive = this.transform.Find("Common/anchorCenterMin/memberMgr/btnJoinInfo/root/activeJoinRequest").gameObject;
        m_invRequestDisactive = this.transform.Find("Common/anchorCenterMin/memberMgr/btnJoinInfo/root/disactiveJoinRequest").gameObject;
        m_invTxtInviteKey = this.transform.Find("Common/anchorCenterMin/memberMgr/wndInvite/input_InviteKey/txt_InviteKey").GetComponent<UILabel>();
        m_invTxtKeyInvalid = this.transform.Find("Common/anchorCenterMin/memberMgr/wndInvite/txt_KeyInvalid").GetComponent<UILabel>();
        m_invTxtAppendMsg = this.transform.Find("Common/anchorCenterMin/memberMgr/wndInvite/input_AppendMsg/txt_AppendMsg").GetComponent<UILabel>();
        m_disWndRequest = this.transform.Find("Common/anchorCenterMin/dissolve/request");
        m_disWndWaiting = this.transform.Find("Common/anchorCenterMin/dissolve/waiting");
        m_disTxtDoFirst = this.transform.Find("Common/anchorCenterMin/dissolve/request/txt_first").GetComponent<UILabel>();
        m_disTxtUnDoFirst = this.transform.Find("Common/anchorCenterMin/dissolve/waiting/txt_first").GetComponent<UILabel>();
        m_QuitFirsttxt = this.transform.Find("Common/anchorCenterMin/quit/txt_desc").GetComponent<UILabel>();
        // Both lists are set to lay out vertically with minimum alignment before any items are
        // added.
        m_JoinRequestList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_WndBottomArray[(int)enumPage.MemberListPage].GetComponent<DMListView>().SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_GuildChallenge = CMiscHelp.GetChildComponent<Transform>(this.transform, "Common/anchorRT/MenuStatic/btnChallenge ");
    }

    void Start()
    {
        // OnPageInit runs again here after OnEnable; the panels are then hidden so the page opens
        // with no sub-window showing.
        OnPageInit();
        m_WndInvite.gameObject.SetActive(false);
        m_WndQuit.gameObject.SetActive(false);
        m_WndDissolve.gameObject.SetActive(false);
        m_invTxtKeyInvalid.gameObject.SetActive(false);
        m_disTxtDoFirst.text = CTextHelp.GetInstance().GetText("Wnd_Guild_dissolve_request");
    }

    void Update()
    {
        // Frame time accumulates, and at each full second one second (m_UpdateRate) is taken off
        // and the text refreshed. Resetting the timer to 0 drops any fraction beyond 1 second.
        if (TimeSpan.Zero != m_ReduceTimeToFinalDissolve)
        {
            m_LocalTimer += Time.deltaTime;
            if (m_LocalTimer >= 1f)
            {
                m_LocalTimer = 0;

                m_ReduceTimeToFinalDissolve -= m_UpdateRate;
                _RefreshGuildDissovleTime();
            }
        }

        CGuild selfGuild = null;
        // When the flag is set but there is no own guild, this returns early and leaves the flag
        // set. The check therefore repeats next frame, and the rest of Update is skipped for this
        // frame.
        if (CGuildManager.GetInstance().IsSelfJoinInRequestChanged)
        {   
            selfGuild = CGuildManager.GetInstance().GetSelfGuild();
            if (null == selfGuild)
                return;
        }

        // The rebuild only happens while the request list is visible. Otherwise the flag stays set
        // and the rebuild runs on the first frame after the list is shown.
        if (CGuildManager.GetInstance().IsSelfJoinInRequestChanged && m_JoinRequestList.gameObject.activeSelf)
        {
            CGuildManager.GetInstance().IsSelfJoinInRequestChanged = false;

            int itemCount = selfGuild.GetJoinInRequestCount();
            // SetCount sizes the list first so that GetChild is valid for every index below. Null
            // requests and children without a cell script are skipped and keep their previous
            // data.
            m_JoinRequestList.SetCount(itemCount);

            for (int requestIndex = 0; requestIndex < itemCount; ++requestIndex )
            {
                CJoinInRequest request = selfGuild.GetJoinInRequestByIndex(requestIndex);
                if(null != request)
                {
                    uiJoinRequstListCell item = m_JoinRequestList.GetChild(requestIndex).GetComponent<uiJoinRequstListCell>();
                    if (null != item)
                        item.SetData(request.Data);
                }
            }
        }
    }

	void LateUpdate()
	{
		// Does nothing while a submenu is set but hidden in the hierarchy.
		if (null != m_CurrentSubMemu && !m_CurrentSubMemu.gameObject.activeInHierarchy)
			return;
		Vector2 mousePos = Vector2.zero;
		// Only when GetMousePosition returns something other than -1 and the pointer is over no
		// NGUI object does it ask ancestors to clear list item highlights.
		if (-1 != CInputHelp.GetMousePosition(true, ref mousePos))
		{
			if(null == UICamera.hoveredObject)
			{
				gameObject.SendMessageUpwards("OnClearListItemActive", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so the lookups run here first while the list
        // reference is still null.
        if (null == m_JoinRequestList)
            OnPageInit();
        // The request list stays hidden until the join-request sub-window opens it.
        m_JoinRequestList.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        m_JoinRequestList.gameObject.SetActive(false);
        // Hides the open sub-window and restores member list dragging. The mask is not changed
        // here.
        if (null != m_WndCurrentActive)
        {
            m_WndCurrentActive.gameObject.SetActive(false);
            m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(true);
        }
    }

    /* ============================ callback =================================== */
    void OnChangeLogoProc()
    {
        // Passes the guild manager's name-change initializer to the rename window.
        CChangeNameManager.GetInstance().ShowChangeNameWnd(CGuildManager.GetInstance().ChangeNameInitializer);
    }

    void OnInviteProc()
    {
        _SubWndActiveChangedHandler(enumSubWndFlag.Invite);
    }

    void OnJoinRequestProc()
    {
        _SubWndActiveChangedHandler(enumSubWndFlag.JoinRequest);
    }

    void OnDissolveProc()
    {
        _SubWndActiveChangedHandler(enumSubWndFlag.Dissolve);
    }
    
    void OnQuitProc()
    {
        // A guild with one member or fewer gets an accept/cancel prompt instead of the quit panel.
        // Accepting runs the dissolve flow through SureQuitOnlyOneMember, and either answer hides
        // the mask again.
        int memCount = CGuildManager.GetInstance().GetSelfGuild().GetMemberCount();
        if (memCount <= 1)
        {
            string strMsg = CTextHelp.GetInstance().GetText("guild_quit_only_one_member");
            CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_AcceptCancel, strMsg, SureQuitOnlyOneMember);
            SetMaskWndVisible(true);
            return;
        }

        // A president gets only a confirm message and cannot reach the quit panel; the callback
        // just hides the mask.
        enumGuildIndentity eGuildIndentity = (enumGuildIndentity)CGuildManager.GetInstance().GetSelfInfo().Data.Duty;
        if (enumGuildIndentity.enumGuildIndentity_President == eGuildIndentity)
        {
            string strMsg = CTextHelp.GetInstance().GetText("guild_quit_transfer_owner_first");
            CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_Confirm, strMsg, OnCantQuitProcessResult);
            SetMaskWndVisible(true);
            return;
        }

        // Any other member goes straight to the quit confirmation panel.
        _SubWndActiveChangedHandler(enumSubWndFlag.Quit);
    }

    void SureQuitOnlyOneMember(bool result, CDataArray userData)
    {
        SetMaskWndVisible(false);
        if (result)
            OnDissolveProc();
    }

    void OnCantQuitProcessResult(bool result, CDataArray userData)
    {
        SetMaskWndVisible(false);
    }

    /* ============================ non-public functions =================================== */
    void _SubWndActiveChangedHandler(enumSubWndFlag newWndFlag)
    {
        //disable old active subwnd
        if (null != m_WndCurrentActive)
            m_WndCurrentActive.gameObject.SetActive(false);
        //switch new active subwnd
        switch(newWndFlag)
        {
            case enumSubWndFlag.Invite:
                m_WndCurrentActive      = m_WndInvite;
                m_invLabelInvite.gameObject.SetActive(true);
                m_invLabelRequest.gameObject.SetActive(true);
                m_JoinRequestList.gameObject.SetActive(false); 
                m_invInviteActive.gameObject.SetActive(true);
                m_invInviteDisactive.gameObject.SetActive(false);
                m_invRequestActive.gameObject.SetActive(false);
                m_invRequestDisactive.gameObject.SetActive(true);
                // The invite inputs and error text are cleared so each opening starts blank.
                m_invTxtInviteKey.text  = string.Empty;
                m_invTxtAppendMsg.text  = string.Empty;
                m_invTxtKeyInvalid.text = string.Empty;
                m_invTxtKeyInvalid.gameObject.SetActive(false);
				break;
            case enumSubWndFlag.JoinRequest:
                m_WndCurrentActive = m_WndJoinRequest;   
                m_invLabelInvite.gameObject.SetActive(true);
                m_invLabelRequest.gameObject.SetActive(true);
                m_JoinRequestList.gameObject.SetActive(true);
                m_invInviteActive.gameObject.SetActive(false);
                m_invInviteDisactive.gameObject.SetActive(true);
                m_invRequestActive.gameObject.SetActive(true);
                m_invRequestDisactive.gameObject.SetActive(false);
                // Shows the request list and asks the guild manager to open the join-in request
                // list; Update fills it when the changed flag is set.
                CGuildManager.GetInstance().OpenRequestJoinInList();
				break;
            case enumSubWndFlag.Quit:
                m_WndCurrentActive = m_WndQuit;
                // The quit panel's first line is refreshed from the text table on each opening.
                m_QuitFirsttxt.text = CTextHelp.GetInstance().GetText("Wnd_Guild_quit_txt_first");
				break;
            case enumSubWndFlag.Dissolve:
                {
					CGuild guild = CGuildManager.GetInstance().GetSelfGuild();
					// Without guild data this returns before the shared steps below. The previous
					// panel is already hidden, but m_WndCurrentActive still refers to it, and the
					// mask and drag state are unchanged.
					if (null == guild || null == guild.Data)
						return;
                    // An empty DissolveTime shows the request view and stops any countdown by
                    // zeroing the remaining time.
                    if (string.IsNullOrEmpty(guild.Data.DissolveTime))
                    {//请求解散
                        m_ReduceTimeToFinalDissolve = TimeSpan.Zero;
                        m_disWndRequest.gameObject.SetActive(true);
                        m_disWndWaiting.gameObject.SetActive(false);
                    }
                    else
                    {//解散等待中
                        // Remaining time is the server-side gap minus the time elapsed on the
                        // client since CurClientTime, floored at zero. Example: dissolve at 10:00
                        // with server time 08:00 gives 2h; 5 minutes since the client snapshot
                        // leaves 1h55m.
                        TimeSpan reduceRealTime         = Convert.ToDateTime(guild.Data.DissolveTime) - Convert.ToDateTime(guild.Data.CurServerTime);
                        TimeSpan reduceClickTime        = System.DateTime.Now - guild.Data.CurClientTime;
                        m_ReduceTimeToFinalDissolve     = (reduceRealTime.CompareTo(reduceClickTime) < 0) ? (new TimeSpan(0,0,0)) : (reduceRealTime - reduceClickTime);
                        m_LocalTimer                    = 0;
                        // Resetting the cached values makes the next refresh write the text even
                        // if the count equals the last one shown.
                        m_PreDays = m_PreHours = m_PreMinutes = 0;
                        _RefreshGuildDissovleTime();
                        m_disWndRequest.gameObject.SetActive(false);
                        m_disWndWaiting.gameObject.SetActive(true);
                    }
                    m_WndCurrentActive = m_WndDissolve;
                }
				break;
			default:
                // Unlisted flags leave no active panel, so only the mask and drag changes below
                // take effect.
                m_WndCurrentActive = null;
				break;
        }

        CSignsManager.GetInstance().RefreshSigns();
        // The member list cannot be dragged while a sub-window covers it; each close handler turns
        // dragging back on.
        m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(false);
        CMiscHelp.SetActive(m_WndCurrentActive, true);
        //show mask
        SetMaskWndVisible(true);
    }

    void OnCloseSubWndProc()
    {
        if (null == m_WndCurrentActive)
            return;

        //hide mask
        SetMaskWndVisible(false);

        //close subwnd
        CMiscHelp.SetActive(m_WndCurrentActive, false);
        m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(true);
    }

    public void SetMaskWndVisible(bool visible)
    {
        CMiscHelp.SetActive(m_WndMask, visible);
    }

    public void OnSwitchState(bool isFirstTime)
	{
        // Needs both the member data and a submenu; if either is null, nothing happens.
        if (null == m_Data || null == m_CurrentSubMemu)
            return;
		//if current active memu belongs to oneself
        CGuildRole role = CGuildManager.GetInstance().GetSelfInfo();
		// Returns on the first call, or when the own role's Duty is at least m_Data.Duty. A null
		// role does not return, so the submenu is refreshed.
		if (isFirstTime || (null != role && m_Data.Duty <= role.Data.Duty))
			return;
		// The submenu is deactivated and reactivated so its enable handling runs again. Its local
		// position is captured first and written back between the two calls.
		Vector3 preLocalPos = m_CurrentSubMemu.transform.localPosition;
		CMiscHelp.SetActive(m_CurrentSubMemu, false);
		m_CurrentSubMemu.transform.localPosition = preLocalPos;
		CMiscHelp.SetActive(m_CurrentSubMemu, true);  
	}

    void OnSendInviteProc()
    {
        // The checks run in order (empty key, non-numeric key, sensitive words in the message);
        // the first failure shows its text and stops the send.
        if(string.IsNullOrEmpty(m_invTxtInviteKey.text))
        {
            m_invTxtKeyInvalid.gameObject.SetActive(true);
            m_invTxtKeyInvalid.text = CTextHelp.GetInstance().GetText("guild_invite_key_empty");
            return;
        }

        if(!CMiscHelp.IsNumberic(m_invTxtInviteKey.text))
        {
            m_invTxtKeyInvalid.gameObject.SetActive(true);
            m_invTxtKeyInvalid.text = CTextHelp.GetInstance().GetText("guild_invite_key_userid_only");
            return; 
        }

        // append msg include sensitive word
        if (CSensitiveWordManager.GetInstance().IfExistSensitiveWord(m_invTxtAppendMsg.text))
        {
            m_invTxtKeyInvalid.gameObject.SetActive(true);
            m_invTxtKeyInvalid.text = CTextHelp.GetInstance().GetText("guild_invite_appendmsg_has_sensitive_word");
            // The message is replaced with its filtered form, so the player sees the change and
            // must press send again.
            m_invTxtAppendMsg.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_invTxtAppendMsg.text);
            
            return;
        }

        // The numeric check above guards this conversion: "12345" becomes 12345.
        CGuildManager.GetInstance().InviteJoinInGuild(Convert.ToInt64(m_invTxtInviteKey.text), m_invTxtAppendMsg.text);
    }

    void OnSubmit()
    {
        // Typing a non-empty key hides the error text; an empty key leaves it as it is.
        if(!string.IsNullOrEmpty(m_invTxtInviteKey.text))
            m_invTxtKeyInvalid.gameObject.SetActive(false);
    }

    void OnCloseInviteWndProc()
    {
        SetMaskWndVisible(false);
        m_WndInvite.gameObject.SetActive(false);
        // Closing the invite window also hides both tab buttons that opening it showed.
        m_invLabelInvite.gameObject.SetActive(false);
        m_invLabelRequest.gameObject.SetActive(false);
        m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(true);
    }
    
    void OnCloseJoinRequestWndProc()
    {
        SetMaskWndVisible(false);
        m_WndJoinRequest.gameObject.SetActive(false);
        m_invLabelInvite.gameObject.SetActive(false);
        m_invLabelRequest.gameObject.SetActive(false);
        m_JoinRequestList.gameObject.SetActive(false);
        m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(true);
    }

    void OnDoQuitProc()
    {
        // Clears signs of type 2, quits the guild, drops guild chat data and flags the guild ID as
        // changed, then closes the quit panel the same way as cancelling.
        CSignsManager.GetInstance().DeleteType(2);
        CGuildManager.GetInstance().QuitSelfGuild();
        CChatManager.GetInstance().DeleteChatData(enumChatChannel.enumChatChannel_Guild);
        CGuildManager.GetInstance().IsGuildIDChanged = true;

        OnCancelQuitProc();
    }
    void OnCancelQuitProc()
    {
        SetMaskWndVisible(false);
        m_WndQuit.gameObject.SetActive(false);
        m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(true);
    }

    void OnDoDissolveProc()
    {
        // The request view confirms with true; the waiting view's undo handler below passes false.
        CGuildManager.GetInstance().DissolveSelfGuild(true);
        CGuildManager.GetInstance().IsGuildIDChanged = true;
        OnCancelDoDissolveProc();
    }
    void OnCancelDoDissolveProc()
    {
        SetMaskWndVisible(false);
        m_WndDissolve.gameObject.SetActive(false);
        m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(true);
    }

    void OnUnDoDissolveProc()
    {
        CGuildManager.GetInstance().DissolveSelfGuild(false);
        OnCloseUnDoDissolveProc();
    }
    void OnCloseUnDoDissolveProc()
    {
        SetMaskWndVisible(false);
        m_WndDissolve.gameObject.SetActive(false);
        m_WndBottomArray[(int)enumPage.MemberListPage].gameObject.GetComponent<DMListView>().EnableDrag(true);
    }
    void _RefreshGuildDissovleTime()
    {
        // The text shows the largest non-zero unit only: days, then hours, then minutes. Each tier
        // rewrites the label only when its count differs from the cached value.
        int reduceDays = m_ReduceTimeToFinalDissolve.Days;
        if (reduceDays > 0)
        {
            if (m_PreDays != reduceDays)
            {
                // For example, 2 days 5 hours shows the days text with 2 and leaves the label
                // alone until the day count changes.
                _SetDissoleDesc("guild_dissolve_waiting_tip_d", reduceDays);
                m_PreDays = reduceDays;
            }
            return;
        }

        int reduceHours = m_ReduceTimeToFinalDissolve.Hours;
        if (reduceHours > 0)
        {
            if(m_PreHours != reduceHours)
            {
                _SetDissoleDesc("guild_dissolve_waiting_tip_h", reduceHours);
                m_PreHours = reduceHours;
            }
            return;
        }

        // Hours and Minutes are TimeSpan components, so by this point they are below a day and
        // below an hour.
        int reduceMinutes = m_ReduceTimeToFinalDissolve.Minutes;
        if (reduceMinutes > 0)
        {
            if(m_PreMinutes != reduceMinutes)
            {
                _SetDissoleDesc("guild_dissolve_waiting_tip_m", reduceMinutes);
                m_PreMinutes = reduceMinutes;
            }
            return;
        }

        int reduceSeconds = m_ReduceTimeToFinalDissolve.Seconds;
        // Under a minute still shows the minutes text with 1. When seconds reach 0, the remaining
        // time becomes zero, which ends Update's countdown.
        if (reduceSeconds >= 0)//means almost arrive the last time point
        {
            _SetDissoleDesc("guild_dissolve_waiting_tip_m", 1);
            if (reduceSeconds <= 0)
                m_ReduceTimeToFinalDissolve = TimeSpan.Zero;
        }
    }

    void _SetDissoleDesc(string descID, int data)
    {
        // A missing text entry comes back as the "" default and blanks the label instead of
        // formatting.
        string strText = CTextHelp.GetInstance().GetText(descID, "");
        if (!string.IsNullOrEmpty(strText))
            m_disTxtUnDoFirst.text = string.Format(strText, data);
        else
            m_disTxtUnDoFirst.text = "";
    }

    /* ============================ members =================================== */
        
    private enum enumSubWndFlag : byte
    {
        /// <summary>
        /// Values start at 1; _SubWndActiveChangedHandler handles the first four and sends anything
        /// else to its default branch.
        /// </summary>
        Invite = 1,
        JoinRequest,
        Quit,
        Dissolve,
        Count
    }
    
    private Transform                       m_WndInvite;
    private Transform                       m_WndJoinRequest;
    private Transform                       m_WndQuit;
    private Transform                       m_WndDissolve;
    private Transform                       m_WndMask;
    /// <summary>
    /// Bottom-layer objects for each enumPage slot; only the MemberListPage entry is used here, to
    /// toggle dragging.
    /// </summary>
    private GameObject[]                    m_WndBottomArray;

	private Transform						m_GuildChallenge;
    
    private DMListView                      m_JoinRequestList;
    private CMemberData                     m_Data;
    /// <summary>
    /// Submenu whose visibility gates LateUpdate and which OnSwitchState toggles; null means none.
    /// </summary>
    private GameObject                      m_CurrentSubMemu;
    /// <summary>
    /// The sub-window last opened through _SubWndActiveChangedHandler, or null; OnCloseSubWndProc
    /// does nothing while it is null.
    /// </summary>
    private Transform                       m_WndCurrentActive;

    private GameObject                      m_invLabelInvite;
    private GameObject                      m_invLabelRequest;
    private GameObject                      m_invInviteActive;
    private GameObject                      m_invInviteDisactive;
    private GameObject                      m_invRequestActive;
    private GameObject                      m_invRequestDisactive;
    private UILabel                         m_invTxtInviteKey;
    private UILabel                         m_invTxtKeyInvalid;
    private UILabel                         m_invTxtAppendMsg;
    private UILabel                         m_QuitFirsttxt;

    private Transform                       m_disWndRequest;
    private Transform                       m_disWndWaiting;
    private UILabel                         m_disTxtDoFirst;
    private UILabel                         m_disTxtUnDoFirst;

    /// <summary>
    /// Amount removed from the remaining dissolve time per elapsed second.
    /// </summary>
    TimeSpan                                m_UpdateRate = new TimeSpan(0, 0, 1);
    /// <summary>
    /// Remaining dissolve time; TimeSpan.Zero means no countdown is running.
    /// </summary>
    TimeSpan                                m_ReduceTimeToFinalDissolve;
    float                                   m_LocalTimer;
    /// <summary>
    /// Last day, hour and minute counts written to the label, used to skip redundant text updates.
    /// </summary>
    int                                     m_PreDays;
    int                                     m_PreHours;
    int                                     m_PreMinutes;
}
