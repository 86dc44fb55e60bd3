/*
 * Holds localized text entries in three id-keyed tables: the main text table, a table filled from
 * "text/serverText" and consulted for error codes, and an update-confirm table. OnLoad routes each
 * XML document by its user-data number. The constructor queues the first two through PushTask and
 * loads the third directly, registering that loader as a localization watcher. GetText and
 * SetTextAndStyle search the update table, then the main table, then the error-code table, so an
 * id present in several resolves to the earliest. Each entry carries text, a quit flag and a label
 * style id.
 */
using UnityEngine;
using ZaldaDor;
using System.Collections.Generic;

using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Localization;

using ZaldaDor.Framework.XML;
using System.Xml;
using System;
namespace ZaldaDor.Framework.Misc
{
    public class CTextHelp : ITextBase
    {
        /// <summary>
        /// One text entry, read from an element's text, quit and labelStyleID attributes.
        /// </summary>
        class TextItemUnit
        {
            public bool m_Quit;
            public string m_Text;
            public string m_StyleID;

            public TextItemUnit()
            {
                m_Quit = false;
                m_Text = "";
                m_StyleID = "";
            }

            public bool DeserialFromXml(XmlElement root)
            {
                if (null == root)
                {
                    return false;
                }

                m_Text = root.GetAttribute("text");
                // Any nonzero quit value means true, and a missing attribute defaults to 0, which
                // means false.
                m_Quit = CMiscHelp.GetXmlElemInt(root, "quit", 0) != 0 ? true : false;
                m_StyleID = CMiscHelp.GetXmlElemString(root, "labelStyleID", "");
                return true;
            }

            /// <summary>
            /// Same reading as the XmlElement overload, but for the DMXmlNode type that OnLoad
            /// parses into.
            /// </summary>
            public bool DeserialFromXml(DMXmlNode root)
            {
                if (null == root)
                {
                    return false;
                }

                m_Text = root.GetAttribute("text");
                m_Quit = CMiscHelp.GetXmlElemInt(root, "quit", 0) != 0 ? true : false;
                m_StyleID = CMiscHelp.GetXmlElemString(root, "labelStyleID", "");
                return true;
            }
        }

        /// <summary>
        /// One id-to-entry table, filled from the children of an XML root.
        /// </summary>
        class TextUnitGroup
        {
            Dictionary<string, TextItemUnit> TextLib;

            public TextUnitGroup()
            {
                TextLib = new Dictionary<string, TextItemUnit>();
            }

            public void Clear()
            {
                TextLib.Clear();
            }

            public TextItemUnit GetTextUnit(string key)
            {
                TextItemUnit result = null;
                TextLib.TryGetValue(key, out result);
                return result;
            }

            public bool DeserialFromXml(DMXmlNode root)
            {
                if (null == root)
                {
                    return false;
                }

                DMXmlNodeList childList = root.ChildNodes;
                int count = childList.Count;

                for (int i = 0; i < count; ++i)
                {
                    DMXmlNode oneItemElem = childList.Item(i);
                    if (null == oneItemElem)
                    {
                        continue;
                    }
                    string ID = oneItemElem.GetAttribute("id");
                    // Children without an id are skipped. A repeated id overwrites the earlier
                    // entry, so the last one wins.
                    if (string.IsNullOrEmpty(ID))
                    {
                        continue;
                    }

                    TextItemUnit item = new TextItemUnit();
                    if (item.DeserialFromXml(oneItemElem))
                    {
                        TextLib[ID] = item;
                    }
                }

                return true;
            }

