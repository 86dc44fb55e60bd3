using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Task and daily activity replies, handed to CTaskManager.
    /// </summary>
    public static class CCustomMsgProcTask
    {
        // One task: id, type, pass value, current value, state, show order, go-to id, activity
        // value, the id of the task it replaces, then its awards: a count, then id, validity,
        // count and choosable (1) each.
        static int ReadTask(CDataArray msg, int pos)
        {
            CTaskItem item = new CTaskItem(msg.GetInt(++pos, 0), (enumTaskType)msg.GetInt(++pos, 0), msg.GetInt(++pos, 0));
            int curValue = msg.GetInt(++pos, 0);
            item.SetState(curValue, (enumTaskState)msg.GetInt(++pos, 0));
            item.ShowOrder = msg.GetInt(++pos, 0);
            item.GoID = msg.GetInt(++pos, 0);
            item.ActiveValue = msg.GetInt(++pos, 0);
            item.ReplacedTaskID = msg.GetInt(++pos, 0);
            for (int n = msg.GetInt(++pos, 0); n > 0; --n)
            {
                CTaskAwardUnit unit = new CTaskAwardUnit();
                unit.AwardID = msg.GetInt(++pos, 0);
                unit.Validation = msg.GetInt(++pos, 0);
                unit.Count = msg.GetInt(++pos, 0);
                unit.IsChoosable = 1 == msg.GetInt(++pos, 0);
                CTaskCommonAward.GetInstance().Add(item.TaskID, unit);
            }
            CTaskManager.GetInstance().FreshTask(item);
            return pos;
        }

        /// <summary>
        /// The whole list replaces the tasks held: a count, then each task.
        /// </summary>
        public static void OnFreshTaskList(CDataArray msg)
        {
            CTaskManager.GetInstance().ClearAll();
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                pos = ReadTask(msg, pos);
            }
        }

        public static void OnFreshTaskItem(CDataArray msg)
        {
            ReadTask(msg, 0);
        }

        public static void OnFreshDailyActiveData(CDataArray msg)
        {
            CTaskManager.GetInstance().FreshDailyAwardInfo(msg);
        }

        public static void OnAcceptAwardResult(CDataArray msg)
        {
            CTaskManager.GetInstance().OnAcceptAwardResult(msg);
        }
    }
}
