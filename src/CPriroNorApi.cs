/*
 * Forwards account, payment, settings and exit requests to the CBelterioApiPlugin singleton,
 * pushes the main role's properties to that plugin as keyed strings, and tears down the session
 * when the platform reports a logout. Awake stores the component in a static field, so GetInstance
 * returns the most recently awoken instance, or null before any Awake. IsEnable needs both the
 * local flag set through SetEnable and a valid plugin. The login button script checks IsEnable to
 * decide whether its manual account form may run. InitUserInfo does one push followed by a flush
 * per component, while UpdateUserInfo can be called again to resend values without flushing.
 */
using System;
using UnityEngine;
using System.Text;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Version;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;

/// <summary>
/// Unity component that fronts the platform service plugin; other scripts reach it through
/// GetInstance or by finding the "prironorApi" object.
/// </summary>
public class CPriroNorApi : MonoBehaviour
{
    /// <summary>
    /// Keys under which UpdateUserInfo hands each role value to the plugin; the plugin receives
    /// these literal strings, so renaming a constant changes the key that is sent.
    /// </summary>
    const string USER_INFO_ID = "USER_INFO_ID";
    const string USER_INFO_NAME = "USER_INFO_NAME";
    const string USER_INFO_LEVEL = "USER_INFO_LEVEL";
    const string USER_INFO_VIP_LEVEL = "USER_INFO_VIP_LEVEL";
    const string USER_INFO_BALANCE = "USER_INFO_BALANCE";
    const string USER_INFO_GUILD_NAME = "USER_INFO_GUILD_NAME";
    const string USER_INFO_SERVER_ID = "USER_INFO_SERVER_ID";
    const string USER_INFO_SERVER_NAME = "USER_INFO_SERVER_NAME";
    const string USER_INFO_CREATE_ROLE_TIME = "USER_INFO_CREATE_ROLE_TIME";
    const string USER_INFO_CREATE_ROLE_TIME_CHUO = "USER_INFO_CREATE_ROLE_TIME_CHUO";
    const string USER_INFO_LEVEL_CHANGE_TIME_CHUO_AND_LEVEL = "USER_INFO_LEVEL_CHANGE_TIME_CHUO_AND_LEVEL";

    /// <summary>
    /// Set in Awake, so it stays null until a CPriroNorApi has awoken; a later instance overwrites
    /// an earlier one.
    /// </summary>
    static CPriroNorApi s_instance = null;
    /// <summary>
    /// Awake sets this to false, so IsEnable reports false until SetEnable(true) is called,
    /// whatever the plugin state.
    /// </summary>
    bool m_bEnable;
    /// <summary>
    /// Awake sets this to false, the first InitUserInfo call sets it to true, and every later
    /// InitUserInfo call returns at once.
    /// </summary>
    bool m_isFirstTimeRunning;
    public static CPriroNorApi GetInstance() { return s_instance; }

    void Awake() 
    {
        CBelterioApiPlugin flplugin = CBelterioApiPlugin.GetInstance();
        s_instance = this;
        m_bEnable = false;

        m_isFirstTimeRunning = false;
    }

    /// <summary>
    /// Has the message-box callback shape of a confirm flag plus data. Only a confirmed choice asks
    /// the plugin to switch account, passing an empty extra-info string, and the data argument is
    /// not read.
    /// </summary>
    public void OnClkLogoutOK( bool confirm, CDataArray data)
    {
        if (confirm)
        {
            SwitchAccount("");
        }
    }

