/*
 * Shows a player's name card in one of two modes, the viewer's own card or another player's, and
 * handles its buttons. OnPageInit caches the widgets once. OnOpen picks the mode, resets the head
 * photo state and marks the card and friend data as changed. Update calls FillUI every frame, but
 * FillUI repaints only while logicCardManager reports a change, and it clears that flag itself.
 * Start sends a lover-state request whose reply reaches RefreshIsAlone through a one-shot cbCouple
 * subscription, and the button handlers act on the target that logicCardManager holds.
 */
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using System;
using UnityEngine;

public class uiCardWndView : MonoBehaviour
{
    private UILabel m_LabelName;
    private UILabel m_LabelCharm;
    private UILabel m_LabelTitle;
    private UILabel m_LabelStarSign;
    private UILabel m_LabelHomeTown;
    private UILabel m_LabelSign;
    private UILabel m_LabelFashion;
    private UILabel m_LabelUsrID;
    private UILabel m_LabelProfile;
    private UILabel m_LabelDistance;
    private UILabel m_LabelLevel;

    private UILabel m_BtnFocusLabel;
    private UILabel m_BtnFollowLabel;
    private UILabel m_BtnGiftLabel;
    private UILabel m_BtnPingLabel;

    private UISprite m_VIPLevel;
    private UISprite m_familySprite;
    private UILabel m_LabelPrised;

    private UITexture m_HeadTexture;
    private UISprite m_HeadBox;

    private GameObject m_SubWndMine;
    private GameObject m_SubWndOther;
    private GameObject m_PhotoGroupRoot;

    private UISprite m_MyCurLevelProgress;
    private UILabel m_ExperienceBar;
    private UILabel m_GuildName;

    private Transform m_OtherPersonButtonGroup;
    private Transform m_BtnPriseOther;

    private Transform m_StatusLocation;
    // 滚动窗口
    private DMScrollWnd m_ScorollWnd;
    // 单身状态
    private UITexture isAloneIcon;
    //分享伙伴分享界面中描述文字
    private UILabel m_shareLabel;

    private Transform m_Mackbg;

    /// <summary>
    /// Guards OnPageInit so the transform lookups run only once; OnOpen, Update and FillUI read
    /// these cached widgets, so OnPageInit must run before them.
    /// </summary>
    private bool isPageInit;
    /// <summary>
    /// Copied from the card by FillUI and passed, with the two fields below, to the head photo load
    /// that Update polls.
    /// </summary>
    private long m_UserID;
    /// <summary>
    /// OnOpen resets this to 0 so the previous target's photo ID is not used before FillUI copies
    /// the new one.
    /// </summary>
    private long m_OldHeadPhotoID;
    private int m_Sex;
    /// <summary>
    /// Holds the return value of CMiscHelp.GetCustomUserPhoto; while it is false, Update retries
    /// the load every frame, and OnOpen clears it so each opening loads the photo again.
    /// </summary>
    private bool m_IsHeadPhotoReady;

