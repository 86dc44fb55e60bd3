/*
 * Keeps the client's guild boss challenge state. ChallengeBossData carries one boss's figures.
 * CGuildChallengeManager is a lazily created singleton that holds a local boss list, a public
 * id-keyed map of NewChallengeBossData and an unlock count. Reads are split between two sources:
 * the indexed getter and the unlock counter use the local list, while the parameterless list
 * getter and ShowBossDetail go to CGuildChallengeModel. Requests go out as a CDataArray that is
 * filled and then flushed, and display work is handed to the uiGuildChallenge singleton.
 */
using UnityEngine;
using ZaldaDor.Framework.Task;
using ZaldaDor.Framework.Misc;
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 挑战BOSS数据类型
    /// </summary>
    public class ChallengeBossData
    {
        public int bossID { get; set; }
        public int bossModelNo { get; set; }
        public float bossHPMax { get; set; }
        public float bossHpCurr { get; set; }
        public string bossName { get; set; }
        public string bossIntroduction { get; set; }
        public int needGuildLevel { get; set; }
        public int currGuildLevel { get; set; }
        /// <summary>
        /// Neither constructor sets isLock, so it stays false unless assigned, and
        /// GetUnLockBossCount then counts the boss as unlocked whatever status holds.
        /// </summary>
        public bool isLock { get; set; }
        public bool isDeath { get; set; }
        public int status { get; set; }
        public int haveChallengeCount { get; set; }
        public int haveChallengeCountMax { get; set; }
        public int guildContribution { get; set; }
        public int addition { get; set; }//贡献加成系数

        public string passAward { get; set; }
        public string killAward { get; set; }

        public ChallengeBossData() { }

        /// <summary>
        /// boss数据
        /// </summary>
        /// <param name="bossID">boss Id</param>
        /// <param name="bossModelNo">模型id</param>
        /// <param name="bossHPMax">boss最大hp</param>
        /// <param name="bossHpCurr">当前boss hp</param>
        /// <param name="bossName">boss名字</param>
        /// <param name="bossIntroduction">说明</param>
        /// <param name="needGuildLevel">解锁boss所需要的工会等级</param>
        /// <param name="currGuildLevel">当前工会等级</param>
        /// <param name="status">状态 ：0解锁，1锁定，2击杀</param>
        /// <param name="haveChallengeCount">当下这个boss被挑战了几次</param>
        /// <param name="haveChallengeCountMax">当下这个boss可以挑战几次</param>
        public ChallengeBossData(int bossID, int bossModelNo, float bossHPMax, float bossHpCurr, string bossName, string bossIntroduction, int needGuildLevel, int currGuildLevel, int status, int haveChallengeCount, int haveChallengeCountMax)
        {
            // Only the eleven parameters are copied. isLock, isDeath, guildContribution, addition,
            // passAward and killAward keep their defaults (false, 0 or null) until set through
            // their properties.
            this.bossID = bossID;
            this.bossModelNo = bossModelNo;
            this.bossHPMax = bossHPMax;
            this.bossHpCurr = bossHpCurr;
            this.bossName = bossName;
            this.bossIntroduction = bossIntroduction;
            this.needGuildLevel = needGuildLevel;
            this.currGuildLevel = currGuildLevel;
            this.status = status;
            this.haveChallengeCount = haveChallengeCount;
            this.haveChallengeCountMax = haveChallengeCountMax;
        }

    }


    /// <summary>
    /// The constructor is private, so the only instance is the one GetInstance creates and keeps in
    /// s_Instance.
    /// </summary>
    public class CGuildChallengeManager
    {

        private static CGuildChallengeManager s_Instance;
        /// <summary>
        /// Local list filled by AddChallengeBossData and Test. It is separate from the list
        /// CGuildChallengeModel returns, so the two getters named GetChallengeBossData can
        /// disagree.
        /// </summary>
        private List<ChallengeBossData> challengeBossData;

        /// <summary>
        /// Holds whatever SetCurrUnLockCount last stored; it is never recomputed from the list,
        /// unlike GetUnLockBossCount.
        /// </summary>
        private int currUnLockCount = 0;

        /// <summary>
        /// Public so callers can fill it directly; nothing in this class adds entries to it.
        /// </summary>
        public Dictionary<int, NewChallengeBossData> m_NewChallengeData;


        private CGuildChallengeManager()
        {
            challengeBossData = new List<ChallengeBossData>();
            m_NewChallengeData = new Dictionary<int, NewChallengeBossData>();
        }

        /// <summary>
        /// Lazily creates the single instance on first call and returns that same object
        /// afterwards.
        /// </summary>
        public static CGuildChallengeManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CGuildChallengeManager();
            }
            return s_Instance;
        }

        public NewChallengeBossData RequestNewChallengeBossDataByID(int bossId)
        {
            // An unknown id gives null here instead of the KeyNotFoundException the dictionary
            // indexer would throw, so callers must check for null.
            if (m_NewChallengeData.ContainsKey(bossId))
            {
                return m_NewChallengeData[bossId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 申请获取boss信息列表
        /// </summary>
        public void RequesetBossList(int bossId)
        {
            // The message is the command id, then the player's own guild ID, then bossId.
            // GetSelfGuild must find a loaded guild here, because its Data is read without a null
            // check.
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_GetPlayerBossList);
            buffer.Push(CGuildManager.GetInstance().GetSelfGuild().Data.GuildID);
            buffer.Push(bossId);
            buffer.Flush();
        }

        public void AddChallengeBossData(ChallengeBossData data)
        {
            challengeBossData.Add(data);
        }

        public List<ChallengeBossData> GetChallengeBossData()
        {
            // Reads from CGuildChallengeModel, not from the local list that AddChallengeBossData
            // fills.
            return CGuildChallengeModel.GetInstance().GetChallengeBossData();
        }

        public ChallengeBossData GetChallengeBossData(int index)
        {
            // Indexes the local list, so an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException.
            return challengeBossData[index];
        }

        public int GetUnLockBossCount()
        {
            // Counts the entries whose isLock is false. An empty list gives 0.
            int count = 0;
            for (int i = 0; i < challengeBossData.Count; i++)
            {
                if (!challengeBossData[i].isLock)
                {
                    count++;
                }
            }
            return count;
        }
        public void SetCurrUnLockCount(int count)
        {
            currUnLockCount = count;
        }

        public int GetCuttUnLockCount()
        {
            return currUnLockCount;
        }

        public void Refresh()
        {
            uiGuildChallenge.GetInstance().InitData();
        }

        internal void ShowBossDetail(int bossId)
        {
            // The boss must be known to the model, since the result is used without a null check.
            ChallengeBossData data = CGuildChallengeModel.GetInstance().GetChallengeBossDataByBossId(bossId);
            uiGuildChallenge.GetInstance().OpenBossDetail(data.bossIntroduction, data.bossName, data.bossModelNo);
        }

        public void Test()
        {
            // Replaces the local list with six fixed entries (ids 11 to 16, model 111, max HP
            // 2000). The first entry has 500 HP left and three of the six have status 0.
            challengeBossData.Clear();
            ChallengeBossData data = new ChallengeBossData(11, 111, 2000, 500, "fdsaf", "boss介绍1", 1, 1, 1, 3, 5);
            ChallengeBossData data1 = new ChallengeBossData(12, 111, 2000, 2000, "fdsaf", "介绍22222222222222", 1, 1, 1, 0, 5);
            ChallengeBossData data2 = new ChallengeBossData(13, 111, 2000, 2000, "fdsaf", "介绍", 3, 1, 2, 3, 5);
            ChallengeBossData data3 = new ChallengeBossData(14, 111, 2000, 2000, "fdsaf", "dsasdsadad", 1, 1, 0, 3, 5);
            ChallengeBossData data4 = new ChallengeBossData(15, 111, 2000, 2000, "fdsaf", "dsasdsadad", 1, 1, 0, 3, 5);
            ChallengeBossData data5 = new ChallengeBossData(16, 111, 2000, 2000, "fdsaf", "dsasdsadad", 1, 1, 0, 3, 5);
            challengeBossData.Add(data);
            challengeBossData.Add(data1);
            challengeBossData.Add(data2);
            challengeBossData.Add(data3);
            challengeBossData.Add(data4);
            challengeBossData.Add(data5);
            Debug.Log(ChallengeBossTextManager.GetInstance().GetChallengeBossText(11).bossIntroduction);
        }

        internal void BtnEnterTeam(int nGuildPass)
        {
            // The UI is told first and selectGuildPassId is set afterwards, so any code that
            // BtnEnterTeam runs still sees the previous pass id.
            uiGuildChallenge.GetInstance().BtnEnterTeam();
            CGuildChallengeModel.GetInstance().selectGuildPassId = nGuildPass;

        }



    }
}
