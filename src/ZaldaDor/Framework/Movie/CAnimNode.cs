using System.Xml;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Movie
{
    /// <summary>
    /// One timed piece of a sequence: it begins when the movie time enters its range, runs each
    /// frame inside it and ends when the time leaves it. In the movie file its element name is
    /// GetUniqueName() and its range the attributes timeStart and timeEnd.
    /// </summary>
    public class CAnimNode
    {
        static float s_fCurTime = 0f;

        protected float m_fTimeStart = 0f;
        protected float m_fTimeEnd = 0f;
        bool m_bPlaying = false;

        // The time of the movie whose nodes run now.
        public float Tell()
        {
            return s_fCurTime;
        }

        public void SetTimeRange(float fStart, float fEnd)
        {
            m_fTimeStart = fStart;
            m_fTimeEnd = fEnd;
        }

        public Vector2 GetTimeRange()
        {
            return new Vector2(m_fTimeStart, m_fTimeEnd);
        }

        public void GetTimeRange(ref float fStart, ref float fEnd)
        {
            fStart = m_fTimeStart;
            fEnd = m_fTimeEnd;
        }

        public virtual string GetUniqueName()
        {
            return GetType().Name;
        }

        public virtual bool IsValide()
        {
            return IsValide(Tell());
        }

        public virtual bool IsValide(float fTime)
        {
            return m_fTimeStart <= fTime && fTime < m_fTimeEnd;
        }

        public virtual void OnAnimBegin()
        {
        }

        public virtual void OnAnim()
        {
        }

        public virtual void OnAnimEnd()
        {
        }

        public virtual void OnPaint()
        {
        }

        public virtual void Reset()
        {
            m_bPlaying = false;
        }

        // The node begins again at the next update if the new time lies in its range.
        public virtual void Seek(float fTime)
        {
            m_bPlaying = false;
        }

        public virtual void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            element.SetAttribute("timeStart", m_fTimeStart.ToString());
            element.SetAttribute("timeEnd", m_fTimeEnd.ToString());
        }

        public virtual void DeserialFromXml(XmlElement element)
        {
            m_fTimeStart = CMiscHelp.GetXmlElemFloat(element, "timeStart", 0f);
            m_fTimeEnd = CMiscHelp.GetXmlElemFloat(element, "timeEnd", 0f);
        }

        internal static void SetCurTime(float fTime)
        {
            s_fCurTime = fTime;
        }

        internal void Tick()
        {
            bool bValid = IsValide();
            if (bValid && !m_bPlaying)
            {
                m_bPlaying = true;
                OnAnimBegin();
            }
            if (!m_bPlaying)
            {
                return;
            }
            if (bValid)
            {
                OnAnim();
            }
            else
            {
                m_bPlaying = false;
                OnAnimEnd();
            }
        }

        // Seconds since the node began
        public float Elapsed()
        {
            return Tell() - m_fTimeStart;
        }

        internal bool IsPlaying()
        {
            return m_bPlaying;
        }
    }

    /// <summary>
    /// A section of the music: prepare time from its start, beat keys until BeatKeyTime, and the
    /// final part, FinalTime long, before its end.
    /// </summary>
    public class CAnimMusicSection : CAnimNode
    {
        public float PrepareTime;
        public float BeatKeyTime;
        public float FinalTime;

        // The client starts the dance mode's next section as the music enters this one
        public override void OnAnimBegin()
        {
            ZaldaDor.DanceMode.CDanceModeManager.GetDanceModeIns().TriggerNewSection();
        }

        public enumTriggerState GetTriggerState()
        {
            float fTime = Tell();
            if (fTime < m_fTimeStart)
            {
                return enumTriggerState.Trigger_None;
            }
            if (fTime < m_fTimeStart + PrepareTime)
            {
                return enumTriggerState.Trigger_Prepare;
            }
            if (fTime < BeatKeyTime)
            {
                return enumTriggerState.Trigger_BeatKey;
            }
            return fTime < m_fTimeEnd ? enumTriggerState.Trigger_Final : enumTriggerState.Trigger_End;
        }

        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            base.SerialToXml(document, ref element);
            element.SetAttribute("prepareTime", PrepareTime.ToString());
            element.SetAttribute("beatKeyTime", BeatKeyTime.ToString());
            element.SetAttribute("finalTime", FinalTime.ToString());
        }

        public override void DeserialFromXml(XmlElement element)
        {
            base.DeserialFromXml(element);
            PrepareTime = CMiscHelp.GetXmlElemFloat(element, "prepareTime", 0f);
            BeatKeyTime = CMiscHelp.GetXmlElemFloat(element, "beatKeyTime", m_fTimeEnd);
            FinalTime = CMiscHelp.GetXmlElemFloat(element, "finalTime", 0f);
        }
    }
}
