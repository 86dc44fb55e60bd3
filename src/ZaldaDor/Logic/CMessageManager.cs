using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The mailbox: system and player messages, kept per type as the server sends them page by
    /// page, and the requests the message window sends about them.
    /// </summary>
    public class CMessageManager
    {
        public const int MESSAGE_COUNT_IN_ONE_PAGE = 10;

        private static CMessageManager s_Instance = null;
        private List<CMessageData>[] m_Messages = new List<CMessageData>[(int)enumMessageType.enumMessageType_Count];
        private bool[] m_bReceived = new bool[(int)enumMessageType.enumMessageType_Count];
        private int[] m_ServerCount = new int[(int)enumMessageType.enumMessageType_Count];
        private int[] m_SendCount = new int[(int)enumMessageType.enumMessageType_Count];

        public enumMessageType ActiveLabel = enumMessageType.enumMessageType_Count;
        public int ActiveIndex = -1;
        public GameObject LastItem = null;
        public bool IsSystemMsgChanged = false;
        public bool IsPlayerMsgChanged = false;
        public bool MenuStateValid = false;

        public static CMessageManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CMessageManager();
            }
            return s_Instance;
        }

        private CMessageManager()
        {
            for (int i = 0; i < m_Messages.Length; ++i)
            {
                m_Messages[i] = new List<CMessageData>();
            }
        }

        /// <summary>
        /// id is the number the server says the mailbox holds for the type, -1 until the first page
        /// arrives (the window makes its list that long once, and its rows show the pages asked for
        /// ahead of the scroll); count is the number of messages held.
        /// </summary>
        public void GetMessageCountInfoByType(enumMessageType type, ref int id, ref int count)
        {
            id = m_bReceived[(int)type] ? m_ServerCount[(int)type] : -1;
            count = m_Messages[(int)type].Count;
        }

        public CMessageData GetMessageByIndex(enumMessageType type, int index)
        {
            if (type < 0 || type >= enumMessageType.enumMessageType_Count || index < 0 || index >= m_Messages[(int)type].Count)
            {
                return null;
            }
            return m_Messages[(int)type][index];
        }

        public int GetMessageSendCount(int type)
        {
            return m_SendCount[type];
        }

        public void SetMessageGetGiftState(enumMessageType type, int index, bool bGot)
        {
            CMessageData data = GetMessageByIndex(type, index);
            if (null != data)
            {
                data.m_IsGetAttachment = bGot;
            }
        }

        /// <summary>
        /// Asks for the next page of the type, from the first message not asked for yet.
        /// </summary>
        public void SendRequestNextPageInfoToServer(int type)
        {
            if (m_bReceived[type] && m_SendCount[type] >= m_ServerCount[type])
            {
                return;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CustomClient_QUEST_MAIL_LIST);
            msg.Push(type);
            msg.Push(m_SendCount[type]);
            msg.Push(MESSAGE_COUNT_IN_ONE_PAGE);
            msg.Flush();
            m_SendCount[type] += MESSAGE_COUNT_IN_ONE_PAGE;
        }

        public CMessageData GetMessageByID(int msgID)
        {
            foreach (List<CMessageData> list in m_Messages)
            {
                CMessageData data = list.Find(m => m.m_MsgID == msgID);
                if (null != data)
                {
                    return data;
                }
            }
            return null;
        }

        public void SendToServerNotifyRead(int msgID)
        {
            CMessageData data = GetMessageByID(msgID);
            if (null != data)
            {
                data.m_IsReadAlready = true;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CustomClient_OPEN_MAIL);
            msg.Push(msgID);
            msg.Flush();
        }

        public void SendToServerGetGift(int msgID)
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CustomClient_GET_MAIL_ATTACHMENT);
            msg.Push(msgID);
            msg.Flush();
        }

        public void SendClearAllReadSign()
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CustomClient_CLEAR_ALL_READ_SIGNS);
            msg.Flush();
        }

        public void ClearAll()
        {
            for (int i = 0; i < m_Messages.Length; ++i)
            {
                m_Messages[i].Clear();
                m_bReceived[i] = false;
                m_ServerCount[i] = 0;
                m_SendCount[i] = 0;
            }
            ActiveIndex = -1;
            LastItem = null;
        }

        /// <summary>
        /// A page from the server: the mailbox's total for the type and the page's messages.
        /// </summary>
        public void OnMessagePage(enumMessageType type, int serverCount, List<CMessageData> page)
        {
            m_bReceived[(int)type] = true;
            m_ServerCount[(int)type] = serverCount;
            m_Messages[(int)type].AddRange(page);
            if (type == enumMessageType.enumMessageType_Player)
            {
                IsPlayerMsgChanged = true;
            }
            else
            {
                IsSystemMsgChanged = true;
            }
        }
    }
}
