/*
 * Holds one daily activity reward entry as read from a server data array: its level, the activity
 * value it needs, its claim state and the gift name.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class CTaskDailyAward
    {
        int m_level;        //奖品领取分级
        int m_value;        //所要求的活跃度
        int m_state;        //领取状态
        string m_giftName;  //奖品名
        public CTaskDailyAward()
        {
            m_level = 0;
            m_value = 0;
            m_state = 0;
            m_giftName = "";
        }
        /// <summary>
        /// Reads the four entries after pos and returns the index of the last one read. For
        /// example, pos 2 reads indexes 3 to 6 and returns 6. Missing values default to 0 or an
        /// empty string.
        /// </summary>
        public int Deserial(CDataArray data, int pos)
        {
            m_level = data.GetInt(++pos, 0);
            m_value = data.GetInt(++pos, 0);
            m_state = data.GetInt(++pos, 0);
            m_giftName = data.GetWideStr(++pos, "");
            return pos;
        }
        public int ActiveLevel
        {
            get { return m_level; }
        }
        public int AwardState
        {
            get { return m_state; }
        }
        public int ActiveValue
        {
            get { return m_value; }
        }
        public string GiftName
        {
            get { return m_giftName; }
        }
    }
}
