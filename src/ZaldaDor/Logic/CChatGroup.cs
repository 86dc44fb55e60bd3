using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Messages of one channel (or one private conversation), oldest first, at most MAX_COUNT.
    /// The ref index grows by one on every change, so views redraw when it moves; 0 means empty.
    /// </summary>
    public class CChatGroup
    {
        public const int MAX_COUNT = 50;
        private List<CChatInfo> m_List = new List<CChatInfo>();
        private int m_RefIndex;

        public int GetCount()
        {
            return m_List.Count;
        }

        public int GetRefIndex()
        {
            return m_RefIndex;
        }

        public CChatInfo GetInfo(int index)
        {
            return (index >= 0 && index < m_List.Count) ? m_List[index] : null;
        }

        public void Add(CChatInfo info)
        {
            m_List.Add(info);
            if (m_List.Count > MAX_COUNT)
            {
                m_List.RemoveAt(0);
            }
            ++m_RefIndex;
        }

        public void Clear()
        {
            m_List.Clear();
            ++m_RefIndex;
        }

        public void Touch()
        {
            ++m_RefIndex;
        }
    }
}
