// Stand-in for the game's servers: the requests of the role's card and the treasure wheel's
// config, draws, chests and shop (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Per role: the card fields it has set (enumCardParams id -> text or number).
    Dictionary<long, Dictionary<int, object>> m_Cards = new Dictionary<long, Dictionary<int, object>>();
    // Per role: treasure wheel draws made. A draw of one and of five cost these diamonds; a slot's goods last these days.
    Dictionary<long, int> m_DuobaoDraws = new Dictionary<long, int>();
    const int DUOBAO_ONE = 20, DUOBAO_FIVE = 90, DUOBAO_DAYS = 7;
    // The wheel's five chests, reached at 2, 4, ... 10 draws, each holding this good for these days;
    // per role, the chests taken (by the draws they need).
    const int DUOBAO_CHEST_DRAWS = 2, DUOBAO_CHEST_GOODS = 10700001, DUOBAO_CHEST_DAYS = 30;
    Dictionary<long, HashSet<int>> m_DuobaoChests = new Dictionary<long, HashSet<int>>();
    // The wheel's two shops' goods, shop 0's first (goods, shop type, price in crystals, days, label); a draw
    // earns these crystals in the shop of its wheel's type (0 bound diamonds, 1 diamonds); per role, the
    // crystals held by shop type.
    static readonly int[][] s_DuobaoShop = { new int[] { 10700001, 0, 50, 30, 0 }, new int[] { 30001, 0, 5, 7, 0 }, new int[] { 10001, 1, 5, 7, 0 } };
    const int DUOBAO_CRYSTALS = 5;
    Dictionary<long, Dictionary<int, int>> m_DuobaoCrystals = new Dictionary<long, Dictionary<int, int>>();

    void RegisterCards()
    {
        m_CustomHandlers[1011] = OnCardInfo;
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_User_Card_RoomInfo] = OnCardRoomInfo;
        m_CustomHandlers[(int)enumClientOp.enumWndCtrl_SetCardInfo] = OnSetCardInfo;
        // A photo set as the head (field 16) is one field set.
        m_CustomHandlers[1012] = OnSetCardInfo;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_CONFIG] = OnDuobaoConfig;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_STORE_OPEN] = OnDuobaoStore;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO] = OnDuobaoDraw;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_EXTRAITEM_GET] = OnDuobaoChest;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_STORE_BUY] = OnDuobaoBuy;
    }

    /// <summary>
    /// Another role's card asks the room it is in (its follow button). Request: the role. Answer:
    /// the room's host (a wedding room's: the role when it is one of the couple), id (0 in none),
    /// level, password flag, main type (1 a wedding room).
    /// </summary>
    void OnCardRoomInfo(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        CRoomState room;
        lock (m_Rooms)
        {
            room = RoomOf(target);
        }
        CMarryRoom wedding = WeddingOf(target);
        if (null != room)
        {
            link.Send(Custom((int)CustomServer.CustomServer_Card_RoomInfo, room.Host, room.ID, room.RoomType, string.IsNullOrEmpty(room.Password) ? 0 : 1, room.MainType));
        }
        else if (null != wedding)
        {
            link.Send(Custom((int)CustomServer.CustomServer_Card_RoomInfo, wedding.User2 == target ? target : wedding.User1, wedding.ID, 0, 0, 1));
        }
        else
        {
            link.Send(Custom((int)CustomServer.CustomServer_Card_RoomInfo, target, 0, 0, 0, 0));
        }
    }

    /// <summary>
    /// The treasure wheel of a cost type (0 bound diamonds, 1 diamonds): luck, draws, time left,
    /// price of one and of five draws, fourteen slots (slot, goods, count, days, rare (0: the last slot), owned), five
    /// chests by draws made (draws, goods count, taken, goods: id, count, days), the five-draw discounts and the
    /// discount time.
    /// </summary>
    void OnDuobaoConfig(CServerLink link, List<object> units)
    {
        int type = units.Count > 1 && units[1] is int ? (int)units[1] : 0, draws;
        m_DuobaoDraws.TryGetValue(link.UserID, out draws);
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_DUOBAO_CONFIG_ACK, type, 0, draws, 3600, DUOBAO_ONE, DUOBAO_FIVE, 14 };
        for (int slot = 1; slot <= 14; ++slot)
        {
            reply.AddRange(new object[] { slot, DuobaoGoods(slot), slot, DUOBAO_DAYS, 14 == slot ? 0 : 1, 0 });
        }
        reply.Add(5);
        for (int chest = 1; chest <= 5; ++chest)
        {
            reply.AddRange(new object[] { chest * DUOBAO_CHEST_DRAWS, 1, PerRole(m_DuobaoChests, link.UserID).Contains(chest * DUOBAO_CHEST_DRAWS) ? 1 : 0,
                DUOBAO_CHEST_GOODS, 1, DUOBAO_CHEST_DAYS });
        }
        reply.AddRange(new object[] { 10, 10, 0 });
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    static int DuobaoGoods(int slot)
    {
        return 0 == slot % 2 ? 30001 : 10001;
    }

    /// <summary>
    /// A draw of one or five (type, count), paid in diamonds (a bound-diamond draw too: no role has
    /// bound ones); one the role cannot pay is not made. Answer: type, luck, draws made, the slots
    /// won (in turn round the wheel), slots owned (none). The slots' goods go to the bag for their days;
    /// each draw earns crystals in the shop of the wheel's type.
    /// </summary>
    void OnDuobaoDraw(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        int num = Arg(units, 2), price = 1 == num ? DUOBAO_ONE : 5 == num ? DUOBAO_FIVE : 0, draws;
        if (null == acc || 0 == price || acc.Diamond < price)
        {
            return;
        }
        acc.Diamond -= price;
        SendMoney(link, acc);
        m_DuobaoDraws.TryGetValue(link.UserID, out draws);
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_DUOBAO_ACK, Arg(units, 1), 0, draws + num, num };
        for (int i = 0; i < num; ++i)
        {
            int slot = (draws + i) % 14 + 1;
            reply.Add(slot);
            AddToBag(link.UserID, DuobaoGoods(slot), slot);
            PerRole(m_ItemDays, link.UserID)[DuobaoGoods(slot)] = DUOBAO_DAYS;
            SendItem(link, DuobaoGoods(slot));
        }
        m_DuobaoDraws[link.UserID] = draws + num;
        PerRole(m_DuobaoCrystals, link.UserID)[Arg(units, 1)] = Crystals(link.UserID, Arg(units, 1)) + num * DUOBAO_CRYSTALS;
        reply.Add(0);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: type, the chest's draws. A chest reached by the role's draws and not taken yet pays
    /// its good into the bag for its days, with the item notice. Answer: the chest's draws, 1 taken (0 not).
    /// </summary>
    void OnDuobaoChest(CServerLink link, List<object> units)
    {
        int need = Arg(units, 2), draws;
        m_DuobaoDraws.TryGetValue(link.UserID, out draws);
        bool bTaken = need > 0 && 0 == need % DUOBAO_CHEST_DRAWS && need <= 5 * DUOBAO_CHEST_DRAWS && draws >= need
            && PerRole(m_DuobaoChests, link.UserID).Add(need);
        if (bTaken)
        {
            PayGoods(link, DUOBAO_CHEST_GOODS, 1, DUOBAO_CHEST_DAYS);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_DUOBAO_GETEXITEM_ACK, need,
            PerRole(m_DuobaoChests, link.UserID).Contains(need) ? 1 : 0));
    }

    /// <summary>
    /// The wheel's two shops: crystals held in each, goods count of each, then each good (goods,
    /// type, price in crystals, days, label).
    /// </summary>
    void OnDuobaoStore(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_DUOBAO_STORE_ACK, Crystals(link.UserID, 0), Crystals(link.UserID, 1),
            System.Array.FindAll(s_DuobaoShop, g => 0 == g[1]).Length, System.Array.FindAll(s_DuobaoShop, g => 1 == g[1]).Length };
        foreach (int[] good in s_DuobaoShop)
        {
            reply.AddRange(new object[] { good[0], good[1], good[2], good[3], good[4] });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    int Crystals(long userID, int type)
    {
        return PerRole(m_DuobaoCrystals, userID).GetValueOrDefault(type);
    }

    /// <summary>
    /// A shop's good bought (type, goods, count 1) with its crystals: it goes into the bag for its days,
    /// with the item notice. Answer: the crystals held in each shop. A price above the crystals is
    /// refused with a hint.
    /// </summary>
    void OnDuobaoBuy(CServerLink link, List<object> units)
    {
        int type = Arg(units, 1);
        int[] good = System.Array.Find(s_DuobaoShop, g => g[1] == type && g[0] == Arg(units, 2));
        if (null == good || Crystals(link.UserID, type) < good[2])
        {
            SendHint(link, "lottery_shop_lack");
            return;
        }
        PerRole(m_DuobaoCrystals, link.UserID)[type] = Crystals(link.UserID, type) - good[2];
        PayGoods(link, good[0], 1, good[3]);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_DUOBAO_STOREBUY_ACK, Crystals(link.UserID, 0), Crystals(link.UserID, 1)));
    }

    Dictionary<int, object> Card(long userID)
    {
        return PerRole(m_Cards, userID);
    }

    /// <summary>
    /// The card of the user asked for: count, then (field id, value) pairs: user id, name, sex, level,
    /// its praises and whether the asker may praise it (another role, under the most), and the fields
    /// the role has set; then the titles it owns (every role has title 1, the
    /// newcomer's); then its photo list.
    /// </summary>
    void OnCardInfo(CServerLink link, List<object> units)
    {
        long userID = units.Count > 1 && units[1] is long ? (long)units[1] : link.UserID;
        CAccount acc = FindUser(userID);
        if (null == acc)
        {
            return;
        }
        int praises = PerRole(m_IdolPraises, userID).Count;
        List<object> pairs = new List<object> { 1, userID, 2, acc.Name ?? "", 3, (int)acc.Sex, 6, acc.Level,
            11, praises, 12, userID != link.UserID && praises < IDOL_MAX_PRAISES ? 1 : 0 };
        foreach (KeyValuePair<int, object> field in Card(userID))
        {
            pairs.Add(field.Key);
            pairs.Add(field.Value);
        }
        pairs.Insert(0, pairs.Count / 2);
        pairs.Insert(0, (int)CustomServer.CustomServer_Card_Infomation);
        pairs.AddRange(new object[] { 1, 1 });
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(pairs.ToArray()));
        SendPhotoList(link, userID, 0);
    }

    // The role's head photo (0 none): its card's field 16, which it is sent as its property HeadPhoto.
    long HeadPhoto(long userID)
    {
        object photo;
        return Card(userID).TryGetValue(16, out photo) && photo is long ? (long)photo : 0;
    }

    // The role's own card fields, as (field id, value) pairs; the new card is sent back, and the
    // role's HeadPhoto when field 16 is among them.
    void OnSetCardInfo(CServerLink link, List<object> units)
    {
        for (int i = 1; i + 1 < units.Count; i += 2)
        {
            if (units[i] is int)
            {
                Card(link.UserID)[(int)units[i]] = units[i + 1];
                if (16 == (int)units[i])
                {
                    link.Send(Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID), "HeadPhoto", HeadPhoto(link.UserID)));
                }
            }
        }
        OnCardInfo(link, new List<object> { 1011, link.UserID });
    }
}
