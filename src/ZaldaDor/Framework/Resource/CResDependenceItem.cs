/*
 * Records one resource alias (a CGUID) and the distinct aliases it depends on. Resource loaders
 * walk the dependencies by index with GetCount and GetItemAlias. The list is created on the first
 * push.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Resource
{
    public class CResDependenceItem
    {
        public CResDependenceItem(CGUID nAlias)
        {
            m_Alias = nAlias;
        }

        public void PushDependence(CGUID nAlias)
        {
            if (null == m_depenceList)
            {
                m_depenceList = new List<CGUID>();
            }

            // A resource listing itself is only logged, and the alias is still added below, so the
            // list can hold the owner's own alias.
            if (m_Alias.Equals(nAlias))
            {
                UnityEngine.Debug.Log("PushDependence SAME :" + nAlias.ToString());
            }
            if (!m_depenceList.Contains(nAlias))
            {
                m_depenceList.Add(nAlias);
            }
        }

        public int GetCount()
        {
            if(null == m_depenceList)
            {
                return 0;
            }
            return m_depenceList.Count;
        }

        public bool ExistItemAlias(CGUID nAlias)
        {
            if (null == m_depenceList)
            {
                return false;
            }
            return m_depenceList.Contains(nAlias);
        }

        public CGUID GetItemAlias(int index)
        {
            // An index out of range, including any index when nothing was pushed, yields
            // CGUID.Empty instead of throwing.
            if (0 > index || GetCount() <= index)
            {
                return CGUID.Empty;
            }
            return m_depenceList[index];
        }

        private CResDependenceItem(){}

        private CGUID m_Alias;
        private List<CGUID> m_depenceList;
    }
}
