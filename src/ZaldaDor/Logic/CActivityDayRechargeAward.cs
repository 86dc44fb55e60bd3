/*
 * Holds the daily first-recharge reward: one award state and a list of items, cleared and rebuilt
 * from a server data array on each refresh.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 每日首冲
    /// </summary>
    public class CActivityDayRechargeAward : IActivityDetail
    {
        private CAwardInfo<int> m_award_array;
        public CActivityDayRechargeAward()
        {
            m_award_array = new CAwardInfo<int>();
        }
        protected override bool Deserial(CDataArray msg)
        {
            m_award_array.Clear();
            // Reads from slot 2: state, item count, then an id, count and validity triple per
            // item.
            int index = 1;
            int state = msg.GetInt(++index,0);
            // Here 0 means not yet claimable and 1 claimable, unlike the single-level template
            // where 0 reads as Accepted; any other code assigns nothing.
            switch (state)
            {
                case 0:
                    m_award_array.AwardState = enumAwardState.DisableAccept;
                    break;
                case 1:
                    m_award_array.AwardState = enumAwardState.EnableAccept;
                    break;
                case 2:
                    m_award_array.AwardState = enumAwardState.Accepted;
                    break;
            }
            int size = msg.GetInt(++index, 0);
            for (int i = 0; i < size;i++)
            {
                int awardItemID = msg.GetInt(++index, 0);
                int num = msg.GetInt(++index,0);
                int valid = msg.GetInt(++index, 0);
                m_award_array.SetAwardItem(awardItemID, num, valid);
            }
            return true;
        }

        public CAwardInfo<int> AwardArray
        {
            get { return m_award_array; }
        }

        public override void FreshAwardState(int index)
        {
            // The index is ignored; a claim marks the whole package accepted.
            m_award_array.AwardState = enumAwardState.Accepted;
        }
    }
}
