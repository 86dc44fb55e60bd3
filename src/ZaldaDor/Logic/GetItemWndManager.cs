/*
 * Queues item-acquisition payloads and opens the item-get window to show them in batches. Push
 * adds a payload under a lock. Pop removes up to UP_LIMITED payloads at once under the same lock,
 * and Clear empties the queue. OnTryExecuteHead opens and initialises the window only when
 * payloads are waiting, IsItemEffectShowing is false, a UI camera exists and the current level is
 * not stage. IsItemEffectShowing is a public flag; while it is true, no window is opened.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class GetItemWndManager
    {
        static GetItemWndManager s_instance = null;
        static public GetItemWndManager GetInstance()
        {
            if (null != s_instance) return s_instance;
            s_instance = new GetItemWndManager();
            return s_instance;
        }

        /// <summary>
        /// The largest batch Pop hands out, e.g. with 7 payloads queued, Pop returns 5 and leaves 2
        /// for a later call.
        /// </summary>
        private static readonly int UP_LIMITED = 5;
        private Queue<CDataArray> m_itemWndList;
        private CThreadLock m_queueLock;

        private GetItemWndManager()
        { 
            m_itemWndList = new Queue<CDataArray>();
            m_queueLock = new CThreadLock();
            IsItemEffectShowing = false;
        
        }
        public void Push(CDataArray item_data)
        {
            m_queueLock.Lock();
            m_itemWndList.Enqueue(item_data);
            m_queueLock.UnLock();
        }
        public List<CDataArray> Pop()
        {
            List<CDataArray> result = null;

            m_queueLock.Lock();
            // The count is taken inside the lock, so a concurrent Push cannot change it between
            // counting and dequeuing, and the loop never dequeues more payloads than are queued.
            int itemCount = GetItemShowCount();
            if (0 < itemCount)
            {
                result = new List<CDataArray>();
                for (int i = 0; i < itemCount; i++)
                {
                    result.Add(m_itemWndList.Dequeue());
                }
            }
            m_queueLock.UnLock();

            // Returns null, not an empty list, when the queue is empty.
            return result;
        }
        public void Clear()
        {
            m_queueLock.Lock();

            if (0 < m_itemWndList.Count)
            {
                m_itemWndList.Clear();
            }
            m_queueLock.UnLock();
        }
        /// <summary>
        /// Returns true only when the window object was created and its uiMonoItemGet component
        /// initialised; this method dequeues nothing itself.
        /// </summary>
        public bool OnTryExecuteHead()
        {
            bool bRes = false;

            if (IsItemEffectShowing)
            {
                return bRes;
            }

            if (0 == m_itemWndList.Count)
            {
                return bRes;
            }

            UnityEngine.Camera ui = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == ui)
            {
                return bRes;
            }

            if (ZaldaDor.Framework.Level.CLevelManager.GetInstance().IsLevel("stage"))
            {
                return bRes;
            }

            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ItemGetBox);
            UnityEngine.GameObject wnd = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_ItemGetBox);
            uiMonoItemGet wnd_ctrl = null != wnd ? wnd.GetComponent<uiMonoItemGet>() : null;

            if (wnd_ctrl == null)
            {
                return bRes;
            }

            wnd_ctrl.Init();

            bRes = true;

            return bRes;
        }
        public int GetItemShowCount()
        {
            return UnityEngine.Mathf.Min(UP_LIMITED, m_itemWndList.Count);
        }

        public bool IsItemEffectShowing
        { get; set; }
    }
}
