// Stand-in for the game's servers: the mailbox, where a private message to a role is kept as its
// player letter (see CGameServer).
using System;
using System.Collections.Generic;
using ZaldaDor.Net;

public partial class CGameServer
{
    // A mail: id, type (0 system, 1 player), sender, text, time, read.
    class CMail
    {
        public int ID, Type;
        public long From;
        public string Text, Time;
        public bool Read;
    }

    Dictionary<long, List<CMail>> m_Mails = new Dictionary<long, List<CMail>>();
    int m_LastMailID;

    void RegisterMail()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_QUEST_MAIL_LIST] = OnMailList;
        m_CustomHandlers[(int)CustomClient.CustomClient_OPEN_MAIL] = OnMailOpen;
    }

    List<CMail> Mails(long userID)
    {
        return PerRole(m_Mails, userID);
    }

    // A chat content: six fields, the sender info's length, the sender info and the text, joined by '|'.
    void KeepLetter(long to, long from, string chat)
    {
        string[] f = chat.Split('|', 8);
        if (null != FindUser(to) && f.Length == 8)
        {
            Mails(to).Add(new CMail { ID = ++m_LastMailID, Type = 1, From = from, Text = f[7].Substring(int.Parse(f[6]) + 1),
                Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm") });
        }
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
            reply.AddRange(new object[] { m.ID, 0, m.From, 0L, from?.Name ?? "", (int)(from?.Sex ?? 0), from?.Name ?? "", m.Text, m.Time, 0, m.Read ? 1 : 0, 0 });
        }
        link.Send(Custom(reply.ToArray()));
    }

    // Request: the mail's id. It is read; answer: id, text, no attachment.
    void OnMailOpen(CServerLink link, List<object> units)
    {
        CMail mail = Mails(link.UserID).Find(m => m.ID == Arg(units, 1));
        if (null != mail)
        {
            mail.Read = true;
            link.Send(Custom((int)CustomServer.CustomServer_MAIL_INFO, mail.ID, mail.Text, 0));
        }
    }
}
