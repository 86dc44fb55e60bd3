// Stand-in for the game's servers: the wish fountain (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Free wishes (five with gold, one with diamonds), the price of one wish, the prizes given in turn.
    const int WISH_FREE_GOLD = 5, WISH_FREE_DIAMOND = 1, WISH_GOLD_PRICE = 100, WISH_DIAMOND_PRICE = 20;
    static readonly int[] s_WishPrizes = { 30001, 10001, 80101 };

    // Per role: free gold wishes used, free diamond wishes used, wishes made.
    Dictionary<long, int[]> m_Wishes = new Dictionary<long, int[]>();

    void RegisterWishes()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_TREVI_DATA] = (link, units) => SendWishData(link);
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_TREVI_LOTTERY_AWARD] = OnWish;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_TREVI_LEGEND_AWARD] = OnWishLegend;
    }

    int[] Wishes(long userID)
    {
        int[] w;
        if (!m_Wishes.TryGetValue(userID, out w))
        {
            m_Wishes[userID] = w = new int[3];
        }
        return w;
    }

    /// <summary>
    /// Gold: free wishes, free ones left, cool-down; the same for diamonds; the price of ten
    /// diamond wishes and its discount in tenths.
    /// </summary>
    void SendWishData(CServerLink link)
    {
        int[] w = Wishes(link.UserID);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GET_TREVI_DATA_ACK,
            WISH_FREE_GOLD, WISH_FREE_GOLD - w[0], 0, WISH_FREE_DIAMOND, WISH_FREE_DIAMOND - w[1], 0, WISH_DIAMOND_PRICE * 10, 10));
    }

    /// <summary>
    /// Request: currency (1 gold, 2 diamonds), kind (3 one with gold, 4 one with diamonds, 5 and 6
    /// ten). A single wish is free while free ones are left, else paid. Answer: currency, kind,
    /// 2 when the role cannot pay (else 0), then the prizes (goods, count, days, level), put in the bag.
    /// </summary>
    void OnWish(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        int currency = Arg(units, 1), kind = Arg(units, 2), count = kind >= 5 ? 10 : 1;
        int[] w = Wishes(link.UserID);
        bool bDiamond = 2 == currency;
        bool bFree = 1 == count && w[bDiamond ? 1 : 0] < (bDiamond ? WISH_FREE_DIAMOND : WISH_FREE_GOLD);
        int price = bFree ? 0 : count * (bDiamond ? WISH_DIAMOND_PRICE : WISH_GOLD_PRICE);
        int ack = (int)CustomServer.CustomServer_TREVI_LOTTERY_AWARD_ACK;
        if (null == acc || (bDiamond ? acc.Diamond : acc.Gold) < price)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(ack, currency, kind, 2, 0));
            return;
        }
        if (bFree)
        {
            ++w[bDiamond ? 1 : 0];
        }
        else if (bDiamond)
        {
            acc.Diamond -= price;
        }
        else
        {
            acc.Gold -= price;
        }
        List<object> reply = new List<object> { ack, currency, kind, 0, count };
        for (int i = 0; i < count; ++i)
        {
            int prize = s_WishPrizes[w[2]++ % s_WishPrizes.Length];
            AddToBag(link.UserID, prize, 1);
            SendItem(link, prize);
            reply.AddRange(new object[] { prize, 1, 7, 1 });
        }
        SendMoney(link, acc);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
        SendWishData(link);
    }

    /// <summary>
    /// The legend prizes: count, then goods, count, days, level of each.
    /// </summary>
    void OnWishLegend(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GET_TREVI_LEGEND_AWARD_ACK, 1, 10700001, 1, 30, 5));
    }
}
