/*
 * Implements the hold key. Its time range runs from the fade-in before the judge time to the end
 * of the hold plus the fade-out. Each OnAnim first judges the tap the way a simple key is judged.
 * It then walks through the remaining judge points as the clock reaches them, checking whether the
 * pointer is still inside the key. The hold length and the point count are stored here, while
 * timing, judging and drawing come from IBeatKeys. The key keeps drawing until every judge point
 * has a result.
 */
using UnityEngine;
using System.Xml;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// A key tapped at its judge time and held for m_fHoldTime: the tap is judged as a simple
    /// key's, then each later judge point is perfect while the finger stays on it and a miss when not.
    /// </summary>
    public class CBeatKeyHold : IBeatKeys
    {
        /// <summary>
        /// Counts the tap as the first judge point. Both setters and loading keep it at 2 or more,
        /// so there is always at least the tap plus one point at the end of the hold.
        /// </summary>
        int m_nJudgePointCount = 2;
        float m_fHoldTime = 1f;
        /// <summary>
        /// Number of judge points already judged: 0 before the tap and m_nJudgePointCount once the
        /// key is finished. Reset puts it back to 0 so the key can be replayed.
        /// </summary>
        int m_nJudged = 0;

        public void SetJudgePointCount(int nCount)
        {
            m_nJudgePointCount = Mathf.Max(2, nCount);
        }

        public void SetHoldTime(float fTime)
        {
            m_fHoldTime = fTime;
            // The time range is computed from the hold time, so the current judge time is set
            // again to pick up the new length. For example, judge time 10 with hold time 2 gives
            // the range 9 to 13.
            SetJudgeTime(GetJudgeTime());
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

        public override string GetBackRoundTextureName()
        {
            return IsHighCombo() ? "key_H2" : "key_H";
        }

        public override void OnInit()
        {
            Rect rect = IHelp.GetBeatKeyManager().GetBeatKeySpriteRect(GetBackRoundTextureName());
            // The judge box is the key sprite's size times the screen scale, so the area that can
            // be tapped matches what is drawn.
            SetJudgeBox(GetScale() * rect.width, GetScale() * rect.height);
        }

        public override void Reset()
        {
            base.Reset();
            m_nJudged = 0;
        }

        public override void SetJudgeTime(float fTime)
        {
            base.SetJudgeTime(fTime);
            // Reads m_fHoldTime as it is at this moment, which is why any change to the hold time
            // must be followed by a call here.
            SetTimeRange(fTime - GetFadeInTime(), fTime + m_fHoldTime + GetFadeOutTime());
        }

        public override float GetJudgeEndMissTime(int bpm)
        {
            // For example, judge time 10 and hold time 2 give 12.5, which is half a second after
            // the hold ends.
            return GetJudgeTime() + m_fHoldTime + 0.5f;
        }

        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            base.SerialToXml(document, ref element);
            element.SetAttribute("holdTime", m_fHoldTime.ToString());
            element.SetAttribute("judgePointCount", m_nJudgePointCount.ToString());
        }

        public override void DeserialFromXml(XmlElement element)
        {
            // The hold time is read before base.DeserialFromXml, because the base ends by calling
            // SetJudgeTime and the range must use the loaded hold. OnInit runs afterwards to size
            // the judge box.
            m_fHoldTime = CMiscHelp.GetXmlElemFloat(element, "holdTime", 1f);
            m_nJudgePointCount = Mathf.Max(2, CMiscHelp.GetXmlElemInt(element, "judgePointCount", 2));
            base.DeserialFromXml(element);
            OnInit();
        }

        public override void OnAnim()
        {
            base.OnAnim();
            // Before the help ring opens, neither input nor judging takes place.
            if (GetJudgeTime() - GetFadeInShowTime() > Tell())
            {
                return;
            }
            Rect rect = GetJudgeRect();
            float dt = Tell() - GetJudgeTime();
            if (0 == m_nJudged)
            {
                Vector2 ptClk = Vector2.zero;
                // A tap counts only when the rect is not already marked and this is the first
                // logic click inside it. The click point is then marked below with the key's size.
                bool bTap = !IHelp.GetBeatKeyManager().IsClkAreaMarked(rect) && CInputHelp.IsRectAreaLogicFirstClicked(rect, ref ptClk);
                // Without a tap the key waits until half a second after its judge time. For
                // example, with judge time 10 it still waits at 10.4 and records a miss at 10.6.
                if (!bTap && 0.5f >= dt)
                {
                    return;
                }
                if (bTap)
                {
                    IHelp.GetBeatKeyManager().PushClkAreaMark(ptClk, rect.width, rect.height);
                }
                SetDrawResult(SetJudgeResult(bTap ? GetJudgeValByOffTime(dt) : enumJudgeResult.KEY_MISS), GetCenter());
                RecordTriggerTime();
                m_nJudged = 1;
            }
            // Later points come evenly over the hold time
            while (m_nJudged < m_nJudgePointCount && Tell() >= GetJudgeTime() + m_nJudged * m_fHoldTime / (m_nJudgePointCount - 1))
            {
                // Point k falls at judge time + k × hold / (count − 1). With count 3, hold 2 and
                // judge time 10, points 1 and 2 fall at 11 and 12. Because of the while loop, a
                // long frame judges every point it passed.
                Vector2 ptTouch = Vector2.zero;
                // A non-negative return is taken to mean a pointer position is available. That
                // position must also lie inside the judge rect for the point to be perfect.
                bool bOn = 0 <= CInputHelp.GetMousePosition(true, ref ptTouch) && rect.Contains(ptTouch);
                SetDrawResult(SetJudgeResult(bOn ? enumJudgeResult.KEY_PERFECT : enumJudgeResult.KEY_MISS), GetCenter());
                RecordTriggerTime();
                m_nJudged++;
            }
        }

        public override void OnPaint()
        {
            base.OnPaint();
            // Once the last point is judged, only the base drawing, the result image, remains.
            if (m_nJudged < m_nJudgePointCount)
            {
                float fScale = GetScale();
                IHelp.GetBeatKeyManager().PushDrawCommand(GetBackRoundTextureName(), GetCenter(), GetBackGroundBPMScale() * fScale * Vector2.one, 0f, GetPaintAlpha(), 0);
                DrawNumberIndex();
            }
        }
    }
}
