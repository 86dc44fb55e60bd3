/*
 * Holds a one-tier reward package read from a server data array: one award state plus a list of
 * items, replaced on each successful Deserial and marked accepted by FreshAwardState after a
 * claim.
 */
using ZaldaDor.Framework;
namespace ZaldaDor.Logic
{
    public class CActivityAwardSingleLevel : IActivityDetail
    {
        protected CAwardInfo<int> m_awardInfo;

        protected float  RechargeNum;
        protected int  Discount;

        public CActivityAwardSingleLevel()
        {
            m_awardInfo = new CAwardInfo<int>();
        }

        protected override bool Deserial(CDataArray msg)
        {
            // Reads from slot 2: state, item count, then an id, count and validity triple per
            // item; C# evaluates the three arguments left to right, which keeps that order.
            int index = 1;
            int state = msg.GetInt(++index, 0);
            int cnt   = msg.GetInt(++index, 0);

            // A count of zero or less returns false and keeps the previous package.
            if (cnt <= 0)
                return false;

            m_awardInfo = new CAwardInfo<int>();
            // Only code 1 is claimable; every other code, including 0, reads as Accepted.
            m_awardInfo.AwardState = (state == 1) ? enumAwardState.EnableAccept : enumAwardState.Accepted;
            for ( int i = 0; i < cnt; i++ )
            {
                m_awardInfo.SetAwardItem(
                    msg.GetInt(++index, 0), msg.GetInt(++index, 0), msg.GetInt(++index, 0)
                    );
            }

            return true;
        }

        public CAwardInfo<int> AwardPackage
        {
            get 
            {
                return m_awardInfo;
            }
        }

        public float GetRechargeNum
        {
            get { return RechargeNum; }
        }
        public int GetDiscount
        {
            get { return Discount; }
        }
        
        public override void FreshAwardState(int index)
        {
            m_awardInfo.AwardState = enumAwardState.Accepted;
        }
    }
}
