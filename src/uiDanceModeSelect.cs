/*
 * Shows every dance mode in a horizontal DMListView split into pages of six, and commits the
 * player's choice. On enable, IsNeedFreash makes Update call OnPageShow. That sizes the list,
 * gives each page root its slice of GetALlMode and restores the "only free" check from the room
 * manager. OnIsShowFree flips only the local flag. OnConfirm rebuilds the manager's current mode
 * list from active checked cells, stores the free flag, requests room page 0 and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Logic;

public class uiDanceModeSelect : MonoBehaviour
{
	DMListView m_SelctDM;
	UISprite m_Check;
	UILabel m_KongName;
	readonly int ItemNum=6;

	private bool isPageInit = false;
	public void OnPageInit()
	{
		if (!isPageInit) 
		{
			isPageInit = true;
			m_Check = transform.Find("uiRootMin/root/checkBox/kong/bg_down 2").GetComponent<UISprite>();
			m_KongName=transform.Find("uiRootMin/root/checkBox/kong/Name").GetComponent<UILabel>();
			m_KongName.text = CTextHelp.GetInstance().GetText("Wnd_CreateRoom_uiRoomselection_kong");
			m_SelctDM = transform.Find("uiRootMin/ShownModeList").GetComponent<DMListView>();
			m_SelctDM.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
		}
	}

	bool IsNeedFreash=true;
	void Update()
	{
		if(IsNeedFreash)
		{
			OnPageShow();
		}
	}

	void OnPageShow()
	{
		List<int> danceModeList=CRoomMananger.GetInstance().GetALlMode();
		// Ceiling division: 13 modes at 6 per page gives (13+5)/6 = 3 pages, and the last page
		// holds one mode.
		int cellCount = (danceModeList.Count+ItemNum-1)/ItemNum;
		m_SelctDM.SetCount(cellCount);

		for(int i = 0; i < cellCount; ++i)
		{
			Transform trans = m_SelctDM.GetChild(i);
			uiDanceModeItemRoot item = trans == null ? null : trans.GetComponent<uiDanceModeItemRoot>();
			if (item != null)
			{
				List<int> danceModeListForOneRoot=new List<int>();
				for(int j=0;j<ItemNum;j++)
				{
					// Stops early on the final page, so InitUI gets fewer ids and hides the unused
					// cells.
					if(i*ItemNum+j>=danceModeList.Count)
					{
						break;
					}
					danceModeListForOneRoot.Add(danceModeList[i*ItemNum+j]);
				}			
				item.InitUI(danceModeListForOneRoot);
				// The flag clears only once some child carries a uiDanceModeItemRoot, so
				// OnPageShow repeats every frame until the list has built one.
				if (IsNeedFreash)
				{
					IsNeedFreash = false;
				}
			}
		}
		IsCheckedFree = CRoomMananger.GetInstance().OnlyShowFree;
		Debug.Log(IsCheckedFree);
		m_Check.gameObject.SetActive(IsCheckedFree);
	}

	void OnEnable()
	{
		IsNeedFreash = true;
	}

	void OnConfirm()
	{
		// Cleared first so unchecked modes drop out; each checked cell's id is then added one at a
		// time.
		CRoomMananger.GetInstance().ClearCurModeList();
		for(int i=0;i<m_SelctDM.GetCount();i++)
		{
			Transform trans = m_SelctDM.GetChild(i);
			uiDanceModeItemRoot item = trans == null ? null : trans.GetComponent<uiDanceModeItemRoot>();
			if(item!=null)
			{
				for(int j=0;j<item.RetunGetUiDaneceModeItemRootCount();j++)
				{
					if(item.GetUiDanceModelItemRoot(j).isActiveAndEnabled)
					{
						if(item.GetUiDanceModelItemRoot(j).IsChecked)
						{
							CRoomMananger.GetInstance().SetCurModeList(item.GetUiDanceModelItemRoot(j).m_ModeId);
						}
					}
				}
			}
		}
		CRoomMananger.GetInstance().OnlyShowFree = IsCheckedFree;
		CRoomMananger.GetInstance().RequestRoomPage(0);
		this.gameObject.SetActive(false);
	}

	void OnClkClose()
	{
		this.gameObject.SetActive(false);
	}

	private bool IsCheckedFree=false;
	void OnIsShowFree()
	{
		IsCheckedFree=!IsCheckedFree;
		m_Check.gameObject.SetActive(IsCheckedFree);
	}
}
