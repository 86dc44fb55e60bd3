/*
 * Shows a two-level menu in which each level has its own background and vertical list, both picked
 * by casting CMenuManager's menuLevel to an index, so that level must be 0 or 1 whenever the page
 * is shown or hidden. OnPageShow fills the current level's list from CMenuManager and shows a
 * shared box collider behind it. OnPageHide tears that level down, then steps menuLevel back one
 * level while a background is still shown, or sets it to Menu_List_Max once none is. Two step
 * handlers switch the up and down arrows of the two list panels.
 */
using ZaldaDor;
using System.Collections.Generic;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

public class uiMonoMenu : MonoBehaviour
{
    /*** ui相关 */
    private Transform[] m_MenuBG;
    private DMListView[] m_MenuList;
    /// <summary>
    /// Shown whenever a level opens, and hidden only once no level background remains shown.
    /// </summary>
    private Transform m_BoxColider;
	private Transform m_SecondListPannel;
    private Transform m_FirstListPannel;
	GameObject m_arrowTop;
	GameObject m_arrowBottom;

    GameObject m_arrowTop_se;
    GameObject m_arrowBottom_se;

    bool isPageInit = false;
    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;
            m_MenuBG = new Transform[2];
            m_MenuBG[0] = transform.Find("AnchorRight/FirstMenu");
            m_MenuBG[1] = transform.Find("AnchorRight/SecondMenu");

            m_MenuList = new DMListView[2];
            m_MenuList[0] = transform.Find("ItemList/Root/FirstItemList").GetComponent<DMListView>();
            m_MenuList[1] = transform.Find("ItemList/Root/SecondItemList").GetComponent<DMListView>();

            m_BoxColider = transform.Find("AnchorCenter/BoxClideerBG");
			m_FirstListPannel = transform.Find("ItemList/ArrowPannel");
			m_SecondListPannel = transform.Find("ItemList/ArrowPannelSub");
			
			List<string> arrowSprSer1 = new List<string>();
			arrowSprSer1.Add ("ItemList/Root/SecondItemList");
			// Each arrow panel is given the path of the list it sits beside.
			m_SecondListPannel.GetComponent<uiMonoMenuArrow>().OnPageInit(arrowSprSer1);

			List<string> arrowSprSer11 = new List<string>();
			arrowSprSer11.Add ("ItemList/Root/FirstItemList");
			m_FirstListPannel.GetComponent<uiMonoMenuArrow>().OnPageInit(arrowSprSer11);

			// The first panel's arrows are its arrowlist children, while the sub panel's arrows
			// are the arrow nodes themselves.
			m_arrowTop = transform.Find("ItemList/ArrowPannel/UpArrow/arrowlist").gameObject;
			m_arrowBottom = transform.Find ("ItemList/ArrowPannel/DownArrow/arrowlist").gameObject;

            m_arrowTop_se = transform.Find("ItemList/ArrowPannelSub/UpArrow").gameObject;
            m_arrowBottom_se = transform.Find("ItemList/ArrowPannelSub/DownArrow").gameObject;


