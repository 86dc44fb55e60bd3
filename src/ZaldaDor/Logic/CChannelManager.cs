/*
 * Loads a per-language INI asset at "Localization/<MainLanguage>/Config/channelCfg". Its "root"
 * section fills a key/value map and its "language" section fills a list of CLanguageInfo. The
 * lazily created singleton registers LoadCfg as a localization watcher and then loads once
 * straight away. Lookups return an empty string or null for anything that is missing.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Ini;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Resource;
using UnityEngine;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One entry of the config's "language" section: the INI key becomes Language and the value
    /// becomes Description.
    /// </summary>
    public class CLanguageInfo
    {
        public string Language
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }
    }

    public class CChannelManager
    {
        private static CChannelManager s_instance;
        private List<CLanguageInfo> m_lanList = new List<CLanguageInfo>();
        private Dictionary<string, string> m_mapVals = new Dictionary<string, string>();

        public static CChannelManager GetInstance()
        {
            if (null != s_instance)
            {
                return s_instance;
            }

            s_instance = new CChannelManager();
            return s_instance;
        }

        private CChannelManager()
        {
            // The watcher is registered before the first load. The first load is called directly
            // with a null event, which LoadCfg never reads.
            CLocalizationManager.AddWatcher(LoadCfg);
            LoadCfg(null);
        }

        private void LoadCfg(IEventBase evt)
        {
            string curCfgPath = string.Format("Localization/{0}/Config/channelCfg", CGameSetting.GetInstance().MainLanguage);
            TextAsset curCfgAsset = IResourceManager.GetInstance().CreateResource(curCfgPath, false) as TextAsset;
            if (null == curCfgAsset)
            {
                // A missing asset returns before anything is cleared, so values from an earlier
                // load stay in place.
                return;
            }

            // Both collections are cleared before parsing, so a reload replaces the old data
            // instead of merging into it.
            m_mapVals.Clear();
            m_lanList.Clear();
            try
            {

            CIniFile curIniFile = new CIniFile();
            curIniFile.LoadText(curCfgAsset.text);
            for (int index = 0; index < curIniFile.GetSectionCount(); index++)
            {
                CIniSection curSection = curIniFile.GetSection(index);
                if (null == curSection)
                {
                    continue;
                }

                if (string.Equals("root", curSection.strName))
                {
                    for (int itemIndex = 0; itemIndex < curSection.GetItemCount(); itemIndex++)
                    {
                        CIniItem curItem = curSection.GetItem(itemIndex);
                        // If a key is repeated in the root section, the later value overwrites the
                        // earlier one.
                        m_mapVals[curItem.strKey] = curItem.strValue;
                    }
                }
                else if (string.Equals("language", curSection.strName))
                {
                    for (int itemIndex = 0; itemIndex < curSection.GetItemCount(); itemIndex++)
                    {
                        CIniItem curItem = curSection.GetItem(itemIndex);
                        CLanguageInfo curLan = new CLanguageInfo();
                        curLan.Language = curItem.strKey;
                        if (!string.IsNullOrEmpty(curItem.strValue))
                        {
                            curLan.Description = curItem.strValue;
                        }
                        else
                        {
                            // An empty value falls back to the key, so "en=" gives Description
                            // "en".
                            curLan.Description = curLan.Language;
                        }
                        m_lanList.Add(curLan);
                    }
                }
            }

        }
            catch (System.Exception runtimeErr)
            {
                // Parse errors are only logged, so the map and list may be left partly filled.
                IHelp.GetLogManager().LogFile(runtimeErr.ToString());
            }
            finally
            {
                // Runs whether or not parsing succeeded, dropping the resource manager's cache
                // entry for this path.
                IResourceManager.GetInstance().ClearCache(curCfgPath);
            }
        }

        public bool EnableMultiLanguage()
        {
            // At least two entries are needed; a single language leaves nothing to choose between.
            return 1 < m_lanList.Count;
        }

        public int GetLanguageCount()
        {
            return m_lanList.Count;
        }

        public CLanguageInfo GetLanguageInfo(int index)
        {
            if (0 <= index
                && index < m_lanList.Count)
            {
                return m_lanList[index];
            }

            return null;
        }

        public string GetChannelVal(string key)
        {
            string curVal = null;
            if (m_mapVals.TryGetValue(key, out curVal))
            {
                return curVal;
            }
            // A missing key gives an empty string, never null.
            return string.Empty;
        }
    }
}
