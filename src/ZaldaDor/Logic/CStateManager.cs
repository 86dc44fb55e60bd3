/*
 * Allows only one change of the main role's busy state to be pending at a time. The request ends
 * either when ChangeMainRoleStateResult is called or when its timeout timer fires.
 * ChangeMainRoleState records the requested state, operation, callback and data, arms the timer
 * and sends the request. Both endings invoke the stored callback with those recorded values, then
 * call Init to reopen the lock. GetRoleState reads any role's current busy state from its network
 * properties.
 */
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    public class CStateManager
    {
        /// <summary>
        /// Delay given to the timeout timer; a request with no result by then is reported to its
        /// callback as failed.
        /// </summary>
        private const float OVERTIME = 5.0f;
        /// <summary>
        /// Lock flag, true from an accepted ChangeMainRoleState until the result or timeout path
        /// calls Init; while it is set, new requests are refused.
        /// </summary>
        bool m_bWaitResult = false;
        int m_opState;
        int m_operation;
        CDataArray m_data;
        ChangeStateCallback m_callback;
        /// <summary>
        /// Incremented for every accepted request and never reset, so a timer holding an older
        /// value can tell that its request is already over.
        /// </summary>
        int m_waitSeq = 0;

        private static CStateManager s_intance;
        /// <summary>
        /// Creates the instance on first call; the private constructor runs Init, so the lock
        /// starts open.
        /// </summary>
        public static CStateManager GetInstance()
        {
            if (s_intance == null)
            {
                s_intance = new CStateManager();
            }

            return s_intance;
        }

        //获取角色状态
        public int GetRoleState(long userId)
        {
            ZaldaDor.Framework.Scene.ISceneRole sceneRole = IHelp.GetSceneManager().FindRoleByUserID(userId);

            if (null == sceneRole)
            {
                // A role not found in the scene reports 0, the same value used as the property's
                // default.
                return 0;
            }

            return sceneRole.GetNetProperty().GetInt("BusyState", 0);
        }

        //设置主角进入新状态
        public bool ChangeMainRoleState(int state, int op, ChangeStateCallback callback = null, CDataArray data = null)
        {
            // Only one request may be pending; a refused caller gets false and its callback is
            // never invoked.
            if (m_bWaitResult)
            {
                //另一个转状态还没有得到返回结果
                return false;
            }

            m_data = data;
            m_opState = state;
            m_operation = op;
            m_callback = callback;
            m_bWaitResult = true;

            // The timeout timer is not stored or cancelled. Each timer remembers the request it was
            // created for and does nothing if a newer request has been made since.
            int seq = ++m_waitSeq;
            CTimerManager.GetInstance().CreateTimer(OVERTIME, () =>
            {
                // Example: request A gets seq 1 and is answered after 2, which clears the lock;
                // request B at 3 gets seq 2; A's timer fires at 5, sees 1 != 2 and does nothing,
                // while B's timer still acts if B is unanswered.
                if (seq == m_waitSeq && m_bWaitResult)
                {
                    ChangeOverTimeCallback();
                }
            }, 1);

            //发送设置新状态消息
            CDataArray data1 = new CDataArray();
            // The values are pushed in this order, 2009 first, then the state and the operation,
            // before Flush; the outcome is expected through ChangeMainRoleStateResult.
            data1.Push(2009);
            data1.Push(state);
            data1.Push(op);
            data1.Flush();

            // true only means the request was accepted and sent, not that the state changed; the
            // outcome arrives later through the callback.
            return true;
        }

        /// <summary>
        /// Reached only from the timer lambda while the same request is still pending; it reports
        /// failure with the stored request values.
        /// </summary>
        void ChangeOverTimeCallback()
        {
            //超时设置成失败
            if (m_callback != null)
            {
                m_callback(false, m_opState, m_operation, m_data);
            }

            //复位闭锁位
            Init();
        }

        //转状态结果
        public void ChangeMainRoleStateResult(bool result, int state, int op)
        {
            //执行回调
            if (m_callback != null)
            {
                // The callback gets the state, operation and data stored when the request was
                // made; of this method's arguments only result is passed on. With no pending
                // request the callback is null and only Init runs.
                m_callback(result, m_opState, m_operation, m_data);
            }

            //复位闭锁位
            Init();
        }

        /// <summary>
        /// Puts back the idle values: unlocked, no callback, state enumState_Max, operation 0, data
        /// null. m_waitSeq is left alone, so timers from earlier requests stay stale.
        /// </summary>
        private void Init()
        {
            //清除参数
            m_bWaitResult = false;
            m_callback = null;
            m_opState = (int)enumState.enumState_Max;
            m_operation = 0;
            m_data = null;
        }

        private CStateManager()
        {
            Init();
        }

    }
}
