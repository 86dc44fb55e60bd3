/*
 * Runs the friends page, which has two sub-pages: the list page, with friend, focus, fans and
 * black tabs, and the search page. CFriendManager holds the shared current tab and page.
 * ShowSubPage and ChangeActiveFriendType update that state and raise change flags, and Update
 * polls the flags to rebuild only the visible list. Every list and widget field is assigned only
 * in OnPageInit, so it must run before OnEnable, Start or Update touch them. Row clicks arrive as
 * OnShowMenu with the row index and open a player menu built from the matching friend or search
 * entry.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;


public class ScenePersonalWndFriends : MonoBehaviour
{
	//------------------------------------
	//	成员
    Transform m_WndList = null;
    Transform m_WndSearch = null;

    DMListView m_ListFriends = null;
    DMListView m_ListSearch = null;

    /// <summary>
    /// Each tab has an active and an inactive sprite plus label; ChangeActiveFriendType makes
    /// exactly one of each pair visible.
    /// </summary>
    GameObject m_SpritFriendActive = null;
    GameObject m_SpritFriendDisActive = null;

    GameObject m_SpritFocusActive = null;
    GameObject m_SpritFocusDisActive = null;

    GameObject m_SpritFansActive = null;
    GameObject m_SpritFansDisActive = null;

    GameObject m_SpritBlackActive = null;
    GameObject m_SpritBlackDisActive = null;

    GameObject m_LabelFriendActive = null;
    GameObject m_LabelFriendDisActive = null;

    GameObject m_LabelFocusActive = null;
    GameObject m_LabelFocusDisActive = null;

    GameObject m_LabelFansActive = null;
    GameObject m_LabelFansDisActive = null;

    GameObject m_LabelBlackActive = null;
    GameObject m_LabelBlackDisActive = null;

    /// <summary>
    /// Read by OnClkSearch as the search key.
    /// </summary>
    UILabel m_LabelSearchKey = null;

    //事件绑定初始化标记
    bool isPageInit = false;
	//------------------------------------
	//	方法
	
	void Awake()
    {
		// Resets the shared manager to the friend tab and list page on each Awake, so the early
		// return in ChangeActiveFriendType and the page test in Update start from known values.
		CFriendManager.GetInstance().CurrentFriendType = enumFriendType.enumFriendType_Friend;
		CFriendManager.GetInstance().CurrentFriendPage = enumFriendPage.enumPageList;
	}
	
	public void OnPageInit()
	{
		// Guard so repeated calls do the child lookups only once.
		if (!isPageInit)
		{
			isPageInit = true;
            

			m_ListFriends = transform.Find("anchorRight/PanelListViewFriends").GetComponent<DMListView>();
			m_ListSearch = transform.Find("anchorRight/PanelListViewSearch").GetComponent<DMListView>();

			m_WndList = transform.Find("Panel/uiRootMin/anchorRight/UIFriends");
			m_WndSearch = transform.Find("Panel/uiRootMin/anchorRight/UISearch");

			m_SpritFriendActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Friends/root/SpriteFans").gameObject;
			m_SpritFriendDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Friends/root/SpriteDisFans").gameObject;

			m_SpritFocusActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Focus/root/SpriteFans").gameObject;
			m_SpritFocusDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Focus/root/SpriteDisFans").gameObject;

			m_SpritFansActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Fans/root/SpriteFans").gameObject;
			m_SpritFansDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Fans/root/SpriteDisFans").gameObject;

			m_SpritBlackActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Black/root/SpriteFans").gameObject;
			m_SpritBlackDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Black/root/SpriteDisFans").gameObject;

			m_LabelFriendActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Friends/root/Wnd_Friends_LabelItem_000").gameObject;
			m_LabelFriendDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Friends/root/Wnd_Friends_LabelItem_001").gameObject;

			m_LabelFocusActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Focus/root/Wnd_Friends_LabelItem_003").gameObject;
			m_LabelFocusDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Focus/root/Wnd_Friends_LabelItem_002").gameObject;

			m_LabelFansActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Fans/root/Wnd_Friends_LabelItem_005").gameObject;
			m_LabelFansDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Fans/root/Wnd_Friends_LabelItem_004").gameObject;

			m_LabelBlackActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Black/root/Wnd_Friends_LabelItem_003").gameObject;
			m_LabelBlackDisActive = transform.Find("Panel/uiRootMin/anchorRight/UIFriends/Btn_Black/root/Wnd_Friends_LabelItem_002").gameObject;

			m_LabelSearchKey = transform.Find("Panel/uiRootMin/anchorRight/UISearch/input_SearchKey/Label").GetComponent<UILabel>();

			// Both lists scroll vertically and align items to the minimum side.
			m_ListFriends.SetEnumInfo(DMListView.Type.Vertical,
				DMListView.Allign.Min);
			m_ListSearch.SetEnumInfo(DMListView.Type.Vertical,
				DMListView.Allign.Min);
		}
	}
	
	// Use this for initialization
	void Start()
	{
        // Opening the list page raises the friend change flag, so the first Update builds the
        // list.
        ShowSubPage(enumFriendPage.enumPageList);
	}
	
	// Update is called once per frame
	void Update()
	{
		// Only the visible page's list is refreshed; each refresh returns at once unless its
		// change flag is set. The friend list keeps its scroll position here.
		if (enumFriendPage.enumPageList == CFriendManager.GetInstance().CurrentFriendPage)
		{
			OnUpdateFriendsList(true);
		}
		else 
		{
            OnUpdateSearchList();
		}
	}

	void OnEnable()
	{
        // Same reset of list item states that ShowSubPage does, repeated on every enable.
        m_ListFriends.SetActive(-1);
        m_ListSearch.SetActive(-1);

	}
	
	public void ShowSubPage(enumFriendPage page)
	{
		switch (page)
		{
		case enumFriendPage.enumPageList:
        {
			//进入好友列表
			m_WndSearch.gameObject.SetActive(false);
			m_WndList.gameObject.SetActive(true);
			m_ListFriends.gameObject.SetActive(true);
			m_ListSearch.gameObject.SetActive(false);
			
			m_ListFriends.SetActive(-1); //全部设置为disactive，防止切换页面后按钮状态不正确
			m_ListSearch.SetActive(-1); 

			// Forces a rebuild on the next Update even if the friend data itself did not change.
			CFriendManager.GetInstance().SetChanged(true);
		}break;
		case enumFriendPage.enumPageSearch:
        {
			//进入查找页面
			m_WndList.gameObject.SetActive(false);
			m_WndSearch.gameObject.SetActive(true);
			m_ListFriends.gameObject.SetActive(false);
			m_ListSearch.gameObject.SetActive(true);
			
			m_ListFriends.SetActive(-1); //全部设置为disactive，防止切换页面后按钮状态不正确
			m_ListSearch.SetActive(-1); 

			// Forces the search list to refresh on the next Update.
			CPlayerSearchTable.GetInstance().SetChanged(true);
            
		}break;
		}

		// Stored after the views switch; Update, OnClkReturn and OnShowMenu read this value.
		CFriendManager.GetInstance().CurrentFriendPage = page;
	}

	//点击好友名录按钮
	void ClkShowFriends()
	{
		ChangeActiveFriendType(enumFriendType.enumFriendType_Friend);
	}

	//点击谁关注我按钮
	void ClkShowFans()
	{
		ChangeActiveFriendType(enumFriendType.enumFriendType_Fans);
	}

	//点击我关注谁钮
	void ClkShowFocus()
	{
		ChangeActiveFriendType(enumFriendType.enumFriendType_Focused);
	}

	//点击黑名单按钮
	void ClkShowBlack()
	{
		ChangeActiveFriendType(enumFriendType.enumFriendType_Black);
	}

	void ChangeActiveFriendType(enumFriendType type)
	{
		// Clicking the tab already shown sends no request and leaves the visuals as they are.
		if (type == CFriendManager.GetInstance().CurrentFriendType)
		{
			return;
		}

		CFriendManager.GetInstance().CurrentFriendType = type;

		//好友名录
		m_SpritFriendActive.SetActive(type == enumFriendType.enumFriendType_Friend);
		m_SpritFriendDisActive.SetActive(!(type == enumFriendType.enumFriendType_Friend));
		CMiscHelp.SetActive(m_LabelFriendActive, type == enumFriendType.enumFriendType_Friend);
		CMiscHelp.SetActive(m_LabelFriendDisActive, !(type == enumFriendType.enumFriendType_Friend));
        // Removes the sign attached to the chosen tab, found through the camera-relative name of
        // its inactive sprite. Any type other than friend, focused or fans falls to the black
        // branch.
        if (enumFriendType.enumFriendType_Friend == type)
        {
            CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(m_SpritFriendDisActive.transform));                    
        }
        else if (enumFriendType.enumFriendType_Focused == type)
        {
            CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(m_SpritFocusDisActive.transform));        
        }
        else if (enumFriendType.enumFriendType_Fans == type)
        {
            CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(m_SpritFansDisActive.transform));        
        }
        else
        {
            CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(m_SpritBlackDisActive.transform));        
        }

		//我关注谁
		m_SpritFocusActive.SetActive(type == enumFriendType.enumFriendType_Focused);
		m_SpritFocusDisActive.SetActive(!(type == enumFriendType.enumFriendType_Focused));
		CMiscHelp.SetActive(m_LabelFocusActive, type == enumFriendType.enumFriendType_Focused);
		CMiscHelp.SetActive(m_LabelFocusDisActive, !(type == enumFriendType.enumFriendType_Focused));

		//谁关注我
		m_SpritFansActive.SetActive(type == enumFriendType.enumFriendType_Fans);
		m_SpritFansDisActive.SetActive(!(type == enumFriendType.enumFriendType_Fans));
		CMiscHelp.SetActive(m_LabelFansActive, type == enumFriendType.enumFriendType_Fans);
		CMiscHelp.SetActive(m_LabelFansDisActive, !(type == enumFriendType.enumFriendType_Fans));

		//黑名单
		CMiscHelp.SetActive(m_SpritBlackActive, type == enumFriendType.enumFriendType_Black);
		CMiscHelp.SetActive(m_SpritBlackDisActive, !(type == enumFriendType.enumFriendType_Black));
		CMiscHelp.SetActive(m_LabelBlackActive, type == enumFriendType.enumFriendType_Black);
		CMiscHelp.SetActive(m_LabelBlackDisActive, !(type == enumFriendType.enumFriendType_Black));

		// Raises the flag, asks the server for the new tab's list, then rebuilds right away from
		// what the manager holds now, with the scroll position reset.
		CFriendManager.GetInstance().SetChanged(true);

		CFriendManager.GetInstance().SendServerListRequest(type);

        // On the search page, only the search list is refreshed.
        if (enumFriendPage.enumPageList == CFriendManager.GetInstance().CurrentFriendPage)
		{
			OnUpdateFriendsList(false);
		}
		else 
		{
			OnUpdateSearchList();
		}

        
	}

	//点击添加好友按钮
	void OnClkAddFriend()
	{
		// The request goes out before the switch. ShowSubPage then raises the search change flag
		// so the list refreshes.
		CPlayerSearchTable.GetInstance().SendServerListRequest();
		ShowSubPage(enumFriendPage.enumPageSearch);
	}

    void OnClkReturn()
    {
        // On the list page, Return tells the UI camera to drop this page as its return target and
        // go back to the main page. On the search page, it only goes back to the list.
        if(CFriendManager.GetInstance().CurrentFriendPage == enumFriendPage.enumPageList)
        {
            Camera camera = IHelp.GetUICamera();
            if (null != camera)
            {
                camera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
                camera.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            ShowSubPage(enumFriendPage.enumPageList);
        }
    }

	//查找玩家
	void OnClkSearch()
	{
		if (null == m_LabelSearchKey)
		{
			return;
		}

		// The table is cleared before the key is checked. An empty key shows a hint and requests
		// the default server list instead of a keyed search.
		CPlayerSearchTable.GetInstance().ClearAll();

		if (string.IsNullOrEmpty(m_LabelSearchKey.text))
		{
			CMiscHelp.ShowMessageHint("send_equipment_search_key_invalid", true);

			CPlayerSearchTable.GetInstance().SendServerListRequest();
			return;
		}

		// The keyed search packs the option id, then the key text, and flushes the array.
		CDataArray array = new CDataArray();

		array.Push((int)enumChatOption.enumSearchMember);
		array.Push(m_LabelSearchKey.text);

		array.Flush();
	}
	
    void OnPageShow()
    {
        // Each time the page is shown it resets the avatar, requests the friend-tab list whatever
        // tab is current, and registers this object as the UI camera's return target. OnPageHide
        // clears that target.
        CMiscHelp.InitAvatarLocation(null);

        Transform rightmodel = transform.Find("Panel/Btn_ClikRole");
        if (null != rightmodel)
        {
            rightmodel.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
        }

		//好友 
		CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Friend);
		
        Camera camera = IHelp.GetUICamera();
        if (null != camera)
        {
            camera.transform.SendMessage("SetWatchReturnObj", gameObject, SendMessageOptions.DontRequireReceiver);
        }

        shopModel.GetInstance().ResumeMainRole();
        CMiscHelp.SetAvatarVisible(true);

        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_Friend);
    }

    void OnPageHide()
    {
        Camera camera = IHelp.GetUICamera();
        if (null != camera)
        {
            camera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }
    }

	/// <summary>
	/// Rebuilds the friend rows only when the change flag is set. The scroll offset is captured
	/// into fpos before regenerating and restored only when both bHoldPos and the capture
	/// succeeded. The flag is cleared last, so later frames skip the rebuild.
	/// </summary>
	void OnUpdateFriendsList(bool bHoldPos)
	{
		if (!CFriendManager.GetInstance().IfChanged())
		{
			return;
		}
		
		enumFriendType type = CFriendManager.GetInstance().CurrentFriendType;
		int nCount = CFriendManager.GetInstance().GetFriendCount(type);
		
		float fpos = 0f;
		bool bHold = m_ListFriends.BeginHoldPos(ref fpos);
		
		m_ListFriends.isCommonItemList = true;
		m_ListFriends.GenerateItemList(nCount);
		m_ListFriends.Reset();
		
		if (bHoldPos)
		{
			if (bHold)
			{
				m_ListFriends.EndHoldPos(fpos);
			}
		}
		
		CFriendManager.GetInstance().SetChanged(false);
	}
	
	/// <summary>
	/// Sizes the search list to the table and fills each row in index order. If any row lacks a
	/// logicSearchItem, the flag stays set so the next frame tries again. For example, with 5
	/// results and row 3 missing the component, bDone is false and all rows are refilled next
	/// frame.
	/// </summary>
	void OnUpdateSearchList()
	{
		if (!CPlayerSearchTable.GetInstance().IfChanged())
		{
			return;
		}
		
		int nCount = CPlayerSearchTable.GetInstance().GetCount();
		
		m_ListSearch.SetCount(nCount);
		
		bool bDone = true;
		for (int i = 0; i < nCount; ++i)
		{
			logicSearchItem item = m_ListSearch.GetChild(i).GetComponent<logicSearchItem>();
			if (null != item)
			{
				item.SetRoleInfo(CPlayerSearchTable.GetInstance().GetPlayer(i));
			}
			else
			{
				bDone = false;
			}
		}
		
		m_ListSearch.Reset();
		
		if (bDone)
		{
			CPlayerSearchTable.GetInstance().SetChanged(false);
		}
	}
	
    //----------------------
    //弹出玩家菜单
    void OnShowMenu(Vector3 posAndIndex)
    {
        // Only z is read, as the row index. A zero vector or an index of -1 means no row, so
        // nothing opens.
        if (posAndIndex == Vector3.zero)
        {
            return;
        }

        if ((int)posAndIndex.z == -1)
        {
            return;
        }

        // No menu opens while the gift page exists.
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Gift))
        {
            return;
        }

        enumFriendPage page = CFriendManager.GetInstance().CurrentFriendPage;
        enumFriendType type = CFriendManager.GetInstance().CurrentFriendType;

        CFriendInfo info = null;
        // The index is looked up in the search table or in the current tab's friend list,
        // depending on the page.
        if (enumFriendPage.enumPageSearch == page)
        {
            //查找界面
            info = CPlayerSearchTable.GetInstance().GetPlayer(Mathf.RoundToInt(posAndIndex.z));
        }
        else
        {
            //好友界面
            info = CFriendManager.GetInstance().GetFriend(type,Mathf.RoundToInt(posAndIndex.z));
        }

        if (null == info)
        {
            return;
        }

        // The player's own entry never opens a menu.
        if (info._userID == IHelp.GetMainRole().GetUserId())
        {
            //不显示自己
            return;
        }

        // Menu payload order is user id, name, page, tab type, lover flag, and the special flag as
        // 1 or 0. Afterwards the return page is set to the friend page.
        CDataArray array = new CDataArray();
        array.Push(info._userID);
        array.Push(info._name);
        array.Push((int)page);
        array.Push((int)type);
        array.Push(info._isLover);
        array.Push(info._isSpecial?1:0);

        CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_FRIEND, MenuLevel.Menu_List_First, array);
        CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_Friend;
    }

    /// <summary>
    /// Triggers the add-focus action on the first search row; does nothing when the list is empty
    /// or that row has no logicSearchItem.
    /// </summary>
    private void OnGuideAddFocus()
    {
        if (0 == m_ListSearch.GetCount())
        {
            return;
        }
        logicSearchItem item = m_ListSearch.GetChild(0).GetComponent<logicSearchItem>();
        if (null == item)
        {
            return;
        }

        item.OnAddFocus();
    }

    private void OnClearListItemActive()
    {
        // Clears the item state only in the list of the visible page.
        switch (CFriendManager.GetInstance().CurrentFriendPage)
        {
            case enumFriendPage.enumPageList:
                m_ListFriends.SetActive(-1);
                break;
            case enumFriendPage.enumPageSearch:
                m_ListSearch.SetActive(-1);
                break;
            default:
                break;
        }
    }
}
