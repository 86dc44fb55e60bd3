/*
 * Draws and judges a two-part beat key: a main half at the key's own centre and a second half
 * placed at a fixed offset, given as a fraction of the screen size. Each half keeps its own judge
 * result and must be tapped within its own judge rectangle. The second half is scored by reusing
 * the base SetJudgeResult, after which the main half's result and trigger time are written back. A
 * link line joins the halves while both are still unjudged. SetCenter clamps the main centre so
 * both halves stay fully on screen.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using System.Xml;

namespace ZaldaDor.DanceMode
{
    public class CBeatKeyCouple : IBeatKeys
    {
        /// <summary>
        /// Offset of the second half from the main centre, as fractions of screen width and height;
        /// 0.3 means 30% of the width to the right.
        /// </summary>
        private Vector2 m_Offset;
        /// <summary>
        /// Judge result of the second half, kept apart from the base class's main result; KEY_INIT
        /// means not yet judged.
        /// </summary>
        private enumJudgeResult m_JudgeOther;
        /// <summary>
        /// Smaller side of the unscaled background sprite rect, used only to place the help image.
        /// </summary>
        private float m_fWidth;
        public CBeatKeyCouple ( )
        {
            m_Offset = new Vector2 ( 0.3f , 0f );
            m_JudgeOther = enumJudgeResult.KEY_INIT;
        }
        public override void Reset ( )
        {
            base.Reset ();

            m_JudgeOther = enumJudgeResult.KEY_INIT;
        }
        /// <summary>
        /// The judge box is the background sprite rect times GetScale, so it must be recomputed
        /// when the scale or the texture changes.
        /// </summary>
        public override void OnInit ( )
        {
            float fScale = GetScale ();
            Rect rect = IHelp.GetBeatKeyManager ().GetBeatKeySpriteRect ( GetBackRoundTextureName () );
            m_fWidth = Mathf.Min ( rect.width , rect.height );
            SetJudgeBox ( fScale * rect.width , fScale * rect.height );
        }
        public override void SerialToXml ( XmlDocument document , ref XmlElement element )
        {
            base.SerialToXml ( document , ref element );
            element.SetAttribute ( "offsetX" , m_Offset.x.ToString () );
            element.SetAttribute ( "offsetY" , m_Offset.y.ToString () );
        }
        /// <summary>
        /// Offsets are read before the base fields, and OnInit runs last so the judge box matches
        /// the loaded data; missing attributes fall back to the constructor defaults.
        /// </summary>
        public override void DeserialFromXml ( XmlElement element )
        {
            m_Offset.x = CMiscHelp.GetXmlElemFloat ( element , "offsetX" , 0.3f );
            m_Offset.y = CMiscHelp.GetXmlElemFloat ( element , "offsetY" , 0f );

            base.DeserialFromXml ( element );
            OnInit ();
        }
        public override string GetUniqueName ( )
        {
            return "BeatKeyCouple";
        }
        public override enumBeatKeyType GetBeatKeyType ( )
        {
            return enumBeatKeyType.BEAT_KEY_COUPLE;
        }
        /// <summary>
        /// High combo switches the texture from "key_P" to "key_P2", which also changes the sprite
        /// rect OnInit measures.
        /// </summary>
        public override string GetBackRoundTextureName ( )
        {
            string result = "key_P";
            if ( false != IBeatKeys.IsHighCombo () ) {
                result += "2";
            }
            return result;
        }
        /// <summary>
        /// One judgement for each half.
        /// </summary>
        public override int GetBeatKeyNodeJudgeCount ( )
        {
            return 2;
        }
        public float GetOffsetOtherX ( )
        {
            return m_Offset.x;
        }
        public void SetOffsetOtherX ( float fX )
        {
            m_Offset.x = fX;
        }
        public float GetOffsetOtherY ( )
        {
            return m_Offset.y;
        }
        public void SetOffsetOtherY ( float fY )
        {
            m_Offset.y = fY;
        }
        /// <summary>
        /// Judging stops once both halves have a result and does not start until fade-in-show time
        /// before the judge time; with judge time 10 and show time 1, nothing is judged while
        /// Tell() is below 9.
        /// </summary>
        public override void OnAnim ( )
        {
            base.OnAnim ();

            if ( GetJudgeResult () != enumJudgeResult.KEY_INIT && GetJudgeResultOther () != enumJudgeResult.KEY_INIT ) {
                return;
            }

            if ( GetJudgeTime () - GetFadeInShowTime () > Tell () ) {
                return;
            }

            OnJudge ( true );
            OnJudge ( false );
        }
        /// <summary>
        /// The key is live from fade-in time before the judge moment until fade-out time after it.
        /// </summary>
        public override void SetJudgeTime ( float fTime )
        {
            base.SetJudgeTime ( fTime );
            SetTimeRange ( fTime - GetFadeInTime () , fTime + GetFadeOutTime () );
        }
        public override void OnPaint ( )
        {
            OnPaintHalf ( true );
            OnPaintHalf ( false );

            OnPaintLinkLine ();

            //show score or miss
            base.OnPaint ();
        }
        /// <summary>
        /// pointCenter is in pixels and the stored centre is a screen fraction. The allowed area is
        /// the screen minus half a judge box on each edge, further reduced on the side where the
        /// second half lies. Example: width 1000, box 100, offset 0.3 gives x in [50, 650]; offset
        /// -0.3 gives [350, 950].
        /// </summary>
        public override void SetCenter ( Vector2 pointCenter )
        {
            Vector2 boxJudge = GetJudgeBox ();
            Vector2 vecCenter = new Vector2 ( m_Offset.x , m_Offset.y );
            vecCenter.x *= Screen.width;
            vecCenter.y *= Screen.height;

            Rect rectScreen;
            rectScreen = new Rect ();
            rectScreen.x = 0.5f * boxJudge.x;
            rectScreen.xMax = Screen.width - 0.5f * boxJudge.x;
            rectScreen.y = 0.5f * boxJudge.y;
            rectScreen.yMax = Screen.height - 0.5f * boxJudge.y;

            if ( 0f < vecCenter.x ) {
                rectScreen.xMax -= vecCenter.x;
            }
            else {
                // Setting xMin keeps xMax fixed, so this only raises the left bound.
                rectScreen.xMin -= vecCenter.x;
            }
            if ( 0f < vecCenter.y ) {
                rectScreen.yMax -= vecCenter.y;
            }
            else {
                rectScreen.yMin -= vecCenter.y;
            }

            m_BeatCenter.x = Mathf.Clamp ( pointCenter.x , rectScreen.x , rectScreen.xMax );
            m_BeatCenter.y = Mathf.Clamp ( pointCenter.y , rectScreen.y , rectScreen.yMax );

            m_BeatCenter.x /= Screen.width;
            m_BeatCenter.y /= Screen.height;
        }
        public enumJudgeResult GetJudgeResultOther ( )
        {
            return m_JudgeOther;
        }
        protected void SetJudgeResultOther ( enumJudgeResult otherOne )
        {
            m_JudgeOther = otherOne;
        }
        /// <summary>
        /// Same size as the main judge box, centred on the second half.
        /// </summary>
        protected Rect GetJudgeRectOther ( )
        {
            Vector2 pt = GetCenterOther ();
            Vector2 box = GetJudgeBox ();
            Rect rect = new Rect ( pt.x - 0.5f * box.x , pt.y - 0.5f * box.y , box.x , box.y );

            return rect;
        }
        /// <summary>
        /// GetCenter plus the offset converted to pixels.
        /// </summary>
        protected Vector2 GetCenterOther ( )
        {
            Vector2 vecCenter = new Vector2 ( m_Offset.x , m_Offset.y );
            vecCenter.x *= Screen.width;
            vecCenter.y *= Screen.height;
            Vector2 pt = GetCenter () + vecCenter;

            return pt;
        }
        /// <summary>
        /// Judges one half: bMain selects the main half, otherwise the second half. A half that
        /// already has a result is skipped.
        /// </summary>
        private void OnJudge ( bool bMain )
        {
            enumJudgeResult result = bMain ? GetJudgeResult () : GetJudgeResultOther ();
            if ( enumJudgeResult.KEY_INIT != result ) {
                return;
            }
            Rect rect;
            if ( bMain ) {
                rect = GetJudgeRect ();
            }
            else {
                rect = GetJudgeRectOther ();
            }

            bool bClicked = false;
            Vector2 ptClk;
            ptClk = new Vector2 ();
            // Areas already marked in the key manager are ignored, and a hit pushes its own mark.
            // This keeps one press from being used again by another rectangle the manager treats
            // as taken.
            if ( false == IHelp.GetBeatKeyManager ().IsClkAreaMarked ( rect ) && CInputHelp.IsRectAreaLogicFirstClicked ( rect , ref ptClk ) ) {
                bClicked = true;
                IHelp.GetBeatKeyManager ().PushClkAreaMark ( ptClk , rect.width , rect.height );
            }

            float fTimeOffset = Tell () - GetJudgeTime ();
            // More than 0.5 s after the judge time the half becomes a miss, whether or not it was
            // clicked.
            if ( 0.5f < fTimeOffset ) {
                if ( bMain ) {
                    result = SetJudgeResult ( enumJudgeResult.KEY_MISS );
                    SetDrawResult ( result , rect.center );
                }
                else {
                    // Saving the main result and trigger time, then writing them back after
                    // SetJudgeResult, lets the second half go through the normal scoring path
                    // without disturbing the main half's stored state.
                    float fTime = GetJudgeTriggerTime ();
                    enumJudgeResult resultMain = GetJudgeResult ();
                    enumJudgeResult resultOther;

                    resultOther = SetJudgeResult ( enumJudgeResult.KEY_MISS );
                    SetDrawResult ( resultOther , rect.center );

                    m_JudgeResult = resultMain;
                    m_fJudgeTriggerTime = fTime;
                    
                    SetJudgeResultOther ( resultOther );
                }
                return;
            }
            else if ( false == bClicked ) {
                // Neither late nor clicked: wait for a later frame.
                return;
            }

            enumJudgeResult resultJudge = GetJudgeValByOffTime ( fTimeOffset );
            if ( bMain ) {
                bool bEnableBeatKeyMidi = IHelp.GetSoundManager ().IsBeatKeyMidiEnable ();
                // If the second half was already perfect, beat-key MIDI is turned off for this
                // judgement. The previous setting is restored afterwards.
                if ( enumJudgeResult.KEY_PERFECT == m_JudgeOther ) {
                    IHelp.GetSoundManager ().SetBeatKeyMidiEnable ( false );
                }
                result = SetJudgeResult ( resultJudge );
                SetDrawResult ( result , rect.center );
                IHelp.GetSoundManager ().SetBeatKeyMidiEnable ( bEnableBeatKeyMidi );
            }
            else {
                float fTime = GetJudgeTriggerTime ();
                enumJudgeResult resultMain = GetJudgeResult ();
                enumJudgeResult resultOther;
                
                bool bEnableBeatKeyMidi = IHelp.GetSoundManager ().IsBeatKeyMidiEnable ();
                // The mirror case: the main half was already perfect, so MIDI stays off while the
                // second half is scored.
                if( enumJudgeResult.KEY_PERFECT == resultMain )
                {
                    IHelp.GetSoundManager ().SetBeatKeyMidiEnable ( false );
                }

                resultOther = SetJudgeResult ( resultJudge );
                SetDrawResult ( resultOther , rect.center );

                m_JudgeResult = resultMain;
                m_fJudgeTriggerTime = fTime;
                
                SetJudgeResultOther ( resultOther );

                IHelp.GetSoundManager ().SetBeatKeyMidiEnable ( bEnableBeatKeyMidi );
            }
        }
        /// <summary>
        /// Each half draws its background and number only while unjudged.
        /// </summary>
        private void OnPaintHalf ( bool bMain )
        {
            float fAlpha = GetPaintAlpha ();
            float fScale = GetScale ();
            Vector2 vecScale = new Vector2 ( fScale , fScale );
            Vector2 ptCenter = bMain ? GetCenter () : GetCenterOther ();
            enumJudgeResult result = bMain ? GetJudgeResult () : GetJudgeResultOther ();
            if ( enumJudgeResult.KEY_INIT == result ) {
                //draw background
                IHelp.GetBeatKeyManager ().PushDrawCommand ( GetBackRoundTextureName () , ptCenter , GetBackGroundBPMScale () * vecScale , 0f , fAlpha , 0 );
            }
            //draw number
            if ( 0 < GetNumberIndex () && enumJudgeResult.KEY_INIT == result ) {
                //number
                int n = Mathf.Clamp ( GetNumberIndex () , 1 , 99 );
                float fSize = fScale * GetBackGroundBPMScale ();
                if ( 9 >= n ) {
                    IHelp.GetBeatKeyManager ().PushDrawCommand ( n.ToString () , ptCenter , fSize * Vector2.one , 0f , fAlpha , 1 );
                }
                else {
                    Rect rectNumber = IHelp.GetBeatKeyManager ().GetBeatKeySpriteRect ( "1" );
                    Vector2 ptOne = ptCenter;
                    ptOne.Set ( ptOne.x - 0.5f * rectNumber.width * fSize , ptOne.y );
                    Vector2 ptTwo = ptCenter;
                    ptTwo.Set ( ptTwo.x + 0.5f * rectNumber.width * fSize , ptTwo.y );
                    IHelp.GetBeatKeyManager ().PushDrawCommand ( (n / 10).ToString () , ptOne , fSize * Vector2.one , 0f , fAlpha , 1 );
                    IHelp.GetBeatKeyManager ().PushDrawCommand ( (n % 10).ToString () , ptTwo , fSize * Vector2.one , 0f , fAlpha , 1 );
                }
            }
            //draw help
            if ( enumJudgeResult.KEY_INIT == result ) {
                float fTime = GetFadeInShowTime ();
                // Help fades in over fade-in-show time before the judge time and stays at full
                // alpha after it. With show time 1 and judge time 10, Tell() 9.5 gives alpha 0.5.
                if ( GetJudgeTime () - fTime < Tell () ) {
                    float fOffsetAlpha = 1f;
                    if ( GetJudgeTime () > Tell () ) {
                        fOffsetAlpha = 1f - (GetJudgeTime () - Tell ()) / fTime;
                    }
                    float fHelpWidth = CBeatKeyManager.GetHelpImageWidth ( GetBeatKeyType () );
                    // Radius for the help image is half the gap between the background width and
                    // the help image width, less 6.
                    IHelp.GetBeatKeyManager ().PushHelpDrawCommand ( GetBeatKeyType () , ptCenter , 0.5f * (m_fWidth - fHelpWidth) - 6f , fOffsetAlpha );
                }
            }
        }
        /// <summary>
        /// The line is drawn only while paint alpha is above 0.5 and both halves are still
        /// unjudged.
        /// </summary>
        private void OnPaintLinkLine ( )
        {
            float fAlpha = GetPaintAlpha ();
            if ( 0.5f >= fAlpha || enumJudgeResult.KEY_INIT != GetJudgeResult () || enumJudgeResult.KEY_INIT != GetJudgeResultOther () ) {
                return;
            }

            float fTimeElapsed = Tell () - m_fTimeStart;
            // Animation cycles sprites 1..4 at 20 frames per second; 0.12 s elapsed gives
            // floor(2.4)=2, so sprite 3.
            int nSpriteIndex = Mathf.FloorToInt ( fTimeElapsed * 20f ) % 4 + 1;

            float fScale = GetScale ();

            Vector2 pt0 = GetCenter ();
            Vector2 pt1 = GetCenterOther ();

            Rect rect = IHelp.GetBeatKeyManager ().GetBeatKeySpriteRect ( "Lightning" + nSpriteIndex.ToString () );
            Vector2 ptPush = Vector2.Lerp ( pt0 , pt1 , 0.5f );

            // Line length is the centre distance less 0.8 judge-box widths, which keeps the ends
            // off the key bodies. The x scale stretches the sprite to that length, rotated along
            // the line from the main half to the second half.
            float fLineLength = Vector2.Distance ( pt0 , pt1 ) - 0.8f * GetJudgeBox ().x;
            Vector2 vecOffset = pt1 - pt0;
            float fAngle = Mathf.Atan2 ( vecOffset.y , vecOffset.x );
            fAngle *= Mathf.Rad2Deg;

            IHelp.GetBeatKeyManager ().PushDrawCommand ( rect , ptPush , new Vector2 ( (fLineLength / rect.width) , fScale ) , fAngle , 1.2f , 0 );
        }
    }
}
