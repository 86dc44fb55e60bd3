// Stand-in for the game's servers: a profession of love sent to another role, and what its room
// throws and answers (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // A profession shown: the professing role, the role professed to, the roles shown it.
    class CProfession
    {
        public long From, To;
        public List<long> Viewers = new List<long>();
        public bool Answered;
    }

    // The last profession to each role.
    Dictionary<long, CProfession> m_Professions = new Dictionary<long, CProfession>();
    // The profess room's gifts 1-4 (the shop's 30001-30004).
    static readonly string[] s_ProfessGifts = { "a rose", "a lily", "perfume", "a crystal flower" };

    void RegisterProfess()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_PROFESS] = OnProfess;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_LOVERS_DECLARATION] = OnProfessThrow;
    }

    /// <summary>
    /// Request: action (1 profess, 2 accept, 3 refuse), the other role. A profession goes to both
    /// roles and to those in the professing role's scene (its room, else the lobby): the target's
    /// id and name, then the professing role's id and name. An answer of the role professed to is
    /// a line to all of them.
    /// </summary>
    void OnProfess(CServerLink link, List<object> units)
    {
        long target = units.Count > 2 && units[2] is long ? (long)units[2] : 0;
        int action = Arg(units, 1);
        CAccount from = FindUser(2 == action || 3 == action ? target : link.UserID);
        CAccount to = FindUser(2 == action || 3 == action ? link.UserID : target);
        if (action < 1 || action > 3 || null == from || null == to || target == link.UserID)
        {
            return;
        }
        CProfession profess;
        if (1 != action)
        {
            if (m_Professions.TryGetValue(to.UserID, out profess) && profess.From == from.UserID && !profess.Answered)
            {
                profess.Answered = true;
                ProfessLine(profess, to.Name + (2 == action ? " accepts " : " refuses ") + from.Name + "'s love.");
            }
            return;
        }
        profess = new CProfession { From = from.UserID, To = to.UserID };
        CRoomState room;
        lock (m_Rooms)
        {
            room = RoomOf(link.UserID);
            foreach (CServerLink other in m_Links.ToArray())
            {
                if (other.UserID == target || other.UserID == link.UserID || (null != FindUser(other.UserID)?.Name && room == RoomOf(other.UserID)))
                {
                    profess.Viewers.Add(other.UserID);
                }
            }
        }
        m_Professions[to.UserID] = profess;
        CWireWriter msg = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_RESPONSE_PROFESS, to.UserID, to.Name ?? "", from.UserID, from.Name ?? "");
        profess.Viewers.ForEach(id => SendTo(id, msg));
    }

    /// <summary>
    /// Request: action (1 the professing role's gift 1-4, 2 an onlooker's cheer 1 or boo 0), kind,
    /// the role professed to. Each is a line to all who were shown the profession.
    /// </summary>
    void OnProfessThrow(CServerLink link, List<object> units)
    {
        long target = units.Count > 3 && units[3] is long ? (long)units[3] : 0;
        int kind = Arg(units, 2);
        CProfession profess;
        CAccount acc = FindUser(link.UserID);
        if (null == acc || !m_Professions.TryGetValue(target, out profess))
        {
            return;
        }
        if (1 == Arg(units, 1) && link.UserID == profess.From && kind >= 1 && kind <= s_ProfessGifts.Length)
        {
            ProfessLine(profess, acc.Name + " gives " + FindUser(target).Name + " " + s_ProfessGifts[kind - 1] + ".");
        }
        else if (2 == Arg(units, 1) && link.UserID != profess.From && link.UserID != profess.To && profess.Viewers.Contains(link.UserID) && (0 == kind || 1 == kind))
        {
            ProfessLine(profess, acc.Name + (1 == kind ? " cheers for " : " boos ") + FindUser(profess.From).Name + " and " + FindUser(target).Name + ".");
        }
    }

    // A line the profess room shows, to all who were shown the profession and have not left since.
    void ProfessLine(CProfession profess, string text)
    {
        CWireWriter msg = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_LOVERS_DECLARATION_ACK, text);
        profess.Viewers.ForEach(id => SendTo(id, msg));
    }
}
