using UnityEngine;
using System.Xml;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// A ball key on a straight path from its centre, m_fLength pixels long at m_fAngle degrees
    /// (0 right, 90 down). The finger follows the ball; each judge point is perfect when the finger
    /// is on the ball at its time and a miss when not.
    /// </summary>
    public class CBeatKeyFollowDirect : IBeatKeyFollow
    {
        float m_fAngle = 0f;
        float m_fLength = 200f;
        int m_nJudged = 0;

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
            Rect rect = IHelp.GetBeatKeyManager().GetBeatKeySpriteRect(GetBackRoundTextureName());
            SetJudgeBox(GetScale() * rect.width, GetScale() * rect.height);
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

        public override Vector2 GetJudgeCenterByStep(float fStep)
        {
            float rad = m_fAngle * Mathf.Deg2Rad;
            return GetCenter() + fStep * m_fLength * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
        }

        public override float GetAngleByStep(float fStep)
        {
            return m_fAngle;
        }

        // At the end of the path the arrow points back along it
        public override float GetArrowAngle()
        {
            return m_fAngle + 180f;
        }

        // Judge point i comes i / (count - 1) of the way through the passes
        public override void OnAnim()
        {
            base.OnAnim();
            int count = GetJudgeCount();
            while (m_nJudged < count)
            {
                float fTime = GetJudgeTime() + m_nJudged * GetPingPongCount() * GetTimePerCircle() / Mathf.Max(1, count - 1);
                if (Tell() < fTime)
                {
                    return;
                }
                Vector2 pt = GetJudgeCenterByTime(fTime);
                Vector2 box = GetJudgeBox();
                Vector2 ptTouch = Vector2.zero;
                bool bOn = 0 <= CInputHelp.GetMousePosition(true, ref ptTouch) && new Rect(pt.x - 0.5f * box.x, pt.y - 0.5f * box.y, box.x, box.y).Contains(ptTouch);
                SetDrawResult(SetJudgeResult(bOn ? enumJudgeResult.KEY_PERFECT : enumJudgeResult.KEY_MISS), pt);
                RecordTriggerTime();
                m_nJudged++;
            }
        }

        public override void OnPaint()
        {
            base.OnPaint();
            if (m_nJudged < GetJudgeCount())
            {
                IHelp.GetBeatKeyManager().PushDrawCommand(GetBackRoundTextureName(), GetJudgeCenterByTime(Tell()), GetBackGroundBPMScale() * GetScale() * Vector2.one, 0f, GetPaintAlpha(), 0);
                DrawPingpongWidget();
            }
        }
    }
}
