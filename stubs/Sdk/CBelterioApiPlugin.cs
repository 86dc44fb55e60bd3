// Stand-in for the platform SDK (login, store, achievements, sharing, update, location): no platform
// is present, so it reports itself invalid, logs in no one, and its store never takes a payment.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace ZaldaDor.Framework.Plugin
{
    public class CBelterioApiPlugin
    {
        static CBelterioApiPlugin s_instance;
        readonly Dictionary<string, string> m_userInfo = new Dictionary<string, string>();

        public static CBelterioApiPlugin GetInstance()
        {
            return s_instance ??= new CBelterioApiPlugin();
        }

        static void Log(string call)
        {
            Debug.Log("[platform stand-in] " + call);
        }

        public bool IsValid() { return false; }
        public void UpdateUserInfo(string key, string value) { m_userInfo[key] = value; }
        public void FlushUserInfo() { Log("FlushUserInfo: " + m_userInfo.Count + " values kept locally"); }
        public string GetChannelId() { return string.Empty; }
        public string GetAppKey() { return string.Empty; }
        public string GetSecret() { return string.Empty; }
        // A web page opens as the engine opens one (the engine stand-in logs it).
        public void JumpWebURL(string url) { Application.OpenURL(url); }
        public void ShowLogin(string extraInfo) { Log("ShowLogin: no platform account here"); }
        // The platform logs its account out and tells the game so; with no account logged in here, "0".
        public void SwitchAccount(string extraInfo)
        {
            Log("SwitchAccount: no platform account here");
            GameObject api = GameObject.Find("prironorApi");
            if (null != api)
            {
                api.SendMessage("OnLogoutGame", "0", SendMessageOptions.DontRequireReceiver);
            }
        }

        public void ShowChargeWithPrice(string price, string desc, string extraInfo, string productid)
        {
            Log("ShowChargeWithPrice " + productid + ": unpaid, no store here");
        }

        public void ShowChargeWithPrice_IOS(string productID, string extraInfo, string desc)
        {
            Log("ShowChargeWithPrice_IOS " + productID + ": unpaid, no store here");
        }

        public void ShowSetting() { Log("ShowSetting"); }
        public void Exit() { Log("Exit"); }
        public void FinalExit() { Application.Quit(); }
        public void SetServerID(string serverid) { Log("SetServerID " + serverid); }
        public void SetSDKUrl(string url) { Log("SetSDKUrl " + url); }
        public void SetPhotoPostUrl(string url) { Log("SetPhotoPostUrl " + url); }
        public void UnlockAchievement(string achievement) { Log("UnlockAchievement " + achievement); }
        public void SubmitLeaderBoardlevel(string level, string board) { Log("SubmitLeaderBoardlevel " + level); }
        public void ShowGoogleGameService() { Log("ShowGoogleGameService: not available here"); }
    }

    // The platform package's own settings: none here, so every key keeps the game's value.
    public class CPluginConfig
    {
        static CPluginConfig s_instance;

        public static CPluginConfig getInstance()
        {
            return s_instance ??= new CPluginConfig();
        }

        public string GetConfigString(string key, string defaultVal) { return defaultVal; }
        public int GetConfigInt(string key, int defaultVal) { return defaultVal; }
    }

    public class CShareApi
    {
        static CShareApi s_instance;

        public static CShareApi GetInstance()
        {
            return s_instance ??= new CShareApi();
        }

        public void ScreenShotShare(string text)
        {
            Debug.Log("[share stand-in] nothing to share to here: " + text);
        }
    }

    public class CUserInfoApi
    {
        static CUserInfoApi s_instance;

        public static CUserInfoApi GetInstance()
        {
            return s_instance ??= new CUserInfoApi();
        }

        public void SetRoleName(string roleName) { Debug.Log("[platform stand-in] SetRoleName " + roleName); }
    }

    public class CAutoUpdatePlugin
    {
        static CAutoUpdatePlugin s_instance;

        public static CAutoUpdatePlugin GetInstance()
        {
            return s_instance ??= new CAutoUpdatePlugin();
        }

        // No app store here: no full update is offered.
        public bool BelterioCheckUpdate_Android(string appVersionRequest, string appVersionUpdate, string versionName) { return false; }

        public void BelterioStartUpdate_Android(string appVersionRequest, string appVersionUpdate, string downLoadPath)
        {
            Debug.Log("[update stand-in] no app update here");
        }
    }

    public enum enumLocationState
    {
        enumLocationStatus_Initing,
        enumLocationStatus_Success,
        enumLocationStatus_Failed
    }

    // No location service here: a started fix fails.
    public class CLocationPlugin
    {
        static CLocationPlugin s_instance;
        enumLocationState m_state = enumLocationState.enumLocationStatus_Initing;

        public static CLocationPlugin GetInstance()
        {
            return s_instance ??= new CLocationPlugin();
        }

        public bool InitLocation()
        {
            m_state = enumLocationState.enumLocationStatus_Failed;
            return true;
        }

        public void StopLocation() { }
        public double GetLatitude() { return 0; }
        public double GetLongtitude() { return 0; }
        public enumLocationState GetState() { return m_state; }
        public void OpenSetting() { }
    }

    // The device queries answer for the machine the program runs on.
    public class CSystemToolPlugin
    {
        static CSystemToolPlugin s_instance;

        public static CSystemToolPlugin GetInstance()
        {
            return s_instance ??= new CSystemToolPlugin();
        }

        public static string postToWeb(string webUrl, string m_Params)
        {
            try
            {
                using HttpClient client = new HttpClient();
                return client.PostAsync(webUrl, new StringContent(m_Params)).Result.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e)
            {
                Debug.Log("postToWeb failed: " + e.Message);
                return string.Empty;
            }
        }

        public long GetRunTimeTotalMemory() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public long GetRunTimeFreeMemory() { return Math.Max(0, GetRunTimeTotalMemory() - GC.GetTotalMemory(false)); }
        public long GetRunTimeMaxMemory() { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }
        public float GetFloatValueTest() { return 0f; }
        public string GetAppVersion() { return Application.version; }
        public string GetOSVersion() { return Environment.OSVersion.VersionString; }
        public string GetProviderName() { return string.Empty; }
        public string GetNetType() { return "WIFI"; }
        public string GetDeviceId() { return SystemInfo.deviceUniqueIdentifier; }
        public string GetMobileModel() { return SystemInfo.deviceModel; }
        public int GetMobilePlatform() { return 0; }

        public long GetAvailMemory()
        {
            GCMemoryInfo info = GC.GetGCMemoryInfo();
            return info.TotalAvailableMemoryBytes - info.MemoryLoadBytes;
        }

        public void ClearSystemMemory() { GC.Collect(); }
        public void RestartApp() { Debug.Log("[system stand-in] RestartApp: restart the program by hand"); }
    }
}
