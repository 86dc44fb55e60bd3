/*
 * Drives a two-tab message inbox page with a player tab and a system tab, plus a detail view for
 * one message, on top of the shared CMessageManager state. OnPageInit must run first, since it is
 * the only place the child transforms and widgets are looked up. Tab clicks go through
 * _ChangeMessageLabel, which sets the manager's ActiveLabel and then either asks the server for a
 * page or raises a changed flag. Update watches the label and those flags and rebuilds the list
 * through _SetMessageData. Row clicks either open the detail sub-page (system messages) or the
 * sender interaction menu (player messages). LateUpdate closes that menu on a click that lands on
 * no UI object.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class ScenePersonalWndMessage : MonoBehaviour
{
	private Transform m_WndMain;
	private Transform m_BtnSystemMsg;
	private Transform m_BtnPlayerMsg;
	private Transform m_SignEmptyMsg;
	private Transform m_SignUnreadMsg;
	
	//互动菜单
	private Transform m_InteractiveMenu;
	
	private DMListView m_MessageList;

	//邮件展开表现
	private Transform m_WndDetail;

    //领取奖励
    private Transform m_BtnReceiveGift;
	private UILabel m_AppendMsg;
    private UISprite m_GiftImage;
    private Transform m_ReceivedSign;
	
	//领取奖励提示
	private Transform m_WndReceiveTip;
	private UILabel m_TipStatic;
	
	//图片组件
	private GameObject m_SystemDisactive;
	private GameObject m_SystemActive;
    private GameObject m_PlayerDisactive;
    private GameObject m_PlayerActive;

    private Vector3 m_DetailMsgOrignalPos;
    /// <summary>
    /// Pivot and local position of the detail text, captured once in OnPageInit so they can be
    /// restored after a message without an attachment recentres the text.
    /// </summary>
    private UIWidget.Pivot m_DetailMsgOrignalPivot;
	
	public enum enumMessageSubPage
	{
		enumMessageSubPage_MainPage,			//主界面
		enumMessageSubPage_DetailPage,			//详情
		enumMessageSubPage_Count,
	};
	
	bool isPageInit = false;
	/// <summary>
	/// Static, so it is shared by every instance and keeps its value across disable and enable. It
	/// starts at the Count value, so the first Update that sees a real label treats it as a change.
	/// </summary>
	static enumMessageType m_lastActiveLabel = enumMessageType.enumMessageType_Count;
	//----------------------------------------------------------------
	private void Awake()
	{
        // Resets the menu-skip flag and the icon flag before any frame runs.
        m_bCurLastOne = false;
        m_bLoadIconDown = false;
	}

	//----------------------------------------------------------------
	public void OnPageInit()
	{		
		// Guarded so that repeated calls skip the Find lookups; every other method dereferences
		// these fields and fails if this has not run.
		if( !isPageInit )
		{
			isPageInit = true;
			
			m_MessageList = transform.Find("anchorRight/PanelListView").GetComponent<DMListView>();
			
			//消息列表
			m_WndMain = transform.Find("Panel/uiRootMin/anchorRight/wnd_Main");
			m_BtnSystemMsg = transform.Find("Panel/uiRootMin/anchorRight/wnd_Main/btnSystemMsg");
			m_BtnPlayerMsg = transform.Find("Panel/uiRootMin/anchorRight/wnd_Main/btnPlayerMsg");
			m_SignEmptyMsg = transform.Find("Panel/uiRootMin/anchorRight/wnd_Main/noMsg");
			m_SignUnreadMsg = transform.Find("Panel/uiRootMin/anchorRight/wnd_Main/unReadSign");
			
			//互动菜单
			m_InteractiveMenu = transform.Find( "Panel/uiRootMin/anchorRight/wnd_Main/interactiveMenu" );
			
			//邮件详情
			m_WndDetail = transform.Find("Panel/wnd_Detail");
			
			//领取奖励
			m_BtnReceiveGift = transform.Find("Panel/wnd_Detail/uiRootMin/gift/btnReceive");

            m_AppendMsg = transform.Find("Panel/wnd_Detail/uiRootMin/appendMsg").GetComponent<UILabel>();
            // Saved before any detail page is shown, because _ChangeSubPage moves and re-pivots
            // this label for messages without attachments.
            m_DetailMsgOrignalPos = m_AppendMsg.transform.localPosition;
            m_DetailMsgOrignalPivot = m_AppendMsg.pivot;

            m_GiftImage = transform.Find("Panel/wnd_Detail/uiRootMin/gift/gift/Sprite").GetComponent<UISprite>();

            m_ReceivedSign = transform.Find("Panel/wnd_Detail/uiRootMin/gift/signReceive");

			//领取奖励提示
			m_WndReceiveTip = transform.Find("Panel/uiRootMin/anchorRight/wnd_Tip");
			m_TipStatic = transform.Find("Panel/uiRootMin/anchorRight/wnd_Tip/main/static").GetComponent<UILabel>();

			//图片组件
			m_SystemDisactive = m_BtnSystemMsg.FindChild("root/systemTab1").gameObject;
			m_SystemActive = m_BtnSystemMsg.FindChild("root/systemTab2").gameObject;
            m_PlayerDisactive = m_BtnPlayerMsg.FindChild("root/playerTab1").gameObject;
            m_PlayerActive = m_BtnPlayerMsg.FindChild("root/playerTab2").gameObject;
			
			//所有文字初始化			
			m_TipStatic.text = CTextHelp.GetInstance().GetText("Wnd_Message_wnd_Tip_static");
			
			// Lays the list out vertically with Min alignment before any items are generated into
			// it.
			m_MessageList.SetEnumInfo( DMListView.Type.Vertical, DMListView.Allign.Min );
		}
	}
	
    
	//--------------------------------------------------------------
	void Update()
	{
		// Compares the manager's active label with the value from the last frame. A switch clears
		// the list before rebuilding, because _SetMessageData returns early while the list still
		// holds items.
		enumMessageType cur_type = CMessageManager.GetInstance().ActiveLabel;
		if(cur_type != m_lastActiveLabel)
		{
			m_lastActiveLabel = cur_type;
			m_MessageList.DeleteAll();
			_SetMessageData(cur_type);
		}
		else 
		{
			// With the label unchanged, a rebuild is attempted only when the manager flags new
			// data for the tab now shown; _SetMessageData clears that flag.
			if( CMessageManager.GetInstance().IsSystemMsgChanged
				&& enumMessageType.enumMessageType_System == cur_type 
			    )
			{
				_SetMessageData(cur_type);
			}
			if( CMessageManager.GetInstance().IsPlayerMsgChanged 
				&& enumMessageType.enumMessageType_Player == cur_type 
			    )
			{
				_SetMessageData(cur_type);
			}
		}

        if(!m_bLoadIconDown)
        {
            // Runs every frame while m_bLoadIconDown is false.
            _LoadSystemItemIcon();
        }
	}
    /// <summary>
    /// Set when the interaction menu opens, so the LateUpdate of that frame skips the close check
    /// and clears the flag instead.
    /// </summary>
    bool m_bCurLastOne = false;
    bool m_bLoadIconDown = false;
    void LateUpdate()
    {
        // Does nothing while the menu is hidden. Otherwise it closes the menu when CInputHelp
        // reports a pointer position (not -1) and NGUI reports no hovered object, i.e. a press
        // outside any UI element.
        if(!m_InteractiveMenu.gameObject.activeSelf)
        {
            return;
        }
        if(m_bCurLastOne)
        {
            m_bCurLastOne = false;
            return;
        }
        Vector2 mainPos = Vector2.zero;
        if (-1 != CInputHelp.GetMousePosition(true, ref mainPos))
        {
            if (null == UICamera.hoveredObject)
            {
                _OnCloseMenuClose();
            }
        }
    }
    //--------------------------------------------------------------
    void ChangeList(enumMessageType message_type)
    {
        // Ignores values outside the valid tab range, including the Count value used as the "no
        // tab" marker.
        if (message_type < 0 || message_type >= enumMessageType.enumMessageType_Count) 
        {
            return;
        }
        int id = 0;
        int count = 0;
        CMessageManager.GetInstance().GetMessageCountInfoByType(message_type,ref id, ref count );
        // An id of -1 from the manager causes a server request for the next page; any other id
        // only raises the tab's changed flag, which the next Update turns into a list rebuild.
        if (id == -1)
        {
            CMessageManager.GetInstance().SendRequestNextPageInfoToServer((int)message_type);
        }
        else
        {
            if (message_type == enumMessageType.enumMessageType_Player)
            {
                CMessageManager.GetInstance().IsPlayerMsgChanged = true;
            }
            else if( message_type == enumMessageType.enumMessageType_System)
            {
                CMessageManager.GetInstance().IsSystemMsgChanged = true;
            }
        }
    }

	//--------------------------------------------------------------
	void OnEnable()
	{
		// Resetting the label to Count first means the Player switch below cannot hit the
		// same-label early return in _ChangeMessageLabel, so the tabs and list are always
		// refreshed on enable.
		CMessageManager.GetInstance().ActiveLabel = enumMessageType.enumMessageType_Count;

        _ChangeMessageLabel(enumMessageType.enumMessageType_Player);
    }
    void OnDisable()
	{
    }
	
	void OnPageShow()
	{
		Camera cam = IHelp.GetUICamera();
		if( null != cam )
		{
            // Registers this object with the UI camera under "SetWatchReturnObj"; OnPageHide and
            // OnClkReturn send the matching clear message.
            cam.gameObject.SendMessage("SetWatchReturnObj", gameObject, SendMessageOptions.DontRequireReceiver);
		}
		_ChangeSubPage( enumMessageSubPage.enumMessageSubPage_MainPage );
        // If the label is already Player, for example after OnEnable, this call returns at once.
        _ChangeMessageLabel(enumMessageType.enumMessageType_Player);
        //初始化隐藏标识 
        m_SignUnreadMsg.gameObject.SetActive(false);
        shopModel.GetInstance().ResumeMainRole();
        CMiscHelp.SetAvatarVisible( true );

        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_Message);
	}
	void OnPageHide()
	{
		Camera cam = IHelp.GetUICamera();
		if( null != cam )
		{
			cam.gameObject.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }
		// On hide, the manager sends the clear-read-sign request and then drops its message data.
		CMessageManager.GetInstance().SendClearAllReadSign();
        CMessageManager.GetInstance().ClearAll();
	}

	void OnClkReturn()
	{
		//邮件详情展开下返回邮件列表
		if( m_WndDetail.gameObject.activeSelf )
		{
			_ChangeSubPage( enumMessageSubPage.enumMessageSubPage_MainPage );
		}
        else
        {
            Camera cam = IHelp.GetUICamera();
            if (null != cam)
            {
                cam.gameObject.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
                cam.gameObject.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
            }
        }
	}
	void OnOpenSystemMsgProc()
	{
		_ChangeMessageLabel( enumMessageType.enumMessageType_System );
	}
	void OnOpenPlayerMsgProc()
	{
		_ChangeMessageLabel( enumMessageType.enumMessageType_Player );
	}

    //操作菜单
	void OnShowMenu( Vector3 posAndIndex )
	{
		// posAndIndex carries a screen position in x and y and the row index in z. A zero vector
		// or a z of -1 means there is no row.
		if( Vector3.zero == posAndIndex || -1 == (int)posAndIndex.z )
		{
			return;
		}

		//赠送礼物面板存在时不处理
		if( CWndController.GetInstance().IsExist( enumPersonPage.PersonPage_Gift ) )
		{
			return;
		}

		//system message
		if( enumMessageType.enumMessageType_System == CMessageManager.GetInstance().ActiveLabel )
		{		
			//系统邮件直接展开详情
			_ChangeSubPage( enumMessageSubPage.enumMessageSubPage_DetailPage );
			return;
		}

		//player message
		if( enumMessageType.enumMessageType_Player == CMessageManager.GetInstance().ActiveLabel )
		{
			int nState = (int)posAndIndex.z;
			// A raised MenuStateValid swallows exactly one call and is reset here, so that click
			// opens no menu.
			if( CMessageManager.GetInstance().MenuStateValid )
			{
				CMessageManager.GetInstance().MenuStateValid = false;
				return;
			}
			CMessageData data = CMessageManager.GetInstance().GetMessageByIndex( CMessageManager.GetInstance().ActiveLabel, nState );
			if( null == data )
			{
				return;
			}

			// Rows sent by the local player get no menu; otherwise the sender id and name are
			// passed to the mail-type first-level menu.
			if ( IHelp.GetMainRole().GetUserId() == data.m_SenderID )//邮件操作菜单不显示自己
			{
				return;
			}
			CDataArray param = new CDataArray();
			param.Push(data.m_SenderID);
			param.Push(data.m_SenderName);

			CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_MAIL, MenuLevel.Menu_List_First, param);
		}
	}
	void OnShowPlayerInteractiveMenuProc( Vector3 pos )
	{
		//系统邮件有选中时展开详情
		if( enumMessageType.enumMessageType_System == CMessageManager.GetInstance().ActiveLabel )
		{
			// System rows open the detail page only when a row is selected; ActiveIndex is -1
			// otherwise.
			if( CMessageManager.GetInstance().ActiveIndex >= 0 )
			{
				_ChangeSubPage(enumMessageSubPage.enumMessageSubPage_DetailPage);
			}
		}

		if( enumMessageType.enumMessageType_Player == CMessageManager.GetInstance().ActiveLabel )
		{
			int nIndex = (int)pos.z;
			if( -1 == nIndex )
			{
				return;
			}
			m_CurrentSelected = CMessageManager.GetInstance().GetMessageByIndex(CMessageManager.GetInstance().ActiveLabel, nIndex );

			// m_CurrentSelected is stored before this check, so the menu handlers below act on the
			// last row clicked even when no menu is shown for it.
			if ( IHelp.GetMainRole().GetUserId() == m_CurrentSelected.m_SenderID )//邮箱不显示自己
			{
				return;
			}
            m_bCurLastOne = true;

			//设置互动菜单显示
			m_InteractiveMenu.gameObject.SetActive( true );
			Vector2 mainPos = Vector2.zero;

			// Converts the click to centre-origin coordinates with y pointing up, clamping x to
			// 160 pixels from the right edge. For example, with a 1280x720 screen and a click at
			// (1000, 200), x = min(1000, 1120) - 640 = 360 and y = 360 - 200 = 160.
			mainPos.x = Mathf.Min(pos.x, Screen.width-160.0f ) - 0.5f * Screen.width; //切换互动菜单显示时防止超出屏幕右侧
			mainPos.y = 0.5f * Screen.height - pos.y;
			
			// Uses the smaller of the two axis scale factors, so both offsets are divided by the
			// same value.
			float scale = Mathf.Min( CAppOSHelp.GetRealScaleX(), CAppOSHelp.GetRealScaleY() ); 
			
			Vector3 tran = m_InteractiveMenu.transform.localPosition;
			// Continuing the example with scale 1, x = (360 - 640) - 30 = -310 and y = 160 + 20 =
			// 180. z is forced to -6.
			tran.x = (mainPos.x - 0.5f*Screen.width) / scale - 30.0f;
			tran.y = mainPos.y / scale + 20.0f;
			
			tran.z = -6.0f;
			
			m_InteractiveMenu.transform.localPosition = tran;	
		}
	}
	
	/// <summary>
	/// Message whose sender the interaction menu handlers act on, filled by
	/// OnShowPlayerInteractiveMenuProc.
	/// </summary>
	CMessageData m_CurrentSelected;
	void OnMLCardProc()//名片
	{
        // The open page is recorded as the message page before the null check, so this happens
        // even when nothing is selected.
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Message);
		if( null == m_CurrentSelected )
		{
			return;
		}
		Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();
		if( null != cam )
		{
			cam.gameObject.SendMessage("OnShowOtherCard", m_CurrentSelected.m_SenderID, SendMessageOptions.DontRequireReceiver);
		}
		
		_OnCloseMenuClose();
	}
	void OnMLChatProc()//聊天
	{
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Message);

        if (null == m_CurrentSelected)
		{
			return;
		}
		Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();
		if( null != cam )
		{
            cam.gameObject.SendMessage("OnOpenPrivateChatPage", m_CurrentSelected.m_SenderID, SendMessageOptions.DontRequireReceiver);
		}
		
		_OnCloseMenuClose();
	}
	void OnMLConcernProc()//关注
	{
		if( null == m_CurrentSelected)
		{
			return;
		}
        
        // Pushes a numeric code and the sender id into a CDataArray and flushes it; no local state
        // changes apart from closing the menu.
        CDataArray ar = new CDataArray();
        ar.Push(1000);
        ar.Push(m_CurrentSelected.m_SenderID);
        ar.Flush();

		_OnCloseMenuClose();
	}
	void OnMLPresentProc()//赠送礼物
	{
		if( null == m_CurrentSelected)
		{
			return;
		}
		// Hands the sender's name and id to the gift manager before showing the gift window;
		// OnShowMenu ignores row clicks while that window exists.
		CGiftManager.GetInstance().SetTarget(m_CurrentSelected.m_SenderName, m_CurrentSelected.m_SenderID );
		CWndController.GetInstance().ShowUI( enumPersonPage.PersonPage_Gift );
		_OnCloseMenuClose();
	}
	void _OnCloseMenuClose()//关闭菜单
	{
        m_InteractiveMenu.gameObject.SetActive(false);
		// Hides the menu and passes -1 to the list's SetActive, the same call used after every tab
		// or sub-page change.
		m_MessageList.SetActive(-1);
	}
	
	//切换邮件列表与邮件详情
	public void _ChangeSubPage( enumMessageSubPage page )
	{
		// The detail page needs a valid ActiveIndex; with -1 it returns without touching any
		// widget, so the list stays visible.
		if( enumMessageSubPage.enumMessageSubPage_DetailPage == page )
		{

			//添加正确性检测：当不存在有效选中时直接返回
			if( CMessageManager.GetInstance().ActiveIndex == -1)
			{
				return;
			}
			CMiscHelp.SetAvatarVisible( false );
			
			m_WndMain.gameObject.SetActive( false );
			m_WndReceiveTip.gameObject.SetActive( false );
			m_MessageList.gameObject.SetActive( false );
			m_WndDetail.gameObject.SetActive( true );
			
			CMessageData data = CMessageManager.GetInstance().GetMessageByIndex( 
			                                                                    CMessageManager.GetInstance().ActiveLabel, 
			                                                                    CMessageManager.GetInstance().ActiveIndex);
			if( null != data )
			{
                //附件
				if( data.m_HasAttachment ) 
				{
					// With an attachment, exactly one of the receive button and the received sign
					// is shown, chosen by m_IsGetAttachment. The text goes back to its captured
					// pivot and position.
					m_BtnReceiveGift.gameObject.SetActive( !data.m_IsGetAttachment );
					m_ReceivedSign.gameObject.SetActive( data.m_IsGetAttachment );

                    //gift list
                    m_GiftImage.gameObject.SetActive( true );
                    m_AppendMsg.pivot = m_DetailMsgOrignalPivot;
                    m_AppendMsg.transform.localPosition = m_DetailMsgOrignalPos;
				}
                else
                {
                    m_BtnReceiveGift.gameObject.SetActive(false);
					m_ReceivedSign.gameObject.SetActive(false);

                    //gift list
                    m_GiftImage.gameObject.SetActive( false );
                    // Without an attachment, the gift area is hidden and the text is re-pivoted to
                    // Top at x = 0, keeping the captured y and z.
                    m_AppendMsg.pivot = UIWidget.Pivot.Top;
                    m_AppendMsg.transform.localPosition = new Vector3(0, m_DetailMsgOrignalPos.y, m_DetailMsgOrignalPos.z);
                }
				m_AppendMsg.text = data.m_Description;
                if( data.m_HasAttachment )
                {
                    _LoadSystemItemIcon();
                }
			}
			else
			{
				// If the index no longer maps to a message, the detail view is shown with empty
				// text and no gift controls.
				m_BtnReceiveGift.gameObject.SetActive( false );
				m_ReceivedSign.gameObject.SetActive( false );
				m_AppendMsg.text = "";
				m_GiftImage.mainTexture = null;
			}
			m_MessageList.SetActive(-1);
		}
		else
		{
			CMiscHelp.SetAvatarVisible( true );
			m_WndMain.gameObject.SetActive( true );
			m_WndDetail.gameObject.SetActive( false );
			m_WndReceiveTip.gameObject.SetActive( false );
			m_MessageList.gameObject.SetActive( true );
		}
        // The interaction menu is hidden on either sub-page.
        m_InteractiveMenu.gameObject.SetActive(false);
	}
	
	#region 物品图标获取
	void _LoadSystemItemIcon()
	{
		// Reads the active message, then stops on a missing message, no attachment flag, or no
		// first attachment. It serialises attachment 0 and takes int slot 0 (default 0) as the
		// template id for CShopManager.GetIconPath.
		CMessageData messageData = CMessageManager.GetInstance().GetMessageByIndex( CMessageManager.GetInstance().ActiveLabel, 
		                                                                    CMessageManager.GetInstance().ActiveIndex );
		
		if( null == messageData )
		{
			return;
		}		

		if( false == messageData.m_HasAttachment )
		{
			return;
		}		
		IAttachMent messageAtt = messageData.GetAttachment(0);
		if( null == messageAtt )
		{
			return;
		}
		CDataArray arr = new CDataArray();
		if( null == arr )
		{
			return;
		}
		
		messageAtt.Serial( arr );
		int nTemplateId = arr.GetInt( 0, 0 );

        CShopManager.GetIconPath(nTemplateId);
	}
    #endregion

	void _ChangeMessageLabel( enumMessageType label )//切换收件箱标签
	{
		// Re-selecting the current tab does nothing. A real switch resets ActiveIndex to -1, so no
		// row stays selected across tabs.
		if( label == CMessageManager.GetInstance().ActiveLabel )
		{
			return;
		}
		CMessageManager.GetInstance().ActiveLabel = label;
		CMessageManager.GetInstance().ActiveIndex = -1;
		
		switch ( label )
		{
		case enumMessageType.enumMessageType_System:
			{
				m_SystemDisactive.SetActive( false );
				m_SystemActive.SetActive( true );

                // Swaps the two sprites of each tab button and deletes the sign registered under
                // the newly selected tab's inactive sprite.
                CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(m_SystemDisactive.transform));

                m_PlayerDisactive.SetActive(true);
                m_PlayerActive.SetActive(false);
				break;
			}
		case enumMessageType.enumMessageType_Player:
			{
				m_SystemDisactive.SetActive( true );
				m_SystemActive.SetActive( false );

                m_PlayerDisactive.SetActive(false);
                m_PlayerActive.SetActive(true);

                CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(m_PlayerDisactive.transform));
                break;
			}
		}
        
        // ChangeList runs after the label is set, so the Update that follows sees either a label
        // change or a raised changed flag and rebuilds.
        ChangeList(label);

		m_MessageList.SetActive(-1);		
		
		m_InteractiveMenu.gameObject.SetActive( false );
	}
    //--------------------------------------------------------
    void _SetMessageData(enumMessageType activeType)
    {
        int id = 0;
        int count = 0;
        CMessageManager.GetInstance().GetMessageCountInfoByType(activeType,
                                                                ref id,
                                                                ref count);
        // Clears the changed flag only for the tab being built, so a pending change for the other
        // tab survives until that tab is shown.
        if (CMessageManager.GetInstance().IsPlayerMsgChanged && activeType == enumMessageType.enumMessageType_Player)
        {
            CMessageManager.GetInstance().IsPlayerMsgChanged = false;
        }
        if (CMessageManager.GetInstance().IsSystemMsgChanged && activeType == enumMessageType.enumMessageType_System)
        {
            CMessageManager.GetInstance().IsSystemMsgChanged = false;
        }
        if (0 < count)
        {
            // A list that already has items is left as it is; Update's label-change path empties
            // it first. For example, count 5 on an empty list generates items from id, while count
            // 0 shows the empty-mailbox sign.
            if (m_MessageList.GetCount() > 0)
            {
                return;
            }
            m_SignEmptyMsg.gameObject.SetActive(false);

            m_MessageList.isCommonItemList = true;
            m_MessageList.GenerateItemList(id);
        }
        else
        {
            m_SignEmptyMsg.gameObject.SetActive(true);
        }
    }
    //---------------------------------------------------
	
	public void OnCloseUnDoDissolveProc()
	{
        CDataArray param = new CDataArray();
        if (null == param)
        {
            return;
        }
        enumMessageType activeLabel = CMessageManager.GetInstance().ActiveLabel;
        int activeIndex = CMessageManager.GetInstance().ActiveIndex;

        CMessageData message = CMessageManager.GetInstance().GetMessageByIndex(activeLabel, activeIndex);
        if (null == message)
        {
            return;
        }

        // Pushes a numeric code and the message id and flushes them, then marks the gift as taken
        // in the manager for the same label and index.
        param.Push(966);
        param.Push(message.m_MsgID);
        param.Flush();

        CMessageManager.GetInstance().SetMessageGetGiftState(activeLabel, activeIndex, true);

        // Assumes child activeIndex of the list is the cell for message activeIndex, and updates
        // that cell's read state directly.
        m_MessageList.GetChild(activeIndex).GetComponent<uiMsgCell>().ChangeReadState();

		// Called from the detail view, this takes the first branch of OnClkReturn and goes back to
		// the list.
		OnClkReturn();
	}
    void OnScrollPosChanged(float fValue)
    {
        int id = 0;
        int count = 0;
        enumMessageType type = CMessageManager.GetInstance().ActiveLabel;

        CMessageManager.GetInstance().GetMessageCountInfoByType(type, ref id,  ref count);

        // A negative id means there is nothing to page through.
        if (id < 0)
        {
            return;
        }

        // Scroll position times id, rounded up, plus two pages of lookahead. For example, fValue
        // 0.5 with id 40 gives 20 plus twice MESSAGE_COUNT_IN_ONE_PAGE. The next page is requested
        // while the manager's sent count is below that value.
        int item_index = Mathf.CeilToInt(fValue * id) + 2 * CMessageManager.MESSAGE_COUNT_IN_ONE_PAGE;
        
        int send_count =  CMessageManager.GetInstance().GetMessageSendCount((int)type);

        if (send_count < item_index)
        {
            CMessageManager.GetInstance().SendRequestNextPageInfoToServer((int)type);
        }
    }
}
