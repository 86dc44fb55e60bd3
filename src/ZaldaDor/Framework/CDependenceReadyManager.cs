/*
 * Tracks a list of dependencies that must become ready: text resources keyed by path, followed by
 * the fixed IReadySite tasks added in the constructor. Indices below the text count address text
 * entries, and higher indices address tasks, which is how GetDepCount and IsDepReady enumerate
 * them. Text readiness is polled. Reading IsReady checks the resource state and either loads the
 * resource at once, starts an asynchronous load, or marks a missing resource as ready. Loaded text
 * goes to a registered callback, or is held in m_textVal until GetTextVal collects it. ResetAll
 * marks every entry not ready and adds entries for text paths listed in the version database.
 */
using ZaldaDor;
using System.Collections.Generic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Version;
using ZaldaDor.Framework.Localization;
using System.Security.Cryptography;

namespace ZaldaDor.Framework
{
    public class CDependenceReadyManager
    {

        /// <summary>
        /// Per-path load state for one text dependency, holding the optional delivery callback and
        /// the user data passed back with it.
        /// </summary>
        class CTextStateData
        {
            public string m_textVal;
            public string m_path;
            public OnTextReady m_CallBack;
            public int m_usrID;
            private bool m_isReady;

            /// <summary>
            /// Shared completion for both the synchronous in-memory path and the asynchronous
            /// request. The text goes to the callback if one is set, otherwise it is kept in
            /// m_textVal. Afterwards the resource cache entry is cleared, so m_textVal is the only
            /// copy. A null obj delivers null text.
            /// </summary>
            private void OnResourceResult(string resName, UnityEngine.Object obj, int userData)
            {
                UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)obj;

                m_isReady = true;
                if (null != m_CallBack)
                {
                    m_CallBack(resName, null != textAsset ? textAsset.text : null, userData);
                }
                else
                {
                    m_textVal = null != textAsset ? textAsset.text : null;
                }

                IResourceManager.GetInstance().ClearCache(resName);

            }

            /// <summary>
            /// Reading this property has side effects: it may load the resource or issue a load
            /// request.
            /// </summary>
            public bool IsReady
            {
                get
                {
                    // Polling happens only while the entry is not ready and has a path.
                    if (!m_isReady && !string.IsNullOrEmpty(m_path))
                    {
                        string cfgPath = CLocalizationManager.GetLocalizePath(m_path);

                        switch (IResourceManager.GetInstance().GetResState(cfgPath))
                        {
                            // The resource is already in memory, so it is created synchronously
                            // and delivered at once, and readiness flips within this call.
                            case enumResState.enumResState_InMemory:
                                {

                                    UnityEngine.Object resObj = IResourceManager.GetInstance().CreateResource(cfgPath, true);
                                    OnResourceResult(cfgPath, resObj, m_usrID);
                                    break;
                                }
                            // The state is unknown, so an asynchronous request is issued with
                            // OnResourceResult as its completion. The entry stays not ready until
                            // that completion runs.
                            case enumResState.enumResState_UnKnow:
                                {
                                    IResourceManager.GetInstance().CreateResource(cfgPath, true, OnResourceResult, m_usrID);
                                    break;
                                }
                            // A resource that does not exist counts as ready, so it does not hold
                            // up the dependency. No text is delivered.
                            case enumResState.enumResState_NotExist:
                                {
                                    m_isReady = true;
                                    break;
                                }
                            // Any other state leaves the entry not ready and issues nothing, so
                            // the next read polls again.
                            default:
                                {
                                    break;
                                }
                        }
                    }
                    return m_isReady;
                }

                set
                {
                    // Setting true discards any held text. Setting false makes the next read poll
                    // and load again.
                    m_isReady = value;
                    if (m_isReady)
                    {
                        m_textVal = null;
                    }
                }
            }

            public CTextStateData()
            {
                m_isReady = false;
                m_CallBack = null;
                m_usrID = 0;
            }
        }

        /// <summary>
        /// Fixed tasks that follow the text entries in the shared index space used by IsDepReady.
        /// </summary>
        List<IReadySite> m_listTaskAll;
        List<CTextStateData> m_listTextState = new List<CTextStateData>();

