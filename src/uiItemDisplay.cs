/*
 * Lists the legendary prize items in a vertical list with five items per row. OnInit either builds
 * the rows from data already held by CWishFountainMgr, or asks it for the data. Update polls the
 * manager's ready flag, clears it and builds the rows when the data arrives. InitPage grows the
 * list to the needed row count and fills each new row's box children from the manager's flat item
 * index.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

/// <summary>
/// uiItemDisplay
/// </summary>
public class uiItemDisplay : MonoBehaviour
{
    private DMListView m_ListContent;
    private bool isPageInit;
    public void OnPageInit()
    {
        if(!this.isPageInit)
        {
            this.isPageInit = true;
            m_ListContent = base.transform.Find("ListContent").GetComponent<DMListView>();
            m_ListContent.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        }
    }

    void Update()
    {
        // The ready flag is shared with the manager and reset here, so each arrival of data
        // triggers one build.
        if (CWishFountainMgr.GetInstance().LegendItemDataReady)
        {
            CWishFountainMgr.GetInstance().LegendItemDataReady = false;
            InitPage();
        }
    }

    void OnInit()
    {
        var count = CWishFountainMgr.GetInstance().GetLegendItemCount();
        if (count <= 0)
        {
            CWishFountainMgr.GetInstance().RequestLegendItemData();
        }
        else
            InitPage();
    }

    private void InitPage()
    {
        var count = CWishFountainMgr.GetInstance().GetLegendItemCount();
        if (count <= 0)
        {
            return;
        }
        var childCount = m_ListContent.GetCount();
        // Items are grouped five per row, rounding up. For example, 12 items give (12 - 1) / 5 + 1
        // = 3 rows.
        count = (count - 1) / 5 + 1;
        if (childCount < count)
        {
            // All missing rows are added in one call, and only new rows are filled. Existing rows are
            // never refreshed.
            int num = count;
            m_ListContent.SetCount(num);
            for (int i = childCount; i < num; ++i)
            {
                Transform goParent = m_ListContent.GetChild(i);
                int goCount = (goParent != null) ? goParent.childCount : 0;
                for (int j = 0; j < goCount; ++j)
                {
                    // Child slots are looked up by name, box1 to boxN. Item data comes from the
                    // flat index row * 5 + slot, so row 2, slot 3 reads item 13. Slots with no
                    // matching component or data are skipped.
                    Transform child = goParent.FindChild("box" + (j + 1));
                    uiLendgeItem item = (child == null) ? null : child.GetComponent<uiLendgeItem>();
                    if (item != null)
                    {
                        ItemData data = CWishFountainMgr.GetInstance().GetLegendItem(i * 5 + j);
                        if (data != null)
                        {
                            item.OnInitData(data.nItemID, data.nNum, data.nLevel);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// 隐藏面板
    /// </summary>	
    void OnCloseCallBack()
    {
        this.gameObject.SetActive(false);
    }


}
