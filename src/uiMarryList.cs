/*
 * Window with two tabs, a room list laid out three rooms per row and a bless list, tracked by page
 * as 0 and 1. Data comes from CMarryListManager: Update polls its change flags for the open tab,
 * refreshes, and rebuilds the rooms from the stored dataList, and scrolling near either end of the
 * room list asks it for the previous or next page. OnPageInit must run before the other methods,
 * which use the views it binds.
 */
using UnityEngine;
using System.Collections;
using ZaldaDor;
using ZaldaDor.Logic;
using System;
using ZaldaDor.Net;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

public class uiMarryList : MonoBehaviour {
	
	private DMListView mDMListViewMarry;
	private DMListView mDMListViewBless;
	private GameObject mBtnList;
	private GameObject mBtnBless;
	
	/// <summary>
	/// Starts at 0, so the room tab counts as open and a first click on it does nothing.
	/// </summary>
	private int page;
	
	private List<MarryListItemData> dataList;
	
	//! 初始化函数
	public void OnPageInit()
	{
		mBtnList = transform.Find("Pannel/uiRootMin/MarryList/other/labe1").gameObject;
		mBtnBless = transform.Find("Pannel/uiRootMin/MarryList/other/labe2").gameObject;
		mDMListViewMarry = transform.Find("MarryList").GetComponent<DMListView>();
		mDMListViewBless = transform.Find("WishList").GetComponent<DMListView>();
		mDMListViewMarry.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
		mDMListViewBless.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
	}
	public DMListView GetBlessList()
	{
		return mDMListViewBless;
	}
	/// <summary>
	/// Fixes the room view at three rows and keeps the list reference; the rows are filled later by
	/// Update, so a null list only fails at that point.
	/// </summary>
	public void Init(List<MarryListItemData> dataList)
	{
		mDMListViewMarry.SetCount(3);
		this.dataList = dataList;
	}

	public void InitBless(List<BlessListData> data)
	{
		mDMListViewBless.DeleteAll();
		mDMListViewBless.SetCount(data.Count);
		for (int i = 0; i < data.Count; i++)
		{
			mDMListViewBless.GetChild(i).GetComponent<BlessListCell>().Init(data[i]);
		}
		// Scrolls back to the first entry after filling.
		mDMListViewBless.MoveToBegin();
		
	}
	
	private void OnScrollPosChanged(float fValue)
	{
		// Below 0.03 requests CurPage - 1 and above 0.75 requests CurPage + 1; values in between
		// do nothing.
		if (fValue < 0.03)
		{
			CMarryListManager.GetInstance().RequestRoomPage(CMarryListManager.GetInstance().CurPage - 1);
			mDMListViewMarry.EnableDrag(false);
		}
		else if (fValue > 0.75)
		{
			CMarryListManager.GetInstance().RequestRoomPage(CMarryListManager.GetInstance().CurPage + 1);
			mDMListViewMarry.EnableDrag(false);
		}
	}
	
	/// <summary>
	/// Item p goes to row p/3, slot p%3, and its roomNo becomes p+1. With 7 items, row 0 gets items
	/// 0-2, row 1 gets 3-5, and row 2 gets item 6 plus two nulls. Items from index 9 on are never
	/// placed, and rows without a MarryListCell are skipped.
	/// </summary>
	void SetMarryListInfo(List<MarryListItemData> dataList)
	{
		for (int i = 0; i < 3;i++ )
		{
			MarryListItemData block1 = null;
			MarryListItemData block2 = null;
			MarryListItemData block3 = null;
			
			for(int p = 0; p < dataList.Count; p++)
			{
				dataList[p].roomNo = p+1;;
				if (p / 3 == i)
				{
					if (p % 3 == 0)
						block1 = dataList[p];
					else if (p % 3 == 1)
						block2 = dataList[p];
					else if (p % 3 == 2)
						block3 = dataList[p];
				}
			}
			
			Transform child = mDMListViewMarry.GetChild(i);
			MarryListCell cell = null != child ? child.GetComponent<MarryListCell>() : null;
			if (null != cell)
			{
				cell.Init(block1, block2, block3);
				cell.UpdateCellData();
			}
		}
	}
	
