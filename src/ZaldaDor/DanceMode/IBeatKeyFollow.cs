/*
 * Base for keys whose judge point travels along a path that subclasses describe as a function of a
 * step from 0 to 1. The point crosses the path once per circle time and bounces back and forth for
 * the ping-pong count of passes. Judge time, circle time and pass count together fix the visible
 * time range, so OnFillTimeParams is rerun after each of them changes and after loading. Judge
 * points are spread evenly along each pass, and passes share their turnaround points.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using System.Xml;

namespace ZaldaDor.DanceMode
{
    public abstract class IBeatKeyFollow : IBeatKeys
    {
        /// <summary>
        /// Number of passes along the path, kept at least 1 by the setter.
        /// </summary>
        private int m_iPingPongCount;
        private float m_fTimePerCircle;

        /// <summary>
        /// Judge points per pass including both ends, kept at least 2 by the setter.
        /// </summary>
        private int m_iJudgePointCount;
        public abstract Vector2 GetJudgeCenterByStep ( float fStep );
        public abstract float GetAngleByStep ( float fStep );
        public abstract float GetArrowAngle ( );

        public IBeatKeyFollow ( )
        {
            m_iPingPongCount = 1;
            m_fTimePerCircle = 1f;

            m_iJudgePointCount = 2;
        }
        public override void SerialToXml ( XmlDocument document , ref XmlElement element )
        {
            base.SerialToXml ( document , ref element );

            element.SetAttribute ( "pingpongCount" , m_iPingPongCount.ToString () );
            element.SetAttribute ( "circleTime" , m_fTimePerCircle.ToString () );

            element.SetAttribute ( "judgePointCount" , m_iJudgePointCount.ToString () );
        }

        static protected float[] fAngleArraySin = new float[] { 0.087f , 0.866f , 0.866f , 0.087f , -0.906f , -0.985f , -0.707f };
        static protected float[] fAngleArrayCos = new float[] { 0.997f , 0.5f , -0.5f , -0.996f , -0.423f , 0.174f , 0.707f };
        static protected float[] fLengthScaleArray = new float[] { 0.4f , 0.35f , 0.3f , 0.2f , 0.25f , 0.24f , 0.28f };
        static protected float[] fLengthArray = new float[] { 0.3f , 0.45f , 0.54f , 0.48f , 0.5f , 0.55f , 0.4f };
        static protected float[] fScaleArray = new float[] { 0.3f , 0.45f , 0.54f , 0.48f , 0.5f , 0.55f , 0.4f };

        /// <summary>
        /// Fields are read before the base data, and the time range is recomputed last so it uses
        /// the loaded judge time.
        /// </summary>
        public override void DeserialFromXml ( XmlElement element )
        {
            m_iPingPongCount = CMiscHelp.GetXmlElemInt ( element , "pingpongCount" , 1 );
            m_fTimePerCircle = CMiscHelp.GetXmlElemFloat ( element , "circleTime" , 0f );

            m_iJudgePointCount = CMiscHelp.GetXmlElemInt ( element , "judgePointCount" , 2 );

            base.DeserialFromXml ( element );
            OnFillTimeParams ();
        }
        public string GetBackBorderTextureName ( )
        {
            if ( false != IBeatKeys.IsHighCombo () ) {
                return "border_G_H";
            }
            return "border_G";
        }
        public override string GetBackRoundTextureName ( )
        {
            if ( false != IBeatKeys.IsHighCombo () ) {
                return "BallBG_H";
            }
            return "BallBG";
        }
        public string GetBackRoundEndTextureName ( )
        {
            if ( false != IBeatKeys.IsHighCombo () ) {
                return "BallEnd_H";
            }
            return "BallEnd";
        }
        public override void OnAnim ( )
        {
            base.OnAnim ();
        }
        public override void SetJudgeTime ( float fTime )
        {
            base.SetJudgeTime ( fTime );
            OnFillTimeParams ();
        }
        public int GetJudgePointCount ( )
        {
            return m_iJudgePointCount;
        }
        public void SetJudgePointCount ( int nPointCount )
        {
            m_iJudgePointCount = Mathf.Max ( 2 , nPointCount );
        }
        /// <summary>
        /// Spreads points evenly: with 3 points, indices 0, 1 and 2 map to steps 0, 0.5 and 1.
        /// </summary>
        public Vector2 GetJudgeCenterByIndex ( int nJudgePointIndex )
        {
            float fStep = ((float)nJudgePointIndex) / (GetJudgePointCount () - 1);
            return GetJudgeCenterByStep ( fStep );
        }
        /// <summary>
        /// Before the judge time the step is 0; after the last pass it rests at the end that pass
        /// reached. Odd passes run backwards. Example: judge 10, circle 2, 3 passes: time 12.5 is
        /// in pass 1, raw step 0.25, reversed to 0.75; time 16.5 gives 1.
        /// </summary>
        public float GetStepByTime ( float fTime )
        {
            float fStep = 0f;
            if ( GetJudgeTime () >= fTime ) {
                fStep = 0f;
            }
            else if ( GetJudgeTime () + GetPingPongCount () * GetTimePerCircle () < fTime ) {
                fStep = (0 == GetPingPongCount () % 2) ? 0f : 1f;
            }
            else {

                float fOffset = fTime - GetJudgeTime ();
                int nCount = (int)(fOffset / GetTimePerCircle ());
                fStep = (fOffset - nCount * GetTimePerCircle ()) / GetTimePerCircle ();

                if ( 0 != nCount % 2 ) {
                    fStep = 1f - fStep;
                }
            }
            return fStep;
        }
        public override Vector2 GetFistJudgeCenter ( )
        {
            return GetJudgeCenterByStep ( 0f );
        }
        public override Vector2 GetLastJudgeCenter ( )
        {
            float fStep = (0 == GetPingPongCount () % 2) ? 0f : 1f;
            return GetJudgeCenterByStep ( fStep );
        }
        /// <summary>
        /// Grace after the last pass scales inversely with BPM clamped to 80..160: 120 gives 0.5 s,
        /// 160 gives 0.375 s, 80 gives 0.75 s.
        /// </summary>
        public override float GetJudgeEndMissTime ( int bpm )
        {
            int nBpm = Mathf.Clamp ( bpm , 80 , 160 );
            float fScale = ((float)nBpm) / 120;
            return GetJudgeTime () + GetPingPongCount () * GetTimePerCircle () + 0.5f / fScale;
        }
        public Vector2 GetJudgeCenterByTime ( float fTime )
        {
            float fStep = GetStepByTime ( fTime );
            return GetJudgeCenterByStep ( fStep );
        }
        /// <summary>
        /// Both ends of the travel window count as judge time.
        /// </summary>
        public bool IsJudgeTime ( float fTime )
        {
            return GetJudgeTime () <= fTime && GetJudgeTime () + GetPingPongCount () * GetTimePerCircle () >= fTime;
        }
        public int GetPingPongCount ( )
        {
            return m_iPingPongCount;
        }
        public void SetPingPongCount ( int nCount )
        {
            m_iPingPongCount = Mathf.Max ( 1 , nCount );
            OnFillTimeParams ();
        }
        public float GetTimePerCircle ( )
        {
            return m_fTimePerCircle;
        }
        public void SetTimePerCircle ( float fTime )
        {
            m_fTimePerCircle = fTime;
            OnFillTimeParams ();
        }
        public virtual float GetTangentByStep ( float fStep )
        {
            float fAngle = GetAngleByStep ( fStep );
            // 450 - a equals 90 - a plus a full turn, so it stays positive for angles up to 450.
            fAngle = 450 - fAngle;
            return fAngle;
        }
        public override int GetBeatKeyNodeJudgeCount ( )
        {
            return GetJudgeCount ();
        }
        /// <summary>
        /// Turnaround points are shared between passes. Three passes with 2 points give 2*1+2=4
        /// judgements; two passes with 3 points give 1*2+3=5.
        /// </summary>
        protected int GetJudgeCount ( )
        {
            return (GetPingPongCount () - 1) * (GetJudgePointCount () - 1) + GetJudgePointCount ();
        }
        protected void OnFillTimeParams ( )
        {
            float fTimeStart = GetJudgeTime () - GetFadeInTime ();
            float fTimeEnd = GetJudgeTime () + m_fTimePerCircle * m_iPingPongCount + GetFadeOutTime ();
            SetTimeRange ( fTimeStart , fTimeEnd );
        }
        /// <summary>
        /// Bounce arrow, drawn at the step-1 end only when there is more than one pass. It shows
        /// from half the fade-in time before the judge time until the first pass ends.
        /// </summary>
        protected void DrawPingpongWidget ( )
        {
            if ( 1 >= GetPingPongCount () ) {
                return;
            }
            float fTime = Tell () - (GetJudgeTime () - 0.5f * GetFadeInTime ());
            if ( 0f > fTime || GetJudgeTime () + GetTimePerCircle () < Tell () ) {
                return;
            }
            float fAngle = GetArrowAngle ();

            float DURATION_ONE = 0.26f;
            float DURATION_WAIT = 0.26f;

            // Each 0.52 s cycle first swings the arrow -12, 12, -12 degrees over 0.26 s, then
            // holds its base angle for 0.26 s. For example, 0.13 s into a cycle gives fMove 1,
            // which is +12.
            float fMove = fTime % (DURATION_ONE + DURATION_WAIT);
            if ( DURATION_ONE > fMove ) {
                fMove = 2f * fMove / DURATION_ONE;
                if ( 1f < fMove ) {
                    fMove = 2 - fMove;
                }
                fAngle += Mathf.Lerp ( -12f , 12f , fMove );
            }

            Vector2 ptCenter = GetJudgeCenterByStep ( 1f );
            float fScale = GetScale ();
            IHelp.GetBeatKeyManager ().PushDrawCommand ( "arrow" , ptCenter , fScale * Vector2.one , fAngle , 1f , 4 );
        }
        /// <summary>
        /// Pulses the background with the beat, using 120 BPM when there is no manager. After the
        /// judge time the scale holds 1 for the first half of each beat and grows to 1.1 in the
        /// second half. Before it the pattern is mirrored. At 120 BPM, 0.1 s before the judge time
        /// gives phase 0.2 and scale 1.06.
        /// </summary>
        protected override float GetBackGroundBPMScale ( )
        {
            int nBpm = (IHelp.GetBeatKeyManager () != null) ? IHelp.GetBeatKeyManager ().GetBpm () : 120;
            float nBPMDuration = 60f / nBpm;
            float fTime = Tell () - GetJudgeTime ();
            if ( 0f < fTime ) {
                fTime /= nBPMDuration;
                fTime -= Mathf.Floor ( fTime );
                if ( 0.5f > fTime ) {
                    return 1f;
                }
                else {
                    return Mathf.Lerp ( 1f , 1.1f , (fTime - 0.5f) * 2f );
                }
            }
            else {
                fTime = Mathf.Abs ( fTime );
                fTime /= nBPMDuration;
                fTime -= Mathf.Floor ( fTime );
                if ( 0.5f <= fTime ) {
                    return 1f;
                }
                return Mathf.Lerp ( 1.1f , 1f , fTime * 2f );
            }
        }
    }
}
