/*
 * Keeps a single queue of hint strings and shows them one at a time in a message-hint window.
 * Pushed hints go to the front or the back of the queue. OnTryExecuteHead shows the head only when
 * no hint is on screen, and then sets m_bShow. SetHintItemEnd clears m_bShow so the next call can
 * show the following hint.
 */
using ZaldaDor.Logic;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

namespace ZaldaDor
{
    public class CMsgManager
    {       
        private LinkedList<string> m_listHintMsgs;
        private bool m_bShow;


        /// <summary>
        /// Created on the first GetInstance call and reused after that.
        /// </summary>
        private static CMsgManager s_Instance = null;
        public static CMsgManager GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CMsgManager();
            return s_Instance;
        }

        /// <summary>
        /// The key is first turned into display text through CTextHelp, then queued.
        /// </summary>
        public void PushHintUseTextHelp(string str, bool bInsertHead = false)
        {
            string szHintString = CTextHelp.GetInstance().GetText(str);
            PushHint(szHintString, bInsertHead);
        }

        public void PushHint(string str, bool bInsertHead = false)
        {
            if (bInsertHead)
            {
                m_listHintMsgs.AddFirst(str);
            }
            else
            {
                m_listHintMsgs.AddLast(str);
            }
        }

        public bool OnTryExecuteHead()
        {
            if (m_bShow)
            {
                return false;
            }

            // The hint is popped before the window is created, so if creation fails the hint is
            // lost and m_bShow stays false.
            string str = PopHint();
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            GameObject ob = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_MessageHint);

            uiMessageHint msgHint = null != ob ? ob.GetComponent<uiMessageHint>() : null;
            if (null == msgHint)
            {
                return false;
            }
            msgHint.Init(str);
           
            m_bShow = true;
            return true;
        }

        public void SetHintItemEnd()
        {
            m_bShow = false;
        }

        private string PopHint()
        {
            // An empty queue gives null, which OnTryExecuteHead treats as nothing to show.
            if (0 == m_listHintMsgs.Count)
            {
                return null;
            }

            var result = m_listHintMsgs.First.Value;
            m_listHintMsgs.RemoveFirst();
            return result;
        }

        private CMsgManager()
        {
            m_bShow = false;
            m_listHintMsgs = new LinkedList<string>();
        }

    }

}
