/*
 * Joins a network link, whose callbacks are guarded by thread locks, to the per-frame game loop.
 * OnLinkSuccess and OnLinkFailed write the connection state, and DispatchMessage queues server
 * messages; each does so under its own lock. OnUpdate, called from CRoot.OnTick, either reports
 * one state change to the listeners or delivers one queued message. Sending serializes a message
 * into a reusable buffer, frames it into a second buffer, and writes the result to the link.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Logic;
using UnityEngine;
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Net
{
    public class CNetService : ILinkListener
    {
        public CNetService()
        {
            m_Lock = new CThreadLock();
            // Both fields start at -1; OnUpdate compares them to detect a state change.
            m_LinkStateOld = -1;
            m_LinkStateNow = -1;

            m_varOutBuffer = new BetterList<byte>();
            m_varStructBuffer = new BetterList<byte>();

            m_MsgListLock = new CThreadLock();
            m_msgFromServer = new System.Collections.Generic.LinkedList<ZaldaDor.Net.Protocol.INetMsgBaseS2C>();

            m_listeners = new System.Collections.Generic.List<INetListener>();
        }

        /// <summary>
        /// Maps Unity reachability: local area network becomes Wifi, carrier data becomes Other,
        /// and not reachable or any other value becomes None.
        /// </summary>
        public static enumNetWorkMode GetNetWorkMode()
        {
            enumNetWorkMode netWorkMode = enumNetWorkMode.enumNetWork_Wifi;
            switch (UnityEngine.Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    netWorkMode = enumNetWorkMode.enumNetWork_None;
                    break;

                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    netWorkMode = enumNetWorkMode.enumNetWork_Wifi;
                    break;

                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    netWorkMode = enumNetWorkMode.enumNetWork_Other;
                    break;
                default:
                    netWorkMode = enumNetWorkMode.enumNetWork_None;
                    break;
            }

            return netWorkMode;
        }

        /// <summary>
        /// Resets both states to -1 under the lock so OnUpdate sees no change. It then detaches
        /// this service as the link's listener before closing the link. The link object is kept so
        /// Link can reuse it.
        /// </summary>
        public void Close()
        {
            #region 重置连接状态
            m_Lock.Lock();
            m_LinkStateOld = -1;
            m_LinkStateNow = -1;
            m_Lock.UnLock();
            #endregion

            if (m_pNetLink != null)
            {
                m_pNetLink.SetListener(null);
                m_pNetLink.Close();
            }
        }

        public void OnUpdate()
        {
            //Connect 状态更新监测
            #region 1 连接状态监测，分发消息
            bool bConnect = true;
            bool bChange = false;
            // Example: OnLinkSuccess sets Now=1 and Old=-1. The values differ, so Old becomes 1
            // and each listener gets OnLinkSuccess once; on the next frame they match and nothing
            // is reported. After OnLinkFailed (Now=0), listeners get OnLinkUnConnected instead.
            m_Lock.Lock();
            if (m_LinkStateNow != m_LinkStateOld)
            {
                m_LinkStateOld = m_LinkStateNow;
                // Any state other than 0 counts as connected.
                bConnect = m_LinkStateOld != 0;
                bChange = true;
            }
            m_Lock.UnLock();
            if (bChange)
            {
                for (int i = 0; i < m_listeners.Count; i++)
                {
                    if (m_listeners[i] != null)
                    {
                        if (bConnect)
                        {
                            m_listeners[i].OnLinkSuccess();
                        }
                        else
                        {
                            m_listeners[i].OnLinkUnConnected();
                        }
                    }
                }

                //NOTE：清预防
                if(!bConnect)
                {
                    // On a disconnect, undelivered server messages are discarded.
                    m_MsgListLock.Lock();
                    m_msgFromServer.Clear();
                    m_MsgListLock.UnLock();
                }
                // A frame that reports a state change delivers no message; queued messages wait
                // for later calls.
                return;
            }
            #endregion


            //接收数据
            #region 2 发射消息
            ZaldaDor.Net.Protocol.INetMsgBaseS2C msgPop = null;
            // At most one message is taken per call, so five queued messages take five frames.
            // Listeners run outside the lock.
            m_MsgListLock.Lock();
            if (m_msgFromServer.Count != 0)
            {
                msgPop = m_msgFromServer.First.Value;
                m_msgFromServer.RemoveFirst();
            }
            m_MsgListLock.UnLock();

            if (msgPop != null)
            {
                for (int i = 0; i < m_listeners.Count; i++)
                {
                    if (m_listeners[i] != null)
                    {
                        m_listeners[i].OnReceiverMsg(msgPop);
                    }
                }
            }
            #endregion
        }

        public void Link(string serverIP, int port)
        {
            // Reuses the existing link, and sets the listener again because Close clears it.
            if (m_pNetLink == null) m_pNetLink = new CNetLink();
            m_pNetLink.SetListener(this);
            m_pNetLink.Init(serverIP, port);
        }

        public bool IsValid()
        {
            if (m_pNetLink == null || !m_pNetLink.IsValid()) return false;
            return true;
        }

        /// <summary>
        /// Wraps the data array in a CMsgCustom. SendMsgStruct's result is discarded.
        /// </summary>
        public void SendCustomMsg(ZaldaDor.CDataArray dr)
        {
            ZaldaDor.Net.Protocol.CMsgCustom msg = new ZaldaDor.Net.Protocol.CMsgCustom();
            msg.dataArray = dr;
            SendMsgStruct(msg);
        }
        /////////////////////////////
        #region ILinkListener
        public void DispatchMessage(ZaldaDor.Net.Protocol.INetMsgBaseS2C msgFromS)
        {
            // May run on the link's side; it appends to the queue under the list lock and ignores
            // null.
            if (msgFromS != null)
            {
                m_MsgListLock.Lock();
                m_msgFromServer.AddLast(msgFromS);
                m_MsgListLock.UnLock();
            }
        }
        /// <summary>
        /// Ignores null and compares by reference, so the same listener is never added twice.
        /// </summary>
        public void RegisterListener(INetListener listener)
        {
            if (listener == null) return;
            foreach (INetListener ls in m_listeners)
            {
                if (ls == listener) return;
            }
            m_listeners.Add(listener);
        }
        public void UnregisterListener(INetListener listener)
        {
            m_listeners.Remove(listener);
        }
        public void UnRegisterAll()
        {
            m_listeners.Clear();
        }

        public override void OnLinkSuccess()
        {
            m_Lock.Lock();
            m_LinkStateNow = 1;
            // Setting Old to -1 forces a mismatch, so a repeated success is reported again even if
            // Now was already 1.
            m_LinkStateOld = -1;
            m_Lock.UnLock();
        }

        public override void OnLinkFailed()
        {
            m_Lock.Lock();
            m_LinkStateNow = 0;
            m_LinkStateOld = -1;
            m_Lock.UnLock();
        }
        #endregion
        /// <summary>
        /// Returns false when there is no link, when there is no network (after telling each
        /// listener OnLinkUnConnected), when the message is null, or when the link is invalid.
        /// Returns true only after the framed bytes are sent.
        /// </summary>
        public bool SendMsgStruct(ZaldaDor.Net.Protocol.INetMsgBaseC2S msg)
        {
            if (m_pNetLink == null) return false;

            #region 无网络，则通知LogicService，调整界面提示
            // This check comes before the null-message check, so listeners are told about a
            // missing network even for a null message.
            if (GetNetWorkMode() == enumNetWorkMode.enumNetWork_None)
            {
                for (int i = 0; i < m_listeners.Count; i++)
                {
                    if (m_listeners[i] != null)
                    {
                        m_listeners[i].OnLinkUnConnected();
                    }
                }
                return false;
            }
            #endregion
            if (msg != null && IsValid())
            {
                m_varStructBuffer.Clear();
                m_varOutBuffer.Clear();
                msg.Serial(ref m_varStructBuffer);
                Help.FormatSendNetStream(ref m_varOutBuffer, m_varStructBuffer, 0, m_varStructBuffer.size);
                m_pNetLink.Send(m_varOutBuffer, 0, m_varOutBuffer.size);
                m_varOutBuffer.Clear();

                return true;
            }
            return false;
        }


        #region State
        /// <summary>
        /// Holds -1 when no state has been reported, 0 after a failure and 1 after a success.
        /// </summary>
        private int m_LinkStateOld;
        private int m_LinkStateNow;
        #endregion

        private CThreadLock m_Lock;
        private INetLink m_pNetLink;

        private System.Collections.Generic.List<INetListener> m_listeners;
        //临时编码空间
        private BetterList<byte> m_varOutBuffer;
        private BetterList<byte> m_varStructBuffer;

        //服务器解包--未派发的消息缓存
        private System.Collections.Generic.LinkedList<ZaldaDor.Net.Protocol.INetMsgBaseS2C> m_msgFromServer;
        //线程同步
        private CThreadLock m_MsgListLock;
    }
}
