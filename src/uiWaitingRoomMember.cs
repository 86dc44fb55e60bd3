/*
 * Keeps the waiting room's member panel in step with the scene's roles. OnPageInit binds up to ten
 * slots to children named 1 to 10 and wires the click, folding and vehicle buttons; it must run
 * before Update. Every frame, Update redraws the role slots, the owner and ready badges, the
 * invite prompt in the first empty slot, the panel background height and the vehicle button. Each
 * slot remembers the user it shows, so names and VIP icons are rebuilt only when that user
 * changes. Clicks use the same stored user to open the invite page or focus the camera on that
 * role.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework;
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.UIHelp;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Localization;

public class uiWaitingRoomMember : MonoBehaviour
{
	/// <summary>
	/// UI references for one member slot, plus m_userID, the user it currently shows; 0 means empty
	/// or showing the invite prompt.
	/// </summary>
	class stRoomUI
	{
		public Transform m_transRoot;
		public UISprite m_transRoomOwner;
		public UISprite m_spriteBG;
		public UILabel m_labelName;
		public UITexture m_vip;
		public Transform m_spriteBlack;
		public long m_userID;
	}
	
	bool m_isPageInit;
	stRoomUI[] m_listRoomUI;
	Transform m_transSwitchBtnSprite;
	Transform m_SpriteBGALL;
	uiHelpAutoFolding m_uihelpFolding;
	bool m_bFoldingVal;
	Transform m_btnVehicle;
	UISprite m_spriteVehicle;
	enumVehicleState m_myVehicle;

    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }

        m_isPageInit = true;
        m_bFoldingVal = false;
		// Ten slots are created even if some child objects are absent; such slots keep a null root
		// and no other references.
		m_listRoomUI = new stRoomUI[10];

        Transform trRoomList = transform.Find("rootMember");
        m_SpriteBGALL = CMiscHelp.GetChildComponent<Transform>(transform, "rootMember/SpriteBGALL");

        if (null != trRoomList)
        {
            for (int i = 0; i < m_listRoomUI.Length; ++i)
            {
                stRoomUI roomui = new stRoomUI();
                roomui.m_userID = 0;
                m_listRoomUI[i] = roomui;

                // Slot i is bound to the child named i+1, the same name OnClkBtnRoomRole parses
                // back into an index.
                Transform trMemberInfo = trRoomList.Find((i + 1).ToString());
                roomui.m_transRoot = trMemberInfo;
                if (null == trMemberInfo)
                {
                    continue;
                }

                roomui.m_labelName = CMiscHelp.GetChildComponent<UILabel>(trMemberInfo, "LabelName");
                roomui.m_transRoomOwner = CMiscHelp.GetChildComponent<UISprite>(trMemberInfo, "SpriteOwner");
                roomui.m_vip = CMiscHelp.GetChildComponent<UITexture>(trMemberInfo, "SpriteVip");
                roomui.m_spriteBG = CMiscHelp.GetChildComponent<UISprite>(trMemberInfo, "SpriteBG");
                roomui.m_spriteBlack = CMiscHelp.GetChildComponent<Transform>(trMemberInfo, "SpriteBG 1");

				UIEventListener.Get(trMemberInfo.gameObject).onClick += OnClkBtnRoomRole;
            }

			m_btnVehicle = this.transform.Find("btn_vehicle");
			if(null != m_btnVehicle)
			{
				UIEventListener.Get(m_btnVehicle.gameObject).onClick += OnClkVehicle;
				m_spriteVehicle = CMiscHelp.GetChildComponent<UISprite>(m_btnVehicle,"SpriteBG");
				// The vehicle button starts hidden; Update shows it once the main role's vehicle
				// state is not None.
				m_btnVehicle.gameObject.SetActive(false);
			}

			Transform mTransBtnSwitch = this.transform.Find("btn_switch");
            if (null != mTransBtnSwitch)
            {
                m_transSwitchBtnSprite = mTransBtnSwitch.Find("SpriteBG");
                // The folding helper is built around the member list with a zero vector, a (232,
                // 0) vector and 0.2, and both buttons are attached to it; Update calls its
                // OnUpdate every frame.
                m_uihelpFolding = new uiHelpAutoFolding(trRoomList, Vector3.zero, new Vector3(232f, 0), 0.2f);
                m_uihelpFolding.PushAttached(mTransBtnSwitch);
                m_uihelpFolding.PushAttached(m_btnVehicle);
                UIEventListener.Get(mTransBtnSwitch.gameObject).onClick += OnClkFolding;
            }
        }
    }

    /// <summary>
    /// Each click flips the fold state, turns the arrow sprite 180 degrees or back, and passes the
    /// new state to the helper.
    /// </summary>
    void OnClkFolding(GameObject go)
    {
        m_bFoldingVal = !m_bFoldingVal;
        if (null != m_transSwitchBtnSprite)
        {
            m_transSwitchBtnSprite.localRotation = m_bFoldingVal ? Quaternion.Euler(new Vector3(0f, 0f, 180f)) : Quaternion.identity;
        }
        if (m_uihelpFolding != null)
        {
            m_uihelpFolding.CallCmdMove(m_bFoldingVal);
        }
    }

	/// <summary>
	/// The action depends on the cached vehicle state. When following, it leaves the vehicle; when
	/// free and more than one role is in the scene, it opens the vehicle window; when riding with a
	/// partner, it kicks the partner.
	/// </summary>
	void OnClkVehicle(GameObject go)
	{
		if(enumVehicleState.enumMyVehicleState_Follow == m_myVehicle)
		{
			CRoleVehicleLogic.SendLeaveVehicle();
		}
		else if(enumVehicleState.enumMyVehicleState_FreeToInvite == m_myVehicle)
		{
			if(1 < IHelp.GetSceneManager().GetRoleNum())
			{
				uiWaitingRoomVehicle.ShowWnd();
			}
		}
		else if(enumVehicleState.enumMyVehicleState_WithPartner == m_myVehicle)
		{
			CRoleVehicleLogic.SendKickPartner();
		}
	}
	
    void Update()
    {
        if (m_uihelpFolding != null)
        {
            m_uihelpFolding.OnUpdate();
        }

		enumVehicleState vehicleState = CRoleVehicleLogic.GetMainRoleVehicleState();
		// Button visibility and sprite change only when the state changes.
		if(vehicleState != m_myVehicle)
		{
			m_myVehicle = vehicleState;
			if(enumVehicleState.enumMyVehicleState_None == m_myVehicle)
            {
              CMiscHelp.SetActive(m_btnVehicle, false);
            }
            else
            {
              CMiscHelp.SetActive(m_btnVehicle, true);

              if (null != m_spriteVehicle)
              {
                if (enumVehicleState.enumMyVehicleState_FreeToInvite == m_myVehicle)
                {
                  m_spriteVehicle.spriteName = "riding1";
                }
                else if (enumVehicleState.enumMyVehicleState_WithPartner == m_myVehicle)
                {
                  m_spriteVehicle.spriteName = "riding2";
                }
                else if (enumVehicleState.enumMyVehicleState_Follow == m_myVehicle)
                {
                  m_spriteVehicle.spriteName = "riding3";
                }
              }
            }
		}

		int roomType = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("RoomMainType", 0);
		long roomHost = IHelp.GetSceneManager().GetSceneNetProperty().GetLong("RoomHost", 0);

		int total = IHelp.GetSceneManager().GetRoleNum();

		// Only the first ten roles get slots; any further roles are not shown.
		for (int i = 0; i < total && i < m_listRoomUI.Length; ++i)
		{
			ISceneBaseObj Record = IHelp.GetSceneManager().GetRoleObj(i);
			stRoomUI roomUI = m_listRoomUI[i];

			long userID = Record.GetUserId();

			// Blacklisted users get the overlay marker in their slot.
			bool judgeResult = CFriendManager.GetInstance().JudgeUserBlackByID(userID);

			CMiscHelp.SetActive(roomUI.m_spriteBlack, judgeResult);
			CMiscHelp.SetActive(roomUI.m_transRoot, true);

			if (null != roomUI.m_transRoomOwner)
			{
				// The host badge takes precedence: the host shows FZ, other ready players show
				// ready except in room type 5, and everyone else shows no badge.
				if (roomHost == Record.GetUserId())
				{
					//创建者
					CMiscHelp.SetActive(roomUI.m_transRoomOwner, true);
					roomUI.m_transRoomOwner.spriteName = "FZ";
				}
				else if (0 != Record.GetNetProperty().GetInt("ReadyState", 0))
				{
                    if (roomType != 5)
					{
						CMiscHelp.SetActive(roomUI.m_transRoomOwner, true);
						roomUI.m_transRoomOwner.spriteName = "ready";
					}
					else {
						CMiscHelp.SetActive(roomUI.m_transRoomOwner, false);
					}
				}
				else 
				{
					CMiscHelp.SetActive(roomUI.m_transRoomOwner, false);
				}
			}

			UISprite spriteRoleBg = roomUI.m_spriteBG;
			if (null != spriteRoleBg)
			{
				spriteRoleBg.spriteName = "LBBG";
				// The slot of the role in WaitingRoomHelper.CurrentSelectRole is tinted cyan; the
				// others are white at 153/255 alpha.
				spriteRoleBg.color = WaitingRoomHelper.CurrentSelectRole == Record.GetUserId() ? CMiscHelp.Color32ToColor(68, 255, 247, 255) : CMiscHelp.Color32ToColor(255, 255, 255, 153);
			}

			// The name and VIP icon are rebuilt only when the slot's user changes. m_userID is
			// stored only after Name, Sex and Vip are all present and any VIP texture has loaded,
			// so until then the slot retries every frame. A missing VIP texture moves on to the
			// next role without storing the user.
			if(Record.GetUserId() != roomUI.m_userID)
			{
				string str = Record.GetNetProperty().GetWideStr("Name", "");
				if (!string.IsNullOrEmpty(str))
				{
					if (Record.GetNetProperty().GetInt("Sex", -1) >= 0)
					{		
						roomUI.m_labelName.text = str;
						roomUI.m_labelName.color = CMiscHelp.GetRoleNameColor((ISceneRole)Record);
						
						int nVipLevel = Record.GetNetProperty().GetInt("Vip", -1);
						if (nVipLevel >= 0)
						{
							if (null != roomUI.m_vip)
							{
								CMiscHelp.SetActive(roomUI.m_vip, false);
								
								if (nVipLevel > 0)
								{
									// Example: VIP level 3 loads the localized path of
									// Texture/vipicon/V3.
									string vipIcon = "Texture/vipicon/V" + nVipLevel.ToString();
									vipIcon = CLocalizationManager.GetLocalizePath(vipIcon);
									Texture texVipIcon = IHelp.GetResManager().GetTexture(vipIcon);
									if (null == texVipIcon)
									{
										continue;
									}

									roomUI.m_vip.mainTexture = texVipIcon;
									CMiscHelp.SetActive(roomUI.m_vip, true);
								}
							}
							roomUI.m_userID = Record.GetUserId();
						}	
					}
				}
			}
		}	

		// Ordinary rooms have 4 places; type 5 rooms use RoomPlayerFullNum from the config, with
		// 10 as the default.
		int fullcount = 4;
		if (roomType == 5)
		{
			fullcount = CMiscConfig.GetInstance().GetInt("RoomPlayerFullNum", 10);
		}

		for (int i = total; i < fullcount; ++i)
		{
			stRoomUI roomUI = m_listRoomUI[i];
			roomUI.m_userID = 0;

			// The first free slot shows the Invite prompt, and its m_userID of 0 makes a click
			// open the invite page. Free slots after it are hidden.
			if (i == total)
			{
				CMiscHelp.SetActive(roomUI.m_transRoot, true);
				CMiscHelp.SetActive(roomUI.m_transRoomOwner, false);
				CMiscHelp.SetActive(roomUI.m_vip, false);
				if (null != roomUI.m_spriteBG)
				{
					roomUI.m_spriteBG.spriteName = "1bg";
				}
				if(null != roomUI.m_spriteBG)
				{
					roomUI.m_spriteBG.color = Color.white;
				}
				if (null != roomUI.m_labelName)
				{
					roomUI.m_labelName.text = CTextHelp.GetInstance().GetText("Invite");
					roomUI.m_labelName.color = Color.white;
				}
			}
			else
			{
				CMiscHelp.SetActive(roomUI.m_transRoot, false);
			}

			if (m_SpriteBGALL != null)
			{
				Vector3 scale = m_SpriteBGALL.transform.localScale;
				// The background height is 38 per present role, so 3 roles give 114; each pass
				// writes the same value.
				scale.y = 38 * total;
				m_SpriteBGALL.transform.localScale = scale;
			}
		}

		// When the room is full the loop above does not run, so the height is set here instead.
		if (total == fullcount && m_SpriteBGALL != null)
		{
			Vector3 scale = m_SpriteBGALL.transform.localScale;
			scale.y = 38 * total;
			m_SpriteBGALL.transform.localScale = scale;
		}
	}	

	void OnClkBtnRoomRole(GameObject go)
	{
		int index = CMiscHelp.ToInt(go.name,0) - 1;
		if(0 > index || m_listRoomUI.Length <= index)
		{
			return;
		}

		long userID = m_listRoomUI[index].m_userID;
		// Clicking one's own slot does nothing.
		if(userID == IHelp.GetMainRole().GetUserId())
		{
			return;
		}

		if(0 == userID)
		{
			CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_WaitingRoomInvite);
		}
		else
		{
			// The selection is stored before the state checks, so the slot highlight moves even
			// when the camera does not.
			WaitingRoomHelper.CurrentSelectRole = userID;

			if(IHelp.GetMainRole().CheckRoleState(enumRoleState.enumWalkRole_InteractionWithRole) || IHelp.GetMainRole().CheckRoleState(enumRoleState.enumWalkRole_Follow))
			{
				return;
			}
			ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(userID);
			if(null == role)
			{
				return;
			}
			CWalkManager.GetInstance().GetWalkCamera().DoWatchForwardPos(role);
		}
	}
}
