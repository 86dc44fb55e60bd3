// Stand-in for the game's servers: a profession of love sent to another role (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    void RegisterProfess()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_PROFESS] = OnProfess;
    }

    /// <summary>
    /// Request: action (1 profess), the role professed to. Both roles, when online, get the
    /// target's id and name, then the professing role's id and name.
    /// </summary>
    void OnProfess(CServerLink link, List<object> units)
    {
        long target = units.Count > 2 && units[2] is long ? (long)units[2] : 0;
        CAccount from = FindUser(link.UserID);
        CAccount to = FindUser(target);
        if (1 != Arg(units, 1) || null == from || null == to || target == link.UserID)
        {
            return;
        }
        CWireWriter profess = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_RESPONSE_PROFESS, to.UserID, to.Name ?? "", from.UserID, from.Name ?? "");
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (other.UserID == target || other.UserID == link.UserID)
            {
                other.Send(profess);
            }
        }
    }
}
