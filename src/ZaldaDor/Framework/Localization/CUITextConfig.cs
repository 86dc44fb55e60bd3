/*
 * Maps UI pages to the labels that should receive localized text and a style. OnLoad reads the
 * 'text/textUI' XML, where each child of the first node is a page with guid and path attributes.
 * Each child of a page names a label by its hierarchy path, a text entry and a labelStyleID. Pages
 * are stored under a path normalised by FormatResPath, and GetPageText normalises its argument the
 * same way, so lookups ignore case and slash direction. InitPageTextByPath walks a page's units,
 * applying each style through CLabelStyleManager and each text through CTextHelp.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.XML;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Framework.Localization
{
    public class UITextUnit
    {
        public string HierarchyPath;
        public string Text;
        public string FormatID;
        public UITextUnit()
        {
            HierarchyPath = "";
            Text = "";
            FormatID = "";
        }
    }
    public class UIPageText
    {
        public string GUID;
        public string Path;
        public List<UITextUnit> ItemList;
        public UIPageText()
        {
            GUID = "";
            Path = "";
            ItemList = new List<UITextUnit>();
        }
        public int GetTextUnitCount()
        {
            return ItemList.Count;
        }
        /// <summary>
        /// An out-of-range index returns null.
        /// </summary>
        public UITextUnit GetTextUnitByIndex(int index)
        {
            if (index < 0 || index >= GetTextUnitCount())
            {
                return null;
            }
            return ItemList[index];
        }
        /// <summary>
        /// Exact, case-sensitive match on the relative path; returns the first matching unit or
        /// null.
        /// </summary>
        public UITextUnit GetTextUnitByPath(string hierarchyPath)
        {
            return ItemList.Find((UITextUnit curItem) =>
            {
                return curItem.HierarchyPath == hierarchyPath;
            });
        }
    }
    public class CUITextConfig : ITextBase
    {
        private Dictionary<string, UIPageText> m_PageTextLib;
        private static CUITextConfig s_Instance;
        public static CUITextConfig GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CUITextConfig();
            }
            return s_Instance;
        }
        private CUITextConfig()
        {
            m_PageTextLib = new Dictionary<string, UIPageText>();
            // Makes sure the label style manager exists. On its first creation, its style config
            // task is pushed before this page-text task.
            CLabelStyleManager.GetInstance();
            base.PushTask("text/textUI", 0);
        }
        /// <summary>
        /// A unit whose path finds no transform, or finds one without a UILabel, is skipped
        /// silently. For each label the style is applied before the text is assigned.
        /// </summary>
        public void InitPageTextByPath(string page_path, UnityEngine.GameObject goInstance)
        {
            UIPageText pageText = GetPageText(page_path);
            if (pageText == null)
            {
                return;
            }
            int unitCount = pageText.GetTextUnitCount();
            for (int i = 0; i < unitCount; i++)
            {
                UITextUnit textUnit = pageText.GetTextUnitByIndex(i);
                UnityEngine.Transform hierarchyTrans = goInstance.transform.Find(textUnit.HierarchyPath);
                UILabel tmpLabel = (null != hierarchyTrans) ? hierarchyTrans.GetComponent<UILabel>() : null;
                if (null == tmpLabel)
                {
                    continue;
                }
                CLabelStyleManager.GetInstance().ApplyStyle(tmpLabel, textUnit.FormatID);
                tmpLabel.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetTextFromLocal(textUnit.Text);
            }
        }
        public UIPageText GetPageText(string page_path)
        {
            // Example: 'UI\\Login\\Main' becomes 'ui/login/main', matching the key OnLoad stored
            // for that page. A null or empty path returns null.
            page_path = FormatResPath(page_path);
            if (string.IsNullOrEmpty(page_path))
            {
                return null;
            }
            UIPageText tmpPageText = null;
            m_PageTextLib.TryGetValue(page_path, out tmpPageText);
            return tmpPageText;
        }
        public override void Clear()
        {
            if (m_PageTextLib != null)
            {
                m_PageTextLib.Clear();
            }
        }
        protected override bool OnLoad(string loadedObj, int userData)
        {
            // Exceptions are written to the log file and OnLoad still returns true. It returns
            // false only when the document has no root child list.
            try
            {
                DMXmlDocument xmlDoc = DMXmlDocument.LoadXml(loadedObj);
                loadedObj = null;
                DMXmlNode root = (xmlDoc != null) ? xmlDoc.FirstChild : null;
                DMXmlNodeList nodeList = (root != null) ? root.ChildNodes : null;
                if (nodeList == null)
                {
                    return false;
                }
                int nodeCount = nodeList.Count;
                for (int i = 0; i < nodeCount; i++)
                {
                    DMXmlNode tmpNode = nodeList.Item(i);
                    DMXmlNodeList pageNodes = tmpNode.ChildNodes;
                    UIPageText tmpPageText = new UIPageText();
                    tmpPageText.GUID = tmpNode.GetAttribute("guid");
                    string srcPath = tmpNode.GetAttribute("path");
                    tmpPageText.Path = FormatResPath(srcPath);
                    int unitCount = pageNodes.Count;
                    for (int j = 0; j < unitCount; ++j)
                    {
                        DMXmlNode unitNode = pageNodes.Item(j);
                        if (unitNode != null)
                        {
                            UITextUnit curUnit = new UITextUnit();
                            curUnit.HierarchyPath = unitNode.GetAttribute("path");
                            curUnit.Text = unitNode.GetAttribute("text");
                            curUnit.FormatID = unitNode.GetAttribute("labelStyleID");
                            tmpPageText.ItemList.Add(curUnit);
                        }
                    }
                    // A repeated page path replaces the earlier page.
                    m_PageTextLib[tmpPageText.Path] = tmpPageText;
                }
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.ToString());
            }
            return true;
        }
        /// <summary>
        /// Only backslashes and letter case are normalised; surrounding spaces and a leading slash
        /// are kept.
        /// </summary>
        private string FormatResPath(string rowPath)
        {
            if (string.IsNullOrEmpty(rowPath))
            {
                return rowPath;
            }
            return rowPath.Replace('\\', '/').ToLower();
        }
    }
}
