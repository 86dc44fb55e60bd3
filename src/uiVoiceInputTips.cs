/*
 * Drives the voice-input hint overlay, which shows one of three tips: recording, stop, or a
 * too-short warning. SetVoiceInputTip hides all three and activates only the chosen one together
 * with its parent. Update animates the recording icons and ends the warning on its own after a
 * short delay. The enumVoiceInputTip_Count value stands for no tip and is the state after Awake.
 * OnPageInit must run before SetVoiceInputTip, which uses the cached transforms.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

public class uiVoiceInputTips : MonoBehaviour
{
    private Transform m_TipStartInput;
    private UISprite[] m_AniResources;
    private Transform m_TipStopInput;
    private Transform m_TipNeedMoreTime;
    private UILabel m_StartLabel;
    private UILabel m_needMoreTimeLable;
    private UILabel m_StopLabel;
    //vars
    private bool isPageInit = false;
    private enumVoiceInputTip m_TipType;
    private int m_DisplayedCnt;
    private float m_TotalTime;
    /// <summary>
    /// Seconds between animation steps, set to 0.3 in Awake.
    /// </summary>
    private float m_RateTime;
    private bool m_IsNeedPlay;

    private float m_ContinueTime;
    /// <summary>
    /// Seconds the too-short warning stays up before Update clears it.
    /// </summary>
    private float MAX_CONTINUE_TIME = 0.5f;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_TipStartInput = transform.Find("startInput");
            m_AniResources = new UISprite[3];
            m_AniResources[0] = transform.Find("startInput/voiceIcon").GetComponent<UISprite>();
            m_AniResources[1] = transform.Find("startInput/voiceIcon1").GetComponent<UISprite>();
            m_AniResources[2] = transform.Find("startInput/voiceIcon11").GetComponent<UISprite>();
            m_TipStopInput = transform.Find("stopInput");
            m_TipNeedMoreTime = transform.Find("needMoreTime");

            m_StartLabel = m_TipStartInput.Find("Label").GetComponent<UILabel>();
            m_needMoreTimeLable = m_TipNeedMoreTime.Find("Label").GetComponent<UILabel>();
            m_StopLabel = m_TipStopInput.Find("Label").GetComponent<UILabel>();

            m_StartLabel.text = CTextHelp.GetInstance().GetText("WndChat_voiceInputTips_startInput");
            m_needMoreTimeLable.text = CTextHelp.GetInstance().GetText("WndChat_voiceInputTips_needMoreTime");
            m_StopLabel.text = CTextHelp.GetInstance().GetText("WndChat_voiceInputTips_stopInput");
        }
    }

    void Awake()
    {
        m_TipType = enumVoiceInputTip.enumVoiceInputTip_Count;
        m_DisplayedCnt = 0;
        m_TotalTime = 0;
        m_RateTime = 0.3f;
        m_IsNeedPlay = false;

        m_ContinueTime = 0;
    }

    void Update()
    {
        // Elapsed time is accumulated and one step is taken per m_RateTime. SetVoiceInputTip does
        // not reset m_TotalTime, so the first step after a restart can come sooner than 0.3
        // seconds.
        if (m_IsNeedPlay && enumVoiceInputTip.enumVoiceInputTip_Start==m_TipType)
        {
            m_TotalTime += Time.deltaTime;
            if (m_TotalTime < m_RateTime)
            {
                return;
            }
            m_TotalTime = 0;
            // m_DisplayedCnt cycles 1, 2, 3, 1. The case for 1 shows two icons, 2 shows three and
            // 3 shows one, so the visible count goes 2, 3, 1 and repeats. Any other value takes no
            // step.
            switch (m_DisplayedCnt)
            {
                case 1:
                    m_AniResources[0].gameObject.SetActive(true);
                    m_AniResources[1].gameObject.SetActive(true);
                    m_AniResources[2].gameObject.SetActive(false);
                    m_DisplayedCnt = 2;
                    break;
                case 2:
                    m_AniResources[0].gameObject.SetActive(true);
                    m_AniResources[1].gameObject.SetActive(true);
                    m_AniResources[2].gameObject.SetActive(true);
                    m_DisplayedCnt = 3;
                    break;
                case 3:
                    m_AniResources[0].gameObject.SetActive(true);
                    m_AniResources[1].gameObject.SetActive(false);
                    m_AniResources[2].gameObject.SetActive(false);
                    m_DisplayedCnt = 1;
                    break;
                default:
                    break;
            }

        }

        if (enumVoiceInputTip.enumVoiceInputTip_NotEnoughTime == m_TipType)
        {
            // With MAX_CONTINUE_TIME at 0.5, at 60 frames a second the warning clears after about
            // 30 frames by switching to the Count value, which hides every tip.
            m_ContinueTime += Time.deltaTime;
            if (m_ContinueTime >= this.MAX_CONTINUE_TIME)
            {
                SetVoiceInputTip(enumVoiceInputTip.enumVoiceInputTip_Count);
            }
        }
    }

    public void SetVoiceInputTip(enumVoiceInputTip destTip)
    {
        m_TipType = destTip;
        m_TipStartInput.gameObject.SetActive(false);
        m_TipStopInput.gameObject.SetActive(false);
        m_TipNeedMoreTime.gameObject.SetActive(false);
        m_IsNeedPlay = false;
        switch (destTip)
        {
            case enumVoiceInputTip.enumVoiceInputTip_Start:
                // The parent is activated too, since a tip under an inactive parent would stay
                // hidden; switching to another tip does not deactivate the parent.
                m_TipStartInput.parent.gameObject.SetActive(true);
                m_TipStartInput.gameObject.SetActive(true);
                // Restarts the animation from its first step, though the icons keep whatever
                // pattern they last had until the next step.
                m_DisplayedCnt = 1;
                m_IsNeedPlay = true;
                break;
            case enumVoiceInputTip.enumVoiceInputTip_Stop:
                m_TipStopInput.parent.gameObject.SetActive(true);
                m_TipStopInput.gameObject.SetActive(true);
                break;
            case enumVoiceInputTip.enumVoiceInputTip_NotEnoughTime:
                m_TipNeedMoreTime.parent.gameObject.SetActive(true);
                m_TipNeedMoreTime.gameObject.SetActive(true);
                m_ContinueTime = 0;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// After the warning expires on its own, this returns enumVoiceInputTip_Count.
    /// </summary>
    public enumVoiceInputTip GetVoiceInputTipType()
    {
        return m_TipType;
    }
}//~ uiVoiceInputTips
