/*
 * Keeps per-boss guild challenge data from the server and drives the challenge steps: boss info
 * (1230), starting a fight (1628), reporting a score (1630) and buying attempts (1631).
 * ResponseNewChallengeBossData parses one boss reply into reward tables, a rank list and a
 * NewChallengeBossData entry, all keyed by boss ID, then stores that ID in CDataBossID.
 * SendRatToServer reads that current ID back, so a boss info reply has to be parsed before scores
 * are sent. GetRatification turns a play score into a step from 0 to 6, which is sent and added to
 * a running total per run.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 挑战BOSS的基本信息保存临时数据
    /// </summary>
    public class NewChallengeBossData
    {
        public int BossID { get; set; }
        public int MoudleID { get; set; }
        public string BossName { get; set; }
        public string BossDescription { get; set; }
        public int AlreadyChallengeCount { get; set; }
        public int GettedRatification { get; set; }
        public int MaxRatification { get; set; }
        public int MaxChallengeCount { get; set; }
        public int MyRank { get; set; }
        public int NeedGuildLevel { get; set; }
        public bool IsLocked { get; set; }
        public int LeftBuyCount { get; set; }
        public int BuyPrice { get; set; }

        /// <summary>
        /// 挑战BOSS的挑战积分榜
        /// </summary>
        public List<ChallengeUserInfo> RecRank { get; set; }
        /// <summary>
        /// Stores each argument as given; the list passed as info is kept by reference as RecRank.
        /// </summary>
        public NewChallengeBossData(int bossId, int moudleId, string name, string description, int alreadyChallengeCount, int gettedRatification, int maxRatification, int maxChallengeCount, int rank, int guildLevel,bool isLocked, int leftCount, int price, List<ChallengeUserInfo> info)
        {
            this.BossID = bossId;
            this.MoudleID = moudleId;
            this.BossName = name;
            this.BossDescription = description;
            this.AlreadyChallengeCount = alreadyChallengeCount;
            this.GettedRatification = gettedRatification;
            this.MaxRatification = maxRatification;
            this.MaxChallengeCount = maxChallengeCount;
            this.MyRank = rank;
            this.NeedGuildLevel = guildLevel;
            this.IsLocked = isLocked;
            this.LeftBuyCount = leftCount;
            this.BuyPrice = price;
            this.RecRank = info;
        }
    }

    /// <summary>
    /// 预设道具类
    /// </summary>
    public class GuidePriseItemCell
    {
        public int ConfigID { get; set; }
        public int Num { get; set; }
        public int Valid { get; set; }
        public int NeedSex { get; set; }
        public GuidePriseItemCell(int configId, int num, int valid, int sex)
        {
            this.ConfigID = configId;
            this.Num = num;
            this.Valid = valid;
            this.NeedSex = sex;
        }
    }

    /// <summary>
    /// 预设等级奖励
    /// </summary>
    public class GuidePriseItem
    {
        /// <summary>
        /// Rank bounds as read from the server; nothing here checks that MinRank is not above
        /// MaxRank.
        /// </summary>
        public int MinRank { get; set; }
        public int MaxRank { get; set; }
        public List<GuidePriseItemCell> PriseItem { get; set; }
        public GuidePriseItem(int minRank, int maxRank, List<GuidePriseItemCell> item)
        {
            this.MinRank = minRank;
            this.MaxRank = maxRank;
            this.PriseItem = item;
        }
    }
    /// <summary>
    /// 公会挑战BOSS排行的数据
    /// </summary>
    public class ChallengeUserInfo
    {
        public long UserID { get; set; }
        public string UserName { get; set; }
        public int UserRec { get; set; }
        public ChallengeUserInfo(long userId, string userName, int userRec)
        {
            this.UserID = userId;
            this.UserName = userName;
            this.UserRec = userRec;
        }
    }
    /// <summary>
    /// The public dictionaries below are keyed by boss ID and filled only by
    /// ResponseNewChallengeBossData: the info dictionary is overwritten on each reply, while the
    /// three reward dictionaries keep the first list seen for a boss.
    /// </summary>
    public class CNewGuildChallengeManager : IMonoCtrllor
    {
        /// <summary>
        /// 挑战BOSS信息KEY = BOSS的ID
        /// </summary>
        public Dictionary<int, NewChallengeBossData> m_NewChallengeBossInfo;
        /// <summary>
        /// 个人公会挑战预发等级奖励信息
        /// </summary>
        public Dictionary<int, List<GuidePriseItem>> m_GuidePriseItem;
        /// <summary>
        /// 个人公会挑战预发最后奖励信息
        /// </summary>
        public Dictionary<int, List<GuidePriseItemCell>> m_personalPrise;
        /// <summary>
        /// BOSS预发奖励道具信息
        /// </summary>
        public Dictionary<int, List<GuidePriseItemCell>> m_bossPrise;
        private static CNewGuildChallengeManager s_Instance;

        /// <summary>
        /// 总积分
        /// </summary>
        private int m_totalRatification;
        /// <summary>
        /// The public total; SendRatToServer copies the private running sum m_totalRatification
        /// into it after every score.
        /// </summary>
        public int TotalRatification { get; set; }
        /// <summary>
        /// 已经挑战次数和挑战总上限
        /// </summary>
        public int AlreadyChallengeCount { get; set; }
        public int MaxChallengeCount { get; set; }
        /// <summary>
        /// Set by ResponseNewRatification and never cleared in this class; while it is true,
        /// SendRatToServer still sends each step but no longer adds it to the sum.
        /// </summary>
        public bool IsRatificationFull { get; set; }
        /// <summary>
        /// 是否需要更改挑战按钮状态
        /// </summary>
        public bool IsNeedChangeButtonState { get; set; }
        /// <summary>
        /// 保存BossID的数据模型
        /// </summary>
        public CDataModelInt CDataBossID { get; private set; }

        public static CNewGuildChallengeManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CNewGuildChallengeManager();
            return s_Instance;
        }

        private CNewGuildChallengeManager()
        {
            this.m_totalRatification = 0;
            this.AlreadyChallengeCount = 0;
            this.MaxChallengeCount = 0;
            this.IsRatificationFull = false;
            this.IsNeedChangeButtonState = false;
            this.CDataBossID = new CDataModelInt();
            this.m_NewChallengeBossInfo = new Dictionary<int, NewChallengeBossData>();
            this.m_GuidePriseItem = new Dictionary<int, List<GuidePriseItem>>();
            this.m_personalPrise = new Dictionary<int, List<GuidePriseItemCell>>();
            this.m_bossPrise = new Dictionary<int, List<GuidePriseItemCell>>();
        }

        /// <summary>
        /// Returns null for a boss whose info reply has not been parsed; the three lookups below
        /// follow the same rule for their own tables.
        /// </summary>
        public NewChallengeBossData RequestChallInfoByBossID(int bossId)
        {
            if (m_NewChallengeBossInfo.ContainsKey(bossId))
            {
                return m_NewChallengeBossInfo[bossId];
            }
            return null;
        }

        public List<GuidePriseItem> RequestGuidePriseByBossID(int bossID)
        {
            if (m_GuidePriseItem.ContainsKey(bossID))
            {
                return m_GuidePriseItem[bossID];
            }
            return null;
        }

        public List<GuidePriseItemCell> RequestPersonalPriseByID(int bossID)
        {
            if (m_personalPrise.ContainsKey(bossID))
            {
                return m_personalPrise[bossID];
            }
            return null;
        }

        public List<GuidePriseItemCell> RequestBOSSPriseByID(int bossID)
        {
            if (m_bossPrise.ContainsKey(bossID))
            {
                return m_bossPrise[bossID];
            }
            return null;
        }
        #region 请求挑战BOSS榜信息 Catalog = 1230
        /// <summary>
        /// 请求挑战BOSS的信息 Catalog = 1230
        /// </summary>
        /// <param name="bossId"></param>
        public void RequestChallengeBossList(int bossId)
        {
            CDataArray msg = new CDataArray();
            // The message is catalog 1230, then the own guild's ID, then the boss ID.
            msg.Push(1230);
            msg.Push(CGuildManager.GetInstance().GetSelfGuild().Data.GuildID);
            msg.Push(bossId);
            msg.Flush();
        }
        /// <summary>
        /// 返回Catalog = 1230
        /// </summary>
        /// <param name="msg"></param>
        public void ResponseNewChallengeBossData(CDataArray msg)
        {
            if (null == msg)
                return;

            // Reads start at index 1 and each GetInt, GetWideStr or GetLong moves one slot, so
            // every field must be read in order, ignored ones included, or all later values shift.
            int head = 0;
            int bossID = msg.GetInt(++head, 0);
            int AlreadyChallengeCount = msg.GetInt(++head, 0);
            int leftCount = msg.GetInt(++head, 0);
            int buyTimePrice = msg.GetInt(++head, 0);
            int guildLevel = msg.GetInt(++head, 0);
            int gettedRatification = msg.GetInt(++head, 0);
            int maxRatification = msg.GetInt(++head, 0);
            int modelId = msg.GetInt(++head, 0);
            int MaxChallengeCount = msg.GetInt(++head, 0);
            int needLevel = msg.GetInt(++head, 0);
            // Locked when the guild is below the boss's required level; e.g. guild level 3 with
            // needLevel 5 gives true, and 5 with 5 gives false.
            bool ISlocked = guildLevel < needLevel;
            /*
             * 预发BOSS奖励
             */

            List<GuidePriseItemCell> bossitems = new List<GuidePriseItemCell>();
            // Read and dropped to keep the cursor on the reward count.
            msg.GetInt(++head, 0);
            int rewardCount = msg.GetInt(++head, 0);
            // Each reward item spans four ints (config ID, count, validity, required sex), so 2
            // items take 8 slots after the count.
            for (int i = 0; i < rewardCount; ++i)
            {
                int nConfigID = msg.GetInt(++head, 0);
                int nNum = msg.GetInt(++head, 0);
                int nValid = msg.GetInt(++head, 0);
                int nNeed = msg.GetInt(++head, 0);
                GuidePriseItemCell cell = new GuidePriseItemCell(nConfigID, nNum, nValid, nNeed);
                bossitems.Add(cell);
            }
            // Only the first list for a boss is kept; later replies still parse their items, which
            // moves the cursor on, but do not replace the stored list.
            if (!this.m_bossPrise.ContainsKey(bossID))
            {
                this.m_bossPrise.Add(bossID, bossitems);
            }
            msg.GetInt(++head, 0);//客户端用不着这个参数
            msg.GetInt(++head, 0);
            msg.GetInt(++head, 0);
            List<GuidePriseItemCell> personaliItems = new List<GuidePriseItemCell>();
            int personalPriseCount = msg.GetInt(++head, 0);
            for (int i = 0; i < personalPriseCount; ++i)
            {
                int nconfigId = msg.GetInt(++head, 0);
                int num = msg.GetInt(++head, 0);
                int valid = msg.GetInt(++head, 0);
                int need = msg.GetInt(++head, 0);
                GuidePriseItemCell cell = new GuidePriseItemCell(nconfigId, num, valid, need);
                personaliItems.Add(cell);
            }
            if (!this.m_personalPrise.ContainsKey(bossID))
            {
                this.m_personalPrise.Add(bossID, personaliItems);
            }

            /*
             * 预发等级奖励
             */
            int lv = msg.GetInt(++head, 0);
            List<GuidePriseItem> gLv = new List<GuidePriseItem>();
            // Each rank bracket is a min rank, a max rank, one skipped int and an item count,
            // followed by four ints per item.
            for (int i = 0; i < lv; ++i)
            {
                int minRank = msg.GetInt(++head, 0);
                int maxRank = msg.GetInt(++head, 0);
                msg.GetInt(++head, 0);
                int rewardItemCount = msg.GetInt(++head, 0);
                List<GuidePriseItemCell> item = new List<GuidePriseItemCell>();
                for (int j = 0; j < rewardItemCount; ++j)
                {
                    int nconfigId = msg.GetInt(++head, 0);
                    int num = msg.GetInt(++head, 0);
                    int valid = msg.GetInt(++head, 0);
                    int need = msg.GetInt(++head, 0);
                    GuidePriseItemCell cell = new GuidePriseItemCell(nconfigId, num, valid, need);
                    item.Add(cell);
                }
                GuidePriseItem challengePriseItemData = new GuidePriseItem(minRank, maxRank, item);
                gLv.Add(challengePriseItemData);
            }
            // Same first-reply-wins rule as the other two reward tables.
            if (!this.m_GuidePriseItem.ContainsKey(bossID))
            {
                this.m_GuidePriseItem.Add(bossID, gLv);
            }

            /*
             * 挑战BOSS排行榜
             */
            int totalRankCount = msg.GetInt(++head, 0);
            List<ChallengeUserInfo> info = new List<ChallengeUserInfo>();
            for (int i = 0; i < totalRankCount; ++i)
            {
                // Each rank entry is a long user ID, a wide-string name and an int score.
                long userID = msg.GetLong(++head, 0);
                string userName = msg.GetWideStr(++head, "");
                int userRec = msg.GetInt(++head, 0);
                ChallengeUserInfo _info = new ChallengeUserInfo(userID, userName, userRec);
                info.Add(_info);
            }
            // This final value is passed in the rank position of the constructor, so it becomes
            // MyRank.
            int iskilled = msg.GetInt(++head, 0);
            // Name and description come from the text table, keyed by the same boss ID.
            ChallengeBossTextManager.ChallengeBossText text = ChallengeBossTextManager.GetInstance().GetChallengeBossText(bossID);
            string name = text.bossName;
            string description = text.bossIntroduction;

            NewChallengeBossData data = new NewChallengeBossData(bossID, modelId, name, description, AlreadyChallengeCount, gettedRatification, maxRatification, MaxChallengeCount, iskilled, needLevel, ISlocked, leftCount, buyTimePrice, info);
            /*
             * 保存所有数据
             */
            this.m_NewChallengeBossInfo[bossID] = data;
            // Set last, after every table for this boss is filled, so code reading the current
            // boss ID finds its data already stored.
            this.CDataBossID.Data = bossID;
        }
        #endregion
        #region 挑战BOSS
        /// <summary>
        /// 请求挑战BOSS CATALOG = 1628
        /// </summary>
        /// <param name="bossID"></param>
        public void RequestStartChallengeBoss(int bossID)
        {
            CDataArray msg = new CDataArray();
            msg.Push(1628);
            msg.Push(bossID);
            msg.Flush();
        }
        /// <summary>
        /// 返回挑战结果
        /// </summary>
        /// <param name="msg"></param>
        public void ResponseStartChallengeResult(CDataArray msg)
        {
            if (null == msg)
            {
                return;
            }
            int head = 0;
            // A result of 0 starts the fight and 3 shows the boss-cleared hint; any other value
            // does nothing.
            int result = msg.GetInt(++head, 0);
            int configId = msg.GetInt(++head, 0);
            if (0 == result)
            {
                // The running sum and its public copy are both zeroed before the stage starts, so
                // each run's total begins at 0.
                this.m_totalRatification = 0;
                this.TotalRatification = 0;
                // StartPveGuildMode runs before CommitToGuildStage, and both get the config ID
                // from the reply.
                CPveManager.GetInstance().StartPveGuildMode(configId);
                CPveManager.GetInstance().CommitToGuildStage(configId);
            }
            else if(3 == result)
            {
                string text = CTextHelp.GetInstance().GetText("guild_boss_has_clear");
                CMsgManager.GetInstance().PushHint(text, false);
            }
        }
        #endregion

        #region 挑战结算, 发包 CATALOG = 1630
        public void SendRatToServer(int score)
        {
            // Uses the boss last recorded by ResponseNewChallengeBossData, and the 0 to 6 step
            // GetRatification derives from the score.
            int bossId = GetInstance().CDataBossID.Data;
            int Rank = GetInstance().GetRatification(score);
            GetInstance().RequestSendRatification(bossId, Rank);
            // Steps are added only while no 1630 reply has arrived; e.g. steps 3 then 4 give a
            // total of 7 only if the flag was still false for both.
            if (!this.IsRatificationFull)
            {
                this.m_totalRatification += Rank;
            }
            GetInstance().TotalRatification = this.m_totalRatification;
        }
        public void RequestSendRatification(int npass, int rank)
        {
            CDataArray msg = new CDataArray();
            msg.Push(1630);
            // The boss ID goes in the slot named npass, followed by the step.
            msg.Push(npass);
            msg.Push(rank);
            msg.Flush();
        }
        /// <summary>
        /// 返回是否已经领取过奖励
        /// </summary>
        /// <param name="msg"></param>
        public void ResponseNewRatification(CDataArray msg)
        {
            if (null == msg)
            {
                return;
            }
            int head = 0;
            // Any reply sets the flag, whatever value comes back in result.
            int nConfigID = msg.GetInt(++head, 0);
            int result = msg.GetInt(++head, 0);
            this.IsRatificationFull = true;
        }
        #endregion
        #region 重置挑战次数 CATALOG = 1631
        /// <summary>
        /// 请求重置公会副本挑战次数 CATALOG = 1631
        /// </summary>
        public void RequestBuyGuildChallengeCount(int nPass)
        {
            CDataArray msg = new CDataArray();
            msg.Push(1631);
            msg.Push(nPass);
            msg.Flush();
        }
        public void ResponseBuyGuildResult(CDataArray msg)
        {
            if (null == msg)
                return;
            // A missing slot reads as -1; only a checkResult of exactly 0 is handled as failure.
            int alreadyChallengeCount = msg.GetInt(1, -1);
            int checkResult = msg.GetInt(2, -1);
            string text = "";
            if (0 == checkResult)
            {
                text = CTextHelp.GetInstance().GetText("guild_energy_buy_failed");
            }
            else
            {
                text = CTextHelp.GetInstance().GetText("guild_energy_buy_success");
                this.IsNeedChangeButtonState = true;
                this.AlreadyChallengeCount = alreadyChallengeCount;
                // On success the second value becomes the new maximum; e.g. a reply of (2, 5)
                // stores 2 attempts used out of 5.
                this.MaxChallengeCount = checkResult;
            }
            CMsgManager.GetInstance().PushHint(text, false);
        }
        #endregion
        public int GetRatification(int score)
        {
            // A zero score returns 0 before the total max score is fetched.
            if (score == 0)
            {
                return 0;
            }
            //计算积分
            int Rank = 0;
            int totalScore = IHelp.GetBeatKeyManager().GetTotalMaxScore();
            // The cast to float keeps the fraction; integer division would give 0 for any score
            // below the total.
            float keycoefficient = (float)score / totalScore;
            // Each step's upper bound is inclusive: up to 0 gives 0, up to 0.2 gives 1, 0.4 gives
            // 2, 0.6 gives 3, 0.8 gives 4 and 0.95 gives 5, and anything above gives 6; e.g. 450
            // of 1000 is 0.45 and gives 3, while 960 of 1000 gives 6.
            if (0.0f >= keycoefficient)
            {
                Rank = 0;
            }
            else if (0.2f >= keycoefficient)
            {
                Rank = 1;
            }
            else if (0.4f >= keycoefficient)
            {
                Rank = 2;
            }
            else if (0.6f >= keycoefficient)
            {
                Rank = 3;
            }
            else if (0.8f >= keycoefficient)
            {
                Rank = 4;
            }
            else if (0.95f >= keycoefficient)
            {
                Rank = 5;
            }
            else
            {
                Rank = 6;
            }
            return Rank;
        }
    }
}
