// Stand-in for the game's servers: the workshop, where fragments are composed into clothes,
// clothes taken apart into fragments and materials upgraded (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // The coat's formula: with the blueprint, the fragments and the gold fee it makes the coat; the
    // coat taken apart gives the fragments back.
    const int BLUEPRINT_COAT = 80001;
    const int FRAGMENT_COAT = 80101;
    const int FRAGMENTS_FOR_COAT = 3;
    const int CLOTH_COAT = 10700001;
    const int COMPOSE_FEE_GOLD = 100;
    const int FEE_TYPE_GOLD = 0;
    // The upgrade tab's formula: a material's upgrade is asked by its id + 10; three Star Dust make
    // one Bright Star Dust, for no fee.
    const int MATERIAL_DUST = 70011;
    const int MATERIAL_BRIGHT_DUST = MATERIAL_DUST + 10;
    // Each formula: what it is asked by, its fragment, how many one takes, the gold fee, what it makes.
    static readonly int[][] s_Formulas =
    {
        new int[] { BLUEPRINT_COAT, FRAGMENT_COAT, FRAGMENTS_FOR_COAT, COMPOSE_FEE_GOLD, CLOTH_COAT },
        new int[] { MATERIAL_BRIGHT_DUST, MATERIAL_DUST, 3, 0, MATERIAL_BRIGHT_DUST },
    };

    void RegisterWorkshop()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_COMPOSE_MULTI_FORMULA] = OnFragmentTargets;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_COMPOSE_FORMULA] = OnComposeFormula;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_DECOMPOSE_FORMULA] = OnDecomposeFormula;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_COMPOSE] = OnCompose;
        m_CustomHandlers[(int)CustomClient.CustomClient_REQUEST_DECOMPOSE] = OnDecompose;
    }

    /// <summary>
    /// Count, then each asked fragment with the clothing it makes.
    /// </summary>
    void OnFragmentTargets(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_RESPONSE_COMPOSE_MULTI_FORMULA, 0 };
        for (int i = 1; i < units.Count; ++i)
        {
            if (FRAGMENT_COAT == Arg(units, i))
            {
                reply.Add(FRAGMENT_COAT);
                reply.Add(CLOTH_COAT);
                reply[1] = (int)reply[1] + 1;
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    static int[] Formula(int askedBy)
    {
        return System.Array.Find(s_Formulas, f => f[0] == askedBy);
    }

    /// <summary>
    /// The formula of what it is for: that id, one formula, fee type and fee, one fragment and
    /// how many; no formula for anything else.
    /// </summary>
    void SendFormula(CServerLink link, CustomServer ack, int destID, int[] formula, int fee)
    {
        if (null != formula)
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)ack, destID, 1, FEE_TYPE_GOLD, fee, 1, formula[1], formula[2]));
        }
        else
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)ack, destID, 0));
        }
    }

    void OnComposeFormula(CServerLink link, List<object> units)
    {
        int[] formula = Formula(Arg(units, 1));
        SendFormula(link, CustomServer.CustomServer_RESPONSE_COMPOSE_FORMULA, Arg(units, 1), formula, null != formula ? formula[3] : 0);
    }

    /// <summary>
    /// Asked and answered by the bag item's server id (the coat's has a formula).
    /// </summary>
    void OnDecomposeFormula(CServerLink link, List<object> units)
    {
        SendFormula(link, CustomServer.CustomServer_RESPONSE_DECOMPOSE_FORMULA, Arg(units, 1),
            CLOTH_COAT == FindItem(link.UserID, Arg(units, 1)) ? Formula(BLUEPRINT_COAT) : null, 0);
    }

    int Owned(long userID, int configID)
    {
        int amount;
        Bag(userID).TryGetValue(configID, out amount);
        return amount;
    }

    /// <summary>
    /// Takes count of an item from the bag and tells the client.
    /// </summary>
    void TakeFromBag(CServerLink link, int configID, int count)
    {
        Dictionary<int, int> bag = Bag(link.UserID);
        if (bag[configID] > count)
        {
            bag[configID] -= count;
            SendItem(link, configID);
            return;
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_ITEM_DELETE, m_ItemIDs[link.UserID][configID]));
        bag.Remove(configID);
        m_Worn[link.UserID].Remove(m_ItemIDs[link.UserID][configID]);
        m_ItemIDs[link.UserID].Remove(configID);
        PerRole(m_ItemDays, link.UserID).Remove(configID);
    }

    /// <summary>
    /// Request: blueprint (or upgraded material), count. Result: 0 made, 1 no such formula, blueprint
    /// or not enough fragments, 2 not enough gold. The blueprint is kept.
    /// </summary>
    void OnCompose(CServerLink link, List<object> units)
    {
        int count = Arg(units, 2);
        int[] formula = Formula(Arg(units, 1));
        CAccount acc = FindUser(link.UserID);
        int result = null == acc || null == formula || count <= 0 || (BLUEPRINT_COAT == formula[0] && Owned(link.UserID, BLUEPRINT_COAT) <= 0)
            || Owned(link.UserID, formula[1]) < formula[2] * count ? 1 : acc.Gold < formula[3] * count ? 2 : 0;
        if (0 == result)
        {
            acc.Gold -= formula[3] * count;
            SendMoney(link, acc);
            TakeFromBag(link, formula[1], formula[2] * count);
            AddToBag(link.UserID, formula[4], count);
            SendItem(link, formula[4]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_RESPONSE_COMPOSE, result));
    }

    /// <summary>
    /// Request: the bag item's server id. Result: 0 taken apart, 1 it cannot be.
    /// </summary>
    void OnDecompose(CServerLink link, List<object> units)
    {
        int configID = FindItem(link.UserID, Arg(units, 1));
        int result = CLOTH_COAT == configID ? 0 : 1;
        if (0 == result)
        {
            TakeFromBag(link, CLOTH_COAT, 1);
            AddToBag(link.UserID, FRAGMENT_COAT, FRAGMENTS_FOR_COAT);
            SendItem(link, FRAGMENT_COAT);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_RESPONSE_DECOMPOSE, result));
    }
}
