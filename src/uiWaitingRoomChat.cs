/*
 * Drives the waiting room chat bar: typed text, quick preset messages, emoticons, voice recording,
 * and the list of room-channel messages. Awake and OnPageInit look up child objects by path, and
 * OnPageInit must run before Update because Update reads both list views. Each frame, Update fills
 * the preset list once after it becomes visible and sends a preset when QuickChatConfig reports a
 * new selection. It then syncs the content list with the room chat group a few rows at a time.
 * Clicks arrive through OnClickCallback and the OnClk handlers, and ClickEmotionIcon is hooked
 * only while the emotion page is shown.
 */
using System;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Logic;
using UnityEngine;
using ZaldaDor;

/// <summary>
/// class for waiting room chat
/// </summary>
public class uiWaitingRoomChat : MonoBehaviour
{
    /// <summary>
    /// List views found four levels up under anchorLB. The first holds the preset messages and the
    /// second the room chat lines.
    /// </summary>
    private DMListView m_MessageList;
    private DMListView m_ContentList;
    private GameObject m_StartVoiceInput;
    private GameObject m_EndVoiceInput;
    private GameObject m_EmoticonsObj;
    private GameObject m_VoiceObj;
    private GameObject m_Input;

    private Transform m_QuickChatRoot = null;
    private GameObject m_StaticMessage = null;
    private GameObject m_ChatContent = null;

    private UILabel m_PlayerInput = null;
    /// <summary>
    /// Static, so every instance shares it. OnEnable resets it, and Update clears it once the
    /// preset list has been filled.
    /// </summary>
    private static bool s_IsFirst = true;
    /// <summary>
    /// Last ref index of the room chat group that was drawn. It starts at -1, so the first
    /// equal-count check refreshes unless the group's index is also -1.
    /// </summary>
    private int m_lastIndex;

    /// <summary>
    /// True while the bar is in voice mode. OnClkVoice toggles it, and OnVoiceStartProc requires
    /// it.
    /// </summary>
    private bool m_bVoice;

    /// <summary>
    /// called when it is created 
    /// </summary>
    void Awake()
    {
        m_QuickChatRoot = (null != this.gameObject) ? this.gameObject.transform : null;

        if (null == m_QuickChatRoot)
        {
            return;
        }

        m_lastIndex = -1;
        m_StaticMessage = m_QuickChatRoot.Find("message").gameObject;
        m_ChatContent = m_QuickChatRoot.Find("contentList").gameObject;

        m_StartVoiceInput = m_QuickChatRoot.Find("root/btn_Voice/root/bgVoiceStart").gameObject;
        m_EndVoiceInput = m_QuickChatRoot.Find("root/btn_Voice/root/bgVoiceEnd").gameObject;
        m_EmoticonsObj = m_QuickChatRoot.Find("root/Btn_Emoticons").gameObject;
        m_VoiceObj = m_QuickChatRoot.Find("root/btn_Voice").gameObject;
        m_Input = m_QuickChatRoot.Find("root/Input_Other").gameObject;

        GameObject PlayerInputObj = m_QuickChatRoot.FindChild("root/Input_Other/Label").gameObject;
        m_PlayerInput = (null != PlayerInputObj) ? PlayerInputObj.GetComponent<UILabel>() : null;

        m_bVoice = false;

        // Optional input length limit from config. An empty value leaves the UIInput limit
        // unchanged, and a non-numeric value makes int.Parse throw.
        string sValue = CMiscConfig.GetInstance().GetValue("ChatMaxChars", "");

        if (sValue != "")
        {
            UIInput input = m_QuickChatRoot.FindChild("root/Input_Other").GetComponent<UIInput>();

            if (input != null)
            {
                input.maxChars = int.Parse(sValue);
            }
        }
    }

    /// <summary>
    /// 界面初始化
    /// </summary>
    public void OnPageInit()
    {
        // These lookups replace the voice and emoticon objects set in Awake, and both lists are
        // set to vertical layout with Min alignment.
        m_MessageList = this.transform.parent.parent.parent.parent.Find("anchorLB/MessageListView").GetComponent<DMListView>();
        m_ContentList = this.transform.parent.parent.parent.parent.Find("anchorLB/ChatContentListView").GetComponent<DMListView>();
        m_StartVoiceInput = this.transform.Find("root/btn_Voice/bgVoiceStart").gameObject;
        m_EndVoiceInput = this.transform.Find("root/btn_Voice/bgVoiceEnd").gameObject;
        m_EmoticonsObj = this.transform.Find("root/Btn_Emoticons").gameObject;
        m_VoiceObj = this.transform.Find("root/btn_Voice").gameObject;
        m_MessageList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_ContentList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }

