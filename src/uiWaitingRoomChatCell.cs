/*
 * One row of the waiting room chat list, drawn either as a system notice through AddSystemInfo or
 * as a player message through SetData. A player row needs the sender's user info: SetData tries at
 * once, and Update keeps retrying each frame until UserInfo is present, showing ??? placeholders
 * meanwhile. Both paths lay the row out left to right as name, bubble, then content, and report
 * the measured height to the row's DMListViewItem. OnPageInit must run first because both paths
 * use the child references it finds.
 */
using System;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;
using ZaldaDor;

/// <summary>
/// ui class for waiting room chat cell
/// </summary>
public class uiWaitingRoomChatCell : MonoBehaviour
{
    /// <summary>
    /// Horizontal gap, in local units, between the name, bubble and content.
    /// </summary>
    private static readonly float ITEM_SPAN = 5.0f;
    private UILabel m_ChaterName;
    private Transform m_BubbleRoot;
    private UISprite m_Bubble;
    private UILabel m_MsgType;
    private UILabel m_ChatContent;

    private CChatInfo m_Data;

    /// <summary>
    /// True once the sender's user info has been drawn. It stops the per-frame retry.
    /// </summary>
    private bool m_bUserReady;

    public void OnPageInit()
    {
        m_ChaterName = this.transform.Find("name").GetComponent<UILabel>();
        m_BubbleRoot = this.transform.Find("sign");
        m_Bubble = this.transform.Find("sign/sign").GetComponent<UISprite>();
        m_MsgType = this.transform.Find("sign/signType").GetComponent<UILabel>();
        m_ChatContent = this.transform.Find("content").GetComponent<UILabel>();
    }

    void Awake()
    {
        m_Data = null;
        m_bUserReady = false;
    }

    void Update()
    {
        if (false == m_bUserReady)
        {
            _RequestChatUserInfo();
        }
    }

    /// <summary>
    /// 添加系统消息
    /// </summary>
    public void AddSystemInfo(enumSystemNoticeType type, string content)
    {
        // A notice has no sender, so the name is cleared and the bubble takes the name's position,
        // with the sign2 sprite and the notice label.
        m_ChaterName.text = "";

        CMiscHelp.SetActive(m_BubbleRoot, true);
        CMiscHelp.SetActive(m_Bubble, true);
        CMiscHelp.SetActive(m_MsgType, true);
        m_Bubble.spriteName = "sign2";
        m_MsgType.text = CTextHelp.GetInstance().GetText("system_info_type_notice");
        m_BubbleRoot.transform.localPosition = m_ChaterName.transform.localPosition;

        // Encoding is turned on for notices and off again by SetData, so only notice content has
        // its markup codes parsed.
        m_ChatContent.supportEncoding = true;

        // The content is placed past the bubble before its wrap width and size are worked out.
        CMiscHelp.SetObjectPositionX(m_ChatContent.gameObject, m_BubbleRoot.transform.localPosition.x + m_Bubble.transform.localScale.x + ITEM_SPAN);
        // Content width is what is left of 240 after the content's x position. Content at x 100
        // gets a line width of 140.
        m_ChatContent.lineWidth = 240 - (int)m_ChatContent.transform.localPosition.x;
        Vector2 newScreenSize = CChatManager.GetInstance().SelectEmoticons(content, m_ChatContent, null);

        if (null != this.GetComponent<DMListViewItem>())
        {
            // Row length is the measured content height with a floor of 22. A height of 15 gives
            // 22, and 40 stays 40.
            this.GetComponent<DMListViewItem>().SetLength(Mathf.Clamp(newScreenSize.y, 22.0f, float.MaxValue), Mathf.Clamp(newScreenSize.y, 22.0f, float.MaxValue));
        }

        // Notice text is drawn in a fixed color of (235, 166, 0).
        m_ChatContent.color = new Color(235 / 255.0f, 166 / 255.0f, 0 / 255.0f);
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData(CChatInfo curData)
    {
        m_Data = curData;
        // A new message resets the ready flag, so its user info is drawn even when the cell is
        // reused.
        m_bUserReady = false;
        m_ChatContent.supportEncoding = false;

        _RequestChatUserInfo();
    }

    /// <summary>
    /// 判断用户信息是否可用，若为否则继续请求
    /// </summary>
    private void _RequestChatUserInfo()
    {
        if (null == m_Data)
        {
            return;
        }

        if (m_bUserReady)
        {
            return;
        }

        Vector2 newScreenSize = Vector2.zero;

        if (false == m_bUserReady)
        {
            CChatUserInfo userInfo = m_Data.UserInfo;

            if (null != userInfo)
            {
                m_bUserReady = true;
                m_ChaterName.text = userInfo.UserName;
                // Name color depends on member level, sender id and sex. The bubble starts
                // ITEM_SPAN after the drawn name, so a name at x 0 that is 60 wide puts the bubble
                // at 65.
                m_ChaterName.color = CMiscHelp.GetRoleNameColor(userInfo.MemberLevel, userInfo.SenderID, userInfo.UserSex);

                CMiscHelp.SetActive(m_BubbleRoot, true);
                CMiscHelp.SetActive(m_Bubble, true);
                CMiscHelp.SetActive(m_MsgType, false);
                m_Bubble.spriteName = "sign";

                CMiscHelp.SetObjectPositionX(m_BubbleRoot.gameObject, m_ChaterName.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(m_ChaterName) + ITEM_SPAN);

                // Voice and image messages show fixed localized text instead of their content.
                // Text longer than 80 characters is cut to its first 80, so a 120-character
                // message shows 80.
                if (enumChatMessageType.enumChatMessageType_Voice == m_Data.MessageInfo.Type)
                {
                    m_ChatContent.text = CTextHelp.GetInstance().GetText("quick_chat_send_voice_msg");
                }
                else if (enumChatMessageType.enumChatMessageType_Image == m_Data.MessageInfo.Type)
                {
                    m_ChatContent.text = CTextHelp.GetInstance().GetText("quick_chat_send_image_msg");
                }
                else
                {
                    string msg = m_Data.MessageInfo.ChatContent;

                    if (80 < msg.Length)
                    {
                        m_ChatContent.text = msg.Substring(0, 80);
                    }
                    else
                    {
                        m_ChatContent.text = msg;
                    }
                }

                CMiscHelp.SetObjectPositionX(m_ChatContent.gameObject, m_BubbleRoot.transform.localPosition.x + m_Bubble.transform.localScale.x + ITEM_SPAN);
                m_ChatContent.lineWidth = 240 - (int)m_ChatContent.transform.localPosition.x;

                // SelectEmoticons gets the shown text, the label and the sender info, and returns
                // the size used for the row length.
                newScreenSize = CChatManager.GetInstance().SelectEmoticons(m_ChatContent.text, m_ChatContent, userInfo);

                if (null != this.GetComponent<DMListViewItem>())
                {
                    this.GetComponent<DMListViewItem>().SetLength(Mathf.Clamp(newScreenSize.y, 22.0f, float.MaxValue), Mathf.Clamp(newScreenSize.y, 22.0f, float.MaxValue));
                }
            }
            else
            {
                // No user info yet, so placeholders are shown and the bubble is hidden.
                // m_bUserReady stays false, so Update retries on the next frame.
                m_ChaterName.text = "???";
                m_BubbleRoot.gameObject.SetActive(false);
                m_ChatContent.text = "???";
            }
        }
    }
}
