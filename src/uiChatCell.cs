/*
 * Drives one reusable chat-list cell that shows a text, voice, image or red-bag message, with the
 * sender's photo, name, VIP and status icons, head box and a speech bubble sized to the content.
 * OnPageInit must run first to find the child widgets, then SetData rebuilds the cell for a
 * CChatInfo, sizes the bubble and pushes the resulting height to the owning DMListViewItem. Update
 * then finishes slow work frame by frame: it keeps retrying the sender info and photo through
 * RefreshChatAsync, retries the image until it loads, and cycles the voice icons while playback is
 * flagged. Clicks on the voice or image area and on the head photo are routed to the chat, card
 * and avatar managers.
 */
using UnityEngine;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor;




/// <summary>
/// 个人聊天的聊天框组件
/// </summary>
public class uiChatCell : MonoBehaviour
{
    /// <summary>
    /// Upper clamp, in seconds, for the voice length shown on the label; with MAX_VOICE_LENGTH_UI
    /// it also sets the minimum voice bubble width, 10 / 60 * 300 = 50.
    /// </summary>
    const float MAX_VOICE_LENGTH = 60f;
    /// <summary>
    /// Width scale for the voice bubble; only used together with MAX_VOICE_LENGTH and the fixed
    /// ratio of 10 in SetData.
    /// </summary>
    const float MAX_VOICE_LENGTH_UI = 300f;
    UITexture m_uiUserPhoto;
    UILabel m_uiUserName;
    UISprite m_uiUserVipLevel;
    UILabel m_uiDateTime;
    UILabel m_uiChatContent;
    UISprite m_uiBubbleMan;     //用于聊天框根据性别进行的缩放自适应 
    UISprite m_uiBubbleWom;     //用于聊天框根据性别进行的缩放自适应 
    UISprite m_uiBubbleSelf;    //用于聊天框根据性别进行的缩放自适应 
    GameObject m_uiVoiceRoot;      //语音播放按钮位置
    GameObject m_uiVoiceAnimation; //语音的动画展示
    UILabel m_uiVoiceLength;       //语音时长，单位秒 
    UISprite[] m_uiAniResources;   //语音的动画资源，第一个常驻显示
    UITexture m_uiImageContainer;  //图片内容容器，用于显示图片
    bool m_image_is_ready = false; //图片的加载完成状态
    Vector3 m_image_container_local_scale = Vector3.zero;    //图片容器的初始化的缩放
    Vector3 m_image_container_lcoal_position = Vector3.zero; //图片容器初始化的坐标
    string m_small_image_name = string.Empty;                //图片的小图名称，绘制到WND的图片
    bool m_is_sended_by_myself = false;                      //是否是我自己发送的消息

    DMListViewItem m_list_view_item = null;                  //聊天条目的ListView的Item
    /// <summary>
    /// Makes OnPageInit run its child lookups once, however often it is called.
    /// </summary>
    bool m_IsPageInit = false;
    
    /// <summary>
    /// Head box ID copied from the sender info in RefreshChatAsync and used to pick the head box
    /// sprite and effect.
    /// </summary>
    private int m_personalHeadBoxID;
    /// <summary>
    /// Chat bubble ID copied from the sender info in RefreshChatAsync; any value above 0 switches
    /// to a configured bubble sprite, larger padding and 37 extra cell height, and moves the voice
    /// widgets down by 17.
    /// </summary>
    private int m_persongalBubbleID;
    UISprite m_HeadBoxBG;						

    Vector3 m_PosOrg = Vector3.zero;          //聊天内容的原始位置
    string m_ResIdentifier = "";              //IOS语音消息的Identifier
    /// <summary>
    /// The Count value means no clickable voice resource; InitUI resets to it and only the voice
    /// branch of SetData sets a real type, so OnRequestVoiceDataProc and the Update animation
    /// ignore other cells.
    /// </summary>
    enumChatMessageType m_ResType = enumChatMessageType.enumChatMessageType_Count;
    CChatInfo m_Data = null;                  //聊天数据内容
    float m_CellHeight = 0.0f;                //Cell的高度
    int m_DisplayedCnt = 1;                   //显示语音动画icon的个数，[1,3]
    float m_TotalTime = 0f;                   //用于动画的时间计数
    float m_RateTime = 0.3f;                  //动画帧率
    bool m_IsNeedPlay = false;                //是否需要播放动画的标记，用于第一次进入后，如果没有播放结束，然后退出页面，再进入页面
                                              //或从背影切回前台
    bool m_IsUserPhotoReady = false;          //用户头像图片资源就绪

