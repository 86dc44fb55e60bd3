// Stand-in for the game's servers: the fruit machine's history and score ranking (see CGameServer).
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // One run of the fruit machine: who, when, the bets on the eight fruits, the line won (as a bit),
    // gold and score won.
    class CFruitRun
    {
        public long UserID;
        public DateTime Time = DateTime.Now;
        public int[] Bets;
        public int Result, Won, Score;

        public CFruitRun(long userID, List<object> request, int result, int won, int score)
        {
            UserID = userID;
            Bets = Enumerable.Range(1, 8).Select(i => Arg(request, i)).ToArray();
            Result = result;
            Won = won;
            Score = score;
        }
    }

    List<CFruitRun> m_FruitRuns = new List<CFruitRun>();

    void RegisterFruit()
    {
        m_CustomHandlers[(int)CustomClient.CUSTOMCLIENT_FRUIT_REQUEST_HISTORY_ALL] = OnFruitHistory;
        m_CustomHandlers[(int)CustomClient.CUSTOMCLIENT_FRUIT_REQUEST_HISTORY_SELF] = OnFruitHistory;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_FRUIT_GET_TOPLIST_OF_SCORE] = OnFruitRanking;
    }

    /// <summary>
    /// Every role's runs (id, time, line) or the asking role's (id, time, eight bets, line, gold,
    /// score): reserved, count, fields per run, the runs.
    /// </summary>
    void OnFruitHistory(CServerLink link, List<object> units)
    {
        bool bAll = (int)units[0] == (int)CustomClient.CUSTOMCLIENT_FRUIT_REQUEST_HISTORY_ALL;
        List<object> reply = new List<object> { (int)(bAll ? CustomServer.CustomServer_FRUIT_RESPONSE_HISTORY_ALL : CustomServer.CustomServer_FRUIT_RESPONSE_HISTORY_SELF), 0, 0, bAll ? 3 : 13 };
        for (int i = 0; i < m_FruitRuns.Count; ++i)
        {
            CFruitRun run = m_FruitRuns[i];
            if (!bAll && run.UserID != link.UserID)
            {
                continue;
            }
            reply[2] = (int)reply[2] + 1;
            reply.Add(i + 1);
            reply.Add(run.Time.ToString("yyyy-MM-dd HH:mm:ss"));
            if (!bAll)
            {
                reply.AddRange(run.Bets.Cast<object>());
            }
            reply.Add(run.Result);
            if (!bAll)
            {
                reply.Add(run.Won);
                reply.Add(run.Score);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// The roles by the score their runs won today (0), yesterday (1) or ever (2): the board, count,
    /// fields per role, then rank, user id, head id, sex, name, score, head box.
    /// </summary>
    void OnFruitRanking(CServerLink link, List<object> units)
    {
        int board = Arg(units, 1);
        DateTime day = DateTime.Now.Date.AddDays(-board);
        List<object> reply = new List<object> { (int)CustomServer.CustomSERVER_CUSTOMMSG_FRUIT_SEND_TOPLIST_OF_SCORE, board, 0, 7 };
        foreach (var role in m_FruitRuns.Where(r => 2 == board || r.Time.Date == day).GroupBy(r => r.UserID)
            .Select(g => new { Acc = FindUser(g.Key), Score = (long)g.Sum(r => r.Score) }).OrderByDescending(r => r.Score))
        {
            reply[2] = (int)reply[2] + 1;
            reply.AddRange(new object[] { (int)reply[2], role.Acc.UserID, HeadPhoto(role.Acc.UserID), (int)role.Acc.Sex, role.Acc.Name, role.Score, 0 });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }
}
