/*
 * Holds the double EXP and double gold days parsed from a message. It keeps a seven-entry weekday
 * flag array and a map from double type to that type's state, remaining minutes and begin/end time
 * strings. Deserial fills both, and the two getters return the stored objects themselves.
 */
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    //  经验、金币双倍日
    public class CActivityDoubleAward : IActivityDetail
    {
        //  物品双倍的类型
        public enum enumDoubleType
        {
            DoubleType_EXP = 1,                             //  经验双倍
            DoubleType_Gold = 2,                            //  金币双倍
            /// <summary>
            /// Unassigned, so it takes the value 3, one past the last real type.
            /// </summary>
            DoubleType_Max,
        }

        public class ValidTimeSection
        {
            public string _begin_time;      //  活动生效的开始时间
            public string _end_time;        //  活动生效的结束时间

            public ValidTimeSection()
            {
                _begin_time = "";
                _end_time = "";
            }
        }
        public class DoubleAwardInfo
        {
            public int _activity_type;      //  双倍活动类型
            public int _activity_state;     //  活动状态
            public int _remain_time;        //  剩余多少分钟
            public List<ValidTimeSection> _valid_time;  //  一个双倍活动可能有多个生效时间段

            public DoubleAwardInfo()
            {
                _activity_type = 0;
                _activity_state = 0;
                _remain_time = 0;
                _valid_time = new List<ValidTimeSection>();
            }
        }
        /// <summary>
        /// Always seven entries, with Monday at index 0; Deserial overwrites them in place.
        /// </summary>
        private int[] _which_days;      //  将一周的星期一到星期天用数字123456代替，如果对应某一天开启了双倍活动，那么取值为1，否则为0
        /// <summary>
        /// Keyed by _activity_type, so a type repeated within one message replaces the earlier
        /// entry.
        /// </summary>
        private Dictionary<int, DoubleAwardInfo> _awards_info;      //  key是双倍类型，每种类型到特定日期有可能被激活也有可能处于冷却状态

        /// <summary>
        /// Returns the field's own array, so changes made by a caller show up here.
        /// </summary>
        public int[] GetAwardValidDay()
        {
            return _which_days;
        }

        public Dictionary<int, DoubleAwardInfo> GetAwardInfo()
        {
            return _awards_info;
        }


        public CActivityDoubleAward()
        {
            _which_days = new int[7];
            for (int i = 0; i < 7; i ++)
            {
                _which_days[i] = 0;
            }
            _awards_info = new Dictionary<int, DoubleAwardInfo>();
        }

        /// <summary>
        /// Layout from index 2: an ID, seven day flags, an entry count, then per entry its type,
        /// section count, begin and end strings per section, state and remaining minutes. The
        /// dictionary is not cleared, so types missing from a new message keep their old entries.
        /// </summary>
        protected override bool Deserial(CDataArray msg)
        {
            int _pos = 1;
            int activity_id = msg.GetInt(++_pos, -1);
            for (int i = 0; i < 7; i ++)
            {
                _which_days[i] = msg.GetInt(++_pos, 0);
            }
            int awards_num = msg.GetInt(++_pos, 0);
            for (int i = 0; i < awards_num; i ++)
            {
                DoubleAwardInfo info = new DoubleAwardInfo();
                info._activity_type = msg.GetInt(++_pos, 0);
                int valid_sections_num = msg.GetInt(++_pos, 0);
                for (int j = 0; j < valid_sections_num; j ++)
                {
                    ValidTimeSection valid = new ValidTimeSection();
                    // A missing string comes back as ???.
                    valid._begin_time = msg.GetWideStr(++_pos, "???");
                    valid._end_time = msg.GetWideStr(++_pos, "???");
                    info._valid_time.Add(valid);
                }
                info._activity_state = msg.GetInt(++_pos, 0);
                info._remain_time = msg.GetInt(++_pos, 0);
                _awards_info[info._activity_type] = info;
            }
            return true;
        }
    }
}
