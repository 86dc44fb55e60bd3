/*
 * Fills a room-detail popup from a CRoomMananger.RoomDetail and acts on the player's choice. Init
 * stores the room id and password flag. It then routes name, number and members either to the
 * ordinary layout (left and right roots, four player slots) or, when the main type is 5, to the
 * chat-room layout with ten slots. OnConfirm hides the popup and either opens the sibling password
 * check with the stored id or joins directly. OnCancel hides the popup and shows avatars again.
 * OnPageInit must run before Init, since the setters use the references it finds.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiRoomDetail : MonoBehaviour
{
	/// <summary>
	/// Main type that switches Init and SetMembersInfo to the chat-room layout.
	/// </summary>
	const int ROOM_MAIN_TYPE_CHATROOM = 5;	// 聊天室

	UILabel	m_uiRoomType;
	UILabel m_uiRoomName; //	房间名
	UILabel m_uiRoomNumber; //	房间ID

	UILabel m_uiRoomState;	//房间状态

	UILabel m_uiMusicName; //	歌曲
	UILabel m_uiRoomSceneName;	//舞台
	UILabel	m_uiMemberCount;	//房间人数

	/// <summary>
	/// Four player slots for ordinary rooms, filled in OnPageInit; the member counter's fixed "/4"
	/// matches this length.
	/// </summary>
	Transform[]	m_uiMembersInfo = null;	//房间成员
	
	Transform commonRootLeft;
	Transform commonRootRight;

	Transform chatRoot;
	Transform[]	m_uiChatRoomMembersInfo = null;
	UILabel m_uiChatRoomName;
	UILabel m_uiChatRoomNumber;

	uiPassWordCheck	m_uiPwdInput = null;
	/// <summary>
	/// Saved by Init and read by OnConfirm, so a confirm acts on the room most recently shown.
	/// </summary>
	bool		m_bNeedPwd = false;
	int			m_nRoomId = 0;

	bool isPageInit = false;

	public void OnPageInit()
	{
		if (!isPageInit) 
		{
			isPageInit = true;

			m_uiRoomType = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/left/left1/type");
			m_uiRoomName = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/left/left3/name");
			m_uiRoomNumber = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/left/left2/roomId");

			m_uiRoomState = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/left/left4/state");

			m_uiMusicName = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/left/left5/songname");
			m_uiMemberCount = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/right/name_woman");//右侧下面的房间人数

			m_uiRoomSceneName = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/left/left6/songname");

			m_uiMembersInfo = new Transform[4];
			m_uiMembersInfo[0] = this.transform.Find("uiRootMin/roomDetail/right/player1");
			m_uiMembersInfo[1] = this.transform.Find("uiRootMin/roomDetail/right/player2");
			m_uiMembersInfo[2] = this.transform.Find("uiRootMin/roomDetail/right/player3");
			m_uiMembersInfo[3] = this.transform.Find("uiRootMin/roomDetail/right/player4");
			// The password panel is looked up as a sibling under the same parent, not as a child
			// of this panel.
			m_uiPwdInput = transform.parent.Find("uiPasswordCheck").GetComponent<uiPassWordCheck>();

			commonRootLeft = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/roomDetail/left");
			commonRootRight = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/roomDetail/right");

			chatRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/roomDetail/chatRoomRoot");
			// Ten slots for chat-room members; when more than ten members are listed, only the
			// first ten are shown.
			m_uiChatRoomMembersInfo = new Transform[10];
			m_uiChatRoomMembersInfo[0] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player1");
			m_uiChatRoomMembersInfo[1] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player2");
			m_uiChatRoomMembersInfo[2] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player3");
			m_uiChatRoomMembersInfo[3] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player4");
			m_uiChatRoomMembersInfo[4] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player5");
			m_uiChatRoomMembersInfo[5] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player6");
			m_uiChatRoomMembersInfo[6] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player7");
			m_uiChatRoomMembersInfo[7] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player8");
			m_uiChatRoomMembersInfo[8] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player9");
			m_uiChatRoomMembersInfo[9] = this.transform.Find("uiRootMin/roomDetail/chatRoomRoot/playerList/player10");
			
			m_uiChatRoomName = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/chatRoomRoot/roomName/songname");
			m_uiChatRoomNumber = CMiscHelp.GetChildComponent<UILabel>(this.transform, "uiRootMin/roomDetail/chatRoomRoot/roomNum/songname");
		}
	}
	
	void OnCancel()
	{
		gameObject.SetActive(false);
		CMiscHelp.SetAvatarVisible(true);
	}
	
	void OnConfirm()
	{
		this.gameObject.SetActive(false);
		if (m_bNeedPwd)
		{
			// A password room opens the check panel with the stored id instead of joining here.
			m_uiPwdInput.gameObject.SetActive(true);
			m_uiPwdInput.Init(m_nRoomId);
		}
		else
			CRoomMananger.GetInstance().JoinRoom(m_nRoomId);

		// Runs in both branches, so the popup closes and avatars are shown again whichever path is
		// taken.
		OnCancel();
	}

	// 填充房间详细面板信息
	public void Init(CRoomMananger.RoomDetail detail)
	{
		m_bNeedPwd = detail.bNeedPwd;
		m_nRoomId = detail.nRoomId;

		// Only 0 (common) or 2 (locked) is passed, chosen by the password flag.
		SetRoomType(detail.bNeedPwd ? 2 : 0);
    
		// For chat rooms, the name and number go to the chat labels, and the ordinary labels keep
		// whatever they showed before.
		if (ROOM_MAIN_TYPE_CHATROOM != detail.nRoomMainType)
		{
			SetRoomName(detail.strRoomName);
			SetRoomNumber(detail.nRoomId);
		}
		else	// 聊天室显示聊天室名称和编号
		{
			SetChatRoomName(detail.strRoomName);
			SetChatRoomNumber(detail.nRoomId);
		}

		SetRoomState(detail.nRoomState);
		SetRoomSceneName(detail.nRoomSceneID);
		WaitingRoomHelper.SetMusicInfo(m_uiMusicName, detail.nRandomRange, detail.nMusicId, detail.nMusicLevel, (ZaldaDor.DanceMode.ENUM_KEY_MODE)detail.nKeyMode);
		SetMembersInfo(detail.arrInfo, detail);
	}
	
	//设置房间类型<<普通，VIP，有密码>>
	void SetRoomType(int type)
	{
		// Maps 0 to common, 1 to VIP and 2 to locked, each with a text and a colour. Colours are
		// 0–255 channel values divided by 255, so 138/255 ≈ 0.54. Any other value empties the text
		// but keeps the previous colour.
		if(0 == type)//普通模式
		{
			m_uiRoomType.text = CTextHelp.GetInstance().GetText("Room_Common");
			m_uiRoomType.color = new Color(
				(float)138.0/255, 
				(float)138.0/255, 
				(float)253.0/255, 
				(float)255.0/255);
		}
		else if(1 == type)//VIP模式
		{
			m_uiRoomType.text = CTextHelp.GetInstance().GetText("Room_VIP");
			m_uiRoomType.color = new Color(
				(float)255.0/255, 
				(float)216.0/255, 
				(float)0.0/255, 
				(float)255.0/255);
		}
		else if(2 == type)//有密码
		{
			m_uiRoomType.text = CTextHelp.GetInstance().GetText("Room_Locked");
			m_uiRoomType.color = new Color(
				(float)255.0/255, 
				(float)0.0/255, 
				(float)150.0/255, 
				(float)255.0/255);
		}
		else
			m_uiRoomType.text = "";
	}
	
	//设置房间名
	void SetRoomName(string name)
	{
		if (null != m_uiRoomName)
			m_uiRoomName.text = string.IsNullOrEmpty(name) ? CTextHelp.GetInstance().GetText("Room_Default_Name") : name;
	}

	// 设置聊天室名
	void SetChatRoomName(string name)
	{
		if (null != m_uiChatRoomName)
			m_uiChatRoomName.text = string.IsNullOrEmpty(name) ? CTextHelp.GetInstance().GetText("ChatRoom_Default_Name") : name;
	}

	// 设置聊天室ID
	void SetChatRoomNumber(int number)
	{
		// Uses the same five-digit padding as SetRoomNumber.
		if (null != m_uiChatRoomNumber)
			m_uiChatRoomNumber.text = string.Format("{0:D5}", number);
	}

	//设置房间编号
	void SetRoomNumber(int number)
	{
		// D5 pads to at least five digits: 42 shows "00042", while 123456 keeps all six.
		if (null != m_uiRoomNumber)
			m_uiRoomNumber.text = string.Format("{0:D5}", number);
	}
	
	//设置舞台信息
	void SetRoomSceneName(int sceneID)
	{
		if (null != m_uiRoomSceneName)
		{
			// A zero or negative scene id clears the stage label instead of looking up a name.
			if (0 < sceneID)
				m_uiRoomSceneName.text = DanceSceneManager.GetInstance().GetSceneNameByID(sceneID);
			else
				m_uiRoomSceneName.text = "";
		}
	}
	
	//设置房间状态
	void SetRoomState(enumRoomState state)
	{
		// Dancing and Buzy share the dancing text. Any other unlisted state clears the text and
		// keeps the previous colour.
		if (enumRoomState.Waiting == state)
		{
			m_uiRoomState.text = CTextHelp.GetInstance().GetText("Room_Waiting");
			m_uiRoomState.color = new Color(204.0f / 255, 1.0f, 0.0f / 255);
		}
		else if ((enumRoomState.Dancing == state) || (enumRoomState.Buzy == state))
		{
			m_uiRoomState.text = CTextHelp.GetInstance().GetText("Room_Dancing");
			m_uiRoomState.color = new Color(255.0f / 255, 0, 150.0f / 255);
		}
		else if(enumRoomState.Full == state)
		{
			m_uiRoomState.text = CTextHelp.GetInstance().GetText("Room_Full");
			m_uiRoomState.color = new Color(255.0f / 255, 114.0f / 255, 0.0f / 255);
		}
		else
			m_uiRoomState.text = "";
	}
	
	//设置房间成员信息
	void SetMembersInfo(CRoomMananger.RoomDetail.MemberInfo[] membersInfo, CRoomMananger.RoomDetail roomDetail)
	{
		// An ordinary room shows the left and right roots, hides the chat root and fills four
		// slots.
		if (roomDetail.nRoomMainType != ROOM_MAIN_TYPE_CHATROOM)
		{
			CMiscHelp.SetActive(commonRootLeft, true);
			CMiscHelp.SetActive(commonRootRight, true);
			CMiscHelp.SetActive(chatRoot, false);

			int membersInGame = 0;
			// Slot i is filled from membersInfo[i] and hidden when the array is null or too short.
			// For example, three members fill slots 0–2, hide slot 3 and make the counter read
			// "3/4". Members past index 3 are not shown.
			for (int i = 0; i < m_uiMembersInfo.Length; ++i)
			{
				if(null == membersInfo || i >= membersInfo.Length)
					m_uiMembersInfo[i].gameObject.SetActive(false);
				else
				{
					membersInGame++; // 当前有效成员数加1

					m_uiMembersInfo[i].gameObject.SetActive(true);
					m_uiMembersInfo[i].Find("lv").gameObject.GetComponent<UILabel>().text = membersInfo[i]._nLv.ToString();
					m_uiMembersInfo[i].Find("name").gameObject.GetComponent<UILabel>().text = membersInfo[i]._strNickName;
					m_uiMembersInfo[i].Find("name").gameObject.GetComponent<UILabel>().color = CMiscHelp.GetRoleNameColor(membersInfo[i]._nMemberLv, membersInfo[i]._nUserId, membersInfo[i]._nSex);


					// VIP
					Transform vip = m_uiMembersInfo[i].Find("vip");
					if (null != vip)
					{
						// The VIP icon is shown only when CVipManager accepts the member's VIP
						// level; a slot without a "vip" child skips this step.
						bool bVisible = CVipManager.GetInstance().IsValid(membersInfo[i]._nVipLv);
						vip.gameObject.SetActive(bVisible);
						if (bVisible)
						{
							vip.gameObject.SetActive(true);

							CVipManager.SetVipLevel(vip.GetComponent<UISprite>(), membersInfo[i]._nVipLv);
						}
					}

					Transform homeowners = m_uiMembersInfo[i].Find("homeowners");
					// The homeowners marker is shown only on the member whose id equals the room's
					// master id.
					if (membersInfo[i]._nUserId == roomDetail.nMasterId)
					{
						homeowners.gameObject.SetActive(true);
					}
					else
					{
						homeowners.gameObject.SetActive(false);
					}
				}
			}

			// A null list hides the counter, while an empty array still shows it, as "0/4".
			if(null == membersInfo) //房间成员不存在
			{
				m_uiMemberCount.gameObject.SetActive(false);
			}
			else
			{
				m_uiMemberCount.gameObject.SetActive(true);
				m_uiMemberCount.text = membersInGame.ToString () + "/4";
			}
		}
		else	// 聊天室
		{
			CMiscHelp.SetActive(commonRootLeft, false);
			CMiscHelp.SetActive(commonRootRight, false);
			CMiscHelp.SetActive(chatRoot, true);

			int membersInChatRoom = 0;
			// Fills the ten chat slots the same way; no member counter is shown or updated for
			// chat rooms.
			for (int i = 0; i < m_uiChatRoomMembersInfo.Length; ++i)
			{
				if(null == membersInfo || i >= membersInfo.Length)
					m_uiChatRoomMembersInfo[i].gameObject.SetActive(false);
				else
				{
					membersInChatRoom++; // 当前有效成员数加1
					
					m_uiChatRoomMembersInfo[i].gameObject.SetActive(true);
					m_uiChatRoomMembersInfo[i].Find("lv").gameObject.GetComponent<UILabel>().text = membersInfo[i]._nLv.ToString();
					m_uiChatRoomMembersInfo[i].Find("name").gameObject.GetComponent<UILabel>().text = membersInfo[i]._strNickName;
					m_uiChatRoomMembersInfo[i].Find("name").gameObject.GetComponent<UILabel>().color = CMiscHelp.GetRoleNameColor(membersInfo[i]._nMemberLv, membersInfo[i]._nUserId, membersInfo[i]._nSex);
					
					// VIP
					Transform vip = m_uiChatRoomMembersInfo[i].Find("vip");
					if (null != vip)
					{
						bool bVisible = CVipManager.GetInstance().IsValid(membersInfo[i]._nVipLv);
						vip.gameObject.SetActive(bVisible);
						if (bVisible)
						{
							vip.gameObject.SetActive(true);
							CVipManager.SetVipLevel(vip.GetComponent<UISprite>(), membersInfo[i]._nVipLv);
						}
					}
					
					Transform leader = m_uiChatRoomMembersInfo[i].Find("homeowners");
					if (membersInfo[i]._nUserId == roomDetail.nMasterId)
						leader.gameObject.SetActive(true);
					else
						leader.gameObject.SetActive(false);
				}
			}
		}
	}
}
