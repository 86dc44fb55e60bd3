/*
 * One cell of a pooled room list. It shows either a dance room under root or a chat room under
 * ChatRoomRoot, depending on the room manager's current main type. The pool calls SetIndex, and
 * Update keeps calling Init until room info exists at that index; Reset forces a redraw. Init
 * copies the info into seat icons, number, name, state, song level, lock and top icons. The press
 * and release handlers tell a tap apart from a drag or long press, and a tap asks the manager to
 * search this room.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;

public class uiRoomCell : MonoBehaviour
{
	#region widgets
	//点歌房间
	Transform m_uiRoot;
	/// <summary>
	/// Four seat slots for dance rooms; chat rooms use m_uiChatRoomState instead.
	/// </summary>
	Transform[] m_uiMemberState;
	Transform m_uiLock;
	Transform m_uiSongLv;
	Transform m_uiRoomState;
	Transform m_uiTop;
	UILabel m_uiRoomName;
	ImageNumberSet m_uiRoomNumber;
	Transform m_uiChatLock;
	Transform m_uiChatTop;
	UILabel m_uiRoomModel;

	int m_roomIdx;
	int m_roomID;
	bool m_bReady;

	//聊天房间
	Transform m_uiChatRoot;
	Transform[] m_uiChatRoomState;
	UILabel m_uiChatRoomName;
	ImageNumberSet m_uiChatRoomNumber;
	#endregion
	/// <summary>
	/// Largest vertical pointer distance from the press point during the current press, grown in
	/// Update while m_bPressed is set.
	/// </summary>
	float m_fMaxOffsetY;
	Vector3 m_vPressPos;
	/// <summary>
	/// Press time in Time.timeSinceLevelLoad seconds, compared on release.
	/// </summary>
	double m_dPressTime;
	bool m_bPressed;




	#region unity entry
	private bool isPageInit = false;
	public void OnPageInit() 
	{
		if (!isPageInit)
		{
			isPageInit = true;
			m_uiRoot = transform.Find("root");
			m_uiChatRoot = transform.Find("ChatRoomRoot");

			m_uiMemberState = new Transform[4];	//hard code: 4
			m_uiMemberState[0] = transform.Find("root/location1");
			m_uiMemberState[1] = transform.Find("root/location2");
			m_uiMemberState[2] = transform.Find("root/location3");
			m_uiMemberState[3] = transform.Find("root/location4");

			// The chat seat count comes from config key RoomPlayerFullNum, default 10. Slots are
			// found at ChatRoomRoot/location0 upward, zero-based, unlike the dance slots location1
			// to location4.
			m_uiChatRoomState = new Transform[CMiscConfig.GetInstance().GetInt("RoomPlayerFullNum", 10)];	//hard code: 10
			for (int i = 0; i < m_uiChatRoomState.Length; ++i)
			{
				m_uiChatRoomState[i] = transform.Find("ChatRoomRoot/location" + i);
			}
			m_uiLock = transform.Find("root/lock");
			m_uiSongLv = transform.Find("root/songLV");
			m_uiRoomState = transform.Find("root/state");
			m_uiTop = transform.Find("root/top");

			m_uiRoomName = transform.Find("root/roomName").GetComponent<UILabel>();
			m_uiRoomNumber = transform.Find("root/roomNumber").GetComponent<ImageNumberSet>();

			// The name and number setters check these chat widgets for null before writing.
			m_uiChatRoomName = CMiscHelp.GetChildComponent<UILabel>(transform, "ChatRoomRoot/roomName");
			m_uiChatRoomNumber = CMiscHelp.GetChildComponent<ImageNumberSet>(transform, "ChatRoomRoot/roomNumber");
			m_uiChatLock = CMiscHelp.GetChildComponent<Transform>(transform, "ChatRoomRoot/lock");
			m_uiChatTop = CMiscHelp.GetChildComponent<Transform>(transform, "ChatRoomRoot/top");

			m_uiRoomModel = transform.Find("root/roomModel").GetComponent<UILabel>();
		}
	}

	//dynamic pool interface
	public void SetIndex(int index)
	{
		// m_bReady is not cleared here, so an already drawn cell keeps its old content until Reset
		// runs or Update calls Init again.
		m_roomIdx = index;
		m_roomID = - 1;
		CRoomMananger.RoomInfo info = CRoomMananger.GetInstance().GetRoomInfo(m_roomIdx);
		if (info != null)
		{
			m_roomID = info._nRoomId;
		}
	}

	private bool Init(int roomIndex)
	{
		CRoomMananger.RoomInfo info = CRoomMananger.GetInstance().GetRoomInfo(roomIndex);
		// With no info, both roots are hidden and false is returned, so Update retries on later
		// frames.
		if (info == null)
		{
			m_roomID = -1;
			m_uiRoot.gameObject.SetActive(false);
			CMiscHelp.SetActive(m_uiChatRoot, false);
			return false;
		}
		m_roomID = info._nRoomId;
		m_uiRoot.gameObject.SetActive(true);
		SetMembersState(info._memberInfo);
		SetRoomNumber(info._nRoomId);
		SetRoomName(info._strRoomName);
		SetRoomState(info._nRoomState);
		SetSongLv(info._nSongLv);
		SetLock(info._bIsLocked);
		// The top icon shows only while the top card has time left.
		SetTopIcon(info._topCardLeftTime > 0);
		// Dance rooms show root and a mode label built from key mode and play mode. Chat rooms
		// show the chat root and blank that label.
		if (CRoomMananger.GetInstance().CurRoomMainType != CRoomMananger.RoomMainType.RoomType_ChatRoom)
		{
			CMiscHelp.SetActive(m_uiChatRoot, false);
			CMiscHelp.SetActive(m_uiRoot, true);
			SetDanceModeDesc(CDanceModeManager.MakeDanceMode(info._nKeyMode, info._nPlayMode));
		}
		else
		{
			CMiscHelp.SetActive(m_uiChatRoot, true);
			CMiscHelp.SetActive(m_uiRoot, false);
			if (null != m_uiRoomModel)
				m_uiRoomModel.text = string.Empty;
		}
		return true;
	}

	void Awake()
	{
		m_fMaxOffsetY = 0;
		m_bPressed = false;
		m_bReady = false;
		m_vPressPos = Vector3.zero;
		m_dPressTime = 0;
	}

	void Update()
	{
		if (m_bPressed)
		{
			// Only vertical drift counts, so a horizontal scroll alone still reads as a tap.
			m_fMaxOffsetY = Mathf.Max(m_fMaxOffsetY, Mathf.Abs(Input.mousePosition.y - m_vPressPos.y));
		}

		if (!m_bReady)
		{
			// Init is retried every frame until room info is found.
			m_bReady = Init(m_roomIdx);
		}
	}

	public void Reset()
	{
		m_bReady = false;
		Init(m_roomIdx);
	}
	#endregion




	#region logic
	void SetRoomName(string name)
	{
		// An empty name is replaced by the localized default.
		if (name == string.Empty)
		{
			name = CTextHelp.GetInstance().GetText("Room_Default_Name");
		}
		m_uiRoomName.text = name;
		if (null != m_uiChatRoomName)
			m_uiChatRoomName.text = name;
	}

	void SetRoomNumber(int number)
	{
		// D5 pads to five digits, so 42 becomes "00042"; longer numbers print in full.
		m_uiRoomNumber.SetNumber(string.Format("{0:D5}", number));
		if (null != m_uiChatRoomNumber)
			m_uiChatRoomNumber.SetNumber(string.Format("{0:D5}", number));
	}

	void SetRoomState(enumRoomState state)
	{
		if (CRoomMananger.GetInstance().CurRoomMainType == CRoomMananger.RoomMainType.RoomType_ChatRoom)
		{
			CMiscHelp.SetActive(m_uiRoomState, false);
			return;
		}
		CMiscHelp.SetActive(m_uiRoomState, true);
		m_uiRoomState.Find("waiting").gameObject.SetActive(state == enumRoomState.Waiting);
		// Dancing and Buzy share the "ingame" icon. States other than these, Waiting and Full hide
		// all three icons.
		m_uiRoomState.Find("ingame").gameObject.SetActive(state == enumRoomState.Dancing || state == enumRoomState.Buzy);
		m_uiRoomState.Find("full").gameObject.SetActive(state == enumRoomState.Full);
	}

	void SetMembersState(int[] stateArr)
	{
		if (CRoomMananger.GetInstance().CurRoomMainType == CRoomMananger.RoomMainType.RoomType_ChatRoom)
		{
			//hard code here: 10
			for (int i = 0; i < m_uiChatRoomState.Length; ++i)
			{
				var man = CMiscHelp.GetChildComponent<Transform>(m_uiChatRoomState[i], "man");
				var female = CMiscHelp.GetChildComponent<Transform>(m_uiChatRoomState[i], "female");
				var empty = CMiscHelp.GetChildComponent<Transform>(m_uiChatRoomState[i], "empty");
			}
			var state = 0;
			// State codes are 0 man, 1 female and 2 empty. Seats past the end of stateArr, or
			// every seat if it is null, show empty: 3 entries across 10 seats leave seats 3 to 9
			// empty.
			for (int i = 0; i < m_uiChatRoomState.Length; ++i)
			{
				if (null == stateArr || i >= stateArr.Length)
					state = 2;	//hard code 2 present empty
				else
					state = stateArr[i];
				m_uiChatRoomState[i].Find("man").gameObject.SetActive(state == 0);
				m_uiChatRoomState[i].Find("female").gameObject.SetActive(state == 1);
				m_uiChatRoomState[i].Find("empty").gameObject.SetActive(state == 2);
			}
			return;
		}

		int st = 0;
		for (int i = 0; i < m_uiMemberState.Length; ++i)
		{
			if (stateArr == null || i >= stateArr.Length)
			{
				st = 2;	//hard code here, 2 present empty
			}
			else
			{
				st = stateArr[i];
			}
			m_uiMemberState[i].Find("man").gameObject.SetActive(st == 0);
			m_uiMemberState[i].Find("female").gameObject.SetActive(st == 1);
			m_uiMemberState[i].Find("empty").gameObject.SetActive(st == 2);
		}
	}

	void SetSongLv(int lv)
	{
		// Levels 1 to 9 light up to lv: lv 3 lights lv1 to lv3, 0 or less lights none, and above 9
		// lights all.
		for (int i = 1; i <= 9; ++i)	//hard code
		{
			m_uiSongLv.Find("lv" + i).gameObject.SetActive(i <= lv);
		}
	}

	void SetLock(bool bIsLock)
	{
		CMiscHelp.SetActive(m_uiLock, bIsLock);
		CMiscHelp.SetActive(m_uiChatLock, bIsLock);
	}

	void SetTopIcon(bool isTop)
	{
		CMiscHelp.SetActive(m_uiTop, isTop);
		CMiscHelp.SetActive(m_uiChatTop, isTop);
	}

	void SetDanceModeDesc(int mode)
	{
		m_uiRoomModel.text = CTextHelp.GetInstance().GetText("Room_Dance_Mode_"+mode);
	}
	#endregion




	#region uilogic event
	void OnRoomDetail()
	{
		// -1 means no room info was found, so there is nothing to search.
		if (-1 == m_roomID)
		{
			return;
		}
		CRoomMananger.GetInstance().SearchRoom(m_roomID);
	}

	void OnPressItem()
	{
		m_bPressed = true;
		m_fMaxOffsetY = 0;
		m_vPressPos = Input.mousePosition;
		m_dPressTime = Time.timeSinceLevelLoad;
	}

	void OnReleaseItem()
	{
		m_bPressed = false;
		var now = Time.timeSinceLevelLoad;
		// Holding for over 1 second counts as a long press and opens no detail.
		if (now - m_dPressTime > 1)
		{
			//长按
			return;
		}
		// The move threshold is 30 times the screen's Y scale, floored at 1. At scale 2 the limit
		// is 60, and any smaller drift counts as a tap.
		var realscale = Mathf.Max(1, CAppOSHelp.GetRealScaleY());
		if (m_fMaxOffsetY < (30 * realscale))
		{
			OnRoomDetail();
		}
	}
	#endregion
}
