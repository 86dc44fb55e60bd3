/*
 * Fills one row of the team list: room number, up to three member names and, for wait-team data, a
 * full or waiting icon. Each SetData overload runs the lazy Init and stores roomId. OnJoinBtn
 * passes that roomId to uiGuildChallengeTeam.JoinTeam.
 */
using System.Collections.Generic;
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;

public class uiGuildChallengeTeamItem : MonoBehaviour {

    /// <summary>
    /// Guards Init so that the label lookup runs once, whether Start or SetData comes first.
    /// </summary>
    private bool init = false;

    private UILabel roomIdLabel;
    private UILabel name1Label;
    private UILabel name2Label;
    private UILabel name3Label;


    private UILabel[] _nameArray;

    private UISprite statusSprite;

    private int roomId;

    void Init()
    {
        if(init == false)
        {
            init = true;
            roomIdLabel = transform.FindChild("list/number").GetComponent<UILabel>();
            name1Label = transform.FindChild("list/name1").GetComponent<UILabel>();
            name2Label = transform.FindChild("list/name2").GetComponent<UILabel>();
            name3Label = transform.FindChild("list/name3").GetComponent<UILabel>();
            statusSprite = transform.FindChild("list/icon").GetComponent<UISprite>();

            _nameArray = new UILabel[3];
            _nameArray[0] = name1Label;
            _nameArray[1] = name2Label;
            _nameArray[2] = name3Label;
        }
    }

	// Use this for initialization
	void Start () 
	{
        Init();
	}

    /// <summary>
    /// roomId must be numeric, because int.Parse throws otherwise. Only the first three members are
    /// shown, and empty slots hide their label.
    /// </summary>
    public void SetData(string roomId, List<TeamMember> members, bool isFull)
    {
        Init();

        this.roomId = int.Parse(roomId);
        roomIdLabel.text = roomId;
        
        for(int i = 0; i < 3; ++i)
        {
            if(i < members.Count)
            {
                SetPlayerName(members[i], _nameArray[i]);
            }
            else
            {
                SetPlayerName(null, _nameArray[i]);
            }
        }
        
        // isFull selects the status icon: "fullICON" when true, "waittingICON" otherwise.
        if(isFull == true)
        {
            statusSprite.spriteName = "fullICON";
        }
        else
        {
            statusSprite.spriteName = "waittingICON";
        }
    }

    /// <summary>
    /// This overload doesn't touch statusSprite, so the row keeps whatever icon it showed before.
    /// </summary>
    public void SetData(CRoomMananger.RoomInfo roomInfo)
    {
        Init();
        
        roomId = roomInfo._nRoomId;
        roomIdLabel.text = roomId.ToString();
        for(int i = 0; i < 3; ++i)
        {
            if(i < roomInfo._roomDetail.arrInfo.Length)
            {
                SetPlayerName(roomInfo._roomDetail.arrInfo[i], _nameArray[i]);
            }
            else
            {
                SetPlayerName(null, _nameArray[i]);
            }
        }
    }

    /// <summary>
    /// Always shows the label and performs no empty-slot check, unlike the TeamMember overload
    /// below, which hides the label for null.
    /// </summary>
    void SetPlayerName(CRoomMananger.RoomDetail.MemberInfo memberInfo, UILabel nameLabel)
    {
        nameLabel.gameObject.SetActive(true);
        nameLabel.text = memberInfo._strNickName;
        
        if (memberInfo._nSex == 1)
        {
            nameLabel.color = Common.COLOR_MALE_PLAYER;
        }
        else
        {
            nameLabel.color = Common.COLOR_FEMALE_PLAYER;
        }
    }

    void SetPlayerName(TeamMember member, UILabel nameLabel)
    {
        if(member != null)
        {
            nameLabel.gameObject.SetActive(true);
            nameLabel.text = member.memberName;

            // Sex 1 gets the male colour; any other value gets the female colour.
            if (member.memberSex == 1)
            {
                nameLabel.color = Common.COLOR_MALE_PLAYER;
            }
            else
            {
                nameLabel.color = Common.COLOR_FEMALE_PLAYER;
            }
        }
        else
        {
            nameLabel.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}


    void OpenBossDetail()
    {
    }

    //加入队伍按钮
    void OnJoinBtn()
    {
        // roomId is the value stored by the latest SetData call.
        Debug.Log("加入" + roomId + "队伍");
        uiGuildChallengeTeam.GetInstence().JoinTeam(roomId);
    }
}
