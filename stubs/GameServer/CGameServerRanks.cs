// Stand-in for the game's servers: the top lists and their rewards, the fruit machine's big winners
// (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    const int TOP_LEVEL = 1, TOP_GUILD = 9, TOP_GUILD_WEEK = 12, TOP_LOVERS = 13, TOP_LISTS = 15;
    // Every list's rewards: first and last rank, then an item (config id, count, days).
    static readonly int[][] s_TopRewards = { new int[] { 1, 3, 30001, 3, 7 }, new int[] { 4, 10, 30001, 1, 7 } };

    void RegisterRanks()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_TOPLIST_INFO] = OnTopList;
        m_CustomHandlers[(int)CustomClient.CustomClient_Get_Reward_List_From_Server] = OnTopRewards;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_FRUIT_GET_LUCKY_WINNER_LIST] = OnBigWinners;
    }

    // The fruit machine's winning draws: name, time, result, gold won, score won.
    List<object[]> m_FruitWins = new List<object[]>();

    /// <summary>
    /// Answer: the count and 0 (not read), the fields of a winner (6), then the ten biggest wins
    /// by gold: rank (from 0), name, time, result, gold, score.
    /// </summary>
    void OnBigWinners(CServerLink link, List<object> units)
    {
        List<object[]> wins = new List<object[]>(m_FruitWins);
        wins.Sort((a, b) => ((int)b[3]).CompareTo((int)a[3]));
        wins = wins.GetRange(0, System.Math.Min(10, wins.Count));
        List<object> reply = new List<object> { (int)CustomServer.CustomSERVER_FRUIT_SEND_LUCKY_WINNER_LIST, wins.Count, 0, 6 };
        for (int i = 0; i < wins.Count; ++i)
        {
            reply.Add(i);
            reply.AddRange(wins[i]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: list (type + 1), version. Answer: the list, version 1 (the whole list), the
    /// asker's rank (0 none), count, then each role: rank, id, name, photo, sex, vip, value,
    /// guild, guild name, member level, head box. Roles rank by value (the level on the level list,
    /// else 0), then in the order they came; guild and couple lists are empty here.
    /// </summary>
    void OnTopList(CServerLink link, List<object> units)
    {
        int type = (int)units[1];
        List<CAccount> roles = TOP_GUILD == type || TOP_GUILD_WEEK == type || TOP_LOVERS == type ? new List<CAccount>()
            : new List<CAccount>(m_Accounts.Values).FindAll(x => null != x.Name);
        roles.Sort((a, b) => TOP_LEVEL == type && a.Level != b.Level ? b.Level.CompareTo(a.Level) : a.UserID.CompareTo(b.UserID));
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_TOPLIST_INFORMATION, type, 1,
            roles.FindIndex(x => x.UserID == link.UserID) + 1, roles.Count };
        for (int i = 0; i < roles.Count; ++i)
        {
            reply.AddRange(new object[] { i + 1, roles[i].UserID, roles[i].Name, 0L, (int)roles[i].Sex, 0, TOP_LEVEL == type ? (long)roles[i].Level : 0L, 0, "", 0, -1 });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Answer: the count of lists, then each list (type + 1), its rewards (first rank, last rank,
    /// item count, then config id, count, days each) and its titles (none).
    /// </summary>
    void OnTopRewards(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Get_Reward_List, TOP_LISTS };
        for (int type = 1; type <= TOP_LISTS; ++type)
        {
            reply.Add(type);
            reply.Add(s_TopRewards.Length);
            foreach (int[] r in s_TopRewards)
            {
                reply.AddRange(new object[] { r[0], r[1], 1, r[2], r[3], r[4] });
            }
            reply.Add(0);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }
}
