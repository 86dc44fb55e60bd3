/*
 * Publishes a couple-wall post as text or voice. In text mode, the gold or diamond button records
 * a cash type, rejects an empty input and, after confirmation, passes the text to
 * CoupleWallManager.PublishCoupleWallInfo. In voice mode, OnVoiceStartProc starts a CYunvaSDK
 * recording and Update turns an upward slide past a configured distance into a stop tip.
 * OnVoiceStopProc then either uploads the clip and shows a wait state or discards it.
 * CoupleWallManager reports back through the delegates set in OnPageInit, either with voice text
 * to publish at the diamond price after confirmation or to toggle the wait state.
 */
namespace ZaldaDor {
using UnityEngine;
using System.Runtime.CompilerServices;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;

public class uiPublishCoupleWallInfo : MonoBehaviour
{
	/// <summary>
	/// Stays -1 until a publish button sets 0 (gold) or 1 (diamond); PublishConfirm forwards it
	/// unchanged.
	/// </summary>
	private int m_publishCashType = -1;

	/// <summary>
	/// 0 for text, 1 for voice. It starts at -1 so the guard in the first OnClickTextModeBtn call
	/// does not skip it.
	/// </summary>
	private int m_pageID = -1;

	/// <summary>
	/// Static, so every instance shares it; the voice start and stop handlers do nothing unless it
	/// is Voice.
	/// </summary>
	private static uiPublishCoupleWallInfo.enumInputType s_CurrentInputType = uiPublishCoupleWallInfo.enumInputType.enumInputType_Text;

	private UIInput m_Input;

	private Transform m_voiceBtnTrans;

	private Transform m_readyToRecord;

	private Transform m_RecordingTrans;

	private Transform m_tickTrans;

	private Transform m_textLimit;

	private Transform m_voiceLimit;

	private Transform m_waitRoot;

	private UISprite m_textBG;

	private UISprite m_voiceBG;

	private GameObject m_VoiceInputTips;

	private bool m_IsVoiceInputNow;

	private float m_VPosVoiceInputStart;

	/// <summary>
	/// Toggled by the top card button and never reset on show, so the choice carries over between
	/// shows.
	/// </summary>
	private bool bUseTopCard;

	/// <summary>
	/// Upward pointer travel, in Input.mousePosition units, at which a recording switches to the
	/// stop tip.
	/// </summary>
	private float c_SlideDistanceForCancelVoiceInput;

	private enum enumInputType
	{
		enumInputType_Voice,

		enumInputType_Text,

		enumInputType_Count
	}

	/// <summary>
	/// Registers this page's handlers with the manager, which calls them after a voice upload.
	/// </summary>
	public void OnPageInit()
	{
		this.m_Input = CMiscHelp.GetChildComponent<UIInput>(base.transform, "uiRootMin/uiRoot/text_Input");
		this.m_textBG = CMiscHelp.GetChildComponent<UISprite>(base.transform, "uiRootMin/uiRoot/Button/wenben/inner 2");
		this.m_voiceBG = CMiscHelp.GetChildComponent<UISprite>(base.transform, "uiRootMin/uiRoot/Button/yuyin/inner 2");
		this.m_voiceBtnTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/voice_Btn");
		this.m_waitRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/wait_Root");
		this.m_tickTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/Button/zhidingka/inner 3");
		this.m_readyToRecord = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/voice_Btn/bgVoiceReadyToRecord");
		this.m_RecordingTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/voice_Btn/bgVoiceRecording");
		this.m_VoiceInputTips = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/voiceInputTips").gameObject;
		this.m_textLimit = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/TipsTxt");
		this.m_voiceLimit = CMiscHelp.GetChildComponent<Transform>(base.transform, "uiRootMin/uiRoot/voiceLimit");
		CoupleWallManager.GetInstance().CurPublishVoiceCallBack = new CoupleWallManager.OnCoupleWallPublishVoiceCallBack(this.OnPublishVoiceCallBack);
		CoupleWallManager.GetInstance().CurFreshCoupleWallPublishVoiceBtn = new CoupleWallManager.FreshCoupleWallPublishVoiceBtn(this.SetWaitState);
		// Read from config key VoiceCancelDistance, with 100 when the key is absent.
		this.c_SlideDistanceForCancelVoiceInput = CMiscConfig.GetInstance().GetFloat("VoiceCancelDistance", 100f);
	}

	public void OnPageShow()
	{
		// Returns to text mode on each show; if the page is already in text mode, the guard makes
		// this a no-op. Count is also the idle tip value that OnVoiceStopProc sets.
		this.OnClickTextModeBtn(null);
		this.m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Count);
	}