	/// <summary>
	/// Marks the slot in the clicked row and calls HideAll on every other row.
	/// </summary>
	public void OnClickCellItem(int rowIndex, int slotIndex)
	{
		int count = mDMListViewMarry.GetCount();
		for (int i = 0; i < count; i++)
		{
			if (i == rowIndex)
			{
				mDMListViewMarry.GetChild(i).GetComponent<MarryListCell>().SetClicked(slotIndex);
			}
			else
			{
				mDMListViewMarry.GetChild(i).GetComponent<MarryListCell>().HideAll();
			}
		}
	}
	
	void OnClickApply()
	{
		CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("marry_apply_success"));
		
		// The hint shows at once, but the request goes out 2 seconds later; if this GameObject is
		// deactivated or destroyed first, the coroutine stops and nothing is sent.
		StartCoroutine(DelayRequest());	
	}
	
	IEnumerator DelayRequest()
	{
		yield return new WaitForSeconds(2);
		CMarryListManager.GetInstance().RequestApplyMarry();	
	}
	
	void OnClickMarryList()
	{
		if(page == 0)
		{
			return;
		}
		page = 0;
		CMiscHelp.SetActive(mDMListViewMarry, true);
		CMiscHelp.SetActive(mDMListViewBless, false);
		mBtnList.transform.FindChild("b").gameObject.SetActive(false);
		mBtnList.transform.FindChild("a").gameObject.SetActive(true);
		
		mBtnBless.transform.FindChild("b").gameObject.SetActive(true);
		mBtnBless.transform.FindChild("a").gameObject.SetActive(false);		
	}
	
	void OnClickBlessList()
	{
		if(page == 1)
		{
			return;
		}
		page = 1;
		CMiscHelp.SetActive(mDMListViewMarry, false);
		CMiscHelp.SetActive(mDMListViewBless, true);
		
		mBtnBless.transform.FindChild("b").gameObject.SetActive(false);
		mBtnBless.transform.FindChild("a").gameObject.SetActive(true);	
		
		mBtnList.transform.FindChild("b").gameObject.SetActive(true);
		mBtnList.transform.FindChild("a").gameObject.SetActive(false);	
		// Each switch to this tab asks the manager for a fresh bless list.
		CMarryListManager.GetInstance().RequestBlessList();
	}
	
	void OnClickHelp()
	{
		// The box text is left-aligned for the help lines, and OnClickCallBack sets the pivot back
		// to center.
		CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
		string s = CTextHelp.GetInstance().GetText("marry_help_1");
		s += "\r\n";
		s += CTextHelp.GetInstance().GetText("marry_help_2");
		s += "\r\n";
		s += CTextHelp.GetInstance().GetText("marry_help_3");
		
		
		CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, s, OnClickCallBack);
	}

	void OnClickCallBack(bool bConfirmed, CDataArray userData)
	{
		CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Center);
	}

	void OnClickClose()
	{
		
	}

	void Update()
	{
		// MarryChanged is not cleared here. The block below clears it and rebuilds the rows
		// on the room tab, so this refresh has to come first.
		if (CMarryListManager.GetInstance().MarryChanged && page == 0)
		{
			CMarryListManager.GetInstance().RefreshMarryListData();
		}
		if (CMarryListManager.GetInstance().BlessChanged && page == 1)
		{
			CMarryListManager.GetInstance().RefreshBlessListData();
			CMarryListManager.GetInstance().BlessChanged = false;
		}
		
		// Runs every frame, so any EnableDrag(false) from a scroll request lasts only until this
		// line.
		mDMListViewMarry.EnableDrag(CMarryListManager.GetInstance().IsDataReady);
		
		// Clears the flag, rebuilds the three rows and scrolls back to the first row.
		if (CMarryListManager.GetInstance().MarryChanged && page == 0)
		{
			CMarryListManager.GetInstance().MarryChanged = false;
			SetMarryListInfo(dataList);
			mDMListViewMarry.Reset();
			mDMListViewMarry.MoveToIndex(0);
		}
	}
}
