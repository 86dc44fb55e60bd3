/*
 * Moves a UI transform between two local positions over a fixed time and carries attached
 * transforms along at fixed offsets, plus a helper that turns a press-and-drag over a collider
 * into a left/right or up/down swipe callback. For folding, CallCmdMove only chooses a direction;
 * OnUpdate must run every frame to advance elapsed time and place the transforms. For the slider,
 * CallLateUpdate must run every frame to track the press and report when it ends.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ZaldaDor.Framework.UIHelp
{
    //////////////////////////////////////////////////////////////////////////
    public class uiHelpAutoFolding
    {
        // folding param
        Vector3 m_targetStart;
        Vector3 m_targetEnd;
        Transform m_transTarget;
        /// <summary>
        /// A zero or negative time passed to the constructor falls back to 0.6 seconds.
        /// </summary>
        float m_fMoveTime;//time nead for move;// default value is 0.6 second ot move from start to end!


        private class stAttachedItem
        {          
          public Transform TransAttached { get; private set; }
          public Vector3 PosOffset { get; private set; }
          public stAttachedItem( Transform trans, Vector3 offset)
          {
              TransAttached = trans;
              PosOffset = new Vector3( offset.x, offset.y,offset.z);
          }
        };

        private List<stAttachedItem> m_listAttached = new List<stAttachedItem>();

        enum enumMoveState
        {
            enumMoveState_None,//not in moving
            enumMoveState_Folding,//moving for folding
            enumMoveState_Restore//moving for restore
        }
        float m_fMoveLabor;
        enumMoveState m_moveState;

        public uiHelpAutoFolding(Transform transTarget, Vector3 targetStart,Vector3 targetEnd, float moveTime)
        {
            m_fMoveLabor = 0.0F;
            m_moveState = enumMoveState.enumMoveState_None;
            m_targetStart = targetStart;
            m_targetEnd = targetEnd;
            m_transTarget = transTarget;
            m_fMoveTime = (0.0F < moveTime )? moveTime:0.6F;
        }

        public void ClearAllAttached()
        {
            m_listAttached.Clear();
        }

        public void PushAttached(Transform transAttached)
        {
            if (null == transAttached)
            {
                return;
            }

            // The offset is measured from wherever the target is at the moment of the push, and
            // later positions are the moving point plus this offset.
            Vector3 posOffset = transAttached.localPosition - m_transTarget.localPosition;

            m_listAttached.Add(new stAttachedItem(transAttached, posOffset));
        }

        //call back
        public void CallCmdMove( bool bFolding)
        {
            //cal move type;
            enumMoveState moveType = (bFolding) ? ( enumMoveState.enumMoveState_Folding):(enumMoveState.enumMoveState_Restore);
            // A repeated command in the current direction is ignored, so it neither restarts nor
            // resets the move.
            if (moveType == m_moveState)
            {
                return;
            }

            //cal move labor
            if ( enumMoveState.enumMoveState_None == m_moveState)
            {//last move state,ended,
                m_fMoveLabor = 0;
            }else{
                // Reversing mid-move turns elapsed time into time remaining so there is no jump:
                // with 0.6 s, folding for 0.2 s gives t 0.333; the restore starts at 0.4 s, and 1
                // - 0.4/0.6 is also 0.333.
                m_fMoveLabor = m_fMoveTime  - m_fMoveLabor;
            }

            m_moveState = moveType;
        }


        // call back interface
        public void Reset()
        {
            // Cancels any move and snaps everything to the start point at once; attached items are
            // placed even when the target is null.
            m_fMoveLabor =0;
            m_moveState = enumMoveState.enumMoveState_None;

            if ( null != m_transTarget)
            {
                m_transTarget.localPosition = m_targetStart;
            }
            for(int index=0;index < m_listAttached.Count;index++)
            {
                m_listAttached[index].TransAttached.localPosition = m_targetStart + m_listAttached[index].PosOffset;
            }  
        }

        public void OnUpdate()
        {
            if ( enumMoveState.enumMoveState_None == m_moveState)
            {
                return;
            }

            Vector3 posCur = Vector3.zero;
            // Elapsed time uses Time.deltaTime, so the move lasts the same time at any frame rate.
            m_fMoveLabor += Time.deltaTime;

            // On reaching the move time the position snaps exactly to the endpoint and the state
            // goes idle, so later calls return at the top.
            if (m_fMoveTime <= m_fMoveLabor)
            {//moving end
                if (enumMoveState.enumMoveState_Folding == m_moveState)
                {
                    posCur.Set(m_targetEnd.x, m_targetEnd.y, m_targetEnd.z);
                }else{
                    posCur.Set(m_targetStart.x, m_targetStart.y, m_targetStart.z);
                }

                m_fMoveLabor =0;

               m_moveState = enumMoveState.enumMoveState_None;
            }else{
                // t runs 0 to 1 over the move; restore inverts it so it travels from end back to
                // start, e.g. 0.15 s of 0.6 gives 0.25 folding, 0.75 restoring.
                float t = m_fMoveLabor / m_fMoveTime;
                if (enumMoveState.enumMoveState_Restore == m_moveState)
                {
                    t = 1.0F - t;
                }
                posCur = Vector3.Lerp(m_targetStart, m_targetEnd, t);
            }

            if (null != m_transTarget)
            {
                m_transTarget.localPosition = posCur;
            }

            for (int index=0;index< m_listAttached.Count;index++)
            {

                m_listAttached[index].TransAttached.localPosition = posCur + m_listAttached[index].PosOffset;
            }
        }
    }

    public class uiHelpDMSlider
    {
        public enum enumSliderType
        {
            enumSliderType_Horizonal,
            enumSliderType_Vertical,
        }

        private _OnSlider m_ptrCallBack = null;
        private enumSliderType m_sliderType = enumSliderType.enumSliderType_Horizonal;
        private BoxCollider m_uiClider = null;

        private bool m_bClkingInside = false;
        /// <summary>
        /// Signed offset with the largest magnitude seen in the current press, measured from
        /// m_ClkPos, the axis coordinate where the press first registered inside.
        /// </summary>
        private float m_MaxOffset = 0.0F;
        private float m_ClkPos;

        public uiHelpDMSlider( _OnSlider ptrCallBack, enumSliderType sliderType, BoxCollider clider)
        {
            m_ptrCallBack = ptrCallBack;
            m_sliderType = sliderType;
            m_uiClider = clider;
            Reset();
        }

        public void Reset()
        {
            m_bClkingInside = false;
            m_MaxOffset = 0.0F;
        }

        public void CallLateUpdate( )
        {
            // Without a callback nothing is tracked at all.
            if (null == m_ptrCallBack)
            {
                return;
            }

            bool bClkInside = false;
            Vector2 vClkPos = Vector2.zero;
            // Counts as inside only when the hovered object is this collider's gameObject and the
            // input helper returns a non-negative result.
            if (  (null != UICamera.hoveredObject) && (null != m_uiClider)
                  && (UICamera.hoveredObject == m_uiClider.gameObject))
            {
                if ( 0<= ZaldaDor.Framework.Misc.CInputHelp.GetMousePosition( false, ref vClkPos))
                {
                    bClkInside = true;
                }
            }

            if (m_bClkingInside && (false == bClkInside))
            {
                m_bClkingInside = false;
                // The swipe fires only if the peak offset reached 20 units; positive means right
                // (or up): entering at x 100 and peaking at 130 calls back with true, peaking at
                // 115 calls nothing.
                if (Mathf.Abs(m_MaxOffset) >= 20.0F)
                {
                    bool bRight =  ((0.0F < m_MaxOffset) ? true : false);
                    m_ptrCallBack(bRight);
                }
                m_MaxOffset = 0.0F;
                return;
            }

            if (bClkInside)
            {
                if (m_bClkingInside)
                {
                    float curMaxOffset = ((enumSliderType.enumSliderType_Horizonal == m_sliderType) ? (vClkPos.x - m_ClkPos) : (vClkPos.y - m_ClkPos));
                    // Keeps whichever offset is larger in magnitude, sign included, so dragging
                    // back toward the start does not shrink the recorded swipe.
                    m_MaxOffset = (Mathf.Abs(m_MaxOffset) < Mathf.Abs(curMaxOffset)) ? curMaxOffset : m_MaxOffset;
                    return;
                }

                // pop inside
                m_bClkingInside = true;
                // First inside frame records the start coordinate on the configured axis and
                // clears the offset.
                m_ClkPos = (enumSliderType.enumSliderType_Horizonal == m_sliderType) ? vClkPos.x : vClkPos.y;
                m_MaxOffset = 0.0F;
            }
        }
    }
// public class uiHelpDMSlider end
}
