using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Queue of server-wide broadcasts: shows them one at a time on the scrolling strip window.
    /// </summary>
    public class CSystemBroadCast
    {
        // Type of broadcasts the system sends, as against players' own
        public const int SYSTEM_MSG_TYPE = 2;

        private static CSystemBroadCast s_Instance;
        private Queue<BroadMessage> m_Queue = new Queue<BroadMessage>();
        private BroadMessage m_Current;
        private uiSysBroadcast m_Strip;

        public static CSystemBroadCast GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CSystemBroadCast();
            }
            return s_Instance;
        }

        // True while a broadcast scrolls; the strip clears it when done
        public bool PlayFlag { get; set; }

        public bool IsPlaying()
        {
            return PlayFlag;
        }

        public void AddBroadCast(BroadMessage msg)
        {
            m_Queue.Enqueue(msg);
        }

        public bool IfShowValid()
        {
            return !PlayFlag && m_Queue.Count > 0;
        }

        public bool IsSystemBroadcastMsg(string text)
        {
            return m_Current != null && m_Current.msg == text && m_Current.msgType == SYSTEM_MSG_TYPE;
        }

        // Default strip ends: along the top of the screen, 60 px in from each side
        public void GetBroadCastPos(ref Vector3 start, ref Vector3 end)
        {
            float scaleX = CAppOSHelp.GetRealScaleX();
            float y = 0.5f * Screen.height - 80.0f * CAppOSHelp.GetRealScaleY();
            start.Set(-0.5f * Screen.width + 60.0f * scaleX, y, -8.0f);
            end.Set(0.5f * Screen.width - 60.0f * scaleX, y, -8.0f);
        }

        public void Invok(Vector3 start, Vector3 end, bool bUseBg, uiSysBroadcast.OnSysBroadcastEnd callBack = null)
        {
            if (!IfShowValid())
            {
                return;
            }
            GameObject obj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_ZZSysBroadcast);
            if (obj == null)
            {
                return;
            }
            CMiscHelp.SetActive(obj, true);
            m_Strip = obj.GetComponent<uiSysBroadcast>();
            m_Strip.OnPageInit();
            m_Current = m_Queue.Dequeue();
            PlayFlag = true;
            m_Strip.ShowSystemBroadcast(m_Current, start, end, bUseBg, callBack);
        }

        // Moves the strip now scrolling to new ends
        public void TryMove(Vector3 start, Vector3 end, uiSysBroadcast.OnSysBroadcastEnd callBack = null)
        {
            if (PlayFlag && m_Strip != null)
            {
                m_Strip.RecalPosRange(start, end, callBack);
            }
        }
    }
}
