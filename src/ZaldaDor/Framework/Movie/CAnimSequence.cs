/*
 * Holds a named, ordered list of animation nodes and passes the movie's tick, paint, reset and
 * seek calls on to each of them. A disabled sequence skips ticking and painting but still resets
 * and seeks. The time range is either set explicitly or derived from the nodes' ranges, and the
 * movie uses it to decide when to stop.
 */
using System.Collections.Generic;

namespace ZaldaDor.Framework.Movie
{
    /// <summary>
    /// Named list of nodes played on the movie's clock; a disabled sequence does not run.
    /// </summary>
    public class CAnimSequence
    {
        List<CAnimNode> m_Nodes = new List<CAnimNode>();
        bool m_bEnable = true;
        /// <summary>
        /// Becomes true only through SetTimeRange. Until then, GetTimeRange derives the range from
        /// the nodes.
        /// </summary>
        bool m_bHasRange = false;
        float m_fTimeStart;
        float m_fTimeEnd;

        public string Name { get; private set; }

        public CAnimSequence(string name)
        {
            Name = name;
        }

        public void AddNode(CAnimNode node)
        {
            m_Nodes.Add(node);
        }

        public CAnimNode GetNode(int index)
        {
            // Out-of-range indexes give null instead of throwing.
            return (0 <= index && index < m_Nodes.Count) ? m_Nodes[index] : null;
        }

        public int GetNodeCount()
        {
            return m_Nodes.Count;
        }

        public void SetEnable(bool bEnable)
        {
            m_bEnable = bEnable;
        }

        public bool IsEnable()
        {
            return m_bEnable;
        }

        public void SortByTime()
        {
            // Orders nodes by the start of their time range. List.Sort is not stable, so nodes
            // with equal starts may change order.
            m_Nodes.Sort((a, b) => a.GetTimeRange().x.CompareTo(b.GetTimeRange().x));
        }

        public void SetTimeRange(float fStart, float fEnd)
        {
            m_bHasRange = true;
            m_fTimeStart = fStart;
            m_fTimeEnd = fEnd;
        }

        // Without a range of its own the sequence spans its nodes.
        public void GetTimeRange(ref float fStart, ref float fEnd)
        {
            // An empty sequence without its own range reports the fields' default (0, 0).
            if (m_bHasRange || 0 == m_Nodes.Count)
            {
                fStart = m_fTimeStart;
                fEnd = m_fTimeEnd;
                return;
            }
            // For example, nodes spanning 2–5 and 1–3 give a range of 1 to 5.
            fStart = float.MaxValue;
            fEnd = float.MinValue;
            foreach (CAnimNode node in m_Nodes)
            {
                fStart = System.Math.Min(fStart, node.GetTimeRange().x);
                fEnd = System.Math.Max(fEnd, node.GetTimeRange().y);
            }
        }

        internal void Update()
        {
            if (!m_bEnable)
            {
                return;
            }
            // Count is read on every pass, so a node added during a Tick is also ticked in the
            // same update.
            for (int i = 0; i < m_Nodes.Count; ++i)
            {
                m_Nodes[i].Tick();
            }
        }

        internal void Paint()
        {
            if (!m_bEnable)
            {
                return;
            }
            foreach (CAnimNode node in m_Nodes)
            {
                // Nodes that are not playing are skipped, so only nodes currently playing draw.
                if (node.IsPlaying())
                {
                    node.OnPaint();
                }
            }
        }

        internal void Reset()
        {
            foreach (CAnimNode node in m_Nodes)
            {
                node.Reset();
            }
        }

        internal void Seek(float fTime)
        {
            foreach (CAnimNode node in m_Nodes)
            {
                node.Seek(fTime);
            }
        }
    }
}
