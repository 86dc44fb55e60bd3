/*
 * Keeps the client's task lists, keyed by task type, and the daily activity reward data, as one
 * lazily created instance. FreshTask merges task updates into the lists, points the guide at new
 * unclaimed main tasks, keeps a running unread counter, and drops claimed tasks except daily and
 * couple ones. The daily reward side is a request and response cycle: a request sends a command,
 * sets the shared waiting flag and starts a five-second timer, and the response handler clears the
 * flag so the timeout does nothing. A changed flag tells readers that the lists were modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CTaskManager
    {
        public static CTaskManager GetInstance()
        {
            if (s_Instance != null) return s_Instance;

            s_Instance = new CTaskManager();
            return s_Instance;
        }

        //清空所有的数据
        public void ClearAll()
        {
            // Empties each list but keeps the type keys, so later adds by type still find a list.
            // It also resets the change flag and the unread counter instead of marking a change.
            m_bIfChanged = false;
            m_nTaskNotReadCnt = 0;
            Dictionary<int, List<CTaskItem>>.Enumerator enumer = m_TaskDataList.GetEnumerator();
            while (enumer.MoveNext()) enumer.Current.Value.Clear();
        }

        //清空某一类型的数据
        public void Clear(enumTaskType type)
        {
            // A change is marked even when the type has no list.
            SetChanged(true);
            int key = (int)type;
            if (m_TaskDataList.ContainsKey(key))
                m_TaskDataList[key].Clear();
        }

        //是否有内容改变
        public bool IfChanged() { return m_bIfChanged; }
        public void SetChanged(bool b) { m_bIfChanged = b; }

        //刷新任务，不存在则创建，存在则刷新
        public void FreshTask(CTaskItem taskItem)
        {
            if (taskItem == null) return;
            enumTaskType type = taskItem.TaskType;
            int taskID = taskItem.TaskID;

            if (type == enumTaskType.enumTaskType_None) return;
            SetChanged(true);

            // The superseded task is removed before the new one is looked up, so the old and new
            // entries never sit in the list together.
            if (taskItem.ReplacedTaskID > 0)
            {
                RemoveTaskItem(type, taskItem.ReplacedTaskID);
            }

            // An existing task keeps its own object, and only the current value and state are
            // copied from the update below; other fields of the update, such as PassValue, are not
            // applied. A new task is stored as the passed object itself.
            CTaskItem item = FindTaskItem(type, taskID);
            if (item == null)
            {
                item = taskItem;
                int key = (int)type;
                m_TaskDataList[key].Add(item);

                // Only a main task that is new and not yet Completed points the guide at this task
                // ID.
                if (enumTaskType.enumTaskType_Main == type && (!item.IfGetAward))
                {
                    CGuideVer2.GetInstance().TaskID = (GuideTaskID)taskID;
                    CGuideVer2.GetInstance().ShowGuideStep(taskID);
                }
            }

            // For a new task this copies the item onto itself; for an existing one it takes the
            // update's progress and state.
            item.SetState(taskItem.GetCurValue(), taskItem.GetState());

            // The counter changes on each call. A done but unclaimed task adds one every time it
            // is refreshed, and a done and claimed one takes one off, never going below zero.
            // Unfinished tasks leave it alone.
            if (item.IfDone)
            {
                if (!item.IfGetAward)
                    m_nTaskNotReadCnt++;

                else if (m_nTaskNotReadCnt > 0)
                    m_nTaskNotReadCnt--;
            }

            // Claimed tasks leave the list, except daily and couple tasks, which stay so they
            // still show.
            if (item.IfGetAward)
            {
                if (enumTaskType.enumTaskType_Daily != type && enumTaskType.enumTaskType_Couple != type)
                {
                    RemoveTaskItem(type, taskID);
                }
            }
        }

        //获得未读任务数
        public int GetTaskNotReadCnt()
        {
            return m_nTaskNotReadCnt;
        }

        /// <summary>
        /// Unlike the running counter, this recounts from the list: it counts tasks that have
        /// reached their pass value but are not yet Completed, and skips null entries.
        /// </summary>
        public int GetTaskNotReadCnt(enumTaskType type)
        {
            int key = (int)type;

            int notReadCnt = 0;
            if (m_TaskDataList.ContainsKey(key))
            {
                List<CTaskItem> list = m_TaskDataList[key];
                for (int i = 0, icnt = list.Count; i < icnt; ++i)
                {
                    CTaskItem item = list[i];
                    if (item == null) 
                        continue;

                    if (item.IfDone && !item.IfGetAward)
                    {
                        ++ notReadCnt;
                    }
                }
            }

            return notReadCnt;
        }

        //将当前所有页面的状态置为已读
        public void SetTaskReadAll()
        {
            // Only the running counter is reset; the per-type recount is not affected.
            m_nTaskNotReadCnt = 0;
        }

        //获取任务类型数量
        public int GetTaskCount(enumTaskType type)
        {
            int key = (int)type;

            if (!m_TaskDataList.ContainsKey(key))
                return 0;

            return m_TaskDataList[key].Count;
        }

        //按照分类和ID删除对应的项
        public bool RemoveTaskItem(enumTaskType type, int taskID)
        {
            int key = (int)type;

            if (!m_TaskDataList.ContainsKey(key))
                return false;

            List<CTaskItem> list = m_TaskDataList[key];

            // Only the first task with a matching ID is removed.
            for (int i = 0; i < list.Count; ++i)
            {
                if (taskID != list[i].TaskID)
                    continue;

                list.RemoveAt(i);
                list = null;
                return true;
            }

            return false;
        }

        //按照类型和序号查找相应的任务项
        public CTaskItem FindTaskItemByIndex(enumTaskType type, int index)
        {
            int key = (int)type;

            if (!m_TaskDataList.ContainsKey(key))
                return null;

            CTaskItem item = null;
            List<CTaskItem> list = m_TaskDataList[key];
            if (0 <= index && index < list.Count)
            {
                item = list[index];
            }
            list = null;
            return item;
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers act directly on the manager's
        /// lists.
        /// </summary>
        public Dictionary<int, List<CTaskItem>> GetTasks()
        {
            return m_TaskDataList;
        }

        //按照类型查找第一个没有通关或没有领取奖励的任务 return index 
        public int FindFirstUnreadTaskIndex(enumTaskType type)
        {
            // Returns the index of the first task that is not both done and Completed. Returns -1
            // when every task is both, or when the type has no list.
            if (!m_TaskDataList.ContainsKey((int)type))
                return -1;
            List<CTaskItem> list = m_TaskDataList[(int)type];

            for (int i = 0; i < list.Count; ++i)
            {
                if (!list[i].IfDone || !list[i].IfGetAward) return i;
            }

            return -1;
        }

        //按照分类查找对应的项,列表翻页使用
        public CTaskItem FindTaskItem(enumTaskType type, int taskID)
        {
            int key = (int)type;

            if (!m_TaskDataList.ContainsKey(key))
                return null;

            CTaskItem item = null;
            List<CTaskItem> list = m_TaskDataList[key];
            // The first match by ID wins; the result is null if there is none.
            for (int i = 0; i < list.Count; ++i)
            {
                if (taskID != list[i].TaskID)
                    continue;

                item = list[i];
                break;
            }

            list = null;
            return item;
        }

        public int GetActiveMainIndex()
        {
            return m_activeMainIndex;
        }
        public void SetActiveMainIndex(int index)
        {
            m_activeMainIndex = index;
        }

        public int GetLastMainIndex()
        {
            return m_lastMainIndex;
        }

        public void SetLastMainIndex(int index)
        {
            m_lastMainIndex = index;
        }

        public enumTaskType GetCurTaskType()
        {
            return m_curTaskType;
        }
        public void SetCurTaskType(enumTaskType type)
        {
            m_curTaskType = type;
        }

        /// <summary>
        /// Sends the claim command for the given level, sets the waiting flag and starts a
        /// five-second timeout. OnAcceptAwardResult clears the flag if the reply arrives before the
        /// timeout fires.
        /// </summary>
        public void AcceptDailyAward(int awardLevel)
        {
            CDataArray packData = new CDataArray();
            packData.Push((int)CustomClient.CustomClient_GET_VITALITY_AWARD);
            packData.Push(awardLevel);
            packData.Flush();
            m_isWaitingResult = true;
            CTimerManager.GetInstance().CreateTimer(5f, AcceptAwardOverTime, 1);
        }

        public void RequestDailyAwardInfo()
        {
            CDataArray packData = new CDataArray();
            packData.Push((int)CustomClient.CustomClient_GET_VITALITY_DATA);
            packData.Flush();
            m_isWaitingResult = true;

            // Data counts as not ready until FreshDailyAwardInfo or the timeout sets it back.
            m_isDailyAwardReady = false;
            CTimerManager.GetInstance().CreateTimer(5f, RequestDataOverTime, 1);
        }
        public void FreshDailyAwardInfo(CDataArray data)
        {
            m_isWaitingResult = false;
            m_isDailyAwardReady = true;
            m_isNeedFreshAward = true;
            m_isNeedFreshGiftList = true;
            // Reading starts at index 1 with the current activity value, then the entry count,
            // then four values per entry. CTaskDailyAward.Deserial reads each entry and returns
            // the last index it read, so the next entry continues from there.
            int pos = 0;
            m_dailyActiveValue = data.GetInt(++pos, 0);

            int list_num = data.GetInt(++pos, 0);
            // With zero entries the method returns early, and the previous array and level stay as
            // they were.
            if (list_num == 0)
            {
                return; //空数组
            }
            m_dailyAwardArr = new CTaskDailyAward[list_num];
            m_dailyActiveLevel = 0;
            CTaskDailyAward configInfo;
            for (int i = 0; i < list_num; ++i)
            {
                configInfo = new CTaskDailyAward();
                pos = configInfo.Deserial(data, pos);
                // The level becomes that of the last entry, in list order, whose required value
                // the player has reached. For example, activity 35 with entries (level 1, 10),
                // (level 2, 30) and (level 3, 60) gives level 2; activity 5 leaves it at 0.
                if (m_dailyActiveValue >= configInfo.ActiveValue)
                {
                    m_dailyActiveLevel = configInfo.ActiveLevel;
                }
                m_dailyAwardArr[i] = configInfo;
            }
        }

        public void OnAcceptAwardResult(CDataArray data)
        {
            m_isWaitingResult = false;
            // Index 1 holds the error code. A nonzero code shows the hint text keyed by that code,
            // so code 3 looks up Task_Daily_Award_Accept_result_3.
            int errCode = data.GetInt(1, 0);
            if (errCode != 0)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp(string.Format("Task_Daily_Award_Accept_result_{0}", errCode), true);
                return;
            }

            // On success the reward data is requested again after one second.
            CTimerManager.GetInstance().CreateTimer(1f, RequestDailyAwardInfo, 1);
        }

        public void RequestDataOverTime()
        {
            // The claim request shares this waiting flag, so a reply to either request turns this
            // timeout into a no-op.
            if (m_isWaitingResult == false) return;

            m_isWaitingResult = false;
            // Marking the data ready after a timeout lets screens stop waiting even though no data
            // arrived.
            m_isDailyAwardReady = true;
            CMsgManager.GetInstance().PushHintUseTextHelp("Task_Daily_Request_Data_Over_Time", true);
        }

        public void AcceptAwardOverTime()
        {
            if (m_isWaitingResult == false) return;

            m_isWaitingResult = false;
            CMsgManager.GetInstance().PushHintUseTextHelp("Task_Daily_Accept_Award_Over_Time", true);
        }

        public bool IsWaitingDailyData{ get { return m_isWaitingResult; } }
        public bool IsDailyAwardDataReady { get { return m_isDailyAwardReady; } }
        public int CurDailyActiveValue { get { return m_dailyActiveValue; } }
        /// <summary>
        /// Returns the largest required value among the entries, or 0 before any data has arrived.
        /// </summary>
        public int MaxDailyActiveValue
        {
            get
            {
                int maxValue = 0;
                if (null != m_dailyAwardArr)
                {
                    for (int i = 0; i < m_dailyAwardArr.Length; ++i)
                    {
                        if (m_dailyAwardArr[i].ActiveValue > maxValue) maxValue = m_dailyAwardArr[i].ActiveValue;
                    }
                }

                return maxValue;
            }
        }
        public bool GetNeedFresh
        {
            set { m_isNeedFreshAward = value; }
            get { return m_isNeedFreshAward; }
        }
        public bool IsNeedFreshGiftList
        {
            set { m_isNeedFreshGiftList = value; }
            get { return m_isNeedFreshGiftList; }
        }
        public int CurDailyActiveLevel { get { return m_dailyActiveLevel; } }
        public int GetDailyAwardCount()
        {
            if (null == m_dailyAwardArr) return 0;
            return m_dailyAwardArr.Length;
        }
        public CTaskDailyAward GetDailyAwardConfig(int index)
        {
            if (index < 0 || index >= m_dailyAwardArr.Length) return null;
            return m_dailyAwardArr[index];
        }
        public int GetLevelActiveValue(int level)
        {
            // Gives the width of one level's band: its threshold minus the previous level's
            // threshold. With thresholds 10, 30 and 60, level 1 gives 10, level 2 gives 20 and
            // level 3 gives 30. A level outside 1 to count gives -1.
            if (level <= 0 || level > m_dailyAwardArr.Length) return -1;
            int index = level - 1;
            int lastIndex = level - 2;
            int curValue = m_dailyAwardArr[index].ActiveValue;
            int lastValue = lastIndex >= 0 ? m_dailyAwardArr[lastIndex].ActiveValue : 0;
            return curValue - lastValue;
        }

        public int GetLevelDeltaActiveValue(int level, int totalActiveValue)
        {
            // Gives the activity beyond the given level's threshold; level 0 returns the total
            // unchanged. With thresholds 10, 30 and 60 and a total of 45, level 2 gives 45 - 30 =
            // 15.
            if (level < 0 || level > m_dailyAwardArr.Length) return -1;

            if (0 == level) 
                return totalActiveValue;

            return totalActiveValue - m_dailyAwardArr[level-1].ActiveValue;
        }


        public void SetCurrentActiveSelIndex(int _index)
        {
            m_CurrentSelectIndex = _index;
        }

        public int GetCurrentActiveSelIndex()
        {
            return m_CurrentSelectIndex;
        }



        Dictionary<int, List<CTaskItem>> m_TaskDataList;
        int m_nTaskNotReadCnt;
        private int m_CurrentSelectIndex;
        bool m_bIfChanged;

        int m_activeMainIndex;       //当前最新通过的主线任务序号，0表示尚未通关任何主线任务
        int m_lastMainIndex;          //指向奖励页中的最后一个主线任务序号
        enumTaskType m_curTaskType;   //记录当前任务界面中的任务类型
        

        int                  m_dailyActiveValue;    //玩家活跃值
        int                  m_dailyActiveLevel;    //已领取的分级
        CTaskDailyAward[]    m_dailyAwardArr;       //日常任务活跃值领奖配置
        bool                 m_isWaitingResult;     //正在等待结果
        bool                 m_isDailyAwardReady;   //日常任务活跃值领奖数据准备好
        bool                 m_isNeedFreshAward;    //日常任务活跃值领奖需要刷新
        bool                 m_isNeedFreshGiftList; //日常任务活跃值领奖奖品需要刷新

        CTaskManager()
        {
            m_bIfChanged = false;
            m_isWaitingResult = false;
            m_isDailyAwardReady = false;
            m_isNeedFreshAward = false;
            m_isNeedFreshGiftList = false;
            m_dailyAwardArr = null;
            m_dailyActiveValue = 0;
            m_dailyActiveLevel = 0;
            m_nTaskNotReadCnt = 0;
            m_lastMainIndex = -1;
            m_activeMainIndex = 0;
            m_curTaskType = enumTaskType.enumTaskType_None;
            m_CurrentSelectIndex = 0;
            m_TaskDataList = new Dictionary<int, List<CTaskItem>>();
            // Only these four types get a list. The query methods check ContainsKey and return
            // empty results for any other type.
            m_TaskDataList.Add((int)enumTaskType.enumTaskType_Daily, new List<CTaskItem>());
            m_TaskDataList.Add((int)enumTaskType.enumTaskType_Main, new List<CTaskItem>());
            m_TaskDataList.Add((int)enumTaskType.enumTaskType_MarriageDancer, new List<CTaskItem>());
            m_TaskDataList.Add((int)enumTaskType.enumTaskType_Couple, new List<CTaskItem>());
        }

        static CTaskManager s_Instance;
        
    }

}
