// Stand-in for the game's servers: guilds, listed, searched, founded, applied to, left and
// dissolved, with their logs (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    class CGuildState
    {
        public int ID;
        public string Name;
        public string Owner;
        public int District;
        public string CreateDate;
        // The signature and notice (917, 910) the president or a vice president saved, sent in the base info.
        public string Signature = "", Notice = "";
        public List<long> Members = new List<long>();
        // The members the president made vice presidents.
        public HashSet<long> Vices = new HashSet<long>();
        public HashSet<long> Applicants = new HashSet<long>();
        // When the guild goes ("" while none is asked) and its log: type, time, who, whom, parameters.
        public string DissolveTime = "";
        public List<object[]> Log = new List<object[]>();

        public void AddLog(int type, string who)
        {
            Log.Add(new object[] { type, DateTime.Now.ToString("yyyy-MM-dd HH:mm"), who, "", "" });
        }
    }

    const int GUILD_MAX_MEMBERS = 30;
    // Log types (text guild_log_N): founded, joined, left, dissolve asked; a guild goes a day after its dissolve is asked.
    const int GUILD_LOG_FOUNDED = 1, GUILD_LOG_JOINED = 2, GUILD_LOG_LEFT = 3, GUILD_LOG_DISSOLVE = 4;
    static readonly TimeSpan s_GuildDissolveDelay = TimeSpan.FromDays(1);
    List<CGuildState> m_Guilds = new List<CGuildState>();
    int m_NextGuildID = 1;
    // Contribution a member's sign-in earns; per role: contribution, signed in.
    const int GUILD_SIGNIN_CONTRIBUTION = 30;
    Dictionary<long, int> m_Contributions = new Dictionary<long, int>();
    HashSet<long> m_GuildSignedIn = new HashSet<long>();
    // The contribution shop: goods (config id), guild level needed, contribution asked, tag (2 a
    // limited number), stock left.
    static readonly int[][] s_ContriGoods = { new int[] { 30001, 1, 20, 2, 50 }, new int[] { 10700001, 1, 100, 2, 5 } };
    int[] m_ContriLeft = Array.ConvertAll(s_ContriGoods, g => g[4]);

    void RegisterGuilds()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_Guild_List_Data] = OnGuildList;
        m_CustomHandlers[(int)CustomClient.CustomClient_Search_Target_Guild] = OnGuildSearch;
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_Guild_Log_Info] = OnGuildLog;
        m_CustomHandlers[(int)CustomClient.CustomClient_Quit_Self_Guild] = OnGuildQuit;
        m_CustomHandlers[(int)CustomClient.CustomClient_Open_Requst_JoninIn_List] = OnGuildJoinRequests;
        m_CustomHandlers[(int)CustomClient.CustomClient_Dissolve_Self_Guild] = (link, units) => OnGuildDissolve(link, true);
        m_CustomHandlers[(int)CustomClient.CustomClient_Cancel_Dissolve_Self_Guild] = (link, units) => OnGuildDissolve(link, false);
        // What founding needs: gold, level, name length. Here it is free, from level 1, up to 14 characters.
        m_CustomHandlers[(int)CustomClient.CustomClient_Get_Create_Guild_Condition] = (link, units) =>
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CREATE_GUILD_CONDITON, 0, 1, 14));
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_Create_Guild] = OnGuildCreate;
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_JoinIn_Guild] = OnGuildApply;
        m_CustomHandlers[(int)CustomClient.CustomClient_Process_JoinIn_Request] = OnGuildProcessApply;
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_Guild_Base_Info] = OnGuildBaseInfo;
        m_CustomHandlers[(int)CustomClient.CustomClient_Guild_Signature_Manage] = (link, units) => OnGuildText(link, units, false);
        m_CustomHandlers[(int)CustomClient.CustomClient_Guild_Notice_Manage] = (link, units) => OnGuildText(link, units, true);
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GUILD_BASE_INFO] = OnGuildRedBagTerms;
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_Guild_Member_Info] = OnGuildMembers;
        m_CustomHandlers[(int)CustomClient.CustomClient_CHAT_GUILD] = OnGuildChat;
        m_CustomHandlers[(int)CustomClient.CustomClient_Guild_Member_SignIn] = OnGuildSignIn;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_CONTISHOP] = OnContriShop;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_CONTRIBUY] = OnContriBuy;
    }

    int Contribution(long userID)
    {
        int contri;
        m_Contributions.TryGetValue(userID, out contri);
        return contri;
    }

    // The role's contribution now: its property and its guild's member entry.
    void SendContribution(CServerLink link)
    {
        link.Send(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID).Short(1).Short((short)Array.IndexOf(s_PropNames, "GuildContribute")).Int(Contribution(link.UserID)));
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_ADD_CONTRIBUTION_VALUE, link.UserID, Contribution(link.UserID)));
    }

    /// <summary>
    /// A member signs in once and earns contribution. Answer: 0 and the member, 1 for no guild or
    /// signed in already.
    /// </summary>
    void OnGuildSignIn(CServerLink link, List<object> units)
    {
        bool bDone = 0 != GuildOf(link.UserID) && m_GuildSignedIn.Add(link.UserID);
        if (bDone)
        {
            m_Contributions[link.UserID] = Contribution(link.UserID) + GUILD_SIGNIN_CONTRIBUTION;
            SendContribution(link);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GUILD_SIGNIN_RESULT, bDone ? 0 : 1, link.UserID));
    }

    /// <summary>
    /// Request: first, last. Answer: 0, the role's contribution, goods in all, count, 0, then for
    /// each: config id, guild level needed, contribution asked, 0, tag, stock left, time limit.
    /// </summary>
    void OnContriShop(CServerLink link, List<object> units)
    {
        SendContriGoods(link, Math.Max(0, Arg(units, 1)), Math.Min(s_ContriGoods.Length - 1, Arg(units, 2)));
    }

    void SendContriGoods(CServerLink link, int first, int last)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_RESPONSE_CONTISHOP, 0, Contribution(link.UserID), s_ContriGoods.Length,
            Math.Max(0, last - first + 1), 0 };
        for (int i = first; i <= last; ++i)
        {
            int[] g = s_ContriGoods[i];
            reply.AddRange(new object[] { g[0], g[1], g[2], 0, g[3], m_ContriLeft[i], "" });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: goods, count. Paid with contribution while the stock lasts: the goods go to the
    /// bag and their entry is sent again. A refusal is a hint: sold out or not enough contribution.
    /// </summary>
    void OnContriBuy(CServerLink link, List<object> units)
    {
        int i = Array.FindIndex(s_ContriGoods, g => g[0] == Arg(units, 1));
        int count = Arg(units, 2);
        if (i < 0 || count <= 0 || count > m_ContriLeft[i])
        {
            SendHint(link, "Sorrygoodshavebeensoldout");
            return;
        }
        if (Contribution(link.UserID) < s_ContriGoods[i][2] * count)
        {
            SendHint(link, "contri_shop_error");
            return;
        }
        m_Contributions[link.UserID] = Contribution(link.UserID) - s_ContriGoods[i][2] * count;
        m_ContriLeft[i] -= count;
        AddToBag(link.UserID, s_ContriGoods[i][0], count);
        SendItem(link, s_ContriGoods[i][0]);
        SendContribution(link);
        SendContriGoods(link, i, i);
    }

    /// <summary>
    /// Request: page (from 1), page size. Answer: page, pages, count, then for each guild: id,
    /// photo, name, level, owner, district, members, member limit, applied by the asker, founded.
    /// </summary>
    void OnGuildList(CServerLink link, List<object> units)
    {
        int page = Math.Max(1, Arg(units, 1));
        int size = Math.Max(1, Arg(units, 2));
        lock (m_Guilds)
        {
            DropDissolvedGuilds();
            // A page past the last has no guilds.
            int first = Math.Min(m_Guilds.Count, (page - 1) * size);
            SendGuilds(link, page, (m_Guilds.Count + size - 1) / size, m_Guilds.GetRange(first, Math.Max(0, Math.Min(size, m_Guilds.Count - first))));
        }
    }

    /// <summary>
    /// Request: a key. Answer: as the list's, one page of the guilds whose name holds the key or
    /// whose id it is.
    /// </summary>
    void OnGuildSearch(CServerLink link, List<object> units)
    {
        string key = units.Count > 1 ? units[1] as string ?? "" : "";
        lock (m_Guilds)
        {
            DropDissolvedGuilds();
            SendGuilds(link, 1, 1, m_Guilds.FindAll(g => g.Name.Contains(key) || g.ID.ToString() == key));
        }
    }

    void SendGuilds(CServerLink link, int page, int pages, List<CGuildState> guilds)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_REPONSE_GUILD_LIST, page, pages, guilds.Count };
        foreach (CGuildState g in guilds)
        {
            reply.AddRange(new object[] { g.ID, 0L, g.Name, 1, g.Owner, g.District, g.Members.Count, GUILD_MAX_MEMBERS,
                g.Applicants.Contains(link.UserID) ? 1 : 0, g.CreateDate });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    // The guild a role is a member of (null: none); callers hold m_Guilds' lock or take it here.
    CGuildState OwnGuild(long userID)
    {
        lock (m_Guilds)
        {
            return m_Guilds.Find(x => x.Members.Contains(userID));
        }
    }

    // Guilds whose dissolve time has passed go; their members are in none.
    void DropDissolvedGuilds()
    {
        foreach (CGuildState g in m_Guilds.FindAll(x => "" != x.DissolveTime && DateTime.Parse(x.DissolveTime) <= DateTime.Now))
        {
            m_Guilds.Remove(g);
            g.Members.ForEach(m => SetGuildId(m, 0));
        }
    }

    /// <summary>
    /// Answer: the asker's guild id, count, then each entry: type, time, who, whom, parameters.
    /// </summary>
    void OnGuildLog(CServerLink link, List<object> units)
    {
        List<object> reply;
        lock (m_Guilds)
        {
            CGuildState g = OwnGuild(link.UserID);
            if (null == g)
            {
                return;
            }
            reply = new List<object> { (int)CustomServer.CustomServer_SELF_GUILD_LOG_INFO, g.ID, g.Log.Count };
            g.Log.ForEach(l => reply.AddRange(l));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Answer: the asker's guild id, count, then each role asking to join and not taken in yet:
    /// id, name, level, fashion, popularity, vip, member level.
    /// </summary>
    void OnGuildJoinRequests(CServerLink link, List<object> units)
    {
        List<object> reply;
        lock (m_Guilds)
        {
            CGuildState g = OwnGuild(link.UserID);
            if (null == g)
            {
                return;
            }
            reply = new List<object> { (int)CustomServer.CustomServer_REQUEST_JOININ_LIST, g.ID, 0 };
            foreach (long id in g.Applicants)
            {
                CAccount acc = FindUser(id);
                if (!g.Members.Contains(id) && null != acc)
                {
                    reply.AddRange(new object[] { id, acc.Name ?? "", acc.Level, 0, 0, 0, 0 });
                    reply[2] = (int)reply[2] + 1;
                }
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// A member leaves its guild (its president cannot: the client asks it to hand the guild on
    /// first); its GuildId becomes 0. No answer.
    /// </summary>
    void OnGuildQuit(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        lock (m_Guilds)
        {
            CGuildState g = OwnGuild(link.UserID);
            if (null == g || null == acc || acc.Name == g.Owner)
            {
                return;
            }
            g.Members.Remove(link.UserID);
            g.Applicants.Remove(link.UserID);
            g.Vices.Remove(link.UserID);
            g.AddLog(GUILD_LOG_LEFT, acc.Name);
        }
        SetGuildId(link.UserID, 0);
    }

    /// <summary>
    /// The president asks to dissolve its guild (it goes a day later) or takes the ask back.
    /// Answer: result (0 done, 1 not the president), the time it goes.
    /// </summary>
    void OnGuildDissolve(CServerLink link, bool bDissolve)
    {
        CAccount acc = FindUser(link.UserID);
        CGuildState g;
        lock (m_Guilds)
        {
            g = OwnGuild(link.UserID);
            if (null != g && null != acc && acc.Name == g.Owner)
            {
                g.DissolveTime = bDissolve ? (DateTime.Now + s_GuildDissolveDelay).ToString("yyyy-MM-dd HH:mm:ss") : "";
                if (bDissolve)
                {
                    g.AddLog(GUILD_LOG_DISSOLVE, acc.Name);
                }
            }
            else
            {
                g = null;
            }
        }
        CustomServer reply = bDissolve ? CustomServer.CustomServer_REQUEST_DISSOLVE_RESULT : CustomServer.CustomServer_CANCEL_DISSOLVE_RESULT;
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)reply, null == g ? 1 : 0, null == g ? "" : g.DissolveTime));
    }

    /// <summary>
    /// Request: name, district. Answer: result (0 founded, 1 name taken, 2 already in a guild),
    /// the new guild's id. The founder is its first member.
    /// </summary>
    void OnGuildCreate(CServerLink link, List<object> units)
    {
        string name = units.Count > 1 ? units[1] as string : null;
        CAccount acc = FindUser(link.UserID);
        int result = 0;
        int id = 0;
        lock (m_Guilds)
        {
            if (null == acc || string.IsNullOrEmpty(name) || m_Guilds.Exists(g => g.Name == name))
            {
                result = 1;
            }
            else if (m_Guilds.Exists(g => g.Members.Contains(link.UserID)))
            {
                result = 2;
            }
            else
            {
                CGuildState guild = new CGuildState { ID = m_NextGuildID++, Name = name, Owner = acc.Name, District = Arg(units, 2), CreateDate = DateTime.Now.ToString("yyyy-MM-dd") };
                guild.Members.Add(link.UserID);
                guild.AddLog(GUILD_LOG_FOUNDED, acc.Name);
                m_Guilds.Add(guild);
                id = guild.ID;
                SetGuildId(link.UserID, id);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CREATE_GUILD_RESULT, result, id));
    }

    /// <summary>
    /// Request: guild id. Answer: result (0 applied, 1 no such guild), guild id. The applicant
    /// waits in the guild's join requests till its president answers.
    /// </summary>
    void OnGuildApply(CServerLink link, List<object> units)
    {
        int id = Arg(units, 1);
        int result = 1;
        lock (m_Guilds)
        {
            CGuildState guild = m_Guilds.Find(g => g.ID == id);
            if (null != guild)
            {
                result = 0;
                guild.Applicants.Add(link.UserID);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_REQUEST_JOININ_RESULT, result, id));
    }

    /// <summary>
    /// The president answers a join request. Request: the applicant, 1 takes it in, 0 refuses.
    /// Answer: result (0 done, 1 no such request or the applicant is in a guild now), the applicant.
    /// </summary>
    void OnGuildProcessApply(CServerLink link, List<object> units)
    {
        long applicant = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        CAccount acc = FindUser(link.UserID);
        int result = 1;
        lock (m_Guilds)
        {
            CGuildState g = OwnGuild(link.UserID);
            if (null != g && null != acc && acc.Name == g.Owner && g.Applicants.Remove(applicant))
            {
                bool bTaken = 1 == Arg(units, 2);
                result = bTaken && null != OwnGuild(applicant) ? 1 : 0;
                if (bTaken && 0 == result)
                {
                    g.Members.Add(applicant);
                    g.AddLog(GUILD_LOG_JOINED, FindUser(applicant)?.Name ?? "");
                    SetGuildId(applicant, g.ID);
                }
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_JOINREQUEST_PROCESS_RESULT, result, applicant));
    }

    /// <summary>
    /// Request: guild id, or none for the asker's own. Answer: id, photo, name, level, its
    /// experience and the next level's, owner, district, members, limit, founded, signature,
    /// notice, dissolve time, server time.
    /// </summary>
    void OnGuildBaseInfo(CServerLink link, List<object> units)
    {
        int id = Arg(units, 1);
        CGuildState g;
        lock (m_Guilds)
        {
            DropDissolvedGuilds();
            g = m_Guilds.Find(x => 0 == id ? x.Members.Contains(link.UserID) : x.ID == id);
        }
        if (null != g)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_SELF_GUILD_BASE_INFO, g.ID, 0L, g.Name, 1, 0, 100,
                g.Owner, g.District, g.Members.Count, GUILD_MAX_MEMBERS, g.CreateDate, g.Signature, g.Notice, g.DissolveTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
        }
    }

    /// <summary>
    /// The president or a vice president saves its guild's notice or signature (the client lets a duty
    /// above a member's edit them). Request: the text. No answer: the client keeps the text it sent;
    /// a member's is dropped.
    /// </summary>
    void OnGuildText(CServerLink link, List<object> units, bool bNotice)
    {
        string text = units.Count > 1 ? units[1] as string : null;
        lock (m_Guilds)
        {
            CGuildState g = OwnGuild(link.UserID);
            if (null == g || null == text || 3 == GuildDuty(g, link.UserID))
            {
                return;
            }
            if (bNotice)
            {
                g.Notice = text;
            }
            else
            {
                g.Signature = text;
            }
        }
    }

    /// <summary>
    /// What the chat's guild red bag asks of the asker's guild (the chat window asks on show):
    /// its id, level (1, as every guild here) and members. Nothing when the asker is in none.
    /// </summary>
    void OnGuildRedBagTerms(CServerLink link, List<object> units)
    {
        CGuildState g;
        lock (m_Guilds)
        {
            DropDissolvedGuilds();
            g = OwnGuild(link.UserID);
        }
        if (null != g)
        {
            link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_GUILD_BASE_INFO, g.ID, 1, g.Members.Count));
        }
    }

    /// <summary>
    /// Answer: the asker's guild id, count, then each member: id, photo, name, sex, level, duty
    /// (GuildDuty), title, contribution, online, followed, vip, signed in,
    /// member level, offline time.
    /// </summary>
    void OnGuildMembers(CServerLink link, List<object> units)
    {
        CGuildState g;
        long[] members;
        lock (m_Guilds)
        {
            g = OwnGuild(link.UserID);
            if (null == g)
            {
                return;
            }
            members = g.Members.ToArray();
        }
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_SELF_GUILD_MEMBER_INFO, g.ID, 0 };
        foreach (long id in members)
        {
            CAccount acc = FindUser(id);
            if (null != acc)
            {
                bool online = Array.Exists(m_Links.ToArray(), l => l.UserID == id);
                reply.AddRange(new object[] { id, HeadPhoto(id), acc.Name ?? "", (int)acc.Sex, acc.Level, GuildDuty(g, id), 0, Contribution(id), online ? 1 : 0, 0, 0,
                    m_GuildSignedIn.Contains(id) ? 1 : 0, 0, 0 });
                reply[2] = (int)reply[2] + 1;
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: the serialised chat content. Every online member of the sender's guild, the
    /// sender too, gets the line's red bag (0: none), the sender's id and the content.
    /// </summary>
    void OnGuildChat(CServerLink link, List<object> units)
    {
        string content = units.Count > 1 ? units[1] as string : null;
        CAccount acc = FindUser(link.UserID);
        CGuildState g;
        long[] members;
        lock (m_Guilds)
        {
            g = OwnGuild(link.UserID);
            if (null == g || null == content || null == acc)
            {
                return;
            }
            members = g.Members.ToArray();
        }
        CWireWriter chat = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CHAT_GUILD, 0, link.UserID, content);
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (Array.IndexOf(members, other.UserID) >= 0)
            {
                other.Send(chat);
            }
        }
    }
}