    void Update()
    {
        // Filled once per enable: the row count comes from QuickChatConfig, and each row gets its
        // preset text by index.
        if (s_IsFirst && m_MessageList.gameObject.activeSelf)
        {
            s_IsFirst = false;

            int iMaxChatCount = QuickChatConfig.GetStaticChatCount();

            m_MessageList.SetCount(iMaxChatCount);

            for (int i = 0; i < iMaxChatCount; ++i)
            {
                m_MessageList.GetChild(i).GetComponent<uiMessageCell>().SetData(QuickChatConfig.GetStaticChatContent(i));
            }
        }

        // The flag is cleared first so a selection is sent only once. An empty preset sends
        // nothing, but the choose window still closes.
        if (QuickChatConfig.IsMessageSelectedChanged)
        {
            QuickChatConfig.IsMessageSelectedChanged = false;

            string chatContent = QuickChatConfig.GetStaticChatContent(QuickChatConfig.ActiveIndex);
            if (!string.IsNullOrEmpty(chatContent))
            {
                CChatManager.GetInstance().SendSceneChatMsg(chatContent);
            }

            _SetChooseMessageWndVisible(false);
        }

        // Called every frame. The method itself returns early while the content list is hidden.
        _UpdateChatContent();
    }

    void OnEnable()
    {
        s_IsFirst = true;
    }

