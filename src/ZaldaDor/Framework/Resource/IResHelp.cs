/*
 * Singleton helper holding a high-quality mode flag and a set of protected resource paths. Static
 * helpers lock UI resources, classify paths by prefix and clear avatar or item-icon entries from
 * the resource caches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Framework.Resource
{
    public class IResHelp
    {
        public static IResHelp GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new IResHelp();
            return s_Instance;
        }

        private IResHelp() {}

        #region 高清模式
        public void BeginHighMode()
        {
            m_bHighMode = true;
        }

        public void EndHighMode()
        {
            m_bHighMode = false;
        }

        public bool IfHighMode()
        {
            return m_bHighMode;
        }
        #endregion

        #region 保护资源
        public void PushProtecedRes(string resPath)
        {
            // The path is normalized first, so "ModelItems\Hat" and "modelitems/hat" count as one
            // entry; empty paths are ignored.
            CResPath path = new CResPath(resPath);
            if (CResPath.IsNullOrEmpty(path))
            {
                return;
            }

            if(!m_dicProtectedRes.Contains(path))
            {
                m_dicProtectedRes.Add(path);
            }
        }

        public void ClearAllProtectedRes()
        {
            m_dicProtectedRes.Clear();
        }

        public void ClearProtectedRes(CResPath resName)
        {
            if (CResPath.IsNullOrEmpty(resName))
            {
                return;
            }

            if (m_dicProtectedRes.Contains(resName))
            {
                m_dicProtectedRes.Remove(resName);
            }
        }

        public bool IfProtectedRes(CResPath resName)
        {
            if (CResPath.IsNullOrEmpty(resName))
            {
                return false;
            }
            return m_dicProtectedRes.Contains(resName);
        }
        #endregion

        #region UI资源
        /// <summary>
        ///  软锁定，避免被清理掉
        /// </summary>
        public static void PushCache(string resPath)
        {
            CResPath path = new CResPath(resPath);

            // When UI package mode is off, or the path has no GUID in the package tables, the
            // resource is loaded synchronously through the resource manager instead.
            if (CUIPkgService.IfEnableUIPkg()
                && CUIPkgService.GetInstance().PushCache(path))
            {

            }
            else
            {
                ZaldaDor.IHelp.GetResManager().CreateResource(path, false, null, 0);
            }            
        }

        public static bool _FunPathDanceAnim(string resName)
        {
            return resName.StartsWith("model/skeleton/dance/");
        }

        public static bool _FunPathDanceCamera(string resName)
        {
            return resName.StartsWith("camera/");
        }

        public static bool _FunPathAvatar(string resName)
        {
            // Matches paths under "modelitems/" except those ending in "icon"; for example
            // "modelitems/hat01" is an avatar and "modelitems/hat01icon" is not. Paths of ten
            // characters or fewer fail the length check.
            if (string.IsNullOrEmpty(resName) 
                || 10 >= resName.Length)
            {
                return false;
            }

            if (resName.StartsWith("modelitems/")
                && !resName.EndsWith("icon"))
            {
                return true;
            }
            return false;
        }

        public static bool _FunPathModelItemIcon(string resName)
        {
            if (string.IsNullOrEmpty(resName)
                || 10 >= resName.Length)
            {
                return false;
            }
            
            // The counterpart of _FunPathAvatar: "modelitems/hat01icon" matches, so the two
            // predicates split "modelitems/" paths between them.
            if (resName.StartsWith("modelitems/")
                && resName.EndsWith("icon"))
            {
                return true;
            }
            return false;
        }
        
        public static void ClearAllAvatarResource()
        {
            // Runs only with the package system on. Each role object from index 0 upward is told
            // to hold its resources until GetRoleObj returns null; then avatar entries are cleared
            // from both caches and every protected path is dropped.
            if (!CResourceAdapter.GetInstance().IfUsePkgSystem())
            {
                return;
            }

            int i = 0;
            ZaldaDor.Framework.Scene.ISceneBaseObj obj = null;
            while (null != (obj = ZaldaDor.IHelp.GetSceneManager().GetRoleObj(i++)))
            {
                obj.HoldResources();
            }
            IResourceManager.GetInstance().ClearSpecialCache(IResHelp._FunPathAvatar);
            IResHelp.GetInstance().ClearAllProtectedRes();
        }

        public static void ClearAllModelItemIcon()
        {
            if (!CResourceAdapter.GetInstance().IfUsePkgSystem())
            {
                return;
            }

            // Entries matched by _FunPathModelItemIcon are removed from the package cache and the
            // local cache.
            IResourceManager.GetInstance().ClearSpecialCache(IResHelp._FunPathModelItemIcon);
        }
        #endregion

        private bool m_bHighMode = false;
        /// <summary>
        /// The set finds entries through CResPath's IEquatable Equals and GetHashCode, which both
        /// use the normalized text.
        /// </summary>
        private HashSet<CResPath> m_dicProtectedRes = new HashSet<CResPath>();

        // 静态实例
        private static IResHelp s_Instance = null;
    }
}
