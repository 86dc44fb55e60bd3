/*
 * Reads the item ids that make up a suit from an XML text resource and caches one config per suit
 * id in a single shared manager. GetSuitCfg loads a config the first time a suit id is asked for.
 * Callers then check IsDone before reading items by index.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// The item ids a suit is made of, read from "Model/Suit/{suitId}".
    /// </summary>
    public class CRoleModelItem_SuitConfig
    {
        private List<int> m_itemList = new List<int>();
        private bool m_bDone;

        public bool IsDone()
        {
            return m_bDone;
        }

        public int GetItemCount()
        {
            return m_itemList.Count;
        }

        public int GetItemID(int index)
        {
            return m_itemList[index];
        }

        public void Load(int suitId)
        {
            string res = "Model/Suit/" + suitId;
            // Loaded synchronously, so the text is ready on return; a missing resource leaves the
            // list empty and the config not done.
            TextAsset textAsset = IResourceManager.GetInstance().CreateResource(res, false) as TextAsset;
            if (null == textAsset)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(textAsset.text);
            // The text is already parsed into the XmlDocument, so the cached asset can be dropped.
            IResourceManager.GetInstance().ClearCache(res);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Comment and text nodes are skipped; each element gives one id from its id
                // attribute.
                XmlElement item = node as XmlElement;
                if (item != null)
                {
                    // int.Parse throws on a non-numeric id, which ends Load with m_bDone still
                    // false.
                    m_itemList.Add(int.Parse(item.GetAttribute("id")));
                }
            }
            m_bDone = true;
        }
    }

    public class CRoleModelItem_SuitConfigManager
    {
        private Dictionary<int, CRoleModelItem_SuitConfig> m_dictionary = new Dictionary<int, CRoleModelItem_SuitConfig>();
        private static CRoleModelItem_SuitConfigManager s_Instance;

        public static CRoleModelItem_SuitConfigManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CRoleModelItem_SuitConfigManager();
            }
            return s_Instance;
        }

        /// <summary>
        /// Loaded on first use and kept; a suit without a config stays not done.
        /// </summary>
        public CRoleModelItem_SuitConfig GetSuitCfg(int suitId)
        {
            CRoleModelItem_SuitConfig cfg;
            if (!m_dictionary.TryGetValue(suitId, out cfg))
            {
                cfg = new CRoleModelItem_SuitConfig();
                cfg.Load(suitId);
                // Stored only after Load returns, so a Load that throws is not cached and is tried
                // again on the next call.
                m_dictionary[suitId] = cfg;
            }
            return cfg;
        }
    }
}
