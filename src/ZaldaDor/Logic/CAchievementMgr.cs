/*
 * Holds the selection state of the main role's achievement panel: the current group and the active
 * position in that group's sorted list. Selecting an item requests its detail, and the detail
 * getters resolve the active position through the data manager each time. OnDrawAward sends a
 * claim request for the active item.
 */
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class CAchievementMgr
    {
		private static CAchievementMgr s_Instance = null;

        // 设置激活的项目下标
        private int m_nActiveIndex;
        private enumGroupType m_curGroup;

        public static CAchievementMgr GetInstance()
		{
			if(null != s_Instance)
			{
				return s_Instance;
			}
			s_Instance = new CAchievementMgr();
			return s_Instance;
		}

        private CAchievementMgr()
        {
            m_nActiveIndex = 0;
            m_curGroup = enumGroupType.enumGroupType_none;
        }

        public int GetActiveIndex()
        {
            return m_nActiveIndex; 
        }

        /// <summary>
        /// The index is stored even when no item is there; in that case no detail request is sent.
        /// </summary>
        public void SetActiveItem(int index)
        {
            m_nActiveIndex = index;
            CAchItem item = GetActiveData();
            if (null == item)
            {
                return;
            }
            CAchievementDataMgr.GetInstance().RequestAchDetail(item.AchID);
        }

        /// <summary>
        /// Switching to another group resets the selection to the first item, while re-selecting
        /// the same group keeps it.
        /// </summary>
        public void SetCurGroup(enumGroupType group)
        { 
            if (m_curGroup == group)
            {
                return;
            }
            m_curGroup = group;
            m_nActiveIndex = 0;
        }

        public enumGroupType GetCurGroup()
        { 
            return m_curGroup;
        }

        public CAchItem GetActiveData()
        {
            CAchItemList list = CAchievementDataMgr.GetInstance().GetMainRoleList();
            if (list != null)
            {
                return list.FindItemByIndex(m_curGroup, m_nActiveIndex);
            }
            return null;
        }

        public CAchItem GetItemData(int index)
        {
            CAchItemList list = CAchievementDataMgr.GetInstance().GetMainRoleList();
            if (list != null)
            {
                return list.FindItemByIndex(m_curGroup, index);
            }
            return null;
        }

        /// <summary>
        /// Null until the detail reply for the active item has been stored.
        /// </summary>
        public CAchDetail GetActiveDetail()
        {
            if (GetActiveData() != null)
            {
                return CAchievementDataMgr.GetInstance().GetAchDetail(GetActiveData().AchID);
            }
            return null;
        }

        /// <summary>
        /// Only sends the request; no local state changes here.
        /// </summary>
        public void OnDrawAward()
        {
            CAchItem item = GetActiveData();
            if (item != null)
            {
                CDataArray bw = new CDataArray();
                bw.Push((int)CustomClient.CustomClient_RECV_ACHIEVEMENT_AWARD);
                bw.Push(item.AchID);
                bw.Flush();
            }
        }
    };
}
