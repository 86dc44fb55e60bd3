/*
 * Gives the game one access point to device and runtime details (memory figures, app and OS
 * version, provider, network type, device id and model), plus memory clearing, app restart and a
 * web post. Each call is forwarded to the CSystemToolPlugin singleton. SaveVirtulMemState combines
 * four of these readings into log lines.
 */
using UnityEngine;

using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Plugin
{
    //封装了一个系统相关的类
    public class CSystemTool
    {
        /// <summary>
        /// Created on the first GetInstance call and shared from then on.
        /// </summary>
        static CSystemTool s_instance = null;

        public static CSystemTool GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CSystemTool();
            }
            return s_instance;
        }

        /// <summary>
        /// Static, so it works without creating this singleton.
        /// </summary>
        public static string postToWeb(string webUrl, string m_Params)
        {
            return CSystemToolPlugin.postToWeb(webUrl, m_Params);
        }
        /// <summary>
        /// Touches the plugin singleton so it exists as soon as this wrapper does.
        /// </summary>
        private CSystemTool()
        {
            CSystemToolPlugin.GetInstance();
        }

        /// <summary>
        /// Each getter asks CSystemToolPlugin.GetInstance() on every call instead of keeping a
        /// reference, and returns the plugin's value unchanged.
        /// </summary>
        public long GetRunTimeTotalMemory()
        {
            return CSystemToolPlugin.GetInstance().GetRunTimeTotalMemory();
        }

        public long GetRunTimeFreeMemory()
        {
            return CSystemToolPlugin.GetInstance().GetRunTimeFreeMemory();
        }

        public long GetRunTimeMaxMemory()
        {
            return CSystemToolPlugin.GetInstance().GetRunTimeMaxMemory();
        }

        public float GetFloatValueTest()
        {
            return CSystemToolPlugin.GetInstance().GetFloatValueTest();
        }
        /// <summary>
        /// 获取Android端的应用版本号
        /// </summary>
        /// <returns></returns>
        public string GetAppVersion()
        {
            // The version, provider, network and device strings come straight from the plugin;
            // this class neither caches nor checks them.
            return CSystemToolPlugin.GetInstance().GetAppVersion();
        }
        /// <summary>
        /// 获取Android的操作系统版本信息
        /// </summary>
        /// <returns></returns>
        public string GetOSVersion()
        {
            return CSystemToolPlugin.GetInstance().GetOSVersion();
        }
        /// <summary>
        /// 获取供应商信息
        /// </summary>
        /// <returns></returns>
        public string GetProviderName()
        {
            return CSystemToolPlugin.GetInstance().GetProviderName();
        }
        /// <summary>
        /// 获取网络类型
        /// </summary>
        /// <returns></returns>
        public string GetNetType()
        {
            return CSystemToolPlugin.GetInstance().GetNetType();
        }
        /// <summary>
        /// 获取设备ID
        /// </summary>
        /// <returns></returns>
        public string GetDeviceId()
        {
            return CSystemToolPlugin.GetInstance().GetDeviceId();
        }
        /// <summary>
        /// 获取Android设备的型号标识
        /// </summary>
        /// <returns></returns>
        public string GetMobileModel()
        {
            return CSystemToolPlugin.GetInstance().GetMobileModel();
        }
        /// <summary>
        /// 获取Android设备
        /// </summary>
        /// <returns></returns>
        public int GetMobilePlatform()
        {
            return CSystemToolPlugin.GetInstance().GetMobilePlatform();
        }
        /// <summary>
        /// 获取Android设备剩余内存容量
        /// </summary>
        /// <returns></returns>
        public long GetAvailMemory()
        {
            return CSystemToolPlugin.GetInstance().GetAvailMemory();
        }
        public void ClearSystemMemory()
        {
            CSystemToolPlugin.GetInstance().ClearSystemMemory();
        }

        //保存当前的内存的信息
        public void SaveVirtulMemState()
        {
            // Writes four separate log lines, and each one reads memory again when it is written,
            // so the figures do not come from one snapshot.
            IHelp.GetLogManager().LogFile("FreeMem\t\t:" + GetRunTimeFreeMemory());
            IHelp.GetLogManager().LogFile("TotalMem\t:" + GetRunTimeTotalMemory());
            IHelp.GetLogManager().LogFile("MaxVirtulMem:" + GetRunTimeMaxMemory());
            IHelp.GetLogManager().LogFile("AvailMemory:" + GetAvailMemory());
        }       

        public void RestartApp()
        {
            CSystemToolPlugin.GetInstance().RestartApp();
        }

    }

}
