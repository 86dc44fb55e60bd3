/*
 * Password prompt for joining a locked room. Init clears the field, remembers the room id and
 * shows the panel, and it needs OnPageInit to have cached the input first. OnConfirm hands the id
 * and the typed password to the room manager to join.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiPassWordCheck : MonoBehaviour {

    UIInput m_uiPassWord;
    int m_roomId;

	private bool isPageInit = false;
	public void OnPageInit() {
		if (!isPageInit) {
			isPageInit = true;
			m_uiPassWord = transform.Find("uiRootMin/checkBox/input_SearchKey").GetComponent<UIInput>();
		}
	}

    float mTimerIndex = 0;
    void OnConfirm()
    {
        //防止多次点击
        float now = Time.realtimeSinceStartup;
        // Clicks within 2 seconds of the last accepted one only show a hint. Because mTimerIndex
        // starts at 0, the first click is blocked only in the first 2 seconds after startup.
        if (now - mTimerIndex < 2f) {
            string hint = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(hint, true);
            return;
        }
        mTimerIndex = now;
        // Text over 4 characters is rejected, but the click timer has already been reset by then.
        if (m_uiPassWord.text.Length > 4)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Pwd_Out_Of_Max_Len", true);
            return;
        }
        CRoomMananger.GetInstance().CurRoomID = m_roomId;
        CRoomMananger.GetInstance().CurPassword = m_uiPassWord.text;
        CRoomMananger.GetInstance().JoinRoomWithPassword();
    }

    void OnClose()

    {
        this.gameObject.SetActive(false);
    }

    public void Init(int roomId)
    {
        m_uiPassWord.text = "";
        m_roomId = roomId;
        this.gameObject.SetActive(true);
    }
}
