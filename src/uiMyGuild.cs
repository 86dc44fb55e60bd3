/*
 * Drives the player's own guild page. It caches its widgets once by hierarchy path, then each
 * frame polls change flags on the guild manager singleton, redraws only the sections whose flag is
 * set and clears each flag as it uses it. A normal/edit toggle swaps the static menu for a
 * duty-dependent management menu and unlocks the signature and notice inputs for ranks above
 * member. Leaving edit state, or disabling the page, first runs a sensitive-word check on both
 * texts and then asks for confirmation before sending a changed signature or notice. Widget fields
 * are assigned only in OnPageInit, so it has to run before Awake, OnEnable or Update touch them.
 */
using UnityEngine;
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

public class uiMyGuild : MonoBehaviour
{
    private UITexture m_GuildPhoto;
    private UILabel m_GuildName;
    private UILabel m_GuildID;
    private UILabel m_GuildState;
    private UILabel m_OwnerName;
    private UILabel m_District;
    private UILabel m_CreateDate;
    private UILabel m_MemberCount;
    private UILabel m_Level;
    private UILabel m_Signature;
    private UILabel m_Notice;
    private GameObject m_LevelProgress;
    private GameObject m_InputSignature;
    private GameObject m_InputNotice;
    private DMListView m_MemberList;
    private DMListView m_LogList;
    private GameObject m_MenuStatic;
    private GameObject m_BtnSignIn;
    private GameObject m_NotSign;
    private GameObject m_SignedAlready;
    private GameObject m_MenuManage;
    private GameObject m_BtnQuit;
    private GameObject m_BtnInvite;
    private GameObject m_BtnChangeLogo;
    private GameObject m_BtnDissolve;
    private GameObject m_BtnNormalMode;
    private GameObject m_BtnEditMode;
    private GameObject m_bgSignatureNormal;
    private GameObject m_bgSignatureEdit;
    private GameObject m_bgNoticeNormal;
    private GameObject m_bgNoticeEdit;
    private GameObject m_WndGuildLog;
    private UILabel m_NoSearchResultLabel;
    /// <summary>
    /// Signature text waiting on the confirm dialog. OnSaveSignatureProc sets it, and the confirm
    /// callback resets it to empty whichever button was pressed.
    /// </summary>
    private string m_TempInputSignature;
    /// <summary>
    /// Notice text waiting on the confirm dialog, handled the same way as the signature.
    /// </summary>
    private string m_TempInputNotice;

    /// <summary>
    /// Starts in normal state with isFirstTime true, which is passed on to the sub-window manager.
    /// </summary>
    void Awake()
    {
        _SwitchState(false, true);
    }
    
