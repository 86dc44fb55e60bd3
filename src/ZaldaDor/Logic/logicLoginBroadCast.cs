/*
 * Fetches the login broadcast text in two steps and caches it on disk. The first GetInstance call
 * reads webLoginBroadCast and, if it is set, requests it; the reply is a file name. If
 * broadcast/<name> exists, the cached text is used. Otherwise the broadcast folder is deleted and
 * recreated, and the text is downloaded from webLoginBroadCastRealUrl plus the name, then written
 * to that folder and kept in memory. m_checkState becomes 10 on every finishing path, and IsReady
 * hands out m_lastBroadCast only at 10.
 */
using System;
using System.Text;
using ZaldaDor.Net;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Framework.IO;

namespace ZaldaDor.Logic
{
    public class logicLoginBroadCast
    {

        /// <summary>
        /// Handles the reply that names the current broadcast file. The do/while(false) lets each
        /// failing case set its state and break through to a single base call.
        /// </summary>
        class CBroadCastRealURLMsg : CThreadMsgWebGet
        {
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    logicLoginBroadCast.GetInstance().m_lastBroadCast = string.Empty;
                    logicLoginBroadCast.GetInstance().m_checkState = 10;
                    base.OnEndExcute();
                    return;
                }

                string retString = 0 >= GetSize() ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());

                do
                {
                    if (string.IsNullOrEmpty(retString))
                    {
                        logicLoginBroadCast.GetInstance().m_lastBroadCast = string.Empty;
                        logicLoginBroadCast.GetInstance().m_checkState = 10;
                        break;
                    }


                    // The name is lowercased and must be a plain file name, so it can only refer
                    // to a file inside broadcast.
                    retString = retString.ToLower();
                    if (!IsPlainFileName(retString))
                    {
                        logicLoginBroadCast.GetInstance().m_lastBroadCast = string.Empty;
                        logicLoginBroadCast.GetInstance().m_checkState = 10;
                        break;
                    }
                    string subName = "broadcast/" + retString;

                    if (CIOVar.IsFileExist(subName))
                    {
                        byte[] result = CReadVar.ReadFile(subName);

                        // A cache hit finishes here, with no second request.
                        logicLoginBroadCast.GetInstance().m_checkState = 10;
                        logicLoginBroadCast.GetInstance().m_lastBroadCast = result != null && 0 < result.Length ? System.Text.Encoding.UTF8.GetString(result) : string.Empty;
                        break;
                    }


                    // Deleting the folder first removes every older broadcast file, leaving only
                    // the one about to be downloaded.
                    CIOVar.RemoveDirectory("broadcast");
                    CWriteVar.CreateDirectory("broadcast");

                    string rootUrl = CNetServerConfig.GetInstance().GetConfigString("webLoginBroadCastRealUrl", "");

                    if (string.IsNullOrEmpty(rootUrl))
                    {
                        logicLoginBroadCast.GetInstance().m_checkState = 10;
                        logicLoginBroadCast.GetInstance().m_lastBroadCast = string.Empty;
                        break;
                    }

                    // The name is appended with no separator, e.g. root ".../broadcast/" and name
                    // "b1.txt" give ".../broadcast/b1.txt".
                    rootUrl = rootUrl.ToLower() + retString;

                    CBroadCastTextMsg msg2 = new CBroadCastTextMsg();
                    msg2.m_fileName = retString;
                    msg2.SetUrl(rootUrl);
                    CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg2);

                } while (false);

                base.OnEndExcute();
            }
        }
        class CBroadCastTextMsg : CThreadMsgWebGet
        {
            public string m_fileName;

            /// <summary>
            /// Writes the downloaded text to disk in the background step; OnEndExcute then decodes
            /// the same buffer as UTF-8.
            /// </summary>
            public override void OnBackGroundExcuteEnd()
            {
                if (IsSuccess() && 0 < GetSize())
                {
                    CWriteVar.WriteFile("broadcast/" + m_fileName, GetBuffer(), 0, GetSize(), true);
                }
            }
            public override void OnEndExcute()
            {
                // The state is set before the success check, so a failed download still makes
                // IsReady true, with an empty string.
                logicLoginBroadCast.GetInstance().m_checkState = 10;
                if (!IsSuccess())
                {
                    logicLoginBroadCast.GetInstance().m_lastBroadCast = string.Empty;
                    base.OnEndExcute();
                    return;
                }

                if (0 < GetSize())
                {
                    logicLoginBroadCast.GetInstance().m_lastBroadCast = System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                }
                else
                {
                    logicLoginBroadCast.GetInstance().m_lastBroadCast = string.Empty;
                }
                base.OnEndExcute();
            }   
        }

        private static bool IsPlainFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "." || name == "..")
                return false;
            return name.IndexOfAny(new char[] { '/', '\\' }) < 0;
        }

        static private logicLoginBroadCast s_Instance = null;
        static public logicLoginBroadCast GetInstance() 
        { 
            if (null != s_Instance)
                return s_Instance;

            s_Instance = new logicLoginBroadCast();
            return s_Instance; 
        }
        
        private string m_lastBroadCast;

        //启动时加载Url地址1
        private int m_checkState = 1;
        /// <summary>
        /// result is assigned only when this returns true; while the state is not 10, it is left
        /// unchanged.
        /// </summary>
        public bool IsReady(ref string result)
        {
            if (10 == m_checkState)
            {
                result = m_lastBroadCast;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The request starts in the constructor, so the first GetInstance call begins the fetch;
        /// an empty config skips straight to 10.
        /// </summary>
        private logicLoginBroadCast()
        {
            m_lastBroadCast = string.Empty;//初始赋值为空
            string url = CNetServerConfig.GetInstance().GetConfigString("webLoginBroadCast", "");
            //url地址为空直接返回进入状态10（首条）
            if (string.IsNullOrEmpty(url))
            {
                m_checkState = 10;
                return;
            }
            //url地址非空进入状态1
            m_checkState = 1;
            // The first URL is lowercased before the request.
            url = url.ToLower();
            CBroadCastRealURLMsg msg = new CBroadCastRealURLMsg();
            msg.SetUrl(url);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);

        }
    }
}
