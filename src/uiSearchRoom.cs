/*
 * Reads a numeric room id from a text input and asks CRoomMananger to search for it. OnPageInit
 * finds the input and sets the label under it to a localized default text. Awake reads that input,
 * so OnPageInit must have run before it.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiSearchRoom : MonoBehaviour
{
	public void OnPageInit()
	{
		if (!isPageInit) 
		{
			isPageInit = true;

			m_uiRoomName = transform.Find("uiRootMin/searchBox/input_SearchKey").GetComponent<UIInput> ();
			m_DefaultValue = transform.Find("uiRootMin/searchBox/input_SearchKey/Label").GetComponent<UILabel> ();
			
			m_DefaultValue.text = 
				CTextHelp.GetInstance ().GetText ("Wnd_CreateRoom_searchRoom_input_SearchKey");//默认值设置
		}
	}

	UIInput	m_uiRoomName;
	UILabel m_DefaultValue;
	bool isPageInit = false;

	void Awake ()
	{
		m_uiRoomName.showDefaultValueWhenEmpty = true;
		m_uiRoomName.isNumber = true;
	}

	void OnConfirm()
	{
		int roomId = 0;

		try
		{
			// Convert.ToInt32 throws on empty text, non-digits or values beyond the int range. In
			// those cases a hint is shown and the panel stays open with its text intact.
			roomId = System.Convert.ToInt32(m_uiRoomName.text);
		}
		catch
		{
			CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Id", true);
			return;
		}

		CRoomMananger.GetInstance().SearchRoom(roomId);
		// After a successful search request, the panel hides and the input is cleared, as it also
		// is in OnClose.
		gameObject.SetActive(false);
		m_uiRoomName.text = "";
	}
	
	void OnClose()
	{
		gameObject.SetActive(false);
		m_uiRoomName.text = "";
	}
}
