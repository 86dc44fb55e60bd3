/*
 * Works through resource tasks from a package service one at a time, driven by Update. Local
 * package files are read from disk and turned into asset bundles. Remote files are fetched with
 * WWW, written under the local data folder and recorded in the version database. Update takes
 * local tasks first, then requeued failed downloads, then new download tasks, and starts nothing
 * while a local load runs, a download is active or a failure prompt is open. A failed download is
 * retried with the next base URL index until the adapter gives no URL; then the failure goes to a
 * callback or a hint. Static failure prompts reset the network, caches and level, and reach the
 * live component through a static instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Collections;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Package;
using ZaldaDor.Framework.Version;


public class CResourceWWW : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and Start and cleared in OnDestroy; the static handlers use it to reset the
    /// download state and skip that step when it is null.
    /// </summary>
    static CResourceWWW s_Instance = null;
    /// <summary>
    /// True while LoadLocalPkgRes runs; Update returns early while it is set, so no other task of
    /// either kind starts in the meantime.
    /// </summary>
    bool m_bInCoroutine = false;
    /// <summary>
    /// 1 while an UpdateWWWRes coroutine is running, otherwise 0, so at most one download is
    /// active; both failure handlers also set it back to 0.
    /// </summary>
    int m_LoadingWWWState = 0;
    private CPkgResService m_pkgServer = null;

    /// <summary>
    /// One download in flight: its task info, the URL being tried and the base URL index, which
    /// goes up by one on each failed attempt.
    /// </summary>
    class CResourceMsg
    {
        public stWWWInfo m_wwwInfo = null;
        public string m_url;
        public int m_AccessIndex = 0;
    }
    /// <summary>
    /// Downloads waiting for a retry with their next URL, served first in, first out and ahead of
    /// new tasks from the service.
    /// </summary>
    LinkedList<CResourceMsg> m_downloadFailed = new LinkedList<CResourceMsg>();
    /// <summary>
    /// Shared by both failure prompts so only one box is open at a time; Update also pauses all
    /// work while it is set.
    /// </summary>
    static bool s_bFailedFlag = false;

    #region Backup Download Flag
    /// <summary>
    /// Opens a confirm/cancel box and passes the path as user data so the confirm handler can retry
    /// it; does nothing if a prompt is already open or the path is empty.
    /// </summary>
    public static void SetImportantResFailed(string resPath)
    {
        if (s_bFailedFlag)
            return;

        if (string.IsNullOrEmpty(resPath))
            return;

        s_bFailedFlag = true;
        string strTip = CTextHelp.GetInstance().GetText("downloadFailed");
        // The localized text is a format string that takes the resource path as its first
        // argument.
        strTip = string.Format(strTip, resPath);
        CDataArray userData = new CDataArray();
        userData.Push(resPath);
        CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, strTip, OnMsgBoxClkImportResFailedBack, userData);
    }


    /// <summary>
    /// Clears the prompt flag first so Update resumes. On confirm with a non-empty path, the path
    /// is retried inside high mode; a confirm without a path does nothing more.
    /// </summary>
    public static void OnMsgBoxClkImportResFailedBack(bool bConfirmed, CDataArray userData)
    {
        s_bFailedFlag = false;
        if (bConfirmed)
        {
            string restPath = userData != null ? userData.GetWideStr(0, "") : null;
            if (!string.IsNullOrEmpty(restPath))
            {
                IResHelp.GetInstance().BeginHighMode();
                IHelp.GetResManager().Retry(restPath);
                IResHelp.GetInstance().EndHighMode();
                return;
            }
        }
        else
        {
            // Cancel closes the network, clears cached server tables and the resource cache, goes
            // back to the "start" level unless already there, and frees the download slot.
            CRoot.GetInstance().GetNetControl().Close();
            CNetMainLogic.ClearAllCachedServerTable();
            IResourceManager.GetInstance().ClearCache();
            if (!CLevelManager.GetInstance().IsLevel("start"))
            {
                CLevelManager.GetInstance().LoadLevel("start");
            }

            if (null != s_Instance)
            {
                s_Instance.m_LoadingWWWState = 0;
            }
        }
    }
    #endregion
    /// <summary>
    /// Same guards as SetImportantResFailed, but a confirm-only box without user data, so every
    /// answer leads to the full reset in OnMsgBoxClkFailedCallBack.
    /// </summary>
    public static void SetFailedFlag(string resPath)
    {
        if (s_bFailedFlag)
            return;

        if (string.IsNullOrEmpty(resPath))
            return;

        s_bFailedFlag = true;
        string strTip = CTextHelp.GetInstance().GetText("downloadFailed");
        strTip = string.Format(strTip, resPath);
        CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm, strTip, OnMsgBoxClkFailedCallBack, null);
    }


    public static void OnMsgBoxClkFailedCallBack(bool bConfirmed, CDataArray userData)
    {
        CRoot.GetInstance().GetNetControl().Close();
        CNetMainLogic.ClearAllCachedServerTable();
        IResourceManager.GetInstance().ClearCache();
        if (!CLevelManager.GetInstance().IsLevel("start"))
        {
            CLevelManager.GetInstance().LoadLevel("start");
        }
        s_bFailedFlag = false;

        if (null != s_Instance)
        {
            s_Instance.m_LoadingWWWState = 0;
        }

    }

    void Awake()
    {
        s_Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        s_Instance = this; 
        // Update uses this service on every frame, and Unity runs Start before the first Update.
        m_pkgServer = IResourceManager.GetInstance().GetRDDMService();
    }

    void OnDestroy()
    {
        s_Instance = null;
    }

    public static void DestroyResTask()
    {
        if (null != s_Instance)
        {
            s_Instance._OnCallDestroyResTask();
        }
    }

    void _OnCallDestroyResTask()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (s_bFailedFlag)
            return;

        if (m_bInCoroutine)
            return;

        // Local package tasks are checked before any download on every frame.
        CResPath localRes = m_pkgServer.PopLocalPkgTask();
        if (!CResPath.IsNullOrEmpty(localRes))
        {
            m_bInCoroutine = true;
            StartCoroutine("LoadLocalPkgRes", localRes);
            return;
        }

        if (m_LoadingWWWState != 1)
        {

            // Requeued failures go before new tasks, so a retry runs before fresh work.
            if (m_downloadFailed.Count != 0)
            {
                CResourceMsg resMsg = m_downloadFailed.First.Value;
                m_downloadFailed.RemoveFirst();
                m_LoadingWWWState = 1;
                StartCoroutine("UpdateWWWRes", resMsg);
                return;
            
            }

            stWWWInfo wwwInfo = m_pkgServer.PopWWWTask();
            if (wwwInfo != null)
            {
                m_LoadingWWWState = 1;
                CResourceMsg resMsg = new CResourceMsg();
                // A new task starts with base URL index 0.
                resMsg.m_url = ParseWWWResUrl(wwwInfo, 0);
                resMsg.m_wwwInfo = wwwInfo;
                StartCoroutine("UpdateWWWRes", resMsg);
            }
        }
    }

    IEnumerator LoadLocalPkgRes(CResPath resName)
    {
        // A missing or empty file ends the task with a null result.
        byte[] res = CReadVar.ReadFile("fitfundata/" + resName.Path);
        if (res == null || res.Length == 0)
        {
            CPackageManager.GetInstance().OnTaskEnd(resName, null);
        }
        else
        {
            AssetBundleCreateRequest bundleRequest = AssetBundle.CreateFromMemory(res);
            yield return bundleRequest;

            if (bundleRequest.isDone && bundleRequest.assetBundle != null)
            {
                // The main asset goes to OnTaskEnd before Unload(false), which frees the bundle
                // but keeps the objects already loaded.
                bundleRequest.assetBundle.LoadAllAssets();
                UnityEngine.Object result = bundleRequest.assetBundle.mainAsset;
                CPackageManager.GetInstance().OnTaskEnd(resName, result);
                bundleRequest.assetBundle.Unload(false);
            }
            else
            {
                CPackageManager.GetInstance().OnTaskEnd(resName, null);
            }

            bundleRequest = null;


        }

        res = null;

        // Clearing the flag lets Update take the next task on a later frame.
        m_bInCoroutine = false;

    }

    IEnumerator UpdateWWWRes(CResourceMsg resMsg)
    {
        WWW www = new WWW(resMsg.m_url);

        yield return www;

        bool bWriteSuccess = false;
        // Success needs no error, some bytes, and a length equal to m_orgSize; for example, 1000
        // bytes against an expected 1024 goes to the retry path.
        if (string.IsNullOrEmpty(www.error) && www.bytes != null && resMsg.m_wwwInfo.m_orgSize == www.bytes.Length)
        {
            if (CWriteVar.WriteFile("fitfundata/" + resMsg.m_wwwInfo.m_resName.Path, www.bytes, 0,
                www.bytes.Length, true))
                bWriteSuccess = true;
        }
        if (bWriteSuccess == false)
        {
            // For example, a failure at index 0 asks for a URL at index 1. If there is one, the
            // message is requeued and the slot is freed. When the adapter runs out, an empty URL
            // makes the failure final.
            string url = ParseWWWResUrl(resMsg.m_wwwInfo, ++resMsg.m_AccessIndex);
            if (!string.IsNullOrEmpty(url))
            {
                resMsg.m_url = url;
                www = null;
                this.m_LoadingWWWState = 0;
                m_downloadFailed.AddLast(resMsg);
                yield break;
            }
            IHelp.GetLogManager().LogAuto("[Warning]:Resource Download Failed:" + resMsg.m_wwwInfo.m_resName.Path);
            // Download-only tasks report false through their callback; other tasks show a hint and
            // end the package task with null.
            if (resMsg.m_wwwInfo.m_bOnlyDownload)
            {
                if (resMsg.m_wwwInfo.m_PtrCallBack != null)
                {
                    resMsg.m_wwwInfo.m_PtrCallBack(resMsg.m_wwwInfo.m_resName.Path, false, resMsg.m_wwwInfo.m_UserDataCallBack);
                }
            }
            else
            {
                string strTip = CTextHelp.GetInstance().GetText("downloadFailed");
                strTip = string.Format(strTip, resMsg.m_wwwInfo.m_resName.Path);
                CMsgManager.GetInstance().PushHint(strTip, false);

                CPackageManager.GetInstance().OnTaskEnd(resMsg.m_wwwInfo.m_resName, null);
            }
        }
        else
        {
            // The version is recorded only after the file has been written.
            CVersionDB.GetInstance().SetResInfo(resMsg.m_wwwInfo.m_resName, resMsg.m_wwwInfo.m_remoteVer);
            if (resMsg.m_wwwInfo.m_bOnlyDownload)
            {
                if (resMsg.m_wwwInfo.m_PtrCallBack != null)
                {
                    resMsg.m_wwwInfo.m_PtrCallBack(resMsg.m_wwwInfo.m_resName.Path, true, resMsg.m_wwwInfo.m_UserDataCallBack);
                }
            }
            else
            {
                // Other tasks also load the bundle from the response; a null bundle ends the task
                // with a null result.
                AssetBundle bundle = www.assetBundle;
                UnityEngine.Object result = null;
                if (bundle != null)
                {
                    bundle.LoadAllAssets();
                    result = bundle.mainAsset;
                }
                CPackageManager.GetInstance().OnTaskEnd(resMsg.m_wwwInfo.m_resName, result);
                if (bundle != null)
                    bundle.Unload(false);
            }
        }

        // Frees the download slot for the next Update.
        this.m_LoadingWWWState = 0;
        www = null;
        resMsg = null;

    }

    /// <summary>
    /// Builds base + remote version + "/" + path, with spaces turned into %20; for example base
    /// "B", version 12 and path "a b" give "B12/a%20b". Returns an empty string when the base is
    /// null or the info is null.
    /// </summary>
    static string ParseWWWResUrl(stWWWInfo wwwInfo, int accessIndex)
    {
        string baseUrl = CResourceAdapter.GetInstance().GetBaseWWWUrl(accessIndex);
        if (baseUrl == null)
        {
            return "";
        }

        if (wwwInfo == null)
            return "";
        string fileName = wwwInfo.m_resName.Path;
        fileName = fileName.Replace(" ", "%20");
        return baseUrl + wwwInfo.m_remoteVer.ToString() + "/" + fileName;
    }
}
