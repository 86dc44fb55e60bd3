// Stand-in for the game's servers: dance rooms, listed, opened, entered and left (see CGameServer).
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    class CRoomState
    {
        public int ID;
        public string Name;
        public string Password;
        public int SceneModel;
        public int MainType;
        public int RoomType;
        public List<long> Members = new List<long>();
        public List<long> Ready = new List<long>();
        // Each member's seat (its PosPoint) and heart-mode team (1 red, 2 blue; none 0).
        public Dictionary<long, int> Seats = new Dictionary<long, int>(), Teams = new Dictionary<long, int>();
        // The host, the song (101: the beat map in data/SoundInfo), its level, the stage, play and key modes, 2 while dancing.
        public long Host;
        public int MusicId = 101, MusicLevel = 1, StageModel = 1, PlayMode, KeyMode, State;
    }

    const int ROOM_MAX_MEMBERS = 4;
    const int ROOM_PAGE_SIZE = 6;
    const int ROOM_NAME_MAX = 14;
    // Classic keys, their song level, and the newcomer rooms that play easy only.
    const int KEY_MODE_CLASSICS = 1, MUSIC_LEVEL_CLASSICAL = 10, ROOM_ONLY_EASY = 1;

    // The song level a key mode gives a room: classic songs' own, else an easy-only room's 0 or 1.
    static int MusicLevel(int keyMode, int roomType)
    {
        return KEY_MODE_CLASSICS == keyMode ? MUSIC_LEVEL_CLASSICAL : ROOM_ONLY_EASY == roomType ? 0 : 1;
    }
    List<CRoomState> m_Rooms = new List<CRoomState>();
    int m_NextRoomID = 1;
    List<long> m_BackToRoom = new List<long>(), m_Kicked = new List<long>();
    // The roles invited (1005) into a room (its id), who enter it without its password.
    HashSet<(long, int)> m_RoomInvites = new HashSet<(long, int)>();
    // The random ranges (negative: -1 all, -2 hot, -3 new) of the song areas in text/musicCfg: 1 Japanese and Korean -6, 2 Chinese -4, 3 western -5.
    static readonly int[] s_AreaRanges = { 0, -6, -4, -5 };
    const int RANGE_HOT = -2, RANGE_NEW = -3;

    void RegisterRooms()
    {
        m_Handlers[(short)enumC2S.CLIENT_ROOM_LIST] = OnRoomList;
        m_Handlers[(short)enumC2S.CLIENT_CREATE_ROOM] = OnCreateRoom;
        m_Handlers[(short)enumC2S.CLIENT_ENTRY_ROOM] = OnEntryRoom;
        m_CustomHandlers[(int)CustomClient.CustomClient_ReturnLobby] = (link, units) => { LeaveRoom(link.UserID); link.Send(Msg(enumS2C.SERVER_LOGIN_LOBBY)); };
        m_CustomHandlers[1041] = OnRoomChat;
        m_CustomHandlers[(int)CustomClient.CustomClient_START_INTERACTIVE_ACTIONS] = OnAskInteraction;
        m_CustomHandlers[(int)CustomClient.CustomClient_ACCEED_INTERACTIVE_ACTIONS] = OnAnswerInteraction;
        m_Handlers[(short)enumC2S.CLIENT_QUERY_ROOM_INFO] = OnQueryRoom;
        m_CustomHandlers[(int)CustomClient.CustomClient_CHANGE_ROOM_INFO] = OnChangeRoomInfo;
        m_CustomHandlers[(int)CustomClient.CustomClient_KICKOUT_PLAYER] = OnKickOut;
        m_CustomHandlers[(int)MESSAGE_TYPE.MSG_REQUEST_CHANGESTATE] = OnChangeReadyState;
        m_CustomHandlers[(int)CustomClient.CustomClient_CUSTOMMSG_BUSY_CTRL] = OnBusyState;
        m_CustomHandlers[(int)CustomClient.CustomClient_START_DANCE_MANUAL] = OnStartDance;
        m_CustomHandlers[1094] = OnChooseTeam;
        m_CustomHandlers[(int)CustomClient.CustomClient_RestartGame] = OnContinueRoom;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_INVITE_LIST] = OnInviteList;
        m_CustomHandlers[(int)CustomClient.CustomClient_InviteRolePlayGame] = OnInviteRoles;
        // An invitation's answer (1006: 1 accepts, the inviter, the main type, the room): a refusal ends the invitation.
        m_CustomHandlers[(int)CustomClient.CustomClient_SetInvitePlayGameResult] = (link, units) =>
        {
            if (1 != Arg(units, 1))
            {
                m_RoomInvites.Remove((link.UserID, Arg(units, 4)));
            }
        };
    }

    /// <summary>
    /// The invite window's invitation (1005: each role's id and name, then the room's main type): each listed role online in
    /// no room (as the system list has them) gets 1023: the inviter's id and name, the main type, the inviter's room id and
    /// level (a wedding room's 0).
    /// </summary>
    void OnInviteRoles(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        CMarryRoom wedding = WeddingOf(link.UserID);
        int id = null != room ? room.ID : null != wedding ? wedding.ID : 0;
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (0 != id && units.Contains(other.UserID) && Invitable(other.UserID))
            {
                m_RoomInvites.Add((other.UserID, id));
                other.Send(Custom((int)CustomServer.CustomServer_GetInvitePlayGame, link.UserID, FindUser(link.UserID).Name ?? "",
                    Arg(units, units.Count - 1), id, null != room ? room.RoomType : 0));
            }
        }
    }

    // A role that has come into the lobby (it has a name) and is in no room nor wedding room: the invite window lists it.
    bool Invitable(long userID)
    {
        return null != FindUser(userID)?.Name && null == RoomOf(userID) && null == WeddingOf(userID);
    }

    /// <summary>
    /// The invite window's system list (1018). Answer: count, then each other role online in the
    /// lobby (in no room) as a friend row.
    /// </summary>
    void OnInviteList(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_GET_INVITE_LIST, 0 };
        foreach (CServerLink other in m_Links.ToArray())
        {
            CAccount acc = FindUser(other.UserID);
            if (other.UserID != link.UserID && Invitable(other.UserID) && !reply.Contains(other.UserID))
            {
                reply.AddRange(FriendRow(acc, link.UserID));
                reply[1] = (int)reply[1] + 1;
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: only-free flag, main type, level, page (from 1), the count of modes, then each mode's
    /// play and key mode (none: all). Answer: pages, page, count, then each room: id, name, state,
    /// men, women, locked, song level, play mode, key mode, top-card time. Rooms of the asked main
    /// type, level and modes only.
    /// </summary>
    void OnRoomList(CServerLink link, CWireReader r)
    {
        bool onlyFree = 0 != r.Int();
        int mainType = r.Int();
        int roomType = r.Int();
        int page = System.Math.Max(1, r.Int());
        List<int> modes = new List<int>();
        for (int i = r.Int(); i > 0; --i)
        {
            int play = r.Int();
            modes.Add(r.Int() * 100 + play);
        }
        CWireWriter reply;
        lock (m_Rooms)
        {
            List<CRoomState> rooms = m_Rooms.FindAll(x => x.MainType == mainType && x.RoomType == roomType && (!onlyFree || x.Members.Count < ROOM_MAX_MEMBERS)
                && (0 == modes.Count || modes.Contains(x.KeyMode * 100 + x.PlayMode)));
            int first = (page - 1) * ROOM_PAGE_SIZE;
            int count = System.Math.Max(0, System.Math.Min(ROOM_PAGE_SIZE, rooms.Count - first));
            reply = Msg(enumS2C.SERVER_ROOM_LIST).Int((rooms.Count + ROOM_PAGE_SIZE - 1) / ROOM_PAGE_SIZE).Int(page).Int(count);
            foreach (CRoomState room in rooms.GetRange(first, count))
            {
                int women = room.Members.FindAll(id => 1 == FindUser(id).Sex).Count;
                reply.Int(room.ID).Str(room.Name).Int(room.Members.Count < ROOM_MAX_MEMBERS ? 0 : 2).Int(room.Members.Count - women).Int(women)
                    .Int(string.IsNullOrEmpty(room.Password) ? 0 : 1).Int(room.MusicLevel).Int(room.PlayMode).Int(room.KeyMode).Int(0);
            }
        }
        link.Send(reply);
    }

    /// <summary>
    /// Request: scene, main type, level, guild pass, item, name, password. Answer: 0 opened (and
    /// the opener is taken into it), 1 name empty or too long.
    /// </summary>
    void OnCreateRoom(CServerLink link, CWireReader r)
    {
        CRoomState room = new CRoomState { SceneModel = r.Int(), MainType = r.Int(), RoomType = r.Int() };
        r.Int();
        r.Int();
        room.Name = r.Str();
        room.Password = r.Str();
        if (string.IsNullOrEmpty(room.Name) || room.Name.Length > ROOM_NAME_MAX)
        {
            link.Send(Msg(enumS2C.SERVER_CREATE_ROOM).Int(1));
            return;
        }
        LeaveRoom(link.UserID);
        lock (m_Rooms)
        {
            room.ID = m_NextRoomID++;
            room.Host = link.UserID;
            room.Members.Add(link.UserID);
            m_Rooms.Add(room);
        }
        link.Send(Msg(enumS2C.SERVER_CREATE_ROOM).Int(0));
        SendRoomScene(link, room);
    }

    /// <summary>
    /// Request: entry type, main type, level, room id (-1 for any room with a seat), guild pass,
    /// mode count, password, modes. Answer: 0 entered, 1 full, 2 no such room, 3 wrong password (a role invited into the room needs none).
    /// </summary>
    void OnEntryRoom(CServerLink link, CWireReader r)
    {
        r.Int();
        int mainType = r.Int();
        int roomType = r.Int();
        int id = r.Int();
        r.Int();
        r.Int();
        string password = r.Str();
        CRoomState room;
        int result;
        lock (m_Rooms)
        {
            room = -1 == id ? m_Rooms.Find(x => x.MainType == mainType && x.RoomType == roomType && x.Members.Count < ROOM_MAX_MEMBERS && string.IsNullOrEmpty(x.Password))
                : m_Rooms.Find(x => x.ID == id);
            result = null == room ? 2 : room.Members.Count >= ROOM_MAX_MEMBERS ? 1
                : -1 != id && (room.Password ?? "") != password && !m_RoomInvites.Contains((link.UserID, id)) ? 3 : 0;
        }
        if (0 == result)
        {
            LeaveRoom(link.UserID);
            lock (m_Rooms)
            {
                room.Members.Add(link.UserID);
                m_RoomInvites.Remove((link.UserID, id));
            }
        }
        link.Send(Msg(enumS2C.SERVER_ENTRY_ROOM).Int(result));
        if (0 == result)
        {
            SendRoomScene(link, room);
        }
    }

    // The waiting room's scene (player, scene, level, main type, seats), its properties (its song levels: easy only in a
    // newcomer room), then each member to the newcomer and the newcomer to the others.
    void SendRoomScene(CServerLink link, CRoomState room)
    {
        link.Send(Msg(enumS2C.SERVER_ENTRY_SCENE).Long(link.UserID).Int(room.SceneModel).Int(room.RoomType).Int(room.MainType).Int(ROOM_MAX_MEMBERS));
        link.Send(Props(Msg(enumS2C.SERVER_SCENE_PROPERTY), "RoomName", room.Name, "RoomPwd", room.Password ?? "", "RoomHost", room.Host,
            "RoomMainType", room.MainType, "RoomLvType", (int)(ROOM_ONLY_EASY == room.RoomType ? enumSongLvType.ONLY_EASY : enumSongLvType.NORMAL_AND_EASY),
            "MusicId", room.MusicId, "MusicLevel", room.MusicLevel, "StageModel", room.StageModel, "PlayMode", room.PlayMode, "KeyMode", room.KeyMode, "State", room.State));
        foreach (long id in room.Members.ToArray())
        {
            link.Send(MemberObject(room, id));
        }
        SendToRoom(room, MemberObject(room, link.UserID), link.UserID);
    }

    // A member as the room's others see it (no VIP level, as the role's own), with its seat (the scene point it stands on).
    CWireWriter MemberObject(CRoomState room, long id)
    {
        CAccount acc = FindUser(id);
        return Props(Msg(enumS2C.SERVER_ADD_OBJECT).Long(id).Short(1).Int(0), "Name", acc.Name, "Sex", (int)acc.Sex, "HeadPhoto", HeadPhoto(id), "Vip", 0, "RoomId", room.ID,
            "ReadyState", room.Ready.Contains(id) ? 1 : 0, "PosPoint", Seat(room, id), "TeamId", room.Teams.GetValueOrDefault(id));
    }

    // A member's seat, kept while it stays (a heart team's choice may move it): at first, the first that no other member
    // holds. It is where the role stands, and its card and score seat on the stage.
    static int Seat(CRoomState room, long id)
    {
        int seat;
        if (!room.Seats.TryGetValue(id, out seat))
        {
            for (seat = 0; room.Seats.ContainsValue(seat); ++seat)
            {
            }
            room.Seats[id] = seat;
        }
        return seat;
    }

    // A property stream: count, then each property's index in the table and its value.
    static CWireWriter Props(CWireWriter w, params object[] nameValues)
    {
        w.Short((short)(nameValues.Length / 2));
        for (int i = 0; i < nameValues.Length; i += 2)
        {
            w.Short((short)System.Array.IndexOf(s_PropNames, nameValues[i]));
            object v = nameValues[i + 1];
            if (v is string) { w.Str((string)v); }
            else if (v is long) { w.Long((long)v); }
            else { w.Int((int)v); }
        }
        return w;
    }

    // To every member of the room online, but the one skipped.
    void SendToRoom(CRoomState room, CWireWriter msg, long skip = 0)
    {
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (other.UserID != skip && room.Members.Contains(other.UserID))
            {
                other.Send(msg);
            }
        }
    }

    CRoomState RoomOf(long userID)
    {
        return m_Rooms.Find(x => x.Members.Contains(userID));
    }

    /// <summary>
    /// Request: room id, level, main type. Answer: 1 no such room, else 0, host, level, id, name,
    /// state (0 waiting, 1 dancing), men, women, password flag, play mode, song, song level,
    /// random range, key mode, master, scene, main type (the name a fixed field of 32 characters), then each member: id, name, sex, level, host flag.
    /// </summary>
    void OnQueryRoom(CServerLink link, CWireReader r)
    {
        int id = r.Int();
        CRoomState room = m_Rooms.Find(x => x.ID == id);
        if (null == room)
        {
            link.Send(Msg(enumS2C.SERVER_ROOM_INFO).Byte(1));
            return;
        }
        List<long> men = room.Members.FindAll(x => 1 != FindUser(x).Sex), women = room.Members.FindAll(x => 1 == FindUser(x).Sex);
        CWireWriter w = Msg(enumS2C.SERVER_ROOM_INFO).Byte(0).Long(room.Host).Int(room.RoomType).Int(room.ID).Fixed(room.Name, 32).Int(2 == room.State ? 1 : 0)
            .Int(men.Count).Int(women.Count).Int(string.IsNullOrEmpty(room.Password) ? 0 : 1).Int(room.PlayMode).Int(room.MusicId).Int(room.MusicLevel)
            .Int(0).Int(room.KeyMode).Long(0).Int(room.StageModel).Int(room.MainType);
        men.AddRange(women);
        foreach (long m in men)
        {
            w.Long(m).Str(FindUser(m).Name).Int(FindUser(m).Sex).Int(FindUser(m).Level).Int(m == room.Host ? 1 : 0);
        }
        link.Send(w);
    }

    /// <summary>
    /// The host's change of the room: 1 stage (id), 2 song (id, level, stars, random range), 3 modes (play, key; a change of
    /// key mode sets the song's level as the song choice would: 10 classic, else easy in a newcomer
    /// room, normal otherwise), 5 name, 6 password, 7 host (a member's id: the players' menu); the new scene properties go to
    /// every member. Another member's host change is refused with a hint.
    /// </summary>
    void OnChangeRoomInfo(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null != room && room.Host != link.UserID && 7 == Arg(units, 1))
        {
            SendHint(link, "Room_Host_Only");
        }
        if (null == room || room.Host != link.UserID || units.Count < 3)
        {
            return;
        }
        CWireWriter w = Msg(enumS2C.SERVER_SCENE_PROPERTY);
        switch ((int)units[1])
        {
            case 1: room.StageModel = (int)units[2]; Props(w, "StageModel", room.StageModel); break;
            case 2:
                // A random pick (its range, negative) lands on a song of the range: the client's draw when it is one, else one of them.
                List<int> songs = units.Count > 5 && 0 > (int)units[5] ? RangeSongs((int)units[5]) : new List<int>();
                room.MusicId = 0 == songs.Count || songs.Contains((int)units[2]) ? (int)units[2] : songs[System.Random.Shared.Next(songs.Count)];
                room.MusicLevel = (int)units[3];
                Props(w, "MusicId", room.MusicId, "MusicLevel", room.MusicLevel);
                break;
            case 3:
                if (room.KeyMode != (int)units[3])
                {
                    room.MusicLevel = MusicLevel((int)units[3], room.RoomType);
                }
                room.PlayMode = (int)units[2];
                room.KeyMode = (int)units[3];
                Props(w, "PlayMode", room.PlayMode, "KeyMode", room.KeyMode, "MusicLevel", room.MusicLevel);
                break;
            case 5: room.Name = (string)units[2]; Props(w, "RoomName", room.Name); break;
            case 6: room.Password = (string)units[2]; Props(w, "RoomPwd", room.Password); break;
            case 7:
                if (!(units[2] is long) || !room.Members.Contains((long)units[2]))
                {
                    return;
                }
                room.Host = (long)units[2];
                Props(w, "RoomHost", room.Host);
                break;
            default: return;
        }
        SendToRoom(room, w);
    }

    // The songs of a random range in the client's song list (text/musicCfg), as its song window groups them; hot is all
    // (the hot song the client drew is one of them).
    static List<int> RangeSongs(int range)
    {
        List<int> songs = new List<int>();
        foreach (XmlElement s in TextFile("musicCfg.xml").SelectNodes("/music/song"))
        {
            int area;
            int.TryParse(s.GetAttribute("area"), out area);
            bool inRange = RANGE_NEW == range ? "1" == s.GetAttribute("new") : range >= RANGE_HOT || (area > 0 && area < s_AreaRanges.Length && s_AreaRanges[area] == range);
            if (inRange && "1" != s.GetAttribute("random") && "1" != s.GetAttribute("excepted"))
            {
                songs.Add(int.Parse(s.GetAttribute("id")));
            }
        }
        return songs;
    }

    /// <summary>
    /// The host's kick (1091: a member's id) from the players' menu: the member leaves the room for the lobby, told so with a
    /// hint once the lobby has loaded (one sent before goes with the room's windows); the others see it go. Another member's kick is refused with a hint.
    /// </summary>
    void OnKickOut(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null == room || units.Count < 2 || !(units[1] is long))
        {
            return;
        }
        long target = (long)units[1];
        if (room.Host != link.UserID)
        {
            SendHint(link, "Room_Host_Only");
            return;
        }
        if (target == link.UserID || !room.Members.Contains(target))
        {
            return;
        }
        LeaveRoom(target);
        m_Kicked.Add(target);
        SendTo(target, Msg(enumS2C.SERVER_LOGIN_LOBBY));
    }

    // A member's ready state (1 ready, 0 not), to every member.
    void OnChangeReadyState(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null == room || units.Count < 2)
        {
            return;
        }
        room.Ready.Remove(link.UserID);
        if (1 == (int)units[1])
        {
            room.Ready.Add(link.UserID);
        }
        SendToRoom(room, Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID), "ReadyState", (int)units[1]));
    }

    // A role's busy state (2009: the state, the operation; the rooms' shop 1 and bag 2 opened, 3 when closed): allowed, 1510
    // (1, the state, the operation).
    void OnBusyState(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_BUSY_STATEINFO, 1, Arg(units, 1), Arg(units, 2)));
    }

    // A member's heart-mode team (1 red, 2 blue) and its seat, to every member: the stage's heart cards seat blue on even
    // seats and red on odd ones (GameStageRoleHeart), so a member keeps a seat of its team's or takes the first free one,
    // else one that a member of no team gives up (taking the seat left). A team whose seats its members hold is refused with a hint.
    void OnChooseTeam(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null == room || units.Count < 2)
        {
            return;
        }
        int team = (int)units[1];
        int seat = Seat(room, link.UserID);
        if (seat % 2 != team % 2)
        {
            long[] holders = Enumerable.Range(0, ROOM_MAX_MEMBERS).Select(s => room.Seats.FirstOrDefault(x => x.Value == s).Key).ToArray();
            int to = Enumerable.Range(0, ROOM_MAX_MEMBERS).Where(s => s % 2 == team % 2 && 0 == room.Teams.GetValueOrDefault(holders[s]))
                .OrderBy(s => 0 == holders[s] ? 0 : 1).DefaultIfEmpty(-1).First();
            if (to < 0)
            {
                SendHint(link, "Room_Team_Full");
                return;
            }
            if (0 != holders[to])
            {
                room.Seats[holders[to]] = seat;
                SendToRoom(room, Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(holders[to]), "PosPoint", seat));
            }
            seat = to;
        }
        room.Seats[link.UserID] = seat;
        room.Teams[link.UserID] = team;
        SendToRoom(room, Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID), "TeamId", team, "PosPoint", seat));
    }

    // The host starts the dance once every other member is ready: the room dances and each member loads the stage;
    // a member not ready refuses the start with a hint.
    void OnStartDance(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null == room || room.Host != link.UserID)
        {
            return;
        }
        if (room.Members.Exists(x => x != room.Host && !room.Ready.Contains(x)))
        {
            SendHint(link, "Room_Start_Not_All_Ready");
            return;
        }
        room.State = 2;
        SendToRoom(room, Props(Msg(enumS2C.SERVER_SCENE_PROPERTY), "State", room.State));
        SendToRoom(room, Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CUSTOMMSG_RESTART_GAME));
    }

    // After a song (101) the member goes back through the lobby; its room follows once the lobby has loaded.
    void OnContinueRoom(CServerLink link, List<object> units)
    {
        m_BackToRoom.Add(link.UserID);
        link.Send(Msg(enumS2C.SERVER_LOGIN_LOBBY));
    }

    // As the lobby loads it asks for the friends (929): a member back from a song is in its room again, which waits; the member not ready.
    // One kicked out of its room is told so.
    void BackToRoom(CServerLink link)
    {
        if (m_Kicked.Remove(link.UserID))
        {
            SendHint(link, "Room_Kicked_Out");
        }
        CRoomState room = RoomOf(link.UserID);
        if (m_BackToRoom.Remove(link.UserID) && null != room)
        {
            room.State = 0;
            room.Ready.Remove(link.UserID);
            SendRoomScene(link, room);
        }
    }

    // A player back in the lobby (or whose link closed) leaves its room and the wedding room it is a guest
    // of; the host's seat passes to the next member; an empty room closes.
    void LeaveRoom(long userID)
    {
        // A role that leaves its scene (or link) is no longer shown the professions it was shown.
        lock (this)
        {
            foreach (CProfession profess in m_Professions.Values)
            {
                profess.Viewers.Remove(userID);
            }
        }
        lock (m_Rooms)
        {
            foreach (CRoomState room in m_Rooms)
            {
                if (room.Members.Remove(userID))
                {
                    room.Ready.Remove(userID);
                    room.Seats.Remove(userID);
                    room.Teams.Remove(userID);
                    SendToRoom(room, Msg(enumS2C.SERVER_REMOVE_OBJECT).Long(userID));
                    if (room.Host == userID && 0 < room.Members.Count)
                    {
                        room.Host = room.Members[0];
                        SendToRoom(room, Props(Msg(enumS2C.SERVER_SCENE_PROPERTY), "RoomHost", room.Host));
                    }
                }
            }
            m_Rooms.RemoveAll(x => 0 == x.Members.Count);
            foreach (CMarryRoom wedding in m_MarryRooms.FindAll(x => x.Guests.Remove(userID)))
            {
                SendToGuests(wedding, Msg(enumS2C.SERVER_REMOVE_OBJECT).Long(userID));
                SendToGuests(wedding, Props(Msg(enumS2C.SERVER_SCENE_PROPERTY), "WatchNum", wedding.Guests.Count));
            }
        }
    }

    /// <summary>
    /// Room chat (1041): the serialised chat content goes to every member of the sender's room
    /// (scene chat: sender id, content).
    /// </summary>
    void OnRoomChat(CServerLink link, List<object> units)
    {
        string content = units.Count > 1 ? units[1] as string : null;
        long[] members;
        lock (m_Rooms)
        {
            CRoomState room = m_Rooms.Find(x => x.Members.Contains(link.UserID));
            if (null == room || null == content)
            {
                return;
            }
            members = room.Members.ToArray();
        }
        CWireWriter chat = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CHAT_SCENE, link.UserID, content);
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (System.Array.IndexOf(members, other.UserID) >= 0)
            {
                other.Send(chat);
            }
        }
    }

    /// <summary>
    /// An interaction asked of another member of the room (1080: partner, action): the partner is
    /// asked (1150: asker's id and name, action).
    /// </summary>
    void OnAskInteraction(CServerLink link, List<object> units)
    {
        CAccount asker = FindUser(link.UserID);
        CRoomState room = RoomOf(link.UserID);
        if (units.Count > 2 && units[1] is long && null != room && room.Members.Contains((long)units[1]))
        {
            SendTo((long)units[1], Custom((int)CustomServer.CustomServer_START_INTERACTIVE_ACTIONS, link.UserID, asker.Name ?? "", Arg(units, 2)));
        }
    }

    /// <summary>
    /// The partner's answer (1081: asker, action, 1 yes): the asker hears it (1151: partner's name,
    /// answer); a yes has both play the action before the room (1152: action, asker, partner).
    /// </summary>
    void OnAnswerInteraction(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (units.Count < 4 || !(units[1] is long) || null == room || !room.Members.Contains((long)units[1]))
        {
            return;
        }
        long asker = (long)units[1];
        SendTo(asker, Custom((int)CustomServer.CustomServer_ACCEED_INTERACTIVE_ACTIONS, FindUser(link.UserID).Name ?? "", Arg(units, 3)));
        if (1 == Arg(units, 3))
        {
            SendToRoom(room, Custom((int)CustomServer.CustomServer_DO_INTERACTIVE_ACTIONS, Arg(units, 2), asker, link.UserID));
        }
    }
}
