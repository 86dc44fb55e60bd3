/*
 * Fetches three score leaderboards (today, yesterday and the all-time best) with protocol 1589 and
 * parses each reply into its own list. Each board is requested at most once per 120 seconds of
 * real time. A throttled call just shows the cached list. isRingOver serves as a busy flag: it is
 * set when a request is built and cleared when a reply arrives or a call is throttled. tabflag
 * stores which tab the UI has selected.
 */
using UnityEngine;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    public class CIntegralRankController : IMonoCtrllor
    {
        /// <summary>
        /// Plain holder for one parsed leaderboard row. The list models store these objects.
        /// </summary>
        public class Fruit_IntegralRankItem
        {
            private int ranking;
            private long userid;
            private long headid;
            private int sex;
            private string name;
            private long integral;
            private int headbox;

            public Fruit_IntegralRankItem(){ }

            public int Ranking
            {
                get { return this.ranking; }
                set { this.ranking = value; }
            }
            public long Userid
            {
                get { return this.userid; }
                set { this.userid = value; }
            }
            public long HeadID
            {
                get { return this.headid; }
                set { this.headid = value; }
            }
            public int Sex
            {
                get { return this.sex; }
                set { this.sex = value; }
            }
            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }
            public long Integral
            {
                get { return this.integral; }
                set { this.integral = value; }
            }
            public int HeadBox
            {
                get { return this.headbox; }
                set { this.headbox = value; }
            }
        };

        /// <summary>
        /// Minimum spacing, in seconds of Time.realtimeSinceStartup, between two requests for the
        /// same board.
        /// </summary>
        private const float mCommonTime = 120;

        private static CIntegralRankController s_instance;

        private CDataModelList mYesterdayList = null;
        private CDataModelList mTodayList = null;
        private CDataModelList mHistoriesList = null;
        /// <summary>
        /// The initial value of -130 makes the first check pass at startup. At time 0 the gap is 0
        /// - (-130) = 130, which is greater than 120.
        /// </summary>
        private float mYesterdayTimeLabor = -mCommonTime - 10;
        private float mTodayTimeLabor = -mCommonTime - 10;
        private float mHistoriesTimeLabor = -mCommonTime - 10;
        private int tabflag = 0;//0表示今日 1表示昨日  2表示历史最高

        private CDataModelBool isRingOver;
        public CIntegralRankController()
        {
            mYesterdayList = new CDataModelList();
            mTodayList = new CDataModelList();
            mHistoriesList = new CDataModelList();

            isRingOver = new CDataModelBool();
            mYesterdayTimeLabor = -mCommonTime - 10;
            mTodayTimeLabor = -mCommonTime - 10;
            mHistoriesTimeLabor = -mCommonTime - 10;
        }
        /// <summary>
        /// Created lazily on first use; later calls return the same instance.
        /// </summary>
        public static CIntegralRankController GetInstance() {
            if (s_instance == null) {
                s_instance = new CIntegralRankController();
                return s_instance;
            }
            return s_instance;
        }
        //请求今日积分排行榜
        public void RequestTodayIntegralRankingData() {
            // The busy flag is raised before building the message. ResponseIntegralRankInfo lowers
            // it again.
            isRingOver.Data = true;
            CDataArray array = new CDataArray();
            array.Push(1589);              //发送协议1589
            // The second value selects the board: 0 today, 1 yesterday, 2 history. The reply
            // echoes it back.
            array.Push(0);                // 今天
            array.Flush();
        }
        //请求昨日积分排行榜
        public void RequestYesterdayIntegralRankingData() {
            isRingOver.Data = true;
            CDataArray array = new CDataArray();
            array.Push(1589);             //发送协议1589
            array.Push(1);               // 昨天
            array.Flush();
        }
        //请求历史排行榜
        public void RequestHistoryIntegralRankingData() {
            isRingOver.Data = true;
            CDataArray array = new CDataArray();
            array.Push(1589);                //发送协议1589
            array.Push(2);             //历史
            array.Flush();
        }

        /// <summary>
        /// Slots 1 to 3 of the reply hold the board, the row count and the slot width of one row.
        /// Row i begins after slot i * itemLength + 3. With a width of 7, row 1 reads slots 11 to
        /// 17. Each board's list is cleared before it is refilled, so a reply replaces that board
        /// and a count of 0 leaves it empty.
        /// </summary>
        public void ResponseIntegralRankInfo(CDataArray msg) {
            int index = 0;
            int whichday         = msg.GetInt(++index, 0);
            int count = msg.GetInt(++index, 0);
            int itemLength = msg.GetInt(++index, 0);
            if (whichday == 0) {
                mTodayList.Clear();
                for (int i = 0; i < count; ++i) {
                    Fruit_IntegralRankItem p       = new Fruit_IntegralRankItem();
                    // Each row reads exactly seven fields in this order. A larger itemLength skips
                    // the extra slots, and a smaller one makes rows overlap.
                    int gets = i * itemLength + index;
                    
                    p.Ranking                      = msg.GetInt(++gets, 0);
                    p.Userid                       = msg.GetLong(++gets, 0);
                    p.HeadID                       = msg.GetLong(++gets, 0);
                    p.Sex                          = msg.GetInt(++gets, 0);
                    p.Name                         = msg.GetWideStr(++gets, "");
                    p.Integral                     = msg.GetLong(++gets, 0);
                    p.HeadBox                      = msg.GetInt(++gets, 0);
                    mTodayList.Add(p);
                }
            }
            else if (whichday == 1) {
                mYesterdayList.Clear();
                for (int i = 0; i < count; ++i) {
                    Fruit_IntegralRankItem p       = new Fruit_IntegralRankItem();
                    int gets = i * itemLength + index;
                    p.Ranking                      = msg.GetInt(++gets, 0);
                    p.Userid                       = msg.GetLong(++gets, 0);
                    p.HeadID                       = msg.GetLong(++gets, 0);
                    p.Sex                          = msg.GetInt(++gets, 0);
                    p.Name                         = msg.GetWideStr(++gets, "");
                    p.Integral                     = msg.GetLong(++gets, 0);
                    p.HeadBox                      = msg.GetInt(++gets, 0);
                    mYesterdayList.Add(p);
                }
            }
            else if (whichday == 2) {
                mHistoriesList.Clear();
                for (int i = 0; i < count; ++i) {
                    Fruit_IntegralRankItem p       = new Fruit_IntegralRankItem();
                    int gets = i * itemLength + index;
                    p.Ranking                      = msg.GetInt(++gets, 0);
                    p.Userid                       = msg.GetLong(++gets, 0);
                    p.HeadID                       = msg.GetLong(++gets, 0);
                    p.Sex                          = msg.GetInt(++gets, 0);
                    p.Name                         = msg.GetWideStr(++gets, "");
                    p.Integral                     = msg.GetLong(++gets, 0);
                    p.HeadBox                      = msg.GetInt(++gets, 0);
                    mHistoriesList .Add(p);
                }
            }
            else {
                // An unknown board value changes no list, but the busy flag below is still
                // cleared.
                Debug.Log("error:infotype exceed range");
            }
            isRingOver.Data = false;
        }

        //换场景改 默认成初始值   
        public override void OnLevelChanged() {
            // Only the timestamps are reset here, so the cached lists survive the scene change.
            // The next request for each board goes out at once because t + 121 > 120 for any t ≥
            // 0.
            base.OnLevelChanged();
            mTodayTimeLabor = -mCommonTime - 1;
            mYesterdayTimeLabor = -mCommonTime - 1;
            mHistoriesTimeLabor = -mCommonTime - 1;
        }
        //重设 清除数据
        public override void OnReset() {
            // The lists are emptied and the timestamps restored, so the next request for each
            // board is always sent.
            base.OnReset();
            mYesterdayList.Clear();
            mTodayList.Clear();
            mHistoriesList.Clear();
            mTodayTimeLabor = -mCommonTime - 1;
            mYesterdayTimeLabor = -mCommonTime - 1;
            mHistoriesTimeLabor = -mCommonTime - 1;
        }
        /// <summary>
        /// Example: a today request at time 100 followed by a call at 200 gives a gap of 100, so
        /// nothing is sent. A call at 221 gives 121, so the request is sent and the timestamp
        /// becomes 221.
        /// </summary>
        public void TrySendRequest0() {
            float timelabor = Time.realtimeSinceStartup;

            if (mCommonTime < (timelabor - mTodayTimeLabor)) {
                mTodayTimeLabor = timelabor;
                RequestTodayIntegralRankingData();
                return;
            }
            // When throttled, the busy flag is cleared so the UI shows the list it already has.
            isRingOver.Data = false;
        }

        /// <summary>
        /// Same throttle as TrySendRequest0, using the yesterday board's timestamp.
        /// </summary>
        public void TrySendRequest1() {
            float timelabor = Time.realtimeSinceStartup;
            if (mCommonTime < (timelabor - mYesterdayTimeLabor)) {
                mYesterdayTimeLabor = timelabor;
                RequestYesterdayIntegralRankingData();
                return;
            }
            isRingOver.Data = false;
        }

        /// <summary>
        /// Same throttle as TrySendRequest0, using the history board's timestamp.
        /// </summary>
        public void TrySendRequest2() {
            float timelabor = Time.realtimeSinceStartup;
            if (mCommonTime < (timelabor - mHistoriesTimeLabor)) {
                mHistoriesTimeLabor = timelabor;
                RequestHistoryIntegralRankingData();
                return;
            }
            isRingOver.Data = false;
        }

        public CDataModelList GetYesterdayList {
            get { return mYesterdayList; }
        }

        public CDataModelList GetTodayList {
            get { return mTodayList; }
        }

        public CDataModelList GetHistoriesList {
            get { return mHistoriesList; }
        }
        public int TabFlag{
            get { return tabflag; }
            set { tabflag = value; }
        }
        public CDataModelBool IsRingOver {
            get { return isRingOver; }
            set { isRingOver = value; }
        }
     }
}
