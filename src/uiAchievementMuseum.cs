/*
 * Shows two paged rows of six achievement slots, growth and special, each with left and right
 * buttons and swipe paging. Input handlers record in m_pageType which row is being paged and store
 * the press and release positions. Update then turns a finished swipe into a page change, refills
 * the slots when the achievement data or a page index changes, and enables the arrow buttons from
 * the current and last page. Page indices live in CAchievementMuseumMgr; this component asks it to
 * move and reads the result back.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

using ZaldaDor;


public class uiAchievementMuseum : MonoBehaviour
{
    /// <summary>
    /// Set to six slots each in OnPageInit, which must run before the first Update because Update
    /// indexes these arrays and buttons.
    /// </summary>
    uiAchievementMuseumItem[] m_GrowthList;
    uiAchievementMuseumItem[] m_SpecialList;
    UIButton m_btnGrowthLeft;
    UIButton m_btnGrowthRight;
    UIButton m_btnSpecialLeft;
    UIButton m_btnSpecialRight;
    /// <summary>
    /// Last page index drawn for each row; Awake sets -1 so the first Update differs from any real
    /// page and fills the slots.
    /// </summary>
    int m_growthCurPage;
    int m_specialCurPage;

    Vector3 m_beginPos;
    Vector3 m_endPos;
    private bool m_isSlideOK;
    private int m_pageType;//1为growth,2为special
    bool isPageInit = false;

	public void OnPageInit()
	{
		if(!isPageInit)
        {
			isPageInit = true;
	        m_GrowthList = new uiAchievementMuseumItem[6];
	        m_GrowthList[0] = transform.Find("Panel/blue/box/1").GetComponent<uiAchievementMuseumItem>();
	        m_GrowthList[1] = transform.Find("Panel/blue/box/2").GetComponent<uiAchievementMuseumItem>();
	        m_GrowthList[2] = transform.Find("Panel/blue/box/3").GetComponent<uiAchievementMuseumItem>();
	        m_GrowthList[3] = transform.Find("Panel/blue/box/4").GetComponent<uiAchievementMuseumItem>();
	        m_GrowthList[4] = transform.Find("Panel/blue/box/5").GetComponent<uiAchievementMuseumItem>();
	        m_GrowthList[5] = transform.Find("Panel/blue/box/6").GetComponent<uiAchievementMuseumItem>();
	
	        m_SpecialList = new uiAchievementMuseumItem[6];
	        m_SpecialList[0] = transform.Find("Panel/pink/box/1").GetComponent<uiAchievementMuseumItem>();
	        m_SpecialList[1] = transform.Find("Panel/pink/box/2").GetComponent<uiAchievementMuseumItem>();
	        m_SpecialList[2] = transform.Find("Panel/pink/box/3").GetComponent<uiAchievementMuseumItem>();
	        m_SpecialList[3] = transform.Find("Panel/pink/box/4").GetComponent<uiAchievementMuseumItem>();
	        m_SpecialList[4] = transform.Find("Panel/pink/box/5").GetComponent<uiAchievementMuseumItem>();
	        m_SpecialList[5] = transform.Find("Panel/pink/box/6").GetComponent<uiAchievementMuseumItem>();
	
	        m_btnGrowthLeft = transform.Find("Panel/blue/leftbtn").GetComponent<UIButton>();
	        m_btnGrowthRight = transform.Find("Panel/blue/rightBtn").GetComponent<UIButton>();
	
	        m_btnSpecialLeft = transform.Find("Panel/pink/leftbtn").GetComponent<UIButton>();
	        m_btnSpecialRight = transform.Find("Panel/pink/rightbtn").GetComponent<UIButton>();
        }
	}
    void Awake()
    {
        m_growthCurPage = -1;
        m_specialCurPage = -1;

        m_beginPos = Vector3.zero;
        m_endPos = Vector3.zero;
        m_isSlideOK = false;

        m_pageType = 0;
    }


    void Update()
    {
        if (m_isSlideOK)
        {
            // A swipe counts only if the horizontal travel exceeds 10% of screen width: on a
            // 1000-pixel screen, pressing at x=600 and releasing at x=450 gives 150 > 100 and
            // moves forward, while shorter drags are dropped. The swipe state is cleared either
            // way.
            if (m_beginPos.x - m_endPos.x > Screen.width * 0.1f)
            {
				ChangePage(true);			
            }
            else if (m_endPos.x - m_beginPos.x > Screen.width * 0.1f)
            {
				ChangePage(false);		
            }
            m_beginPos = Vector3.zero;
            m_endPos = Vector3.zero;
            m_isSlideOK = false;

            // Resetting the page type means a later ChangePage without a new press does nothing.
            m_pageType = 0;
        }

        // The flag is cleared before refilling so each data change triggers one refill.
        if (CAchievementDataMgr.GetInstance().isChanged)
        {
            CAchievementDataMgr.GetInstance().isChanged = false;

            for (int i = 0; i < m_GrowthList.Length; i++)
            {
                int id = CAchievementMuseumMgr.GetInstance().GetAchID(enumGroupType.enumGroupType_growth, i);
                m_GrowthList[i].SetData(id);
            }

            for (int i = 0; i < m_SpecialList.Length; i++)
            {
                int id = CAchievementMuseumMgr.GetInstance().GetAchID(enumGroupType.enumGroupType_Special, i);
                m_SpecialList[i].SetData(id);
            }
        }

        int growthCurPage = CAchievementMuseumMgr.GetInstance().GetCurGrowthPage();
        int specialCurPage = CAchievementMuseumMgr.GetInstance().GetCurSpecialPage();

        if (m_growthCurPage != growthCurPage)
        {
            m_growthCurPage = growthCurPage;
            for (int i = 0; i < m_GrowthList.Length; i++)
            {
                int id = CAchievementMuseumMgr.GetInstance().GetAchID(enumGroupType.enumGroupType_growth, i);
                m_GrowthList[i].SetData(id);
            }
        }

        if (m_specialCurPage != specialCurPage)
        {
            m_specialCurPage = specialCurPage;
            for (int i = 0; i < m_SpecialList.Length; i++)
            {
                int id = CAchievementMuseumMgr.GetInstance().GetAchID(enumGroupType.enumGroupType_Special, i);
                m_SpecialList[i].SetData(id);
            }
        }

        // GetMaxPage is a count, so subtracting one gives the last index: with 3 pages the right
        // button is disabled on page 2 and the left button on page 0.
        int growthMaxPage = CAchievementMuseumMgr.GetInstance().GetMaxPage(enumGroupType.enumGroupType_growth) - 1;
        int specialMaxPage = CAchievementMuseumMgr.GetInstance().GetMaxPage(enumGroupType.enumGroupType_Special) - 1;

        m_btnGrowthLeft.isEnabled = growthCurPage == 0 ? false : true;
        m_btnGrowthRight.isEnabled = growthCurPage == growthMaxPage ? false : true;

        m_btnSpecialLeft.isEnabled = specialCurPage == 0 ? false : true;
        m_btnSpecialRight.isEnabled = specialCurPage == specialMaxPage ? false : true;

    }

    #region ui event
	
    void OnGrowthPressPage()
    {
        m_pageType = 1;
        m_beginPos = Input.mousePosition;
    }

    void OnSpecialPressPage()
    {
        m_pageType = 2;
        m_beginPos = Input.mousePosition;
    }

    /// <summary>
    /// Only records the release; Update acts on it.
    /// </summary>
    void OnReleasePage()
    {
        m_isSlideOK = true;
        m_endPos = Input.mousePosition;
    }

    /// <summary>
    /// The page type is set only for the synchronous ChangePage call and reset to 0 afterwards; any
    /// button other than the left one pages forward.
    /// </summary>
    void OnGrowBtnClick(GameObject obj)
    {
        m_pageType = 1;
        if (obj == m_btnGrowthLeft.gameObject)
        {
			ChangePage(false);
        }
        else
        {
			ChangePage(true);
        }
        m_pageType = 0;
    }

    void OnSpecialBtnClick(GameObject obj)
    {
        m_pageType = 2;
        if (obj == m_btnSpecialLeft.gameObject)
        {
			ChangePage(false);
        }
        else
        {
			ChangePage(true);
        }
        m_pageType = 0;
    }

    void OnClose()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_AchievementMuseum);
    }
	
	/// <summary>
	/// Passes +1 for forward (true) or -1 for back to the row chosen by m_pageType; with type 0 the
	/// call does nothing.
	/// </summary>
	void ChangePage( bool b )
    {
        if (m_pageType == 1)
        {
            CAchievementMuseumMgr.GetInstance().SetCurGrowthPage((b == true) ? 1 : -1);
        }
        else if (m_pageType == 2)
        {
            CAchievementMuseumMgr.GetInstance().SetCurSpecialPage((b == true) ? 1 : -1);
        }
	}
    #endregion
}
