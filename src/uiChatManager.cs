/*
 * Drives the chat page: it caches its widgets once in OnPageInit, then each Update compares the
 * channel, private target, world channel and contact tab held by the CChatManager singleton with
 * the values it last saw, and rebuilds the contact list or the chat list when they differ. Chat
 * messages are copied into a DMListView one per frame, or by refilling the existing cells when the
 * group's ref index moves, and most shown messages are marked read on the way. Button handlers
 * switch channel, input mode (text or voice) and contact tab. OnClkSend checks silence, cooldown
 * and channel rules before handing text to CChatManager or to CDataArray packets; public and world
 * sends finish in confirm callbacks. Voice recording, playback and image upload go through
 * CYunvaSDK. Flags that other code sets on CChatManager, such as show image, voice animation and
 * private target changed, are consumed and cleared in Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

/// <summary>
/// The static fields below are shared by every instance and outlive the page, so the send cooldown,
/// the input mode and the sort key carry over when the page is created again.
/// </summary>
public class uiChatManager : MonoBehaviour
{
    /// <summary>
    /// Count is the length of m_InputType, and Voice and Text double as indexes into it.
    /// </summary>
    private enum enumInputType
    {
        enumInputType_Voice = 0,
        enumInputType_Text,
        enumInputType_Count,
    }

    /// <summary>
    /// Seconds that must pass between text sends; OnClkSend compares s_TimeFromLastSend against it.
    /// </summary>
    private const float c_ChatCDTime = 1.0f;
    /// <summary>
    /// Vertical distance in screen pixels (Input.mousePosition units) that the pointer must move
    /// from where recording began before the tip switches to the cancel state.
    /// </summary>
    private const float c_SlideDistanceForCancelVoiceInput = 150.0f;
    private const int c_MaxEmotionColumn = 9;
    private const int c_MaxEmotionRow = 3;
    private const int c_MaxUpdateCountPerFrame = 1;
    /// <summary>
    /// Character cap that ClickEmotionIcon applies in the public and world channels only; other
    /// channels rely on the input's maxChars.
    /// </summary>
    private const int c_MaxCharCountOfOneMessage = 35;

    /// <summary>
    /// Grows by Time.deltaTime in every Update and is zeroed by a send that passes the cooldown;
    /// because it is static, it keeps counting from an earlier page instance.
    /// </summary>
    private static float s_TimeFromLastSend = 0.0f;
    /// <summary>
    /// Counts up to Common.CHAT_REFRESH_ONLINESTATE. OnPageShow sets it to that limit, so the first
    /// Update after showing refreshes online states at once.
    /// </summary>
    private static float s_TimerForRefreshOnlineState = 0.0f;

    /// <summary>
    /// Reused buffer for the contact tab being built; _UpdateContactList clears it instead of
    /// allocating a new one.
    /// </summary>
    private static List<ChatContactInfo> s_ContactInfoList = null;
    /// <summary>
    /// _SortFunctorCLD lowercases this key, so "OnlineState" selects its online-state branch.
    /// </summary>
    private static String s_ContactSortKeyName = "OnlineState";
    /// <summary>
    /// Static, so the text or voice choice survives reopening the page; only _ChangeInputType
    /// changes it.
    /// </summary>
    private static enumInputType s_CurrentInputType = enumInputType.enumInputType_Text;
	/// <summary>
	/// The four channels offered by the channel pop-up, one for each of btn_Selection1 to 4.
	/// OnClkChooseChannel fills them and OnClkChangeChannel reads them; Count means no channel.
	/// </summary>
	private static enumChatChannel[] SelectionChannel = {enumChatChannel.enumChatChannel_Count,enumChatChannel.enumChatChannel_Count,enumChatChannel.enumChatChannel_Count,enumChatChannel.enumChatChannel_Count};

    private Transform m_SubWndMain = null;
    private Transform m_SubWndContact = null;
    private Transform m_SubWndChatArea = null;

    /// <summary>
    /// Three pop-up variants with different numbers of channel buttons; OnClkChooseChannel picks
    /// one from guild membership and the current level.
    /// </summary>
    private GameObject[] m_ListChannel = null;
    /// <summary>
    /// Indexed by channel value, with six slots of which five are filled; _ChangeChannel skips the
    /// null ones. The active label marks the selected channel, and Update reads the Public and
    /// Guild labels to decide which extra widgets to show.
    /// </summary>
    private UILabel[] m_SelectedPic = null;
    private UISprite[] m_InputType = null;
    /// <summary>
    /// [0] is the idle voice button and [1] the text input background; _ChangeInputType shows one
    /// and hides the other.
    /// </summary>
    private GameObject[] m_InputBG = null;
    private GameObject m_StartVoiceInput = null;
    private GameObject m_VoiceInputTips = null;

    private GameObject[] m_InputContent = null;
    private UILabel[] m_InputLabel = null;
    private UILabel m_PrivateName = null;

    private GameObject m_BtnEmoticon = null;
    /// <summary>
    /// Send button sprites: OnTextInputChanged shows [0] when the input has text and [1] when it is
    /// empty, while m_SendLabel switches the opposite way.
    /// </summary>
    private UISprite[] m_SendOrPic = null;
    /// <summary>
    /// [0] is the enabled look, which Update shows only while Public or Guild is selected;
    /// OnClkRedbag uses its activeSelf as its channel test.
    /// </summary>
    private UISprite[] m_RedBag = null;
    private UILabel[] m_SendLabel = null;
    private UILabel[] m_RedBagLabel = null;
    
    private DMListView m_ContactList = null;

    /// <summary>
    /// Highlighted and plain objects for each contact tab, indexed by enumChatContactLabel;
    /// _ContactLabelSelectedChanged highlights the chosen tab and shows the plain state for the
    /// others.
    /// </summary>
    private GameObject[] m_ActiveState = null;
    private GameObject[] m_DisactiveState = null;
    private UISprite m_UnreadMessageSign = null;
    private GameObject m_BtnGuildLabel = null;

    private DMListView m_ChatContent = null;
    private UITexture m_ChatImageContainer = null;

    private GameObject m_btnVioce = null;
    private GameObject m_btnChannel = null;
    private UILabel m_ChannelName = null;
    private GameObject m_ChannelSwitch = null;
    private UILabel m_ChannelInput = null;
    private UILabel m_ChannelNumber = null;
    private bool isPageInit = false;

    /// <summary>
    /// Count entered for public sends; OnClkSend parses it, and it goes back to "1" after each send
    /// or bad entry.
    /// </summary>
    private UIInput m_MessageNumInput = null;
    private int m_MessageNum = 0;
    private Transform m_multiHorn = null;
    private GameObject m_Package = null;
    
    private Transform m_Root = null;
    private Transform m_RedbagBtn = null;

    /// <summary>
    /// Last values seen from CChatManager. Update compares them every frame and rebuilds when they
    /// differ; Count and -1 are the "nothing seen yet" values that Awake sets.
    /// </summary>
    private enumChatChannel m_lastActiveChannel;
    private enumChatContactLabel m_lastActiveContactLabel;
    private long m_lastPrivateTargetID;
    /// <summary>
    /// The channel pop-up chosen last time; a second click on the channel button hides it while it
    /// is still shown.
    /// </summary>
    private GameObject m_CurChannelListWnd;

    /// <summary>
    /// Pointer y at the start of recording, the reference point for the cancel-slide distance.
    /// </summary>
    private float m_VPosVoiceInputStart;
    private bool m_IsVoiceInputNow;
    /// <summary>
    /// Avatar visibility captured in OnPageShow and restored by OnPageHide.
    /// </summary>
    private bool m_oldShowAvatar;

    /// <summary>
    /// Set when a channel change starts a fresh list. After the first full pass the list scrolls to
    /// the bottom once and this flag is cleared.
    /// </summary>
    private bool m_uiFirstRefreshEnd;
    /// <summary>
    /// True once every message in the group has been copied into the list; later frames then do
    /// nothing until the group's ref index moves.
    /// </summary>
    private bool m_uiRefreshEnd;
    /// <summary>
    /// Ref index of the chat group the list was last synced with; -1 stops _UpdateChatContent until
    /// Update sees a channel change again.
    /// </summary>
    private int m_uiChatRefVersion;
    /// <summary>
    /// Index of the next group message to copy into the list.
    /// </summary>
    private int m_uiChatLabor;

    /// <summary>
    /// Scale of the image container recorded in Start; it is restored when a loaded image replaces
    /// the spinning loading texture.
    /// </summary>
    private Vector3 m_chat_image_container_scale;
	/// <summary>
	/// Label of the input field in use, pointing into m_InputLabel; the send, emotion and silence
	/// code write its text.
	/// </summary>
	private UILabel m_ActiveInputContent = null;

    //更换频道时才拿到的字段
    private string m_lastWorldChannel;
    /// <summary>
    /// Looks up and caches every widget once, and the isPageInit flag turns later calls into
    /// no-ops. The rest of the class reads these references without null checks.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
            return;

        isPageInit = true;
        m_Root = transform.Find("Panel/anchorCenter/SubWnd_Main/root").GetComponent<Transform>();

        m_SubWndMain = transform.Find("Panel/anchorCenter/SubWnd_Main");
        m_SubWndContact = transform.Find("Panel/anchorCenter/SubWnd_Contact");
        m_SubWndChatArea = transform.Find("Panel/anchorCenter/SubWnd_ChatArea");

        m_ListChannel = new GameObject[3];
        m_ListChannel[0] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/wnd_Choose1").gameObject;
        m_ListChannel[1] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/wnd_Choose2").gameObject;
        m_ListChannel[2] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/wnd_Choose3").gameObject;
        
        m_SelectedPic = new UILabel[6];
        m_SelectedPic[(int)enumChatChannel.enumChatChannel_World] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/btn_Channel/Background/Wnd_Chat_LabelItem_000").GetComponent<UILabel>();
        m_SelectedPic[(int)enumChatChannel.enumChatChannel_Private] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/btn_Channel/Background/Wnd_Chat_LabelItem_013").GetComponent<UILabel>();
        m_SelectedPic[(int)enumChatChannel.enumChatChannel_Guild] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/btn_Channel/Background/Wnd_Chat_LabelItem_014").GetComponent<UILabel>();
        m_SelectedPic[(int)enumChatChannel.enumChatChannel_Public] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/btn_Channel/Background/Wnd_Chat_LabelItem_015").GetComponent<UILabel>();
        m_SelectedPic[(int)enumChatChannel.enumChatChannel_Room] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Channel/btn_Channel/Background/Wnd_Chat_LabelItem_016").GetComponent<UILabel>();

        m_InputType = new UISprite[(int)enumInputType.enumInputType_Count];

        m_InputType[(int)enumInputType.enumInputType_Voice] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/btn_Voice/root/bgVoice").GetComponent<UISprite>();
        m_InputType[(int)enumInputType.enumInputType_Text] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/btn_Voice/root/btText").GetComponent<UISprite>();
        
        m_InputBG = new GameObject[2];
        m_InputBG[0] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/btn_Voice/root/bgVoiceEnd").gameObject;
        m_InputBG[1] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/bgVoiceActive").gameObject;

        m_StartVoiceInput = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/btn_Voice/root/bgVoiceStart").gameObject;
        m_VoiceInputTips = transform.Find("Panel/anchorCenter/SubWnd_Main/root/voiceInputTips").gameObject;

        m_InputContent = new GameObject[2];
        m_InputContent[0] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/input_Private").gameObject;
        m_InputContent[1] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/input_Other").gameObject;
        // When ChatMaxChars is present in the misc config, it is parsed and applied as maxChars to
        // both inputs. An empty value leaves the inputs as set up in the scene, and int.Parse
        // throws on a value that is not a number.
        string ChatMaxChar = CMiscConfig.GetInstance().GetValue("ChatMaxChars", "");
        if (ChatMaxChar != "")
        {
            UIInput GoInput1 = m_InputContent[0].GetComponent<UIInput>();
            if (GoInput1 != null)
            {
                GoInput1.maxChars = int.Parse(ChatMaxChar);
            }

            UIInput GoInput2 = m_InputContent[1].GetComponent<UIInput>();
            if (GoInput2 != null)
            {
                GoInput2.maxChars = int.Parse(ChatMaxChar);
            }
        }
        m_InputLabel = new UILabel[2];
        m_InputLabel[0] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/input_Private/Label").GetComponent<UILabel>();
        m_InputLabel[1] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/input_Other/Label").GetComponent<UILabel>();
        m_PrivateName = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/Input/input_Private/name").GetComponent<UILabel>();

        m_BtnEmoticon = transform.Find("Panel/anchorCenter/SubWnd_Main/root/Emoticon").gameObject;
        m_ContactList = transform.Find("anchorCenter/ContactsList").GetComponent<DMListView>();
        m_SendOrPic = new UISprite[2];

        m_SendOrPic[0] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/btn_Send/root/bgSend").GetComponent<UISprite>();
        m_SendOrPic[1] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/btn_Send/root/bgSend2").GetComponent<UISprite>();
        m_SendLabel = new UILabel[2];
        m_SendLabel[0] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/btn_Send/root/Wnd_Chat_LabelItem_002").GetComponent<UILabel>();
        m_SendLabel[1] = transform.Find("Panel/anchorCenter/SubWnd_Main/root/btn_Send/root/Wnd_Chat_LabelItem_003").GetComponent<UILabel>();

        m_ActiveState = new GameObject[(int)enumChatContactLabel.enumChatContactLabel_Count];
        m_ActiveState[(int)enumChatContactLabel.enumChatContactLabel_Recently] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Recent/rec_Active").gameObject;
        m_ActiveState[(int)enumChatContactLabel.enumChatContactLabel_Friend] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Friend/fri_Active").gameObject;
        m_ActiveState[(int)enumChatContactLabel.enumChatContactLabel_Concern] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Concern/con_Active").gameObject;
        m_ActiveState[(int)enumChatContactLabel.enumChatContactLabel_Guild] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Guild/gui_Active").gameObject;
        m_ActiveState[(int)enumChatContactLabel.enumChatContactLabel_Redbag] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Redbag/redbag_Active").gameObject;

        m_DisactiveState = new GameObject[(int)enumChatContactLabel.enumChatContactLabel_Count];
        m_DisactiveState[(int)enumChatContactLabel.enumChatContactLabel_Recently] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Recent/rec_Disactive").gameObject;
        m_DisactiveState[(int)enumChatContactLabel.enumChatContactLabel_Friend] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Friend/fri_Disactive").gameObject;
        m_DisactiveState[(int)enumChatContactLabel.enumChatContactLabel_Concern] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Concern/con_Disactive").gameObject;
        m_DisactiveState[(int)enumChatContactLabel.enumChatContactLabel_Guild] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Guild/gui_Disactive").gameObject;
        m_DisactiveState[(int)enumChatContactLabel.enumChatContactLabel_Redbag] = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Redbag/redbag_Disactive").gameObject;

        m_UnreadMessageSign = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Recent/rec_Disactive/unreadSign").GetComponent<UISprite>();
        
        m_RedbagBtn = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Redbag").GetComponent<Transform>();
        
        m_ChatContent = transform.Find("anchorCenter/ChatContentList").GetComponent<DMListView>();
        m_BtnGuildLabel = transform.Find("Panel/anchorCenter/SubWnd_Contact/lbl_Guild").gameObject;
        m_ChatImageContainer = transform.Find("Panel/anchorCenter/SubWnd_ChatArea/bigMsgImage").GetComponent<UITexture>();

        m_btnVioce = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/btn_Voice").gameObject;
        m_btnChannel = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/btn_Channel").gameObject;
        m_ChannelName = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/btn_Channel/channel").GetComponent<UILabel>();
        m_ChannelSwitch = transform.Find("pindaotanchu").gameObject;
        m_ChannelInput = transform.Find("pindaotanchu/panel/Input/channel").GetComponent<UILabel>();
        m_ChannelNumber = transform.Find("Panel/anchorCenter/SubWnd_Main/root/1/btn_Channel/channel1").GetComponent<UILabel>();

        // Both lists lay out cells vertically, aligned to the min edge; cells are created later
        // through SetCount and Increase.
        m_ContactList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_ChatContent.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        m_MessageNumInput = CMiscHelp.GetChildComponent<UIInput>(gameObject.transform, "Panel/anchorCenter/SubWnd_Main/root/MsgNum/input_Num");
        m_multiHorn = CMiscHelp.GetChildComponent<Transform>(gameObject.transform, "Panel/anchorCenter/SubWnd_Main/root/MsgNum");
        m_Package = gameObject.transform.Find("Panel/anchorCenter/SubWnd_Main/root/btn_Redbag").gameObject;
        m_RedBag = new UISprite[2];
        m_RedBag[0] = CMiscHelp.GetChildComponent<UISprite>(gameObject.transform, "Panel/anchorCenter/SubWnd_Main/root/btn_Redbag/root/bgRedbag");
        m_RedBag[1] = CMiscHelp.GetChildComponent<UISprite>(gameObject.transform, "Panel/anchorCenter/SubWnd_Main/root/btn_Redbag/root/bgRedbag2");
        m_RedBagLabel = new UILabel[2];
        m_RedBagLabel[0] = CMiscHelp.GetChildComponent<UILabel>(gameObject.transform, "Panel/anchorCenter/SubWnd_Main/root/btn_Redbag/root/Wnd_Chat_LabelItem_002");
        m_RedBagLabel[1] = CMiscHelp.GetChildComponent<UILabel>(gameObject.transform, "Panel/anchorCenter/SubWnd_Main/root/btn_Redbag/root/Wnd_Chat_LabelItem_003");

        //for proxy chat refactoring
        if (CNetServerConfig.GetInstance().IsValidProxy())
        {
            // When the proxy is valid, both red-bag entry points are hidden; Update still toggles
            // the sprites under m_Package.
            CMiscHelp.SetActive(m_Package, false);
            CMiscHelp.SetActive(m_RedbagBtn, false);
        }
    }

    /// <summary>
    /// Puts the tracking fields into their "unknown" state, so the first Update treats channel,
    /// private target and world channel as changed and rebuilds. m_PrivateName must already be
    /// assigned when this runs.
    /// </summary>
    void Awake()
    {
        if (m_MessageNumInput != null)
        {
            // Default count for a public-channel send.
            m_MessageNumInput.text = "1";
        }
        m_lastActiveChannel = enumChatChannel.enumChatChannel_Count;
        m_lastActiveContactLabel = enumChatContactLabel.enumChatContactLabel_Count;
        m_lastPrivateTargetID = -1;
        m_lastWorldChannel = "";
        m_CurChannelListWnd = null;
        m_VPosVoiceInputStart = 0.0f;
        m_IsVoiceInputNow = false;

        m_uiRefreshEnd = false;

        m_PrivateName.text = "";
        m_chat_image_container_scale = new Vector3(1.0f, 1.0f, 1.0f);
    }
    /// <summary>
    /// Activates the panels, hides the transient widgets and sets the ref version to -1. No chat
    /// content is drawn until Update detects the first channel change and loads the group's ref
    /// index.
    /// </summary>
    void Start()
    {
        m_uiChatRefVersion = -1;

        m_SubWndMain.gameObject.SetActive(true);
        m_SubWndContact.gameObject.SetActive(true);
        m_SubWndChatArea.gameObject.SetActive(true);
        m_ContactList.gameObject.SetActive(true);
        m_ChatContent.gameObject.SetActive(true);

        m_UnreadMessageSign.gameObject.SetActive(false);
        m_StartVoiceInput.gameObject.SetActive(false);
        m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Count);
        m_ChatImageContainer.gameObject.SetActive(false);
        // The scale is read while the container is still untouched, so it can be restored after
        // the loading spinner rescales the container to pixel size.
        m_chat_image_container_scale = m_ChatImageContainer.transform.localScale;
        for(int i = 0, icount = m_ListChannel.Length; i < icount; ++i)
        {
            m_ListChannel[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Releases the texture last shown in the image viewer.
    /// </summary>
    void OnDestroy()
    {
        if (m_ChatImageContainer.mainTexture != null)
        {
            CMiscHelp.Destroy(m_ChatImageContainer.mainTexture);
            m_ChatImageContainer.mainTexture = null;
        }
    }
    /// <summary>
    /// The page's polling loop. Every frame it compares CChatManager state with the cached copies,
    /// pulls one chat message into the list, handles voice-cancel sliding, the unread badge, image
    /// viewing and the voice-animation flags, and refreshes online states on a timer.
    /// </summary>
    void Update()
    {
        s_TimeFromLastSend += Time.deltaTime;

        //////更新联系人列表
        if (m_lastActiveContactLabel != CChatManager.GetInstance().ActiveContactLabel)
        {
            // The cached label is updated first, so the rebuild runs once per change.
            m_lastActiveContactLabel = CChatManager.GetInstance().ActiveContactLabel;
            _UpdateContactList();
        }

        /////初始话联天标题
        bool isChannelChanged = m_lastActiveChannel != CChatManager.GetInstance().ActiveChannel;
        bool isPrivateTargetChanged = m_lastPrivateTargetID != CChatManager.GetInstance().PrivateTargetID;
        bool isWorldChannelChanged = m_lastWorldChannel != CChatManager.GetInstance().GetWorldChannel();
        // A change to any of the three starts a fresh chat list. The world channel name is
        // compared as well because switching world channels keeps ActiveChannel the same.
        if (isChannelChanged || isPrivateTargetChanged || isWorldChannelChanged)
        {
            m_lastActiveChannel = CChatManager.GetInstance().ActiveChannel;
            m_lastPrivateTargetID = CChatManager.GetInstance().PrivateTargetID;
            m_lastWorldChannel = CChatManager.GetInstance().GetWorldChannel();

            if (isWorldChannelChanged)
                m_ChannelName.text = m_lastWorldChannel;

            // Only a new private target needs the input reset, which shows the private input with
            // its @name prefix.
            if (isPrivateTargetChanged)
                _ResetInputContent();
            
            //语音播放停止
            CYunvaSDK.GetInstance().StopPlay();
            // Playback is stopped and the list emptied before the new channel's messages are
            // added.
            m_ChatContent.DeleteAll();

            CChatGroup group = CChatManager.GetInstance().GetChatGroup(m_lastActiveChannel);
            // Setting the version to the group's current ref index makes _UpdateChatContent take
            // its one-message-per-frame path from index 0; a missing group gives -1, and then
            // nothing is drawn.
            m_uiChatRefVersion = (null != group) ? group.GetRefIndex() : -1;
            m_uiChatLabor = 0;
            m_uiRefreshEnd = false;
            // Makes the view jump to the bottom once the whole group has been added.
            m_uiFirstRefreshEnd = true;
        }
        // Refreshed every frame; the text template takes one argument, the current channel number.
        m_ChannelNumber.text = string.Format(CTextHelp.GetInstance().GetText("channel_current_num"), CChatManager.GetInstance().GetCurChannelNum());

        CChatManager.GetInstance().UpdateUserInfoOfChatData(CChatManager.GetInstance().ActiveChannel);
        
        /////// 聊天频道中内容的更新
        /////////
        _UpdateChatContent();
        
        // Other code can request a rebuild through this flag. It is cleared before the rebuild, so
        // a request made during the rebuild still triggers another rebuild on the next frame.
        if (CChatManager.GetInstance().IsNeedRefreshContactList)
        {
            CChatManager.GetInstance().IsNeedRefreshContactList = false;
            _UpdateContactList();
        }
        ///////// 语音输入标签的更新
        if (m_IsVoiceInputNow)
        {
            // Example: recording started at y = 200 and the pointer is now at y = 380. That is
            // 180, which is at least 150, so the tip switches to Stop and releasing now cancels
            // the upload (see OnVoiceStopProc). Moving back to within 150 restores the Start tip.
            // The tip is only set when it differs from the current one.
            float newInputYPositon = Input.mousePosition.y;
            float deltaDist = Mathf.Abs(newInputYPositon - m_VPosVoiceInputStart);

            enumVoiceInputTip tipType = m_VoiceInputTips.GetComponent<uiVoiceInputTips>().GetVoiceInputTipType();

            if (deltaDist >= c_SlideDistanceForCancelVoiceInput)
            {
                if (enumVoiceInputTip.enumVoiceInputTip_Stop != tipType)
                {
                    m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Stop);
                }
            }
            else
            {
                if (enumVoiceInputTip.enumVoiceInputTip_Start != tipType)
                {
                    m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Start);
                }
            }
        }

        // 更新最近联系人的未读消息显示信息
        {
            // The badge shows if any recent contact has at least one unread message. The loop
            // stops at the first one found, and SetActive is only called when the state changes.
            bool toBeActive = false;
            int icountOfRecentInteractive = CRecentInteractiveObj.GetRecentInteractiveCount();
            for (int i = 0; i < icountOfRecentInteractive; ++i)
            {
                long userID = CRecentInteractiveObj.GetRecentInteractiveID(i);
                if (CChatManager.GetInstance().GetUnreadChatCount(userID) > 0)
                {
                    toBeActive = true;
                    break;
                }
            }

            bool curActive = m_UnreadMessageSign.gameObject.activeSelf;
            if (curActive != toBeActive)
            {
                m_UnreadMessageSign.gameObject.SetActive(toBeActive);
            }
        }

        /////////  图片信息显示更新
        if (true == CChatManager.GetInstance().IsNeedShowImage)
        {
            CChatManager.GetInstance().IsNeedStopVoiceAni = true;
            CYunvaSDK.GetInstance().StopPlay();
            Texture2D chatImageTexture = CYunvaSDK.GetInstance().LoadImage(CChatManager.GetInstance().ChatImageIdentifier);

            if (null == chatImageTexture)
            {
                Texture2D loadingTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != loadingTexture)
                {
                    m_ChatImageContainer.mainTexture = loadingTexture;
                    float currSeconds = Time.timeSinceLevelLoad;
                    // The angle falls from 360 to 0 over each second, so the texture turns once
                    // per second. At t = 2.25 s the fraction is 0.25, giving 270 degrees.
                    currSeconds = 360.0f - 360.0f * (currSeconds - Mathf.Floor(currSeconds));
                    m_ChatImageContainer.transform.localEulerAngles = new Vector3(0.0f, 0.0f, currSeconds);
                    // The scale is set to the texture's pixel size; m_chat_image_container_scale
                    // restores the original once the real image arrives.
                    m_ChatImageContainer.transform.localScale = new Vector3(loadingTexture.width, loadingTexture.height, 1.0f);
                    m_ChatImageContainer.gameObject.SetActive(true); 
                }
                else
                {
                    // With no loading texture the container is still shown, with whatever texture
                    // it already had.
                    m_ChatImageContainer.gameObject.SetActive(true); 
                }

            }
            else
            {
                // The show-image flag is cleared only here, once the real image is in place.
                m_ChatImageContainer.mainTexture = chatImageTexture;
                m_ChatImageContainer.transform.localScale = m_chat_image_container_scale;
                m_ChatImageContainer.transform.localEulerAngles = Vector3.zero;
                CMiscHelp.SetObjectScale(m_ChatImageContainer.gameObject, chatImageTexture.width, chatImageTexture.height);
                m_ChatImageContainer.gameObject.SetActive(true);                
                CChatManager.GetInstance().IsNeedShowImage = false;
            }
        }

        // _SetPrivateName returns false while the target's user info is not known, so the flag
        // stays set and the name is retried next frame.
        if (CChatManager.GetInstance().IsPrivateTargetChanged)
        {
            if (_SetPrivateName())
            {
                CChatManager.GetInstance().IsPrivateTargetChanged = false;
            }
        }
        
        // Order matters: the active index is stopped, then the previous index, and play is applied
        // last. When stop and play are both requested for the same index, the animation ends up
        // playing.
        if (CChatManager.GetInstance().IsNeedStopVoiceAni)
        {
            CChatManager.GetInstance().IsNeedStopVoiceAni = false;
            _SetVoicePlayAniInternal(CChatManager.GetInstance().ActiveVoiceIndex, false);
        }

        if (CChatManager.GetInstance().IsVoiceIndexChanged)
        {
            CChatManager.GetInstance().IsVoiceIndexChanged = false;
            _SetVoicePlayAniInternal(CChatManager.GetInstance().LastAactiveVoiceIndex, false);
        }

        if (CChatManager.GetInstance().IsNeedPlayVoiceAni)
        {
            CChatManager.GetInstance().IsNeedPlayVoiceAni = false;
            _SetVoicePlayAniInternal(CChatManager.GetInstance().ActiveVoiceIndex, true);
        }

        // States are refreshed every CHAT_REFRESH_ONLINESTATE seconds of page time, and again
        // right after OnPageShow, which presets the timer.
        s_TimerForRefreshOnlineState += Time.deltaTime;
        if (s_TimerForRefreshOnlineState >= Common.CHAT_REFRESH_ONLINESTATE)
        {
            s_TimerForRefreshOnlineState = 0.0f;
            CRecentInteractiveObj.RefreshOnlineState();
        }

        // The MsgNum box is shown only while the Public selection label is active.
        if (m_multiHorn != null)
        {
            if (m_SelectedPic[(int)enumChatChannel.enumChatChannel_Public].gameObject.activeSelf)
            {
                CMiscHelp.SetActive(m_multiHorn, true);
            }
            else
            {
                CMiscHelp.SetActive(m_multiHorn, false);
            }
        }
        // The red-bag button looks enabled only while Public or Guild is selected; OnClkRedbag
        // reads m_RedBag[0] to decide what a click does.
        if (m_Package != null)
        {
            if (m_SelectedPic[(int)enumChatChannel.enumChatChannel_Public].gameObject.activeSelf ||
                m_SelectedPic[(int)enumChatChannel.enumChatChannel_Guild].gameObject.activeSelf)
            {
                CMiscHelp.SetActive(m_RedBag[0].gameObject, true);
                CMiscHelp.SetActive(m_RedBag[1].gameObject, false);
                CMiscHelp.SetActive(m_RedBagLabel[0].gameObject, false);
                CMiscHelp.SetActive(m_RedBagLabel[1].gameObject, true);
            }
            else
            {
                CMiscHelp.SetActive(m_RedBag[0].gameObject, false);
                CMiscHelp.SetActive(m_RedBag[1].gameObject, true);
                CMiscHelp.SetActive(m_RedBagLabel[0].gameObject, true);
                CMiscHelp.SetActive(m_RedBagLabel[1].gameObject, false);
            }
        }
    }

    /// <summary>
    /// Saves recent contacts and stops playback when the page goes inactive; the next Update that
    /// runs consumes the animation stop flag.
    /// </summary>
    void OnDisable()
    {
        CRecentInteractiveObj.SaveRecentInteractive();
        CYunvaSDK.GetInstance().StopPlay();
        CMiscHelp.SetActive(m_ChatImageContainer, false);
        CChatManager.GetInstance().IsNeedStopVoiceAni = true;
    }

    /// <summary>
    /// Hides the viewer and destroys the texture it showed.
    /// </summary>
    private void OnHideChatImageProc()
    {
        m_ChatImageContainer.gameObject.SetActive(false);

        if (null != m_ChatImageContainer.mainTexture)
        {
            CMiscHelp.Destroy(m_ChatImageContainer.mainTexture);
            m_ChatImageContainer.mainTexture = null;
        }
    }

    /// <summary>
    /// Switches the send button between its two looks. For the non-private input only, it also
    /// re-anchors the label according to how many single-line widths the drawn text takes.
    /// </summary>
    private void OnTextInputChanged(string text)
    {
        // Non-empty text shows m_SendOrPic[0] and m_SendLabel[1]; empty text shows the other pair.
        bool needShowSender = string.IsNullOrEmpty(text) ? false : true;
        m_SendOrPic[0].gameObject.SetActive(needShowSender);
        m_SendOrPic[1].gameObject.SetActive(!needShowSender);
        CMiscHelp.SetActive(m_SendLabel[0].gameObject, !needShowSender);
        CMiscHelp.SetActive(m_SendLabel[1].gameObject, needShowSender);

        //////////根据编辑的内容调整编辑区的标签位置

        if ((null != m_ActiveInputContent) && (m_ActiveInputContent.transform.parent.gameObject.Equals(m_InputContent[1])))
        {
            // Width is measured from the dynamic font's glyphs. The characters are requested into
            // the font texture first so that GetCharacterInfo has data for them.
            Font activeFont = m_ActiveInputContent.font.dynamicFont;
            int fontSize = m_ActiveInputContent.font.dynamicFontSize;

            // 字体英文区分大小写
            activeFont.RequestCharactersInTexture(text, fontSize, FontStyle.Normal);

            CharacterInfo rChInfo;
            // Sum of each character's advance at the label's font size.
            float fTextDrawWidth = 0.0f;
            for (int i = 0; i < text.Length; ++i)
            {
                activeFont.GetCharacterInfo(text[i], out rChInfo, fontSize);
                fTextDrawWidth += rChInfo.advance;
            }

            // One line's width is taken as fontSize times the label's x scale. Example: font size
            // 20 and scale 10 give 200. Text 150 wide keeps the Left pivot, text 250 wide gets
            // BottomLeft, and text 450 wide (over 400) gets TopLeft.
            float fMaxDrawWidth = fontSize * m_ActiveInputContent.transform.localScale.x;
            if (fTextDrawWidth > fMaxDrawWidth)
            {
                if (fTextDrawWidth > fMaxDrawWidth * 2)
                {
                    if (UIWidget.Pivot.TopLeft != m_ActiveInputContent.pivot)
                    {
                        m_ActiveInputContent.pivot = UIWidget.Pivot.TopLeft;
                    }
                }
                else
                {
                    if (UIWidget.Pivot.BottomLeft != m_ActiveInputContent.pivot)
                    {
                        m_ActiveInputContent.pivot = UIWidget.Pivot.BottomLeft;
                    }
                }
            }
            else
            {
                if (UIWidget.Pivot.Left != m_ActiveInputContent.pivot)
                {
                    m_ActiveInputContent.pivot = UIWidget.Pivot.Left;

                    // Going back to a single line also puts the label back at y = 0.
                    Vector3 InputPosition = m_ActiveInputContent.transform.localPosition;
                    m_ActiveInputContent.transform.localPosition = new Vector3(InputPosition.x, 0.0f, InputPosition.z);
                }
            }
        }
    }

    private void AdjustInputLabelPos(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        UILabel label = CMiscHelp.GetChildComponent<UILabel>(go.transform, "label");

        if (null == label)
        {
            return;
        }
    }

    /// <summary>
    /// Rebuilds the contact tab. This pairs with the server request that _UpdateContactList sends
    /// when the friend list is empty.
    /// </summary>
    void OnFriendListInitialized()
    {
        _UpdateContactList();
    }

    /// <summary>
    /// Rebuilds the contact tab; the guild branch of _UpdateContactList returns early while guild
    /// data is missing.
    /// </summary>
    void OnGuildMemberListInitialized()
    {
        _UpdateContactList();
    }

    /// <summary>
    /// Prepares the page each time it is shown. It hides the avatar outside the waiting room and
    /// marriage levels, picks and forces the starting channel, selects a contact tab, refreshes the
    /// send button and schedules an immediate online-state refresh.
    /// </summary>
    void OnPageShow()
    {
        // 入口页处理
        // Avatar visibility is saved so OnPageHide can restore it, in the marriage level too.
        m_oldShowAvatar = shopModel.GetInstance().IfAvatarEnable();
        // 以下场景页不需要关闭主角特效
        // In the waiting room and marriage levels the avatar is left as it is.
        if (!CLevelManager.GetInstance().IsLevel("waitingroom") && !CLevelManager.GetInstance().IsLevel("marriage"))
        {
            CMiscHelp.SetAvatarVisible(false);
        }

        Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();

        if (null != cam)
        {
            cam.gameObject.SendMessage("ShowUIScene", true, SendMessageOptions.DontRequireReceiver);
        }

        // The starting channel is the current one if it is valid, else the default. A guild caller
        // page overrides it with Guild when the player is in a guild, and the speaker-box caller
        // overrides it with Public.
        enumChatChannel currChannel = CChatManager.GetInstance().ActiveChannel;
        if (enumChatChannel.enumChatChannel_Count == currChannel || !CChatManager.GetInstance().IsValidChannel())
        {
            currChannel = CChatManager.GetDefaultChannel();
        }

        enumPersonPage callerPage = CChatManager.GetInstance().CallerPage;
        if (enumPersonPage.PersonPage_Guild == callerPage && CGuildManager.GetInstance().IsAlreayInGuild())
        {
            currChannel = enumChatChannel.enumChatChannel_Guild;
        }
        if (enumPersonPage.PersonPage_SpeakerBox == callerPage)
        {
            currChannel = enumChatChannel.enumChatChannel_Public;
        }

        CChatManager.GetInstance().SwitchChannelForced(currChannel);

        // The red-bag tab is never restored on show; it falls back to Friend, as Count does.
        enumChatContactLabel contactLabel = CChatManager.GetInstance().ActiveContactLabel;
        if (enumChatContactLabel.enumChatContactLabel_Count == contactLabel
            || enumChatContactLabel.enumChatContactLabel_Redbag == contactLabel)
        {
            contactLabel = enumChatContactLabel.enumChatContactLabel_Friend;
        }
        _ContactLabelSelectedChanged(contactLabel);

        // 保持页面切换时，编辑框名称能够得到及时更新
        if (null != m_ActiveInputContent)
        {
            OnTextInputChanged(m_ActiveInputContent.text);
        }
        else
        {
            OnTextInputChanged("");
        }
        // Set after _ContactLabelSelectedChanged, so the next Update sees a mismatch and rebuilds
        // the contact list.
        m_lastActiveContactLabel = enumChatContactLabel.enumChatContactLabel_Count;
        // Reaching the threshold makes the next Update refresh online states right away.
        s_TimerForRefreshOnlineState = Common.CHAT_REFRESH_ONLINESTATE;
        HandlePublicChanelInUserguide(currChannel);
        CRedBagManager.GetInstance().RequestGetMyGuildInfo();
    }

    /// <summary>
    /// Clears the caller page and restores the avatar visibility saved by OnPageShow, except in the
    /// waiting room, and only when the main role's Hide property is not 1.
    /// </summary>
    void OnPageHide()
    {
        // 入口页处理
        CChatManager.GetInstance().CallerPage = enumPersonPage.PersonPage_MaxVal;

        Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();

        if (null != cam)
        {
            cam.gameObject.SendMessage("ShowUIScene", true, SendMessageOptions.DontRequireReceiver);
        }

        if (CLevelManager.GetInstance().IsLevel("marriage"))
        {
            if (IHelp.GetMainRole().GetNetProperty().GetInt("Hide", 0) != 1)
                CMiscHelp.SetAvatarVisible(m_oldShowAvatar);
        }
        else if (!CLevelManager.GetInstance().IsLevel("waitingroom") &&
                    IHelp.GetMainRole().GetNetProperty().GetInt("Hide", 0) != 1)
        {
            CMiscHelp.SetAvatarVisible(m_oldShowAvatar);
        }
    }

    /// <summary>
    /// Hides the chat page. In the waiting room or marriage level it shows their UI again, and
    /// while the user guide is running (CheckOver is false) it resets the active channel to the
    /// default.
    /// </summary>
    void OnClkClosePage()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Chat);
		
        if (CLevelManager.GetInstance().IsLevel("waitingroom")||CLevelManager.GetInstance().IsLevel("marriage"))
		{
            WaitingRoomHelper.SetMarryRoomUIVisible(true);
            WaitingRoomHelper.SetWaitingRoomUIVisible(true);
            WaitingRoomHelper.IsShowCurrentUI = true;
		}
        if (null != UserGuideManager.Instance)
        {
            if (false == CUserGuideHelp.GetInstance().CheckOver())
            {
                CChatManager.GetInstance().ActiveChannel = CChatManager.GetDefaultChannel();
            }
        }
    }

    /// <summary>
    /// Toggles between text and voice input. An open emotion window is closed and unhooked first,
    /// because voice mode hides the emoticon button.
    /// </summary>
    void OnClkVoice()
    {
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Emotion))
        {
            CEmotionConfig.GetInstance().UnHook(ClickEmotionIcon);
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Emotion);      
        }

        _ChangeInputType((enumInputType.enumInputType_Text == s_CurrentInputType) ? enumInputType.enumInputType_Voice : enumInputType.enumInputType_Text);
    }

    private void CloseEmotionWnd()
    {
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Emotion))
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Emotion);
        }
    }

    /// <summary>
    /// Builds the channel pop-up, or hides it if it is already open. It offers Room, Guild, Private
    /// and World, minus those not allowed and minus the current channel, writes up to four choices
    /// into SelectionChannel and sets each button's icon.
    /// </summary>
    void OnClkChooseChannel()
    {
        /////处理当前聊天频道显示
        CloseEmotionWnd();
        if(null != m_CurChannelListWnd && m_CurChannelListWnd.gameObject.activeSelf == true)
        {
            m_CurChannelListWnd.gameObject.SetActive(false);
            return;
        }
        enumChatChannel currChannel = CChatManager.GetInstance().ActiveChannel;
        enumChatChannel[] channelArray = new enumChatChannel[(int)enumChatChannel.enumChatChannel_Count];
        channelArray[(int)enumChatChannel.enumChatChannel_Room] = enumChatChannel.enumChatChannel_Room;
        channelArray[(int)enumChatChannel.enumChatChannel_Guild] = enumChatChannel.enumChatChannel_Guild;
        channelArray[(int)enumChatChannel.enumChatChannel_Private] = enumChatChannel.enumChatChannel_Private;
        channelArray[(int)enumChatChannel.enumChatChannel_World] = enumChatChannel.enumChatChannel_World;
        // GuildChannelSign is true when the player is not in a guild, and userguideChannelSign is
        // true outside the waiting room and marriage levels. Guild needs a guild, and Room needs
        // one of those levels.
        bool GuildChannelSign = CGuildManager.GetInstance().IsAlreayInGuild() ? false : true;
        bool userguideChannelSign = ((CLevelManager.GetInstance().IsLevel("waitingroom"))
            || (CLevelManager.GetInstance().IsLevel("marriage")))
            ? false : true;
        // Example: with no guild and outside those levels, both flags are true, so pop-up 0 is
        // used with Room and Guild removed. In a guild inside the waiting room, neither flag is
        // true and pop-up 2 keeps all four.
        if (GuildChannelSign && userguideChannelSign)
        {
            m_CurChannelListWnd = m_ListChannel[0];
            channelArray[(int)enumChatChannel.enumChatChannel_Room] = enumChatChannel.enumChatChannel_Count;
            channelArray[(int)enumChatChannel.enumChatChannel_Guild] = enumChatChannel.enumChatChannel_Count;
        }
        else if (GuildChannelSign)
        {
            m_CurChannelListWnd = m_ListChannel[1];
            channelArray[(int)enumChatChannel.enumChatChannel_Guild] = enumChatChannel.enumChatChannel_Count;
        }
        else if (userguideChannelSign)
        {
            m_CurChannelListWnd = m_ListChannel[1];
            channelArray[(int)enumChatChannel.enumChatChannel_Room] = enumChatChannel.enumChatChannel_Count;
        }
        else
        {
            m_CurChannelListWnd = m_ListChannel[2];
        }

        // The current channel is never offered as a target.
        if (enumChatChannel.enumChatChannel_Count != currChannel)
        {
            channelArray[(int)currChannel] = enumChatChannel.enumChatChannel_Count;
        }
        // selectionIndex is the number of filled slots minus one; the bound keeps writes within
        // the four SelectionChannel entries.
        int selectionIndex = -1;
		for (int i = 0; selectionIndex < 3 && i < (int)enumChatChannel.enumChatChannel_Count; ++i) 
		{
			if(enumChatChannel.enumChatChannel_Count != channelArray[i])
			{
				SelectionChannel[++selectionIndex] = channelArray[i];				
			}
		}
		// Each button shows the icon child that matches its channel value.
		_SetSelectionSprite ("btn_Selection1/Background", SelectionChannel [0]);
		_SetSelectionSprite ("btn_Selection2/Background", SelectionChannel [1]);
		_SetSelectionSprite ("btn_Selection3/Background", SelectionChannel [2]);
		_SetSelectionSprite ("btn_Selection4/Background", SelectionChannel [3]);
        if (null != m_CurChannelListWnd)
        {
            m_CurChannelListWnd.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Maps the pressed button's name to its SelectionChannel slot and switches to that channel.
    /// Any other name leaves destChannel at Count, and then only the send button state is
    /// refreshed.
    /// </summary>
    void OnClkChangeChannel(GameObject destBtn)
    {
        if (null == destBtn)
        {
            return;
        }

        enumChatChannel destChannel = enumChatChannel.enumChatChannel_Count;

        string compareStr = destBtn.name;
        switch (compareStr)
        {
            case "btn_Selection1":
                {
                    destChannel = SelectionChannel[0];
                } break;
            case "btn_Selection2":
                {
                    destChannel = SelectionChannel[1];
                } break;
            case "btn_Selection3":
                {
                    destChannel = SelectionChannel[2];
                } break;
            case "btn_Selection4":
                {
                    destChannel = SelectionChannel[3];
                } break;
                
            default: 
                {

                } break;
        }
        
        if (enumChatChannel.enumChatChannel_Count != destChannel)
        {
            _ChangeChannel(destChannel);
        }
        if (null != m_ActiveInputContent)
        {
            OnTextInputChanged(m_ActiveInputContent.text);
        }
    }

    private void HandlePublicChanelInUserguide(enumChatChannel destChannel)
    {
    }

    /// <summary>
    /// Switches channel on request from outside the page. m_lastActiveChannel is synced first, then
    /// a tab is selected (Count falls back to Friend), and finally the channel is changed and the
    /// send button refreshed.
    /// </summary>
    void OnChangeChannelExternal(enumChatChannel channel)
    {
        m_lastActiveChannel = CChatManager.GetInstance().ActiveChannel;

        enumChatContactLabel contactLabel = CChatManager.GetInstance().ActiveContactLabel;
        if (enumChatContactLabel.enumChatContactLabel_Count == contactLabel)
        {
            contactLabel = enumChatContactLabel.enumChatContactLabel_Friend;
        }
        _ContactLabelSelectedChanged(contactLabel);

        _ChangeChannel(channel);
        if (null != m_ActiveInputContent)
        {
            OnTextInputChanged(m_ActiveInputContent.text);
        }
        else
        {
            OnTextInputChanged("");
        }
    }

    /// <summary>
    /// Starts recording on press in voice mode; in the private channel it needs a valid private
    /// target. The record tag is the channel's int value, followed by "|" and the target ID in
    /// private chat, for example "&lt;channel&gt;|12345".
    /// </summary>
    void OnVoiceStartProc()
    {
        if (enumInputType.enumInputType_Voice != s_CurrentInputType)
        {
            return;
        }

        if (enumChatChannel.enumChatChannel_Private == CChatManager.GetInstance().ActiveChannel
            && !CChatManager.GetInstance().IsValidPrivateTarget())
        {
            return;
        }

        m_InputBG[0].gameObject.SetActive(false);
        m_StartVoiceInput.gameObject.SetActive(true);

        m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Start);
        m_IsVoiceInputNow = true;

        // Reference y for Update's cancel-slide check.
        m_VPosVoiceInputStart = Input.mousePosition.y;

        int channel = (int)CChatManager.GetInstance().ActiveChannel;
        string userInfo = channel.ToString();
        if (enumChatChannel.enumChatChannel_Private == CChatManager.GetInstance().ActiveChannel)
        {
            userInfo = userInfo + '|' + CChatManager.GetInstance().PrivateTargetID.ToString();
        }

        CYunvaSDK.GetInstance().StartRecord(userInfo);

        Debug.Log("OnVoiceStartProc");
    }

    /// <summary>
    /// Ends recording on release, and the tip shown at that moment decides the outcome. Start means
    /// upload (SetbUpLoadAudio(true)); anything else, such as Stop after sliding 150 pixels,
    /// discards the recording. StopRecord runs in both cases.
    /// </summary>
    void OnVoiceStopProc()
    {
        if (enumInputType.enumInputType_Voice != s_CurrentInputType)
        {
            return;
        }

        m_InputBG[0].gameObject.SetActive(true);
        m_StartVoiceInput.gameObject.SetActive(false);

        // The tip type has to be read before the next line resets it to Count.
        enumVoiceInputTip VoiceInputTipValue = m_VoiceInputTips.GetComponent<uiVoiceInputTips>().GetVoiceInputTipType();
        m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Count);
        m_IsVoiceInputNow = false;
        m_VPosVoiceInputStart = 0.0f;

        if (VoiceInputTipValue == enumVoiceInputTip.enumVoiceInputTip_Start)
        {
            CChatManager.GetInstance().SetbUpLoadAudio(true);
            CYunvaSDK.GetInstance().StopRecord();
            Debug.Log("OnVoiceStopProc");

        }
        else
        {
            CChatManager.GetInstance().SetbUpLoadAudio(false);
            CYunvaSDK.GetInstance().StopRecord();
        }
    }

    /// <summary>
    /// Toggles the emotion page as a child of the chat page; ClickEmotionIcon is hooked while the
    /// page is open and unhooked when it closes.
    /// </summary>
    void OnClkEmoticon()
    {
        if (enumPersonPage.PersonPage_Emotion == CWndController.GetInstance().ActivePage)
        {
            CEmotionConfig.GetInstance().UnHook(ClickEmotionIcon);
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Emotion);
        }
        else
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Emotion, enumPersonPage.PersonPage_Chat);
            CEmotionConfig.GetInstance().Hook(ClickEmotionIcon);
        }
    }

    /// <summary>
    /// Appends the parsed emotion text for the clicked icon, using the main role's mbship_lv. An
    /// empty result or no active input means nothing is appended.
    /// </summary>
    private void ClickEmotionIcon(string emotion_button)
    {
        string emotion = CEmotionConfig.GetInstance().GetEmotionParseName(emotion_button,
                                                        IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0));

        if (string.IsNullOrEmpty(emotion))
        {
            return;
        }

        if (m_ActiveInputContent == null)
        {
            return;
        }

        if (CChatManager.GetInstance().ActiveChannel == enumChatChannel.enumChatChannel_Public
            || CChatManager.GetInstance().ActiveChannel == enumChatChannel.enumChatChannel_World)
        {
            // Public and World allow at most 35 characters. With a 5-character emotion, text of
            // length 31 is rejected (31 > 30), while text of length 30 is accepted and reaches 35.
            if (m_ActiveInputContent.text.Length > c_MaxCharCountOfOneMessage - emotion.Length)
            {
                return;
            }
        }

        m_ActiveInputContent.text += emotion;
        OnTextInputChanged(m_ActiveInputContent.text);
    }

    /// <summary>
    /// m_RedBag[0] is active only while Public or Guild is selected, as set in Update. A guild send
    /// needs a guild above level 3 with more than 10 members: level 4 with 11 members opens the
    /// send page, while level 3 shows a hint. Public sets IsSendRedbagType to true.
    /// </summary>
    void OnClkRedbag(GameObject obj)
    {
        if(m_RedBag[0].gameObject.activeSelf)
        {
            if (m_SelectedPic[(int)enumChatChannel.enumChatChannel_Guild].gameObject.activeSelf)
            {
                
                CRedBagManager.GetInstance().IsSendRedbagType = false;
                // Guild info is looked up by the main role's GuildId; without it the click does
                // nothing.
                GuildBaseInfo guild = CRedBagManager.GetInstance().GetGuildBaseInfoByID(IHelp.GetMainRole().GetNetProperty().GetInt("GuildId", 0));
                if (guild == null)
                {
                    return;
                }
                if (guild.GuildLV > 3 && guild.GuildCurNum > 10)
                {
                    CRedBagManager.GetInstance().IsSendRedbagType = false;
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagSend);
                }
                else
                {
                    string msString = CTextHelp.GetInstance().GetText("guild_level_and_member");
                    CMsgManager.GetInstance().PushHintUseTextHelp(msString, true);
                }
            }
            else
            {
                CRedBagManager.GetInstance().IsSendRedbagType = true;
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RedbagSend);
            }
        }
        else
        {
            string msString = CTextHelp.GetInstance().GetText("public_and_guid");
            CMsgManager.GetInstance().PushHintUseTextHelp(msString, true);
        }
    }
    /// <summary>
    /// Handles both the send and the picture buttons. Send rejects empty text and sends faster than
    /// c_ChatCDTime, routes /GM lines as a packet, filters sensitive words, then sends per channel.
    /// Room, Private and Guild clear the input here, while Public and World hand off to confirm
    /// callbacks that clear it themselves.
    /// </summary>
    void OnClkSend(GameObject obj)
    {
        CloseEmotionWnd();
        
        // This check applies on every channel.
        if (!CChatManager.GetInstance().IsValidPrivateTarget())
        {
            Debug.Log("uiChatManager IsValidPrivateTarget");
            return;
        }

        // When the active channel is silenced, this clears the input, so the empty-text check
        // below stops the send with the empty hint.
        _SilenceProcess();
        string objName = obj.name;

        if (objName == "btn_Send")
        {
            string finalInputContent = m_ActiveInputContent.text;
            if (null == m_ActiveInputContent
                || string.IsNullOrEmpty(finalInputContent))
            {
                string hintMessage = CTextHelp.GetInstance().GetText("chat_content_is_empty_tip");
                CMsgManager.GetInstance().PushHintUseTextHelp(hintMessage, true);
                return;
            }

            // Example: a send 0.6 s after the previous one fails the 1.0 s check. The timer is
            // reset by any send that gets past this check, even if a later check stops it.
            if (s_TimeFromLastSend < c_ChatCDTime)
            {
                string hintMessage = CTextHelp.GetInstance().GetText("chat_send_too_fast_tip");
                CMsgManager.GetInstance().PushHintUseTextHelp(hintMessage, true);
                return;
            }

            s_TimeFromLastSend = 0.0f;

            // Content longer than 3 characters whose first three are /GM, in any case, is pushed
            // as a packet of code, user ID, name and text, and nothing else happens; the input is
            // not cleared.
            if (finalInputContent.Length > 3 && finalInputContent.Substring(0, 3).ToUpper().Equals("/GM"))
            {
                CDataArray dataarray = new CDataArray();
                dataarray.Push(1022);
                dataarray.Push(IHelp.GetMainRole().GetUserId());
                dataarray.Push(IHelp.GetMainRole().GetName());
                dataarray.Push(m_ActiveInputContent.text);
                dataarray.Flush();
                return;
            }

            enumChatChannel currChannel = CChatManager.GetInstance().ActiveChannel;

            //Process for Sensitive ward here.
            finalInputContent = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(finalInputContent);

            Debug.Log("uiChatManager : " + currChannel.ToString() + ", finalInputContent : " + finalInputContent);

            // Room, Private and Guild send the filtered text; the Public and World confirm
            // handlers re-read the input text and check it themselves.
            switch (currChannel)
            {
                case enumChatChannel.enumChatChannel_Public:
                    {
                        CDataArray inputData = new CDataArray();

                        // Text that is not a number counts as 1 here, so the parse below shows its hint.
                        if (m_MessageNumInput == null || CMiscHelp.ToInt(m_MessageNumInput.text, 1) <= 0)
                        {
                            return;
                        }

                        // A null text resets the count to "1" and stops. Otherwise the trimmed
                        // text must parse and be at most 1000; if not, a hint is shown and the
                        // count reset.
                        switch (m_MessageNumInput.text)
                        {
                            case null:
                                {
                                    m_MessageNumInput.text = "1";
                                    return;
                                }
                            default:
                                {
                                    try
                                    {
                                        m_MessageNum = int.Parse(m_MessageNumInput.text.Trim());
                                    }
                                    catch
                                    {
                                        // A hint window is created for each error, and its
                                        // uiMessageHint shows the NumError text.
                                        GameObject tempObject = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_MessageHint);

                                        uiMessageHint hint = (null != tempObject) ? tempObject.GetComponent<uiMessageHint>() : null;

                                        string strNumError = CTextHelp.GetInstance().GetText("NumError");

                                        hint.Init(strNumError);

                                        m_MessageNumInput.text = "1";
                                        return;
                                    }

                                    if (m_MessageNum > 1000)
                                    {
                                        GameObject tempObject = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_MessageHint);

                                        uiMessageHint hint = (null != tempObject) ? tempObject.GetComponent<uiMessageHint>() : null;

                                        string strNumOutOfRange = CTextHelp.GetInstance().GetText("NumOutOfRange");

                                        hint.Init(strNumOutOfRange);

                                        m_MessageNumInput.text = "1";
                                        return;
                                    }

                                    // If the stock of prop 20001 covers the count, the message is
                                    // sent at once; otherwise the user confirms a cost prompt
                                    // first. Example: a count of 5 with 3 in stock goes through
                                    // the prompt. The second pushed value is the count that
                                    // OnSendPublicChatConfirm reads.
                                    if (CPropManager.GetInstance().GetPropAmount(20001) >= m_MessageNum)
                                    {
                                        inputData.Push(0);                                      // 0: input content is sensitive, 1 shouldn't be
                                        inputData.Push(m_MessageNum);                           // Number
                                        OnSendPublicChatConfirm(true, inputData);
                                    }
                                    else
                                    {
                                        inputData.Push(0);                                      // 0: input content is sensitive, 1 shouldn't be
                                        inputData.Push(m_MessageNum);                           // Number
                                        string strPSCost = CTextHelp.GetInstance().GetText("chat_public_cost_tip");

                                        CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_AcceptCancel, strPSCost, OnSendPublicChatConfirm, inputData);
                                    }

                                } break;
                        }



                    } return;

                case enumChatChannel.enumChatChannel_Room:
                    {
                        CChatManager.GetInstance().SendSceneChatMsg(finalInputContent);
                    } break;

                case enumChatChannel.enumChatChannel_Private:
                    {
                        // A private message cannot target the sender, and the target must have
                        // cached user info with a name.
                        long targetUserId = CChatManager.GetInstance().PrivateTargetID;
                        long selfUserID = IHelp.GetMainRole().GetUserId();
                        if (targetUserId == selfUserID)
                        {
                            CMiscHelp.ShowMessageHint("chat_conversation_target_cant_self", true);
                            return;
                        }
                        CChatUserInfo userInfo = CChatManager.GetInstance().GetChatUser(targetUserId);
                        if (null == userInfo || string.IsNullOrEmpty(userInfo.UserName))
                        {
                            CMiscHelp.ShowMessageHint("chat_conversation_target_invalid_tip", true);
                            return;
                        }

                        // Private and guild text go through SendChatMessage with the target ID or
                        // guild channel ID, a kind string and the TEXT type.
                        CChatManager.GetInstance().SendChatMessage(targetUserId.ToString(), "personal", "TEXT", finalInputContent, "");
                    } break;

                case enumChatChannel.enumChatChannel_Guild:
                    {
                        CChatManager.GetInstance().SendChatMessage(CChatHelper.GetGuildChannelId(), "guild", "TEXT", finalInputContent, "");
                    } break;

                case enumChatChannel.enumChatChannel_World:
                    {
                        CDataArray inputData = new CDataArray();

                        // With at least one of prop 20002 the world message is sent at once;
                        // otherwise it goes after a confirm prompt.
                        if (CPropManager.GetInstance().GetPropAmount(20002) > 0)
                        {
                            inputData.Push(0);                                  // 0: input content is sensitive, 1 shouldn't be
                            OnSendWorldChatConfirm(true, inputData);
                        }
                        else
                        {
                            inputData.Push(0);                                  // 0: input content is sensitive, 1 shouldn't be
                            string strWorldSpeakerCost = CTextHelp.GetInstance().GetText("chat_world_cost_tip");

                            CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_AcceptCancel, strWorldSpeakerCost, OnSendWorldChatConfirm, inputData);
                        }
                    } return;

                default: return;
            }

            // Only Room, Private and Guild reach this line.
            m_ActiveInputContent.text = "";
        }
        else if (objName == "btn_Picture")
        {
            // Picture is allowed only when image messages are enabled. Input switches back to
            // text, and only Room, Guild and Private open the photo library; Public and World show
            // their own hints.
            if (false == CChatManager.IsChatMessageEnabled(enumChatMessageType.enumChatMessageType_Image, true))
            {
                return;
            }

            _ChangeInputType(enumInputType.enumInputType_Text);

            enumChatChannel currChannel = CChatManager.GetInstance().ActiveChannel;

            switch (currChannel)
            {
                case enumChatChannel.enumChatChannel_Room:
                case enumChatChannel.enumChatChannel_Guild:
                case enumChatChannel.enumChatChannel_Private:
                    {
                        CYunvaSDK.OpenPhotoLib(OnImageDone);
                    } break;
                default:
                    {
                        if (enumChatChannel.enumChatChannel_Public == currChannel)
                        {
                            CMiscHelp.ShowMessageHint("chat_cant_send_image_in_public", true);
                        }

                        if (enumChatChannel.enumChatChannel_World == currChannel)
                        {
                            CMiscHelp.ShowMessageHint("chat_cant_send_image_in_world", true);
                        }
                    } break;

            }
        }
        else
        {
            // Any other button name just clears the input.
            m_ActiveInputContent.text = "";
        }        
    }

    /// <summary>
    /// Uploads the picked image tagged "IMAGE|0|&lt;channel&gt;", with "|&lt;target ID&gt;"
    /// appended in private chat, using the channel that is active when the picker returns.
    /// </summary>
    void OnImageDone(string imagePath)
    {
        int channel = (int)CChatManager.GetInstance().ActiveChannel;
        string userInfo = "IMAGE|0|" + channel;

        Debug.Log("OnImageDone:" + imagePath);

        if (enumChatChannel.enumChatChannel_Private == CChatManager.GetInstance().ActiveChannel)
        {
            userInfo = userInfo + '|' + CChatManager.GetInstance().PrivateTargetID.ToString();
        }
        CYunvaSDK.GetInstance().UpLoad(imagePath, userInfo);
    }

    /// <summary>
    /// Runs directly or after the cost prompt, and a false result does nothing. If the text has
    /// sensitive words, the input is replaced by its filtered form with a hint and nothing is sent,
    /// so the user must press send again. Otherwise the text and count are pushed as a packet, and
    /// the input and count are reset.
    /// </summary>
    void OnSendPublicChatConfirm(bool result, CDataArray userData)
    {
        if (result)
        {
            bool inputSensitiveFlag = (0 != userData.GetInt(0, 0));

            if(inputSensitiveFlag == false || true == inputSensitiveFlag)
            {
                string inputContent = m_ActiveInputContent.text;
	            if (CSensitiveWordManager.GetInstance().IfExistSensitiveWord(inputContent))
	            {
	                CMiscHelp.ShowMessageHint("chat_public_has_sensitive_word", true);
					inputContent = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(inputContent);
					m_ActiveInputContent.text = inputContent;
					return;
				}
                // Count pushed by OnClkSend at index 1, defaulting to 1.
                int number = userData.GetInt(1, 1);
                CDataArray data = new CDataArray(); data.Push(1016);
                data.Push(inputContent);
                data.Push(number);
                data.Flush();
                m_ActiveInputContent.text = "";
                m_MessageNumInput.text = "1";

                Debug.Log("OnSendPublicChatConfirm");
                OnTextInputChanged("");
            }
        }
    }

    /// <summary>
    /// Same flow as the public confirm, without a count: sensitive text is filtered into the input
    /// and held back, while clean text is pushed as a packet and the input cleared.
    /// </summary>
    void OnSendWorldChatConfirm(bool result, CDataArray userData)
    {
        if (result)
        {
            bool inputSensitiveFlag = (0 != userData.GetInt(0, 0));

            if (inputSensitiveFlag == false || true == inputSensitiveFlag)
            {
                string inputContent = m_ActiveInputContent.text;
                if (CSensitiveWordManager.GetInstance().IfExistSensitiveWord(inputContent))
                {
                    CMiscHelp.ShowMessageHint("chat_world_has_sensitive_word", true);
                    inputContent = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(inputContent);
                    m_ActiveInputContent.text = inputContent;
                    return;
                }
                CDataArray data = new CDataArray(); data.Push(1021);
                data.Push(inputContent);
                data.Flush();
                m_ActiveInputContent.text = "";

                Debug.Log("OnSendWorldChatConfirm");
                OnTextInputChanged("");
            }
        }
    }

    /// <summary>
    /// Each tab button routes to _ContactLabelSelectedChanged, which ignores the tab already shown.
    /// </summary>
    void OnClkFriendLabel()
    {
        _ContactLabelSelectedChanged(enumChatContactLabel.enumChatContactLabel_Friend);
    }

    void OnClkConcernLabel()
    {
        _ContactLabelSelectedChanged(enumChatContactLabel.enumChatContactLabel_Concern);
    }

    void OnClkRecentLabel()
    {
        _ContactLabelSelectedChanged(enumChatContactLabel.enumChatContactLabel_Recently);
    }

    void OnClkGuildLabel()
    {
        _ContactLabelSelectedChanged(enumChatContactLabel.enumChatContactLabel_Guild);
    }

    void OnClkRedbagLabel()
    {
        _ContactLabelSelectedChanged(enumChatContactLabel.enumChatContactLabel_Redbag);
    }

    /// <summary>
    /// Closes the world channel number dialog without submitting.
    /// </summary>
    void OnClkHideChannelFrame()
    {
        m_ChannelSwitch.SetActive(false);
    }
    
    /// <summary>
    /// Opens the dialog prefilled with the current world channel name.
    /// </summary>
    void OnClkShowChannelFrame()
    {
        CloseEmotionWnd();
        m_ChannelSwitch.SetActive(true);
        m_ChannelInput.text = m_ChannelName.text;
    }

    /// <summary>
    /// Accepts only positive integers: "12" is pushed as a packet, while "0", "-3" or "abc" show
    /// channel_input_error. The dialog stays open, and the shown name changes once Update sees
    /// GetWorldChannel change.
    /// </summary>
    void OnSubmitChannel()
    {
        int targetChannel = 0;
        if (int.TryParse(m_ChannelInput.text, out targetChannel) && targetChannel > 0)
        {
            CDataArray data = new CDataArray();
            data.Push(949);
            data.Push(targetChannel);
            data.Flush();
        }
        else
        {
            CMiscHelp.ShowMessageHint("channel_input_error", true);
        }
    }

    /// <summary>
    /// Sets the active channel and its selection label, hides the channel pop-up, and shows the
    /// channel-number button only for World and the voice button for all but World and Public. It
    /// always ends in text input mode. World needs IsChannelEnabled; when that is refused the
    /// method returns before anything changes.
    /// </summary>
    private void _ChangeChannel(enumChatChannel channel)
    {
        HandlePublicChanelInUserguide(channel);

        if (enumChatChannel.enumChatChannel_World == channel)
        {
            if (false == CChatManager.IsChannelEnabled(enumChatChannel.enumChatChannel_World, true))
            {
                return;
            }
        }

        if (enumChatChannel.enumChatChannel_Count != channel)
        {
            CChatManager.GetInstance().ActiveChannel = channel;
            // Only the label at the channel's index stays active; null slots for channels without
            // a label are skipped.
            for (int i = 0; i < m_SelectedPic.Length; ++i)
            {
                if (m_SelectedPic[i] != null)
                {
                    if (i == (int)channel)
                    {
                        m_SelectedPic[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_SelectedPic[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        if (null != m_CurChannelListWnd)
        {
            m_CurChannelListWnd.gameObject.SetActive(false);
        }

        if (enumChatChannel.enumChatChannel_World == channel)
        {
            m_btnVioce.SetActive(false);
            m_btnChannel.SetActive(true);
        }
        else
        {
            m_btnVioce.SetActive(true);
            m_btnChannel.SetActive(false);
        }

        if (enumChatChannel.enumChatChannel_Public == channel)
        {
            m_btnVioce.SetActive(false);
            // When the public input is empty, it is filled from CChatManager.publicText, which is
            // then cleared so it is used once, and the label becomes the active input.
            if (m_InputLabel[1] != null && m_InputLabel[1].text == string.Empty)
            {
                m_InputLabel[1].text = CTextHelp.GetInstance().GetText("LoudSpeakDefaultValue", string.Empty);
                m_InputLabel[1].text = CChatManager.GetInstance().publicText;
                CChatManager.GetInstance().publicText = "";
                CUserGuideHelp.GetInstance().CheckOver();
                m_ActiveInputContent = m_InputLabel[1];
                if (null != m_ActiveInputContent)
                {
                    OnTextInputChanged(m_ActiveInputContent.text);
                }
            }
        }
        // This also runs _ResetInputContent, so the private or other input matching the new
        // channel is shown.
        _ChangeInputType(enumInputType.enumInputType_Text);
    }

    /// <summary>
    /// Changes the input mode when it differs from the current one. Any switch needs voice messages
    /// enabled, and voice is refused in Public. Voice hides the inputs and emoticon button and
    /// clears the text, while text restores them. For every non-voice destination, even an
    /// unchanged one, the input content is reset.
    /// </summary>
    private void _ChangeInputType(enumInputType destType)
    {
        if (s_CurrentInputType != destType)
        {
            if (false == CChatManager.IsChatMessageEnabled(enumChatMessageType.enumChatMessageType_Voice, true))
            {
                return;
            }
            enumChatChannel selectedChannel = CChatManager.GetInstance().ActiveChannel;
            if(selectedChannel  == enumChatChannel.enumChatChannel_Public && destType == enumInputType.enumInputType_Voice)
            {
                CMiscHelp.ShowMessageHint("chat_cant_send_voice_in_public", true);
                return;
            }
            s_CurrentInputType = destType;

            if (enumInputType.enumInputType_Voice == destType)
            {
                m_InputType[(int)enumInputType.enumInputType_Voice].gameObject.SetActive(false);
                m_InputType[(int)enumInputType.enumInputType_Text].gameObject.SetActive(true);

                m_InputBG[0].gameObject.SetActive(true);
                m_InputBG[1].gameObject.SetActive(false);

                m_BtnEmoticon.gameObject.SetActive(false);

                m_InputContent[0].gameObject.SetActive(false);
                m_InputContent[1].gameObject.SetActive(false);

                Debug.Log("_ChangeInputType");

                if (null != m_ActiveInputContent)
                {
                    m_ActiveInputContent.text = "";
                }
                OnTextInputChanged("");
            }
            else
            {
                if (enumInputType.enumInputType_Text == destType)
                {
                    m_InputType[(int)enumInputType.enumInputType_Voice].gameObject.SetActive(true);
                    m_InputType[(int)enumInputType.enumInputType_Text].gameObject.SetActive(false);

                    m_InputBG[0].gameObject.SetActive(false);
                    m_InputBG[1].gameObject.SetActive(true);
                    m_BtnEmoticon.gameObject.SetActive(true);
                }
            }
        }

        if (enumInputType.enumInputType_Voice != destType)
        {
            _ResetInputContent();
        }
    }

    /// <summary>
    /// Shows the private input in the private channel and the other input elsewhere, and points
    /// m_ActiveInputContent at its label; in the private case it also writes the target name.
    /// </summary>
    private void _ResetInputContent()
    {
        /////处理聊天频道
        if (enumChatChannel.enumChatChannel_Private == CChatManager.GetInstance().ActiveChannel)
        {
            m_InputContent[0].gameObject.SetActive(true);
            m_InputContent[1].gameObject.SetActive(false);
            m_ActiveInputContent = m_InputLabel[0];
            m_InputLabel[0].gameObject.SetActive(true);
            m_InputLabel[1].gameObject.SetActive(false);
            _SetPrivateName();
        }
        else
        {
            m_InputContent[0].gameObject.SetActive(false);
            m_InputContent[1].gameObject.SetActive(true);
            m_ActiveInputContent = m_InputLabel[1];
            m_InputLabel[0].gameObject.SetActive(false);
            m_InputLabel[1].gameObject.SetActive(true);
        }
    }

    private bool _SetPrivateName()
    {
        CChatUserInfo userInfo = CChatManager.GetInstance().GetChatUser(CChatManager.GetInstance().PrivateTargetID);

        if (null != userInfo)
        {
            m_PrivateName.text = "@" + userInfo.UserName + ": ";
            m_PrivateName.color = CMiscHelp.GetRoleNameColor(userInfo.MemberLevel, userInfo.SenderID, userInfo.UserSex);
            float ncSize = CFontHelp.GetDrawPixelWidth(m_PrivateName);

            Vector3 inputPosition = m_ActiveInputContent.transform.localPosition;
            inputPosition.x = m_PrivateName.transform.localPosition.x + ncSize + 1.0f;
            m_ActiveInputContent.transform.localPosition = inputPosition;

            return true;
        }

        m_PrivateName.text = "";
        return false;
    }

    /// <summary>
    /// Acts only when the tab differs from m_lastActiveContactLabel. It stores the tab on
    /// CChatManager and clears the contact list, and Update then sees the change and rebuilds the
    /// list.
    /// </summary>
    private void _ContactLabelSelectedChanged(enumChatContactLabel label)
    {
        if (label != m_lastActiveContactLabel)
        {
            CChatManager.GetInstance().ActiveContactLabel = label;
            m_ContactList.DeleteAll();

            // Entering or leaving the red-bag tab changes which group _UpdateChatContent reads, so
            // the chat list is cleared and refilled from index 0.
            if (enumChatContactLabel.enumChatContactLabel_Redbag == m_lastActiveContactLabel
                || enumChatContactLabel.enumChatContactLabel_Redbag == CChatManager.GetInstance().ActiveContactLabel)
            {
                m_uiChatLabor = 0;
                m_uiRefreshEnd = false;
                m_uiFirstRefreshEnd = true;
                m_ChatContent.DeleteAll();
            }

            for (int i = 0, icount = m_ActiveState.Length; i < icount; ++i)
            {
                if ((int)label == i)
                {
                    m_ActiveState[i].gameObject.SetActive(true);
                    m_DisactiveState[i].gameObject.SetActive(false);
                }
                else
                {
                    m_ActiveState[i].gameObject.SetActive(false);
                    m_DisactiveState[i].gameObject.SetActive(true);
                }
            }

            // The guild tab's plain state and its collider are enabled only for a guild member
            // whose selected tab is not the guild tab, so a player outside a guild cannot click
            // it.
            bool bNeedDisplayGuildLabelHighlight = CGuildManager.GetInstance().IsAlreayInGuild();
            bNeedDisplayGuildLabelHighlight = bNeedDisplayGuildLabelHighlight && (false == (label == enumChatContactLabel.enumChatContactLabel_Guild));
            m_DisactiveState[(int)enumChatContactLabel.enumChatContactLabel_Guild].gameObject.SetActive(bNeedDisplayGuildLabelHighlight);
            m_BtnGuildLabel.GetComponent<BoxCollider>().enabled = bNeedDisplayGuildLabelHighlight;
            // The red-bag tab sits at one of two fixed local positions, depending on guild
            // membership.
            if (CGuildManager.GetInstance().IsAlreayInGuild())
                m_RedbagBtn.localPosition = new Vector3(367f, 286f, -1f);
            else
                m_RedbagBtn.localPosition = new Vector3(237.42f, 286f, -1f);
        }
    }

    /// <summary>
    /// Rebuilds s_ContactInfoList for the active tab and pushes it into the list view. Friend and
    /// Concern tabs with no entries request the server list and return. Guild returns, requesting
    /// base info, until guild data exists. Recently keeps its stored order unsorted, and Redbag
    /// hides m_Root instead.
    /// </summary>
    private void _UpdateContactList()
    {
        // Root is shown again here for every tab; the Redbag case hides it below.
        CMiscHelp.SetActive(m_Root.gameObject, true);
        if (null == s_ContactInfoList)
        {
            s_ContactInfoList = new List<ChatContactInfo>();
        }
        else
        {
            s_ContactInfoList.Clear();
        }

        enumChatContactLabel currContactLabel = CChatManager.GetInstance().ActiveContactLabel;

        switch (currContactLabel)
        {
            case enumChatContactLabel.enumChatContactLabel_Friend:
                {
                    int icount = CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Friend);
                    if (icount <= 0)
                    {
                        CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Friend);
                        return;
                    }
                    for (int i = 0; i < icount; ++i)
                    {
                        CFriendInfo info = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, i);
                        if (null != info)
                        {
                            CGuild guild = null;
                            // guild is always null here, so friend entries carry an empty guild
                            // name.
                            s_ContactInfoList.Add(new ChatContactInfo(info._photoHeadID,
                                                                        info._userID,
                                                                        info._name,
                                                                        info._sex,
                                                                        info._VipLevel,
                                                                        info._member_level,
                                                                        (null == guild)? "" : guild.Data.GuildName,
                                                                        CChatManager.GetInstance().GetUnreadChatCount(info._userID),
                                                                        info._OnlineState)
                                                    );
                        }
                    }
                    _SetContactListData(true);
                } break;
            case enumChatContactLabel.enumChatContactLabel_Concern:
                {
                    int icount = CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Focused);
                    if (icount <= 0)
                    {
                        CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Focused);
                        return;
                    }
                    for (int i = 0; i < icount; ++i)
                    {
                        CFriendInfo info = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Focused, i);
                        if (null != info)
                        {
                            // IDs from 900000 to 900500 inclusive are left out: 899999 and 900501
                            // are listed, but 900250 is not. The Recently tab applies the same
                            // range.
                            if (900000 > info._userID || 900500<info._userID)
                            {
                                CGuild guild = null;
                                s_ContactInfoList.Add(new ChatContactInfo(info._photoHeadID,
                                                                            info._userID,
                                                                            info._name,
                                                                            info._sex,
                                                                            info._VipLevel,
                                                                            info._member_level,
                                                                            (null == guild) ? "" : guild.Data.GuildName,
                                                                            CChatManager.GetInstance().GetUnreadChatCount(info._userID),
                                                                            info._OnlineState)
                                                        );
                            }
                        }
                    }
                    _SetContactListData(true);
                } break;
            case enumChatContactLabel.enumChatContactLabel_Recently:
                {
                    int icount = CRecentInteractiveObj.GetRecentInteractiveCount();

                    for (int i = 0; i < icount; ++i)
                    {
                        long userID = CRecentInteractiveObj.GetRecentInteractiveID(i);
                        CChatUserInfo userInfo = CChatManager.GetInstance().GetChatUser(userID);
                        if (null != userInfo)
                        {
                            if (900000 > userID || 900500 < userID)
                            {
                                // Recent entries are built from the sender ID alone.
                                s_ContactInfoList.Add(new ChatContactInfo(userInfo.SenderID));
                            }
                        }

                    }
                    _SetContactListData(false);

                } break;
            case enumChatContactLabel.enumChatContactLabel_Guild:
                {
                    bool bAlreadyInGuild = CGuildManager.GetInstance().IsAlreayInGuild();
                    if(false == bAlreadyInGuild)
                    {
                        return;
                    }

                    CGuild selfGuild = CGuildManager.GetInstance().GetSelfGuild();
                    if (null == selfGuild)
                    {
                        CGuildManager.GetInstance().RequestGuildBaseInfo();
                        return;
                    }

                    long selfUserID = IHelp.GetMainRole().GetUserId();
                    int icountOfMember = selfGuild.GetMemberCount();
                    for (int i = 0; i < icountOfMember; ++i)
                    {
                        CGuildRole info = selfGuild.GetGuildMemberByIndex(i);
                        if ((null != info) && (null != info.Data))
                        {
                            // The player is left out of the guild tab, and IsOnline maps to
                            // InLobby or Offline.
                            if (selfUserID != info.Data.UserID)
                                s_ContactInfoList.Add(new ChatContactInfo(info.Data.PhotoID,
                                                                        info.Data.UserID,
                                                                        info.Data.Name,
                                                                        info.Data.Sex,
                                                                        info.Data.VipLevel,
                                                                        info.Data.MemberLevel,
                                                                        selfGuild.Data.GuildName,
                                                                        CChatManager.GetInstance().GetUnreadChatCount(info.Data.UserID),
                                                                        info.Data.IsOnline ? enumOnlineState.enumOnlineState_InLobby : enumOnlineState.enumOnlineState_Offline)
                                            );
                        }
                    }
                    _SetContactListData(true);
                } break;
            case enumChatContactLabel.enumChatContactLabel_Redbag:
                CMiscHelp.SetActive(m_Root.gameObject, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sizes the list to the entry count first, so an empty tab ends with no cells. It then
    /// optionally sorts, fills each cell and marks the current private target's cell active.
    /// </summary>
    private void _SetContactListData(bool needSort)
    {
        if (null == s_ContactInfoList)
        {
            return;
        }

        int icount = s_ContactInfoList.Count;

        m_ContactList.SetCount(icount);
        if (0 == icount)
        {
            return;
        }


        if (needSort)
        {
            s_ContactInfoList.Sort(_SortFunctorCLD);
        }

        for (int i = 0; i < icount; ++i)
        {
            uiContactListCell cell = m_ContactList.GetChild(i).GetComponent<uiContactListCell>();
            if (null != cell)
            {
                cell.SetData(s_ContactInfoList[i]);
            }
            if (s_ContactInfoList[i].UserID == CChatManager.GetInstance().PrivateTargetID)
            {
                m_ContactList.SetActive(i);
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort: nulls sort first, then entries are ordered by the key in
    /// s_ContactSortKeyName, ascending. For onlinestate, a lower CFriendManager.GetPriority value
    /// comes first and ties go to the lower unread count; for example, priorities 2 and 1 return 1,
    /// placing the left entry after the right. An unknown key returns 0.
    /// </summary>
    private static int _SortFunctorCLD(ChatContactInfo lth, ChatContactInfo rth)
    {
        if (null == lth)
        {
            if (null != rth)
            {
                return -1;
            }
            return 0;
        }

        if (null == rth)
        {
            return 1;
        }

        switch (s_ContactSortKeyName.ToLower())
        {
            case "unreadcount":
                {
                    return lth.UnreadCount.CompareTo(rth.UnreadCount);
                }
            case "viplevel":
                {
                    return lth.VipLevel.CompareTo(rth.VipLevel);
                }
            case "onlinestate":
                {
                    int priorityLeft = (CFriendManager.GetPriority(lth.OnlineState));
                    int priorityRight = (CFriendManager.GetPriority(rth.OnlineState));

                    if (priorityLeft == priorityRight)
                    {
                        return lth.UnreadCount.CompareTo(rth.UnreadCount);
                    }

                    if (priorityLeft > priorityRight)
                    {
                        return 1;
                    }

                    return -1;
                }
        }

        return 0;
    }

    /// <summary>
    /// Brings the chat list in line with the chat group: the red-bag group on the red-bag tab,
    /// otherwise the active channel's group. While the group's ref index matches the synced
    /// version, it appends one message per call. When the index differs, it refills the existing
    /// cells from the start, trims extra cells and records the new version.
    /// </summary>
    private void _UpdateChatContent()
    {
        CChatGroup group = null;
        if (CChatManager.GetInstance().ActiveContactLabel == enumChatContactLabel.enumChatContactLabel_Redbag)
            group = CChatManager.GetInstance().GetChatGroup(enumChatChannel.enumChatChannel_Redbag);
        else
            group = CChatManager.GetInstance().GetChatGroup(CChatManager.GetInstance().ActiveChannel);

        // Nothing happens without a group, with version -1, or with an empty group.
        if (null == group || (-1 == m_uiChatRefVersion) || group.GetCount() == 0)
        {
            return;
        }

        bool needMove = false;
        long selfID = IHelp.GetMainRole().GetUserId();

        if (m_uiChatRefVersion == group.GetRefIndex())
        {
            if (m_uiRefreshEnd)
            {
                return;
            }

            // Only entries with InfoType Count get a cell; the others are passed over but still
            // advance m_uiChatLabor.
            CChatInfo chatInfo = group.GetInfo(m_uiChatLabor);
            m_uiChatLabor++;
            
            if (null != chatInfo && chatInfo.MessageInfo.InfoType == enumSystemNoticeType.enumSystemNoticeType_Count)
            {
                if (selfID == chatInfo.UserInfo.SenderID)
                {
                    needMove = true;
                }

                // Unread non-voice messages become Read when shown; voice messages keep their
                // state on this path.
                if (enumChatMessageState.enumChatMessageState_Read != chatInfo.MessageInfo.State
                    && chatInfo.MessageInfo.Type != enumChatMessageType.enumChatMessageType_Voice)
                {
                    chatInfo.MessageInfo.State = enumChatMessageState.enumChatMessageState_Read;
                }
                m_ChatContent.Increase(1);
                m_ChatContent.GetChild(m_ChatContent.GetCount() - 1).GetComponent<uiChatCellMgr>().ChooseBubble(chatInfo);
            }
            // A message sent by the player scrolls the list to the bottom.
            if (needMove)
            {
                _MoveToChatAreaBottom();
            }

            // Example: with a group of 3, the labor index reaches 3 on the third call and the pass
            // ends. On the first pass after a channel change, the list also scrolls to the bottom
            // once.
            if (group.GetCount() <= m_uiChatLabor)
            {
                m_uiRefreshEnd = true;
                if (m_uiFirstRefreshEnd)
                {
                    m_uiFirstRefreshEnd = false;
                    _MoveToChatAreaBottom();
                }
            }
        }
        else
        {
            // Rebuild path: cells already in the list are reused in order, and the loop stops when
            // they run out. m_uiChatLabor is left at the next message, so later calls append the
            // rest one at a time. Example: with 3 cells and 5 messages, messages 0 to 2 refill the
            // cells, the labor index is 3, and two later calls append messages 3 and 4.
            m_uiRefreshEnd = false;
            m_uiChatLabor = 0;

            int index = 0;
            for (int i = 0; i < group.GetCount(); ++i)
            {
                // 达到最大上限
                if (m_ChatContent.GetCount() <= index)
                {
                    break;
                }

                CChatInfo chatInfo = group.GetInfo(i);
                m_uiChatLabor = i + 1;
                if (null == chatInfo)
                {
                    break;
                }

                if (chatInfo.MessageInfo.InfoType == enumSystemNoticeType.enumSystemNoticeType_Count)
                {
                    // needMove reflects only the last message placed, so the view jumps to the
                    // bottom when that message is the player's.
                    needMove = false;

                    if (selfID == chatInfo.UserInfo.SenderID)
                    {
                        needMove = true;
                    }

                    // Unlike the append path, this path marks voice messages Read as well.
                    if (enumChatMessageState.enumChatMessageState_Read != chatInfo.MessageInfo.State)
                    {
                        chatInfo.MessageInfo.State = enumChatMessageState.enumChatMessageState_Read;
                    }

                    m_ChatContent.GetChild(index).GetComponent<uiChatCellMgr>().ChooseBubble(chatInfo);
                    index = index + 1;

                }
            }

            // Cells left over beyond those refilled are removed; the count passed is the number of
            // cells minus the number refilled.
            if (index < m_ChatContent.GetCount())
            {
                m_ChatContent.Remove(m_ChatContent.GetCount() - index);
            }

            m_uiChatRefVersion = group.GetRefIndex();

            if (needMove)
            {
                _MoveToChatAreaBottom();
            }

            if (group.GetCount() <= m_uiChatLabor)
            {
                m_uiRefreshEnd = true;
                if (m_uiFirstRefreshEnd)
                {
                    m_uiFirstRefreshEnd = false;
                    _MoveToChatAreaBottom();
                }
            }
        }
    }

    /// <summary>
    /// Asks the list's GameObject to recalculate its layout and then move to the end, in that
    /// order; missing receivers are ignored.
    /// </summary>
    private void _MoveToChatAreaBottom()
    {
        m_ChatContent.gameObject.SendMessage("ReCalculate", SendMessageOptions.DontRequireReceiver);
        m_ChatContent.gameObject.SendMessage("MoveToEnd", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The voice index is a cell index in the chat list, and its uiChatCell sits on the cell's
    /// first child. Missing cells are ignored.
    /// </summary>
    private void _SetVoicePlayAniInternal(int voiceMsgIndex, bool isNeedPlay)
    {
        Transform mgrTransform = m_ChatContent.GetChild(voiceMsgIndex);
        Transform uiCellTransform = (null != mgrTransform) ? mgrTransform.GetChild(0) : null;
        if (null != uiCellTransform)
        {
            uiCellTransform.gameObject.GetComponent<uiChatCell>().SetPlayVoiceAni(isNeedPlay);
        }
    }
	/// <summary>
	/// Turns on the child named after the channel's int value (children "0" to "7") under the
	/// button path and turns the rest off. Values outside 0 to 7, or a missing pop-up or path,
	/// leave the icons unchanged.
	/// </summary>
	private void _SetSelectionSprite(string relativePathInHierachy, enumChatChannel destChannel)
	{
		int channelValue = (int)destChannel;
		if ((null == m_CurChannelListWnd) || string.IsNullOrEmpty (relativePathInHierachy) || (channelValue < 0) || (channelValue > 7)) 
		{
			return;
		}
		Transform targetTransform = m_CurChannelListWnd.transform.Find (relativePathInHierachy);
		if (null == targetTransform) 
		{
			return;
		}
	
		
		for (int index = 0; index < 8; ++index) 
		{
			Transform subTransform = targetTransform.FindChild (index.ToString());
			if(null != subTransform)
			{
				CMiscHelp.SetActive(subTransform, (index == channelValue));
			}
		}
		   
	}

    /// <summary>
    /// Reads the SilenceChannel property as a bit mask: Public is 1, Guild 2, Room 4 and Private 8,
    /// and other channels are never silenced here. Example: a mask of 6 silences Guild and Room but
    /// not Public, since 1 &amp; 6 = 0. A silenced send clears the input and shows a hint.
    /// </summary>
    private void _SilenceProcess()
    {
        int silenceValue = IHelp.GetMainRole().GetNetProperty().GetInt("SilenceChannel", 0);
        if (silenceValue == 0)
        {
            return;
        }
        int currChatChannel = 0;
        switch (CChatManager.GetInstance().ActiveChannel)
        {
            case enumChatChannel.enumChatChannel_Public:
                {
                    currChatChannel = 1;
                }
                break;
            case enumChatChannel.enumChatChannel_Guild:
                {
                    currChatChannel = 2;
                }
                break;

            case enumChatChannel.enumChatChannel_Room:
                {
                    currChatChannel = 4;
                }
                break;

            case enumChatChannel.enumChatChannel_Private:
                {
                    currChatChannel = 8;
                }
        		break;
			default:
		    	return;

        }
        if ((currChatChannel & silenceValue) != 0)
        {
            m_ActiveInputContent.text = "";
            Debug.Log("OnClickSend");
            OnTextInputChanged("");

            // The Silence property value fills the placeholder in the chat_in_silence hint.
            int trueDay = IHelp.GetMainRole().GetNetProperty().GetInt("Silence", 0);

            string strSilenceNotice = CTextHelp.GetInstance().GetText("chat_in_silence");
            strSilenceNotice = string.Format(strSilenceNotice, trueDay);
            CMsgManager.GetInstance().PushHintUseTextHelp(strSilenceNotice, true);
        }
    }
}
