/*
 * Shows a fixed grid of nine chat channel buttons with previous and next paging. uiChannelCell
 * holds one channel id, its formatted caption and a checked marker. uiChannelSelection polls
 * CChatManager each frame. When the channel data changes, it hides all cells, fills the ones that
 * have data and sets the arrows from the current and maximum page. Paging changes curPage on the
 * shared channel data and asks the manager for a nine-item page. Clicking any cell hides the whole
 * selection window.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;



public class uiChannelCell : MonoBehaviour
{

	private string roomID = "";
	UILabel m_channelname = null;
	GameObject m_active = null;
	private bool isPageInit = false;

	// Use this for initialization
	public void OnPageInit()
	{
		// Guard so the child lookups run only once per cell.
		if(isPageInit)
			return;
		isPageInit = true 	;
		m_channelname = transform.Find("root/txt").GetComponent<UILabel>();
		m_active = transform.Find("root/checkedlbtn").gameObject;
	}


	public void SetData(string id)
	{
		roomID = id;
	 	// If OnPageInit has not run yet, the label is null and only roomID is stored. The caption
	 	// is not filled until the next SetData.
	 	if(null != m_channelname)
		{
			// The localized template receives the id as its single format argument.
			m_channelname.text = string.Format(CTextHelp.GetInstance().GetText("WndChat_SelectChat_ChatBtn"), id);
		}
	}

	public void SetActive(bool visible)
	{
		
		// Toggles only the checked marker, not the cell itself. FreshFrame shows and hides the
		// cell separately.
		CMiscHelp.SetActive(m_active,visible);

	}
	public string GetRoomID()
	{
		return roomID;
	}

}

public class uiChannelSelection : MonoBehaviour
{

	uiChannelCell[] m_cellList;
    UILabel m_curChannelID;

	private UIButton m_btnNext;
	private UIButton m_btnPre;

	private bool isPageInit = false;

	// Use this for initialization
	public void OnPageInit()
	{
		if(!isPageInit)
		{
			isPageInit = true;

			// Nine cells, matching the page size of 9 requested in OnNextPage and OnPrePage.
			m_cellList = new uiChannelCell[9];
			m_cellList[0] = transform.Find("anchorRight/ChatBtn/PDone").GetComponent<uiChannelCell>();
			m_cellList[1] = transform.Find("anchorRight/ChatBtn/PDtwo").GetComponent<uiChannelCell>();
			m_cellList[2] = transform.Find("anchorRight/ChatBtn/PDthree").GetComponent<uiChannelCell>();
			m_cellList[3] = transform.Find("anchorRight/ChatBtn/PDfour").GetComponent<uiChannelCell>();
			m_cellList[4] = transform.Find("anchorRight/ChatBtn/PDfive").GetComponent<uiChannelCell>();
			m_cellList[5] = transform.Find("anchorRight/ChatBtn/PDsix").GetComponent<uiChannelCell>();
			m_cellList[6] = transform.Find("anchorRight/ChatBtn/PDseven").GetComponent<uiChannelCell>();
			m_cellList[7] = transform.Find("anchorRight/ChatBtn/PDeight").GetComponent<uiChannelCell>();
			m_cellList[8] = transform.Find("anchorRight/ChatBtn/PDnine").GetComponent<uiChannelCell>();


            m_curChannelID = transform.Find("anchorRight/Nowtxt/number").GetComponent<UILabel>();

			
			m_btnNext = transform.Find("anchorRight/rightbtn").GetComponent<UIButton>();
			m_btnPre = transform.Find("anchorRight/leftbtn").GetComponent<UIButton>();

		}
	}


	void Update()
	{
		if(CChatManager.GetInstance().IsChannelUpdata())
		{
			// Hiding every cell before refilling matters because FreshFrame only turns cells on.
			// Without it, cells from a longer previous page would stay visible.
			HideChannelItem();
			FreshFrame();
			// Clearing the manager's flag after the redraw makes the refresh happen once per
			// change.
			CChatManager.GetInstance().SetChanneled(false);
		}
	}

    public void FreshFrame()
    {
		CChannelInfo channelData = CChatManager.GetInstance().GetChannelData();

        for (int i = 0; i < m_cellList.Length; i++)
        {
            if (i < channelData.channelList.Count)
            {
                m_cellList[i].SetData(channelData.channelList[i]);
                // Marks as checked only the cell whose id equals the current channel id.
                m_cellList[i].SetActive(channelData.curChannelId == channelData.channelList[i]);
                m_cellList[i].gameObject.SetActive(true);
            }
        }


        m_curChannelID.text = channelData.curChannelId;

        // Example: curPage 1 and maxPage 3 fails the first test and hits the second, so previous
        // is disabled and next is enabled. With a single page, the first branch disables both
        // arrows.
        if (channelData.curPage == 1 && channelData.maxPage == 1)
        {
            m_btnPre.isEnabled = false;
            m_btnNext.isEnabled = false;
		}
        else if (channelData.curPage == 1)
        {
            m_btnPre.isEnabled = false;
            m_btnNext.isEnabled = true;
        }
        else if (channelData.curPage == channelData.maxPage)
        {
            m_btnPre.isEnabled = true;
            m_btnNext.isEnabled = false;
        }
        else
        {
            m_btnPre.isEnabled = true;
            m_btnNext.isEnabled = true;
        }
    }

	public void HideChannelItem()
	{
		for(int i = 0; i < m_cellList.Length; ++i)
		{
			m_cellList[i].gameObject.SetActive(false);
		}
	}

	void OnClickCallBack(GameObject obj)
	{
		uiChannelCell btn = obj.GetComponent<uiChannelCell>();
		if (btn != null)
		{
			gameObject.SetActive(false);
		}
	}

	void OnNextPage()
	{
		CChannelInfo channelData = CChatManager.GetInstance().GetChannelData();
        // Pre-increment changes curPage on the returned data before the request. Example: on page
        // 2 this requests page 3.
        CChatManager.GetInstance().RequestWorldChannelList(9, ++channelData.curPage); 
	}

	void OnPrePage()
	{
        CChannelInfo channelData = CChatManager.GetInstance().GetChannelData();
        // Mirror of OnNextPage. Example: on page 3 this requests page 2.
        CChatManager.GetInstance().RequestWorldChannelList(9, --channelData.curPage);  
	}


}
