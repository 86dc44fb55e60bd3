/*
 * Window that shows history entries in a vertical list, one uiLoveHisItem per LoveHisData.
 * OnPageInit must run before SetDMListInfo because it binds the list view and the title label.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using System;
using ZaldaDor.Net;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

public class uiLoveHis : MonoBehaviour {
	
	private DMListView mDMListView;	
	UILabel title;
	
	//! 初始化函数
	public void OnPageInit()
	{
		mDMListView = transform.Find("GameObject/PanelList").GetComponent<DMListView>();
		title = transform.Find("GameObject/Pannel/title").GetComponent<UILabel>();
		title.text = CTextHelp.GetInstance().GetText("couplesFootprint_title");
		mDMListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
	}

	/// <summary>
	/// Clears the list, sizes it to the data and fills each child in order, then scrolls to the end
	/// so the last entry is visible; an empty list leaves the view empty.
	/// </summary>
	public void SetDMListInfo(List<LoveHisData> list)
	{
		mDMListView.DeleteAll();
		mDMListView.SetCount(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			mDMListView.GetChild(i).GetComponent<uiLoveHisItem>().Init(list[i]);
		}
		mDMListView.MoveToEnd();
	}
	
	void OnClickClose()
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_LoveHis);	
	}
}
