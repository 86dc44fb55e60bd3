/*
 * Static helpers for device and app settings: screen sleep and loading priority, quality level, UI
 * scale factors, vibration, file checks, memory info and quitting. IsHighQuality combines the
 * local force-low flag with the account manager's down mode, and SetDefaultQuality picks render
 * settings from its result. ExitGame and FinalExit share s_bReadyToExit, which IsReadyToExit
 * reports. Both hand the exit to CPriroNorApi when an instance exists; otherwise they disable the
 * UI and 3D cameras and call Application.Quit.
 */
using System.IO;
using UnityEngine;
using ZaldaDor.Framework.Localization;

namespace ZaldaDor.Framework.Misc
{
    public static class CAppOSHelp
    {
        public static void SetMiscSetting()
        {
            // Keeps the screen from dimming or locking while the game runs, and runs background
            // asset loading at normal priority.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.backgroundLoadingPriority = ThreadPriority.Normal;
        }

        public static bool IsHighQuality()
        {
            if (IfForceLowMode() || IHelp.GetAccManager().IfDownMode())
            {
                return false;
            }

            return true;
        }

        static bool s_bForceLow = false;

        public static bool IfForceLowMode()
        {
            return s_bForceLow;
        }

        public static void SetForceLowMode(bool bForceLow)
        {
            s_bForceLow = bForceLow;
        }

        static float m_fScaleCached = -1.0f;

        /// <summary>
        /// Computed once and cached: the result is at least 0.2, above the 0.1 cache threshold, so
        /// later screen size changes are not picked up. Each axis is floored to a tenth. Example:
        /// 1920x1080 gives 2.0 and 1.7, so 1.7. At 100x60 the axes give 0.1 and 0, so the 0.2 floor
        /// applies.
        /// </summary>
        public static float GetScale()
        {
            if (m_fScaleCached > 0.1f)
            {
                return m_fScaleCached;
            }

            float nWidth = Mathf.Floor(Screen.width / 95.0f) * 0.1f;
            float nHeight = Mathf.Floor(Screen.height / 63.0f) * 0.1f;

            m_fScaleCached = Mathf.Max(0.2f, Mathf.Min(nWidth, nHeight));

            return m_fScaleCached;
        }

        /// <summary>
        /// Ratio of the screen width to 960, so a 1920-wide screen gives 2.0; GetRealScaleY does
        /// the same for height against 640.
        /// </summary>
        public static float GetRealScaleX()
        {
            return Screen.width / 960.0f;
        }

        public static float GetRealScaleY()
        {
            return Screen.height / 640.0f;
        }

        /// <summary>
        /// 震 动
        /// </summary>
        public static void Vibrator()
        {
            // Vibrates only when the account manager allows it.
            if (IHelp.GetAccManager().IfVibrator() == false)
            {
                return;
            }
            Handheld.Vibrate();
        }

        /// <summary>
        /// 设置初始品质参数.
        /// </summary>
        public static void SetDefaultQuality()
        {
            Camera actCamera = CRoot.GetInstance().GetCamera().GetActiveCamera();

            // Both branches disable per-pixel lights. High quality keeps anisotropic filtering and
            // forward rendering, while low quality turns filtering off and uses vertex-lit
            // rendering. The quality settings are applied even when there is no active camera.
            if (IsHighQuality())
            {
                QualitySettings.pixelLightCount = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
                if (null != actCamera)
                {
                    actCamera.renderingPath = RenderingPath.Forward;
                }
            }
            else
            {
                QualitySettings.pixelLightCount = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                if (null != actCamera)
                {
                    actCamera.renderingPath = RenderingPath.VertexLit;
                }
            }
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>true：文件存在</returns>
        public static bool ExistFile(string path)
        {
            bool ret = false;
            // A null or empty path gives false without touching the file system.
            if (path != null && path.Length != 0)
            {
                ret = System.IO.File.Exists(path);
            }
            return ret;
        }

        /// <summary>
        /// Both values come from Unity's SystemInfo and are in megabytes.
        /// </summary>
        public static void GetMemory(ref int sysMemory, ref int graphMemory)
        {
            sysMemory = SystemInfo.systemMemorySize;
            graphMemory = SystemInfo.graphicsMemorySize;
        }

        public static void ExitGame()
        {
            // timeScale is restored before the guard, so even a repeated call undoes any pause or
            // slow motion.
            Time.timeScale = 1.0f;

            // The guard stops repeated quits. It is only set in the branch without CPriroNorApi, so
            // when CPriroNorApi is present every call goes to its Exit.
            if (s_bReadyToExit)
            {
                return;
            }

            if (null != CPriroNorApi.GetInstance())
            {
                CPriroNorApi.GetInstance().Exit();
            }         
            else
            {
                s_bReadyToExit = true;
                // Unity在android平台没有停止Pause效果， 所以在应用退出前，暂停相机，来减少版本更新时对包的影响
                Camera cameraUI = IHelp.GetUICamera();
                if (null != cameraUI)
                {
                    cameraUI.enabled = false;
                }
                Camera camera3DScene = IHelp.Get3DSceneCamera();
                if (null != camera3DScene)
                {
                    camera3DScene.enabled = false;
                }
                Application.Quit();
            }
        }

        /// <summary>
        /// Unlike ExitGame this path has no guard and always sets the ready flag, even when
        /// CPriroNorApi handles the exit.
        /// </summary>
        public static void FinalExit()
        {
            if (null != CPriroNorApi.GetInstance())
            {
                s_bReadyToExit = true;
                CPriroNorApi.GetInstance().FinalExit();
            }
            else
            {
                s_bReadyToExit = true;
                // Unity在android平台没有停止Pause效果， 所以在应用退出前，暂停相机，来减少版本更新时对包的影响
                Camera cameraUI = IHelp.GetUICamera();
                Camera camera3DScene = IHelp.Get3DSceneCamera();
                if (null != cameraUI)
                {
                    cameraUI.enabled = false;
                }
                if (null != camera3DScene)
                {
                    camera3DScene.enabled = false;
                }
                Application.Quit();
            }
        }

        /// <summary>
        /// FinalExit sets this in either branch, while ExitGame sets it only when it quits
        /// directly.
        /// </summary>
        static bool s_bReadyToExit = false;

        public static bool IsReadyToExit()
        {
            return s_bReadyToExit;
        }
    }
}