    public void OnPageInit()
    {
        if (false == isPageInit)
        {
            isPageInit = true;

            // 滚动窗口				
            m_ScorollWnd = transform.Find("panel1").GetComponent<DMScrollWnd>();
            m_Mackbg = transform.Find("clider");
            m_LabelName = transform.Find("panel1/wnd/infomation/info/label(name)").GetComponent<UILabel>();
            m_LabelCharm = transform.Find("panel1/wnd/infomation/info/label_Charm").GetComponent<UILabel>();
            m_LabelTitle = transform.Find("panel1/wnd/infomation/info/label(Title)").GetComponent<UILabel>();
            m_LabelStarSign = transform.Find("panel1/wnd/infomation/info/label_StarSign").GetComponent<UILabel>();
            m_LabelHomeTown = transform.Find("panel1/wnd/infomation/info/label(hometown)").GetComponent<UILabel>();
            m_LabelSign = transform.Find("panel1/wnd/infomation/info/label_Sign").GetComponent<UILabel>();
            m_LabelFashion = transform.Find("panel1/wnd/infomation/info/label_fashion").GetComponent<UILabel>();
            m_LabelUsrID = transform.Find("panel1/wnd/infomation/info/label(id)").GetComponent<UILabel>();
            m_LabelProfile = transform.Find("panel1/wnd/infomation/info/label_Profile").GetComponent<UILabel>();
            m_LabelDistance = transform.Find("panel1/wnd/subWndOther/labelDistance").GetComponent<UILabel>();
            m_LabelLevel = transform.Find("panel1/wnd/infomation/info/label(lv)").GetComponent<UILabel>();
            m_VIPLevel = transform.Find("panel1/wnd/infomation/info/SpriteVip").GetComponent<UISprite>();
            m_familySprite = transform.Find("panel1/wnd/infomation/SpriteFamily").GetComponent<UISprite>();
            m_LabelPrised = transform.Find("panel1/wnd/infomation/info/label_Priased").GetComponent<UILabel>();
            m_HeadTexture = transform.Find("panel1/wnd/infomation/photo_avatar").GetComponent<UITexture>();
            m_HeadBox = transform.Find("panel1/wnd/infomation/Sprite (avatar)").GetComponent<UISprite>();
            m_SubWndMine = transform.Find("panel1/wnd/subWndMine").gameObject;
            m_SubWndOther = transform.Find("panel1/wnd/subWndOther").gameObject;
            m_PhotoGroupRoot = transform.Find("panel1/wnd/infomation/album").gameObject;

            m_MyCurLevelProgress = transform.Find("panel1/wnd/subWndMine/exp/Sprite(Exp2)").GetComponent<UISprite>();
            m_ExperienceBar = transform.Find("panel1/wnd/subWndMine/exp/label(exp)").GetComponent<UILabel>();

            m_GuildName = transform.Find("panel1/wnd/infomation/info/label(Title)1").GetComponent<UILabel>();
            m_OtherPersonButtonGroup = transform.Find("panel0/bg/ButtonAnchor");
            m_BtnPriseOther = transform.Find("panel1/wnd/subWndOther/Btn_Prise");
            m_StatusLocation = transform.Find("panel1/wnd/infomation/info/GameObject");
            isAloneIcon = transform.Find("panel1/wnd/infomation/info/aloneIcon").GetComponent<UITexture>();
            m_shareLabel = transform.Find("panel0/bg/shareBtn/root/ShareLabel").GetComponent<UILabel>();

            m_BtnFocusLabel = transform.Find("panel0/bg/ButtonAnchor/Btn_Focus/label_StarSign").GetComponent<UILabel>();
            m_BtnFollowLabel = transform.Find("panel0/bg/ButtonAnchor/Btn_Follow/label_StarSign").GetComponent<UILabel>();
            m_BtnGiftLabel = transform.Find("panel0/bg/ButtonAnchor/Btn_Gift/label_StarSign").GetComponent<UILabel>();
            m_BtnPingLabel = transform.Find("panel0/bg/ButtonAnchor/Btn_FamilyPing/label_StarSign").GetComponent<UILabel>();
            // Restricts the card's scroll window to vertical scrolling.
            m_ScorollWnd.SetScrollType(DMScrollWnd.enumScrollType.enumScroll_Vertical);
            // 强制的头像缩放

            m_HeadPhotoScale = m_HeadTexture.transform.localScale;
        }
    }
    /// <summary>
    /// Start runs once per component lifetime, so the lover state is requested on the first
    /// activation only, not on each OnOpen.
    /// </summary>
    void Start()
    {
        RequestLoverState();
    }

