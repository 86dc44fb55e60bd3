/*
 * Shows one entry in the achievement list, bound by SetIndex to a position in the manager's
 * current group. Every frame Update fetches that item from CAchievementMgr and sets the name and
 * the reached and can-collect markers. SetEnable swaps between unselected and selected visuals,
 * and selecting also stores the index as the manager's active item. A click first deselects the
 * previously active sibling, found through the DMListView two levels up, then selects this entry.
 * OnPageInit must have run before Update or SetEnable touch the widgets.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class uiSubItem : MonoBehaviour
{
	//显示模式
	private UILabel m_name;
	/// <summary>
	/// Slot 0 is shown while the entry is unselected, slot 1 while it is selected.
	/// </summary>
	private GameObject[] m_stateWnd;    //激活,未激活状态
	private GameObject m_uiReach;//红图
	private GameObject m_uiCanGet;
    private int m_index;
    //是否Init
    private bool isPageInit = false;

    #region 界面事件
    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;

            m_name = base.transform.Find("title").GetComponent<UILabel>();
            m_stateWnd = new GameObject[2];
            m_stateWnd[0] = base.transform.Find("wnd").gameObject;
            m_stateWnd[1] = base.transform.Find("dressedbutton2").gameObject;
            m_uiReach = base.transform.Find("ToReach").gameObject;
            m_uiCanGet = base.transform.Find("ToReach 1").gameObject;
        }
    }
    #endregion

    #region MonoBehaviour

    //ShowState当前item该显示状态
    void Update()
    {
		CAchItem item = CAchievementMgr.GetInstance().GetItemData(m_index);
		if (item != null)
        {
            // show state
            if (item.isComp)
            {
                // The can-collect marker shows only for a completed achievement whose reward is
                // not yet got; completed and collected hides it.
                if (item.IsGot)
                {
					m_uiCanGet.SetActive(false);
                }
                else
                {
					m_uiCanGet.SetActive(true);
                }

            }
            else
            {
				m_uiCanGet.SetActive(false);
            }

            m_uiReach.SetActive(item.isComp);
            m_name.text = CAchievementCfg.GetInstance().GetName(item.AchID);
		}
    }
    #endregion

    #region [curCount/totalCount] {data}
    /// <summary>
    /// param:index 是相对index
    /// </summary>    
    public void SetIndex(int index)
    {
        m_index = index;
    }
    void OnClkItem()
    {
        // The previous active index is read before SetEnable(true) overwrites it in the manager.
        int index = CAchievementMgr.GetInstance().GetActiveIndex();
        uiSubItem item = GetItem(index);
        if (null != item)
        {
            item.SetEnable(false);
        }
        SetEnable(true);
    }
    
    private uiSubItem GetItem(int index)
    {
        DMListView listView = this.transform.parent.parent.GetComponent<DMListView>();
        Transform item = listView.GetChild(index);
        if (null == item)
        {
            return null;
        }
        return item.GetComponent<uiSubItem>();
    }

    /// <summary>
    ///设置状态
    /// </summary>
    public void SetEnable(bool b)
    {
		m_stateWnd[0].SetActive(!b);
		m_stateWnd[1].SetActive(b);
		if (b)
		{
			// Only selecting writes to the manager; deselecting leaves the active index as it was.
			CAchievementMgr.GetInstance().SetActiveItem(m_index);
		}
    }

    #endregion
}
