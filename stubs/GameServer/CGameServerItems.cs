// Stand-in for the game's servers: the shop, the role's bag, gifts and the fruit machine (see
// CGameServer). Goods are paid with the role's gold or diamonds; nothing is charged for real.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Goods on sale: config id (also the goods' id, as the shop's windows send it), equip type (the
    // shop page: clothes 1-16, props 31 presents, 33 workshop, 34 interaction, 35 functions, 71 the
    // special offers), gold price, diamond price, tag (2 normal, 4 hot, 6 discount, 12 limited, 13
    // group buying), quality. Clothes of 2xxxxxxx are
    // for women, 1xxxxxxx for men, props for both.
    static readonly int[][] s_Goods =
    {
        new int[] { 10700001, 3, 300, 0, GROUP_TAG, 2 },
        new int[] { 11300001, 4, 200, 0, 4, 1 },
        new int[] { 20700001, 3, 0, 50, 2, 3 },
        new int[] { 30001, 31, 20, 0, 2, 1 },
        new int[] { 30002, 31, 0, 5, 2, 1 },
        new int[] { 30003, 31, 0, 8, 2, 1 },
        new int[] { 30004, 31, 0, 18, 2, 2 },
        new int[] { 10001, 35, 100, 0, 2, 1 },
        new int[] { 80001, 33, 50, 0, 2, 1 },
        new int[] { 80101, 33, 10, 0, 2, 1 },
        new int[] { 6, 35, 100, 0, 2, 1 },
        new int[] { GIFT_PACKAGE, 35, 200, 0, 2, 2 },
        new int[] { 10700002, BRAND_PAGE, 500, 0, 4, 3 },
        new int[] { 70001, 33, 50, 0, 2, 2 },
        new int[] { 70101, 33, 20, 2, 2, 1 },
        new int[] { 10403, 33, 30, 0, 2, 1 },
        new int[] { 70011, 33, 10, 0, 2, 1 },
        new int[] { 20004, 34, 20, 0, 2, 1 },
        new int[] { 30005, 34, 0, 10, 2, 1 },
        new int[] { 30006, 34, 10, 0, 2, 1 },
        new int[] { 30007, 34, 100, 0, 2, 1 },
        new int[] { 10002, SPECIAL_PAGE, 80, 0, 12, 2 },
        new int[] { 70002, SPECIAL_PAGE, 0, 40, 6, 3 },
        new int[] { 9, 35, 200, 0, 2, 1 },
    };
    // The special offers (page 71): config id, stock (0 none), discount in percent; on sale till
    // the day's end.
    const int SPECIAL_PAGE = 71;
    static readonly int[][] s_Offers = { new int[] { 10002, 5, 100 }, new int[] { 70002, 0, 80 } };
    // Days a good is sold for: a prop for ever, clothes for the 7 days their page price is for.
    const int PROP_DAYS = 999;
    const int CLOTHES_DAYS = 7;
    // Group buying: goods of this tag are sold at a discount that grows with the amount the shop sold
    // of them (sold from, discount in percent), out of a stock, for three days.
    const int GROUP_TAG = 13;
    const int GROUP_STOCK = 100;
    const int GROUP_SECONDS = 3 * 24 * 3600;
    static readonly int[][] s_GroupTiers = { new int[] { 0, 100 }, new int[] { 10, 95 }, new int[] { 30, 90 }, new int[] { 50, 85 }, new int[] { 70, 80 }, new int[] { 100, 75 } };
    // The fruit machine's integral mall: index, type (0 goods, 1 sent by post), config id, score and
    // gold asked, label, stock.
    static readonly int[][] s_MallGoods = { new int[] { 1, 0, 30001, 1, 0, 0, 20 }, new int[] { 2, 0, 10700001, 5, 100, 0, 3 },
        new int[] { 3, 1, 30003, 1, 0, 0, 5 } };
    // The gift package sold in the shop (propsAll's giftPackage), and what it holds: config id, count, days (999 for ever).
    const int GIFT_PACKAGE = 90001;
    static readonly int[][] s_GiftPackageGoods = { new int[] { 10001, 2, 999 }, new int[] { 30001, 5, 999 }, new int[] { 10700001, 1, 7 } };
    int[] m_MallLeft = System.Array.ConvertAll(s_MallGoods, g => g[6]);
    // Fruit machine results in turn: fruit and how many times its bet is paid.
    static readonly int[] s_FruitResults = { 0, 1, 2 };
    static readonly int[] s_FruitRates = { 5, 10, 20 };

    // Store products: id, price, diamonds.
    static readonly int[] s_ProductIDs = { 1, 2, 3 };
    static readonly float[] s_ProductPrices = { 6f, 30f, 98f };
    static readonly int[] s_ProductDiamonds = { 60, 300, 980 };

    // The one brand: its id on the web and the shop page it has (id + 75).
    const int BRAND_ID = 3;
    const int BRAND_PAGE = BRAND_ID + 75;

    // Item properties in the property table: config id, amount, worn or put to use.
    const short PROP_CONFIG_ID = 6;
    const short PROP_AMOUNT = 7;
    const short PROP_EQUIP_STATE = 8;
    const short PROP_VALID_TIME = 22;

    // Per role: config id -> count in the bag, config id -> the item's server id, the items worn;
    // fruit machine draws made and score.
    Dictionary<long, Dictionary<int, int>> m_Bags = new Dictionary<long, Dictionary<int, int>>();
    Dictionary<long, Dictionary<int, int>> m_ItemIDs = new Dictionary<long, Dictionary<int, int>>();
    Dictionary<long, HashSet<int>> m_Worn = new Dictionary<long, HashSet<int>>();
    // Per role: the items kept for some days (clothes bought in the shop, goods of a gift bag), and
    // their days (the rest for ever).
    Dictionary<long, Dictionary<int, int>> m_ItemDays = new Dictionary<long, Dictionary<int, int>>();
    // The amount the shop sold of each good (a group good's buyers, an offer's stock taken).
    Dictionary<int, int> m_Sold = new Dictionary<int, int>();
    // Item ids run on across the stand-ins of one process, as user ids do.
    static int s_NextItemID = 1001;
    Dictionary<long, int> m_FruitDraws = new Dictionary<long, int>();
    Dictionary<long, long> m_FruitScores = new Dictionary<long, long>();

    void RegisterItems()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_SHOP_DATA] = OnShopPage;
        m_CustomHandlers[(int)CustomClient.CustomClient_SPECIAL_STORE_ITEM] = (link, units) => SendSpecialPage(link, Arg(units, 1));
        // A buy of several goods names no page but -1.
        m_CustomHandlers[(int)CustomClient.CustomClient_BUY_SHOP_ITEM] = (link, units) =>
        {
            if (-1 == Arg(units, 1))
            {
                OnBuyMany(link, units);
            }
            else
            {
                OnShopBuy(link, units);
            }
        };
        m_CustomHandlers[(int)CustomClient.CustomClient_Request_BrandStore_Info] = OnShopPage;
        m_CustomHandlers[(int)CustomClient.CustomClient_GROUP_BUYING_DATA] = OnGroupBuying;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_RENEW_ITEM_PRICE] = OnRenewPrice;
        m_CustomHandlers[(int)CustomClient.CustomClient_RENEW_ITEM] = OnRenew;
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_GET_PRODUCT_INFO] = OnProductInfo;
        m_WebHandlers["/shop/brand/brand.html"] = q => "[{\"brandid\":\"" + BRAND_ID + "\",\"name\":\"Stand-in Brand\",\"logo_file\":\"brand3.png\","
            + "\"introduction\":[{\"store_url\":\"http://127.0.0.1/\",\"intro_file\":\"brand3_intro.png\"}]}]";
        m_CustomHandlers[(int)CustomClient.CustomClient_Give_Gift] = OnGiveGift;
        m_CustomHandlers[(int)CustomClient.CustomClient_CUSTOMMSG_TEST_BUY_ITEM] = OnNeedBuyItem;
        m_CustomHandlers[(int)CustomClient.CustomClient_SIGLE_ITEM_INFO] = OnGoodsInfo;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_ITEM_EQUIP_DATA] = OnBagList;
        m_CustomHandlers[(int)CustomClient.CustomClient_CUSTOMMSG_Equip_ITEM] = OnItemEquip;
        m_CustomHandlers[(int)CustomClient.CustomClient_CUSTOMMSG_USE_ITEM] = OnItemUse;
        m_CustomHandlers[(int)CustomClient.CustomClient_CUSTOMMSG_Recycle_ITEM] = OnItemRecycle;
        m_CustomHandlers[(int)CustomClient.CustomClient_FRUIT_IS_OPEN] = OnFruitOpen;
        m_CustomHandlers[(int)CustomClient.CustomClient_FRUIT_SET_ENABLE] = OnFruitOpen;
        m_CustomHandlers[(int)CustomClient.CustomClient_FRUIT_LOTTERY_DRAW] = OnFruitDraw;
        m_CustomHandlers[(int)CustomClient.CustomClient_FRUIT_CLOSE_FORCE] = OnFruitClose;
        m_CustomHandlers[(int)CustomClient.CustomClient_FRUIT_GET_STORE_ITEMS] = (link, units) => SendMall(link);
        m_CustomHandlers[(int)CustomClient.CustomClient_FRUIT_BUY_ITEM] = OnMallBuy;
        m_CustomHandlers[(int)CustomClient.CustomClient_FRUIT_GET_HOT_ITEM_LIST] = OnMallPopular;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GET_GIFTBAG_ALLITEM] = OnGiftPackageGoods;
    }

    Dictionary<int, int> Bag(long userID)
    {
        Dictionary<int, int> bag;
        if (!m_Bags.TryGetValue(userID, out bag))
        {
            m_Bags[userID] = bag = new Dictionary<int, int>();
            m_ItemIDs[userID] = new Dictionary<int, int>();
            m_Worn[userID] = new HashSet<int>();
        }
        return bag;
    }

    /// <summary>
    /// An item of the bag as its properties: server id, then config id, amount, whether it is
    /// worn, days valid (999 for ever, clothes bought in the shop their days), the jewel in it and
    /// the days a renewal buys.
    /// </summary>
    void SendItem(CServerLink link, int configID)
    {
        int amount;
        Bag(link.UserID).TryGetValue(configID, out amount);
        int serverID = m_ItemIDs[link.UserID][configID];
        link.Send(Msg(enumS2C.SERVER_ITEM_PROPERTY).Int(serverID).Short(6).Short(PROP_CONFIG_ID).Int(configID)
            .Short(PROP_AMOUNT).Int(amount).Short(PROP_EQUIP_STATE).Int(m_Worn[link.UserID].Contains(serverID) ? 1 : 0)
            .Short(PROP_VALID_TIME).Int(PerRole(m_ItemDays, link.UserID).GetValueOrDefault(configID, PROP_DAYS)).Short((short)System.Array.IndexOf(s_PropNames, "EmbedGemId")).Int(GemOf(link.UserID, serverID))
            .Short((short)System.Array.IndexOf(s_PropNames, "BuyDay")).Int(BuyDays(configID)));
    }

    int FindItem(long userID, int serverID)
    {
        Bag(userID);
        foreach (KeyValuePair<int, int> kv in m_ItemIDs[userID])
        {
            if (kv.Value == serverID)
            {
                return kv.Key;
            }
        }
        return 0;
    }

    /// <summary>
    /// Every item in the bag.
    /// </summary>
    void OnBagList(CServerLink link, List<object> units)
    {
        foreach (int configID in new List<int>(Bag(link.UserID).Keys))
        {
            SendItem(link, configID);
        }
    }

    // A role's fashion value: the fashion (text/shopCfg) of the clothes it wears.
    int Fashion(long userID)
    {
        Bag(userID);
        XmlDocument shop = TextFile("shopCfg.xml");
        int fashion = 0;
        foreach (int serverID in m_Worn[userID])
        {
            XmlElement item = shop.SelectSingleNode("/shop/item[@id='" + FindItem(userID, serverID) + "']") as XmlElement;
            fashion += null == item ? 0 : int.Parse(item.GetAttribute("fashion"));
        }
        return fashion;
    }

    /// <summary>
    /// Request: item, 1 wear or 2 take off. Answer: the item as it is now, then the result (0 done,
    /// 1 no such item).
    /// </summary>
    void OnItemEquip(CServerLink link, List<object> units)
    {
        int serverID = Arg(units, 1);
        int configID = FindItem(link.UserID, serverID);
        if (0 != configID)
        {
            if (1 == Arg(units, 2))
            {
                m_Worn[link.UserID].Add(serverID);
            }
            else
            {
                m_Worn[link.UserID].Remove(serverID);
            }
            SendItem(link, configID);
            link.Send(Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID), "Fashion", Fashion(link.UserID)));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_ITEM_EQUIP_RESULT, 0 != configID ? 0 : 1));
    }

    /// <summary>
    /// Request: paid, item, count. The count is taken from the item; one used up leaves the bag.
    /// Answer: the item as it is now or its deletion (a dance prop's uses left too), then the result (0 used, 1 not enough).
    /// </summary>
    void OnItemUse(CServerLink link, List<object> units)
    {
        int serverID = Arg(units, 2);
        int count = Arg(units, 3);
        int configID = FindItem(link.UserID, serverID);
        int danceProp = System.Array.IndexOf(s_DanceProps, configID);
        CAccount acc = FindUser(link.UserID);
        bool bUsed = 0 != configID && count > 0 && count <= Owned(link.UserID, configID) && (danceProp < 0 || count <= acc.DancePropUses[danceProp]);
        if (bUsed)
        {
            TakeFromBag(link, configID, count);
        }
        if (bUsed && danceProp >= 0)
        {
            acc.DancePropUses[danceProp] -= count;
            link.Send(Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID), s_DancePropUses[danceProp], acc.DancePropUses[danceProp]));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_ITEM_EQUIP_RESULT, bUsed ? 0 : 1));
    }

    // The dance props (a Small Horn turns a miss into a hit, a Double Experience Card a cool into a perfect, and 10004) and
    // the role properties that cap their uses (CPropEquipManager): the stand-in's rule is DANCE_PROP_USES uses of each
    // a role, lowered as each use comes in; a use past them is refused.
    static readonly int[] s_DanceProps = { 10001, 10002, 10004 };
    static readonly string[] s_DancePropUses = { "RemainHitCount", "RemainPerfCount", "RemainExpCount" };
    const int DANCE_PROP_USES = 10;

    // The gold a recycled item pays each: the unit price ScenePersonalPkgItem.OnClickRecycle gives
    // the amount page (the same 100 for every item).
    const int RECYCLE_GOLD = 100;

    /// <summary>
    /// Request: config id, item, count. The count leaves the bag (the item as it is now or its
    /// deletion) and is paid RECYCLE_GOLD each (the money). The client reads no answer of its own: a
    /// count the bag does not hold is refused with nothing sent.
    /// </summary>
    void OnItemRecycle(CServerLink link, List<object> units)
    {
        int configID = Arg(units, 1);
        int count = Arg(units, 3);
        CAccount acc = FindUser(link.UserID);
        if (null == acc || configID != FindItem(link.UserID, Arg(units, 2)) || count <= 0 || count > Owned(link.UserID, configID))
        {
            return;
        }
        TakeFromBag(link, configID, count);
        acc.Gold += (long)RECYCLE_GOLD * count;
        SendMoney(link, acc);
    }

    static int Arg(List<object> units, int index)
    {
        return units.Count > index && units[index] is int ? (int)units[index] : 0;
    }

    /// <summary>
    /// Request: sex, equip type (a brand's page too), first, last.
    /// </summary>
    void OnShopPage(CServerLink link, List<object> units)
    {
        CustomServer ack = (int)CustomClient.CustomClient_Request_BrandStore_Info == (int)units[0] ? CustomServer.CustomServer_BrandStore_Item : CustomServer.CustomServer_SHOP_PAGE_DATA_RESULT;
        SendShopPage(link, ack, Arg(units, 1), Arg(units, 2), Arg(units, 3), Arg(units, 4));
    }

    // The limited offers' page (71), all of it.
    void SendSpecialPage(CServerLink link, int sex)
    {
        SendShopPage(link, CustomServer.CustomServer_SPECIAL_STORE_ITEM, sex, SPECIAL_PAGE, 0, s_Offers.Length - 1);
    }

    /// <summary>
    /// Sex, equip type, goods on that page in all, count, then the goods entry of each from first to last.
    /// </summary>
    void SendShopPage(CServerLink link, CustomServer ack, int sex, int equipType, int first, int last)
    {
        List<int[]> page = new List<int[]>();
        foreach (int[] goods in s_Goods)
        {
            // A tab's "All" page (0 dress, 10 ornaments, 30 props) holds the goods of its types.
            bool onPage = goods[1] == equipType || (0 == equipType % 10 && goods[1] > equipType && goods[1] < equipType + 10);
            if (onPage && (goods[0] < 100000 || (goods[0] >= 20000000) == (1 == sex)))
            {
                page.Add(goods);
            }
        }
        List<object> reply = new List<object> { (int)ack, sex, equipType, page.Count };
        List<object> items = new List<object>();
        int count = 0;
        for (int i = first; i <= last && i < page.Count; ++i, ++count)
        {
            items.AddRange(GoodsEntry(link.UserID, page[i]));
        }
        reply.Add(count);
        reply.AddRange(items);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: config ids (the magic upgrade's materials, whose lacking ones its box prices).
    /// Answer: count, then the goods entry of each on sale, as on a shop page.
    /// </summary>
    void OnGoodsInfo(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_ITEM_INFO, 0 };
        for (int i = 1; i < units.Count; ++i)
        {
            int[] g = System.Array.Find(s_Goods, x => x[0] == Arg(units, i));
            if (null != g)
            {
                reply.AddRange(GoodsEntry(link.UserID, g));
                reply[1] = (int)reply[1] + 1;
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: an item the role must buy to go on. Answer: its goods entry, as on a shop page, or
    /// the quick buy's result 3 (no such goods).
    /// </summary>
    void OnNeedBuyItem(CServerLink link, List<object> units)
    {
        int[] g = System.Array.Find(s_Goods, x => x[0] == Arg(units, 1));
        if (null == g)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CUSTOMMSG_TEST_BUY_ITEM, 3));
        }
        else
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(Join(new object[] { (int)CustomServer.CustomServer_SIGLE_ITEM_INFO }, GoodsEntry(link.UserID, g))));
        }
    }

    /// <summary>
    /// Request: the store's product ids. Answer: count, fields a product (4), then for each known
    /// one: id, price, diamonds in all, diamonds. The store itself never takes a payment.
    /// </summary>
    void OnProductInfo(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer__SEND_PRODUCT_INFO, 0, 4 };
        for (int i = 1; i < units.Count; ++i)
        {
            int product = System.Array.IndexOf(s_ProductIDs, Arg(units, i));
            if (product >= 0)
            {
                reply.AddRange(new object[] { s_ProductIDs[product], s_ProductPrices[product], s_ProductDiamonds[product], s_ProductDiamonds[product] });
                reply[1] = (int)reply[1] + 1;
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: page, wear, keep, 1 (by config id), config id, amount, days, cash type, coupon.
    /// Answer: result (1 bought, 2 not enough money, 3 no such goods), config id, amount, gold and
    /// diamonds left.
    /// </summary>
    void OnShopBuy(CServerLink link, List<object> units)
    {
        int configID = Arg(units, 5);
        int amount = System.Math.Max(1, Arg(units, 6));
        CAccount acc = FindUser(link.UserID);
        int[] goods = System.Array.Find(s_Goods, g => g[0] == configID);
        int result = 3;
        long gold = 0;
        int diamonds = 0;
        if (null != acc && null != goods)
        {
            // Goods priced both ways are paid as chosen (5 diamonds, else gold).
            bool both = 0 != goods[2] && 0 != goods[3];
            gold = both && 5 == Arg(units, 8) ? 0 : (long)Price(goods, 2) * amount;
            diamonds = both && 5 != Arg(units, 8) ? 0 : Price(goods, 3) * amount;
            result = acc.Gold < gold || acc.Diamond < diamonds ? 2 : 1;
        }
        if (1 == result)
        {
            acc.Gold -= gold;
            acc.Diamond -= diamonds;
            AddToBag(link.UserID, configID, amount);
            m_Sold[configID] = Sold(configID) + amount;
            if (configID >= 10000000)
            {
                PerRole(m_ItemDays, link.UserID)[configID] = CLOTHES_DAYS;
            }
            SendItem(link, configID);
            SendMoney(link, acc);
            AdvanceTask(link, TASK_BUY);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_SHOP_BUY_RESULT,
            result, configID, amount, null != acc ? acc.Gold : 0L, null != acc ? acc.Diamond : 0));
        // A buy that took from a stock sends the good's pages again (a limited offer's, a group good's
        // and its tab's All), as their requests' answers, so an open shop shows the count left.
        int[] offer = System.Array.Find(s_Offers, o => o[0] == configID);
        if (1 == result && null != offer && 0 != offer[1])
        {
            SendSpecialPage(link, acc.Sex);
        }
        else if (1 == result && GROUP_TAG == goods[4])
        {
            SendShopPage(link, CustomServer.CustomServer_SHOP_PAGE_DATA_RESULT, acc.Sex, goods[1], 0, s_Goods.Length);
            SendShopPage(link, CustomServer.CustomServer_SHOP_PAGE_DATA_RESULT, acc.Sex, goods[1] / 10 * 10, 0, s_Goods.Length);
        }
    }

    // The amount the shop sold of a good, and a group good's discount (percent) for that many.
    int Sold(int configID)
    {
        return m_Sold.GetValueOrDefault(configID);
    }

    int GroupDiscount(int configID)
    {
        int buyers = Sold(configID);
        return System.Array.FindLast(s_GroupTiers, t => buyers >= t[0])[1];
    }

    // A goods' gold (column 2) or diamond (3) price, at its discount.
    int Price(int[] goods, int column)
    {
        return goods[column] * Discount(goods) / 100;
    }

    // A group good's discount for its buyers, a special offer's, else none (percent).
    int Discount(int[] goods)
    {
        int[] offer = System.Array.Find(s_Offers, o => o[0] == goods[0]);
        return GROUP_TAG == goods[4] ? GroupDiscount(goods[0]) : null != offer ? offer[2] : 100;
    }

    /// <summary>
    /// A goods entry: server id, config id, gold, diamonds, days valid (999 for ever), tag, quality,
    /// owned, a prop's lasting gold and diamond prices, count left (a group good's or a limited
    /// offer's stock less what was sold), seconds left (a group good's three days, an offer's till the day's end), discount (percent).
    /// </summary>
    object[] GoodsEntry(long userID, int[] g)
    {
        bool prop = g[0] < 10000000;
        int[] offer = System.Array.Find(s_Offers, o => o[0] == g[0]);
        int stock = GROUP_TAG == g[4] ? GROUP_STOCK : null != offer ? offer[1] : 0;
        int seconds = GROUP_TAG == g[4] ? GROUP_SECONDS : null != offer ? (int)(System.DateTime.Today.AddDays(1) - System.DateTime.Now).TotalSeconds : 0;
        return new object[] { g[0], g[0], g[2], g[3], prop ? PROP_DAYS : CLOTHES_DAYS, g[4], g[5], Bag(userID).ContainsKey(g[0]) ? 1 : 0,
            prop ? g[2] : 0, prop ? g[3] : 0, 0 == stock ? 0 : stock - Sold(g[0]), seconds, Discount(g) };
    }

    /// <summary>
    /// Request: a group good. Answer: config id, stock left, seconds left, buyers, gold price and
    /// its discounted price, diamond price and its discounted price, the tiers ("buyers-discount"
    /// in percent, ';' between).
    /// </summary>
    void OnGroupBuying(CServerLink link, List<object> units)
    {
        int[] goods = System.Array.Find(s_Goods, g => g[0] == Arg(units, 1) && GROUP_TAG == g[4]);
        if (null == goods)
        {
            return;
        }
        int buyers = Sold(goods[0]);
        string tiers = string.Join(";", System.Array.ConvertAll(s_GroupTiers, t => t[0] + "-" + t[1]));
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GROUP_BUYING_DATA, goods[0], GROUP_STOCK - buyers, GROUP_SECONDS,
            buyers, goods[2], Price(goods, 2), goods[3], Price(goods, 3), tiers));
    }

    // The days a good is sold for, which a renewal buys: a prop for ever, clothes their page's days.
    static int BuyDays(int configID)
    {
        return configID < 10000000 ? PROP_DAYS : CLOTHES_DAYS;
    }

    // The shop entry a timed item of the role's bag is renewed by, or null (not its item, kept for ever, not on sale, no price).
    int[] RenewGoods(long userID, int configID, int serverID)
    {
        bool timed = PerRole(m_ItemDays, userID).GetValueOrDefault(configID, PROP_DAYS) < PROP_DAYS;
        return 0 != configID && FindItem(userID, serverID) == configID && timed ? System.Array.Find(s_Goods, g => g[0] == configID && 0 != g[2] + g[3]) : null;
    }

    /// <summary>
    /// Request: config id, server id. Answer: config id, server id, the good's gold and diamond
    /// prices, its discount in tenths; both prices 0 for an item that cannot be renewed.
    /// </summary>
    void OnRenewPrice(CServerLink link, List<object> units)
    {
        int[] goods = RenewGoods(link.UserID, Arg(units, 1), Arg(units, 2));
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_RENEW_ITEM_PRICE, Arg(units, 1), Arg(units, 2),
            null != goods ? goods[2] : 0, null != goods ? goods[3] : 0, null != goods ? Discount(goods) / 10 : 10));
    }

    /// <summary>
    /// Request: config id, server id. Charges what the renew box shows (the diamond price at its
    /// discount, else the gold price), adds the days a renewal buys, sends the item and the money.
    /// Answer: result (0 renewed, 1 not enough money, 2 cannot be renewed).
    /// </summary>
    void OnRenew(CServerLink link, List<object> units)
    {
        int configID = Arg(units, 1);
        int[] goods = RenewGoods(link.UserID, configID, Arg(units, 2));
        CAccount acc = FindUser(link.UserID);
        int result = 2;
        if (null != goods && null != acc)
        {
            bool diamonds = 0 != goods[3];
            int cost = (diamonds ? goods[3] : goods[2]) * (Discount(goods) / 10) / 10;
            result = (diamonds ? acc.Diamond : acc.Gold) < cost ? 1 : 0;
            if (0 == result)
            {
                if (diamonds)
                {
                    acc.Diamond -= cost;
                }
                else
                {
                    acc.Gold -= cost;
                }
                PerRole(m_ItemDays, link.UserID)[configID] += BuyDays(configID);
                SendItem(link, configID);
                SendMoney(link, acc);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_RENEW_ITEM, result));
    }

    /// <summary>
    /// The role's gold and diamonds as they are now (properties 4 and 5 of its object).
    /// </summary>
    void SendMoney(CServerLink link, CAccount acc)
    {
        link.Send(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(acc.UserID).Short(2).Short(4).Long(acc.Gold).Short(5).Int(acc.Diamond));
    }

    /// <summary>
    /// A system message the client shows as a hint: the text key (of textItem) and no parameters.
    /// </summary>
    void SendHint(CServerLink link, string key)
    {
        link.Send(Msg(enumS2C.SERVER_SYSTEM_INFO).Short(0).Short(0).Str(key).Byte(0));
    }

    void AddToBag(long userID, int configID, int amount)
    {
        Dictionary<int, int> bag = Bag(userID);
        int owned;
        bag.TryGetValue(configID, out owned);
        bag[configID] = owned + amount;
        if (!m_ItemIDs[userID].ContainsKey(configID))
        {
            m_ItemIDs[userID][configID] = s_NextItemID++;
        }
    }

    /// <summary>
    /// Goods into the role's bag for their days, with the item notice (1006: goods, count) that the
    /// client's reward pop-up shows.
    /// </summary>
    void PayGoods(CServerLink link, int configID, int count, int days)
    {
        AddToBag(link.UserID, configID, count);
        PerRole(m_ItemDays, link.UserID)[configID] = days;
        SendItem(link, configID);
        SendItemNotice(link, configID, count);
    }

    // Goods as the activities list them: config id, count, days.
    void PayGoods(CServerLink link, int[] goods)
    {
        PayGoods(link, goods[0], goods[1], goods[2]);
    }

    void SendItemNotice(CServerLink link, int configID, int count)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GET_ITEM_NOTICE, configID, count));
    }

    /// <summary>
    /// Request: friend, gift, count. The sender gets the result (0 given, 1 no such friend or gift,
    /// 2 not enough money); the friend, when online, is told of the gift.
    /// </summary>
    void OnGiveGift(CServerLink link, List<object> units)
    {
        long target = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        int gift = Arg(units, 2);
        int count = Arg(units, 3);
        int result = null == FindUser(target) || target == link.UserID ? 1 : PayGift(link, gift, count);
        if (0 == result)
        {
            AddToBag(target, gift, count);
            FindUser(target).Charm += count;
            foreach (CServerLink other in m_Links.ToArray())
            {
                if (other.UserID == target)
                {
                    other.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GIVE_ITEM_GLAMOUR, 0));
                    SendItem(other, gift);
                }
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_GIVE_GIFT_RESULT, result));
    }

    /// <summary>
    /// Takes COUNT of a gift from the sender's bag; what it lacks is bought at the shop price.
    /// Returns 0 taken, 1 no such gift or sender, 2 not enough money.
    /// </summary>
    int PayGift(CServerLink link, int gift, int count)
    {
        CAccount acc = FindUser(link.UserID);
        int[] goods = System.Array.Find(s_Goods, g => g[0] == gift);
        if (null == acc || null == goods || count <= 0)
        {
            return 1;
        }
        Dictionary<int, int> bag = Bag(link.UserID);
        int owned;
        bag.TryGetValue(gift, out owned);
        int toBuy = System.Math.Max(0, count - owned);
        if (acc.Gold < (long)goods[2] * toBuy || acc.Diamond < goods[3] * toBuy)
        {
            return 2;
        }
        acc.Gold -= (long)goods[2] * toBuy;
        acc.Diamond -= goods[3] * toBuy;
        SendMoney(link, acc);
        if (owned > count)
        {
            bag[gift] = owned - count;
            SendItem(link, gift);
        }
        else if (owned > 0)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_ITEM_DELETE, m_ItemIDs[link.UserID][gift]));
            bag.Remove(gift);
            m_ItemIDs[link.UserID].Remove(gift);
        }
        return 0;
    }

    /// <summary>
    /// Open asks whether the machine runs, join (1) and leave (0) enter and leave it: the answer is
    /// 1 while the role is in. A role joining is told the gold it plays with and its score.
    /// </summary>
    void OnFruitOpen(CServerLink link, List<object> units)
    {
        bool bJoin = (int)units[0] == (int)CustomClient.CustomClient_FRUIT_IS_OPEN || 1 == Arg(units, 1);
        CAccount acc = FindUser(link.UserID);
        if ((int)units[0] == (int)CustomClient.CustomClient_FRUIT_SET_ENABLE && bJoin && null != acc)
        {
            SendFruitCash(link, acc);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_FRUIT_IS_OPEN, bJoin ? 1 : 0));
    }

    void OnFruitClose(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_FRUIT_IS_FINISHED));
    }

    /// <summary>
    /// Request: the gold bet on each of the eight fruits. The results come in turn; the bet on the
    /// winning fruit is paid at its rate, and one point of score goes with every 100 gold bet.
    /// Answer: type (1 one line, 0 refused), the line won as a bit (bit 21 is line 0), rate, gold
    /// won, score won, gold and score now.
    /// </summary>
    void OnFruitDraw(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        long bet = 0;
        for (int i = 1; i < units.Count; ++i)
        {
            bet += Arg(units, i);
        }
        long score;
        m_FruitScores.TryGetValue(link.UserID, out score);
        int ack = (int)CustomServer.CustomServer_FRUIT_LOTTERY_DRAW_RESULT;
        if (null == acc || bet <= 0 || bet > acc.Gold)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(ack, 0, 0, 0, 0, 0, null != acc ? acc.Gold : 0L, score));
            return;
        }
        int draw;
        m_FruitDraws.TryGetValue(link.UserID, out draw);
        m_FruitDraws[link.UserID] = draw + 1;
        int line = draw % s_FruitResults.Length;
        int won = Arg(units, 1 + s_FruitResults[line]) * s_FruitRates[line];
        int scoreWon = (int)(bet / 100);
        acc.Gold += won - bet;
        m_FruitScores[link.UserID] = score += scoreWon;
        m_FruitRuns.Add(new CFruitRun(acc.UserID, units, 1 << (21 - line), won, scoreWon));
        if (won > 0)
        {
            m_FruitWins.Add(new object[] { acc.Name ?? "", System.DateTime.Now.ToString("MM-dd HH:mm"), 1 << (21 - line), won, scoreWon });
        }
        SendMoney(link, acc);
        SendFruitCash(link, acc);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(ack, 1, 1 << (21 - line), s_FruitRates[line], won, scoreWon, acc.Gold, score));
    }

    /// <summary>
    /// The integral mall: 0 (the whole list), count, fields an entry (8), then for each: index,
    /// type, config id, score, gold, label, stock left, -1 (no count of exchanges).
    /// </summary>
    void SendMall(CServerLink link)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_FRUIT_SEND_STORE_ITEMS, 0, s_MallGoods.Length, 8 };
        for (int i = 0; i < s_MallGoods.Length; ++i)
        {
            int[] g = s_MallGoods[i];
            reply.AddRange(new object[] { g[0], g[1], g[2], g[3], g[4], g[5], m_MallLeft[i], -1 });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: config id (then name, phone, mail and address, for goods sent by post). Paid with the
    /// fruit machine's score and gold while the stock lasts: the goods go to the bag (those sent by
    /// post do not), the score and the mall are sent again. A refusal is a hint (the client reads no result of its own): sold out,
    /// not enough score or not enough gold.
    /// </summary>
    void OnMallBuy(CServerLink link, List<object> units)
    {
        int i = System.Array.FindIndex(s_MallGoods, g => g[2] == Arg(units, 1));
        CAccount acc = FindUser(link.UserID);
        long score;
        m_FruitScores.TryGetValue(link.UserID, out score);
        string refusal = i < 0 || null == acc || m_MallLeft[i] <= 0 ? "Sorrygoodshavebeensoldout"
            : score < s_MallGoods[i][3] ? "integral_mall_score_lack" : acc.Gold < s_MallGoods[i][4] ? "fruitNotEnough" : null;
        if (null != refusal)
        {
            SendHint(link, refusal);
            return;
        }
        m_FruitScores[link.UserID] = score - s_MallGoods[i][3];
        acc.Gold -= s_MallGoods[i][4];
        m_MallLeft[i]--;
        if (1 != s_MallGoods[i][1])
        {
            AddToBag(link.UserID, s_MallGoods[i][2], 1);
            SendItem(link, s_MallGoods[i][2]);
        }
        SendMoney(link, acc);
        SendFruitCash(link, acc);
        SendMall(link);
    }

    /// <summary>
    /// The integral mall's popularity prizes: its goods by how many were taken, most first. Answer:
    /// 0 (the whole list), count, fields an entry (3), then for each: rank (from 0), config id, taken.
    /// </summary>
    void OnMallPopular(CServerLink link, List<object> units)
    {
        // A stable sort: goods taken as often keep the mall's order.
        int[] order = Enumerable.Range(0, s_MallGoods.Length).OrderByDescending(i => s_MallGoods[i][6] - m_MallLeft[i]).ToArray();
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_FRUIT_SEND_HOT_ITEM_LIST, 0, order.Length, 3 };
        for (int rank = 0; rank < order.Length; ++rank)
        {
            reply.AddRange(new object[] { rank, s_MallGoods[order[rank]][2], s_MallGoods[order[rank]][6] - m_MallLeft[order[rank]] });
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: a gift package's config id. Answer: the id, count, then config id, count and days of
    /// each good it holds (none for any other id).
    /// </summary>
    void OnGiftPackageGoods(CServerLink link, List<object> units)
    {
        int[][] goods = GIFT_PACKAGE == Arg(units, 1) ? s_GiftPackageGoods : new int[0][];
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(Join(new object[] { (int)CustomServer.SERVER_CUSTOMMSG_GIFTBAG_INFO_ACK, Arg(units, 1), goods.Length },
            goods.SelectMany(g => g.Cast<object>()).ToArray())));
    }

    void SendFruitCash(CServerLink link, CAccount acc)
    {
        long score;
        m_FruitScores.TryGetValue(acc.UserID, out score);
        link.Send(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(acc.UserID).Short(2).Short((short)System.Array.IndexOf(s_PropNames, "FruitGCash")).Long(acc.Gold)
            .Short((short)System.Array.IndexOf(s_PropNames, "FruitScore")).Long(score));
    }
}
