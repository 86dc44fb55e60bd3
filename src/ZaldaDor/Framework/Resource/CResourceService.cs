/*
 * Supplies resource server configuration and per-batch download bookkeeping. CResourceAdapter is a
 * lazily created singleton that reads a semicolon-separated server list from CNetServerConfig and
 * sets HTTP mode when that string starts with "http". It rereads the configuration on each
 * GetBaseWWWUrl call, so a changed value rebuilds the list. CResTaskContainer keys items by
 * lower-cased path and keeps only pending ones in its dictionary, while its counters keep growing
 * until Clear.
 */
using UnityEngine;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Version;
using ZaldaDor.Net;
using System.Collections.Generic;

namespace ZaldaDor.Framework.Resource
{
    //描述：原文件包与WWW加载包的适配器类
    public class CResourceAdapter
    {
        //以http方式顾名思义是通过remote方式访问资源
        //否则通过本地方式访问资源
        private bool m_httpType;
        private string m_strBaseUrl;
        //用来标识是否走从平台包拿资源的方式，经过打包流程的才能置为true
        private bool m_bUsePkgSystem;
        private static CResourceAdapter s_Instance = null;

        public static CResourceAdapter GetInstance()
        {
            // The instance is created on the first call and reused afterwards.
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CResourceAdapter();

            return s_Instance;
        }

        private List<string> m_urlList;
        
        private CResourceAdapter()
        {
            //资源一见识别机制：
            //1.本机版本的文件是否有效
            

            //目前该空间产生的动作包括 从远程下载；从远程获取（如果是下载压缩包则先保存在本地）；保存在本地
            m_bUsePkgSystem = true;
            // m_bUsePkgSystem is set true just above, so the base string always comes from the
            // config lookup with the built-in default as fallback.
            if (m_bUsePkgSystem)
            {
                m_strBaseUrl = CNetServerConfig.GetInstance().GetConfigString("resServerAndroid", "http://res.example/version/android/");
            }
            else
            {
                m_strBaseUrl = string.Empty;
            }
            // HTTP mode needs the string to begin with "http", which any https entry also does; a
            // local path does not.
            if (!string.IsNullOrEmpty(m_strBaseUrl) && 0 == m_strBaseUrl.IndexOf("http"))
            {
                m_httpType = true;
            }
            else
            {
                m_httpType = false;
            }
            m_urlList = new List<string>();
            ParseUrlList();
        }

        public bool IfUsePkgSystem()
        {
            return m_bUsePkgSystem;
        }

        public int GetBaseWWWUrlCount()
        {
            return this.m_urlList.Count;
        }

        public string GetBaseWWWUrl(int index)
        {
            string urlTemp = null;

            // The config is read on every call with the current base as fallback, and a changed
            // value replaces the base and rebuilds the list before indexing.
            urlTemp = CNetServerConfig.GetInstance().GetConfigString("resServerAndroid", m_strBaseUrl);

            if(string.Compare(m_strBaseUrl, urlTemp) != 0)
            {
                this.m_strBaseUrl = urlTemp;
                this.ParseUrlList();
            }

            // Out-of-range indexes return null, including any index when the list is empty.
            if(0 > index || this.m_urlList.Count <= index)
                return null;

            return this.m_urlList[index];
        }

        private void ParseUrlList()
        {
            string[] urlStrings = null;
            int i;

            this.m_urlList.Clear();

            // Splits on ';' and drops empty pieces: "a;;b;" yields a and b, and an empty base
            // yields an empty list.
            urlStrings = m_strBaseUrl.Split(';');
            if(null == urlStrings || 0 >= urlStrings.Length)
            {
                this.m_urlList.Add(m_strBaseUrl);
                return;
            }

            for(i = 0; i < urlStrings.Length; i++)
            {
                if(!string.IsNullOrEmpty(urlStrings[i]))
                {
                    this.m_urlList.Add(urlStrings[i]);
                }
            }
        }
        public bool IfWWWType()
        {
            return m_httpType;
        }
    }

    public class CResTaskItem
    {
        public int m_nFileSize;
        public string m_resPath;
    }

    public class CResTaskContainer
    {
        public void Push(string resPath)
        {
            CResTaskItem temp = new CResTaskItem();
            temp.m_resPath = resPath;
            Push(temp);
        }

        public void Push(CResTaskItem taskItem)
        {
            // Null or empty paths are ignored, and a path already present after lower-casing is
            // not counted twice.
            if (null == taskItem || string.IsNullOrEmpty(taskItem.m_resPath))
            {
                return;
            }

            taskItem.m_resPath = taskItem.m_resPath.ToLower();
            if (!m_array.ContainsKey(taskItem.m_resPath))
            {
                m_array.Add(taskItem.m_resPath, taskItem);
                ++m_nCountTotal;
                m_bytesTotal += taskItem.m_nFileSize;
            }

        }


        public void SetResAllBytes(int bytes)
        {
            // m_bytesAll is set only here and is not reset by Clear.
            m_bytesAll = bytes;
        }

        public int GetResAllBytes()
        {
            return m_bytesAll;
        }

        public void Clear()
        {
            m_bytesDone = 0;
            m_bytesTotal = 0;
            m_nCountDone = 0;
            m_nCountTotal = 0;
            m_array.Clear();
        }

        public int GetTotalCount()
        {
            return m_nCountTotal;
        }

        public int GetDoneCount()
        {
            return m_nCountDone;
        }

        public int GetBytesDone()
        {
            return m_bytesDone;
        }

        public int GetBytesTotal()
        {
            return m_bytesTotal;
        }

        public void SetResult(string resPath, bool success)
        {
            if (null != resPath)
            {
                resPath = resPath.ToLower();
            }
            CResTaskItem resTaskItem = null;
            // Only pending items count. With A (100 bytes) and B (200) pushed, SetResult("A")
            // makes done 1 and 100 bytes and removes A, so a repeated call changes nothing.
            if (m_array.TryGetValue(resPath, out resTaskItem))
            {
                ++m_nCountDone;
                m_bytesDone += resTaskItem.m_nFileSize;
                m_array.Remove(resPath);
            }
        }

        public List<string> GetTaskNotDone()
        {
            // Returns null rather than an empty list when nothing is pending.
            if (m_array.Count == 0)
            {
                return null;
            }
            List<string> resList = new List<string>();
            Dictionary<string, CResTaskItem>.Enumerator it = m_array.GetEnumerator();
            while (it.MoveNext())
            {
                resList.Add(it.Current.Key);
            }
            return resList;
        }

        private int m_bytesDone = 0;
        private int m_bytesTotal = 0;
        private int m_bytesAll = 0;
        private int m_nCountDone = 0;
        private int m_nCountTotal = 0;
        /// <summary>
        /// Holds only items not yet reported; finished items are removed while the counters keep
        /// their contribution.
        /// </summary>
        private Dictionary<string, CResTaskItem> m_array = new Dictionary<string, CResTaskItem>();
    }
}
