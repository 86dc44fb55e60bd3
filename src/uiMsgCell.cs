/*
 * Displays one message record in a list cell: title, description, time, a sender picture for
 * player messages, and on the right either an attachment claim button with a received or
 * not-received marker or a charm value line. On Awake the cell hooks the list item's index
 * callback, so a reused cell fetches the message for its new index from the message manager and
 * redraws through SetData. OnPageInit must run before SetData or any handler, because they all use
 * the child references it looks up. Activating the cell marks the message read, keeps one last
 * active system message item in the manager and notifies the server, while ChangeReadState defers
 * a marker refresh to the next Update.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiMsgCell : MonoBehaviour
{
	/// <summary>
	/// Three background states looked up in OnPageInit: index 0 is the inactive detail state, 1 the
	/// active one, 2 the no-detail one.
	/// </summary>
	private Transform[]     m_StateList;	/// ≤¥–≈¿∏µ◊…´
	private UISprite[]      m_TypeImage;
	private UITexture      	m_PlayerPhoto;	/// ÕÊº“Õ∑œÒ
	private UILabel			m_Title;		/// ±ÍÃ‚
	private UILabel			m_Description;	/// √Ë ˆ
	private UILabel			m_Time;			/// ” ºÊ ±º‰
	private Transform		m_BtnReceive;	/// ¿Ì¬€∞¥≈•
	private Transform		m_NotReceive;	/// Œ¥¿Ì¬€Õº∆¨
	private Transform		m_AlreadyReceived;	/// “—¿Ì¬€Õº∆¨
	private UISprite		m_DetailSign;	/// Û»Û–£π˝±Í÷æ
	private Transform       m_CharmValueRoot;
	private UILabel         m_CharValueDesc;
	/// <summary>
	/// The values double as indexes into m_TypeImage, and IMAGE_TYPE_MAX sizes that array to four;
	/// SetImageType uses literal indexes in this same order.
	/// </summary>
	private enum ImageType
	{
		IMAGE_TYPE_NEW,
		IMAGE_TYPE_GIFT,
		IMAGE_TYPE_DETAIL,
		IMAGE_TYPE_NONE,

		IMAGE_TYPE_MAX
	}
	/// <summary>
	/// Composite format string for the charm line, filled with the charm value as its only
	/// argument.
	/// </summary>
	private string          m_OrignalTextValue;
	private CMessageData	m_Data;
	/// <summary>
	/// Set by ChangeReadState and consumed once by the next Update.
	/// </summary>
	private bool m_readStateChanged;

	void Awake()
	{
		var lv_item = transform.GetComponent<DMListViewItem>();
		lv_item.indexChanged = this.IndexChanged;
	}

	// ≥ı ºªØ
	public void OnPageInit()
	{
		m_StateList = new Transform[3];
		m_StateList[0] = this.transform.Find("stateBG/stateDetailDisactive");
		m_StateList[1] = this.transform.Find("stateBG/stateDetailActive");
		m_StateList[2] = this.transform.Find("stateBG/stateNoDetail");

		// ≤¥–≈¿∏µ◊…´
		m_TypeImage = new UISprite[(int)ImageType.IMAGE_TYPE_MAX];
		m_TypeImage[0] = this.transform.Find("contentL/new").GetComponent<UISprite>();
		m_TypeImage[1] = this.transform.Find("contentL/hasGift").GetComponent<UISprite>();
		m_TypeImage[2] = this.transform.Find("contentL/noGiftHasDetail").GetComponent<UISprite>();
		m_TypeImage[3] = this.transform.Find("contentL/readedOrNoDetail").GetComponent<UISprite>();

		m_PlayerPhoto = this.transform.Find("contentL/playerPhoto").GetComponent<UITexture>();
		m_Title = this.transform.Find("txtTitle").GetComponent<UILabel>();
		m_Description = this.transform.Find("txtDesc").GetComponent<UILabel>();
		m_Time = this.transform.Find("txtTime").GetComponent<UILabel>();

		// contentR
		m_BtnReceive = this.transform.Find("contentR/Btn_Get");
		m_NotReceive = this.transform.Find("contentR/Btn_Get/notReceive");
		m_AlreadyReceived = this.transform.Find("contentR/Btn_Get/received");
		m_DetailSign = this.transform.Find("contentR/details").GetComponent<UISprite>();
        m_CharmValueRoot = this.transform.Find("contentR/usercp");
        m_CharValueDesc = this.transform.Find("contentR/usercp/msgCell_LabelItem_002").GetComponent<UILabel>();
        m_OrignalTextValue = string.Empty;
        // The text is loaded only when the charm label was found; otherwise the format string
        // stays empty.
        if (m_CharValueDesc != null)
        {
            m_OrignalTextValue = CTextHelp.GetInstance().GetText("Charm_ValueAdd", string.Empty);
        }
	}

	// Use this for initialization
	void Start () 
	{
		m_readStateChanged = false;
	}

	void IndexChanged(int _index)
	{
		// The message is read from the manager's currently active label, so the same index can
		// give a different message after the label changes.
		var _data = CMessageManager.GetInstance().GetMessageByIndex(CMessageManager.GetInstance().ActiveLabel, _index);
		this.SetData(_data);
	}

	// Update is called once per frame
	void Update () 
	{
		if (!m_readStateChanged)
        {
            return;
        }
		
		// The flag is cleared first, so one ChangeReadState call yields exactly one refresh.
		m_readStateChanged = false;
		_SetVisible(m_AlreadyReceived.gameObject, true);
		_SetVisible(m_NotReceive.gameObject, false);
		SetImageType();
    }

    /// …Ë÷√ ˝æ›
	public void SetData(CMessageData _data)
	{
		// join data
		m_Data = _data;
		
		// set content
		m_Title.text = m_Data.m_Title;
		m_Description.text = m_Data.m_Description;
		m_Time.text = m_Data.m_Time;
		
		// refresh player state
		_SetVisible(m_PlayerPhoto.gameObject, false);
		
		// background type
		SetImageType();		// …Ë÷√±≥æ∞¿‡–Õ
		
		// Only player messages get a sender picture, chosen by sex. The photo object is hidden
		// above and shown again here for player messages.
		if (m_Data.m_Type == enumMessageType.enumMessageType_Player)
		{
		    m_PlayerPhoto.mainTexture = CMiscHelp.GetDefaultUserPhoto(m_Data.m_SenderSex);
		    _SetVisible(m_PlayerPhoto.gameObject, true);
		}

        // set content right
        _SetVisible(m_BtnReceive.gameObject, false);
        // All right-side items are hidden first so a reused cell keeps nothing from its previous
        // message; the attachment branch wins, so a message with an attachment and a charm value
        // of 5 shows only the claim button.
        _SetVisible(m_NotReceive.gameObject, false);
        _SetVisible(m_AlreadyReceived.gameObject, false);
        _SetVisible(m_DetailSign.gameObject, false);
        _SetVisible(this.m_CharmValueRoot.gameObject, false);
        if (m_Data.m_HasAttachment)
        {
            _SetVisible(m_BtnReceive.gameObject, true);
            if (m_Data.m_IsGetAttachment)
            {
                _SetVisible(m_AlreadyReceived.gameObject, true);
            }
            else
            {
                _SetVisible(m_NotReceive.gameObject, true);
            }
        }
        else if (m_Data.m_CharmValue > 0)
        {
            _SetVisible(this.m_CharmValueRoot.gameObject, true);
            this.m_CharValueDesc.text = string.Format(this.m_OrignalTextValue, this.m_Data.m_CharmValue);
        }


		// fix state
		_SetVisible(m_StateList[0].gameObject, false);
		_SetVisible(m_StateList[1].gameObject, false);
		_SetVisible(m_StateList[2].gameObject, false);
		
		_SetVisible(m_StateList[0].gameObject, true);
	}
	
	public void ChangeReadState()
	{
		m_readStateChanged = true;
	}
	
	public void OnActive()
	{
		// Only system messages record ActiveIndex and take part in the LastItem tracking below.
		if (m_Data.m_Type == enumMessageType.enumMessageType_System)
		{
			CMessageManager.GetInstance().ActiveIndex = GetComponent<DMListViewItem>().GetIndex();
		}
		
		_SetVisible(m_StateList[0].gameObject, false);
		_SetVisible(m_StateList[1].gameObject, true);
		_SetVisible(m_StateList[2].gameObject, false);
		
		if (!m_Data.m_IsReadAlready)
		{
            m_Data.SetState("read", true);
            // The unread marker is hidden directly here, without rerunning SetImageType.
            _SetVisible(m_TypeImage[0].gameObject, false);
        }
		
		if (m_Data.m_Type == enumMessageType.enumMessageType_System)
		{
			if (CMessageManager.GetInstance().LastItem != this.gameObject)
			{
				if (CMessageManager.GetInstance().LastItem != null)
				{
					// The previously active item receives OnDisactive, which restores its state 0
					// background; DontRequireReceiver avoids an error if it has no such handler.
					CMessageManager.GetInstance().LastItem.SendMessage("OnDisactive", SendMessageOptions.DontRequireReceiver);
				}
				
				CMessageManager.GetInstance().LastItem = this.gameObject;
			}
		}
		
		// The read notice is sent on every activation, including for messages already read.
		CMessageManager.GetInstance().SendToServerNotifyRead(m_Data.m_MsgID);
	}
	
	public void OnDisactive()
	{
		_SetVisible(m_StateList[0].gameObject, true);
		_SetVisible(m_StateList[1].gameObject, false);
		_SetVisible(m_StateList[2].gameObject, false);
	}
	
	public void OnClkGet()
	{
		CMessageManager.GetInstance().MenuStateValid = true;
		CMessageManager.GetInstance().SendToServerGetGift(m_Data.m_MsgID);
		
		// Local flags are set right after the request, so the cell shows the received marker
		// without waiting for a server reply.
		m_Data.m_IsReadAlready = true;
		m_Data.m_IsGetAttachment = true;
		_SetVisible(m_AlreadyReceived.gameObject, true);
		_SetVisible(m_NotReceive.gameObject, false);
		
		SetImageType();		// …Ë÷√±≥æ∞¿‡–Õ
	}
	
	// …Ë÷√±≥æ∞¿‡–Õ
	private void SetImageType()
	{
		// ¡Ÿ ±”√£¨œ»»´≤ø“˛¬∑ø…º˚±Ìµ∫Õº∆¨
		for (int n = 0; n < (int)ImageType.IMAGE_TYPE_MAX; n++)
		{
			_SetVisible(m_TypeImage[n].gameObject, false);
		}
		
		if (!m_Data.m_IsReadAlready)
		{
            _SetVisible(m_TypeImage[0].gameObject, true);		// Œ¥∂¡ µ—˘ Ω »ßµÙ
        }
		
		if (m_Data.m_HasAttachment)		// “—¬À
		{
			_SetVisible(m_TypeImage[1].gameObject, true);
		}
		else if (m_Data.m_Type == enumMessageType.enumMessageType_Player)
		{
			_SetVisible(m_TypeImage[3].gameObject, true);
		}
		else
		{
			_SetVisible(m_TypeImage[2].gameObject, true);
		}
	}
	
	// Õ®”√–‘¥¶¿Ì
	private void _SetVisible(GameObject destObj, bool visible)
	{
		// Skips a null object instead of calling SetActive on it.
		if (null == destObj)
		{
			return;
		}
		
		destObj.SetActive(visible);
	}
	
	// ≈–∂œµ±«∞œ˚œ¢ «∑Ò ’»´
	private bool _IsAllShowed()
	{
		// Returns false when the description's drawn width exceeds its line width minus a 20 pixel
		// margin; with a line width of 300, a drawn width of 285 gives false.
		float nFirstPixelWidth = CFontHelp.GetDrawPixelWidth (m_Description);
		float nMaxPixelWidth = m_Description.lineWidth;
		if (nFirstPixelWidth > nMaxPixelWidth - 20f)
		{
			return false;
		}
		
		return true;
	}
}
