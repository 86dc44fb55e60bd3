/*
 * Singleton store of every held prop, keyed by server id, with helpers that order ids by the
 * latest buy time CPropManager has recorded for each item's config id. CPropManager adds and
 * removes entries here and reads net properties from it; CPropGroup asks it for sorted id lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZaldaDor.Logic
{
    public class CPropItemPool
    {
        private Dictionary<int, CPropItem> m_propItemList;
        private static CPropItemPool s_instance;
        public static CPropItemPool GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CPropItemPool();
            }
            return s_instance;
        }
        /// <summary>
        /// Items whose config has no recorded buy time sort with time 0. Stacks sharing a config id
        /// compare equal, and List.Sort is unstable, so their relative order may vary between
        /// calls.
        /// </summary>
        public List<int> SortPool()
        {
            List<KeyValuePair<int, CPropItem>> sortList = m_propItemList.ToList();
            sortList.Sort(_SortFunctor);
            List<int> result = new List<int>();
            foreach (KeyValuePair<int, CPropItem> iter in sortList)
            {
                result.Add(iter.Key);
            }
            return result;
        }

        /// <summary>
        /// Keeps only pool entries whose key appears in subList, so ids absent from the pool vanish
        /// and repeated ids collapse to one; the lookup is a linear Contains per pool entry.
        /// </summary>
        public List<int> SortSubType(List<int> subList)
        {
            List<KeyValuePair<int, CPropItem>> poolList = m_propItemList.ToList();
            List<KeyValuePair<int, CPropItem>> sortList = new List<KeyValuePair<int, CPropItem>>();
            foreach (KeyValuePair<int, CPropItem> iter in poolList)
            {
                if (subList.Contains(iter.Key))
                {
                    sortList.Add(iter);
                }
            }
            sortList.Sort(_SortFunctor);
            List<int> result = new List<int>();
            foreach (KeyValuePair<int, CPropItem> iter in sortList)
            {
                result.Add(iter.Key);
            }
            return result;
        }
        /// <summary>
        /// Compares the two items' cached buy times; the direction is left to CSortTemplete with
        /// the false flag.
        /// </summary>
        private int _SortFunctor(KeyValuePair<int, CPropItem> lth, KeyValuePair<int, CPropItem> rth)
        {
            long leftSortTime = CPropManager.GetInstance().GetBuyTime(lth.Value.configID);
            long rightSortTime = CPropManager.GetInstance().GetBuyTime(rth.Value.configID);
            return CSortTemplete.SortFunctor<long>(
                new SortKeyInfo<long>(leftSortTime, rightSortTime, false)
                );
        }
        /// <summary>
        /// Returns false and keeps the existing item when the server id is already present.
        /// </summary>
        public bool AddItem(int serverId, CPropItem propItem)
        {
            if (m_propItemList.ContainsKey(serverId))
            {
                return false;
            }
            m_propItemList.Add(serverId, propItem);
            return true;
        }

        public void DelItem(int serverId)
        {
            m_propItemList.Remove(serverId);
        }

        public void ClearAll()
        {
            m_propItemList.Clear();
        }

        /// <summary>
        /// Merges the incoming values into the item's existing property through Append rather than
        /// replacing it.
        /// </summary>
        public bool UpdateProperty(int serverId, CDataProperty property)
        {
            if (!m_propItemList.ContainsKey(serverId))
            {
                return false;
            }
            m_propItemList[serverId].property.Append(property);
            return true;
        }
        public CPropItem GetItem(int serverId)
        {
            if (!m_propItemList.ContainsKey(serverId))
            {
                return null;
            }
            return m_propItemList[serverId];
        }
        public CDataProperty GetProperty(int serverId)
        {
            if (!m_propItemList.ContainsKey(serverId))
            {
                return null;
            }
            return m_propItemList[serverId].property;
        }
        private CPropItemPool()
        {
            m_propItemList = new Dictionary<int, CPropItem>();
        }

        static CPropItemPool()
        {

        }
    }
}
