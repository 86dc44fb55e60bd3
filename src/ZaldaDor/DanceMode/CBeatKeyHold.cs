using System.Xml;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// A key tapped at its judge time and held for m_fHoldTime: the tap is the first judge point,
    /// judged by its timing; the others, spread over the hold, by whether the touch is still on it.
    /// </summary>
    public class CBeatKeyHold : IBeatKeys
    {
        float m_fHoldTime = 1f;
        int m_nJudgePointCount = 2;
        int m_nJudged;
        bool m_bTapped;

        public void SetHoldTime(float fTime)
        {
            m_fHoldTime = fTime;
            SetJudgeTime(GetJudgeTime());
        }

        public void SetJudgePointCount(int nCount)
        {
            m_nJudgePointCount = Mathf.Max(2, nCount);
        }

        public override string GetUniqueName()
        {
            return "BeatKeyHold";
        }

        public override enumBeatKeyType GetBeatKeyType()
        {
            return enumBeatKeyType.BEAT_KEY_HOLD;
        }

        public override int GetBeatKeyNodeJudgeCount()
        {
            return m_nJudgePointCount;
        }

        public override void OnInit()
        {
            Rect rc = IHelp.GetBeatKeyManager().GetBeatKeySpriteRect(GetBackRoundTextureName());
            SetJudgeBox(GetScale() * rc.width, GetScale() * rc.height);
        }

        public override void Reset()
        {
            base.Reset();
            m_nJudged = 0;
            m_bTapped = false;
        }

        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            base.SerialToXml(document, ref element);
            element.SetAttribute("holdTime", m_fHoldTime.ToString());
            element.SetAttribute("judgePointCount", m_nJudgePointCount.ToString());
        }

        public override void DeserialFromXml(XmlElement element)
        {
            m_fHoldTime = CMiscHelp.GetXmlElemFloat(element, "holdTime", 1f);
            m_nJudgePointCount = CMiscHelp.GetXmlElemInt(element, "judgePointCount", 2);
            base.DeserialFromXml(element);
            OnInit();
        }

        public override void SetJudgeTime(float fTime)
        {
            base.SetJudgeTime(fTime);
            SetTimeRange(fTime - GetFadeInTime(), fTime + m_fHoldTime + GetFadeOutTime());
        }

        public override float GetJudgeEndMissTime(int bpm)
        {
            return GetJudgeTime() + m_fHoldTime + 0.5f;
        }

        // A missed tap misses the whole hold.
        public override void OnAnim()
        {
            base.OnAnim();
            Vector2 pt = Vector2.zero;
            if (0 == m_nJudged)
            {
                if (GetJudgeTime() - GetFadeInShowTime() > Tell())
                {
                    return;
                }
                Rect rc = GetJudgeRect();
                float dt = Tell() - GetJudgeTime();
                bool bTap = !IHelp.GetBeatKeyManager().IsClkAreaMarked(rc) && CInputHelp.IsRectAreaLogicFirstClicked(rc, ref pt);
                if (!bTap && 0.5f >= dt)
                {
                    return;
                }
                if (bTap)
                {
                    IHelp.GetBeatKeyManager().PushClkAreaMark(pt, rc.width, rc.height);
                }
                Judge(bTap ? GetJudgeValByOffTime(dt) : enumJudgeResult.KEY_MISS);
                m_bTapped = enumJudgeResult.KEY_MISS != GetJudgeResult();
            }
            while (0 < m_nJudged && m_nJudged < m_nJudgePointCount && GetJudgeTime() + m_nJudged * m_fHoldTime / (m_nJudgePointCount - 1) <= Tell())
            {
                bool bHeld = m_bTapped && 0 <= CInputHelp.GetMousePosition(true, ref pt) && GetJudgeRect().Contains(pt);
                Judge(bHeld ? enumJudgeResult.KEY_PERFECT : enumJudgeResult.KEY_MISS);
            }
        }

        void Judge(enumJudgeResult result)
        {
            SetDrawResult(SetJudgeResult(result), GetCenter());
            RecordTriggerTime();
            ++m_nJudged;
        }

        public override void OnPaint()
        {
            base.OnPaint();
            if (m_nJudged >= m_nJudgePointCount)
            {
                return;
            }
            IHelp.GetBeatKeyManager().PushDrawCommand(GetBackRoundTextureName(), GetCenter(), GetScale() * GetBackGroundBPMScale() * Vector2.one, 0f, GetPaintAlpha(), 0);
            DrawNumberIndex();
        }
    }
}
