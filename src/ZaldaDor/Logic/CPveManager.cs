/*
 * Tracks personal and guild PVE dance stages. The constructor queues four XML texts, and OnLoad
 * routes each one by its tag into chapter sizes, stage definitions, guild stages or story dialogs.
 * Passed stars and scores come from local results and server lists, and they decide which stages
 * are unlocked. Every stage is keyed by a stage ID of mainLevel*10+subLevel. CurMode picks the
 * current stage, either from the personal level pair or from the guild stage ID. StartPveMode and
 * StartPveGuildMode set up a run and StopPveMode ends it, while server requests are built as
 * CDataArray messages and flushed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.DanceMode;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// PVE管理类
    /// </summary>
    public class CPveManager : ITextBase
    {
        /// <summary>
        /// PVE属性
        /// </summary>
        private class stPassedInfo
        {
            public int _PassedStar;     // 通关星级
            public int _PassedScore;    // 关卡通关分数
        }

        /// <summary>
        /// One dialog page of the story, tied to a stage ID built from the config's level and
        /// subLv. The page index orders the pages within that stage.
        /// </summary>
        public class stStoryConfig
        {
            public int _stageIdx;       // 第几关
            public int _pageIdx;        // 第几页
            public string _showHead = "";     // 显示头像
            public string _dialog = "";       // 对话内容
            /// <summary>
            /// Comparison for sorting story pages: nulls sort first, then by stage ID, then by page
            /// index. For example, stage 21 page 3 sorts after stage 21 page 1 and before stage 22
            /// page 0.
            /// </summary>
            public static int Sortfunctor(stStoryConfig lth, stStoryConfig rth)
            {
                if (lth == null)
                {
                    if (rth == null)
                        return 0;
                    return -1;
                }
                if (rth == null)
                    return 1;
                if (lth._stageIdx == rth._stageIdx)
                    return lth._pageIdx.CompareTo(rth._pageIdx);
                return lth._stageIdx.CompareTo(rth._stageIdx);
            }
        }

        // 检查体力
        public delegate void CheckEnergyStateCallback();
        /// <summary>
        /// One-shot callback stored by RequestCheckEnergyState. ResponseCheckEnergyState calls it
        /// and then clears it.
        /// </summary>
        public CheckEnergyStateCallback m_cbCheckEnergyState;

        private CServerSimulator        m_pSimulator;               // 服务器模拟器
        private bool                    m_bPveMode;                 // 控制是否进入pve模式
        /// <summary>
        /// Stage ID used by GetCurStage when CurMode is guild. It is looked up directly in
        /// m_GuildStages, with no range check.
        /// </summary>
        private int                     m_curGuildStageID;          // pve战
        // 当前个人关卡
        private int                     m_nLevel;                   // 当前主级别
        private int                     m_nSubLevel;                // 当前子级别
        private int                     m_pveStoryIdx;              // 当前剧情索引
        // 服务器通关关卡数据
        private int                     m_PassedMaxLevel;           // 当前进度中包含最大的关卡ID 
        /// <summary>
        /// Set while a PVE list query is outstanding, so QueryPVEServerList sends only one request
        /// until SetLevelResultByServer or ClearAll resets it.
        /// </summary>
        private bool                    m_QueryServerPVEList;
        //                            关卡ID 
        private Dictionary<int, stPassedInfo>    m_DictionPassedStar;     // 记录已经通过的关卡的星级与分数

        // 以配置文件读取的关卡ID
        private Dictionary<int, CPveStage>   m_dictionStages;
        /// <summary>
        /// Guild stages keyed by the stage ID that each CPveStage constructor reports. They are
        /// kept apart from the personal stages, so the same ID can exist in both.
        /// </summary>
        private Dictionary<int, CPveStage>   m_GuildStages;
        /// <summary>
        /// Story pages in the order the config file lists them. The story index is a position in
        /// this list.
        /// </summary>
        private List<stStoryConfig>     m_StoryConfig;
        /// <summary>
        /// Chapter id to the number of stages in that chapter, read from the base config.
        /// </summary>
        private Dictionary<int, int>    m_SectionStageCount;

        /// <summary>
        /// Lazily creates the single instance on first call, which also queues the config loads in
        /// the constructor. Every later call returns that same object.
        /// </summary>
        public static CPveManager GetInstance()
        {
            if (s_instance != null)
                return s_instance;

            s_instance = new CPveManager();

            return s_instance;
        }

        /// <summary>
        /// Static, so the mode survives ClearAll and is shared by every caller. The constructor and
        /// both start methods set it.
        /// </summary>
        public static PVE_MODE CurMode { get; set; }

        /// <summary>
        /// Packs a level pair into one ID, so level 3 sublevel 5 becomes 35. It only round-trips
        /// through StageIDToLevel when subLevel is between 0 and 9.
        /// </summary>
        public static int LevelToStageID(int mainLevel, int subLevel)
        {
            return mainLevel * 10 + subLevel;
        }

        /// <summary>
        /// Inverse of LevelToStageID using integer division and remainder: 35 gives main 3 and sub
        /// 5. C# truncation turns -1 into main 0 and sub -1.
        /// </summary>
        public static int StageIDToLevel(int stageID, ref int subLevel)
        {
            int mainLevel = stageID / 10;
            subLevel = stageID % 10;
            return mainLevel;
        }

        /// <summary>
        /// The PVE page receives the main level minus one, so main level 2 arrives as 1, while the
        /// sublevel is passed unchanged. The parameter is set before ShowUI so the page can read it
        /// when it opens.
        /// </summary>
        public void SwitchToSpecifiedStage(int mainLevel, int subLevel)
        {
            // 切到pve界面，同时打开关卡选择UI
            CDataArray wndParam = new CDataArray();
            wndParam.Push(mainLevel - 1);
            wndParam.Push(subLevel);

            CWndController.GetInstance().SetCustomParam(enumPersonPage.PersonPage_PVE, wndParam);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PVE);
        }

        /// <summary>
        /// Storing the callback before sending means a later request replaces any callback that has
        /// not yet fired.
        /// </summary>
        public void RequestCheckEnergyState(int stageID, CheckEnergyStateCallback cbCheckEnergyState)
        {
            // 设置检查体力回调
            m_cbCheckEnergyState = cbCheckEnergyState;

            // 消息请求服务器处理
            CDataArray request = new CDataArray();
            request.Push(1505);
            request.Push(stageID);
            request.Flush();
        }

        /// <summary>
        /// Runs the pending callback only when element 1 of the reply equals 1. Any other value
        /// leaves the callback stored, without calling it.
        /// </summary>
        public void ResponseCheckEnergyState(CDataArray info)
        {
            if (info == null)
                return;

            // 解析服务器消息, 检查返回是否有效
            bool checkResult = info.GetInt(1, 0) == 1;
            if (checkResult)
            {
                if (m_cbCheckEnergyState != null)
                {
                    m_cbCheckEnergyState();
                    m_cbCheckEnergyState = null;
                }
            }
        }

        // 获取当前关卡信息
        public CPveStage GetCurStage()
        {
            // In personal mode the ID comes from the level pair, so after StopPveMode sets both to
            // -1 the ID is -11 and GetStage returns null.
            if (CurMode==PVE_MODE.PVE_MODE_PERSONAL)
            return GetStage(LevelToStageID(m_nLevel, m_nSubLevel));
            else 
            return GetGuildStage(m_curGuildStageID);
            
        }

        public CPveStage GetStage(int mainLevel, int subLevel)
        {
            int stageID = LevelToStageID(mainLevel, subLevel);
            return GetStage(stageID);
        }

        public CPveStage GetStage(int stageID)
        {
            CPveStage stage = null;
            // Rejects zero and negative IDs before the lookup, so unset levels never match a
            // configured stage.
            if (stageID <= 0)
                return null;
            if (m_dictionStages.TryGetValue(stageID, out stage))
                return stage;

            return stage;
        }
        /// <summary>
        /// Returns null when the ID is not configured; unlike GetStage it does not reject zero or
        /// negative IDs.
        /// </summary>
        public CPveStage GetGuildStage(int stageID)
        {
            CPveStage stage = null;
            if (m_GuildStages.TryGetValue(stageID, out stage))
                return stage;

            return stage;
        }
        /// <summary>
        /// This and the following NPC getters forward to the current stage and return 0 or null
        /// when there is none.
        /// </summary>
        public int GetNpcCount()
        {
            CPveStage stage = GetCurStage();
            if (stage == null)
                return 0;

            return stage.GetNpcCount();
        }

        public CDanceNpc GetNpc(int index)
        {
            CPveStage stage = GetCurStage();
            if (stage == null)
                return null;

            return stage.GetNpc(index);
        }

        public CDanceNpc GetNpcByUserID(long userID)
        {
            CPveStage stage = GetCurStage();
            if (stage == null)
                return null;

            return stage.GetNpcByUserID(userID);
        }

        /// <summary>
        /// Resets the simulator, the PVE flag, the query guard and the passed-stage progress, but
        /// keeps the loaded configs, the current levels and CurMode.
        /// </summary>
        public void ClearAll()
        {
            m_pSimulator = null;
            m_bPveMode = false;
            m_QueryServerPVEList = false;
            m_PassedMaxLevel = -1;
            m_DictionPassedStar.Clear();
        }
        public Boolean IsShowPveStar
        {
            get;
            set;
        }
        /// <summary>
        /// PlayAni reads this flag and clears it, so the score animation plays once per time the
        /// flag is set true.
        /// </summary>
        public Boolean IsInitOrPlayeOver
        {
            get;
            set;
        }
        /// <summary>
        /// Looks up the score UI by scene name and child path each call. It does nothing when
        /// PVEScoreRoot is absent.
        /// </summary>
        public void PlayAni()
        {
            GameObject obj = GameObject.Find("PVEScoreRoot");
            if (null != obj)
            {
                PVEScore pveScore = obj.transform.Find("UIRoot/Camera/UI_PVE").GetComponent<PVEScore>();
                if (pveScore !=null && IsInitOrPlayeOver)
                {
                    IsInitOrPlayeOver = false;
                    pveScore.PlayAnimation();
                }
            }
        }
        public Boolean IsPaoPaoMode
        {
            get;
            set;
        }
        public bool IsPveMode()
        {
            return m_bPveMode;
        }

        // 开始pve模式
        public void StartPveMode()
        {
            // Personal mode first, so the GetCurStage call below resolves through the level pair
            // set by SetCurLevel.
            CurMode = PVE_MODE.PVE_MODE_PERSONAL;


            // Reuses an existing simulator by resetting it instead of creating a new one.
            if (m_pSimulator == null)
                m_pSimulator = new CServerSimulator();
            else
                m_pSimulator.Reset();

            // When the current level pair has no configured stage, the run falls back to the
            // PAOPAO key mode and BATTLE play mode.
            CPveStage stage = GetCurStage();
            if (stage != null)
            {
                stage.Reset();

                // change key mode and play mode to current stage
                CDanceModeManager.KeyMode = stage.GetKeyMode();
                CDanceModeManager.PlayMode = stage.GetPlayMode();
            }
            else
            {
                CDanceModeManager.KeyMode = ENUM_KEY_MODE.KEY_MODE_PAOPAO;
                CDanceModeManager.PlayMode = ENUM_PLAY_MODE.PLAY_MODE_BATTLE;
            }

            // The flag is set before SynchPVEState because that method sends nothing unless PVE
            // mode is already on.
            m_bPveMode = true;

            SynchPVEState(true);
        }
        /// <summary>
        /// Same setup as StartPveMode, but for a guild stage ID that GetCurStage will use while
        /// CurMode stays guild.
        /// </summary>
        public void StartPveGuildMode(int stageID)
        {
            CurMode = PVE_MODE.PVE_MODE_GUILD;
            m_curGuildStageID = stageID;

            if (m_pSimulator == null)
                m_pSimulator = new CServerSimulator();
            else
                m_pSimulator.Reset();

            CPveStage stage = GetGuildStage(stageID);
            if (stage != null)
            {
                stage.Reset();

                // change key mode and play mode to current stage
                CDanceModeManager.KeyMode = (ENUM_KEY_MODE)( IsPaoPaoMode ? 0 : 1);
                CDanceModeManager.PlayMode = stage.GetPlayMode();
            }
            else
            {
                CDanceModeManager.KeyMode = (ENUM_KEY_MODE)(IsPaoPaoMode ? 0 : 1);
                CDanceModeManager.PlayMode = ENUM_PLAY_MODE.PLAY_MODE_BATTLE;
            }

            m_bPveMode = true;

            SynchPVEState(true);
        }
        // 结束pve模式
        public void StopPveMode()
        {
            // Dropping the simulator makes AsSimulatorMsg return false until the next start.
            if (m_pSimulator != null)
                m_pSimulator = null;

            // The leave notice is sent while m_bPveMode is still true, because SynchPVEState
            // returns early once the flag is cleared.
            SynchPVEState(false);

            m_bPveMode = false;

            // Setting -1 and -1 makes the personal stage ID -11, which GetStage treats as no
            // stage.
            m_nLevel = -1;
            m_nSubLevel = -1;
        }

        // 设置当前信息: 服务器下发
        public void SetCurLevel(int level, int subLevel)
        {
            m_nLevel = level;
            m_nSubLevel = subLevel;
        }

        // 获取当前关卡级别
        public void GetCurLevel(ref int Level, ref int SubLevel)
        {
            Level = m_nLevel;
            SubLevel = m_nSubLevel;
        }
        public void GetCurGuildLevel(ref int Level)
        {
            Level = m_curGuildStageID;
        }
        // 检查是否是服务器模拟器消息
        public bool AsSimulatorMsg(CDataArray msg)
        {
            // 服务器模拟器消息拦截
            if (m_pSimulator != null && m_pSimulator.Intercept2ServerMsg(msg))
            {
                // True means the simulator consumed the message; outside a run the simulator is
                // null and every message returns false.
                return true;
            }

            return false;
        }

        ///////////////////////////////////////////////////////////////////
        //
        //      PVE关卡逻辑
        //

        public void TriggerBeatKey()
        {
            CPveStage stage = GetCurStage();
            if (stage != null)
                stage.TriggerBeatKey();
        }

        public void TriggerNextSection()
        {
            CPveStage stage = GetCurStage();
            if (stage != null)
                stage.TriggerNextSection();
        }

        /// <summary>
        /// The winner IDs are filled only by the stage; with no current stage the caller's values
        /// are left unchanged.
        /// </summary>
        public void TriggerSectionResult(int mainRoleSectionScore, ref long winerUserID, ref long sliverWinerID)
        {
            CPveStage stage = GetCurStage();
            if (stage != null)
                stage.TriggerSectionResult(mainRoleSectionScore, ref winerUserID, ref sliverWinerID);
        }

        /// <summary>
        /// Returns 0 when there is no current stage.
        /// </summary>
        public int GetMaxScoreCount(int mainRoleScore)
        {
            int maxCount = 0;

            CPveStage stage = GetCurStage();
            if (stage != null)
                maxCount = stage.GetMaxScoreCount(mainRoleScore);

            return maxCount;
        }

        public bool IsWinerPlayer(long userID)
        {
            bool bret = false;
            CPveStage stage = GetCurStage();
            if (stage != null)
                bret = stage.IsWinerPlayer(userID);
            return bret;
        }

        // pve 模式下强制开启或者关闭存在采用此方法
        public void InitPveUI(GameObject[] uiList)
        {
            // Slot 0 follows PVE mode; slots 1 to 3 are only changed while in PVE mode.
            // SafeGetObject turns missing slots into null.
            CMiscHelp.SetActive(SafeGetObject(uiList, 0), IsPveMode());

            if (IsPveMode())
            {
                // Personal runs show slots 1 and 2, guild runs hide slot 1 and show slot 2, and
                // both hide slot 3.
                if (CurMode == PVE_MODE.PVE_MODE_PERSONAL)
                {
                    // 进度条、和血条
                    CMiscHelp.SetActive(SafeGetObject(uiList, 1), true);
                    CMiscHelp.SetActive(SafeGetObject(uiList, 2), true);

                    // 暂停按钮貌似显示时间的时候不显示
                    CMiscHelp.SetActive(SafeGetObject(uiList, 3), false);
                }
                else
                {
                    // 进度条、和血条
                    CMiscHelp.SetActive(SafeGetObject(uiList, 1), false);
                    CMiscHelp.SetActive(SafeGetObject(uiList, 2), true);

                    // 暂停按钮貌似显示时间的时候不显示
                    CMiscHelp.SetActive(SafeGetObject(uiList, 3), false);
                }
            }
        }

        // 调整时间、暂停按钮显示
        public void AdjustPveUI(GameObject[] uiList)
        {
            // 进度条、和血条
            CMiscHelp.SetActive(SafeGetObject(uiList, 1), false);

            // 暂停按钮貌似显示时间的时候不显示
            GameObject objShowTime = SafeGetObject(uiList, 2);
            // Only when slot 2 is active does the misc config key showPauseButtonInShowTime decide
            // it: 1 keeps it shown, any other value or a missing key hides it. Slot 3 is hidden in
            // that case too.
            if (null != objShowTime && objShowTime.activeInHierarchy)
            {
                bool showPause = (1 == CMiscConfig.GetInstance().GetInt("showPauseButtonInShowTime", 0)) ? true : false;
                CMiscHelp.SetActive(objShowTime, showPause);

                CMiscHelp.SetActive(SafeGetObject(uiList, 3), false);
            }
        }

        /// <summary>
        /// Returns null for a null array or any index outside 0 to Length-1, so callers can pass
        /// short arrays.
        /// </summary>
        private GameObject SafeGetObject(GameObject[] goList, int index)
        {
            if (goList == null)
                return null;

            if (index < 0 || index >= goList.Length)
                return null;

            return goList[index];
        }

        public void CommitToStage()
        {
            CPveStage stage = GetCurStage();
            if (stage != null)
                stage.CommitToStage();
        }

        /// <summary>
        /// Takes an explicit guild stage ID instead of the current one and does nothing for an
        /// unknown ID.
        /// </summary>
        public void CommitToGuildStage(int stageID)
        {
            CPveStage stage = GetGuildStage(stageID);
            if (stage != null)
                stage.CommitToStage();
        }
        ///////////////////////////////////////////////////////////////////
        //
        //      剧情与关卡进度逻辑
        //

        // 解析当前通关星星记录
        public int GetMaxPassedLevel(ref int subLevel)
        {
            // Splits the highest passed stage ID; with no progress (-1) this gives main 0 and sub
            // -1.
            return StageIDToLevel(m_PassedMaxLevel, ref subLevel);
        }
        public int GetMaxPassedStageID()
        {
            return m_PassedMaxLevel;
        }

        // LevelResult 的时候，会调用这个函数，计算通关星星
        public void SetLevelResultPassedStar(int mainLevel, int subLevel, int star, int score)
        {
            // 我们需要记录level,subLevel 所代表的score星级
            if (star > 0)
            {
                // Results with zero or negative stars are not recorded and do not raise the
                // maximum.
                int stageID = LevelToStageID(mainLevel, subLevel);

                // 更新最大关卡记录
                m_PassedMaxLevel = Mathf.Max(m_PassedMaxLevel, stageID);

                if (m_DictionPassedStar.ContainsKey(stageID))
                {
                    // Star and score are raised separately, so a 3-star run with 800 points
                    // followed by a 2-star run with 950 keeps 3 stars and 950 points.
                    m_DictionPassedStar[stageID]._PassedStar = Mathf.Max(star, m_DictionPassedStar[stageID]._PassedStar);
                    m_DictionPassedStar[stageID]._PassedScore = Mathf.Max(score, m_DictionPassedStar[stageID]._PassedScore);
                    return;
                }

                stPassedInfo passInfo = new stPassedInfo();
                passInfo._PassedStar = star;
                passInfo._PassedScore = score;
                m_DictionPassedStar[stageID] = passInfo;
            }
                
        }

        /// <summary>
        /// The reply holds a count at element 1, then one stage ID, star and score triple per
        /// stage. Element 0 is skipped because ret is pre-incremented.
        /// </summary>
        public void SetLevelResultByServer(CDataArray msg)
        {
            int ret = 0;

            // For example, counts and values 2, 11, 3, 900, 12, 1, 400 record stages 11 and 12 and
            // raise the maximum to at least 12.
            Int32 levelNum = msg.GetInt(++ret, 0);
            Int32 curLevel = 0;

            for (int i = 0; i < levelNum; i++)
            {
                curLevel = msg.GetInt(++ret, 0);

                // 更新最大关卡记录
                m_PassedMaxLevel = Mathf.Max(m_PassedMaxLevel, curLevel);

                stPassedInfo passInfo = new stPassedInfo();
                passInfo._PassedStar = msg.GetInt(++ret, 0);
                passInfo._PassedScore = msg.GetInt(++ret, 0);
                // Server entries overwrite any local record for that stage instead of taking the
                // maximum.
                m_DictionPassedStar[curLevel] = passInfo;

            }

            m_PassedMaxLevel = Mathf.Max(m_PassedMaxLevel, curLevel);

            // Clearing the guard lets QueryPVEServerList send again.
            m_QueryServerPVEList = false;
        }
        public int GetPassedLevel()
        {
            return m_DictionPassedStar.Count;
        }

        /// <summary>
        /// Returns the stored star count and writes the best score to maxScore; an unrecorded stage
        /// gives 0 for both.
        /// </summary>
        public int GetLevelResult(int mainLevel, int subLevel, ref int maxScore)
        {
            int stageID = LevelToStageID(mainLevel, subLevel);

            maxScore = 0;

            stPassedInfo passInfo = null;
            if (m_DictionPassedStar.TryGetValue(stageID, out passInfo))
            {
                maxScore = passInfo._PassedScore;
                
                return passInfo._PassedStar;
            }


            return 0;
        }

        /// <summary>
        /// Sums the recorded stars of sublevels 1 to the chapter's stage count. A three-stage
        /// chapter with 3, 2 and no record gives 5.
        /// </summary>
        public int GetStagePassStarCount(int mainLevel)
        {
            int count = 0;
            int maxSubLevel = GetSubLevelCount(mainLevel);
            for (int subLevel = 1; subLevel <= maxSubLevel; subLevel++)
            {
                int stageID = LevelToStageID(mainLevel, subLevel);
                stPassedInfo passInfo = null;
                if (m_DictionPassedStar.TryGetValue(stageID, out passInfo) ==true )
                {
                    if (null != passInfo)
                        count += passInfo._PassedStar;
                }

            }

            return count;
        }

        // 查询服务器PVE关卡列表
        public bool QueryPVEServerList()
        {
            // Returns false without sending while a query is still pending.
            if (m_QueryServerPVEList)
            {
                return false;
            }

            m_QueryServerPVEList = true;
            CDataArray data = new CDataArray();
            data.Push(1053);
            data.Flush();
            return true;
        }

        // 通知服务器更新PVE模式 : 拍拍模式下，
        public void SynchPVEState(bool intoPVE)
        {
            // Sends nothing outside PVE mode, which is why the start methods set the flag first
            // and StopPveMode clears it last.
            if (!IsPveMode())
                return;

            CDataArray data = new CDataArray();

            data.Push(941);
            // 2 announces entering PVE and 1 announces leaving.
            data.Push(intoPVE ? 2 : 1);
            data.Flush();
        }


        // 加载pve基础配置
        public void LoadBaseConfig(XmlElement root)
        {
            if (root == null)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load pveCfg File!");
                return;
            }

            try
            {
                XmlNodeList nodes = root.ChildNodes;

                if (nodes == null)
                    return;

                // Each child element gives a chapter id and its stage count, both -1 when missing.
                m_SectionStageCount.Clear();

                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlElement node = nodes.Item(i) as XmlElement;
                    int section = CMiscHelp.GetXmlElemInt(node, "id", -1);
                    int stageCount = CMiscHelp.GetXmlElemInt(node, "stage_count", -1);

                    // Add throws on a repeated chapter id. The catch logs it and keeps the
                    // chapters added before it.
                    m_SectionStageCount.Add(section, stageCount);
                }
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.Message);
            }
        }
        // 获取章数
        public int GetSectionCount()
        {
            return m_SectionStageCount.Count;
        }

        // 获取第N章的关数
        public int GetSubLevelCount(int mainLevel)
        {
            // The chapter is clamped into 1 to the chapter count, so with three chapters a request
            // for chapter 7 reads chapter 3, and chapter 0 reads chapter 1.
            int mainLV = Mathf.Clamp(mainLevel, 1, m_SectionStageCount.Count);
            return m_SectionStageCount[mainLV];
        }


        // 获取下一关信息
        public int GetNextPveStageID(int mainLevel, int subLevel)
        {
            int maxSection = GetSectionCount();

            // With three chapters of five stages each, main level 4 returns 35, the last stage.
            if (maxSection < mainLevel)
            {
                //EndGame , redirect to last level
                int stgCount = GetSubLevelCount(maxSection);
                return LevelToStageID(maxSection, stgCount);
            }
            else
            {
                // 当前Stage是通关可能性最大的一个
                int mainElem = Mathf.Clamp(mainLevel, 1, maxSection);

                int stgCount = GetSubLevelCount(mainElem);
                // Same three chapters of five: (2,3) gives 24, (2,5) moves on to 31, and (3,5)
                // stays at 35.
                if (stgCount > subLevel)//关内节点跃迁
                    return LevelToStageID(mainElem, subLevel + 1);
                else if (maxSection > mainElem)
                    return LevelToStageID(mainElem + 1, 1);//回合间结点跃迁
                else
                    return LevelToStageID(mainElem, stgCount);//最后一关偏移	
            }
        }

        // 检查某关卡是否已经解锁
        public bool IsUnlockedAlready(int mainLevel, int subLevel)
        {
            return IsUnlockedAlready(LevelToStageID(mainLevel, subLevel));
        }

        /// <summary>
        /// A stage is unlocked when its ID is at most the stage after the highest passed one. If 23
        /// is the highest passed and chapter 2 has five stages, every ID up to 24 is unlocked.
        /// </summary>
        public bool IsUnlockedAlready(int stageID)
        {
            int mainLevel = 0;
            int subLevel = 0;

            mainLevel = GetMaxPassedLevel(ref subLevel);

            int maxStageID = GetNextPveStageID(mainLevel, subLevel);

            if (stageID > maxStageID)
            {
                return false;
            }

            return true;
        }
        //剧情序列
        // 获取剧情序列
        public int GetCurStoryIndex()
        {

            return m_pveStoryIdx;
        }

        // 设置与存储剧情序列
        public void OnFreshStoryIndex()
        {
            // Loads the story index from the main role's PVEStoryIndex network property, 0 when
            // absent. Until this runs the index stays -1.
            m_pveStoryIdx = IHelp.GetMainRole().GetNetProperty().GetInt("PVEStoryIndex", 0);
        }

        public void SetCurStoryIndex(int storyIdx)
        {

            // Only sends the index to the server; the local m_pveStoryIdx is not changed here.
            CDataArray data = new CDataArray();
            data.Push(1110);
            data.Push(storyIdx);
            data.Flush();
        }
       
        public void NextPveStory()
        {
            // Advances the local index first, then reports the new value to the server.
            m_pveStoryIdx++;
            SetCurStoryIndex(m_pveStoryIdx);
        }

        // 关卡配置文件
        public void LoadStageConfig(XmlElement root)
        {
            if (root == null)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load pveStage File!");
                return;
            }

            try
            {
                XmlNodeList nodes = root.ChildNodes;

                if (nodes == null)
                    return;

                m_dictionStages.Clear();

                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlElement node = nodes.Item(i) as XmlElement;

                    int level = 0;
                    // The stage constructor parses the node and writes its stage ID into level,
                    // which becomes the key.
                    CPveStage stage = new CPveStage(node, ref level);

                    // Add throws on a repeated stage ID. The catch stops the loop, keeping only
                    // the stages read before it.
                    m_dictionStages.Add(level, stage);
                }
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.Message);
            }
        }
        /// <summary>
        /// Same parsing as LoadStageConfig, filling the separate guild table.
        /// </summary>
        public void LoadGuildStageConfig(XmlElement root)
        {
            if (root == null)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load pveGuildStage File!");
                return;
            }

            try
            {
                XmlNodeList nodes = root.ChildNodes;

                if (nodes == null)
                    return;

                m_GuildStages.Clear();

                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlElement node = nodes.Item(i) as XmlElement;

                    int level = 0;
                    CPveStage stage = new CPveStage(node, ref level);

                    m_GuildStages.Add(level, stage);
                }
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.Message);
            }
        }

        // 剧情配置文件
        public void LoadStoryConfig(XmlElement root)
        {
            if (root == null)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load pveStoryCfg File!");
                return;
            }

            try
            {
                XmlNodeList nodes = root.ChildNodes;

                if (nodes == null)
                    return;

                // Pages are appended in file order without clearing the list first; only Clear
                // empties it.
                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlElement node = nodes.Item(i) as XmlElement;

                    stStoryConfig stryCfg = new stStoryConfig();
                    // A missing level or subLv defaults to -1 each, giving stage ID -11.
                    stryCfg._stageIdx = CPveManager.LevelToStageID(
                        CMiscHelp.GetXmlElemInt(node, "level", -1), CMiscHelp.GetXmlElemInt(node, "subLv", -1));
                    stryCfg._pageIdx = CMiscHelp.GetXmlElemInt(node, "pageIdx", -1);
                    stryCfg._showHead = CMiscHelp.GetXmlElemString(node, "showHead", "");
                    stryCfg._dialog = CMiscHelp.GetXmlElemString(node, "dialog", "");

                    m_StoryConfig.Add(stryCfg);
                }
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.Message);
            }
        }

        /// <summary>
        /// Returns null for an index outside the list, including the initial -1 before
        /// OnFreshStoryIndex.
        /// </summary>
        public stStoryConfig GetCurStoryConfig()
        {
            int curStoryIdx = GetCurStoryIndex();

            if ( curStoryIdx < 0 || curStoryIdx >= m_StoryConfig.Count)
                return null;

            return m_StoryConfig[curStoryIdx];
        }

        /// <summary>
        /// Moves the server story index up to the first story page whose stage is at or beyond the
        /// highest passed stage. It sends only; the local index changes when OnFreshStoryIndex
        /// reads it back.
        /// </summary>
        public void FreshStoryIndexByMaxPassedStageID()
        {
            int maxPassedStageID = CPveManager.GetInstance().GetMaxPassedStageID();
            if (0 == maxPassedStageID)
                return;

            // An index already past the last page is pinned to the page count.
            if (GetCurStoryIndex() >= m_StoryConfig.Count)
            {
                CPveManager.GetInstance().SetCurStoryIndex(m_StoryConfig.Count);
                return;
            }

            for (int i = 0; i < m_StoryConfig.Count; i++)
            {
                int stageID = m_StoryConfig[i]._stageIdx;
                if (stageID >= maxPassedStageID)
                {
                    // Sends the new index only when it is greater than the stored network value,
                    // so the story index never moves backward here.
                    if (i > IHelp.GetMainRole().GetNetProperty().GetInt("PVEStoryIndex", 0))
                    {
                        CPveManager.GetInstance().SetCurStoryIndex(i);
                    }
                    return;
                }
            }

            // 最后关卡
            CPveManager.GetInstance().SetCurStoryIndex(m_StoryConfig.Count);
        }

        /// <summary>
        /// Empties only the story pages; stage tables, chapter sizes and progress are kept.
        /// </summary>
        public override void Clear()
        {
            m_StoryConfig.Clear();
        }

        /// <summary>
        /// Parses one queued text and dispatches it by the tag given in the constructor. An unknown
        /// tag loads nothing but still returns true.
        /// </summary>
        protected override bool OnLoad(string texAsset, int userData)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(texAsset);
                // The root must be the document's first node: a leading XML declaration or comment
                // makes FirstChild a non-element, and the load returns false.
                XmlElement root = xmlDoc != null ? xmlDoc.FirstChild as XmlElement : null;
                if (root == null || root.ChildNodes == null)
                {
                    return false;
                }

                // Each loader catches its own exceptions, so this outer catch mainly sees XML
                // parse errors.
                switch (userData)
                {
                    case (int)enumPveConfig.LEVEL_CONFIG:
                        LoadBaseConfig(root);
                        break;
                    case (int)enumPveConfig.GROUP_CONFIG:
                        LoadStageConfig(root);
                        break;
                    case (int)enumPveConfig.PLOT_CONFIG:
                        LoadStoryConfig(root);
                        break;
                    case (int)enumPveConfig.GUILD_STAGE:
                        LoadGuildStageConfig(root);
                        break;
                }
                
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.ToString());
                return false;
            }
			return true;
        }

        // 获取服务器模拟器
        CServerSimulator GetServerSimulator()
        {
            return m_pSimulator;
        }

        private static CPveManager s_instance;
        /// <summary>
        /// Sets defaults and allocates every collection before queuing the loads, so all tables
        /// exist when OnLoad fills them.
        /// </summary>
        private CPveManager()
        {
            CurMode = PVE_MODE.PVE_MODE_PERSONAL;

            m_pSimulator = null;
            m_bPveMode = false;
            IsShowPveStar = false;
            IsInitOrPlayeOver = false;
            m_QueryServerPVEList = false;
            m_pveStoryIdx = -1;
            m_PassedMaxLevel = -1;
            IsPaoPaoMode = false;

            m_DictionPassedStar = new Dictionary<int, stPassedInfo>();
            m_dictionStages = new Dictionary<int, CPveStage>();
            m_GuildStages = new Dictionary<int, CPveStage>();
            m_StoryConfig = new List<stStoryConfig>();
            m_SectionStageCount = new Dictionary<int, int>();

            m_cbCheckEnergyState = null;
            {
                // Each text path is paired with the tag that OnLoad switches on to choose its
                // loader.
                PushTask("text/PVE/pveCfg", (int)enumPveConfig.LEVEL_CONFIG);
                PushTask("text/PVE/pveStage", (int)enumPveConfig.GROUP_CONFIG);
                PushTask("text/PVE/pveStoryConfig", (int)enumPveConfig.PLOT_CONFIG);
                PushTask("text/PVE/pveGuildStage", (int)enumPveConfig.GUILD_STAGE);
            }
        }
    }
};
