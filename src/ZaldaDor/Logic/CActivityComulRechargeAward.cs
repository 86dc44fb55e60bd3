/*
 * Holds the tiers of a cumulative recharge activity: one shared current value and, per tier, a
 * threshold, an award state and its items. Deserial rebuilds the list and sorts it with the base
 * class's state-then-threshold comparer, because the constructor turns needSort on.
 * FreshAwardState(float) marks the tier with a matching threshold as accepted.
 */
using System.Collections.Generic;
using System.Timers;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CActivityComulRechargeAward : IActivityDetail
    {
        private List<CAwardInfo<float>> m_detail_array;
        public CActivityComulRechargeAward()
        {
            needSort = true;
            m_detail_array = new List<CAwardInfo<float>>();
        }

        protected override bool Deserial(CDataArray msg)
        {
            if (msg == null) return false;

            m_detail_array.Clear();

            int index = 1;
            // Read once and copied into every tier, so Rmb can take it from any entry.
            float currentValue = msg.GetFloat(++index, 0);
            int count = msg.GetInt(++index, 0);
            for (int i = 0; i < count; i++)
            {
                CAwardInfo<float> ainfo = new CAwardInfo<float>();
                ainfo.CurrentValue = currentValue;
                ainfo.Condition = msg.GetFloat(++index,0);
                int state = msg.GetInt(++index, 0);
                // Server codes 0, 1 and 2 map to EnableAccept, Accepted and DisableAccept; any
                // other code assigns nothing and leaves the state the new CAwardInfo started with.
                switch (state)
                {
                    case 0:
                        ainfo.AwardState = enumAwardState.EnableAccept;
                        break;
                    case 1:
                        ainfo.AwardState = enumAwardState.Accepted;
                        break;
                    case 2:
                        ainfo.AwardState = enumAwardState.DisableAccept;
                        break;
                }

                // Items arrive as id;count pairs joined by '|'; for example "101;2|205;1" adds
                // item 101 with count 2 and item 205 with count 1, each with validity 999, and
                // empty segments such as one after a trailing '|' are skipped.
                string itemstr = msg.GetWideStr(++index, "");
                if ( !string.IsNullOrEmpty(itemstr) )
                {
                    var sitems = itemstr.Split('|');

                    for ( int j = 0; j < sitems.Length; j++ )
                    {
                        if (!string.IsNullOrEmpty(sitems[j]))
                        {
                            var pair = sitems[j].Split(';');
                            int id = System.Convert.ToInt32(pair[0]);
                            int num = System.Convert.ToInt32(pair[1]);
                            ainfo.SetAwardItem(id, num, 999);
                        }
                    }
                }

                m_detail_array.Add(ainfo);
            }

            if ( needSort )
                m_detail_array.Sort(SortFunctor_Float);

            return true;
        }


        public float Rmb
        {
            get
            {
                // With no tiers loaded the value is 0; otherwise the first entry is used, which is
                // still right after sorting since all tiers share it.
                if ( m_detail_array.Count == 0 )
                {
                    return 0;
                }

                return m_detail_array[0].CurrentValue; 
            }
        }

        public List<CAwardInfo<float>> Detail
        {
            get {return m_detail_array;}
        }

        public string CellResPath
        {
            get {return "Prefab/ui/activity/ListItems/uiActivityComulCell";}
        }


        public int GetAwardStateCount(enumAwardState m_state)
        {
            int count = 0;
            foreach (var item in m_detail_array)
            {
                if (item.AwardState == m_state)
                {
                    count++;
                }
            }

            return count;

        }

        public override void FreshAwardState(float condition)
        {
            // Matches by exact float equality, so the condition should come from this list's own
            // Condition values; when none match nothing changes.
            CAwardInfo<float> ai = m_detail_array.Find((awardInfo) =>
            {
                return awardInfo.Condition == condition;
            });

            if ( ai != null )
            {
                ai.AwardState = enumAwardState.Accepted;
            }
        }
    }
}
