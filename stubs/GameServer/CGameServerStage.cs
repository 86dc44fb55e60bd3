// Stand-in for the game's servers: a room's dance on the stage (see CGameServer).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // One round: who has loaded, and each member's section scores, judge counts, sections won and best combo.
    class CDance
    {
        public List<long> Loaded = new List<long>();
        public Dictionary<long, List<int>> Scores = new Dictionary<long, List<int>>();
        public Dictionary<long, int[]> Counts = new Dictionary<long, int[]>();
        public Dictionary<long, int> Wins = new Dictionary<long, int>(), MaxCombo = new Dictionary<long, int>();
    }

    Dictionary<CRoomState, CDance> m_Dances = new Dictionary<CRoomState, CDance>();
    // The song of each room's dance to its end (their count is the hot list's and the scores' version), and each role's
    // best total per song and level.
    List<int> m_DancedSongs = new List<int>();
    Dictionary<(long, int, int), int> m_BestScores = new Dictionary<(long, int, int), int>();
    // The top rows the song window shows.
    const int SONG_TOP_ROWS = 3;

    void RegisterStage()
    {
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE] = OnLoadComplete;
        m_CustomHandlers[(int)CustomClient.CustomClient_MusicSectionResult] = OnSectionScore;
        m_CustomHandlers[(int)CustomClient.CustomClient_MusicSectionResult_EN] = OnSectionScore;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_BROADCAST_MSG] = OnDanceBroadcast;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_HOT_MUSIC_TOP_LIST] = OnHotSongs;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_PLAYER_DANCE_MAX_SCORE] = OnMyBestScore;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_DANCE_SCORE_LIST] = OnTopScores;
    }

    /// <summary>
    /// The song window's hot list (1015: the version the client holds): 1045, the version, then the songs rooms have danced
    /// to their end, most danced first (first danced first among equals).
    /// </summary>
    void OnHotSongs(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_TOP_LIST_HOT_MUSIC, m_DancedSongs.Count };
        reply.AddRange(m_DancedSongs.GroupBy(x => x).OrderByDescending(g => g.Count()).Select(g => (object)g.Key));
        link.Send(Custom(reply.ToArray()));
    }

    // The role's best at a song's level (1501: song, level): 1501, the song, the level and the score (0 before one).
    void OnMyBestScore(CServerLink link, List<object> units)
    {
        link.Send(Custom((int)CustomServer.CustomServer_GET_PLAYER_MAX_SCORE, Arg(units, 1), Arg(units, 2),
            m_BestScores.GetValueOrDefault((link.UserID, Arg(units, 1), Arg(units, 2)))));
    }

    /// <summary>
    /// A song level's top rows (1500: version, song, level): 1500, the version, song, level, count, then each row's role id,
    /// name, sex, VIP level (none is VIP here) and best score; best first (first come first among equals).
    /// </summary>
    void OnTopScores(CServerLink link, List<object> units)
    {
        int song = Arg(units, 2), level = Arg(units, 3);
        List<KeyValuePair<(long, int, int), int>> rows = m_BestScores.Where(x => song == x.Key.Item2 && level == x.Key.Item3)
            .OrderByDescending(x => x.Value).Take(SONG_TOP_ROWS).ToList();
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_GET_DANCE_SCORE_LIST, m_DancedSongs.Count, song, level, rows.Count };
        foreach (KeyValuePair<(long, int, int), int> row in rows)
        {
            CAccount acc = FindUser(row.Key.Item1);
            reply.AddRange(new object[] { acc.UserID, acc.Name, (int)acc.Sex, 0, row.Value });
        }
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// A dancer's broadcast to its room (106: kind, user id, value). An emote (kind 2, its number) goes to the room's other
    /// members as a broadcast line of that kind with the dancer's name and the emote's number.
    /// </summary>
    void OnDanceBroadcast(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null == room || (int)CCustomMsgBroadCastID.BroadCastID_UseDanceFace != Arg(units, 1))
        {
            return;
        }
        SendToRoom(room, Custom((int)CustomServer.CustomServer_CUSTOMMSG_BROADCAST_MSG, Arg(units, 1), FindUser(link.UserID).Name, Arg(units, 3).ToString()), link.UserID);
    }

    CDance DanceOf(CRoomState room)
    {
        CDance dance;
        if (!m_Dances.TryGetValue(room, out dance))
        {
            m_Dances[room] = dance = new CDance();
        }
        return dance;
    }

    // A member has loaded the stage: once all have, every member hears that all are ready (a player alone, in PVE, at once).
    void OnLoadComplete(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        CWireWriter ready = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_AllReady);
        if (null == room)
        {
            link.Send(ready);
            return;
        }
        CDance dance = DanceOf(room);
        if (!dance.Loaded.Contains(link.UserID))
        {
            dance.Loaded.Add(link.UserID);
        }
        if (room.Members.TrueForAll(dance.Loaded.Contains))
        {
            SendToRoom(room, ready);
        }
    }

    /// <summary>
    /// A member's section result (index, score, perfect, cool, hit, miss, combo, max combo). Once every
    /// member has sent it: each one's judge counts, section score and sections won so far; after the
    /// song's last section, each one's total, sections won and best combo, then the earnings (the song's experience); the song
    /// and each one's best at its level are kept.
    /// </summary>
    void OnSectionScore(CServerLink link, List<object> units)
    {
        CRoomState room = RoomOf(link.UserID);
        if (null == room || units.Count < 9)
        {
            return;
        }
        CDance dance = DanceOf(room);
        int section = (int)units[1];
        List<int> scores;
        if (!dance.Scores.TryGetValue(link.UserID, out scores))
        {
            dance.Scores[link.UserID] = scores = new List<int>();
        }
        while (scores.Count <= section)
        {
            scores.Add(-1);
        }
        scores[section] = (int)units[2];
        dance.Counts[link.UserID] = new int[] { (int)units[3], (int)units[4], (int)units[5], (int)units[6] };
        dance.MaxCombo[link.UserID] = (int)units[8];
        if (!room.Members.TrueForAll(m => dance.Scores.ContainsKey(m) && dance.Scores[m].Count > section && 0 <= dance.Scores[m][section]))
        {
            return;
        }
        // The one best score above 0 wins the section (a draw wins none).
        int top = room.Members.Max(m => dance.Scores[m][section]);
        List<long> best = room.Members.FindAll(m => dance.Scores[m][section] == top);
        if (0 < top && 1 == best.Count)
        {
            dance.Wins[best[0]] = (dance.Wins.ContainsKey(best[0]) ? dance.Wins[best[0]] : 0) + 1;
        }
        List<object> judge = new List<object> { (int)CustomServer.CustomServer_CUSTOMMSG_KEY_RESULT, section, room.Members.Count };
        List<object> result = new List<object> { (int)CustomServer.CustomServer_MusicSectionResult, section, room.Members.Count };
        foreach (long m in room.Members)
        {
            int[] c = dance.Counts[m];
            judge.AddRange(new object[] { m, c[0], c[1], c[2], c[3] });
            result.AddRange(new object[] { m, dance.Scores[m][section], dance.Wins.ContainsKey(m) ? dance.Wins[m] : 0 });
        }
        SendToRoom(room, Msg(enumS2C.SERVER_CUSTOM).Units(judge.ToArray()));
        SendToRoom(room, Msg(enumS2C.SERVER_CUSTOM).Units(result.ToArray()));
        if (section + 1 < SectionCount(room.MusicId))
        {
            return;
        }
        List<object> end = new List<object> { (int)CustomServer.CustomServer_MusicEndResult, room.Members.Count };
        Dictionary<long, int> totals = new Dictionary<long, int>();
        foreach (long m in room.Members)
        {
            totals[m] = dance.Scores[m].FindAll(x => 0 < x).Sum();
            end.AddRange(new object[] { m, totals[m], dance.Wins.ContainsKey(m) ? dance.Wins[m] : 0, dance.MaxCombo[m] });
            FindUser(m).Score += totals[m];
            if (totals[m] > m_BestScores.GetValueOrDefault((m, room.MusicId, room.MusicLevel)))
            {
                m_BestScores[(m, room.MusicId, room.MusicLevel)] = totals[m];
            }
        }
        m_DancedSongs.Add(room.MusicId);
        end.AddRange(new object[] { SONG_EXPERIENCE, 0, 0, 0 });
        m_Dances.Remove(room);
        // An arena's ladder result goes first: the result window that the song's end opens reads it.
        if (3 == room.MainType)
        {
            SendLadderResult(room, totals);
        }
        SendToRoom(room, Msg(enumS2C.SERVER_CUSTOM).Units(end.ToArray()));
        room.Members.ForEach(m => GainExperience(m, SONG_EXPERIENCE));
        // A song danced to its end moves the daily dance task on.
        m_Links.FindAll(l => room.Members.Contains(l.UserID)).ForEach(l => AdvanceTask(l, TASK_DANCE));
    }

    // The sections of the song's beat map (data/SoundInfo/<song>.xml).
    static int SectionCount(int musicId)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(EngineHost.DataPath, "SoundInfo", musicId + ".xml"));
        return doc.SelectNodes("/movie/sequence[@name='musicSection']/*").Count;
    }
}