            public bool DeserialFromXml(XmlNode root)
            {
                if (null == root)
                {
                    return false;
                }

                XmlNodeList childList = root.ChildNodes;
                int count = childList.Count;

                for (int i = 0; i < count; ++i)
                {
                    XmlElement oneItemElem = (XmlElement)childList.Item(i);
                    if (null == oneItemElem)
                    {
                        continue;
                    }
                    string ID = oneItemElem.GetAttribute("id");
                    if (string.IsNullOrEmpty(ID))
                    {
                        continue;
                    }

                    TextItemUnit item = new TextItemUnit();
                    if (item.DeserialFromXml(oneItemElem))
                    {
                        TextLib[ID] = item;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The three tables, listed in the order GetText searches them.
        /// </summary>
        TextUnitGroup m_DictionUpdate;
        TextUnitGroup m_Diction;
        TextUnitGroup m_DictionErrorCode;

        private static CTextHelp s_Instance = null;
        public static CTextHelp GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }

            s_Instance = new CTextHelp();
            return s_Instance;
        }

        public bool SetTextAndStyle(UILabel label, string textItemID)
        {
            // A null label or empty id returns false without changing the label.
            if (null == label
                || string.IsNullOrEmpty(textItemID))
            {
                return false;
            }

            TextItemUnit textRet = m_DictionUpdate.GetTextUnit(textItemID);
            textRet = null == textRet ? m_Diction.GetTextUnit(textItemID) : textRet;
            textRet = null == textRet ? m_DictionErrorCode.GetTextUnit(textItemID) : textRet;

            if (null == textRet)
            {
                // The label text is blanked when no table has the id.
                label.text = "";
                return false;
            }

            // The style is applied before the text is set.
            ZaldaDor.Framework.Localization.CLabelStyleManager.GetInstance().ApplyStyle(label, textRet.m_StyleID);
            label.text = textRet.m_Text;

            return true;
        }

        /// <summary>
        /// Searches only the main table and returns the key itself when it is missing.
        /// </summary>
        public string GetTextFromLocal(string val)
        {
            TextItemUnit textRet = m_Diction.GetTextUnit(val);

            if (null == textRet)
            {
                return val;
            }
            return textRet.m_Text;
        }

        public string GetText(string val, string defaultVal)
        {
            // Checks the update table first, then the main table, then the error-code table.
            // defaultVal is returned only when all three miss.
            TextItemUnit textRet = m_DictionUpdate.GetTextUnit(val);
            if (null != textRet)
            {
                return textRet.m_Text;
            }
            textRet = m_Diction.GetTextUnit(val);
            if (null != textRet)
            {
                return textRet.m_Text;
            }
            textRet = m_DictionErrorCode.GetTextUnit(val);
            if (null != textRet)
            {
                return textRet.m_Text;
            }
            return defaultVal;
        }

        public string GetText(string val)
        {
            // The key doubles as the default, so an unknown "abc" returns "abc".
            return GetText(val, val);
        }

        public bool IfErrorCodeNeedQuit(string val)
        {
            // Searches only the error-code table, and a missing entry counts as no quit.
            TextItemUnit textRet = m_DictionErrorCode.GetTextUnit(val);
            return null != textRet && textRet.m_Quit;
        }

        /// <summary>
        /// Does nothing; each table is cleared only by its own reload in OnLoad.
        /// </summary>
        public override void Clear()
        {
        }


        protected override bool OnLoad(string texAsset, int userData)
        {
            try
            {
                DMXmlDocument myDoc = DMXmlDocument.LoadXml(texAsset);
                DMXmlNode root = null != myDoc ? myDoc.FirstChild : null;
                // A document without a root or child list returns false and leaves every table
                // unchanged.
                if (null == root || null == root.ChildNodes)
                {
                    return false;
                }
                else
                {
                    // User data selects the table: 0 for the main table, 1 for the error-code
                    // table, and any other value (2 from LoadCfg_UpdateConfirm) for the update
                    // table.
                    if (0 == userData)
                    {
                        // Each table is cleared just before it is refilled, so ids removed from
                        // the file disappear.
                        m_Diction.Clear();
                        m_Diction.DeserialFromXml(root);
                    }
                    else if (1 == userData)
                    {
                        m_DictionErrorCode.Clear();
                        m_DictionErrorCode.DeserialFromXml(root);
                    }
                    else
                    {
                        m_DictionUpdate.Clear();
                        m_DictionUpdate.DeserialFromXml(root);
                    }

                    return true;
                }
            }
            catch (System.Exception exp)
            {
                // Exceptions are logged and end in false. One thrown during refilling leaves that
                // table partly filled.
                IHelp.GetLogManager().LogFile(exp.Message);
            }

            return false;
        }

        void LoadCfg_UpdateConfirm(IEventBase evt)
        {
            // Loads the localized update-confirm file and routes it to the update table with user
            // data 2. A missing asset leaves the table as it was, and the cache is cleared only
            // when something loaded.
            string cfgPath = CLocalizationManager.GetLocalizePath("Config/updateConfirm");
            TextAsset textAsset = IHelp.GetResManager().CreateResource(cfgPath) as TextAsset;
            if (null != textAsset)
            {
                OnLoad(textAsset.text, 2);
                IHelp.GetResManager().ClearCache(cfgPath);
            }
        }

        private CTextHelp()
        {
            // The tables must exist before LoadCfg_UpdateConfirm runs below, since it calls OnLoad
            // directly.
            m_DictionErrorCode = new TextUnitGroup();
            m_Diction = new TextUnitGroup();
            m_DictionUpdate = new TextUnitGroup();
            string ConfigName = "text/textItem";
            string ServerTxt = "text/serverText";
            PushTask(ConfigName, 0);
            PushTask(ServerTxt, 1);
            CLocalizationManager.AddWatcher(LoadCfg_UpdateConfirm);
            LoadCfg_UpdateConfirm(null);

            // Both queued paths are passed to PushProtecedRes only when the package system is in
            // use.
            if (CResourceAdapter.GetInstance().IfUsePkgSystem())
            {
                IResHelp.GetInstance().PushProtecedRes(ConfigName);
                IResHelp.GetInstance().PushProtecedRes(ServerTxt);
            }
        }
    }
}