    /// <summary>
    /// Every lookup uses a fixed path, so a renamed or moved node makes Find return null and the
    /// chained GetComponent or gameObject call throw here.
    /// </summary>
    public void OnPageInit()
    {
        m_GuildName = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/lblGuildName").GetComponent<UILabel>();
        m_GuildID = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/lblID").GetComponent<UILabel>();
        m_GuildState = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/lblState").GetComponent<UILabel>();
        m_OwnerName = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/lblOwnerName").GetComponent<UILabel>();
        m_District = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/lblDistrict").GetComponent<UILabel>();
        m_CreateDate = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/lblCreateDate").GetComponent<UILabel>();
        m_MemberCount = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/lblMemeberCount").GetComponent<UILabel>();
        m_Level = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/level/lblLevel").GetComponent<UILabel>();
        m_Signature = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/sign/input_Signature/signContent").GetComponent<UILabel>();
        m_Notice = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/notice/input_Notice/noticeContent").GetComponent<UILabel>();

        m_LevelProgress = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/level/texForeground").gameObject;
        m_InputSignature = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/sign/input_Signature").gameObject;
        m_InputNotice = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/notice/input_Notice").gameObject;
        m_MemberList = transform.Find("Common/MemberListRoot/MemeberListView").GetComponent<DMListView>();
        m_MemberList.m_ActiveReceiver = gameObject;
        m_LogList = transform.Find("LogListView").GetComponent<DMListView>();

        m_MenuStatic = transform.Find("Common/anchorRT/MenuStatic").gameObject;
        m_BtnSignIn = transform.Find("Common/anchorRT/MenuStatic/btnSign").gameObject;
        m_NotSign = transform.Find("Common/anchorRT/MenuStatic/btnSign/root/notSign").gameObject;
        m_SignedAlready = transform.Find("Common/anchorRT/MenuStatic/btnSign/root/signed").gameObject;
        m_MenuManage = transform.Find("Common/anchorRT/MenuMgr").gameObject;
        m_BtnQuit = transform.Find("Common/anchorRT/MenuMgr/btnQuit").gameObject;
        m_BtnInvite = transform.Find("Common/anchorRT/MenuMgr/btnInvite").gameObject;
        m_BtnChangeLogo = transform.Find("Common/anchorRT/MenuMgr/btnChangeLogo").gameObject;
        m_BtnDissolve = transform.Find("Common/anchorRT/MenuMgr/btnDissolve").gameObject;

        m_BtnNormalMode = transform.Find("Common/anchorRB/btnGuildMgr/root/stateNormal").gameObject;
        m_BtnEditMode = transform.Find("Common/anchorRB/btnGuildMgr/root/stateEdit").gameObject;

        m_bgSignatureNormal = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/sign/texNormal").gameObject;
        m_bgSignatureEdit = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/sign/texEdit").gameObject;
        m_bgNoticeNormal = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/notice/texEdit").gameObject;
        m_bgNoticeEdit = transform.Find("Common/anchorCenterMin/MainWnd/baseInfo/notice/texEdit").gameObject;

        m_WndGuildLog = transform.Find("Common/anchorCenterMin/Log").gameObject;
        // Both lists are laid out vertically, aligned to the minimum edge.
        m_MemberList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_LogList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        m_NoSearchResultLabel = transform.Find("Common/SubWnd/memberMgr/wndInvite/txt_KeyInvalid").GetComponent<UILabel>();
        m_NoSearchResultLabel.text = CTextHelp.GetInstance().GetText("Wnd_Guild_memberMgr_search");
    }

    /// <summary>
    /// Runs once before the first Update and asks for a refresh of sign data.
    /// </summary>
    void Start()
    {
        CSignsManager.GetInstance().RefreshSigns();
    }

