using System.Collections.Generic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Version;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Download of all outdated resources at once, through the loading scene, and the award the
    /// server gives for the downloaded version.
    /// </summary>
    public static class CFullDownController
    {
        private static bool s_bChecked = false;
        private static bool s_bNeedLoad = false;

        // Whether some resource still needs downloading; bForced checks again
        public static bool ExistNeedLoadRes(bool bForced)
        {
            if (!CResourceAdapter.GetInstance().IfUsePkgSystem())
                return false;
            if (bForced || !s_bChecked)
            {
                s_bNeedLoad = CVersionDB.GetInstance().GetNeedDownList().Count > 0;
                s_bChecked = true;
            }
            return s_bNeedLoad;
        }

        // All resources already here: claim the award for this version if not yet claimed
        public static void IfExistFullDownResources()
        {
            if (ExistNeedLoadRes(true))
                return;
            int nFullVal = CVersionDB.GetInstance().GetLocalDBVersion();
            if (IHelp.GetMainRole().GetNetProperty().GetInt("DownloadAward", 0) < nFullVal)
            {
                CDataArray cdata = new CDataArray();
                cdata.Push((int)CustomClient.CustomClient_FullDown_Version);
                cdata.Push(nFullVal);
                cdata.Flush();
            }
        }

        // Queues every outdated resource and goes through the loading scene, which shows the progress
        public static void RequestStartFullDownProc()
        {
            if (!CResourceAdapter.GetInstance().IfUsePkgSystem())
                return;
            List<DBResInfoFull> list = CVersionDB.GetInstance().GetNeedDownList();
            if (list.Count == 0)
                return;
            s_bChecked = false;
            IResourceManager.GetInstance().GetRDDMService().StartFullDownLoadTask(list);
            CRoot.GetInstance().SetLoadingSceneName("personal");
            IHelp.DoLoadLevel("loading");
        }
    }
}
