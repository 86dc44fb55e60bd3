// Stand-in for the game's servers: the idol show's popularity list (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    void RegisterIdols()
    {
        m_CustomHandlers[1531] = OnIdolRank;
    }

    // An idol: id, name, sex, head box, photo, rank now, last week, best, weeks listed, popularity,
    // praises, praised, gifts, clothes, collected (no popularity is kept here).
    static object[] Idol(CAccount acc, int rank)
    {
        return new object[] { acc.UserID, acc.Name ?? "", (int)acc.Sex, 0, 0L, rank, 0, rank, 0, 0, 0, 0, 0, 0, 0 };
    }

    /// <summary>
    /// Request: sex (1 women, 0 men). Answer: the asker as an idol, then the count and the roles
    /// of that sex, in the order they came.
    /// </summary>
    void OnIdolRank(CServerLink link, List<object> units)
    {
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
}
