/*
 * Implements the shared timing, layout and judging of the bubble-mode keys. A key stores its judge
 * time and its center as a screen fraction, and rebuilds pixel positions and the judge rect from
 * the current screen size. Subclasses decide when a tap happens and call SetJudgeResult, which
 * passes the result through the prop helper, plays the perfect sound, and reports to the beat key
 * manager and PVE. They then call SetDrawResult, so that OnPaint shows the result image for one
 * judge animation time. Loading and saving go through XML attributes that must keep the same names
 * in both directions.
 */
using UnityEngine;
using System.Xml;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// Base of the bubble-mode keys: a tap target judged once by the time offset of its tap.
    /// The center is kept as a fraction of the screen.
    /// </summary>
    public abstract class IBeatKeys : CAnimNode
    {
        /// <summary>
        /// Stored as a fraction of the screen size, so the key keeps its place when the resolution
        /// changes; the default (0.5, 0.5) is the screen middle.
        /// </summary>
        protected Vector2 m_BeatCenter = new Vector2(0.5f, 0.5f);
        protected enumJudgeResult m_JudgeResult = enumJudgeResult.KEY_INIT;
        /// <summary>
        /// Stays -1 until a judgement calls RecordTriggerTime, which stores the clock at that
        /// moment.
        /// </summary>
        protected float m_fJudgeTriggerTime = -1f;
        float m_fJudgeTime = 0f;
        /// <summary>
        /// Size in pixels. GetJudgeRect centers it on the key.
        /// </summary>
        Vector2 m_JudgeBox = Vector2.one;
        /// <summary>
        /// Number drawn on the key. A value of 0 or less draws no number.
        /// </summary>
        int m_nNumberIndex = 0;
        /// <summary>
        /// Last judged result, with where and when it was set. OnPaint shows its image for one
        /// judge animation time.
        /// </summary>
        enumJudgeResult m_DrawResult = enumJudgeResult.KEY_INIT;
        Vector2 m_DrawCenter;
        float m_fDrawTime;

        public abstract enumBeatKeyType GetBeatKeyType();
        public abstract int GetBeatKeyNodeJudgeCount();

        // High combo from 50 up changes the key images
        public static bool IsHighCombo()
        {
            return null != IHelp.GetBeatKeyManager() && 0 < IHelp.GetBeatKeyManager().GetComboStep();
        }

        public virtual void OnInit()
        {
        }

        public override void Reset()
        {
            base.Reset();
            m_JudgeResult = enumJudgeResult.KEY_INIT;
            m_fJudgeTriggerTime = -1f;
            m_DrawResult = enumJudgeResult.KEY_INIT;
        }

        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            base.SerialToXml(document, ref element);
            // The write here and the read in DeserialFromXml both use the key judegTime, so saved
            // files only load if the two names stay identical.
            element.SetAttribute("judegTime", m_fJudgeTime.ToString());
            element.SetAttribute("centerX", m_BeatCenter.x.ToString());
            element.SetAttribute("centerY", m_BeatCenter.y.ToString());
            element.SetAttribute("number", m_nNumberIndex.ToString());
        }

        public override void DeserialFromXml(XmlElement element)
        {
            base.DeserialFromXml(element);
            m_BeatCenter.x = CMiscHelp.GetXmlElemFloat(element, "centerX", 0.5f);
            m_BeatCenter.y = CMiscHelp.GetXmlElemFloat(element, "centerY", 0.5f);
            m_nNumberIndex = CMiscHelp.GetXmlElemInt(element, "number", 0);
            // Set last, because subclasses override SetJudgeTime to build their time range from
            // fields read before it.
            SetJudgeTime(CMiscHelp.GetXmlElemFloat(element, "judegTime", 0f));
        }

        public virtual void SetJudgeTime(float fTime)
        {
            m_fJudgeTime = fTime;
        }

        public float GetJudgeTime()
        {
            return m_fJudgeTime;
        }

        public float GetJudgeTriggerTime()
        {
            return m_fJudgeTriggerTime;
        }

        protected void RecordTriggerTime()
        {
            m_fJudgeTriggerTime = Tell();
        }

        // Seconds a key shows before its judge time, and stays after it
        public float GetFadeInTime()
        {
            return 1f;
        }

        public float GetFadeOutTime()
        {
            return 1f;
        }

        // The help ring and input open two beats before the judge time, within the fade-in
        public float GetFadeInShowTime()
        {
            // For example, a judge animation time of 0.2 gives 0.8 s, and 0.3 would give 1.2 s,
            // which is capped at the 1 s fade-in.
            return Mathf.Min(GetFadeInTime(), 4f * IHelp.GetBeatKeyManager().GetJudgeAnimTime());
        }

        public float GetScale()
        {
            return CAppOSHelp.GetScale();
        }

        public void SetJudgeBox(float fWidth, float fHeight)
        {
            m_JudgeBox.Set(fWidth, fHeight);
        }

        public Vector2 GetJudgeBox()
        {
            return m_JudgeBox;
        }

        public virtual void SetCenter(Vector2 pointCenter)
        {
            // For example, the pixel point (640, 180) on a 1280×720 screen is stored as (0.5,
            // 0.25).
            m_BeatCenter.Set(pointCenter.x / Screen.width, pointCenter.y / Screen.height);
        }

        public Vector2 GetCenter()
        {
            // This reverses SetCenter using the screen size at the time of the call.
            return new Vector2(m_BeatCenter.x * Screen.width, m_BeatCenter.y * Screen.height);
        }

        public virtual Vector2 GetFistJudgeCenter()
        {
            return GetCenter();
        }

        public virtual Vector2 GetLastJudgeCenter()
        {
            return GetCenter();
        }

        public virtual float GetJudgeEndMissTime(int bpm)
        {
            // A simple key that is still unjudged half a second after its judge time is past its
            // last chance.
            return GetJudgeTime() + 0.5f;
        }

        public Rect GetJudgeRect()
        {
            Vector2 pt = GetCenter();
            // For example, a 100×80 box at center (640, 360) gives a rect with corner (590, 320).
            return new Rect(pt.x - 0.5f * m_JudgeBox.x, pt.y - 0.5f * m_JudgeBox.y, m_JudgeBox.x, m_JudgeBox.y);
        }

        public enumJudgeResult GetJudgeResult()
        {
            return m_JudgeResult;
        }

        public int GetNumberIndex()
        {
            return m_nNumberIndex;
        }

        public virtual string GetBackRoundTextureName()
        {
            return IsHighCombo() ? "key_G2" : "key_G";
        }

        protected virtual float GetBackGroundBPMScale()
        {
            return 1f;
        }

        // Windows widen at slow tempo as in classic mode: at 120 bpm perfect under 0.1 s, cool under 0.2 s, hit under 0.35 s
        protected enumJudgeResult GetJudgeValByOffTime(float dt)
        {
            // The windows below are divided by BPMScale. For example, a BPMScale of 0.5 gives
            // fScale 2, so perfect then needs an offset under 0.2 s.
            float fScale = 1f / ClassicalKeyLogic.GetInstance().BPMScale;
            // Early and late taps are treated alike, so −0.05 and +0.05 both count as perfect at
            // scale 1.
            dt = Mathf.Abs(dt);
            if (dt < 0.1f * fScale)
            {
                return enumJudgeResult.KEY_PERFECT;
            }
            if (dt < 0.2f * fScale)
            {
                return enumJudgeResult.KEY_COOL;
            }
            if (dt < 0.35f * fScale)
            {
                return enumJudgeResult.KEY_HIT;
            }
            return enumJudgeResult.KEY_MISS;
        }

        protected virtual enumJudgeResult SetJudgeResult(enumJudgeResult result)
        {
            // The stored, reported and returned result is whatever IBeatKeyHelp.TryUsePropItem
            // gives back, not necessarily the value passed in.
            m_JudgeResult = IBeatKeyHelp.TryUsePropItem(result);
            // The perfect sound plays only outside edit mode and only when beat key midi is
            // enabled.
            if (!IHelp.GetMovieSystem().IsEditMode() && enumJudgeResult.KEY_PERFECT == m_JudgeResult && IHelp.GetSoundManager().IsBeatKeyMidiEnable())
            {
                IHelp.GetSoundManager().PlayOnce(IResourceManager.GetInstance().GetAudioClip("Midi/BeatKey/perfect"));
            }
            CRoot.GetInstance().GetDanceManager().GetBeatkeyManager().PushJudgeResult(m_JudgeResult, false);
            if (CPveManager.GetInstance().IsPveMode())
            {
                CPveManager.GetInstance().TriggerBeatKey();
            }
            return m_JudgeResult;
        }

        protected void SetDrawResult(enumJudgeResult result, Vector2 center)
        {
            m_DrawResult = result;
            m_DrawCenter = center;
            // Records the clock so OnPaint can end the result image one judge animation time
            // later.
            m_fDrawTime = Tell();
        }

        // Fades in over the first half of the fade-in time
        protected float GetPaintAlpha()
        {
            // For example, with a range starting at 9 and a 1 s fade-in, alpha is 0.5 at 9.25 and
            // reaches 1 at 9.5.
            return Mathf.Clamp01((Tell() - m_fTimeStart) / (0.5f * GetFadeInTime()));
        }

        protected void DrawNumberIndex()
        {
            if (0 >= m_nNumberIndex)
            {
                return;
            }
            // Numbers are drawn with at most two digits, so an index of 150 shows 99.
            int n = Mathf.Clamp(m_nNumberIndex, 1, 99);
            float fSize = GetScale() * GetBackGroundBPMScale();
            IHelp.GetBeatKeyManager().PushDrawCommand(n.ToString(), GetCenter(), fSize * Vector2.one, 0f, GetPaintAlpha(), 1);
        }

        // Shows the judged result's image for one judge animation time
        public override void OnPaint()
        {
            base.OnPaint();
            // Nothing is drawn before any judgement, or once the judge animation time has passed
            // since the result was set.
            if (enumJudgeResult.KEY_INIT == m_DrawResult || IHelp.GetBeatKeyManager().GetJudgeAnimTime() < Tell() - m_fDrawTime)
            {
                return;
            }
            // Indexed by the numeric value of enumJudgeResult, so this order must follow that
            // enum's values.
            string[] names = { "", "miss", "hit", "cool", "perfect" };
            IHelp.GetBeatKeyManager().PushDrawCommand(names[(int)m_DrawResult], m_DrawCenter, GetScale() * Vector2.one, 0f, 1f, 3);
        }
    }
}
