/*
 * Loads assets synchronously through Unity's Resources API and keeps one ResData entry per
 * CResPath, exposing the same method names as CPkgResService. CreateResource reuses an already
 * loaded object, records Finish or Failed, and fires the callback before returning; GetResState
 * reads that recorded state, and ClearCache unloads non-GameObject assets and drops the entry.
 * stWWWInfo describes one queued remote download for the package-based service.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Resource{
public class CEditorResService
{
    #region external_data
    bool m_bInLoad;

    /// <summary>
    /// Each entry is created on first request and kept after a failed load, so GetResState can
    /// report Failed for it.
    /// </summary>
    Dictionary<CResPath,ResData> m_SourceAll = new Dictionary<CResPath, ResData>();
    class ResData
    {
        public ResData()
        {
            m_State = enumResState.enumResState_UnKnow;
            m_ptrObj = null;
            m_ptrCallBack = null;
            m_userData = 0;
        }

        public UnityEngine.Object m_ptrObj;

        public enumResState m_State;
        public OnResourceResult m_ptrCallBack;
        public int m_userData;
    }
    #endregion
	#region external_interface
    public void ClearSpecialCache(System.Predicate<string> func)
    {
        
    }
    public void ClearAll()
    {
        m_SourceAll.Clear();
    }
    /*
     createResource会引发许多中间的过程，如果希望对资源内存做特殊管理如释放佳云资源
     则可以对不同的平台实现此方法
     */
    public bool ClearCache(CResPath path)
    {
        bool bResult = false;
        ResData res = null;
        if(m_SourceAll.TryGetValue(path,out res))
        {
            bResult = true;
            // Resources.UnloadAsset accepts only individual assets, so GameObjects are not
            // unloaded; they are only forgotten when the entry is removed.
            if(null != res.m_ptrObj && (null == res.m_ptrObj as GameObject))
            {
                Resources.UnloadAsset(res.m_ptrObj);
            }
            m_SourceAll.Remove(path);
        }
        return bResult;
    }

    /*
     * 这个函数简单的理解是告诉我某个资源是哪一个状体
     */
    public enumResState GetResState(CResPath sourcePath)
    {
        ResData res = null;
        if (m_SourceAll.TryGetValue(sourcePath, out res))
        {
            return res.m_State;
        }
        else
        {
            return enumResState.enumResState_UnKnow;
        }
    }    
    ///加载资源
    public UnityEngine.Object CreateResource(CResPath sourcePath,bool bAsync, OnResourceResult callBack,int userData)
    {                
        UnityEngine.Object result = null;
        ResData res = null;
        if (!m_SourceAll.TryGetValue(sourcePath, out res))
        {
            res = new ResData();
            m_SourceAll.Add(sourcePath, res);
        }
        // A failed load leaves m_ptrObj null, so the next call for the same path tries
        // Resources.Load again, and the state is recomputed on every call.
        if (null == res.m_ptrObj)
        {
            res.m_ptrObj = Resources.Load(sourcePath.Path);
        }
        result = res.m_ptrObj;
        res.m_State = (null != result) ? enumResState.enumResState_Finish : enumResState.enumResState_Failed;


        if (null != callBack)
        {
            // The callback runs synchronously before the return, whatever bAsync is.
            callBack(sourcePath.Path,result, userData);
        }

        return result;
    }
    #endregion
}

public class stWWWInfo
{
    public stWWWInfo()
    {
        m_bOnlyDownload = false;
        m_PtrCallBack = null;
        m_UserDataCallBack = 0;
    }
    /// <summary>
    /// 资源路径
    /// </summary>
    public CResPath m_resName;
    /// <summary>
    /// PrepareResource and the download-batch methods set m_bOnlyDownload to true and attach their
    /// own callbacks; tasks built by PopAsyncTask leave it false and carry no callback.
    /// </summary>
    public int m_remoteVer;
    public int m_orgSize;
    public bool m_bOnlyDownload;
    public int m_UserDataCallBack;
    public OnResourcePrepareResult m_PtrCallBack;
}
}
