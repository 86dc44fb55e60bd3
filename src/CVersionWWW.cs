/*
 * Runs the startup version check as a per-frame state machine held in the static
 * s_LoadingWWWState. After a 1.1 second wait it creates the persistent service objects. Once a
 * network connection exists, it optionally fetches a proxy list and then a merged DB version
 * number. It then downloads each pending DB file and waits for the text table before handing off
 * to the auto-updater. Update advances one state per frame. The three nested web messages run
 * through the thread manager's web queue, retry on failure and set the next state themselves from
 * OnEndExcute. IfReady lets other code poll for the final AllDone state.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Version;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Net;

public class CVersionWWW : MonoBehaviour
{
    /// <summary>
    /// These public fields are assigned in the Unity inspector, and each UI one is null-checked
    /// before use.
    /// </summary>
    public CAutoUpdate m_AutoUpdate;
    public UIPanel m_panelClipStep;
    public UITexture m_spriteBg;
    public UITexture m_spriteStep;
    public UITexture m_effOverAll;
    public UILabel m_labelFirstTips;
    public UILabel m_labelDBDescrip;
    
    /// <summary>
    /// The values are grouped by tens per stage: movie 1–2, proxy 11–12, merged DB version 21–22,
    /// DB files 31–32, config 41–42, done 100. A Start state means work is in flight, and the
    /// matching End state lets Update begin the next stage.
    /// </summary>
    private enum enumVersionState : int
    {
        enumVersionState_None = 0,
        enumVersionState_Movie_Start,
        enumVersionState_Movie_End,
        enumVersionState_Proxy_Start = 11,
        enumVersionState_Proxy_End,
        enumVersionState_MergedDBVersion_Start = 21,
        enumVersionState_MergedDBVersion_End,
        enumVersionState_DBVersion_Start = 31,
        enumVersionState_DBVersion_End,
        enumVersionState_Cfg_Start = 41,
        enumVersionState_Cfg_Done,
        enumVersionState_AllDone = 100
    };
    /// <summary>
    /// This is static, so it is shared across instances and scene loads. Start resets it to
    /// Movie_Start each time.
    /// </summary>
    private static enumVersionState s_LoadingWWWState;
    
    /// <summary>
    /// Fetches the merged DB version number as UTF-8 text and passes it to the version manager. It
    /// allows three attempts in total before reporting -1.
    /// </summary>
    private class CMergedVersionCfgMsg : CThreadMsgWebGet
    {
        private int m_accessIndex;
        public CMergedVersionCfgMsg()
            : base()
        {
            m_accessIndex = 0;
        }
        public override void OnEndExcute()
        {
            if (IsSuccess() && 0 < GetSize())
            {
                m_accessIndex = 0;
                string strVal = System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                CVersionManager.GetInstance().PushDBConfigResult(CMiscHelp.ToInt(strVal, -1));
                base.OnEndExcute();
                CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_MergedDBVersion_End);
            }
            else
            {
                // The counter runs 1 then 2 on failures, and both are below 3, so the message is
                // requeued. On the third failure the counter reaches 3, and -1 is reported. Either
                // branch ends in MergedDBVersion_End, so the state machine always moves on.
                ++m_accessIndex;
                if (3 > m_accessIndex)
                {
                    ResetFaildFlag();
                    base.OnEndExcute();
                    CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, this, true);
                }
                else
                {
                    m_accessIndex = 0;
                    CVersionManager.GetInstance().PushDBConfigResult(-1);
                    base.OnEndExcute();
                    CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_MergedDBVersion_End);
                }
            }
        }
    };

    /// <summary>
    /// Downloads one DB file into m_targetFile. On failure it walks through the alternative base
    /// URLs by index until none is left.
    /// </summary>
    private class CVersionUpdateMsg : CThreadMsgWebGet
    {
        public string m_targetFile;
        public string m_dbFilePath;
        private int m_accessIndex;
        public CVersionUpdateMsg()
            : base()
        {
            m_targetFile = "";
            m_dbFilePath = "";
            m_accessIndex = 0;
        }

        /// <summary>
        /// The bytes are written to disk only when the request succeeded with a non-empty body.
        /// </summary>
        public override void OnBackGroundExcuteEnd()
        {
            if (IsSuccess() && 0 < GetSize())
            {
                ZaldaDor.Framework.IO.CWriteVar.WriteFile(m_targetFile, GetBuffer(), 0, GetSize(), true);
            }
        }
        public override void OnEndExcute()
        {
            if(IsSuccess())
            {
                m_accessIndex = 0;
                CVersionManager.GetInstance().PushTaskResult(m_targetFile);
                base.OnEndExcute();
            }
            //failed
            else
            {
                // The index goes 1, 2 and so on over the base URLs. An empty URL means every base
                // has been tried, and then string.Empty is reported as the task result instead of
                // a file name.
                string url = CVersionWWW.ParseWWWResUrl(m_dbFilePath, ++m_accessIndex);
                if (string.IsNullOrEmpty(url))
                {
                    m_accessIndex = 0;
                    CVersionManager.GetInstance().PushTaskResult(string.Empty);
                    base.OnEndExcute();
                }
                else
                {
                    ResetFaildFlag();
                    base.OnEndExcute();
                    SetUrl(url);
                    CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, this, true);
                }
            }
        }
    };
    /// <summary>
    /// Fetches a comma-separated proxy list. It retries once on failure, and any failed or
    /// malformed result sets the proxy to null.
    /// </summary>
    class CProxyMsg : CThreadMsgWebGet
    {
        private int m_failedTime;
        public CProxyMsg()
            : base()
        {
            m_failedTime = 0;
        }
        public override void OnEndExcute()
        {
            string[] splitArray = null;
            if (IsSuccess() && 0 < GetSize())
            {
                try
                {
                    string msg = System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                    splitArray = msg.Split(new char[] { ',' });
                }
                catch
                {
                    splitArray = null;
                }
            }
            else
            {
                // The first failure makes the count 1, which passes the check and requeues. A
                // second failure skips the retry, leaves splitArray null and clears the proxy
                // below.
                ++m_failedTime;
                if (1 >= m_failedTime)
                {
                    ResetFaildFlag();
                    base.OnEndExcute();
                    CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, this, true);
                    return;
                }
            }
            // Only 7 or 8 fields are accepted. A fetch that succeeds with any other field count is
            // treated like a failure.
            if (null != splitArray && (7 == splitArray.Length || 8 == splitArray.Length))
            {
                CNetServerConfig.GetInstance().SetURLProxy(splitArray);
            }
            else
            {
                CNetServerConfig.GetInstance().SetURLProxy(null);
            }
            
            base.OnEndExcute();
            // This is reached on every path except the retry, so the state machine always leaves
            // Proxy_Start.
            CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_Proxy_End);
        }
    }

    /// <summary>
    /// Static, so the proxy is fetched at most once per process. Later passes through OnInit jump
    /// straight to Proxy_End.
    /// </summary>
    static bool s_checkedProxy = false;

    /// <summary>
    /// Level time recorded in Start. Update waits until 1.1 seconds have passed since then before
    /// leaving Movie_Start.
    /// </summary>
    private float m_fTimeLabor;

    public static bool IfReady()
    {
        if (CVersionWWW.enumVersionState.enumVersionState_AllDone != CVersionWWW.s_LoadingWWWState)
            return false;
        return true;
    }
    /// <summary>
    /// Resets the state machine, tells an existing GameController about the scene change and hides
    /// the progress bar, tip label and background until they are needed.
    /// </summary>
    void Start()
    {
        m_fTimeLabor = Time.timeSinceLevelLoad;
        CVersionWWW.s_LoadingWWWState = CVersionWWW.enumVersionState.enumVersionState_Movie_Start;

        ZaldaDor.CMsgBoxControl.GetInstance().OnClkResult(false, true);
        GameObject gameCenter = GameObject.Find("GameController");
		CGameController gameController = null != gameCenter? gameCenter.GetComponent<CGameController>(): null;
        if (null != gameController)
            gameController.OnChangeScene();

        if (null != m_panelClipStep)
            m_panelClipStep.gameObject.SetActive(false);
        if (null != m_labelFirstTips)
            m_labelFirstTips.gameObject.SetActive(false);
        if (null != m_spriteBg)
            m_spriteBg.gameObject.SetActive(false);
    }

    

    /// <summary>
    /// Runs once Movie_End sees a network connection. It applies global settings, and then either
    /// queues the proxy request or sets Proxy_End directly when the proxy was already checked or no
    /// URL can be built.
    /// </summary>
    void OnInit()
    {
        OnInitGuideUI();
        CResourceAdapter.GetInstance();
        System.Net.ServicePointManager.DefaultConnectionLimit = 50;
        CAppOSHelp.SetMiscSetting();
        Application.targetFrameRate = 30;        

        // Masking to the low 32 bits and casting to int gives a seed that wraps into the negative
        // range for values above int.MaxValue.
        UnityEngine.Random.seed = (int)(System.DateTime.Now.Ticks & System.UInt32.MaxValue);

        if(s_checkedProxy)
        {
            SetCheckState(CVersionWWW.enumVersionState.enumVersionState_Proxy_End);
            return;
        }

        s_checkedProxy = true;
        string version = CSystemTool.GetInstance().GetAppVersion();
        ZaldaDor.IHelp.GetLogManager().LogAuto("Version Name :" + version);

        // The configured proxy URL is a format string that receives the app version. A format
        // exception empties it, and the proxy stage is then skipped.
        string proxyURl = CNetServerConfig.GetInstance().GetConfigString("urlProxy", "");
        if(!string.IsNullOrEmpty(proxyURl) && !string.IsNullOrEmpty(version))
        {
            try
            {
                proxyURl = string.Format(proxyURl, version);
            }
            catch
            {
                proxyURl = string.Empty;
            }
        }

        if (!string.IsNullOrEmpty(proxyURl))
        {
            CProxyMsg proxyMsg = new CProxyMsg();
            proxyMsg.SetUrl(proxyURl);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, proxyMsg);
        }
        else
        {
            SetCheckState(CVersionWWW.enumVersionState.enumVersionState_Proxy_End);
        }
        
    }

    /// <summary>
    /// Shows progress as a clip rectangle on the bar panel, with fStep clamped to 0–1. With
    /// stepScale.x 800, fStep 0.5 and a scale of 1, the width is 400 and the center is -200. The
    /// left edge at center minus half width stays at -400 for every step, so the bar grows to the
    /// right. The width never drops below 1.
    /// </summary>
    void OnSetStep(float fStep)
    {
        if (null == m_panelClipStep)
            return;

        m_panelClipStep.gameObject.SetActive(true);
        Vector3 stepScale = m_spriteStep.transform.localScale;
        fStep = Mathf.Clamp(fStep, 0.0f, 1.0f);

        float fWidth = fStep * stepScale.x;
        float fWidthScale = Mathf.Min(CAppOSHelp.GetRealScaleX(), CAppOSHelp.GetRealScaleY());

        Vector4 render = Vector4.one;
        render.z = Mathf.Max(1.0f, fWidth * fWidthScale);
        render.x = Mathf.Lerp(-0.5f * stepScale.x, 0.0f, fStep) * fWidthScale;
        render.y = 0;
        render.w = 960 * fWidthScale;
        m_panelClipStep.clipRange = render;
    }

    /// <summary>
    /// Creates the user guide prefab under the name UserGuide if no manager exists yet. Otherwise
    /// it ends the guide that is already running.
    /// </summary>
    void OnInitGuideUI()
    {
        if (null == UserGuideManager.Instance)
        {
            string guideRes = "Prefab/ui/UserGuide/UserGuide";
            if(CUIPkgService.IfEnableUIPkg())
                CUIPkgService.GetInstance().SetResToHoldOn(guideRes);

            GameObject guide = CMiscHelp.Instantiate(guideRes) as GameObject;
            guide.name = "UserGuide";
        }
        else
        {
            UserGuideManager.EndUserGuide();
        }
    }

    void Update()
    {
        if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_AllDone))
            return;

        // Pending async resource tasks are pumped every frame until AllDone.
        IResourceManager.GetInstance().PopAsyncTask();

        if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_Movie_Start))
        {
            // This wait gives the 1.1 second delay before the persistent service objects are
            // created.
            if (1.1f <= Time.timeSinceLevelLoad - m_fTimeLabor)
            {
                SetCheckState(CVersionWWW.enumVersionState.enumVersionState_Movie_End);
                InitAllMonoComponents();
            }
                
        }
        else if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_Movie_End))
        {
			bool bConnected = enumNetWorkMode.enumNetWork_None != CNetService.GetNetWorkMode();
            if (bConnected)
            {
                CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_Proxy_Start);
                s_bPrompUnLinkMsgBox = false;
                ZaldaDor.CMsgBoxControl.GetInstance().OnClkResult(false, true);
                OnInit();
            }
            else if (!s_bPrompUnLinkMsgBox && !CMsgBoxControl.GetInstance().IsMsgBoxActive())
            {
                 s_bPrompUnLinkMsgBox = true;
                 CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_Confirm, "NoNetEnviroment", OnMsgBoxClkCallBack_PrompUnLink, null);
            }
        }
        else if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_Proxy_End))
        {
            if(CResourceAdapter.GetInstance().IfUsePkgSystem())
            {
                if (null != m_labelDBDescrip)
                {
                    m_labelDBDescrip.text = CTextHelp.GetInstance().GetText("dbResDoing");
                }
                // With the package system in use, an empty version URL reports -1 and skips the
                // merged-version fetch. Without the package system, the stage is skipped entirely.
                string versionUrl = CNetServerConfig.GetInstance().GetConfigString("resServerVersionCfg", "");

                if (string.IsNullOrEmpty(versionUrl))
                {
                    CVersionManager.GetInstance().PushDBConfigResult(-1);
                    CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_MergedDBVersion_End);
                }
                else
                {
                    CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_MergedDBVersion_Start);
                    LoadDBConfig(versionUrl);
                }
                
            }
            else
            {
                CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_MergedDBVersion_End);
            }
        }
        else if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_MergedDBVersion_End))
        {
            if (CResourceAdapter.GetInstance().IfUsePkgSystem())
            {
                CVersionDB.GetInstance();
                // If StartUpdate returns false the state stays at MergedDBVersion_End, and the
                // call is repeated on the next frame.
                if (CVersionManager.GetInstance().StartUpdate())
                {
                    CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_DBVersion_Start);
                }
            }
            else
            {
                CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_DBVersion_End);
            }
        }
        else if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_DBVersion_Start))
        {
            if (CVersionManager.GetInstance().IfDone())
                CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_DBVersion_End);
            else
            {
                // One task path is popped per frame, and each non-empty path queues its own
                // download. Completion is decided only by the version manager's IfDone.
                string dbWWWURL = CVersionManager.GetInstance().PopTaskPath();

                if(!string.IsNullOrEmpty(dbWWWURL))
                {
                    LoadWWWRes(dbWWWURL, CVersionManager.GetInstance().GetCurTaskVersion());
                }
            }
        }
        else if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_DBVersion_End))
        {
            CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_Cfg_Start);
            //重置依赖关系
            CDependenceReadyManager.GetInstance().ResetAll();
        }
        else if (true == IfCheckState(CVersionWWW.enumVersionState.enumVersionState_Cfg_Start) && CTextHelp.GetInstance().IsReady())
        {
            OnVersionCheckEnd();
            CVersionWWW.SetCheckState(CVersionWWW.enumVersionState.enumVersionState_AllDone);
        }
    }
    static bool s_bPrompUnLinkMsgBox = false;

    public static void OnMsgBoxClkCallBack_PrompUnLink(bool bConfirmed, ZaldaDor.CDataArray userData)
    {
        s_bPrompUnLinkMsgBox = false;
    }
    void SetDesc(string desc)
    {
        if (m_labelFirstTips != null)
        {
            m_labelFirstTips.text = desc;
            m_labelFirstTips.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Takes a percentage string such as "45", which becomes 0.45 for OnSetStep. Text that cannot
    /// be parsed is ignored and leaves the bar unchanged.
    /// </summary>
    void SetStep(string step)
    {
        try
        {
            float fVal = 0.0f;
            fVal = (float)System.Convert.ToDouble(step);
            OnSetStep(fVal / 100.0f);
        }
        catch
        { }        
    }

    void OnVersionCheckEnd()
    {
        if (null != m_labelDBDescrip)
        {
            m_labelDBDescrip.text = CTextHelp.GetInstance().GetText("dbResDone");
        }
        if (null != m_AutoUpdate)
            m_AutoUpdate.CheckUpdate();
    }

    /// <summary>
    /// The URL has spaces encoded and is lowercased before it is queued on the web thread.
    /// </summary>
    void LoadDBConfig(string url)
    {
        url = url.Replace(" ", "%20");
        url = url.ToLower();

        CMergedVersionCfgMsg msg = new CMergedVersionCfgMsg();
        msg.SetUrl(url);
        CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);

    }
    /// <summary>
    /// The downloaded file is named after the task version, so version 12 gives DBTemp12.db. The
    /// first request uses base URL index 0.
    /// </summary>
    void LoadWWWRes(string url, int version)
    {
        CVersionUpdateMsg msg = new CVersionUpdateMsg();

        msg.m_targetFile = string.Format("DBTemp{0:D}.db", version);
        msg.m_dbFilePath = url;
        msg.SetUrl(ParseWWWResUrl(url, 0));
        CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);
    }

    /// <summary>
    /// Joins base URL number accessIndex with the file path, encodes spaces and lowercases the
    /// whole result. A null base means no base is left and returns an empty string, which callers
    /// treat as the end of the retries.
    /// </summary>
    static string ParseWWWResUrl(string filePath, int accessIndex)
    {

        string url = CResourceAdapter.GetInstance().GetBaseWWWUrl(accessIndex);

        //全部访问失败
        if (null == url)
            return "";
        string strUrl = url + filePath;
        strUrl = strUrl.Replace(" ", "%20");
        strUrl = strUrl.ToLower();
        ZaldaDor.IHelp.GetLogManager().LogAuto("CVersionWWW::ParseWWWResUrl = " + strUrl);
        return strUrl;
    }

    /// <summary>
    /// Each persistent object is created only if no GameObject with its name exists, so running
    /// this again does not make duplicates. logicServerSDK defaults to 1, which enables the API.
    /// </summary>
    void InitAllMonoComponents()
    {
        if(null == GameObject.Find("prironorApi"))
        {
            GameObject api = new GameObject("prironorApi");
            api.AddComponent<CPriroNorApi>();
            DontDestroyOnLoad(api);

            int enable = CNetServerConfig.GetInstance().GetConfigInt("logicServerSDK", 1);
            bool bEnable = 0 != enable;
            api.GetComponent<CPriroNorApi>().SetEnable(bEnable);
        }


        if (null == GameObject.Find("GameController"))
        {
            GameObject gameCenter = new GameObject("GameController");
            gameCenter.AddComponent<CGameController>();
            DontDestroyOnLoad(gameCenter);
        }

        if (null == GameObject.Find("uiCamera"))
        {
            GameObject uiCamera = new GameObject("uiCamera");
            uiCamera.AddComponent<CMonoWWW>();
            uiCamera.AddComponent<CMonoSnapLib>();
            DontDestroyOnLoad(uiCamera);
        }

        if(CResourceAdapter.GetInstance().IfUsePkgSystem() && null == GameObject.Find("resMonoObj"))
        {
            GameObject resMonoObj = new GameObject("resMonoObj");
            resMonoObj.AddComponent<CResourceWWW>();
            DontDestroyOnLoad(resMonoObj);
        }

    }

    static void SetCheckState(enumVersionState state)
    {
        s_LoadingWWWState = state;
    }
    /// <summary>
    /// True only when the shared state equals exactly the given value.
    /// </summary>
    static bool IfCheckState(enumVersionState state)
    {
        if (state != s_LoadingWWWState)
            return false;
        return true;
    }
}
