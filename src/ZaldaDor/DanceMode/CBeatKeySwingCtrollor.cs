/*
 * Keeps one list of active swing beat keys for each of six input groups, sorted by activation
 * time, and routes a group press to the earliest key in that group. Keys add themselves with
 * PushCurGroupActiveKey when their animation begins and remove themselves with PopKey. The static
 * helpers forward UI creation, UI destruction and group position lookups to the
 * CUISwingBeatKeyMain instance, returning null or false when that instance does not exist.
 * CallCmd_HitGroup is called from the panel's Update for each pressed group. Group numbers are
 * 1-based everywhere, and one lazily created instance holds all the lists.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Misc;


// 地板砖模式的 按键控制器
namespace ZaldaDor.DanceMode {
    public class CBeatKeySwingCtrollor {
        /// <summary>
        /// Pairs a key with the time it is sorted by, which IBeatKeySwingBase passes in as its
        /// judge time.
        /// </summary>
        private class stActiveBeatKey {
            public IBeatKeySwingBase m_key;
            public float m_activeTime;

            /// <summary>
            /// Sorts in ascending order, so index 0 holds the key with the earliest active time.
            /// </summary>
            public static int CmpByTime(stActiveBeatKey lhs, stActiveBeatKey rhs) {
                // Returns 0 for equal times or the same item.
                return lhs.m_activeTime.CompareTo(rhs.m_activeTime);
            }

            public stActiveBeatKey() {
                m_key = null;
                m_activeTime = 0f;
            }
        }

        public const int MAX_GROUP = 6;
        private List<stActiveBeatKey>[] m_groupKeys = null;
        private static CBeatKeySwingCtrollor s_Instance = null;
        public static CBeatKeySwingCtrollor GetInstance() {
            if (null != s_Instance) return s_Instance;
            s_Instance = new CBeatKeySwingCtrollor();
            return s_Instance;
        }


        public static CBeatKeySwingUI CreateBeatKeyUI(enumSwingType swingType) {
            CUISwingBeatKeyMain ptrMain = CUISwingBeatKeyMain.GetInstance();
            if (null != ptrMain) {
                return ptrMain.CreateBeatKeyUI(swingType);
            }

            return null;
        }

        public static bool GetGroupPosRange ( int groupVal, ref Vector2 begin, ref Vector2 end ){
            CUISwingBeatKeyMain ptrMain = CUISwingBeatKeyMain.GetInstance();
            if (null != ptrMain) {
                return ptrMain.GetGroupRange ( groupVal, ref begin, ref end );
            }
            return false;        
        }

        public static void DestroyBeatKeUI(CBeatKeySwingUI ptrUI) {
            CUISwingBeatKeyMain ptrMain = CUISwingBeatKeyMain.GetInstance();
            if (null != ptrMain) {
                ptrMain.DestroyBeatKeyUI(ptrUI);
            }
        }

        public void PushCurGroupActiveKey(int group, float fTime, IBeatKeySwingBase activeKey) {
            if (null == activeKey) return;
            List<stActiveBeatKey> listKeys = GetGroup(group);
            if (null == listKeys)
            {
                IHelp.GetLogManager().LogError("[Warning]: Wrong Group Index CBeatKeySwingCtrollor.PushCurGroupActiveKey => " + (group));
                return;
            }

            // A linear search for the same key object. A key that is already present keeps its
            // original time, but the list is still re-sorted.
            bool bExist = false;
            for (int i1 = 0; i1 < listKeys.Count; ++i1)
            {
                if (activeKey == listKeys[i1].m_key)
                {
                    bExist = true;
                    break;
                }
            }

            if (!bExist)
            {
                stActiveBeatKey stKey = new stActiveBeatKey();
                stKey.m_activeTime = fTime;
                stKey.m_key = activeKey;

                listKeys.Add(stKey);
            }

            if (listKeys.Count > 1)
            {
                // List.Sort is not a stable sort, so keys with equal times may change places
                // relative to each other on any push.
                listKeys.Sort(stActiveBeatKey.CmpByTime);
            }
        }

        /// <summary>
        /// Removes only the first entry for the key. An unknown group or a key that is not in the
        /// list leaves everything unchanged.
        /// </summary>
        public void PopKey(int group, IBeatKeySwingBase activeKey) {
            List<stActiveBeatKey> listKeys = GetGroup(group);
            if (null == listKeys) return;
            for (int i1 = 0; i1 < listKeys.Count; ++i1) {
                if (activeKey == listKeys[i1].m_key) {
                    listKeys.RemoveAt(i1);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears each entry's key reference before emptying its group's list. The lists themselves
        /// are kept and reused.
        /// </summary>
        public void Clear() {
            for (int i1 = 0; i1 < MAX_GROUP; ++i1) {
                List<stActiveBeatKey> listKeys = m_groupKeys[i1];
                for (int i2 = 0; i2 < listKeys.Count; ++i2) {
                    listKeys[i2].m_key = null;
                }
                listKeys.Clear();
            }
        }

        public void CallCmd_HitGroup ( int group, bool bFirstEnter ){
            List<stActiveBeatKey> listKeys = GetGroup(group);
            if (null == listKeys || 0 == listKeys.Count) return;
            // Only the front key, the one with the earliest time, receives the press. A null key
            // at the front is removed instead, and the press is dropped for this frame.
            IBeatKeySwingBase charge = listKeys[0].m_key;
            if ( null == charge ){
                listKeys.RemoveAt(0);
                return;
            }
            charge.CallEnterCmd (group, bFirstEnter);
        }

        private List<stActiveBeatKey> GetGroup(int group) {
            // Group 1 maps to index 0 and group 6 maps to index 5. Group 0 or group 7 returns
            // null.
            int _group = group - 1;
            if (0 > _group || _group >= MAX_GROUP) return null;
            return m_groupKeys[_group];
        }


        /// <summary>
        /// The constructor is private, so instances come only from GetInstance.
        /// </summary>
        private CBeatKeySwingCtrollor() {
            m_groupKeys = new List<stActiveBeatKey>[MAX_GROUP];
            for (int i1 = 0; i1 < MAX_GROUP; ++i1)
                m_groupKeys[i1] = new List<stActiveBeatKey>();
        }
}

}
