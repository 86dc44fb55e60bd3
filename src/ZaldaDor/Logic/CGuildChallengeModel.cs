/*
 * Holds the guild boss list decoded from a server reply and answers lookups over it for the rest
 * of the guild challenge code. ResponseChallengeBoss clears and rebuilds the list. It adds the
 * guild's current level and the name text from ChallengeBossTextManager to each entry, then asks
 * CGuildChallengeManager to refresh. Every caller goes through the one instance from GetInstance,
 * so all of them share the same list and counters.
 */
using ZaldaDor.Framework.Misc;
using System.Collections.Generic;
namespace ZaldaDor.Logic
{
    public class CGuildChallengeModel
    {
        /// <summary>
        /// Created on the first GetInstance call; there is no locking around that creation.
        /// </summary>
        private static CGuildChallengeModel s_Instance;
        private List<ChallengeBossData> challengeBossData;
        /// <summary>
        /// Kept apart from GetUnLockBossCount and changed only through SetCurrUnLockCount, so it
        /// can differ from the count derived from the list.
        /// </summary>
        private int currUnLockCount;

        public int guildId;
        public int chanllengeCount;//公会副本挑战次数
        public int selectGuildPassId;

        private CGuildChallengeModel()
        {
            this.challengeBossData = new List<ChallengeBossData>();
        }

        /// <summary>
        /// 公会挑战模块的Model相关的功能函数写在这个类中
        /// </summary>
        /// <returns></returns>
        public static CGuildChallengeModel GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CGuildChallengeModel();
            }
            return s_Instance;
        }

        /// <summary>
        /// 记录公会副本的数据
        /// </summary>
        /// <param name="data"></param>
        public void AddChallengeBossData(ChallengeBossData data)
        {
            this.challengeBossData.Add(data);
        }

        /// <summary>
        /// 获得记录公会副本的数据队列
        /// </summary>
        public List<ChallengeBossData> GetChallengeBossData()
        {
            // Returns the list itself, not a copy, so a caller's changes show in every later
            // lookup and are wiped by the next ResponseChallengeBoss.
            return this.challengeBossData;
        }

        /// <summary>
        /// 根据bossid获得公会副本数据
        /// </summary>
        /// <param name="bossId"></param>
        /// <returns></returns>
        public ChallengeBossData GetChallengeBossDataByBossId(int bossId)
        {
            // Linear search that returns the first entry with that boss ID, or the type's default
            // when none matches.
            return this.challengeBossData.Find(d => d.bossID == bossId);
        }

        /// <summary>
        /// 根据索引获得公会副本数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ChallengeBossData GetChallengeBossDataByIndex(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
            return this.challengeBossData[index];
        }

        /// <summary>
        /// Recounts on every call, counting entries whose isLock is false, which after
        /// ResponseChallengeBoss means a status of 1 or more.
        /// </summary>
        public int GetUnLockBossCount()
        {
            int count = 0;
            for (int i = 0; i < this.challengeBossData.Count; ++i)
            {
                if (!this.challengeBossData[i].isLock) {
                    count++;
                }
            }
            return count;
        }

        public void SetCurrUnLockCount(int count)
        {
            this.currUnLockCount = count;
        }

        public int GetCuttUnLockCount()
        {
            return this.currUnLockCount;
        }

        public void ResponseChallengeBoss(CDataArray msg)
        {
            // Cleared before the null check, so a null message leaves the list empty rather than
            // keeping the previous bosses.
            challengeBossData.Clear();
            if (null == msg)
            {
                return;
            }
            // Every read pre-increments the cursor, so the first value comes from index 1 and
            // index 0 is never read.
            int msgHead = 0;
            guildId = msg.GetInt(++msgHead, 0);
            chanllengeCount = msg.GetInt(++msgHead, 0);
            // Each boss then takes eleven consecutive slots, nine ints followed by two wide
            // strings; e.g. the header uses indices 1 to 3, so the first boss spans 4 to 14 and
            // the second starts at 15.
            int cnt = msg.GetInt(++msgHead, 0);
            for (int i = 0; i < cnt; ++i)
            {
                int bossId = msg.GetInt(++msgHead, 0);//副本的configId
                int modelNo = msg.GetInt(++msgHead, 0);//副本的模型
                int currHP = msg.GetInt(++msgHead, 0);//副本的血量
                int maxHP = msg.GetInt(++msgHead, 0);//副本的最大血量
                int status = msg.GetInt(++msgHead, 0);//副本的状态1.0解锁2.0被挑战3.0通关
                int chanCount = msg.GetInt(++msgHead, 0);//公会副本的挑战次数
                int guildNeedLevel = msg.GetInt(++msgHead, 0);//公会的等级必须达到副本的等级才能挑战
                int guildConstr = msg.GetInt(++msgHead, 0);//挑战副本的贡献度
                int addStamina = msg.GetInt(++msgHead, 0);
                string passAward = msg.GetWideStr(++msgHead, "");
                string killAward = msg.GetWideStr(++msgHead, "");
                ChallengeBossData data = new ChallengeBossData();//构建模型后存储模型
                data.bossID = bossId;
                data.bossModelNo = modelNo;//副本模型的编号
                data.guildContribution = guildConstr;//公会贡献度
                data.needGuildLevel = guildNeedLevel;//公会的等级必须达到副本所需等级才能挑战
                data.addition = addStamina;
                data.passAward = passAward;//通过奖励
                data.killAward = killAward;//击杀奖励
                // The guild level is copied into each entry at parse time and is not updated here
                // afterwards.
                data.currGuildLevel = CGuildManager.GetInstance().GetSelfGuild().Data.GuildLevel;//当前公会的等级
                // This is the guild-wide count read from the header, so every boss gets the same
                // value.
                data.haveChallengeCount = chanllengeCount;//公会已挑战的次数    
                data.haveChallengeCountMax = chanCount;//公会副本的挑战次数
                data.bossHpCurr = currHP;
                data.bossHPMax = maxHP;
                data.status = status;//副本状态
                // A status of 0 marks the boss as locked, and any value of 1 or more unlocks it.
                data.isLock = status < 1;
                ChallengeBossTextManager.ChallengeBossText text= ChallengeBossTextManager.GetInstance().GetChallengeBossText(bossId);
                data.bossName = text.bossName;//副本名称
                data.bossIntroduction = text.bossIntroduction;//副本描述
                this.AddChallengeBossData(data);
            }
            // Called once, after the whole list is rebuilt, so the refresh sees every boss.
            CGuildChallengeManager.GetInstance().Refresh();
        }
    }
}