    /// <summary>
    /// Each section is redrawn only when its manager flag is set, and the flag is cleared before
    /// drawing so the next change is caught.
    /// </summary>
    void Update()
    {
        CGuild guild = null;
        // The guild is fetched only when a redraw flag is set. If it is null, the early return
        // leaves every flag set so the redraw retries next frame, and that frame also skips the
        // state label and rename checks below.
        if (CGuildManager.GetInstance().IsSelfGuildBaseChanged ||
            CGuildManager.GetInstance().IsSelfGuildMemberChanged ||
            CGuildManager.GetInstance().IsSelfGuildLogChanged ||
            CGuildManager.GetInstance().IsGuildDutyChanged)
        {
            guild = CGuildManager.GetInstance().GetSelfGuild();
            if (null == guild)
            {
                return;
            }
        }

        if (CGuildManager.GetInstance().IsSelfGuildBaseChanged)
        {
            CGuildManager.GetInstance().IsSelfGuildBaseChanged = false;

            m_GuildName.text = guild.Data.GuildName.Trim();
            m_GuildID.text = " (ID: " + guild.Data.GuildID + ")";
            m_OwnerName.text = guild.Data.OwnerName.Trim();
            m_District.text = CGuildManager.GetInstance().GetDistrictName(guild.Data.DistrictID);
            m_CreateDate.text = guild.Data.CreateDate.Trim();
            m_MemberCount.text = guild.Data.CurMemberCount + "/" + guild.Data.MaxMemberCount;
            m_Level.text = guild.Data.GuildLevel.ToString();
            m_Signature.text = guild.Data.Signature.Trim();
            m_Notice.text = guild.Data.Notice.Trim();
            Vector3 scale = m_LevelProgress.transform.localScale;
            // The bar width is the experience ratio times 197, clamped to 1..197. For example,
            // 300/1200 gives 49.25, 0 experience gives 1 so the bar keeps a sliver, and 1500/1200
            // gives 246.25, which is capped at 197.
            scale.x = Mathf.Clamp(((float)guild.Data.CurLevelExperience / guild.Data.UpLevelExperience) * 197.0f, 1.0f, 197.0f);
            m_LevelProgress.transform.localScale = scale;

            // move guild ID and guild state along with the width of guild name
            CMiscHelp.SetObjectPositionX(m_GuildID.gameObject, m_GuildName.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(m_GuildName));
            // The state label starts 10 pixels after the ID label ends, while the ID starts flush
            // with the name because its text already begins with a space.
            CMiscHelp.SetObjectPositionX(m_GuildState.gameObject, m_GuildID.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(m_GuildID) + 10);
        }

        // While the member list is hidden the flag stays set, so the redraw happens on the first
        // frame the list is active again.
        if (CGuildManager.GetInstance().IsSelfGuildMemberChanged && m_MemberList.gameObject.activeSelf)
        {
            CGuildManager.GetInstance().IsSelfGuildMemberChanged = false;

            int count = guild.GetMemberCount();
            // The list is sized to the member count before its cells are filled by index.
            m_MemberList.SetCount(count);

            for (int i = 0; i < count; i++)
            {
                CGuildRole guildRole = guild.GetGuildMemberByIndex(i);
                if (null == guildRole || null == guildRole.Data)
                {
                    // A member with no data is skipped, so that cell keeps whatever it showed
                    // before.
                    continue;
                }

                //guild list
                uiMemberListCell cell = m_MemberList.GetChild(i).gameObject.GetComponent<uiMemberListCell>();
                if (null != cell)
                {
                    cell.SetData(guildRole.Data);
                }

                //reset the sign-in button state
                if (guildRole.Data.UserID == IHelp.GetMainRole().GetUserId())
                {
                    // The sign-in button is refreshed only when the player's own row is among the
                    // members, so a sign-in result shows up through the member-changed redraw.
                    _SetSignInButtonState();
                }
            }
        }
        // The log list is active only while the log window is open, so data requested in
        // OnOpenLogWndProc is drawn once the window shows and the flag is set.
        if (CGuildManager.GetInstance().IsSelfGuildLogChanged && m_LogList.gameObject.activeSelf)
        {
            CGuildManager.GetInstance().IsSelfGuildLogChanged = false;

            int count = guild.GetLogCount();
            m_LogList.SetCount(count);

            for (int i = 0; i < count; i++)
            {
                CGuildLog guildLog = guild.GetGuildLogByIndex(i);
                if (null == guildLog)
                {
                    continue;
                }

                uiLogListCell cell = m_LogList.GetChild(i).gameObject.GetComponent<uiLogListCell>();
                if (null != cell)
                {
                    cell.SetData(guildLog.Data);
                }
            }
        }

        // A duty change is applied only in edit state. Otherwise the flag waits, and entering edit
        // state sets the menu items from the current duty anyway.
        if (CGuildManager.GetInstance().IsGuildDutyChanged && CGuildManager.GetInstance().IsInEditState())
        {
            CGuildManager.GetInstance().IsGuildDutyChanged = false;
            CGuildRole guildRole = CGuildManager.GetInstance().GetSelfInfo();
            if (null != guildRole)
            {
                _SetEditMenuItem((enumGuildIndentity)guildRole.Data.Duty);
            }
        }

        // Only state value 1 shows the label, using the text for its key. Every other value hides
        // it, and this check runs every frame.
        int stateSelfGuild = CGuildManager.GetInstance().GetStateSelfGuild();
        if (1 == stateSelfGuild)
        {
            m_GuildState.text = CTextHelp.GetInstance().GetText("guild_dissolve_error_2");
            m_GuildState.gameObject.SetActive(true);
        }
        else
        {
            m_GuildState.gameObject.SetActive(false);
        }

        //Custom Change Guildname
        if (CGuildManager.GetInstance().isNeedChangeName == true)
        {
            CGuildManager.GetInstance().isNeedChangeName = false;
            m_GuildName.text = CGuildManager.GetInstance().newName;
        }
    }

