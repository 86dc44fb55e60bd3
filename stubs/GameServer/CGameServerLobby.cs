// Stand-in for the game's servers: the lobby's own requests, a role's new name (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Gold a diamond buys, as the exchange window counts it (its `ExchangeRate` default).
    const int EXCHANGE_RATE = 100;
    // Per role: exchanges made.
    Dictionary<long, int> m_Exchanges = new Dictionary<long, int>();
    // A role's most energy; energy purchases per VIP tier: tier, purchases, energy a purchase gives, its diamonds.
    const int MAX_ENERGY = 100;
    static readonly int[][] s_EnergyBuys = { new int[] { 0, 2, 30, 20 }, new int[] { 1, 3, 30, 20 }, new int[] { 2, 5, 30, 20 } };

    void RegisterLobby()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_Change_Name] = OnChangeName;
        m_CustomHandlers[(int)CustomClient.CustomClient_WARE_ITEM_EQUIP] = OnWearToggle;
        m_CustomHandlers[(int)CustomClient.CustomClient__RESPONSE_PLAYER_EQUIP_INFO] = OnAvatarInfo;
        m_CustomHandlers[(int)CustomClient.CustomClient_GIVE_ITEM] = OnGiveItem;
        m_CustomHandlers[(int)CustomClient.CustomClient_SEND_EXCHANGE_REQUEST] = OnExchange;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_ENERGY_CONFIG] = OnEnergyConfig;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_BUY_ENERGY] = OnBuyEnergy;
    }

    /// <summary>
    /// A test's own grant: the named role
    /// has N diamonds, and is told when online. False for no such role.
    /// </summary>
    public bool SetDiamonds(string name, int diamonds)
    {
        lock (this)
        {
            foreach (CAccount acc in m_Accounts.Values)
            {
                if (acc.Name == name)
                {
                    acc.Diamond = diamonds;
                    foreach (CServerLink link in m_Links.ToArray())
                    {
                        if (link.UserID == acc.UserID)
                        {
                            SendMoney(link, acc);
                        }
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Diamonds to gold. Request: diamonds. Answer: 0, the diamonds, the gold they bought, 0 (no
    /// surprise) and the role's exchanges so far; 1 when the role lacks the diamonds.
    /// </summary>
    void OnExchange(CServerLink link, List<object> units)
    {
        int diamonds = Arg(units, 1);
        CAccount acc = FindUser(link.UserID);
        if (null == acc || diamonds <= 0 || diamonds > acc.Diamond)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_RESPONSE_EXCHANGE_RESULT, 1));
            return;
        }
        acc.Diamond -= diamonds;
        acc.Gold += (long)diamonds * EXCHANGE_RATE;
        int times;
        m_Exchanges.TryGetValue(link.UserID, out times);
        m_Exchanges[link.UserID] = ++times;
        SendMoney(link, acc);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_RESPONSE_EXCHANGE_RESULT, 0, diamonds, diamonds * EXCHANGE_RATE, 0, times));
    }

    /// <summary>
    /// The energy purchases' table: its rows, then each row's tier, purchases, energy and diamonds.
    /// </summary>
    void OnEnergyConfig(CServerLink link, List<object> units)
    {
        List<object> config = new List<object> { (int)CustomServer.CustomServer_REQUEST_ENERGY_CONFIG_ACK, s_EnergyBuys.Length };
        foreach (int[] row in s_EnergyBuys)
        {
            config.AddRange(System.Array.ConvertAll(row, n => (object)n));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(config.ToArray()));
    }

    /// <summary>
    /// An energy purchase (no units) at the role's VIP tier (0: the stand-in makes none VIP): its diamonds for its
    /// energy, up to the most. Answer: the role's diamonds, energy and purchases made, the purchases alone
    /// when it has none left or cannot pay (then with a hint).
    /// </summary>
    void OnBuyEnergy(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        int[] buy = s_EnergyBuys[0];
        if (null == acc)
        {
            return;
        }
        if (acc.EnergyBought < buy[1] && acc.Diamond >= buy[3])
        {
            acc.Diamond -= buy[3];
            acc.Energy = System.Math.Min(acc.Energy + buy[2], MAX_ENERGY);
            ++acc.EnergyBought;
            SendMoney(link, acc);
        }
        else if (acc.Diamond < buy[3])
        {
            SendHint(link, "shop_buy_result_2");
        }
        link.Send(Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(acc.UserID), "Tili", acc.Energy, "BuyTiliCount", acc.EnergyBought));
    }

    /// <summary>
    /// The shop's present: target name, config id, count, target id, ... The sender pays the goods'
    /// price; the target gets them in its bag when online, else in a letter (the order) it takes
    /// them from; both, when online, are told (sender, target, order (0 the bag), one present: id,
    /// count, 0 days). A refusal is a hint to the sender: no such target or goods, or not enough money.
    /// </summary>
    void OnGiveItem(CServerLink link, List<object> units)
    {
        int gift = Arg(units, 2);
        int count = Arg(units, 3);
        long target = units.Count > 4 && units[4] is long ? (long)units[4] : 0;
        CAccount acc = FindUser(link.UserID);
        CAccount to = FindUser(target);
        int[] goods = System.Array.Find(s_Goods, g => g[0] == gift);
        if (null == acc || null == to || null == goods || count <= 0 || target == link.UserID)
        {
            SendHint(link, "send_equipment_target_invalid");
            return;
        }
        if (acc.Gold < (long)goods[2] * count || acc.Diamond < goods[3] * count)
        {
            SendHint(link, "shop_buy_result_2");
            return;
        }
        acc.Gold -= (long)goods[2] * count;
        acc.Diamond -= goods[3] * count;
        SendMoney(link, acc);
        to.Charm += count;
        int order = 0;
        if (System.Array.Exists(m_Links.ToArray(), l => l.UserID == target))
        {
            AddToBag(target, gift, count);
        }
        else
        {
            order = KeepPresent(target, link.UserID, gift, count);
        }
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (other.UserID == target || other == link)
            {
                other.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_STORE_PRESENT, target, to.Name, acc.UserID, acc.Name, order, 1, gift, count, 0));
            }
            if (other.UserID == target)
            {
                SendItem(other, gift);
            }
        }
    }

    /// <summary>
    /// Request: new name, the rename card used. Answer: the name and 0 (changed, the card taken
    /// and the role's Name property sent), 1 (no name or taken) or 2 (no such card in the bag).
    /// </summary>
    void OnChangeName(CServerLink link, List<object> units)
    {
        string name = units.Count > 1 ? units[1] as string : null;
        int card = Arg(units, 2);
        CAccount acc = FindUser(link.UserID);
        int owned;
        Bag(link.UserID).TryGetValue(card, out owned);
        int result = null == acc || string.IsNullOrEmpty(name) || FindName(name) ? 1 : owned <= 0 ? 2 : 0;
        if (0 == result)
        {
            TakeFromBag(link, card, 1);
            // A guild's president is kept by name: the new name stays its president.
            lock (m_Guilds)
            {
                m_Guilds.ForEach(g => g.Owner = acc.Name == g.Owner ? name : g.Owner);
            }
            acc.Name = name;
            link.Send(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(acc.UserID).Short(1).Short(0).Str(name));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CutomServer_ChangeName_Result, name ?? "", result));
    }

    /// <summary>
    /// The cart's and quick buy's request: -1, action, count, (4,) then for each good its config
    /// id, amount, days or source, pay method. Each good is bought as a single purchase is.
    /// </summary>
    void OnBuyMany(CServerLink link, List<object> units)
    {
        int count = Arg(units, 3);
        for (int i = units.Count - count * 4; count > 0 && i + 3 < units.Count; i += 4)
        {
            OnShopBuy(link, new List<object> { units[0], 0, 0, 1, 1, Arg(units, i), Arg(units, i + 1) });
        }
    }

    /// <summary>
    /// Request: a role's user id. Answer: the user id and its sex, when the role is known.
    /// </summary>
    void OnAvatarInfo(CServerLink link, List<object> units)
    {
        long userID = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        CAccount acc = FindUser(userID);
        if (null != acc)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_REQUEST_PLAYER_EQUIP_INFO, userID, (int)acc.Sex));
        }
    }

    /// <summary>
    /// Request: an item; a worn one is taken off, another worn. Answered as equipping is.
    /// </summary>
    void OnWearToggle(CServerLink link, List<object> units)
    {
        int serverID = Arg(units, 1);
        bool bWorn = 0 != FindItem(link.UserID, serverID) && m_Worn[link.UserID].Contains(serverID);
        OnItemEquip(link, new List<object> { units[0], serverID, bWorn ? 2 : 1 });
    }
}
