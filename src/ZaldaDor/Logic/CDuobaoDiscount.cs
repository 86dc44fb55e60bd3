/*
 * Tracks one claimed/unclaimed flag read from index 2 of the message; FreshAwardState sets it to
 * claimed locally.
 */
namespace ZaldaDor.Logic
{
    //  夺宝五折优惠
    public class CDuobaoDiscount : IActivityDetail
    {
        //  是否已经领取奖励
        private bool m_award_has_accepted;

        //  默认构造，没有领取
        public CDuobaoDiscount()
        {
            m_award_has_accepted = false;
        }

        public bool HasAccepted
        {
            get
            {
                return m_award_has_accepted;
            }
        }

        //  反序列化
        //  格式：【活动ID、是否已经领取】
        protected override bool Deserial(CDataArray msg)
        {
            int _pos = 1;
            // Only 1 counts as claimed; any other value, including the default 0, means unclaimed.
            m_award_has_accepted = msg.GetInt(++_pos, 0) == 1;
            return true;
        }

        public override void FreshAwardState(int index)
        {
            m_award_has_accepted = true;
        }
    }
}
