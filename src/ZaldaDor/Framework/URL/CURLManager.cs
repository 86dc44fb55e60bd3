/*
 * Holds the queues, task details and results for photo downloads and uploads that another
 * component drives. For a download, PushTask queues the key and records the folder and the
 * callback, PopTask hands keys out in order, SetTaskTarget stores a copy of the fetched bytes, and
 * OnTaskEnd drops the task and calls its callback. The asker then reads the bytes with
 * GetUrlObject and frees them with RemoveUrlObject. For an upload, PushPostTask marks the path as
 * waiting, PopPostTask marks it running, and SetPostResult records success or failure for
 * GetPostState to report.
 */
using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Framework.URL
{
    /// <summary>
    /// Photo downloads and uploads: CMonoWWW takes the queued keys one by one, fetches them (or
    /// reads them from the cache folder), keeps the bytes here and tells the asker; uploads keep
    /// their state until the asker reads it.
    /// </summary>
    public class CURLManager
    {
        /// <summary>
        /// Everything needed to finish one download key: the folder given by the asker, the
        /// callback that OnTaskEnd calls, and the value handed back to that callback.
        /// </summary>
        class DownTask
        {
            public string m_LocalDirect;
            public OnUrlGetTaskDown m_CallBack;
            public long m_UserData;
        }

        static CURLManager s_Instance = null;
        /// <summary>
        /// A key is queued only when it has no entry in m_DownTasks. The entry stays from the push
        /// until OnTaskEnd, so a key pushed again after PopTask but before its end is not queued a
        /// second time.
        /// </summary>
        LinkedList<string> m_DownQueue = new LinkedList<string>();
        Dictionary<string, DownTask> m_DownTasks = new Dictionary<string, DownTask>();
        /// <summary>
        /// Bytes are kept per key until RemoveUrlObject. A null value marks a failed download, and
        /// GetUrlObject also gives null for a key it has never seen.
        /// </summary>
        Dictionary<string, byte[]> m_Results = new Dictionary<string, byte[]>();
        Queue<string> m_PostQueue = new Queue<string>();
        Dictionary<string, string> m_PostExpendNames = new Dictionary<string, string>();
        Dictionary<string, enumUrlState> m_PostStates = new Dictionary<string, enumUrlState>();

        public static CURLManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CURLManager();
            }
            return s_Instance;
        }

        public static string StaticGetUrl()
        {
            return CNetServerConfig.GetInstance().GetConfigString("urlPhotoGet", "");
        }

        public static string StaticPosUrl()
        {
            return CNetServerConfig.GetInstance().GetConfigString("urlPhotoPost", "");
        }

        // A key asked for again while it waits is asked for once.
        public void PushTask(string urlKey, bool bFront, string localDirect, OnUrlGetTaskDown callBack, long userData)
        {
            if (!m_DownTasks.ContainsKey(urlKey))
            {
                if (bFront)
                {
                    m_DownQueue.AddFirst(urlKey);
                }
                else
                {
                    m_DownQueue.AddLast(urlKey);
                }
            }
            // The task is overwritten on every push, so after repeated pushes only the last
            // caller's folder, callback and user data are used; bFront on a repeat push does not
            // move a key that is already queued.
            m_DownTasks[urlKey] = new DownTask { m_LocalDirect = localDirect, m_CallBack = callBack, m_UserData = userData };
        }

        public string PopTask()
        {
            if (0 == m_DownQueue.Count)
            {
                return null;
            }
            string urlKey = m_DownQueue.First.Value;
            m_DownQueue.RemoveFirst();
            return urlKey;
        }

        public string GetDwonloadTaskLocalDirect(string urlKey)
        {
            DownTask task = null;
            return m_DownTasks.TryGetValue(urlKey, out task) ? task.m_LocalDirect : null;
        }

        // Keeps the downloaded bytes (null when the download failed).
        public void SetTaskTarget(string urlKey, byte[] buffer, int start, int size)
        {
            // Copies only size bytes starting at start, so the caller may reuse its buffer. For
            // example, a 1024-byte buffer with start 0 and size 300 keeps a new 300-byte array. A
            // null buffer, or a size of 0 or less, stores null.
            byte[] result = null;
            if (null != buffer && 0 < size)
            {
                result = new byte[size];
                System.Array.Copy(buffer, start, result, 0, size);
            }
            m_Results[urlKey] = result;
        }

        public void OnTaskEnd(string urlKey)
        {
            DownTask task = null;
            if (m_DownTasks.TryGetValue(urlKey, out task))
            {
                // The task is removed before the callback runs, so the callback can push the same
                // key again and have it queued anew.
                m_DownTasks.Remove(urlKey);
                if (null != task.m_CallBack)
                {
                    task.m_CallBack(urlKey, task.m_UserData);
                }
            }
        }

        public byte[] GetUrlObject(string urlKey)
        {
            byte[] result = null;
            m_Results.TryGetValue(urlKey, out result);
            return result;
        }

        public void RemoveUrlObject(string urlKey)
        {
            m_Results.Remove(urlKey);
        }

        // Uploads a file of the user's folder; its name goes up with the extension given.
        public void PushPostTask(string path, string expendName)
        {
            // A path pushed twice is queued twice, while its extension and state entries are
            // shared and are reset to waiting.
            m_PostQueue.Enqueue(path);
            m_PostExpendNames[path] = expendName;
            m_PostStates[path] = enumUrlState.enumUrlState_Waitting;
        }

        public string PopPostTask()
        {
            if (0 == m_PostQueue.Count)
            {
                return null;
            }
            string path = m_PostQueue.Dequeue();
            m_PostStates[path] = enumUrlState.enumUrlState_Running;
            return path;
        }

        public string GetPostTaskExpendName(string path)
        {
            string name = null;
            // An unknown path gives an empty extension, not null.
            return m_PostExpendNames.TryGetValue(path, out name) ? name : "";
        }

        public void SetPostResult(string path, bool bSuccess)
        {
            m_PostStates[path] = bSuccess ? enumUrlState.enumUrlState_Success : enumUrlState.enumUrlState_Failed;
        }

        public enumUrlState GetPostState(string path)
        {
            enumUrlState state = enumUrlState.enumUrlState_None;
            m_PostStates.TryGetValue(path, out state);
            return state;
        }
    }
}
