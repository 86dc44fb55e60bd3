/*
 * Requests the dance-show action list when the page is shown. When the manager flags the list as
 * changed, it resizes the list view to rows of two and fills each row. OnPageInit must run first
 * to find and configure the list view.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;

public class uiCustomizationMain : MonoBehaviour 
{
    private DMListView m_CustomizationItemList = null;

    private bool isPageInit = false;

    public void OnPageInit() 
    {
        if (isPageInit)
            return;
        isPageInit = true;
        m_CustomizationItemList = transform.Find("anchorRight/CustomizationItemList").GetComponent<DMListView>();
        m_CustomizationItemList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min); 
    }
	
	void OnPageShow()
    { 
        CCustomizationManager.GetInstance().RequestCustomization(enumCustomizationType.DanceShowAction, true);
    }

    void Update()
    {
        if (CCustomizationManager.GetInstance().IsCustomizationListChanged)
        {
            // Cleared before the list is read, so a null list still consumes the change.
            CCustomizationManager.GetInstance().IsCustomizationListChanged = false;

            CustomItemList itemList = CCustomizationManager.GetInstance().GetItemListPtr(enumCustomizationType.DanceShowAction);
            if (null == itemList)
                return;
            int itemCount = itemList.GetItemCount();
            // Two items per row, rounded up: 7 items give 4 rows, and row 3 is given indices 6 and
            // 7.
            int rowCount = Mathf.CeilToInt(itemCount * 0.5f);
            m_CustomizationItemList.SetCount(rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                int itemIndex = i * 2;
                m_CustomizationItemList.GetChild(i).GetComponent<uiCustomizationActionRow>().SetData(itemList.GetItemByIndex(itemIndex), itemList.GetItemByIndex(itemIndex + 1));
            }
        }
    }
}
