/*
 * Shows one menu row's icon, description and unlock sign from a MenuItemUnit. The attention entry
 * is greyed out when the menu's user is already followed or a friend, and a click forwards the
 * item's id to CMenuManager.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiMonoMenuItem : MonoBehaviour {

    /**** ui相关 */
    private UISprite m_ItemIcon;
    private UISprite m_ItemSign;
    private UILabel  m_ItemDesc;
    /*** 业务数据 */
    private MenuItemUnit _item;

    /// <summary>
    /// Must run before SetItem, which uses the three widgets looked up here; the slide direction is
    /// set only when the Item node has a DMListViewSlideOptimize.
    /// </summary>
    public void OnPageInit()
    {
        //image
        m_ItemIcon = transform.Find("Item/icon").GetComponent<UISprite>();
        //desc
        m_ItemDesc = transform.Find("Item/name_woman").GetComponent<UILabel>();
        m_ItemSign = transform.Find("Item/sign").GetComponent<UISprite>();

        DMListViewSlideOptimize scroll   = transform.Find("Item").GetComponent<DMListViewSlideOptimize>();
        if (null != scroll)
            scroll.SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
    }

    void Update()
    {
    }

    public void SetItem(MenuItemUnit item)
    {
        if (item == null)
        {
            return;
        }
        _item = item;
        m_ItemIcon.spriteName = item.item_icon_name;
        m_ItemDesc.text = item.item_desc;
        // Only Menu_noUnLock changes the sign's visibility; the member and couple cases set the
        // sprite and leave its active state as it was.
        switch (_item.item_sign_level)
        {
            case UnLockType.Menu_noUnLock:
                m_ItemSign.gameObject.SetActive(false);
                break;
            case UnLockType.Menu_MemberUnLock:
                m_ItemSign.spriteName = "huiyuan";
                break;
            case UnLockType.Menu_CoupleUnLock:
                m_ItemSign.spriteName = "qinglv";
                break;
        }

        if (_item.item_id == MenuItemID.MENU_ITEM_TYPE_ATTENTION)
        {
            CFriendInfo _mineFocused = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Focused, CMenuManager.GetInstance().userID);
            CFriendInfo _mineFriend = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, CMenuManager.GetInstance().userID);
            // Being found in either the focused list or the friend list is enough to grey the row;
            // other item ids keep whatever colour they had.
            if (_mineFocused != null || _mineFriend != null)
            {
                m_ItemIcon.color = Color.grey;
                m_ItemDesc.color = Color.grey;
            }
            else
            {
                m_ItemIcon.color = Color.white;
                m_ItemDesc.color = Color.white;
            }
        }
    }

    private void OnClickItem()
    {
        if (_item != null)
        {
            CMenuManager.GetInstance().OnClickItem(_item.item_id);
        }
    }

}
