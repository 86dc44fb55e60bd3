// Stand-in for the game's servers: roles searched by name and followed; two roles that follow
// each other are friends; each role's black list and the friends it marks special (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Who follows whom.
    Dictionary<long, HashSet<long>> m_Follows = new Dictionary<long, HashSet<long>>();
    // Whom each role has blocked, and whom it marks special.
    Dictionary<long, HashSet<long>> m_Blacks = new Dictionary<long, HashSet<long>>();
    Dictionary<long, HashSet<long>> m_Specials = new Dictionary<long, HashSet<long>>();

    void RegisterFriends()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_Search_Target_Friend] = OnFriendSearch;
        m_CustomHandlers[(int)CustomClient.CustomClient_Add_Player_Focus] = OnFriendFollow;
        m_CustomHandlers[(int)CustomClient.CustomClient_Delete_Friend] = OnFriendUnfollow;
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_Friends_List] = OnFriendList;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_USERINFO_SIMPLE] = OnUserInfoSimple;
        m_CustomHandlers[(int)CustomClient.CustomClient_Search_Near_Roles] = OnNearRoles;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_ADD_BLACKUSER] = OnAddBlack;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_DELETE_BLACKUSER] = OnDeleteBlack;
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_Attention_Friend] = OnSpecialFriend;
    }

    bool Follows(long who, long whom)
    {
        HashSet<long> set;
        return m_Follows.TryGetValue(who, out set) && set.Contains(whom);
    }

    // One player row as the client reads it: id, name, sex, level, vip, online state, photo,
    // lover (the asker's LoveState when the row is its lover, else 0), member level, special, head box.
    object[] FriendRow(CAccount acc, long asker, bool special = false)
    {
        bool online = Array.Exists(m_Links.ToArray(), l => l.UserID == acc.UserID);
        return new object[] { acc.UserID, acc.Name ?? "", (int)acc.Sex, acc.Level, 0, online ? 1 : 0, HeadPhoto(acc.UserID), m_Lovers.TryGetValue(asker, out long lover) && lover == acc.UserID ? LoveState(asker) : 0, 0, special ? 1 : 0, 0 };
    }

    /// <summary>
    /// Request: a name. Answer: count, then each role whose name holds it, with distance 0.
    /// </summary>
    void OnFriendSearch(CServerLink link, List<object> units)
    {
        string key = units.Count > 1 ? units[1] as string : null;
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_PUSH_NEAR_PLAYERS, 0 };
        lock (this)
        {
            foreach (CAccount acc in m_Accounts.Values)
            {
                if (!string.IsNullOrEmpty(key) && acc.Name != null && acc.Name.Contains(key) && acc.UserID != link.UserID)
                {
                    reply.AddRange(FriendRow(acc, link.UserID));
                    reply.Add(0);
                    reply[1] = (int)reply[1] + 1;
                }
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// The search page's own list (on opening, or a search with no name): as a search's answer, the
    /// other roles online, each at distance 0 (the stand-in knows no place).
    /// </summary>
    void OnNearRoles(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_PUSH_NEAR_PLAYERS, 0 };
        foreach (CServerLink other in m_Links.ToArray())
        {
            CAccount acc = FindUser(other.UserID);
            if (other.UserID != link.UserID && null != acc && null != acc.Name && !reply.Contains(acc.UserID))
            {
                reply.AddRange(FriendRow(acc, link.UserID));
                reply.Add(0);
                reply[1] = (int)reply[1] + 1;
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: the role to follow. Answer to the follower: the list it lands in (friend when
    /// followed back, else focused) and the role; the followed role, when online, gets the
    /// follower as a friend or fan.
    /// </summary>
    void OnFriendFollow(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        CAccount me = FindUser(link.UserID);
        CAccount other = FindUser(target);
        if (null == me || null == other || target == link.UserID)
        {
            return;
        }
        bool mutual;
        lock (this)
        {
            if (!m_Follows.ContainsKey(link.UserID))
            {
                m_Follows[link.UserID] = new HashSet<long>();
            }
            m_Follows[link.UserID].Add(target);
            mutual = Follows(target, link.UserID);
        }
        // Server list types are the client's plus one: 1 friend, 2 focused, 3 fans.
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_PUSH_ADD_FRIEND, mutual ? 1 : 2 };
        reply.AddRange(FriendRow(other, link.UserID));
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
        foreach (CServerLink l in m_Links.ToArray())
        {
            if (l.UserID == target)
            {
                List<object> push = new List<object> { (int)CustomServer.CustomServer_PUSH_ADD_FRIEND, mutual ? 1 : 3 };
                push.AddRange(FriendRow(me, target));
                l.Send(Msg(enumS2C.SERVER_CUSTOM).Units(push.ToArray()));
            }
        }
    }

    /// <summary>
    /// Request: the server list type the role is on (1 friend, 2 focused), the role. The follow is
    /// dropped, and the role's special mark with it. Answer: result (0 done, 1 the role is not followed), the
    /// list type, the role; the role, when online, loses the follower from its fans (or its friends, where the
    /// follower now is focused).
    /// </summary>
    void OnFriendUnfollow(CServerLink link, List<object> units)
    {
        long target = units.Count > 2 && units[2] is long ? (long)units[2] : 0;
        bool removed, mutual;
        lock (this)
        {
            removed = PerRole(m_Follows, link.UserID).Remove(target);
            mutual = Follows(target, link.UserID);
            PerRole(m_Specials, link.UserID).Remove(target);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_DELETE_FRIEND, removed ? 0 : 1, Arg(units, 1), target));
        CAccount me = FindUser(link.UserID);
        if (removed && null != me)
        {
            SendTo(target, Custom((int)CustomServer.CustomServer_DELETE_FRIEND, 0, mutual ? 1 : 3, link.UserID));
            if (mutual)
            {
                List<object> push = new List<object> { (int)CustomServer.CustomServer_PUSH_ADD_FRIEND, 2 };
                push.AddRange(FriendRow(me, target));
                SendTo(target, Custom(push.ToArray()));
            }
        }
    }

    /// <summary>
    /// Request: server list type, page (from 1), page size. Answer: the list type, count, rows
    /// (4 the black list).
    /// </summary>
    void OnFriendList(CServerLink link, List<object> units)
    {
        int type = Arg(units, 1);
        int size = Math.Max(1, Arg(units, 3));
        List<CAccount> list = new List<CAccount>();
        lock (this)
        {
            foreach (CAccount acc in m_Accounts.Values)
            {
                bool mine = Follows(link.UserID, acc.UserID);
                bool theirs = Follows(acc.UserID, link.UserID);
                if ((1 == type && mine && theirs) || (2 == type && mine && !theirs) || (3 == type && theirs && !mine)
                    || (4 == type && PerRole(m_Blacks, link.UserID).Contains(acc.UserID)))
                {
                    list.Add(acc);
                }
            }
        }
        int first = Math.Min(list.Count, (Math.Max(1, Arg(units, 2)) - 1) * size);
        int count = Math.Min(size, list.Count - first);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_FRIEND_LIST, type, count };
        foreach (CAccount acc in list.GetRange(first, count))
        {
            reply.AddRange(FriendRow(acc, link.UserID, PerRole(m_Specials, link.UserID).Contains(acc.UserID)));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
        BackToRoom(link);
    }

    /// <summary>
    /// Request: the role to block. Answer: result (0 done, 1 no such role), then its row.
    /// </summary>
    void OnAddBlack(CServerLink link, List<object> units)
    {
        CAccount other = FindUser(units.Count > 1 && units[1] is long ? (long)units[1] : 0);
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_ADD_BLACK_RESULT, 1 };
        if (null != other && other.UserID != link.UserID)
        {
            lock (this)
            {
                PerRole(m_Blacks, link.UserID).Add(other.UserID);
            }
            reply[1] = 0;
            reply.AddRange(FriendRow(other, link.UserID));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: the role to unblock. Answer: result (0 done, 1 not on the black list), the role.
    /// </summary>
    void OnDeleteBlack(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        bool removed;
        lock (this)
        {
            removed = PerRole(m_Blacks, link.UserID).Remove(target);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_DELETE_BLACK_RESULT, removed ? 0 : 1, target));
    }

    /// <summary>
    /// Request: 0 to mark a friend special, 1 to unmark; the friend; the server list type. Answer:
    /// the list type, the friend and the flag; a role not followed gets none.
    /// </summary>
    void OnSpecialFriend(CServerLink link, List<object> units)
    {
        int flag = Arg(units, 1);
        long target = units.Count > 2 && units[2] is long ? (long)units[2] : 0;
        lock (this)
        {
            if (!Follows(link.UserID, target))
            {
                return;
            }
            if (0 == flag)
            {
                PerRole(m_Specials, link.UserID).Add(target);
            }
            else
            {
                PerRole(m_Specials, link.UserID).Remove(target);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Response_Attention_Friend, Arg(units, 3), target, flag));
    }

    /// <summary>
    /// Request: count, user ids. Answer: count, then each known role's id, photo, name, sex, vip,
    /// member level, status, online state, head box and chat bubble.
    /// </summary>
    void OnUserInfoSimple(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_GET_USERINFO_SIMPLE, 0 };
        for (int i = 2; i < units.Count; i++)
        {
            CAccount acc = units[i] is long ? FindUser((long)units[i]) : null;
            if (null != acc)
            {
                bool online = Array.Exists(m_Links.ToArray(), l => l.UserID == acc.UserID);
                reply.AddRange(new object[] { acc.UserID, HeadPhoto(acc.UserID), acc.Name ?? "", (int)acc.Sex, 0, 0, 0, online ? 1 : 0, 0, 0 });
                reply[1] = (int)reply[1] + 1;
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }
}
