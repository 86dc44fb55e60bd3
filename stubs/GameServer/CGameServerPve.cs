// Stand-in for the game's servers: the PVE stages a role has passed (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    void RegisterPve()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_PVE_GET_LIST] = OnPveList;
        m_CustomHandlers[1505] = OnPveBegin;
    }

    /// <summary>
    /// Answer: the count of stages passed, then stage id, stars and score each; no stage score is
    /// kept here, so none is passed and the first stage of each section is open.
    /// </summary>
    void OnPveList(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_PVE_LIST, 0));
    }

    /// <summary>
    /// Answer to a stage's start (1505, stage id): 1, it may begin; no role's energy is kept here.
    /// </summary>
    void OnPveBegin(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_BEGIN_PVE_GAME, 1));
    }
}