    /// <summary>
    /// Every time the page is shown, it shows the member list, closes the log, returns to normal
    /// state as a first-time switch, refreshes the sign-in button, clears the list selection with
    /// -1 and drops any pending text.
    /// </summary>
    void OnEnable()
    {
        m_MemberList.gameObject.SetActive(true);
        _SetLogWndVisible(false);
        _SwitchState(false, true);
        _SetSignInButtonState();
        m_MemberList.SetActive(-1);
        m_TempInputSignature = "";
        m_TempInputNotice = "";
    }

    /// <summary>
    /// If the signature fails the word check, it is replaced with its filtered text and the method
    /// returns, so the notice is not checked and nothing is saved. The notice is handled the same
    /// way. Only when both pass and the page is still in edit state do the save procs run, and each
    /// may raise a confirm dialog.
    /// </summary>
    void OnDisable()
    {
        m_MemberList.gameObject.SetActive(false);
        m_LogList.gameObject.SetActive(false);

        if (!CMiscHelp.CheckUserInput(m_Signature.text, "guild_signature_has_sensitive_word"))
        {
            m_Signature.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_Signature.text);
            return;
        }
        if (!CMiscHelp.CheckUserInput(m_Notice.text, "guild_notice_has_sensitive_word"))
        {
            m_Notice.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_Notice.text);
            return;
        }

        if (CGuildManager.GetInstance().IsInEditState())
        {
            OnSaveSignatureProc();
            OnSaveNoticeProc();
        }
    }

    /// <summary>
    /// The z component carries the tapped member's index. A zero vector or an index of -1 means no
    /// member was picked.
    /// </summary>
    void OnShowMenu(Vector3 posAndIndex)
    {
        // input validation
        if (Vector3.zero == posAndIndex || -1 == (int)posAndIndex.z)
        {
            return;
        }

        CGuild currentGuild = CGuildManager.GetInstance().GetSelfGuild();
        if (null == currentGuild)
        {
            return;
        }

        // Convert.ToInt32 rounds, while the check above truncates with a cast. The two agree for
        // the whole-number indices the list passes.
        int idx = Convert.ToInt32(posAndIndex.z);
        CGuildRole selectedMemberInfo = currentGuild.GetGuildMemberByIndex(idx);
        CGuildRole selfInfo = CGuildManager.GetInstance().GetSelfInfo();
        if (null == selectedMemberInfo || null == selfInfo)
        {
            return;
        }

        // In edit state a member can be managed only if their Duty value is greater than the
        // player's own. Lower values rank higher (see the member check in _SwitchState), so a peer
        // of equal duty is refused with a hint. In normal state any member opens the menu.
        if (CGuildManager.GetInstance().IsInEditState() && selectedMemberInfo.Data.Duty <= selfInfo.Data.Duty)
        {
            string str = CTextHelp.GetInstance().GetText("guild_manage_no_right");
            if (!string.IsNullOrEmpty(str))
            {
                CMsgManager.GetInstance().PushHint(str, false);
            }
            return;
        }

        // The menu reads these four values by position: target id, target name, target duty, then
        // own duty. Keep this order.
        CDataArray userData = new CDataArray();
        userData.Push(selectedMemberInfo.Data.UserID);
        userData.Push(selectedMemberInfo.Data.Name);
        userData.Push(selectedMemberInfo.Data.Duty);
        userData.Push(selfInfo.Data.Duty);
        CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_GUILD_COMMON, MenuLevel.Menu_List_First, userData);
		
        // 解决点击论坛界面 头像菜单 点击关闭按钮后 界面自动切换到个人信息页面 变通解决方法
        CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_Guild;
    }

    /// <summary>
    /// SendMessage with DontRequireReceiver raises no error if nothing on the camera handles the
    /// message.
    /// </summary>
    void OnOpenShop()
    {
        Camera objCamera = IHelp.GetUICamera();
        if (null != objCamera)
        {
            objCamera.gameObject.SendMessage("OnClkToContriShop", SendMessageOptions.DontRequireReceiver);
        }

        CDataArray userData = new CDataArray();
        userData.Push(1155);
        userData.Push(0);
        userData.Push(19);
        userData.Flush();
    }

    /// <summary>
    /// The boss list request is sent with argument 1 whether or not the camera was found.
    /// </summary>
    void OnOpenGuildChallenge()
    {
        Camera objCamera = IHelp.GetUICamera();
        if (null != objCamera)
        {
            objCamera.gameObject.SendMessage("OnClkToGuildChallenge", SendMessageOptions.DontRequireReceiver);
        }
        CNewGuildChallengeManager.GetInstance().RequestChallengeBossList(1);
    }

    /// <summary>
    /// A null label text becomes empty before the input caret character is stripped. No dialog
    /// appears if the text matches the stored signature or the player is not in a guild. If the
    /// guild lookup returns null while still in a guild, the dialog is shown anyway.
    /// </summary>
    private void OnSaveSignatureProc()
    {
        if (string.IsNullOrEmpty(m_Signature.text))
        {
            m_Signature.text = "";
        }
        string signature = CMiscHelp.RemoveInputCaratChar(m_InputSignature, m_Signature);

        CGuild guild = CGuildManager.GetInstance().GetSelfGuild();
        bool isAlreadyIn = CGuildManager.GetInstance().IsAlreayInGuild();
        if ((null != guild && guild.Data.Signature == signature) || !isAlreadyIn)
        {
            return;
        }

        m_TempInputSignature = signature;
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "guild_save_signature_confirm_tip", _OnSaveSignatureConfirmProc);
    }

    /// <summary>
    /// If the guild is gone, this returns and the temp text is left until the next OnEnable. On
    /// confirm, local data is updated at once and the request is sent. On cancel, the label goes
    /// back to the stored signature. In both cases the label ends up showing the stored value.
    /// </summary>
    private void _OnSaveSignatureConfirmProc(bool result, CDataArray userData)
    {
        CGuild curGuild = CGuildManager.GetInstance().GetSelfGuild();
        if (null == curGuild || null == curGuild.Data)
        {
            return;
        }

        if (result)
        {
            curGuild.Data.Signature = m_TempInputSignature;
            CGuildManager.GetInstance().GuildSignatureManage(m_TempInputSignature); // send a signature management request to server
        }
        m_TempInputSignature = "";
        m_Signature.text = curGuild.Data.Signature;
    }

    /// <summary>
    /// Mirrors OnSaveSignatureProc for the notice text, with the same unchanged and not-in-guild
    /// early exits.
    /// </summary>
    private void OnSaveNoticeProc()
    {
        if (string.IsNullOrEmpty(m_Notice.text))
        {
            m_Notice.text = "";
        }
        string notice = CMiscHelp.RemoveInputCaratChar(m_InputNotice, m_Notice);

        CGuild guild = CGuildManager.GetInstance().GetSelfGuild();
        bool isAlreadyIn = CGuildManager.GetInstance().IsAlreayInGuild();
        if ((null != guild && guild.Data.Notice == notice) || !isAlreadyIn)
        {
            return;
        }
        m_TempInputNotice = notice;
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "guild_save_notice_confirm_tip", _OnSaveNoticeConfirmProc);
    }

    /// <summary>
    /// Mirrors the signature callback. A confirm writes the notice locally and sends it, a cancel
    /// reverts the label, and the temp text is cleared either way.
    /// </summary>
    private void _OnSaveNoticeConfirmProc(bool result, CDataArray userData)
    {
        CGuild curGuild = CGuildManager.GetInstance().GetSelfGuild();
        if (null == curGuild || null == curGuild.Data)
        {
            return;
        }

        if (result)
        {
            curGuild.Data.Notice = m_TempInputNotice;
            CGuildManager.GetInstance().GuildNoticeManage(m_TempInputNotice); // send a notice management request to server
        }
        m_TempInputNotice = "";
        m_Notice.text = curGuild.Data.Notice;
    }

    /// <summary>
    /// The log request goes out first and the window opens at once. The list fills in Update when
    /// the log-changed flag arrives and the list is active.
    /// </summary>
    private void OnOpenLogWndProc()
    {
        CGuildManager.GetInstance().RequestGuildLogInfo();
        _SetLogWndVisible(true);
    }

    private void OnCloseLogWndProc()
    {
        _SetLogWndVisible(false);
    }

    /// <summary>
    /// A request is sent only if the player has not signed in. The button's look is updated later
    /// through the member-changed redraw.
    /// </summary>
    private void OnOpenSignWndProc()
    {
        CGuildRole selfGuildRole = CGuildManager.GetInstance().GetSelfInfo();
        if (null == selfGuildRole)
        {
            return;
        }
        if (!selfGuildRole.Data.IsSignIn)
        {
            CGuildManager.GetInstance().SendSignInRequest();
        }
    }

    /// <summary>
    /// Handles the manage toggle with the same word-check gate as OnDisable. Failing text is
    /// replaced with its filtered version and the toggle is aborted, so the player stays in edit
    /// state and sees the filtered text. When leaving edit state, both saves start before the
    /// switch, so any confirm dialog is answered after the page is back in normal state.
    /// </summary>
    private void OnShowMenuProc()
    {
        if (!CMiscHelp.CheckUserInput(m_Signature.text, "guild_signature_has_sensitive_word"))
        {
            m_Signature.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_Signature.text);
            return;
        }

        if (!CMiscHelp.CheckUserInput(m_Notice.text, "guild_notice_has_sensitive_word"))
        {
            m_Notice.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_Notice.text);
            return;
        }

        bool isEdit = CGuildManager.GetInstance().IsInEditState();
        if (isEdit)
        {
            //save signature data
            OnSaveSignatureProc();

            //save notice data
            OnSaveNoticeProc();
        }

        // switch state
        _SwitchState(!isEdit, false);
    }

    /// <summary>
    /// Forces normal state as a first-time switch.
    /// </summary>
    public void QuitEditState()
    {
        _SwitchState(false, true);
    }

    /// <summary>
    /// Entering edit state needs the player's own guild info. Without it, the method returns before
    /// changing anything, including the sub-window notification and the log close below. Each
    /// successful switch writes IsGuildEdit as 1 or 0 to the main role's user properties.
    /// </summary>
    private void _SwitchState(bool isIntoEditState, bool isFirstTime)
    {
        if (isIntoEditState)
        {
            CGuildRole guildRole = CGuildManager.GetInstance().GetSelfInfo();
            if (null == guildRole)
            {
                return;
            }

            IHelp.GetMainRole().GetUserProperty().Add("IsGuildEdit", 1);
            m_MenuStatic.gameObject.SetActive(false);
            m_MenuManage.gameObject.SetActive(true);
            enumGuildIndentity myDuty = (enumGuildIndentity)guildRole.Data.Duty;
            _SetEditMenuItem(myDuty);

            CMiscHelp.SetActive(m_BtnNormalMode, false);
            CMiscHelp.SetActive(m_BtnEditMode, true);
            // Only duties ranked above member unlock the input colliders and edit backgrounds. A
            // member still gets the edit menu and highlight colour, but the inputs stay locked
            // from normal state.
            if (myDuty < enumGuildIndentity.enumGuildIndentity_Member)
            {
                m_InputSignature.GetComponent<BoxCollider>().enabled = true;
                CMiscHelp.SetActive(m_bgSignatureNormal, false);
                CMiscHelp.SetActive(m_bgSignatureEdit, true);
                m_InputNotice.GetComponent<BoxCollider>().enabled = true;
                CMiscHelp.SetActive(m_bgNoticeNormal, false);
                CMiscHelp.SetActive(m_bgNoticeEdit, true);
            }
            Color color = NGUITools.ParseColor(ColorMap.GetColorValue("em"), 0);
            m_Signature.GetComponent<UILabel>().color = color;
            m_Notice.GetComponent<UILabel>().color = color;
            m_InputSignature.GetComponent<UIInput>().activeColor = color;
            m_InputNotice.GetComponent<UIInput>().activeColor = color;
        }
        else
        {
            IHelp.GetMainRole().GetUserProperty().Add("IsGuildEdit", 0);
            m_MenuStatic.gameObject.SetActive(true);
            m_MenuManage.gameObject.SetActive(false);
            CMiscHelp.SetActive(m_BtnNormalMode, true);
            CMiscHelp.SetActive(m_BtnEditMode, false);
            m_InputSignature.GetComponent<BoxCollider>().enabled = false;
            CMiscHelp.SetActive(m_bgSignatureNormal, true);
            CMiscHelp.SetActive(m_bgSignatureEdit, false);
            m_InputNotice.GetComponent<BoxCollider>().enabled = false;
            CMiscHelp.SetActive(m_bgNoticeNormal, true);
            CMiscHelp.SetActive(m_bgNoticeEdit, false);
            m_Signature.GetComponent<UILabel>().color = Color.white; ;
            m_Notice.GetComponent<UILabel>().color = Color.white;
            m_InputSignature.GetComponent<UIInput>().activeColor = Color.white;
            m_InputNotice.GetComponent<UIInput>().activeColor = Color.white;
        }

        // The sub-window manager is told about every completed switch, and an open log window is
        // closed.
        gameObject.GetComponent<uiMyGuildSubWndMgr>().OnSwitchState(isFirstTime);

        if (m_LogList.gameObject.activeSelf)
        {
            _SetLogWndVisible(false);
        }
    }

    /// <summary>
    /// President gets all four buttons, vice president gets quit and invite, member gets quit only,
    /// and any other duty value gets none.
    /// </summary>
    private void _SetEditMenuItem(enumGuildIndentity duty)
    {
        switch (duty)
        {
            case enumGuildIndentity.enumGuildIndentity_President:
                m_BtnQuit.gameObject.SetActive(true);
                m_BtnInvite.gameObject.SetActive(true);
                m_BtnChangeLogo.gameObject.SetActive(true);
                m_BtnDissolve.gameObject.SetActive(true);
                break;
            case enumGuildIndentity.enumGuildIndentity_VicePresident:
                m_BtnQuit.gameObject.SetActive(true);
                m_BtnInvite.gameObject.SetActive(true);
                m_BtnChangeLogo.gameObject.SetActive(false);
                m_BtnDissolve.gameObject.SetActive(false);
                break;
            case enumGuildIndentity.enumGuildIndentity_Member:
                m_BtnQuit.gameObject.SetActive(true);
                m_BtnInvite.gameObject.SetActive(false);
                m_BtnChangeLogo.gameObject.SetActive(false);
                m_BtnDissolve.gameObject.SetActive(false);
                break;
            default:
                m_BtnQuit.gameObject.SetActive(false);
                m_BtnInvite.gameObject.SetActive(false);
                m_BtnChangeLogo.gameObject.SetActive(false);
                m_BtnDissolve.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// With no self info the button is left as it was. Once signed in, the collider and scale
    /// effect are turned off, so tapping the button does nothing.
    /// </summary>
    private void _SetSignInButtonState()
    {
        CGuildRole guildRole = CGuildManager.GetInstance().GetSelfInfo();
        if (null != guildRole)
        {
            bool isNotSign = !guildRole.Data.IsSignIn;
            m_BtnSignIn.GetComponent<BoxCollider>().enabled = isNotSign;
            m_BtnSignIn.GetComponent<UIButtonScale>().enabled = isNotSign;
            CMiscHelp.SetActive(m_NotSign, isNotSign);
            CMiscHelp.SetActive(m_SignedAlready, !isNotSign);
        }
    }

    /// <summary>
    /// The mask, log window and log list are toggled together. Member-list dragging is turned off
    /// while the log shows, so drags do not scroll the list underneath.
    /// </summary>
    private void _SetLogWndVisible(bool visible)
    {
        gameObject.GetComponent<uiMyGuildSubWndMgr>().SetMaskWndVisible(visible);
        m_WndGuildLog.gameObject.SetActive(visible);
        m_LogList.gameObject.SetActive(visible);
        m_MemberList.EnableDrag(!visible);
    }

    /// <summary>
    /// Passing -1 clears the member selection, the same reset OnEnable does.
    /// </summary>
    private void OnClearListItemActive()
    {
        m_MemberList.SetActive(-1);
    }
}
