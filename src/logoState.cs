/*
 * Drives the logo scene. At start it configures and initializes the BuglyAgent crash reporter, and
 * every frame it ticks CRoot. Once CheckEnd sets m_bVersionEnd, Update polls the login broadcast
 * and server list singletons. When both are ready, it opens the new-message UI if there is
 * broadcast text and otherwise loads the "login" level directly. The ready branch runs only once,
 * because it sets both done flags.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;

public class logoState : MonoBehaviour
{
    /// <summary>
    /// This flag is static, so its value is shared by all instances; Awake resets it to false.
    /// </summary>
    static bool m_bVersionEnd;
    bool m_bBroadCastEnd;
    bool m_bGetServerListEnd;

    void Awake()
    {
        m_bVersionEnd = false;
        m_bBroadCastEnd = false;
        m_bGetServerListEnd = false;
    }

    void InitBuglySDK()
    {
        //debug
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.ConfigDefault(null, null, null, 0);
        BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogError);
        BuglyAgent.ConfigAutoQuitApplication(false);
        BuglyAgent.RegisterLogCallback(null);

        // The app id comes from the BugLyAppID net config entry, falling back to the given default
        // string when the entry is absent.
        BuglyAgent.InitWithAppId(ZaldaDor.Net.CNetServerConfig.GetInstance().GetConfigString("BugLyAppID", "YOUR_BUGLY_APP_ID"));
        BuglyAgent.EnableExceptionHandler();
    }

    void Start()
    {
        InitBuglySDK();
    }

    void CheckEnd()
    {
        // Available memory is converted with BytesToMillion and compared with 160. A value of 0 or
        // less is treated as unknown and never forces low mode; for example, 120 forces it and 200
        // does not.
        long memory = CSystemTool.GetInstance().GetAvailMemory();
        memory = CMathHelp.BytesToMillion(memory); 
        bool lowMode = (memory > 0 && memory < 160);
        CAppOSHelp.SetForceLowMode(lowMode);

        m_bVersionEnd = true;
    }

    /// <summary>
    /// Both arguments are ignored, so every call loads the login level.
    /// </summary>
    void OnMsgBoxComfirmBroadCast(bool bConfirmed, CDataArray userData)
    {
        CLevelManager.GetInstance().LoadLevel("login"); 
    }

    void Update()
    {
        if (!m_bBroadCastEnd && m_bVersionEnd && !m_bGetServerListEnd)
        {
            string strContent = string.Empty;
            if (logicLoginBroadCast.GetInstance().IsReady(ref strContent) &&
                logicServerList.GetInstance().IsReady())
            {
                m_bBroadCastEnd = true;
                m_bGetServerListEnd = true;

                if (!string.IsNullOrEmpty(strContent))
                {
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_NewMessageBox);
                }
                else
                {
                    OnMsgBoxComfirmBroadCast(true, null);
                }
            }
        }

        CRoot.GetInstance().OnTick(Time.deltaTime);
    }
}
