/*
 * Shows the list of guild challenge teams and forwards create, join and leave requests to
 * CGuildChallengeTeamManager. Awake publishes the instance for GetInstence, OnPageInit sets up the
 * vertical list view, and Start registers the page as the camera's return object and finds the
 * detail panel. Update polls CRoomMananger's refresh flag and rebuilds the rows from room infos.
 * RefreshData rebuilds them from wait-team data instead.
 */
using System.Collections.Generic;
using System;
using ZaldaDor.Framework.Task;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;

public class uiGuildChallengeTeam : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; GetInstence returns null until some instance has woken.
    /// </summary>
    public static uiGuildChallengeTeam _uiGuildChallengeTeam;

    private DMListView teamView;
    
    private uiGuildChallengeTeamDetail teamDetail;

    void Awake()
    {
        _uiGuildChallengeTeam = this;

    }

    public void OnPageInit()
    {

        teamView = transform.Find("Pannel/PanelList").gameObject.GetComponent<DMListView>();
        teamView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }

    public static uiGuildChallengeTeam GetInstence()
    {
        return _uiGuildChallengeTeam;
    }

    // Use this for initialization
    void Start()
    {
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            cam.transform.SendMessage("SetWatchReturnObj", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        // The detail panel is found only here, so LeaveTeam or ShowTeamDetail called before Start
        // would use a null teamDetail.
        teamDetail = transform.FindChild("Pannel/PanelDetail/teamRoom").GetComponent<uiGuildChallengeTeamDetail>();

    }

    void OnClkReturn()
    {
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            cam.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_GuildChallenge);
    }

    public void DeleteTeamBack()
    {
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            cam.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClkRefresh()
    {
        Debug.Log("刷新");
    }

    void OnClkCreateTeam()
    {
        Debug.Log("创建队伍");
        
        CGuildChallengeTeamManager.GetInstance().RequestCreateTeam();
    }

    public void JoinTeam(int teamId)
    {
        Debug.Log("加入");
        // A false result from JoinWaitTeam is reported to the player as a full-team hint.
        bool result = CGuildChallengeTeamManager.GetInstance().JoinWaitTeam(teamId);
        if(result == false)
        {
            CMsgManager.GetInstance().PushHint("队伍成员已满", true);
        }
    }

    void Update()
    {
        if(CRoomMananger.GetInstance().IsNeedRefreshChallengeRoomList == true)
        {
            // The flag is cleared before the rebuild, so each time it is raised the list is
            // rebuilt once. teamView must already be set by OnPageInit.
            CRoomMananger.GetInstance().IsNeedRefreshChallengeRoomList = false;
            List<CRoomMananger.RoomInfo> roomInfoList = CRoomMananger.GetInstance().GetRoomInfoList();
            // SetCount runs first so that GetChild(i) exists for every room index in the loop
            // below.
            teamView.SetCount(roomInfoList.Count);
        
            for(int i = 0; i < roomInfoList.Count; ++i)
            {
                teamView.GetChild(i).GetComponent<uiGuildChallengeTeamItem>().SetData(roomInfoList[i]);
            }
        
            CRoomMananger.RoomDetail roomDetail = CRoomMananger.GetInstance().GetSearchResult();
            if(roomDetail != null)
            {
                // The detail request uses the main role's "RoomId" network property (default 0),
                // not the search result itself.
                CGuildChallengeTeamManager.GetInstance().RequestTeamDetail(IHelp.GetMainRole().GetNetProperty().GetInt("RoomId", 0));
                Debug.Log("队伍详情");
            }
        }
    }

    public void LeaveTeam(int teamId)
    {
        Debug.Log("离开");
        CGuildChallengeTeamManager.GetInstance().LeaveWaitTeam(teamId);
        // The detail panel closes straight after the leave request, without waiting for a reply.
        teamDetail.Close();
    }

    void OnClkFastJoin()
    {
        Debug.Log("快速加入");
    }

    public void RefreshData()
    {
        List<WaitTeamData> datas = CGuildChallengeTeamManager.GetInstance().GetWaitTeamData();

        teamView.SetCount(datas.Count);

        for (int i = 0; i < datas.Count; ++i)
        {
            teamView.GetChild(i).GetComponent<uiGuildChallengeTeamItem>().SetData(datas[i].teamId.ToString(), datas[i].teamMemberList, datas[i].isFull);
        }
    }

    internal void ShowTeamDetail(CRoomMananger.RoomInfo waitTeamData)
    {
        // The panel is activated before SetData; SetData runs the lazy Init itself, so it works
        // even if Start hasn't run.
        teamDetail.Open();
        teamDetail.SetData(waitTeamData._nRoomId.ToString(), waitTeamData._roomDetail);
    }
}