    //异步请求数据失败时，用默认图片，下次再请求
    bool m_bUserReady = false;
    /// <summary>
    /// Photo scale captured in Awake and passed to every GetCustomUserPhoto call, because the wait
    /// icon path overwrites the photo's localScale with the icon's pixel size.
    /// </summary>
    Vector3 m_PhotoSize;
    // Use this for initialization
    void Awake()
    {
        m_bUserReady = false;
        // Reads m_uiChatContent and m_uiUserPhoto, which are only assigned by OnPageInit, so those
        // references must be set before Awake runs. The saved content position is what InitUI
        // restores before each rebuild, since SetData and _SetBubblePRS shift the label relative
        // to it.
        m_PosOrg = new Vector3(m_uiChatContent.transform.localPosition.x,
                  m_uiChatContent.transform.localPosition.y,
                  m_uiChatContent.transform.localPosition.z);
        m_uiChatContent.isApplyAlignment = false;
        m_uiChatContent.supportEncoding = false;
        m_ResType = enumChatMessageType.enumChatMessageType_Count;
        m_ResIdentifier = string.Empty;
        m_DisplayedCnt = 1;
        m_TotalTime = 0f;
        m_RateTime = 0.3f;
        m_IsNeedPlay = false;
        m_IsUserPhotoReady = false;
        m_PhotoSize = m_uiUserPhoto.transform.localScale;
    }
    void Start()
    {
        // Captures the image container's layout so LoadImageMessage can restore it after the
        // spinning wait icon has changed scale, position and rotation.
        m_image_container_local_scale = m_uiImageContainer.transform.localScale;
        m_image_container_lcoal_position = m_uiImageContainer.transform.localPosition;
    }

    void OnEnable()
    {
        // Forces RefreshChatAsync to load the photo again after the cell is re-enabled; once the
        // sender info is ready it retries GetCustomUserPhoto every frame until that call returns
        // true.
        m_IsUserPhotoReady = false;
    }


    public void OnPageInit()
    {
        if (m_IsPageInit)
            return;

        m_IsPageInit = true;
        // Each path must exist under this cell; a missing child makes the GetComponent call throw.
        // Only three voice icons are found, which fixes the animation to three frames.
        m_uiUserPhoto = transform.Find("photo").GetComponent<UITexture>();
        m_uiUserName = transform.Find("LabelName").GetComponent<UILabel>();
        m_uiUserVipLevel = transform.Find("vip1").GetComponent<UISprite>();
        m_uiDateTime = transform.Find("dateTime").GetComponent<UILabel>();
        m_uiChatContent = transform.Find("ChatBubble/messageContent").GetComponent<UILabel>();
        m_uiBubbleMan = transform.Find("ChatBubble/bubble_man/Sprite_L").GetComponent<UISprite>();
        m_uiBubbleWom = transform.Find("ChatBubble/bubble_woman/Sprite_L").GetComponent<UISprite>();
        m_uiBubbleSelf = transform.Find("ChatBubble/bubble_self/Sprite_R").GetComponent<UISprite>();
        m_uiVoiceRoot = transform.Find("ChatBubble/voiceRoot").gameObject;
        m_uiVoiceAnimation = transform.Find("ChatBubble/voiceRoot/voiceAnimation").gameObject;
        m_uiVoiceLength = transform.Find("ChatBubble/voiceRoot/voiceTime").GetComponent<UILabel>();
        m_uiAniResources = new UISprite[3];
        m_uiAniResources[0] = transform.Find("ChatBubble/voiceRoot/voiceAnimation/voiceIcon1").GetComponent<UISprite>();
        m_uiAniResources[1] = transform.Find("ChatBubble/voiceRoot/voiceAnimation/voiceIcon2").GetComponent<UISprite>();
        m_uiAniResources[2] = transform.Find("ChatBubble/voiceRoot/voiceAnimation/voiceIcon3").GetComponent<UISprite>();
        m_uiImageContainer = transform.Find("ChatBubble/imageContainer").GetComponent<UITexture>();
        m_HeadBoxBG = CMiscHelp.GetChildComponent<UISprite>(this.gameObject.transform, "photoBG");
    }
    void OnDestroy()
    {
        // Releases a loaded image texture when the cell is destroyed.
        DestroyImage();
    }



    void Update()
    {
        // While playback is flagged, m_DisplayedCnt steps 1 to 2 to 3 and back to 1 every
        // m_RateTime (0.3 s). Through _SetVoiceAnimation those steps show 2, 3 and then 1 icons.
        if (enumChatMessageType.enumChatMessageType_Voice == m_ResType && m_IsNeedPlay)
        {
            m_TotalTime += Time.deltaTime;
            if (m_TotalTime >= m_RateTime)
            {
                m_TotalTime = 0f;
                switch (m_DisplayedCnt)
                {
                    case 1:
                        m_DisplayedCnt = 2;
                        break;
                    case 2:
                        m_DisplayedCnt = 3;
                        break;
                    case 3:
                        m_DisplayedCnt = 1;
                        break;
                }
                _SetVoiceAnimation(m_DisplayedCnt);
            }
        }

        // Called every frame so a sender whose info or photo was not available when SetData ran is
        // filled in as soon as the chat manager has it; it returns at once when both are ready.
        RefreshChatAsync();

        //加载图片消息
        if (false == m_image_is_ready)
        {
            // The width and height outputs are not used here; the method itself resizes the bubble
            // and the list item once the image loads.
            float width;
            float height;
            // Retried every frame until it returns true. For non-image messages SetData sets the
            // flag to true, and before SetData the image name is empty so the call returns true
            // without touching m_Data.
            m_image_is_ready = this.LoadImageMessage(m_small_image_name, m_is_sended_by_myself, m_list_view_item, out width, out height);
        }

        // Every frame, each child of the head box whose world-space y lies above 0 or below -1.5
        // is hidden and every other child is shown.
        foreach (Transform t in m_HeadBoxBG.transform)
        {
            if (t.transform.position.y > 0 || t.transform.position.y < -1.5f)
            {
                CMiscHelp.SetActive(t.gameObject, false);
            }
            else
            {

                CMiscHelp.SetActive(t.gameObject, true);
            }
        }
    }

