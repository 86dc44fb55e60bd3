using System.Xml;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// A ball that runs back and forth along a straight line through its centre, m_fAngle degrees
    /// and m_fLength pixels long; the touch has to stay on it as it passes each judge point.
    /// </summary>
    public class CBeatKeyFollowDirect : IBeatKeyFollow
    {
        float m_fAngle;
        float m_fLength = 200f;
        int m_nJudged;

        public void SetAngle(float fAngle)
        {
            m_fAngle = fAngle;
        }

        public void SetLength(float fLength)
        {
            m_fLength = fLength;
        }

        public override string GetUniqueName()
        {
            return "BeatKeyFollowDirect";
        }

        public override enumBeatKeyType GetBeatKeyType()
        {
            return enumBeatKeyType.BEAT_KEY_FOLLOW_DIRECT;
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
        }

        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            base.SerialToXml(document, ref element);
            element.SetAttribute("angle", m_fAngle.ToString());
            element.SetAttribute("length", m_fLength.ToString());
        }

        public override void DeserialFromXml(XmlElement element)
        {
            m_fAngle = CMiscHelp.GetXmlElemFloat(element, "angle", 0f);
            m_fLength = CMiscHelp.GetXmlElemFloat(element, "length", 200f);
            base.DeserialFromXml(element);
            OnInit();
        }

        // Step 0 is one end of the line, 1 the other, the centre half way.
        public override Vector2 GetJudgeCenterByStep(float fStep)
        {
            float fRad = m_fAngle * Mathf.Deg2Rad;
            return GetCenter() + (fStep - 0.5f) * m_fLength * new Vector2(Mathf.Cos(fRad), Mathf.Sin(fRad));
        }

        public override float GetAngleByStep(float fStep)
        {
            return m_fAngle;
        }

        // The arrow at the far end points back along the line.
        public override float GetArrowAngle()
        {
            return m_fAngle + 180f;
        }

        // Each judge point is judged when the ball reaches it: perfect if held on the ball, else a miss.
        public override void OnAnim()
        {
            base.OnAnim();
            while (m_nJudged < GetJudgeCount() && GetJudgeTime() + m_nJudged * GetTimePerCircle() / (GetJudgePointCount() - 1) <= Tell())
            {
                Vector2 ptBall = GetJudgeCenterByTime(Tell());
                Vector2 box = GetJudgeBox(), pt = Vector2.zero;
                bool bHeld = 0 <= CInputHelp.GetMousePosition(true, ref pt) && new Rect(ptBall.x - 0.5f * box.x, ptBall.y - 0.5f * box.y, box.x, box.y).Contains(pt);
                SetDrawResult(SetJudgeResult(bHeld ? enumJudgeResult.KEY_PERFECT : enumJudgeResult.KEY_MISS), ptBall);
                RecordTriggerTime();
                ++m_nJudged;
            }
        }

        public override void OnPaint()
        {
            base.OnPaint();
            if (m_nJudged >= GetJudgeCount())
            {
                return;
            }
            float fAlpha = GetPaintAlpha();
            Vector2 vScale = GetScale() * Vector2.one;
            IHelp.GetBeatKeyManager().PushDrawCommand(GetBackBorderTextureName(), GetJudgeCenterByStep(0f), vScale, GetTangentByStep(0f), fAlpha, 0);
            IHelp.GetBeatKeyManager().PushDrawCommand(GetBackRoundEndTextureName(), GetJudgeCenterByStep(1f), vScale, GetTangentByStep(1f), fAlpha, 0);
            IHelp.GetBeatKeyManager().PushDrawCommand(GetBackRoundTextureName(), GetJudgeCenterByTime(Tell()), GetBackGroundBPMScale() * vScale, 0f, fAlpha, 1);
            DrawPingpongWidget();
            DrawNumberIndex();
        }
    }
}
