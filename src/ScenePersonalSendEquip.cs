/*
 * Lets the player choose who receives a gift, from three friend lists kept by the friend manager:
 * friends, focused and fans. OnPageInit caches the UI nodes once and must run before OnEnable,
 * because OnEnable uses those cached fields. OnEnable selects the Friend tab, asks the server for
 * any list that is still empty, and raises the manager's changed flag. Update then rebuilds the
 * list from the tab stored in the shared shopSendGiftTarget singleton, filtering by sex and, for
 * clothing gifts, sorting by sex. Button clicks are routed by object name, and a search fills the
 * list directly from the first list that has a match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

 public class ScenePersonalSendEquip : MonoBehaviour
{
    /// <summary>
    /// Label under the search input. _OnSearchProc reads its text as either a numeric user ID or a
    /// name.
    /// </summary>
    UILabel m_SearchTarget;
    DMListView m_TargetList;

    /// <summary>
    /// Each of the three tab buttons has an active and an inactive child. _OnLabelChanged shows
    /// exactly one child per button.
    /// </summary>
    GameObject m_ActiveFriend;
    GameObject m_DisactiveFriend;
    GameObject m_ActiveFocused;
    GameObject m_DisactiveFocused;
    GameObject m_ActiveFans;
    GameObject m_DisactiveFans;
    
    /// <summary>
    /// Sort direction that Update sets just before sorting clothing gifts. SortRegular reads it.
    /// </summary>
    bool m_AscendSort;

    void Awake()
    {
        m_AscendSort = true;
    }

    /// <summary>
    /// Guard that keeps OnPageInit's Find calls to the first call only, so the page can be opened
    /// again without repeating the lookups.
    /// </summary>
    bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;

            m_SearchTarget = transform.Find("subWnd_main/uiRootMin/inputSearchKey/Label").GetComponent<UILabel>();
            m_ActiveFriend = transform.Find("subWnd_main/uiRootMin/label/btnFriend/root/activeRoot").gameObject;
            m_DisactiveFriend = transform.Find("subWnd_main/uiRootMin/label/btnFriend/root/disRoot").gameObject;
            m_ActiveFocused = transform.Find("subWnd_main/uiRootMin/label/btnFocused/root/activeRoot").gameObject;
            m_DisactiveFocused = transform.Find("subWnd_main/uiRootMin/label/btnFocused/root/disRoot").gameObject;
            m_ActiveFans = transform.Find("subWnd_main/uiRootMin/label/btnFans/root/activeRoot").gameObject;
            m_DisactiveFans = transform.Find("subWnd_main/uiRootMin/label/btnFans/root/disRoot").gameObject;

            m_TargetList = transform.Find("subWnd_TargetList").GetComponent<DMListView>();
            // Target rows are stacked vertically from the Min edge. Rows are later reached through
            // GetChild(i) after SetCount.
            m_TargetList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        }
    }

    void OnEnable()
    {
        // Every time the page is enabled it starts on the Friend tab, whatever tab was open
        // before.
        shopSendGiftTarget.GetInstance().TargetType = enumFriendType.enumFriendType_Friend;
        this._OnLabelChanged();
        // Only empty lists are requested, so lists that are already loaded are not fetched again
        // on each open.
        if (CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Friend) == 0)
        {
            CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Friend);
        }
        if (CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Focused) == 0)
        {
            CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Focused);
        }
        if (CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Fans) == 0)
        {
            CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Fans);
        }
        
        // Forces the next Update to rebuild the list, even if no server reply changes the data.
        CFriendManager.GetInstance().SetChanged(true);

        m_TargetList.SetActive(-1);
    }

    void Update()
    {
        if (CFriendManager.GetInstance().IfChanged() || shopSendGiftTarget.GetInstance().IsTargetTypeChanged)
        {
            // Both flags are cleared only while the list is visible. When it is hidden, the
            // rebuild waits until it is shown again.
            if (m_TargetList.gameObject.activeInHierarchy)
            {
                // The flags are reset before the rebuild, so a change raised during or after this
                // frame triggers another rebuild.
                CFriendManager.GetInstance().SetChanged(false);
                shopSendGiftTarget.GetInstance().IsTargetTypeChanged = false;
                enumFriendType type = shopSendGiftTarget.GetInstance().TargetType;
                int iCount = CFriendManager.GetInstance().GetFriendCount(type);

                List<CFriendInfo> friendList = new List<CFriendInfo>();
                for (int i = 0; i < iCount; i++)
                {
                    CFriendInfo _friend = CFriendManager.GetInstance().GetFriend(type, i);
                    if (null != _friend)
                    {
                        // When s_IsNeedShowAll is set, every non-null entry is listed. Otherwise
                        // CheckSex decides, using each friend's _sex.
                        if (shopSendGiftTarget.s_IsNeedShowAll)
                        {
                            friendList.Add(_friend);
                        }
                        else
                        {
                            if (shopSendGiftTarget.GetInstance().CheckSex(_friend._sex))
                            {
                                friendList.Add(_friend);
                            }
                        }
                    }
                }


                // Only clothing gifts are sorted. Other gifts keep the manager's order, less any
                // filtered entries.
                if (CShopManager.IsClothing(shopSendGiftTarget.GetInstance().TargetGiftID))
                {
                    int genderType = shopSendGiftTarget.GetInstance().GetTargetModelSex();
                    // A model sex of 3 takes the direction from the main role: ascending when its
                    // sex is 0. Any other value is ascending only when it equals 1, so a
                    // genderType of 2 gives m_AscendSort false.
                    if (3 == genderType)
                    {
                        int mainRoleGender = IHelp.GetMainRole().GetSex();
                        m_AscendSort = ((0 == mainRoleGender) ? true : false);
                    }
                    else
                    {
                        m_AscendSort = ((1 == genderType) ? true : false);
                    }
                    friendList.Sort(SortRegular);
                }

                // The count is taken again because filtering may have dropped entries. For
                // example, 10 friends with 4 rejected by CheckSex gives 6 rows.
                iCount = friendList.Count;

                m_TargetList.SetCount(iCount);
                for (int i = 0; i < iCount;++i )
                {
                    CFriendInfo _friend = friendList[i];
                    m_TargetList.GetChild(i).GetComponent<ScenePersonalSendEquipCell>().SetTargetInfo(_friend);
                }
            }
        }
    }

    /// <summary>
    /// Comparison used by List.Sort. It compares only _sex, with m_AscendSort passed as the
    /// direction flag of the key.
    /// </summary>
    int SortRegular(CFriendInfo firstFriend, CFriendInfo secondFriend)
    {
        int firstGender = firstFriend._sex;
        int secondGender = secondFriend._sex;

        return CSortTemplete.SortFunctor<int>(new SortKeyInfo<int>(firstGender, secondGender, m_AscendSort));
    }
 


    void OnBtnClickedProc(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }

        // Dispatch depends on the clicked object's name matching these literals exactly. Unknown
        // names do nothing.
        switch (destObj.name)
        {
            case "btnSearch":
                this._OnSearchProc();
                break;
            case "btnFriend":
                // Changing TargetType here is what lets Update see a tab switch and rebuild the
                // list for the new type.
                shopSendGiftTarget.GetInstance().TargetType = enumFriendType.enumFriendType_Friend;
                this._OnLabelChanged();
                break;
            case "btnFocused":
                shopSendGiftTarget.GetInstance().TargetType = enumFriendType.enumFriendType_Focused;
                this._OnLabelChanged();
                break;
            case "btnFans":
                shopSendGiftTarget.GetInstance().TargetType = enumFriendType.enumFriendType_Fans;
                this._OnLabelChanged();
                break;
            case "btnOK":
                this.OnRequestSendProc();
                break;
            case "btnCancel":
                this.OnCloseProc();
                break;
        }
    }

    public void OnRequestSendProc()//此处不关闭界面
    {
        shopSendGiftTarget.GetInstance().SendGift();
    }
    void OnCloseProc()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SendEquip);
    }

    /// <summary>
    /// The search checks friends, then focused, then fans, and stops at the first list with a
    /// match. The tab of that list is highlighted and the rows are written directly. These rows
    /// stay until Update's next rebuild.
    /// </summary>
    void _OnSearchProc()
    {
        if (string.IsNullOrEmpty(m_SearchTarget.text))
        {
            CMiscHelp.ShowMessageHint("send_equipment_search_key_invalid", true);
            return;
        }

        // enumFriendType_Max means nothing was found. It stays in place when every lookup misses,
        // and the final check tests for it.
        enumFriendType type = enumFriendType.enumFriendType_Max;

        // Numeric text is treated as a user ID and yields at most one row. Only this branch also
        // stores the match as the gift's target user name and ID.
        if (CMiscHelp.IsNumberic(m_SearchTarget.text))
        {
            long nID = Convert.ToInt64(m_SearchTarget.text);
            CFriendInfo _fr = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, nID);
            if (null != _fr)
            {
                type = enumFriendType.enumFriendType_Friend;

                shopSendGiftTarget.GetInstance().TargetUserName = _fr._name;
                shopSendGiftTarget.GetInstance().TargetUserId = _fr._userID;
            }
            else
            {
                _fr = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Focused, nID);
                if (null != _fr)
                {
                    type = enumFriendType.enumFriendType_Focused;

                    shopSendGiftTarget.GetInstance().TargetUserName = _fr._name;
                    shopSendGiftTarget.GetInstance().TargetUserId = _fr._userID;
                }
                else
                {
                    _fr = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Fans, nID);
                    if (null != _fr)
                    {
                        type = enumFriendType.enumFriendType_Fans;

                        shopSendGiftTarget.GetInstance().TargetUserName = _fr._name;
                        shopSendGiftTarget.GetInstance().TargetUserId = _fr._userID;
                    }
                }
            }

            if (enumFriendType.enumFriendType_Max != type)
            {
                // Only the tab highlight changes. TargetType is left alone, so the tab switch
                // itself does not make Update rebuild.
                this._OnLabelChanged(type);
                m_TargetList.SetCount(1);
                m_TargetList.GetChild(0).GetComponent<ScenePersonalSendEquipCell>().SetTargetInfo(_fr);
            }
        }
        else
        {
            // Non-numeric text is looked up by name in each list. A null or empty result counts as
            // a miss.
            List<CFriendInfo> frList = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, m_SearchTarget.text);
            if (null != frList && 0 != frList.Count)
            {
                type = enumFriendType.enumFriendType_Friend;
            }
            else
            {
                frList = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Focused, m_SearchTarget.text);
                if (null != frList && 0 != frList.Count)
                {
                    type = enumFriendType.enumFriendType_Focused;
                }
                else
                {
                    frList = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Fans, m_SearchTarget.text);
                    if (null != frList && 0 != frList.Count)
                    {
                        type = enumFriendType.enumFriendType_Fans;
                    }
                }
            }
            
            if (enumFriendType.enumFriendType_Max != type)
            {
                this._OnLabelChanged(type);
                int iCount = frList.Count;
                m_TargetList.SetCount(iCount);
                for (int i = 0; i < iCount;++i )
                {
                    CFriendInfo _fr = frList[i];
                    m_TargetList.GetChild(i).GetComponent<ScenePersonalSendEquipCell>().SetTargetInfo(_fr);
                }
            }
        }

        // When no list matches, a hint is shown and the list is cleared, so older rows do not stay
        // visible.
        if (enumFriendType.enumFriendType_Max == type)
        {
            CMiscHelp.ShowMessageHint("send_equipment_search_target_empty", true);
            m_TargetList.SetCount(0);
        }
    }

	void _OnLabelChanged()
	{
		this._OnLabelChanged(shopSendGiftTarget.GetInstance().TargetType);
	}
	/// <summary>
	/// All six tab states are hidden first, then the chosen tab is shown active and the other two
	/// inactive. A type outside the three cases, such as enumFriendType_Max, leaves every state
	/// hidden.
	/// </summary>
	void _OnLabelChanged(enumFriendType destType)
	{
		m_ActiveFriend.SetActive(false);
		m_DisactiveFriend.SetActive(false);
		m_ActiveFocused.SetActive(false);
		m_DisactiveFocused.SetActive(false);
		m_ActiveFans.SetActive(false);
		m_DisactiveFans.SetActive(false);

		switch (destType)
		{
		case enumFriendType.enumFriendType_Friend:
			{
				m_ActiveFriend.SetActive(true);
				m_DisactiveFocused.SetActive(true);
				m_DisactiveFans.SetActive(true);
			} break;
		case enumFriendType.enumFriendType_Focused:
			{
				m_DisactiveFriend.SetActive(true);
				m_ActiveFocused.SetActive(true);
				m_DisactiveFans.SetActive(true);
			} break;
		case enumFriendType.enumFriendType_Fans:
			{
				m_DisactiveFriend.SetActive(true);
				m_DisactiveFocused.SetActive(true);
				m_ActiveFans.SetActive(true);
			} break;
		}
        m_TargetList.SetActive(-1);

	}




}
