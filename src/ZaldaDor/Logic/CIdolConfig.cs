/*
 * Loads the idol show configuration from a localized XML text asset into three lookup tables and
 * an IdolRule, and serves them through a singleton. GetInstance registers LoadCfg as a
 * localization watcher and then calls it once. The same routine therefore fills the tables at
 * start and refills them whenever the localization manager notifies its watchers. Each load
 * empties every store before parsing, and the gift list and dictionary are handed out as the live
 * instances, so their contents change under callers on reload.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Idol show settings from Config/idolCfg: texts by key, the gifts (config id to popularity)
    /// in file order, and the award rules.
    /// </summary>
    public class CIdolConfig
    {
        private static CIdolConfig s_Instance;
        private Dictionary<string, string> m_Texts = new Dictionary<string, string>();
        private List<int> m_GiftIds = new List<int>();
        private Dictionary<int, int> m_Gifts = new Dictionary<int, int>();
        public IdolRule idolRule = new IdolRule();

        public static CIdolConfig GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CIdolConfig();
                CLocalizationManager.AddWatcher(new global::IEventDispatcher.OnEventCallBack(s_Instance.LoadCfg));
                s_Instance.LoadCfg(null);
            }
            return s_Instance;
        }

        public string GetStr(string key)
        {
            string text;
            // A missing key returns the key itself, so an absent text shows its key instead of
            // nothing.
            return m_Texts.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// Gift ids come in file order, and an id listed twice appears twice here but once in the
        /// dictionary, which keeps the popularity of its last entry.
        /// </summary>
        public List<int> GetGiftIdList()
        {
            return m_GiftIds;
        }

        public Dictionary<int, int> GetGiftDictionary()
        {
            return m_Gifts;
        }

        private void LoadCfg(global::IEventBase evt)
        {
            string path = CLocalizationManager.GetLocalizePath("Config/idolCfg");
            UnityEngine.TextAsset text = (UnityEngine.TextAsset)IResourceManager.GetInstance().CreateResource(path, false);
            // When the asset cannot be created the method returns before clearing anything, so the
            // tables keep what the previous load left.
            if (null == text)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load idolCfg File!");
                return;
            }
            m_Texts.Clear();
            m_GiftIds.Clear();
            m_Gifts.Clear();
            idolRule.Clear();
            // A parse error stops the load at the failing element: everything read before it stays
            // in the tables, and the error is only written to the log file.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(text.text);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    XmlElement elem = node as XmlElement;
                    if (elem == null)
                    {
                        continue;
                    }
                    switch (elem.Name)
                    {
                        case "text":
                            // A repeated key overwrites the earlier one, so the last text entry
                            // for a key wins.
                            m_Texts[elem.GetAttribute("key")] = elem.GetAttribute("value");
                            break;
                        case "gift":
                            int id = CMiscHelp.GetXmlElemInt(elem, "id", 0);
                            m_GiftIds.Add(id);
                            m_Gifts[id] = CMiscHelp.GetXmlElemInt(elem, "popularity", 0);
                            break;
                        case "top10":
                            idolRule.top10ListDesc = elem.GetAttribute("desc");
                            ReadAwards(elem, idolRule.top10AwardtemList);
                            break;
                        case "everyday":
                            idolRule.everyDaydesc = elem.GetAttribute("desc");
                            ReadAwards(elem, idolRule.everydayAwardList);
                            break;
                        case "other":
                            idolRule.otherdesc = elem.GetAttribute("desc");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                IHelp.GetLogManager().LogFile(ex.ToString());
            }
            finally
            {
                // This runs on success and on failure alike, so the loaded text is dropped from
                // the resource cache either way.
                IResourceManager.GetInstance().ClearCache(path);
            }
        }

        // <award title="" ids="1,2" nums="1~3,5"/>: item config ids and their counts
        private static void ReadAwards(XmlElement parent, List<IdolAwardListItem> list)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement elem = node as XmlElement;
                if (elem == null)
                {
                    continue;
                }
                IdolAwardListItem item = new IdolAwardListItem();
                item.title = elem.GetAttribute("title");
                foreach (string id in elem.GetAttribute("ids").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Convert.ToInt32 throws on a non-numeric id, and the exception reaches the
                    // catch in LoadCfg, which ends the whole load at that point.
                    item.configId.Add(Convert.ToInt32(id));
                }
                // Counts stay raw strings, so an entry such as "1~3" is kept as written for the
                // reader to interpret, and empty pieces from ",," or a trailing comma are dropped.
                item.numList.AddRange(elem.GetAttribute("nums").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                list.Add(item);
            }
        }
    }
}
