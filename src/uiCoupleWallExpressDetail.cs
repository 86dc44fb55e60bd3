/*
 * Shows one received couple-wall message, as text or as a playable voice clip, and reports the
 * reader's choice back to CoupleWallManager. OnPageInit caches widgets, binds the four buttons and
 * registers the page with CMonoManager under F_UPDATE. OnPageShow loads the message from
 * CurCheckedMessageLogDetail and picks the text or voice view depending on whether voice_url is
 * empty. Tapping the voice button starts or stops playback. Update steps a three-icon animation
 * while playback is flagged, and stops it when CChatManager raises IsNeedStopVoiceAni.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;

public class uiCoupleWallExpressDetail : IMonoBase
{
    private UILabel textContentTrans;
    /// <summary>
    /// Null until OnPageShow. Update reads voice_url from it, so the page has to be shown before
    /// its updates run.
    /// </summary>
    private MessageLogInfoUnit m_dataUnit = null;
    private Transform voiceTrans;

    private UISprite m_voiceSprite;
    private UILabel m_voiceLength;
    private bool bNeedPlayVoiceAnim = false;

    private UISprite[] m_uiAniResources;
    /// <summary>
    /// Seconds between animation steps.
    /// </summary>
    private float m_RateTime = (0.3f);
    private float m_TotalTime = (0.0f);
    /// <summary>
    /// Current animation step, from 1 to 3. It is not reset when playback restarts, so a new clip
    /// continues from the last step.
    /// </summary>
    private int m_DisplayedCnt = (1);

    #region 继承自IMonoBase
    public override void OnPageInit() {
        textContentTrans = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/uiRoot/text_Input/content");
        voiceTrans = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/voice_Btn");
        m_voiceLength = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/uiRoot/voice_Btn/root/Label 3");
        m_voiceSprite = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/uiRoot/voice_Btn/root/readyToPlay");
        m_uiAniResources = new UISprite[3];
        m_uiAniResources[0] = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/uiRoot/voice_Btn/root/voiceAnimation/voiceIcon1");
        m_uiAniResources[1] = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/uiRoot/voice_Btn/root/voiceAnimation/voiceIcon2");
        m_uiAniResources[2] = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/uiRoot/voice_Btn/root/voiceAnimation/voiceIcon3");

        BindBtnClk("uiRootMin/uiRoot/Button/btnClose", OnClickCloseBtn);
        BindBtnClk("uiRootMin/uiRoot/Button/btnRefuse", OnClickRefuseBtn);
        BindBtnClk("uiRootMin/uiRoot/Button/btnAgree", OnClickAgreeBtn);
        BindBtnClk("uiRootMin/uiRoot/voice_Btn", OnClickPlayAudio);

        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }
    public override void OnPageShow() {
        m_dataUnit = CoupleWallManager.GetInstance().CurCheckedMessageLogDetail;
        if ("" == m_dataUnit.voice_url) {
            CMiscHelp.SetActive(textContentTrans, true);
            CMiscHelp.SetActive(voiceTrans, false);

            textContentTrans.GetComponent<UILabel>().text = m_dataUnit.context;
        } else {
            CMiscHelp.SetActive(textContentTrans, false);
            CMiscHelp.SetActive(voiceTrans, true);

            // Converts milliseconds to whole seconds with a '' suffix: 2600 gives 2.6 and "3''".
            // Mathf.RoundToInt sends exact halves to the even integer, so 2500 gives "2''".
            m_voiceLength.text = (Mathf.RoundToInt(1.0f * m_dataUnit.voice_length / 1000)).ToString() + "''";
        }
    }
    public override void Update() {
        if ("" != m_dataUnit.voice_url) {
            // This check does not test bNeedPlayVoiceAnim, so an open detail page takes and clears
            // the shared stop flag even when it is not animating.
            if (CChatManager.GetInstance().IsNeedStopVoiceAni == true) {
                SetPlayVoiceAni(false);
                CChatManager.GetInstance().IsNeedStopVoiceAni = false;
                return;
            }

            if (bNeedPlayVoiceAnim) {
                m_TotalTime += UnityEngine.Time.deltaTime;
                if (m_TotalTime >= m_RateTime) {
                    m_TotalTime = 0.0f;

                    // Steps 1→2→3→1 once every m_RateTime. Through _SetVoiceAnimation this shows
                    // 3, then 1, then 2 icons.
                    switch (m_DisplayedCnt) {
                        case 1:
                            m_DisplayedCnt = 2;
                            break;
                        case 2:
                            m_DisplayedCnt = 3;
                            break;
                        case 3:
                            m_DisplayedCnt = 1;
                            break;
                    }

                    _SetVoiceAnimation(m_DisplayedCnt);
                }
            }
        }
    }
    public override void OnPageHide() {
        base.OnPageHide();
        if (bNeedPlayVoiceAnim) {
            // Playback is stopped only while the animation flag is still set.
            CYunvaSDK.GetInstance().StopPlay();
        }
    }
    #endregion

    private void OnClickCloseBtn(GameObject go) {
        // Close, agree and refuse report 1, 2 and 3 to SetExpressDetailResult before hiding the
        // page.
        CoupleWallManager.GetInstance().SetExpressDetailResult(1);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SeeCoupleWallExpressDetail);
    }

    private void OnClickRefuseBtn(GameObject go) {
        CoupleWallManager.GetInstance().SetExpressDetailResult(3);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SeeCoupleWallExpressDetail);
    }
    private void OnClickAgreeBtn(GameObject go) {
        CoupleWallManager.GetInstance().SetExpressDetailResult(2);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SeeCoupleWallExpressDetail);
    }

    private void OnClickPlayAudio(GameObject go) {
        string curVoice = CYunvaSDK.GetInstance().getCurVoice();
        // A match with the SDK's current voice means this clip is the one playing, so the tap
        // stops it; otherwise the tap plays this clip.
        if (m_dataUnit.voice_url == curVoice) {
            m_voiceSprite.spriteName = "previousButton";
            SetPlayVoiceAni(false);
            CYunvaSDK.GetInstance().StopPlay();
        } else {
            // Clears any pending stop request first, so the next Update does not cancel the
            // animation that was just started.
            CChatManager.GetInstance().IsNeedStopVoiceAni = false;
            bNeedPlayVoiceAnim = true;
            m_voiceSprite.spriteName = "anniu05";
            CYunvaSDK.GetInstance().PlayAudio(m_dataUnit.voice_url);
        }
    }

    void SetPlayVoiceAni(bool bNeedPlay) {
        bNeedPlayVoiceAnim = bNeedPlay;
        if (!bNeedPlay) {
            // Step 2 shows all three icons, which is how the icon looks when not playing.
            _SetVoiceAnimation(2);
        }
    }

    private void _SetVoiceAnimation(int displayedCnt) {
        if (displayedCnt < 1 || displayedCnt > 3) return;

        int iLoopTmp = m_uiAniResources.Length;
        for (int i = 0; i < iLoopTmp; i++) {
            m_uiAniResources[i].gameObject.SetActive(false);
        }

        // Shows the first (displayedCnt % 3) + 1 icons: 1 shows two, 2 shows three and 3 shows
        // one. The range check above keeps the input between 1 and 3.
        iLoopTmp = displayedCnt % m_uiAniResources.Length + 1;
        for (int i = 0; i < iLoopTmp; i++) {
            m_uiAniResources[i].gameObject.SetActive(true);
        }
    }
}
