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
        int m_nLoaded = 0;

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

        // True once every pushed file has been read.
        public bool IsReady()
        {
            return m_nLoaded == m_Tasks.Count;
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
            TextAsset asset = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().CreateResource(path, false) as TextAsset;
            if (null != asset)
            {
                ++m_nLoaded;
                OnLoad(asset.text, userData);
                ZaldaDor.Framework.Resource.IResourceManager.GetInstance().ClearCache(path);
            }
        }

        void OnLanguageChanged(IEventBase evt)
        {
            Clear();
            m_nLoaded = 0;
            foreach (KeyValuePair<string, int> task in m_Tasks)
            {
                LoadTask(task.Key, task.Value);
            }
        }
    }
}
