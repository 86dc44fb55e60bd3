/*
 * Same structure as CLevelActivity for a time-limited level activity. Deserial reads a count, then
 * chains LevelAward.Serial calls, each starting one past the index the previous call returned.
 * Entries are read by position, and FreshAwardState flags the first entry whose level matches its
 * argument.
 */
using System;

namespace ZaldaDor.Logic
{
    //  限时等级活动活动
    public class CLevelFastActivity : IActivityDetail
    {
        public class LevelAward
        {
            public bool m_is_accepted;          //  该项奖励是否已经领取
            public bool m_is_enable_accept;     //  当前玩家是否可以领取奖励
            public int m_level;                 //  一个可用的领取等级
            public CAwardItem[] m_award_array;  //  该等级下可以领取的物品列表

            public LevelAward()
            {
                m_is_accepted = false;
                m_is_enable_accept = false;
                m_level = -1;
                m_award_array = null;
            }

            /// <summary>
            /// Reads level, claimed flag, claimable flag, item count and type/ID/amount triples
            /// from start_pos, and returns the last index it consumed. With start 3 and one item,
            /// it reads 3 to 9 and returns 9. Null data or a negative start gives -1.
            /// </summary>
            public int Serial(CDataArray data, int start_pos)
            {
                if (data == null || start_pos < 0)
                {
                    return -1;
                }

                try
                {
                    m_level = data.GetInt(start_pos++, -1);                     //  等级
                    m_is_accepted = data.GetInt(start_pos++ , 0) == 1;          //  是否已经领取过
                    m_is_enable_accept = data.GetInt(start_pos++, 0) == 1;          //  是否可以领取
                    int award_count = data.GetInt(start_pos++, 0);              //  有多少个奖励物品
                    m_award_array = new CAwardItem[award_count];
                    for (int i = 0; i < award_count; i ++)
                    {
                        m_award_array[i] = new CAwardItem
                            (
                            data.GetInt(start_pos++, 0),                        //  物品类型
                            data.GetInt(start_pos++, 0),                        //  物品ID
                            data.GetInt(start_pos++, 0)                         //  物品数量
                            );
                    }

                    return start_pos - 1;
                }
                catch (Exception e)
                {
                    // Every exception inside the try, including one from a negative count sizing
                    // the array, restores the defaults and returns -1.
                    m_is_accepted = false;
                    m_is_enable_accept = false;
                    m_level = -1;
                    m_award_array = null;
                    return -1;
                }
            }
        }
        private LevelAward[] m_award_array;

        public CLevelFastActivity()
        {
            m_award_array = null;
        }

        //  反序列化
        //  格式【活动ID、一个有多少个奖励、等级、是否已领取、是否可以领取、一个等级对应多少个奖励、类型、物品ID、数量】
        protected override bool Deserial(CDataArray msg)
        {
            // Entries begin at index 3, right after the count at index 2.
            int _pos = 1;
            int award_count = msg.GetInt(++_pos, 0);      //  奖励个数
            
            m_award_array = new LevelAward[award_count];
            for (int i = 0; i < award_count; i++)
            {
                m_award_array[i] = new LevelAward();
                _pos = m_award_array[i].Serial(msg, ++_pos); 
            }
            return true;
        }

        /// <summary>
        /// Matches on level, not array position, stopping at the first hit. A null array, before
        /// any Deserial, throws NullReferenceException.
        /// </summary>
        public override void FreshAwardState(int index)
        {
            for (int i = 0; i < m_award_array.Length; i ++)
            {
                if (m_award_array[i].m_level == index)
                {
                    m_award_array[i].m_is_accepted = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Null array or out-of-range index returns null rather than throwing.
        /// </summary>
        public LevelAward GetLevelAwardByIndex(int index)
        {
            if (m_award_array == null || index < 0 || index >= m_award_array.Length)
            {
                return null;
            }

            return m_award_array[index];
        }

        public int AwardCount
        {
            get
            {
                if (m_award_array != null)
                {
                    return m_award_array.Length;
                }
                return 0;
            }
        }
    }
}
