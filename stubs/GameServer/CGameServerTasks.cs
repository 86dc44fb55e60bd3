// Stand-in for the game's servers: the role's tasks and the daily activity awards (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Tasks: id, type (1 main, 2 daily), steps to finish, activity value it gives, award goods and count,
    // where to go to do it (CTaskNavigator: 1 a quick join of a room, 2 the shop).
    static readonly int[][] s_Tasks = { new int[] { 101, 2, 1, 20, 10001, 1, 1 }, new int[] { 102, 1, 1, 0, 10700001, 1, 2 } };
    const int TASK_DANCE = 101, TASK_BUY = 102;
    // Goods of a task's award of which the role chooses one (goods, count): the main task's Small Horn or two Roses.
    static readonly Dictionary<int, int[][]> s_TaskChoices = new Dictionary<int, int[][]>
    {
        { TASK_BUY, new int[][] { new int[] { 10001, 1 }, new int[] { 30001, 2 } } }
    };
    const int TASK_DONE = 1, TASK_NOT_DONE = 2;
    const int TASK_AWARDED = 3;
    // Daily activity tiers: level, activity value needed, gift.
    static readonly int[] s_ActiveNeeds = { 20, 50 };
    static readonly string[] s_ActiveGifts = { "30001", "30002" };

    // Per role and task: steps taken and whether the award was taken; activity tiers taken.
    Dictionary<long, Dictionary<int, int[]>> m_TaskStates = new Dictionary<long, Dictionary<int, int[]>>();
    Dictionary<long, HashSet<int>> m_ActiveTaken = new Dictionary<long, HashSet<int>>();

    void RegisterTasks()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_QUERY_TASK_AWARD] = OnTaskAward;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_VITALITY_DATA] = OnActiveData;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_VITALITY_AWARD] = OnActiveAward;
    }

    int[] TaskState(long userID, int taskID)
    {
        Dictionary<int, int[]> states;
        if (!m_TaskStates.TryGetValue(userID, out states))
        {
            m_TaskStates[userID] = states = new Dictionary<int, int[]>();
            m_ActiveTaken[userID] = new HashSet<int>();
        }
        int[] state;
        if (!states.TryGetValue(taskID, out state))
        {
            states[taskID] = state = new int[] { 0, TASK_NOT_DONE };
        }
        return state;
    }

    /// <summary>
    /// A task: id, type, steps needed, steps taken, state (1 done, its award waiting, 2 not done,
    /// 3 awarded), order, where to go, activity value, task it replaces, award count, then each
    /// award: goods, validity, count, choosable (0 the task's own, 1 the goods to choose from).
    /// </summary>
    object[] TaskUnits(long userID, int[] task)
    {
        int[] state = TaskState(userID, task[0]);
        int shown = TASK_AWARDED == state[1] ? TASK_AWARDED : state[0] >= task[2] ? TASK_DONE : TASK_NOT_DONE;
        int[][] choices = s_TaskChoices.GetValueOrDefault(task[0], new int[0][]);
        List<object> units = new List<object> { task[0], task[1], task[2], state[0], shown, 0, task[6], task[3], 0, 1 + choices.Length, task[4], 0, task[5], 0 };
        foreach (int[] choice in choices)
        {
            units.AddRange(new object[] { choice[0], 0, choice[1], 1 });
        }
        return units.ToArray();
    }

    /// <summary>
    /// Count, then each task as TaskUnits writes it.
    /// </summary>
    void SendTasks(CServerLink link)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_TASK_LIST, s_Tasks.Length };
        foreach (int[] task in s_Tasks)
        {
            reply.AddRange(TaskUnits(link.UserID, task));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    void AdvanceTask(CServerLink link, int taskID)
    {
        int[] task = System.Array.Find(s_Tasks, t => t[0] == taskID);
        int[] state = TaskState(link.UserID, taskID);
        if (state[0] < task[2])
        {
            ++state[0];
            List<object> reply = new List<object> { (int)CustomServer.CustomServer_TASK_ITEM_FRESH };
            reply.AddRange(TaskUnits(link.UserID, task));
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
        }
    }

    /// <summary>
    /// Request: task, chosen award. A finished task not yet awarded gets its award into the bag, and
    /// the chosen goods where it has goods to choose from (without one of them it is refused);
    /// the task is sent back as it is now.
    /// </summary>
    void OnTaskAward(CServerLink link, List<object> units)
    {
        int[] task = System.Array.Find(s_Tasks, t => t[0] == Arg(units, 1));
        if (null == task)
        {
            return;
        }
        int[] state = TaskState(link.UserID, task[0]);
        int[][] choices = s_TaskChoices.GetValueOrDefault(task[0], new int[0][]);
        int[] chosen = System.Array.Find(choices, c => c[0] == Arg(units, 2));
        if (state[0] >= task[2] && TASK_AWARDED != state[1] && (0 == choices.Length || null != chosen))
        {
            state[1] = TASK_AWARDED;
            AddToBag(link.UserID, task[4], task[5]);
            SendItem(link, task[4]);
            if (null != chosen)
            {
                AddToBag(link.UserID, chosen[0], chosen[1]);
                SendItem(link, chosen[0]);
            }
        }
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_TASK_ITEM_FRESH };
        reply.AddRange(TaskUnits(link.UserID, task));
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Activity value of the awarded tasks, tier count, then level, value needed, taken (1) and
    /// gift for each tier.
    /// </summary>
    void OnActiveData(CServerLink link, List<object> units)
    {
        int value = 0;
        foreach (int[] task in s_Tasks)
        {
            value += TASK_AWARDED == TaskState(link.UserID, task[0])[1] ? task[3] : 0;
        }
        List<object> reply = new List<object> { (int)CustomServer.CutomServer_GET_VITALITY_DATA_ACK, value, s_ActiveNeeds.Length };
        for (int i = 0; i < s_ActiveNeeds.Length; ++i)
        {
            reply.AddRange(new object[] { i + 1, s_ActiveNeeds[i], m_ActiveTaken[link.UserID].Contains(i + 1) ? 1 : 0, s_ActiveGifts[i] });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: tier level; a tier given pays its gift into the bag. Answer: 0 given, 1 not reached or already taken.
    /// </summary>
    void OnActiveAward(CServerLink link, List<object> units)
    {
        int level = Arg(units, 1);
        int value = 0;
        foreach (int[] task in s_Tasks)
        {
            value += TASK_AWARDED == TaskState(link.UserID, task[0])[1] ? task[3] : 0;
        }
        bool bGiven = level >= 1 && level <= s_ActiveNeeds.Length && value >= s_ActiveNeeds[level - 1] && m_ActiveTaken[link.UserID].Add(level);
        if (bGiven)
        {
            PayGiftBag(link, s_ActiveGifts[level - 1]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CutomServer_GET_VITALITY_AWARD_ACK, bGiven ? 0 : 1));
    }
}
