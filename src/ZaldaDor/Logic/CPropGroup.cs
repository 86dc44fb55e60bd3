/*
 * Ordered list of prop server ids, kept free of duplicates when added through AddItem;
 * CPropManager keeps one per prop type and uses the order for index lookups.
 */
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    public class CPropGroup
    {
        private List<int> m_itemList;
        public CPropGroup()
        {
            m_itemList = new List<int>();
        }
        /// <summary>
        /// Replaces the list with every id in the prop pool, sorted by buy time, and discards the
        /// current contents.
        /// </summary>
        public void SortGrop()
        {
            m_itemList = CPropItemPool.GetInstance().SortPool();
        }
        /// <summary>
        /// Re-sorts the current ids by buy time; ids no longer in the pool are dropped.
        /// </summary>
        public void SortSubGrop()
        {
            m_itemList = CPropItemPool.GetInstance().SortSubType(m_itemList);
        }
        public void ClearAll()
        {
            if (m_itemList != null)
                m_itemList.Clear();
        }
        public void AddItem(int serverId)
        {
            if (m_itemList.Contains(serverId))
            {
                return;
            }
            m_itemList.Add(serverId);
        }
        public void DelItem(int serverId)
        {
            m_itemList.Remove(serverId);
        }
        public void DelItemByIndex(int index)
        {
            if (m_itemList.Count <= index)
            {
                return;
            }
            m_itemList.RemoveAt(index);
        }
        /// <summary>
        /// Returns -1 past the end; a negative index throws from the List indexer.
        /// </summary>
        public int GetItemByIndex(int index)
        {
            if (index >= m_itemList.Count)
            {
                return -1;
            }
            return m_itemList[index];
        }
        public int GetCount()
        {
            return m_itemList.Count;
        }

        public List<int> GetList()
        {
            return m_itemList;
        }
    }
}
