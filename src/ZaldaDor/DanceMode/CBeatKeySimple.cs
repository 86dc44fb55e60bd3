/*
 * Implements a simple tap beat key that is judged by clicking inside its on-screen rectangle.
 * OnInit sizes the judge box from the background sprite and the scale. SetJudgeTime sets the
 * active time range around the judge time, using the fade-in and fade-out lengths. OnAnim judges
 * each key once: a first click in an area not already marked gets a grade from the timing offset,
 * and a key left unjudged for more than 0.5 s after its judge time becomes a miss. OnPaint draws
 * the background and index number until the key is judged, plus a help image that fades in before
 * the judge time.
 */
using UnityEngine;
using ZaldaDor;
using System.Xml;

using ZaldaDor.Logic;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode {
    /// <summary>
    /// 简单的的 按键点
    /// </summary>
    public class CBeatKeySimple : IBeatKeys {

        float   m_fWidth = 0f;

        public CBeatKeySimple() { }

        public override void OnInit() {
            float scale = GetScale();
            var framRect = IHelp.GetBeatKeyManager().GetBeatKeySpriteRect(GetBackRoundTextureName());
            // m_fWidth keeps the smaller side of the unscaled sprite and is only used to offset
            // the help image. The judge box uses the scaled width and height.
            m_fWidth = Mathf.Min(framRect.width, framRect.height);
            this.SetJudgeBox(scale * framRect.width, scale*framRect.height);
        }

        public override void DeserialFromXml(XmlElement element) {
            base.DeserialFromXml(element);
            OnInit();
        }


        public override string GetUniqueName() {
            return "BeatKeySimple";
        }


        public override enumBeatKeyType GetBeatKeyType() {
            return enumBeatKeyType.BEAT_KEY_SIMPLE;
        }

        public override int GetBeatKeyNodeJudgeCount() {
            return 1;
        }

        // 针对userself的 逻辑
        public override void OnAnim() {
            base.OnAnim();

            // Only an unjudged key is processed, and only once the clock reaches the judge time
            // minus the fade-in show time. For example, a judge time of 10.0 with a show time of
            // 1.0 starts accepting clicks at 9.0.
            if (enumJudgeResult.KEY_INIT != GetJudgeResult()) return;
            if ( GetJudgeTime() - GetFadeInShowTime() > Tell()) return;

            UnityEngine.Rect rcArea = base.GetJudgeRect();
            bool bProcessed = false;


            // for field mode
            UnityEngine.Vector2 vv = new Vector2();
            // The click point is pushed as a marked area, so that later IsClkAreaMarked checks
            // against this area see that it has been used.
            if (!IHelp.GetBeatKeyManager().IsClkAreaMarked(rcArea)
                && CInputHelp.IsRectAreaLogicFirstClicked(rcArea, ref vv)) {
                bProcessed = true;

                // for field mode
                IHelp.GetBeatKeyManager().PushClkAreaMark(vv, rcArea.width, rcArea.height);
            }
            // dt is negative before the judge time and positive after it.
            float dt = this.Tell() - this.GetJudgeTime();


            // Miss状态
            if (GetJudgeTime() < this.Tell() && 0.5f < dt) {
                enumJudgeResult enumResult = SetJudgeResult(enumJudgeResult.KEY_MISS);
                this.SetDrawResult( enumResult, this.GetCenter() );
                RecordTriggerTime();
                return;
            } else if (!bProcessed) {
                return;
            }
            // The grade comes from the signed offset dt, and SetDrawResult shows the result that
            // SetJudgeResult actually stored.
            enumJudgeResult etp = GetJudgeValByOffTime(dt);
            enumJudgeResult etr = SetJudgeResult(etp);
            SetDrawResult(etr, GetCenter());
            RecordTriggerTime();
        }

        /// <summary>
        /// 重写设置生命时间
        /// </summary>
        /// <param name="fTime"></param>
        public override void SetJudgeTime(float fTime) 
        {
            base.SetJudgeTime(fTime);
            // For example, a judge time of 5.0 with a fade-in of 1.0 and a fade-out of 0.5 gives
            // an active range of 4.0 to 5.5.
            SetTimeRange(fTime - GetFadeInTime(), fTime + GetFadeOutTime());
        }

        public override void OnPaint() {
            base.OnPaint();
            float fAlpha = this.GetPaintAlpha();
            float scale = GetScale();

            Vector2 vScale = new Vector2(scale, scale);
            if (enumJudgeResult.KEY_INIT == GetJudgeResult() )
            {
                IHelp.GetBeatKeyManager().PushDrawCommand(
                    this.GetBackRoundTextureName(),
                    this.GetCenter(),
                    GetBackGroundBPMScale() * vScale,
                    0f,
                    fAlpha,
                    0);

                DrawNumberIndex();
            }

            if (enumJudgeResult.KEY_INIT == GetJudgeResult() ){
                float fAnimTime = GetFadeInShowTime();
                if (GetJudgeTime() - fAnimTime < base.Tell()) {
                    float fTransAlpha = 1f;
                    // The help image alpha rises from 0 at the judge time minus the show time to 1
                    // at the judge time, then stays at 1. For example, with a show time of 1.0, a
                    // judge time of 10 and a clock of 9.5, the alpha is 0.5.
                    if( GetJudgeTime() > base.Tell() )
                    {
                        fTransAlpha = 1f - (GetJudgeTime() - Tell()) / fAnimTime;
                    }


                    float fImgWidth = CBeatKeyManager.GetHelpImageWidth(GetBeatKeyType());
                    // The help image is offset by half the difference between the key width and
                    // the help image width, minus 6 units.
                    IHelp.GetBeatKeyManager().PushHelpDrawCommand(
                        this.GetBeatKeyType(),
                        this.GetCenter(),
                        0.5f * (m_fWidth - fImgWidth) - 6f,
                        fTransAlpha);
                }
            }
        }
    }
}
