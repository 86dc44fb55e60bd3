// Stand-in for the game's servers: the PVE stages a role has passed (see CGameServer).
using System.Collections.Generic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Per role: each stage passed, its best stars and score.
    Dictionary<long, SortedDictionary<int, int[]>> m_PvePassed = new Dictionary<long, SortedDictionary<int, int[]>>();

    void RegisterPve()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_PVE_GET_LIST] = OnPveList;
        m_CustomHandlers[(int)CustomClient.CustomClient_PVE_SET_RESULT] = OnPveResult;
        m_CustomHandlers[1505] = OnPveBegin;
    }

    /// <summary>
    /// Answer: the count of stages passed, then stage id, stars and score each (the role's best).
    /// </summary>
    void OnPveList(CServerLink link, List<object> units)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_PVE_LIST };
        lock (m_PvePassed)
        {
            SortedDictionary<int, int[]> passed = PerRole(m_PvePassed, link.UserID);
            reply.Add(passed.Count);
            foreach (KeyValuePair<int, int[]> stage in passed)
            {
                reply.AddRange(new object[] { stage.Key, stage.Value[0], stage.Value[1] });
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// A stage's result (stage id, stars, score), as the song ends: a stage with a star is passed,
    /// its best stars and score kept.
    /// </summary>
    void OnPveResult(CServerLink link, List<object> units)
    {
        int stage = Arg(units, 1), stars = Arg(units, 2), score = Arg(units, 3);
        if (stars <= 0)
        {
            return;
        }
        lock (m_PvePassed)
        {
            SortedDictionary<int, int[]> passed = PerRole(m_PvePassed, link.UserID);
            int[] best;
            if (!passed.TryGetValue(stage, out best))
            {
                passed[stage] = best = new int[2];
            }
            best[0] = System.Math.Max(stars, best[0]);
            best[1] = System.Math.Max(score, best[1]);
        }
    }

    /// <summary>
    /// Answer to a stage's start (1505, stage id): 1, it may begin; no role's energy is kept here.
    /// </summary>
    void OnPveBegin(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_BEGIN_PVE_GAME, 1));
    }
}
