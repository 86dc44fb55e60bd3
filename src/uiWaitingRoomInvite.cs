/*
 * Drives the waiting-room invite page. It lists players who can be invited in two tabs:
 * system-suggested players from CPlayerInviteTable and friends from CFriendManager. It sends one
 * invite packet for everyone selected. OnPageInit must run before OnPageShow, Update or any click,
 * because it resolves the child objects the other methods use. Update polls both singletons: a
 * timer triggers a server refresh every REFRESH_RATE seconds, the active tab's changed flag
 * triggers a list rebuild, and the combined selected count drives the remaining-invites label.
 * Selection state lives on the shared CFriendInfo objects, which list items set and OnClkInvite
 * reads and clears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Level;

public class uiWaitingRoomInvite : MonoBehaviour
{
    DMListView m_uiListFriends;
    GameObject m_SysActive;
    GameObject m_SysDisactive;
    GameObject m_FriActive;
    GameObject m_FriDisactive;
    UILabel m_RemainCount;

    /// <summary>
    /// Cap used here only for the remaining-count label; the item's select handler applies its own
    /// limit of 5 to the same combined count.
    /// </summary>
    int MAX_INVITE_COUNT = 5;
    bool m_IsPageInit;
    /// <summary>
    /// Scratch list reused by _UpdateListContent to collect the active tab's rows before the list
    /// view is sized.
    /// </summary>
    List<CFriendInfo> m_listTemp;
    float REFRESH_RATE = 30f;
    enum enumLabelType { enumLabelType_System = 0, enumLabelType_Friend, enumLabelType_Count }
    /// <summary>
    /// enumLabelType_Count means no tab is active yet. Awake starts there so the first _SwitchLabel
    /// call is not skipped as a repeat, and _UpdateListContent does nothing until a tab is chosen.
    /// </summary>
    enumLabelType m_Activelabel;

    void Awake()
    {
        m_listTemp = new List<CFriendInfo>();
        m_Activelabel = enumLabelType.enumLabelType_Count;
        // -1 can never equal a real selected count, so the first Update always writes the
        // remaining-count label.
        m_lastSelectedCount = -1;
        m_bAutoState = false;
    }

    public void OnPageInit()
    {
        if (m_IsPageInit)
        {
            return;
        }
        m_IsPageInit = true;

        m_uiListFriends = transform.Find("InviteeListView").GetComponent<DMListView>();
        m_SysActive = transform.Find("uiRootMin/lblSystem/root/activeRoot").gameObject;
        m_SysDisactive = transform.Find("uiRootMin/lblSystem/root/disRoot").gameObject;
        m_FriActive = transform.Find("uiRootMin/lblFriend/root/activeRoot").gameObject;
        m_FriDisactive = transform.Find("uiRootMin/lblFriend/root/disRoot").gameObject;
        m_RemainCount = transform.Find("uiRootMin/bgInner/Label").GetComponent<UILabel>();
        m_uiListFriends.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }

    void OnPageShow()
    {
        m_uiListFriends.gameObject.SetActive(true);
        // The page always reopens on the system tab. If that tab was already active, _SwitchLabel
        // returns early; the refresh below still sets the changed flags, so Update rebuilds the
        // list.
        _SwitchLabel(enumLabelType.enumLabelType_System);
        CPlayerInviteTable.GetInstance().ClearAll();
        // Setting the timer to the full period makes the next _RefreshInviteData call send
        // requests at once instead of after 30 seconds.
        m_TimeSinceLastRefreshed = REFRESH_RATE;
        _RefreshInviteData();
    }

    void OnPageHide()
    {
        m_uiListFriends.gameObject.SetActive(false);
    }

    float m_TimeSinceLastRefreshed = 0;

    void Update()
    {

        // The timer is checked every frame, but _RefreshInviteData acts only once it reaches
        // REFRESH_RATE; at 60 fps that is about 1800 frames after the last refresh.
        m_TimeSinceLastRefreshed += Time.deltaTime;
        _RefreshInviteData();

        // Only the source shown on the active tab consumes its changed flag; the other tab's flag
        // stays set until that tab is shown.
        if (enumLabelType.enumLabelType_Friend == m_Activelabel &&
            CFriendManager.GetInstance().IfChanged())
        {
            CFriendManager.GetInstance().SetChanged(false);
            _UpdateListContent();
        }
        if (enumLabelType.enumLabelType_System == m_Activelabel &&
            CPlayerInviteTable.GetInstance().IfChanged())
        {
            CPlayerInviteTable.GetInstance().SetChanged(false);
            _UpdateListContent();
        }

        // The total spans both tabs, because one invite can mix system players and friends.
        // Example: 2 system players plus 1 friend gives 3, so the label shows 5 - 3 = 2 remaining.
        bool re = false;
        int selectedCount = CPlayerInviteTable.GetInstance().GetSelectedCount();
        selectedCount += CFriendManager.GetInstance().GetSelectedCount(enumFriendType.enumFriendType_Friend);

        if (selectedCount != m_lastSelectedCount)
        {
            m_lastSelectedCount = selectedCount;
            re = true;
        }

        if (re)
        {
            // refresh the invite remain number
            m_RemainCount.text = string.Format(CTextHelp.GetInstance().GetText("Wnd_WaittingMarriage_Wnd_Invite"), MAX_INVITE_COUNT - m_lastSelectedCount);
        }

    }

    /// <summary>
    /// Both tab buttons share this handler and are told apart by the clicked object's name; other
    /// names are ignored.
    /// </summary>
    void OnClkInviteLabel(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }

        switch (destObj.name)
        {
            case "lblSystem":
                _SwitchLabel(enumLabelType.enumLabelType_System);
                break;
            case "lblFriend":
                _SwitchLabel(enumLabelType.enumLabelType_Friend);
                break;
            default:
                break;
        }
    }

    void OnClkInvite()
    {
        int systemSelectedCount = CPlayerInviteTable.GetInstance().GetSelectedCount();
        int friendsSelectedCount = CFriendManager.GetInstance().GetSelectedCount(enumFriendType.enumFriendType_Friend);

        int selectedCount = systemSelectedCount + friendsSelectedCount;
        // An empty selection shows a hint and sends nothing.
        if (0 >= selectedCount)
        {
            CMiscHelp.ShowMessageHint("invite_selection_empty_tip", false);
            return;
        }

        // Packet layout: the command id, then a userID/name pair for each selected system player,
        // then one for each selected friend, then an optional scene marker.
        CDataArray dataSend = new CDataArray();
        dataSend.Push((int)ZaldaDor.Net.CustomClient.CustomClient_InviteRolePlayGame);

        int totalCount = CPlayerInviteTable.GetInstance().GetCount();
        for (int i = 0; i < totalCount; i++)
        {
            CFriendInfo info = CPlayerInviteTable.GetInstance().GetPlayer(i);
            if (null != info && info._IsSelected)
            {
                // Only system-suggested players have their send counter raised; once it reaches
                // Common.MAX_SEND_INVITED_TIMES, _CheckState hides them from the system tab.
                info._SendInviteTimes += 1;

                dataSend.Push(info._userID);
                dataSend.Push(info._name);
            }
        }

        totalCount = CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Friend);
        for (int i = 0; i < totalCount; i++)
        {
            CFriendInfo info = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, i);
            if (null != info && info._IsSelected)
            {
                dataSend.Push(info._userID);
                dataSend.Push(info._name);
            }
        }

        // 增加场景类型
        if (CLevelManager.GetInstance().IsLevel("waitingroom"))
        {
            // Marker pushed after the pairs: 5 for a waiting room whose RoomMainType is 5, 0 for
            // any other waiting room, 1 in the marriage level. In any other level no marker is
            // pushed.
            int roomType = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomMainType", 0);
            if (roomType == 5)
            {
                dataSend.Push(5);
            }
            else
            {
                dataSend.Push(0);
            }
        }
        else if (CLevelManager.GetInstance().IsLevel("marriage"))
        {
            dataSend.Push(1);
        }

        dataSend.Flush();

        // After sending, selections are cleared on both sources and the list is rebuilt, so every
        // row shows as unselected.
        CPlayerInviteTable.GetInstance().SetInviteUnSelectedAll();
        CFriendManager.GetInstance().SetInviteUnSelectedAll(enumFriendType.enumFriendType_Friend);
        _UpdateListContent();
    }

    bool m_bAutoState = false;
    /// <summary>
    /// Toggles between selecting and unselecting every visible row by messaging each item. Once the
    /// item limit of 5 is reached, later rows show the limit hint instead of becoming selected.
    /// </summary>
    void OnClkSelectAll()
    {
        int total = null != m_uiListFriends ? m_uiListFriends.GetCount() : 0;
        if (0 >= total)
        {
            return;
        }

        m_bAutoState = !m_bAutoState;
        string strFunc = m_bAutoState ? "OnClkSelect" : "OnClkUnSelect";

        for (int i = 0; i < total; i++)
        {
            m_uiListFriends.GetChild(i).SendMessage(strFunc, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Swaps the active and inactive sprites of the two tab labels, then rebuilds the list;
    /// choosing the current tab again does nothing.
    /// </summary>
    void _SwitchLabel(enumLabelType destType)
    {
        if (destType == m_Activelabel)
        {
            return;
        }

        m_Activelabel = destType;

        switch (destType)
        {
            case enumLabelType.enumLabelType_System:
                m_SysActive.SetActive(true);
                m_SysDisactive.SetActive(false);

                m_FriActive.SetActive(false);
                m_FriDisactive.SetActive(true);
                break;

            case enumLabelType.enumLabelType_Friend:
                m_SysActive.SetActive(false);
                m_SysDisactive.SetActive(true);

                m_FriActive.SetActive(true);
                m_FriDisactive.SetActive(false);
                break;
        }

        _UpdateListContent();
    }

    /// <summary>
    /// Rebuilds the list view from scratch for the active tab. Every row is deleted, the tab's
    /// source is filtered through _CheckState, and one uiWaitingRoomInviteItem per kept entry
    /// receives its data.
    /// </summary>
    void _UpdateListContent()
    {
        if (enumLabelType.enumLabelType_Count == m_Activelabel)
        {
            return;
        }

        m_listTemp.Clear();

        m_uiListFriends.DeleteAll();
        CFriendInfo srcLover = null;

        switch (m_Activelabel)
        {
            case enumLabelType.enumLabelType_Friend:
                {
                    int total = CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Friend);
                    for (int i = 0; i < total; i++)
                    {
                        CFriendInfo info = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, i);
                        if (null != info)
                        {
                            // In the marriage level, friends whose _isLover is 2 are left out
                            // entirely.
                            if (CLevelManager.GetInstance().IsLevel("marriage") && 2 == info._isLover)
                            {
                                continue;
                            }

                            // A qualifying lover (1 or 2) is held back and later placed first in
                            // the list. If more than one qualifies, only the last one met is kept,
                            // since each overwrites srcLover.
                            if (1 == info._isLover || 2 == info._isLover)
                            {
                                if (_CheckState(info))
                                {
                                    srcLover = info;
                                    continue;
                                }
                            }

                            if (_CheckState(info))
                            {
                                m_listTemp.Add(info);
                            }
                        }
                    }
                }
                break;
            case enumLabelType.enumLabelType_System:
                {
                    int total = CPlayerInviteTable.GetInstance().GetCount();
                    for (int i = 0; i < total; i++)
                    {
                        CFriendInfo info = CPlayerInviteTable.GetInstance().GetPlayer(i);
                        if (null != info && _CheckState(info))
                        {
                            m_listTemp.Add(info);
                        }
                    }
                }
                break;
        }

        if (null != srcLover)
        {
            m_listTemp.Insert(0, srcLover);
        }

        int listCount = m_listTemp.Count;
        // SetCount sizes the view before GetChild is called, so each index below has an item.
        m_uiListFriends.SetCount(listCount);

        CFriendInfo __info;
        for (int i = 0; i < listCount; i++)
        {
            __info = m_listTemp[i];
            m_uiListFriends.GetChild(i).GetComponent<uiWaitingRoomInviteItem>().SetRoleInfo(__info);
        }
    }

    /// <summary>
    /// Decides whether a player may be listed. Only players in the lobby qualify, and when
    /// Common.MAX_SEND_INVITED_TIMES is positive, only those invited fewer times than that. Example
    /// with a cap of 3: counts 0 to 2 pass and 3 fails; with a cap of 0 or less every in-lobby
    /// player passes.
    /// </summary>
    bool _CheckState(CFriendInfo destInfo)
    {
        if (enumOnlineState.enumOnlineState_InLobby == destInfo._OnlineState)
        {
            if (0 >= Common.MAX_SEND_INVITED_TIMES)
            {
                return true;
            }

            if (destInfo._SendInviteTimes >= Common.MAX_SEND_INVITED_TIMES)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// When the timer reaches the period, it restarts at zero, both sources are asked for fresh
    /// data, and both are marked changed, so Update rebuilds the active tab in the same frame.
    /// </summary>
    void _RefreshInviteData()
    {
        if (m_TimeSinceLastRefreshed >= REFRESH_RATE)
        {
            m_TimeSinceLastRefreshed = 0;
            CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Friend);
            CFriendManager.GetInstance().SetChanged(true);

            CPlayerInviteTable.GetInstance().RequestInviteList();
            CPlayerInviteTable.GetInstance().SetChanged(true);
        }
    }

    int m_lastSelectedCount = -1;

    // 隐藏界面
    public void OnClkHideInvite()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomInvite);
    }
}
