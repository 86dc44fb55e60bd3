/*
 * Holds, per pet star, which qualities exist and the rights string of each. The private
 * constructor queues the asset load, OnLoad parses the XML rows into a star-to-quality-to-rights
 * table, and the query methods only read that table, so until OnLoad has run they give 0 or the
 * empty string. Clear empties the table for a reload.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Qualities each pet star reaches and the rights ("id,id") a quality unlocks, loaded from a
    /// text asset: rows of star, quality and rights.
    /// </summary>
    public class CPetStarQualityLevelCfg : ITextBase
    {
        /// <summary>
        /// Star to (quality to rights string); a repeated star and quality pair keeps the last
        /// row's rights.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> m_Rights = new Dictionary<int, Dictionary<int, string>>();
        static private CPetStarQualityLevelCfg m_Instance = null;

        public static CPetStarQualityLevelCfg GetInstance()
        {
            if (m_Instance == null)
                m_Instance = new CPetStarQualityLevelCfg();
            return m_Instance;
        }

        private CPetStarQualityLevelCfg()
        {
            PushTask("text/Pet/PetStarQualityLevelCfg", 0);
        }

        public override void Clear()
        {
            m_Rights.Clear();
        }

        protected override bool OnLoad(string texAsset, int userData)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The raw asset text is parsed here; LoadXml throws on malformed XML rather than
            // returning false.
            xmlDoc.LoadXml(texAsset);
            XmlElement root = xmlDoc.DocumentElement;
            if (root == null)
            {
                return false;
            }
            // Emptied before filling, so a second load replaces the table instead of merging into
            // it.
            m_Rights.Clear();
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement ele = node as XmlElement;
                if (ele == null)
                {
                    continue;
                }
                // A row without star falls under star 0, and one without quality falls under
                // quality 0.
                int star = CMiscHelp.GetXmlElemInt(ele, "star", 0);
                if (!m_Rights.ContainsKey(star))
                {
                    m_Rights[star] = new Dictionary<int, string>();
                }
                m_Rights[star][CMiscHelp.GetXmlElemInt(ele, "quality", 0)] = ele.GetAttribute("right");
            }
            return true;
        }

        public int GetMaxQualityByStar(int star)
        {
            // Starts at 0, so an unknown star, or one with only qualities at or below 0, gives 0;
            // a star with qualities 1, 2 and 4 gives 4.
            int max = 0;
            if (m_Rights.ContainsKey(star))
            {
                foreach (int quality in m_Rights[star].Keys)
                {
                    if (quality > max)
                        max = quality;
                }
            }
            return max;
        }

        public bool IsMaxQuality(int star, int quality)
        {
            // An unknown star has max 0, so any quality of 0 or more counts as max there.
            return quality >= GetMaxQualityByStar(star);
        }

        public string GetRight(int star, int quality)
        {
            string right;
            if (m_Rights.ContainsKey(star) && m_Rights[star].TryGetValue(quality, out right))
                return right;
            return "";
        }

        public string GetRightDesc(string rightID)
        {
            // One right id reads the text key "PetRight_" plus the id, so id 12 reads
            // "PetRight_12".
            return CTextHelp.GetInstance().GetText("PetRight_" + rightID);
        }
    }
}
