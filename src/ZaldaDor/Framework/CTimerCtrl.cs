using UnityEngine;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Framework
{
    public class CTimerCtrl
    {
        private float m_fTimeLabor=0.0F;
        private float m_fTimeLinkBeatHeart = 0.0F;

        private int m_iTimeTick = 0;//running count 
        private float m_fLastFps = 0.0F;

        public CTimerCtrl()
        {

        }

        public float Fps()
        {
            return m_fLastFps;
        }

        /// <summary>
        /// Counts frames until more than one second has passed. For example, 61 frames over 1.01 s
        /// gives about 60.4 fps.
        /// </summary>
        public void OnTick( float fDeltaTime)
        {
            m_fTimeLabor += fDeltaTime;
            ++m_iTimeTick;
            if (1.0F < m_fTimeLabor)
            {
                m_fLastFps = m_iTimeTick / m_fTimeLabor;
                m_fTimeLabor = 0.0F;
                m_iTimeTick = 0;
            }

            //////////////////////////////////////////////////////////////////////////
            //keep heartbeating every 10 seconds while connected
            if (ZaldaDor.Net.enumNetState.enumNetStateLinked <= CRoot.GetInstance().GetNetControl().GetNetState())
            {
                // Only time spent connected counts, and it is not cleared on disconnect. After a
                // reconnect the next beat can come in under 10 s. The <= test treats every state
                // ordered after Linked as connected.
                m_fTimeLinkBeatHeart += fDeltaTime;
				if (10.0F <= m_fTimeLinkBeatHeart)
                {
                    m_fTimeLinkBeatHeart = 0.0F;
                    CMsgBeatHeart beatHeart = new CMsgBeatHeart();
                    CRoot.GetInstance().GetNetService().SendMsgStruct(beatHeart);
                }

            }

        }
    }



}
