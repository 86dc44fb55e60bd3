// Stand-in for the game's servers: the idol show's popularity list, an idol's detail and the gifts
// given to idols (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Gifts an idol has been given.
    Dictionary<long, int> m_IdolGifts = new Dictionary<long, int>();

    void RegisterIdols()
    {
        m_CustomHandlers[1531] = OnIdolRank;
        m_CustomHandlers[1538] = OnIdolDetail;
        m_CustomHandlers[1556] = OnIdolGift;
    }

    int IdolGifts(long userID)
    {
        int gifts;
        m_IdolGifts.TryGetValue(userID, out gifts);
        return gifts;
    }

    // An idol: id, name, sex, head box, photo, rank now, last week, best, weeks listed, popularity,
    // praises, praised, gifts, clothes, collected (a gift adds one popularity).
    object[] Idol(CAccount acc, int rank)
    {
        int gifts = IdolGifts(acc.UserID);
        return new object[] { acc.UserID, acc.Name ?? "", (int)acc.Sex, 0, 0L, rank, 0, rank, 0, gifts, 0, 0, gifts, 0, 0 };
    }

    /// <summary>
    /// Request: sex (1 women, 0 men). Answer: the most clothes, praises and gifts an idol takes a
    /// day; the asker as an idol, then the count and the roles of that sex, in the order they came.
    /// </summary>
    void OnIdolRank(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Response_Idol_config_Data, 10, 10, 99));
        int sex = (int)units[1];
        List<CAccount> roles = new List<CAccount>(m_Accounts.Values).FindAll(x => null != x.Name && sex == x.Sex);
        roles.Sort((a, b) => a.UserID.CompareTo(b.UserID));
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Response_Idol_Rank };
        reply.AddRange(Idol(FindUser(link.UserID), roles.FindIndex(x => x.UserID == link.UserID) + 1));
        reply.Add(roles.Count);
        for (int i = 0; i < roles.Count; ++i)
        {
            reply.AddRange(Idol(roles[i], i + 1));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: page, idol. Answer: the idol, praises, praised, gifts, clothes, then the count and ids
    /// of the photos kept for it (uploaded from the card or the idol show).
    /// </summary>
    void OnIdolDetail(CServerLink link, List<object> units)
    {
        long idol = (long)units[2];
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Response_Idol_Details, idol, 0, 0, IdolGifts(idol), 0, PhotoIDs(idol).Count };
        foreach (long id in PhotoIDs(idol))
        {
            reply.Add(id);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: idol, gift, count (what the giver lacks is bought). Answer when given: the present
    /// (4 a gift), the idol, the count and the idol's gifts now; then the gift list changed.
    /// </summary>
    void OnIdolGift(CServerLink link, List<object> units)
    {
        long idol = (long)units[1];
        int count = Arg(units, 3);
        if (null == FindUser(idol) || idol == link.UserID || 0 != PayGift(link, Arg(units, 2), count))
        {
            return;
        }
        m_IdolGifts[idol] = IdolGifts(idol) + count;
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Response_Ballot_Idol, 4, idol, count, m_IdolGifts[idol]));
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Idow_Welcom_Good_List));
    }
}
