/*
 * Shows one public couple-wall entry, read from CoupleWallManager.CurCheckedPublicDetail on each
 * show, as either its text or a voice play button. The express button is hidden on the viewer's
 * own entry. Pressing it requires at least one of prop 20004; once the user confirms, the entry's
 * author becomes the express target and the express page replaces this one. The voice button
 * starts or stops playback through CYunvaSDK.
 */
namespace ZaldaDor {
using UnityEngine;
using System.Runtime.CompilerServices;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;

public class uiCoupleWallPublicDetail : IMonoBase
{
	private Transform textContentTrans;

	private Transform voiceTrans;

	private UISprite m_voiceSprite;

	private CoupleWallInfoUnit m_dataUnit;

	private Transform m_expressBtn;

	/// <summary>
	/// Caches the child widgets by hierarchy path; OnPageShow and the click handlers read these
	/// fields, so this must run first.
	/// </summary>
	public override void OnPageInit()
	{
		this.BindBtnClk("uiRootMin/uiRoot/Button/btnClose", new UIEventListener.VoidDelegate(this.OnClickCloseBtn));
		this.BindBtnClk("uiRootMin/uiRoot/Button/btnOK", new UIEventListener.VoidDelegate(this.OnClickExpressBtn));
		this.BindBtnClk("uiRootMin/uiRoot/voice_Btn", new UIEventListener.VoidDelegate(this.OnClickPlayAudio));
		this.textContentTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/text_Input/content");
		this.voiceTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/voice_Btn");
		this.m_expressBtn = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/Button/btnOK");
		this.m_voiceSprite = CMiscHelp.GetChildComponent<UISprite>(base.transform, "uiRootMin/uiRoot/voice_Btn/root/bgVoiceReadyToRecord/readyToPlay");
	}

	public override void OnPageShow()
	{
		// Read at every show, so the caller must set CurCheckedPublicDetail before this page
		// opens.
		this.m_dataUnit = CoupleWallManager.GetInstance().CurCheckedPublicDetail;
		if (this.m_dataUnit.userID == IHelp.GetMainRole().GetUserId())
		{
			CMiscHelp.SetActive(this.m_expressBtn, false);
		}
		else
		{
			CMiscHelp.SetActive(this.m_expressBtn, true);
		}
		string voiceUrl = this.m_dataUnit.voice_url;
		// An empty voice URL marks a text entry: only the label is shown and filled. Otherwise the
		// text is hidden and only the voice button appears.
		if (voiceUrl == "")
		{
			CMiscHelp.SetActive(this.textContentTrans, true);
			CMiscHelp.SetActive(this.voiceTrans, false);
			this.textContentTrans.GetComponent<UILabel>().text = this.m_dataUnit.context;
		}
		else
		{
			CMiscHelp.SetActive(this.textContentTrans, false);
			CMiscHelp.SetActive(this.voiceTrans, true);
		}
	}

	public override void OnPageHide()
	{
		base.OnDestroy();
	}

	private void OnClickCloseBtn(GameObject go)
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SeeCoupleWallPublicDetail);
	}

	private void OnClickExpressBtn(GameObject go)
	{
		int cardAmount = CPropManager.GetInstance().GetPropAmount(20004);
		// With none held, a confirm-only box with no callback is shown, so nothing follows it.
		if (cardAmount > 0)
		{
			string confirmText = CTextHelp.GetInstance().GetText("lockExpressCard", "lockExpressCard");
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, confirmText, new OnMsgBoxClkCallBack(this.AgreeLockLoveLetter));
		}
		else
		{
			string lackText = CTextHelp.GetInstance().GetText("LackExpressCard", "LackExpressCard");
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, lackText, (OnMsgBoxClkCallBack)null);
		}
	}

	private void AgreeLockLoveLetter(bool bConfirmed, CDataArray cd)
	{
		if (bConfirmed)
		{
			// Reads the manager's current entry again rather than m_dataUnit; the express page is
			// shown before this one is hidden.
			CoupleWallManager.GetInstance().curExpressTargetUserID = CoupleWallManager.GetInstance().CurCheckedPublicDetail.userID;
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_CoupleWallExpress);
			CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SeeCoupleWallPublicDetail);
		}
	}

	private void OnClickPlayAudio(GameObject go)
	{
		string curVoice = CYunvaSDK.GetInstance().getCurVoice();
		// A match with the SDK's current voice means this entry is playing, so the click stops it;
		// any other value starts this entry's audio. The sprite swap is the only visual sign of
		// the state.
		if (this.m_dataUnit.voice_url == curVoice)
		{
			this.m_voiceSprite.spriteName = "previousButton";
			CYunvaSDK.GetInstance().StopPlay();
		}
		else
		{
			this.m_voiceSprite.spriteName = "anniu05";
			CYunvaSDK.GetInstance().PlayAudio(this.m_dataUnit.voice_url);
		}
	}
}
}
