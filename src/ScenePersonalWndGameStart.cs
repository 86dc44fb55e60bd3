/*
 * Drives the lobby page shown before a match starts: it shows the main role's head photo, name,
 * level and fashion stars, and shows or hides the rows of activity and feature buttons around the
 * screen. OnPageInit looks up every widget by child path once, and OnPageShow and OnPageHide
 * register and drop a watch on the energy-time property and request activity and pet data. Update
 * runs every frame to read the role's properties, react when the activity list has changed, and
 * move the sliding menu through its states. Each time a button's visibility changes, the two icon
 * rows are lined up again so that hidden buttons leave no gaps.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using System;
using UnityEngine;
using ZaldaDor;

public class ScenePersonalWndGameStart : MonoBehaviour
{
    /// <summary>
    /// States of the sliding menu: None is hidden and off to the right, MoveLeft slides it in,
    /// MoveRight slides it out, and ShowAll rests at local x 0.
    /// </summary>
    enum enumMenuState
    {
        enumMenuState_None,
        enumMenuState_MoveLeft,
        enumMenuState_MoveRight,
        enumMenuState_ShowAll,
    };

    private UITexture m_Head;
    private UILabel   m_LabelName;
    private UILabel   m_Level;
    private UILabel   m_Fashion;
    private Transform m_MenuWnd;
    private UISprite  m_HeadBox;
    private Transform m_BtnIdolShow;
    private Transform m_BtnSignIn;
    private Transform m_BtnActivity;
    private Transform m_BtnOnlineAward;
    private Transform m_BtnDayRechargeAward;
    private Transform m_BtnFullDown;
    private Transform m_BtnFstRechargeAward;
    private Transform m_BtnGetEnergy;
    private Transform m_BtnMember;
    private Transform m_BtnTask;
    private Transform m_BtnPet;
    private Transform m_BtnLottery;
    private Transform m_BtnVip;
    private Transform m_BtnWish;

    /// <summary>
    /// Discount badge on the lottery button, shown only while activity 52 has a detail.
    /// </summary>
    public Transform m_duobaozhekoutubiao;

    private Transform m_BtnBuyGiftPackage;
    private GameObject m_BtnStartGame;
    private GameObject m_PlayModeRoot;
    private GameObject m_EffectFullDownBtn;
    private UILabel m_share;

    private Transform m_UIGoogleIconForAndroidTW;
    private UITexture m_GoogleIconTexture;

    /// <summary>
    /// Guards OnPageInit so the child-path lookups run only once for each instance.
    /// </summary>
    private bool isPageInit = false;
    private Transform timeKeeper;
    private UILabel timeKeeperLabel;
    /// <summary>
    /// Length of one menu slide in seconds; OnPageShow replaces it with the configured value.
    /// </summary>
    private float m_muneMoveTime = 0.2f;
    //播报版本号
    private Transform m_Broadcast;
    //公告按钮
    private Transform m_btnActivityNotice;
    /// <summary>
    /// Cached first-recharge detail, fetched again on every call of ShowFirstRechargeLeftTime.
    /// </summary>
    CActivityFstRechargeAward fstRechInfo;

    private Transform m_FacebookAds;

    private enumMenuState m_MenuState;
    /// <summary>
    /// Seconds elapsed in the current slide; it is reset to zero at the end of each slide.
    /// </summary>
    private float m_MenuTime;
    /// <summary>
    /// When true, the next full-download check applies its result without comparing it to
    /// m_NeedFullDown; OnEnable sets it again.
    /// </summary>
    private bool m_IsFirstTime;
    /// <summary>
    /// Last visibility applied to the full-download button, used so that later checks only touch it
    /// when the result changes.
    /// </summary>
    private bool m_NeedFullDown;
    private CIconAlign m_IconTop;
    private CIconAlign m_IconRight;

    /// <summary>
    /// Stays false until the custom head photo has loaded, and Update polls each frame until then.
    /// </summary>
    private bool m_IsUserPhotoReady;
    /// <summary>
    /// Scale the head texture had in the scene, passed along so that a downloaded photo gets the
    /// same size.
    /// </summary>
    private Vector3 m_PhotoSize;

    /// <summary>
    /// Sets the menu to rest fully shown and builds two alignment groups: the top row is laid out
    /// right to left and the right column top to bottom, in the array order given. When a valid
    /// proxy is in use and the channel value DisableMember is nonzero, the right column is
    /// rearranged at once; OnPageInit hides the member button under the same condition.
    /// </summary>
    void Awake()
    {
        m_IsUserPhotoReady = false;

        m_PhotoSize = m_Head.transform.localScale;

        m_MenuState = enumMenuState.enumMenuState_ShowAll;
        m_MenuTime = 0.0f;

        m_IsFirstTime = true;
        m_NeedFullDown = true;

        m_IconTop = new CIconAlign(enumAlignType.R2L);
        m_IconTop.AddObject(new Transform[] { m_BtnDayRechargeAward, m_BtnFstRechargeAward, m_BtnActivity, m_BtnOnlineAward, m_BtnIdolShow, m_BtnFullDown, m_BtnSignIn, m_BtnGetEnergy });

        m_IconRight = new CIconAlign(enumAlignType.T2B);
        m_IconRight.AddObject(new Transform[] { m_BtnMember, m_BtnTask, m_BtnPet, m_BtnLottery, m_BtnVip, m_BtnWish });

        if (CNetServerConfig.GetInstance().IsValidProxy() && CMiscHelp.ToInt(CChannelManager.GetInstance().GetChannelVal("DisableMember")) != 0)
        {
            m_IconRight.Rearrange();
        }
    }

    /// <summary>
    /// Looks up all widgets by their path under this transform, so a renamed or moved child in the
    /// scene makes the matching field null, or makes GetComponent on a missing Find throw. Language
    /// decides which of the optional buttons are active, and the music player is given its root
    /// node if both the node and the player component on the UI camera exist.
    /// </summary>
    public void OnPageInit()
    {
        if (this.isPageInit == false)
        {
            this.isPageInit = true;
            m_Head = transform.Find("uiRootMin/anchorLT/root/static_HeadPhoto").GetComponent<UITexture>();
            m_LabelName = transform.Find("uiRootMin/anchorLT/root/Game hall/Label_Name").GetComponent<UILabel>();
            m_Level = transform.Find("uiRootMin/anchorLT/root/Game hall/Label_Level").GetComponent<UILabel>();
            m_Fashion = transform.Find("uiRootMin/anchorLT/root/Game hall/Label_Fashion").GetComponent<UILabel>();
            m_HeadBox = transform.Find("uiRootMin/anchorLT/root/Game hall/photobox").GetComponent<UISprite>();

            m_MenuWnd = transform.Find("uiRootMin/anchorRB/MENU");

            m_BtnIdolShow = transform.Find("uiRootMin/anchorRT/root/btn_Idolshow");
            m_BtnSignIn = transform.Find("uiRootMin/anchorRT/root/btn_Singin");

            m_BtnActivity = transform.Find("uiRootMin/anchorRT/root/btn_Activity");
            m_BtnOnlineAward = transform.Find("uiRootMin/anchorRT/root/btn_OnlineAward");
            m_BtnDayRechargeAward = transform.Find("uiRootMin/anchorRT/root/btn_DayRecharge");
            m_BtnFullDown = transform.Find("uiRootMin/anchorRT/root/btn_Download");
            m_BtnFstRechargeAward = transform.Find("uiRootMin/anchorRT/root/btn_First");
            m_BtnGetEnergy = transform.Find("uiRootMin/anchorRT/root/btn_GetTili");

            m_BtnMember = transform.Find("uiRootMin/anchorRT/root/btn_huiyuan");
            m_BtnTask = transform.Find("uiRootMin/anchorRT/root/btn_Task");
            m_BtnPet = transform.Find("uiRootMin/anchorRT/root/btn_Pet");
            m_BtnLottery = transform.Find("uiRootMin/anchorRT/root/btn_Lottery");
            m_BtnVip = transform.Find("uiRootMin/anchorRT/root/btn_Vip");
            m_BtnWish = transform.Find("uiRootMin/anchorRT/root/btn_Wish");

            m_BtnStartGame = transform.Find("uiRootMin/anchorRight/uiStartButtonFX").gameObject;
            m_PlayModeRoot = transform.Find("Wnd_PlayMode").gameObject;
            m_EffectFullDownBtn = transform.Find("uiRootMin/anchorRT/root/btn_Download/root/Download_Root/Effect").gameObject;

            m_UIGoogleIconForAndroidTW = transform.Find("uiRootMin/anchorLT/root/btnGoogleIcon_andriodTW");
            m_GoogleIconTexture = transform.Find("uiRootMin/anchorLT/root/btnGoogleIcon_andriodTW/root/GoogleIcon").GetComponent<UITexture>();

            m_share = transform.Find("uiRootMin/anchorLT/root/btnShare/root/label").GetComponent<UILabel>();
            
            this.timeKeeper = CMiscHelp.GetChildComponent<Transform>(this.m_BtnFstRechargeAward, "root/timeRoot");
            this.timeKeeperLabel = CMiscHelp.GetChildComponent<UILabel>(this.timeKeeper, "Label_time");    
            m_BtnBuyGiftPackage = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/anchorLT/root/btnBuyGiftPackage");
            m_duobaozhekoutubiao = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/anchorRT/root/btn_Lottery/root/zhekou");
          
            m_Broadcast = transform.Find("uiRootMin/anchorRB/MENU/temp/btn_Broadcast");
            m_btnActivityNotice = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/anchorLT/root/btnActivityNotice");
            m_FacebookAds = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/anchorLT/root/btn_FBAds");
            // The ads button is hidden here for every language.
            if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
                CMiscHelp.SetActive(m_FacebookAds, false);
            else
                CMiscHelp.SetActive(m_FacebookAds, false);

            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                CMiscHelp.SetActive(m_btnActivityNotice, true);
            else
                CMiscHelp.SetActive(m_btnActivityNotice, false);

            //retrieve music player
            Transform tranPlayer = transform.Find("uiRootMinPlayer/anchorLT/musicPlayer");
            if(null != tranPlayer)
            {
                var CameraNodePlayer = IHelp.GetUICamera();
                var uiPlayer = (null != CameraNodePlayer ) ?  CameraNodePlayer.GetComponent<uiMusicPlayer>() : null;
                if (null != uiPlayer)
                {
                    uiPlayer.OnInitTransRoot(tranPlayer);
                }
            }

            //new rearrange buttons 
            if (CNetServerConfig.GetInstance().IsValidProxy() && CMiscHelp.ToInt(CChannelManager.GetInstance().GetChannelVal("DisableMember")) != 0)
            {
                CMiscHelp.SetActive(m_BtnMember, false);
            }
        }
    }

    /// <summary>
    /// Runs once: it refreshes sign-in data, checks level-gated guide data, and forces a
    /// full-download check. The IsCreatNewRole flag is cleared before the calls that follow it, so
    /// the new-role notification fires only once even if a later call fails.
    /// </summary>
    void Start()
    {
        CSignsManager.GetInstance().RefreshSigns();
        UserGuideManager.Instance.CheckLevelOpenData();
        CLeveluprewardConfig.GetInstance().DelayOpen();
        this._CheckFulldownButtonState(true);

        if (PlayerPrefs.GetInt("IsCreatNewRole", 0) == 1)
        {
            PlayerPrefs.SetInt("IsCreatNewRole", 0);
            if (null != CPriroNorApi.GetInstance())
            {
                CPriroNorApi.GetInstance().UpdateUserInfo();
            }
            CPluginCallAdapter.DoPluginSetFunc("CreateRole", "");
        }
    }

    /// <summary>
    /// Re-enabling the page makes Update load the head photo again and makes the next full-download
    /// check apply its state without comparing.
    /// </summary>
    void OnEnable()
    {
        m_IsUserPhotoReady = false;
        m_IsFirstTime = true;
    }

    /// <summary>
    /// Called every frame. It applies the flags that other code raises (icon rearrange, activity
    /// list changed), keeps the profile labels and head box up to date, moves the slide animation
    /// on, and updates the first-recharge countdown.
    /// </summary>
    void Update()
    {
        // After three or more watched videos the ads button stays hidden; OnClkFBAds_Thai counts
        // the views left against the same limit of 3.
        if (IHelp.GetMainRole().GetNetProperty().GetInt("VideoWatchNum", 0) >= 3)
            CMiscHelp.SetActive(m_FacebookAds, false);

        if (CUserGuideHelp.GetInstance().IsNeedRearrangeIcon)
        {
            // The flag is cleared before the rearrange so that one request leads to exactly one
            // layout pass.
            CUserGuideHelp.GetInstance().IsNeedRearrangeIcon = false;
            this._RearrangeTRButtons();
        }

        //检查右上角按钮
        if (CActivityManager.IsActivityListChanged)
        {
            // The flag is cleared before the checks, so a change raised during them is handled on
            // the next frame.
            CActivityManager.IsActivityListChanged = false;
            var detail = CActivityManager.GetInstance().GetActivityDetail(14);
            CMiscHelp.SetActive(m_BtnDayRechargeAward, null != detail);

            //检查右上角按钮
            detail = CActivityManager.GetInstance().GetActivityDetail(5);
            CMiscHelp.SetActive(m_BtnOnlineAward, null != detail);

            //检查右上角按钮
            detail = CActivityManager.GetInstance().GetActivityDetail(2);
            CMiscHelp.SetActive(m_BtnFstRechargeAward, null != detail);

            detail = CActivityManager.GetInstance().GetActivityDetail(48);
            // For CN_SIMPLIFIED and THAI the gift-package button follows activity 48; for EN and
            // EN_CN it is hidden. Any other language leaves its current visibility as it is.
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CMiscHelp.SetActive(m_BtnBuyGiftPackage, (null != detail) ? true : false);
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CMiscHelp.SetActive(m_BtnBuyGiftPackage, (null != detail) ? true : false);
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CMiscHelp.SetActive(m_BtnBuyGiftPackage, false);
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CMiscHelp.SetActive(m_BtnBuyGiftPackage, false);
            }       
                
            if (detail != null)
            {
                // This is a direct cast, so the detail for activity 48 must be a
                // CActivityBuyGiftPackage or the cast throws.
                CActivityBuyGiftPackage tmpBuyGift = (CActivityBuyGiftPackage)detail;
                tmpBuyGift.SetCurActivityBtn(m_BtnBuyGiftPackage);
            }
            detail = null;

            detail = CActivityManager.GetInstance().GetActivityDetail(52);
            CMiscHelp.SetActive(m_duobaozhekoutubiao, (null != detail) ? true : false);         
            // Buttons were just shown or hidden, so both rows are laid out again to close the
            // gaps.
            this._RearrangeTRButtons();
        }
        
        //检查完全安装包
        _CheckFulldownButtonState(false);

        //检查果机领取
        _CheckFruitMachineState();

      
        //查询自定义头像是否下载完成
        if (!m_IsUserPhotoReady)
        {
            // Returns true once the photo is in place; after that the polling stops until OnEnable
            // resets the flag.
            m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_Head, IHelp.GetMainRole().GetUserId(),
				IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0),
                IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0), m_PhotoSize);
        }

        //更新个性头像图片
        m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(IHelp.GetMainRole().GetNetProperty().GetInt("IdvHeadBox", 0)).headBoxName;

        m_LabelName.text = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "???");
        m_Level.text = IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0).ToString();
        FashionStarsManager.GetInstance().SetFashionStar(IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0), m_Fashion);

        //UI菜单移动
        float fMoveTime = m_muneMoveTime;
        // Slide out: x goes from 0 to 830 over fMoveTime. For example, with 0.2 s and 0.05 s
        // elapsed, ratio 0.25 gives x 207.5. At the end the menu is pinned at 830 and deactivated.
        if (enumMenuState.enumMenuState_MoveRight == m_MenuState)
        {
            m_MenuTime += Time.deltaTime;
            if (fMoveTime <= m_MenuTime)
            {
                m_MenuWnd.localPosition = new Vector3(830.0f, 0.0f, 0.0f);
                m_MenuTime = 0.0f;
                m_MenuState = enumMenuState.enumMenuState_None;

                m_MenuWnd.gameObject.SetActive(false);
            }
            else
            {
                float ratio = m_MenuTime / fMoveTime;
                m_MenuWnd.localPosition = new Vector3(830.0f * ratio, 0.0f, 0.0f);
            }
        }
        else if (enumMenuState.enumMenuState_MoveLeft == m_MenuState)
        {
            m_MenuTime += Time.deltaTime;
            if (fMoveTime <= m_MenuTime)
            {
                m_MenuWnd.localPosition = Vector3.zero;
                m_MenuTime = 0.0f;
                m_MenuState = enumMenuState.enumMenuState_ShowAll;
            }
            else
            {
                float ratio = m_MenuTime / fMoveTime;
                m_MenuWnd.localPosition = new Vector3(830.0f * (1.0f - ratio), 0.0f, 0.0f);
            }
        }

        // The share label shows the ShareCharm text only while ShareForPaid is positive, and is
        // cleared otherwise.
        int share = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
        if (share > 0)
        {
            m_share.text =  CTextHelp.GetInstance().GetText("ShareCharm");
        }
        else
        {
            m_share.text = "";
        }
        ShowFirstRechargeLeftTime();
    }
    /// <summary>
    /// Shows the first-recharge countdown as mm:ss on the first-recharge button. It is shown only
    /// when the button is active in the hierarchy, the remaining seconds are positive and the
    /// IsRecharge property is at most 0. If the detail is not ready yet, it asks for the detail
    /// again on each call and hides the timer, because time stays 0.
    /// </summary>
    private void ShowFirstRechargeLeftTime()
    {

        bool isActive = this.m_BtnFstRechargeAward.gameObject.activeInHierarchy;
        long time = 0;
        fstRechInfo = CActivityManager.CurrentActivityDetail as CActivityFstRechargeAward;
        fstRechInfo = CActivityManager.GetInstance().GetActivityDetail(2) as CActivityFstRechargeAward;
        if (fstRechInfo != null)
        {
            if (fstRechInfo.IsDataReady)
            {
                time = fstRechInfo.GetRemainSecond();
            }
            else
            {
                CActivityManager.GetInstance().RequestActivityDetail(2);
            }
        }



        if (isActive && time > 0 && IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f) <= 0f)
        {
            // Example: 125 remaining seconds gives min 2 and se 5, shown as "02:05". Minutes are
            // not capped, so 3700 seconds shows "61:40".
            long min = time / 60;
            long se = time % 60;
            if (this.timeKeeperLabel != null)
            {
                this.timeKeeperLabel.text = AddZero(min) + ":" + AddZero(se);
            }
            CMiscHelp.SetActive(this.timeKeeper, true);
        }
        else
        {
            CMiscHelp.SetActive(this.timeKeeper, false);
        }

    }

    /// <summary>
    /// Pads values below 10 to two digits: 5 gives "05", and 12 or more is returned unchanged. A
    /// negative value would also get a leading "0".
    /// </summary>
    private string AddZero(long time)
    {
        if (time < 10)
            return "0" + time;
        return time.ToString();
    }

    /// <summary>
    /// Puts the menu in its hidden end state at once, without animating.
    /// </summary>
    private void HideMenu()
    {
        m_MenuWnd.localPosition = new Vector3(830.0f, 0.0f, 0.0f);
        m_MenuTime = 0.0f;
        m_MenuState = enumMenuState.enumMenuState_None;

        m_MenuWnd.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the menu. From hidden it activates the menu and slides it in; from fully shown it
    /// slides it out. If it is mid-slide, the direction flips and the elapsed time is mirrored so
    /// the menu carries on from where it is. For example, MoveLeft at 0.15 s (x 207.5) becomes
    /// MoveRight at 0.05 s, which is also x 207.5. The mirroring uses 0.2 s here, not
    /// m_muneMoveTime.
    /// </summary>
    private void AutoShowMenu()
    {
        float fMoveTime = 0.2f;

        if (enumMenuState.enumMenuState_None == m_MenuState)
        {
            m_MenuWnd.gameObject.SetActive(true);

            m_MenuState = enumMenuState.enumMenuState_MoveLeft;
            m_MenuTime = 0.0f;
        }
        else if (enumMenuState.enumMenuState_MoveLeft == m_MenuState)
        {
            m_MenuState = enumMenuState.enumMenuState_MoveRight;
            m_MenuTime = Mathf.Clamp(fMoveTime - m_MenuTime, 0.0f, fMoveTime);
        }
        else if (enumMenuState.enumMenuState_MoveRight == m_MenuState)
        {
            m_MenuState = enumMenuState.enumMenuState_MoveLeft;
            m_MenuTime = Mathf.Clamp(fMoveTime - m_MenuTime, 0.0f, fMoveTime);
        }
        else
        {
            m_MenuState = enumMenuState.enumMenuState_MoveRight;
            m_MenuTime = 0.0f;
        }

    }

    /// <summary>
    /// Prepares the page each time it is shown: it resets the avatar and camera, brings back the
    /// main role, and shows the start button instead of the mode panel. It registers the energy
    /// watch, which OnPageHide removes, so the two calls must stay paired. It also requests the
    /// activity list, pet list and first-recharge detail.
    /// </summary>
    public void OnPageShow()
    {
        CMiscHelp.SetActive(m_Broadcast, !(0 == CNetServerConfig.GetInstance().GetConfigInt("enableStartBroadcast", 0)));
        m_muneMoveTime = CMiscConfig.GetInstance().GetFloat("GameStartMenuMoveTime", 0.2f);
        CMiscHelp.InitAvatarLocation(null);
        CMiscHelp.SetAvatarVisible(true);

        //reset cam
        Transform selectRoleBtn = transform.Find("Btn_ClikRole");
        if (null != selectRoleBtn)
        {
            // DontRequireReceiver keeps this quiet if no component on the button handles Reset.
            selectRoleBtn.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
        }

        //resume role
        shopModel.GetInstance().ResumeMainRole();
        IHelp.GetMainRole().SetEnable(true);

        _SetModeButtonState(false);

        // The first call fills in the energy button now; the registered watch then updates it
        // whenever the property changes.
        _CheckEnergyButtonState("TiliActSDTime");
        IHelp.GetMainRole().GetNetProperty().RegisterWatchKey("TiliActSDTime", _CheckEnergyButtonState);

        _CheckFruitMachineState();


        if (CNetServerConfig.GetInstance().GetConfigInt("enableShowGoogleIcon", 0) == 0)
        {
            CMiscHelp.SetActive(m_UIGoogleIconForAndroidTW, false);
        }
        else
        {
            CMiscHelp.SetActive(m_UIGoogleIconForAndroidTW, true);
            m_GoogleIconTexture.mainTexture = IResourceManager.GetInstance().GetTexture("Texture/platform/android/games_controller");
        }
        //不在这就没有数据了
        CActivityManager.GetInstance().RequestActivityList();
        CPetManager.GetInstance().RequestPetList();


        //请求首次充值的详细信息
        CActivityManager.CurrentActivityID = 2;
        CActivityFstRechargeAward detail = CActivityManager.CurrentActivityDetail as CActivityFstRechargeAward;
        if (detail != null)
        {
            //有数据则只在NPC显示时请求
            if (detail.IsDataReady)
            {
                if (!detail.IsShowNpc)
                {
                    CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
                }
            }
            else
            {
                CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
            }
        }
        else
        {
            CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
        }
        //更新个性头像边框External effects
        string strEffectPath = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(IHelp.GetMainRole().GetNetProperty().GetInt("IdvHeadBox", 0)).headBoxEffect;
        // Adds the head-box effect under the frame sprite at a fixed offset and scale.
        PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBox.transform, strEffectPath, new Vector3(4.9f, -2.91f, -40), new Vector3(3.4f, 3.4f, 290.5f));
    }

    public void OnPageHide()
    {
        IHelp.GetMainRole().GetNetProperty().UnRegisterWatchKey("TiliActSDTime", _CheckEnergyButtonState);
    }

    /// <summary>
    /// Swaps the start button for the play-mode panel; OnReturnToStartBtn swaps them back.
    /// </summary>
    void OnChoosePlayMode()
    {
        _SetModeButtonState(true);
    }

    void OnReturnToStartBtn()
    {
        _SetModeButtonState(false);
    }

    void OnClickGoogleIcon()
    {
        CBelterioApiPlugin.GetInstance().ShowGoogleGameService();
    }

    void OnClickBroadCast()
    {
        CPluginCallAdapter.DoPluginSetFunc("StartBroadcast", "");
    }

    void OnClickShare(GameObject obj)
    {
        ShareManager.GetInstance().Share(obj,"");
    }

    /// <summary>
    /// Builds the reward prompt with the number of views left, 3 minus VideoWatchNum (for example,
    /// 1 watched gives 2), and passes the confirm result to the ads handler.
    /// </summary>
    void OnClkFBAds_Thai()
    {
        string str1 = string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("zuanshijiangli"), 3 - IHelp.GetMainRole().GetNetProperty().GetInt("VideoWatchNum", 0));
        CMiscHelp.ShowMessageBox(ZaldaDor.enumMsgBoxType.enumMsgBox_ConfirmCancel, str1, new OnMsgBoxClkCallBack(cbFaceBookAds.GetInstance().IsWatch));
    }

    void OnClickRecharge()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
    }

    void OnClickBuyGiftPackage()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_BuyGiftPakage);
    }

    /// <summary>
    /// Opens the activity bill page only when there is at least one activity picture.
    /// </summary>
    void OnClickActivityNotice()
    {
        if (logicActivityPic.GetInstance().GetCount() > 0)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ActivityBill);
        }
    }

    /// <summary>
    /// The start button and the mode panel are never shown together.
    /// </summary>
    private void _SetModeButtonState(bool bShowModeBtn)
    {
        CMiscHelp.SetActive(m_BtnStartGame, !bShowModeBtn);
        CMiscHelp.SetActive(m_PlayModeRoot, bShowModeBtn);
    }

    /// <summary>
    /// Does nothing below the level limit read from the text table; a non-numeric text makes
    /// Convert.ToInt32 throw. Above the limit, the first check after enabling always applies the
    /// result, and later checks touch the button only when the result differs from m_NeedFullDown.
    /// The effect object is only turned on here.
    /// </summary>
    private void _CheckFulldownButtonState(bool bForced)
    {
        //查询不满足规定的等级，则直接返回
        var lvLimited = Convert.ToInt32(CTextHelp.GetInstance().GetText("fullRes_download_level_limited"));
        if (IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0) < lvLimited) return;

        bool bShowButton = CFullDownController.ExistNeedLoadRes(bForced);

        if (m_IsFirstTime)
        {
            CMiscHelp.SetActive(m_BtnFullDown, bShowButton);
            if (bShowButton) CMiscHelp.SetActive(m_EffectFullDownBtn, bShowButton);
            m_NeedFullDown = bShowButton;
            m_IsFirstTime = false;
        }
        else
        {
            if (bShowButton != m_NeedFullDown)
            {
                CMiscHelp.SetActive(m_BtnFullDown, bShowButton);
                if (bShowButton) CMiscHelp.SetActive(m_EffectFullDownBtn, bShowButton);
                m_NeedFullDown = bShowButton;
            }
        }
    }

    /// <summary>
    /// Watch callback for the energy property; it ignores every other key. An empty value hides the
    /// button, and the rows are rearranged only if the button was visible. Any other value is
    /// written to the time label, and the button is shown with a rearrange.
    /// </summary>
    private void _CheckEnergyButtonState(string keyName)
    {
        if (null == m_BtnGetEnergy || String.Compare(keyName, "TiliActSDTime") != 0)
            return;

        string strTime = IHelp.GetMainRole().GetNetProperty().GetWideStr(keyName, "");
        if (string.IsNullOrEmpty(strTime))
        {
            if (m_BtnGetEnergy.gameObject.activeInHierarchy)
            {
                CMiscHelp.SetActive(m_BtnGetEnergy, false);
                _RearrangeTRButtons();
            }
            return;
        }
        Transform childTrans = m_BtnGetEnergy.FindChild("root/label_time");
        var timeLabel = (null != childTrans) ? childTrans.GetComponent<UILabel>() : null;
        if (null != timeLabel)
        {
            timeLabel.text = strTime;
        }
        CMiscHelp.SetActive(m_BtnGetEnergy, true);
        _RearrangeTRButtons();
    }

    private void _CheckFruitMachineState()
    {
    }

    /// <summary>
    /// Lays out both icon groups again over the currently active buttons.
    /// </summary>
    private void _RearrangeTRButtons()
    {
        m_IconTop.Rearrange();
        m_IconRight.Rearrange();
    }
}
