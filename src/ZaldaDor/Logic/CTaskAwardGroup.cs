/*
 * Holds one task's reward units in two lists, fixed units and units the player chooses among, and
 * each unit's IsChoosable flag picks the list. Add merges by IsEqual: if a matching unit is
 * already in the target list, it is overwritten in place with DeepCopy; otherwise the new unit is
 * appended. So when only Add is used, a list holds at most one unit per equal key. Lookups go by
 * position or by AwardID within the list picked by the same flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CTaskAwardGroup
    {
        List<CTaskAwardUnit> m_StaticList;
        List<CTaskAwardUnit> m_ChoosableList;   

        public CTaskAwardGroup()
        {
            m_StaticList = new List<CTaskAwardUnit>();
            m_ChoosableList = new List<CTaskAwardUnit>();
        }

        public bool Add(CTaskAwardUnit destUnit)
        {
            if (destUnit == null)
            {
                return false;
            }

            List<CTaskAwardUnit> list = GetTargetList(destUnit.IsChoosable);
            CTaskAwardUnit findUnit = list.Find((CTaskAwardUnit curUnit) => {
                return curUnit.IsEqual(destUnit);
            });

            if ( findUnit == null )
            {
                list.Add(destUnit);
            }
            else
            {
                // The stored instance stays in the list. destUnit's data is copied into it, and
                // destUnit itself is not kept.
                findUnit.DeepCopy(destUnit);
            }

            return true;
        }

        public CTaskAwardUnit GetByIndex(int index, bool isChoosable = false)
        {
            List<CTaskAwardUnit> list = GetTargetList(isChoosable);
            // An out-of-range index gives null instead of throwing.
            if (index < 0 || index >= list.Count)
            {
                return null;
            }

            return list[index];
        }

        public CTaskAwardUnit GetByID(int awardID, bool isChoosable)
        {
            List<CTaskAwardUnit> list = GetTargetList(isChoosable);
            // Returns the first unit with this AwardID, or null if there is none.
            return list.Find((CTaskAwardUnit curUnit) =>
            {
                return curUnit.AwardID == awardID;
            });
        }

        public int StaticCount
        {
            get { return m_StaticList.Count; }
        }

        public int ChoosableCount
        {
            get { return m_ChoosableList.Count; }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers alter this group.
        /// </summary>
        public List<CTaskAwardUnit> ChoosableList
        {
            get { return m_ChoosableList; }
        }

        List<CTaskAwardUnit> GetTargetList(bool isChoosable)
        {
            if (!isChoosable)
            {
                return m_StaticList;
            }
            else
            {
                return m_ChoosableList;
            }
        }
    }//class CTaskAwardGroup
}//namespace ZaldaDor.Logic
