/*
 * Plays movies by advancing a clock, publishing the time to CAnimNode, and ticking every sequence
 * of timed nodes. A movie file is loaded through the resource manager into sequences, and each
 * child element becomes a node whose type is looked up by unique name in a map built once by
 * reflection. Before play, ChooseBeatKeyData and ChooseMusicSection enable only the sequences for
 * the chosen difficulty and key mode. The ready and missing-config flags report the outcome of the
 * latest load. With auto stop on, OnAfterUpdate pauses once the clock passes the end of every
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Movie
{
    /// <summary>
    /// Movie player: a clock and named sequences of timed nodes. A movie file holds
    /// &lt;sequence name="..."&gt; elements whose children are nodes named by their unique name.
    /// </summary>
    public class CAnimSystem
    {
        /// <summary>
        /// Built on first use and shared by all players. It maps a node's unique name to its class.
        /// </summary>
        static Dictionary<string, Type> s_NodeTypes = null;

        List<CAnimSequence> m_Sequences = new List<CAnimSequence>();
        float m_fTime = 0f;
        bool m_bPlaying = false;
        bool m_bOverTimeAutoStop = true;
        bool m_bEditMode = false;
        bool m_bIntroduceMode = false;
        /// <summary>
        /// Cleared when a load starts and by DelSequenceAll. Set only after a file has been parsed.
        /// </summary>
        bool m_bReady = false;
        bool m_bCfgNotExist = false;

        // Asks the package system to fetch a file the movie will need.
        public static void InvokDownLoadTask(string path)
        {
            // Passes no callback and 0 as user data, so nothing is told when the file arrives.
            IResourceManager.GetInstance().PrepareResource(path, null, 0);
        }

        public CAnimSequence CreateSequence(string name)
        {
            // Reuses an existing sequence of the same name, so two loads that share a sequence
            // name add their nodes to one list.
            CAnimSequence seq = GetSequence(name);
            if (null == seq)
            {
                seq = new CAnimSequence(name);
                m_Sequences.Add(seq);
            }
            return seq;
        }

        public CAnimSequence GetSequence(string name)
        {
            // Returns the first sequence with that name, or null when there is none.
            return m_Sequences.Find(seq => seq.Name == name);
        }

        public bool IsSequenceExist(string name)
        {
            return null != GetSequence(name);
        }

        public int GetSequenceCount()
        {
            return m_Sequences.Count;
        }

        public void DelSequence(string name)
        {
            m_Sequences.RemoveAll(seq => seq.Name == name);
        }

        public void DelSequenceAll()
        {
            m_Sequences.Clear();
            m_bReady = false;
        }

        public void SetSequenceTimeRange(string name, float fStart, float fEnd)
        {
            CAnimSequence seq = GetSequence(name);
            if (null != seq)
            {
                seq.SetTimeRange(fStart, fEnd);
            }
        }

        public void GetSequenceTimeRange(string name, ref float fStart, ref float fEnd)
        {
            CAnimSequence seq = GetSequence(name);
            // For an unknown name, fStart and fEnd keep whatever the caller passed in.
            if (null != seq)
            {
                seq.GetTimeRange(ref fStart, ref fEnd);
            }
        }

        // Beat keys by difficulty: Easy 0, Normal 1, Hard 2, classical 10.
        public CAnimSequence GetBeatKeySequenceByLevel(int nLevel)
        {
            // Any level not listed, such as 1 or 5, falls back to the normal sequence.
            switch (nLevel)
            {
                case 0:
                    return GetSequence(MovieSeqKey.SEQ_BEATKEY_EASY);
                case 2:
                    return GetSequence(MovieSeqKey.SEQ_BEATKEY_HARD);
                case 10:
                    return GetSequence(MovieSeqKey.SEQ_CLASSICAL_NORMAL);
                default:
                    return GetSequence(MovieSeqKey.SEQ_BEATKEY_NORMAL);
            }
        }

        // Only the beat keys of the level played run.
        public void ChooseBeatKeyData(int nLevel)
        {
            CAnimSequence chosen = GetBeatKeySequenceByLevel(nLevel);
            foreach (string key in new string[] { MovieSeqKey.SEQ_BEATKEY_EASY, MovieSeqKey.SEQ_BEATKEY_NORMAL, MovieSeqKey.SEQ_BEATKEY_HARD, MovieSeqKey.SEQ_CLASSICAL_NORMAL })
            {
                CAnimSequence seq = GetSequence(key);
                if (null != seq)
                {
                    // If the chosen sequence does not exist, all four are disabled, because none
                    // equals null.
                    seq.SetEnable(seq == chosen);
                }
            }
        }

        // The classical key mode has music sections of its own.
        public void ChooseMusicSection()
        {
            bool bClassical = ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode;
            CAnimSequence normal = GetSequence(MovieSeqKey.SEQ_MUSIC_SECTION);
            CAnimSequence classical = GetSequence(MovieSeqKey.SEQ_MUSIC_SECTION_CLASSICAL);
            if (null != normal)
            {
                // In classical mode the normal section stays on only when no classical section
                // exists. In every other mode it is always on.
                normal.SetEnable(!bClassical || null == classical);
            }
            if (null != classical)
            {
                classical.SetEnable(bClassical);
            }
        }

        public void LoadFromXmlByMusicID(int nMusicID)
        {
            // The ID is written in plain decimal, so 42 loads SoundInfo/42.
            LoadFromXml(string.Format("SoundInfo/{0:D}", nMusicID), null, 0);
        }

        // Adds the file's sequences; the callback gets the file once it is read.
        public void LoadFromXml(string path, OnResourceResult callBack, int userData)
        {
            // Both flags are cleared before the request, because the callback can arrive later.
            // Until then, IsReady is false.
            m_bReady = false;
            m_bCfgNotExist = false;
            IResourceManager.GetInstance().CreateResource(path, true, (string resName, UnityEngine.Object obj, int data) =>
            {
                TextAsset text = obj as TextAsset;
                // Anything that is not a TextAsset, including a failed load, counts as a missing
                // config.
                m_bCfgNotExist = null == text;
                if (null != text)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(text.text);
                    // Only element children of the root are read as sequences. Text and comments
                    // are skipped.
                    foreach (XmlNode seqNode in doc.DocumentElement.ChildNodes)
                    {
                        XmlElement seqElem = seqNode as XmlElement;
                        if (null != seqElem)
                        {
                            LoadSequence(seqElem);
                        }
                    }
                    // The flag is set only after every sequence is parsed. The caller's callback
                    // runs either way, after parsing.
                    m_bReady = true;
                }
                if (null != callBack)
                {
                    callBack(resName, obj, data);
                }
            }, userData);
        }

        public bool IsReady()
        {
            return m_bReady;
        }

        public bool IfCfgNotExist()
        {
            return m_bCfgNotExist;
        }

        public void SetEditMode(bool bEdit)
        {
            m_bEditMode = bEdit;
        }

        public bool IsEditMode()
        {
            return m_bEditMode;
        }

        public void SetIntroduceMode(bool bIntroduce)
        {
            m_bIntroduceMode = bIntroduce;
        }

        public bool IsIntroduceMode()
        {
            return m_bIntroduceMode;
        }

        // With auto stop the movie pauses once its time passes the end of every sequence.
        public void SetOverTimeAutoStop(bool bAutoStop)
        {
            m_bOverTimeAutoStop = bAutoStop;
        }

        public bool IsPlaying()
        {
            return m_bPlaying;
        }

        public float Tell()
        {
            return m_fTime;
        }

        public void Pause()
        {
            m_bPlaying = false;
        }

        public void Resume()
        {
            m_bPlaying = true;
        }

        public void Seek(float fTime)
        {
            m_fTime = fTime;
            foreach (CAnimSequence seq in m_Sequences)
            {
                seq.Seek(fTime);
            }
        }

        // Back to the start, paused.
        public void Reset()
        {
            m_fTime = 0f;
            m_bPlaying = false;
            foreach (CAnimSequence seq in m_Sequences)
            {
                seq.Reset();
            }
        }

        /// <summary>
        /// While paused, the clock stands still and no node is ticked.
        /// </summary>
        public void Update(float fDeltaTime)
        {
            if (!m_bPlaying)
            {
                return;
            }
            m_fTime += fDeltaTime;
            // The new time is published to CAnimNode before any node ticks, so all nodes read the
            // same time in this update.
            CAnimNode.SetCurTime(m_fTime);
            // Enumerates a copy, so sequences created or deleted during node updates do not break
            // the loop the way changing a list during foreach would.
            foreach (CAnimSequence seq in m_Sequences.ToArray())
            {
                seq.Update();
            }
        }

        public void OnAfterUpdate()
        {
            if (!m_bOverTimeAutoStop || !m_bPlaying || 0 == m_Sequences.Count)
            {
                return;
            }
            // Pauses only when the clock is past the end of every sequence, disabled ones
            // included. For example, with ends at 30 and 45, time 40 keeps playing and 46 pauses.
            float fStart = 0f;
            float fEnd = 0f;
            foreach (CAnimSequence seq in m_Sequences)
            {
                seq.GetTimeRange(ref fStart, ref fEnd);
                if (m_fTime <= fEnd)
                {
                    return;
                }
            }
            Pause();
        }

        public void OnPaint()
        {
            // The time is published again so painting uses the current clock, even while paused or
            // when called without an update.
            CAnimNode.SetCurTime(m_fTime);
            foreach (CAnimSequence seq in m_Sequences)
            {
                seq.Paint();
            }
        }

        void LoadSequence(XmlElement seqElem)
        {
            CAnimSequence seq = CreateSequence(seqElem.GetAttribute("name"));
            foreach (XmlNode child in seqElem.ChildNodes)
            {
                XmlElement nodeElem = child as XmlElement;
                Type nodeType = null;
                // Elements whose tag is not a known unique name are skipped, and nodes are added
                // in file order.
                if (null != nodeElem && GetNodeTypes().TryGetValue(nodeElem.Name, out nodeType))
                {
                    // Each node is built with its parameterless constructor and filled from its
                    // element before it joins the sequence.
                    CAnimNode node = (CAnimNode)Activator.CreateInstance(nodeType);
                    node.DeserialFromXml(nodeElem);
                    seq.AddNode(node);
                }
            }
        }

        // Every concrete node class of the game, by its unique name.
        static Dictionary<string, Type> GetNodeTypes()
        {
            if (null == s_NodeTypes)
            {
                s_NodeTypes = new Dictionary<string, Type>();
                // Only types in the assembly that holds CAnimNode are searched.
                foreach (Type type in typeof(CAnimNode).Assembly.GetTypes())
                {
                    // Only concrete CAnimNode types with a public parameterless constructor
                    // qualify.
                    if (typeof(CAnimNode).IsAssignableFrom(type) && !type.IsAbstract && null != type.GetConstructor(Type.EmptyTypes))
                    {
                        // A throwaway instance is created only to read its unique name. If two
                        // types share a name, the one found later replaces the earlier one.
                        s_NodeTypes[((CAnimNode)Activator.CreateInstance(type)).GetUniqueName()] = type;
                    }
                }
            }
            return s_NodeTypes;
        }
    }
}
