/*
 * Runs the play mode page, whose buttons start PVE or the ladder mode. In Awake, each Btn_Laddr
 * child under root/BTList gets a LabberBT, and clicks are routed by button name. Showing the page
 * hides the shared top UI and the avatar; hiding the page brings the top UI back, and disabling
 * the object shows the avatar again.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class ScenePersonalWndPlayMode : MonoBehaviour
{
	private void Awake()
	{
		Transform btList = base.transform.FindChild("root/BTList");
		foreach (Transform child in btList)
		{
			if (child.name == "Btn_Laddr")
			{
				child.gameObject.AddComponent<LabberBT>();
			}
		}
	}

	private void OnEnable()
	{
		CMiscHelp.SetAvatarVisible(false);
	}

	private void OnDisable()
	{
		CMiscHelp.SetAvatarVisible(true);
	}

	public void OnPageShow()
	{
		Camera uICamera = IHelp.GetUICamera();
		if (null != uICamera)
		{
			// DontRequireReceiver stops an error from being logged when nothing on the camera
			// handles the message.
			uICamera.gameObject.SendMessage("ShowUITopShared", false, SendMessageOptions.DontRequireReceiver);
		}
		CMiscHelp.SetAvatarVisible(false);
	}

	public void OnPageHide()
	{
		Camera uICamera = IHelp.GetUICamera();
		if (null != uICamera)
		{
			uICamera.transform.SendMessage("ShowUITopShared", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnClkStartPVE()
	{
		CInputStatistics.Increase(SIT.PVE);
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PVE);
	}

	public void OnCllStartLabbr()
	{
		int openLevel = CQualifyingManager.GetInstance().OpenLevel;
		int level = IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0);
		// Applies the same Level against OpenLevel rule as LabberBT; below it, a hint naming the
		// required level is shown and nothing opens.
		if (openLevel > level)
		{
			string text = string.Format(CTextHelp.GetInstance().GetText("Qualifying_LevelNotEnough"), openLevel);
			CMiscHelp.ShowMessageHint(text, true);
			return;
		}
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Qualifying);
		CLeveluprewardConfig.GetInstance().SetCurrentEnterOutLev();
	}

	public void OnClickBt(GameObject gObj)
	{
		Debug.Log(gObj.name);
		string name;
		// Btn_PVE opens PVE, Btn_Laddr falls through to the ladder call, and any other name does
		// nothing.
		if ((name = gObj.name) != null)
		{
			if (!(name == "Btn_PVE"))
			{
				if (!(name == "Btn_Laddr"))
				{
					return;
				}
			}
			else
			{
				this.OnClkStartPVE();
				return;
			}
			this.OnCllStartLabbr();
		}
	}
}
