/*
 * Keeps sign-in state parsed from the message: whether signing is allowed today, the total sign-in
 * count and an array of reward items. Items are read through a bounds-checked getter, and
 * FreshAwardState closes today's sign-in locally.
 */
namespace ZaldaDor.Logic
{
    //  签到活动
    public class CSignActivity : IActivityDetail
    {
        CAwardItem[] m_sign_award_info;
        /// <summary>
        /// Filled from the total-days field at index 3, so it holds a count, not just 0 or 1.
        /// </summary>
        private int m_has_signed_count;        //  是否已经签到,这里只有两个值,1表示签过了，0表示没签
        private bool m_can_sign_today;

        public CSignActivity()
        {
            m_sign_award_info = null;
            m_has_signed_count = 0;
            m_can_sign_today = false;
        }


        //  是否可以签到
        public bool EnableSign
        {
            get
            {
                return m_can_sign_today;
            }
        }

        public int HasSignedDays
        {
            get
            {
                return m_has_signed_count;
            }
        }

        //  获得签到的奖励物品
        public CAwardItem GetSignAward(int index)
        {
            // Null array or a bad index returns null.
            if (m_sign_award_info == null || index < 0 || index >= m_sign_award_info.Length)
            {
                return null;
            }
            return m_sign_award_info[index];
        }

        //  反序列化
        //  格式【活动ID、是否已经签到、总共签到了多少次、一共多少个奖励、奖励1类型、奖励1ID、数量】
        protected override bool Deserial(CDataArray msg)
        {
            // Layout from index 2: today's flag, total days, item count, then one type/ID/amount
            // triple per item.
            int _pos = 1;
            int sign_flag = msg.GetInt(++_pos, 0);         //  当天是否已经领取
            // A flag of 0 means not yet signed, so signing is allowed; any other value blocks it.
            m_can_sign_today = sign_flag == 0;
            m_has_signed_count = msg.GetInt(++_pos, 0);     //  签到的总天数
            int award_count = msg.GetInt(++_pos, 0);       //  奖励个数
            m_sign_award_info = new CAwardItem[award_count];
            for (int i = 0; i < award_count; i++)
            {
                m_sign_award_info[i] = new CAwardItem(msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0));
            }

            return true;
        }

        public override void FreshAwardState(int index)
        {
            // Blocks signing until the next Deserial; the total count is left unchanged.
            m_can_sign_today = false;
        }
    }
}