	private void Update()
	{
		if (this.m_IsVoiceInputNow)
		{
			float mouseY = Input.mousePosition.y;
			// Only upward travel counts. With a start at y 200 and the default 100, a pointer at
			// 320 gives 120 and switches to Stop; moving back to 250 gives 50 and restores Start.
			// Downward travel is negative and always stays at Start.
			float slideDistance = mouseY - this.m_VPosVoiceInputStart;
			enumVoiceInputTip curTip = this.m_VoiceInputTips.GetComponent<uiVoiceInputTips>().GetVoiceInputTipType();
			if (slideDistance >= this.c_SlideDistanceForCancelVoiceInput)
			{
				// The current tip is checked first so it is only set when it changes, not on every
				// frame.
				if (curTip != enumVoiceInputTip.enumVoiceInputTip_Stop)
				{
					this.m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Stop);
				}
			}
			else
			{
				if (curTip != enumVoiceInputTip.enumVoiceInputTip_Start)
				{
					this.m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Start);
				}
			}
		}
	}

	public void OnPageHide()
	{
	}

	private void OnClickGoldPublishBtn(GameObject go)
	{
		this.m_publishCashType = 0;
		// Checks the label's text; when it is empty, a notice appears instead of the confirm box.
		if (this.m_Input.label.text == "")
		{
			string emptyText = CTextHelp.GetInstance().GetText("context_empty", "context_empty");
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, emptyText, (OnMsgBoxClkCallBack)null);
		}
		else
		{
			string confirmText = CTextHelp.GetInstance().GetText("CPWallPublishGoldConfirm", "CPWallPublishGoldConfirm");
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, confirmText, new OnMsgBoxClkCallBack(this.PublishConfirm));
		}
	}

	private void OnClickDiamondPublishBtn()
	{
		this.m_publishCashType = 1;
		if (this.m_Input.label.text == "")
		{
			string emptyText = CTextHelp.GetInstance().GetText("context_empty", "context_empty");
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, emptyText, (OnMsgBoxClkCallBack)null);
		}
		else
		{
			string confirmText = CTextHelp.GetInstance().GetText("CPWallPublishDiamondConfirm", "CPWallPublishDiamondConfirm");
			CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, confirmText, new OnMsgBoxClkCallBack(this.PublishConfirm));
		}
	}

	private void PublishConfirm(bool bConfirmed, CDataArray cd)
	{
		if (bConfirmed)
		{
			// Text path: the voice argument is empty and the label text is the content; the top
			// card flag is sent as 1 or 0.
			CoupleWallManager.GetInstance().PublishCoupleWallInfo(this.m_publishCashType, this.bUseTopCard ? 1 : 0, "", this.m_Input.label.text);
			this.CloseUI(null);
		}
	}

	private void CloseUI(GameObject go)
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_PublishCoupleWallInfo);
	}

	private void OnClickTextModeBtn(GameObject go)
	{
		// The guard stops repeat clicks on the active mode from redoing the setup.
		if (this.m_pageID != 0)
		{
			this.m_pageID = 0;
			uiPublishCoupleWallInfo.s_CurrentInputType = uiPublishCoupleWallInfo.enumInputType.enumInputType_Text;
			this.m_textBG.spriteName = "anniu08";
			this.m_voiceBG.spriteName = "anniu07";
			CMiscHelp.SetActive(this.m_Input, true);
			CMiscHelp.SetActive(this.m_voiceBtnTrans, false);
			CMiscHelp.SetActive(this.m_textLimit, true);
			CMiscHelp.SetActive(this.m_voiceLimit, false);
		}
	}

	private void OnClickVoiceModeBtn(GameObject go)
	{
		if (this.m_pageID != 1)
		{
			this.m_pageID = 1;
			uiPublishCoupleWallInfo.s_CurrentInputType = uiPublishCoupleWallInfo.enumInputType.enumInputType_Voice;
			this.m_textBG.spriteName = "anniu07";
			this.m_voiceBG.spriteName = "anniu08";
			CMiscHelp.SetActive(this.m_Input, false);
			CMiscHelp.SetActive(this.m_voiceBtnTrans, true);
			CMiscHelp.SetActive(this.m_textLimit, false);
			CMiscHelp.SetActive(this.m_voiceLimit, true);
			// Voice mode selects the couple-wall public channel, which OnVoiceStartProc reads to
			// build the record tag.
			CChatManager.GetInstance().ActiveChannel = enumChatChannel.enumChatChannel_CoupleWall_Public;
		}
	}

	private void OnClickTopCardBtn(GameObject go)
	{
		// Each click flips both the flag and the tick mark, keeping them in step.
		this.bUseTopCard = !this.bUseTopCard;
		CMiscHelp.SetActive(this.m_tickTrans, this.bUseTopCard);
	}

	private void OnVoiceStartProc()
	{
		if (uiPublishCoupleWallInfo.s_CurrentInputType == uiPublishCoupleWallInfo.enumInputType.enumInputType_Voice)
		{
			CMiscHelp.SetActive(this.m_readyToRecord, false);
			CMiscHelp.SetActive(this.m_RecordingTrans, true);
			this.m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Start);
			this.m_IsVoiceInputNow = true;
			// The press height is the baseline Update measures slide distance from.
			this.m_VPosVoiceInputStart = Input.mousePosition.y;
			// The tag is the channel's integer value. On the couple-wall public channel, the user
			// ID is appended after a bar; for example, channel 5 and user 42 give "5|42".
			int channel = (int)CChatManager.GetInstance().ActiveChannel;
			string recordTag = channel.ToString();
			if (enumChatChannel.enumChatChannel_CoupleWall_Public == CChatManager.GetInstance().ActiveChannel)
			{
				recordTag = recordTag + "|" + IHelp.GetMainRole().GetUserId().ToString();
			}
			CYunvaSDK.GetInstance().StartRecord(recordTag);
		}
	}

	private void OnVoiceStopProc()
	{
		if (uiPublishCoupleWallInfo.s_CurrentInputType == uiPublishCoupleWallInfo.enumInputType.enumInputType_Voice)
		{
			CMiscHelp.SetActive(this.m_readyToRecord, true);
			CMiscHelp.SetActive(this.m_RecordingTrans, false);
			// The last tip must be read before it is reset to Count, because it decides whether to
			// upload.
			enumVoiceInputTip lastTip = this.m_VoiceInputTips.GetComponent<uiVoiceInputTips>().GetVoiceInputTipType();
			this.m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Count);
			this.m_IsVoiceInputNow = false;
			this.m_VPosVoiceInputStart = 0f;
			// Start means no cancel slide: the upload flag is set before StopRecord, and the wait
			// state hides the voice button until the manager answers. Any other tip stops the
			// recording without upload.
			if (lastTip == enumVoiceInputTip.enumVoiceInputTip_Start)
			{
				CChatManager.GetInstance().SetbUpLoadAudio(true);
				CYunvaSDK.GetInstance().StopRecord();
				this.SetWaitState(true);
			}
			else
			{
				CChatManager.GetInstance().SetbUpLoadAudio(false);
				CYunvaSDK.GetInstance().StopRecord();
			}
		}
	}

	/// <summary>
	/// Swaps the voice button for the wait indicator and back; the manager also calls it through
	/// CurFreshCoupleWallPublishVoiceBtn.
	/// </summary>
	private void SetWaitState(bool bWait)
	{
		if (bWait)
		{
			CMiscHelp.SetActive(this.m_waitRoot, true);
			CMiscHelp.SetActive(this.m_voiceBtnTrans, false);
		}
		else
		{
			CMiscHelp.SetActive(this.m_waitRoot, false);
			CMiscHelp.SetActive(this.m_voiceBtnTrans, true);
		}
	}

	private void OnPublishVoiceCallBack(string voice_txt)
	{
		CDataArray callbackArgs = new CDataArray();
		callbackArgs.Push(voice_txt);
		// The voice text travels in the message box's data array and is read back as index 0 in
		// ConfirmDiamondCost.
		string confirmText = CTextHelp.GetInstance().GetText("CPWallPublishDiamondConfirm", "CPWallPublishDiamondConfirm");
		CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, confirmText, new OnMsgBoxClkCallBack(this.ConfirmDiamondCost), callbackArgs, enumMsgBoxCustomKey.MsgBoxKey_Count);
	}

	private void ConfirmDiamondCost(bool bConfirmed, CDataArray cd)
	{
		if (bConfirmed)
		{
			// Voice posts always use cash type 1 regardless of m_publishCashType, with the voice
			// text as the third argument and empty content. Cancelling only clears the wait state
			// so the user can record again.
			CoupleWallManager.GetInstance().PublishCoupleWallInfo(1, this.bUseTopCard ? 1 : 0, cd.GetWideStr(0, ""), "");
			this.CloseUI(null);
		}
		else
		{
			this.SetWaitState(false);
		}
	}
}
}
