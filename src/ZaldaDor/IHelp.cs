/*
 * Static shortcuts that reach the root's services through CRoot.GetInstance(), so any of them
 * builds the root if it does not exist yet. They also wrap level loading through CLevelManager,
 * and the resource manager comes from its own singleton.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Location;
using ZaldaDor.Framework.Level;
using ZaldaDor.DanceMode;
using ZaldaDor.Net;


namespace ZaldaDor
{
    public static class IHelp
    {
        /// <summary>
        /// Deactivates the game objects of the UI and 3D cameras before the synchronous load; this
        /// method does not reactivate them.
        /// </summary>
        public static void DoLoadLevel(string levelName)
        {
            //为解决可能连续更换场景时摄像机转调问题
            UnityEngine.Camera ucam = GetUICamera();
            if (null != ucam)
            {
                ucam.gameObject.SetActive(false);
            }
            UnityEngine.Camera tcam = Get3DSceneCamera();
            if (null != tcam)
            {
                tcam.gameObject.SetActive(false);
            }

            CLevelManager.GetInstance().LoadLevel(levelName);
        }

        /// <summary>
        /// The async variant leaves the cameras active and returns the level manager's
        /// AsyncOperation unchanged.
        /// </summary>
        public static AsyncOperation DoLoadLevelAsync(string levelName)
        {
            return CLevelManager.GetInstance().LoadLevelAsync(levelName);
        }

        /// <summary>
        /// Returns null whenever no dance manager exists, which happens in any scene other than
        /// stage or introduction.
        /// </summary>
        public static CBeatKeyManager GetBeatKeyManager()
        {
            if (CRoot.GetInstance().GetDanceManager() != null)
            {
                return CRoot.GetInstance().GetDanceManager().GetBeatkeyManager();
            }
            return null;
        }

        public static CAnimSystem GetMovieSystem()
        {
            return CRoot.GetInstance().GetMovieSystem();
        }

        public static ISoundManager GetSoundManager()
        {
            return CRoot.GetInstance().GetSoundManager();
        }

        public static CSceneService GetSceneManager()
        {
            return CRoot.GetInstance().GetSceneService();
        }

        public static CMainRole GetMainRole()
        {
            return CRoot.GetInstance().GetSceneService().GetMainRole();
        }

        public static CEventManager GetEventManager()
        {
            return CRoot.GetInstance().GetEventManager();
        }

        public static CLogHelp GetLogManager()
        {
            return CRoot.GetInstance().GetLogService();
        }

        public static CAccManager GetAccManager()
        {
            return CRoot.GetInstance().GetAccManager();
        }

        public static CLocationManager GetLocationManager()
        {
            return CRoot.GetInstance().GetLocationManager();
        }

        public static IResourceManager GetResManager()
        {
            return IResourceManager.GetInstance();
        }

        public static UnityEngine.Camera GetUICamera()
        {
            return CRoot.GetInstance().GetCamera().GetUICamera();
        }

        /// <summary>
        /// Returns whatever camera the root's camera object reports as active.
        /// </summary>
        public static UnityEngine.Camera Get3DSceneCamera()
        {
            return CRoot.GetInstance().GetCamera().GetActiveCamera();
        }
    }
}
