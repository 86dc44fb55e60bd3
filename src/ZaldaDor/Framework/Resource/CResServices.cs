/*
 * Loads resource metadata and dependency lists from XML into process-wide singletons, and
 * reference-counts resources so that a UI package loads on first use and unloads on last release.
 * CResInfoService maps GUIDs to CResInfo records and paths to GUIDs. CResDependenceService maps a
 * root GUID to the GUIDs it depends on. CResIssueService keeps one CResIssue per GUID, and its
 * AddRef and Release walk the dependency lists recursively, so a dependency's count follows every
 * parent that uses it. Dependency lookups and issues are gated on CResInfoService.Check, so
 * nothing resolves for a GUID until that service has loaded it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Resource
{
    /// <summary>
    /// Singleton holding, for each root GUID, the list of GUIDs it depends on, filled from XML or
    /// created empty on demand.
    /// </summary>
    public class CResDependenceService
    {
        /// <summary>
        /// Keyed by root GUID, so each root has exactly one dependency item.
        /// </summary>
        private Dictionary<ZaldaDor.Framework.Misc.CGUID, CResDependenceItem> m_map = new Dictionary<CGUID, CResDependenceItem>();

        private static CResDependenceService s_Instance = null;

        // Constructor
        private CResDependenceService()
        {

        }

        /// <summary>
        /// Creates the single instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static CResDependenceService GetInstance()
        {
            if ( null != s_Instance )
            {
                return s_Instance;
            }

            s_Instance = new ZaldaDor.Framework.Resource.CResDependenceService();
            return s_Instance;
        }
        /// <summary>
        /// Rebuilds the whole map from the element children of root. A null root returns early and
        /// leaves the current map intact. Elements with an empty or missing "guid" are skipped.
        /// </summary>
        public void DeSerialFromXML(System.Xml.XmlNode root)
        {
            System.Xml.XmlNodeList nodeList = (null != root) ? root.ChildNodes : null;
            if (null == nodeList)
            {
                return;
            }

            this.m_map.Clear();
            for ( int i = 0; i < nodeList.Count; ++i )
            {
                System.Xml.XmlElement element = nodeList.Item(i) as System.Xml.XmlElement;
                if ( null != element )
                {
                    string sGUID = CMiscHelp.GetXmlElemString(element, "guid");
                    if ( !string.IsNullOrEmpty(sGUID) )
                    {
                        // Root Item
                        CGUID guidRoot = new CGUID(sGUID);
                        CResDependenceItem depRootItem = new CResDependenceItem(guidRoot);
                        // The map was cleared above, so Add throws only when the same GUID appears
                        // twice in this XML.
                        this.m_map.Add(guidRoot, depRootItem);


                        // Res Depdence Item
                        int iChild = 0;
                        string sChild = string.Empty;
                        // The three-argument call defaults to null, so the loop stops at the first
                        // missing name. For example, child0 and child1 present with child2 absent
                        // yields two dependencies. An empty value also stops it, so numbering must
                        // run contiguously from 0.
                        while ( null != (sChild=CMiscHelp.GetXmlElemString(element, "child"+iChild.ToString(), null)) )
                        {
                            if ( 0 >= sChild.Length )
                            {
                                break;
                            }

                            // GUID
                            CGUID childGUID = new CGUID(sChild);
                            depRootItem.PushDependence(childGUID);
                            iChild++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored item for a known GUID, or creates and stores an empty one. A GUID
        /// that fails CResInfoService.Check is logged and gives null, so resource info must be
        /// loaded first.
        /// </summary>
        public CResDependenceItem CreateDepdenceItem(CGUID nAlias)
        {
            // Check
            if (!ZaldaDor.Framework.Resource.CResInfoService.GetInstance().Check(nAlias))
            {
                ZaldaDor.IHelp.GetLogManager().LogError("[Error]: CResDependenceService.GetDepdenceItem Unknow Alias" + nAlias.ToString());
                return null;
            }


            CResDependenceItem item = null;
            if ( true == this.m_map.TryGetValue(nAlias, out item) )
            {
                return item;
            }


            item = new CResDependenceItem(nAlias);
            this.m_map.Add(nAlias, item);

            return item;
        }

        /// <summary>
        /// Runs the same check as CreateDepdenceItem but without logging, and never adds an entry.
        /// Null means either an unknown GUID or a known GUID with no dependency item.
        /// </summary>
        public CResDependenceItem FindDepdenceItem(CGUID nAlias)
        {
            // Check
            if ( !ZaldaDor.Framework.Resource.CResInfoService.GetInstance().Check(nAlias) )
            {
                return null;
            }


            CResDependenceItem item = null;
            if ( true == this.m_map.TryGetValue(nAlias, out item) )
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Scans every entry and appends each root whose list contains nAlias. The caller's list is
        /// not cleared, and keys already in it are skipped, so repeated calls accumulate parents
        /// without duplicates.
        /// </summary>
        public void FindDepdenceParent(CGUID nAlias, List<CGUID> listVal)
        {
            Dictionary<ZaldaDor.Framework.Misc.CGUID, CResDependenceItem>.Enumerator pos = this.m_map.GetEnumerator();
            while(true == pos.MoveNext())
            {
                if (true == pos.Current.Value.ExistItemAlias(nAlias) )
                {
                    if ( !listVal.Contains(pos.Current.Key) )
                    {
                        listVal.Add(pos.Current.Key);
                    }
                }
            }
        }

    }
}

namespace ZaldaDor.Framework.Resource
{
    /// <summary>
    /// Metadata for one resource as read from XML. All fields are set once in the constructor and
    /// only read afterwards.
    /// </summary>
    public class CResInfo
    {
        private enumResType m_resType;
        private int m_version;
        private CResPath m_resPath;
        private string m_resDashName;
        private int m_fileSize;
        private int m_fileHash;
        private string m_fileMd5;

        public enumResType GetResType()
        {
            return this.m_resType;
        }


        /// <summary>
        /// Returns an empty string when the record was built without a path object.
        /// </summary>
        public string GetResPath()
        {
            if ( null == m_resPath )
            {
                return string.Empty;
            }

            return this.m_resPath.Path;
        }

        public string GetResPathDashName()
        {
            return this.m_resDashName;
        }

        /// <summary>
        /// Joins the two parts with no separator. For example, path "ui/" and dash name "login"
        /// give "ui/login".
        /// </summary>
        public string GetResPathFull()
        {
            return this.GetResPath() + this.GetResPathDashName();
        }

        public int GetVersion()
        {
            return this.m_version;
        }

        public int GetFileSize()
        {
            return this.m_fileSize;
        }

        public int GetFileHash()
        {
            return this.m_fileHash;
        }

        public string GetFileMD5()
        {
            return this.m_fileMd5;
        }

        public CResInfo(enumResType resType, CResPath resPath, string resPathDashName, int version, int fileSize, int fileHash, string fileMd5)
        {
            this.m_resType = resType;
            this.m_resPath = resPath;
            this.m_resDashName = resPathDashName;
            this.m_version = version;
            this.m_fileSize = fileSize;
            this.m_fileHash = fileHash;
            this.m_fileMd5 = fileMd5;
        }
    }

    /// <summary>
    /// Singleton holding two lookups: GUID to CResInfo, and resource path to GUID.
    /// </summary>
    public class CResInfoService
    {
        private Dictionary<CResPath, CGUID> m_mapPathToGUID = new Dictionary<CResPath, CGUID>();
        private Dictionary<CGUID, CResInfo> m_resMap = new Dictionary<CGUID, CResInfo>();

       private static CResInfoService s_Instance = null;

       // Constructor
       private CResInfoService()
       {

       }

       public static CResInfoService GetInstance()
       {
           if ( null != s_Instance )
           {
               return s_Instance;
           }

           s_Instance = new ZaldaDor.Framework.Resource.CResInfoService();
           return s_Instance;
       }

        /// <summary>
        /// Rebuilds both maps from the element children of root, and a null root leaves them
        /// untouched. Elements missing either guid or path are skipped. A missing type becomes -1,
        /// which is cast to enumResType unchecked.
        /// </summary>
        public void DeSerialFromXML(System.Xml.XmlNode root)
        {
            System.Xml.XmlNodeList nodeList = (null != root) ? root.ChildNodes : null;
            if (null == nodeList)
            {
                return;
            }

            this.m_mapPathToGUID.Clear();
            this.m_resMap.Clear();
            for ( int i = 0; i < nodeList.Count; ++i )
            {
                System.Xml.XmlElement element = nodeList.Item(i) as System.Xml.XmlElement;
                if ( null != element )
                {
                    string sGUID = CMiscHelp.GetXmlElemString(element, "guid");
                    string sPath = CMiscHelp.GetXmlElemString(element, "path");
                    if ( !(string.IsNullOrEmpty(sGUID) || string.IsNullOrEmpty(sPath)) )
                    {
                        CResPath basePath = new CResPath(sPath);

                        int iType = CMiscHelp.GetXmlElemInt(element, "type", -1);
                        int iVersion = CMiscHelp.GetXmlElemInt(element, "version", 0);
                        int iFileSize = CMiscHelp.GetXmlElemInt(element, "fileSize", 0);
                        int iFileHash = CMiscHelp.GetXmlElemInt(element, "fileHash", 0);
                        string sFileMD5 = CMiscHelp.GetXmlElemString(element, "fileMD5");
                        string sPathDashName = CMiscHelp.GetXmlElemString(element, "dashName");
                        


                        CGUID guid = new CGUID(sGUID);

                        // Register Map CResPath -> GUID
                        if ( this.m_mapPathToGUID.ContainsKey(basePath) )
                        {
                            if ( (int)enumResType.enumResType_uiPrefab == iType )
                            {
                                this.m_mapPathToGUID[basePath] = guid;
                            }
                        }
                        else
                        {
                            this.m_mapPathToGUID.Add(basePath, guid);
                        }
                        
                        

                        // Register GUID res map to CResInfo
                        CResInfo ni = new CResInfo((enumResType)iType, basePath, sPathDashName, iVersion, iFileSize, iFileHash, sFileMD5);
                        // Both maps were cleared above, so Add throws only on a GUID repeated
                        // within this XML.
                        this.m_resMap.Add(guid, ni);
                    }
                }
            }
        }

        /// <summary>
        /// True only for a valid GUID that the last DeSerialFromXML registered.
        /// </summary>
        public bool Check(CGUID guid)
        {
            if ( !CGUID.IsValid(guid) || !this.m_resMap.ContainsKey(guid))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns CGUID.Empty for an empty path or an unregistered one.
        /// </summary>
        public CGUID GetGUIDByPath(CResPath path)
        {
            if ( CResPath.IsNullOrEmpty(path) )
            {
                return CGUID.Empty;
            }


            CGUID val = null;
            if ( true == this.m_mapPathToGUID.TryGetValue(path, out val) )
            {
                return val;
            }



            return CGUID.Empty;
        }

        /// <summary>
        /// Returns an empty string when the GUID has no record.
        /// </summary>
        public string GetResPathByGUID(CGUID guid)
        {
            CResInfo info = GetInfoByGUID(guid);
            if ( null != info )
            {
                return info.GetResPath();
            }

            return string.Empty;
        }

        public CResInfo GetInfoByGUID(CGUID guid)
        {
            CResInfo info = null;
            if ( true == this.m_resMap.TryGetValue(guid, out info) )
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// An unknown path gives CGUID.Empty, which is then looked up like any other GUID, so the
        /// result is normally null.
        /// </summary>
        public CResInfo GetInfoByPath(CResPath path)
        {
            ZaldaDor.Framework.Misc.CGUID guid = this.GetGUIDByPath(path);
            return this.GetInfoByGUID(guid);
        }

    }
}


namespace ZaldaDor.Framework.Resource
{
    /// <summary>
    /// Reference-counted handle for one resource. The GUID is fixed at construction, while the
    /// callback fields can be replaced.
    /// </summary>
    public class CResIssue : ZaldaDor.IRefBase
    {
        // Constructor
        public CResIssue(ZaldaDor.Framework.Misc.CGUID guid)
        {
            this.m_guid = guid;
            this.m_callBackPtr = null;
            this.m_callUserData = 0;
        }
        /// <summary>
        /// Each call replaces the callback and user data stored by the previous call.
        /// </summary>
        public void SetCallBackParams( OnResourceResult callBackPtr, int callBackUserData )
        {
            this.m_callBackPtr = callBackPtr;
            this.m_callUserData = callBackUserData;
        }

        // Private
        private CResIssue()
        {
            this.m_callBackPtr = null;
            this.m_callUserData = 0;
        }
        private CGUID                               m_guid;            // From CResInfoService
        private OnResourceResult                    m_callBackPtr;
        private int                                 m_callUserData;

        /// <summary>
        /// The UI package loads only when the count reads 1, so only the first reference triggers a
        /// load. Later AddRefs just log.
        /// </summary>
        protected override void OnAddRef()
        {
            Debug.Log(this.m_guid.ToString()+"=> "+this.GetRefVal().ToString());
            if ( 1 == this.GetRefVal() && CResInfoService.GetInstance().Check(this.m_guid) )
            {
                CUIPkgService.GetInstance().Load(this.m_guid);
            }
        }
        /// <summary>
        /// The UI package unloads only when the count reads 0 after a release.
        /// </summary>
        protected override void OnRelease()
        {
            Debug.Log(this.m_guid.ToString() + "=> " + this.GetRefVal().ToString());
            if ( 0 == this.GetRefVal() && CResInfoService.GetInstance().Check(this.m_guid) )
            {
                CUIPkgService.GetInstance().UnLoad(this.m_guid);
            }
        }
    }
    /// <summary>
    /// Owns the live CResIssue for each GUID. Entries are added on first AddRef and removed on the
    /// release that drops the count from 1.
    /// </summary>
    public class CResIssueService
    {
        Dictionary<CGUID, CResIssue> m_mapRes = new Dictionary<CGUID, CResIssue>();

        // Constructor
        private CResIssueService()
        {

        }

        // Singleton Instance
        private static CResIssueService s_Instance;
        /// <summary>
        /// Creates the single instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static CResIssueService GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new ZaldaDor.Framework.Resource.CResIssueService();
            return s_Instance;
        }
        /// <summary>
        /// Unknown GUIDs are ignored without logging. Each dependency is AddRef'd recursively, with
        /// no callback, before this GUID's own count rises, so dependencies load first. For
        /// example, if A depends on B, AddRef(A) loads B at count 1 and then loads A at count 1.
        /// </summary>
        public void AddRef(ZaldaDor.Framework.Misc.CGUID guid, OnResourceResult callBackPtr, int callBackUserData )
        {
            
            if ( !CResInfoService.GetInstance().Check(guid) )
            {
                return ;
            }




            CResIssue ri = null;
            if ( false == this.m_mapRes.TryGetValue(guid, out ri) )
            {
                ri = new CResIssue(guid);
                this.m_mapRes.Add(guid, ri);
            }


            
            // Resource Dependence, Load Self and Depdence Res
            CResDependenceItem depItem = ZaldaDor.Framework.Resource.CResDependenceService.GetInstance().FindDepdenceItem(guid);
            if ( null != depItem && 0 < depItem.GetCount() )
            {
                for ( int i = 0; i < depItem.GetCount(); ++i )
                {
                    this.AddRef(depItem.GetItemAlias(i), null, 0);
                }
            }
            

            
            // Only the callback from the most recent AddRef is kept on the issue.
            ri.SetCallBackParams(callBackPtr, callBackUserData);
            ri.AddRef();
        }
        /// <summary>
        /// Releases the root before its dependencies, the reverse of AddRef. For example, with A
        /// depending on B and both at count 1, Release(A) unloads A and then B.
        /// </summary>
        public void Release(ZaldaDor.Framework.Misc.CGUID guid)
        {
            CResIssue ri = null;
            if (this.m_mapRes.TryGetValue(guid, out ri))
            {
                int iRef = ri.GetRefVal();
                // The entry is removed before the count drops to 0, so the next AddRef for this
                // GUID builds a fresh CResIssue.
                if ( 1 == iRef )
                {
                    this.m_mapRes.Remove(guid);
                }
               
                ri.Release();
            }
            else
            {
                // After logging the error, execution still falls through and releases the
                // dependencies.
                ZaldaDor.IHelp.GetLogManager().LogError("[Error]: CResIssueService.Release() Can NOT Find " + guid.ToString());
            }

            
            // Resource Dependence, Release Self and Depdence Res
            CResDependenceItem depItem = ZaldaDor.Framework.Resource.CResDependenceService.GetInstance().FindDepdenceItem(guid);
            if ( null != depItem && 0 < depItem.GetCount() )
            {
                for ( int i = 0; i < depItem.GetCount(); ++i )
                {
                    this.Release(depItem.GetItemAlias(i));
                }
            }
            
        }
    }    
}
namespace ZaldaDor.Framework.Scene
{
    /* Default Job Model */
    public class CJuniorRoleModelItem 
    {
        // Single
        private static CJuniorRoleModelItem s_Instance = null;
        /// <summary>
        /// Creates the single instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static CJuniorRoleModelItem GetInstance()
        {
            if ( null != s_Instance )
            {
                return s_Instance;
            }

            s_Instance = new ZaldaDor.Framework.Scene.CJuniorRoleModelItem();

            return s_Instance;
        }

        // Brief
        // First Model Item
        public int GetDefaultModelItem(bool ifMale, enumModelCategory cat)
        {
            Dictionary<int, int> refMap = (true == ifMale) ? this.m_male : this.m_female;
            int val = 0;
            if ( true == refMap.TryGetValue((int)cat, out val) )
            {
                refMap = null;
                return val;
            }
            refMap = null;
            return 0;
        }

        // New Model Item
        public int GetNewRoleModelItem(bool ifMale, enumModelCategory cat)
        {
            Dictionary<int, int> refMap = (true == ifMale) ? this.m_maleNewRole : this.m_femaleNewRole;
            int val = 0;
            if ( true == refMap.TryGetValue((int)cat, out val) )
            {
                refMap = null;
                return val;
            }
            refMap = null;
            return 0;
        }


        // Constructor
        private CJuniorRoleModelItem()
        {
            // First Model Setting
            this.m_male = new Dictionary<int,int>();
            this.m_male.Add((int)enumModelCategory.emCat_Hair, 10200005);
            this.m_male.Add((int)enumModelCategory.emCat_RightWeapon, 10700038);
            this.m_male.Add((int)enumModelCategory.emCat_Wing, 11300002);
            this.m_male.Add((int)enumModelCategory.emCat_Tail, 11500007);
            
            this.m_female = new Dictionary<int, int>();
            this.m_female.Add((int)enumModelCategory.emCat_Hair, 20200004);
            this.m_female.Add((int)enumModelCategory.emCat_RightWeapon, 20700019);
            this.m_female.Add((int)enumModelCategory.emCat_Wing, 21300029);
            this.m_female.Add((int)enumModelCategory.emCat_Tail, 21500003);



            // NewRole Model Setting
            this.m_maleNewRole = new Dictionary<int, int>();
            this.m_maleNewRole.Add((int)enumModelCategory.emCat_Hair, 10200006);
            this.m_maleNewRole.Add((int)enumModelCategory.emCat_RightWeapon, 10700003);
            this.m_maleNewRole.Add((int)enumModelCategory.emCat_Wing, 11300002);
            this.m_maleNewRole.Add((int)enumModelCategory.emCat_Tail, 11500004);

            this.m_femaleNewRole = new Dictionary<int,int>();
            this.m_femaleNewRole.Add((int)enumModelCategory.emCat_Hair, 20200093);
            this.m_femaleNewRole.Add((int)enumModelCategory.emCat_RightWeapon, 20700011);
            this.m_femaleNewRole.Add((int)enumModelCategory.emCat_Wing, 21300029);
            this.m_femaleNewRole.Add((int)enumModelCategory.emCat_Tail, 21500033);
        }

        // Priv var
        private Dictionary<int, int> m_male;
        private Dictionary<int, int> m_female;
        private Dictionary<int, int> m_maleNewRole;
        private Dictionary<int, int> m_femaleNewRole;

    }
}