    void Update()
    {
        // FillUI returns at once unless the card manager's change flag is set, so this per-frame
        // call costs one check when nothing has changed.
        FillUI();
        if (false == m_IsHeadPhotoReady)
        {
            m_IsHeadPhotoReady = CMiscHelp.GetCustomUserPhoto(m_HeadTexture, m_UserID, m_OldHeadPhotoID, m_Sex, m_HeadPhotoScale);
        }

        // A change in the target's room info re-evaluates only the follow button; the flag is
        // cleared first so each change is handled once.
        if (true == logicCardManager.GetInstance().IsCardRoomInfoChanged)
        {
            logicCardManager.GetInstance().IsCardRoomInfoChanged = false;
            RefreshFollowBtnState();
        }

        // A positive ShareForPaid value on the main role's network properties shows the ShareCharm
        // text; zero or a missing value (default 0) leaves the label empty.
        int value = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
        if (value > 0)
        {
            m_shareLabel.text = CTextHelp.GetInstance().GetText("ShareCharm");
        }
        else
        {
            m_shareLabel.text = "";
        }

        // Each frame, every child of the head box whose world-space y is above -0.9 is hidden and
        // the rest are shown; because this uses transform.position, the result changes as the
        // scroll window moves the card.
        foreach (Transform chilidTrans in m_HeadBox.transform)
        {
            if (chilidTrans.transform.position.y > -0.9f)
            {
                CMiscHelp.SetActive(chilidTrans.gameObject, false);
            }
            else
            {
                CMiscHelp.SetActive(chilidTrans.gameObject, true);
            }
        }
    }
    // 请求对方的恋人状态
    void RequestLoverState()
    {
        // RefreshIsAlone removes itself from this event after its first call, so each request gets
        // one handler run.
        cbCouple.onRefeshIslover += RefreshIsAlone;

        // The request is the code 953 followed by the target user ID; the answer comes back
        // through the event above, not as a return value.
        CDataArray req = new CDataArray();
        req.Push(953);
        req.Push(logicCardManager.GetInstance().GetTargetUserID());
        req.Flush();

        IHelp.GetLogManager().Log("send request lover state");
    }
    // 界面打开时需要执行的处理
    void OnOpen()
    {
        // Room info is requested only in the waiting room; in other levels the follow button uses
        // whatever room info the manager already holds.
        if (true == CLevelManager.GetInstance().IsLevel("waitingroom"))
        {
            logicCardManager.GetInstance().RequestCardRoomInfo(logicCardManager.GetInstance().GetTargetUserID());
        }
        // The background object is only switched on here, and only in the waiting room or marriage
        // levels.
        if (CLevelManager.GetInstance().IsLevel("waitingroom") || CLevelManager.GetInstance().IsLevel("marriage"))
            m_Mackbg.gameObject.SetActive(true);
        bool bIsSelf = logicCardManager.GetInstance().IfTargetMySelf();
        // 非常重要:
        // 选择窗口显示隐藏的处理,互斥于两种模式
        CMiscHelp.SetActive(m_SubWndMine, true == bIsSelf);
        CMiscHelp.SetActive(m_SubWndOther, false == bIsSelf);
        CMiscHelp.SetActive(m_OtherPersonButtonGroup, false == bIsSelf);

        // 好友数据设置需要刷新
        CFriendManager.GetInstance().SetChanged(true);
        // 名片对象设置需要刷新
        logicCardManager.GetInstance().SetChanged(true);
        // With the photo ID zeroed and the ready flag cleared, Update keeps retrying the head
        // photo until it loads, using the ID that FillUI copies from the new card.
        m_OldHeadPhotoID = 0;
        m_IsHeadPhotoReady = false;
        CMiscHelp.SetActive(m_HeadTexture, true);

        // The focus button state depends on the friend lists, which only matter on another
        // player's card.
        if (false == bIsSelf)
        {
            OnProcessFocusButton();
        }

        // DontRequireReceiver keeps the call from logging an error when no component on the album
        // object handles OnOpen.
        m_PhotoGroupRoot.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);

