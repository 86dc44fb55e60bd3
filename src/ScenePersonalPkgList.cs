/*
 * Builds the package list view in rows of three from the package manager's current main and sub
 * type. Update polls the manager each frame and regenerates the rows only when the row count
 * changes or the list is empty. ChangeListType switches the sub type and clears the list. For main
 * type 4 or page 30 it also requests compose formulas before refreshing.
 */
using ZaldaDor;
using ZaldaDor.Logic;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScenePersonalPkgList : MonoBehaviour
{
	/// <summary>
	/// Number of frames Update skips before it starts building the list; it counts down from 2 to
	/// 0.
	/// </summary>
	private int m_tickLabor = 2;

	private DMListView m_ListView;

	private bool isPageInit;

	private int currentSetRowNum;

	public void OnPageInit()
	{
		if (!this.isPageInit)
		{
			this.isPageInit = true;
			this.currentSetRowNum = 0;
			this.m_ListView = base.transform.GetComponent<DMListView>();
			this.m_ListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
		}
	}

	private void Update()
	{
		if (0 < this.m_tickLabor)
		{
			this.m_tickLabor--;
			return;
		}
		// While the sub type is negative, the list is left as it is.
		if (0 > CMyPackageManager.GetInstance().SubType)
		{
			return;
		}
		int totalCount = CMyPackageManager.GetInstance().GetTotalCount(CMyPackageManager.GetInstance().MainType, CMyPackageManager.GetInstance().SubType);
		if (0 >= totalCount)
		{
			return;
		}
		int count = this.m_ListView.GetCount();
		// Rounds up to whole rows of three: 7 items give 6 / 3 + 1 = 3 rows, and 6 items give 2.
		int rowNum = (totalCount - 1) / 3 + 1;
		// After DeleteAll the count is 0, so an unchanged row count still regenerates the list.
		if (this.currentSetRowNum == rowNum && count > 0)
		{
			return;
		}
		this.m_ListView.isCommonItemList = true;
		this.currentSetRowNum = rowNum;
		this.m_ListView.GenerateItemList(rowNum);
	}

	public void ChangeListType(int nPageIndex, bool bInit)
	{
		// Choosing the current tab again does nothing unless bInit forces the reset.
		if (!bInit)
		{
			if (nPageIndex == CMyPackageManager.GetInstance().SubType)
			{
				return;
			}
		}
		CMyPackageManager.GetInstance().SubType = nPageIndex;
		this.m_ListView.DeleteAll();
		CMyPackageManager.GetInstance().ActiveItem = -1;
		// Walks every item of main type 4, sub type 30, and collects each distinct config ID whose
		// local compose property is 1 into a single compose formula request.
		if (CMyPackageManager.GetInstance().MainType == 4 || nPageIndex == 30)
		{
			int totalCount = CMyPackageManager.GetInstance().GetTotalCount(4, 30);
			List<int> composeIds = new List<int>();
			for (int i = 0; i < totalCount; i++)
			{
				CPropItem cPropItem = (CPropItem)CMyPackageManager.GetInstance().GetItemData(4, 30, i);
				CDataProperty localProperty = CPropManager.GetLocalProperty(cPropItem.configID);
				if (localProperty.GetInt("compose", 0) == 1 && !composeIds.Contains(cPropItem.configID))
				{
					composeIds.Add(cPropItem.configID);
				}
			}
			CFragmentManager.GetInstance().RequestComposeMultiFormula(composeIds);
		}
		// Calls Update directly so the new tab is built without waiting a frame; while the initial
		// frame skip is still counting, this call only decrements it.
		this.Update();
	}

	public void SetMainType(int type)
	{
		CMyPackageManager.GetInstance().MainType = type;
	}
}
