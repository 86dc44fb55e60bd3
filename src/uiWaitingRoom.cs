/*
 * Runs the waiting-room screen in both the normal dance-room layout and the chat-room layout.
 * OnPageInit looks up child widgets by fixed hierarchy paths and subscribes to the helper's music,
 * scene and mode refresh events. Every frame, Update reapplies the room-type layout and polls the
 * refresh flags on WaitingRoomHelper, clearing each flag after it redraws the matching label or
 * button. LateUpdate hit-tests clicks against other players' on-screen boxes to open a menu and
 * move a selection effect. Button handlers send ready and team requests, or open other windows
 * through CWndController; the bag and shop panels swap only after a role-state change succeeds.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.UIHelp;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Level;
using ZaldaDor.DanceMode;

public class uiWaitingRoom : MonoBehaviour 
{

    /// <summary>
    /// None of these private widget fields is serialized by Unity. They stay null until OnPageInit
    /// assigns them, and Update, OnEnable and the handlers all read them.
    /// </summary>
    GameObject m_RoleBtnGroup;
    GameObject m_RoleBtnGroupRight;
    GameObject m_WndAnchor;
    GameObject m_QuickChatRoot;
    GameObject m_ModeHeartRoot;
    GameObject m_ModeHeart_RedActive;
    GameObject m_ModeHeart_RedDisactive;
    GameObject m_ModeHeart_BlueActive;
    GameObject m_ModeHeart_BlueDisactive;
    GameObject m_BtnRoomSetting;
    GameObject m_BtnReady;
    GameObject m_DoReady;
    GameObject m_UndoReady;
    GameObject m_BtnStart;

    UILabel m_RoomID;
    UISprite m_RoomLocked;
    UISprite m_RoomTopCard;
    UILabel m_RoomName;
    UILabel m_DanceMusicLevel;
    UILabel m_DanceMusicName;
    UILabel m_DanceSceneName;
    UILabel m_DanceModeName;
    Transform m_Background;

    GameObject m_uiMainWaitingRoom;
    GameObject m_uiBagAndShop;
    GameObject m_uiShortCut;
    GameObject m_uiChatMessageList;
    UILabel    m_shareLabel;
    Transform  m_btnRoomSetting;
    Transform  m_btnShowMode;
    Transform  m_displayShowLowMode;
    Transform  m_displayShowHighMode;
    Transform  m_transSwitchBtnSprite;
    uiHelpAutoFolding m_uihelpFolding;
    Transform  m_bottonMenuRoot;
    Transform  m_chatRoombottonMenuRoot;
    Transform  transBtnSwitch;
    Transform  m_anchorTop;
    Transform  m_PropsEquipBar;
    Transform  m_musicPlayer;
    UILabel    m_chatroomNumInfo;
    /// <summary>
    /// Current fold state of the chat-room bottom menu. OnClkFolding flips it, passes it to the
    /// folding helper, and uses it to choose the switch sprite's rotation.
    /// </summary>
    private bool bfolding = false;

    /// <summary>
    /// Last RoomMainType applied by WaitingRoomUIInit. Starting at -1 means the first call applies
    /// a layout, unless the server value is also -1.
    /// </summary>
    int roomType = -1;

    /// <summary>
    /// Guards OnPageInit so the path lookups and the three watcher registrations happen only once
    /// per instance.
    /// </summary>
    private bool isPageInit = false;
	void Awake () 
    {
        roomType = -1;
        m_LastClkedUserID = 0;

        m_Background.gameObject.SetActive(false);

        // Cleared before the first OnEnable. That first OnEnable therefore takes the room-owner
        // branch, which resets the random-song and random-scene success flags.
        WaitingRoomHelper.IsUIVisibleChanged = false;
	}

    /// <summary>
    /// Call this once before the page is used. transform.Find returns null for a missing path, so
    /// renaming any of these nodes makes the .gameObject or GetComponent call on that line throw.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            bfolding = false;
            m_RoleBtnGroup = transform.Find("MainUI/uiRootMin/anchorCenter/btn_RoleGroup").gameObject;
            m_RoleBtnGroupRight = transform.Find("MainUI/uiRootMin/anchorCenter/btn_RoleGroupRight").gameObject;
            m_WndAnchor = transform.Find("MainUI/uiRootMin/anchorCenter/btn_RoleGroup/SpriteAnchor").gameObject;
            m_QuickChatRoot = transform.Find("MainUI/uiRootMin/anchorLB/quickChat").gameObject;
            m_ModeHeartRoot = transform.Find("MainUI/uiRootMin/anchorRB/rootHeart").gameObject;
            m_ModeHeart_RedActive = transform.Find("MainUI/uiRootMin/anchorRB/rootHeart/Btn_Red/root/active").gameObject;
            m_ModeHeart_RedDisactive = transform.Find("MainUI/uiRootMin/anchorRB/rootHeart/Btn_Red/root/disRoot").gameObject;
            m_ModeHeart_BlueActive = transform.Find("MainUI/uiRootMin/anchorRB/rootHeart/Btn_Blue/root/active").gameObject;
            m_ModeHeart_BlueDisactive = transform.Find("MainUI/uiRootMin/anchorRB/rootHeart/Btn_Blue/root/disRoot").gameObject;
            m_BtnRoomSetting = transform.Find("MainUI/uiRootMin/anchorTR/btnRoomSetting").gameObject;
            m_BtnReady = transform.Find("MainUI/uiRootMin/anchorRB/Btn_Ready").gameObject;
            m_DoReady = transform.Find("MainUI/uiRootMin/anchorRB/Btn_Ready/rootready").gameObject;
            m_UndoReady = transform.Find("MainUI/uiRootMin/anchorRB/Btn_Ready/rootCancel").gameObject;
            m_BtnStart = transform.Find("MainUI/uiRootMin/anchorRB/Btn_Start").gameObject;

            m_RoomID = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/lblRoomID").GetComponent<UILabel>();
            m_RoomLocked = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/lockFlag").GetComponent<UISprite>();
            m_RoomTopCard = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/lockFlag1").GetComponent<UISprite>();
            m_RoomName = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/lblRoomName").GetComponent<UILabel>();

            m_DanceMusicLevel = transform.Find("MainUI/uiRootMin/anchorTop/btnChooseMusic/root/difficulty").GetComponent<UILabel>();
            m_DanceMusicName = transform.Find("MainUI/uiRootMin/anchorTop/btnChooseMusic/root/name").GetComponent<UILabel>();
            m_DanceSceneName = transform.Find("MainUI/uiRootMin/anchorTop/btnChooseScene/root/Label").GetComponent<UILabel>();
            m_DanceModeName = transform.Find("MainUI/uiRootMin/anchorTop/btnChooseMode/root/labelMode").GetComponent<UILabel>();

            m_shareLabel = transform.Find("MainUI/uiRootMin/anchorTL/shareBtn/root/ShareLabel").GetComponent<UILabel>();

            m_musicPlayer = CMiscHelp.GetChildComponent<Transform>(transform, "MainUI/uiRootMin/anchorTL/musicPlayer");

            m_Background = transform.Find("MainUI/bg");

            m_uiMainWaitingRoom = transform.Find("MainUI").gameObject;
            m_uiBagAndShop = transform.Find("ShopBagPanel").gameObject;
            m_uiShortCut = transform.Find("ShortcutMenu").gameObject;
            m_uiChatMessageList = transform.Find("anchorLB").gameObject;

            // Hands the MainUI BoxCollider to the PersonaliseConfig singleton.
            PersonaliseConfig.GetInstance().ColliderUnderControl = CMiscHelp.GetChildComponent<BoxCollider>(transform, "MainUI");

            m_btnRoomSetting = transform.Find("MainUI/uiRootMin/anchorTR/btn_RoomSet");
            m_displayShowLowMode = transform.Find("MainUI/uiRootMin/anchorTR/btn_displayMode/low");
            m_displayShowHighMode = transform.Find("MainUI/uiRootMin/anchorTR/btn_displayMode/hight");
            m_btnShowMode = transform.Find("MainUI/uiRootMin/anchorTR/btn_displayMode");
            m_PropsEquipBar = CMiscHelp.GetChildComponent<Transform>(transform, "MainUI/PropsEquipBar");
            m_anchorTop = CMiscHelp.GetChildComponent<Transform>(transform, "MainUI/uiRootMin/anchorTop");

            m_chatroomNumInfo = CMiscHelp.GetChildComponent<UILabel>(transform, "MainUI/uiRootMin/anchorRight/chatRoomInfo");

			m_hidebutton = CMiscHelp.GetChildComponent<Transform>(transform, "MainUI/uiRootMin/anchorTL/hidebutton");

            // The hide button is turned off when the current language code is exactly THAI, EN or
            // EN_CN. For all other languages it keeps its scene state.
            if(string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0
                || string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0
                || string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CMiscHelp.SetActive(m_hidebutton, false);
            }

            // Each watcher is registered and then invoked once with null, so the labels show
            // current values right away instead of waiting for the first event. The callbacks
            // ignore their argument.
            WaitingRoomHelper.IsNeedRefreshMusicName().AddWatcher(OnCallBack_MusicName);
            this.OnCallBack_MusicName(null);
            WaitingRoomHelper.IsNeedRefreshSceneName().AddWatcher(OnCallBack_SceneName);
            this.OnCallBack_SceneName(null);
            WaitingRoomHelper.IsNeedRefreshDanceMode().AddWatcher(OnCallBack_DanceMode);
            this.OnCallBack_DanceMode(null);

            transBtnSwitch = transform.Find("ShortcutMenu/anchorBR/btn_switch");
            m_chatRoombottonMenuRoot = transform.Find("ShortcutMenu/anchorBR/rootChat");
            m_bottonMenuRoot = transform.Find("ShortcutMenu/anchorBR/root");

            // Folding is set up only when both the switch button and the chat-room menu exist;
            // otherwise m_uihelpFolding stays null. The two targets differ only in x (50 and 416)
            // and keep the menu's current world y and z. The switch button is attached so it moves
            // along with the menu.
            if (null != transBtnSwitch && m_chatRoombottonMenuRoot != null)
            {
                m_transSwitchBtnSprite = transBtnSwitch.Find("SpriteBG");
                m_uihelpFolding = new uiHelpAutoFolding(m_chatRoombottonMenuRoot,
                    new Vector3(50, m_chatRoombottonMenuRoot.position.y, m_chatRoombottonMenuRoot.position.z),
                    new Vector3(416, m_chatRoombottonMenuRoot.position.y, m_chatRoombottonMenuRoot.position.z), 0.2f);
                m_uihelpFolding.PushAttached(transBtnSwitch);
                UIEventListener.Get(transBtnSwitch.gameObject).onClick += OnClkFolding;
            }
            if (null != m_Background)
            {
                CWalkManager.GetInstance().GetWalkCamera().PushExceptUICollider(m_Background.gameObject);
            }
        }
    }
	
	void OnDestroy () 
    {
        // Removes the three watchers that OnPageInit added, so the shared helper no longer calls
        // back into this destroyed component.
        WaitingRoomHelper.IsNeedRefreshMusicName().RemoveWatcher(OnCallBack_MusicName);
        WaitingRoomHelper.IsNeedRefreshSceneName().RemoveWatcher(OnCallBack_SceneName);
        WaitingRoomHelper.IsNeedRefreshDanceMode().RemoveWatcher(OnCallBack_DanceMode);
	}

    /// <summary>
    /// 初始化小屋聊天室类型
    /// </summary>
    void WaitingRoomUIInit()
    {
        // The player count is rewritten on every call, before the early return below. For example,
        // 3 roles with the default cap of 10 and the fallback format "{0}/{1}" gives "3/10".
        if (m_chatroomNumInfo != null)
        {
            string formatText = CTextHelp.GetInstance().GetText("ChatRoomNumInfo", "{0}/{1}");
            int curPlayerNums = IHelp.GetSceneManager().GetRoleNum();
            m_chatroomNumInfo.text = string.Format(formatText, curPlayerNums, CMiscConfig.GetInstance().GetInt("RoomPlayerFullNum", 10)); ;
        }

        int type = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomMainType", (int)( CRoomMananger.RoomMainType.RoomMainType_Common));
        // Update calls this every frame, so the layout toggles below run only when the room type
        // actually changes.
        if (roomType == type)
        {
            return;
        }
        roomType = type;
        // Normal dance rooms show the top music/scene/mode bar, the props bar and the standard
        // bottom menu. The chat-room menu, its switch button, the display-mode button and the
        // player count are hidden.
        if (roomType != (int)CRoomMananger.RoomMainType.RoomType_ChatRoom)
        {
            CMiscHelp.SetActive(m_btnShowMode, false);
            CMiscHelp.SetActive(m_chatRoombottonMenuRoot, false);
            CMiscHelp.SetActive(m_bottonMenuRoot, true);
            CMiscHelp.SetActive(transBtnSwitch, false);
            CMiscHelp.SetActive(m_anchorTop, true);
            CMiscHelp.SetActive(m_PropsEquipBar, true);
            CMiscHelp.SetActive(m_chatroomNumInfo, false);

            // The music player is toggled only for the EN language: hidden in normal rooms and
            // shown in chat rooms. For other languages it is left as it is.
            if(string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CMiscHelp.SetActive(m_musicPlayer, false);
            }
        }
        else
        {
            // Chat rooms have no ready button, since _InitUI hides it. If the player is still
            // ready on entry, _RefreshReadyState returns true and OnReadyBtnClked then requests
            // NotReadyState.
            if (_RefreshReadyState())
            {
                OnReadyBtnClked();
            }
            CMiscHelp.SetActive(m_btnShowMode, true);
            CMiscHelp.SetActive(m_chatRoombottonMenuRoot, true);
            CMiscHelp.SetActive(m_bottonMenuRoot, false);
            CMiscHelp.SetActive(transBtnSwitch, true);
            CMiscHelp.SetActive(m_anchorTop, false);
            CMiscHelp.SetActive(m_PropsEquipBar, false);
            CMiscHelp.SetActive(m_chatroomNumInfo, true);
            if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CMiscHelp.SetActive(m_musicPlayer, true);
            }
            // Syncs the low/high display icons with the current down mode when the chat layout is
            // first applied.
            DisPlayShowBtnStateChange();
        }
    }

    void OnCallBack_MusicName(IEventBase evt)
    {
        // Only the difficulty label is handed to the helper.
        WaitingRoomHelper.SetMusicInfo(m_DanceMusicLevel);
    }

    void OnCallBack_SceneName (IEventBase evt)
    {
        _SetSceneInfo();
    }

    void OnCallBack_DanceMode(IEventBase evt)
    {
        // The heart team buttons appear only when PlayMode equals PLAY_MODE_HEART. A missing
        // property reads as PLAY_MODE_NORMAL, which hides them.
        CMiscHelp.SetActive(m_ModeHeartRoot, IHelp.GetSceneManager().GetSceneNetProperty().GetInt("PlayMode", (int)ENUM_PLAY_MODE.PLAY_MODE_NORMAL) == (int)ENUM_PLAY_MODE.PLAY_MODE_HEART ? true : false);

        WaitingRoomHelper.SetModeInfo(m_DanceModeName);
        WaitingRoomHelper.SetMusicInfo(m_DanceMusicLevel);
    }

    void Start ()
    {
        // In PVE mode this page removes its own GameObject.
        if (CPveManager.GetInstance().IsPveMode())
        {
            CMiscHelp.Destroy(gameObject);
        }

        CInteractiveConfig.GetInstance();
        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_waitingRoom);
        // Makes the first Update repaint the red and blue team buttons from TeamId.
        WaitingRoomHelper.IsNeedRefreshTeamID = true;

        UserGuideManager.Instance.CheckLevelOpenData();

        CRoot.GetInstance().GetSceneService().ReloadAllNpc();
        // 更换房间的时候，跳转到下一首，正在播放的暂时不用管 
        CMusicManager.GetInstance().GetNextPlayMusicID();

        CPveManager.CurMode = PVE_MODE.PVE_MODE_PERSONAL;
    }

    public static void SetActiveCardTime(float fTime)
    {
        // Stores the value in the static s_fTimeCardShow, so it can be set without an instance.
        s_fTimeCardShow = fTime;
    }

    static float s_fTimeCardShow = 0.0f;
	void Update () 
    {
        // 初始化UI数据
        WaitingRoomUIInit();

        if(m_uihelpFolding != null)
        {
            // Advances the folding animation. This runs only when OnPageInit found both menu
            // nodes.
            m_uihelpFolding.OnUpdate();
        }

        // 显示轮播广播
        CMiscHelp.SetActive(m_QuickChatRoot, !CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Chat));
        // The broadcast positions are filled in by GetBroadCastPos and passed to Invok only while
        // IfShowValid reports true.
        if (CSystemBroadCast.GetInstance().IfShowValid())
        {
            Vector3 sPos = Vector3.zero;
            Vector3 dPos = Vector3.zero;
            CSystemBroadCast.GetInstance().GetBroadCastPos(ref sPos, ref dPos);
            CSystemBroadCast.GetInstance().Invok(sPos, dPos, false);
        }

        // 更新房间信息
        if (WaitingRoomHelper.IsRoomOwner())
        {
            // Only the room owner does this. While a locally chosen random song or scene has not
            // been confirmed, the request is sent again every frame until IsRandomSuccess becomes
            // true.
            if (CSongManager.GetInstance().IsRandomLocal && !CSongManager.GetInstance().IsRandomSuccess)
            {
                // 发送随机曲目
                WaitingRoomHelper.SendRandomDanceMusic();
            }
            if (DanceSceneManager.IsRandomLocal && !DanceSceneManager.IsRandomSuccess)
            {
                // 发送随机舞台场景
                WaitingRoomHelper.SendRandomDanceScene();
            }
        }
        // Waits until the label is active in the hierarchy; the flag stays set, so the refresh is
        // retried on a later frame. D5 pads to five digits: RoomId 42 gives "00042", and the -1
        // default gives "-00001".
        if (WaitingRoomHelper.IsNeedRefreshRoomID && m_RoomID.gameObject.activeInHierarchy)
        {
            WaitingRoomHelper.IsNeedRefreshRoomID = false;
            m_RoomID.text = string.Format("{0:D5}", IHelp.GetMainRole().GetNetProperty().GetInt("RoomId", -1));
        }

        if(WaitingRoomHelper.IsNeedRefreshRoomPwd)
        {
            WaitingRoomHelper.IsNeedRefreshRoomPwd = false;
            string pwd = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomPwd", "");
            // The lock icon shows exactly when the room password is non-empty.
            m_RoomLocked.gameObject.SetActive(!string.IsNullOrEmpty(pwd));
        }

		// IsRoomTopCard works as a one-shot refresh flag. The top-card icon shows while
		// TopCardTime is greater than 0.
		if (WaitingRoomHelper.IsRoomTopCard)
		{
			WaitingRoomHelper.IsRoomTopCard = false;
			int time = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("TopCardTime", 0);
			m_RoomTopCard.gameObject.SetActive(time > 0);
		}

        // Same deferred pattern as the room ID. An empty name falls back to a localized default
        // that depends on the room type, with "???" passed as the fallback text.
        if (WaitingRoomHelper.IsNeedRefreshRoomName && m_RoomName.gameObject.activeInHierarchy)
        {
            WaitingRoomHelper.IsNeedRefreshRoomName = false;
            string roomName = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomName", "");

            // This local roomType shadows the field of the same name, so the cached layout type is
            // not changed here.
            int roomType = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomMainType", (int)(CRoomMananger.RoomMainType.RoomMainType_Common));
            if (roomType == (int)CRoomMananger.RoomMainType.RoomType_ChatRoom)
            {
                m_RoomName.text = string.IsNullOrEmpty(roomName) ? CTextHelp.GetInstance().GetText("ChatRoom_Default_Name", "???") : roomName;
                
            }
            else
            {
                m_RoomName.text = string.IsNullOrEmpty(roomName) ? CTextHelp.GetInstance().GetText("Room_Default_Name", "???") : roomName;
            }
        }
        if (WaitingRoomHelper.IsNeedRefreshRoomOwner)
        {
            WaitingRoomHelper.IsNeedRefreshRoomOwner = false;
            // An owner change can swap the host and guest buttons, so the whole button set is
            // reassigned.
            _InitUI();
        }
        if (WaitingRoomHelper.IsNeedRefreshReadyState)
        {
            WaitingRoomHelper.IsNeedRefreshReadyState = false;
            // The returned ready value is ignored; only the ready and cancel visuals are updated.
            _RefreshReadyState();
        }
        
        if (WaitingRoomHelper.IsNeedRefreshTeamID)
        {
            WaitingRoomHelper.IsNeedRefreshTeamID = false;
            // TeamId 1 lights red and dims blue, 2 lights blue and dims red, and 0 (the default)
            // or any other value shows both dimmed.
            int color = IHelp.GetMainRole().GetNetProperty().GetInt("TeamId", 0);
            CMiscHelp.SetActive(m_ModeHeart_RedActive, color == 1);
            CMiscHelp.SetActive(m_ModeHeart_RedDisactive, color != 1);
            CMiscHelp.SetActive(m_ModeHeart_BlueActive, color == 2);
            CMiscHelp.SetActive(m_ModeHeart_BlueDisactive, color != 2);
        }

        // Not flag-gated: the share label is rewritten every frame. It shows the localized
        // ShareCharm text while ShareForPaid is positive and is empty otherwise.
        int pname = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
        if (pname > 0)
        {
            string str = CTextHelp.GetInstance().GetText("ShareCharm");
            m_shareLabel.text = str;
        }
        else
        {
            m_shareLabel.text = "";
        }
    }

    /// <summary>
    /// Filled in by PlayEffect. obj holds the most recently spawned gift effect, and WaitDestroy
    /// destroys whatever it refers to at that moment.
    /// </summary>
    float duration;
    GameObject obj;
    /// <summary>
    /// Does nothing if the user is not in the scene or has no "effect" child. GetEffectPath also
    /// sets duration, which is then used as the delay before WaitDestroy. The instance is parented
    /// to the role's effect node with unit scale and zero local offset.
    /// </summary>
    private void PlayEffect(long id, int giftId, int num)
    {
        ISceneRole player = IHelp.GetSceneManager().FindRoleByUserID(id);
        if (player == null)
        {
            return;
        }
        string path = CGiftManager.GetInstance().GetEffectPath((enumGift)giftId,num, out duration);
        UnityEngine.Transform loc = player.GetTransform().FindChild("effect");
        if (loc == null)
        {
            Debug.Log("can not find bone");
            return;
        }
        GameObject temp = IHelp.GetResManager().GetGameObj(path);
        if (null != temp)
        {
            obj = GameObject.Instantiate(temp) as GameObject;
            obj.transform.parent = loc;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.Euler(-(player.GetTransform().eulerAngles));
            IHelp.GetEventManager().PushOnce(duration, WaitDestroy);
        }
    }

    /// <summary>
    /// Its signature matches the event manager's timed callback; all three parameters are ignored.
    /// </summary>
    private void WaitDestroy(bool fist, float time, int data)
    {
        GameObject.Destroy(obj);
    }

    /// <summary>
    /// Click detection runs first, so a selection made this frame moves the effect in the same
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        OnCheckClkRole();

		// When the selection changes, effect "1041" is stopped on the previous role and started
		// with a -1f duration on the new one. The new ID is then recorded so this runs once per
		// change.
		if (m_LastClkedUserID != WaitingRoomHelper.CurrentSelectRole)
		{
			ISceneRole player = IHelp.GetSceneManager().FindRoleByUserID(m_LastClkedUserID);
			if ( player != null)
			{
				player.StopEffect("1041", enumEffectType.enumEffect_Partical);
			}

			ISceneRole player1 = IHelp.GetSceneManager().FindRoleByUserID(WaitingRoomHelper.CurrentSelectRole);

			if (player1 != null)
			{
				player1.PlayEffect("1041", enumEffectType.enumEffect_Partical, -1f);
			}

			m_LastClkedUserID = WaitingRoomHelper.CurrentSelectRole;

		} 
    }

    private void OnHideEmotionPage()
    {
        if (m_QuickChatRoot == null)
        {
            return;
        }
        // DontRequireReceiver keeps SendMessage from logging an error when no component on the
        // quick-chat root handles HideEmotionPages.
        m_QuickChatRoot.SendMessage("HideEmotionPages", false, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Static scratch values filled by OnShowMenu; SetMenuType resets them after the menu opens.
    /// </summary>
    static long ClickUserID { set; get; } 
    static string ClickUserName { set; get; }
    static int ClickGuildID { set; get; }
    /// <summary>
    /// Takes the user ID, the "Name" property (defaulting to "???") and "GuildId" (defaulting to 0)
    /// from the clicked object, then opens the common waiting-room menu with them.
    /// </summary>
    public static void OnShowMenu(ISceneBaseObj role_obj)
    {
        if (role_obj == null)
        {
            return;
        }
        ClickUserID = role_obj.GetUserId();
        ClickUserName = role_obj.GetNetProperty().GetWideStr("Name", "???");
		ClickGuildID = role_obj.GetNetProperty().GetInt("GuildId", 0);

        // 显示菜单
        SetMenuType(ClickUserID, ClickUserName, ClickGuildID);
    }
	
    //显示点击菜单列表
    private static void SetMenuType(long user_id, string user_name, int guildID)
    {
        // The menu receives its parameters in this order: user ID, name, guild ID.
        CDataArray menu_param = new CDataArray();
        menu_param.Push(user_id);
        menu_param.Push(user_name);
        menu_param.Push(guildID);
		CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_WAITING_COMMON, MenuLevel.Menu_List_First, menu_param);
        // The statics are cleared once the menu call returns, so they never outlive one click.
        ClickUserID = 0;
        ClickUserName = "";
        ClickGuildID = 0;
    }

    /// <summary>
    /// User whose selection effect is currently shown; LateUpdate compares it with
    /// WaitingRoomHelper.CurrentSelectRole.
    /// </summary>
    long m_LastClkedUserID = 0;
    /// <summary>
    /// Hit-tests a click against every other player in the scene. A miss, dance state, or a busy
    /// target clears CurrentSelectRole to 0. A hit on an idle role selects it and opens its menu.
    /// </summary>
    private void OnCheckClkRole()
    {
        if (CPveManager.GetInstance().IsPveMode())
        {
            return;
        }
        Vector2 pos = Vector2.zero; 
        // A return value of -1 is treated as no click or touch this frame.
        int clk_index = CInputHelp.GetMousePosition(true, ref pos);
        if (-1 == clk_index)
        {
            return;
        }
        // Clicks over an NGUI widget, or while a DMListView is active, belong to the UI and must
        // not select a player.
        if (null != UICamera.hoveredObject || null != DMListView.activeDMList)
        {
            return;
        }
        Camera uiCamera = CRoot.GetInstance().GetCamera().GetActiveCamera();
        if (null == uiCamera)
        {
            return;
        }
        ISceneBaseObj clkObj = null;
        int index = 0;
        ISceneBaseObj clkTipObj = null;
        // Walks roles by increasing index until GetRoleObj returns null, skipping the main role
        // itself.
        while (null != (clkObj = IHelp.GetSceneManager().GetRoleObj(index++)))
        {
            if (IHelp.GetMainRole().GetUserId() != clkObj.GetUserId())
            {
                Vector3 vFoot = Vector3.zero;
                // A valid object is anchored at the world position of its "Bip01 Footsteps" bone.
                // Otherwise the anchor is the scene point named by PosPoint, and roles with a
                // negative point or a missing point transform are skipped.
                if (clkObj.IsValid())
                {
                    Quaternion rot = Quaternion.identity;
                    UnityEngine.Transform footObj = clkObj.GetChildBoneTrans("Bip01 Footsteps", ref vFoot,ref rot);
                    vFoot = footObj.position; 
                }
                else 
                {
                    int posPoint = clkObj.GetNetProperty().GetInt("PosPoint", -1);
                    if (0 > posPoint)
                    {
                        continue; 
                    }
                    UnityEngine.Transform pointTrans = IHelp.GetSceneManager().GetScenePointTrans(posPoint);
                    if (null == pointTrans)
                    {
                        continue; 
                    }
                    vFoot = pointTrans.position; 
                }
                // The pick box is 1.74 world units tall above the feet and 0.22 wide on each side
                // along world x.
                Vector3 vTopLeft = new Vector3(vFoot.x, vFoot.y + 1.74f, vFoot.z);
                Vector3 vLeft = new Vector3(vFoot.x - 0.22f, vFoot.y, vFoot.z);
                Vector3 vRight = new Vector3(vFoot.x + 0.22f, vFoot.y, vFoot.z);
                Vector3 tlScreen = uiCamera.WorldToScreenPoint(vTopLeft);
                Vector3 flScreen = uiCamera.WorldToScreenPoint(vFoot);
                // WorldToScreenPoint measures y up from the bottom, so y is flipped to a top-down
                // origin to match the rect. At Screen.height 720, a head at y 500 and feet at y
                // 300 become 220 and 420, giving a rect from y 220 to 420.
                tlScreen.y = Screen.height - tlScreen.y;
                flScreen.y = Screen.height - flScreen.y;
                Vector3 vLeftScreen = uiCamera.WorldToScreenPoint(vLeft);
                Vector3 vRightScreen = uiCamera.WorldToScreenPoint(vRight);

                Rect rect = new Rect();
                rect.y = tlScreen.y;
                // Setting yMax after y makes height equal to foot y minus head y.
                rect.yMax = flScreen.y;
                rect.x = Mathf.Min(vLeftScreen.x, vRightScreen.x);
                rect.width = Mathf.Abs(vLeftScreen.x - vRightScreen.x);

                // The first role in index order whose box contains the click wins; overlapping
                // players behind it are never chosen.
                if (CMathHelp.PtInRect(pos, rect))
                {
                    clkTipObj = clkObj;
                    break;
                }
            }
        }

        // The emotion page is hidden on every click that passes the UI checks, whether or not a
        // player was hit.
        OnHideEmotionPage();

        if (clkTipObj == null)
        {
            WaitingRoomHelper.CurrentSelectRole = 0;
            return;
        }

        // No player can be selected while the room is in the dance state.
        int iPlayerState = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("State", 0);
        if ((int)enumWaitingRoomState.WAIT_ROOM_STATE_DANCE == iPlayerState)
        {
            WaitingRoomHelper.CurrentSelectRole = 0;
            return;
        }
        // A target with a non-zero ActionState cannot be selected.
        if (clkTipObj.GetNetProperty().GetInt("ActionState", 0) != 0)
        {
            WaitingRoomHelper.CurrentSelectRole = 0;
            return;
        }
        WaitingRoomHelper.CurrentSelectRole = clkTipObj.GetUserId();
        OnShowMenu(clkTipObj);
    }

    private void OnReadyClked()
    {
        OnReadyBtnClked();

    }
    /// <summary>
    /// Sends the opposite of the current ready state. If ReadyState equals IsReadyState, ready is
    /// true and NotReadyState is requested; otherwise IsReadyState is requested. The icons here
    /// only reflect the current state and are not changed to the requested one.
    /// </summary>
    private void OnReadyBtnClked()
    {
        bool ready = _RefreshReadyState();
        int state = ready ? (int)enumWaitingRoomState.NotReadyState : (int)enumWaitingRoomState.IsReadyState;
        CDataArray send = new CDataArray();
        send.Push((int)MESSAGE_TYPE.MSG_REQUEST_CHANGESTATE); // 消息命令
        send.Push(state);         // 准备状态
        send.Flush();
    }

    private void OnStartDance()
    {
        WaitingRoomHelper.StartDance();
    }

    private void OnClkShowInvite()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomInvite);
    }

    public void OnClkHideInvite()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomInvite);
    }

    /// <summary>
    /// Closes whichever room-settings window is open, normal first and chat-room otherwise. The
    /// song, scene and mode windows are then hidden unconditionally.
    /// </summary>
    public void HideSettings()
    {
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_WaitingRoomSetRoom))
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetRoom);
        }
        else if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_ChatRoomSet))
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ChatRoomSet);
        }
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetSong);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetScene);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetMode);
    }

    /// <summary>
    /// Only the owner can open settings. The window is chosen by the cached roomType field that
    /// WaitingRoomUIInit maintains.
    /// </summary>
    private void OnClkShowRoomSetting()
    {
        if (WaitingRoomHelper.IsRoomOwner())
        {
            if (roomType != (int)CRoomMananger.RoomMainType.RoomType_ChatRoom)
            {
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomSetRoom);
            }
            else
            {
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ChatRoomSet);
            }
        }
    }

    private void OnClkChooseMusic()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomSetSong);
    }

    private void OnClkChooseScene()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomSetScene);
    }

    private void OnClkChooseMode()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomSetMode);
    }
    /// <summary>
    /// Sends a team-selection request for red. The heart buttons are not changed here; they follow
    /// TeamId when IsNeedRefreshTeamID is next set.
    /// </summary>
    private void OnClkChooseHeartRed()
    {
        CDataArray send = new CDataArray();
        send.Push((int)ZaldaDor.Net.CustomClient.CustomClient_SELECT_TEAM);
        send.Push((int)enumTEAM_ID.TEAM_ID_RED);
        send.Flush();
    }
    private void OnClkChooseHeartBlue()
    {
        CDataArray send = new CDataArray();
        send.Push((int)ZaldaDor.Net.CustomClient.CustomClient_SELECT_TEAM);
        send.Push((int)enumTEAM_ID.TEAM_ID_BLUE);
        send.Flush();
    }

    private void OnClkToTask()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Task);
    }

    private void OnClkToActivity()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Activity);
    }

    /// <summary>
    /// Reverses the panel swap made by OpenBagResult or OpenShopResult and hides
    /// LogicRoot/LoadingEff if it is active. It then resets the main role to the default waiting
    /// state and picks the sign page type from the current level: waitingroom, marriage, or Main
    /// for any other level.
    /// </summary>
    private void CloseBagOrShop()
    {

        m_uiBagAndShop.SetActive(false);
        m_uiShortCut.SetActive(true);
        m_uiChatMessageList.SetActive(true);
        m_uiMainWaitingRoom.SetActive(true);

        CWaitingRoomCtrl.CloseShopOrBag();

        GameObject go = GameObject.Find("LogicRoot/LoadingEff");
        if(go != null && go.activeInHierarchy)
        {
            go.SetActive(false);
        }
        CStateManager.GetInstance().ChangeMainRoleState((int)EnumWaitingState.WAAITING_DEFUALT, 0);

		if (CLevelManager.GetInstance().IsLevel("waitingroom")) {
			CSignsManager.GetInstance ().SetCurrentPageType (enumPersonPage.PersonPage_waitingRoom);
		} else if (CLevelManager.GetInstance().IsLevel("marriage")) {
            CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_marriage);
        }
        else{
			CSignsManager.GetInstance ().SetCurrentPageType (enumPersonPage.PersonPage_Main);
		}
    }

    private void OpenBag()
    {
        // Refused while the player is ready or preparing to interact with an NPC. Otherwise the
        // panels swap only after the state manager reports success through OpenBagResult.
        if (WaitingRoomHelper.IsInReadyState() || IHelp.GetMainRole().CheckRoleState(enumRoleState.enumWalkRole_PrepareInteractionWithNpc))
        {
            return;
        }
        CStateManager.GetInstance().ChangeMainRoleState((int)EnumWaitingState.WAITING_BAG, 1, OpenBagResult);
    }

    private void OpenBagResult(bool result, int state, int op, CDataArray data)
    {
        // On failure nothing changes and the main waiting-room UI stays up.
        if (result)
        {
            m_uiShortCut.SetActive(false);
            m_uiMainWaitingRoom.SetActive(false);
            m_uiBagAndShop.SetActive(true);
            m_uiChatMessageList.SetActive(false);
            CWaitingRoomCtrl.Change2BagShow();
        }        
    }
    private void OpenShop()
    {
        // Same guards as OpenBag; the shop panel is shown only from OpenShopResult on success.
        if (WaitingRoomHelper.IsInReadyState() || IHelp.GetMainRole().CheckRoleState(enumRoleState.enumWalkRole_PrepareInteractionWithNpc))
        {
            return;
        }
        //request shopping mode state
        CStateManager.GetInstance().ChangeMainRoleState((int)EnumWaitingState.WAITING_SHOP, 1, OpenShopResult);
    }

    private void OpenShopResult(bool result, int state, int op, CDataArray data)
    {
        if (result)
        {
            m_uiShortCut.SetActive(false);
            m_uiMainWaitingRoom.SetActive(false);
            m_uiBagAndShop.SetActive(true);
            m_uiChatMessageList.SetActive(false);
            CWaitingRoomCtrl.Change2ShopShow();
        }
       
    }

    void OnEnable()
    {
        // Paired with StopWatchPropertyChange in OnDisable, so the helper watches properties only
        // while this page is enabled.
        WaitingRoomHelper.StartWatchPropertyChange();
        if (WaitingRoomHelper.IsUIVisibleChanged)
        {
            // 图鉴、商店跳转
            WaitingRoomHelper.IsUIVisibleChanged = false;
        }
        else if (WaitingRoomHelper.IsRoomOwner())
        {
            CSongManager.GetInstance().IsRandomSuccess = false;
            DanceSceneManager.IsRandomSuccess = false;
        }

        // Everything is redrawn at once on enable instead of waiting for the refresh flags. A
        // missing RoomId reads as 0 here and shows "00000".
        m_RoomID.text = string.Format("{0:D5}", IHelp.GetMainRole().GetNetProperty().GetInt("RoomId", 0));
        string pwd = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomPwd", "");
        m_RoomLocked.gameObject.SetActive(!string.IsNullOrEmpty(pwd));

		int time = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("TopCardTime", 0);
		m_RoomTopCard.gameObject.SetActive(time > 0);

        string roomName = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomName", "");
        int type = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomMainType", (int)(CRoomMananger.RoomMainType.RoomMainType_Common));
        if (type == (int)CRoomMananger.RoomMainType.RoomType_ChatRoom)
        {
            m_RoomName.text = string.IsNullOrEmpty(roomName) ? CTextHelp.GetInstance().GetText("ChatRoom_Default_Name", "???") : roomName;

        }
        else
        {
            m_RoomName.text = string.IsNullOrEmpty(roomName) ? CTextHelp.GetInstance().GetText("Room_Default_Name", "???") : roomName;
        }

        WaitingRoomHelper.SetMusicInfo(m_DanceMusicLevel);
        _SetSceneInfo();
        _RefreshReadyState();
        _InitUI();
    }

    void OnDisable()
    {
        WaitingRoomHelper.StopWatchPropertyChange();
    }

    /// <summary>
    /// btn_RoomSet follows host status in every room type. The separate btnRoomSetting node, Start
    /// and Ready are managed only in normal rooms: the host gets Start, a guest gets Ready. Chat
    /// rooms hide Ready and Start and leave btnRoomSetting as it was.
    /// </summary>
    private void _InitUI()
    {
        bool isHost = WaitingRoomHelper.IsRoomOwner();

        CMiscHelp.SetActive(m_btnRoomSetting, isHost);
        int type = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomMainType", (int)(CRoomMananger.RoomMainType.RoomMainType_Common));
        if (type != (int)CRoomMananger.RoomMainType.RoomType_ChatRoom)
        {
            CMiscHelp.SetActive(m_BtnRoomSetting, isHost);
            CMiscHelp.SetActive(m_BtnStart, isHost);
            CMiscHelp.SetActive(m_BtnReady, !isHost);
        }
        else
        {
            CMiscHelp.SetActive(m_BtnReady, false);
            CMiscHelp.SetActive(m_BtnStart, false);
        }
    }

    private void _SetSceneInfo()
    {
        int randomStageModel = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RandomStageModel", 0);
        // A negative RandomStageModel shows the localized random name and returns without updating
        // DanceSceneManager.ActiveIndex.
        if (randomStageModel < 0)
        {
            m_DanceSceneName.text = CTextHelp.GetInstance().GetText("random_music_name");
            return;
        }
        // StageModel defaults to -1 when missing; both the scene name and the static ActiveIndex
        // are derived from it.
        int sceneId = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("StageModel", -1);
        m_DanceSceneName.text = DanceSceneManager.GetInstance().GetSceneNameByID(sceneId);
        DanceSceneManager.ActiveIndex = DanceSceneManager.GetInstance().GetSceneIndex(sceneId);
    }

    /// <summary>
    /// Reads ReadyState, defaulting to NotReadyState, and shows the ready icon when not ready or
    /// the cancel icon when ready. It returns whether the player is ready.
    /// </summary>
    private bool _RefreshReadyState()
    {
        int state = IHelp.GetMainRole().GetNetProperty().GetInt("ReadyState", (int)enumWaitingRoomState.NotReadyState);
        bool ready = ((int)enumWaitingRoomState.IsReadyState == state);
        CMiscHelp.SetActive(m_DoReady, !ready);
        CMiscHelp.SetActive(m_UndoReady, ready);
        return ready;
    }

    private void ShowRechargeWnd()
    {
        ShowRechargeWndInternal(CRechargeManager.enumRequestFrom.RechargeUI);
    }

    /// <summary>
    /// Records the request source and counts the diamond statistic before the recharge window
    /// opens.
    /// </summary>
    private void ShowRechargeWndInternal(CRechargeManager.enumRequestFrom requestFrom)
    {
        CRechargeManager.GetInstance().RequestFrom = requestFrom;
        CInputStatistics.Increase(SIT.AddDiamond);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
    }

    private void ShowExchangeWnd()
    {
        CInputStatistics.Increase(SIT.AddGold);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Exchange);
    }

    private void ShowEnergyValueWnd()
    {
        // When energy is already overflowing, only the hint is shown and the purchase window stays
        // closed.
        if (CEnergyManager.GetInstance().IsOverflow)
        {
            CMiscHelp.ShowMessageHint("buy_energy_over_flow", true); 
        }
        else
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_EnergyValue);
        }
    }

    void OnShareClick(GameObject obj)
    {
        // Sharing is ignored while the player is in the ready state.
        if (WaitingRoomHelper.IsInReadyState())
        {
            return;
        }

        ShareManager.GetInstance().Share(obj, "");
    }

    void OnClickRecharge()
    { 
        // Opens recharge directly, without setting RequestFrom or counting the statistic that
        // ShowRechargeWnd does.
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
    }
	Transform m_hidebutton;

	/// <summary>
	/// Toggles down mode and updates the icons. Every scene role that is an ISceneRole is then
	/// reloaded, followed by every pet object.
	/// </summary>
	void OnClkDownMode()
    {
        bool bdown = IHelp.GetAccManager().IfDownMode();
        IHelp.GetAccManager().SetDownMode(!bdown);
        DisPlayShowBtnStateChange();
        int index = 0;
        ISceneBaseObj clkObj = null;
        while (null != (clkObj = CRoot.GetInstance().GetSceneService().GetRoleObj(index++)))
        {
            ISceneRole clkRole = clkObj as ISceneRole;
            if (null != clkRole)
            {
                clkRole.Reload();
            }
        }
        index = 0;
        clkObj = null;
        while (null != (clkObj = CRoot.GetInstance().GetSceneService().GetSceneBaseObj(index++, enumSceneObjType.SCENE_OBJ_PET)))
        {
            ISceneNpcBase clkRole = clkObj as ISceneNpcBase;
            clkRole.Reload();
        }
    }
    
    private void DisPlayShowBtnStateChange()
    {
        // Exactly one of the low and high icons is visible, matching the current down mode.
        CMiscHelp.SetActive(m_displayShowLowMode, IHelp.GetAccManager().IfDownMode());
        CMiscHelp.SetActive(m_displayShowHighMode, !IHelp.GetAccManager().IfDownMode());
    }

    /// <summary>
    /// Each click flips the fold state, turns the switch sprite 180 degrees when folded and back to
    /// identity otherwise, and tells the folding helper which way to move.
    /// </summary>
    private void OnClkFolding(GameObject go)
    {
        bfolding = !bfolding;

        if (null != m_transSwitchBtnSprite)
        {
            m_transSwitchBtnSprite.localRotation = bfolding ? Quaternion.Euler(new Vector3(0, 0, 180)) : Quaternion.identity;
        }
        if(m_uihelpFolding != null)
        {
            m_uihelpFolding.CallCmdMove(bfolding);
        }
    }
}
