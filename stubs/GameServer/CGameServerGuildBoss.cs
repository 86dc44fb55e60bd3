// Stand-in for the game's servers: the guild challenge's bosses, which every guild fights (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;

public partial class CGameServer
{
    // The bosses (numbered from 1, as text/challengeBoss's guildPassID): guild level needed, ratification that clears it,
    // its stage (text/PVE/pveGuildStage), its model. Every guild here is level 1, so the second stays locked.
    static readonly int[][] s_GuildBosses = { new[] { 1, 20, 1, 1 }, new[] { 2, 40, 2, 2 } };
    const int GUILD_LEVEL = 1;
    // A role's tries at a boss, the tries it may buy on top and their price in diamonds.
    const int BOSS_TRIES = 1, BOSS_BUYS = 2, BOSS_TRY_PRICE = 20;
    // The prizes the boss's help lists (config id, count, days valid, sex needed): the boss's, a member's, and each rank
    // range's (first, last (999: the rest), goods); the stand-in pays none (no message asks for them).
    static readonly object[] s_BossPrize = { 30001, 5, 0, 0 }, s_PersonalPrize = { 30001, 1, 0, 0 };
    static readonly object[][] s_RankPrizes = { new object[] { 1, 1, 10700001, 1, 0, 0, 30001, 10, 0, 0 },
        new object[] { 2, 3, 30001, 5, 0, 0 }, new object[] { 4, 999, 30001, 2, 0, 0 } };
    // Per guild: each boss's ratification; per role: each boss's tries used, tries bought and the role's ratification.
    Dictionary<int, int[]> m_BossRatification = new Dictionary<int, int[]>();
    Dictionary<long, int[][]> m_BossTries = new Dictionary<long, int[][]>();

