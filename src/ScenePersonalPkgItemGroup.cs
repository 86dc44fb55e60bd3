/*
 * Drives one row of a vertical list view that shows three package items side by side. When the
 * row's DMListViewItem reports a new row index, the row reads the current main and sub type from
 * the package manager and maps row n to item indices 3n, 3n+1 and 3n+2. GetItem reverses this
 * mapping: it finds the row for an item index through the enclosing DMListView and picks the
 * matching slot.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System;
using UnityEngine;

public class ScenePersonalPkgItemGroup : MonoBehaviour
{
	private ScenePersonalPkgItem m_Obj0;

	private ScenePersonalPkgItem m_Obj1;

	private ScenePersonalPkgItem m_Obj2;

	private bool isPageInit;

	public void OnPageInit()
	{
		// The child lookups and slide setup run only once; later calls return at once.
		if (!this.isPageInit)
		{
			this.isPageInit = true;
			this.m_Obj0 = base.transform.Find("Btn0").GetComponent<ScenePersonalPkgItem>();
			this.m_Obj1 = base.transform.Find("Btn1").GetComponent<ScenePersonalPkgItem>();
			this.m_Obj2 = base.transform.Find("Btn2").GetComponent<ScenePersonalPkgItem>();
			this.m_Obj0.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
			this.m_Obj1.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
			this.m_Obj2.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
		}
	}

	private void Awake()
	{
		// Each time the list view reassigns this row, IndexChanged repaints its three slots.
		base.transform.GetComponent<DMListViewItem>().indexChanged = new Action<int>(this.IndexChanged);
	}

	private void IndexChanged(int _index)
	{
		this.SetIndex(CMyPackageManager.GetInstance().MainType, CMyPackageManager.GetInstance().SubType, _index);
	}

	public void SetIndex(int mainType, int type, int index)
	{
		this.m_Obj0.SetPkgItemIndex(mainType, type, 3 * index);
		this.m_Obj1.SetPkgItemIndex(mainType, type, 3 * index + 1);
		this.m_Obj2.SetPkgItemIndex(mainType, type, 3 * index + 2);
	}

	public ScenePersonalPkgItem GetItem(int index)
	{
		// Item index 7 gives row 7 / 3 = 2 and column 7 - 6 = 1, so the second slot of the third
		// row is returned.
		int row = index / 3;
		DMListView listView = base.transform.parent.parent.GetComponent<DMListView>();
		Transform child = listView.GetChild(row);
		// Null is returned when the list view yields no child for that row.
		if (null == child)
		{
			return null;
		}
		DMListViewItem listItem = child.GetComponent<DMListViewItem>();
		int column = index - 3 * row;
		ScenePersonalPkgItemGroup group = listItem.transform.GetComponent<ScenePersonalPkgItemGroup>();
		if (column == 0)
		{
			return group.m_Obj0;
		}
		if (1 == column)
		{
			return group.m_Obj1;
		}
		return group.m_Obj2;
	}
}
