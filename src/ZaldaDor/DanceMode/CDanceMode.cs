/*
 * Keeps the scoreboard of one play mode for the current song. It holds live combo data per user,
 * server-sent scores and hit counts per section, and running totals per user that are filtered and
 * sorted for the result screen. Two section counters run side by side, both starting at -1.
 * TriggerNewSection advances the client's own count and pushes it to the beat key control node,
 * while ServerCallTriggerNextSection advances the count driven by server messages. Virtual hooks
 * let subclasses add behaviour per mode. Clear returns every container and counter to its
 * constructed state between songs.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Logic;
using ZaldaDor.DanceMode;

using UnityEngine;

//! 舞蹈模式抽象基类

namespace ZaldaDor.DanceMode
{
    public class CDanceMode
    {
        // 段落索引，重点处理
        Dictionary<long, CRoleBeatKeyData_Active>               m_listActive;
        /// <summary>
        /// Maps a section index to the entries of that section, one per user ID.
        /// OnServer_ServerRoleBeatKeyResult keeps the list ordered with CCompare_SectionLower, so a
        /// position in the list doubles as the rank.
        /// </summary>
        Dictionary<int, List<CRoleBeatKeyData_Section> >        m_listSection;
        /// <summary>
        /// One running total per user, accumulated by SetData_Total. It is reordered by
        /// SortRoleResult and pruned by FilterRoleBeatKeyData.
        /// </summary>
        List<CRoleBeatKeyData_Total>                            m_listTotal;
        /// <summary>
        /// Client-side section counter. It is -1 before the first section, so the first
        /// TriggerNewSection yields 0.
        /// </summary>
        int                                                     m_SectionIndex;
        int                                                     m_SectionCount;

        /// <summary>
        /// Server-driven section counter. It is independent of m_SectionIndex and also starts at
        /// -1.
        /// </summary>
        int                                                     m_ServerResultSectionIndex;

        /// <summary>
        /// Callback handed to OnStartRoleAnim. Clear drops it.
        /// </summary>
        protected CDanceMode.OnRoleAnimEnd                      m_ptrRoleAnimEnd;

        #region 索引相关
        // 读取当前段落索引
        public int GetSectionIndex()
        {
            return m_SectionIndex;
        }
        // 读取当前段落的总数
        public int GetSectionCount()
        {
            return m_SectionCount;
        }
        // 设置当前段落总数
        public void SetSectionCount(int val)
        {
            m_SectionCount = val;
        }
        /// <summary>
        /// 创建新的一段
        /// 客户端按照这里来，服务器按照服务端发来的“播放段落进度通知”消息来切换
        /// </summary>
        /// <returns></returns>
        public int TriggerNewSection()
        {
            // Increments before anything else, so the hook and the control node both see the new
            // value. Starting from -1, successive calls return 0, 1, 2 and so on.
            m_SectionIndex++;

            OnSectionChangedClient();

            // The index is pushed to the beat key control node only outside edit mode, only when a
            // beat key manager exists, and never in score play mode.
            if ( !CRoot.GetInstance().GetMovieSystem().IsEditMode() && IHelp.GetBeatKeyManager() != null && DanceMode.ENUM_PLAY_MODE.PLAY_MODE_SCORE != CDanceModeManager.PlayMode)
            {
                IHelp.GetBeatKeyManager().GetCtrlNode().SetCurSectionIndex(m_SectionIndex);
            }

            if (ZaldaDor.Logic.CPveManager.GetInstance().IsPveMode())
            {
                // In PVE mode the PVE manager is advanced in step with every client section.
                ZaldaDor.Logic.CPveManager.GetInstance().TriggerNextSection();
            }

            return m_SectionIndex;
        }
        #endregion

        #region 服务端相关
        public int GetServerSectionIndex()
        {
            return m_ServerResultSectionIndex;
        }
        /// <summary>
        /// 服务端“发糖”接口（服务器“指挥”客户端切换段落的接口）
        /// 客户端的“分糖”接口是 TriggerNewSection
        /// 服务器发糖时，主动切换创建一个新Section
        /// </summary>
        public void ServerCallTriggerNextSection()
        {
            // Advances only the server counter. The client counter moves only through
            // TriggerNewSection.
            m_ServerResultSectionIndex++;

            OnSectionChanged();
        }
        /// <summary>
        /// 服务端通知：音乐结束
        /// </summary>
        public void ServerCallMusicEnd()
        {
        }
        #endregion

        #region 客户端：当前Section的结果
        /// <summary>
        /// 获取某个玩家当前的Combo
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CRoleBeatKeyData_Active GetData_Active(long userID)
        {
            CRoleBeatKeyData_Active data = null;
            if (m_listActive.TryGetValue(userID, out data))
            {
                return data;
            }
            return null;
        }
        #endregion

        #region 服务端：所有Section的结果（用于播放时的动态排位变化，结算时无用）
        public CRoleBeatKeyData_Section GetData_Section(long userID)
        {
            // Uses the client section index, which is -1 before the first section and then finds
            // no list.
            return GetData_Section(userID, GetSectionIndex());
        }
        /// <summary>
        /// 取指定段位的成绩数据
        /// </summary>
        public CRoleBeatKeyData_Section GetData_Section(long userID, int nSectionIndex)
        {
            List<CRoleBeatKeyData_Section> sectionList = null;
            if (!m_listSection.TryGetValue(nSectionIndex, out sectionList))
                return null;
            for (int i = 0; i < sectionList.Count; ++i)
            {
                if (userID == sectionList[i]._userId)
                    return sectionList[i];
            }
            return null;
        }

        public CRoleBeatKeyData_Section GetData_SectionRank(long userID, int nSectionIndex, ref int rank)
        {
            List<CRoleBeatKeyData_Section> sectionList = null;
            // The rank is set to -1 first, so a caller can tell "not found" apart from first
            // place.
            rank = -1;
            if (!m_listSection.TryGetValue(nSectionIndex, out sectionList))
                return null;
            for (int i = 0; i < sectionList.Count; ++i)
            {
                if (userID == sectionList[i]._userId)
                {
                    // The rank is the user's position in the section list, which is the order left
                    // by the last score sort.
                    rank = i;
                    return sectionList[i];
                }
            }
            return null;
        }

        public List<CRoleBeatKeyData_Section> GetData_SectionList(int nSectionIndex)
        {
            if (!m_listSection.ContainsKey(nSectionIndex))
                return null;
            // Returns the stored list itself, so changes made by the caller affect this
            // scoreboard.
            return m_listSection[nSectionIndex];
        }
        #endregion

        #region 客户端和服务端：“辉煌”历史时刻数据
        public BeatKeyResult GetMyTotalBeatKeyResult()
        {
            return GetTotalBeatKeyResultByUserId(IHelp.GetMainRole().GetUserId());
        }

        public BeatKeyResult GetTotalBeatKeyResultByUserId(long userId)
        {
            BeatKeyResult ret = new BeatKeyResult();
            // Walks every section received so far and adds up the matching user's counts. For
            // example, if a user scored 300 in section 0 and 450 in section 1, m_Score becomes
            // 750. Sections without the user add nothing.
            var enumerator = m_listSection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var userlist = enumerator.Current.Value;
                var curUserInfo = userlist.Find(delegate(CRoleBeatKeyData_Section obj)
                {
                    return obj._userId == userId;
                });
                if (curUserInfo != null)
                {
                    ret.m_PerfectCnt += curUserInfo._perfectCnt;
                    ret.m_CoolCnt += curUserInfo._coolCnt;
                    // The "nice" count is taken from the section's hit count.
                    ret.m_NiceCnt += curUserInfo._hitCnt;
                    ret.m_MissCnt += curUserInfo._missCnt;
                    ret.m_Score   += curUserInfo._score;
                }
            }
            return ret;
        }
        public int GetData_TotalCount()
        {
            return m_listTotal.Count;
        }

        public CRoleBeatKeyData_Total GetData_TotalByIndex(int nIndex)
        {
            // Out-of-range indexes, negative ones included, return null instead of throwing.
            if (0 <= nIndex && m_listTotal.Count > nIndex)
                return m_listTotal[nIndex];
            return null;
        }

        public CRoleBeatKeyData_Total GetData_TotalByUserID(long userID)
        {
            for (int i = 0; i < m_listTotal.Count; ++i)
            {
                if (m_listTotal[i].userId == userID)
                    return m_listTotal[i];
            }
            return null;
        }

        public CRoleBeatKeyData_Total GetData_TotalByUserID(long userID, ref int Rank)
        {
            for (int i = 0; i < m_listTotal.Count; ++i)
            {
                if (m_listTotal[i].userId == userID)
                {
                    // Rank is written only when the user is found, so the caller's initial value
                    // survives a miss.
                    Rank = i;
                    return m_listTotal[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取舞蹈最终结果，-1没结果，0胜利，1打平，2失败 [isolatedCode]
        /// </summary>
        /// <returns></returns>
        public int GetData_FinalResultType()
        {
            int nResult = -1;
            int iCount = m_listTotal.Count;
            // With fewer than two entries there is nobody to compare against, so the result is -1.
            if (iCount <= 1)
                return nResult;

            int nScore = m_listTotal[0].score;
            bool bDraw = true;
            // A draw means every total has the same score as the first. winCount is not compared
            // here.
            for (int i = 1; i < iCount; ++i)
            {
                if (m_listTotal[i].score != nScore)
                {
                    bDraw = false;
                    break;
                }
            }
            if (bDraw)
            {
                nResult = 1;
            }
            else
            {
                int nIndex = -1;
                // The index starts at -1. If the main role is not in the list, it stays -1 and
                // takes the same branch as any position other than 0.
                GetData_TotalByUserID(IHelp.GetMainRole().GetUserId(), ref nIndex);
                nResult = nIndex == 0 ? 2 : 0;
            }
            return nResult;
        }

        public void FilterRoleBeatKeyData()
        {
            int i = 0;
            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // entry into slot i. Null entries are skipped and kept.
            while (i < m_listTotal.Count)
            {
                CRoleBeatKeyData_Total data = m_listTotal[i];
                if (data == null)
                {
                    i++;
                    continue;
                }

                ISceneBaseObj obj = IHelp.GetSceneManager().FindRoleByUserID(data.userId);
                if (obj == null)
                {
                    // Drops the totals of users whose role is no longer found in the scene.
                    m_listTotal.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        /// <summary>
        /// 按格式要求的规则对玩家记分板数据进行排序
        /// “辉煌时刻”数据，数据在这里面
        /// </summary>
        public void SortRoleResult()
        {
            if (m_listTotal.Count == 0)
            {
                return;
            }

            // The order comes from the virtual DanceResultSortFunctor, so subclasses can change
            // the ranking.
            m_listTotal.Sort(new Comparison<CRoleBeatKeyData_Total>(DanceResultSortFunctor));
        }
        #endregion

        #region 客户端Active数据设置（动画播放时有用，UI显示有用）
        /// <summary>
        /// 强制重置某个玩家当前的Combo
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="combo"></param>
        public void SetData_Active(long userID, int combo)
        {
            CRoleBeatKeyData_Active oldData = null;
            CRoleBeatKeyData_Active newData = null;
            // If an entry exists, its previous combo is copied into a separate object before being
            // overwritten, so the hook receives both the old and the new value.
            if (m_listActive.TryGetValue(userID, out newData))
            {
                oldData = new CRoleBeatKeyData_Active();
                oldData._combo = newData._combo;
                newData._combo = combo;
            }
            else
            {
                // For a user seen for the first time, oldData stays null. OnActiveDataChanged then
                // returns early, so a first combo never plays the miss animation.
                m_listActive.Add(userID, new CRoleBeatKeyData_Active());
                newData = m_listActive[userID];
                newData._combo = combo;
            }

            OnActiveDataChanged(userID, oldData, newData);
        }
        /// <summary>
        /// 设置某个玩家当前的Combo和最近结果
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="combo"></param>
        /// <param name="result"></param>
        public void SetData_Active(long userID, int combo, enumJudgeResult result)
        {
            CRoleBeatKeyData_Active data = null;
            // This overload only updates users already created by the two-argument overload.
            // Unknown users are ignored and OnPlayResultChanged is not called.
            if (!m_listActive.TryGetValue(userID, out data))
            {
                return;
            }
            if (data == null)
                return;
            data._combo = combo;
            data._playResult = result;
            OnPlayResultChanged(userID);
        }
        #endregion

        #region 服务端数据设置（客户端：数据同步）
        /// <summary>
        /// 同步角色总成绩数据 [isolatedCode]
        /// 在这个函数里计算了次数
        /// </summary>
        public void SetData_Total(CRoleBeatKeyData_Total data)
        {
            // In edit mode totals are never recorded.
            if (CRoot.GetInstance().GetMovieSystem().IsEditMode())
                return;

            bool bExist = false;
            for (int i = 0; i < m_listTotal.Count; ++i)
            {
                if (m_listTotal[i].userId == data.userId)
                {
                    bExist = true;
                    // Score accumulates while winCount is replaced. For example, an existing 100
                    // plus an incoming 30 becomes 130, while winCount takes the incoming value.
                    m_listTotal[i].score += data.score;
                    m_listTotal[i].winCount = data.winCount;
                    break;
                }
            }
            if (!bExist)
            {
                // A missing name is filled from the role's "Name" net property, with "???" as the
                // default. If the role is not in the scene, the name stays empty.
                if (string.IsNullOrEmpty(data.userName))
                {
                    ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(data.userId);
                    if (role != null)
                    {
                        data.userName = role.GetNetProperty().GetWideStr("Name", "???");
                    }
                }
                // The passed object itself is stored, so later changes to it show up in the
                // scoreboard.
                m_listTotal.Add(data);
            }
        }

        /// <summary>
        /// 设置玩家某个段落的段落得分 [isolatedCode]
        /// </summary>
        public void OnServer_ServerRoleBeatKeyResult(long userID, int score, int nSectionIndex)
        {
            if (!m_listSection.ContainsKey(nSectionIndex))
            {
                m_listSection.Add(nSectionIndex, new List<CRoleBeatKeyData_Section>());
            }

            //! 如果场景中找不到该玩家，则该段位积分为0。
            bool bFollowEntityDead =  IHelp.GetSceneManager().FindRoleByUserID(userID)!= null?false:true;
            if(bFollowEntityDead)
            {
                score = 0;
            }
            //! 查找或增加一个段位数据数字成绩
            List<CRoleBeatKeyData_Section> Section = m_listSection[nSectionIndex];
            bool bFlag = true;
            for (int i = 0; i < Section.Count; ++i)
            {
                if (userID == Section[i]._userId)
                {
                    // A present user keeps the higher of the stored and incoming score: 500 then
                    // 300 stays 500. An absent user's entry is overwritten with 0 even if it was
                    // higher.
                    if (Section[i]._score < score || bFollowEntityDead)
                    {
                        Section[i]._score = score;
                    }
                    bFlag = false;
                    break;
                }
            }
            if (bFlag)
            {
                CRoleBeatKeyData_Section data = new CRoleBeatKeyData_Section();
                data._userId = userID;
                data._score = score;
                Section.Add(data);
            }

            // The list is re-sorted after every score update, and this order is what
            // GetData_SectionRank reports as rank.
            Section.Sort(new CCompare_SectionLower());
        }

        /// <summary>
        /// 设置玩家某个段落的击打结果
        /// </summary>
        public void OnServer_SectionJudgeResult(long userID, int nSectionIndex, int perfect, int cool, int hit, int miss)
        {
            if (!m_listSection.ContainsKey(nSectionIndex))
            {
                m_listSection.Add(nSectionIndex, new List<CRoleBeatKeyData_Section>());
            }
            List<CRoleBeatKeyData_Section> Section = m_listSection[nSectionIndex];
            for (int i = 0; i < Section.Count; ++i)
            {
                if (userID == Section[i]._userId)
                {
                    // Hit counts replace the previous values rather than adding to them.
                    Section[i]._perfectCnt = perfect;
                    Section[i]._coolCnt = cool;
                    Section[i]._hitCnt = hit;
                    Section[i]._missCnt = miss;
                    return;
                }
            }

            // An entry created here has no score set and is appended without sorting. It takes its
            // place in the order on the next score update for that section.
            CRoleBeatKeyData_Section tmp = new CRoleBeatKeyData_Section();
            tmp._userId = userID;
            tmp._perfectCnt = perfect;
            tmp._coolCnt = cool;
            tmp._hitCnt = hit;
            tmp._missCnt = miss;
            Section.Add(tmp);
        }
        #endregion

        public static float PickLeftTime(int nDestSectionIndex, bool containFinalTime)
        {
            // Always reads the "musicSection" sequence, whatever the key mode. It returns -1 when
            // the sequence is missing or the index is not below the node count.
            CAnimSequence s = CRoot.GetInstance().GetMovieSystem().GetSequence("musicSection");
            if (s == null || s.GetNodeCount() <= nDestSectionIndex)
                return -1.0f;

            CAnimMusicSection section = null;
            float curTime = CRoot.GetInstance().GetMovieSystem().Tell();
            section = s.GetNode(nDestSectionIndex) as CAnimMusicSection;
            float leftTime = -1.0f;
            if (null != section)
            {
                float begin = 0f;
                float end = 0f;
                section.GetTimeRange(ref begin, ref end);
                // For example, with the section ending at 30, FinalTime 2 and the movie at 25, the
                // result is 5 when the final time is included and 3 when it is not.
                leftTime = containFinalTime ? end - curTime : end - section.FinalTime - curTime;
            }
            return leftTime;
        }


        public virtual void Clear()
        {
            // Both section counters go back to -1, as in the constructor, so the next song's first
            // trigger yields 0.
            m_ServerResultSectionIndex = -1;
            m_SectionIndex = -1;
            m_SectionCount = 0;
            m_ptrRoleAnimEnd = null;
            
            m_listActive.Clear();
            m_listSection.Clear();
            m_listTotal.Clear();
        }

        public virtual void PrepareResources()
        {
            IResourceManager mgr = IResourceManager.GetInstance();
			// Loads these audio clips, two prop icons and the beat key atlas ahead of play. The
			// returned objects are not kept.
			mgr.GetAudioClip("Midi/VSAni");
			mgr.GetAudioClip("Midi/v_show_time");
			mgr.GetAudioClip("Midi/v_ready");
			mgr.GetAudioClip("Midi/v_go");
            mgr.CreateResource(ZaldaDor.Logic.CPropManager.GetIconPath(10002), true);
            mgr.CreateResource(ZaldaDor.Logic.CPropManager.GetIconPath(10001), true);
			CUIAtlasHelp.GetImageTexuture("ui/beatkey/music_items");
        }
        public virtual void OnRoleReady(ISceneRole role)
        {
        }

        public virtual void OnStartRoleAnim(OnRoleAnimEnd ptrRoleAnimEnd)
        {
            // Only stores the callback. Subclasses that override this decide when it is invoked.
            m_ptrRoleAnimEnd = ptrRoleAnimEnd;
        }

        public virtual void OnMusicEndRoleAnim()
        {
        }
        public virtual void OnBeforeShowResultUI()
        {
        }
        public virtual void OnShowResultUI()
        {
        }

        protected virtual void OnActiveDataChanged(long userID, CRoleBeatKeyData_Active old, CRoleBeatKeyData_Active cur)
        {
            // A null old value means the user's first combo, so nothing is played.
            if (old == null || cur == null)
                return;
            if (!CLevelManager.GetInstance().IsLevel("stage"))
            {
                return;
            }
            ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(userID);
            if (role == null)
                return;

            // The miss animation is never played in classic key mode.
            if (ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode)
                return;
                                
            // The ratio depends on the combo before the change and the role's "Fashion" value. The
            // miss animation needs a ratio above 10 and a combo that dropped.
            int ratio = CDanceScoreRatio.GetInstance().GetCurScoreRatio(old._combo, role.GetNetProperty().GetInt("Fashion", 0));
            if (ratio > 10 && old._combo > cur._combo)
            {
                // Uses the server counter plus one. With the server at index 1, sectIndex is 2,
                // which is even and non-zero, so the animation is skipped when "PosPoint" is below
                // 1000. With the server at -1, sectIndex is 0 and the animation is never skipped.
                int sectIndex = GetServerSectionIndex() + 1;
                if (sectIndex != 0 && sectIndex % 2 == 0 && 1000 > role.GetNetProperty().GetInt("PosPoint", 0))
                    return;

                AnimationClip animMiss = role.GetSex() == 0 ? CAnimManager.GetAnimClip("misc/boy/B_Miss") : CAnimManager.GetAnimClip("misc/girl/G_Miss");
                if (null != animMiss)
                {
                    // The clip plays from the start and stops just short of its full length.
                    role.PlayAnimClip(animMiss, "animMiss", 1f, animMiss.length - 0.001f, 0f, true, 0f);
                    // Steps the role by a tiny delta right after starting the clip.
                    role.Update(0.0001f);
                }
            }
        }

        protected virtual void OnSectionChanged()
        {
        }

        protected virtual void OnSectionChangedClient()
        {
        }

        protected static void OnSectionRoleMoveing(bool firstCall, float fTimeDelta, int userData)
        {
            // The shared role task advances at twice the elapsed time. The other parameters are
            // not used.
            float fMulitipleTime = 2f * fTimeDelta;
            s_roleTask.OnStep(fMulitipleTime);
        }
        protected virtual void OnPlayResultChanged(long userID)
        {
        }
        protected virtual int DanceResultSortFunctor(CRoleBeatKeyData_Total lhs, CRoleBeatKeyData_Total rhs)
        {
            // Builds the sort keys with winCount first and score second.
            return CSortTemplete.SortFunctor2<int>(new SortKeyInfo<int>(lhs.winCount, rhs.winCount, false),
                                                   new SortKeyInfo<int>(lhs.score, rhs.score, false));
        }

        /// <summary>
        /// Protected, so only subclasses create instances. CDanceModeManager holds one per play
        /// mode.
        /// </summary>
        protected CDanceMode()
        {
            m_listActive = new Dictionary<long, CRoleBeatKeyData_Active>();
            m_listSection = new Dictionary<int, List<CRoleBeatKeyData_Section>>();
            m_listTotal = new List<CRoleBeatKeyData_Total>();
            m_ServerResultSectionIndex = -1;
            m_SectionIndex = -1;
            m_SectionCount = 0;
        }

        /// <summary>
        /// Static, so every dance mode instance shares one role-movement task.
        /// </summary>
        protected static CSectionRoleTask s_roleTask = new CSectionRoleTask();
        public delegate void OnRoleAnimEnd();
    }
}