        private static CDependenceReadyManager s_Instance = null;
        /// <summary>
        /// Lazily created singleton; the constructor is private.
        /// </summary>
        public static CDependenceReadyManager GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }

            s_Instance = new CDependenceReadyManager();
            return s_Instance;
        }

        public void ResetAll()
        {
            List<string> vectorText = CVersionDB.GetInstance().GetAllTextList();
            int i = 0;
            // Every existing entry is reset first, so later IsReady reads reload their text.
            for (; i < m_listTextState.Count; ++i)
            {
                m_listTextState[i].IsReady = false;
            }

            if (null == vectorText)
            {
                return;
            }

            for (int j = 0; j < vectorText.Count; ++j)
            {
                string curPath = vectorText[j];
                // Everything before "/text/" is stripped, keeping the "text/..." part. For
                // example, "data/ui/text/foo" gives pos=7 and becomes "text/foo". A path that
                // starts with "/text/" has pos 0 and is left unchanged.
                int pos = curPath.IndexOf("/text/");
                if (0 < pos)
                {
                    curPath = curPath.Substring(pos + 1, curPath.Length - pos - 1);
                }

                bool isFind = false;
                for (i = 0; i < m_listTextState.Count; ++i)
                {
                    // This is an exact, case-sensitive comparison, and the version-list path is
                    // not lowercased here.
                    if (string.Compare(curPath, m_listTextState[i].m_path) == 0)
                    {
                        isFind = true;
                        break;
                    }
                }

                // New entries have no callback and user id 0, so loaded text will be held in
                // m_textVal.
                if (!isFind)
                {
                    CTextStateData data = new CTextStateData();
                    data.m_path = curPath;
                    data.m_textVal = null;
                    data.m_CallBack = null;
                    m_listTextState.Add(data);
                }

            }

            vectorText = null;
        }

        /// <summary>
        /// Returns the held text if it has already been loaded. Otherwise it registers the callback
        /// for later delivery and returns the empty string. The path is lowercased before matching.
        /// </summary>
        public string GetTextVal(string path, OnTextReady callBack, int usrData)
        {
            path = path.ToLower();
            for (int i = 0; i < m_listTextState.Count; ++i)
            {
                if (string.Compare(path, m_listTextState[i].m_path) == 0)
                {
                    // Held text is handed out once: setting IsReady to true clears m_textVal, so a
                    // second call returns empty. This branch replaces the callback but keeps the
                    // old user id.
                    if (!string.IsNullOrEmpty(m_listTextState[i].m_textVal))
                    {
                        string retRes = m_listTextState[i].m_textVal;
                        m_listTextState[i].m_CallBack = callBack;
                        m_listTextState[i].IsReady = true;
                        return retRes;
                    }
                    else
                    {
                        // The text is not loaded yet, so the callback and user data are stored for
                        // OnResourceResult to use once an IsReady read triggers the load.
                        m_listTextState[i].m_CallBack = callBack;
                        m_listTextState[i].m_usrID = usrData;
                    }

                    return string.Empty;
                }
            }

            // An unknown path gets a new entry, which is not loaded until something reads its
            // IsReady.
            CTextStateData data1 = new CTextStateData();
            data1.m_path = path;
            data1.m_CallBack = callBack;
            data1.m_usrID = usrData;
            m_listTextState.Add(data1);
            return string.Empty;
        }

        /// <summary>
        /// Gives the exclusive upper bound for IsDepReady indices.
        /// </summary>
        public int GetDepCount()
        {
            return m_listTextState.Count + m_listTaskAll.Count;
        }

        /// <summary>
        /// Lowercases the path, polls the matching entry through IsReady, and returns false for an
        /// unknown path.
        /// </summary>
        public bool IsTextReady(string path)
        {
            path = path.ToLower();
            for (int i = 0; i < m_listTextState.Count; ++i)
            {
                if (string.Compare(path, m_listTextState[i].m_path) == 0)
                {
                    return m_listTextState[i].IsReady;
                }
            }

            return false;
        }

        public bool IsDepReady(int index)
        {
            if (0 > index)
            {
                return false;
            }

            if (m_listTextState.Count > index)
            {
                // When the package system is off, text entries report ready without polling, so no
                // load is triggered from here.
                if (!CResourceAdapter.GetInstance().IfUsePkgSystem())
                {
                    return true;
                }

                return m_listTextState[index].IsReady;
            }

            if (m_listTaskAll.Count + m_listTextState.Count > index)
            {
                // Task indices are offset by the text count. With 3 text entries and 2 tasks,
                // index 3 maps to task 0, index 4 to task 1, and index 5 returns false.
                return m_listTaskAll[index - m_listTextState.Count].IsReady();
            }

            return false;
        }

        /// <summary>
        /// Registers the two fixed tasks; their order sets their indices after the text entries.
        /// </summary>
        private CDependenceReadyManager()
        {
            m_listTaskAll = new List<IReadySite>();
            m_listTaskAll.Add(ZaldaDor.Logic.logicActivityPic.GetInstance());
            m_listTaskAll.Add(ZaldaDor.Logic.CFruitMachineCtrllor.GetInstance());
        }
    }
}
