using System;

namespace ZaldaDor.Framework
{
    /// <summary>
    /// Makes an object of the game's own classes from its class name.
    /// </summary>
    public class CModuleManager
    {
        static CModuleManager s_Instance = null;

        public static CModuleManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CModuleManager();
            }
            return s_Instance;
        }

        // Where the app's own resources lie.
        public static string GetBelterioResPath()
        {
            return UnityEngine.Application.streamingAssetsPath;
        }

        // UI packages are used when the resources hold a UI folder of bundles.
        public bool IfUIPkgMode()
        {
            return System.IO.Directory.Exists(GetBelterioResPath() + "/UI");
        }

        public object CreateInstance(string className)
        {
            Type type = typeof(CModuleManager).Assembly.GetType(className);
            return null != type ? Activator.CreateInstance(type) : null;
        }
    }
}
