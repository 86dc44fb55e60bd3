/*
 * Groups the six uiDanceModeItem cells that make up one page of the horizontal mode list.
 * OnPageInit binds DanceModeCell1 to DanceModeCell6 once and sets each cell's slide handler to
 * horizontal. InitUI reads that array, so it must come after OnPageInit. Ids go to cells in order,
 * and cells past the end of the list are hidden: a page given 4 ids fills cells 0 to 3 and hides 4
 * and 5.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

public class uiDanceModeItemRoot : MonoBehaviour
{
    uiDanceModeItem[] m_DanceModeItem;

	private bool isPageInit = false;
	public void OnPageInit() {
		if (!isPageInit) {
			isPageInit = true;
			m_DanceModeItem = new uiDanceModeItem[6];
			m_DanceModeItem[0] = transform.Find("DanceModeCell1").GetComponent<uiDanceModeItem>();
			m_DanceModeItem[1] = transform.Find("DanceModeCell2").GetComponent<uiDanceModeItem>();
			m_DanceModeItem[2] = transform.Find("DanceModeCell3").GetComponent<uiDanceModeItem>();
			m_DanceModeItem[3] = transform.Find("DanceModeCell4").GetComponent<uiDanceModeItem>();
			m_DanceModeItem[4] = transform.Find("DanceModeCell5").GetComponent<uiDanceModeItem>();
			m_DanceModeItem[5] = transform.Find("DanceModeCell6").GetComponent<uiDanceModeItem>();
			m_DanceModeItem[0].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Horizontal);
			m_DanceModeItem[1].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Horizontal);
			m_DanceModeItem[2].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Horizontal);
			m_DanceModeItem[3].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Horizontal);
			m_DanceModeItem[4].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Horizontal);
			m_DanceModeItem[5].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Horizontal);
		}
	}

	/// <summary>
	/// Returns 0 before OnPageInit has built the array, so a caller that loops on this count skips
	/// a root that is not set up yet.
	/// </summary>
	public int RetunGetUiDaneceModeItemRootCount()
	{
		return  m_DanceModeItem == null ? 0 : m_DanceModeItem.Length;
	}

	/// <summary>
	/// Returns null for any index outside 0 to 5. Unlike the count method, this needs the array to
	/// exist.
	/// </summary>
	public uiDanceModeItem GetUiDanceModelItemRoot(int index)
	{	
		if ( index < 0 || index >= m_DanceModeItem.Length) 
		{	
			return null;
		}
		return  m_DanceModeItem [index];
	}

	public void InitUI(List<int> idList)
	{
		for(int i=0;i<m_DanceModeItem.Length;i++)
		{
			if(i<idList.Count)
			{
				m_DanceModeItem[i].OnInitUi(idList[i]);
			}
			else
			{
				// Hidden cells fail isActiveAndEnabled, so uiDanceModeSelect.OnConfirm leaves them
				// out of the chosen modes.
				m_DanceModeItem[i].gameObject.SetActive(false);
			}
		}
	}
}
