/*
 * Keeps the shared shopping cart: a list of item entries with running totals of price and
 * diamonds, where each line contributes its unit price times its amount. AddItem merges amounts
 * into an existing line with the same server ID up to a cap of 999, Update sets amounts, and both
 * recompute the totals from the whole list, while Remove subtracts the removed line. The Push
 * overloads, Remove and Clear raise the changed flag that callers poll with IfChanged and reset
 * with SetChanged, and the active index is a selection marker that Remove clears when its line
 * goes away.
 */
namespace ZaldaDor.Logic
{
    using System;
    using System.Collections.Generic;
   
    public class CShopCartManager
    {
        //================================================
        static public CShopCartManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CShopCartManager();
            return s_Instance;
        }

        public bool IfChanged()
        {
            return m_bChanged;
        }

        public void SetChanged(bool b)
        {
            m_bChanged = b;
        }

        public int GetActiveIndex()
        {
            return m_ActiveIndex;
        }

        public void SetActiveIndex(int index)
        {
            m_ActiveIndex = index;
        }

        public int GetTotalPrice()
        {
            return m_TotalPrice;
        }

        public int GetTotalDiamond()
        {
            return m_TotalDiamond;
        }

        public int GetCount()
        {
            return m_list.Count;
        }

        public CShopItemData GetItem(int index)
        {
            if (0 > index || m_list.Count <= index)
            {
                return null;
            }
            return m_list[index];
        }

        public bool Exist(int serverID)
        {
            for (int i = 0; i < m_list.Count; ++i)
            {
                if (serverID == m_list[i].itemServerID)
                {
                    return true;
                }
            }

            return false;
        }

        public void Push(CShopItemData data)
        {
            if (data != null)
            {
                AddItem(data);
                SetChanged(true);
            }
        }

        /// <summary>
        /// With update true the amount in data replaces that of the matching line instead of being
        /// added to it; either way the changed flag is raised.
        /// </summary>
        public void Push(CShopItemData data, bool update)
        {
            if (data != null)
            {
                if (update)
                {
                    Update(data);
                }
                else
                {
                    AddItem(data);
                }
                SetChanged(true);
            }
        }

        public void Update(CShopItemData data, int index)
        {
            if (index < 0 || index >= m_list.Count)
            {
                return;
            }
            // The replacement is refused when the line at this index holds a different item, so an
            // index that no longer points at the expected item cannot overwrite another one.
            if (m_list[index].itemServerID != data.itemServerID)
            {
                return;
            }
            m_list[index] = data;

            m_TotalPrice = 0;
            m_TotalDiamond = 0;

            foreach (var item in m_list)
            {
                m_TotalPrice += item.itemPrice * item.itemAmount;
                m_TotalDiamond += item.itemDiamond * item.itemAmount;
            }
        }

        /// <summary>
        /// Only the amount of a matching line is copied; its stored price and diamond stay. Totals
        /// are rebuilt in the same pass, and data is appended when no line matches.
        /// </summary>
        public void Update(CShopItemData data)
        {
            m_TotalPrice = 0;
            m_TotalDiamond = 0;
            bool isHave = false;
            foreach (var item in m_list)
            {
                if (item.itemServerID == data.itemServerID)
                {
                    item.itemAmount = data.itemAmount;
                    isHave = true;
                }
                m_TotalPrice += item.itemPrice * item.itemAmount;
                m_TotalDiamond += item.itemDiamond * item.itemAmount;
            }
            if (!isHave)
            {
                m_list.Add(data);
                m_TotalPrice += data.itemPrice * data.itemAmount;
                m_TotalDiamond += data.itemDiamond * data.itemAmount;
            }
        }

        /// <summary>
        /// Example with the 999 cap: a line holding 990 plus 20 becomes 999, data's amount is cut
        /// to the 11 left over and data is appended as a new line. A line already at 999 is
        /// skipped, so data is appended whole. data itself is stored in the list and its amount may
        /// be changed here.
        /// </summary>
        public void AddItem(CShopItemData data)
        {
            m_TotalPrice = 0;
            m_TotalDiamond = 0;
            bool isHave = false;
            foreach (var item in m_list)
            {
                if (item.itemServerID == data.itemServerID)
                {
                    if (item.itemAmount < 999)
                    {
                        item.itemAmount += data.itemAmount;
                        if (item.itemAmount > 999)
                        {
                            data.itemAmount = item.itemAmount - 999;
                            item.itemAmount = 999;
                        }
                        else
                        {
                            isHave = true;
                        }
                    }
                }
                m_TotalPrice += item.itemPrice * item.itemAmount;
                m_TotalDiamond += item.itemDiamond * item.itemAmount;
            }

            if (!isHave)
            {
                m_list.Add(data);
                m_TotalPrice += data.itemPrice * data.itemAmount;
                m_TotalDiamond += data.itemDiamond * data.itemAmount;
            }
        }

        public void Remove(int index)
        {
            // The active index is cleared when it points at the removed line.
            if (index == m_ActiveIndex)
            {
                m_ActiveIndex = -1;
            }
            if (0 <= index && m_list.Count > index)
            {
                // Totals are reduced by this line's share rather than recomputed from the list.
                m_TotalPrice -= m_list[index].itemPrice * m_list[index].itemAmount;
                m_TotalDiamond -= m_list[index].itemDiamond * m_list[index].itemAmount;

                m_list.RemoveAt(index);

                SetChanged(true);
            }
        }

        public void Clear()
        {
            m_TotalPrice = 0;
            m_TotalDiamond = 0;
            m_list.Clear();
            m_list = new List<CShopItemData>();
            SetChanged(true);
        }
       
        //================================================
        private CShopCartManager()
        {
            m_TotalPrice = 0;
            m_TotalDiamond = 0;
            m_list = new List<CShopItemData>();
            m_bChanged = false;
            m_ActiveIndex = -1;
        }

        private int m_TotalPrice;
        private int m_TotalDiamond;
        private List<CShopItemData> m_list;
        private bool m_bChanged;
        private static CShopCartManager s_Instance = null;
        private int m_ActiveIndex;
    };

}//ZaldaDor.Logic
