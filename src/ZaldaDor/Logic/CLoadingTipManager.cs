    /*
     * A lazily created singleton whose GetTip returns an empty string on every call, so a caller
     * displaying a loading tip gets no text.
     */
    using ZaldaDor.Net;
    using ZaldaDor.Framework.Thread;
    using UnityEngine;
    using ZaldaDor.Framework.IO;
    using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CLoadingTipManager
    {
        static private CLoadingTipManager s_Instance = null;
        static public CLoadingTipManager GetInstance() 
        {
            if (null != s_Instance)
                return s_Instance;

            s_Instance = new CLoadingTipManager();
            return s_Instance;
        }

        public string GetTip()
        {
            return "";
        }
        
        private CLoadingTipManager(){}

    }
}
