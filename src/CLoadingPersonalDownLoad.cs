/*
 * Shows full-download byte progress on the CLoadingWatch while the package service is in
 * full-download mode. Once the service leaves that mode, it hands loading over to either
 * CLoadingCreateRole or CLoadingPersonal on the same object and disables itself.
 */
using UnityEngine;
using ZaldaDor.Framework.Resource;
using ZaldaDor;
using ZaldaDor.Framework.Version;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
public class CLoadingPersonalDownLoad : MonoBehaviour
{
    /// <summary>
    /// The last current and total values shown; the display is rebuilt only when either one
    /// changes.
    /// </summary>
    int m_lastCurFullDownMode = 0;
    int m_lastFullBytesFullDownMode = 0;
    // Use this for initialization
    void Awake()
    {
        m_lastCurFullDownMode = 0;
        m_lastFullBytesFullDownMode = 0;
    }

    // Update is called once per frame
    void Update()
    {
        CLoadingWatch watch = GetComponent<CLoadingWatch>();
        CPkgResService service = IResourceManager.GetInstance().GetRDDMService();


        if (null != watch)
        {
            if (service.IfFullDownMode())
            {
                int nCurCount = 0; 
                int nTotalCount = 0;
                int nBas = 0;
                service.GetFullDownInfo(ref nCurCount, ref nTotalCount);
                nBas = null != service.GetCurTask() ? service.GetCurTask().GetResAllBytes() : 0;
                // nBas is the larger of the current task's byte size and the reported total.
                nBas = Mathf.Max(nBas, nTotalCount);
                if (0 >= nTotalCount)
                {
                    watch.EnableTotalProcess(false);
                }
                else
                {
                    watch.EnableTotalProcess(true);
                    if (m_lastCurFullDownMode != nCurCount || m_lastFullBytesFullDownMode != nTotalCount)
                    {
                        m_lastCurFullDownMode = nCurCount;
                        m_lastFullBytesFullDownMode = nTotalCount;
                        // Bytes outside the reported total are counted as done. With 1000 task
                        // bytes, a total of 800 and 200 current, nReal is 200, so 400/1000 and a
                        // step of 0.4 are shown.
                        int nReal = nBas - nTotalCount;
                        nCurCount = nCurCount + nReal;
                        string wsTip = CMiscHelp.ToBytesFormat(nCurCount) + "/" + CMiscHelp.ToBytesFormat(nBas);
                        double lfVal = (double)nCurCount / nBas;
                        watch.SetStep((float)lfVal);
                        watch.ShowTotalProcessTips(wsTip);
                    }
                }
            }
            else
            {
                watch.EnableTotalProcess(false);
            }
        }

        if (!service.IfFullDownMode())
        {
            int nVal = IHelp.GetMainRole().GetNetProperty().GetInt("DownloadAward", 0);
            int nFullVal = CVersionDB.GetInstance().GetLocalDBVersion();
            // A message is sent only when the role's DownloadAward property is below the local DB
            // version.
            if (nVal < nFullVal)
            {
                CDataArray cdata = new CDataArray();
                cdata.Push(1074);
                cdata.Push(nFullVal);
                cdata.Flush();
            }
            CResourceWWW.DestroyResTask();
            // DontRequireReceiver means no error is raised if no component on this object handles
            // CancelFullDownMode.
            transform.SendMessage("CancelFullDownMode", SendMessageOptions.DontRequireReceiver);
            string LoadingName = CRoot.GetInstance().GetLoadingSceneName();
            CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Main);
            if (LoadingName.CompareTo("createRole") == 0)
            {
                gameObject.AddComponent<CLoadingCreateRole>();
            }
            else
            {
                gameObject.AddComponent<CLoadingPersonal>();
            }
            // Disabling this component makes the hand-off happen once; the added component takes
            // over the loading.
            this.enabled = false;
        }
    }
}
