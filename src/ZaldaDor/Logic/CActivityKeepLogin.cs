/*
 * Holds the consecutive-login activity: a per-day claim state map and one flat list of reward
 * items, both read from a server data array starting at slot 2. Server states are translated into
 * the local numbering before they are stored.
 */
using System.Collections.Generic;
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 连续登录
    /// </summary>
    public class CActivityKeepLogin : IActivityDetail
    {
        private int m_nDaysCount;
        private Dictionary<int,int> m_StateDictionary;
        private int m_nLeftDays;
        private CAwardInfo<int> m_award_array;

        public CAwardInfo<int> GetCAwardInfoArray()
        {
            return m_award_array;
        }

        public Dictionary<int, int> GetStateDictionary()
        {
            return m_StateDictionary;
        }
        
        public CActivityKeepLogin()
        {
            m_StateDictionary = new Dictionary<int,int>();
            m_award_array = new CAwardInfo<int>();

        }

        protected override bool Deserial(CDataArray msg)
        {
            m_award_array.Clear();
            int index = 1;
            m_nDaysCount = msg.GetInt(++index, 0);
            for (int i = 0; i < m_nDaysCount ; i++)
            {
                int day = msg.GetInt(++index, 0);
                int state = msg.GetInt(++index, 1);    // 服务器端取回来的状态0，不能领取；1，可领取；2，已经领过
                int locoalState = 0;   // 本地的状态0，可领取；1，已经领过；2：不能领取

                // 将服务器端取回来的状态与本地保存的 转换
                switch(state)
                {
                    // A server code other than 0, 1 or 2 matches no case and stays at local 0, the
                    // claimable value.
                    case 0:
                        locoalState = 2;
                    	break;
                    case 1:
                        locoalState = 0;
                    	break;
                    case 2:
                        locoalState = 1;
                    	break;
                        
                }
                // The map is not cleared in Deserial, so days absent from a newer message keep
                // their earlier state, and a repeated day keeps the last value read.
                m_StateDictionary[day] = locoalState;
            }
            m_nLeftDays = msg.GetInt(++index, 0);
            // Missing slots default to 14 groups and 1 item per group; every group is appended to
            // the same CAwardInfo, so 2 groups of 1 and 2 items give a list of 3 items with the
            // group borders lost.
            int size = msg.GetInt(++index,14);
            for (int i = 0; i < size; i++)
            {
                int itemSize = msg.GetInt(++index , 1);
                for (int j = 0; j < itemSize; j++)
                {
                    int awardItemID = msg.GetInt(++index, -1);
                    int num = msg.GetInt(++index, 0);
                    int valid = msg.GetInt(++index, -1);
                    m_award_array.SetAwardItem(awardItemID, num, valid);
                }
            }
            return true;
        }
    }
}
