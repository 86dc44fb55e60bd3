/*
 * Routes each resource request, by path, to one of three backends: the UI package service, the
 * package (RDDM) service that exists only when the package system is on, and the local service.
 * GetResType picks the route. UI package paths go to the UI service, paths in the version database
 * go to the RDDM service once the version manager is done, and the rest go local. Cache clearing
 * and scene changes are forwarded to every backend that applies.
 */
using System;
using ZaldaDor.Framework.Version;

namespace ZaldaDor.Framework.Resource
{
    public class IResourceManager
    {
        public static IResourceManager GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new IResourceManager();
            return s_Instance;
        }
        public CPkgResService GetRDDMService()
        {
            return m_resRDDM;
        }

        public void ClearSpecialCache(Predicate<string> func)
        {
            // The predicate receives each cached path string; entries it accepts are dropped from
            // the RDDM service when it exists and always from the local service.
            if (null != m_resRDDM)
            {
                m_resRDDM.ClearSpecialCache(func);
            }
            m_resLocal.ClearSpecialCache(func);
        }

        public void ClearCache()
        {
            if (null != m_resRDDM)
            {
                m_resRDDM.ClearAll();
            }

            // Unlike OnBeforeSceneChanged, no folders are protected here, though items locked by
            // PushCache are still skipped by UnLoadAll.
            if (CUIPkgService.IfEnableUIPkg())
            {
                CUIPkgService.GetInstance().UnLoadAll();
            }

            m_resLocal.ClearAll();
        }

        public void OnBeforeSceneChanged(string levelName)
        {
            if (CUIPkgService.IfEnableUIPkg())
            {
                // On the level named "stage" NPC models are also kept, and item models are kept on
                // every level. The protections are cleared right after UnLoadAll, so they cover
                // this one unload only, and PushCache locks are cleared with them.
                if (String.Equals(levelName, "stage"))
                {
                    CUIPkgService.GetInstance().PushProtectedPath("model/npc/");
                }

                CUIPkgService.GetInstance().PushProtectedPath("modelitems/");
                CUIPkgService.GetInstance().UnLoadAll();
                CUIPkgService.GetInstance().ClearProtectedPath();
            }
        }
       

        #region IResManager impl
        public bool ClearCache(string pathVal)
        {
            bool ifReturn = false;
            CResPath path = new CResPath(pathVal);
            if (null != m_resRDDM)
            {
                ifReturn = m_resRDDM.ClearCache(path);
            }

            // UI package paths, except those under "modelitems/", release one reference from the
            // UI service and report true. Other paths try the local service and fall back to the
            // RDDM result.
            if (CUIPkgService.IfUIPkgResource(path) && !path.Path.StartsWith("modelitems/"))
            {
                CUIPkgService.GetInstance().UnLoad(path);
                return true;
            }
            else
            {
                if (m_resLocal.ClearCache(path))
                {
                    return true;
                }
            }
            return ifReturn;
        }

        public enumResState GetResState(string sourcePath)
        {
            if (string.IsNullOrEmpty(sourcePath))
            {
                return enumResState.enumResState_UnKnow;
            }
            CResPath path = new CResPath(sourcePath);
            if (CUIPkgService.IfUIPkgResource(path))
            {
                // A UI package resource counts as in memory only while it has a counted bundle; a
                // bundle that is only preloaded reports unknown.
                if (!CUIPkgService.GetInstance().IfDone(path.Path))
                {
                    return enumResState.enumResState_UnKnow;
                }
                return enumResState.enumResState_InMemory;
            }
            else if (null != m_resRDDM && CVersionManager.GetInstance().IfDone()
                && CVersionDB.GetInstance().Exist(path))
            {
                return m_resRDDM.GetResState(path);
            }

            return m_resLocal.GetResState(path);
        }

        public bool Retry(string sourcePath)
        {
            CResPath path = new CResPath(sourcePath);

            // With the package system on, nothing is retried until version data is ready. Paths
            // outside the version database, or any path without the package system, are reloaded
            // asynchronously by the local service.
            if (null != m_resRDDM)
            {
                if (!CVersionManager.GetInstance().IfDone())
                {
                    return false;
                }
                
                if (CVersionDB.GetInstance().Exist(path))
                {
                    return m_resRDDM.Retry(path);
                }
            }

            m_resLocal.CreateResource(path, true, null, 0);
            return true;
        }

