using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Stands in for the server toward the PVE stage's NPC dancers: they live only on this
    /// client, so their ready notices are kept here (all in: all are ready) instead of going to the server, and the
    /// sections' results (the player's and the NPCs') are answered here.
    /// </summary>
    public class CServerSimulator
    {
        private List<long> m_ReadyNpcs = new List<long>();

        public void Reset()
        {
            m_ReadyNpcs.Clear();
        }

        // True when the message (a load-complete notice of an NPC, a section's result) was answered here and must not be sent
        public bool Intercept2ServerMsg(CDataArray msg)
        {
            int id = msg.GetInt(0, -1);
            if (id == (int)CustomClient.CustomClient_MusicSectionResult || id == (int)CustomClient.CustomClient_MusicSectionResult_EN)
            {
                OnSectionResult(msg);
                return true;
            }
            if (id != (int)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE)
            {
                return false;
            }
            long userID = msg.GetLong(1, 0);
            if (userID == IHelp.GetMainRole().GetUserId())
            {
                return false;
            }
            if (!m_ReadyNpcs.Contains(userID))
            {
                m_ReadyNpcs.Add(userID);
            }
            if (m_ReadyNpcs.Count == CPveManager.GetInstance().GetCurStage().GetNpcCount())
            {
                CCustomMsgProc.OnAllReady(msg);
            }
            return true;
        }

        // The player's section (index, score, perfect, cool, hit, miss, ...): its counts, then every dancer's section score.
        void OnSectionResult(CDataArray msg)
        {
            long self = IHelp.GetMainRole().GetUserId();
            int section = msg.GetInt(1, 0);
            CPveStage stage = CPveManager.GetInstance().GetCurStage();
            int npcs = null != stage ? stage.GetNpcCount() : 0;
            CDataArray judge = new CDataArray();
            judge.Push((int)CustomServer.CustomServer_CUSTOMMSG_KEY_RESULT);
            judge.Push(section);
            judge.Push(1 + npcs);
            judge.Push(self);
            for (int i = 3; i <= 6; ++i)
            {
                judge.Push(msg.GetInt(i, 0));
            }
            CDataArray score = new CDataArray();
            score.Push((int)CustomServer.CustomServer_MusicSectionResult);
            score.Push(section);
            score.Push(1 + npcs);
            score.Push(self);
            score.Push(msg.GetInt(2, 0));
            for (int i = 0; i < npcs; ++i)
            {
                CDanceNpc npc = stage.GetNpc(i);
                judge.Push(npc.GetUserID());
                judge.Push(npc.GetCurPerfect());
                judge.Push(npc.GetCurCool());
                judge.Push(npc.GetCurHit());
                judge.Push(npc.GetCurMiss());
                score.Push(npc.GetUserID());
                score.Push(npc.GetSectionScore());
            }
            CCustomMsgProc.OnBeatKeyResult(judge);
            CCustomMsgProc.OnMusicSectionResult(score);
        }
    }
}
