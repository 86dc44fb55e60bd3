/*
 * Shows a small speaker popup with the newest world-channel message or an arriving private
 * message, then hides it after a fixed lifetime. OnPageInit caches the widgets and subscribes to
 * the chat manager's private-message event, and OnDestroy removes that subscription. Each frame,
 * Update either hides the popup while the chat page is open or polls the world channel. Both paths
 * end in _SetChatMsgProc, which fills in the name and message and restarts the hide timer.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;

public class uiChatShortcut:MonoBehaviour
{
    private GameObject m_UIRoot;
    private UILabel m_ChatUserName;
    private UILabel m_ChatMessage;
    private GameObject m_UIContentRoot;
    private GameObject m_PublicRoot;
    private GameObject m_PrivateRoot;

    private float m_OffsetYCoord;

    private bool isPageInit = false;

    private bool isWaiting = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_UIRoot = transform.Find("Wnd_SpeakerSmall").gameObject;
            m_ChatUserName = transform.Find("Wnd_SpeakerSmall/root/anchorBL/root/name").GetComponent<UILabel>();
            m_ChatMessage = transform.Find("Wnd_SpeakerSmall/root/anchorBL/root/content").GetComponent<UILabel>();
            m_UIContentRoot = transform.Find("Wnd_SpeakerSmall/root/anchorBL/root").gameObject;
            m_PublicRoot = transform.Find("Wnd_SpeakerSmall/root/anchorBL/root/bg/rootPublic").gameObject;
            m_PrivateRoot = transform.Find("Wnd_SpeakerSmall/root/anchorBL/root/bg/rootPrivate").gameObject;

            m_OffsetYCoord = 165;

            CMiscHelp.SetActive(m_UIRoot, false);
            m_ChatMessage.supportEncoding = false;

            CChatManager.GetInstance().m_privateMsgArriva += new privateMsgArriva(ShowChatPrivateMsg);
        }
    }

    void OnEnable()
    {
        if (!isPageInit)
        {
            return;
        }

        Vector3 coord = Vector3.zero;
        // In the waiting room and marriage levels the content is raised by 165 units; in any other
        // level it goes back to the origin.
        if (CLevelManager.GetInstance().IsLevel("waitingroom") ||
            CLevelManager.GetInstance().IsLevel("marriage"))
        {
            coord.y = m_OffsetYCoord;
        }
        m_UIContentRoot.transform.localPosition = coord;
    }

    void Update()
    {
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Chat))
        {
            if (m_UIRoot.activeInHierarchy)
            {
                CMiscHelp.SetActive(m_UIRoot, false);
            }

            // While this is set, arriving private messages are dropped rather than queued.
            isWaiting = true;
            return;
        }

		isWaiting = false;
		ShowChatMsg(enumChatChannel.enumChatChannel_World);
    }

    void OnDestroy()
    {
        CChatManager.GetInstance().m_privateMsgArriva -= new privateMsgArriva(ShowChatPrivateMsg);
    }

    private void ShowChatPrivateMsg(CChatInfo info, long conversationKey)
	{
        if (isWaiting)
        {
            return;
        }

        _SetChatMsgProc(info, "privateChat");
	}

	private void ShowChatMsg(enumChatChannel channel)
	{
		//choose chat msg
		CChatGroup chatGroup = CChatManager.GetInstance().GetChatGroup(channel);
		if (chatGroup == null)
		{
			return;
		}

		//show chat msg if have new incoming
		int refIndex = chatGroup.GetRefIndex();
		// The last shown index is kept on the chat manager, not on this component. While the chat
		// page is open, Update returns before reaching this, so once the page closes the newest
		// world message appears once if the index moved in the meantime.
		if (refIndex > 0 && refIndex != CChatManager.GetInstance().LastShortcutIndexOfWC)
		{
			CChatManager.GetInstance().LastShortcutIndexOfWC = refIndex;
			// Only the last message in the group is shown.
			CChatInfo info = chatGroup.GetInfo(chatGroup.GetCount() - 1);
			_SetChatMsgProc(info, "PublicChat");
		}
	}

    private void _SetChatMsgProc(CChatInfo info, string resChannelSign)
    {
        if (info == null)
        {
            CMiscHelp.SetActive(m_UIRoot, false);
            return;
        }

        CMiscHelp.SetActive(m_UIRoot, true);
        m_ChatUserName.text = info.UserInfo.UserName + ":";
        m_ChatUserName.color = CMiscHelp.GetRoleNameColor(info.UserInfo.MemberLevel, info.UserInfo.SenderID, info.UserInfo.UserSex);

        CChatManager.GetInstance().SelectEmoticons(info.MessageInfo.ChatContent, m_ChatMessage, info.UserInfo);

        // The sign strings are compared exactly; any other value leaves both backgrounds as they
        // were.
        if ("privateChat" == resChannelSign)
        {
            m_PublicRoot.SetActive(false);
            m_PrivateRoot.SetActive(true);
        }
        else if ("PublicChat" == resChannelSign)
        {
            m_PublicRoot.SetActive(true);
            m_PrivateRoot.SetActive(false);
        }

        // Stopping the pending hide first means each new message gets a full MAX_SPEAKER_LIFE_TIME
        // before the popup closes.
        IHelp.GetEventManager().StopEvent(_OnHideChatShortcutUI);
        IHelp.GetEventManager().PushOnce(Common.MAX_SPEAKER_LIFE_TIME, _OnHideChatShortcutUI);
    }

    private void _OnHideChatShortcutUI(bool firstCall, float fTimeDelta, int userData)
    { CMiscHelp.SetActive(m_UIRoot, false); }
}
