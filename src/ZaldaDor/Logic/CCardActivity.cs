/*
 * Stores a card privilege's remaining days, today's claim state and one reward item (goods ID,
 * count, validity), all read from fixed message indexes. Getters expose each value, and
 * FreshAwardState resets the claim state locally.
 */
namespace ZaldaDor.Logic
{
    public class CCardActivity : IActivityDetail
    {
        private int m_leftDay = -1;         //  权限剩余天数
        private int m_state = 0;            //  玩家当天奖励领取状态

        private int m_count;
        private int m_goodsId;
        private int m_valid;
        
        public CCardActivity()
        {
            m_leftDay = -1;
            m_state = 0;
        }

        public int getLeftDayNum()
        {
            return m_leftDay;
        }

        public int getState()
        {
            return m_state;
        }

        public int getAwardGoodsId()
        {
            return m_goodsId;
        }

        public int getAwardCount()
        {
            return m_count;
        }

        public int getAwardValid()
        {
            return m_valid;
        }

        /// <summary>
        /// Fixed layout: remaining days at 2, state at 3, one skipped value at 4, then goods ID,
        /// count and validity at 5 to 7.
        /// </summary>
        protected override bool Deserial(CDataArray msg)
        {
            int _pos = 1;
            m_leftDay = msg.GetInt(++_pos, 0);                      //  剩余天数
            m_state = msg.GetInt(++_pos, 0);                        //  当天的领取状态
            _pos++;                                                 //  忽略30                  代表天数
            m_goodsId = msg.GetInt(++_pos, 0);                      //  物品id
            m_count = msg.GetInt(++_pos, 0);                        //  物品数量
            m_valid = msg.GetInt(++_pos, 0);                        //  有效性
            return true;
        }

        public override void FreshAwardState(int index)
        {
            // Sets the state back to 0, the constructor's value.
            m_state = 0;
        }
    }
}
