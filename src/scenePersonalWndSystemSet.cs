/*
 * Runs the system settings page of the personal window. OnPageInit looks up child widgets once,
 * Start copies the account manager's four toggles into their check buttons, and OnPageShow sets
 * which buttons are visible from server config, language and package state. OnPageShow also takes
 * a snapshot of the four toggle values, and OnPageHide compares that snapshot with the account
 * manager to decide whether to save and whether to rebuild content that depends on download mode.
 * The check-button handlers write straight into the account manager, so the snapshot is the only
 * record of the values the page opened with. The remaining handlers start account, help, download,
 * language and promotion actions.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Version;

public class ScenePersonalWndSystemSet : MonoBehaviour
{
    Transform m_CbVibrator;
    Transform m_CbPlayMidi;
    Transform m_CbDownMode;
    Transform m_CbAccept;
    Transform m_FullDownBtn;
    Transform m_FullDownAward;
    Transform m_platform_manager;
    Transform m_change_accout_btn;
    Transform m_btnPromotionThai;
    uiManageQuestion m_uiManageQuestion;
    Transform m_Introduce;
    Transform m_Contact;
    Transform m_OfficialReport;
    Transform m_trueNameRegister;
    Transform m_contactInformation;
    Transform m_contactWay;
	Transform m_LanguageSelect;
    /// <summary>
    /// Guards OnPageInit so the child lookups and alignment rows are built only once per component,
    /// even if the page is initialised again.
    /// </summary>
    bool isPageInit = false;

    /// <summary>
    /// Account toggle values captured in OnPageShow; OnPageHide compares them with the live values
    /// to detect changes made while the page was open.
    /// </summary>
    bool m_OldDownMode;
    bool m_OldVibrator;
    bool m_OldPlayMidi;
    bool m_Accept;
	

	/// <summary>
	/// Two right-to-left alignment rows: the first holds the language, platform, introduction,
	/// contact and change-account buttons, the second the full-download and promotion buttons.
	/// </summary>
	CIconAlign m_R2L_ButtonFirst;
	CIconAlign m_R2L_ButtonSecond;
	
	
	public void OnPageInit()
	{
		if(!isPageInit)
        {
			isPageInit = true;
	        m_CbVibrator = transform.Find("Root/anchorCenter/cb_Vibrator");
	        m_CbPlayMidi = transform.Find("Root/anchorCenter/cb_Midi");
	        m_CbDownMode = transform.Find("Root/anchorCenter/cb_DownMode");
	        m_CbAccept = transform.Find("Root/anchorCenter/cb_Accept");
	
	        m_FullDownBtn = transform.Find("Root/anchorRB/btn_DownLoadFull");
	        m_FullDownAward = transform.Find("Root/anchorRB/btn_DownLoadFull/root/rootFullDownAward");
	
	        m_platform_manager = transform.Find("Root/anchorRB/btn_UserCenter");
	        m_change_accout_btn = transform.Find("Root/anchorRB/btn_ChangeAccout");
            m_btnPromotionThai = transform.Find("Root/anchorRB/btn_PromotionThai");
	        m_uiManageQuestion = transform.Find("ContactCustomer").GetComponent<uiManageQuestion>();
	        m_Introduce = transform.Find("Root/anchorRB/btn_Introduction");
	        m_Contact = transform.Find("Root/anchorRB/btn_Contact");
	        m_OfficialReport = CMiscHelp.GetChildComponent<Transform>(transform, "Root/anchorRB/btn_OfficialReport");
            m_trueNameRegister = CMiscHelp.GetChildComponent<Transform>(transform, "Root/anchorRB/btn_TrueNameAuthenticate");
            m_contactInformation = CMiscHelp.GetChildComponent<Transform>(transform, "ContactCustomer/root/SubmitUI/contactStyle");
            m_contactWay = CMiscHelp.GetChildComponent<Transform>(transform, "ContactCustomer/root/SubmitUI/QQ");
			m_LanguageSelect = CMiscHelp.GetChildComponent<Transform>(transform,"Root/anchorRB/btn_LanguageSelect");

			m_R2L_ButtonFirst = new CIconAlign(enumAlignType.R2L);
			m_R2L_ButtonFirst.AddObject( new Transform[]{
				m_LanguageSelect,
				m_platform_manager,
				m_Introduce,
				m_Contact,
				m_change_accout_btn
			});

			m_R2L_ButtonSecond = new CIconAlign(enumAlignType.R2L);
			m_R2L_ButtonSecond.AddObject( new Transform[]{
				m_FullDownBtn,
				m_btnPromotionThai
			});

			
			
	        // With a valid proxy the QQ label under the contact form is hidden once here;
	        // OnPageShow separately hides the promotion button in the same case.
	        if(CNetServerConfig.GetInstance().IsValidProxy())
	        {
	            Transform tf = transform.Find("ContactCustomer/root/SubmitUI/QQ/label");
	            CMiscHelp.SetActive(tf, false);
	        }
			// The language button appears only when the channel offers more than one language;
			// with one or zero it stays hidden.
			if( CChannelManager.GetInstance().GetLanguageCount() > 1 )
			{
				CMiscHelp.SetActive(m_LanguageSelect, true);
			}
			else
			{
				CMiscHelp.SetActive(m_LanguageSelect, false);
			}
			
	        // The official report button is decided once at init from the language at that moment,
	        // unlike the true-name button, which OnPageShow re-evaluates on every show.
	        if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
	        {
	            CMiscHelp.SetActive(m_OfficialReport, true);
	        }
	        else
	        {
	            CMiscHelp.SetActive(m_OfficialReport, false);
	        }
        }
	}


    /// <summary>
    /// Reads the transforms found in OnPageInit, so OnPageInit must have run before Unity calls
    /// Start; sets each check button's initial state from the stored account settings.
    /// </summary>
    void Start()
    {
        m_CbVibrator.GetComponent<UICheckButton>().isChecked = ZaldaDor.IHelp.GetAccManager().IfVibrator();
        m_CbPlayMidi.GetComponent<UICheckButton>().isChecked = ZaldaDor.IHelp.GetAccManager().IfPlayMidi();
        m_CbDownMode.GetComponent<UICheckButton>().isChecked = ZaldaDor.IHelp.GetAccManager().IfDownMode();
        m_CbAccept.GetComponent<UICheckButton>().isChecked = ZaldaDor.IHelp.GetAccManager().IfAccept();
    }
	


    public void OnPageShow()
    {
        // Without the package system the full download button and its award marker are both
        // hidden.
        if (!CResourceAdapter.GetInstance().IfUsePkgSystem())
        {
            CMiscHelp.SetActive(m_FullDownBtn, false);
            CMiscHelp.SetActive(m_FullDownAward, false);
        }
        else
        {            
            CMiscHelp.SetActive(m_FullDownBtn, true);

            // The award marker shows while the role's DownloadAward property is below the local DB
            // version, e.g. award 3 with DB version 5 shows it and award 5 hides it; a missing
            // property reads as 0.
            int curAward = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("DownloadAward", 0);
            int dbVersion = CVersionDB.GetInstance().GetLocalDBVersion();

            CMiscHelp.SetActive(m_FullDownAward, curAward < dbVersion);
        }

        // Each config flag counts as on for any nonzero value, and with default 0 a missing key
        // hides the button; the promotion button also requires that there is no valid proxy.
        CMiscHelp.SetActive(m_platform_manager, !(0 == CNetServerConfig.GetInstance().GetConfigInt("enablePlatformManager", 0)));
        CMiscHelp.SetActive(m_change_accout_btn, !(0 == CNetServerConfig.GetInstance().GetConfigInt("enableChangeAccoutInGame", 0)));
        CMiscHelp.SetActive(m_btnPromotionThai, !CNetServerConfig.GetInstance().IsValidProxy() && !(0 == CNetServerConfig.GetInstance().GetConfigInt("enableShowPromotionIcon", 0)));

        string strLanguage = DMResourceInterface.GetCurrentLanguage();
        // For CN_SIMPLIFIED a missing IsShowTrueNameRegisterBtn key defaults to 1 and shows the
        // button; for other languages it defaults to 0 and hides it.
        if (string.Compare("CN_SIMPLIFIED", strLanguage) == 0)
        {
            CMiscHelp.SetActive(m_trueNameRegister, !(0 == CNetServerConfig.GetInstance().GetConfigInt("IsShowTrueNameRegisterBtn", 1)));
        }
        else
        {
            CMiscHelp.SetActive(m_trueNameRegister, !(0 == CNetServerConfig.GetInstance().GetConfigInt("IsShowTrueNameRegisterBtn", 0)));
        }

        // Both contact rows follow the same IsShowContact flag and show unless the config sets it
        // to 0.
        CMiscHelp.SetActive(m_contactInformation, !(0 == CNetServerConfig.GetInstance().GetConfigInt("IsShowContact", 1)));
        CMiscHelp.SetActive(m_contactWay, !(0 == CNetServerConfig.GetInstance().GetConfigInt("IsShowContact", 1)));

        // Snapshot taken on every show, so OnPageHide only sees changes made during this visit.
        m_OldDownMode = ZaldaDor.IHelp.GetAccManager().IfDownMode();
        m_OldVibrator = ZaldaDor.IHelp.GetAccManager().IfVibrator();
        m_OldPlayMidi = ZaldaDor.IHelp.GetAccManager().IfPlayMidi();
        m_Accept = ZaldaDor.IHelp.GetAccManager().IfAccept();

		// Avatar and chat button are hidden while the page is up; OnPageHide turns the chat button
		// back on.
		CMiscHelp.SetAvatarVisible( false );
		CChatManager.GetInstance().SetOpenChatBtnVisible(false);

        CSignsManager.GetInstance().RefreshSigns();
		// Both rows are rearranged after all the visibility changes above, so the layout runs on
		// the buttons' final state.
		m_R2L_ButtonFirst.Rearrange();
		m_R2L_ButtonSecond.Rearrange();
    }

    public void OnPageHide()
    {
        // Saves the account settings only when at least one of the four toggles differs from its
        // snapshot.
        if ( m_OldDownMode != ZaldaDor.IHelp.GetAccManager().IfDownMode()||m_OldVibrator!=ZaldaDor.IHelp.GetAccManager().IfVibrator()||m_OldPlayMidi!=ZaldaDor.IHelp.GetAccManager().IfPlayMidi()||m_Accept!=ZaldaDor.IHelp.GetAccManager().IfAccept())
        {
            ZaldaDor.IHelp.GetAccManager().Save();
        }

        // These three steps run only when download mode changed; the following pet is recreated
        // from its model ID only if one is currently following.
        if ( m_OldDownMode != ZaldaDor.IHelp.GetAccManager().IfDownMode() )
        {
            CAppOSHelp.SetDefaultQuality();

            shopModel.GetInstance().GetCurShopModel().Reload();

            CPet pet = CPetManager.GetInstance().GetCurrentFollowPet();
            if (pet != null)
            {
                CPetManager.GetInstance().CurrentFollowedPet = CPetManager.GetInstance().CreatePetObject(pet.ModelID);
            }
        }

	    CChatManager.GetInstance().SetOpenChatBtnVisible(true);
    }


    #region ui event
    /// <summary>
    /// Each handler writes its toggle into the account manager at once, and saving waits until
    /// OnPageHide.
    /// </summary>
    void OnClkVibrator(bool bChecked)
    {
        ZaldaDor.IHelp.GetAccManager().SetVibrator(bChecked);
	}
	
	void OnClkMidi(bool bChecked)
	{
        // Turning MIDI on or off also switches button sounds to match.
        ZaldaDor.IHelp.GetAccManager().SetPlayMidi(bChecked);
	    ZaldaDor.IHelp.GetSoundManager().SetButtonSound(bChecked);
    }
	
	void OnClkDownMode(bool bChecked)
	{
        ZaldaDor.IHelp.GetAccManager().SetDownMode(bChecked);
	}
	
	void OnClkAccept(bool bChecked)
	{
        ZaldaDor.IHelp.GetAccManager().SetAccept(bChecked);
	}
	void OnClickChangeAccout()
	{
		Debug.Log("OnClickChangeAccout");
		// Asks for confirmation with the please_relogin_game text and passes OnClkLogoutOK as the
		// confirm callback; nothing happens when there is no CPriroNorApi instance.
		if( null != CPriroNorApi.GetInstance() )
		{
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("please_relogin_game"), CPriroNorApi.GetInstance().OnClkLogoutOK);
		}
	}

    void OnClkIntroduction()
    {
        // Destroys the main role, all scenes and all cached resources before switching levels,
        // then records this settings page as the page to open and sets the loading level's target
        // scene to introduction.
        ZaldaDor.IHelp.GetMainRole().Destroy();
        ZaldaDor.IHelp.GetSceneManager().DestroyAll(false);
        IResourceManager.ForceClearAll();
		CRoot.GetInstance().SetOpenPage( enumPersonPage.PersonPage_SystemSet  );
        CRoot.GetInstance().SetLoadingSceneName("introduction");
        ZaldaDor.IHelp.DoLoadLevel("loading");
    }

	void OnClkPlatform()
	{
		Debug.Log("OnClkPlatform");
		if( null != CPriroNorApi.GetInstance() )
		{
            CPriroNorApi.GetInstance().ShowSetting();
		}
	}

	void OnClkContact()
	{
		// Shows the question UI and selects its first panel, index 0; skipped when the component
		// reference is null.
		if(null != m_uiManageQuestion)
		{
			m_uiManageQuestion.gameObject.SetActive(true);
			m_uiManageQuestion.SetActiveQuestionUI(0);
		}
	}

	void OnClkContactShowMassage()
	{
        // Builds the body from the telephone and email texts, each key falling back to an empty
        // string, framed by blank lines.
        string msg = "\n\n" + CTextHelp.GetInstance().GetText("customer_service_telephone", "")
                + "\n" + CTextHelp.GetInstance().GetText("customer_service_email", "") + "\n\n";
        string title = CTextHelp.GetInstance().GetText("customer_service_title", "");
        CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm, msg, null, null, enumMsgBoxCustomKey.MsgBoxKey_Count, -1f, title);
	}

    void OnClkDownLoadFull()
    {
        ZaldaDor.Logic.CFullDownController.RequestStartFullDownProc();
    }

    void OnClkTrueNameAuthenticate()
    {
        // Puts the OpenID into the {0} slot of the configured URL template, or of the built-in
        // template when the config has none, logs the result and passes it to JumpWebURL.
        string openID = ZaldaDor.Logic.CQuestionManger.GetInstance().OpenID;
        string currentUrl = string.Format(ZaldaDor.Logic.CMiscConfig.GetInstance().GetValue("TrueNameAuthenticate_Url", "http://sdk.example:8180/audit/realname-identify-check.fhtml?openid={0}"), openID);
        ZaldaDor.IHelp.GetLogManager().LogFile("LY:CurrentUrl = " + currentUrl);
        CPriroNorApi.GetInstance().JumpWebURL(currentUrl);
    }

    void OnClkOfficialReport()
    {
        // Sets the message box pivot to left before showing the report text in a confirm box.
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText("official_report"), null);
    }
	
	void OnClkLanguageSelect(GameObject go)
	{
	    CWndController.GetInstance().ShowUI( enumPersonPage.PersonPage_LanguageSelect );
	}
    void OnClkPromotion_Thai()
    {
        // Level gate: with promotion_open_level at its default of 10 and role level 8, the hint
        // shows the required level and the window is not opened. An empty hint text still blocks.
        // Otherwise the plugin is asked to open the promotion window.
        int curLevel = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0);
        int openLevel = CMiscConfig.GetInstance().GetInt("promotion_open_level", 10);
        if (openLevel > curLevel)
        {
            string str = CTextHelp.GetInstance().GetText("promotion_level_not_enough", "");
            if (!string.IsNullOrEmpty(str))
            {
                str = string.Format(str, openLevel);
                CMiscHelp.ShowMessageHint(str, true);
            }
            return;
        }
        CPluginCallAdapter.DoPluginSetFunc("RequestOpenPromotionWnd", "");
    }
    #endregion
}
