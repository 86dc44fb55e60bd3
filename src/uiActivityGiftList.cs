/*
 * Shows the gift list held by CGiftListWnd: OnPageShow sizes the list to the award count, fills
 * each cell with config ID, amount and validity, then sets the title and shows the confirm button
 * only in confirm mode. OnPageHide clears the window data, and the two buttons forward to the same
 * manager.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class uiActivityGiftList : MonoBehaviour
{
	UILabel m_uiTitle;
	GameObject m_uiButton;
	DMListView m_uiGiftList;
	bool isPageInit = false;
	
	public void OnPageInit()
	{
		if (isPageInit)
			return;
		
		isPageInit = true;
		
		m_uiTitle = transform.Find("uiRoot/uiRootGiftWnd/uiRoot/content/Label_title").GetComponent<UILabel>();
		m_uiButton = transform.Find("uiRoot/uiRootGiftWnd/uiRoot/confirm").gameObject;	
		
		m_uiGiftList = transform.Find("uiGiftList").GetComponent<DMListView>();
		m_uiGiftList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
	}
	
	public void OnPageShow()
	{
		CAwardList giftArray = CGiftListWnd.GetInstance().GiftArray;
		if (giftArray == null)
			return;
		
		m_uiGiftList.Reset();
		// Children are read by index right after SetCount, so cell i matches award i; a missing
		// cell or award is skipped.
		m_uiGiftList.SetCount(giftArray.Count);
		
		for (int i = 0; i < giftArray.Count; ++i) 
		{
			uiActivityGiftCelll awardItem = m_uiGiftList.GetChild(i).GetComponent<uiActivityGiftCelll>();
			CAwardItem rewardData = giftArray.GetItemByIndex(i);
			
			if(null == awardItem || rewardData == null)
				continue;
			
			awardItem.Init(rewardData.ConfigId, rewardData.Amount, rewardData.Valid);
		}
		m_uiGiftList.MoveToBegin();
		
		m_uiTitle.text = CGiftListWnd.GetInstance().GiftListDesc;
		
		m_uiButton.SetActive(CGiftListWnd.GetInstance().WndMode == enumGiftListMode.enumGiftList_Confirm);
	}
	
	public void OnPageHide()
	{
		CGiftListWnd.GetInstance().ClearData();
	}
	
	void OnAcceptGifts()
	{
		CGiftListWnd.GetInstance().OnAcceptAward();
	}
	
	void OnCloseWnd()
	{
		CGiftListWnd.GetInstance().CloseGiftListWnd();
	}
}
