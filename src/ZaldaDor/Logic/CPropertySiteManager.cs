/*
 * Maps property names to CPropertySite histories for the main role. RecordProperty registers a
 * watch callback with the role's net property. Each time the property finishes changing,
 * OnPropValChangedEnd creates the key's site if needed and pushes the current value. FindSite
 * therefore returns null for a recorded key until its first change arrives.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    public class CPropertySiteManager
    {
        #region members
        //单例
        private static CPropertySiteManager s_Instance;
        //所有需要详细记录的属性
        //属性名， <属性值的历史>
        private Dictionary<string, CPropertySite> m_dictionary;
        #endregion

        private CPropertySiteManager()
        {
            m_dictionary = new Dictionary<string, CPropertySite>();
        }

        #region start
        public static CPropertySiteManager GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }
            s_Instance = new CPropertySiteManager();
            return s_Instance;
        }

        /// <summary>
        /// Empties every history but keeps the keys and their site objects, so later changes keep
        /// landing in the same sites.
        /// </summary>
        public void ClearAll()
        {
            //清除所有属性值
            Dictionary<string, CPropertySite>.Enumerator it = m_dictionary.GetEnumerator();
            while (it.MoveNext())
            {
                CPropertySite site = it.Current.Value;
                site.Clear();
            }
        }

        //标记一个属性需要记录
        public void RecordProperty(string key)
        {
            IHelp.GetMainRole().GetNetProperty().RegisterWatchKey(key, OnPropValChangedEnd);
        }

        public CPropertySite FindSite(string key)
        {
            CPropertySite site = null;
            if (m_dictionary.TryGetValue(key, out site))
            {
                return site;
            }
            return null;
        }

        /// <summary>
        /// Static so it can be handed to RegisterWatchKey; it reaches the dictionary through
        /// GetInstance.
        /// </summary>
        public static void OnPropValChangedEnd(string key)
        {
            CPropertySite site = null;
            if (!GetInstance().m_dictionary.TryGetValue(key, out site))
            {
                site = new CPropertySite();
                GetInstance().m_dictionary.Add(key, site);
            }

            CPropData propData = IHelp.GetMainRole().GetNetProperty().GetPropData(key);
            if (null != propData)
            {
                site.Push(propData);
            }
            else
            {
                // The site has already been created by this point, so it stays in the dictionary
                // with no new entry.
                IHelp.GetLogManager().LogFile("[Warning]:Can't Find PropKeyData=>" + key);
            }
        }
    
        #endregion
    }
}
