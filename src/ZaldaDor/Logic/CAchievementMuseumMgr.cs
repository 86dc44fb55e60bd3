/*
 * Manages paging over the completed achievements of a viewed user, with separate page numbers for
 * the growth and special groups and six entries per page. Opening records the user, resets both
 * pages, requests that user's list and shows the panel. The getters map a page slot to an
 * achievement id through the data manager's completed-item lookup. Closing resets the pages and
 * removes the panel object.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
namespace ZaldaDor.Logic
{
    public class CAchievementMuseumMgr
    {
        private static CAchievementMuseumMgr s_Instance = null;
        private int m_curGrowthPage;
        private int m_curSpecialPage;
        private int m_pageSize;
        /// <summary>
        /// The user whose achievements are shown, set on each open. It stays 0 until the first
        /// open.
        /// </summary>
        private long m_userID;

        public static CAchievementMuseumMgr GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CAchievementMuseumMgr();
            return s_Instance;
        }

        private CAchievementMuseumMgr()
        {
            m_curGrowthPage = 0;
            m_curSpecialPage = 0;
            m_pageSize = 6;
        }

        // 打开成就展馆界面
        public void OpenAchMuseumFrame(long userid)
        {
            m_userID = userid;
            m_curGrowthPage = 0;
            m_curSpecialPage = 0;

            // This is a no-op when the user's list is already cached, so counts then come from the
            // cached data.
            CAchievementDataMgr.GetInstance().RequestAchItemList(m_userID);

            //显示角色展馆界面
            Camera pNguiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
            // Without a UI camera the panel is not shown, although the request has already been
            // sent.
            if (null == pNguiCamera)
            {
                return;
            }
            // 打开UI面板
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_AchievementMuseum);
        }

        /// <summary>
        /// The slot maps to a completed-item position of pageSize × page + index. For example, page
        /// 1 and index 2 give position 8, which returns -1 when only 8 items are complete.
        /// </summary>
        public int GetAchID(enumGroupType group,int index)
        { 
            // The offset uses the special page for the special group and the growth page otherwise.
            int page = group == enumGroupType.enumGroupType_Special ? m_curSpecialPage : m_curGrowthPage;
            if (m_pageSize*page + index >= GetCount(group))
            {
                return -1;
            }
            CAchItem item = CAchievementDataMgr.GetInstance().GetCompAchItem(m_userID, group, m_pageSize*page+index);
            if (item != null)
            {
                return item.AchID;
            } 
            return -1;
        }

        /// <summary>
        /// Integer division truncates toward zero, so 0 items give (−1)/6 + 1 = 1 page, 6 items
        /// give 1 page and 7 items give 2. The result is never below 1.
        /// </summary>
        public int GetMaxPage(enumGroupType group)
        {
            return (GetCount(group) - 1) / m_pageSize + 1;
        }

        // 获取当前页码
        public int GetCurGrowthPage()
        {
            return m_curGrowthPage;
        }

        // 设置当前页码
        public void SetCurGrowthPage(int page)
        {
            // 设置当前页码边界
            if (m_curGrowthPage + page < GetMaxPage(enumGroupType.enumGroupType_growth) && m_curGrowthPage + page >= 0)
            {
                m_curGrowthPage += page;
            }
        }

        // 获取当前页码
        public int GetCurSpecialPage()
        {
            return m_curSpecialPage;
        }

        // 设置当前页码
        public void SetCurSpecialPage(int page)
        {
            // 设置当前页码边界
            if (m_curSpecialPage + page < GetMaxPage(enumGroupType.enumGroupType_Special) && m_curSpecialPage + page >= 0)
            {
                m_curSpecialPage += page;
            }
        }

        /// <summary>
        /// Looks for the panel as a child of the UI camera's transform and destroys it. The
        /// trailing request does nothing while the user's list is still cached.
        /// </summary>
        public void OnDestroyUI()
        {
            m_curGrowthPage = 0;
            m_curSpecialPage = 0;
            // 删除成就展馆
            Camera pNguiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
            Transform wnd = null != pNguiCamera ? pNguiCamera.transform.Find("Wnd_AchievementMuseum") : null;
            if (null != wnd)
            {
                CMiscHelp.Destroy(wnd.gameObject);
            }
            CAchievementDataMgr.GetInstance().RequestAchItemList(m_userID);
        }

        /// <summary>
        /// Counts completed items only, which is the set that GetAchID and GetMaxPage page through.
        /// </summary>
        public int GetCount(enumGroupType group)
        {
            CAchItemList list = CAchievementDataMgr.GetInstance().GetAchItemList(m_userID);
            if (list != null)
            {
                return list.GetCompCount(group);
            }
            return 0;
        }

        public int GetSpecialCount()
        {
            CAchItemList list = CAchievementDataMgr.GetInstance().GetAchItemList(m_userID);
            if (list != null)
            {
                return list.GetCompCount(enumGroupType.enumGroupType_Special);
            }
            return 0;
        }
    };
};
