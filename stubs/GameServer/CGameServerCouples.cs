// Stand-in for the game's servers: the couple wall (posts, confessions and their answers), lovers,
// their love log, wedding rooms, their list, blessings and candies; guild invitations and founding
// terms; membership (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    class CWallPost
    {
        public long UserID;
        public string Text;
        public int CashType;
        public int HighFlag;
        public DateTime Time = DateTime.Now;
    }

    // A confession on the wall to a role: who sent it, its text and its answer (0 new, else the answer).
    class CConfession
    {
        public long From;
        public string Text;
        public int Process;
    }

    class CMarryRoom
    {
        public int ID;
        public long User1;
        public long User2;
        public int CreateTime;
        public List<long> Guests = new List<long>();
        public Dictionary<long, int> Blessings = new Dictionary<long, int>();
        public int Candies;
        public bool Started;
    }

    const int MARRY_SCENE = 2001;
    const int MARRY_ROOM_GUESTS = 50;
    // A wall post costs this gold (cash type 0) or these diamonds (1), as the post's confirmation says.
    const int WALL_POST_GOLD = 100, WALL_POST_DIAMONDS = 10;
    // The express card a confession spends.
    const int EXPRESS_CARD = 20004;
    // The wedding candy and the blessings (small, big) with their values (text small_red_bless, big_red_bless).
    const int WEDDING_CANDY = 30005, BLESS_SMALL = 30006, BLESS_BIG = 30007, BLESS_SMALL_VALUE = 1, BLESS_BIG_VALUE = 10;
    List<CWallPost> m_WallPosts = new List<CWallPost>();
    Dictionary<long, List<CConfession>> m_Confessions = new Dictionary<long, List<CConfession>>();
    Dictionary<long, long> m_Lovers = new Dictionary<long, long>();
    Dictionary<long, List<object[]>> m_LoveLogs = new Dictionary<long, List<object[]>>();
    List<CMarryRoom> m_MarryRooms = new List<CMarryRoom>();

    void RegisterCouples()
    {
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALL_INFO] = (link, units) => SendWall(link);
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALL_ISSUE_INFO] = OnWallPublish;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALL_DELETE_MYINFO] = OnWallDelete;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALL_CONFESSION] = OnWallConfess;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALLRECORD_GETINFO] = OnWallRecords;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALLRECORD_ISREAD] = OnWallAnswer;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALLRECORD_CLEAR_ALLREAD] = OnWallClearRead;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_LOVERS_DATA] = OnLoversData;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_LOVE_LOG] = OnLoveLog;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_APPLY_MARRY] = OnApplyMarry;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_MARRAY_BLESS] = OnBless;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_MARRAY_BLESSLIST] = OnBlessList;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_GIVE_CANDIES] = OnGiveCandies;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_GET_CANDIES] = OnGetCandies;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_IS_LOVERS] = OnIsLover;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_BEGIN_MARRAY] = OnBeginMarry;
        m_Handlers[(short)enumC2S.CLIENT_QUERY_MARRYLIST] = OnMarryList;
        m_Handlers[(short)enumC2S.CLIENT_ENTRY_MARRYROOM] = OnEntryMarryRoom;
        m_CustomHandlers[(int)CustomClient.CustomClient_Invite_JoinIn_Guild] = OnGuildInvite;
        m_CustomHandlers[(int)CustomClient.CustomClient_Ack_Invite_JoinIn_Guild] = OnGuildInviteAck;
        // The role is no member: time left 0, the diamond prices of the three levels (a member's, then
        // a trial member's, each), no upgrade times, no gift state.
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_MEMBER] = (link, units) =>
            link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_MEMBER, 0, "30,30,60,60,90,90", 0, 0, 0));
    }

    /// <summary>
    /// Request: the invited role, a message. The invited role, when online, gets the guild's id
    /// and name, the inviter's id and name, and the message.
    /// </summary>
    void OnGuildInvite(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        CGuildState guild = OwnGuild(link.UserID);
        if (null != guild && null != FindUser(target))
        {
            SendTo(target, Custom((int)CustomServer.CustomServer_BEINVITED_JOININ_GUILD, guild.ID, guild.Name, link.UserID,
                FindUser(link.UserID).Name ?? "", units.Count > 2 ? units[2] as string ?? "" : ""));
        }
    }

    int GuildOf(long userID)
    {
        CGuildState guild = OwnGuild(userID);
        return null == guild ? 0 : guild.ID;
    }

    // A role's guild, as its "GuildId" property (0 none).
    void SetGuildId(long userID, int guildID)
    {
        SendTo(userID, Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(userID), "GuildId", guildID));
    }

    /// <summary>
    /// Request: guild id, answer (1 accepts), the inviter. Accepting takes the role into the guild.
    /// </summary>
    void OnGuildInviteAck(CServerLink link, List<object> units)
    {
        lock (m_Guilds)
        {
            CGuildState guild = m_Guilds.Find(g => g.ID == Arg(units, 1));
            if (1 == Arg(units, 2) && null != guild && !m_Guilds.Exists(g => g.Members.Contains(link.UserID)))
            {
                guild.Members.Add(link.UserID);
                SetGuildId(link.UserID, guild.ID);
            }
        }
    }

    static CWireWriter Custom(params object[] units)
    {
        return Msg(enumS2C.SERVER_CUSTOM).Units(units);
    }

    void SendTo(long userID, CWireWriter msg)
    {
        foreach (CServerLink l in m_Links.ToArray())
        {
            if (l.UserID == userID)
            {
                l.Send(msg);
            }
        }
    }

    /// <summary>
    /// The wall: count, then each post: user id, name, voice length, voice, text, time left, cash
    /// type, high flag, level, photo, sex, vip, member level, state, and whether the asker has
    /// confessed to its writer.
    /// </summary>
    void SendWall(CServerLink link)
    {
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_LOVEWALL_ALL_INFO, m_WallPosts.Count };
        foreach (CWallPost post in m_WallPosts)
        {
            CAccount acc = FindUser(post.UserID);
            List<CConfession> list;
            bool confessed = m_Confessions.TryGetValue(post.UserID, out list) && list.Exists(c => c.From == link.UserID);
            // A post stays 8 hours (gold) or a day: its time left counts down from that.
            long left = (0 == post.CashType ? 28800 : 86400) - (long)(DateTime.Now - post.Time).TotalSeconds;
            reply.AddRange(new object[] { post.UserID, acc.Name ?? "", 0, "", post.Text, left, post.CashType, post.HighFlag, acc.Level, HeadPhoto(post.UserID),
                (int)acc.Sex, 0, 0, 0, confessed ? 1 : 0 });
        }
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: cash type, high flag, voice, text. A role has one post, paid in gold or diamonds
    /// by its cash type (refused when it cannot pay): a new one replaces its old.
    /// </summary>
    void OnWallPublish(CServerLink link, List<object> units)
    {
        string text = units.Count > 4 ? units[4] as string : null;
        CAccount acc = FindUser(link.UserID);
        int gold = 0 == Arg(units, 1) ? WALL_POST_GOLD : 0, diamonds = 0 == Arg(units, 1) ? 0 : WALL_POST_DIAMONDS;
        bool ok = !string.IsNullOrEmpty(text) && null != acc && acc.Gold >= gold && acc.Diamond >= diamonds;
        if (ok)
        {
            acc.Gold -= gold;
            acc.Diamond -= diamonds;
            SendMoney(link, acc);
            m_WallPosts.RemoveAll(p => p.UserID == link.UserID);
            m_WallPosts.Insert(0, new CWallPost { UserID = link.UserID, Text = text, CashType = Arg(units, 1), HighFlag = Arg(units, 2) });
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_LOVEWALL_ADDINFO_ACK, ok ? 1 : 0));
    }

    void OnWallDelete(CServerLink link, List<object> units)
    {
        int removed = m_WallPosts.RemoveAll(p => p.UserID == link.UserID);
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_LOVEWALL_DELETEINFO_ACK, removed > 0 ? 1 : 0));
    }

    /// <summary>
    /// Request: the post's writer, text, voice. The writer finds it among its confessions; it spends an express card
    /// (none, refused).
    /// </summary>
    void OnWallConfess(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        bool ok = null != FindUser(target) && target != link.UserID && Owned(link.UserID, EXPRESS_CARD) > 0;
        if (ok)
        {
            TakeFromBag(link, EXPRESS_CARD, 1);
            if (!m_Confessions.ContainsKey(target))
            {
                m_Confessions[target] = new List<CConfession>();
            }
            m_Confessions[target].Add(new CConfession { From = link.UserID, Text = units.Count > 2 ? units[2] as string ?? "" : "" });
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_LOVEWALL_CONFESSION_ACK, ok ? 1 : 0));
    }

    /// <summary>
    /// The asker's confessions: count, then sender id, name, text, voice length, voice, answer,
    /// level, photo, sex, vip, state, time left.
    /// </summary>
    void OnWallRecords(CServerLink link, List<object> units)
    {
        List<CConfession> list;
        m_Confessions.TryGetValue(link.UserID, out list);
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_LOVEWALLRECORD_INFO, null == list ? 0 : list.Count };
        foreach (CConfession c in list ?? new List<CConfession>())
        {
            CAccount from = FindUser(c.From);
            reply.AddRange(new object[] { c.From, from.Name ?? "", c.Text, 0, "", c.Process, from.Level, HeadPhoto(c.From), (int)from.Sex, 0, 0, 0L });
        }
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: the sender of a confession, the answer (1 read, 2 agreed, 3 refused). Agreeing
    /// makes the two roles lovers, when neither has a lover yet.
    /// </summary>
    void OnWallAnswer(CServerLink link, List<object> units)
    {
        long from = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        int answer = Arg(units, 2);
        List<CConfession> list;
        CConfession c = m_Confessions.TryGetValue(link.UserID, out list) ? list.Find(x => x.From == from && 0 == x.Process) : null;
        if (null != c)
        {
            c.Process = answer;
            if (2 == answer && !m_Lovers.ContainsKey(from) && !m_Lovers.ContainsKey(link.UserID))
            {
                m_Lovers[from] = link.UserID;
                m_Lovers[link.UserID] = from;
                AddLoveLog(from, link.UserID, 1);
            }
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_LOVEWALLRECORD_PROCESSACK, null != c ? 1 : 0));
    }

    void OnWallClearRead(CServerLink link, List<object> units)
    {
        List<CConfession> list;
        if (m_Confessions.TryGetValue(link.UserID, out list))
        {
            list.RemoveAll(c => 0 != c.Process);
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_LOVEWALLRECORD_CLEARREADACK, 1));
    }

    // A love log entry for both lovers: type (1 lovers, 2 wedding), date, both names.
    void AddLoveLog(long user1, long user2, int type)
    {
        object[] entry = { type, DateTime.Now.ToString("yyyy-MM-dd"), FindUser(user1).Name ?? "", FindUser(user2).Name ?? "", "", DateTimeOffset.Now.ToUnixTimeSeconds() };
        foreach (long id in new long[] { user1, user2 })
        {
            if (!m_LoveLogs.ContainsKey(id))
            {
                m_LoveLogs[id] = new List<object[]>();
            }
            m_LoveLogs[id].Add(entry);
        }
    }

    /// <summary>
    /// Request: a role. Answer, when it has a lover: both roles (id, name, vip, photo, sex,
    /// member level, head box), then love level, intimacy, the day's intimacy and its most,
    /// love day, tag, gift most, intimacy most, removal time, tree tag, three gifts and their
    /// award types, gift tag, three counts, who asked to break first, fruit, partner day, and
    /// whether they may marry.
    /// </summary>
    void OnLoversData(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : link.UserID;
        long lover;
        if (!m_Lovers.TryGetValue(target, out lover))
        {
            return;
        }
        CAccount a = FindUser(target), b = FindUser(lover);
        link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_LOVERS_DATA, a.UserID, a.Name ?? "", 0, HeadPhoto(a.UserID), (int)a.Sex, 0, 0,
            b.UserID, b.Name ?? "", 0, HeadPhoto(b.UserID), (int)b.Sex, 0, 0, 1, 0, 0, 100, DateTime.Now.ToString("yyyy-MM-dd"), 1, 0, 100, 0, 0,
            -1, -1, -1, -1, -1, -1, 0, 0, 0, 0, 0L, 0, "", null == FindMarryRoom(target) ? 1 : 0));
    }

    /// <summary>
    /// The asker's love log: count, then type, date, three texts, time stamp.
    /// </summary>
    void OnLoveLog(CServerLink link, List<object> units)
    {
        List<object[]> log;
        m_LoveLogs.TryGetValue(link.UserID, out log);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_RESPONSE_LOVE_LOG, null == log ? 0 : log.Count };
        foreach (object[] entry in log ?? new List<object[]>())
        {
            reply.AddRange(entry);
        }
        link.Send(Custom(reply.ToArray()));
    }

    CMarryRoom FindMarryRoom(long userID)
    {
        return m_MarryRooms.Find(r => r.User1 == userID || r.User2 == userID);
    }

    /// <summary>
    /// A lover asks to marry: a wedding room opens for the couple. Answer to both: 0 done, 1 no
    /// lover, 2 the couple has a room already.
    /// </summary>
    void OnApplyMarry(CServerLink link, List<object> units)
    {
        long lover;
        int result = !m_Lovers.TryGetValue(link.UserID, out lover) ? 1 : null != FindMarryRoom(link.UserID) ? 2 : 0;
        if (0 != result)
        {
            link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_APPLY_MARRY, result));
            return;
        }
        lock (m_Rooms)
        {
            m_MarryRooms.Add(new CMarryRoom { ID = m_NextRoomID++, User1 = link.UserID, User2 = lover, CreateTime = (int)DateTimeOffset.Now.ToUnixTimeSeconds() });
        }
        AddLoveLog(link.UserID, lover, 2);
        SendTo(link.UserID, Custom((int)CustomServer.CustomServer_RESPONSE_APPLY_MARRY, 0));
        SendTo(lover, Custom((int)CustomServer.CustomServer_RESPONSE_APPLY_MARRY, 0));
    }

    /// <summary>
    /// Request: select type, page (from 1). Answer: pages, page, count, unit count, then each
    /// room: id, name, state, password, seconds since it opened, time left, guests, most guests, then both roles
    /// (id, name, sex, photo, vip, head box). A page past the last is answered with the last.
    /// </summary>
    void OnMarryList(CServerLink link, CWireReader r)
    {
        r.Int();
        int pages = Math.Max(1, (m_MarryRooms.Count + ROOM_PAGE_SIZE - 1) / ROOM_PAGE_SIZE);
        int page = Math.Min(pages, Math.Max(1, r.Int()));
        int first = Math.Min(m_MarryRooms.Count, (page - 1) * ROOM_PAGE_SIZE);
        int count = Math.Min(ROOM_PAGE_SIZE, m_MarryRooms.Count - first);
        CWireWriter reply = Msg(enumS2C.SERVER_MARRYLIST).Int(pages).Int(page).Int(count).Int(20);
        foreach (CMarryRoom room in m_MarryRooms.GetRange(first, count))
        {
            CAccount a = FindUser(room.User1), b = FindUser(room.User2);
            reply.Int(room.ID).Str("").Int(room.Guests.Count > 0 ? 2 : 1).Int(0).Int((int)DateTimeOffset.Now.ToUnixTimeSeconds() - room.CreateTime).Int(0).Int(room.Guests.Count).Int(MARRY_ROOM_GUESTS)
                .Long(a.UserID).Str(a.Name ?? "").Int(a.Sex).Long(HeadPhoto(a.UserID)).Int(0).Int(0)
                .Long(b.UserID).Str(b.Name ?? "").Int(b.Sex).Long(HeadPhoto(b.UserID)).Int(0).Int(0);
        }
        link.Send(reply);
    }

    /// <summary>
    /// Request: entry type, main type, level, room id, guild pass, count, password. Answer: 0
    /// entered (the role's own object first, then the wedding scene, its hosts and guests), 1 full, 2 no such room.
    /// </summary>
    void OnEntryMarryRoom(CServerLink link, CWireReader r)
    {
        r.Int();
        int mainType = r.Int();
        int roomType = r.Int();
        int id = r.Int();
        CMarryRoom room = m_MarryRooms.Find(x => x.ID == id);
        int result = null == room ? 2 : room.Guests.Count >= MARRY_ROOM_GUESTS ? 1 : 0;
        if (0 == result)
        {
            LeaveRoom(link.UserID);
            room.Guests.Add(link.UserID);
            // The entering role's own object (its RoomId) before the answers that open the room: the room's page reads
            // the RoomId once as it opens, and the client takes one message a frame.
            link.Send(GuestObject(room, link.UserID));
        }
        link.Send(Msg(enumS2C.SERVER_ENTRY_ROOM).Int(result));
        if (0 == result)
        {
            link.Send(Msg(enumS2C.SERVER_ENTRY_SCENE).Long(link.UserID).Int(MARRY_SCENE).Int(roomType).Int(mainType).Int(MARRY_ROOM_GUESTS));
            CAccount a = FindUser(room.User1), b = FindUser(room.User2);
            link.Send(Props(Msg(enumS2C.SERVER_SCENE_PROPERTY), "RoomHostId1", a.UserID, "RoomHostId2", b.UserID, "RoomHostName1", a.Name ?? "",
                "RoomHostName2", b.Name ?? "", "RoomHostSex1", (int)a.Sex, "RoomHostSex2", (int)b.Sex, "WatchNum", room.Guests.Count, "WatchNumMax", MARRY_ROOM_GUESTS));
            // The other guests as the room's roles.
            foreach (long guest in room.Guests.FindAll(g => g != link.UserID))
            {
                link.Send(GuestObject(room, guest));
            }
            // The roles already in the room see the new one and the new count.
            SendToGuests(room, GuestObject(room, link.UserID), link.UserID);
            SendToGuests(room, Props(Msg(enumS2C.SERVER_SCENE_PROPERTY), "WatchNum", room.Guests.Count), link.UserID);
        }
    }

    // A guest as the wedding room's roles see it.
    CWireWriter GuestObject(CMarryRoom room, long id)
    {
        CAccount acc = FindUser(id);
        return Props(Msg(enumS2C.SERVER_ADD_OBJECT).Long(id).Short(1).Int(0), "Name", acc.Name ?? "", "Sex", (int)acc.Sex, "HeadPhoto", HeadPhoto(id), "RoomId", room.ID);
    }

    // The wedding room the role is a guest of, or null.
    CMarryRoom WeddingOf(long userID)
    {
        return m_MarryRooms.Find(x => x.Guests.Contains(userID));
    }

    void SendToGuests(CMarryRoom room, CWireWriter msg, long skip = 0)
    {
        foreach (long guest in room.Guests.ToArray())
        {
            if (guest != skip)
            {
                SendTo(guest, msg);
            }
        }
    }

    /// <summary>
    /// Goods a role gives (blessings, candies): taken from its bag when it has so many, else bought
    /// as the client's amount box says: at the shop's prices, or (the wedding room's box) its price
    /// all in diamonds. False when it cannot pay.
    /// </summary>
    bool TakeOrBuy(CServerLink link, int configID, int num, bool inDiamonds)
    {
        if (Owned(link.UserID, configID) >= num)
        {
            TakeFromBag(link, configID, num);
            return true;
        }
        CAccount acc = FindUser(link.UserID);
        int[] goods = Array.Find(s_Goods, g => g[0] == configID);
        if (null == acc || null == goods)
        {
            return false;
        }
        long gold = inDiamonds ? 0 : (long)Price(goods, 2) * num;
        int diamonds = (inDiamonds && 0 == Price(goods, 3) ? Price(goods, 2) : Price(goods, 3)) * num;
        if (acc.Gold < gold || acc.Diamond < diamonds)
        {
            return false;
        }
        acc.Gold -= gold;
        acc.Diamond -= diamonds;
        SendMoney(link, acc);
        return true;
    }

    /// <summary>
    /// Request: blessing (small or big), amount, room id. The blessings leave the bag (or are
    /// bought) and the room keeps their value. Answer: 0 done, 1 no amount or no blessing, 2 no
    /// such room, 3 cannot pay.
    /// </summary>
    void OnBless(CServerLink link, List<object> units)
    {
        int gift = Arg(units, 1), num = Arg(units, 2);
        CMarryRoom room = m_MarryRooms.Find(x => x.ID == Arg(units, 3));
        int result = num <= 0 || (BLESS_SMALL != gift && BLESS_BIG != gift) ? 1 : null == room ? 2 : !TakeOrBuy(link, gift, num, false) ? 3 : 0;
        if (0 == result)
        {
            int had;
            room.Blessings.TryGetValue(link.UserID, out had);
            room.Blessings[link.UserID] = had + num * (BLESS_BIG == gift ? BLESS_BIG_VALUE : BLESS_SMALL_VALUE);
        }
        link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_MARRAY_BLESS, result));
    }

    /// <summary>
    /// Request: amount. A host of the wedding room it is in gives that many wedding candies from
    /// its bag (or bought) to the room. Answer: 0 done, 1 no amount or cannot pay, 2 no host of a
    /// wedding room; then the amount given. The room's other roles get the room's candies.
    /// </summary>
    void OnGiveCandies(CServerLink link, List<object> units)
    {
        int num = Arg(units, 1);
        CMarryRoom room = m_MarryRooms.Find(x => x.Guests.Contains(link.UserID) && (x.User1 == link.UserID || x.User2 == link.UserID));
        int result = null == room ? 2 : num <= 0 || !TakeOrBuy(link, WEDDING_CANDY, num, true) ? 1 : 0;
        if (0 != result)
        {
            link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_GIVE_CANDIES, result, 0));
            return;
        }
        room.Candies += num;
        link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_GIVE_CANDIES, 0, num));
        SendToGuests(room, Custom((int)CustomServer.CustomServer_RESPONSE_REFRESH_CANDIES, room.Candies), link.UserID);
    }

    /// <summary>
    /// A host in its wedding room starts the wedding. Answer: 0 started, 1 no host in a wedding
    /// room, 2 started already. Once started, each other role in the room gets the wedding's tag
    /// (1, on); the host's answer begins its own (a tag read after it, while the ceremony hides the
    /// room, would begin the ceremony again at its end).
    /// </summary>
    void OnBeginMarry(CServerLink link, List<object> units)
    {
        CMarryRoom room = m_MarryRooms.Find(x => x.Guests.Contains(link.UserID) && (x.User1 == link.UserID || x.User2 == link.UserID));
        int result = null == room ? 1 : room.Started ? 2 : 0;
        link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_BEGIN_MARRAY, result));
        if (0 != result)
        {
            return;
        }
        room.Started = true;
        SendToGuests(room, Custom((int)CustomServer.CustomServer_RESPONSE_REFRESH_MARRAY_TAG, 1), link.UserID);
    }

    /// <summary>
    /// A role in a wedding room takes one of the candies its hosts gave into its bag. Answer:
    /// 0 taken, 1 none left, 2 in no wedding room; then the room's candies left.
    /// </summary>
    void OnGetCandies(CServerLink link, List<object> units)
    {
        CMarryRoom room = WeddingOf(link.UserID);
        int result = null == room ? 2 : 0 == room.Candies ? 1 : 0;
        if (0 == result)
        {
            room.Candies--;
            AddToBag(link.UserID, WEDDING_CANDY, 1);
            SendItem(link, WEDDING_CANDY);
        }
        link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_GET_CANDIES, result, null == room ? 0 : room.Candies));
    }

    /// <summary>
    /// Request: a role. Answer: its state, 0 single, 1 a lover, 2 a partner (the couple has its
    /// wedding room).
    /// </summary>
    void OnIsLover(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : link.UserID;
        link.Send(Custom((int)CustomServer.CustomServer_RESPONSE_IS_LOVERS, LoveState(target)));
    }

    // A role's love state: 0 single, 1 a lover, 2 a partner (the couple has its wedding room).
    int LoveState(long userID)
    {
        return !m_Lovers.ContainsKey(userID) ? 0 : null == FindMarryRoom(userID) ? 1 : 2;
    }

    /// <summary>
    /// The blessings of the asker's wedding room, most first: result (1, or 2 when in none),
    /// count, then rank, the blessing role (name, vip, sex), the bride or groom it blessed, amount.
    /// </summary>
    void OnBlessList(CServerLink link, List<object> units)
    {
        CMarryRoom room = WeddingOf(link.UserID) ?? FindMarryRoom(link.UserID);
        List<KeyValuePair<long, int>> list = null == room ? new List<KeyValuePair<long, int>>() : new List<KeyValuePair<long, int>>(room.Blessings);
        list.Sort((x, y) => y.Value.CompareTo(x.Value));
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_RESPONSE_MARRAY_BLESSLIST, null == room ? 2 : 1, list.Count };
        for (int i = 0; i < list.Count; ++i)
        {
            CAccount from = FindUser(list[i].Key), to = FindUser(room.User1);
            reply.AddRange(new object[] { i + 1, from.Name ?? "", 0, (int)from.Sex, to.Name ?? "", 0, (int)to.Sex, list[i].Value });
        }
        link.Send(Custom(reply.ToArray()));
    }
}
