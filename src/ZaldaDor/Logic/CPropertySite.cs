/*
 * Records the successive values of one networked property and whether a new value has arrived.
 * Push appends values, skipping one that matches the latest entry, and marks the site changed.
 * Callers read the history by index and reset the flag with SetChanged(false). IsIncrease compares
 * the last two values for integer-typed properties.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    public class CPropertySite
    {
        private bool m_bChanged;
        private List<CPropData> m_list;
        public CPropertySite()
        {
            m_bChanged = false;
            m_list = new List<CPropData>();
        }

        /// <summary>
        /// Empties the history but leaves the changed flag as it is.
        /// </summary>
        public void Clear()
        {
            m_list.Clear();
        }

        public void Push(CPropData data)
        {
            if (null == data)
            {
                return;
            }

            //Prevent repeating
            if (0 < m_list.Count)
            {
                // Only the newest entry is checked, so a sequence A, B, A keeps all three values.
                if (data.Compare(m_list[m_list.Count - 1]))
                {
                    IHelp.GetLogManager().LogFile("Net property value repeated!!!");
                    return;
                }
            }

            m_list.Add(data);
            SetChanged(true);
        }

        public int GetPropHistoryCount()
        {
            return m_list.Count;
        }

        public CPropData GetPropData(int index)
        {
            if ((0 > index) || (GetPropHistoryCount() <= index))
            {
                return null;
            }

            return m_list[index];
        }

        public bool IfChanged()
        {
            return m_bChanged;
        }

        public void SetChanged(bool changed)
        {
            m_bChanged = changed;
        }

        public bool IsIncrease(emUnitType valueType)
        {
            //至少需要两个比较值
            int count = m_list.Count;
            // With fewer than two values there is nothing to compare, so the result is false.
            if (2 > count)
            {
                return false;
            }
            switch (valueType)
            {
                // Only UNIT_TYPE_DWORD is compared, and every other type returns false. For
                // example, a history ending 5 then 8 gives true, and 8 then 5 gives false.
                case emUnitType.UNIT_TYPE_DWORD:
                    {
                        CPropData curProp = m_list[count - 2];
                        CPropData nextProp = m_list[count - 1];
                        if ((null != curProp) && (null != nextProp))
                        {
                            return curProp.GetInt() < nextProp.GetInt();
                        }
                        break;
                    }
            }
            return false;
        }
    }
}
