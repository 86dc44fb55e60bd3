using System.Collections.Generic;
using ZaldaDor.DanceMode;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Stands in for the server toward the PVE stage's NPC dancers: they live only on this
    /// client, so their ready notices are kept here (all in: all are ready) instead of going to the server, and the
    /// sections' results (the player's and the NPCs') and, after the last one, the song's are answered here;
    /// the stage's result then goes to the server.
    /// </summary>
    public class CServerSimulator
    {
        private List<long> m_ReadyNpcs = new List<long>();
        private Dictionary<long, int> m_Wins = new Dictionary<long, int>();
        private int m_Score;

        public void Reset()
        {
            m_ReadyNpcs.Clear();
            m_Wins.Clear();
            m_Score = 0;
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

        // The player's section (index, score, perfect, cool, hit, miss, ...): its counts, then every dancer's section score
        // and sections won (the best score wins the section).
        void OnSectionResult(CDataArray msg)
        {
            long self = IHelp.GetMainRole().GetUserId();
            int section = msg.GetInt(1, 0);
            CPveStage stage = CPveManager.GetInstance().GetCurStage();
            int npcs = null != stage ? stage.GetNpcCount() : 0;
            long best = self;
            int bestScore = msg.GetInt(2, 0);
            for (int i = 0; i < npcs; ++i)
            {
                if (stage.GetNpc(i).GetSectionScore() > bestScore)
                {
                    best = stage.GetNpc(i).GetUserID();
                    bestScore = stage.GetNpc(i).GetSectionScore();
                }
            }
            m_Wins[best] = (m_Wins.ContainsKey(best) ? m_Wins[best] : 0) + 1;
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
            score.Push(m_Wins.ContainsKey(self) ? m_Wins[self] : 0);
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
                score.Push(m_Wins.ContainsKey(npc.GetUserID()) ? m_Wins[npc.GetUserID()] : 0);
            }
            CCustomMsgProc.OnBeatKeyResult(judge);
            CCustomMsgProc.OnMusicSectionResult(score);
            m_Score += msg.GetInt(2, 0);
            if (section + 1 < CDanceModeManager.GetDanceModeIns().GetSectionCount())
            {
                return;
            }
            CDataArray end = new CDataArray();
            end.Push((int)CustomServer.CustomServer_MusicEndResult);
            end.Push(1 + npcs);
            end.Push(self);
            end.Push(m_Score);
            end.Push(m_Wins.ContainsKey(self) ? m_Wins[self] : 0);
            end.Push(msg.GetInt(8, 0));
            for (int i = 0; i < npcs; ++i)
            {
                CDanceNpc npc = stage.GetNpc(i);
                end.Push(npc.GetUserID());
                end.Push(npc.GetTotalScore());
                end.Push(m_Wins.ContainsKey(npc.GetUserID()) ? m_Wins[npc.GetUserID()] : 0);
                end.Push(npc.GetCombo());
            }
            // The earnings: PVE pays no experience or gold of itself (base and added each).
            for (int i = 0; i < 4; ++i)
            {
                end.Push(0);
            }
            CCustomMsgProc.OnMusicEndResult(end);
            if (null != stage && PVE_MODE.PVE_MODE_PERSONAL == CPveManager.CurMode)
            {
                SendStageResult(stage);
            }
        }

        // The stage's result goes to the server, which keeps the stages passed: stage id, stars (none if failed), score.
        void SendStageResult(CPveStage stage)
        {
            int mainLevel = 0, subLevel = 0;
            CPveManager.GetInstance().GetCurLevel(ref mainLevel, ref subLevel);
            CDataArray result = new CDataArray();
            result.Push((int)CustomClient.CustomClient_PVE_SET_RESULT);
            result.Push(CPveManager.LevelToStageID(mainLevel, subLevel));
            result.Push(stage.IsPassed() ? stage.GetPassStarCount() : 0);
            result.Push(m_Score);
            result.Flush();
        }
    }
}