			for(int i = 0, imax = m_MenuList.Length; i < imax; ++i)
            {
                m_MenuList[i].SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            }
        }
    }
    private void OnPageShow()
    {
        MenuLevel menuLevel = CMenuManager.GetInstance().menuLevel;
        // Opening the first level clears both levels; a deeper level keeps what is already open
        // and shows the sub list's arrow panel.
        if (menuLevel == MenuLevel.Menu_List_First)
        {
            ResetMenuPage();
        }
        else
        {
			m_SecondListPannel.gameObject.SetActive(true);
        }

        int itemCount = CMenuManager.GetInstance().GetMenuItemCount();
        // With no items nothing is shown for this level.
        if (itemCount == 0)
        {
            return;
        }

        //BG
        m_MenuBG[(int)menuLevel].gameObject.SetActive(true);
        m_MenuList[(int)menuLevel].gameObject.SetActive(true);
        m_BoxColider.gameObject.SetActive(true);
        // The loop relies on SetCount giving a row for every index; null items leave their row
        // unfilled.
        m_MenuList[(int)menuLevel].SetCount(itemCount);
        //column
        for (int i = 0; i < itemCount; i++)
        {
            MenuItemUnit item = CMenuManager.GetInstance().GetMenuItemByIndex(i);
            if (item != null)
            {
                uiMonoMenuItem current = m_MenuList[(int)menuLevel].GetChild(i).GetComponent<uiMonoMenuItem>();
                current.SetItem(item);
            }
        }
    }
    private void OnPageHide()
    {
        MenuLevel menuLevel = CMenuManager.GetInstance().menuLevel;
        
        //reset menu of page
        m_MenuList[(int)menuLevel].DeleteAll();
        m_MenuList[(int)menuLevel].gameObject.SetActive(false);
        m_MenuBG[(int)menuLevel].gameObject.SetActive(false);
		
		m_SecondListPannel.gameObject.SetActive(false);
        //set last menu
        bool bCloseAll = true;
        for (int i = 0; i < m_MenuList.Length; i++)
        {
            if (m_MenuBG[i].gameObject.activeSelf)
            {
                bCloseAll = false;
                // Hiding level 1 while level 0's background is still shown sets menuLevel to 0;
                // from level 0 the index would be -1, so Menu_List_Max is used.
                int index = (int)menuLevel - 1;
                if (index < 0)
                {
                    CMenuManager.GetInstance().menuLevel = MenuLevel.Menu_List_Max;
                }
                else
                {
                    CMenuManager.GetInstance().menuLevel = (MenuLevel)index;
                }
                break;
            }
        }

        //close box collider
        if (bCloseAll)
        {
            // Reached only when no level's background is still shown.
            m_BoxColider.gameObject.SetActive(false);
            CMenuManager.GetInstance().menuLevel = MenuLevel.Menu_List_Max;
        }
        CChatManager.GetInstance().IsNeedRePainMenu = false;
    }

    private void OnHideMenu()
    {
        CMenuManager.GetInstance().OnHideMenu();
    }

    private void ResetMenuPage()
    {
        for (int i = 0; i < m_MenuList.Length; i++)
        {
            m_MenuList[i].DeleteAll();
            m_MenuList[i].gameObject.SetActive(false);
            m_MenuBG[i].gameObject.SetActive(false);
        }
		m_SecondListPannel.gameObject.SetActive(false);
        m_BoxColider.gameObject.SetActive(false);
    }

	/// <summary>
	/// A step of 0 shows only the bottom arrow, 1 only the top arrow, -1 neither, and any other
	/// value both; all comparisons are exact.
	/// </summary>
	private void OnStepUpdata(float step)
	{
		if (step == 0.0f)
		{
			m_arrowTop.SetActive (false);
			m_arrowBottom.SetActive(true);
		}
		
		if (step == 1.0f)
		{
			m_arrowTop.SetActive (true);
			m_arrowBottom.SetActive(false);
		}

		if (step == -1.0f)
		{
			m_arrowTop.SetActive (false);
			m_arrowBottom.SetActive(false);
		}

		if(step != 0.0f && step != -1.0f && step != 1.0f)
		{
			m_arrowTop.SetActive (true);
			m_arrowBottom.SetActive(true);
		}
    }
    /// <summary>
    /// Applies the same mapping as OnStepUpdata to the sub list's arrows.
    /// </summary>
    private void OnSeStepUpdata(float step)
	{
        if (step == 0.0f)
        {
            m_arrowTop_se.SetActive(false);
            m_arrowBottom_se.SetActive(true);
        }

        if (step == 1.0f)
        {
            m_arrowTop_se.SetActive(true);
            m_arrowBottom_se.SetActive(false);
        }

        if (step == -1.0f)
        {
            m_arrowTop_se.SetActive(false);
            m_arrowBottom_se.SetActive(false);
        }

        if (step != 0.0f && step != -1.0f && step != 1.0f)
        {
            m_arrowTop_se.SetActive(true);
            m_arrowBottom_se.SetActive(true);
        }
    }

}
