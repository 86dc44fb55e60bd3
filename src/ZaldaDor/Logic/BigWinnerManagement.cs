/*
 * Caches the lucky winner list for the fruit game and limits requests for it to one every 120
 * seconds within a level. TryGetBigWinnerData sends the request message. PushList takes the reply
 * and rebuilds the shared list that GetList exposes. OnLevelChanged restarts the timer and marks
 * the next call as the first, so entering a level fetches at once.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class BigWinnerData
    {
        public string playerName = "";
        public int playerRank;
        public string lotteryTime = "";
        public int lotteryResult;
        public int goldAmount;
        public int Score;
    }

    public class BigWinnerManager : IMonoCtrllor
    {
        /// <summary>
        /// Minimum number of seconds between two requests, measured against
        /// Time.timeSinceLevelLoad.
        /// </summary>
        private const float FLUSH_CD = 120; // S

        private static BigWinnerManager s_Instance;

        private int m_DataListCount;

        private CDataModelList m_bigWinnerDataList;

        private float m_LastRequestTime;

        public static BigWinnerManager GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new BigWinnerManager();
            return s_Instance;
        }

        public override void OnLevelChanged()
        {
            base.OnLevelChanged();

            // timeSinceLevelLoad restarts at each level load, so the stored time is reset with it;
            // otherwise the elapsed time in TryGetBigWinnerData could go negative.
            m_LastRequestTime = UnityEngine.Time.timeSinceLevelLoad;
            IsFirstTimeEnter = true;
        }

        public void TryGetBigWinnerData()
        {
            float flushCD = UnityEngine.Time.timeSinceLevelLoad - m_LastRequestTime;
            // Sends when more than 120 s have passed or on the first call after creation or a
            // level change. For example, a call at 90 s after a request at 0 s sends nothing.
            if (flushCD > FLUSH_CD || IsFirstTimeEnter)
            {
                m_LastRequestTime = UnityEngine.Time.timeSinceLevelLoad;
                IsFirstTimeEnter = false;

                CDataArray msg = new CDataArray();

                msg.Push((int)CustomClient.CLIENT_CUSTOMMSG_FRUIT_GET_LUCKY_WINNER_LIST);

                msg.Flush();
            }
        }

        public void PushList(CDataArray msg)
        {
            // flush old data first
            GetList().Clear();

            // Indices 1 and 2 are read and discarded. Index 3 holds the number of entries per
            // record, and records start at index 4.
            int offset = 0;
            msg.GetInt(++offset);
            msg.GetInt(++offset);

            int eachCountForPush = msg.GetInt(++offset);

            // Counts the entries after the four-entry header, and each pass subtracts one record's
            // width. For example, 16 entries with 6 per record go 12, 6, 0, giving two records
            // read from indices 4 to 9 and 10 to 15.
            int loopNumber = msg.GetCount() - 4;

            while (loopNumber > 0)
            {
                BigWinnerData data = new BigWinnerData();

                data.playerRank = msg.GetInt(++offset);
                data.playerName = msg.GetWideStr(++offset);
                data.lotteryTime = msg.GetWideStr(++offset);
                data.lotteryResult = msg.GetInt(++offset);
                data.goldAmount = msg.GetInt(++offset);
                data.Score = msg.GetInt(++offset);

                m_bigWinnerDataList.Add(data);

                loopNumber = loopNumber - eachCountForPush;
            }
        }

        public CDataModelList GetList()
        {
            return m_bigWinnerDataList;
        }

        // ------------------------------------------------------------------------

        public bool IsFirstTimeEnter { get; set; }

        // ------------------------------------------------------------------------

        private BigWinnerManager()
        {
            m_bigWinnerDataList = new CDataModelList();

            IsFirstTimeEnter = true;
        }
    }
}
