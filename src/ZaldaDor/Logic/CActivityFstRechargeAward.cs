/*
 * Tracks the first-recharge activity: recharge total, phase, two remaining-time values and three
 * reward items from the server. The first Deserial captures the caller's synchronization context
 * and starts a one-second timer; each tick counts m_leftSecond down and, every 300 ticks, asks
 * CActivityManager to request this activity again, whose reply re-enters Deserial and resets the
 * countdown. The timer stops once the phase is 1 or the countdown passes -1, and a later Deserial
 * restarts it.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;
using System.Timers;

namespace ZaldaDor.Logic
{
    public class CActivityFstRechargeAward : IActivityDetail
    {
        /// <summary>
        /// 累计充值金额
        /// </summary>
        private float m_recharge;
        /// <summary>
        /// 首冲活动状态 0表示首冲阶段 1表示领取阶段
        /// </summary>
        private int m_state;
        /// <summary>
        /// Remaining time as sent by the server, clamped to 0 but not counted down locally, unlike
        /// m_leftSecond.
        /// </summary>
        private long m_left_time;
        /// <summary>
        /// 剩余的秒数
        /// </summary>
        private long m_leftSecond;
        private CAwardInfo<int> m_wardInfo;
        /// <summary>
        /// 0:, 当前为首冲状态. 1,为整点充值状态.其他非该活动
        /// </summary>
        private int m_IsHourRecharge;

        public bool IsShowNpc { get; set; }

        

        public CActivityFstRechargeAward()
        {
            m_recharge = 0;
            m_state = -1;
            m_left_time = 0;
            m_leftSecond = 0;
            m_wardInfo = null;
            m_IsHourRecharge = -1;
            IsShowNpc = false;

            // System.Timers fires on a thread-pool thread, so each tick is posted to the main
            // thread context captured in Deserial before SetTime runs.
            m_secondTimer = new System.Timers.Timer(1000);
            m_secondTimer.Elapsed += (s, e) => { var ctx = m_mainContext; if (ctx != null) ctx.Post(_ => SetTime(s, e), null); else SetTime(s, e); };
        }

        /// <summary>
        /// 获取奖项
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CAwardItem GetAwardByIndex(int index)
        {
            // Null until the first Deserial; the index is passed straight to CAwardInfo.
            if (m_wardInfo == null)
                return null;
            return m_wardInfo.GetAwardItem(index);
        }
        /// <summary>
        /// 获取充值
        /// </summary>
        /// <returns></returns>
        public float GetRecharge()
        {
            return m_recharge;
        }
        /// <summary>
        /// 获取首冲活动状态
        /// </summary>
        /// <returns></returns>
        public int GetState()
        {
            return m_state;
        }
        /// <summary>
        /// 获取剩余时间
        /// </summary>
        /// <returns></returns>
        public long GetRemainSecond()
        {
            // Any negative countdown reads as -1, so callers see a single sentinel however far the
            // timer overran.
            if (m_leftSecond < 0)
                return -1;           
            return m_leftSecond;
        }
        /// <summary>
        /// 获取剩余时间
        /// </summary>
        /// <returns></returns>
        public long GetRemainTime()
        {
            return m_left_time;
        }
        /// <summary>
        /// 0： 首冲  1:整点时间
        /// </summary>
        /// <returns></returns>
        public int GetHourRechargeState()
        {
            return m_IsHourRecharge;
        }

        /// <summary>
        /// Counts timer ticks since the last refresh request and is reset only in SetTime, not by
        /// Deserial.
        /// </summary>
        private int m_LocalTimeAfterRequest;

        private Timer m_secondTimer;
        private System.Threading.SynchronizationContext m_mainContext;
        void SetTime(object obj, ElapsedEventArgs e)
        {        		
            m_leftSecond--;
            m_LocalTimeAfterRequest++;
            // Deserial clamps the countdown to 0, so from 0 one tick gives -1 and keeps running,
            // and the next gives -2 and stops the timer.
            if (m_state == 1 || m_leftSecond < -1)
            {
                m_secondTimer.Stop();
                return;
            }

            if (m_LocalTimeAfterRequest >= 300) //距离上次请求已有5分钟，重新请求首充数据，更新专题界面的时间显示。
            {
                CActivityManager.GetInstance().RequestActivityDetail(this.ActivityID);
                m_LocalTimeAfterRequest = 0;
            }
        }

        #region MyRegion
        protected override bool Deserial(CDataArray msg)
        {
            int index = 1;
            m_recharge = msg.GetFloat(++index, 0.0f);
            m_state = msg.GetInt(++index, 0);
            m_left_time = msg.GetLong(++index, 0);
            m_leftSecond = msg.GetLong(++index, 0);
            // The context is taken only while the timer is off, so a restart re-captures whatever
            // context the current caller has; with none, ticks run SetTime on the timer thread.
            if (!m_secondTimer.Enabled)
            {
                m_mainContext = System.Threading.SynchronizationContext.Current;
                m_secondTimer.Start();
            }
            // The flag passed is true only when the phase is 1.
            m_wardInfo = new CAwardInfo<int>(m_state == 1);
            // Exactly AWARD_CNT triples of id, count and validity follow, then the hourly-recharge
            // flag, so the message layout must match this count.
            int cnt = AWARD_CNT;
            for (int i = 0; i < cnt; i++)
            {
                int cid = msg.GetInt(++index, 0);
                int num = msg.GetInt(++index, 0);
                int valid = msg.GetInt(++index, 0);
                m_wardInfo.SetAwardItem(cid, num, valid);
            }

            m_IsHourRecharge = msg.GetInt(++index, 0);

            if (m_left_time < 0)//避免时间为负数
            {
                m_left_time = 0;
            }

            if (m_leftSecond < 0)
            {
                m_leftSecond = 0;
            }
            // Reset to false on every refresh, whatever a caller set before.
            IsShowNpc = false;
            return true;
        }
        #endregion
        public override void FreshAwardState(int index)
        {
            m_state = 1;
        }
        public static readonly int AWARD_CNT = 3;

    }
}
