// Stand-in for the game's servers: part 10's requests (the role's card) (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Per role: the card fields it has set (enumCardParams id -> text or number).
    Dictionary<long, Dictionary<int, object>> m_Cards = new Dictionary<long, Dictionary<int, object>>();

    void RegisterPart10()
    {
        m_CustomHandlers[1011] = OnCardInfo;
        m_CustomHandlers[(int)enumClientOp.enumWndCtrl_SetCardInfo] = OnSetCardInfo;
    }

    Dictionary<int, object> Card(long userID)
    {
        Dictionary<int, object> card;
        if (!m_Cards.TryGetValue(userID, out card))
        {
            m_Cards[userID] = card = new Dictionary<int, object>();
        }
        return card;
    }

    /// <summary>
    /// The card of the user asked for: count, then (field id, value) pairs: user id, name, sex, level
    /// and the fields the role has set.
    /// </summary>
    void OnCardInfo(CServerLink link, List<object> units)
    {
        long userID = units.Count > 1 && units[1] is long ? (long)units[1] : link.UserID;
        CAccount acc = FindUser(userID);
        if (null == acc)
        {
            return;
        }
        List<object> pairs = new List<object> { 1, userID, 2, acc.Name ?? "", 3, (int)acc.Sex, 6, 1 };
        foreach (KeyValuePair<int, object> field in Card(userID))
        {
            pairs.Add(field.Key);
            pairs.Add(field.Value);
        }
        pairs.Insert(0, pairs.Count / 2);
        pairs.Insert(0, (int)CustomServer.CustomServer_Card_Infomation);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(pairs.ToArray()));
    }

    // The role's own card fields, as (field id, value) pairs; the new card is sent back.
    void OnSetCardInfo(CServerLink link, List<object> units)
    {
        for (int i = 1; i + 1 < units.Count; i += 2)
        {
            if (units[i] is int)
            {
                Card(link.UserID)[(int)units[i]] = units[i + 1];
            }
        }
        OnCardInfo(link, new List<object> { 1011, link.UserID });
    }
}
