using System.Collections.Generic;

namespace ZaldaDor.Framework.Thread
{
    /// <summary>
    /// One worker thread per thread id runs the messages' background work; OnGetMsg, called each
    /// frame on the main thread, finishes the messages whose work is done.
    /// </summary>
    public class CThreadManager
    {
        class Worker
        {
            public CSafeLinkedList<IThreadMsg> m_Queue = new CSafeLinkedList<IThreadMsg>();
            public System.Threading.AutoResetEvent m_Signal = new System.Threading.AutoResetEvent(false);
        }

        static CThreadManager s_Instance = null;
        Dictionary<enumThreadID, Worker> m_Workers = new Dictionary<enumThreadID, Worker>();
        CSafeLinkedList<IThreadMsg> m_Done = new CSafeLinkedList<IThreadMsg>();
        volatile bool m_bStop = false;

        public static CThreadManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CThreadManager();
            }
            return s_Instance;
        }

        public void PushMsg(enumThreadID threadID, IThreadMsg msg)
        {
            PushMsg(threadID, msg, false);
        }

        // bFront puts the message before the ones already waiting.
        public void PushMsg(enumThreadID threadID, IThreadMsg msg, bool bFront)
        {
            Worker worker;
            if (!m_Workers.TryGetValue(threadID, out worker))
            {
                worker = new Worker();
                m_Workers.Add(threadID, worker);
                System.Threading.Thread thread = new System.Threading.Thread(() => Run(worker));
                thread.IsBackground = true;
                thread.Start();
            }
            if (bFront)
            {
                worker.m_Queue.AddFirst(msg);
            }
            else
            {
                worker.m_Queue.AddLast(msg);
            }
            worker.m_Signal.Set();
        }

        public void OnGetMsg()
        {
            IThreadMsg msg = null;
            while (m_Done.Pop(ref msg))
            {
                msg.OnEndExcute();
            }
        }

        public void StopAll()
        {
            m_bStop = true;
            foreach (Worker worker in m_Workers.Values)
            {
                worker.m_Queue.Clear();
                worker.m_Signal.Set();
            }
        }

        void Run(Worker worker)
        {
            IThreadMsg msg = null;
            while (!m_bStop)
            {
                if (!worker.m_Queue.Pop(ref msg))
                {
                    worker.m_Signal.WaitOne();
                    continue;
                }
                msg.OnBackGroundExcute();
                msg.OnBackGroundExcuteEnd();
                m_Done.AddLast(msg);
            }
        }
    }
}
