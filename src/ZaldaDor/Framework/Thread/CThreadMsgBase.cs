/*
 * Supplies building blocks for work done across threads: a queue whose every operation runs under
 * one lock, a mutex wrapper, and a message base with three overridable stage hooks and a success
 * flag. The web-post message does a blocking form-encoded HTTP POST in its background hook and
 * leaves either the response body or the exception message in RequestRefuse, clearing the success
 * flag on failure.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Collections.Generic;
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Framework.Thread
{
    //////////////////////////////////////////////////////////////////////////
    public class CSafeLinkedList<T> 
    {
        /// <summary>
        /// Every method locks on this list object itself, and it is assigned only in the
        /// constructor, so each call acts as one atomic step for callers on different threads.
        /// </summary>
        LinkedList<T> m_list;
        public CSafeLinkedList()
        {
            m_list = new LinkedList<T>();
        }

        public void AddLast(T item)
        {
            lock (m_list)
            {
                m_list.AddLast(item);
            }
        }


        public void AddFirst( T item)
        {
            lock (m_list)
            {
                m_list.AddFirst(item);
            }
        }

        /// <summary>
        /// All items are appended under a single lock, so a Pop on another thread sees either none
        /// or all of them; a null or empty list returns before locking.
        /// </summary>
        public void PushList( List<T> listVal)
        {
            if (null == listVal || 0 == listVal.Count)
            {
                return;
            }

            int index = 0;
            lock (m_list)
            {
                for (index = 0; index < listVal.Count; index++)
                {
                    m_list.AddLast(listVal[index]);
                }
            }
        }


        /// <summary>
        /// Takes from the front, so items added with AddLast come out in first-in, first-out order;
        /// on an empty list it returns false and leaves refVal untouched.
        /// </summary>
        public bool Pop(ref T refVal)
        {
            bool retValue = false;
            lock (m_list)
            {
                if (0 != m_list.Count)
                {
                    refVal = m_list.First.Value;
                    m_list.RemoveFirst();
                    retValue = true;
                }
            }
            return retValue;
        }

        /// <summary>
        /// The count can already be out of date once the lock is released, so it cannot guarantee
        /// that a following Pop succeeds.
        /// </summary>
        public int GetCount()
        {
            int Value = 0;
            lock (m_list)
            {
                Value = m_list.Count;
            }
            return Value;
        }

        public void Clear()
        {
            lock (m_list)
            {
                m_list.Clear();
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public class CThreadLock
    {
        private System.Threading.Mutex m_lock;
        public CThreadLock()
        {
             // Passing false means no thread owns the mutex at creation; ownership is per thread,
             // so UnLock has to run on the thread whose Lock succeeded.
             m_lock = new System.Threading.Mutex(false);
        }

        public bool Lock()
        {
            if (false == m_lock.WaitOne())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The timeout is in milliseconds; false means the mutex was not acquired within it and
        /// UnLock must not follow.
        /// </summary>
        public bool Lock(int ms)
        {
            if (false == m_lock.WaitOne(ms))
            {
                return false;
            }
            return true;
        }
        public void UnLock()
        {
            m_lock.ReleaseMutex();
        }
    }

    public abstract class IThreadMsg
    {
        /// <summary>
        /// Starts true and is cleared only by SetFailded; ResetFaildFlag sets it back so the same
        /// message object can be run again.
        /// </summary>
        private bool m_bSuccess;
        public IThreadMsg()
        {
            m_bSuccess = true;
        }

        virtual public void OnBackGroundExcute( ) { }
        virtual public void OnBackGroundExcuteEnd()  { }
        virtual public void OnEndExcute() { }

        public void SetFailded()
        {
            m_bSuccess = false;
        }

        public void ResetFaildFlag()
        {
            m_bSuccess = true;
        }

        public bool IsSuccess()
        {
            return m_bSuccess;
        }
    }

    public abstract class IWebGetMsgBase : IThreadMsg
    {
        public virtual byte[] GetBuffer() { return null; }
        public virtual int GetSize() { return 0; }

        protected String m_url;

        public void SetUrl(String url)
        {
            m_url = url;
        }

        public String GetUrl()
        {
            return m_url;
        }
    }

    public abstract class IWebPostMsgBase : IThreadMsg
    {
        protected String m_Params;
        protected String m_url;

        public void SetUrl(String url)
        {
            m_url = url;
        }

        public void SetParams(String _param)
        {
            m_Params = _param;
        }
    }

    

    public class CThreadMsgWebPost : IWebPostMsgBase
    {
        String _requestRefuse = string.Empty;
        public String RequestRefuse
        {
            get
            {
                return _requestRefuse;
            }
            set
            {
                _requestRefuse = value;
            }
        }

        public CThreadMsgWebPost()
        { }

        override public void OnBackGroundExcute()
        {
            // Cleared first so a reply from an earlier run does not remain if this run fails.
            _requestRefuse = "";

            try
            {
                // ContentLength comes from the UTF-8 byte count, not the string length, which
                // differs once the parameters hold non-ASCII characters.
                byte[] data = Encoding.UTF8.GetBytes(m_Params);
                HttpWebRequest webRequest = WebRequest.Create(new System.Uri(m_url)) as HttpWebRequest;
                webRequest.Method = "POST";
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.ContentLength = data.Length;

                Stream sw = webRequest.GetRequestStream();
                sw.Write(data, 0, data.Length);
                sw.Close();

                // GetResponse blocks the calling thread until the server answers or the request
                // fails.
                HttpWebResponse myResponse = (HttpWebResponse)webRequest.GetResponse();
                StreamReader sr = new StreamReader(myResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                _requestRefuse = sr.ReadToEnd();
                sr.Close();
                myResponse.Close();
                sw.Close();
            }
            catch (System.Exception exp)
            {
                // HttpWebRequest also throws for error status codes, so RequestRefuse here holds
                // an exception message rather than a server reply; IsSuccess is the way to tell
                // the two apart.
                _requestRefuse = exp.Message;
                SetFailded();
            }
        }
    }


}