        //绑定按钮文本相关信息
        m_BtnFocusLabel.text = CTextHelp.GetInstance().GetText("FocusBtn");
        m_BtnFollowLabel.text = CTextHelp.GetInstance().GetText("FollowBtn");
        m_BtnGiftLabel.text = CTextHelp.GetInstance().GetText("GiftBtn");
        m_BtnPingLabel.text = CTextHelp.GetInstance().GetText("PingBtn");
        // 通用显示刷新函数
        FillUI();
    }

    /// <summary>
    /// When the target is already in the focused list or the friend list, greys out the focus
    /// button and disables clicks; otherwise it restores white and enables clicks. The collider
    /// sits on the sprite's parent, the Btn_Focus object.
    /// </summary>
    void OnProcessFocusButton()
    {
        // If the button group or the child path is missing, focusSprite stays null and nothing
        // changes.
        Transform concernBtn = (null != m_OtherPersonButtonGroup) ? m_OtherPersonButtonGroup.FindChild("Btn_Focus/Sprite (attentionButton)") : null;
        UISprite focusSprite = (null != concernBtn) ? concernBtn.GetComponent<UISprite>() : null;
        if (focusSprite != null)
        {
            long lNewTargetID = logicCardManager.GetInstance().GetTargetUserID();
            CFriendInfo friendInfo_Aims = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Focused, lNewTargetID);
            CFriendInfo friendInfo_Friends = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, lNewTargetID);
            bool bIsConcernFriend = (friendInfo_Aims != null) || (friendInfo_Friends != null);
            BoxCollider collider = concernBtn.parent.GetComponent<BoxCollider>();
            if (true == bIsConcernFriend)
            {
                // 已经被关注
                focusSprite.color = Color.grey;
                collider.enabled = false;
            }
            else
            {
                // 不再关注列表
                focusSprite.color = Color.white;
                collider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Puts the focus button straight into its grey, disabled state after a follow succeeds,
    /// without checking the friend lists again.
    /// </summary>
    void OnConcernSuccess()
    {
        Transform concernBtn = (null != m_OtherPersonButtonGroup) ? m_OtherPersonButtonGroup.FindChild("Btn_Focus/Sprite (attentionButton)") : null;
        UISprite focusSprite = (null != concernBtn) ? concernBtn.GetComponent<UISprite>() : null;
        if (focusSprite != null)
        {
            BoxCollider collider = concernBtn.parent.GetComponent<BoxCollider>();
            // 已经被关注
            focusSprite.color = Color.grey;
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Hides the card sub view only in the waiting room or marriage levels; in any other level this
    /// handler does nothing.
    /// </summary>
    void OnCloseWndProc()
    {
        if (CLevelManager.GetInstance().IsLevel("waitingroom") || CLevelManager.GetInstance().IsLevel("marriage"))
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SubViewCard);
        }
    }

    void OnClkRecharge()
    {
        // Finds the camera under the UI root by path and asks it to show the recharge window with
        // the request source set to Other; if the object is absent, nothing happens.
        GameObject obj = GameObject.Find("UI Root/Camera");
        if (null != obj)
        {
            obj.SendMessage("ShowRechargeWndInternal", CRechargeManager.enumRequestFrom.Other, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClkGift()
    {
        // The target's card name is handed to the gift manager together with the ID before the
        // gift page is shown, so the gift window has its recipient set.
        long lNewTargetID = logicCardManager.GetInstance().GetTargetUserID();
        // 设置名片到送礼对象
        CUserCardParams card = logicCardManager.GetInstance().AllocUserCard(lNewTargetID);
        CGiftManager.GetInstance().SetTarget(card.GetWideStr(enumCardParams.enumCardParam_Name), lNewTargetID);
        // 切换界面到送礼界面
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Gift);
    }

    void OnClkFocus()
    {
        // Clicking focus on one's own card sends nothing.
        if (true == logicCardManager.GetInstance().IfTargetMySelf()) return;
        // The request is the code 1000 followed by the target user ID.
        CDataArray req = new CDataArray();
        req.Push(1000);
        req.Push(logicCardManager.GetInstance().GetTargetUserID());
        req.Flush();
    }

    void OnClkFollow()
    {
        long lTargetUserID = logicCardManager.GetInstance().GetTargetUserID();
        // Following works only when the card target is the host recorded in the manager's room
        // info; RefreshFollowBtnState uses the same test, plus RoomID > 0, to show the button.
        if (lTargetUserID != logicCardManager.GetInstance().RoomInfoHost)
        {
            return;
        }

        if (logicCardManager.GetInstance().NeedPassword)
        {
            // For a password-protected room, the current room type is set first and then the
            // password dialog child is initialised with the room ID; if the dialog child is
            // missing, the click does nothing.
            Transform child = this.transform.FindChild("uiPasswordCheck");
            uiPassWordCheck pass = null != child ? child.GetComponent<uiPassWordCheck>() : null;
            if (null != pass)
            {
                CRoomMananger.GetInstance().CurRoomType = (CRoomMananger.RoomType)logicCardManager.GetInstance().RoomType;
                pass.Init(logicCardManager.GetInstance().RoomID);
            }
        }
        else
        {
            // MainRoomType selects the entry call: 0 enters with the room type and ID, 1 goes
            // through the marriage list manager, and 5 passes 5 as an extra argument ahead of the
            // room type; any other value does nothing.
            switch (logicCardManager.GetInstance().MainRoomType)
            {
                case 0:
                    {
                        CRoomMananger.GetInstance().EntryRoom(0, logicCardManager.GetInstance().RoomType, logicCardManager.GetInstance().RoomID, "");
                    }
                    break;
                case 1:	//婚礼房
                    {
                        // 婚礼的房间需要额外的处理
                        CMarryListManager.GetInstance().RequestEntryMarryRoom(0, 1, logicCardManager.GetInstance().RoomID);
                    }
                    break;
                case 5:	//巅峰战
                    {
                        CRoomMananger.GetInstance().EntryRoom(0, 5,logicCardManager.GetInstance().RoomType,logicCardManager.GetInstance().RoomID,"");
                    }
                    break;
            }
        }
    }

    void OnClkPing()
    {
        long userID = logicCardManager.GetInstance().GetTargetUserID();

        CFamilyManager.GetInstance().RequsetPingData(userID);
    }

    void OnClkAddBlack()
    {
        long lUserID = logicCardManager.GetInstance().GetTargetUserID();
        CFriendManager.GetInstance().RequestAddBlackUser(lUserID);
    }

    /// <summary>
    /// Eight fixed handlers map album buttons 0 to 7 onto OnClkPhotoView, one per photo slot.
    /// </summary>
    void OnClkPhotoView0()
    {
        OnClkPhotoView(0);
    }

    void OnClkPhotoView1()
    {
        OnClkPhotoView(1);
    }

    void OnClkPhotoView2()
    {
        OnClkPhotoView(2);
    }

    void OnClkPhotoView3()
    {
        OnClkPhotoView(3);
    }

    void OnClkPhotoView4()
    {
        OnClkPhotoView(4);
    }

    void OnClkPhotoView5()
    {
        OnClkPhotoView(5);
    }

    void OnClkPhotoView6()
    {
        OnClkPhotoView(6);
    }

    void OnClkPhotoView7()
    {
        OnClkPhotoView(7);
    }

    /// <summary>
    /// Forwards a photo index to the card window only when this view sits directly under
    /// SubWnd_Main inside Wnd_Card and the index is below the target's card photo count; with 3
    /// photos, index 2 is forwarded and index 3 is dropped.
    /// </summary>
    void OnClkPhotoView(int activeIndex)
    {
        Transform parent = this.transform.parent;
        if (null == parent || 0 != string.Compare("SubWnd_Main", parent.gameObject.name))
        {
            return;
        }
        Transform grandParent = parent.parent;
        if (null == grandParent || 0 != string.Compare("Wnd_Card", grandParent.gameObject.name))
        {
            return;
        }
        long lNewTargetID = logicCardManager.GetInstance().GetTargetUserID();
        CPlayerPhotoLib lib = CPhotoManager.GetInstance().GetPlayerPhotoLib(EPhotoType.EPhotoType_Card, lNewTargetID);
        if (0 == lib.GetPhotoCount())
        {
            return;
        }
        else if (lib.GetPhotoCount() <= activeIndex)
        {
            return;
        }

        grandParent.SendMessage("OnChangePagePhotoViewAtIndex", activeIndex, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Sends the praise request (code 1007 with the target ID), replays the button effect and
    /// records the target as a recent interaction.
    /// </summary>
    void OnClkPrise()
    {
        CDataArray req = new CDataArray();
        req.Push(1007);
        req.Push(logicCardManager.GetInstance().GetTargetUserID());
        req.Flush();

        // Effect
        Transform effectTran = m_BtnPriseOther.Find("effect");
        if (effectTran != null)
        {
            // Deactivating and then reactivating the effect object fires its enable callbacks
            // again, so each click replays the effect.
            effectTran.gameObject.SetActive(false);
            effectTran.gameObject.SetActive(true);
        }

        // add charm recentcharm.
        CRecentInteractiveObj.AddToRecentInteractive(logicCardManager.GetInstance().GetTargetUserID());
    }

    /// <summary>
    /// Repaints the whole card from the manager's card parameters for the current target, but only
    /// while the manager's change flag is set; it clears that flag near the end, so one call per
    /// change does the work.
    /// </summary>
    void FillUI()
    {
        long lNewTargetID = logicCardManager.GetInstance().GetTargetUserID();
        if (false == logicCardManager.GetInstance().IfChanged())
        {
            return;
        }
        CUserCardParams card = logicCardManager.GetInstance().AllocUserCard(lNewTargetID);
        // 名片各个字段
        m_LabelName.text = card.GetWideStr(enumCardParams.enumCardParam_Name);
        // 名字的后台显示颜色
        m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(card.GetInt(enumCardParams.enumCardParam_HeadBox, 0)).headBoxName;

        int memberlevel = card.GetInt(enumCardParams.enumCardParam_MemberLevel, 0);
        // A member level of 0 keeps the label's current colour; any other level looks up a colour
        // under "member" plus the level, e.g. "member2".
        if (0 != memberlevel)
        {
            m_LabelName.color = NGUITools.ParseColor(ColorMap.GetColorValue("member" + memberlevel), 0);
        }

        // mainrole special check
        if (true == logicCardManager.GetInstance().IfTargetMySelf())
        {
            String szName = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
            if (0 != String.Compare(szName, m_LabelName.text))
            {
                m_LabelName.text = szName;
            }
        }

        m_LabelCharm.text = card.GetInt(enumCardParams.enumCardParam_Charm, 0).ToString();
        m_LabelPrised.text = card.GetInt(enumCardParams.enumCardParam_Praise, 0).ToString();
        m_LabelUsrID.text = "ID: " + lNewTargetID.ToString();

        // 禁用按钮的处理,参见策划-公会点赞不可用
        if (null != m_BtnPriseOther)
        {
            UIButton btn = m_BtnPriseOther.GetComponent<UIButton>();
            if (null != btn)
            {
                // The praise button is enabled only when EnablePraise is exactly 1; the default 0,
                // and any other value, disables it.
                btn.isEnabled = (1 == card.GetInt(enumCardParams.enumCardParam_EnablePraise, 0));
            }
        }


        FashionStarsManager.GetInstance().SetFashionStar(card.GetInt(enumCardParams.enumCardParam_Fashion, 0), m_LabelFashion);

        string guildName = card.GetWideStr(enumCardParams.enumCardParam_GuildName);
        if (true == String.IsNullOrEmpty(guildName))
        {
            m_GuildName.text = CTextHelp.GetInstance().GetText("chat_contact_list_no_guild");
        }
        else
        {
            m_GuildName.text = guildName;
        }

        int titleId = card.GetInt(enumCardParams.enumCardParam_TitleID, 0);
        // Any title ID of 0 or more, including the default 0, is looked up as "title_" plus the
        // ID; only a negative ID shows the empty-title text.
        if (0 <= titleId)
        {
            m_LabelTitle.text = CTextHelp.GetInstance().GetText("title_" + titleId.ToString());
        }
        else
        {
            m_LabelTitle.text = CTextHelp.GetInstance().GetText("title_empty_show_in_card");
        }

        int starSign = card.GetInt(enumCardParams.enumCardParam_StarSign, 0);
        // The sign index is also stored on CConstellationManager, the same field uiConstellation
        // sets when a sign is picked.
        CConstellationManager.getInstance().starIndex = starSign;
        m_LabelStarSign.text = CTextHelp.GetInstance().GetText("starSign" + starSign.ToString());
        m_LabelHomeTown.text = card.GetWideStr(enumCardParams.enumCardParam_Home);
        m_LabelSign.text = card.GetWideStr(enumCardParams.enumCardParam_ProfileSign);
        m_LabelProfile.text = card.GetWideStr(enumCardParams.enumCardParam_Description);

        // 填写等级和我的经历处理
        m_LabelLevel.text = card.GetInt(enumCardParams.enumCardParam_Level, 0).ToString();

        // to set the exp bar
        if (true == logicCardManager.GetInstance().IfTargetMySelf())
        {
            Vector3 myCurLevelProgressScale = m_MyCurLevelProgress.transform.localScale;
            int curexp = card.GetInt(enumCardParams.enumCardParam_CurExp, 0);
            int levelupExp = card.GetInt(enumCardParams.enumCardParam_LevelUpExp, 1);
            // The bar width is 216 times curexp / levelupExp, clamped to 1..216. For example, 50
            // of 200 gives 0.25 and a width of 54, while a levelupExp of 0 gives 0.001, which
            // clamps to 1. The cast to float avoids integer division.
            float pregress = levelupExp != 0 ? ((float)curexp) / levelupExp : 0.001f;
            myCurLevelProgressScale.x = Mathf.Clamp(216f * pregress, 1f, 216f);
            m_MyCurLevelProgress.transform.localScale = myCurLevelProgressScale;
            m_ExperienceBar.text = curexp + "/" + levelupExp;
        }

        // to set the VIP level Icon 
        int nVIPLevel = card.GetInt(enumCardParams.enumCardParam_VIP, 0);
        // A VIP level of 0 or below hides the icon; a positive level sets the icon's sprite and
        // moves it beside the name label.
        if (0 >= nVIPLevel)
        {
            // not vip
            m_VIPLevel.gameObject.SetActive(false);
        }
        else
        {
            // vip; need align positin
            m_VIPLevel.gameObject.SetActive(true);
            CVipManager.SetVipLevel(m_VIPLevel, nVIPLevel);
            CMiscHelp.AdjustVipPosition(m_LabelName, m_VIPLevel.gameObject);
        }

        int nGuide = card.GetInt(enumCardParams.enumCardParam_Guide, 0);
        // Status icons are built when the target has a guide value, a member level or qualifying
        // info. The names come back as one '|'-separated string, and an empty string adds nothing.
        // In every other case all status icons under the info node are cleared.
        if (0 < nGuide || 0 < memberlevel || null != CQualifyingManager.GetInstance().GetDestPlayerQulifyInfo(lNewTargetID))
        {
            // status icon.
            string szStatusNames = CVipManager.GetInstance().GetStatusNames(nGuide, memberlevel, lNewTargetID);
            string[] statusNames = szStatusNames.Split('|');
            if (0 < szStatusNames.Length)
            {
                Vector2 xy = new Vector2(m_StatusLocation.localPosition.x, m_VIPLevel.transform.localPosition.y);
                CVipManager.GetInstance().AddStatusItem(m_LabelName.transform.parent, statusNames, true, xy);
            }
        }
        else
        {
            // clear all status icon.
            CVipManager.GetInstance().ClearStatusIcon(m_LabelName.transform.parent);
        }

        // These three values feed the head photo load in Update, so the right photo can only load
        // after a FillUI run.
        m_UserID = card.GetUserID();
        m_OldHeadPhotoID = card.GetLong(enumCardParams.enumCardParam_HeadPhotoID, 0);
        m_Sex = card.GetInt(enumCardParams.enumCardParam_Sex, 0);

        // distance
        int distance = card.GetInt(enumCardParams.enumCardParam_Distance, 0);
        // The distance is read as metres against the KM labels: a negative value shows the unknown
        // text, 0 to 999 shows "< 1KM", and larger values are truncated to whole kilometres, e.g.
        // 2500 gives "2KM".
        if (0 > distance)
        {
            m_LabelDistance.text = CTextHelp.GetInstance().GetText("unknow");
        }
        else if (1000 > distance)
        {
            m_LabelDistance.text = " < 1KM";
        }
        else
        {
            int km = distance / 1000;
            m_LabelDistance.text = km.ToString() + "KM";
        }

        // 家族标记
        enumFamilyType ftype = CFamilyManager.GetInstance().GetUserDataType(lNewTargetID);
        // For lovers, the icon depends on the target's sex (0 gives PBMAN, any other value
        // PBWOMEN); every other family type takes its sprite name from the family manager.
        if (enumFamilyType.enumFamilyType_none != ftype)
        {
            CMiscHelp.SetActive(this.m_familySprite, true);
            if (enumFamilyType.enumFamilyType_lovers == ftype)
            {
                if (m_Sex == 0)
                {
                    this.m_familySprite.spriteName = "PBMAN";
                }
                else
                {
                    this.m_familySprite.spriteName = "PBWOMEN";
                }
            }
            else
            {
                this.m_familySprite.spriteName = CFamilyManager.GetInstance().getSpriteName(ftype);
            }
        }
        else
        {
            // Hidden for no family type; a later card with a family type shows it again above.
            CMiscHelp.SetActive(this.m_familySprite, false);
        }


        // 标识完成了
        logicCardManager.GetInstance().SetChanged(false);

        // upate follow btn's visible.
        RefreshFollowBtnState();

        // The head box effect is placed with offsets that differ between the waiting room or
        // marriage levels and all other levels.
        string headboxEffect = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(
            card.GetInt(enumCardParams.enumCardParam_HeadBox, 0)).headBoxEffect;


        if (CLevelManager.GetInstance().IsLevel("waitingroom") || CLevelManager.GetInstance().IsLevel("marriage"))
            PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBox.transform, headboxEffect,
            new Vector3(5.59f, -3.3f, -15), new Vector3(3.9f, 3.9f, 290.5f));
        else
            PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBox.transform, headboxEffect,
                new Vector3(5.1f, -2.8f, -15), new Vector3(3.9f, 3.9f, 290.5f));
    }

    /// <summary>
    /// Folder prefix for the relationship icon textures that RefreshIsAlone loads.
    /// </summary>
    string path = "Texture/other/";
    // 检测恋人状态方法
    public void RefreshIsAlone()
    {
        // Islover values 0, 1 and 2 pick the single, couple and married textures; any other value
        // leaves the name empty, so only the folder path is requested.
        int islove = logicCardManager.GetInstance().Islover;
        string spriteName = "";
        switch (islove)
        {
            // 展示单身图标
            case 0:
                spriteName = "ms1_danshen";
                break;
            // 展示恋人图标
            case 1:
                spriteName = "ms2_qinglv";
                break;
            // 展示结婚图标
            case 2:
                spriteName = "ms3_yihun";
                break;
        }
        if (isAloneIcon != null)
        {
            isAloneIcon.mainTexture = IHelp.GetResManager().GetTexture(path + spriteName);
        }

        // Unsubscribing here makes this handler one-shot for the subscription added in
        // RequestLoverState.
        cbCouple.onRefeshIslover -= RefreshIsAlone;
    }

    // Display Follow Room Btn of card or not.
    void RefreshFollowBtnState()
    {
        Transform followGroup = (null != m_OtherPersonButtonGroup) ? m_OtherPersonButtonGroup.FindChild("Btn_Follow") : null;
        if (null == followGroup)
        {
            return;
        }

        // The follow button is shown only when the target hosts the room in the manager's room
        // info and that room ID is positive; if the Btn_Follow child is missing, there is nothing
        // to do.
        bool isInRoomOfHost = false;
        long lTargetUserID = logicCardManager.GetInstance().GetTargetUserID();
        if (lTargetUserID == logicCardManager.GetInstance().RoomInfoHost)
        {
            // 房间主的处理
            isInRoomOfHost = (0 < logicCardManager.GetInstance().RoomID) ? true : false;
        }

        CMiscHelp.SetActive(followGroup, isInRoomOfHost);
    }

    /// <summary>
    /// Stays Vector3.zero until OnPageInit copies the head texture's original scale; it is passed
    /// to every head photo load.
    /// </summary>
    Vector3 m_HeadPhotoScale = Vector3.zero;

    /// <summary>
    /// The clicked object is passed to the share manager with an empty second argument.
    /// </summary>
    void OnShareClick(GameObject obj)
    {
        ShareManager.GetInstance().Share(obj, "");
    }
}
