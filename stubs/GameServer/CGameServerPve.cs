// Stand-in for the game's servers: the PVE stages a role has passed (see CGameServer).
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Per role: each stage passed, its best stars and score.
    Dictionary<long, SortedDictionary<int, int[]>> m_PvePassed = new Dictionary<long, SortedDictionary<int, int[]>>();
    // Per role: the sections whose star award it has taken.
    Dictionary<long, HashSet<int>> m_PveAwards = new Dictionary<long, HashSet<int>>();

    void RegisterPve()
    {
        m_CustomHandlers[(int)CustomClient.CustomClient_PVE_GET_LIST] = OnPveList;
        m_CustomHandlers[(int)CustomClient.CustomClient_PVE_SET_RESULT] = OnPveResult;
        m_CustomHandlers[1505] = OnPveBegin;
        m_CustomHandlers[(int)CustomClient.CustomClient_GET_PVE_AWARD] = OnPveAward;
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
        SendPveAward(link, 1);
    }

    // The role's IsPVEAward<section>: 1 once the section's star award is taken.
    void SendPveAward(CServerLink link, int section)
    {
        link.Send(Props(Msg(enumS2C.SERVER_OBJECT_PROPERTY).Long(link.UserID), "IsPVEAward" + section, PerRole(m_PveAwards, link.UserID).Contains(section) ? 1 : 0));
    }

    // The first row of a PVE file (data's text/PVE/FILE) that the path picks, or null.
    static XmlElement PveRow(string file, string path)
    {
        return TextFile(Path.Combine("PVE", file)).SelectSingleNode(path) as XmlElement;
    }

    /// <summary>
    /// A section's star award (1058, section): paid once, when each of the section's stages (pveCfg) has three stars: its
    /// gift bag (pveAwardCfg's Map) goes into the bag and the role's IsPVEAward of the section turns 1; else nothing is paid.
    /// </summary>
    void OnPveAward(CServerLink link, List<object> units)
    {
        int section = Arg(units, 1);
        XmlElement stages = PveRow("pveCfg.xml", "/pve/section[@id='" + section + "']"), map = PveRow("pveAwardCfg.xml", "/pveAward/Map[@Index='" + section + "']");
        if (null == stages || null == map)
        {
            return;
        }
        lock (m_PvePassed)
        {
            SortedDictionary<int, int[]> passed = PerRole(m_PvePassed, link.UserID);
            for (int stage = 1; stage <= int.Parse(stages.GetAttribute("stage_count")); ++stage)
            {
                int[] best;
                if (!passed.TryGetValue(section * 10 + stage, out best) || best[0] < 3)
                {
                    return;
                }
            }
        }
        if (PerRole(m_PveAwards, link.UserID).Add(section))
        {
            PayGiftBag(link, map.GetAttribute("GitfBagName"));
            SendPveAward(link, section);
        }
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
    /// Answer to a stage's start (1505, stage id): 1, it may begin; no energy is spent.
    /// </summary>
    void OnPveBegin(CServerLink link, List<object> units)
    {
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_BEGIN_PVE_GAME, 1));
    }
}
