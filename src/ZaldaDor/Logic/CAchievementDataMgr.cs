/*
 * Caches achievement data for several users: item lists keyed by user id and details keyed by
 * achievement id. Request methods send a query only when the key is not cached yet. Fresh methods
 * read replies field by field from position 1 upward and fill or update the cached objects in
 * place. Progress updates apply to the main role's list only, and the list is re-sorted
 * afterwards. Removal drops other users' lists but keeps the main role's.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class CAchievementDataMgr
    {
        /// <summary>
        /// Set to true whenever FreshAchItemList reads at least one item; nothing in this class
        /// clears it.
        /// </summary>
        public bool isChanged;
        private Dictionary<long, CAchItemList> m_AchArray;
        private Dictionary<int, CAchDetail> m_AchDetailList;

        private static CAchievementDataMgr s_Instance = null;
        
        private CAchievementDataMgr()
        {
            m_AchArray = new Dictionary<long, CAchItemList>();
            m_AchDetailList = new Dictionary<int, CAchDetail>();
        }

        public static CAchievementDataMgr GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CAchievementDataMgr();
            return s_Instance;
        }

        // 获取某用户成就数据表
        public CAchItemList GetAchItemList(long userID)
        {
            CAchItemList list = null;
            if (!m_AchArray.TryGetValue(userID, out list))
            {
                return null;
            }
            return list;
        }

        // 获取某用户某分组中索引为index的已完成成就
        public CAchItem GetCompAchItem(long userID, enumGroupType group, int index)
        {
            CAchItemList list = GetAchItemList(userID);
            if (null != list)
            {
                return list.FindCompItemByIndex(group, index);
            }
            return null;
        }

        // 获取某成就详细信息
        public CAchDetail GetAchDetail(int achID)
        {
            CAchDetail item = null;
            if (!m_AchDetailList.TryGetValue(achID, out item))
            {
                return null;
            }
            return item;
        }

        // 向服务器请求更新整个成就列表数据
        public void RequestAchItemList(long userID)
        {
            // A cached user is never re-queried. A new request goes out only after
            // OnRemoveDataByUserID has dropped that user's list.
            if (m_AchArray.ContainsKey(userID))
            {
                return;
            }
            // The message carries the command code followed by the user id.
            CDataArray bw = new CDataArray();
            bw.Push((int)CustomClient.CustomClient_GET_ACHIEVEMENT);
            bw.Push(userID);
            bw.Flush();
        }

        // 向服务器请求更新单个成就详细信息
        public void RequestAchDetail(int achID)
        {
            if (m_AchDetailList.ContainsKey(achID))
            {
                return;
            }
            CDataArray bw = new CDataArray();
            bw.Push((int)CustomClient.CustomClient_GET_ACHIEVEMENT_DATA);
            bw.Push(achID);
            bw.Flush();
        }

        /// <summary>
        /// Reads the user id as a long and the item count, then four ints per item: id, group,
        /// completed flag and claimed flag. With a count of 2, items are read from positions 3 to
        /// 10. An existing list object is cleared and refilled, so references held elsewhere stay
        /// valid.
        /// </summary>
        public void FreshAchItemList(CDataArray msg)
        {
            int index = 0;
            long userID = msg.GetLong(++index, 0L);
            CAchItemList list = GetAchItemList(userID);
            if (null == list)
            {
                list = new CAchItemList();
                m_AchArray.Add(userID, list);
            }
            else
            {
                list.Clear();
            }
            int listCount = msg.GetInt(++index, 0);

            // With no items the list stays empty and Sort is skipped, so IsFresh keeps its
            // previous value.
            if (listCount <= 0)
            { 
                return;
            }

            for (int i = 0; i < listCount; i++)
            {
                CAchItem item = new CAchItem();
                item.AchID = msg.GetInt(++index, 0);
                enumGroupType group = (enumGroupType)msg.GetInt(++index, 0);
                // Any nonzero value counts as true.
                item.isComp = (msg.GetInt(++index, 0) == 0) ? false : true;
                item.IsGot = (msg.GetInt(++index, 0) == 0) ? false : true;
                list.AddItem(group, item);
                
                isChanged = true;
            }
            list.Sort();
        }

        /// <summary>
        /// Reads id, current step, total step, drawn flag, title id and award count, then three
        /// ints per award. A cached detail object is reused, and its award list is emptied before
        /// it is refilled.
        /// </summary>
        public void FreshAchDetailData(CDataArray msg)
        {
            int index = 0;
            int achID = msg.GetInt(++index, 0);
            CAchDetail item = null;
            if (!m_AchDetailList.TryGetValue(achID, out item))
            {
                item = new CAchDetail();
                m_AchDetailList.Add(achID, item);
            }
            item.achID = achID;
            item.curStep = msg.GetInt(++index, 0);
            item.totalStep = msg.GetInt(++index, 0);
            item.isDraw = (msg.GetInt(++index, 0) == 0) ? false : true;
            item.titleID = msg.GetInt(++index, 0);
            
            int awardCount = msg.GetInt(++index, 0);
            item.awardList.Clear();
            for (int i = 0; i < awardCount; ++i)
            {
                int types = msg.GetInt(++index, 0);
                int arg1 = msg.GetInt(++index, 0);
                int arg2 = msg.GetInt(++index, 0);
                CAwardItem award = new CAwardItem(types, arg1, arg2);
                item.awardList.Add(award);
            }
        }

        /// <summary>
        /// Reads id, condition progress, completed flag and drawn flag. If the main role's list has
        /// not loaded, the method returns before the detail is touched. The sort afterwards can
        /// move the updated item to a new position.
        /// </summary>
        public void FreshAchProgress(CDataArray msg)
        {
            CAchItemList list = GetMainRoleList();
            if (list == null)
            {
                return;
            }
            int index = 0;
            int achID = msg.GetInt(++index, 0);
            int nCond = msg.GetInt(++index, 0);
            int nComp = msg.GetInt(++index, 0);
            int nDraw = msg.GetInt(++index, 0);
            CAchItem item = list.FindItemByID(achID);
            if (item != null)
            {
                item.isComp = (nComp == 0) ? false : true;
                item.IsGot = (nDraw == 0) ? false : true;
            }
            FreshDetailProgress(achID, nCond, nComp, nDraw);

            list.Sort();
        }

        /// <summary>
        /// Only a detail already cached is updated. nComp is not stored, because IsComp derives
        /// completion from curStep.
        /// </summary>
        public void FreshDetailProgress(int achID, int nCond, int nComp, int nDraw)
        {
            CAchDetail item = null;
            if (m_AchDetailList.TryGetValue(achID, out item))
            {
                item.curStep = nCond;
                item.isDraw = (nDraw == 0) ? false : true;
            }
        }

        public CAchItemList GetMainRoleList()
        {
            long mainRoleID = IHelp.GetMainRole().GetUserId();
            CAchItemList list = null;
            if (!m_AchArray.TryGetValue(mainRoleID, out list))
            {
                return null;
            }
            return list;
        }

        /// <summary>
        /// The keys are copied first, because removing entries while enumerating Keys would throw.
        /// </summary>
        public void OnRemoveFriendData()
        {
            List<long> idList = new List<long>();

            foreach (long userID in m_AchArray.Keys)
            {
                idList.Add(userID);
            }
            for (int i = 0; i < idList.Count; i++)
            {
                OnRemoveDataByUserID(idList[i]);
            }
        }

        public void OnRemoveDataByUserID(long userID)
        {
            long mainRoleID = IHelp.GetMainRole().GetUserId();
            if (mainRoleID == userID)
            {
                return;
            }
            m_AchArray.Remove(userID);
        }
    };
}
