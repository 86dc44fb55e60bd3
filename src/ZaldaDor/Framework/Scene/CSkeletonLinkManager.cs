/*
 * Resolves and caches, for each sub-model category and index, the base bone name, idle animation
 * and local root read from an XML info file. GetLinkBoneName checks its dictionary first and loads
 * and parses the file only on a miss. It caches null for a missing file or a missing root, so
 * those are not looked up again.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Scene
{
    public class CSkeletonLinkManager
    {
        private CSkeletonLinkManager()
        {
            this.m_dictionary = new Dictionary<int, stSkeletonInfo>();
        }

        /// <summary>
        /// Holds the three attributes of the info file's root element; XmlElement.GetAttribute
        /// returns an empty string for any that are missing.
        /// </summary>
        private class stSkeletonInfo
        {
            public string m_baseBoneName;
            public string m_idle;
            public string m_localRoot;
        }

        public static CSkeletonLinkManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CSkeletonLinkManager();
            return s_Instance;
        }

        /// <summary>
        /// The ref outputs are written only when a bone name is returned; on every null return they
        /// keep the caller's values.
        /// </summary>
        public string GetLinkBoneName(int nSubCategory, int nIndex, ref string idleName, ref string localRoot)
        {
            if ((0 > nSubCategory) || (100 <= nSubCategory))
            {
                IHelp.GetLogManager().Log("[Error]: SubCategory:" + nSubCategory.ToString());
                return null;
            }
            if ((1 > nIndex) || (10 <= nIndex))
            {
                IHelp.GetLogManager().Log("[Error]: SubCategory's Index:" + nIndex.ToString());
                return null;
            }
            // The range checks above keep keys unique: category 12 with index 3 gives key 123 and
            // loads "Model/skeleton/SubModel/12/3/info".
            int key = 10 * nSubCategory + nIndex;
            stSkeletonInfo info = null;
            if (this.m_dictionary.TryGetValue(key, out info))
            {
                if (info == null)
                {
                    return null;
                }
                idleName = info.m_idle;
                localRoot = info.m_localRoot;
                return info.m_baseBoneName;
            }
            string res = "Model/skeleton/SubModel/" + string.Format("{0:D2}", nSubCategory) + "/" + string.Format("{0:D1}", nIndex) + "/info";
            try
            {
                TextAsset textAsset = (TextAsset)IResourceManager.GetInstance().CreateResource(res, false);
                if (null == textAsset)
                {
                    // Caching null makes later calls return null at once, without another load.
                    this.m_dictionary[key] = null;
                    return null;
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(textAsset.text);
                IResourceManager.GetInstance().ClearCache(res);
                XmlElement item = doc.DocumentElement;
                if (item == null)
                {
                    this.m_dictionary[key] = null;
                    return null;
                }
                info = new stSkeletonInfo();
                info.m_baseBoneName = item.GetAttribute("bip");
                info.m_idle = item.GetAttribute("idle");
                info.m_localRoot = item.GetAttribute("localRoot");
                idleName = info.m_idle;
                localRoot = info.m_localRoot;
                this.m_dictionary[key] = info;
                return info.m_baseBoneName;
            }
            catch
            {
            }
            // An exception, such as a failed cast or malformed XML, leaves the key uncached, so
            // the next call tries the load again.
            return null;
        }
        private Dictionary<int, stSkeletonInfo> m_dictionary;
        private static CSkeletonLinkManager s_Instance;
    }
}
