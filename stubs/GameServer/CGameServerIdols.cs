// Stand-in for the game's servers: the idol show's popularity list, its week's top ten, search and
// favourites, an idol's detail, and the praises and gifts given to idols (see CGameServer).
using System;
using System.Collections.Generic;
using System.Globalization;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Gifts an idol has been given; who praised it (once each praise, within the day's most); each
    // role's favourite idols.
    Dictionary<long, int> m_IdolGifts = new Dictionary<long, int>();
    Dictionary<long, List<long>> m_IdolPraises = new Dictionary<long, List<long>>();
    Dictionary<long, List<long>> m_IdolFavourites = new Dictionary<long, List<long>>();
    // The most clothes, praises and gifts an idol takes a day (sent as 1545); the top ten's size; the
    // popularity list's (the idol list: a role past it is not ranked).
    const int IDOL_MAX_CLOTHES = 10, IDOL_MAX_PRAISES = 10, IDOL_MAX_GIFTS = 99, IDOL_TOP = 10, IDOL_LIST = 100;

    void RegisterIdols()
    {
        m_CustomHandlers[1531] = OnIdolRank;
        m_CustomHandlers[1532] = OnIdolTop10;
        m_CustomHandlers[1533] = OnIdolCollect;
        m_CustomHandlers[1534] = OnIdolFavourites;
        m_CustomHandlers[1535] = OnIdolSearch;
        m_CustomHandlers[1538] = OnIdolDetail;
        m_CustomHandlers[1556] = OnIdolGift;
        m_CustomHandlers[(int)CustomClient.CustomClient_Prise_Player] = OnPraise;
    }

    int IdolGifts(long userID)
    {
        int gifts;
        m_IdolGifts.TryGetValue(userID, out gifts);
        return gifts;
    }

    // A gift or a praise adds one popularity.
    int Popularity(long userID)
    {
        return IdolGifts(userID) + PerRole(m_IdolPraises, userID).Count;
    }

    // The idols of a sex (1 women, 0 men): the named roles, by popularity, then in the order they came.
    List<CAccount> Idols(int sex)
    {
        List<CAccount> roles = new List<CAccount>(m_Accounts.Values).FindAll(x => null != x.Name && sex == x.Sex);
        roles.Sort((a, b) => Popularity(a.UserID) != Popularity(b.UserID) ? Popularity(b.UserID).CompareTo(Popularity(a.UserID)) : a.UserID.CompareTo(b.UserID));
        return roles;
    }

    // An idol as the asker sees it: id, name, sex, head box, photo, rank now (among its sex, 0 past
    // the list), rank in the week shown (the top ten's), best, weeks listed, popularity, praises,
    // praised by the asker, gifts, clothes, collected by the asker, a favourite no longer listed.
    object[] Idol(CAccount acc, long asker, int week = 0)
    {
        int rank = Idols(acc.Sex).FindIndex(x => x.UserID == acc.UserID) + 1;
        rank = rank > IDOL_LIST ? 0 : rank;
        bool favourite = PerRole(m_IdolFavourites, asker).Contains(acc.UserID);
        List<long> praises = PerRole(m_IdolPraises, acc.UserID);
        return new object[] { acc.UserID, acc.Name ?? "", (int)acc.Sex, 0, HeadPhoto(acc.UserID), rank, week, rank, 0 == week ? 0 : 1, Popularity(acc.UserID), praises.Count,
            praises.Contains(asker) ? 1 : 0, IdolGifts(acc.UserID), 0, favourite ? 1 : 0, favourite && 0 == rank ? 1 : 0 };
    }

    // The count, then the idols.
    void AddIdols(List<object> reply, List<CAccount> idols, long asker, bool week)
    {
        reply.Add(idols.Count);
        for (int i = 0; i < idols.Count; ++i)
        {
            reply.AddRange(Idol(idols[i], asker, week ? i + 1 : 0));
        }
    }

    /// <summary>
    /// Request: sex (1 women, 0 men). Answer: the most clothes, praises and gifts an idol takes a
    /// day; the asker as an idol, then the idols of that sex (the first IDOL_LIST).
    /// </summary>
    void OnIdolRank(CServerLink link, List<object> units)
    {
        link.Send(Custom((int)CustomServer.CustomServer_Response_Idol_config_Data, IDOL_MAX_CLOTHES, IDOL_MAX_PRAISES, IDOL_MAX_GIFTS));
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Response_Idol_Rank };
        reply.AddRange(Idol(FindUser(link.UserID), link.UserID));
        List<CAccount> idols = Idols(Arg(units, 1));
        AddIdols(reply, idols.GetRange(0, Math.Min(IDOL_LIST, idols.Count)), link.UserID, false);
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: year, volume, page (0 this week, 1 the one before, 2 the one after), sex. The
    /// stand-in keeps this week alone: its year, volume (the week of the year), dates (none while
    /// no one has popularity: the client shows its empty list's prompt), both ends reached (1, 1),
    /// then the top ten of the sex with any popularity.
    /// </summary>
    void OnIdolTop10(CServerLink link, List<object> units)
    {
        DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        List<CAccount> top = Idols(Arg(units, 4)).FindAll(x => Popularity(x.UserID) > 0);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Response_Idol_Top_Rank, monday.Year, ISOWeek.GetWeekOfYear(monday),
            0 == top.Count ? "" : monday.ToString("yyyy.MM.dd") + "-" + monday.AddDays(6).ToString("MM.dd"), 1, 1 };
        AddIdols(reply, top.GetRange(0, Math.Min(IDOL_TOP, top.Count)), link.UserID, true);
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: 1 collect (again: uncollect, as the card's collect button turns), 2 uncollect; the
    /// idol. Answer: 1 collected or 0 not, the idol, the count of favourites; after an uncollect,
    /// the favourites (the favourites tab drops a row as they come).
    /// </summary>
    void OnIdolCollect(CServerLink link, List<object> units)
    {
        long idol = units.Count > 2 && units[2] is long ? (long)units[2] : 0;
        List<long> favourites = PerRole(m_IdolFavourites, link.UserID);
        bool collect = 1 == Arg(units, 1) && !favourites.Contains(idol) && null != FindUser(idol) && idol != link.UserID;
        favourites.Remove(idol);
        if (collect)
        {
            favourites.Add(idol);
        }
        link.Send(Custom((int)CustomServer.CustomServer_Response_Idol_Collection, collect ? 1 : 0, idol, favourites.Count));
        if (!collect)
        {
            OnIdolFavourites(link, units);
        }
    }

    /// <summary>
    /// Answer: the asker's favourites, in the order collected.
    /// </summary>
    void OnIdolFavourites(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Response_Get_Idol_Collection };
        AddIdols(reply, PerRole(m_IdolFavourites, link.UserID).ConvertAll(FindUser), link.UserID, false);
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: a role's id (the client takes a number only). Answer: 0 and the idol, or 1 no such role.
    /// </summary>
    void OnIdolSearch(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(units.Count > 1 && units[1] is long ? (long)units[1] : 0);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Response_Query_Idol_Info, null == acc || null == acc.Name ? 1 : 0 };
        if (null != acc && null != acc.Name)
        {
            reply.AddRange(Idol(acc, link.UserID));
        }
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// Request: page, idol. Answer: the idol, praises, praised by the asker, gifts, clothes, then the
    /// count and ids of the photos kept for it (uploaded from the card or the idol show).
    /// </summary>
    void OnIdolDetail(CServerLink link, List<object> units)
    {
        long idol = (long)units[2];
        List<long> praises = PerRole(m_IdolPraises, idol);
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_Response_Idol_Details, idol, praises.Count, praises.Contains(link.UserID) ? 1 : 0,
            IdolGifts(idol), 0, PhotoIDs(idol).Count };
        foreach (long id in PhotoIDs(idol))
        {
            reply.Add(id);
        }
        link.Send(Custom(reply.ToArray()));
    }

    /// <summary>
    /// A role praises another (from the idol show or the other's card). Request: the role (then 1,
    /// the idol show's count). Up to the day's most (1545) each praise adds one to the role's
    /// praises and popularity; past it, none. Answer to the idol show: the present (1 praise), the
    /// role, the popularity added, its praises now; to the card (no count): the result, 0 praised or
    /// 1 past the most.
    /// </summary>
    void OnPraise(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        if (null == FindUser(target) || target == link.UserID)
        {
            return;
        }
        List<long> praises = PerRole(m_IdolPraises, target);
        int added = praises.Count < IDOL_MAX_PRAISES ? 1 : 0;
        if (0 != added)
        {
            praises.Add(link.UserID);
        }
        if (units.Count < 3)
        {
            link.Send(Custom((int)CustomServer.CustomServer_PRISE_PLAYER_RESULT, 1 - added));
            return;
        }
        link.Send(Custom((int)CustomServer.CustomServer_Response_Ballot_Idol, 1, target, added, praises.Count));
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
        FindUser(idol).Charm += count;
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Response_Ballot_Idol, 4, idol, count, m_IdolGifts[idol]));
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Idow_Welcom_Good_List));
    }
}
