/*
 * Serves UI resources packed as asset bundle files named by GUID in the UI folder of the resource
 * root, when package mode is on. OnInit reads all.xml, which fills the path-to-GUID table and the
 * dependency table, then loads four shared bundles, registers shaders and preloads a common UI
 * bundle with its dependencies. Load and UnLoad keep per-bundle reference counts in m_SourceAll
 * and walk dependencies recursively, so a bundle's dependencies are loaded and counted with it.
 * Preloaded bundles in m_preLoadAB are never counted and are freed only by the next init.
 * UnLoadAll, run before a scene change, force-destroys counted bundles except locked items,
 * protected folder prefixes and boy or girl models.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Resource
{
    public class CUIPkgService
    {
        public static bool IfEnableUIPkg()
        {
            return CModuleManager.GetInstance().IfUIPkgMode();
        }

        public static bool IfUIPkgResource(CResPath path)
        {
            if (!IfEnableUIPkg())
            {
                return false;
            }

            // The self font path counts as a UI package resource even without a GUID, because Load
            // serves it from the resident SelfFont bundle.
            if (CGUID.IsValid(CResInfoService.GetInstance().GetGUIDByPath(path))
                || path.Equals("prefab/selffont"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Created on the first call and kept for the rest of the process.
        /// </summary>
        public static CUIPkgService GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CUIPkgService();
            return s_Instance;
        }

        /// <summary>
        /// A scene change frees every unprotected counted bundle through UnLoadAll.
        /// </summary>
        public void OnBeforeSceneChanged()
        {
            UnLoadAll();
        }

        public void CloseUIPage(int pageID)
        {
            long fMem;
            // On high-quality devices the sweep runs only when available memory, after
            // BytesToMillion, is under 160; for example 120 is logged and swept, while 200 returns
            // at once. Other devices always sweep.
            if (CAppOSHelp.IsHighQuality())
            {
                fMem = CSystemTool.GetInstance().GetAvailMemory();
                fMem = CMathHelp.BytesToMillion(fMem);
                if (160 > fMem)
                {
                    ZaldaDor.IHelp.GetLogManager().LogFile("[LOG]: Free Memory ! OLD : " + fMem.ToString());
                }
                else
                {
                    return;
                }
            }
            

            // Keys are collected first and removed after the loop, because removing from a
            // Dictionary while enumerating it throws InvalidOperationException.
            List<CGUID> listDelCache = new List<CGUID>();
            var enumerator = m_SourceAll.GetEnumerator();

            while(enumerator.MoveNext())
            {
                KeyValuePair<CGUID, UIPkgItem> pair = enumerator.Current;

                // TryDestroy frees only items whose reference count is zero or below, so bundles
                // still referenced stay loaded.
                if (pair.Value.TryDestroy())
                {
                    listDelCache.Add(enumerator.Current.Key);
                }
            }
            
            for(int i = 0; i < listDelCache.Count; i++ )
            {
                m_SourceAll.Remove(listDelCache[i]);
            }
        }

        public void OnInit()
        {
            // Any exception from loading or parsing all.xml is swallowed, so callers must check
            // IsAllReady before relying on the GUID tables.
            if (!IfEnableUIPkg())
            {
                return;
            }
            string strPath = CModuleManager.GetBelterioResPath();
            XmlDocument docTemp = new XmlDocument();
            // A null XmlResolver keeps the document from resolving external entities or DTDs while
            // it loads.
            docTemp.XmlResolver = null;
            try
            {
                docTemp.Load(strPath + "/UI/all.xml");
                InitFromXml(docTemp);
            }
            catch
            {

            }
            finally
            {
                docTemp = null;
            }
        }

        public bool IsAllReady()
        {
            return m_bDone;
        }

        private bool InitFromXml(XmlDocument doc)
        {
            XmlNode root = null;
            if (null == doc)
            {
                return false;
            }
            root = doc.FirstChild;
            if (null == root)
            {
                return false;
            }
            m_bDone = false;
            
            int iCount = 0;
            // Only element children of the first node are read, and the loop stops at the first
            // sibling that is not an element, such as a comment.
            XmlElement ele = root.FirstChild as XmlElement;
            while (null != ele)
            {
                if (0 == string.Compare(ele.Name, "rootRes"))
                {
                    iCount ++;
                    CResInfoService.GetInstance().DeSerialFromXML(ele);
                }
                else if (0 == string.Compare(ele.Name, "rootDependence"))
                {
                    iCount ++;
                    CResDependenceService.GetInstance().DeSerialFromXML(ele);
                }
                ele = ele.NextSibling as XmlElement;
            }
            // m_bDone becomes true even if one of the two sections was absent; that case shows
            // only in the false return value.
            m_bDone = true;

            // Bundles preloaded by an earlier init are force-destroyed and the set emptied, so the
            // preload below starts from the new dependency table.
            var enumerator = m_preLoadAB.GetEnumerator();
            while(enumerator.MoveNext())
            {
                KeyValuePair<CGUID, UIPkgItem> pair = enumerator.Current;
                if (null != pair.Value)
                {
                    enumerator.Current.Value.ForceDestroy();
                }
            }
            m_preLoadAB.Clear();

            // Unload(false) releases each old bundle but keeps objects already loaded from it
            // alive, before the same four files are read again.
            if (null != m_abNGUIIns)
            {
                m_abNGUIIns.Unload(false);
            }
            if (null != m_abFontIns)
            {
                m_abFontIns.Unload(false);
            }
            if (null != m_abFontPrefab3D)
            {
                m_abFontPrefab3D.Unload(false);
            }
            if (null != m_abFontPrefabUI)
            {
                m_abFontPrefabUI.Unload(false);
            }

            m_abNGUIIns = LoadAB(GetPath("aotCommon.bytes"));
            m_abFontIns = LoadAB(GetPath("fonts.bytes"));
            m_abFontPrefab3D = LoadAB(GetPath("SelfFont.bytes"));
            m_abFontPrefabUI = LoadAB(GetPath("MsyhFont.bytes"));

            CShaderHelp.Clear();
            // Each child of the "shader" node that carries a UITexture registers its shader under
            // the child's name with underscores turned into slashes; for example a child named
            // "Unlit_Transparent" registers "Unlit/Transparent".
            GameObject goCom = m_abNGUIIns.mainAsset as GameObject;
            if (null != goCom)
            {
                Transform trs = goCom.transform.Find("shader");
                if (null != trs)
                {
                    for(int i=0; i<trs.childCount; i++)
                    {
                        Transform tr = trs.GetChild(i);
                        UITexture uiTexObj = tr.GetComponent<UITexture>();
                        if(null != uiTexObj)
                        {
                            CShaderHelp.PushShader(tr.gameObject.name.Replace('_', '/'), uiTexObj.shader);
                        }
                    }
                }
            }

            // The common public bundle is preloaded before the count check, so it is loaded even
            // when a section was absent.
            SetResToHoldOn("ui/common/public/public");
            // The count adds rootRes and rootDependence elements together, so the result is true
            // only for a total of exactly two.
            if (2 != iCount)
            {
                return false;
            }
            
            return true;
        }

        public void SetResToHoldOn(string resName)
        {
            CGUID guid = CResInfoService.GetInstance().GetGUIDByPath(new CResPath(resName));
            NativePreLoadAB(guid);
        }

        private void NativePreLoadAB(CGUID guidVal)
        {
            // Depth-first: each dependency is preloaded before the bundle that needs it, since a
            // Unity asset bundle's dependencies must be loaded for its assets to resolve their
            // references. The ContainsKey check keeps a dependency shared by several bundles from
            // being loaded twice.
            if (!CGUID.IsValid(guidVal))
            {
                return;
            }

            if (m_preLoadAB.ContainsKey(guidVal))
            {
                return;
            }

            CResDependenceItem item = CResDependenceService.GetInstance().FindDepdenceItem(guidVal);
            if (null != item && 0 < item.GetCount())
            {
                for (int i = 0; i < item.GetCount(); i++)
                {
                    CGUID guidAlias = item.GetItemAlias(i);
                    NativePreLoadAB(guidAlias);
                }
            }

            UIPkgItem itemAB = new UIPkgItem(guidVal);
            m_preLoadAB.Add(guidVal, itemAB);
        }

        // 资源是否为准备完毕(当场景返回时，资源状态返回)
        public bool IfDone(string path)
        {
            // Only bundles counted in m_SourceAll report ready; a bundle held only in the preload
            // set, or a path without a GUID, returns false.
            CGUID guid = CResInfoService.GetInstance().GetGUIDByPath(new CResPath(path));
            if (!CGUID.IsValid(guid))
            {
                return false;
            }
            return m_SourceAll.ContainsKey(guid);
        }

        // 锁住ui资源
        public bool PushCache(CResPath resPath)
        {
            // Empty paths and the self font need no lock and report success; the self font bundle
            // is held in its own field and is not freed by UnLoadAll.
            if (CResPath.IsNullOrEmpty(resPath) 
                || resPath.Equals("prefab/selffont"))
            {
                return true;
            }

            CGUID guid = CResInfoService.GetInstance().GetGUIDByPath(resPath);
            if (!CGUID.IsValid(guid))
            {
                return false;
            }

            PushCache(guid, true);
            return true;
        }

        // 一定ui的必须装载的ab
        private void PushCache(CGUID guid, bool ifRoot)
        {
            // Dependencies are locked first with ifRoot false, so every bundle in the tree is
            // loaded and added to m_listProtectedItem, which makes UnLoadAll skip it until
            // ClearProtectedPath.
            CResDependenceItem item = CResDependenceService.GetInstance().FindDepdenceItem(guid);
            if (null != item && 0 < item.GetCount())
            {
                for (int i = 0; i < item.GetCount(); i++)
                {
                    CGUID guidAlias = item.GetItemAlias(i);
                    PushCache(guidAlias, false);
                }
            }
            if (!m_listProtectedItem.Contains(guid))
            {
                m_listProtectedItem.Add(guid);
            }

            // 锁定
            UIPkgItem pkg = null;
            // Preloaded bundles already stay loaded until the next init, so they receive no
            // reference.
            if (m_preLoadAB.TryGetValue(guid, out pkg)
                && null != pkg)
            {
                // preload不会增加引用计数
            }
            else 
            {
                // An existing counted bundle gains a reference through AddRef, which also adds
                // references to its dependencies; a new item starts at a count of one.
                if (m_SourceAll.TryGetValue(guid, out pkg))
                {
                    AddRef(guid);
                }
                else
                {
                    pkg = new UIPkgItem(guid);
                    m_SourceAll.Add(guid, pkg);
                }
            }
            
                
            // Only the root's main asset is pulled into memory; its dependencies only need their
            // bundles open.
            if (ifRoot)
            {
                pkg.GetObject();
            }
        }

        // CResManager impl
        // 只支持非异步
        public UnityEngine.Object Load(CResPath path)
        {
            // 字体(在待机或进入场景前必须加载完毕)
            
           if (path.Path == "prefab/selffont")
            {
                // 动态字体会随着加载的char数加大qps(所以选择常驻)
                if (null != m_abFontPrefab3D)
                {
                    // The main asset comes from the SelfFont bundle loaded in InitFromXml; before
                    // that bundle exists the result is null.
                    return m_abFontPrefab3D.mainAsset;
                }
                return null;
            }
            
            // Other paths resolve to a GUID and go through the counted load below; the self font
            // check above works on the normalized path, so "Prefab\SelfFont" also matches it.
            CGUID guid = CResInfoService.GetInstance().GetGUIDByPath(path);
            return Load(guid);
        }
        
        public UnityEngine.Object Load(CGUID id)
        {
            // Preloaded bundles are returned without touching any count; otherwise each call adds
            // one reference to the bundle and to each dependency, so every Load needs a matching
            // UnLoad. For example, two loads of a new bundle give it a count of 2, and only the
            // second UnLoad destroys it.
            UnityEngine.Object obj = null;
            UIPkgItem item = null;
            // preload first
            UIPkgItem pkg = null;
            if (m_preLoadAB.TryGetValue(id, out pkg)
                && null != pkg)
            {
                return pkg.GetObject();
            }

            if (m_SourceAll.TryGetValue(id, out item))
            {
                AddRef(id);
                obj = item.GetObject();
            }
            else
            {
                // AddRef creates the item with its first reference, so the second lookup finds it.
                AddRef(id);
                if (m_SourceAll.TryGetValue(id, out item))
                {
                    obj = item.GetObject();
                }
            }
            
            return obj;
        }


        // 卸载ui资源
        public bool UnLoad(CResPath path)
        {
            CGUID guid = CResInfoService.GetInstance().GetGUIDByPath(path);
            return UnLoad(guid);
        }

        public bool UnLoad(CGUID id)
        {
            if (!CGUID.IsValid(id))
            {
                return false;
            }
            // Release drops one reference from the bundle and from each dependency; true here only
            // means the GUID was valid, not that anything was freed.
            Release(id);
            return true;
        }

        // 保留战斗场景中固定保护图集
        public void PushProtectedPath(string path)
        {
            // Entries are path prefixes matched with StartsWith in UnLoadAll, so "modelitems/"
            // protects every resource path below that folder.
            if (!m_listProtectedFloder.Contains(path))
            {
                m_listProtectedFloder.Add(path);
            }
        }

        public void ClearProtectedPath()
        {
            // Item locks made by PushCache are cleared along with the folder prefixes, so the next
            // UnLoadAll can free those bundles too.
            m_listProtectedFloder.Clear();
            m_listProtectedItem.Clear();
        }

        public void UnLoadAll()
        {
            // Bundles are destroyed regardless of their reference count, skipping locked GUIDs,
            // GUIDs with no known path, boy and girl model paths and paths under a protected
            // prefix. Preloaded bundles and the four shared bundles are not in m_SourceAll and are
            // never touched here.
            m_listDelCache.Clear();
            bool ifDel = false;
            var enumerator = m_SourceAll.GetEnumerator();
            while(enumerator.MoveNext())
            {
                if (m_listProtectedItem.Contains(enumerator.Current.Key))
                {
                    continue;
                }

                string resPath = CResInfoService.GetInstance().GetResPathByGUID(enumerator.Current.Key);
                if (string.IsNullOrEmpty(resPath))
                {
                    continue;
                }

                // 忽略模型资源
                if (resPath.StartsWith("model/boy/")
                    || resPath.StartsWith("model/girl/"))
                {
                    continue;
                }

                ifDel = true;
                for(int i=0; i<m_listProtectedFloder.Count; i++)
                {
                    if (resPath.StartsWith(m_listProtectedFloder[i]))
                    {
                        ifDel = false;
                        break;
                    }
                }
                
                if (ifDel)
                {
                    m_listDelCache.Add(enumerator.Current.Key);
                }
            }

            // Removal waits until enumeration ends, because the dictionary cannot change while it
            // is being enumerated.
            for (int i = 0; i < m_listDelCache.size; i++)
            {

                m_SourceAll[m_listDelCache[i]].ForceDestroy();
                m_SourceAll.Remove(m_listDelCache[i]);
                
            }
            m_listDelCache.Clear();
        }

        private class UIPkgItem
        {
            /// <summary>
            /// An item opens its bundle at once and starts with a count of one, so creating it
            /// stands for the first reference.
            /// </summary>
            public UIPkgItem(CGUID id)
            {
                m_id = id;
                DoLoadAB();
            }

            public UnityEngine.Object GetObject()
            {
                // The main asset is cached after the first call; if the bundle was unloaded in the
                // meantime, it is read from disk again.
                if (null != m_object)
                {
                    return m_object;
                }

                DoLoadAB();
                if (null != m_ab)
                {
                    m_object = m_ab.mainAsset;
                    return m_object;
                }
                
                return null;
            }

            public bool TryDestroy()
            {
                // Any count of zero or below allows destruction, for example -1 after an extra
                // Release.
                if (0 < m_refCount)
                {
                    return false;
                }
                m_refCount = 0;
                ForceDestroy();
                return true;
            }

            public void UnLoadAb()
            {
                if (null != m_ab)
                {
                    // Unload(true) also destroys every object loaded from the bundle, so holders
                    // of the main asset are left with a destroyed object.
                    m_ab.Unload(true);
                    m_ab = null;
                }
            }
            
            public void ForceDestroy()
            {
                UnLoadAb();
                
                if (null != m_object)
                {                   
                    // The second argument allows destroying an asset object, not only scene
                    // instances.
                    UnityEngine.Object.DestroyImmediate(m_object, true);
                    m_object = null;
                }
                m_refCount = 0;
            }

            // ref api
            public int AddRef()
            {
                ++m_refCount;
                return m_refCount;
            }

            // ref api
            public void Release()
            {
                --m_refCount;
            }

            private void DoLoadAB()
            {
                if (null == m_ab)
                {
                    m_ab = CUIPkgService.LoadAB(m_id);
                }
            }
            
            private UIPkgItem() {}

            private UnityEngine.Object m_object = null;
            private UnityEngine.AssetBundle m_ab = null;
            private CGUID  m_id = CGUID.Empty;
            private int m_refCount = 1;
        }

        private Dictionary<CGUID, UIPkgItem> m_preLoadAB = new Dictionary<CGUID, UIPkgItem>(); // 缓存预加载的ab(不需要增加引用计数)，生命周期等同于all.xml
        private BetterList<CGUID> m_listDelCache = new BetterList<CGUID>();  // 临时删除cache
        /// <summary>
        /// Path prefixes that UnLoadAll keeps, filled by PushProtectedPath and emptied by
        /// ClearProtectedPath.
        /// </summary>
        private List<string> m_listProtectedFloder = new List<string>();
        private List<CGUID> m_listProtectedItem = new List<CGUID>();        // 有些会优先加载(当场景改变时，有访问悬垂的可能性)
        /// <summary>
        /// Reference-counted bundles created through Load, AddRef or PushCache; UnLoad, CloseUIPage
        /// and UnLoadAll free bundles only from this map.
        /// </summary>
        private Dictionary<CGUID, UIPkgItem> m_SourceAll = new Dictionary<CGUID, UIPkgItem>();

        // 通过xml预加载
        private bool m_bDone = false;

        private CUIPkgService()
        {
        }

        /// <summary>
        /// The shared read buffer holds 1 048 576 bytes, so small bundle files need no new array.
        /// </summary>
        private static readonly int s_MemorySize = 1 * 1024 * 1024;
        private static byte[] s_memoryCache = new byte[CUIPkgService.s_MemorySize];

        private static AssetBundle LoadAB(CGUID id)
        {
            string path = GetPath(id);
            return LoadAB(path);
        }
        
        /// <summary>
        /// Reads the whole file into memory and builds the bundle synchronously; a missing, empty
        /// or unreadable file, or a failed build, gives null.
        /// </summary>
        private static AssetBundle LoadAB(string strPath)
        {
            byte[] pData = AllocMemory(strPath);
            if (null == pData || 0 == pData.Length)
            {
                return null;
            }

            AssetBundle ins = null;
            try
            {
                ins = AssetBundle.CreateFromMemoryImmediate(pData);
            }
            catch
            {
                ins = null;
            }
            finally
            {
                pData = null;
            }
            return ins;
        }

        private static byte[] AllocMemory(string path)
        {
            // Files of up to s_MemorySize - 1 bytes are read into the shared buffer with a zero
            // written just after the data; for example a 300 000 byte file fills indices 0 to 299
            // 999 and sets index 300 000 to 0. Larger files get an array of their exact size. For
            // small files the shared array itself is returned, so its Length is always 1 048 576
            // and its contents hold only until the next call.
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                return null;
            }

            try
            {
                System.IO.FileStream fileStream = System.IO.File.OpenRead(path);
                int size = (int)fileStream.Length;
                if (0 >= size)
                {
                    fileStream.Close(); 
                    return null;
                   
                }

                byte[] pData = null;
                if ((CUIPkgService.s_MemorySize - 1) >= size)
                {
                    pData = s_memoryCache;
                    fileStream.Read(pData, 0, size);
                    s_memoryCache[size] = 0;
                }
                else
                {
                    pData = new Byte[size];
                    fileStream.Read(pData, 0, size);
                }
                fileStream.Close();
                fileStream = null;

                return pData;
            }
            catch
            {
                return null;
            }
        }

        private void AddRef(CGUID id)
        {
            // Dependencies are walked first, so each one gains a reference, or is created with
            // one, before the bundle itself; a preloaded GUID itself is never counted.
            CResDependenceItem item = CResDependenceService.GetInstance().FindDepdenceItem(id);
            if (null != item)
            {
                int iAliasCount = item.GetCount();
                for (int i = 0; i < iAliasCount; i++)
                {               
                    AddRef(item.GetItemAlias(i));
                }
            }            

            if (m_preLoadAB.ContainsKey(id))
            {
                return;
            }

            UIPkgItem pkg = null;
            if (!m_SourceAll.TryGetValue(id, out pkg))
            {
                pkg = new UIPkgItem(id);
                m_SourceAll.Add(id, pkg);
            }
            else
            {
                pkg.AddRef();
            }
        }

        private bool Release(CGUID id)
        {
            // Mirrors AddRef: each dependency loses one reference first, then the bundle itself,
            // and any that reach zero are destroyed and removed. The return value reports only
            // whether the GUID itself was counted.
            CResDependenceItem item = CResDependenceService.GetInstance().FindDepdenceItem(id);
            if (null != item)
            {
                int iAliasCount = item.GetCount();
                for (int i = 0; i < iAliasCount; i++)
                {
                    Release(item.GetItemAlias(i));
                }
            }
            
            UIPkgItem pkg = null;
            if (m_SourceAll.TryGetValue(id, out pkg))
            {
                pkg.Release();
                if (pkg.TryDestroy())
                {
                    m_SourceAll.Remove(id);
                }
                return true;
            }
            return false;
        }

        private static string GetPath(CGUID id)
        {
            return GetPath(id.ToString());
        }

        private static string GetPath(string itemPathName)
        {
            // Bundle files sit directly in the UI folder under the resource root, named by GUID
            // text or by a fixed file name.
            return CModuleManager.GetBelterioResPath() + "/UI/" + itemPathName.ToString();
        } 

        // 缓存需要的ab
        private AssetBundle m_abNGUIIns = null;
        private AssetBundle m_abFontIns = null;
        private AssetBundle m_abFontPrefabUI = null;
        /// <summary>
        /// These four bundles live for the service's lifetime and are swapped only by InitFromXml.
        /// </summary>
        private AssetBundle m_abFontPrefab3D = null;

        // 静态实例
        private static CUIPkgService s_Instance = null;
    }
}
