// Stand-in for the game's servers: dance rooms, listed, opened, entered and left (see CGameServer).
using System.Collections.Generic;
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
    }

    const int ROOM_MAX_MEMBERS = 4;
    const int ROOM_PAGE_SIZE = 6;
    const int ROOM_NAME_MAX = 14;
    List<CRoomState> m_Rooms = new List<CRoomState>();
    int m_NextRoomID = 1;

    void RegisterRooms()
    {
        m_Handlers[(short)enumC2S.CLIENT_ROOM_LIST] = OnRoomList;
        m_Handlers[(short)enumC2S.CLIENT_CREATE_ROOM] = OnCreateRoom;
        m_Handlers[(short)enumC2S.CLIENT_ENTRY_ROOM] = OnEntryRoom;
        m_CustomHandlers[(int)CustomClient.CustomClient_ReturnLobby] = (link, units) => LeaveRoom(link.UserID);
        m_CustomHandlers[1041] = OnRoomChat;
    }

    /// <summary>
    /// Request: only-free flag, main type, level, page (from 1), mode filters. Answer: pages,
    /// page, count, then each room: id, name, state, men, women, locked, song level, play mode,
    /// key mode, top-card time. Rooms of the asked main type and level only.
    /// </summary>
    void OnRoomList(CServerLink link, CWireReader r)
    {
        bool onlyFree = 0 != r.Int();
        int mainType = r.Int();
        int roomType = r.Int();
        int page = System.Math.Max(1, r.Int());
        CWireWriter reply;
        lock (m_Rooms)
        {
            List<CRoomState> rooms = m_Rooms.FindAll(x => x.MainType == mainType && x.RoomType == roomType && (!onlyFree || x.Members.Count < ROOM_MAX_MEMBERS));
            int first = (page - 1) * ROOM_PAGE_SIZE;
            int count = System.Math.Max(0, System.Math.Min(ROOM_PAGE_SIZE, rooms.Count - first));
            reply = Msg(enumS2C.SERVER_ROOM_LIST).Int((rooms.Count + ROOM_PAGE_SIZE - 1) / ROOM_PAGE_SIZE).Int(page).Int(count);
            foreach (CRoomState room in rooms.GetRange(first, count))
            {
                int women = room.Members.FindAll(id => 1 == FindUser(id).Sex).Count;
                reply.Int(room.ID).Str(room.Name).Int(room.Members.Count < ROOM_MAX_MEMBERS ? 0 : 2).Int(room.Members.Count - women).Int(women)
                    .Int(string.IsNullOrEmpty(room.Password) ? 0 : 1).Int(1).Int(0).Int(0).Int(0);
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
            room.Members.Add(link.UserID);
            m_Rooms.Add(room);
        }
        link.Send(Msg(enumS2C.SERVER_CREATE_ROOM).Int(0));
        SendRoomScene(link, room);
    }

    /// <summary>
    /// Request: entry type, main type, level, room id (-1 for any room with a seat), guild pass,
    /// mode count, password, modes. Answer: 0 entered, 1 full, 2 no such room, 3 wrong password.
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
            result = null == room ? 2 : room.Members.Count >= ROOM_MAX_MEMBERS ? 1 : -1 != id && (room.Password ?? "") != password ? 3 : 0;
        }
        if (0 == result)
        {
            LeaveRoom(link.UserID);
            lock (m_Rooms)
            {
                room.Members.Add(link.UserID);
            }
        }
        link.Send(Msg(enumS2C.SERVER_ENTRY_ROOM).Int(result));
        if (0 == result)
        {
            SendRoomScene(link, room);
        }
    }

    // The waiting room's scene: player, scene, level, main type, seats.
    void SendRoomScene(CServerLink link, CRoomState room)
    {
        link.Send(Msg(enumS2C.SERVER_ENTRY_SCENE).Long(link.UserID).Int(room.SceneModel).Int(room.RoomType).Int(room.MainType).Int(ROOM_MAX_MEMBERS));
    }

    // A player back in the lobby leaves its room; an empty room closes.
    void LeaveRoom(long userID)
    {
        lock (m_Rooms)
        {
            foreach (CRoomState room in m_Rooms)
            {
                room.Members.Remove(userID);
            }
            m_Rooms.RemoveAll(x => 0 == x.Members.Count);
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
}