    /// <summary>
    /// Leaves the waiting room bar for the full chat page by forcing the room channel and hiding
    /// both the waiting room and marry room UI.
    /// </summary>
    public static void ChangeWaittingRoomChat()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat);

        CChatManager.GetInstance().SwitchChannelForced(enumChatChannel.enumChatChannel_Room);

        WaitingRoomHelper.SetWaitingRoomUIVisible(false);
        WaitingRoomHelper.SetMarryRoomUIVisible(false);
        WaitingRoomHelper.IsShowCurrentUI = false;
    }

    /// <summary>
    /// 窗体部件的事件响应
    /// </summary>
    /// <param name="destObj">控件Name</param>
    private void OnClickCallback(GameObject destObj)
    {
        Debug.Log("OnClickCallback");

        if (null == destObj)
        {
            return;
        }

        Debug.Log("OnClickCallback : " + destObj.name);

        // Dispatches on the clicked object's name. Any name other than these four cases does
        // nothing.
        switch (destObj.name)
        {
            case "Btn_Chat"://聊天按钮
                ChangeWaittingRoomChat();
                break;
            case "Btn_Emoticons":
                // Toggles the emotion page and keeps ClickEmotionIcon hooked only while the page
                // exists: it unhooks before hiding and hooks after showing.
                if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Emotion))
                {
                    CEmotionConfig.GetInstance().UnHook(ClickEmotionIcon);
                    CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Emotion);
                }
                else
                {
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Emotion);
                    CEmotionConfig.GetInstance().Hook(ClickEmotionIcon);
                }
                break;
            case "Btn_ChooseMsg":
                _SetChooseMessageWndVisible(!m_MessageList.gameObject.activeSelf);
                break;
            case "Btn_Send":
                {
                    if (null == m_PlayerInput)
                    {
                        Debug.Log("waitingRoomChat: m_PlayerInput is null");
                        return;
                    }

                    // Text is read from the label after CMiscHelp strips the caret character. An
                    // empty result sends nothing and leaves the input as it is.
                    string msgContent = CMiscHelp.RemoveInputCaratChar(m_PlayerInput);

                    if (string.IsNullOrEmpty(msgContent))
                    {
                        Debug.Log("waitingRoomChat: msgContent is null");
                        return;
                    }

                    Debug.Log("waitingRoomChat:" + msgContent);

                    CChatManager.GetInstance().SendSceneChatMsg(msgContent);

                    // After sending, the input is cleared and any open emotion page is unhooked
                    // and closed.
                    m_PlayerInput.text = "";

                    if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Emotion))
                    {
                        CEmotionConfig.GetInstance().UnHook(ClickEmotionIcon);
                        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Emotion);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 设置消息列表的可见性
    /// </summary>
    ///<param name="newVisible">新的显示效果</param>
    private void _SetChooseMessageWndVisible(bool newVisible)
    {
        // The preset list and the chat content are shown alternately, so opening the preset window
        // hides the chat lines and closing it shows them again.
        this.m_StaticMessage.SetActive(newVisible);
        this.m_MessageList.gameObject.SetActive(newVisible);
        this.m_MessageList.SetActive(-1);

        this.m_ChatContent.SetActive(!newVisible);
        this.m_ContentList.gameObject.SetActive(!newVisible);
    }

    /// <summary>
    /// 更新聊天消息
    /// </summary>
    private void _UpdateChatContent()
    {
        // User info on the room chat data is updated before the list is synced, even when the list
        // is hidden.
        CChatManager.GetInstance().UpdateUserInfoOfChatData(enumChatChannel.enumChatChannel_Room);

        CChatGroup chatGroup = CChatManager.GetInstance().GetChatGroup(enumChatChannel.enumChatChannel_Room);

        if (null == chatGroup || null == m_ContentList || false == m_ContentList.gameObject.activeSelf)
        {
            return;
        }

        int iChildCount = m_ContentList.GetCount();
        int iGroupCount = chatGroup.GetCount();

        // The list grows by at most two rows per frame. With 5 rows and 10 messages it goes to 7,
        // 9, then 10, and only the frame that reaches 10 sends MoveToEnd. A list longer than the
        // group shrinks to the message count at once.
        if (iChildCount < iGroupCount)
        {
            int count = Mathf.Min(iGroupCount, iChildCount + 2);
            m_ContentList.SetCount(count);

            RefreshAll(chatGroup);

            if (count == iGroupCount)
            {
                this.m_ContentList.SendMessage("MoveToEnd", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (iChildCount > iGroupCount)
        {
            m_ContentList.SetCount(iGroupCount);
            RefreshAll(chatGroup);
        }
        else
        {
            // With equal counts, rows are redrawn only when the group's ref index differs from the
            // last one drawn.
            if (m_lastIndex != chatGroup.GetRefIndex())
            {
                m_lastIndex = chatGroup.GetRefIndex();
                RefreshAll(chatGroup);
            }
        }

    }

    /// <summary>
    /// 刷新消息
    /// </summary>
    private void RefreshAll(CChatGroup roomChatGroup)
    {
        // Row i shows message i of the group. Rows with no message, or without a
        // uiWaitingRoomChatCell, are skipped.
        int childCount = m_ContentList.GetCount();
        for (int i = 0; i < childCount; ++i)
        {
            CChatInfo curData = roomChatGroup.GetInfo(i);
            if (null == curData)
            {
                continue;
            }

            uiWaitingRoomChatCell cell = m_ContentList.GetChild(i).GetComponent<uiWaitingRoomChatCell>();

            if (null == cell)
            {
                continue;
            }

            // An InfoType equal to the Count value marks an ordinary chat message, drawn with
            // SetData. Any other type is drawn as a system notice with its content.
            if (enumSystemNoticeType.enumSystemNoticeType_Count == curData.MessageInfo.InfoType)
            {
                cell.SetData(curData);
            }
            else
            {
                cell.AddSystemInfo(curData.MessageInfo.InfoType, curData.MessageInfo.ChatContent);
            }

            // Every message drawn here is marked read.
            if (enumChatMessageState.enumChatMessageState_Read != curData.MessageInfo.State)
            {
                curData.MessageInfo.State = enumChatMessageState.enumChatMessageState_Read;
            }
        }

        // The list is moved to its end after every refresh.
        m_ContentList.MoveToEnd();
    }

    /// <summary>
    /// 点击表情时的响应函数，设置表情
    /// </summary>
    private void ClickEmotionIcon(string emotion)
    {
        // The emoticon text depends on the main role's mbship_lv property, or 0 if it is absent.
        // An empty result or a missing input label appends nothing.
        string inputEmotion = CEmotionConfig.GetInstance().GetEmotionParseName(emotion, IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0));

        if (string.IsNullOrEmpty(inputEmotion))
        {
            return;
        }

        if (null == m_PlayerInput)
        {
            return;
        }

        m_PlayerInput.text += inputEmotion;
    }



    #region voice and emotion
    private void OnClkVoice()
    {
        // 点击语音被动的关掉表情界面(如果打开了)
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Emotion))
        {
            CEmotionConfig.GetInstance().UnHook(ClickEmotionIcon);
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Emotion);
        }

        // Leaving voice mode shows the emoticon button and text input and hides the voice button.
        // Entering voice mode does the reverse.
        if (m_bVoice)
        {
            m_EmoticonsObj.SetActive(true);
            m_VoiceObj.SetActive(false);
            m_Input.SetActive(true);
        }
        else
        {
            m_EmoticonsObj.SetActive(false);
            m_VoiceObj.SetActive(true);
            m_Input.SetActive(false);
        }

        m_bVoice = !m_bVoice;
    }

    private void OnVoiceStartProc()
    {
        // Recording starts only in voice mode.
        if (!m_bVoice)
        {
            return;
        }

        m_StartVoiceInput.SetActive(true);
        m_EndVoiceInput.SetActive(false);

        // The active channel is forced to the room channel, and its enum value as a string is
        // passed to StartRecord.
        if (CChatManager.GetInstance().ActiveChannel != enumChatChannel.enumChatChannel_Room)
        {
            CChatManager.GetInstance().ActiveChannel = enumChatChannel.enumChatChannel_Room;
        }

        int channel = ((int)CChatManager.GetInstance().ActiveChannel);
        string strChannel = channel.ToString();

        CYunvaSDK.GetInstance().StartRecord(strChannel);

        Debug.Log("OnVoiceStartProc");
    }

    /// <summary>
    /// 停止语音的接口
    /// </summary>
    private void OnVoiceStopProc()
    {
        // Shows the end-of-recording state and marks the audio for upload through CChatManager,
        // before the recorder is stopped.
        m_StartVoiceInput.SetActive(false);
        m_EndVoiceInput.SetActive(true);

        CChatManager.GetInstance().SetbUpLoadAudio(true);

        CYunvaSDK.GetInstance().StopRecord();

        Debug.Log("OnVoiceStopProc");
    }

    #endregion
}
