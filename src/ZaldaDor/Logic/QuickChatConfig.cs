/*
 * Holds a static list of quick-chat text keys read from a localized XML config and returns each
 * entry translated through CTextHelp. Loading is lazy: a count or content query that finds the
 * list empty registers LoadCfg as a watcher with CLocalizationManager and then runs it at once.
 * ActiveIndex and IsMessageSelectedChanged record the last selection for callers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Logic
{
    public class QuickChatConfig
    {
        /// <summary>
        /// 上次选择的常用语索引
        /// </summary>
        private static int s_ActiveIndex = -1;
        public static int ActiveIndex
        {
            get
            {
                return s_ActiveIndex;
            }
            set
            {
                // Any assignment, even of the current value, sets the changed flag; readers reset
                // it through IsMessageSelectedChanged.
                if (value != s_ActiveIndex)
                {
                    s_ActiveIndex = value;
                }
                s_IsMessageSelectedChanged = true;
            }
        }
        private static bool s_IsMessageSelectedChanged = false;
        public static bool IsMessageSelectedChanged { get { return s_IsMessageSelectedChanged; } set { s_IsMessageSelectedChanged = value; } }
        private static List<string> s_StaticMessageList = new List<string>();

        public static int GetStaticChatCount()
        {
            if (s_StaticMessageList == null || s_StaticMessageList.Count == 0)
                _InitConfig();
            return s_StaticMessageList.Count;
        }

        public static string GetStaticChatContent(int index)
        {
            if (s_StaticMessageList == null || s_StaticMessageList.Count == 0)
                _InitConfig();

            if (index < 0 || index >= s_StaticMessageList.Count)
                return "";

            // The stored string is a text key translated on every call rather than at load; an
            // out-of-range index gives an empty string.
            return CTextHelp.GetInstance().GetText(s_StaticMessageList[index]);
        }

        private static void _InitConfig()
        {
            CLocalizationManager.AddWatcher(new global::IEventDispatcher.OnEventCallBack(LoadCfg));
            LoadCfg(null);
        }

        private static void LoadCfg(global::IEventBase evt)
        {
            string localPath = CLocalizationManager.GetLocalizePath("Config/quickChatCfg");
            UnityEngine.TextAsset text = (UnityEngine.TextAsset)IResourceManager.GetInstance().CreateResource(localPath, false);
            // A missing file is only logged, and the existing list is kept.
            if (null == text)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load QuickChatCfg File!");
            }
            else
            {
                if (s_StaticMessageList == null)
                    s_StaticMessageList = new List<string>();
                else
                    s_StaticMessageList.Clear();
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(text.text);
                    // The document's first node must be the root element; anything else, such as
                    // an XML declaration, leaves rootElem null and loads no messages.
                    XmlElement rootElem = xmlDocument.FirstChild as XmlElement;
                    XmlNodeList xmlNodeList = rootElem != null ? rootElem.ChildNodes : null;
                    if (xmlNodeList != null)
                    {
                        int count = xmlNodeList.Count;
                        for (int i = 0; i < count; ++i)
                        {
                            XmlElement currElem = xmlNodeList.Item(i) as XmlElement;
                            // Entries without a non-empty static_content value are skipped, so
                            // list indices count only the kept entries.
                            string content = CMiscHelp.GetXmlElemString(currElem, "static_content", string.Empty);
                            if (!string.IsNullOrEmpty(content))
                                s_StaticMessageList.Add(content);
                        }
                    }
                }
                catch (Exception ex)
                {
                    IHelp.GetLogManager().LogFile(ex.ToString());
                }
                finally
                {
                    // The cached asset is released whether parsing succeeded or threw.
                    IResourceManager.GetInstance().ClearCache(localPath);
                }
            }
        }
    }
}
