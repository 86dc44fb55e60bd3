// Stand-in for the game's servers: qualifying matches, standings and their rank list (see CGameServer).
using System.Collections.Generic;
using System.Linq;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // The role waiting for a match in each mode.
    Dictionary<int, CServerLink> m_QualifyQueue = new Dictionary<int, CServerLink>();

    void RegisterQualifying()
    {
        m_CustomHandlers[1554] = OnQualifyConfig;
        m_CustomHandlers[979] = OnQualifyStanding;
        m_CustomHandlers[1552] = OnQualifyMatch;
        m_CustomHandlers[1553] = OnQualifyStop;
        m_CustomHandlers[1550] = OnQualifyRankList;
        m_CustomHandlers[1092] = OnQualifyLoading;
    }

    // Each role's ladder in each mode: level (0 before its first match), games, wins, win streak.
    Dictionary<long, Dictionary<int, int[]>> m_Ladders = new Dictionary<long, Dictionary<int, int[]>>();

    int[] Ladder(long userID, int mode)
    {
        lock (m_Ladders)
        {
            Dictionary<int, int[]> modes = PerRole(m_Ladders, userID);
            int[] ladder;
            if (!modes.TryGetValue(mode, out ladder))
            {
                modes[mode] = ladder = new int[4];
            }
            return ladder;
        }
    }

    // A role's standing in a mode: id, name, sex, photo, head box, mode, level, stars, score, games, wins.
    object[] Standing(CAccount acc, int mode)
    {
        int[] ladder = Ladder(acc.UserID, mode);
        return new object[] { acc.UserID, acc.Name ?? "", (int)acc.Sex, HeadPhoto(acc.UserID), 0, mode, ladder[0], LevelEntry(ladder[0])[2], 0, ladder[1], ladder[2] };
    }

    static readonly string[] s_Tiers = { "Bronze", "Silver", "Gold", "Diamond" };
    // The levels of the server's table (three a grade, eight grades a tier).
    const int LADDER_LEVELS = 96;

    // A level's entry: grade, stars in all, star, grade name. Levels 0 to 95 (96 on are legend), three a
    // grade (stars 0 to 2), eight grades a tier: level 0 is Bronze 1, level 95 Diamond 8.
    static object[] LevelEntry(int level)
    {
        return new object[] { level / 3 + 1, 3, level % 3, s_Tiers[level / 24 % 4] + " " + (level / 3 % 8 + 1) };
    }

    /// <summary>
    /// Answer: opening time from and to, the count of modes, each mode's cool-down (none), the count
    /// of levels, each level's entry.
    /// </summary>
    void OnQualifyConfig(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_GET_RANKEDMATCH_CONFIG_ACK, "10:00", "22:00", 2, 0, 0, LADDER_LEVELS };
        for (int level = 0; level < LADDER_LEVELS; ++level)
        {
            reply.AddRange(LevelEntry(level));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: user id, mode. Answer: that role's standing.
    /// </summary>
    void OnQualifyStanding(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser((long)units[1]);
        if (null != acc)
        {
            List<object> reply = new List<object> { (int)CustomServer.CustomServer_Player_Rankedmatch_Data_ACK };
            reply.AddRange(Standing(acc, (int)units[2]));
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
        }
    }

    /// <summary>
    /// Request: mode, pay to skip the cool-down, index. The first role of a mode waits (state 0);
    /// the next one is matched with it: each gets state 1 and the other's standing.
    /// </summary>
    void OnQualifyMatch(CServerLink link, List<object> units)
    {
        int mode = (int)units[1];
        CServerLink other;
        lock (m_QualifyQueue)
        {
            if (!m_QualifyQueue.TryGetValue(mode, out other) || other == link)
            {
                m_QualifyQueue[mode] = link;
                other = null;
            }
            else
            {
                m_QualifyQueue.Remove(mode);
            }
        }
        if (null == other)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Start_RankedMatch_Ack, mode, 0, 0));
            return;
        }
        // Both leave any room they are in and enter an arena room (scene 2002, main type 3, the room's song, the
        // ladder's mode its key mode: 0 bubble, 1 classic, whose song level is as a room's setting makes it);
        // the first seeker hosts; the roles are there before the match is told.
        LeaveRoom(other.UserID);
        LeaveRoom(link.UserID);
        CRoomState room = new CRoomState { ID = m_NextRoomID++, Name = "", SceneModel = 2002, MainType = 3, RoomType = mode, Host = other.UserID,
            KeyMode = mode, MusicLevel = MusicLevel(mode, mode) };
        lock (m_Rooms)
        {
            m_Rooms.Add(room);
        }
        foreach (CServerLink member in new CServerLink[] { other, link })
        {
            room.Members.Add(member.UserID);
            SendRoomScene(member, room);
        }
        foreach (CServerLink[] pair in new CServerLink[][] { new CServerLink[] { link, other }, new CServerLink[] { other, link } })
        {
            List<object> reply = new List<object> { (int)CustomServer.CustomServer_Start_RankedMatch_Ack, mode, 1, 0 };
            reply.AddRange(Standing(FindUser(pair[1].UserID), mode));
            pair[0].Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
        }
    }

    // An arena member's loading step, to every member; once all have loaded (100) the song starts on the stage.
    void OnQualifyLoading(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null == room || 3 != room.MainType)
        {
            return;
        }
        SendToRoom(room, Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID), "LoadState", (int)units[1]));
        if (100 == (int)units[1] && !room.Ready.Contains(link.UserID))
        {
            room.Ready.Add(link.UserID);
        }
        if (room.Members.TrueForAll(room.Ready.Contains) && 2 != room.State)
        {
            room.State = 2;
            SendToRoom(room, Props(Msg(enumS2C.SERVER_SCENE_PROPERTY), "State", room.State));
            SendToRoom(room, Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CUSTOMMSG_RESTART_GAME));
        }
    }

    /// <summary>
    /// At an arena song's end each member gets its ladder result: 1 won, 2 lost, 0 drawn (by total
    /// score), the mode, level now and before (a win goes up one, a loss down one, counted from 1 for a role's level 0 before its first match, never below 1),
    /// score now and before (none), rank (none), win streak.
    /// </summary>
    void SendLadderResult(CRoomState room, Dictionary<long, int> totals)
    {
        foreach (CServerLink member in m_Links.ToArray())
        {
            if (room.Members.Contains(member.UserID))
            {
                int mine = totals[member.UserID], best = 0;
                foreach (KeyValuePair<long, int> t in totals)
                {
                    best = t.Key != member.UserID && t.Value > best ? t.Value : best;
                }
                int result = mine > best ? 1 : mine < best ? 2 : 0;
                int[] ladder = Ladder(member.UserID, room.RoomType);
                int before = ladder[0];
                ladder[0] = System.Math.Max(1, System.Math.Max(1, before) + (1 == result ? 1 : 2 == result ? -1 : 0));
                ladder[1]++;
                ladder[2] += 1 == result ? 1 : 0;
                ladder[3] = 1 == result ? ladder[3] + 1 : 0;
                member.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_LADDER_RESULT, result,
                    room.RoomType, ladder[0], before, 0, 0, 0, ladder[3]));
            }
        }
    }

    // A seeker who stops (or whose link closed) leaves the queue.
    void OnQualifyStop(CServerLink link, List<object> units)
    {
        lock (m_QualifyQueue)
        {
            foreach (int mode in new List<int>(m_QualifyQueue.Keys))
            {
                if (m_QualifyQueue[mode] == link)
                {
                    m_QualifyQueue.Remove(mode);
                }
            }
        }
    }

    /// <summary>
    /// Request: mode, list (0 running, 1 last). Answer: mode, first index 0, the list flag, the
    /// asker's rank (-1 none), a description, count, then each role's standing and rank; roles
    /// rank as the window's title says, by grade (their level in the mode: grade and star), then
    /// score (none is kept here), then in the order they came.
    /// </summary>
    void OnQualifyRankList(CServerLink link, List<object> units)
    {
        int mode = (int)units[1];
        List<CAccount> roles = m_Accounts.Values.Where(x => null != x.Name).OrderByDescending(x => Ladder(x.UserID, mode)[0]).ThenBy(x => x.UserID).ToList();
        int mine = roles.FindIndex(x => x.UserID == link.UserID);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_CUSTOMMSG_GET_MATCH_RANKLIST_ACK, mode, 0, (int)units[2],
            mine < 0 ? -1 : mine + 1, "", roles.Count };
        for (int i = 0; i < roles.Count; ++i)
        {
            reply.AddRange(Standing(roles[i], mode));
            reply.Add(i + 1);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }
}
