/*
 * Runs a room-list lobby screen. OnPageInit caches child objects and sets up a three-tab page
 * group and a vertical list view. OnPageShow picks the starting tab from the player's level,
 * requests page 0 of rooms and builds four list rows. Update polls the CRoomMananger singleton
 * every frame: it redraws the rows when the manager flags a refresh, and it opens the detail
 * window when a search result is waiting. Tab changes and the refresh button check IsInFreshAwake
 * before they request a page. OnPageInit must run before OnPageShow or Update, because every
 * cached field starts null.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class ScenePersonalDanceHall : MonoBehaviour
{
    uiRoomDetail m_uiDetailWnd = null;
    Transform m_uiSearchWnd = null;
    Transform m_uiCreateWnd = null;
    ItemPageGroup m_uiPageGroup = null;
    DMListView m_uiRoomListView = null;
    Transform m_uiSearchCond = null;
    Transform m_screesingButton = null;
    Transform m_ModeRoot = null;
    Transform m_picture = null;

    private bool isPageInit = false;
    /// <summary>
    /// The flag makes every call after the first a no-op, so the lookups and page-group setup
    /// happen once per instance.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit) return;
        isPageInit = !isPageInit;

        m_uiDetailWnd = transform.Find("Panel/details").GetComponent<uiRoomDetail>();
        m_uiSearchWnd = transform.Find("Panel/searchRoom");
        m_uiCreateWnd = transform.Find("Panel/createRoom");
        m_uiPageGroup = transform.Find("Panel/PageGroup/uiRootMin/anchorRight/PageGroup").GetComponent<ItemPageGroup>();
        // The nine paths are grouped by kind: first the three activeRoot labels, then the three
        // disRoot labels, then the three buttons, each group in tab order new player, common,
        // chat. The count 3 passed with them is the number of tabs.
        List<string> pLPageCollidersPathList = new List<string>();
        pLPageCollidersPathList.Add("btn_newplayer/label1/activeRoot");
        pLPageCollidersPathList.Add("btn_common/label2/activeRoot");
        pLPageCollidersPathList.Add("btn_chat/label1/activeRoot");
        pLPageCollidersPathList.Add("btn_newplayer/label1/disRoot");
        pLPageCollidersPathList.Add("btn_common/label2/disRoot");
        pLPageCollidersPathList.Add("btn_chat/label1/disRoot");
        pLPageCollidersPathList.Add("btn_newplayer");
        pLPageCollidersPathList.Add("btn_common");
        pLPageCollidersPathList.Add("btn_chat");
        m_uiPageGroup.OnPageInit(3, pLPageCollidersPathList);
        m_ModeRoot = transform.Find("Panel/uiRoomselection");
        m_uiSearchCond = transform.Find("Panel/rommList/uiRootMin/anchorRight/roomBG/root/freeRoom/free/freeButton");

        m_uiRoomListView = transform.Find("GameObject/anchorRight/roomListView").GetComponent<DMListView>();
        m_screesingButton = CMiscHelp.GetChildComponent<Transform>(transform, "Panel/rommList/uiRootMin/anchorRight/roomBG/root/screesingButton");
        m_uiRoomListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        m_picture = CMiscHelp.GetChildComponent<Transform>(transform,"Panel/title/uiRootMin/anchorLT/title");
    }
	// Use this for initialization
	void Start ()
    {
        //新手保护，延时打开等级奖励
        CLeveluprewardConfig.GetInstance().DelayOpen();
	}
	
    void Update()
    {
        // Dragging is allowed only while the manager reports its data ready. OnMouseUp turns drag
        // off after a page request, and this line turns it back on once data arrives.
        m_uiRoomListView.EnableDrag(CRoomMananger.GetInstance().IsDataReady);

        //check refresh
        if (CRoomMananger.GetInstance().IsNeedRefreshRoomList)
        {
            // The flag is cleared before the redraw, so one refresh request causes exactly one
            // redraw.
            CRoomMananger.GetInstance().IsNeedRefreshRoomList = false;

            // The list holds four rows, set by SetCount(4) in OnPageShow. A missing child or a row
            // without uiRoomRow is skipped.
            for (int i = 0; i < 4; i++)
            {
                Transform tf = m_uiRoomListView.GetChild(i);
                uiRoomRow RoomRow = (null == tf) ? null : tf.GetComponent<uiRoomRow>();
                if(null != RoomRow)
                {
                    RoomRow.UpdateRoomCell();
                }
            }

            m_uiRoomListView.Reset();
            // Index 1 is the resting position that OnMouseUp also snaps back to after every drag
            // release.
            m_uiRoomListView.MoveToIndex(1);
        }

        //check detail
        CRoomMananger.RoomDetail data = CRoomMananger.GetInstance().GetSearchResult();
        // A non-null search result hides the avatar and opens the detail window filled with that
        // result.
        if (null != data)
        {
            CMiscHelp.SetAvatarVisible(false);
            m_uiDetailWnd.gameObject.SetActive(true);
            m_uiDetailWnd.Init(data);
        }
    }

    void OnCreateRoom()
    {
        // Creating a new-player room is refused when the player's level is above
        // Common.PROTECTED_LEVEL, unless the main type is chat room. A missing Level property
        // reads as 0 and always passes the check.
        if(CRoomMananger.RoomType.RoomType_NewPlayer == CRoomMananger.GetInstance().CurRoomType
            && CRoomMananger.RoomMainType.RoomType_ChatRoom != CRoomMananger.GetInstance().CurRoomMainType
            && IHelp.GetMainRole().GetNetProperty().GetInt("Level",0) > Common.PROTECTED_LEVEL)
        {
            // The localized text is a format string whose {0} receives the level limit.
            string str = (string.Format(CTextHelp.GetInstance().GetText("cant_create_or_join_new_player_room"), Common.PROTECTED_LEVEL));
            CMsgManager.GetInstance().PushHint(str);
            return;
        }

        m_uiCreateWnd.gameObject.SetActive(true);
    }

    void OnShowSelection()
    {
        m_ModeRoot.gameObject.SetActive(true);
    }

    void OnQuickJoin()
    {
        CRoomMananger.GetInstance().QuickJoin();
        //新手保护，已进行过一次退出
        CLeveluprewardConfig.GetInstance().SetCurrentEnterOutLev();
    }

    void OnSearchRoom()
    {
        m_uiSearchWnd.gameObject.SetActive(true);
    }

    void OnScrollPosChanged(float fValue)
    {
    }

    /// <summary>
    /// The released scroll value is compared with two thresholds. Below 0.03 it requests the
    /// previous page, and above 0.75 the next page; both also disable drag until Update sees
    /// IsDataReady again. Any value in between, for example 0.5, only snaps the list back to index
    /// 1.
    /// </summary>
    void OnMouseUp(float fValue)
    {
        if (fValue < 0.03)
        {
            CRoomMananger.GetInstance().RequestRoomPage(CRoomMananger.GetInstance().CurRoomPageIdx - 1);
            m_uiRoomListView.EnableDrag(false);
            m_uiRoomListView.MoveToIndex(1);
        }
        else if (fValue > 0.75)
        {
            CRoomMananger.GetInstance().RequestRoomPage(CRoomMananger.GetInstance().CurRoomPageIdx + 1);
            m_uiRoomListView.EnableDrag(false);
            m_uiRoomListView.MoveToIndex(1);
        }
        else
        {
            m_uiRoomListView.MoveToIndex(1);
        }
    }

    /// <summary>
    /// Tab indexes are zero-based while RoomType values are one-based, so tab 0 maps to value 1,
    /// and so on. Reselecting the current tab returns at once.
    /// </summary>
    void PageChangedHandler(int nPageIndex)
    {
        Debug.Log("PageChangedHandler:" + nPageIndex);
        if (nPageIndex + 1 == (int)CRoomMananger.GetInstance().CurRoomType)
        {
            return;
        }

        // When the manager is not ready for another refresh, the page group is forced back to the
        // current tab (CurRoomType minus 1) so the visible tab stays in step with CurRoomType, and
        // a "too fast" hint is shown.
        if (!CRoomMananger.GetInstance().IsInFreshAwake())
        {
            int nRollbackPageIndex = (int)CRoomMananger.GetInstance().CurRoomType;
            nRollbackPageIndex--;
            m_uiPageGroup.InitPageIndex(nRollbackPageIndex);
            string strHint = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(strHint);
            return;
        }

        CRoomMananger.GetInstance().CurRoomType = (CRoomMananger.RoomType)(nPageIndex + 1);    //转换下
        // The chat tab (RoomType_Cat) switches the main type to chat room and hides the filter
        // button. Every other tab uses the common main type and shows the button.
        if (CRoomMananger.GetInstance().CurRoomType == CRoomMananger.RoomType.RoomType_Cat)
        {
            CRoomMananger.GetInstance().CurRoomMainType = CRoomMananger.RoomMainType.RoomType_ChatRoom;
            //筛选按钮关闭
            CMiscHelp.SetActive(m_screesingButton, false);
        }
        else
        {
            CRoomMananger.GetInstance().CurRoomMainType = CRoomMananger.RoomMainType.RoomMainType_Common;
            //筛选按钮开启
            CMiscHelp.SetActive(m_screesingButton, true);
        }

        // The old list is cleared before page 0 of the new tab is requested.
        CRoomMananger.GetInstance().ClearRoomList();
        CRoomMananger.GetInstance().RequestRoomPage(0);
    }

    // Common Interface
    public void OnPageShow()
    {
        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            // The title picture is moved only when the language is English, and nothing here moves
            // it back for other languages.
            m_picture.localPosition = new Vector3(120f, -8f, 0f);
        }

        // The search-condition marker mirrors the account's accept flag, which OnChangeCanInvite
        // flips.
        m_uiSearchCond.gameObject.SetActive(IHelp.GetAccManager().IfAccept());
        CMiscHelp.SetAvatarVisible(true);
        CMiscHelp.InitAvatarLocation(null);
        CMiscHelp.PlayUIFadeInAnim(this.gameObject);
        // Players above the protected level start on the common tab, and everyone else starts on
        // the new-player tab. The main type is always reset to common.
        if (IHelp.GetMainRole().GetNetProperty().GetInt("Level",0) > Common.PROTECTED_LEVEL)
        {
            CRoomMananger.GetInstance().CurRoomType = CRoomMananger.RoomType.RoomType_Common;
        }
        else
        {
            CRoomMananger.GetInstance().CurRoomType = CRoomMananger.RoomType.RoomType_NewPlayer;
        }
        CRoomMananger.GetInstance().CurRoomMainType = CRoomMananger.RoomMainType.RoomMainType_Common;
        m_uiPageGroup.SetChangedHandler(PageChangedHandler);
        int nPageIndex = (int)CRoomMananger.GetInstance().CurRoomType;
        // Subtracting 1 converts the one-based RoomType back into the zero-based tab index.
        m_uiPageGroup.InitPageIndex(nPageIndex - 1);
        CRoomMananger.GetInstance().ClearRoomList();
        CRoomMananger.GetInstance().RequestRoomPage(0);

        CRoomMananger.GetInstance().Reset();
        m_uiRoomListView.Reset();
        // Four rows are created, and Init gives each row its slot index 0 to 3.
        m_uiRoomListView.SetCount(4);
        for (int i = 0; i < 4; i++)
        {
            Transform tf = m_uiRoomListView.GetChild(i);
            uiRoomRow RoomRow = (null == tf) ? null : tf.GetComponent<uiRoomRow>();
            if (null != RoomRow)
            {
                RoomRow.Init(i);
            }
        }
        m_uiRoomListView.MoveToIndex(1);
    }

    /// <summary>
    /// Empties both the list view and the room list, then saves the account manager, which holds
    /// the accept flag toggled on this screen.
    /// </summary>
    public void OnPageHide()
    {
        CMiscHelp.SetAvatarVisible(true);
        CMiscHelp.PlayUIFadeOutAnim(this.gameObject);
        m_uiRoomListView.Reset();
        m_uiRoomListView.SetCount(0);
        CRoomMananger.GetInstance().ClearRoomList();
        IHelp.GetAccManager().Save();
    }

    /// <summary>
    /// Uses the same throttle as a tab change. It re-requests page 0 of the current type without
    /// clearing the list first.
    /// </summary>
    void OnRefreash()
    {
        if (!CRoomMananger.GetInstance().IsInFreshAwake())
        {
            string strHint = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(strHint);
            return;
        }

        CRoomMananger.GetInstance().RequestRoomPage(0);
    }

    void OnChangeCanInvite()
    {
        // Flips the accept flag and then shows the marker according to the flag's new value.
        IHelp.GetAccManager().SetAccept(!IHelp.GetAccManager().IfAccept());
        m_uiSearchCond.gameObject.SetActive(IHelp.GetAccManager().IfAccept());
    }
}
