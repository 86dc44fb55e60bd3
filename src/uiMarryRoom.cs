    /*
     * Runs the marriage room screen. OnPageInit binds the widgets once. Start clears the marry
     * start and end flags, reads the candy count and begins loading the background music clips.
     * Update then polls network and manager state every frame to fill the room ID, watcher count
     * and host labels, and to react to the marry start and end flags. Music loops through one-shot
     * timer events. Candy sharing and the bag or shop panels go through popup callbacks before a
     * request is sent or the panel is swapped.
     */
    using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using UnityEngine;

public class uiMarryRoom : MonoBehaviour
{
    private UILabel mLabelRoomId;
    private UILabel mLabelName1;
    private UILabel mLabelName2;
    private UILabel mLabelLookNum;
    /// <summary>
    /// Both watcher counts are overwritten from scene properties on every Update, so these initial
    /// values only last until the first frame.
    /// </summary>
    private int mLookNumMax = 50;
    private int mLookNum = 50;
    private GameObject mCandy;
    private GameObject m_uiShortCut;
    private GameObject m_uiBagAndShop;
    private GameObject m_uiChatMessageList;
    private GameObject m_uiMainMarryRoom;
    private GameObject mInvite;
    private GameObject mStart;
    private GameObject mBless;
    private GameObject mGiveCandy;
    private int mNumCandy;
    private UITexture mTexture;
    private bool mLoaded;
    private int mPrice;
    private bool m_isUpdateingId;
    private int m_lastID;
    private int mGiveNum = 1;

    private string name1 = "";
    private string name2 = "";

    private long userId1;
    private long userId2;
    private Transform mLogicRoot;
    private GameObject mBtnBagAndShop;
    private uiCandies m_Candy;
    private bool shopIsOpen;
    private bool bagIsOpen;
    private bool isRequestSign;

    private bool isPageInit;

    private AudioSource audioSource;
    /// <summary>
    /// Static so that the static loader callback can reach it. Each slot matches the configured
    /// clip order and stays null until that clip loads.
    /// </summary>
    private static List<AudioClip> clips = new List<AudioClip>();
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so that resource callbacks arriving after the screen
    /// is gone are dropped.
    /// </summary>
    private static uiMarryRoom s_Instance = null;
    private CIconAlign m_IconRightTop;

    private float time;
    public float gapTime;
    /// <summary>
    /// Stays -1 until a clip has actually started playing. OnMusicLoaded uses it to start only the
    /// first clip that loads.
    /// </summary>
    private int m_playIndex;

    /// <summary>
    /// The isPageInit guard makes repeated calls do nothing. Every path must exist in the prefab,
    /// because Find returning null makes the chained GetComponent or gameObject access throw.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }

        isPageInit = true;

        mLabelRoomId = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/lblRoomID").GetComponent<UILabel>();
        mLabelName1 = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/boyName").GetComponent<UILabel>();
        mLabelName2 = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/name2").GetComponent<UILabel>();
        mLabelLookNum = transform.Find("MainUI/uiRootMin/anchorTL/roomInfo/name11").GetComponent<UILabel>();

        mCandy = transform.Find("MainUI/uiRootMin/anchorRB/Btn_Joyful").gameObject;
        m_uiShortCut = transform.Find("ShortcutMenu").gameObject;
        m_uiBagAndShop = transform.Find("bagAndShopPanel").gameObject;
        m_uiChatMessageList = transform.Find("anchorLB").gameObject;
        m_uiMainMarryRoom = transform.Find("MainUI").gameObject;
        mInvite = transform.Find("MainUI/uiRootMin/anchorRB/Btn_invite").gameObject;
        mStart = transform.Find("MainUI/uiRootMin/anchorRB/Btn_Start").gameObject;
        mBless = transform.Find("MainUI/uiRootMin/anchorRB/Btn_Bless").gameObject;
        mGiveCandy = transform.Find("PropsBuyNew").gameObject;
        mTexture = transform.Find("PropsBuyNew/bgArea/WndBG/Texture").GetComponent<UITexture>();
        mBtnBagAndShop = transform.FindChild("ShortcutMenu/anchorTR").gameObject; 

