using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    /// <summary>
    /// The tips a loading screen shows, read from text/loadingTips: one child element with a
    /// "text" attribute per tip.
    /// </summary>
    public class CLoadingTipsHelp : ITextBase
    {
        static CLoadingTipsHelp s_Instance = null;
        List<string> m_Tips = new List<string>();

        public static CLoadingTipsHelp GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CLoadingTipsHelp();
            }
            return s_Instance;
        }

        // A random tip, or an empty text while none is loaded
        public string GetTip()
        {
            return 0 == m_Tips.Count ? "" : m_Tips[Random.Range(0, m_Tips.Count)];
        }

        public override void Clear()
        {
            m_Tips.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement elem = node as XmlElement;
                if (null != elem)
                {
                    m_Tips.Add(elem.GetAttribute("text"));
                }
            }
            return true;
        }

        CLoadingTipsHelp()
        {
            PushTask("text/loadingTips");
        }
    }
}