    void RegisterGuildBosses()
    {
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GET_GUILD_ELITE_INFO] = OnGuildBoss;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_CHALLENGEBOSS_START] = OnGuildBossStart;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GUILDELITE_RATIFICATION] = OnGuildBossRatification;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_BUY_GUILD_CHALLENGE_COUNT] = OnGuildBossBuy;
    }

    // The role's tries used and bought, and its ratification, at the boss (its index).
    int[] BossTries(long userID, int boss)
    {
        int[][] tries;
        if (!m_BossTries.TryGetValue(userID, out tries))
        {
            m_BossTries[userID] = tries = Array.ConvertAll(s_GuildBosses, b => new int[3]);
        }
        return tries[boss];
    }

    // The guild's ratification of each boss.
    int[] BossRatification(CGuildState g)
    {
        int[] rat;
        if (!m_BossRatification.TryGetValue(g.ID, out rat))
        {
            m_BossRatification[g.ID] = rat = new int[s_GuildBosses.Length];
        }
        return rat;
    }

    // The index of the boss that the request's unit names (by its number; 0 the first when bFirst), or -1.
    static int GuildBoss(List<object> units, int index, bool bFirst = false)
    {
        int boss = Arg(units, index);
        return bFirst && 0 == boss ? 0 : boss >= 1 && boss <= s_GuildBosses.Length ? boss - 1 : -1;
    }

    /// <summary>
    /// Request: guild, boss (0: the first). Answer: boss, tries used, buys left, a try's price, guild level, the guild's
    /// ratification, what clears it, model, tries, guild level needed, 0, the boss's prizes (count, then config id, count,
    /// days, sex each), 0, 0, 0, a member's prizes (likewise), rank ranges (count, then first, last, 0 and prizes each), the
    /// members who danced it by ratification (count, then id, name, ratification each), and the asker's place among them
    /// (0: none), which the client takes as its rank.
    /// </summary>
    void OnGuildBoss(CServerLink link, List<object> units)
    {
        int boss = GuildBoss(units, 2, true);
        CGuildState g = OwnGuild(link.UserID);
        if (0 > boss || null == g)
        {
            return;
        }
        int[] b = s_GuildBosses[boss], mine = BossTries(link.UserID, boss);
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_GET_GUILD_ELITE_INFO_ACK, boss + 1, mine[0], BOSS_BUYS - mine[1],
            BOSS_TRY_PRICE, GUILD_LEVEL, BossRatification(g)[boss], b[1], b[3], BOSS_TRIES + mine[1], b[0], 0, 1 };
        reply.AddRange(s_BossPrize);
        reply.AddRange(new object[] { 0, 0, 0, 1 });
        reply.AddRange(s_PersonalPrize);
        reply.Add(s_RankPrizes.Length);
        foreach (object[] range in s_RankPrizes)
        {
            reply.AddRange(new object[] { range[0], range[1], 0, (range.Length - 2) / 4 });
            reply.AddRange(range[2..]);
        }
        List<long> ranked;
        lock (m_Guilds)
        {
            ranked = g.Members.FindAll(m => BossTries(m, boss)[2] > 0);
        }
        ranked.Sort((x, y) => BossTries(y, boss)[2].CompareTo(BossTries(x, boss)[2]));
        reply.Add(ranked.Count);
        foreach (long m in ranked)
        {
            reply.AddRange(new object[] { m, FindUser(m)?.Name ?? "", BossTries(m, boss)[2] });
        }
        reply.Add(ranked.IndexOf(link.UserID) + 1);
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: boss. Answer: result, the boss's stage. 0: a try is used and the stage starts; 3: the boss is cleared;
    /// 2: the guild's level is below the boss's (or the role is in no guild); 1: no try left.
    /// </summary>
    void OnGuildBossStart(CServerLink link, List<object> units)
    {
        int boss = GuildBoss(units, 1);
        CGuildState g = OwnGuild(link.UserID);
        if (0 > boss)
        {
            return;
        }
        int[] b = s_GuildBosses[boss], mine = BossTries(link.UserID, boss);
        int result = null == g || GUILD_LEVEL < b[0] ? 2 : BossRatification(g)[boss] >= b[1] ? 3 : mine[0] >= BOSS_TRIES + mine[1] ? 1 : 0;
        if (0 == result)
        {
            ++mine[0];
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_CHALLENGEBOSS_START, result, b[2]));
    }

    /// <summary>
    /// A section's ratification as the client counts it (request: boss, ratification): added to the role's and, up to what
    /// clears the boss, to its guild's. Once the boss is cleared the answer (boss, 1) tells the client so.
    /// </summary>
    void OnGuildBossRatification(CServerLink link, List<object> units)
    {
        int boss = GuildBoss(units, 1), rat = Arg(units, 2);
        CGuildState g = OwnGuild(link.UserID);
        if (0 > boss || null == g || rat <= 0)
        {
            return;
        }
        BossTries(link.UserID, boss)[2] += rat;
        int[] guild = BossRatification(g);
        guild[boss] = Math.Min(s_GuildBosses[boss][1], guild[boss] + rat);
        if (guild[boss] >= s_GuildBosses[boss][1])
        {
            link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_GUILD_UPDATE_RATIFICATION_ACK, boss + 1, 1));
        }
    }

    /// <summary>
    /// Buys a try at the boss (request: boss) for diamonds, while buys are left. Answer: tries used, then the tries the role
    /// has now, or 0 when refused (not enough diamonds, no buy left).
    /// </summary>
    void OnGuildBossBuy(CServerLink link, List<object> units)
    {
        int boss = GuildBoss(units, 1);
        CAccount acc = FindUser(link.UserID);
        if (0 > boss || null == acc)
        {
            return;
        }
        int[] mine = BossTries(link.UserID, boss);
        bool bSold = mine[1] < BOSS_BUYS && acc.Diamond >= BOSS_TRY_PRICE;
        if (bSold)
        {
            acc.Diamond -= BOSS_TRY_PRICE;
            ++mine[1];
            SendMoney(link, acc);
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_BUY_GUILDELITECHAL_ACK, mine[0], bSold ? BOSS_TRIES + mine[1] : 0));
    }
}
