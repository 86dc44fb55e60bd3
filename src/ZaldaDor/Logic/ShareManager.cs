/*
 * Starts a screenshot share of a game object with optional text through the platform plugin
 * adapter.
 */
using UnityEngine;
using Timer = System.Timers.Timer;
using ZaldaDor.Framework.Thread;
namespace ZaldaDor.Logic
{
    class ShareManager
    {
        static private ShareManager s_Instance;

        //===================================================
        static public ShareManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }

            s_Instance = new ShareManager();

            return s_Instance;
        }
        public void Share(GameObject obj,string text = "")
        {
            // Before sharing, an array holding only the number 980 is built and flushed.
            CDataArray v = new CDataArray();
            v.Push(980);
            v.Flush();

            CPluginCallAdapter.DoScreenShotShare(obj, text);
        }
        
    }
}
