/*
 * Runs one row of the server list. SetData shows the server name, a label badge with tip text and
 * a state light with a description, all from a ServerInfo that may be null. Press, release and
 * Update together tell a tap from a drag. A press records position and time, Update tracks the
 * largest vertical pointer movement, and a release selects the server only if the press was short
 * and nearly still. The selection is written to CServerChoice, and OnActive and OnDisactive toggle
 * the highlight.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiSreverChoiceItem : MonoBehaviour
{
	private GameObject m_StateNormal;
	private GameObject m_StateSelected;
	private UILabel m_ServerName;
	private UISprite m_ServerLabel;
	private UISprite m_ServerStateSign;
	private UILabel m_ServerStateDesc;
	private UILabel m_ServerTips;

	/// <summary>
	/// Press-tracking state is reset on each press, and m_fMaxOffsetY grows only while m_bPressed
	/// is true.
	/// </summary>
	private bool m_bPressed;
	private float m_fMaxOffsetY;
	private Vector3 m_vPressPos;
	private float m_dPressTime;
	private ServerInfo m_Data;

	public void OnPageInit()
	{
		m_bPressed = false;
		m_fMaxOffsetY = 0f;
		m_vPressPos = Vector3.zero;
		m_dPressTime = 0f;

		m_StateNormal = transform.Find("root/choosebg").gameObject;
		m_StateSelected = transform.Find("root/gaoguang").gameObject;
		m_ServerName = transform.Find("root/Label").GetComponent<UILabel>();
		m_ServerLabel = transform.Find("root/tuijian").GetComponent<UISprite>();
		m_ServerStateSign = transform.Find("root/greenlight").GetComponent<UISprite>();
		m_ServerStateDesc = transform.Find("root/lbl").GetComponent<UILabel>();
		m_ServerTips = transform.Find("root/text").GetComponent<UILabel>();
	}

	private void Update()
	{
		if (m_bPressed)
		{
			m_fMaxOffsetY = Mathf.Max(m_fMaxOffsetY, Mathf.Abs(Input.mousePosition.y - m_vPressPos.y));
		}
	}

	public void SetData(ServerInfo info)
	{
		m_Data = info;
		CMiscHelp.SetActive(m_StateNormal, true);
		CMiscHelp.SetActive(m_StateSelected, false);
		// A null ServerInfo shows the name "error" and hides the badge and the state light.
		m_ServerName.text = null != m_Data ? info.Name : "error";
		_SetServerLabel();
		_SetServerState();
	}

	private void OnPressItem()
	{
		m_bPressed = true;
		m_fMaxOffsetY = 0f;
		m_vPressPos = Input.mousePosition;
		m_dPressTime = Time.timeSinceLevelLoad;
	}

	private void OnReleaseItem()
	{
		m_bPressed = false;

		// Presses held longer than one second are never treated as a selection.
		float elapse = Time.timeSinceLevelLoad - m_dPressTime;
		if (elapse > 1.0f)
			return;

		// The movement limit is 30 times the screen scale, never below 30. With a scale of 2, a
		// drag of up to 59 units still counts as a tap and 60 does not.
		float realScale = Mathf.Max(1.0f, CAppOSHelp.GetRealScaleY());
		if (m_fMaxOffsetY < 30.0f * realScale)
		{
			OnSelectServer();
		}
	}

	private void OnSelectServer()
	{
		// A null ServerInfo stores an empty id, which OnClkOk on the list page treats as no
		// selection.
		CServerChoice.GetInstance().selectedServerID = (null != m_Data ? m_Data.ID : "");
	}

	private void OnActive()
	{
		CMiscHelp.SetActive(m_StateSelected, true);
	}

	private void OnDisactive()
	{
		CMiscHelp.SetActive(m_StateSelected, false);
	}

	private void _SetServerLabel()
	{
		// Null data or the MAX label hides only the badge and leaves m_ServerTips as it was.
		if (null == m_Data || ServerLabel.MAX == m_Data.Label)
		{
			CMiscHelp.SetActive(m_ServerLabel, false);
			return;
		}

		CMiscHelp.SetActive(m_ServerLabel, true);
		switch (m_Data.Label)
		{
			case ZaldaDor.Logic.ServerLabel.NEW:
			{
				m_ServerLabel.spriteName = "xinqu";
				m_ServerTips.text = CTextHelp.GetInstance().GetText("server_choice_xinqu", "NEW");
				break;
			}
			case ZaldaDor.Logic.ServerLabel.RECOMMEND:
			{
				m_ServerLabel.spriteName = "tuijian";
				m_ServerTips.text = CTextHelp.GetInstance().GetText("server_choice_tujian", "FAVE");
				break;
			}
			case ZaldaDor.Logic.ServerLabel.HOT:
			{
				m_ServerLabel.spriteName = "huobao";
				m_ServerTips.text = CTextHelp.GetInstance().GetText("server_choice_huobao", "HOT");
				break;
			}
		// Normal servers show neither a badge nor a tip, even though the badge was switched on
		// above.
		case ZaldaDor.Logic.ServerLabel.NORMAL:
				{
					m_ServerLabel.gameObject.SetActive(false);
					m_ServerTips.gameObject.SetActive(false);
					break;
				}
			// Any other label leaves the badge visible with its previous sprite and tip.
			default: break;
		}
	}

	private void _SetServerState()
	{
		// A null ServerInfo or the MAX state hides both the light and the description.
		if (null == m_Data || ServerState.MAX == m_Data.State)
		{
			CMiscHelp.SetActive(m_ServerStateSign, false);
			CMiscHelp.SetActive(m_ServerStateDesc, false);
			return;
		}

		CMiscHelp.SetActive(m_ServerStateSign, true);
		CMiscHelp.SetActive(m_ServerStateDesc, true);

		switch (m_Data.State)
		{
			case ZaldaDor.Logic.ServerState.CROWD:
			{
				m_ServerStateSign.spriteName = "redlight";
				m_ServerStateDesc.text = CTextHelp.GetInstance().GetText("server_state_crowd");
				break;
			}
			case ZaldaDor.Logic.ServerState.BUSY:
			{
				m_ServerStateSign.spriteName = "yellowlight";
				m_ServerStateDesc.text = CTextHelp.GetInstance().GetText("server_state_busy");
				break;
			}
			case ZaldaDor.Logic.ServerState.FREE:
			{
				m_ServerStateSign.spriteName = "greenlight";
				m_ServerStateDesc.text = CTextHelp.GetInstance().GetText("server_state_free");
				break;
			}
			case ZaldaDor.Logic.ServerState.MAINTAIN:
			{
				m_ServerStateSign.spriteName = "graylight";
				m_ServerStateDesc.text = CTextHelp.GetInstance().GetText("server_state_maintain");
				break;
			}
			// An unlisted state keeps the light and text shown with whatever sprite and text they
			// already had.
			default : break;
		}
	}
}
