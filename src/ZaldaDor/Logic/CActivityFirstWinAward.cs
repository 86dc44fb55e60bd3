/*
 * Holds the daily first-win reward as raw integers read from a server data array starting at slot
 * 2: claim state, goods id, count and validity.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 每日首胜
    /// </summary>
    public class CActivityFirstWinAward : IActivityDetail
    {
        private int m_awardState;
        /// <summary>
        /// 领取状态
        /// </summary>
        public int AwardState
        {
            get
            {
                return m_awardState;
            }
        }

        private int m_goodsId;
        /// <summary>
        /// Returns the count field m_num; the goods id comes from AwardGoodsId below, so each
        /// getter sits beside the other's field.
        /// </summary>
        public int AwardNum
        {
            get
            {
                return m_num;
            }
        }

        private int m_num;
        public int AwardGoodsId
        {
            get
            {
                return m_goodsId;
            }
        }

        private int m_valid;

        public CActivityFirstWinAward()
        {
            m_awardState = 0;
        }

        protected override bool Deserial(CDataArray msg)
        {
            int index = 1;
            m_awardState = msg.GetInt(++index, 0);
            // Slot 3 is read and discarded only to move the index on to the goods id.
            msg.GetInt(++index, 0);
            m_goodsId = msg.GetInt(++index, 0);
            m_num = msg.GetInt(++index, 0);
            m_valid = msg.GetInt(++index, 0);
            return true;
        }

        public override void FreshAwardState(int index)
        {
            // Puts the raw state back to its constructor value, 0; the index argument is ignored.
            m_awardState = 0;
        }
    }
}
