// Stand-in for the game's servers: activities, their awards and the daily sign-in (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Activities on offer: id and name; 6 is the daily first win, 9 the sign-in.
    static readonly int[] s_ActivityIDs = { 6, 9 };
    static readonly string[] s_ActivityNames = { "First win", "Sign in" };
    const int FIRST_WIN_GOODS = 10001;
    const int SIGN_GOODS = 30001;

    // Per role: the activities whose award it has taken today, and the days it has signed in.
    Dictionary<long, HashSet<int>> m_Claimed = new Dictionary<long, HashSet<int>>();
    Dictionary<long, List<DateTime>> m_SignDays = new Dictionary<long, List<DateTime>>();

    void RegisterActivities()
    {
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GET_ACTIVITY_LIST] = OnActivityList;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GET_ACTIVITY_DATA] = OnActivityData;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD] = OnActivityAward;
    }

    HashSet<int> Claimed(long userID)
    {
        HashSet<int> set;
        if (!m_Claimed.TryGetValue(userID, out set))
        {
            m_Claimed[userID] = set = new HashSet<int>();
        }
        return set;
    }

    List<DateTime> SignDays(long userID)
    {
        List<DateTime> days;
        if (!m_SignDays.TryGetValue(userID, out days))
        {
            m_SignDays[userID] = days = new List<DateTime>();
        }
        return days;
    }

    /// <summary>
    /// Count, then per activity: id, award type 3 (always shown), valid start and end, display
    /// type 2 (listed), activity type, six start and six end time fields, name, description.
    /// </summary>
    void OnActivityList(CServerLink link, List<object> units)
    {
        DateTime now = DateTime.Now;
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_MSG_GET_ACTIVITY_LIST_ACK, s_ActivityIDs.Length };
        for (int i = 0; i < s_ActivityIDs.Length; ++i)
        {
            reply.AddRange(new object[] { s_ActivityIDs[i], 3, 1, 0, 2, 1 });
            reply.AddRange(new object[] { now.Year, now.Month, now.Day, 0, 0, 0 });
            reply.AddRange(new object[] { now.Year, now.Month, now.Day, 23, 59, 59 });
            reply.Add(s_ActivityNames[i]);
            reply.Add(s_ActivityNames[i]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// First win: id, award state (1 may take, 0 taken), a spare field, goods, count, days valid.
    /// Sign-in: id, 1 if signed today else 0, days signed, award count, then goods, count, days.
    /// </summary>
    void OnActivityData(CServerLink link, List<object> units)
    {
        int id = units.Count > 1 && units[1] is int ? (int)units[1] : 0;
        int ack = (int)CustomServer.CustomServer_MSG_GET_ACTIVITY_DATA_ACK;
        if (6 == id)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(ack, id, Claimed(link.UserID).Contains(id) ? 0 : 1, 0, FIRST_WIN_GOODS, 1, 7));
        }
        else if (9 == id)
        {
            List<DateTime> days = SignDays(link.UserID);
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(ack, id, days.Contains(DateTime.Today) ? 1 : 0, days.Count, 1, SIGN_GOODS, 1, 7));
        }
    }

    /// <summary>
    /// Id, result (1 given, 0 refused), new state. An award is given once: a second claim the
    /// same day is refused.
    /// </summary>
    void OnActivityAward(CServerLink link, List<object> units)
    {
        int id = units.Count > 1 && units[1] is int ? (int)units[1] : 0;
        bool bGiven = false;
        if (6 == id)
        {
            bGiven = Claimed(link.UserID).Add(id);
        }
        else if (9 == id && !SignDays(link.UserID).Contains(DateTime.Today))
        {
            SignDays(link.UserID).Add(DateTime.Today);
            bGiven = true;
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_MSG_RECEIVE_ACTIVITY_AWARD_ACK, id, bGiven ? 1 : 0, 0));
    }
}
