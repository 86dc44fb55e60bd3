/*
 * Holds recharge-rebate values read from a server data array starting at slot 2: recharge type,
 * recharge amount, state, rate and days left.
 */
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 充值返利
    /// </summary>
    public class CActivityRechargeRebate : IActivityDetail
    {
        private int m_nActivityID;
        private int m_nRechargeNum;
        private int m_nState;
        private int m_nRate;

        /// <summary>
        /// Holds the diamond code until a message arrives, and Deserial falls back to the same code
        /// when the slot is missing.
        /// </summary>
        private int m_nRechargeType = (int)RechargeType.diamond;

        private int m_nLeftDays = 7; // 默认7天
        public CActivityRechargeRebate()
        {
        }

        protected override bool Deserial(CDataArray msg)
        {
            int index = 1;
            m_nRechargeType = msg.GetInt(++index, (int)RechargeType.diamond);
            m_nRechargeNum = msg.GetInt(++index, 0);
            m_nState = msg.GetInt(++index, 0);
            m_nRate = msg.GetInt(++index, 0);
            m_nLeftDays = msg.GetInt(++index, 7); // 默认7天

            return true;
        }

        public int GetRechargeType()
        {
            return m_nRechargeType;
        }
        public int GetRechargeNum()
        {
            return m_nRechargeNum;
        }

        public int GetState()
        {
            return m_nState;
        }

        public int GetRate()
        {
            return m_nRate;
        }

        public int GetLeftDays()
        {
            return m_nLeftDays;
        }
        
        /// <summary>
        /// GetRechargeType returns a plain int, so compare it against these values cast to int.
        /// </summary>
        public enum RechargeType
        {
            diamond = 5,
            bindDiamond = 14,
        }
    }
}
