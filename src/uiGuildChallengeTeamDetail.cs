/*
 * Fills the team room panel: a room number and up to three member slots, each a name and level row
 * whose name colour depends on sex. Three SetData overloads accept server room details, three
 * separate members or a member list. Each one parses the room id, fills the slots, then shows
 * either the leader's buttons (disband, start, remove) or a member's leave button. _nameArray and
 * _levelArray index the slots in the same order, and memberId keeps the user ids of the occupied
 * slots. Leave, delete and start act on the stored roomId.
 */
using ZaldaDor.Logic;
using ZaldaDor.DanceMode;
using UnityEngine;
using ZaldaDor;
using System.Collections.Generic;

public class uiGuildChallengeTeamDetail : MonoBehaviour
{
    private bool init = false;

    private GameObject leaveButton;
    private GameObject dissloveButton;
    private GameObject startButton;
    private GameObject remove1;
    private GameObject remove2;
    private UILabel roomIdText ;
    private UILabel memberNameLabel1;
    private UILabel memberNameLabel2;
    private UILabel memberNameLabel3;
    private UILabel memberLevelLabel1;
    private UILabel memberLevelLabel2;
    private UILabel memberLevelLabel3;

    private UILabel[] _nameArray;
    private UILabel[] _levelArray;

    /// <summary>
    /// memberId[i] is written only for occupied slots, so an emptied slot keeps the id it had
    /// before.
    /// </summary>
    private long[] memberId;

    /// <summary>
    /// Parsed with int.Parse in every SetData, so a non-numeric room string throws FormatException.
    /// </summary>
    private int roomId;