        public UnityEngine.Object CreateResource(
            CResPath path,
            bool bAsync,
            OnResourceResult callBack,
            int userData)
        {
            // Empty paths give Res_Error and fall through to the local service at the end.
            // Res_Unknow, seen while version data is not ready, first asks the RDDM service and
            // then returns the local service's result.
            ResType aegisType = GetResType(path);

            
            if (ResType.Res_HotCritical == aegisType)
            {
                // UI package loads are always synchronous: bAsync is ignored, and the callback
                // runs before returning, even with a null object.
                UnityEngine.Object obj = CUIPkgService.GetInstance().Load(path);
                if (null != callBack)
                {
                    callBack.Invoke(path.Path, obj, userData);
                }
                return obj;
            }

            if (null != m_resRDDM)
            {
                if ((ResType.Res_RDDM == aegisType) || (ResType.Res_Unknow == aegisType))
                {
                    UnityEngine.Object objTemp = m_resRDDM.CreateResource(path, bAsync, callBack, userData);
                    if (ResType.Res_RDDM == aegisType)
                    {
                        return objTemp;
                    }

                    return m_resLocal.CreateResource(path, bAsync, callBack, userData);
                }
            }
            return m_resLocal.CreateResource(path, bAsync, callBack, userData);
        }

        /// <summary>
        /// 验证资源完整性
        /// </summary>
        public void PrepareResource(string sourcePath, OnResourcePrepareResult callBack, int userData)
        {
            CResPath path = new CResPath(sourcePath);
            // Only RDDM paths need checking; every other type, empty paths included, reports
            // success at once. m_resRDDM is not null below, because GetResType returns Res_RDDM
            // only when it exists.
            if (ResType.Res_RDDM != GetResType(path))
            {
                if (null != callBack)
                {
                    callBack.Invoke(path.Path, true, userData);
                }
                return  ;
            }
            
            m_resRDDM.PrepareResource(path, callBack, userData);
        }

        public void PopAsyncTask()
        {
            if (null != m_resRDDM)
            {
                m_resRDDM.PopAsyncTask();
            }
        }

        public UnityEngine.Object CreateResource(string sourcePath, bool bAsync, OnResourceResult callBack, int userData)
        {
            return CreateResource(new CResPath(sourcePath), bAsync, callBack, userData);
        }

        public UnityEngine.Object CreateResource(string sourcePath, bool bAsync)
        {
            return CreateResource(sourcePath, bAsync, null, 0);
        }

        public UnityEngine.Object CreateResource(string sourcePath)
        {
            return CreateResource(sourcePath, false, null, 0);
        }
        #endregion

        #region IResourceManager help
        public UnityEngine.Texture2D GetTexture(string texPath)
        {
            return (CreateResource(texPath, false, null, 0) as UnityEngine.Texture2D);
        }

        public UnityEngine.AudioClip GetAudioClip(string soundPath)
        {
            return (CreateResource(soundPath, false, null, 0) as UnityEngine.AudioClip);
        }

        public UnityEngine.AnimationClip GetAnimationClip(string animPath)
        {
            // The path must name a prefab with an Animation component; its default clip is
            // returned, otherwise null.
            UnityEngine.GameObject goAnim = GetGameObj(animPath);
            if (null == goAnim || null == goAnim.GetComponent<UnityEngine.Animation>())
            {
                return null;
            }
            return goAnim.GetComponent<UnityEngine.Animation>().clip;
        }

        public UnityEngine.GameObject GetGameObj(string prefabPath)
        {
            return (CreateResource(prefabPath, false, null, 0) as UnityEngine.GameObject);
        }
        #endregion

        #region Public Interface(New)
        public static void ForceClearAll()
        {
            IResHelp.GetInstance().ClearAllProtectedRes();
            IResourceManager.GetInstance().ClearCache();
        }
        #endregion

        #region private help
        private enum ResType
        {
            Res_Error = -1, // 无效资源(非空)
            Res_Unknow = 0, // UI资源和无效资源
            Res_RDDM = 1,    // RDDM系统资源
            Res_HotCritical = 2, // 热更临界资源
            Res_Local = 3,   // 本地资源
        }

        private ResType GetResType(CResPath path)
        {
            // Order matters: a UI package path goes to the UI service even if it is also in the
            // version database. For example, a path with a GUID gives Res_HotCritical, while
            // another path with the package system on and version data not ready gives Res_Unknow.
            if (CResPath.IsNullOrEmpty(path))
            {
                return ResType.Res_Error;
            }

            if (CUIPkgService.IfUIPkgResource(path))
            {
                return ResType.Res_HotCritical;
            }

            if (null != m_resRDDM)
            {
                if (!CVersionManager.GetInstance().IfDone())
                {
                    return ResType.Res_Unknow;
                }

                if (CVersionDB.GetInstance().Exist(path))
                {
                    return ResType.Res_RDDM;
                }
            }

            return ResType.Res_Local;
        }
        #endregion

        private IResourceManager()
        {
            // The RDDM service exists only with the package system on, so every use of it checks
            // for null; the local service always exists.
            if (CResourceAdapter.GetInstance().IfUsePkgSystem())
            {
                m_resRDDM = new CPkgResService();
            }
            m_resLocal = new CEditorResService();
        }

        // 静态实例
        private static IResourceManager s_Instance = null;

        private CPkgResService  m_resRDDM;

        private CEditorResService m_resLocal;
    }
}