    /// <summary>
    /// For the value "1" the player is asked through a confirm box whose callback is OnReLogin. Any
    /// other value, including null, resets the session immediately.
    /// </summary>
    public void OnLogoutGame( string value)
    {
        if (value == "1" ) //是否已经登录 0-未登录、1-已登陆
        {
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm,
                CTextHelp.GetInstance().GetText("please_relogin_game1"),
                OnReLogin,
                null );
        }
        else
        {
            CPriroNorApi.OnReLogin( true, null );
        }
    }

    /// <summary>
    /// Resets in a fixed order: it closes the net service and marks the net state invalid, warns
    /// the UI, drops the cached server tables, scene objects and resource cache, then loads
    /// "start". The confirm flag and data are not read, so every invocation resets.
    /// </summary>
    static void OnReLogin( bool confirm, CDataArray data)
    {
        CRoot.GetInstance().GetNetService().Close();
        CRoot.GetInstance().GetNetControl().SetNetState(ZaldaDor.Net.enumNetState.enumNetStateInvalid);

        //通知所有的UI退出
        Camera uiCamera = IHelp.GetUICamera();
        if (null != uiCamera)
        {
            // DontRequireReceiver lets objects without an OnBeforeRelink method ignore the
            // broadcast instead of raising a Unity error.
            uiCamera.transform.BroadcastMessage("OnBeforeRelink", SendMessageOptions.DontRequireReceiver);
        }
        
        //清理以前的服务器表格文件
        CNetMainLogic.ClearAllCachedServerTable();

        IHelp.GetSceneManager().DestroyAll(true); //删除场景物件
        IResourceManager.GetInstance().ClearCache(); //删除资源

        // CompareTo returns 0 only for a matching name, so a player already on "start" skips the
        // reload. Any other level name, including one that differs only in case, triggers the
        // load.
        if (0 != CLevelManager.GetInstance().loadedLevelName.CompareTo("start"))
        {
            IHelp.DoLoadLevel("start");
        }

    }
    

    /// <summary>
    /// The local flag is checked first, so the plugin is queried only after SetEnable(true) has
    /// been called.
    /// </summary>
    public bool IsEnable()
    {
        if (!m_bEnable) return false;
        return CBelterioApiPlugin.GetInstance().IsValid();
    }

    public void SetEnable(bool bEnable)
    {
        m_bEnable = bEnable;
    }

    /// <summary>
    /// Sends eleven role and server values to the plugin as strings, each under its constant key.
    /// Nothing is sent if there is no main role or the plugin is invalid. Missing properties fall
    /// back to the given defaults, e.g. Level "1", Vip "0" and DCash "0".
    /// </summary>
    public void UpdateUserInfo()
    {
        CMainRole role = IHelp.GetMainRole();
        if (null == role) return;
        // Runs before the plugin validity check, so the LevelUpTimeChuo value is logged even when
        // nothing is sent.
        IHelp.GetLogManager().LogFile("UpdateUserInfo:" + role.GetNetProperty().GetWideStr("LevelUpTimeChuo", ""));
        string levelUpTimeChuo = role.GetNetProperty().GetWideStr("LevelUpTimeChuo", "");

        if (CBelterioApiPlugin.GetInstance().IsValid())
        {
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_ID, role.GetUserId().ToString() );
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_NAME, role.GetNetProperty().GetWideStr("Name", "") );
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_LEVEL, role.GetNetProperty().GetInt("Level", 1).ToString() );
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_VIP_LEVEL, role.GetNetProperty().GetInt("Vip", 0).ToString() );
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_BALANCE, role.GetNetProperty().GetInt("DCash", 0).ToString());
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_GUILD_NAME, role.GetNetProperty().GetInt("GuildId", 0).ToString());

            // The server id comes from the logicServerID net config entry, defaulting to "1"; the
            // server name is whatever CServerChoice currently holds as selected.
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_SERVER_ID, ZaldaDor.Net.CNetServerConfig.GetInstance().GetConfigString("logicServerID", "1"));
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_SERVER_NAME, CServerChoice.GetInstance().selectedServerName);
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_CREATE_ROLE_TIME, role.GetNetProperty().GetWideStr("CreateRoleTime", ""));
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_CREATE_ROLE_TIME_CHUO, role.GetNetProperty().GetLong("CreateRoleTimeChuo", 0).ToString());
            CBelterioApiPlugin.GetInstance().UpdateUserInfo(USER_INFO_LEVEL_CHANGE_TIME_CHUO_AND_LEVEL, role.GetNetProperty().GetWideStr("LevelUpTimeChuo", ""));

        }
    }

    /// <summary>
    /// The flag is set before UpdateUserInfo runs, so a first call made while no main role exists
    /// still uses up the single run. This is the only method in this class that calls
    /// FlushUserInfo.
    /// </summary>
    public void InitUserInfo()
    {
        if (m_isFirstTimeRunning) return;
        m_isFirstTimeRunning = true;
        UpdateUserInfo();

        if (CBelterioApiPlugin.GetInstance().IsValid())
        {
            CBelterioApiPlugin.GetInstance().FlushUserInfo();
        }
    }

    /// <summary>
    /// Encodes s with the default text encoding and returns the Base64 text. For example, "ab"
    /// gives the bytes 0x61 0x62 and the result "YWI=". A null s makes GetBytes throw.
    /// </summary>
    public string base64(string s)
    {
        return Convert.ToBase64String(Encoding.Default.GetBytes(s));
    }

    /// <summary>
    /// This method and the forwarders below it pass their arguments straight to the
    /// CBelterioApiPlugin singleton without checking IsEnable or plugin validity.
    /// </summary>
    public string GetChannelId()
    {
        return CBelterioApiPlugin.GetInstance().GetChannelId();
    }

    public void JumpWebURL(string url)
    {
        CBelterioApiPlugin.GetInstance().JumpWebURL(url);
    }

    public string GetAppKey()
    {
        return CBelterioApiPlugin.GetInstance().GetAppKey();
    }

    public string GetSecret()
    {
        return CBelterioApiPlugin.GetInstance().GetSecret();
    }
    /// <summary>
    /// 显示登陆按钮
    /// </summary>
    public void ShowLogin(string extraInfo)
    {
        CBelterioApiPlugin.GetInstance().ShowLogin(extraInfo);
    }
	/// <summary>
	/// 切换账号
	/// </summary>
    public void SwitchAccount(string extraInfo)
    {
        CBelterioApiPlugin.GetInstance().SwitchAccount(extraInfo);
    }
	/// <summary>
	/// 支付
	/// </summary>
    public void ShowChargeWithPrice(string price, string desc, string extraInfo, string productid)
    {
        // The argument order here is price, desc, extraInfo, productid, whereas the iOS variant
        // below takes productID, extraInfo, desc, so each caller must follow its own signature.
        CBelterioApiPlugin.GetInstance().ShowChargeWithPrice(price, desc, extraInfo, productid);
    }

	/// <summary>
	/// 支付(IOS用)
	/// </summary>
    public void ShowChargeWithPrice_IOS(string productID ,string extraInfo, string desc)
    {
        CBelterioApiPlugin.GetInstance().ShowChargeWithPrice_IOS(productID ,extraInfo ,desc );
    }

	/// <summary>
	/// 设置
	/// </summary>
    public void ShowSetting()
    {
        CBelterioApiPlugin.GetInstance().ShowSetting();
    }
	/// <summary>
	/// 退出
	/// </summary>
    public void Exit()
    {
        CBelterioApiPlugin.GetInstance().Exit();
    }

	/// <summary>
	/// 强制退出
	/// </summary>
    public void FinalExit()
    {
        CBelterioApiPlugin.GetInstance().FinalExit();
    }

    public void SetServerID( string serverid)
    {
        CBelterioApiPlugin.GetInstance().SetServerID(serverid);
    }

    public void SetSDKUrl(string url)
    {
        CBelterioApiPlugin.GetInstance().SetSDKUrl(url);
    }

    public void SetPhotoPostUrl(string url)
    {
        CBelterioApiPlugin.GetInstance().SetPhotoPostUrl(url);
    }

    /// <summary>
    /// Unlike the other forwarders, this calls CPluginCallAdapter by the function name
    /// "StartBroadcast" with an empty argument instead of going through the plugin singleton.
    /// </summary>
    public void BroadCast()
    {
        CPluginCallAdapter.DoPluginSetFunc("StartBroadcast", "");
    }
}
