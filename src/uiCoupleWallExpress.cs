/*
 * Drives the page where the player sends a couple-wall message to one target user, either typed or
 * as a voice recording. OnPageInit looks up the child widgets and registers two callbacks with
 * CoupleWallManager, so it must run before the other methods. OnPageShow then resets the hint and
 * switches to text mode. In voice mode, OnVoiceStartProc starts recording and saves the pointer
 * height, Update compares the live height with it to flip the hint between start and stop, and
 * OnVoiceStopProc reads that hint to either upload or cancel. Both the text path and the voice
 * callback send through ExpressInCoupleWall and then close the page.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;

public class uiCoupleWallExpress : MonoBehaviour {
    enum enumInputType
    {
        enumInputType_Voice = 0,
        enumInputType_Text,
        enumInputType_Count
    }
    private UIInput m_Input;
    private UISprite m_textBG, m_voiceBG;
    private Transform m_voiceBtnTrans, m_readyToRecord, m_RecordingTrans, m_waitRoot;
    private GameObject m_VoiceInputTips;

    /// <summary>
    /// Stays -1 until the first mode click, so the first OnClickTextMode call always applies. After
    /// that, 0 means text and 1 means voice, and clicking the mode that is already active does
    /// nothing.
    /// </summary>
    private int m_mode = -1;
    /// <summary>
    /// Static, so the chosen input type is shared by every instance and kept across page shows. The
    /// voice start and stop handlers return early unless it is Voice.
    /// </summary>
    static private enumInputType s_CurrentInputType = enumInputType.enumInputType_Text;

    #region 按住录音相关
    private bool m_IsVoiceInputNow = false;
    /// <summary>
    /// Upward pointer travel, in screen pixels, at or beyond which releasing cancels the recording
    /// instead of sending it.
    /// </summary>
    private const float c_SlideDistanceForCancelVoiceInput = 150.0f;
    private float m_VPosVoiceInputStart = 0.0f;            //按下录音时候的位置(手机屏幕唯一)
    private UIButtonMessage[] m_uiButtonMessage = null;
    #endregion
    private Transform m_textLimit, m_voiceLimit;

    public void OnPageInit() {
        m_Input = CMiscHelp.GetChildComponent<UIInput>(transform, "uiRootMin/uiRoot/text_Input");
        m_voiceBtnTrans = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/voice_Btn");
        m_readyToRecord = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/bgVoiceReadyToRecord");
        m_RecordingTrans = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/bgVoiceRecording");
        m_waitRoot = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/wait_Root");
        m_textBG = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/uiRoot/Button/text/inner 2");
        m_voiceBG = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/uiRoot/Button/yuyin/inner 2");
        m_textLimit = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/restWordNum");
        m_voiceLimit = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/voiceLimit");
        m_VoiceInputTips = transform.Find("uiRootMin/uiRoot/voiceInputTips").gameObject;
        // The manager calls OnVoiceExpressCallBack with the voice result and SetWaitState to
        // toggle the wait view, so both hooks point at this instance from init on.
        CoupleWallManager.GetInstance().CurExpressVoiceCallBack = OnVoiceExpressCallBack;
        CoupleWallManager.GetInstance().CurFreshCoupleWallExpressVoiceBtn = SetWaitState;
    }

    public void OnPageShow() {
        // Count is the same value OnVoiceStopProc sets once a recording ends, so each show starts
        // with the tips in that state.
        m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Count);
        // Resets to text mode only if voice mode was active or this is the first show; when m_mode
        // is already 0 the call changes nothing.
        OnClickTextMode(null);
    }

    void Update() {
        if (m_IsVoiceInputNow) {
            float PosNow = Input.mousePosition.y;
            float DeltaY = PosNow - m_VPosVoiceInputStart;
            enumVoiceInputTip CurrentTipType = m_VoiceInputTips.GetComponent<uiVoiceInputTips>().GetVoiceInputTipType();
            // Example: pressing at y = 200 and dragging to y = 360 gives DeltaY 160, which is at
            // least 150, so the hint becomes Stop. Dragging back to y = 300 gives 100 and restores
            // Start. The tip is only rewritten when its type changes.
            if (DeltaY >= c_SlideDistanceForCancelVoiceInput) {
                if (enumVoiceInputTip.enumVoiceInputTip_Stop != CurrentTipType) {
                    m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Stop);
                }
            } else {
                if (enumVoiceInputTip.enumVoiceInputTip_Start != CurrentTipType) {
                    m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Start);
                }
            }
        }
    }

    public void OnPageHide()
    {
    }

    void OnVoiceStartProc()
    {
        if ( enumInputType.enumInputType_Voice != s_CurrentInputType )
        {
            return;
        }

        CMiscHelp.SetActive(m_readyToRecord, false);
        CMiscHelp.SetActive(m_RecordingTrans, true);
        m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Start);
        m_IsVoiceInputNow = true;
        // Saved so Update can measure how far the pointer has slid upward from the press point.
        m_VPosVoiceInputStart = Input.mousePosition.y;
        int recordType = (int)CChatManager.GetInstance().ActiveChannel;
        string strRecordType = recordType.ToString();
        // For the express channel the target user ID is added after a '|': a target of 12345 turns
        // the channel number N into "N|12345". Other channels send the number alone.
        if (enumChatChannel.enumChatChannel_CoupleWall_Express == CChatManager.GetInstance().ActiveChannel) {
            strRecordType = strRecordType + "|" + CoupleWallManager.GetInstance().curExpressTargetUserID;
        }
        CYunvaSDK.GetInstance().StartRecord(strRecordType);
    }

    //停止语音输入
    void OnVoiceStopProc() {
        if (enumInputType.enumInputType_Voice != s_CurrentInputType) {
            return;
        }
        CMiscHelp.SetActive(m_readyToRecord, true);
        CMiscHelp.SetActive(m_RecordingTrans, false);
        // Read before the hint is reset, because the hint shown at release decides the outcome:
        // Start means send, anything else means cancel.
        enumVoiceInputTip EndTipType = m_VoiceInputTips.GetComponent<uiVoiceInputTips>().GetVoiceInputTipType();
        m_VoiceInputTips.GetComponent<uiVoiceInputTips>().SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Count);
        m_IsVoiceInputNow = false;
        m_VPosVoiceInputStart = 0.0f;
        if (enumVoiceInputTip.enumVoiceInputTip_Start == EndTipType) {
            // The upload flag is set before StopRecord in both branches. The send branch also
            // shows the wait view until the manager calls SetWaitState(false), while the cancel
            // branch leaves the voice button visible.
            CChatManager.GetInstance().SetbUpLoadAudio(true);
            CYunvaSDK.GetInstance().StopRecord();
            SetWaitState(true);
        } else {
            CChatManager.GetInstance().SetbUpLoadAudio(false);
            CYunvaSDK.GetInstance().StopRecord();
        }
    }

    /// <summary>
    /// Swaps the voice button for the wait view and back. The manager also reaches this method
    /// through CurFreshCoupleWallExpressVoiceBtn.
    /// </summary>
    void SetWaitState(bool bWait) {
        if (bWait) {
            CMiscHelp.SetActive(m_waitRoot, true);
            CMiscHelp.SetActive(m_voiceBtnTrans, false);
        } else {
            CMiscHelp.SetActive(m_waitRoot, false);
            CMiscHelp.SetActive(m_voiceBtnTrans, true);
        }
    }

    void OnClickCloseBtn(GameObject go) {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CoupleWallExpress);
    }

    void OnClickSendBtn(GameObject go) {
        long targetUserID = CoupleWallManager.GetInstance().curExpressTargetUserID;
        string text = m_Input.label.text;
        string voice_url = "";
        // Only an exactly empty label is rejected, with a confirm box; whitespace-only text still
        // goes out.
        if ("" == text) {
            string tip = CTextHelp.GetInstance().GetText("context_empty", "context_empty");
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, tip, null);
            return;
        }
        // The text path always sends an empty voice_url. The voice path in OnVoiceExpressCallBack
        // does the reverse, with empty text and its string as the third argument.
        CoupleWallManager.GetInstance().ExpressInCoupleWall(targetUserID, text, voice_url);
        OnClickCloseBtn(null);
    }

    void OnClickTextMode(GameObject go) {
        if (m_mode != 0) {
            m_mode = 0;
            s_CurrentInputType = enumInputType.enumInputType_Text;
            m_textBG.spriteName = "anniu08";
            m_voiceBG.spriteName = "anniu07";
            CMiscHelp.SetActive(m_Input, true);
            CMiscHelp.SetActive(m_voiceBtnTrans, false);
            CMiscHelp.SetActive(m_textLimit, true);
            CMiscHelp.SetActive(m_voiceLimit, false);
        }
    }

    void OnClickVoiceMode(GameObject go)
    {
        if (m_mode != 1)
        {
            m_mode = 1;
            s_CurrentInputType = enumInputType.enumInputType_Voice;
            m_textBG.spriteName = "anniu07";
            m_voiceBG.spriteName = "anniu08";
            CMiscHelp.SetActive(m_Input, false);
            CMiscHelp.SetActive(m_voiceBtnTrans, true);
            CMiscHelp.SetActive(m_textLimit, false);
            CMiscHelp.SetActive(m_voiceLimit, true);
            // Voice mode sets the chat channel to the couple-wall express channel, which makes
            // OnVoiceStartProc add the target ID to the record tag.
            CChatManager.GetInstance().ActiveChannel = enumChatChannel.enumChatChannel_CoupleWall_Express;
        }
    }

    /// <summary>
    /// Called by CoupleWallManager through CurExpressVoiceCallBack. The received string goes out as
    /// the voice argument with empty text, and the page then closes.
    /// </summary>
    void OnVoiceExpressCallBack(string voice_txt) {
        CoupleWallManager.GetInstance().ExpressInCoupleWall(CoupleWallManager.GetInstance().curExpressTargetUserID, "", voice_txt);
        OnClickCloseBtn(null);
    }
}