        // LogicRoot is searched under this object's root first, then across the whole scene. It
        // may still be null, and OnReceiveMarryStart looks again.
        Transform tmpRoot = CGameHelp.GetRootTransform(transform);
        mLogicRoot = null != tmpRoot ? tmpRoot.Find("LogicRoot") : null;

        if (null == mLogicRoot)
        {
            GameObject tmpGO = GameObject.Find("LogicRoot");
            if (null != tmpGO)
            {
                mLogicRoot = tmpGO.transform;
            }
        }
        // Lays out the bag and shop buttons right to left. CloseBagOrShop calls Rearrange again
        // when they become visible.
        m_IconRightTop = new CIconAlign(enumAlignType.R2L);
        m_IconRightTop.AddObject(new Transform[]{transform.Find("ShortcutMenu/anchorTR/btn_Bag"),
            transform.Find("ShortcutMenu/anchorTR/btn_Shop")});
        m_IconRightTop.Rearrange();

        RenderSettings.ambientLight = Color.white;
    }

    public void SetUICandy(uiCandies uicandy)
    {
        m_Candy = uicandy;
    }

    void OnDestroy()
    {
        // Clearing the instance, the shared clip list and the pending OnMusicPlayEnd timer stops
        // any late load or timer from touching a destroyed screen.
        s_Instance = null;

        clips.Clear();
        IHelp.GetEventManager().StopEvent(OnMusicPlayEnd);
    }

    void Start()
    {
        s_Instance = this;

        m_playIndex = -1;

        // Clears any start or end flag left over from earlier, so Update does not fire the
        // ceremony handlers on entering the room.
        CMarryListManager.GetInstance().MarryStart = false;
        CMarryListManager.GetInstance().MarryEnd = false;

        mNumCandy = CPropManager.GetInstance().GetPropAmount((int)enumGift.GIFT_CANDY);

        mGiveNum = 1;

        CDataProperty tmpMoneyProperty = CPropManager.GetLocalProperty((int)enumGift.GIFT_CANDY);
        // With no local candy property, Start ends here. Room ID polling never turns on and no
        // music is loaded.
        if (tmpMoneyProperty == null)
        {
            return;
        }

        WaitingRoomHelper.IsNeedRefreshRoomID = true;
        m_isUpdateingId = true;
        m_lastID = 0;

        CMiscHelp.SetAvatarVisible(false);
        UserGuideManager.Instance.CheckLevelOpenData();

        List<string> tmpBGMList = CMiscConfig.GetInstance().GetGroupValue("Scene_BGM_Marriage");
        if (tmpBGMList != null)
        {
            clips.Clear();
            // Reserves one null slot per configured clip and passes the index as user data, so a
            // clip fills its own slot whatever order the loads finish in.
            for(int i = 0, max = tmpBGMList.Count; i < max; ++i)
            {
                clips.Add(null);
                IHelp.GetResManager().CreateResource(tmpBGMList[i], true, OnMusicLoadEnd, i);
            }
        }

        // The gap is in seconds, added after each clip. If the config value does not parse, the
        // default of 5 is restored.
        gapTime = 5f;
        if (!CMiscHelp.ToFloat(CMiscConfig.GetInstance().GetValue("music_gap_time"), ref gapTime))
        {
            gapTime = 5f;
        }
    }

    /// <summary>
    /// A failed load (null object) leaves that clip's slot null, and the rotation skips it.
    /// </summary>
    private static void OnMusicLoadEnd(string resName, UnityEngine.Object obj, int userData)
    {
        if (null == s_Instance
            || null == obj
            )
        {
            return;
        }

        s_Instance.OnMusicLoaded(obj, userData);
    }
    private void OnMusicLoaded(UnityEngine.Object obj, int index)
    {
        clips[index] = obj as AudioClip;
        // Only the first successful load starts playback. If no AudioSource is found, m_playIndex
        // stays -1 and the next loaded clip tries again.
        if (0 > m_playIndex)
        {
            PlayBGMusic(index);
        }
    }

    /// <summary>
    /// userData is the index to play next, wrapped by the clip count. Null slots are skipped by
    /// recursing with the following index. With 3 clips and slot 1 null, finishing clip 0 asks for
    /// 1, which moves on to 2.
    /// </summary>
    public void OnMusicPlayEnd(bool firstCall, float fTimeDelta, int userData)
    {
        userData %= clips.Count;
        if (null == clips[userData])
        {
            OnMusicPlayEnd(firstCall, fTimeDelta, userData + 1);
            return;
        }

        PlayBGMusic(userData);
    }
    /// <summary>
    /// The AudioSource is taken from the UI camera and cached. The next OnMusicPlayEnd is scheduled
    /// before playing. For example, a 120 s clip with a 5 s gap fires index + 1 after 125 s.
    /// </summary>
    private void PlayBGMusic(int index)
    {
        if (null == audioSource)
        {
            Camera uiCam = CRoot.GetInstance().GetCamera().GetUICamera();
            audioSource = null != uiCam ? uiCam.GetComponent<AudioSource>() : null;
        }
        if (null == audioSource)
        {
            return;
        }

        float timeLen = clips[index].length + gapTime;
        IHelp.GetEventManager().PushOnce(timeLen, OnMusicPlayEnd, index + 1);

        m_playIndex = index;
        audioSource.clip = clips[index];
        audioSource.Play();
    }

    /// <summary>
    /// Hides the host Start button and the guest Bless button. If the bag was open it calls OpenBag
    /// again, otherwise it calls OpenShop if the shop was.
    /// </summary>
    void OnMarryEnd()
    {
        mStart.SetActive(false);
        mBless.SetActive(false);

        if (m_Candy != null)
        {
            m_Candy.gameObject.SetActive(false);
        }

        if (bagIsOpen)
        {
            OpenBag();
        }
        else if (shopIsOpen)
        {
            OpenShop();
        }
    }

    void OnReceiveMarryStart()
    {
        // This fallback searches the whole scene and throws if no LogicRoot exists.
        if (mLogicRoot == null)
        {
            mLogicRoot = GameObject.Find("LogicRoot").transform;
        }
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Chat);

        CWndController.GetInstance().HideAll();
        // DontRequireReceiver means nothing fails if no component on LogicRoot handles
        // OnStartStoryBoard.
        mLogicRoot.SendMessage("OnStartStoryBoard", SendMessageOptions.DontRequireReceiver);
    }

    void OnStartMarry()
    {
        CDataArray tmpArray = new CDataArray();
        tmpArray.Push((int)enumNewGuideTriggerEvent.RECEIVE_MARRY);
        tmpArray.Flush();
    }

    /// <summary>
    /// With candies in stock, opens the use-amount box with the current count and no price.
    /// Otherwise it offers a quick buy of item 30005, which continues in OnByToolConfirmCallback.
    /// </summary>
    void OnClickShowCandy()
    {
        if (mNumCandy > 0)
        {
            InitSendCountWnd(30005, 0, mNumCandy, false, false);          
            return;
        }

        CShopManager.GetInstance().QuickBuySingleItem(30005, OnByToolConfirmCallback);
    }

    public void OnByToolConfirmCallback(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed)
        {
            return;
        }

        int config_id = 30005;
        CShopConfig.GoodsConfig goodsConfig = CShopConfig.GetInstance().GetGoodsConfig(config_id);
        if (goodsConfig == null)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("NoteGetGoodsInfo");
            return;
        }

        // The diamond price is used when it is nonzero, otherwise the coin price. A discount
        // strictly between 0 and 1 scales it, truncated. For example, diamond 30, coin 0 and
        // discount 0.8 give 24 diamonds.
        bool IsDiamond = (goodsConfig._permanentDiamondPrise != 0);
        int _price = IsDiamond ? goodsConfig._permanentDiamondPrise : goodsConfig._permanentCoinPrise;
        if (goodsConfig.DisCount > 0 && goodsConfig.DisCount < 1)
        {
            if (_price == goodsConfig._permanentDiamondPrise)
            {
                _price = (int)(goodsConfig._permanentDiamondPrise * goodsConfig.DisCount);
            }
            if (_price == goodsConfig._permanentCoinPrise)
            {
                _price = (int)(goodsConfig._permanentCoinPrise * goodsConfig.DisCount);
            }
        }
        InitSendCountWnd(config_id, _price, 0, IsDiamond, true);
    }

    /// <summary>
    /// Shows nothing when the item has no local property. Both branches fill the same box info and
    /// differ only in whether buy or use listeners are attached.
    /// </summary>
    void InitSendCountWnd(int configid, int price,int count,bool bDiamond,bool bBuy)
    {
        CDataProperty localProperty = CPropManager.GetLocalProperty(configid);
        if (localProperty == null)
        {
            return;
        }
        ChooseBuyUseBoxInfo info = new ChooseBuyUseBoxInfo();
        info.Titlename = "selectnum";
        info.Configid = configid;
        info.Price = price;
        info.Count = count;

        info.Name = CPropManager.GetName(configid);
        info.IconPath = CShopManager.GetIconPath(configid);
        info.isDiamond = bDiamond;
        info.IsBuyOrUse = bBuy;
        info.IsBangzuan = true;

        if (bBuy)
        {
            ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(info);
            ChooseBuyUseNumBoxController.GetInstance().SetBuyListener(OnConfirmAmount, OnCloseAmountWnd);
            ChooseBuyUseNumBoxController.GetInstance().ShowUI();
        }
        else
        {

            ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(info);
            ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
            ChooseBuyUseNumBoxController.GetInstance().ShowUI();
        }
    }
    /// <summary>
    /// There are two overloads so that both listener signatures resolve to this handler. The long
    /// amount is cast to int, and in unchecked code only its low 32 bits are kept.
    /// </summary>
    void OnConfirmAmount(int configId, long amount, int index,int cashType)
    {
        PushRequestCandies((int)amount);
        OnCloseAmountWnd();
    }
    void OnConfirmAmount(int configId, long amount, int index)
    {
        PushRequestCandies((int)amount);
        OnCloseAmountWnd();
    }
    void PushRequestCandies(int amount)
    {

        // The message carries the command ID first and then the candy amount.
        CDataArray dataArray = new CDataArray();
        dataArray.Push((int)CRoomOutMsg.Cmd.MASTER_SHARE_REQ);
        dataArray.Push(amount);
        dataArray.Flush();
        OnCloseAmountWnd();
    }
    void OnCloseAmountWnd()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
    }

    void OnBless()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Bless);
        // Falls back to room ID -1 when the main role has no RoomId property.
        CBlessManager.GetInstance().Init(IHelp.GetMainRole().GetNetProperty().GetInt("RoomId", -1));
    }

    void OnClkShowInvite()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomInvite);
    }

    public void OnClkHideInvite()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomInvite);
    }

    void OpenBag()
    {
        // Players with Hide set to 1 get a hint instead of the bag. Otherwise the panel only opens
        // from OpenBagResult after the state change succeeds.
        if (IHelp.GetMainRole().GetNetProperty().GetInt("Hide") == 1)
        {
            string notice = CTextHelp.GetInstance().GetText("marry_look_not_bag");
            CMsgManager.GetInstance().PushHint(notice, false);
            return;
        }
        CStateManager.GetInstance().ChangeMainRoleState(2, 1, OpenBagResult);
    }

    void OpenBagResult(bool result, int state, int op, CDataArray data)
    {
        // On a failed state change nothing is swapped and bagIsOpen stays false.
        if (result)
        {
            m_uiShortCut.SetActive(false);
            m_uiBagAndShop.SetActive(true);
            m_uiChatMessageList.SetActive(false);
            m_uiMainMarryRoom.SetActive(false);

            if (m_Candy != null)
            {
                m_Candy.gameObject.SetActive(false);
            }
            // bagIsOpen is what lets OnMarryEnd reopen the bag after the ceremony.
            CWaitingRoomCtrl.Change2BagShow();

            bagIsOpen = true;
        }
    }

    void OpenShop()
    {
        // Same Hide gate as OpenBag, with its own hint text. The shop requests state 1 where the
        // bag requests 2.
        if (IHelp.GetMainRole().GetNetProperty().GetInt("Hide") == 1)
        {
            string notice = CTextHelp.GetInstance().GetText("marry_look_not_shop");
            CMsgManager.GetInstance().PushHint(notice, false);
            return;
        }
        CStateManager.GetInstance().ChangeMainRoleState(1, 1, OpenShopResult);
    }

    void OpenShopResult(bool result, int state, int op, CDataArray data)
    {
        if (result)
        {
            m_uiShortCut.SetActive(false);
            m_uiBagAndShop.SetActive(true);
            m_uiChatMessageList.SetActive(false);
            m_uiMainMarryRoom.SetActive(false);

            if (m_Candy != null)
            {
                m_Candy.gameObject.SetActive(false);
            }

            CWaitingRoomCtrl.Change2ShopShow();
            shopIsOpen = true;
        }
    }

    void OnClkToTask()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Task);
    }
    void OnClkToActivity()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Activity);
    }
    void ShowRechargeWnd()
    {
        ShowRechargeWndInternal(CRechargeManager.enumRequestFrom.RechargeUI);
    }

    void ShowRechargeWndInternal(CRechargeManager.enumRequestFrom requestFrom)
    {
        CRechargeManager.GetInstance().RequestFrom = requestFrom;
        CInputStatistics.Increase(SIT.AddDiamond);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
    }

    void ShowExchangeWnd()
    {
        CInputStatistics.Increase(SIT.AddGold);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Exchange);
    }

    void ShowEnergyValueWnd()
    {
        if (CEnergyManager.GetInstance().IsOverflow)
        {
            CMiscHelp.ShowMessageHint("buy_energy_over_flow");
            return;
        }

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_EnergyValue);
    }

    /// <summary>
    /// Reverses what OpenBagResult and OpenShopResult did. It also hides an active loading effect
    /// under LogicRoot, changes the role state with no callback, and clears both open flags.
    /// </summary>
    void CloseBagOrShop()
    {
        m_uiBagAndShop.SetActive(false);
        m_uiShortCut.SetActive(true);
        m_uiChatMessageList.SetActive(true);
        m_uiMainMarryRoom.SetActive(true);

        if (m_IconRightTop != null)
        {
            m_IconRightTop.Rearrange();
        }

        if (m_Candy != null)
        {
            m_Candy.gameObject.SetActive(true);
        }

        CWaitingRoomCtrl.CloseShopOrBag();

        GameObject tmpGO = GameObject.Find("LogicRoot/LoadingEff");
        if (null != tmpGO && tmpGO.activeInHierarchy)
        {
            tmpGO.SetActive(false);
        }

        CStateManager.GetInstance().ChangeMainRoleState(3, 0);

        bagIsOpen = false;
        shopIsOpen = false;
    }

    void OnClick()
    {
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "marryRoom_quit_confirm_tips", OnQuitConfirmCallBack);
    }

    /// <summary>
    /// The net state check means a second confirm while already waiting for the lobby login sends
    /// no duplicate exit request. uiMarryRoomReturn reacts once the state becomes logged on to the
    /// lobby.
    /// </summary>
    void OnQuitConfirmCallBack(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed)
        {
            return;
        }

        if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
        {
            CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);
            CDataArray array = new CDataArray();
            array.Push((int)CRoomOutMsg.Cmd.EXIT_REQ);
            array.Flush();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polls until RoomId differs from the last value shown (0 at start), then stops. D5 pads
        // to five digits, so 42 shows as "00042".
        if (m_isUpdateingId)
        {
            int roomId = IHelp.GetMainRole().GetNetProperty().GetInt("RoomId", -1);
            if (roomId != m_lastID)
            {
                m_isUpdateingId = false;
                m_lastID = roomId;
                mLabelRoomId.text = string.Format("{0:D5}", roomId);
            }
        }

        // Once the player is hidden, the bag and shop button group is switched off. Nothing here
        // turns it back on.
        if (mBtnBagAndShop != null && mBtnBagAndShop.activeSelf)
        {
            if (IHelp.GetMainRole().GetNetProperty().GetInt("Hide") == 1)
            {
                mBtnBagAndShop.SetActive(false);
            }
        }

        // The sign manager is told the page type only on the first frame.
        if (!isRequestSign)
        {
            isRequestSign = true;
            CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_marriage);
        }

        // The candy window is shown on every frame in which both candy manager flags are true.
        if (CCandyManager.GetInstance().Changed && CCandyManager.GetInstance().IsMarriySceneReady)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MarryCandy);
        }

        // Each flag is cleared before it is handled, so one event triggers its handler once.
        if (CMarryListManager.GetInstance().MarryStart)
        {
            CMarryListManager.GetInstance().MarryStart = false;
            OnReceiveMarryStart();
        }

        if (CMarryListManager.GetInstance().MarryEnd)
        {
            CMarryListManager.GetInstance().MarryEnd = false;
            OnMarryEnd();
        }

        // Refreshed every frame so that OnClickShowCandy sees the current stock.
        mNumCandy = CPropManager.GetInstance().GetPropAmount((int)enumGift.GIFT_CANDY);

        // Retried each frame until SetTextureIcon reports success.
        if (!mLoaded)
        {
            string iconPath = CShopManager.GetIconPath((int)enumGift.GIFT_CANDY);
            mLoaded = CMiscHelp.SetTextureIcon(mTexture, iconPath, new Vector3(66, 66, 1));
        }

        mLookNumMax = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("WatchNumMax", 0);
        mLookNum = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("WatchNum", 0);

        // The format fills in a "current/max" string, for example 12 watchers of 50 gives "12/50".
        // Missing properties read as 0.
        mLabelLookNum.text = string.Format(CTextHelp.GetInstance().GetText("Wnd_WaittingMarriage_LookNum"), mLookNum + "/" + mLookNumMax);

        // Host data is reread every frame until both names are non-empty. Either host gets Start,
        // candy and Invite, and everyone else gets Bless. Sex 0 is coloured male and any other
        // value female.
        if (name1 == "" || name2 == "")
        {
            userId1 = IHelp.GetSceneManager().GetSceneNetProperty().GetLong("RoomHostId1");
            userId2 = IHelp.GetSceneManager().GetSceneNetProperty().GetLong("RoomHostId2");
            int sex1 = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomHostSex1");
            int sex2 = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomHostSex2");

            name1 = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomHostName1");
            name2 = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomHostName2");

            Int64 mainRoleId = IHelp.GetMainRole().GetUserId();

            if (userId1 == mainRoleId || userId2 == mainRoleId)
            {
                mStart.SetActive(true);
                mBless.SetActive(false);
                mCandy.SetActive(true);
                mInvite.SetActive(true);
            }
            else
            {
                mStart.SetActive(false);
                mBless.SetActive(true);
                mCandy.SetActive(false);
                mInvite.SetActive(false);
            }
            mLabelName1.text = name1;
            mLabelName2.text = name2;
            if (sex1 == 0)
            {
                mLabelName1.color = NGUITools.ParseColor(ColorMap.GetColorValue("male"), 0);
            }
            else
            {
                mLabelName1.color = NGUITools.ParseColor(ColorMap.GetColorValue("female"), 0);
            }
            if (sex2 == 0)
            {
                mLabelName2.color = NGUITools.ParseColor(ColorMap.GetColorValue("male"), 0);
            }
            else
            {
                mLabelName2.color = NGUITools.ParseColor(ColorMap.GetColorValue("female"), 0);
            }
        }
    }
}
