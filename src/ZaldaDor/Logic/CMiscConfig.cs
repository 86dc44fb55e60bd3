/*
 * Gathers every key and value pair of the misc config into a dictionary of lists, so a key given
 * several times keeps all its values in file order. Typed reads use the first value, and a
 * singleton queues the load from its private constructor.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Named settings of the game (text/miscCfg: &lt;item key="..." value="..."/&gt;); a key may
    /// stand several times to make a group.
    /// </summary>
    public class CMiscConfig : ITextBase
    {
        static CMiscConfig s_Instance = null;
        Dictionary<string, List<string>> m_Values = new Dictionary<string, List<string>>();

        public static CMiscConfig GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CMiscConfig();
            }
            return s_Instance;
        }

        private CMiscConfig()
        {
            PushTask("text/miscCfg");
        }

        public override void Clear()
        {
            m_Values.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement item = node as XmlElement;
                if (null == item)
                {
                    continue;
                }
                string key = item.GetAttribute("key");
                if (!m_Values.ContainsKey(key))
                {
                    m_Values.Add(key, new List<string>());
                }
                // For an item with key a and value 1 followed by one with key a and value 2,
                // GetValue("a") gives "1" and GetGroupValue("a") gives both.
                m_Values[key].Add(item.GetAttribute("value"));
            }
            return true;
        }

        public bool Exist(string key)
        {
            return m_Values.ContainsKey(key);
        }

        public string GetValue(string key)
        {
            return GetValue(key, null);
        }

        public string GetValue(string key, string defaultVal)
        {
            List<string> vals = null;
            // A present key always has at least one value, because a list is only created just
            // before a value is added to it.
            return m_Values.TryGetValue(key, out vals) ? vals[0] : defaultVal;
        }

        public List<string> GetGroupValue(string key)
        {
            List<string> vals = null;
            m_Values.TryGetValue(key, out vals);
            // This returns the list held in the dictionary itself, or null for an unknown key.
            // Callers must check for null, and changing the list changes the loaded config.
            return vals;
        }

        public int GetInt(string key, int defaultVal)
        {
            // A missing key passes null to CMiscHelp.ToInt together with the caller's default, and
            // GetFloat reads the same way.
            return CMiscHelp.ToInt(GetValue(key), defaultVal);
        }

        public float GetFloat(string key, float defaultVal)
        {
            return CMiscHelp.ToFloat(GetValue(key), defaultVal);
        }
    }
}
