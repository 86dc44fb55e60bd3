/*
 * Loads per-page window settings from a localized XML resource into a map keyed by page ID. It
 * answers lookups for window name, prefab path, script name and description fields. The singleton
 * constructor registers LoadCfg with the localization manager and loads once at once, so a
 * language change reloads the map. Page lookups go through _GetPageInfo, which logs a page error
 * and returns null for an unknown ID; each getter then falls back to an empty string or to
 * defaults.
 */
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CWndConfig
    {
        private static CWndConfig s_Instance;

        /// <summary>
        /// One property bag per page, keyed by the element's ID value; refilled from scratch on
        /// each reload that parses.
        /// </summary>
        private Dictionary<int, CDataProperty> m_ConfigLib = new Dictionary<int, CDataProperty>();

        public static CWndConfig GetInstance()
        {
            return CWndConfig.s_Instance ?? (CWndConfig.s_Instance = new CWndConfig());
        }

        /// <summary>
        /// Copies the page's settings into pageDesc, using the given defaults for missing keys.
        /// Returns false and leaves pageDesc untouched when the page is unknown.
        /// </summary>
        public bool GetWndDescription(enumPersonPage pageID, ref CWndDescription pageDesc)
        {
            CDataProperty pageInfo = this._GetPageInfo(pageID);
            if (pageInfo == null)
            {
                return false;
            }
            pageDesc.pageType = (EnumWndType)pageInfo.GetInt("wndType", 1);
            pageDesc.isShow3DModel = pageInfo.GetInt("show3DModel", 0);
            pageDesc.isShowReturnBtn = (pageInfo.GetInt("showReturnButton", 1) != 0);
            pageDesc.maskType = (EnumMaskType)pageInfo.GetInt("maskType", 0);
            pageDesc.maskName = pageInfo.GetWideStr("maskRes", "normal");
            // Set by page ID and not read from settings, so only PersonPage_Main gets this flag.
            pageDesc.NeedHoldType = (enumPersonPage.PersonPage_Main == pageID);
            return true;
        }

        public string GetWndName(enumPersonPage pageID)
        {
            CDataProperty pageInfo = this._GetPageInfo(pageID);
            if (pageInfo == null)
            {
                return "";
            }
            return pageInfo.GetWideStr("pageName", "");
        }

        /// <summary>
        /// Finds the page whose pageName matches prefabName ignoring case and whose type matches
        /// exactly, then returns that page's prefab path. The first match in dictionary enumeration
        /// order wins, and no match gives an empty string.
        /// </summary>
        public string GetPrefabName(string prefabName, string type)
        {
            prefabName = prefabName.ToLower();
            using (Dictionary<int, CDataProperty>.Enumerator enumerator = this.m_ConfigLib.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<int, CDataProperty> current = enumerator.Current;
                    CDataProperty value = current.Value;
                    if (value != null)
                    {
                        string pageName = value.GetWideStr("pageName", "");
                        string pageType = value.GetWideStr("type", "");
                        if (pageType.CompareTo(type) == 0 && pageName.ToLower().CompareTo(prefabName) == 0)
                        {
                            return this.GetPrefabName((enumPersonPage)enumerator.Current.Key);
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// resPath goes through localization only when needLocalization is nonzero and the path is
        /// not empty.
        /// </summary>
        public string GetPrefabName(enumPersonPage pageID)
        {
            CDataProperty pageInfo = this._GetPageInfo(pageID);
            if (pageInfo == null)
            {
                return "";
            }
            string resPath = pageInfo.GetWideStr("resPath", "");
            if (0 != pageInfo.GetInt("needLocalization", 0) && !string.IsNullOrEmpty(resPath))
            {
                resPath = CLocalizationManager.GetLocalizePath(resPath);
            }
            return resPath;
        }

        public string GetScriptName(enumPersonPage pageID)
        {
            CDataProperty pageInfo = this._GetPageInfo(pageID);
            if (pageInfo == null)
            {
                return "";
            }
            return pageInfo.GetWideStr("scriptName", "");
        }

        /// <summary>
        /// Collects the localized resource path of every page flagged needLocalization; unlike
        /// GetPrefabName, this also localizes an empty resPath.
        /// </summary>
        public List<string> GetLocalizedPrefabList()
        {
            List<string> list = new List<string>();
            using (Dictionary<int, CDataProperty>.Enumerator enumerator = this.m_ConfigLib.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CDataProperty value = this._GetPageInfo((enumPersonPage)enumerator.Current.Key);
                    if (value != null && 0 != value.GetInt("needLocalization", 0))
                    {
                        string resPath = value.GetWideStr("resPath", "");
                        list.Add(CLocalizationManager.GetLocalizePath(resPath));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Live view of the loaded page IDs; it reflects later reloads, and enumerating it while a
        /// reload changes the map throws.
        /// </summary>
        public Dictionary<int, CDataProperty>.KeyCollection WndIDList
        {
            get
            {
                return this.m_ConfigLib.Keys;
            }
        }

        private CDataProperty _GetPageInfo(enumPersonPage pageID)
        {
            CDataProperty result = null;
            int key = (int)pageID;
            if (!this.m_ConfigLib.TryGetValue(key, out result) || result == null)
            {
                CWndController.GetInstance().LogPageError(pageID);
            }
            return result;
        }

        /// <summary>
        /// Reloads the map from the localized config resource. evt is not read, which lets the
        /// constructor pass null. A parse error is logged, and the cached resource is released in
        /// the finally block in every case.
        /// </summary>
        private void LoadCfg(IEventBase evt)
        {
            string localizePath = CLocalizationManager.GetLocalizePath("Config/uiPageCfg");
            TextAsset textAsset = IHelp.GetResManager().CreateResource(localizePath) as TextAsset;
            if (null == textAsset)
            {
                IHelp.GetLogManager().LogError("Not Exist =>" + localizePath);
                return;
            }
            try
            {
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, the parser does not fetch external resources referenced by
                    // the XML.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(textAsset.text);
                    // The root is taken to be the document's first child node; each of its
                    // children describes one page.
                    XmlElement xmlElement = (xmlDocument != null) ? (xmlDocument.FirstChild as XmlElement) : null;
                    XmlNodeList childNodes = xmlElement.ChildNodes;
                    if (childNodes != null)
                    {
                        // The map is cleared only after parsing succeeds, so a malformed file
                        // keeps the previous map; an error partway through the loop leaves it
                        // partly filled.
                        this.m_ConfigLib.Clear();
                        for (int i = 0; i < childNodes.Count; i++)
                        {
                            XmlElement pageElement = childNodes[i] as XmlElement;
                            int pageId = CMiscHelp.GetXmlElemInt(pageElement, "ID", 0);
                            CDataProperty pageInfo = new CDataProperty();
                            pageInfo.DeserialFromXml(pageElement);
                            // A repeated ID overwrites the earlier page, and a missing ID falls
                            // back to the default of 0 passed above.
                            this.m_ConfigLib[pageId] = pageInfo;
                        }
                    }
                }
                catch (Exception ex)
                {
                    IHelp.GetLogManager().LogFile(ex.ToString());
                }
            }
            finally
            {
                IHelp.GetResManager().ClearCache(localizePath);
            }
        }

        /// <summary>
        /// Private, so the instance is obtained only through GetInstance, which creates it on first
        /// use.
        /// </summary>
        private CWndConfig()
        {
            CLocalizationManager.AddWatcher(new IEventDispatcher.OnEventCallBack(this.LoadCfg));
            this.LoadCfg(null);
        }
    }
}
