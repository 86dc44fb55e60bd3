// Stand-in for the crash reporter SDK: no reports leave the machine; each call is logged to Debug.
using UnityEngine;

public enum LogSeverity
{
    LogError
}

public static class BuglyAgent
{
    public delegate void LogCallbackDelegate(string condition, string stackTrace);

    static void Log(string call)
    {
        Debug.Log("[Bugly stand-in] " + call);
    }

    public static void ConfigDebugMode(bool enable) { Log("ConfigDebugMode " + enable); }
    public static void ConfigDefault(string channel, string version, string user, long delay) { Log("ConfigDefault"); }
    public static void ConfigAutoReportLogLevel(LogSeverity level) { Log("ConfigAutoReportLogLevel " + level); }
    public static void ConfigAutoQuitApplication(bool autoQuit) { Log("ConfigAutoQuitApplication " + autoQuit); }
    /// <summary>
    /// The handler is neither kept nor ever called here, unlike in the real SDK, which calls it
    /// back with logs.
    /// </summary>
    public static void RegisterLogCallback(LogCallbackDelegate handler) { Log("RegisterLogCallback"); }
    public static void InitWithAppId(string appId) { Log("InitWithAppId " + appId); }
    public static void EnableExceptionHandler() { Log("EnableExceptionHandler"); }
    public static void SetUserId(string userId) { Log("SetUserId " + userId); }
}
