/*
 * Runs a room settings panel with editable room name and password fields and labels that summarize
 * the music, scene and dance mode. OnPageInit finds the labels, caps the name input from config,
 * and registers three refresh watchers, running each callback once so the labels fill at once.
 * OnDestroy removes the same watchers. OnEnable reads the stored name and password from the scene
 * net property into both the remembered old values and the visible fields. Close and OK share one
 * handler. OK checks the name, requests only the fields that changed, then hides whichever
 * room-setting page exists.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiRoomSetting : MonoBehaviour
{
	void Awake()
	{
		m_OldName = string.Empty;
		m_OldPassword = string.Empty;
	}

	public void OnPageInit()
	{
		m_NewName = transform.Find("uiRootMin/inputName/Label").GetComponent<UILabel>();
		m_NewPassword = transform.Find("uiRootMin/inputPassword/Label").GetComponent<UILabel>();
		m_musicName = transform.Find("uiRootMin/musicinfo/1/root/label").GetComponent<UILabel>();
		m_secenName = transform.Find("uiRootMin/musicinfo/2/root/label").GetComponent<UILabel>();
		m_modeName = transform.Find("uiRootMin/musicinfo/3/root/label").GetComponent<UILabel>();

		m_Input = m_NewName.transform.parent.GetComponent<UIInput>();
		// The fallback string is used when the config lacks the key, and SetInputLimit interprets
		// its format.
		string maxBytesCount = CMiscConfig.GetInstance().GetValue("roomNameMax", "8,0");
		CMiscHelp.SetInputLimit(m_Input, maxBytesCount);

		WaitingRoomHelper.IsNeedRefreshMusicName().AddWatcher(OnCallBack_MusicName);
		// A null event fills the label now instead of waiting for the first notification.
		OnCallBack_MusicName(null);
		WaitingRoomHelper.IsNeedRefreshSceneName().AddWatcher(OnCallBack_SceneName);
		OnCallBack_SceneName(null);
		WaitingRoomHelper.IsNeedRefreshDanceMode().AddWatcher(OnCallBack_DanceMode);
		OnCallBack_DanceMode(null);
	}

	void OnCallBack_MusicName(IEventBase evt)
	{
		SetMusicLabelText();
	}

	void OnCallBack_SceneName(IEventBase evt)
	{
		_SetSceneInfo();
	}

	/// <summary>
	/// A mode change rebuilds the music label as well as the mode label.
	/// </summary>
	void OnCallBack_DanceMode(IEventBase evt)
	{
		SetModeLabelText();
		SetMusicLabelText();
	}

	/// <summary>
	/// Removes exactly the handlers added in OnPageInit, so the watchers stop calling into this
	/// destroyed component.
	/// </summary>
	void OnDestroy()
	{
		WaitingRoomHelper.IsNeedRefreshMusicName().RemoveWatcher(OnCallBack_MusicName);
		WaitingRoomHelper.IsNeedRefreshSceneName().RemoveWatcher(OnCallBack_SceneName);
		WaitingRoomHelper.IsNeedRefreshDanceMode().RemoveWatcher(OnCallBack_DanceMode);
	}

	void OnClkChooseMusic()
	{
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomSetSong);
	}

	void OnClkChooseScene()
	{
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomSetScene);
	}

    void OnClkChooseMode()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WaitingRoomSetMode);
    }

	void _SetSceneInfo()
	{
		if (m_secenName == null)
		{
			return;
		}
		
		// A negative RandomStageModel shows the localized random text. Otherwise StageModel is
		// looked up by id, and it defaults to -1 when absent.
		int randomStage = IHelp.GetSceneManager().GetSceneNetProperty().GetInt ("RandomStageModel", 0);
		if (randomStage < 0)
		{
			m_secenName.text = string.Format("{0} : {1}", CTextHelp.GetInstance().GetText("Scene"), CTextHelp.GetInstance().GetText("random_music_name"));
			return;
		}
		int sceneId = IHelp.GetSceneManager().GetSceneNetProperty ().GetInt ("StageModel", -1);
		m_secenName.text = string.Format("{0} : {1}", CTextHelp.GetInstance ().GetText ("Scene"), DanceSceneManager.GetInstance ().GetSceneNameByID (sceneId));
	}

	void OnEnable()
	{
		_InitUI();
	}

	void OnButtonClickedProc(GameObject destObj)
	{
		if(null == destObj)
			return;
		
		switch(destObj.name)
		{
		case "btnClose":
		case "btnOK":
		{
			if(destObj.name=="btnOK")
			{
				// A sensitive name shows a hint, and the break skips both change requests and the
				// hide, so the panel stays open.
				if (
					CSensitiveWordManager.GetInstance().IfExistSensitiveWord(m_NewName.text))
				{
					CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Name_Exist_Sensitive_Word",true);
					break;
				}
				// Requests are sent only for fields that differ from the values captured in
				// _InitUI. For example, renaming while leaving the password untouched sends just
				// ChangeRoomName.
				if(m_NewName.text != m_OldName)
				{
					WaitingRoomHelper.RequestChangeRoomInfo(enumChangeRoomInfoType.ChangeRoomName,m_NewName.text);
				}
				if(m_NewPassword.text != m_OldPassword)
				{
					WaitingRoomHelper.RequestChangeRoomInfo(enumChangeRoomInfoType.ChangePassword,m_NewPassword.text);
				}
			}
			
			// Only one page is hidden, and WaitingRoomSetRoom is checked before ChatRoomSet.
			if(CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_WaitingRoomSetRoom))
			{
				CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetRoom);
			}
			else if(CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_ChatRoomSet))
			{
				CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ChatRoomSet);
			}
			
		}break;
		}
	}
	
	void SetMusicLabelText()
	{
		if(m_musicName == null)
		{
			return;
		}
		
		// SetMusicInfo writes the bare music text into the label, and the next line prefixes it.
		// Because each call overwrites the label first, repeated refreshes never stack prefixes.
		WaitingRoomHelper.SetMusicInfo(m_musicName);
		m_musicName.text = string.Format("{0} : {1}",CTextHelp.GetInstance().GetText("Music"),m_musicName.text);
	}

	void SetModeLabelText()
	{
		if (m_modeName == null)
		{
			return;
		}
		WaitingRoomHelper.SetModeInfo(m_modeName);
		m_modeName.text = string.Format("{0} : {1}",CTextHelp.GetInstance().GetText("Mode"),m_modeName.text);
	}

	void _InitUI()
	{
		// _InitUI reads m_NewName, so OnPageInit must have run before the object is enabled.
		m_OldName = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomName","");
		m_OldPassword = IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr("RoomPwd","");
		
		// An empty stored name shows the localized default name while m_OldName stays empty.
		// Pressing OK unchanged therefore still sends a rename to the default name.
		m_NewName.text = string.IsNullOrEmpty(m_OldName) ? CTextHelp.GetInstance().GetText("Room_Default_Name") : m_OldName;
		m_NewPassword.text = m_OldPassword;
		
		SetMusicLabelText();
		_SetSceneInfo();
		SetModeLabelText();
	}

	UILabel m_NewName;
	UILabel m_NewPassword;
	UIInput m_Input;
	UILabel m_musicName;
	UILabel m_secenName;
    UILabel m_modeName;
	/// <summary>
	/// These hold the last values read from room properties, and OK compares the fields against
	/// them.
	/// </summary>
	string m_OldName;
	string m_OldPassword;
}
