// Stand-in for the game's servers: red bags, paid from the sender's gold, shown in public chat and
// grabbed share by share (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    class CRedBag
    {
        public int ID;
        public long Sender;
        public int Sum, Count;
        public string Desc;
        public List<KeyValuePair<long, int>> Grabs = new List<KeyValuePair<long, int>>();
    }

    List<CRedBag> m_RedBags = new List<CRedBag>();

    void RegisterRedBags()
    {
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_RED_PKT_SEND] = OnRedBagSend;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_RED_PKT_OPEN] = (link, units) => OnRedBagGrab(link, units, false);
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_RED_PKT_GET] = (link, units) => OnRedBagGrab(link, units, true);
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_RED_PKT_INFO] = OnRedBagInfo;
    }

    /// <summary>
    /// Request: type, gold, shares, text. The gold leaves the sender and every player online gets
    /// the bag as a public chat line.
    /// </summary>
    void OnRedBagSend(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        int sum = Arg(units, 2), count = Arg(units, 3);
        if (null == acc || count < 1 || sum < count || acc.Gold < sum)
        {
            return;
        }
        CRedBag bag;
        lock (m_RedBags)
        {
            bag = new CRedBag { ID = m_RedBags.Count + 1, Sender = acc.UserID, Sum = sum, Count = count, Desc = units.Count > 4 ? units[4] as string ?? "" : "" };
            m_RedBags.Add(bag);
            acc.Gold -= sum;
        }
        SendMoney(link, acc);
        CWireWriter chat = Custom((int)CustomServer.CustomServer_CHAT_PUBLIC, bag.ID, acc.UserID, acc.Name, (int)acc.Sex, 0, HeadPhoto(acc.UserID), 0, 0, bag.Desc, 0, 0);
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (0 != other.UserID)
            {
                other.Send(chat);
            }
        }
    }

    /// <summary>
    /// Request: bag. Answer: bag, 0 none left, 1 may be grabbed, 2 grabbed (with the gold got). A
    /// grab takes an even share (the last one the rest) into the role's gold.
    /// </summary>
    void OnRedBagGrab(CServerLink link, List<object> units, bool grab)
    {
        CAccount acc = FindUser(link.UserID);
        CRedBag bag = m_RedBags.Find(b => b.ID == Arg(units, 1));
        if (null == acc || null == bag)
        {
            return;
        }
        int got;
        lock (m_RedBags)
        {
            got = bag.Grabs.Find(g => g.Key == acc.UserID).Value;
            if (grab && 0 == got && bag.Grabs.Count < bag.Count)
            {
                got = bag.Grabs.Count + 1 == bag.Count ? bag.Sum - bag.Sum / bag.Count * (bag.Count - 1) : bag.Sum / bag.Count;
                bag.Grabs.Add(new KeyValuePair<long, int>(acc.UserID, got));
                acc.Gold += got;
                SendMoney(link, acc);
            }
        }
        link.Send(Custom((int)CustomServer.SERVER_CUSTOMMSG_RED_PKT_RESULT, bag.ID, got > 0 ? 2 : bag.Grabs.Count < bag.Count ? 1 : 0, got));
    }

    /// <summary>
    /// Request: bag. Answer: bag, over, gold, shares, time, text, the sender (id, sex, name, photo,
    /// head box), grabs, 0, then each grab (id, gold, best, time, sex, name, photo, head box).
    /// </summary>
    void OnRedBagInfo(CServerLink link, List<object> units)
    {
        CRedBag bag = m_RedBags.Find(b => b.ID == Arg(units, 1));
        if (null == bag)
        {
            return;
        }
        CAccount sender = FindUser(bag.Sender);
        List<object> reply = new List<object> { (int)CustomServer.SERVER_CUSTOMMSG_RED_PKT_INFO_ACK, bag.ID, bag.Grabs.Count < bag.Count ? 0 : 1, bag.Sum, bag.Count, 0,
            bag.Desc, sender.UserID, (int)sender.Sex, sender.Name ?? "", HeadPhoto(sender.UserID), 0, bag.Grabs.Count, 0 };
        int best = 0;
        bag.Grabs.ForEach(g => best = Math.Max(best, g.Value));
        foreach (KeyValuePair<long, int> g in bag.Grabs.ToArray())
        {
            CAccount acc = FindUser(g.Key);
            reply.AddRange(new object[] { g.Key, g.Value, g.Value >= best ? 1 : 0, "", (int)acc.Sex, acc.Name ?? "", HeadPhoto(g.Key), 0 });
        }
        link.Send(Custom(reply.ToArray()));
    }
}
