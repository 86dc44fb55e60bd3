/*
 * Tracks beat-key gameplay for one song: it marks click areas each frame, forwards judge results
 * to its control node, works out the maximum score per music section and grades a run.
 * OnPreImplementMusicCfg must run once the "musicSection" sequence and the level's beat-key
 * sequence exist. It fills m_SectionMaxScore and either m_ptrClassicalKeyInfo (classic key mode)
 * or m_ptrCurBeatKeyInfo, and CalcBeatKeyLevel later reads these to get its denominator. For
 * drawing, OnPaint empties the per-layer buffers before the movie system paints, the
 * PushDrawCommand methods fill them, and OnPaintEnd replays each layer to CImageHelp. OnReset runs
 * from the constructor and reloads the per-song counters, BPM and, outside classic mode, the atlas
 * texture that every draw command uses.
 */
namespace ZaldaDor.DanceMode
{
    using ZaldaDor.Framework.Misc;
    using ZaldaDor.Framework.Movie;
    using ZaldaDor.Framework.Resource;
    using ZaldaDor.Logic;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CBeatKeyManager : ILogicBase
    {
        private const float CONST_READY_TIME = 4f;
        /// <summary>
        /// Static cache shared by all instances, created on first use with one slot per
        /// enumBeatKeyType below BEAT_KEY_TYPE_MAX; -1 marks a slot that has not been measured yet.
        /// </summary>
        private static float[] s_HelpImageWidth = null;
        private CBeatKeyCtrlNode m_CtrlNode;
        /// <summary>
        /// The 120 is only a starting value, because the constructor's OnReset call replaces it
        /// with the current music's BPM.
        /// </summary>
        private int m_nCurBpm = 120;
        private Texture2D m_beatkeyTexture;
        private GameObject m_beatkeyAtlas;
        /// <summary>
        /// Draw requests keyed by layer number; OnPaint clears the dictionary and OnPaintEnd
        /// replays each list and then empties it.
        /// </summary>
        private Dictionary<int, BetterList<CImageHelp.DrawData>> m_DrawCall;
        /// <summary>
        /// One entry per music section, rebuilt by OnPreImplementMusicCfg; it stays empty until
        /// that method has run.
        /// </summary>
        private List<int> m_SectionMaxScore = new List<int>();
        /// <summary>
        /// Rectangles marked during the current frame; OnUpdate clears them at the start of every
        /// update, so a mark lasts only one frame.
        /// </summary>
        private BetterList<Rect> m_RtClkArea = new BetterList<Rect>();
        /// <summary>
        /// Cached result of GetJudgeAnimTime; a value of zero or below, such as the -1 that OnReset
        /// writes, makes the next call recompute it.
        /// </summary>
        private float m_fTimeJudgeAnimTime;
        /// <summary>
        /// Set to 1 by TellExistBeatKeyColor and consumed by the next OnUpdate.
        /// </summary>
        private int m_BeatKeyColorState;
        private CAnimSequence m_ptrClassicalKeyInfo;
        private CBeatKeySequenceInfo m_ptrCurBeatKeyInfo;
        /// <summary>
        /// Counts PushJudgeResult calls since the last OnReset.
        /// </summary>
        private int m_nBeatKeyJudged;
        private RevenueDetailData m_RevenueDetail;

        public CBeatKeyManager()
        {
            this.m_DrawCall = new Dictionary<int, BetterList<CImageHelp.DrawData>>();
            this.m_CtrlNode = new CBeatKeyCtrlNode();
            // The control node is created and attached before OnReset runs, because GetCtrlNode is
            // expected to return it from the moment the manager exists.
            base.AddChild(this.m_CtrlNode);
            this.m_ptrCurBeatKeyInfo = null;
            this.m_RevenueDetail = new RevenueDetailData();
            // OnReset already reads the current music description here, so that description must
            // be available when the manager is constructed.
            this.OnReset();
        }

        /// <summary>
        /// Returns the inner rect of the named sprite in the beat-key atlas; a missing atlas or an
        /// unknown sprite name gives (0, 0, 1, 1) instead of null, so callers always get a rect.
        /// </summary>
        public Rect GetBeatKeySpriteRect(string spriteName)
        {
            Rect rect;
            UIAtlas atlas;
            UIAtlas.Sprite sprite;
            if (null != this.m_beatkeyAtlas)
            {
                atlas = this.m_beatkeyAtlas.GetComponent<UIAtlas>();
            }
            else
            {
                atlas = null;
            }
            if (null == atlas)
            {
                return new Rect(0f, 0f, 1f, 1f);
            }
            rect = new Rect();
            sprite = atlas.GetSprite(spriteName);
            if (sprite != null)
            {
                rect.x = sprite.inner.x;
                rect.y = sprite.inner.y;
                rect.width = sprite.inner.width;
                rect.height = sprite.inner.height;
                return rect;
            }
            return new Rect(0f, 0f, 1f, 1f);
        }

        public void TellExistBeatKeyColor()
        {
            this.m_BeatKeyColorState = 1;
        }

        /// <summary>
        /// If no TellExistBeatKeyColor call came since the last update, all key numbers on the
        /// control node are reset; otherwise only the flag is cleared. Example: a Tell call in
        /// frame N skips the reset in update N, and a frame N+1 without a Tell call does reset
        /// them.
        /// </summary>
        protected override void OnUpdate()
        {
            this.m_RtClkArea.Clear();
            if (this.m_BeatKeyColorState == 0)
            {
                this.GetCtrlNode().ResetAllKeyNum();
            }
            else
            {
                this.m_BeatKeyColorState = 0;
            }
        }

        /// <summary>
        /// Turns a center and a size into a top-left rect. Example: center (100, 50) with width 20
        /// and height 10 gives x 90, y 45.
        /// </summary>
        public void PushClkAreaMark(Vector2 center, float fWidth, float fHeight)
        {
            Rect item = new Rect();
            item.x = center.x - (0.5f * fWidth);
            item.y = center.y - (0.5f * fHeight);
            item.width = fWidth;
            item.height = fHeight;
            this.m_RtClkArea.Add(item);
        }

        /// <summary>
        /// True when rt intersects any rect marked since the last OnUpdate; false when nothing is
        /// marked.
        /// </summary>
        public bool IsClkAreaMarked(Rect rt)
        {
            for (int i = 0; i < this.m_RtClkArea.size; i++)
            {
                if (CMathHelp.RectIntersect(rt, this.m_RtClkArea[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSetionMaxScore(int sectionIndex)
        {
            // An out-of-range index gives 0 rather than throwing, and so does any index before
            // OnPreImplementMusicCfg has filled the list.
            if ((0 > sectionIndex) || (this.m_SectionMaxScore.Count <= sectionIndex))
            {
                return 0;
            }
            return this.m_SectionMaxScore[sectionIndex];
        }

        /// <summary>
        /// Sum of all section maxima; 0 when there are no sections.
        /// </summary>
        public int GetTotalMaxScore()
        {
            int total = 0;
            for (int i = 0; i < this.m_SectionMaxScore.Count; i++)
            {
                total += this.m_SectionMaxScore[i];
            }
            return total;
        }

        public int GetBpm()
        {
            return this.m_nCurBpm;
        }

        /// <summary>
        /// Returns half a beat in seconds (30 / BPM) and caches it until OnReset. Example: 120 BPM
        /// gives 0.25 s.
        /// </summary>
        public float GetJudgeAnimTime()
        {
            if (0f < this.m_fTimeJudgeAnimTime)
            {
                return this.m_fTimeJudgeAnimTime;
            }
            this.m_fTimeJudgeAnimTime = 30f / this.GetBpm();
            return this.m_fTimeJudgeAnimTime;
        }

        public void PushNextBeatKey(Vector2 beginCenter, Vector2 endCenter, float fTimeMax, float fJudgeTime, IBeatKeys beatKey)
        {
            CBeatKeyCtrlNode ctrlNode = this.GetCtrlNode();
            if (ctrlNode != null)
            {
                ctrlNode.PushBeatKeyInfo(beginCenter, endCenter, fTimeMax, fJudgeTime, beatKey);
            }
        }

        public void PushJudgeResult(enumJudgeResult result, bool synchImediately)
        {
            // The judged count goes up even when no control node is found.
            this.m_nBeatKeyJudged++;
            CBeatKeyCtrlNode ctrlNode = CRoot.GetInstance().GetDanceManager().GetBeatkeyManager().GetCtrlNode();
            if (ctrlNode != null)
            {
                ctrlNode.PushResult(result, synchImediately);
            }
        }

        /// <summary>
        /// Grades a run by its hit and perfect ratios. In classic mode the denominator is the
        /// number of ClassicalKeyQueue nodes with a positive KeyLevel (queues, not single keys); in
        /// the other modes it is judgeCount; when that info is missing, 0x270f is used. Example: 50
        /// hits and 30 perfects out of 52 give ratios 0.96 and 0.58, which fails S on the perfect
        /// ratio and lands on A. With a zero denominator, a positive perfect count divides to
        /// infinity and gives SS, while zero counts give NaN and fall through to D.
        /// </summary>
        public enumBeatKeyLevel CalcBeatKeyLevel(int hitCount, int perfectCount)
        {
            int totalKeyCount;
            if (ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode)
            {
                if (this.m_ptrClassicalKeyInfo != null)
                {
                    int levelledQueueCount = 0;
                    for (int i = 0; i < this.m_ptrClassicalKeyInfo.GetNodeCount(); i++)
                    {
                        ClassicalKeyQueue queue = this.m_ptrClassicalKeyInfo.GetNode(i) as ClassicalKeyQueue;
                        if ((queue != null) && (queue.KeyLevel > 0))
                        {
                            levelledQueueCount++;
                        }
                    }
                    totalKeyCount = levelledQueueCount;
                }
                else
                {
                    totalKeyCount = 0x270f;
                }
            }
            else
            {
                // judgeCount is the total that GetBeatKeyInfo sums from every node's
                // GetBeatKeyNodeJudgeCount.
                totalKeyCount = (this.m_ptrCurBeatKeyInfo != null) ? this.m_ptrCurBeatKeyInfo.judgeCount : 0x270f;
            }
            double hitRatio = ((double)hitCount) / totalKeyCount;
            double perfectRatio = ((double)perfectCount) / totalKeyCount;
            if (perfectRatio >= 1.0)
            {
                return enumBeatKeyLevel.BEATKEY_LEVEL_SS;
            }
            if ((hitRatio >= 0.96) && (perfectRatio >= 0.6))
            {
                return enumBeatKeyLevel.BEATKEY_LEVEL_S;
            }
            if (hitRatio >= 0.81)
            {
                return enumBeatKeyLevel.BEATKEY_LEVEL_A;
            }
            if (hitRatio >= 0.6)
            {
                return enumBeatKeyLevel.BEATKEY_LEVEL_B;
            }
            if (hitRatio >= 0.15)
            {
                return enumBeatKeyLevel.BEATKEY_LEVEL_C;
            }
            return enumBeatKeyLevel.BEATKEY_LEVEL_D;
        }

        /// <summary>
        /// Writes the section's length to fTotal and the movie time past its start to
        /// fCurSectionElapsed; elapsed can be negative before the section starts or larger than
        /// fTotal after it ends. Returns false and leaves both outputs unchanged when the sequence
        /// is missing, the index is out of range, or the node is not a CAnimMusicSection.
        /// </summary>
        public static bool GetSectionTime(int nSectionIndex, ref float fCurSectionElapsed, ref float fTotal)
        {
            CAnimSequence sequence = CRoot.GetInstance().GetMovieSystem().GetSequence("musicSection");
            if (((sequence != null) && (0 <= nSectionIndex)) && (sequence.GetNodeCount() > nSectionIndex))
            {
                CAnimMusicSection section = null;
                section = sequence.GetNode(nSectionIndex) as CAnimMusicSection;
                if (section == null)
                {
                    return false;
                }
                float timeBegin = 0f;
                float timeEnd = 0f;
                section.GetTimeRange(ref timeBegin, ref timeEnd);
                fTotal = timeEnd - timeBegin;
                fCurSectionElapsed = CRoot.GetInstance().GetMovieSystem().Tell() - timeBegin;
                return true;
            }
            return false;
        }

        public int GetCombo()
        {
            return this.GetCtrlNode().GetCombo();
        }

        /// <summary>
        /// Combo tier: 0 below 50, 1 from 50 to 99, 2 at 100 or more.
        /// </summary>
        public int GetComboStep()
        {
            int combo = this.GetCombo();
            if (100 <= combo)
            {
                return 2;
            }
            if (50 <= combo)
            {
                return 1;
            }
            return 0;
        }

        public int GetScore()
        {
            return this.GetCtrlNode().GetScore();
        }

        /// <summary>
        /// Does nothing in edit mode. Otherwise it sends one section's counts, plus the current and
        /// maximum combo, as a CDataArray whose push order is the message layout.
        /// </summary>
        public void SubmitCurScoreToServer(int nIndex)
        {
            if (!CRoot.GetInstance().GetMovieSystem().IsEditMode())
            {
                // This runs before GetBeatkeySectionResult so the section result is read after the
                // control node has handled the send.
                this.GetCtrlNode().OnSendCurSectionResultTick(false);
                BeatKeyResult beatkeySectionResult = this.GetCtrlNode().GetBeatkeySectionResult(nIndex);
                if (CPveManager.CurMode == PVE_MODE.PVE_MODE_GUILD)
                {
                    // Guild challenge mode also gets the control node's overall score, not the
                    // section score.
                    CNewGuildChallengeManager.GetInstance().SendRatToServer(IHelp.GetBeatKeyManager().GetCtrlNode().GetScore());
                }
                CDataArray msg = new CDataArray();
                // With the "EN" language the message starts with 0x76 and ends with an extra
                // trailing 0x3e5; other languages start with 0x66 and have no trailing value.
                if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
                {
                    msg.Push(0x76);
                    msg.Push(nIndex);
                    msg.Push(beatkeySectionResult.m_Score);
                    msg.Push(beatkeySectionResult.m_PerfectCnt);
                    msg.Push(beatkeySectionResult.m_CoolCnt);
                    msg.Push(beatkeySectionResult.m_NiceCnt);
                    msg.Push(beatkeySectionResult.m_MissCnt);
                    msg.Push(this.GetCtrlNode().GetCombo());
                    msg.Push(this.GetCtrlNode().GetComboMax());
                    msg.Push(0x3e5);
                    msg.Flush();
                }
                else
                {
                    msg.Push(0x66);
                    msg.Push(nIndex);
                    msg.Push(beatkeySectionResult.m_Score);
                    msg.Push(beatkeySectionResult.m_PerfectCnt);
                    msg.Push(beatkeySectionResult.m_CoolCnt);
                    msg.Push(beatkeySectionResult.m_NiceCnt);
                    msg.Push(beatkeySectionResult.m_MissCnt);
                    msg.Push(this.GetCtrlNode().GetCombo());
                    msg.Push(this.GetCtrlNode().GetComboMax());
                    msg.Flush();
                }
            }
        }

        public CBeatKeySequenceInfo GetCurBeatKeyTotalInfo()
        {
            return this.m_ptrCurBeatKeyInfo;
        }

        public int GetJudgedBeatKeyCnt()
        {
            return this.m_nBeatKeyJudged;
        }

        /// <summary>
        /// Summarises a beat-key sequence: node count, total judge count, per-type counts and the
        /// maximum score if every judgment were PERFECT. The combo starts at 0 and keeps growing
        /// through the whole sequence. Node types outside the five cases count only toward
        /// beatKeyCount. A null sequence gives null.
        /// </summary>
        public static CBeatKeySequenceInfo GetBeatKeyInfo(CAnimSequence beatKeySeq)
        {
            if (beatKeySeq != null)
            {
                CBeatKeySequenceInfo info = new CBeatKeySequenceInfo();
                int combo = 0;
                info.beatKeyCount = beatKeySeq.GetNodeCount();
                for (int i = 0; i < beatKeySeq.GetNodeCount(); i++)
                {
                    IBeatKeys node = beatKeySeq.GetNode(i) as IBeatKeys;
                    int nodeJudgeCount = node.GetBeatKeyNodeJudgeCount();
                    info.judgeCount += nodeJudgeCount;
                    for (int j = 0; j < nodeJudgeCount; j++)
                    {
                        // Passes true for the flag that OnPreImplementMusicCfg sets from
                        // !isPveMode, so this maximum always follows the non-PVE scoring path.
                        info.maxScore += CBeatKeyCtrlNode.GetBeatKeyResultScore(enumJudgeResult.KEY_PERFECT, true, ref combo);
                    }
                    switch (node.GetBeatKeyType())
                    {
                        case enumBeatKeyType.BEAT_KEY_SIMPLE:
                            info.simpleCount++;
                            break;

                        case enumBeatKeyType.BEAT_KEY_HOLD:
                            info.holdCount++;
                            break;

                        case enumBeatKeyType.BEAT_KEY_COUPLE:
                            info.coupleCount++;
                            break;

                        case enumBeatKeyType.BEAT_KEY_FOLLOW_SPHERE:
                            info.followSphereCount++;
                            break;

                        case enumBeatKeyType.BEAT_KEY_FOLLOW_DIRECT:
                            info.followDirectCount++;
                            break;
                    }
                }
                return info;
            }
            return null;
        }

        /// <summary>
        /// Prepares per-section scoring for the current song. It sorts the sections by time, passes
        /// the section count to the dance mode and the control node, and zeroes m_SectionMaxScore.
        /// It then fills each section's maximum from the beat-key sequence for the current level,
        /// falling back to level 1 when there is no dance manager.
        /// </summary>
        public void OnPreImplementMusicCfg()
        {
            int sectionCount = 0;
            CAnimSequence sequence = null;
            if (CRoot.GetInstance().GetMovieSystem().IsSequenceExist("musicSection"))
            {
                sequence = CRoot.GetInstance().GetMovieSystem().GetSequence("musicSection");
                sequence.SortByTime();
                sectionCount = sequence.GetNodeCount();
            }
            else
            {
                sectionCount = 0;
            }
            CDanceModeManager.GetDanceModeIns().SetSectionCount(sectionCount);
            this.GetCtrlNode().SetSectionCnt(sectionCount);
            this.m_SectionMaxScore.Clear();
            for (int i = 0; i < sectionCount; i++)
            {
                this.m_SectionMaxScore.Add(0);
            }
            // With no sections both info pointers are cleared, so CalcBeatKeyLevel falls back to
            // its fixed denominator. When the level sequence is missing, the branch below sets
            // neither pointer, and both keep their earlier values.
            if ((this.m_SectionMaxScore.Count == 0) || (sequence == null))
            {
                this.m_ptrClassicalKeyInfo = null;
                this.m_ptrCurBeatKeyInfo = null;
            }
            else
            {
                int nLevel = (CRoot.GetInstance().GetDanceManager() != null) ? CRoot.GetInstance().GetDanceManager().GetCurMusicLevel() : 1;
                CAnimSequence beatKeySequenceByLevel = IHelp.GetMovieSystem().GetBeatKeySequenceByLevel(nLevel);
                if (beatKeySequenceByLevel != null)
                {
                    beatKeySequenceByLevel.SortByTime();
                    bool isPveMode = CPveManager.GetInstance().IsPveMode();
                    int combo = 0;
                    if (ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode)
                    {
                        this.m_ptrClassicalKeyInfo = beatKeySequenceByLevel;
                        // A queue belongs to a section only when its range lies strictly inside
                        // it, so both ends must be strictly inside. Example: in section (10, 20),
                        // a queue at (11, 12) counts and one at (10, 12) does not.
                        for (int j = 0; j < sequence.GetNodeCount(); j++)
                        {
                            int queueCount = 0;
                            List<int> keyLevels = new List<int>();
                            CAnimMusicSection section = sequence.GetNode(j) as CAnimMusicSection;
                            // A node that is not a music section gets a zero range. A queue would
                            // need a start above 0 and an end below 0 to fit inside it, so for
                            // ordinary queues that section's maximum stays 0.
                            Vector2 sectionRange = (section != null) ? section.GetTimeRange() : Vector2.zero;
                            for (int k = 0; k < beatKeySequenceByLevel.GetNodeCount(); k++)
                            {
                                ClassicalKeyQueue queue = beatKeySequenceByLevel.GetNode(k) as ClassicalKeyQueue;
                                if (queue != null)
                                {
                                    Vector2 timeRange = queue.GetTimeRange();
                                    if ((timeRange.x > sectionRange.x) && (timeRange.y < sectionRange.y))
                                    {
                                        queueCount++;
                                        keyLevels.Add(queue.KeyLevel);
                                    }
                                }
                            }
                            int sectionMaxScore = 0;
                            for (int m = 0; m < queueCount; m++)
                            {
                                // The combo carries across sections, matching a flawless run
                                // through the whole song.
                                sectionMaxScore += CBeatKeyCtrlNode.GetClassicalKeyResultScore(enumJudgeResult.KEY_PERFECT, keyLevels[m], !isPveMode, ref combo);
                            }
                            this.m_SectionMaxScore[j] = sectionMaxScore;
                        }
                    }
                    else
                    {
                        this.m_ptrCurBeatKeyInfo = GetBeatKeyInfo(beatKeySequenceByLevel);
                        // Each key goes to the first section whose closed range holds its judge
                        // time. Because the sections are sorted, a time that falls exactly on a
                        // shared boundary goes to the earlier section.
                        for (int n = 0; n < beatKeySequenceByLevel.GetNodeCount(); n++)
                        {
                            IBeatKeys keys = beatKeySequenceByLevel.GetNode(n) as IBeatKeys;
                            float judgeTime = keys.GetJudgeTime();
                            int beatKeyNodeJudgeCount = keys.GetBeatKeyNodeJudgeCount();
                            int index = -1;
                            for (int s = 0; s < sequence.GetNodeCount(); s++)
                            {
                                float timeBegin = 0f;
                                float timeEnd = 0f;
                                sequence.GetNode(s).GetTimeRange(ref timeBegin, ref timeEnd);
                                if ((timeBegin <= judgeTime) && (timeEnd >= judgeTime))
                                {
                                    index = s;
                                    break;
                                }
                            }
                            if (0 <= index)
                            {
                                int keyScore = 0;
                                for (int judge = 0; judge < beatKeyNodeJudgeCount; judge++)
                                {
                                    keyScore += CBeatKeyCtrlNode.GetBeatKeyResultScore(enumJudgeResult.KEY_PERFECT, !isPveMode, ref combo);
                                }
                                // The combo grows across all keys in sequence order, so later
                                // sections get higher per-key scores when the score function
                                // rewards combo.
                                this.m_SectionMaxScore[index] += keyScore;
                            }
                            else
                            {
                                // A key outside every section is logged and not scored, and it
                                // does not advance the combo either.
                                IHelp.GetLogManager().Log("[Error] : Unkown beatKey, JudgeTime " + judgeTime.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums the PERFECT scores still available from the current movie time to the end of the
        /// "musicSection" range, starting from the combo passed in. It also rebuilds
        /// m_ptrCurBeatKeyInfo as a side effect. Returns 0 when there is no level sequence.
        /// </summary>
        public int GetRemainScore(int currentComBoNum)
        {
            int combo = currentComBoNum;
            int nLevel = (CRoot.GetInstance().GetDanceManager() != null) ? CRoot.GetInstance().GetDanceManager().GetCurMusicLevel() : 1;
            CAnimSequence beatKeySequenceByLevel = IHelp.GetMovieSystem().GetBeatKeySequenceByLevel(nLevel);
            if (beatKeySequenceByLevel == null)
            {
                return 0;
            }
            beatKeySequenceByLevel.SortByTime();
            bool isPveMode = CPveManager.GetInstance().IsPveMode();
            this.m_ptrCurBeatKeyInfo = GetBeatKeyInfo(beatKeySequenceByLevel);
            int remainScore = 0;
            for (int i = 0; i < beatKeySequenceByLevel.GetNodeCount(); i++)
            {
                IBeatKeys keys = beatKeySequenceByLevel.GetNode(i) as IBeatKeys;
                if (keys == null)
                {
                    continue;
                }
                float judgeTime = keys.GetJudgeTime();
                float timeBegin = 0f;
                float timeEnd = 0f;
                IHelp.GetMovieSystem().GetSequenceTimeRange("musicSection", ref timeBegin, ref timeEnd);
                // Only the end of the sequence range is kept; the start is replaced by the
                // playback time. Example: at time 30 with the range ending at 120, a key judged at
                // 25 is skipped and one at 30 counts.
                timeBegin = IHelp.GetMovieSystem().Tell();
                if ((timeBegin > judgeTime) || (timeEnd < judgeTime))
                {
                    continue;
                }
                int beatKeyNodeJudgeCount = keys.GetBeatKeyNodeJudgeCount();
                for (int judge = 0; judge < beatKeyNodeJudgeCount; judge++)
                {
                    remainScore += CBeatKeyCtrlNode.GetBeatKeyResultScore(enumJudgeResult.KEY_PERFECT, !isPveMode, ref combo);
                }
            }
            return remainScore;
        }

        /// <summary>
        /// Resets the per-song state and re-reads the BPM. The atlas is loaded only once and kept
        /// across resets. The texture comes from the atlas material, or from the separate 2D
        /// texture when there is no material. Classic key mode skips all of this and leaves the
        /// texture as it was.
        /// </summary>
        protected override void OnReset()
        {
            this.m_nBeatKeyJudged = 0;
            this.m_fTimeJudgeAnimTime = -1f;
            CMusicDescription curMusicDescription = CMusicManager.GetInstance().GetCurMusicDescription();
            this.m_nCurBpm = curMusicDescription._Bpm;
            if (ENUM_KEY_MODE.KEY_MODE_CLASSICS != CDanceModeManager.KeyMode)
            {
                if (null == this.m_beatkeyAtlas)
                {
                    this.m_beatkeyAtlas = IResourceManager.GetInstance().GetGameObj("ui/beatkey/beatkey_items");
                }
                if (null == this.m_beatkeyAtlas)
                {
                    IHelp.GetLogManager().LogError("[Error]:NONE of ui/beatkey/beatkey_items");
                }
                UIAtlas atlas = (null != this.m_beatkeyAtlas) ? this.m_beatkeyAtlas.GetComponent<UIAtlas>() : null;
                Material spriteMaterial = (null != atlas) ? atlas.spriteMaterial : null;
                if (null != spriteMaterial)
                {
                    this.m_beatkeyTexture = spriteMaterial.mainTexture as Texture2D;
                }
                else
                {
                    this.m_beatkeyTexture = IResourceManager.GetInstance().GetTexture("ui/beatkey/beatkey_items2D");
                }
            }
        }

        public CBeatKeyCtrlNode GetCtrlNode()
        {
            return this.m_CtrlNode;
        }

        public RevenueDetailData RevenueDetail
        {
            get
            {
                return this.m_RevenueDetail;
            }
            set
            {
                this.m_RevenueDetail = value;
            }
        }

        /// <summary>
        /// Draws the shrinking guide ring on layer 2 as a full 360 degree arc. ringScale =
        /// sqrt(lerp(12.25, 1, step)) goes from 3.5 at step 0 to 1 at step 1; step 0.5 gives
        /// sqrt(6.625), about 2.57.
        /// </summary>
        public void PushHelpDrawCommand(enumBeatKeyType beatKeyType, Vector2 center, float radius, float step)
        {
            step = Mathf.Clamp(step, 0f, 1f);
            float ringScale = Mathf.Sqrt(Mathf.Lerp(12.25f, 1f, step));
            float scale = CAppOSHelp.GetScale();
            string itemName = string.Empty;
            if (IBeatKeys.IsHighCombo())
            {
                // At high combo the image cycles through crit1 to crit3 based on the fraction of
                // the current second. Example: a fraction of 0.3 gives 3.6 % 3 = 0.6, which is
                // frame 0 and so "crit1"; the frame changes every 1/12 s and the cycle repeats
                // every 0.25 s.
                float secondFraction = Time.timeSinceLevelLoad - Mathf.Floor(Time.timeSinceLevelLoad);
                int frame = Mathf.FloorToInt((secondFraction * 12f) % 3f);
                frame = Mathf.Clamp(frame, 0, 2);
                itemName = "crit" + (frame + 1).ToString();
                radius -= 6f;
            }
            else
            {
                itemName = GetHelpImageName(beatKeyType, false);
            }
            this.PushDrawCommandRing(GetImageRect(itemName), new Vector2(center.x, center.y), (ringScale * radius) * 1f, (scale * 1f) * Vector2.one, 1f, 2, 180f, 360f);
        }

        /// <summary>
        /// Looks up the sprite rect by name through the manager from IHelp, then buffers the draw
        /// on the given layer.
        /// </summary>
        public void PushDrawCommand(string itemName, Vector2 center, Vector2 v2Scale, float rotateAngle, float alpha, int nLayer)
        {
            Rect beatKeySpriteRect = IHelp.GetBeatKeyManager().GetBeatKeySpriteRect(itemName);
            this.PushDrawCommand(beatKeySpriteRect, center, v2Scale, rotateAngle, alpha, nLayer);
        }

        /// <summary>
        /// Sets neither the clip flag nor the ring flag, so OnPaintEnd replays this entry through
        /// CImageHelp.Push.
        /// </summary>
        public void PushDrawCommand(Rect drawRect, Vector2 center, Vector2 v2Scale, float rotateAngle, float alpha, int nLayer)
        {
            CImageHelp.DrawData item = new CImageHelp.DrawData();
            item._Center = new Vector2(center.x, center.y);
            item._Alpha = alpha;
            item._Rotate = rotateAngle;
            item._Texture = this.m_beatkeyTexture;
            item._ScaleX = v2Scale.x;
            item._ScaleY = v2Scale.y;
            item._RtImageArea = drawRect;
            this.GetDrawBufferByLayer(nLayer).Add(item);
        }

        /// <summary>
        /// Sets the clip-angle flag, so OnPaintEnd replays this entry through PushRound with the
        /// given angle center and range.
        /// </summary>
        public void PushDrawCommandRound(Rect drawRect, Vector2 center, Vector2 v2Scale, float rotateAngle, float alpha, int nLayer, float angleCenter, float angleRange)
        {
            CImageHelp.DrawData item = new CImageHelp.DrawData();
            item._Center = new Vector2(center.x, center.y);
            item._Alpha = alpha;
            item._Rotate = rotateAngle;
            item._Texture = this.m_beatkeyTexture;
            item._ScaleX = v2Scale.x;
            item._ScaleY = v2Scale.y;
            item._RtImageArea = drawRect;
            item._bClipAngle = true;
            item._AngleCenter = angleCenter;
            item._AngleRange = angleRange;
            this.GetDrawBufferByLayer(nLayer).Add(item);
        }

        /// <summary>
        /// Rotation is fixed at 0, and at replay only _ScaleX goes to PushRing; the y scale is
        /// stored but not passed on.
        /// </summary>
        public void PushDrawCommandRing(Rect drawRect, Vector2 center, float radius, Vector2 v2Scale, float alpha, int nLayer, float angleCenter, float angleRange)
        {
            CImageHelp.DrawData item = new CImageHelp.DrawData();
            item._Center = new Vector2(center.x, center.y);
            item._Alpha = alpha;
            item._Rotate = 0f;
            item._Texture = this.m_beatkeyTexture;
            item._ScaleX = v2Scale.x;
            item._ScaleY = v2Scale.y;
            item._RtImageArea = drawRect;
            item._bRing = true;
            item._AngleCenter = angleCenter;
            item._AngleRange = angleRange;
            item._fRingRadius = radius;
            this.GetDrawBufferByLayer(nLayer).Add(item);
        }

        /// <summary>
        /// Skips the layer buffers and hands the sprite straight to CImageHelp instead of waiting
        /// for OnPaintEnd.
        /// </summary>
        public void FlushDrawCommand(string itemName, Vector2 center, Vector2 v2Scale, float rotateAngle, float alpha)
        {
            Rect beatKeySpriteRect = IHelp.GetBeatKeyManager().GetBeatKeySpriteRect(itemName);
            CImageHelp.Push(center, this.m_beatkeyTexture, beatKeySpriteRect, v2Scale, rotateAngle, alpha);
        }

        public static Rect GetImageRect(string itemName)
        {
            return IHelp.GetBeatKeyManager().GetBeatKeySpriteRect(itemName);
        }

        /// <summary>
        /// The buffers are cleared before the movie system paints, so only the draw commands pushed
        /// during this paint are replayed in OnPaintEnd.
        /// </summary>
        protected override void OnPaint()
        {
            this.m_DrawCall.Clear();
            CRoot.GetInstance().GetMovieSystem().OnPaint();
        }

        /// <summary>
        /// Fonts are flushed first, then each buffered entry goes to CImageHelp: the clip-angle
        /// flag takes precedence over the ring flag, and anything else is a plain sprite. Each list
        /// is emptied after it is replayed, and one CImageHelp.Flush ends the frame.
        /// </summary>
        protected override void OnPaintEnd()
        {
            CFontHelp.Flush();
            Dictionary<int, BetterList<CImageHelp.DrawData>>.Enumerator enumerator = this.m_DrawCall.GetEnumerator();
            while (enumerator.MoveNext())
            {
                BetterList<CImageHelp.DrawData> datas = enumerator.Current.Value;
                if (datas != null)
                {
                    for (int j = 0; j < datas.size; j++)
                    {
                        CImageHelp.DrawData data = datas[j];
                        if (data._bClipAngle)
                        {
                            CImageHelp.PushRound(data._Center, data._Texture, data._RtImageArea, new Vector2(data._ScaleX, data._ScaleY), data._Rotate, data._Alpha, data._AngleCenter, data._AngleRange);
                            continue;
                        }
                        if (data._bRing)
                        {
                            CImageHelp.PushRing(data._Center, data._Texture, data._RtImageArea, data._Alpha, data._ScaleX, data._fRingRadius, data._AngleCenter, data._AngleRange);
                        }
                        else
                        {
                            CImageHelp.Push(data._Center, data._Texture, data._RtImageArea, new Vector2(data._ScaleX, data._ScaleY), data._Rotate, data._Alpha);
                        }
                    }
                    datas.Clear();
                }
            }
            CImageHelp.Flush();
        }

        /// <summary>
        /// Creates a layer's list the first time that layer is used.
        /// </summary>
        private BetterList<CImageHelp.DrawData> GetDrawBufferByLayer(int layer)
        {
            BetterList<CImageHelp.DrawData> list = null;
            if (this.m_DrawCall.TryGetValue(layer, out list))
            {
                return list;
            }
            list = new BetterList<CImageHelp.DrawData>();
            this.m_DrawCall.Add(layer, list);
            return list;
        }

        /// <summary>
        /// FOLLOW_SPHERE and FOLLOW_DIRECT share one image. Any other type gives an empty name, or
        /// only the folder prefix when bFullName is set.
        /// </summary>
        public static string GetHelpImageName(enumBeatKeyType beatKeyType, bool bFullName)
        {
            string imageName = string.Empty;
            switch (beatKeyType)
            {
                case enumBeatKeyType.BEAT_KEY_SIMPLE:
                    imageName = "help_G0";
                    break;

                case enumBeatKeyType.BEAT_KEY_COUPLE:
                    imageName = "help_P0";
                    break;

                case enumBeatKeyType.BEAT_KEY_FOLLOW_SPHERE:
                case enumBeatKeyType.BEAT_KEY_FOLLOW_DIRECT:
                    imageName = "help_B0";
                    break;

                case enumBeatKeyType.BEAT_KEY_HOLD:
                    imageName = "help_H0";
                    break;
            }
            if (bFullName)
            {
                imageName = "ui/beatkey/beatKeyItems/" + imageName;
            }
            return imageName;
        }

        /// <summary>
        /// Caches the help sprite rect's height for each type. An out-of-range type gives 1. Only
        /// positive values are cached, so a zero-height rect is looked up again on every call,
        /// while the (0, 0, 1, 1) fallback has height 1 and is cached like a real rect.
        /// </summary>
        public static float GetHelpImageWidth(enumBeatKeyType beatKeyType)
        {
            int typeCount = (int)enumBeatKeyType.BEAT_KEY_TYPE_MAX;
            if (s_HelpImageWidth == null)
            {
                s_HelpImageWidth = new float[typeCount];
                for (int j = 0; j < typeCount; j++)
                {
                    s_HelpImageWidth[j] = -1f;
                }
            }
            int index = (int) beatKeyType;
            if ((0 > index) || (typeCount <= index))
            {
                return 1f;
            }
            if (0f < s_HelpImageWidth[index])
            {
                return s_HelpImageWidth[index];
            }
            Rect imageRect = GetImageRect(GetHelpImageName(beatKeyType, false));
            s_HelpImageWidth[index] = imageRect.height;
            return imageRect.height;
        }
    }
}
