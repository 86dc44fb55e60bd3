/*
 * Queues public speaker chat messages and shows them one at a time in the speaker box window.
 * Messages enter speakMessageQueue through EnterQueue. Refresh, called with the frame delta, opens
 * the box for the head message, keeps it up for max_speaker_life_time and, while a box is open,
 * advances at a pace set by the message's Count string. A single stSpeaker slot carries a message
 * to the window: PushSpeaker fills it and closes any open box, and PopSpeaker returns a copy and
 * empties it. The timer created for each shown message calls OnTimerProc, which closes the box and
 * marks the show as ended.
 */
using UnityEngine;
using ZaldaDor.Framework;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class stSpeaker
    {
        /// <summary>
        /// 发送者的身份
        /// </summary>
        public CChatUserInfo _stUserInfo;

        /// <summary>
        /// 说的内容
        /// </summary>
        public string _stContent;

        /// <summary>
        /// 喇叭数量
        /// </summary>
        public string _stCount;

        public stSpeaker()
            : this(null, "", "")
        {

        }

        public stSpeaker(CChatUserInfo userInfo, string content,string count)
        {
            _stUserInfo = userInfo;
            _stContent = content;
            _stCount = count;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public stSpeaker Clone()
        {
            // The copy shares the same CChatUserInfo object, because only the references are
            // copied.
            stSpeaker speaker = new stSpeaker();

            speaker._stUserInfo = _stUserInfo;
            speaker._stContent = _stContent;
            speaker._stCount = _stCount;

            return speaker;
        }

        /// <summary>
        /// A null sender is what marks the slot as empty for IsEmpty and PopSpeaker.
        /// </summary>
        public void Reset()
        {
            _stUserInfo = null;
            _stContent = "";
            _stCount = "";
        }
    }
    /// <summary>
    /// 公共频道
    /// </summary>
    public class PublicSpeakerMessage
    {
        /// <summary>
        /// CSpeaker uses only Info.UserInfo, both as the sender and for its SenderID.
        /// </summary>
        public CChatInfo Info;
        public string Text=string.Empty;
        /// <summary>
        /// Must be empty or an integer string, because Refresh parses it to choose the pacing
        /// interval.
        /// </summary>
        public string Count=string.Empty;
        public PublicSpeakerMessage(CChatInfo info, string text, string count)
        {
            this.Info = info;
            this.Text = text;
            this.Count = count;
        }
    }
    /// <summary>
    /// 扬声器
    /// </summary>
    public class CSpeaker
    {
        /// <summary>
        /// Gap in seconds between two messages while a box is open. It is loaded from max_interval
        /// (default 0.1), then overwritten in Refresh from the head message's Count.
        /// </summary>
        private float interval = 2;
        /// <summary>
        /// Time.time in milliseconds when the last message was shown or advanced; it is compared
        /// against interval and max_speaker_life_time, both scaled by 1000.
        /// </summary>
        private float e_time;
        /// <summary>
        /// How long a box stays up: it is both the close timer's delay and the minimum gap checked
        /// before a box is replaced. The default from config is 3.0.
        /// </summary>
        private float max_speaker_life_time;

        private Queue<PublicSpeakerMessage> speakMessageQueue;
        private CSpeaker()
        {
            m_IsEnable = true;
            m_IsOpenChat = true;
            // Holds one message, not a queue, and is never set to null in this class. So isEmpty()
            // returns false, while the IsEmpty property checks whether the slot holds a sender.
            m_SpeakQueue = new stSpeaker();

            // Starts as ended, so the first Refresh with a queued message can open a box.
            IsSpeakerShowEnd = true;
            speakMessageQueue = new Queue<PublicSpeakerMessage>();
            max_speaker_life_time = CMiscConfig.GetInstance().GetFloat("max_speaker_life_time", 3.0f);
            interval = CMiscConfig.GetInstance().GetFloat("max_interval",0.1f);
        }
        public static CSpeaker GetInstance()
        {
            if (null == s_instance)
            {
                s_instance = new CSpeaker();
            }

            return s_instance;
        }

        /// <summary>
        /// 压入一条喇叭消息
        /// </summary>
        /// <param name="userInfo">说这话人的信息</param>
        /// <param name="content">内容</param>
        /// <param name="count">发送的喇叭累积使用次数</param>
        public void PushSpeaker(CChatUserInfo userInfo, string content, string count)
        {
            m_SpeakQueue._stUserInfo = userInfo;
            m_SpeakQueue._stContent = content;
            m_SpeakQueue._stCount = count;
            // Filling the slot also closes the open box and kills its timer through OnTimerProc,
            // so a caller must show the next box after this call.
            OnTimerProc();
        }
        public bool isEmpty()
        {
            if (m_SpeakQueue!=null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Moves the queue head into the slot without showing it; an empty queue leaves everything
        /// as it is.
        /// </summary>
        public void PushSpeaker()
        {
            PublicSpeakerMessage info = null;
            if (speakMessageQueue.Count > 0)
            {
                info = speakMessageQueue.Dequeue();
            }
            if (info != null)
            {
                GetInstance().PushSpeaker(info.Info.UserInfo, info.Text, info.Count);
            }
        }
        /// <summary>
        /// Returns null when the slot has no sender; otherwise it returns a copy and leaves the
        /// slot reset.
        /// </summary>
        public stSpeaker PopSpeaker()
        {
            stSpeaker speaker = null;

            if (null != m_SpeakQueue._stUserInfo)
            {
                speaker = m_SpeakQueue.Clone();

                m_SpeakQueue.Reset();
            }

            return speaker;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Refresh(float deltaTime)
        {
            // While disabled, the box is hidden on every call and the queue is left untouched.
            if (!IsEnable)
            {
                if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_SpeakerBox))
                {
                    CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SpeakerBox);
                }

                return;
            }

            if (!IsSpeakerShowEnd)
            {
                // While a box is open, the head message is only peeked at and stays queued until
                // the check below.
                if (!GetInstance().isEmpty() && speakMessageQueue.Count > 0)
                {
                    PublicSpeakerMessage info = speakMessageQueue.Peek();
                    if ("" != info.Count)
                    {
                        // Larger counts advance faster: below 6 waits 1.9, below 16 waits 1.6,
                        // below 31 waits 1.2, below 51 waits 0.8 and below 1000 waits 0.5, while
                        // 1000 or more keeps the previous interval. Count "20" gives 1.2, so with
                        // e_time at 5000 the next step comes once Time.time reaches 6.2. int.Parse
                        // throws on a non-numeric count.
                        if (int.Parse(info.Count) < 6)
                        {
                            interval = 1.9f;
                        }
                        else if (int.Parse(info.Count) < 16)
                        {
                            interval = 1.6f;
                        }
                        else if (int.Parse(info.Count) < 31)
                        {
                            interval = 1.2f;
                        }
                        else if (int.Parse(info.Count) < 51)
                        {
                            interval = 0.8f;
                        }
                        else if (int.Parse(info.Count) < 1000)
                        {
                            interval = 0.5f;
                        }
                    }
                    if ((Time.time * 1000) - e_time < interval * 1000)
                    {
                        return;
                    }
                    e_time = Time.time*1000;
                    // When CompareWith on the open box returns true, its close timer is reset and
                    // the head is removed. Otherwise the show is marked ended and the message
                    // stays queued for the next box.
                    if (m_speakBox.CompareWith(info.Info.UserInfo.SenderID, info.Text, info.Count))
                    {
                        CTimerManager.GetInstance().ResetTimer(m_timer);
                        speakMessageQueue.Dequeue();
                    }
                    else
                    {
                        IsSpeakerShowEnd = true;
                        CTimerManager.GetInstance().ResetTimer(m_timer);
                    }
                }

                return;
            }

            if (speakMessageQueue.Count > 0)
            {
                // No box exists yet, so the head is shown at once. The order matters: PushSpeaker
                // hides the window and kills the timer, so ShowUI and the new timer must come
                // after it.
                if (null == m_speakBox)
                {
                    e_time = Time.time * 1000;
                    PublicSpeakerMessage info = speakMessageQueue.Dequeue();
                    GetInstance().PushSpeaker(info.Info.UserInfo, info.Text, info.Count);
                    stSpeaker speaker = PopSpeaker();

                    GameObject uiObject = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SpeakerBox);
                    m_speakBox = uiObject.GetComponent<uiSpeakBox>();

                    if (null != m_speakBox)
                    {
                        m_speakBox.SetData(speaker);
                    }

                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SpeakerBox);
                    IsSpeakerShowEnd = false;
                    // The timer id is kept so that OnTimerProc and ResetTimer can refer to it.
                    m_timer = CTimerManager.GetInstance().CreateTimer(max_speaker_life_time, OnTimerProc, 1);
                }
                else
                {
                    // A box reference remains after a show was ended by the CompareWith branch;
                    // the next message then waits until max_speaker_life_time has passed since
                    // e_time.
                    if ((Time.time * 1000) - e_time < max_speaker_life_time * 1000)
                    {
                        return;
                    }
                    e_time = Time.time*1000;
                    PublicSpeakerMessage info = speakMessageQueue.Dequeue();
                    GetInstance().PushSpeaker(info.Info.UserInfo, info.Text, info.Count);
                    stSpeaker speaker = PopSpeaker();

                    m_speakBox = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SpeakerBox).GetComponent<uiSpeakBox>();
                    m_speakBox.SetData(speaker);

                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SpeakerBox);
                    IsSpeakerShowEnd = false;

                    m_timer = CTimerManager.GetInstance().CreateTimer(max_speaker_life_time, OnTimerProc, 1);
                }
            }
        }
        public void EnterQueue(PublicSpeakerMessage info)
        {
            speakMessageQueue.Enqueue(info);
        }

        public void ClearPublicMessageQueue()
        {
            speakMessageQueue.Clear();
        }
        /// <summary>
        /// Serves as the timer callback and the close step: it drops the box reference, marks the
        /// show ended, hides the window and kills the stored timer.
        /// </summary>
        private void OnTimerProc()
        {
            m_speakBox = null;
            IsSpeakerShowEnd = true;
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SpeakerBox);
            CTimerManager.GetInstance().KillTimer(m_timer);
        }

        public bool IsEmpty
        { 
            get
            {
                return (null == m_SpeakQueue._stUserInfo);
            }
        }
        
        public bool IsEnable
        {
            set 
            {
                m_IsEnable = value;
            }

            get
            {
                return m_IsEnable;
            }
        }

        public bool IsOpenChat
        {
            set { m_IsOpenChat = value; }
            get { return m_IsOpenChat; }
        }

        public bool IsSpeakerShowEnd
        {
            set;
            get;
        }

        private bool m_IsOpenChat;
        private bool m_IsEnable;
        private stSpeaker m_SpeakQueue;

        private static CSpeaker s_instance = null;
        uiSpeakBox m_speakBox=null;
        int m_timer;
        int nCount = 0;
    }
}
