using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Logic;

namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// Adds up the judged keys of one song: combo, best combo, score, and the counts per section
    /// and in total. A finished section is sent to the server when the next one starts.
    /// </summary>
    public class CBeatKeyCtrlNode : ILogicBase
    {
        // Base score of each judge result, indexed by enumJudgeResult
        static readonly int[] s_BaseScore = { 0, 0, 50, 80, 100 };

        // Keys announced to come this frame
        int m_nKeyNum;
        List<BeatKeyResult> m_Sections = new List<BeatKeyResult>();
        BeatKeyResult m_Total = new BeatKeyResult();
        int m_nCurSection = -1;
        int m_nSubmitted = -1;
        int m_nCombo;
        int m_nComboMax;
        bool m_bChanged;
        enumJudgeResult m_LastResult = enumJudgeResult.KEY_INIT;

        /// <summary>
        /// Score of one judge: a miss breaks the combo, any other result adds to it; with the ratio
        /// the score is scaled by the combo's dance ratio in tenths (ratio 10 keeps it).
        /// </summary>
        public static int GetBeatKeyResultScore(enumJudgeResult result, bool bUseRatio, ref int combo)
        {
            if (enumJudgeResult.KEY_INIT == result || enumJudgeResult.KEY_MAX == result)
            {
                return 0;
            }
            combo = enumJudgeResult.KEY_MISS == result ? 0 : combo + 1;
            int ratio = bUseRatio ? CDanceScoreRatio.GetInstance().GetSelfScoreRatio(combo) : 10;
            return s_BaseScore[(int)result] * ratio / 10;
        }

        // A classic queue scores once per key of its level
        public static int GetClassicalKeyResultScore(enumJudgeResult result, int keyLevel, bool bUseRatio, ref int combo)
        {
            return Mathf.Max(1, keyLevel) * GetBeatKeyResultScore(result, bUseRatio, ref combo);
        }

        // Best score the remaining judges can still add from the current combo
        public static int GetShouldGetMaxScore(int combo, int remainCount)
        {
            int score = 0;
            for (int i = 0; i < remainCount; ++i)
            {
                score += GetBeatKeyResultScore(enumJudgeResult.KEY_PERFECT, true, ref combo);
            }
            return score;
        }

        public void SetSectionCnt(int count)
        {
            m_Sections.Clear();
            for (int i = 0; i < count; ++i)
            {
                m_Sections.Add(new BeatKeyResult());
            }
        }

        public void SetCurSectionIndex(int index)
        {
            if (index == m_nCurSection)
            {
                return;
            }
            if (0 <= m_nCurSection)
            {
                OnSendCurSectionResultTick(m_nSubmitted != m_nCurSection);
            }
            m_nCurSection = index;
        }

        public void PushBeatKeyInfo(Vector2 beginCenter, Vector2 endCenter, float fTimeMax, float fJudgeTime, IBeatKeys beatKey)
        {
            m_nKeyNum++;
        }

        public void ResetAllKeyNum()
        {
            m_nKeyNum = 0;
        }

        public void PushResult(enumJudgeResult result, bool synchImediately)
        {
            bool bRatio = !CPveManager.GetInstance().IsPveMode();
            int score = ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode
                ? GetClassicalKeyResultScore(result, ClassicalKeyLogic.GetInstance().ActiveKeyLevel, bRatio, ref m_nCombo)
                : GetBeatKeyResultScore(result, bRatio, ref m_nCombo);
            m_nComboMax = Mathf.Max(m_nComboMax, m_nCombo);
            AddResult(m_Total, result, score);
            if (0 <= m_nCurSection && m_nCurSection < m_Sections.Count)
            {
                AddResult(m_Sections[m_nCurSection], result, score);
            }
            m_LastResult = result;
            m_bChanged = true;
            if (synchImediately)
            {
                OnSendCurSectionResultTick(false);
            }
        }

        /// <summary>
        /// Hands the main role's combo and last result to the dance mode; with bSubmit it also
        /// sends the current section's result to the server.
        /// </summary>
        public void OnSendCurSectionResultTick(bool bSubmit)
        {
            if (m_bChanged)
            {
                m_bChanged = false;
                long userId = IHelp.GetMainRole().GetUserId();
                CDanceModeManager.GetDanceModeIns().SetData_Active(userId, m_nCombo);
                CDanceModeManager.GetDanceModeIns().SetData_Active(userId, m_nCombo, m_LastResult);
            }
            if (bSubmit && 0 <= m_nCurSection)
            {
                m_nSubmitted = m_nCurSection;
                IHelp.GetBeatKeyManager().SubmitCurScoreToServer(m_nCurSection);
            }
        }

        public BeatKeyResult GetBeatkeySectionResult(int index)
        {
            return (0 <= index && index < m_Sections.Count) ? m_Sections[index] : new BeatKeyResult();
        }

        public BeatKeyResult GetBeatkeyTotalResult()
        {
            return m_Total;
        }

        public int GetCombo()
        {
            return m_nCombo;
        }

        public int GetComboMax()
        {
            return m_nComboMax;
        }

        public int GetScore()
        {
            return m_Total.m_Score;
        }

        // A section's result is sent once, as its final part begins (or as the next section starts); score
        // mode's one part is the last section.
        protected override void OnUpdate()
        {
            CDanceManager dance = CRoot.GetInstance().GetDanceManager();
            CAnimMusicSection section = null != dance ? dance.GetCurMusicSection() : null;
            OnSendCurSectionResultTick(m_nSubmitted != m_nCurSection && m_nCurSection == CDanceModeManager.GetDanceModeIns().GetSectionIndex()
                && null != section && enumTriggerState.Trigger_Final <= section.GetTriggerState());
        }

        // Keeps the section count; every count, the combo and the current section start again
        protected override void OnReset()
        {
            SetSectionCnt(m_Sections.Count);
            m_Total = new BeatKeyResult();
            m_nCurSection = -1;
            m_nSubmitted = -1;
            m_nCombo = 0;
            m_nComboMax = 0;
            m_bChanged = false;
            m_LastResult = enumJudgeResult.KEY_INIT;
            m_nKeyNum = 0;
        }

        static void AddResult(BeatKeyResult data, enumJudgeResult result, int score)
        {
            switch (result)
            {
                case enumJudgeResult.KEY_PERFECT: data.m_PerfectCnt++; break;
                case enumJudgeResult.KEY_COOL: data.m_CoolCnt++; break;
                case enumJudgeResult.KEY_HIT: data.m_NiceCnt++; break;
                case enumJudgeResult.KEY_MISS: data.m_MissCnt++; break;
            }
            data.m_Score += score;
        }
    }
}
