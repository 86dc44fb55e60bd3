/*
 * Same single claimed flag as CDuobaoDiscount: a value of 1 at index 2 means claimed, and
 * FreshAwardState sets it locally.
 */
namespace ZaldaDor.Logic
{
    public class CValentineDayActivity : IActivityDetail
    {
        //  是否已经领取奖励 
        private bool m_award_has_accepted;

        //  默认构造，没有领取
        public CValentineDayActivity()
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
            // _pos starts at 1, so the flag is read at index 2 and index 1 is left unread.
            int _pos = 1;
            m_award_has_accepted = msg.GetInt(++_pos, 0) == 1;
            return true;
        }

        public override void FreshAwardState(int index)
        {
            m_award_has_accepted = true;
        }
    }
}
