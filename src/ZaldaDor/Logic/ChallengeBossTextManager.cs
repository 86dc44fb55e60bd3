/*
 * Loads guild boss names and descriptions from the text/challengeBoss XML resource into a table
 * keyed by guildPassID, and serves them by that ID to the guild challenge managers. The
 * constructor queues the load through PushTask, and OnLoad receives the loaded text as a string
 * and fills the table.
 */
using ZaldaDor.Framework;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework.Misc;
using System;

namespace ZaldaDor.Logic
{
    public class ChallengeBossTextManager : ITextBase
    {
        private Dictionary<int, ChallengeBossText> m_map;//key为公会boss的configID value为公会boss的信息

        private static ChallengeBossTextManager s_Instance;

        public static ChallengeBossTextManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }

            s_Instance = new ChallengeBossTextManager();

            return s_Instance;
        }

        private ChallengeBossTextManager()
        {
            m_map = new Dictionary<int, ChallengeBossText>();
            // Queued when the single instance is first created, so the table has entries only
            // after the load has run.
            PushTask("text/challengeBoss", 0);
        }

        public override void Clear()
        {
            if (null != m_map)
            {
                m_map.Clear();
            }
        }

        protected override bool OnLoad(string loadedObj, int UnUsed)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, the parser does not fetch external resources that the XML
                // refers to.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(loadedObj);
                XmlElement root = xmlDocument != null ? xmlDocument.FirstChild as XmlElement : null;
                XmlNodeList nodeList = root.ChildNodes;
                if (null == nodeList)
                {
                    return false;
                }
                // Each child of the first node becomes one entry with guildPassID (default 0),
                // bossName and bossIntroduction.
                for (int i = 0; i < nodeList.Count; ++i)
                {
                    XmlElement element = nodeList[i] as XmlElement;
                    ChallengeBossText bossText = new ChallengeBossText();
                    bossText.guildPassID = CMiscHelp.GetXmlElemInt(element, "guildPassID", 0);
                    bossText.bossName = CMiscHelp.GetXmlElemString(element, "bossName");
                    bossText.bossIntroduction = CMiscHelp.GetXmlElemString(element, "bossIntroduction");
                    // Add throws on a repeated guildPassID; the catch below logs it, the remaining
                    // elements are not read, and entries already added stay.
                    m_map.Add(bossText.guildPassID, bossText);
                }
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.ToString());
                UnityEngine.Debug.Log(e.ToString());
            }
            // Returns true whether or not parsing threw.
            return true;
        }

        public ChallengeBossText GetChallengeBossText(int guildPassID)
        {
            // Returns null for an unknown ID, and also before the table has loaded.
            if (null != m_map && m_map.ContainsKey(guildPassID))
            {
                return m_map[guildPassID];
            }
            return null;
        }

        public int ChallengeBossCount()
        {
            return this.m_map.Count;
        }


        public class ChallengeBossText
        {
            public int guildPassID;//与channelBoss的guildPassId对应
            public string bossName;
            public string bossIntroduction;
        }
    }
}
