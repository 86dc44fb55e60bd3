using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework.Localization;

namespace ZaldaDor.Framework
{
    /// <summary>
    /// Config read from a text file of the current language: each pushed file is loaded through
    /// the resource manager and handed to OnLoad; a language change clears and loads them again.
    /// </summary>
    public abstract class ITextBase
    {
        List<KeyValuePair<string, int>> m_Tasks = new List<KeyValuePair<string, int>>();

        protected ITextBase()
        {
            CLocalizationManager.AddWatcher(OnLanguageChanged);
        }

        public abstract void Clear();

        public void PushTask(string textPath)
        {
            PushTask(textPath, 0);
        }

        public void PushTask(string textPath, int userData)
        {
            m_Tasks.Add(new KeyValuePair<string, int>(textPath, userData));
            LoadTask(textPath, userData);
        }

        // The text as a whole; by default it is parsed as XML for the other form.
        protected virtual bool OnLoad(string text, int userData)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            return OnLoad(doc.DocumentElement, userData);
        }

        protected virtual bool OnLoad(XmlElement rootNode, int userData)
        {
            return false;
        }

        void LoadTask(string textPath, int userData)
        {
            string path = CLocalizationManager.GetLocalizePath(textPath);
            TextAsset asset = IHelp.GetResManager().CreateResource(path, false) as TextAsset;
            if (null != asset)
            {
                OnLoad(asset.text, userData);
                IHelp.GetResManager().ClearCache(path);
            }
        }

        void OnLanguageChanged(IEventBase evt)
        {
            Clear();
            foreach (KeyValuePair<string, int> task in m_Tasks)
            {
                LoadTask(task.Key, task.Value);
            }
        }
    }
}
