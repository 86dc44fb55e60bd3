// Stand-in for the game's servers: the lobby's own requests, a role's new name (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    const int CLIENT_CHANGE_NAME = 944;
    const int CLIENT_BUY_MANY = 927;

    void RegisterLobby()
    {
        m_CustomHandlers[CLIENT_CHANGE_NAME] = OnChangeName;
        m_CustomHandlers[CLIENT_BUY_MANY] = OnBuyMany;
        m_CustomHandlers[(int)CustomClient.CustomClient__RESPONSE_PLAYER_EQUIP_INFO] = OnAvatarInfo;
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
            OnShopBuy(link, new List<object> { CLIENT_BUY_MANY, 0, 0, 1, 1, Arg(units, i), Arg(units, i + 1) });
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
}
