/*
 * Runs the background work of messages on one background thread per thread id, and hands the
 * finished messages back to whichever thread calls OnGetMsg. PushMsg queues a message on its id's
 * worker, creating and starting that thread the first time, and then sets the worker's event. The
 * worker pops messages in order, calls OnBackGroundExcute and then OnBackGroundExcuteEnd, and
 * appends each message to the shared m_Done list. OnGetMsg drains that list and calls OnEndExcute
 * on each message. Stop and SlienceStop detach a worker, empty its queue and wake it so that its
 * loop ends.
 */
using System.Collections.Generic;

namespace ZaldaDor.Framework.Thread
{
    /// <summary>
    /// One worker thread per thread id runs the messages' background work; OnGetMsg, called each
    /// frame on the main thread, finishes the messages whose work is done.
    /// </summary>
    public class CThreadManager
    {
        /// <summary>
        /// State of one thread id's worker, shared by the thread that pushes and the worker thread;
        /// the two flags are volatile so the worker loop sees a stop set from another thread.
        /// </summary>
        class Worker
        {
            public CSafeLinkedList<IThreadMsg> m_Queue = new CSafeLinkedList<IThreadMsg>();
            /// <summary>
            /// Starts unset, and every push or stop sets it; an auto-reset event releases one
            /// WaitOne and then resets, so a set made while the worker is busy still holds at its
            /// next wait.
            /// </summary>
            public System.Threading.AutoResetEvent m_Signal = new System.Threading.AutoResetEvent(false);
            public volatile bool m_bStop = false;
            /// <summary>
            /// When set, the worker leaves finished messages out of m_Done, so OnEndExcute is never
            /// called for them.
            /// </summary>
            public volatile bool m_bSilent = false;
        }

        static CThreadManager s_Instance = null;
        Dictionary<enumThreadID, Worker> m_Workers = new Dictionary<enumThreadID, Worker>();
        /// <summary>
        /// Every worker appends here, and OnGetMsg drains the list.
        /// </summary>
        CSafeLinkedList<IThreadMsg> m_Done = new CSafeLinkedList<IThreadMsg>();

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
            // The first push for an id creates its worker and thread; IsBackground means the
            // process can exit without waiting for the thread.
            if (!m_Workers.TryGetValue(threadID, out worker))
            {
                worker = new Worker();
                m_Workers.Add(threadID, worker);
                // The lambda captures this worker object, so the thread keeps using it after Stop
                // has removed it from m_Workers.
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
            // Pop fills msg and returns true while m_Done has items, so one call finishes every
            // message done so far, in the order they were added.
            while (m_Done.Pop(ref msg))
            {
                msg.OnEndExcute();
            }
        }

        public void StopAll()
        {
            // The keys are copied first because Stop removes entries from m_Workers, and that
            // would break a foreach over the live key collection.
            foreach (enumThreadID threadID in new List<enumThreadID>(m_Workers.Keys))
            {
                Stop(threadID);
            }
        }

        // The thread ends after the message it runs; that message is still finished.
        public void Stop(enumThreadID threadID)
        {
            Worker worker;
            if (m_Workers.TryGetValue(threadID, out worker))
            {
                // Because the entry is removed first, a later PushMsg for this id starts a new
                // worker and thread instead of reusing the one that is stopping.
                m_Workers.Remove(threadID);
                worker.m_bStop = true;
                // Messages that have not started are dropped, so neither of their background steps
                // runs.
                worker.m_Queue.Clear();
                // Wakes a worker blocked in WaitOne so that it sees m_bStop and leaves its loop.
                worker.m_Signal.Set();
            }
        }

        // As Stop, but the message it runs is not finished.
        public void SlienceStop(enumThreadID threadID)
        {
            Worker worker;
            if (m_Workers.TryGetValue(threadID, out worker))
            {
                // Set before Stop so that, when the worker finishes the message it is running, it
                // does not add it to m_Done.
                worker.m_bSilent = true;
                Stop(threadID);
            }
        }

        void Run(Worker worker)
        {
            IThreadMsg msg = null;
            // m_bStop is only checked between messages, so a message that has started always runs
            // both of its background steps.
            while (!worker.m_bStop)
            {
                if (!worker.m_Queue.Pop(ref msg))
                {
                    // With an empty queue the worker blocks until a push or a stop sets the event,
                    // then checks the stop flag and the queue again.
                    worker.m_Signal.WaitOne();
                    continue;
                }
                msg.OnBackGroundExcute();
                msg.OnBackGroundExcuteEnd();
                if (!worker.m_bSilent)
                {
                    m_Done.AddLast(msg);
                }
            }
        }
    }
}
