/*
 * Holds one task's type, ID, target, progress, state and display data, and can send the claim
 * request for it. Completion is worked out by comparing current progress with the pass value.
 * Claimed status comes only from the state the server reports. CTaskManager keeps these objects in
 * its per-type lists and copies progress and state between them with SetState.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;


namespace ZaldaDor.Logic
{
    public class CTaskItem
    {
        public CTaskItem() { Init(); }
        /// <summary>
        /// Init runs first, so every other field starts at its default before the three given
        /// values are set.
        /// </summary>
        public CTaskItem(int taskID, enumTaskType type, int passValue) { Init(); m_TaskID = taskID; m_TaskType = type; m_PassValue = passValue; }

        public enumTaskType TaskType { get { return m_TaskType; } set { m_TaskType = value; } }
        public int TaskID { get { return m_TaskID; } set { m_TaskID = value; } }
        public int PassValue { get { return m_PassValue; } set { m_PassValue = value; } }
        public int CurValue { get { return m_CurValue; } set { m_CurValue = value; } }
        public enumTaskState TaskState { get { return m_TaskState; } set { m_TaskState = value; } }
        public int ShowOrder { get { return m_ShowOrder; } set { m_ShowOrder = value; } }
        public int GoID { get { return m_GoID; } set { m_GoID = value; } }
        public int ActiveValue { get { return m_ActiveValue; } set { m_ActiveValue = value; } }
        public int ReplacedTaskID { get { return m_ReplacedTaskID; } set { m_ReplacedTaskID = value; } }

        public void SetState(int curValue, enumTaskState state) { m_CurValue = curValue; m_TaskState = state; }

        /// <summary>
        /// A task is done once the current value reaches the pass value: with pass 5, a current
        /// value of 5 or 6 is done and 4 is not. With the default pass value of 0, a task counts as
        /// done at once.
        /// </summary>
        public bool IfDone
        {
            get
            {
                if (m_PassValue > m_CurValue) return false;
                return true;
            }
        }

        /// <summary>
        /// True only in the Completed state, whatever the progress.
        /// </summary>
        public bool IfGetAward
        {
            get
            {
                if (enumTaskState.enumTaskState_Completed != m_TaskState) return false;
                return true;
            }
        }

        //各种获取数值的函数
        public enumTaskState GetState() { return m_TaskState; }
        public int GetPassValue() { return m_PassValue; }
        public int GetCurValue() { return m_CurValue; }


        public bool DoGetAward(int selectId)
        {
            // An unfinished task sends nothing and returns false. Otherwise the claim command,
            // task ID and chosen reward ID are pushed in that order and flushed, and true is
            // returned without waiting for a reply.
            if (!IfDone) return false;

            CDataArray packedData = new CDataArray();
            packedData.Push((int)CustomClient.CustomClient_QUERY_TASK_AWARD);
            packedData.Push(m_TaskID);
            packedData.Push(selectId);
            packedData.Flush();

            return true;
        }

        void Init()
        {
            m_TaskType = enumTaskType.enumTaskType_None;
            m_TaskID = 0;
            m_PassValue = 0;
            m_CurValue = 0;
            m_TaskState = enumTaskState.enumTaskState_None;
            m_ShowOrder = 0;
            m_GoID = 0;
            m_ActiveValue = 0;
        }

        enumTaskType m_TaskType;      //任务类型
        int m_TaskID;                 //任务ID
        int m_PassValue;              //通关要求
        int m_CurValue;               //当前值
        enumTaskState m_TaskState;    //当前的状态
        int m_ShowOrder;              //显示的顺序
        int m_GoID;                   //去的ID
        int m_ActiveValue;            //完成后提供的活跃度
        int m_ReplacedTaskID;         //此项任务替换掉的任务
    }

}
