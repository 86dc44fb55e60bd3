/*
 * Shows one page of a paged ranking list and treats a short, still press on an entry as a click.
 * Page 0 shows up to three leading entries in a special layout, and every later page shows four
 * entries in a common layout. Entries are read by index from CTopListManager for the given list
 * type. OnPageInit must run before SetItem, because it finds the child nodes and hands each item
 * its node paths. A click opens a menu for that entry and moves the selection highlight, which is
 * tracked in _previous_item.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiTopListOnePage : MonoBehaviour {

    /// <summary>
    /// These two sizes fix the index mapping: entries 0 to 2 sit on page 0, and page p of 1 or more
    /// starts at entry 3 + (p - 1) * 4.
    /// </summary>
    const int MAX_FIRST_PAGE_ITEMS = 3;     // 第一页3个，有独特的显示风格
    const int MAX_OTHER_PAGE_ITEMS = 4;     // 其他Item每页4个，采用相同的风格
    Transform first_page;               
    Transform other_page;
    uiTopListItem[] first_page_items;
    uiTopListItem[] other_page_items;

    private Vector3 m_vPressPos;        // 记录按下鼠标的位置
    private float m_fMaxOffsetY;        // Y偏移的最大值
    private float m_dPressTime;         // 按下按钮的时间
    private bool m_bPressed;            // 是否按下滑动页面，主要为了区分滑动和点击页面

    /// <summary>
    /// Holds the one item that currently shows the selected background, or null when none does.
    /// </summary>
    private GameObject _previous_item;

    void Awake() {
        _previous_item = null;
        m_fMaxOffsetY = 0f;
        m_bPressed = false;
        m_vPressPos = Vector3.zero;
        m_dPressTime = 0.0f;
        // Needs a DMListViewItem on the same GameObject, otherwise this line throws; the list view
        // then calls IndexChanged whenever this page is given a new index.
        this.transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
    }

    private void IndexChanged(int _index)
    {
        // Uses the window's static active list type, so a reused page always shows the currently
        // selected ranking, with _index taken as the page number.
        SetItem(uiTopListWnd.m_activePage, _index);
    }

    public void OnPageInit() {
        // 初始化Page的界面节点
        first_page = transform.Find("root/RankItemSpecial");
        other_page = transform.Find("root/RankItemCommon");

        // 初始化第一页的Item个数（3个）
        first_page_items = new uiTopListItem[MAX_FIRST_PAGE_ITEMS];
        // These child names are fixed; if a node is missing, Find returns null and the following
        // GetComponent call throws.
        first_page_items[0] = transform.Find("root/RankItemSpecial/RankItem0").GetComponent<uiTopListItem>();
        first_page_items[1] = transform.Find("root/RankItemSpecial/RankItem1").GetComponent<uiTopListItem>();
        first_page_items[2] = transform.Find("root/RankItemSpecial/RankItem2").GetComponent<uiTopListItem>();

        // 初始化第一页的根节点路径
        Dictionary<string, string> paths = new Dictionary<string, string>();
        paths.Add("HeadBox",                "Background/onebg/bgcon");
        paths.Add("Name",                   "CommonInfo/label_name");
        paths.Add("VIPLevel",               "CommonInfo/vipIcon");
        paths.Add("HeadPhoto",              "CommonInfo/avatar");
        paths.Add("special_rank_value",     "CommonInfo/rank");
        paths.Add("guild_name",             "RootGuild/Guild_name");
        paths.Add("guild_level",            "RootGuild/LV");
        paths.Add("user_name",              "RootGuild/people_name");
        paths.Add("user_vip_level",         "RootGuild/VIP");
        paths.Add("ActiveBG",               "Background/oneLGbg");
        paths.Add("DisactiveBG",            "Background/onebg");
        paths.Add("root_level",             "RootLevel");
        paths.Add("root_fashion",           "RootFashion");
        paths.Add("root_money",             "RootMoney");
        paths.Add("root_common",            "RootOther");
        paths.Add("root_guild",             "RootGuild");
        paths.Add("root_cash",              "RootCash");
        paths.Add("root_horn",              "RootHorn");

        // Special-layout items get false here and common-layout items get true.
        first_page_items[0].OnPageInit( paths, false );
        first_page_items[1].OnPageInit( paths, false );
        first_page_items[2].OnPageInit( paths, false );

        // 初始化其他页的Item个数（4个）
        other_page_items = new uiTopListItem[MAX_OTHER_PAGE_ITEMS];
        other_page_items[0] = transform.Find("root/RankItemCommon/RankItem0").GetComponent<uiTopListItem>();
        other_page_items[1] = transform.Find("root/RankItemCommon/RankItem1").GetComponent<uiTopListItem>();
        other_page_items[2] = transform.Find("root/RankItemCommon/RankItem2").GetComponent<uiTopListItem>();
        other_page_items[3] = transform.Find("root/RankItemCommon/RankItem3").GetComponent<uiTopListItem>();

        // 初始化其他页面的根节点路径
        paths.Clear();
        paths.Add("HeadBox",                "CommonInfo/headBox");
        paths.Add("Name",                   "CommonInfo/label_name");
        paths.Add("VIPLevel",               "CommonInfo/vipIcon");
        paths.Add("HeadPhoto",              "CommonInfo/head_photo");
        paths.Add("ranks_sprite_0",         "rank_value/1th");
        paths.Add("ranks_sprite_1",         "rank_value/2th");
        paths.Add("ranks_sprite_2",         "rank_value/3th");
        paths.Add("guild_name",             "RootGuild/Guild_name");
        paths.Add("guild_level",            "RootGuild/Number0");
        paths.Add("user_name",              "RootGuild/People_name");
        paths.Add("user_vip_level",         "RootGuild/VIP");
        paths.Add("ActiveBG",               "BackGround/otherbg2");
        paths.Add("DisactiveBG",            "BackGround/otherbg");
        paths.Add("root_level",             "RootLevel");
        paths.Add("root_fashion",           "RootFashion");
        paths.Add("root_money",             "RootMoney");
        paths.Add("root_common",            "RootOther");
        paths.Add("root_guild",             "RootGuild");
        paths.Add("root_cash",              "RootCash");
        paths.Add("root_horn",              "RootHorn");
        other_page_items[0].OnPageInit( paths, true );
        other_page_items[1].OnPageInit( paths, true );
        other_page_items[2].OnPageInit( paths, true );
        other_page_items[3].OnPageInit( paths, true );

    }

    // 更新相关的事件逻辑
    private void Update() {
        // Keeps the largest vertical drift since the press, so a drag that returns near its start
        // still counts as a drag; for example, pressing at y 200, moving to 230 and back to 205
        // keeps 30.
        if (m_bPressed) {
            // 检查最大的Y偏移
            m_fMaxOffsetY = Mathf.Max(m_fMaxOffsetY, Mathf.Abs(Input.mousePosition.y - m_vPressPos.y));
        }
    }

    /// <summary>
    /// Drops the highlight so no item stays shown as selected.
    /// </summary>
    private void OnDisactive() {
        if (_previous_item != null) {
            SetItemDisable(_previous_item, false);
        }
        _previous_item = null;
    }

    // 响应Item的按下
    private void OnClickItem( GameObject obj ) {
        if (obj == null) {
            return;
        }

        uiTopListItem Item = obj.GetComponent<uiTopListItem>();
        // If the item or its data is missing, no menu opens, but the highlight below still moves
        // to obj.
        ITopListItem item_info = null != Item ? Item.GetItemData() : null;
        if (null != item_info) {
            CDataArray tmp = new CDataArray();
            // The menu receives user ID, name and guild ID in this order.
            tmp.Push(item_info._userID);
            tmp.Push(item_info._name);
            tmp.Push(item_info._guildID);

            OnItemClickBefore funcBefore = null;
            OnItemClickEnd funcAfter = null;
            uiTopListWnd topListScript = CTopListManager.GetInstance().GetTopListScript();
            // Without a window script, the menu still opens but has no before or after callbacks.
            if (null != topListScript) {
                funcBefore = new OnItemClickBefore(topListScript.OnShowGuildInfoBefore);
                funcAfter = new OnItemClickEnd(topListScript.OnShowGuildInfoEnd);
            }
            CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_TOP_COMMON, MenuLevel.Menu_List_First, tmp, funcBefore, funcAfter);
            CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_TopList;
        }

        // Clicking the selected item again opens the menu again but leaves the highlight
        // unchanged.
        if (obj == _previous_item) {
            return;
        }

        if (_previous_item != null) {
            SetItemDisable(_previous_item, false);
        }
        SetItemDisable(obj, true);
        _previous_item = obj;
    }

    /// <summary>
    /// Switches the highlight exactly as a click does, but opens no menu.
    /// </summary>
    public void SetItemDisable(GameObject obj) {
        if (obj == null) {
            return;
        }
        if (obj == _previous_item) {
            return;
        }
        if (_previous_item != null) {
            SetItemDisable(_previous_item, false);
        }
        SetItemDisable(obj, true);
        _previous_item = obj;

    }

    /// <summary>
    /// Despite its name, this toggles the selected background: true shows it and false hides it.
    /// </summary>
    private void SetItemDisable(GameObject obj, bool is_show) {
        if (obj == null) {
            return;
        }

        uiTopListItem Item = obj.GetComponent<uiTopListItem>();
        if (Item != null)
        {
            Item.SetSelectedBG(is_show);
        }
    }

    // 绑定Item的数据
    public void SetItem( enumTopListType page_type, int page_index ) {
        int size = CTopListManager.GetInstance().GetCount(page_type);
        // For an empty list the method returns early and the page keeps whatever it showed before.
        if (size <= 0) {
            return;
        }

        if ( page_index == 0 ) {
            first_page.gameObject.SetActive( true );
            other_page.gameObject.SetActive( false );
            // All slots are hidden first, so slots beyond the entry count stay hidden.
            for(int i = 0; i < first_page_items.Length; i++)
            {
                first_page_items[i].gameObject.SetActive(false);
            }
            
            // A size of 2 gives 2 slots and a size of 10 gives 3; since size is already above 0,
            // the lower bound of 1 never changes the result.
            int count = Mathf.Clamp( size, 1, MAX_FIRST_PAGE_ITEMS );
            for ( int i = 0; i < count; i++ ) {
                ITopListItem item_info = CTopListManager.GetInstance().GetItem( page_type, i);
                RankPhotoSize photo_size = RankPhotoSize.PHOTO_SIZE_NORMAL;
                // The top-ranked entry gets the largest photo and the other two get the normal
                // size.
                if ( i == 0 ) {
                    photo_size = RankPhotoSize.PHOTO_SIZE_MAXIMUM;
                }
                first_page_items[i].SetItem( item_info, photo_size );
                first_page_items[i].gameObject.SetActive(true);

                // When this entry belongs to the last remembered user (-1 means none), the manager
                // records its page and slot.
                if (CTopListItemManager.GetInstance().LastUserID != -1 && CTopListItemManager.GetInstance().LastUserID == item_info._userID ) {
                    CTopListItemManager.GetInstance().LastPageIndex = page_index;
                    CTopListItemManager.GetInstance().LastItemIndex = i;
                }
            }
        } else {
            first_page.gameObject.SetActive( false );
            other_page.gameObject.SetActive( true );
            for (int i = 0; i < other_page_items.Length; ++i)
            {
                other_page_items[i].gameObject.SetActive(false);
            }

            for ( int i = 0; i < other_page_items.Length; i++ ) {

                // For example, page 2, slot 1 gives (2 - 1) * 4 + 3 + 1 = 8.
                int index = ( page_index - 1 ) * MAX_OTHER_PAGE_ITEMS + MAX_FIRST_PAGE_ITEMS + i;

                // Return ends the whole method, and the remaining slots stay hidden; with size 9
                // on page 2, slots 0 and 1 show entries 7 and 8, and slot 2 stops.
                if( index >= size )
                {
                    return;
                }

                ITopListItem item_info = CTopListManager.GetInstance().GetItem(page_type, index );

                other_page_items[i].SetItem(item_info, RankPhotoSize.PHOTO_SIZE_MINIMUM );
                other_page_items[i].gameObject.SetActive(true);

                // Records the slot within this page, not the global entry index.
                if ( CTopListItemManager.GetInstance().LastUserID != -1 && CTopListItemManager.GetInstance().LastUserID == item_info._userID ){
                    CTopListItemManager.GetInstance().LastPageIndex = page_index;
                    CTopListItemManager.GetInstance().LastItemIndex = i;
                }
                
            }
        }
    }

    private void OnPressButton() {
        m_bPressed = true;
        // Resets the drift for this press; Update measures it until release.
        m_fMaxOffsetY = 0f;
        m_vPressPos = Input.mousePosition;
        m_dPressTime = Time.timeSinceLevelLoad;
    }

    // 根据Y轴偏移大小区分点击和滑动
    private void OnReleaseButton( GameObject obj ) {
        // A null obj returns before m_bPressed is cleared, so Update keeps tracking drift.
        if (obj == null) {
            return;
        }
        m_bPressed = false;
        float dt = Time.timeSinceLevelLoad - m_dPressTime;
        // Presses held longer than one second are never clicks; m_bPressed has already been
        // cleared so drift tracking stops.
        if ( dt > 1.0f ) {
            return;
        }
        // The allowed drift grows with the screen scale and never drops below 0.1; with a scale of
        // 2, drift under 0.2 counts as a click.
        float real_scale_y = Mathf.Max(1f, CAppOSHelp.GetRealScaleY());
        if (m_fMaxOffsetY < 0.1f * real_scale_y) {
            OnClickItem( obj );
        }
    }

}
