// Stand-in for the game's servers: the mailbox, where a private message to a role is kept as its
// player letter, and a present to a role offline as a letter holding the goods (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;

public partial class CGameServer
{
    // A mail: id, type (0 system, 1 player), sender, text, time, read; the goods attached (config
    // id, count; 0 none) and whether they were taken.
    class CMail
    {
        public int ID, Type;
        public long From;
        public string Text, Time;
        public bool Read;
        public int Goods, Count;
        public bool Received;
    }

    Dictionary<long, List<CMail>> m_Mails = new Dictionary<long, List<CMail>>();
    int m_LastMailID;

    void RegisterMail()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_QUEST_MAIL_LIST] = OnMailList;
        m_CustomHandlers[(int)CustomClient.CustomClient_OPEN_MAIL] = OnMailOpen;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_MAIL_ATTACHMENT] = OnMailAttachment;
    }

    List<CMail> Mails(long userID)
    {
        return PerRole(m_Mails, userID);
    }

    // A chat content: six fields, the sender info's length, the sender info and the text, joined by '|'.
    // None is kept from a sender the receiver has blocked.
    void KeepLetter(long to, long from, string chat)
    {
        string[] f = chat.Split('|', 8);
        if (null != FindUser(to) && f.Length == 8 && !PerRole(m_Blacks, to).Contains(from))
        {
            Mails(to).Add(new CMail { ID = ++m_LastMailID, Type = 1, From = from, Text = f[7].Substring(int.Parse(f[6]) + 1),
                Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm") });
        }
    }

    // A present for a role offline: a player letter from the sender holding the goods, saying who sent it; its id.
    int KeepPresent(long to, long from, int goods, int count)
    {
        CMail mail = new CMail { ID = ++m_LastMailID, Type = 1, From = from, Text = FindUser(from)?.Name + " sent you a present.", Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
            Goods = goods, Count = count };
        Mails(to).Add(mail);
        return mail.ID;
    }

    /// <summary>
    /// Request: type, first, count. Answer: type, the type's total, the page's count, then each:
    /// id, sub type (0 a player's letter), sender id, photo, name, sex, title, text, time,
    /// attachment, read, received.
    /// </summary>
    void OnMailList(CServerLink link, List<object> units)
    {
        int type = Arg(units, 1), first = Arg(units, 2);
        List<CMail> mails = Mails(link.UserID).FindAll(m => m.Type == type);
        List<CMail> page = mails.GetRange(Math.Min(first, mails.Count), Math.Max(0, Math.Min(Arg(units, 3), mails.Count - first)));
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_MAIL_LIST_DATA, type, mails.Count, page.Count };
        foreach (CMail m in page)
        {
            CAccount from = FindUser(m.From);
            reply.AddRange(new object[] { m.ID, 0, m.From, HeadPhoto(m.From), from?.Name ?? "", (int)(from?.Sex ?? 0), from?.Name ?? "", m.Text, m.Time, 0 != m.Goods ? 1 : 0, m.Read ? 1 : 0, m.Received ? 1 : 0 });
        }
        link.Send(Custom(reply.ToArray()));
    }

    // Request: the mail's id. It is read; answer: id, text, its attachments (goods: type 1, id, count, days).
    void OnMailOpen(CServerLink link, List<object> units)
    {
        CMail mail = Mails(link.UserID).Find(m => m.ID == Arg(units, 1));
        if (null != mail)
        {
            mail.Read = true;
            link.Send(0 == mail.Goods ? Custom((int)CustomServer.CustomServer_MAIL_INFO, mail.ID, mail.Text, 0)
                : Custom((int)CustomServer.CustomServer_MAIL_INFO, mail.ID, mail.Text, 1, 1, mail.Goods, mail.Count, PROP_DAYS));
        }
    }

    /// <summary>
    /// Request: the id of a letter in the asker's mailbox (a present's order). Its goods go into
    /// the bag once and the letter is read; a letter with none, or taken, or not the asker's is
    /// refused with a hint (the client reads no result of its own).
    /// </summary>
    void OnMailAttachment(CServerLink link, List<object> units)
    {
        CMail mail = Mails(link.UserID).Find(m => m.ID == Arg(units, 1));
        if (null == mail || 0 == mail.Goods || mail.Received)
        {
            SendHint(link, "mail_attachment_none");
            return;
        }
        mail.Received = true;
        mail.Read = true;
        AddToBag(link.UserID, mail.Goods, mail.Count);
        SendItem(link, mail.Goods);
    }
}
