// Stand-in for the game's servers: the top lists and their rewards, the fruit machine's big winners
// (see CGameServer).
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    const int TOP_LEVEL = 1, TOP_FASHION = 2, TOP_CHARM = 3, TOP_CONSUME = 5, TOP_SCORE = 6, TOP_FANS = 8, TOP_GUILD = 9,
        TOP_CONSUME_WEEK = 11, TOP_GUILD_WEEK = 12, TOP_LOVERS = 13, TOP_HORN = 14, TOP_LISTS = 15;
    // Every list's rewards: first and last rank, then the items (config id, count, days each); the top
    // three's five take two pages of the reward row.
    static readonly int[][] s_TopRewards = { new int[] { 1, 3, 30001, 3, 7, 10001, 3, 7, 30005, 3, 7, 30006, 3, 7, 30007, 1, 7 }, new int[] { 4, 10, 30001, 1, 7 } };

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
    /// asker's rank (0 none), count, then each entry. A role's: rank, id, name, photo, sex, vip,
    /// value, guild, guild name, member level, head box; roles rank by value (TopValue), then in the
    /// order they came. The guild lists' entries hold the guild level (1, as every guild here) before
    /// the head box: the guilds by their members' contribution (each led by its founder), and the
    /// week's by the members' own. The couples' (in the order they were formed): rank, couple,
    /// intimacy (0: none is kept here), then each lover's id, name, photo, sex, vip, member level.
    /// </summary>
    void OnTopList(CServerLink link, List<object> units)
    {
        int type = (int)units[1];
        List<object[]> rows = TOP_LOVERS == type ? TopCouples() : TOP_GUILD == type || TOP_GUILD_WEEK == type ? TopGuilds(TOP_GUILD == type) : TopRoles(type);
        int mine = rows.FindIndex(x => Array.IndexOf(x, link.UserID) >= 0 || TOP_GUILD == type && OwnGuild(link.UserID)?.ID == (int)x[6]) + 1;
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_TOPLIST_INFORMATION, type, 1, mine, rows.Count };
        for (int i = 0; i < rows.Count; ++i)
        {
            reply.Add(i + 1);
            reply.AddRange(rows[i]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    List<object[]> TopRoles(int type)
    {
        List<CAccount> roles = m_Accounts.Values.Where(x => null != x.Name).OrderByDescending(x => TopValue(x, type)).ThenBy(x => x.UserID).ToList();
        return roles.ConvertAll(x => new object[] { x.UserID, x.Name, HeadPhoto(x.UserID), (int)x.Sex, 0, TopValue(x, type), 0, "", 0, -1 });
    }

    // A role's value on a list, a week's list as its total's (both counted from the stand-in's start): its experience (the row
    // works out the level from it), the fashion of the clothes it wears, gifts received, diamonds spent, its songs' scores,
    // followers, speaker and horn lines sent; recharge
    // none (nothing is paid), nor the music and wins lists (the client's window asks for neither).
    long TopValue(CAccount acc, int type)
    {
        lock (this)
        {
            return type switch
            {
                TOP_LEVEL => acc.Experience,
                TOP_FASHION => Fashion(acc.UserID),
                TOP_CHARM => acc.Charm,
                TOP_CONSUME or TOP_CONSUME_WEEK => acc.Spent,
                TOP_SCORE => acc.Score,
                TOP_FANS => m_Accounts.Values.Count(x => Follows(x.UserID, acc.UserID)),
                TOP_HORN => acc.Horns,
                _ => 0L,
            };
        }
    }

    List<object[]> TopGuilds(bool total)
    {
        List<object[]> rows = new List<object[]>();
        lock (m_Guilds)
        {
            DropDissolvedGuilds();
            foreach (CGuildState g in m_Guilds)
            {
                foreach (long id in total ? g.Members.GetRange(0, Math.Min(1, g.Members.Count)) : g.Members)
                {
                    CAccount acc = FindUser(id);
                    rows.Add(new object[] { id, acc.Name ?? "", HeadPhoto(id), (int)acc.Sex, 0, (long)(total ? g.Members.ConvertAll(Contribution).Sum() : Contribution(id)), g.ID, g.Name, 0, 1, -1 });
                }
            }
        }
        rows.Sort((a, b) => ((long)b[5]).CompareTo((long)a[5]));
        return rows;
    }

    List<object[]> TopCouples()
    {
        List<object[]> rows = new List<object[]>();
        foreach (KeyValuePair<long, long> pair in m_Lovers)
        {
            CAccount a = FindUser(pair.Key), b = FindUser(pair.Value);
            if (pair.Key < pair.Value)
            {
                rows.Add(new object[] { a.UserID, 0, a.UserID, a.Name ?? "", HeadPhoto(a.UserID), (int)a.Sex, 0, 0, b.UserID, b.Name ?? "", HeadPhoto(b.UserID), (int)b.Sex, 0, 0 });
            }
        }
        return rows;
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
                reply.AddRange(new object[] { r[0], r[1], (r.Length - 2) / 3 });
                reply.AddRange(r.Skip(2).Cast<object>());
            }
            reply.Add(0);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }
}
