// Stand-in for the game's servers: the lottery wheel and the achievements (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // The wheel's prizes, slot by slot: goods, count, name.
    static readonly int[] s_PrizeGoods = { 10001, 30001, 10002, 10700001 };
    static readonly int[] s_PrizeCounts = { 2, 1, 1, 1 };
    static readonly string[] s_PrizeNames = { "Small Horn", "Rose", "Double Experience Card", "Blue Coat" };

    // Achievements: id, group, steps to complete.
    static readonly int[] s_AchIDs = { 1001, 1002 };
    static readonly int[] s_AchGroups = { 1, 2 };
    static readonly int[] s_AchSteps = { 1, 10 };
    const int ACH_AWARD_GOODS = 30001;

    // Per role: the wheel slots drawn since the last reset; the achievements' steps and awards taken.
    Dictionary<long, List<int>> m_DrawnSlots = new Dictionary<long, List<int>>();
    Dictionary<long, int[]> m_AchSteps = new Dictionary<long, int[]>();
    Dictionary<long, HashSet<int>> m_AchTaken = new Dictionary<long, HashSet<int>>();
    // Who won what, latest first: sex, vip, player, prize.
    List<object[]> m_LotteryLog = new List<object[]>();

    void RegisterRewards()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_OPEN_LOTTERY_UI] = OnLotteryWheel;
        m_CustomHandlers[(int)CustomClient.CustomClient_BEGEN_LOTTERY] = OnLotteryDraw;
        m_CustomHandlers[(int)CustomClient.CustomClient_RESET_AWARD_LIST] = OnLotteryReset;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUSET_LOTTERY_AWARD_GET_INFO] = OnLotteryLog;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_ACHIEVEMENT] = OnAchievementList;
        m_CustomHandlers[(int)CustomClient.CustomClient_RECV_ACHIEVEMENT_AWARD] = OnAchievementAward;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_ACHIEVEMENT_DATA] = OnAchievementData;
    }

    List<int> DrawnSlots(long userID)
    {
        return PerRole(m_DrawnSlots, userID);
    }

    /// <summary>
    /// Wheel: last slot drawn (one-based, 0 for none), level changed, level, draws made, the slots
    /// drawn as "1|2", seconds to the reset, then the prizes: slot, goods, count.
    /// </summary>
    void OnLotteryWheel(CServerLink link, List<object> units)
    {
        List<int> slots = DrawnSlots(link.UserID);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_OPEN_LOTTERY_UI,
            slots.Count > 0 ? slots[slots.Count - 1] : 0, 0, 1, slots.Count, string.Join("|", slots), 3600, s_PrizeGoods.Length };
        for (int i = 0; i < s_PrizeGoods.Length; ++i)
        {
            reply.AddRange(new object[] { i + 1, s_PrizeGoods[i], s_PrizeCounts[i] });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Draws the first slot not drawn since the reset and logs the win. Result: slot (zero-based),
    /// goods, draws made; all -1 when every slot is drawn.
    /// </summary>
    void OnLotteryDraw(CServerLink link, List<object> units)
    {
        List<int> slots = DrawnSlots(link.UserID);
        int slot = 1;
        while (slots.Contains(slot))
        {
            ++slot;
        }
        int ack = (int)CustomServer.CustomServer_LOTTERY_RESULT;
        if (slot > s_PrizeGoods.Length)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(ack, -1, -1, -1));
            return;
        }
        slots.Add(slot);
        CAccount acc = FindUser(link.UserID);
        m_LotteryLog.Insert(0, new object[] { null != acc ? (int)acc.Sex : 0, 0, null != acc ? acc.Name ?? "" : "", s_PrizeNames[slot - 1] });
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(ack, slot - 1, s_PrizeGoods[slot - 1], slots.Count));
    }

    void OnLotteryReset(CServerLink link, List<object> units)
    {
        DrawnSlots(link.UserID).Clear();
        OnLotteryWheel(link, units);
    }

    /// <summary>
    /// The log: count, then sex, vip, player, prize for each win.
    /// </summary>
    void OnLotteryLog(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_LOTTERY_AWARD_GET_INFO, m_LotteryLog.Count };
        foreach (object[] entry in m_LotteryLog)
        {
            reply.AddRange(entry);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// A new role has taken one step of each achievement.
    /// </summary>
    int[] AchSteps(long userID)
    {
        int[] steps;
        if (!m_AchSteps.TryGetValue(userID, out steps))
        {
            m_AchSteps[userID] = steps = new int[s_AchIDs.Length];
            for (int i = 0; i < steps.Length; ++i)
            {
                steps[i] = 1;
            }
            m_AchTaken[userID] = new HashSet<int>();
        }
        return steps;
    }

    /// <summary>
    /// Role, count, then id, group, completed, award taken for each achievement.
    /// </summary>
    void OnAchievementList(CServerLink link, List<object> units)
    {
        long userID = units.Count > 1 && units[1] is long ? (long)units[1] : link.UserID;
        int[] steps = AchSteps(userID);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_GET_ACHIEVEMENT_ACK, userID, s_AchIDs.Length };
        for (int i = 0; i < s_AchIDs.Length; ++i)
        {
            reply.AddRange(new object[] { s_AchIDs[i], s_AchGroups[i], steps[i] >= s_AchSteps[i] ? 1 : 0, m_AchTaken[userID].Contains(s_AchIDs[i]) ? 1 : 0 });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Id, steps taken, steps needed, award taken, title, then one award: goods, count, days.
    /// </summary>
    void OnAchievementData(CServerLink link, List<object> units)
    {
        int i = System.Array.IndexOf(s_AchIDs, units.Count > 1 && units[1] is int ? (int)units[1] : 0);
        if (i < 0)
        {
            return;
        }
        int[] steps = AchSteps(link.UserID);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GET_ACHIEVEMENT_DATA_ACK,
            s_AchIDs[i], steps[i], s_AchSteps[i], m_AchTaken[link.UserID].Contains(s_AchIDs[i]) ? 1 : 0, 0, 1, ACH_AWARD_GOODS, 1, 0));
    }

    /// <summary>
    /// The award of a completed achievement is paid into the bag once, with the item notice. Answer: id, steps, completed, taken.
    /// </summary>
    void OnAchievementAward(CServerLink link, List<object> units)
    {
        int i = System.Array.IndexOf(s_AchIDs, units.Count > 1 && units[1] is int ? (int)units[1] : 0);
        if (i < 0)
        {
            return;
        }
        int[] steps = AchSteps(link.UserID);
        bool bComp = steps[i] >= s_AchSteps[i];
        if (bComp && m_AchTaken[link.UserID].Add(s_AchIDs[i]))
        {
            AddToBag(link.UserID, ACH_AWARD_GOODS, 1);
            SendItem(link, ACH_AWARD_GOODS);
            SendItemNotice(link, ACH_AWARD_GOODS, 1);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_UPDATE_COND_ACK,
            s_AchIDs[i], steps[i], bComp ? 1 : 0, m_AchTaken[link.UserID].Contains(s_AchIDs[i]) ? 1 : 0));
    }
}
