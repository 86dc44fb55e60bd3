/*
 * Parses a monthly sign-in calendar. Deserial reads today's state, the day count, a make-up flag
 * and the month, then passes each day entry to DayData.Serial. Serial returns its last index, so
 * the next day and the make-up count after the list can be read. FreshAwardState applies a sign-in
 * locally and sets the base's IsDataReady and IsNewUpdate flags.
 */
namespace ZaldaDor.Logic
{
    //  签到活动
    public class CSignInNewActivity : IActivityDetail
    {
		   public class DayData
		   {
           public int nDayIndex;
			     public int nMemberLevel;
           public int nDouble;            //  双倍
			     public int nNormal;            //  正常
			     public int nItemID;            //  道具ID
			     public int nNum;               //  数量
			     public int nValid;     //  有效时间
			     public int nFashion;   //  是否有时装

           public DayData()
           {
               nDayIndex = -1;
               nMemberLevel = 0;
               nDouble = 0;            //  双倍
               nNormal = 0;            //  正常
               nItemID = 0;            //  道具ID
               nNum = 0;               //  数量
               nValid = 0;     //  有效时间
               nFashion = 0;   //  是否有时装
           }

           /// <summary>
           /// Reads five header values, then num groups of four. Each group overwrites the same
           /// four fields, so with num 2 only the second item's values remain, and with num 0 they
           /// keep their defaults. Returns the last index consumed. Unlike LevelAward.Serial, it
           /// has no try/catch.
           /// </summary>
           public int Serial(CDataArray data, int start_pos)
           {
               if (data == null || start_pos < 0)
               {
                   return -1;
               }
                nDayIndex = data.GetInt(start_pos++ , -1);
                nMemberLevel = data.GetInt(start_pos++, 0);
                nDouble = data.GetInt(start_pos++, 0);            //  双倍
                nNormal = data.GetInt(start_pos++, 0);            //  正常

                int num = data.GetInt(start_pos++, 0);
                for (int i = 0; i < num; i++)
                {
                    nItemID = data.GetInt(start_pos++, 0);            //  道具ID
                    nNum = data.GetInt(start_pos++, 0);               //  数量
                    nValid = data.GetInt(start_pos++, 0);     //  有效时间
                    nFashion = data.GetInt(start_pos++, 0);   //  是否有时装
                }

               return start_pos - 1;
           }
		};

        DayData[] m_dataList;
        private bool m_bIsSignIn;           //  是否已经签到,这里只有两个值,1表示签过了，0表示没签
        private int m_nSignInDay;       //  可以签到的第几天
        private int m_nMonth;            //  第几个月
        private bool m_bIsCompensate;           //  可以补签
        private int m_nSignInAgain;       //  补签的次数
        public CSignInNewActivity()
        {
            m_dataList = null;
            m_bIsSignIn = false;
            m_bIsCompensate = false;
            m_nSignInDay = 0;
            m_nSignInAgain = 0;
            m_nMonth = 1;
        }


        //  是否可以签到
        public bool bIsSignIn
        {
            get
            {
                return m_bIsSignIn;
            }
        }

        //  是否可以补签
        public bool bIsCompensate
        {
            get
            {
                return m_bIsCompensate ;
            }
        }

        public int nSignInDay
        {
            get
            {
                return m_nSignInDay;
            }
        }

        public int nSignInAgain
        {
            get
            {
                return m_nSignInAgain;
            }
        }

        public int nMonth
        {
            get
            {
                return m_nMonth;
            }
        }

        //  获得签到的奖励物品
        public DayData GetSignInData(int index)
        {
            if (m_dataList == null || index < 0 || index >=  m_dataList.Length)
            {
                return null;
            }

            return m_dataList[index];
        }

        public int dataCount
        {
            get
            {
                if (m_dataList != null)
                {
                    return m_dataList.Length;
                }

                return 0;
            }
        }

        public override void FreshAwardState(int index)
        {
			    m_bIsSignIn = false;               //  是否已经签到,这里只有两个值,1表示签过了，0表示没签
			    // Advances the day count by one.
			    m_nSignInDay ++;           //  可以签到的第几天

            // Uses one make-up sign-in only when some remain, so the count never drops below 0.
            if(0 < m_nSignInAgain)
                m_nSignInAgain--;          //  补签的次数

			    IsDataReady					=	true;
			    IsNewUpdate					=	true;
        }

        //  反序列化
        //  格式【活动ID、是否已经签到、累计签到天数、是否可以补签、累计补签次数，月份、一共多少个奖励、日期 、会员等级、双倍、正常、奖励数量、奖励1ID、奖励1数量、奖励1有效时间、奖励1是否圣诞装、
        //                                                                                                            奖励2ID、奖励2数量、奖励2有效时间、奖励2是否圣诞装】
        protected override bool Deserial(CDataArray msg)
        {
            // Traced with two days of one item each: 6 day count, first day 7 to 11 header and 12
            // to 15 item (returns 15), second day 16 to 24, make-up count at 25.
            int _pos = 1;
            int	sign_flag = msg.GetInt(++_pos, 0);                  //  当天是否已经领取        0 ： 已领        1 ： 未领
            // True only when the flag at index 2 reads 0.
            m_bIsSignIn = sign_flag == 0;
            m_nSignInDay = msg.GetInt(++_pos, 0);                   //  总共可领已领
            int award_flag = msg.GetInt(++_pos, 0);                 //  是否可以补签
            // Any non-zero value allows make-up signing.
            m_bIsCompensate = award_flag == 0 ? false : true;     
            m_nMonth = msg.GetInt(++_pos, 0);                       //  月份

            int award_count = msg.GetInt(++_pos, 0);       //  奖励个数
            
            m_dataList = new DayData[award_count];
            for (int i = 0; i < award_count; i++)
            {
			  m_dataList[i] = new DayData();
			  _pos = m_dataList[i].Serial(msg, ++_pos);
            }
            
            // Read after the whole day list, so its position depends on every day's item count.
            m_nSignInAgain = msg.GetInt(++_pos, 0);                       //  补签次数
            return true;
        }
    }
}
