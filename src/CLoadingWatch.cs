/*
 * Drives the loading screen UI and picks which loading controller runs. In Start it finishes
 * scene-loaded housekeeping, then adds a controller component chosen from the loading scene name
 * to this GameObject. It also decides whether full-package download mode is on, which switches the
 * tip label to a countdown of the remaining download time. Controllers report progress through
 * SetStep, which turns on the progress group once and then sets the clip window of the bar panel.
 * Update refreshes the download estimate every five seconds and scrolls an overlay texture.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;

public class CLoadingWatch : MonoBehaviour
{
    public UILabel m_LBTips;
    public UIPanel m_panelClipStep;
    public UILabel m_labelTotalTips;
    public Transform m_bg1;
    public Transform m_stepObj;
    public UITexture m_spriteStep;
    public UITexture m_effOverAll;
    public int m_WidgetCount;
    public Transform m_FullDownRoot;
    public Transform background;
    /// <summary>
    /// Filled by OnPageInit from children named "Panel/root0" to "Panel/root{m_WidgetCount-1}";
    /// SetWidgetImage does nothing while it is empty.
    /// </summary>
    private Transform[] m_NotFullDownWidgets;
    /// <summary>
    /// Set in Start for the "personal" and "createrole" scenes when the package service is in
    /// full-download mode. Update clears it once the service leaves that mode.
    /// </summary>
    private bool m_bFullDownloadMode;
    private float m_TimeLabor;
    private bool m_bEnableTotalInfo;

    /// <summary>
    /// m_fTimeLast throttles the estimate refresh, and m_fTimeBegin is the reference point for
    /// elapsed download time. Both are in level-load seconds.
    /// </summary>
    private float m_fTimeLast;
    private float m_fTimeBegin;

    /// <summary>
    /// Builds the widget array only once: when it already holds entries, or m_WidgetCount is 0 or
    /// less, nothing is looked up again.
    /// </summary>
    public void OnPageInit()
    {
        if (0 < m_WidgetCount)
        {
            if (null == m_NotFullDownWidgets || 0 == m_NotFullDownWidgets.Length)
            {
                m_NotFullDownWidgets = new Transform[m_WidgetCount];
                for (int nIndex = 0; nIndex < m_WidgetCount; nIndex++)
                {

                    m_NotFullDownWidgets[nIndex] = transform.Find("Panel/root" + nIndex);
                }
            }
        }
    }

    private void SetBackgroundImage()
    {
        DynamicImageUnit backImageUnit = CDynamicImageManager.GetInstance().GetRandomImageUnit("loading");

        // When no "loading" image unit is available, the background keeps its current texture.
        if (null == backImageUnit)
        {
            return;
        }

        Texture tex = IHelp.GetResManager().GetTexture(backImageUnit.Path);

        background.GetComponent<UITexture>().mainTexture = tex;
    }

    private void SetWidgetImage(bool visible)
    {
        if (null == m_NotFullDownWidgets || 0 >= m_NotFullDownWidgets.Length)
        {
            return;
        }

        // Without an image group, or when visible is false, the loop below leaves only widget 1
        // active.
        int targetIndex = 1;
        if (visible && null != m_NotFullDownWidgets)
        {
            DynamicImageGroup imageGruop = CDynamicImageManager.GetInstance().GetImageGroup("loadingWidget");
            if (null != imageGruop)
            {
                switch (imageGruop.ShowType)
                {
                    case ImageShowType.HideAll:
                        break;
                    case ImageShowType.Random:
                        // Picks one widget uniformly from 0 to m_WidgetCount-1 to keep active.
                        targetIndex = UnityEngine.Random.Range(0, m_WidgetCount);
                        break;
                    // Activates every widget and returns, skipping the single-widget loop below.
                    case ImageShowType.ShowAll:
                        for (int i = 0; i < m_WidgetCount; ++i)
                        {
                            CMiscHelp.SetActive(m_NotFullDownWidgets[i], true);
                        }
                        return;
                }
            }
        }
        for (int nIndex = 0; nIndex < m_WidgetCount; nIndex++)
        {
            CMiscHelp.SetActive(m_NotFullDownWidgets[nIndex], (nIndex == targetIndex));
        }
    }

    public void EnableTotalProcess(bool bEnable)
    {
        OnEnableTotalInfo(bEnable);
    }

    public void EnableLabelTip(bool bEnable)
    {
        if (null != m_LBTips)
        {
            m_LBTips.gameObject.SetActive(bEnable);
        }
    }

    /// <summary>
    /// Hides the full-download group and clears its text, but does not reset m_bFullDownloadMode.
    /// </summary>
    public void CancelFullDownMode()
    {
        m_labelTotalTips.text = "";
        CMiscHelp.SetActive(m_FullDownRoot, false);
    }

    public void ShowTotalProcessTips(string tips)
    {
        OnEnableTotalInfo(true);
        m_labelTotalTips.text = tips;
    }

    /// <summary>
    /// The first call turns the progress group on and resets the bar to 0 before this step is
    /// applied. Later calls only move the bar.
    /// </summary>
    public void SetStep(float fStep)
    {
        OnEnableTotalInfo(true);
        OnSetStep(fStep);
    }

    /// <summary>
    /// The loading controller is added as a component on this same GameObject, which is how
    /// CLoadingWaitingRoom and the others find this watcher through GetComponent.
    /// </summary>
    void Start()
    {
		UserGuideManager.EndUserGuide();
		
        CAppOSHelp.SetMiscSetting();

        CRoot.GetInstance().OnSceneLoadedEnd();
        IHelp.GetMainRole().SetEnable(true);
        m_bFullDownloadMode = false;
        shopModel.GetInstance().DestroyCoupleModels();

        string loadingName = CRoot.GetInstance().GetLoadingSceneName();
        if (!string.IsNullOrEmpty(loadingName))
        {
            switch (loadingName)
            {
                case "stage":
                    {
                        gameObject.AddComponent<CLoadingStage>();
                    }
                    break;
                case "waitingroom":
                    {
                        gameObject.AddComponent<CLoadingWaitingRoom>();
                    }
                    break;
                case "marriage":
                    {
                        gameObject.AddComponent<CLoadingMarryRoom>();
                    }
                    break;
                case "personal":
                    {
                        // Full-download mode is only queried when the package system is in use;
                        // otherwise the flag stays false and the normal controller is added.
                        if (CResourceAdapter.GetInstance().IfUsePkgSystem())
                        {
                            CPkgResService _RDDMService = IResourceManager.GetInstance().GetRDDMService();
                            m_bFullDownloadMode = _RDDMService.IfFullDownMode();
                        }
                        if (m_bFullDownloadMode)
                        {
                            gameObject.AddComponent<CLoadingPersonalDownLoad>();
                        }
                        else
                        {
                            gameObject.AddComponent<CLoadingPersonal>();
                        }
                    }
                    break;
                case "login":
                    {
                        gameObject.AddComponent<CLoadingLogin>();
                    }
                    break;
                case "introduction":
                    {
                        gameObject.AddComponent<CLoadingIntroduction>();
                    }
                    break;
                case "createrole":
                    {
                        if (CResourceAdapter.GetInstance().IfUsePkgSystem())
                        {
                            CPkgResService _RDDMService = IResourceManager.GetInstance().GetRDDMService();
                            m_bFullDownloadMode = _RDDMService.IfFullDownMode();

                        }
                        if (m_bFullDownloadMode)
                        {
                            gameObject.AddComponent<CLoadingPersonalDownLoad>();
                        }
                        else
                        {
                            gameObject.AddComponent<CLoadingCreateRole>();
                        }
                    }
                    break;
                // An unknown loading scene name adds no controller, so nothing calls SetStep and
                // the progress group stays off.
                default:
                    {

                    }
                    break;
            }
        }

        CMiscHelp.SetActive(m_FullDownRoot, m_bFullDownloadMode);
        if (m_bFullDownloadMode)
        {
            m_LBTips.text = string.Format(CTextHelp.GetInstance().GetText("downloadFullTips"), "00:00");

            // Both timestamps start together, so the first estimate comes only once more than 5
            // seconds have passed.
            m_fTimeLast = Time.timeSinceLevelLoad;
            m_fTimeBegin = Time.timeSinceLevelLoad;
            SetWidgetImage(false);
        }
        else
        {
            SetWidgetImage(true);
            m_LBTips.text = CLoadingTipManager.GetInstance().GetTip();
        }

        SetBackgroundImage();
    }

    void Update()
    {
        m_TimeLabor += Time.deltaTime;
        m_TimeLabor -= Mathf.Floor(m_TimeLabor);

        if (m_bFullDownloadMode)
        {
            // The service is checked again every frame, so the countdown stops as soon as full
            // download ends.
            var _RDDMService = IResourceManager.GetInstance().GetRDDMService();
            if (true == _RDDMService.IfFullDownMode())
            {
                float fTimeCurr = Time.timeSinceLevelLoad;
                if (5.0f < fTimeCurr - m_fTimeLast)
                {
                    m_fTimeLast = fTimeCurr;
                    int nCurrDonwSize = 0;
                    int nTotalSize = 0;
                    _RDDMService.GetFullDownInfo(ref nCurrDonwSize, ref nTotalSize);

                    // Remaining time is elapsed time scaled by the fraction still to go. For
                    // example, 30 s elapsed at 25 percent gives 30 / 0.25 × 0.75 = 90 s.
                    float fScale = (float)((double)nCurrDonwSize / nTotalSize);
                    float fTimeLabor = fTimeCurr - m_fTimeBegin;
                    float fRemainSeconds = fTimeLabor / fScale * (1.0f - fScale);
                    // The estimate is limited to between 0 and 7200 seconds (two hours) before it
                    // is formatted into the tip text.
                    int nRemainSeconds = Mathf.Clamp(Mathf.FloorToInt(fRemainSeconds), 0, 2 * 60 * 60);
                    m_LBTips.text = string.Format(CTextHelp.GetInstance().GetText("downloadFullTips"), CMiscHelp.ToTimeFormat(nRemainSeconds));
                }
            }
            else
            {
                // Clearing the flag makes this switch back to a normal tip happen only once. The
                // full-download group itself stays visible until CancelFullDownMode hides it.
                m_bFullDownloadMode = false;
                m_LBTips.text = CLoadingTipManager.GetInstance().GetTip();
            }
        }

        if (null != m_effOverAll)
        {
            Rect rect = m_effOverAll.uvRect;
            // f is 1 minus the fractional part of the time, so it lies in (0, 1]. Multiplying by
            // 13 and keeping the fraction scrolls the UV offset through 13 cycles each second. For
            // example, t = 2.25 gives 0.75, then 9.75, then 0.75.
            float f = 1.0f + Mathf.Floor(Time.timeSinceLevelLoad) - Time.timeSinceLevelLoad;
            f *= 13.0f;
            f -= Mathf.Floor(f);
            rect.y = f;
            m_effOverAll.uvRect = rect;
        }
    }

    private void OnEnableTotalInfo(bool bEnable)
    {
        // Returning early when the state is unchanged lets SetStep call this on every frame
        // without toggling objects or resetting the bar.
        if (m_bEnableTotalInfo == bEnable)
        {
            return;
        }

        m_bEnableTotalInfo = bEnable;
        m_panelClipStep.gameObject.SetActive(bEnable);
        m_labelTotalTips.gameObject.SetActive(bEnable);
        m_stepObj.gameObject.SetActive(bEnable);
        m_spriteStep.gameObject.SetActive(bEnable);
        CMiscHelp.SetActive(m_bg1, bEnable);
        // Enabling always restarts the bar at zero, so an earlier step from before a disable is
        // not shown.
        if (m_bEnableTotalInfo)
        {
            OnSetStep(0.0f);
        }
    }

    /// <summary>
    /// The bar sprite stays still; the clip range of the panel (centre x, centre y, width, height)
    /// grows from its left edge instead. All values are multiplied by the smaller of the two screen
    /// scale factors.
    /// </summary>
    private void OnSetStep(float fStep)
    {
        Vector3 localPos = m_spriteStep.transform.localPosition;
        Vector3 localScale = m_spriteStep.transform.localScale;
        fStep = Mathf.Clamp(fStep, 0.0f, 1.0f);
        float fCurScale = fStep * localScale.x;
        float fMin = Mathf.Min(CAppOSHelp.GetRealScaleX(), CAppOSHelp.GetRealScaleY());
        Vector4 v4Range = Vector4.one;
        // Width is at least 1. The centre moves from the left edge toward the middle as the width
        // grows. For example, scale 400, factor 1 and step 0.5 give width 200 at centre -100,
        // which shows the left half.
        v4Range.z = Mathf.Max(1.0f, fCurScale * fMin);
        v4Range.x = Mathf.Lerp(-0.5f * localScale.x, 0, fStep) * fMin;
        v4Range.y = localPos.y * fMin;
        v4Range.w = localScale.y * fMin + 4;
        m_panelClipStep.clipRange = v4Range;
    }
}
