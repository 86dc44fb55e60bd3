/*
 * Runs callbacks at set times, measured by Tell(). The two Push forms add an entry that calls back
 * on every update inside a time window. The two PushOnce forms add an entry that calls back once
 * after a delay. Each update, OnUpdate goes through the list and calls each entry that is due,
 * passing a first-call flag, the elapsed time and the user data. It removes one-shot entries and
 * finished periodic entries before calling them. StopEvent drops entries by delegate, and OnReset
 * clears them all.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZaldaDor
{
    public class CEventManager : ILogicBase
    {
        List<stEventInfo> m_listEvents;


        public CEventManager()
        {
            m_listEvents = new List<stEventInfo>();

            CRoot.GetInstance().AddChild(this);
        }

        public void PushOnce(float fTimeDelay, OnEventCall ptr)
        {
            this.PushOnce(fTimeDelay, ptr, 0);
        }

        public void PushOnce(float fTimeDelay, OnEventCall ptr, int userData)
        {
            if (null == ptr)
            {
                return;
            }
            float timeCurrent = Tell();
            stEventInfo item = new stEventInfo();
            // A negative delay is clamped to zero, so the entry is due on the next update.
            item.m_timeStart = timeCurrent + Mathf.Max(0.0f, fTimeDelay);
            // The end time is never read for one-shot entries, because OnUpdate checks m_bOnlyOnce
            // first.
            item.m_timeEnd = -1.0f;
            item.m_ptrCallBack = ptr;
            item.m_bOnlyOnce = true;
            item.m_bCalled = false;
            item.m_userData = userData;
            m_listEvents.Add(item);
        }

        /// <summary>
        /// Removes every entry whose delegate equals ptr, including one-shot entries. The index
        /// only moves on when nothing was removed, so two matches in a row are both caught.
        /// </summary>
        public void StopEvent(OnEventCall ptr)
        {
            int i = 0;
            while (i < m_listEvents.Count)
            {
                if (ptr == m_listEvents[i].m_ptrCallBack)
                {
                    m_listEvents.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
        }


        private class stEventInfo
        {
            public OnEventCall m_ptrCallBack;
            public float m_timeStart;
            public float m_timeEnd;
            public bool m_bCalled;
            public bool m_bOnlyOnce;
            public int m_userData;
            public stEventInfo()
            {
                m_ptrCallBack = null;
                m_timeStart = 0.0f;
                m_timeEnd = 0.0f;
                m_bCalled = false;
                m_bOnlyOnce = false;
                m_userData = 0;
            }
        }

        public void Push(float fTimeDelay, float fTimeLength, OnEventCall ptr)
        {
            Push(fTimeDelay, fTimeLength, ptr, 0);
        }

        public void Push(float fTimeDelay, float fTimeLength, OnEventCall ptr, int userData)
        {
            if (null == ptr)
            {
                IHelp.GetLogManager().Log("[Error]: CEventManager:Push null==ptr");
                return;
            }
            
            float timeCurrent = Tell();
            stEventInfo item = new stEventInfo();
            item.m_timeStart = timeCurrent + Mathf.Max(0.0f, fTimeDelay);
            // With delay 1 and length 3 pushed at time 5, the window is 6 to 9.
            item.m_timeEnd = item.m_timeStart + Mathf.Max(0.0f, fTimeLength);
            item.m_ptrCallBack = ptr;
            item.m_bOnlyOnce = false;
            item.m_bCalled = false;
            item.m_userData = userData;
            m_listEvents.Add(item);
        }

        protected override void OnUpdate()
        {
            float timeCurrent = Tell();
            int i = 0;
            while (i < m_listEvents.Count)
            {
                var event_info = m_listEvents[i];
                // Entries that are not yet due are skipped and stay in the list.
                if (event_info.m_timeStart <= timeCurrent)
                {
                    //one time is must before a period
                    if (event_info.m_bOnlyOnce)
                    {
                        // The entry is removed before its callback runs, and continue skips ++i
                        // because the next entry has moved into slot i.
                        m_listEvents.RemoveAt(i);
                        event_info.m_ptrCallBack(true, timeCurrent - event_info.m_timeStart, event_info.m_userData);
                        continue;
                    }
                    else
                    {
                        if (event_info.m_timeEnd < timeCurrent)
                        {
                            m_listEvents.RemoveAt(i);
                            // The window has passed, so this is the last call. The first argument
                            // is true only if no update fell inside the window, and the elapsed
                            // time is the full length. In the example, an update at 9.2 calls
                            // (false, 3).
                            event_info.m_ptrCallBack(!event_info.m_bCalled, event_info.m_timeEnd - event_info.m_timeStart, event_info.m_userData);
                            continue;
                        }
                        else
                        {
                            bool bCalled = event_info.m_bCalled;
                            // m_listEvents[i] is the same object as event_info, so the flag is set
                            // before the callback runs. In the example, updates at 6.5 and 8 call
                            // (true, 0.5) and then (false, 2).
                            m_listEvents[i].m_bCalled = true;
                            event_info.m_ptrCallBack(!bCalled, timeCurrent - event_info.m_timeStart, event_info.m_userData);
                        }
                    }
                }
                ++i;
            }
        }

        protected override void OnReset()
        {
            m_listEvents.Clear();
        }
    }
}
