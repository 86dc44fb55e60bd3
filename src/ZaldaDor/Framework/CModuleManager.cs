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

        public object CreateInstance(string className)
        {
            Type type = typeof(CModuleManager).Assembly.GetType(className);
            return null != type ? Activator.CreateInstance(type) : null;
        }
    }
}
