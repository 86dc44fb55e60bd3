/*
 * Loads the server list and then the server states from configured URLs, unless a valid proxy
 * redirect is set. The constructor, run by the first GetInstance call, requests serverListURL and
 * passes its lines to CServerChoice.DeserialServerListInfo. RefreshServerState then requests
 * serverStateURL and passes those lines to DeserialServerStateInfo. m_checkState reaches End when
 * the state request finishes, or earlier when a URL is missing, a proxy applies, or the list
 * request fails or comes back empty. IsReady reports that state.
 */
using System;
using System.Text;
using ZaldaDor.Net;
using ZaldaDor.Framework.Thread;

namespace ZaldaDor.Logic
{
    public class logicServerList
    {

        class CBroadcastServerListMsg : CThreadMsgWebGet
        {
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    logicServerList.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                    base.OnEndExcute();
                    return;
                }
                string retString = 0 >= GetSize() ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                if (string.IsNullOrEmpty(retString))
                {
                    logicServerList.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                    base.OnEndExcute();
                    return;
                }

                // Split uses only \n, so lines from a \r\n body keep a trailing \r, and empty
                // lines are kept.
                string[] param = retString.Split(new char[] { '\n' });
                CServerChoice.GetInstance().DeserialServerListInfo(param);

                // The state request is sent only after a non-empty list, which keeps the state at
                // Begin until that request completes.
                logicServerList.GetInstance().RefreshServerState();

                base.OnEndExcute();

            }
        }
        class CBroadcastServerStateMsg : CThreadMsgWebGet
        {
            public override void OnEndExcute()
            {
                // End is set before the success check, so a failed or empty state reply still
                // makes IsReady true, with only the list applied.
                logicServerList.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                if (!IsSuccess())
                {
                    base.OnEndExcute();
                    return;
                }
                string retString = 0 >= GetSize() ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                if (string.IsNullOrEmpty(retString))
                {
                    base.OnEndExcute();
                    return;
                }
                string[] param = retString.Split(new char[] { '\n' });

                CServerChoice.GetInstance().DeserialServerStateInfo(param);

                base.OnEndExcute();

            }
        }

        enum enumCheckState
        {
            enumCheckState_None,
            enumCheckState_Begin,
            enumCheckState_End
        }

        static private logicServerList s_Instance = null;
        static public logicServerList GetInstance()
        {
            if (null == s_Instance)
                s_Instance = new logicServerList();
            return s_Instance;
        }

        private enumCheckState m_checkState = enumCheckState.enumCheckState_None;
        public bool IsReady()
        {
            return enumCheckState.enumCheckState_End == m_checkState;
        }

        /// <summary>
        /// Each call sends a new state request but never sets the state back to Begin, so after the
        /// first completion IsReady stays true during later refreshes.
        /// </summary>
        public void RefreshServerState()
        {
            string serverListStateURL = CNetServerConfig.GetInstance().GetConfigString("serverStateURL", "");
            if (string.IsNullOrEmpty(serverListStateURL))
            {
                GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                return;
            }
            CBroadcastServerStateMsg msg2 = new CBroadcastServerStateMsg();
            msg2.SetUrl(serverListStateURL);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg2);
        }

        private logicServerList()
        {

            m_checkState = enumCheckState.enumCheckState_None;
            string serverRedirectURL = CNetServerConfig.GetInstance().GetConfigString("urlProxy", "");
            
            // A configured urlProxy that CNetServerConfig accepts as valid skips both downloads.
            if (!string.IsNullOrEmpty(serverRedirectURL) && CNetServerConfig.GetInstance().IsValidProxy())
            {
                m_checkState = enumCheckState.enumCheckState_End;
                return;
            }

            string serverListURL = CNetServerConfig.GetInstance().GetConfigString("serverListURL", "");

            if (string.IsNullOrEmpty(serverListURL))
            {
                m_checkState = enumCheckState.enumCheckState_End;
                return;
            }
            m_checkState = enumCheckState.enumCheckState_Begin;

            CBroadcastServerListMsg msg = new CBroadcastServerListMsg();
            msg.SetUrl(serverListURL);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);
        }



    }
}