    void OnHeadPhotoClick()
    {
        // In the waitingroom and marriage levels the card sub-page is opened directly; in any
        // other level the request is forwarded to the UI camera as an OnShowOtherCard message.
        if (CLevelManager.GetInstance().IsLevel("waitingroom") || CLevelManager.GetInstance().IsLevel("marriage"))
        {
            logicCardManager.GetInstance().RequestCardInfo(m_Data.UserInfo.SenderID, true);
            logicCardManager.GetInstance().SetTarget(m_Data.UserInfo.SenderID);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SubViewCard);
            // Stops without sending OnOpen or recording the card time if the delay-bound window
            // could not be created.
            GameObject go = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SubViewCard);
            if (null == go)
            {
                return;
            }

            go.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
            uiWaitingRoom.SetActiveCardTime(Time.timeSinceLevelLoad);
        }
        else
        {
            Camera uiCamera = IHelp.GetUICamera();
            if (null == uiCamera)
            {
                return;
            }

            // Stores the current page as the custom return page before the other player's avatar
            // card is shown.
            CWndController.GetInstance().CustomReturnPage = CWndController.GetInstance().ActivePage;
            CAvatarEquipManager.GetInstance().GetAvatarInfo(m_Data.UserInfo.SenderID);
            shopModel.GetInstance().SetShowAvatarTarget(m_Data.UserInfo.SenderID);
            uiCamera.gameObject.SendMessage("OnShowOtherCard", m_Data.UserInfo.SenderID, SendMessageOptions.DontRequireReceiver);
        }
    }

    void DestroyImage()
    {
        // While an image is still loading the flag is false and the container holds the shared
        // wait icon, so that icon is not destroyed here; only a texture that the image load
        // accepted is destroyed and detached.
        if (null != m_uiImageContainer.mainTexture && m_image_is_ready)
        {
            CMiscHelp.Destroy(m_uiImageContainer.mainTexture);
            m_uiImageContainer.mainTexture = null;
        }
    }

    /// <summary>
    /// 加载图片消息
	/// 加载图片成功或失败，都会计算下宽高用于显示图片的容器，如果返回true，width和height的值是对的。
	/// 如果返回为false，表示没加载成功。width和height的值，会填充默认图片的宽高
	/// 因为adpater基类的 AddOrUpdate(object dataObject) 里面没有判断AppendItem成功与否，这里需要返回宽高信息
    /// </summary>
    /// <param name="image_name"></param>
    /// <param name="list_view_item" >ＬｉｓｔＶｉｅｗ的条目，如果非空（值适用在初始化的情况），需要刷新高度</param>
    bool LoadImageMessage(string image_name, bool is_sended_by_myself, DMListViewItem list_view_item, out float width, out float height)
    {
        // An empty name means there is nothing to load, so the call counts as done and reports the
        // default 128 x 128 size.
        if (System.String.IsNullOrEmpty(image_name))
        {
            width = 128;
            height = 128;
            return true;
        }

        // A null texture means the image is not available yet; the method shows a spinning wait
        // icon and returns false so Update calls it again.
        Texture2D texture = CYunvaSDK.GetInstance().LoadImage(image_name);
        if (null == texture)
        {
            width = 128;
            height = 128;
            Texture2D icon_wait = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != icon_wait)
            {
                m_uiImageContainer.pivot = UIWidget.Pivot.Center;
                m_uiImageContainer.mainTexture = icon_wait;

                float f = Time.timeSinceLevelLoad;
                // Turns the time into one full turn per second: at 2.25 s the fraction is 0.25 and
                // the angle is 360 - 90 = 270 degrees.
                f = 360.0f - 360.0f * (f - Mathf.Floor(f));
                m_uiImageContainer.transform.localEulerAngles = new Vector3(0, 0, f);

                m_uiImageContainer.transform.localScale = new Vector3(width, height, 1.0f);
                // With the centre pivot, the 128 x 128 icon is moved by half its size, down and to
                // the left for own messages and down and to the right for others.
                m_uiImageContainer.transform.localPosition = is_sended_by_myself ?
                    m_image_container_lcoal_position - new Vector3(width / 2.0f, height / 2.0f, 0.0f) :
                    m_image_container_lcoal_position + new Vector3(width / 2.0f, height / -2.0f, 0.0f);

                CMiscHelp.SetObjectScale(m_uiImageContainer.gameObject, width, height);

                m_uiImageContainer.gameObject.SetActive(true);
            }
            else
            {
                m_uiImageContainer.gameObject.SetActive(false);
            }

            return false;
        }

        // The loaded image anchors at its bottom corner on the bubble side, right for own messages
        // and left for others, and the stored scale, position and zero rotation undo the wait
        // icon's changes.
        m_uiImageContainer.pivot = is_sended_by_myself ? UIWidget.Pivot.BottomRight : UIWidget.Pivot.BottomLeft;
        m_uiImageContainer.mainTexture = texture;
        m_uiImageContainer.transform.localScale = m_image_container_local_scale;
        m_uiImageContainer.transform.localPosition = m_image_container_lcoal_position;
        m_uiImageContainer.transform.localEulerAngles = Vector3.zero;
        // Scales the longer side to 128 and keeps the aspect ratio. For example, 256x64 gives scale
        // 0.5 and a 128x32 display size.
        float scale = 1.0f;
        if (texture.width > texture.height)
        {
            scale = 128.0f / texture.width;
        }
        else
        {
            scale = 128.0f / texture.height;
        }
        CMiscHelp.SetObjectScale(m_uiImageContainer.gameObject, texture.width * scale, texture.height * scale);
        m_uiImageContainer.gameObject.SetActive(true);

        BoxCollider collider = m_uiImageContainer.GetComponent<BoxCollider>();
        if (null != collider)
        {
            Vector3 size = collider.size;
            // Resets the collider to a unit box whose centre is half a unit left for own messages
            // or right for others, and half a unit down.
            size.x = size.y = 1.0f;
            collider.size = size;
            Vector3 center = collider.center;
            center.x = is_sended_by_myself ? -0.5f : 0.5f;
            center.y = -0.5f;
            collider.center = center;
        }

        // Resizes the bubble to the image, which replaces the height SetData computed from a
        // zero-size content. For example, a 256 x 64 image becomes 128 x 32 and gives a cell
        // height of 132, or 169 with a custom bubble ID.
        Vector2 bubbleSize = _SetBubblePRS(_ChooseBubbleRes(m_Data.UserInfo.UserSex, is_sended_by_myself), texture.width * scale, texture.height * scale, is_sended_by_myself);
        m_CellHeight = bubbleSize.y;
        if (null != list_view_item)
        {
            list_view_item.SetLength(m_CellHeight, m_CellHeight);
        }
        width = texture.width * scale;
        height = texture.height * scale;
        return true;
    }


    void OnRequestVoiceDataProc()
    {
        switch (m_ResType)
        {
            case enumChatMessageType.enumChatMessageType_Voice:
                {
                    // Records which list index holds the voice being acted on, taken from the
                    // parent DMListViewItem, so the parent must carry that component.
                    CChatManager.GetInstance().ActiveVoiceIndex = transform.parent.GetComponent<DMListViewItem>().GetIndex();

                    //不管什么时候点击语音播放，处理播放动画展示逻辑
                    string curVoice = CYunvaSDK.GetInstance().getCurVoice();
                    Debug.Log("OnRequestVoiceDataProc:" + curVoice);

                    // Clicking a voice message marks it read whether it starts or stops playback.
                    if (m_Data.MessageInfo.State != enumChatMessageState.enumChatMessageState_Read)
                    {
                        m_Data.MessageInfo.State = enumChatMessageState.enumChatMessageState_Read;
                    }
                    // Clicking the voice that is already current acts as a stop toggle: the
                    // animation is reset and playback stopped. Any other voice starts playing and
                    // the chat manager is flagged to drive the animation.
                    if (m_ResIdentifier == curVoice)
                    {
                        SetPlayVoiceAni(false);
                        CYunvaSDK.GetInstance().StopPlay();
                    }
                    else
                    {
                        CChatManager.GetInstance().IsNeedPlayVoiceAni = true;
                        CYunvaSDK.GetInstance().PlayAudio(m_ResIdentifier);
                    }
                }
                break;
            case enumChatMessageType.enumChatMessageType_Image:
                {
                    CChatManager.GetInstance().ChatImageIdentifier = m_ResIdentifier;
                    CChatManager.GetInstance().IsNeedShowImage = true;
                }
                break;
        }
    }

    /// <summary>
    /// Stopping shows the full three-icon frame, since _SetVoiceAnimation(2) shows 2 % 3 + 1 = 3
    /// icons. Starting updates the unread sign at x 0 from the message's read state.
    /// </summary>
    public void SetPlayVoiceAni(bool bNeedPlay)
    {
        m_IsNeedPlay = bNeedPlay;
        if (!bNeedPlay)
        {
            _SetVoiceAnimation(2);
        }
        else
        {
            _SetVoiceUnreadSign(Vector2.zero);
        }
    }

    void InitUI()
    {
        // Cells are reused for different messages, so the content label position, the resource
        // type and every content widget are reset before a new message is laid out.
        m_uiChatContent.transform.localPosition = m_PosOrg;
        m_ResType = enumChatMessageType.enumChatMessageType_Count;
        CMiscHelp.SetActive(m_uiVoiceRoot, false);
        CMiscHelp.SetActive(m_uiVoiceAnimation, false);
        CMiscHelp.SetActive(m_uiVoiceLength, false);
        CMiscHelp.SetActive(m_uiImageContainer, false);
        CMiscHelp.SetActive(m_uiChatContent, false);
    }

    public void SetData(CChatInfo chatInfo, DMListViewItem list_view_item)
    {
        m_list_view_item = list_view_item;

        // The same message only needs its cached height applied to the possibly new list item; the
        // texture, widgets and layout are kept.
        if (m_Data != null && m_Data.IsEqual(chatInfo))
        {
            if (null != m_list_view_item)
            {
                m_list_view_item.SetLength(m_CellHeight, m_CellHeight);
            }
            return;
        }
        // Releases the previous message's loaded image before the widgets are reset.
        DestroyImage();

        InitUI();

        m_Data = chatInfo;
        m_IsUserPhotoReady = false;
        m_bUserReady = false;
        // Runs before the bubble is chosen because, once the sender info is available, it sets
        // m_persongalBubbleID, which decides the bubble sprite, padding and extra height below.
        RefreshChatAsync();

        bool bSelf = m_Data.UserInfo.IsMainRole();
        m_uiDateTime.text = chatInfo.MessageInfo.Time;
        Vector3 posTime = m_uiDateTime.transform.localPosition;
        // The date label x is half the sum of the parent's local x and this cell's local x scale.
        posTime.x = (this.transform.parent.localPosition.x + this.transform.localScale.x) / 2f;
        m_uiDateTime.transform.localPosition = posTime;

        Vector2 bubbleSize = Vector2.zero;

        // An image message's small picture is loaded in Update; other types have no image name.
        m_small_image_name = (chatInfo.MessageInfo.Type == enumChatMessageType.enumChatMessageType_Image) ? chatInfo.MessageInfo.SmallPic : System.String.Empty;
        m_is_sended_by_myself = bSelf;
        // Only image messages start with the flag false, which makes Update load their small
        // picture.
        m_image_is_ready = (chatInfo.MessageInfo.Type == enumChatMessageType.enumChatMessageType_Image) ? false : true;

        UISprite bubbleRes = _ChooseBubbleRes(m_Data.UserInfo.UserSex, bSelf);
        bubbleRes.spriteName = PersonaliseConfig.GetInstance().GetChatBubbleSpriteNameByID(m_persongalBubbleID);
        // The content label is moved from its saved y by the bubble's local y minus its border.y,
        // and the same offset is added to the red-bag position below.
        float fOffsetY = bubbleRes.transform.localPosition.y - bubbleRes.border.y;
        m_uiChatContent.transform.localPosition = new Vector3(m_uiChatContent.transform.localPosition.x, m_PosOrg.y + fOffsetY, m_uiChatContent.transform.localPosition.z);

        GameObject goRedBag = null;
        // A red-bag object left under ChatBubble by an earlier message is hidden here and shown
        // again only if this message is also a red bag.
        if (this.transform.FindChild("ChatBubble/Redbag(Clone)") != null)
        {
            goRedBag = this.transform.FindChild("ChatBubble/Redbag(Clone)").gameObject;
            CMiscHelp.SetActive(goRedBag, false);
        }

        switch (chatInfo.MessageInfo.Type)
        {
            case enumChatMessageType.enumChatMessageType_Text:
                {
                    m_uiChatContent.gameObject.SetActive(true);
                    m_uiVoiceRoot.GetComponent<BoxCollider>().enabled = false;
                    m_uiImageContainer.GetComponent<BoxCollider>().enabled = false;
                    // Text messages take their bubble size from the emoticon layout of the
                    // content.
                    bubbleSize = CChatManager.GetInstance().SelectEmoticons(chatInfo.MessageInfo.ChatContent, m_uiChatContent, chatInfo.UserInfo);
                }
                break;
            case enumChatMessageType.enumChatMessageType_Voice:
                {
                    CChatManager.GetInstance().ClearEmoticons(m_uiChatContent);

                    m_uiVoiceRoot.gameObject.SetActive(true);
                    if (m_persongalBubbleID > 0)
                    {
                        // With a custom bubble, the voice icons, length label and unread sign are
                        // each moved 17 units down.
                        CMiscHelp.AdjustObjectPositionY(m_uiVoiceAnimation.gameObject, -17);
                        CMiscHelp.AdjustObjectPositionY(m_uiVoiceLength.gameObject, -17);
                        Transform unreadSignTran = (null != m_uiVoiceRoot) ? m_uiVoiceRoot.transform.FindChild("unreadSign") : null;
                        if (unreadSignTran != null)
                            CMiscHelp.AdjustObjectPositionY(unreadSignTran.gameObject, -17);
                    }
                    m_uiVoiceAnimation.gameObject.SetActive(true);
                    m_uiVoiceLength.gameObject.SetActive(true);
                    m_uiVoiceRoot.GetComponent<BoxCollider>().enabled = true;
                    m_uiImageContainer.GetComponent<BoxCollider>().enabled = false;

                    BoxCollider collider = m_uiVoiceRoot.GetComponent<BoxCollider>();
                    if (null != collider)
                    {
                        m_ResIdentifier = chatInfo.MessageInfo.ChatContent;
                        m_ResType = chatInfo.MessageInfo.Type;

                        // VoiceLength is in milliseconds and is clamped to 0.01–60 s before
                        // rounding: 4600 shows 5, 90000 shows 60, and 0 is clamped to 0.01 and
                        // shows 0.
                        int length = Mathf.RoundToInt(Mathf.Clamp(chatInfo.MessageInfo.VoiceLength / 1000f, 0.01f, MAX_VOICE_LENGTH));
                        float ratio = 10f;
                        if (chatInfo.MessageInfo.voiceText != "")
                        {
                            bubbleSize = CChatManager.GetInstance().SelectEmoticons(chatInfo.MessageInfo.voiceText, m_uiChatContent, chatInfo.UserInfo);
                            // A voice message with transcript text uses the text layout, widened
                            // to at least 10 / 60 * 300 = 50 and made 25 taller for the voice row;
                            // without text the bubble is a fixed 50 x 25.
                            if (bubbleSize.x < ratio / MAX_VOICE_LENGTH * MAX_VOICE_LENGTH_UI)
                            {
                                bubbleSize.x = ratio / MAX_VOICE_LENGTH * MAX_VOICE_LENGTH_UI;
                            }
                            bubbleSize.y = bubbleSize.y + 25;

                            m_uiChatContent.gameObject.SetActive(true);
                        }
                        else
                        {
                            bubbleSize.x = (ratio / MAX_VOICE_LENGTH) * MAX_VOICE_LENGTH_UI;
                            bubbleSize.y = bubbleSize.x / 2;
                        }
                        Vector3 size = collider.size;
                        // The collider grows by the bubble width, and its centre moves half that
                        // width left for own messages or right for others, so it grows toward the
                        // bubble side.
                        size.x = size.x + bubbleSize.x;
                        collider.size = size;

                        if (bSelf)
                        {
                            Vector3 center = collider.center;
                            center.x = center.x - bubbleSize.x * 0.5f;
                            collider.center = center;
                            m_uiVoiceLength.text = length + "'' ";
                        }
                        else
                        {
                            Vector3 center = collider.center;
                            center.x = center.x + bubbleSize.x * 0.5f;
                            collider.center = center;
                            m_uiVoiceLength.text = "  " + length + "''";
                        }
                    }

                    // A freshly bound voice cell starts with the animation stopped on the full
                    // three-icon frame.
                    SetPlayVoiceAni(false);
                }
                break;

            case enumChatMessageType.enumChatMessageType_Redbag:
                {
                    m_uiVoiceRoot.GetComponent<BoxCollider>().enabled = false;
                    m_uiImageContainer.GetComponent<BoxCollider>().enabled = false;

                    if (goRedBag == null)
                    {
                        // A red-bag prefab is instantiated only when no earlier one is under this
                        // cell.
                        goRedBag = CMiscHelp.Instantiate("Prefab/ui/RedBag/Redbag") as GameObject;
                    }
                    else
                    {
                        CMiscHelp.SetActive(goRedBag, true);
                    }

                    if (goRedBag != null)
                    {
                        goRedBag.GetComponent<uiRedBagItem>().redbagID = chatInfo.MessageInfo.RedbagID;
                        goRedBag.GetComponent<uiRedBagItem>().redbagDesc = chatInfo.MessageInfo.ChatContent;

                        Transform trans = this.transform.FindChild("ChatBubble");
                        goRedBag.transform.parent = trans.transform;

                        // The red-bag position depends on whether this cell object is named
                        // Wnd_ChatOther or Wnd_ChatMe; with any other name it keeps its position.
                        if (this.transform.name == "Wnd_ChatOther")
                        {
                            goRedBag.transform.localPosition = new Vector3(60.0f, -38.0f + fOffsetY, -5.0f);
                        }
                        else if (this.transform.name == "Wnd_ChatMe")
                        {
                            goRedBag.transform.localPosition = new Vector3(-270.0f, -15.0f + fOffsetY, -5.0f);
                        }

                        goRedBag.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    }

                    // Red bags use a fixed 240 x 50 content size.
                    bubbleSize = new Vector2(240.0f, 50.0f);
                }
                break;
        }

        // The bubble is chosen again here because the earlier pick only set the sprite name used
        // to compute fOffsetY. For image messages the size is still zero here, so the cell is 100
        // high, or 137 with a custom bubble, until LoadImageMessage resizes it.
        UISprite bubbleRes1 = _ChooseBubbleRes(m_Data.UserInfo.UserSex, bSelf);
        bubbleSize = _SetBubblePRS(bubbleRes1, bubbleSize.x, bubbleSize.y, bSelf);

        if (enumChatMessageType.enumChatMessageType_Voice == m_ResType)
            CMiscHelp.AdjustObjectPositionY(m_uiChatContent.gameObject, -25);

        // The cached height is what the early return at the top reapplies when the same message is
        // set again.
        m_CellHeight = bubbleSize.y;
        if (null != m_list_view_item)
        {
            m_list_view_item.SetLength(m_CellHeight, m_CellHeight);
        }
    }

    void RefreshChatAsync()
    {
        if (m_Data == null)
        {
            return;
        }

        // Both flags are reset by SetData, and the photo flag by OnEnable as well, which restarts
        // this work.
        if (m_bUserReady && m_IsUserPhotoReady)
        {
            return;
        }

        if (!m_bUserReady)
        {
            //异步加载
            CChatUserInfo info = CChatManager.GetInstance().GetChatUser(m_Data.UserInfo.SenderID);
            // A null result means the sender info is not available yet; the name is cleared, the
            // VIP icon hidden and the photo shows the wait icon until a later frame finds the
            // info.
            if (null != info)
            {
                // Replaces the message's user info with the chat manager's record, so the sex,
                // photo and member level used below and by later bubble choices come from it.
                m_Data.UserInfo = info;

                m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_uiUserPhoto, m_Data.UserInfo.SenderID, m_Data.UserInfo.UserPhoto
                    , m_Data.UserInfo.UserSex, m_PhotoSize);

                //头像选择框
                m_uiUserName.text = info.UserName;
                bool isSelf = info.IsMainRole();
                m_uiUserName.color = CMiscHelp.GetRoleNameColor(m_Data.UserInfo.MemberLevel, m_Data.UserInfo.SenderID, m_Data.UserInfo.UserSex);
                float nameWidth = CFontHelp.GetDrawPixelWidth(m_uiUserName);
                Vector2 pos = new Vector2(m_uiUserName.transform.localPosition.x,
                    m_uiUserName.transform.localPosition.y);

                int nValue = info.VipLevel;
                if (CVipManager.GetInstance().IsValid(nValue))
                {
                    m_uiUserVipLevel.gameObject.SetActive(true);
                    CVipManager.SetVipLevel(m_uiUserVipLevel, nValue);
                    Vector3 posVip = m_uiUserVipLevel.transform.localPosition;
                    // For own messages the VIP icon goes to the left of the name, otherwise to the
                    // right, at the name's drawn width; the status icons then start 22 units
                    // further out, or right after the name when there is no valid VIP level.
                    posVip.x = isSelf ? (pos.x - nameWidth) : (pos.x + nameWidth);
                    posVip.z = -1.5f;
                    m_uiUserVipLevel.transform.localPosition = posVip;

                    pos.x = isSelf ? (posVip.x - 22.0f) : (posVip.x + 22.0f);
                }
                else
                {
                    pos.x = isSelf ? (pos.x - nameWidth) : (pos.x + nameWidth);
                    m_uiUserVipLevel.gameObject.SetActive(false);
                }

                int nStatusValue = info.Status;

                string status_names = CVipManager.GetInstance().GetStatusNames(nStatusValue, m_Data.UserInfo.MemberLevel, m_Data.UserInfo.SenderID);
                string[] states = status_names.Split('|');
                // The empty-string check comes from the joined names, so an empty result clears
                // the status icons instead of adding one empty item.
                if (status_names.Length > 0)
                {
                    CVipManager.GetInstance().AddStatusItem(this.transform, states, isSelf, pos);
                }
                else
                {
                    CVipManager.GetInstance().ClearStatusIcon(this.transform);
                }

                //头像框
                m_personalHeadBoxID = info.HeadBoxID;
                m_HeadBoxBG.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(m_personalHeadBoxID).headBoxName;
                string strEffect = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(m_personalHeadBoxID).headBoxEffect;
                // The head box effect uses a different offset for Wnd_ChatMe and Wnd_ChatOther
                // parents; with any other parent name only the sprite is set.
                if( m_HeadBoxBG.transform.parent.name == "Wnd_ChatMe")
                {
                    PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBoxBG.transform, strEffect, new Vector3(5.15f, -3.03f, -3f), new Vector3(3.56f, 3.56f, 290.5f));
                }
                else if (m_HeadBoxBG.transform.parent.name == "Wnd_ChatOther")
                {
                    PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBoxBG.transform, strEffect, new Vector3(4.65f, -2.53f, -3f), new Vector3(3.56f, 3.56f, 290.5f));
                }

                //聊天框
                m_persongalBubbleID = info.ChatBubbleID;
                // The user info is fetched only once per message; after this only the photo load
                // is retried.
                m_bUserReady = true;
            }
            else
            {
                //默认状态
                m_uiUserName.text = string.Empty;
                m_uiUserName.color = Color.white;
                m_uiUserVipLevel.gameObject.SetActive(false);
            }
        }

        if (m_bUserReady)
        {
            if (!m_IsUserPhotoReady)
            {
                m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_uiUserPhoto, m_Data.UserInfo.SenderID, m_Data.UserInfo.UserPhoto, m_Data.UserInfo.UserSex, m_PhotoSize);
            }
        }
        else
        {
            Texture2D tex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != tex)
            {
                m_uiUserPhoto.mainTexture = tex;

                float f = Time.timeSinceLevelLoad;
                // The same one-turn-per-second spin as the image wait icon, with the photo scaled
                // to the icon's pixel size until the sender info arrives.
                f = 360.0f - 360.0f * (f - Mathf.Floor(f));
                m_uiUserPhoto.transform.localEulerAngles = new Vector3(0, 0, f);

                m_uiUserPhoto.transform.localScale = new Vector3(tex.width, tex.height, 1.0f);
            }
        }
    }


    //根据性别，是否自己，选择对话框
    UISprite _ChooseBubbleRes(int nSex, bool bMainRole)
    {
        // Only one of the three bubbles is visible at a time. Own messages always use the self
        // bubble; for others a sex value of 0 picks the man bubble and any other value the woman
        // bubble.
        CMiscHelp.SetActive(m_uiBubbleMan, false);
        CMiscHelp.SetActive(m_uiBubbleWom, false);
        CMiscHelp.SetActive(m_uiBubbleSelf, false);

        UISprite bubbleRes = null;
        if (bMainRole) //服务端标记
        {
            bubbleRes = m_uiBubbleSelf;
        }
        else
        {
            bubbleRes = (nSex == 0) ? m_uiBubbleMan : m_uiBubbleWom;
        }
        bubbleRes.gameObject.SetActive(true);

        return bubbleRes;
    }

    Vector2 _SetBubblePRS(UISprite bubbleRes, float drawWidth, float drawHeight, bool isRightSide)
    {
        if (null == bubbleRes)
        {
            return Vector2.zero;
        }

        // Custom bubbles pad the width by 45 and default bubbles by 30; the height adds the
        // sprite's border.y and border.w. On the right side the content label is also shifted by
        // lineWidth minus drawWidth, for example 180 units right when lineWidth is 300 and the
        // content is 120 wide.
        if (isRightSide)
        {
            if (m_persongalBubbleID > 0)
            {
                bubbleRes.spriteName = PersonaliseConfig.GetInstance().GetChatBubbleSpriteNameByID(m_persongalBubbleID);
                float offsetX = 45.0f;
                float borderHeight = bubbleRes.border.y + bubbleRes.border.w;
                bubbleRes.transform.localScale = new Vector3(drawWidth + offsetX, drawHeight + borderHeight, bubbleRes.transform.localScale.z);
                CMiscHelp.AdjustObjectPositionX(m_uiChatContent.gameObject, -(drawWidth - m_uiChatContent.lineWidth));
            }
            else
            {
                // Only the right side resets the default sprite name; on the left a default bubble
                // keeps its current sprite name.
                bubbleRes.spriteName = "ltbg";
                float offsetX = 30.0f;
                float collapseHeight = bubbleRes.border.y + bubbleRes.border.w;
                bubbleRes.transform.localScale = new Vector3(drawWidth + offsetX, drawHeight + collapseHeight, bubbleRes.transform.localScale.z);
                CMiscHelp.AdjustObjectPositionX(m_uiChatContent.gameObject, -(drawWidth - m_uiChatContent.lineWidth));
            }
        }
        else
        {
            if (m_persongalBubbleID > 0)
            {
                bubbleRes.spriteName = PersonaliseConfig.GetInstance().GetChatBubbleSpriteNameByID(m_persongalBubbleID);
                float offsetX = 45.0f;
                float collapseHeight = bubbleRes.border.y + bubbleRes.border.w;
                bubbleRes.transform.localScale = new Vector3(drawWidth + offsetX, drawHeight + collapseHeight, bubbleRes.transform.localScale.z);
            }
            else
            {
                float offsetX = 30.0f;
                float collapseHeight = bubbleRes.border.y + bubbleRes.border.w;
                bubbleRes.transform.localScale = new Vector3(drawWidth + offsetX, drawHeight + collapseHeight, bubbleRes.transform.localScale.z);
            }
        }

        if (m_persongalBubbleID > 0)
        {
            //这里面的一半框体起始有点偏差。多加点。特殊处理下
            return new Vector2(drawWidth, drawHeight + 100.0f + 37.0f);

        }
        // The returned y is the cell height used by the list: drawHeight plus 100, or plus 137
        // with a custom bubble, so a 200 x 40 text gives 140 or 177.
        return new Vector2(drawWidth, drawHeight + 100);
    }

    void _SetVoiceAnimation(int displayedCnt)
    {
        // Only counts 1 to 3 are accepted; anything else leaves the icons as they are.
        if (displayedCnt < 1 || displayedCnt > 3)
        {
            return;
        }

        int length = m_uiAniResources.Length;
        for (int i = 0; i < length; i++)
        {
            m_uiAniResources[i].gameObject.SetActive(false);
        }

        // Shows displayedCnt % 3 + 1 icons from the first, so 1 shows two icons, 2 shows all three
        // and 3 shows only the first.
        length = displayedCnt % (m_uiAniResources.Length) + 1;
        for (int i = 0; i < length; i++)
        {
            m_uiAniResources[i].gameObject.SetActive(true);
        }
    }

    void _SetVoiceUnreadSign(Vector2 bubbleSize)
    {
        // Nothing is done when the voice root or its unreadSign child is missing.
        Transform unreadSignTran = (null != m_uiVoiceRoot) ? m_uiVoiceRoot.transform.FindChild("unreadSign") : null;
        GameObject goUnreadSign = (null != unreadSignTran) ? unreadSignTran.gameObject : null;
        if (null == goUnreadSign)
        {
            return;
        }

        // Places the sign at the given x and shows it only while the message is not yet read;
        // m_Data must already be set.
        CMiscHelp.SetObjectPositionX(goUnreadSign, bubbleSize.x);
        bool isRead = (m_Data.MessageInfo.State == enumChatMessageState.enumChatMessageState_Read);
        goUnreadSign.SetActive(!isRead);
    }
}
