/*
 * Downloads and caches the activity images for the login screen. Init builds a list URL from
 * config and queues a web request. The reply is a comma-separated list of file names. Cached files
 * not in the list are deleted from activityPic, and each listed name is then loaded from disk or
 * downloaded and saved. Every per-name outcome, success or failure, goes through PushImage, which
 * counts results and sets the state to End once the count reaches the number of listed names.
 * IsReady reports that state, and the textures stay in m_listTextures until Reset or DestroyAll.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZaldaDor.Net;
using ZaldaDor.Framework.Thread;
using UnityEngine;
using System.IO;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class logicActivityPic : ZaldaDor.Framework.IReadySite
    {
        static private logicActivityPic s_Instance = null;
        static public logicActivityPic GetInstance()
        {
            if (null != s_Instance)
                return s_Instance;

            s_Instance = new logicActivityPic();
            return s_Instance;
        }

        private enum enumCheckState
        { 
            enumCheckState_Url = 1,
            enumCheckState_Image = 2,
            enumCheckState_End = 10,
        }

        /// <summary>
        /// Stays at Url while the list request or image loads are outstanding. It switches to End
        /// when the request fails, the list is empty, or PushImage has counted every listed name.
        /// </summary>
        private enumCheckState m_checkState = enumCheckState.enumCheckState_Url;

        /// <summary>
        /// Textures are appended in the order PushImage is called, not by list index, and null
        /// results leave no gap.
        /// </summary>
        public BetterList<Texture2D> m_listTextures = null;

        /// <summary>
        /// m_serverCount is the number of names in the server reply, and m_localCount counts
        /// PushImage calls; Init resets both to 0.
        /// </summary>
        private int m_serverCount = 0;
        private int m_localCount = 0;
        //查询的Url结果
        class CActivityPicRealURLMsg : CThreadMsgWebGet
        {
            /// <summary>
            /// Called when the list request completes. On failure the state goes straight to End,
            /// so IsReady returns true with no textures.
            /// </summary>
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    logicActivityPic.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                    base.OnEndExcute();
                    return;
                }
                // The body is decoded as UTF-8, and only its first line is used.
                string retString = 0 >= GetSize() ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());

                base.OnEndExcute();
                string[] param = null;

                if (!string.IsNullOrEmpty(retString))
                {
                    //去除返回数据中的换行
                    int index = retString.IndexOf('\n');
                    // An index above 0 means the line has at least one character before the
                    // newline; a trailing \r is trimmed, so "a.png,b.png\r\nx" becomes
                    // "a.png,b.png". A body that starts with a newline is split unchanged.
                    if (0 < index)
                    {
                        retString = retString.Remove(index).TrimEnd('\r');
                    }
                    //按逗号拆分出图片文件名
                    param = retString.Split(new char[] { ',' });
                }
                if (null != param && 0 < param.Length)
                {
                    CWriteVar.CreateDirectory("activityPic");

                    //获取服务器数据个数
                    logicActivityPic.GetInstance().m_serverCount = param.Length;
                    //--------------------删除服务器列表中没有的本地文件------------
                    try
                    {
                        string loc_root = CIOVar.GetUserRootPath() + "/activityPic";
                        //获取本地已有文件的全部路径
                        string[] activePicNames = Directory.GetFiles(loc_root);
                        if (null != activePicNames)
                        {
                            for (int i = 0; i < activePicNames.Length; i++)
                            {
                                bool rightdata = false;
                                if (!rightdata)
                                {
                                    string path = activePicNames[i];
                                    path = path.Replace('\\', '/');
                                    int pos = path.LastIndexOf('/');
                                    if (0 < pos)
                                    {
                                        path = path.Substring(pos + 1, path.Length - 1 - pos);
                                    }
                                    for (int j = 0; j < param.Length; j++)
                                    {
                                        if (param[j].CompareTo(path) == 0)
                                        {
                                            rightdata = true;
                                            break;
                                        }
                                    }
                                }
                                if (!rightdata)
                                {
                                    try
                                    {
                                        File.Delete(activePicNames[i]);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            activePicNames = null;
                        }
                    }
                    catch
                    {
                    }

                    // The image folder is the lowercased webLoginBroadCastRealUrl up to its last
                    // /notice/, plus /activity/, e.g. "h/s/notice/" becomes "h/s/activity/". If
                    // /notice/ is missing or sits at index 0, the URL is emptied and missing files
                    // are counted as failures instead of being downloaded.
                    string tmpUrl = CNetServerConfig.GetInstance().GetConfigString("webLoginBroadCastRealUrl", "");
                    if (!string.IsNullOrEmpty(tmpUrl))
                    {
                        tmpUrl = tmpUrl.ToLower();
                        int pos = tmpUrl.LastIndexOf("/notice/");
                        if (0 < pos)
                        {
                            tmpUrl = tmpUrl.Substring(0, pos) + "/activity/";
                        }
                        else
                        {
                            tmpUrl = string.Empty;
                        }
                    }
                    string path1 = CIOVar.GetUserRootPath();

                    for (int i = 0; i < param.Length; i++)
                    {
                        // Names containing a slash or backslash, and the names . and .., are never
                        // read or fetched, but they still count toward m_serverCount through
                        // PushImage(null).
                        if (!IsPlainFileName(param[i]))
                        {
                            logicActivityPic.GetInstance().PushImage(null);
                            continue;
                        }

                        string t_file = "activityPic/" + param[i];

                        // Cached files are read back on the web thread instead of being downloaded
                        // again.
                        if (CIOVar.IsFileExist(t_file))
                        {
                            CActivityPicLocalLoadImageMsg msg = new CActivityPicLocalLoadImageMsg();
                            msg.SetUrl(string.Empty);
                            msg.m_target = null;
                            msg.m_fileName = t_file;
                            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(tmpUrl))
                            {
                                logicActivityPic.GetInstance().PushImage(null);
                            }
                            else
                            {
                                CActivityPicDownImageMsg msg = new CActivityPicDownImageMsg();
                                msg.m_fileName = param[i];
                                msg.SetUrl(tmpUrl + param[i]);
                                msg.m_target = null;
                                CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);
                            }
                        }
                    }
                    param = null;
                    return;
                }
                logicActivityPic.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
            }
        }
        class CActivityPicLocalLoadImageMsg : CThreadMsgWebGet
        {
            public string m_fileName;
            public Texture2D m_target;

            byte[] result;

            /// <summary>
            /// Reads the cached file in the background step; any exception leaves result null, and
            /// OnEndExcute then pushes a null texture.
            /// </summary>
            public override void OnBackGroundExcuteEnd()
            {
                result = null;
                try
                {
                    result = CReadVar.ReadFile(m_fileName);
                }
                catch
                {
                    result = null;
                }

            }
            public override void OnEndExcute()
            {

                if (null != result && 0 < result.Length)
                {
                    try
                    {

                        try
                        {
                            // The 1x1 size is only a placeholder; LoadImage resizes the texture to
                            // match the decoded image.
                            m_target = new Texture2D(1, 1, TextureFormat.RGB24, false);
                            m_target.LoadImage(result);
                        }
                        catch
                        {
                            m_target = null;
                        }


                    }
                    finally
                    {
                        result = null;
                    }
                }

                // Called whether or not loading worked, so this name is counted once.
                logicActivityPic.GetInstance().PushImage(m_target);

                m_target = null;
                
                base.OnEndExcute();

            }
        }
        //下载图片后加入显示
        class CActivityPicDownImageMsg : CThreadMsgWebGet
        {
            public string m_fileName;
            public Texture2D m_target;
            byte[] result;
            /// <summary>
            /// In the background step, a successful non-empty download is written to activityPic
            /// under its listed name and copied into a private array for OnEndExcute to decode.
            /// </summary>
            public override void OnBackGroundExcuteEnd()
            {
                int size = this.GetSize();
                result = null;
                if (IsSuccess() && 0 < size)
                {
                    if (!string.IsNullOrEmpty(m_fileName))
                    {
                        CWriteVar.WriteFile("activityPic/" + m_fileName, GetBuffer(), 0, size, true);
                    }

                    try
                    {
                        result = new byte[size];
                        Array.Copy(GetBuffer(), result, size);

                    }
                    catch
                    {
                        result = null;
                    }
                }
            }
            public override void OnEndExcute()
            {
                // A failed request or an empty body still calls PushImage(null), so the count
                // advances.
                if (IsSuccess() && null != result && 0 < result.Length)
                {

                    try
                    {
                        m_target = new Texture2D(1, 1, TextureFormat.RGB24, false);
                        m_target.LoadImage(result);
                    }
                    catch
                    {
                        m_target = null;
                    }



                    logicActivityPic.GetInstance().PushImage(m_target);

                }
                else
                {
                    logicActivityPic.GetInstance().PushImage(null);
                }
                
                result = null;
                m_target = null;
                base.OnEndExcute();
            }
        }

        
        public bool IsReady()
        {
            if (m_checkState != enumCheckState.enumCheckState_End)
            {
                return false;
            }

            return true;
        }

        private bool m_bInited = false;

        /// <summary>
        /// Destroys each non-null texture through CMiscHelp.Destroy and then calls Release on the
        /// list; the list object itself is kept.
        /// </summary>
        public void DestroyAll()
        {
            if(null != m_listTextures)
            {
                for (int i = 0; i < m_listTextures.size; i++)
                {
                    if (null != m_listTextures[i])
                    {
                        CMiscHelp.Destroy(m_listTextures[i]);
                        m_listTextures[i] = null;
                    }
                }
                m_listTextures.Release();
            }
        }

        /// <summary>
        /// Precondition: Init has run, because m_listTextures is null until then.
        /// </summary>
        public int GetCount()
        {
            return m_listTextures.size;
        }
        /// <summary>
        /// Out-of-range indexes return null instead of throwing.
        /// </summary>
        public Texture2D GetTexture(int index)
        {
            if (0 > index || m_listTextures.size <= index)
                return null;

            return m_listTextures[index];
        }
        /// <summary>
        /// Clearing m_bInited lets the next Init fetch everything again.
        /// </summary>
        public void Reset()
        {
            m_bInited = false;
            DestroyAll();
        }
        /// <summary>
        /// Runs only once until Reset is called.
        /// </summary>
        public void Init()
        {
            if (m_bInited)
                return;
            m_bInited = true;

            //默认等待
            m_checkState = enumCheckState.enumCheckState_Url;

            m_serverCount = 0;
            m_localCount = 0;

            m_listTextures = new BetterList<Texture2D>();

            // The lowercased webLoginBroadCast must contain /s/notice/notice_ and .html, each
            // after index 0; otherwise the URL is emptied and the state goes to End with no
            // request.
            string url = CNetServerConfig.GetInstance().GetConfigString("webLoginBroadCast", "");
            if (!string.IsNullOrEmpty(url))
            {
                url = url.ToLower();
                string g_prefix = "/s/notice/notice_";
                int index = url.LastIndexOf(g_prefix);

                if (0 < index)
                {
                    int htmlIndex = url.LastIndexOf(".html");
                    if (0 < htmlIndex)
                    {
                        try
                        {
                            string urlfname = url.Substring(index + g_prefix.Length, htmlIndex - index - g_prefix.Length);
                            string tmpWebGet = CNetServerConfig.GetInstance().GetConfigString("webServerGet", "");

                            tmpWebGet = tmpWebGet.Replace("photo", "activity");//修改了url

                            string tmpSub = "/";
                            string tmpurl = CNetServerConfig.GetInstance().GetConfigString("webLoginBroadCast", "");
                            // The request URL uses the webLoginBroadCast value without
                            // lowercasing. Its last path segment has notice replaced by activity
                            // and is appended after a slash to webServerGet with photo replaced by
                            // activity, e.g. segment notice_12.html becomes activity_12.html.
                            string[] param = tmpurl.Split(new char[] { '/' });

                            //获得随机编号数字文件名
                            string textname = param[param.Length - 1];
                            string q_tmpUrl = textname.Replace("notice", "activity");
                            url = tmpWebGet + tmpSub + q_tmpUrl;
                        }
                        catch
                        {
                            // Any exception while building the URL empties it, which ends checking
                            // below.
                            url = string.Empty;
                        }
                    }
                    else
                    {
                        url = string.Empty;
                    }
                }
                else
                {
                    url = string.Empty;
                }
            }

            //无地址直接返回
            if (string.IsNullOrEmpty(url))
            {
                m_checkState = enumCheckState.enumCheckState_End;
                return;
            }
            ///进入检测状态
            m_checkState = enumCheckState.enumCheckState_Url;
            CActivityPicRealURLMsg msg = new CActivityPicRealURLMsg();
            msg.SetUrl(url);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);

        }

        /// <summary>
        /// Rejects names that could point outside activityPic: empty names, . and .., and any name
        /// containing a path separator.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "." || name == "..")
                return false;
            return name.IndexOfAny(new char[] { '/', '\\' }) < 0;
        }

        /// <summary>
        /// Each listed name produces one call here, success or not. The call that brings
        /// m_localCount up to m_serverCount sets End, e.g. 3 names end on the third call. Null
        /// textures are counted but not stored.
        /// </summary>
        private void PushImage(Texture2D texPtr)
        {
            m_localCount++;
            if (m_localCount >= m_serverCount)
            {
                m_checkState = enumCheckState.enumCheckState_End;
            }

            if (null != texPtr)
            {
                m_listTextures.Add(texPtr);
            }         
        }
    }
}