    void Init()
    {
        if (init == false)
        {
            init = true;
            roomIdText = transform.FindChild("uiRootMin/bg/RoomId").GetComponent<UILabel>();
            leaveButton = transform.FindChild("uiRootMin/leaveButton").gameObject;
            dissloveButton = transform.FindChild("uiRootMin/dissloveButton").gameObject;
            startButton = transform.FindChild("uiRootMin/startButton").gameObject;
            remove1 = transform.FindChild("uiRootMin/list 1/removeButton").gameObject;
            remove2 = transform.FindChild("uiRootMin/list 2/removeButton").gameObject;

            memberNameLabel1 = transform.FindChild("uiRootMin/list/Label_name").GetComponent<UILabel>();
            memberNameLabel2 = transform.FindChild("uiRootMin/list 1/Label_name").GetComponent<UILabel>();
            memberNameLabel3 = transform.FindChild("uiRootMin/list 2/Label_name").GetComponent<UILabel>();
            memberLevelLabel1 = transform.FindChild("uiRootMin/list/Label_ranking").GetComponent<UILabel>();
            memberLevelLabel2 = transform.FindChild("uiRootMin/list 1/Label_ranking").GetComponent<UILabel>();
            memberLevelLabel3 = transform.FindChild("uiRootMin/list 2/Label_ranking").GetComponent<UILabel>();

            _nameArray = new UILabel[3];
            _nameArray[0] = memberNameLabel1;
            _nameArray[1] = memberNameLabel2;
            _nameArray[2] = memberNameLabel3;
            _levelArray = new UILabel[3];
            _levelArray[0] = memberLevelLabel1;
            _levelArray[1] = memberLevelLabel2;
            _levelArray[2] = memberLevelLabel3;

            memberId = new long[3];
        }
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void SetData(string roomId, CRoomMananger.RoomDetail roomDetail)
    {
        Init();

        roomIdText.text = roomId;
        this.roomId = int.Parse(roomId);
        // Only the first three entries of arrInfo are shown; any further entries are ignored.
        for(int i = 0; i < 3; ++i)
        {
            if(i < roomDetail.arrInfo.Length)
            {
                SetMemberValue(roomDetail.arrInfo[i], _nameArray[i], _levelArray[i]);
                memberId[i] = roomDetail.arrInfo[i]._nUserId;
            }
            else
            {
                SetMemberValue(null, _nameArray[i], _levelArray[i]);
            }
        }

        // Leadership here is decided by comparing the room owner id with the main role's user id.
        // The other overloads use CGuildChallengeTeamManager's isLeader instead. Only slots two
        // and three have remove buttons.
        if(roomDetail.nOwnerId == IHelp.GetMainRole().GetUserId())//is leader
        {
			dissloveButton.SetActive(true);
			startButton.SetActive(true);
			leaveButton.SetActive(false);
			remove1.SetActive(true);
			remove2.SetActive(true);
        }
        else
        {
			dissloveButton.SetActive(false);
			startButton.SetActive(false);
			leaveButton.SetActive(true);
			remove1.SetActive(false);
			remove2.SetActive(false);
			Debug.Log(remove1.activeInHierarchy);
		}
    }

    /// <summary>
    /// Unlike the other overloads, this one doesn't update memberId.
    /// </summary>
    public void SetData(string roomId, TeamMember member1, TeamMember member2, TeamMember member3, bool isFull)
    {
        Init();

        roomIdText.text = roomId;
        this.roomId = int.Parse(roomId);
        SetMemberValue(member1, memberNameLabel1, memberLevelLabel1);
        SetMemberValue(member2, memberNameLabel2, memberLevelLabel2);
        SetMemberValue(member3, memberNameLabel3, memberLevelLabel3);

        if (CGuildChallengeTeamManager.GetInstance().my.isLeader == true)
        {
			dissloveButton.SetActive(true);
			startButton.SetActive(true);
			leaveButton.SetActive(false);
			remove1.SetActive(true);
			remove2.SetActive(true);
        }
        else
        {
			dissloveButton.SetActive(false);
			startButton.SetActive(false);
			leaveButton.SetActive(true);
			remove1.SetActive(false);
			remove2.SetActive(false);
			Debug.Log(remove1.activeInHierarchy);
		}
    }

    public void SetData(string roomId, List<TeamMember> members, bool isFull)
    {
        Init();

        roomIdText.text = roomId;
        this.roomId = int.Parse(roomId);
        // Members past the third are ignored; slots without a member get null.
        for (int i = 0; i < 3; i++)
        {
            if (i < members.Count)
            {
                SetMemberValue(members[i], _nameArray[i], _levelArray[i]);
                memberId[i] = members[i].memberId;
            }
            else
            {
                SetMemberValue(null, _nameArray[i], _levelArray[i]);
            }
        }

        if (CGuildChallengeTeamManager.GetInstance().my.isLeader == true)
        {
            dissloveButton.SetActive(true);
            startButton.SetActive(true);
            leaveButton.SetActive(false);
            remove1.SetActive(true);
            remove2.SetActive(true);
        }
        else
        {
            dissloveButton.SetActive(false);
            startButton.SetActive(false);
            leaveButton.SetActive(true);
            remove1.SetActive(false);
            remove2.SetActive(false);
            Debug.Log(remove1.activeInHierarchy);

        }
    }

    void SetMemberValue(TeamMember member, UILabel nameLabel, UILabel levelLabel)
    {
        if (member != null)
        {
            // The label's parent is the whole slot row, so it is shown or hidden as one unit.
            nameLabel.transform.parent.gameObject.SetActive(true);
            nameLabel.text = member.memberName;

            // Sex 1 gets the male colour; any other value gets the female colour.
            if (member.memberSex == 1)
            {
                nameLabel.color = Common.COLOR_MALE_PLAYER;
            }else
            {
                nameLabel.color = Common.COLOR_FEMALE_PLAYER;
            }

            levelLabel.text = member.memberLevel + "";
        }
        else
        {
            nameLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A _nUserId of 0 marks an empty slot and hides its row. The level label shows _nVipLv.
    /// </summary>
    void SetMemberValue(CRoomMananger.RoomDetail.MemberInfo member, UILabel nameLabel, UILabel levelLabel)
    {
        if(member._nUserId != 0)
        {
            nameLabel.transform.parent.gameObject.SetActive(true);
            nameLabel.text = member._strNickName;
            
            if (member._nSex == 1)
            {
                nameLabel.color = Common.COLOR_MALE_PLAYER;
            }
            else
            {
                nameLabel.color = Common.COLOR_FEMALE_PLAYER;
            }
            
            levelLabel.text = member._nVipLv.ToString();
        }
        else
        {
            nameLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnClkLeave()
    {
        // Routed through uiGuildChallengeTeam, whose LeaveTeam also closes this panel.
        uiGuildChallengeTeam.GetInstence().LeaveTeam(roomId);
    }

    void OnClkDelete()
    {
        CGuildChallengeTeamManager.GetInstance().DeleteTeam(roomId);
        // Closes at once after the disband request, without waiting for a reply.
        Close();
    }

    void Remove1()
    {
    }

    void Remove2()
    {
    }

    void StartGame()
    {
        // Sends random music and a random scene, sets the local play and key modes, and only then
        // calls RequestChangeDanceMode and StartDance.
        WaitingRoomHelper.SendRandomDanceMusic();

        WaitingRoomHelper.SendRandomDanceScene();

        CDanceModeManager.LocalPlayMode = ENUM_PLAY_MODE.PLAY_MODE_BATTLE;

        CDanceModeManager.LocalKeyMode = ENUM_KEY_MODE.KEY_MODE_PAOPAO;

        WaitingRoomHelper.RequestChangeDanceMode();

        WaitingRoomHelper.StartDance();
    }
}
