// Stand-in for the game's servers: the magic workshop, where a jewel is put into a cloth, taken
// out and upgraded (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Jewels of one type by level, the material an upgrade takes, the prop that takes a jewel out
    // whole (levels 1-4).
    static readonly int[] s_Jewels = { 70001, 70002 };
    const int UPGRADE_MATERIAL = 70101;
    const int REMOVE_PROP = 10403;

    // Per role: cloth server id -> the jewel in it.
    Dictionary<long, Dictionary<int, int>> m_Gems = new Dictionary<long, Dictionary<int, int>>();

    void RegisterMagic()
    {
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_GET_AVATAR_SYNTHESIS_INFO] = OnUpgradeMaterials;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_AVATAR_SYNTHESIS] = OnUpgrade;
        m_CustomHandlers[(int)CustomClient.CLIENT_CUSTOMMSG_AVATAR_EMBED_GEM] = OnEmbedGem;
    }

    Dictionary<int, int> Gems(long userID)
    {
        return PerRole(m_Gems, userID);
    }

    int GemOf(long userID, int clothServerID)
    {
        int gem;
        Gems(userID).TryGetValue(clothServerID, out gem);
        return gem;
    }

    /// <summary>
    /// Request: cloth server id. Answer: the cloth, a count, then each material and how many; none
    /// when its jewel is at the top level (or it holds none).
    /// </summary>
    void OnUpgradeMaterials(CServerLink link, List<object> units)
    {
        int cloth = Arg(units, 1);
        int level = System.Array.IndexOf(s_Jewels, GemOf(link.UserID, cloth));
        bool next = level >= 0 && level + 1 < s_Jewels.Length;
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(next ? new object[] { (int)CustomServer.SERVER_CUSTOMMSG_GET_AVATAR_SYNTHESIS_INFO, cloth, 1, UPGRADE_MATERIAL, 1 }
            : new object[] { (int)CustomServer.SERVER_CUSTOMMSG_GET_AVATAR_SYNTHESIS_INFO, cloth, 0 }));
    }

    /// <summary>
    /// Request: cloth server id. The material is taken (bought in diamonds when lacking, as the
    /// upgrade's box offers) and the jewel goes up a level. Answer: result (0 done, 1 no next level
    /// or no material) and the cloth.
    /// </summary>
    void OnUpgrade(CServerLink link, List<object> units)
    {
        int cloth = Arg(units, 1);
        int level = System.Array.IndexOf(s_Jewels, GemOf(link.UserID, cloth));
        int result = level >= 0 && level + 1 < s_Jewels.Length && TakeOrBuy(link, UPGRADE_MATERIAL, 1, true) ? 0 : 1;
        if (0 == result)
        {
            SetGem(link, cloth, s_Jewels[level + 1]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_AVATAR_SYNTHESIS, result, cloth));
    }

    /// <summary>
    /// Request: cloth server id, then a jewel's server id (put in, the jewel held before is lost),
    /// 0 (the jewel is taken out and lost) or -1 (taken out whole into the bag with the removal
    /// prop). Answer: result (0 done, 1 no such cloth, jewel or prop) and the cloth.
    /// </summary>
    void OnEmbedGem(CServerLink link, List<object> units)
    {
        int cloth = Arg(units, 1), jewelID = Arg(units, 2);
        int jewel = jewelID > 0 ? FindItem(link.UserID, jewelID) : 0, held = GemOf(link.UserID, cloth);
        bool ok = 0 != FindItem(link.UserID, cloth) && (jewelID > 0 ? System.Array.IndexOf(s_Jewels, jewel) >= 0
            : 0 != held && (0 == jewelID || Owned(link.UserID, REMOVE_PROP) > 0));
        if (ok)
        {
            if (jewelID > 0)
            {
                TakeFromBag(link, jewel, 1);
            }
            else if (jewelID < 0)
            {
                TakeFromBag(link, REMOVE_PROP, 1);
                AddToBag(link.UserID, held, 1);
                SendItem(link, held);
            }
            SetGem(link, cloth, jewel);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_AVATAR_EMBED_GEM, ok ? 0 : 1, cloth));
    }

    void SetGem(CServerLink link, int cloth, int jewel)
    {
        Gems(link.UserID)[cloth] = jewel;
        SendItem(link, FindItem(link.UserID, cloth));
    }
}
