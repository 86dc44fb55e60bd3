/*
 * Loads name/value pairs from the text resource "text/danceRoleAction" into a dictionary and
 * answers typed queries on them. The constructor queues the load through PushTask, and OnLoad
 * fills the dictionary from the loaded text; before OnLoad has run, every query sees an empty
 * dictionary. GetChangeTime gives the interval IdleActionManager uses for idle animations.
 * GetActionNum and GetActionName pick a random action name from keys prefixed boyAction or
 * girlAction.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    public class RoleActionConfig : ITextBase
    {
        private static RoleActionConfig s_instance;

        private Dictionary<string, string> m_configList = new Dictionary<string, string>();
        public static RoleActionConfig GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new RoleActionConfig();
            }
            return s_instance;
        }
        private RoleActionConfig()
        {
            PushTask("text/danceRoleAction", 0);
        }

        public override void Clear()
        {
            m_configList.Clear();
        }

        /// <summary>
        /// Entries are read two levels below the root: each child of the root is walked, and each
        /// of its children supplies name and value attributes, with a missing attribute read as an
        /// empty string. A duplicate name or a non-element child throws; the exception is logged,
        /// entries read so far stay, the rest are skipped, and true is still returned.
        /// </summary>
        protected override bool OnLoad(string loadedObj, int UnUsed)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(loadedObj);

                XmlElement rootElem = document.DocumentElement;

                XmlNodeList xmlNodeList = rootElem.ChildNodes;
                if (null == xmlNodeList)
                {
                    return false;
                }
                int count = xmlNodeList.Count;
                for (int i = 0; i < count;i++ )
                {
                    XmlNode node = xmlNodeList[i];
                    foreach (XmlElement itemElem in node)
                    {
                        m_configList.Add(itemElem.GetAttribute("name").ToString(), itemElem.GetAttribute("value").ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                IHelp.GetLogManager().LogFile(ex.ToString());
                return true;
            }
            return true;
        }
		/// <summary>
		/// Parsed with the invariant culture, so "1.5" means 1.5 under any locale; a missing or
		/// empty entry gives 0.
		/// </summary>
		public float GetChangeTime()
		{
            string value = "";
            m_configList.TryGetValue("changeTime", out value);
            float time = 0.0f;
            if (!string.IsNullOrEmpty(value))
            {
                time = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }
			return time;
		}

        /// <summary>
        /// Random.Range(1, n + 1) on ints returns 1 to n, so with actionNum 3 and isBoy true the
        /// result is one of boyAction1 to boyAction3. A count of 0 returns an empty string, and a
        /// key absent from the dictionary throws KeyNotFoundException.
        /// </summary>
        public string GetActionName(bool isBoy)
        {
            int actionNum = GetActionNum();
            int random = UnityEngine.Random.Range(1, actionNum + 1);
            if (actionNum != 0 && random<actionNum+1)
            {
                if (isBoy)
                {
                    return m_configList["boyAction" + random];
                }
                else
                {
                    return m_configList["girlAction" + random];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Parsed with the current culture; a missing or empty entry gives 0, and a non-numeric one
        /// throws FormatException.
        /// </summary>
        public int GetActionNum()
        {
            string value = "";
            m_configList.TryGetValue("actionNum", out value);
            int actionNum = 0;
            if (!string.IsNullOrEmpty(value))
            {
                actionNum = int.Parse(value);
            }
            return actionNum;
        }
    }
}
