/*
 * Tracks where play stands in a classical key track. GetInstance creates one shared instance on
 * first use. Key queues are read on demand from the movie system's "classicalKeyNormalScore"
 * sequence in score play mode, or "classicalKeyNormal" otherwise. Setting ActiveQueueIndex is the
 * central transition: it resets the key index and judge flag, fetches the new queue and raises
 * change flags, and in score classics mode it also switches the show-time scene effects. Init
 * resets all state through _InternalInit, which the private constructor also calls. Timing values
 * come from the movie clock (Tell) and the beat key manager's BPM.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework;

namespace ZaldaDor.DanceMode
{
    public class ClassicalKeyLogic
    {
        /// <summary>
        /// Queue node at m_ActiveQueueIndex, refreshed on every index change; null before the first
        /// queue or when the index is out of range.
        /// </summary>
        private ClassicalKeyQueue m_ActiveQueueData;
        private int m_ActiveQueueIndex;
        /// <summary>
        /// Index into the active queue's KeyData; -1 after init and 0 after each queue change.
        /// </summary>
        private int m_ActiveKeyIndex;
        /// <summary>
        /// Movie time of the previous DeltaTime read, seeded with a queue's start time so the first
        /// delta is measured from that queue.
        /// </summary>
        private float m_LastFrameTime;
        /// <summary>
        /// End of the last queue's time range; in score mode, passing it yields Trigger_Final.
        /// </summary>
        private float m_FinalQueueEndTime;
        private bool m_IsMusicSectionChanged;
        /// <summary>
        /// Armed by IsMusicSectionChangedClient's setter and consumed by the next queue change.
        /// </summary>
        private bool m_IsFirstQueueOfThisSection;
        private bool m_IsJudgeAlready;
        /// <summary>
        /// Keeps the show-time effect from being started again while consecutive level-0 queues
        /// play.
        /// </summary>
        private bool m_IsInShowTime;
        private static ClassicalKeyLogic s_Instance;
        public static ClassicalKeyLogic GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new ClassicalKeyLogic();
            }
            return s_Instance;
        }
        /// <summary>
        /// Must run after the play mode is set, because _InternalInit reads queue timing from the
        /// sequence for the current mode; score mode also sets the beat key control node's section
        /// to FakeSectionID.
        /// </summary>
        public void Init()
        {
            _InternalInit();
            if (ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode)
            {
                IHelp.GetBeatKeyManager().GetCtrlNode().SetCurSectionIndex(FakeSectionID);
            }
        }

        /// <summary>
        /// Node count of the mode's key sequence, or 0 if that sequence is missing.
        /// </summary>
        public int GetQueueCount()
        {
            string kSequenceName = ((ENUM_PLAY_MODE.PLAY_MODE_SCORE != CDanceModeManager.PlayMode) ? "classicalKeyNormal" : "classicalKeyNormalScore");
            CAnimSequence sequence = IHelp.GetMovieSystem().GetSequence(kSequenceName);
            if (sequence == null)
            {
                return 0;
            }
            return sequence.GetNodeCount();
        }

        /// <summary>
        /// Windows widen as tempo slows. At BPM 120 the factor is 1, and with fPerfectRange 0.1 the
        /// bounds are perfect &lt; 0.05, cool &lt; 0.19 and hit &lt; 0.49, with everything else a
        /// miss. At BPM 160 the factor is 0.75, so the cool and hit bands add only 0.105 and 0.225.
        /// Bounds are strict, so an offset equal to a bound falls into the next band.
        /// </summary>
        public enumJudgeResult GetJudgeValByOffTime(float deltaTime, float fPerfectRange)
        {
            // BPMScale is clamped to at least 80/120, so this division never sees zero.
            float tempoFactor = 1f / BPMScale;
            float windowEnd = 0.5f * fPerfectRange;
            // Early and late presses are judged alike, by absolute offset.
            if (deltaTime < 0f)
            {
                deltaTime = 0f - deltaTime;
            }
            if (deltaTime < windowEnd)
            {
                return enumJudgeResult.KEY_PERFECT;
            }
            windowEnd += 0.14f * tempoFactor;
            if (deltaTime < windowEnd)
            {
                return enumJudgeResult.KEY_COOL;
            }
            windowEnd += 0.3f * tempoFactor;
            if (deltaTime < windowEnd)
            {
                return enumJudgeResult.KEY_HIT;
            }
            return enumJudgeResult.KEY_MISS;
        }

        /// <summary>
        /// Score mode derives the state from queue data, and other modes defer to the current music
        /// section.
        /// </summary>
        public enumTriggerState GetCurSectionState()
        {
            if (ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode)
            {
                int queueCount = GetQueueCount();
                // The count check matters: with no queues and index -1, the comparison 0 >= 0
                // would otherwise hold. With 10 queues, reaching index 9 arms
                // IsNeedSendSectionData.
                if (queueCount > 0 && ActiveQueueIndex + 1 >= GetQueueCount())
                {
                    if (!IsNeedSendSectionData)
                    {
                        IsNeedSendSectionData = true;
                    }
                    if (IHelp.GetMovieSystem().Tell() >= m_FinalQueueEndTime)
                    {
                        return enumTriggerState.Trigger_Final;
                    }
                }
                // Before the first queue the index is -1, so this gives Trigger_None; a level-0
                // queue counts as Trigger_Final.
                if (ActiveQueueIndex >= 0)
                {
                    ClassicalKeyQueue classicalKeyQueue = _GetDestKeyQueue(ActiveQueueIndex);
                    if (classicalKeyQueue != null)
                    {
                        if (classicalKeyQueue.KeyLevel == 0)
                        {
                            return enumTriggerState.Trigger_Final;
                        }
                        return enumTriggerState.Trigger_BeatKey;
                    }
                }
                return enumTriggerState.Trigger_None;
            }
            CDanceManager danceManager = CRoot.GetInstance().GetDanceManager();
            CAnimMusicSection curMusicSection = ((danceManager != null) ? danceManager.GetCurMusicSection() : null);
            if (curMusicSection == null)
            {
                return enumTriggerState.Trigger_None;
            }
            return curMusicSection.GetTriggerState();
        }

        public float GetCurSectionPrepareTime()
        {
            CAnimMusicSection curMusicSection = CRoot.GetInstance().GetDanceManager().GetCurMusicSection();
            if (curMusicSection == null)
            {
                // Default prepare time of 2 seconds when no section is current.
                return 2f;
            }
            return curMusicSection.PrepareTime;
        }

        public float GetCurSectionBeatKeyEndTime()
        {
            CAnimMusicSection curMusicSection = CRoot.GetInstance().GetDanceManager().GetCurMusicSection();
            if (curMusicSection == null)
            {
                // A very large time, so the beat key window does not end while no section is
                // current.
                return 2147483648f;
            }
            return curMusicSection.BeatKeyTime;
        }

        /// <summary>
        /// Beat-key BPM clamped to 80..160 and divided by 120, giving 0.667..1.333; a BPM of 200 is
        /// treated as 160, which gives 1.333.
        /// </summary>
        public float BPMScale
        {
            get
            {
                int val = Mathf.Clamp(IHelp.GetBeatKeyManager().GetBpm(), 80, 160);
                return val / 120f;
            }
        }

        /// <summary>
        /// Reading has a side effect: it returns the movie time since the previous read and moves
        /// the mark, so a second read in the same frame returns about zero.
        /// </summary>
        public float DeltaTime
        {
            get
            {
                float now = IHelp.GetMovieSystem().Tell();
                float result = now - m_LastFrameTime;
                m_LastFrameTime = now;
                return result;
            }
        }

        /// <summary>
        /// Judge moment measured from the active queue's start time.
        /// </summary>
        public float JudgeTime
        {
            get
            {
                if (m_ActiveQueueData == null)
                {
                    return float.MaxValue;
                }
                Vector2 timeRange = m_ActiveQueueData.GetTimeRange();
                return m_ActiveQueueData.JudgeTime - timeRange.x;
            }
        }

        /// <summary>
        /// Seconds per beat from the music description's BPM, without the clamp BPMScale applies;
        /// BPM 120 gives 0.5.
        /// </summary>
        public float OneBeatTime
        {
            get
            {
                CMusicDescription curMusicDescription = CMusicManager.GetInstance().GetCurMusicDescription();
                return 60f / curMusicDescription._Bpm;
            }
        }

        public float TimeToStart
        {
            get
            {
                if (m_ActiveQueueData == null)
                {
                    return float.MaxValue;
                }
                return m_ActiveQueueData.Elapsed();
            }
        }

        /// <summary>
        /// Null when there is no queue or the index is out of range, such as -1 after init or Count
        /// after the last key.
        /// </summary>
        public ClassicalKeyUnit ActiveKeyData
        {
            get
            {
                if (ActiveKeySet == null)
                {
                    return null;
                }
                if (m_ActiveKeyIndex >= 0 && m_ActiveKeyIndex < ActiveKeySet.Count)
                {
                    return m_ActiveQueueData.KeyData[m_ActiveKeyIndex];
                }
                return null;
            }
        }

        public int ActiveKeyLevel
        {
            get
            {
                if (m_ActiveQueueData == null)
                {
                    return 0;
                }
                return m_ActiveQueueData.KeyLevel;
            }
        }

        /// <summary>
        /// Returns the key count of the queue after the active one: -1 if that queue is missing, 0
        /// if it has no KeyData. In score mode the first read while IsPartStart is set clears that
        /// flag and looks at the active queue instead. A KeyLevel of -1 on the examined queue sets
        /// IsFinishMoveKey.
        /// </summary>
        public int NextKeyLevel
        {
            get
            {
                int queueIndex = ActiveQueueIndex + 1;
                if (ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode && IsPartStart)
                {
                    IsPartStart = false;
                    queueIndex = ActiveQueueIndex;
                }
                ClassicalKeyQueue classicalKeyQueue = _GetDestKeyQueue(queueIndex);
                if (classicalKeyQueue == null)
                {
                    return -1;
                }
                if (classicalKeyQueue.KeyLevel == -1)
                {
                    IsFinishMoveKey = true;
                }
                if (classicalKeyQueue.KeyData == null)
                {
                    return 0;
                }
                return classicalKeyQueue.KeyData.Count;
            }
        }

        public List<ClassicalKeyUnit> ActiveKeySet
        {
            get
            {
                if (m_ActiveQueueData == null)
                {
                    return null;
                }
                return m_ActiveQueueData.KeyData;
            }
        }

        public ClassicalKeyQueue ActiveQueueData
        {
            get
            {
                return m_ActiveQueueData;
            }
            private set
            {
                m_ActiveQueueData = value;
            }
        }

        public int ActiveKeyIndex
        {
            get
            {
                return m_ActiveKeyIndex;
            }
            set
            {
                m_ActiveKeyIndex = value;
            }
        }

        public int ActiveQueueIndex
        {
            get
            {
                return m_ActiveQueueIndex;
            }
            // Writing the current value does nothing, so flags and effects fire once per real
            // change.
            set
            {
                if (value == m_ActiveQueueIndex)
                {
                    return;
                }
                ActiveKeyIndex = 0;
                IsJudgeAlready = false;
                m_ActiveQueueIndex = value;
                // The queue data must be fetched before ActiveKeyLevel is read below, since that
                // property reads m_ActiveQueueData.
                m_ActiveQueueData = _GetDestKeyQueue(m_ActiveQueueIndex);
                if (ActiveKeyLevel > 0)
                {
                    IsActiveQueueIndexChanged = true;
                }
                // After a section change, the DeltaTime baseline restarts at the new queue's start
                // instead of carrying time over from the previous section.
                if (m_IsFirstQueueOfThisSection)
                {
                    m_IsFirstQueueOfThisSection = false;
                    m_LastFrameTime = ((m_ActiveQueueData != null) ? m_ActiveQueueData.GetTimeRange().x : float.MaxValue);
                }
                // Scene effects change only in score play mode with classics key mode.
                if (ENUM_PLAY_MODE.PLAY_MODE_SCORE != CDanceModeManager.PlayMode || ENUM_KEY_MODE.KEY_MODE_CLASSICS != CDanceModeManager.KeyMode)
                {
                    return;
                }
                // A level-0 queue that is not the last one enters show time once. Level 1 leaves
                // show time, and other levels leave the effect unchanged.
                if (ActiveKeyLevel == 0 && m_ActiveQueueIndex + 1 < GetQueueCount() && !m_IsInShowTime)
                {
                    m_IsInShowTime = true;
                    CSceneEffectManager.GetInstance().CallShowTimeEffect(0f);
                    IsFinishMoveKey = false;
                }
                if (ActiveKeyLevel == 1)
                {
                    m_IsInShowTime = false;
                    CSceneEffectManager.GetInstance().CallDefaultEffect(0f);
                }
            }
        }

        public bool IsActiveQueueIndexChanged
        {
            get;
            set;
        }

        public bool IsMusicSectionChangedClient
        {
            get
            {
                return m_IsMusicSectionChanged;
            }
            // Any write, true or false, also arms the first-queue reseed of m_LastFrameTime.
            set
            {
                m_IsMusicSectionChanged = value;
                m_IsFirstQueueOfThisSection = true;
            }
        }

        public bool IsJudgeAlready
        {
            get
            {
                return m_IsJudgeAlready;
            }
            set
            {
                m_IsJudgeAlready = value;
            }
        }

        public bool IsNeedSendSectionData
        {
            get;
            set;
        }

        public bool IsPartStart
        {
            get;
            set;
        }

        public bool IsFinishMoveKey
        {
            get;
            private set;
        }

        public bool IsNeedRefreshPlayResult
        {
            get;
            set;
        }

        public bool IsNeedRefreshScore
        {
            get;
            set;
        }

        public long RefreshedUserID
        {
            get;
            set;
        }

        /// <summary>
        /// Last node index of the "musicSection" sequence, so 8 nodes give 7; 5 if that sequence is
        /// missing.
        /// </summary>
        public static int FakeSectionID
        {
            get
            {
                CAnimSequence sequence = IHelp.GetMovieSystem().GetSequence("musicSection");
                if (sequence == null)
                {
                    return 5;
                }
                return sequence.GetNodeCount() - 1;
            }
        }

        /// <summary>
        /// Null for a missing sequence, an out-of-range index, or a node that is not a
        /// ClassicalKeyQueue.
        /// </summary>
        private ClassicalKeyQueue _GetDestKeyQueue(int queueIndex)
        {
            string kSequenceName = ((ENUM_PLAY_MODE.PLAY_MODE_SCORE != CDanceModeManager.PlayMode) ? "classicalKeyNormal" : "classicalKeyNormalScore");
            CAnimSequence sequence = IHelp.GetMovieSystem().GetSequence(kSequenceName);
            if (sequence == null)
            {
                return null;
            }
            if (queueIndex < 0 || queueIndex >= sequence.GetNodeCount())
            {
                return null;
            }
            return sequence.GetNode(queueIndex) as ClassicalKeyQueue;
        }

        private void _InternalInit()
        {
            m_ActiveQueueData = null;
            // -1 means no queue is active, so a first write of 0 passes the setter's equality
            // check.
            m_ActiveQueueIndex = -1;
            m_ActiveKeyIndex = -1;
            ClassicalKeyQueue firstQueue = _GetDestKeyQueue(0);
            m_LastFrameTime = ((firstQueue != null) ? firstQueue.GetTimeRange().x : (-1f));
            // With no queues this asks for index -1, gets null, and the end time becomes
            // float.MaxValue.
            ClassicalKeyQueue lastQueue = _GetDestKeyQueue(GetQueueCount() - 1);
            m_FinalQueueEndTime = ((lastQueue != null) ? lastQueue.GetTimeRange().y : float.MaxValue);
            m_IsMusicSectionChanged = false;
            m_IsFirstQueueOfThisSection = false;
            m_IsJudgeAlready = false;
            m_IsInShowTime = false;
            IsActiveQueueIndexChanged = false;
            // Lets the first score-mode NextKeyLevel read examine the active queue itself.
            IsPartStart = true;
            IsFinishMoveKey = false;
            IsNeedRefreshPlayResult = false;
            IsNeedRefreshScore = false;
            RefreshedUserID = 0L;
            IsNeedSendSectionData = false;
        }

        private ClassicalKeyLogic()
        {
            _InternalInit();
        }
    }
}
