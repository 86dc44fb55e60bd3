// Stand-in for the game's servers: the guild members' menu, promoting, demoting, expelling and
// handing the guild on, and the guild's rename (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    void RegisterGuildManage()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_Distribute_Guild_Right] = OnGuildDistributeRight;
        m_CustomHandlers[(int)CustomClient.CustomClient_Expel_Guild_Member] = OnGuildExpel;
        m_CustomHandlers[(int)CustomClient.CustomClient_Transfer_Guild_Owner] = OnGuildTransfer;
    }

    // The guild rename card (config 9) and, without one, the rename's diamonds (the client's ChangeName_Cost_Guild).
    const int GUILD_RENAME_CARD = 9, GUILD_RENAME_DIAMONDS = 599;

    // A member's duty: 1 the president, 2 a vice president, 3 the others.
    int GuildDuty(CGuildState g, long userID)
    {
        return FindUser(userID)?.Name == g.Owner ? 1 : g.Vices.Contains(userID) ? 2 : 3;
    }

    // The asker's guild when the member named in the request is another of its members (null: not).
    CGuildState GuildWithMember(CServerLink link, long member)
    {
        CGuildState g = OwnGuild(link.UserID);
        return null != g && member != link.UserID && g.Members.Contains(member) ? g : null;
    }

    /// <summary>
    /// The president promotes a member (op 1) or demotes a vice president (op 2). Request: member,
    /// op. Answer to both: result (0 done, 1 refused), member, its duty.
    /// </summary>
    void OnGuildDistributeRight(CServerLink link, List<object> units)
    {
        long member = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        int op = Arg(units, 2), result = 1, duty = 0;
        lock (m_Guilds)
        {
            CGuildState g = GuildWithMember(link, member);
            if (null != g && 1 == GuildDuty(g, link.UserID) && GuildDuty(g, member) == (1 == op ? 3 : 2))
            {
                result = 0;
                if (1 == op)
                {
                    g.Vices.Add(member);
                }
                else
                {
                    g.Vices.Remove(member);
                }
            }
            duty = null == g ? 0 : GuildDuty(g, member);
        }
        CWireWriter reply = Custom((int)CustomServer.CustomServer_DISTRIBUTE_RIGHT_RESULT, result, member, duty);
        link.Send(reply);
        if (0 == result)
        {
            SendTo(member, reply);
        }
    }

    /// <summary>
    /// A member is expelled by one of a higher duty. Request: member. Answer: result (0 done, 1
    /// refused), member; the member leaves the guild and is told (KickOutGuild).
    /// </summary>
    void OnGuildExpel(CServerLink link, List<object> units)
    {
        long member = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        int result = 1;
        lock (m_Guilds)
        {
            CGuildState g = GuildWithMember(link, member);
            if (null != g && GuildDuty(g, link.UserID) < GuildDuty(g, member))
            {
                result = 0;
                g.Members.Remove(member);
                g.Applicants.Remove(member);
                g.Vices.Remove(member);
                g.AddLog(GUILD_LOG_LEFT, FindUser(member)?.Name ?? "");
            }
        }
        link.Send(Custom((int)CustomServer.CustomServer_EXPEL_MEMBER_RESULT, result, member));
        if (0 == result)
        {
            SendTo(member, Custom((int)CustomServer.KickOutGuild));
            SetGuildId(member, 0);
        }
    }

    /// <summary>
    /// The president hands the guild on to a member and becomes a member. Request: member.
    /// Answer to both: result (0 done, 1 refused), member.
    /// </summary>
    void OnGuildTransfer(CServerLink link, List<object> units)
    {
        long member = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        int result = 1;
        lock (m_Guilds)
        {
            CGuildState g = GuildWithMember(link, member);
            CAccount acc = FindUser(member);
            if (null != g && null != acc && 1 == GuildDuty(g, link.UserID))
            {
                result = 0;
                g.Owner = acc.Name;
                g.Vices.Remove(member);
            }
        }
        CWireWriter reply = Custom((int)CustomServer.CustomServer_TRANSFER_MASTER_RESULT, result, member);
        link.Send(reply);
        if (0 == result)
        {
            SendTo(member, reply);
        }
    }

    /// <summary>
    /// The president renames the guild. Request (0x618): new name, card. Paid with the guild rename
    /// card, else diamonds. Answer: the name, then 0 (renamed), 1 (not the president, no name or
    /// taken) or 2 (neither the card nor the diamonds).
    /// </summary>
    void OnGuildRename(CServerLink link, List<object> units)
    {
        string name = (string)units[1];
        CAccount acc = FindUser(link.UserID);
        bool bCard = GUILD_RENAME_CARD == Arg(units, 2) && Owned(link.UserID, GUILD_RENAME_CARD) > 0;
        int result;
        lock (m_Guilds)
        {
            CGuildState g = OwnGuild(link.UserID);
            result = null == g || 1 != GuildDuty(g, link.UserID) || string.IsNullOrEmpty(name) || m_Guilds.Exists(x => x.Name == name) ? 1
                : !bCard && acc.Diamond < GUILD_RENAME_DIAMONDS ? 2 : 0;
            if (0 == result)
            {
                g.Name = name;
            }
        }
        if (0 == result && bCard)
        {
            TakeFromBag(link, GUILD_RENAME_CARD, 1);
        }
        else if (0 == result)
        {
            acc.Diamond -= GUILD_RENAME_DIAMONDS;
            SendMoney(link, acc);
        }
        link.Send(Custom((int)CustomServer.CustomServer_GUILD_RENAME_ACK, name, result));
    }
}
