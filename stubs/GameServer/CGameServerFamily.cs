// Stand-in for the game's servers: families of peers, joined by a request the other role accepts
// and parted with a break card or diamonds (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;

public partial class CGameServer
{
    // Each role's family: relation type (1xx elder, 2xx peer, 3xx junior) to the role in it.
    Dictionary<long, SortedDictionary<int, long>> m_Families = new Dictionary<long, SortedDictionary<int, long>>();
    // Parting takes a break card, else these diamonds (as the parting's confirmation says).
    const int FAMILY_BREAK_CARD = 20007, FAMILY_BREAK_DIAMONDS = 10;

    void RegisterFamily()
    {
        m_CustomHandlers[991] = OnFamilyRequest;
        m_CustomHandlers[992] = OnFamilyAnswer;
        m_CustomHandlers[994] = OnFamilyPositions;
        m_CustomHandlers[995] = (link, units) => SendFamily(link, units.Count > 1 && units[1] is long ? (long)units[1] : 0);
        m_CustomHandlers[997] = OnFamilyBreak;
    }

    SortedDictionary<int, long> Family(long userID)
    {
        return PerRole(m_Families, userID);
    }

    // Answer: the role, count, then for each: type, id, name, love, level, photo, sex, vip, online.
    void SendFamily(CServerLink link, long userID)
    {
        List<object> units = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_FAMILY_INFO_ACK, userID, Family(userID).Count };
        foreach (KeyValuePair<int, long> kin in Family(userID))
        {
            CAccount acc = FindUser(kin.Value);
            units.AddRange(new object[] { kin.Key, kin.Value, acc?.Name ?? "", 0, acc?.Level ?? 1, HeadPhoto(kin.Value), (int)(acc?.Sex ?? 0), 0, m_Links.Exists(l => l.UserID == kin.Value) ? 1 : 0 });
        }
        link.Send(Custom(units.ToArray()));
    }

    /// <summary>
    /// Request: the role to ask. Answer: its id, sex, name and the peer places it may take in the
    /// asking role's family (brother or sister by its sex, 0 male; older or younger) that are still free.
    /// </summary>
    void OnFamilyPositions(CServerLink link, List<object> units)
    {
        CAccount target = FindUser(units.Count > 1 && units[1] is long ? (long)units[1] : 0);
        if (null == target || target.UserID == link.UserID)
        {
            return;
        }
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_PINQIN_POSITIONLIST_ACK, target.UserID, (int)target.Sex, target.Name ?? "" };
        List<int> free = new List<int>(0 == target.Sex ? new[] { 200, 203 } : new[] { 204, 207 }).FindAll(t => !Family(link.UserID).ContainsKey(t));
        reply.Add(free.Count);
        free.ForEach(t => reply.Add(t));
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: flag, the place offered, the role asked, a note. The asked role gets the place,
    /// the asking role's id and name (sex 100 marks a request to answer).
    /// </summary>
    void OnFamilyRequest(CServerLink link, List<object> units)
    {
        int type = Arg(units, 2);
        long target = units.Count > 3 && units[3] is long ? (long)units[3] : 0;
        CAccount from = FindUser(link.UserID);
        if (null == from || null == FindUser(target) || target == link.UserID || type / 100 != 2 || Family(link.UserID).ContainsKey(type))
        {
            return;
        }
        SendTo(target, Custom((int)CustomServer.SERVER_CUSTOMMSG_FAMILY_ADD_REQUEST, 0, type, from.UserID, from.Name ?? "", Arg(units, 1), 100));
    }

    /// <summary>
    /// Request: 0, 0 accept or 1 refuse, the place, the asking role, flag, its name. On accepting
    /// both join each other's family (the asking role as the opposite peer, by its sex); both get
    /// the pair and their families.
    /// </summary>
    void OnFamilyAnswer(CServerLink link, List<object> units)
    {
        int type = Arg(units, 3);
        CAccount asker = FindUser(units.Count > 4 && units[4] is long ? (long)units[4] : 0);
        CAccount me = FindUser(link.UserID);
        if (0 != Arg(units, 2) || null == asker || null == me || type / 100 != 2 || Family(asker.UserID).ContainsKey(type))
        {
            return;
        }
        int back = (0 == asker.Sex ? 200 : 204) + (200 == type || 204 == type ? 3 : 0);
        Family(asker.UserID)[type] = me.UserID;
        Family(me.UserID)[back] = asker.UserID;
        CWireWriter formed = Custom((int)CustomServer.SERVER_CUSTOMMSG_FAMILY_AGREEORFEFUSE_ACK, asker.UserID, me.UserID, back, type, HeadPhoto(asker.UserID), HeadPhoto(me.UserID),
            (int)asker.Sex, (int)me.Sex, asker.Name ?? "", me.Name ?? "");
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (other.UserID == asker.UserID || other.UserID == me.UserID)
            {
                other.Send(formed);
                SendFamily(other, other.UserID);
            }
        }
    }

    /// <summary>
    /// Request: the role in the family to part from. Paid with a break card, else with diamonds
    /// (nothing happens when the role cannot pay): both leave each other's family and get their freed places; the
    /// leaving role is told.
    /// </summary>
    void OnFamilyBreak(CServerLink link, List<object> units)
    {
        long other = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        CAccount acc = FindUser(link.UserID);
        if (!Family(link.UserID).ContainsValue(other))
        {
            return;
        }
        if (Owned(link.UserID, FAMILY_BREAK_CARD) > 0)
        {
            TakeFromBag(link, FAMILY_BREAK_CARD, 1);
        }
        else if (null != acc && acc.Diamond >= FAMILY_BREAK_DIAMONDS)
        {
            acc.Diamond -= FAMILY_BREAK_DIAMONDS;
            SendMoney(link, acc);
        }
        else
        {
            return;
        }
        // A freed place goes as an empty one: the client keeps a place it is not sent.
        foreach (long[] pair in new[] { new[] { link.UserID, other }, new[] { other, link.UserID } })
        {
            List<object> freed = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_FAMILY_INFO_ACK, pair[0], 0 };
            foreach (KeyValuePair<int, long> kin in new List<KeyValuePair<int, long>>(Family(pair[0])))
            {
                if (kin.Value == pair[1])
                {
                    Family(pair[0]).Remove(kin.Key);
                    freed.AddRange(new object[] { kin.Key, 0L, "", 0, 0, 0L, 0, 0, 0 });
                    freed[2] = (int)freed[2] + 1;
                }
            }
            SendTo(pair[0], Custom(freed.ToArray()));
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_FAMILY_BROKEN_ACK, other));
    }
}
