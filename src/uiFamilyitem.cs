/*
 * Drives one family slot: it shows the member linked to m_familyType, with photo, online state,
 * love value and love frame, and offers actions on that member. Awake resets the widgets and sets
 * the slot's change flag. Update redraws only while that flag is set and then clears it, and it
 * keeps retrying the photo until the photo reports ready. Clicking an empty slot in the player's
 * own family offers to post a ping in public chat. Clicking a filled slot opens a menu for chat,
 * gift, card details or breaking the bond, and each of these actions closes the menu first.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;

public class uiFamilyitem : MonoBehaviour
{

	/// <summary>
	/// Selects this slot's family entry from the manager, and its int value forms the familyName_
	/// and familyPing_ text keys.
	/// </summary>
	public enumFamilyType m_familyType;

	UILabel m_state;
	UISprite m_icon;
	UISprite m_touxiang;

	UITexture m_texture;
	Vector3 m_PhotoSize;

	UILabel m_nameLabel;
	UILabel m_name;

	UILabel m_lovevalue;

	Transform m_btnObj;

	GameObject[] m_particle;

	cPeopleData m_data = null;
	/// <summary>
	/// Stays false until GetCustomUserPhoto reports the photo set, so Update calls it again each
	/// frame until then.
	/// </summary>
	bool m_IsUserPhotoReady = false;

	public void OnPageInit()
	{
		m_state = (UILabel)base.transform.Find("root/LabelName 2").GetComponent<UILabel>();
		m_icon = (UISprite)base.transform.Find("root/Sprite_L 4").GetComponent<UISprite>();
        m_touxiang = (UISprite)base.transform.Find("root/Sprite_L 5").GetComponent<UISprite>();
		m_texture = (UITexture)base.transform.Find("root/panel/photo").GetComponent<UITexture>();
		m_nameLabel = (UILabel)base.transform.Find("root/LabelName 4").GetComponent<UILabel>();
		m_name = (UILabel)base.transform.Find("root/LabelName 3").GetComponent<UILabel>();
		m_lovevalue = (UILabel)base.transform.Find("root/LabelName 6").GetComponent<UILabel>();
		m_btnObj = base.transform.Find("activeRoot");

        m_particle = new GameObject[5];
        m_particle[0] = base.transform.Find("root/panel/1081").gameObject;
        m_particle[1] = base.transform.Find("root/panel/1082").gameObject;
        m_particle[2] = base.transform.Find("root/panel/1083").gameObject;
        m_particle[3] = base.transform.Find("root/panel/1084").gameObject;
        m_particle[4] = base.transform.Find("root/panel/1085").gameObject;

        base.transform.gameObject.AddComponent<UIEventListener>();
	}
    private void Awake()
    {
        // Reads fields filled by OnPageInit, so that method must have run before this. The photo's
        // starting scale is kept as the size passed to every photo load.
        m_PhotoSize = m_texture.transform.localScale;
        ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_texture, false);
        ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_touxiang, false);

        m_state.text = "";
        m_state.effectColor = Color.black;
        m_state.effectStyle = UILabel.Effect.Outline;
        m_state.insideEffectStyle = UILabel.InsideEffect.Normal;

        m_name.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("PingBtn");
        m_lovevalue.text = "";

        m_nameLabel.text = CTextHelp.GetInstance().GetText("familyName_" + (int)m_familyType);

        m_data = CFamilyManager.GetInstance().GetcurFamilyDataItem(m_familyType);
        if (m_data != null)
        {
            // Marking the entry changed makes the first Update after Awake redraw the slot fully.
            m_data._bChange = true;
        }

        // When another user's family is viewed, the send and break buttons, the PingBtn text and
        // the icon are hidden. In the player's own family, only the lovers slot loses its break
        // button.
        if (CFamilyManager.GetInstance().curUserid != IHelp.GetMainRole().GetUserId())
        {
            CMiscHelp.SetActive(m_btnObj.Find("Btn_send"), false);
            CMiscHelp.SetActive(m_btnObj.Find("btn_polie"), false);
            m_name.text = "";
            CMiscHelp.SetActive(m_icon, false);
        }
        else
        {
            if (m_familyType == enumFamilyType.enumFamilyType_lovers)
            {
                CMiscHelp.SetActive(m_btnObj.Find("btn_polie"), false);
            }
        }
    }

    void Update()
	{
		// The entry may not exist yet, so it is fetched again each frame, and drawing waits for
		// the next frame once it is found.
		if(m_data == null)
		{
			m_data = CFamilyManager.GetInstance().GetcurFamilyDataItem(m_familyType);
			return ;
		}

        // The photo is loaded until it is ready, and again whenever the entry has changed while
        // holding a user, so a new member's photo replaces the old one.
        if (!m_IsUserPhotoReady || (m_data._bChange && 0 != m_data._userID))
        {
            m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_texture, m_data._userID, m_data._photoHeadID, m_data._sex, m_PhotoSize);
        }

        if (m_data._bChange)
        {
            if (0 != m_data._userID)
            {
                m_state.text = CTextHelp.GetInstance().GetText("OnlineState_" + (int)m_data._OnlineState);

                // Above level 1, the love value picks a frame sprite named rt plus the level. For
                // a love value of 45, getLoveLevel gives 3 and the sprite is rt3.
                int value = getLoveLevel(m_data._loveValue);
                if (value > 1)
                {
                    m_touxiang.spriteName = "rt" + value;
                    CMiscHelp.SetActive(m_touxiang, true);
                }

                m_name.text = m_data._name;
                m_name.effectColor = m_data._sex == 0 ? Color.blue : Color.red;
                m_lovevalue.text = m_data._loveValue.ToString();
            }
            else
            {
                // Empty slot: the texts are cleared, the PingBtn text is shown only in the
                // player's own family, and every particle, the photo and the frame are turned off.
                m_state.text = "";
                if (ZaldaDor.Logic.CFamilyManager.GetInstance().curUserid != IHelp.GetMainRole().GetUserId())
                {
                    m_name.text = "";
                }
                else
                {
                    m_name.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("PingBtn");
                }
                m_lovevalue.text = "";
                SetParticel(0);
                for (int i = 0; i < m_particle.Length; i++)
                {
                    CMiscHelp.SetActive(m_particle[i], false);
                }
                CMiscHelp.SetActive(m_texture, false);
                CMiscHelp.SetActive(m_touxiang, false);
            }
            // Cleared last so the redraw runs once per change, until the manager or Awake sets the
            // flag again.
            m_data._bChange = false;
        }
	}

	public void OnBtnClk()
	{
        // A slot counts as empty when no entry exists or the entry's user id is 0.
        if (m_data == null || m_data._userID == 0)
        {
            if (CFamilyManager.GetInstance().curUserid == IHelp.GetMainRole().GetUserId())
            {
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "PingContent", OnMsgBoxClk, null);
            }
            else
            {
                CDataArray userData = new CDataArray();
                userData.Push(991);
                userData.Push(1);
                userData.Push((int)m_familyType);
                userData.Push(CFamilyManager.GetInstance().curUserid);
                userData.Push("");
            }
			return ;
		}

        // A filled slot opens the action menu; OnMouseOut and each action close it.
        CMiscHelp.SetActive(m_btnObj, true);
	}
    private void OnMsgBoxClk(bool isConfirmed, CDataArray userData)
    {
        if (isConfirmed)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat, enumPersonPage.PersonPage_FamilyWnd);
            // The chat page is shown first, then the public text is preset from this slot's
            // familyPing_ key, then the public channel is forced.
            CChatManager.GetInstance().publicText = CTextHelp.GetInstance().GetText("familyPing_" + (int)m_familyType);
            CChatManager.GetInstance().SwitchChannelForced(enumChatChannel.enumChatChannel_Public);
        }
    }
	public void OnMouseOut()
	{
        CMiscHelp.SetActive(m_btnObj, false);
	}
	
	void OnClkChat()
	{
        CMiscHelp.SetActive(m_btnObj, false);

		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat);
		CChatManager.GetInstance().PrivateTargetID = m_data._userID;
		CChatManager.GetInstance().SwitchChannelForced(enumChatChannel.enumChatChannel_Private);
	}

	void OnClkSendGift()
	{
        CMiscHelp.SetActive(m_btnObj, false);
		CGiftManager.GetInstance().SetTarget(m_data._name, m_data._userID);
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Gift);
	}

    void OnClickDetail()
	{
        CMiscHelp.SetActive(m_btnObj, false);
        // Inside the waitingroom level, the card is requested and opened as a sub view over the
        // family window, and the opening time is recorded. Elsewhere, the active page is kept as
        // the return page and the UI camera is asked to show the member's card.
        if (CLevelManager.GetInstance().IsLevel("waitingroom"))
        {
            logicCardManager.GetInstance().RequestCardInfo(m_data._userID, true);
            logicCardManager.GetInstance().SetTarget(m_data._userID);

            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SubViewCard, enumPersonPage.PersonPage_FamilyWnd);
            GameObject card = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SubViewCard);
            if (card == null) return;
            card.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
            uiWaitingRoom.SetActiveCardTime(Time.timeSinceLevelLoad);
        }
        else
        {
            Camera c = CRoot.GetInstance().GetCamera().GetUICamera();
            if (c == null) return;
            CWndController.GetInstance().CustomReturnPage = CWndController.GetInstance().ActivePage;
            CAvatarEquipManager.GetInstance().GetAvatarInfo(m_data._userID);
            shopModel.GetInstance().SetShowAvatarTarget(m_data._userID);
            c.gameObject.SendMessage("OnShowOtherCard", m_data._userID, SendMessageOptions.DontRequireReceiver);
        }
        
	}

    void OnClkPolie()
    {
        CMiscHelp.SetActive(m_btnObj, false);
        // The confirm text is formatted with the member's name; the break itself happens only in
        // the callbacks.
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("familyBroken", ""),m_data._name), OnMsgBrokenClk);
    }
    void OnMsgBrokenClk(bool isConfirmed, CDataArray userData)
    {
        if (isConfirmed)
        {
            // If at least one of prop 20007 is held, confirming breaks the bond at once. If none
            // is held, a second confirm box must also be accepted before FamilyBroken runs.
            int id = ZaldaDor.Logic.CPropManager.GetInstance().GetPropAmount(20007);
            if (id > 0)
            {
                CFamilyManager.GetInstance().FamilyBroken(m_data._userID);
            }
            else
            {
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "Broken_confirm_common_diamond", OnBrokenConfirmCallback);
            }
        }
    }
    void OnBrokenConfirmCallback(bool isConfirmed, CDataArray userData)
    {
        if (isConfirmed)
        {
            CFamilyManager.GetInstance().FamilyBroken(m_data._userID);
        }
    }

    /// <summary>
    /// Maps a love value to a level from 1 to 10 by fixed ranges. For 300, the 280 to 519 range
    /// gives 8; values of 1314 or more give 10, and negative values fall through to 1.
    /// </summary>
    private int getLoveLevel(int value)
    {
        if (value >= 0 && value < 10)
        {
            return 1;
        }
        else if (value >= 10 && value < 30)
        {
            return 2;
        }
        else if (value >= 30 && value < 60)
        {
            return 3;
        }
        else if (value >= 60 && value < 100)
        {
            return 4;
        }
        else if (value >= 100 && value < 150)
        {
            return 5;
        }
        else if (value >= 150 && value < 210)
        {
            return 6;
        }
        else if (value >= 210 && value < 280)
        {
            return 7;
        }
        else if (value >= 280 && value < 520)
        {
            return 8;
        }
        else if (value >= 520 && value < 1314)
        {
            return 9;
        }
        else if (value >= 1314)
        {
            return 10;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// 设置爱情美号的背景光效
    /// </summary>
    /// <param name="level"></param>
    void SetParticel(int level)
    {
        // Levels 2 to 6 light the particle at index level minus 2 and turn the rest off, so level
        // 4 lights m_particle[2]. Any other level, such as 0, turns all five off.
        for (int i = 0; i < m_particle.Length; i++)
        {
            if (level - 2 == i)
            {
                CMiscHelp.SetActive(m_particle[i], true);
            }
            else
            {
                CMiscHelp.SetActive(m_particle[i], false);
            }
        }
    }
}
