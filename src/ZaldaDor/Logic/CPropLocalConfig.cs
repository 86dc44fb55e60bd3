/*
 * Holds the static property table for props, keyed by config id and parsed from the text/propsAll
 * asset that the constructor queues through PushTask. GetProperty returns null for any id not yet
 * in the table, including every id while the table is still empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ZaldaDor.Framework.XML;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    public class CPropLocalConfig : ITextBase
    {
        private Dictionary<int, CDataProperty> m_configList;
        private static CPropLocalConfig s_instance;
        public static CPropLocalConfig GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CPropLocalConfig();
            }
            return s_instance;
        }

        public CDataProperty GetProperty(int configId)
        {
            CDataProperty result = null;
            if( m_configList.TryGetValue(configId, out result) )
            {
                return result;
            }
            return null;
        }

        private CPropLocalConfig()
        {
            m_configList = new Dictionary<int, CDataProperty>();
            PushTask("text/propsAll", 0);
        }
        public override void Clear()
        {
            if (m_configList != null)
                m_configList.Clear();
        }
        /// <summary>
        /// Each child of the first node becomes one entry keyed by its ID value, or 0 when ID is
        /// missing; a repeated ID overwrites the earlier entry. Exceptions are logged and the
        /// entries parsed before them stay, yet the method still returns true; only a null child
        /// list gives false.
        /// </summary>
        protected override bool OnLoad(string loadedObj, int UnUsed)
        {
            try
            {
                DMXmlDocument doc = DMXmlDocument.LoadXml(loadedObj) ;
                DMXmlNode root = doc != null ? doc.FirstChild : null;
                DMXmlNodeList nl = root.ChildNodes;
                if (nl == null)
                {
                    return false;
                }
                for (int i = 0; i < nl.Count; i++)
                {
                    DMXmlNode node = nl[i];
                    int configId = CMiscHelp.GetXmlElemInt(node, "ID", 0);
                    CDataProperty data = new CDataProperty();
                    data.DeserialFromXml(node);
                    m_configList[configId] = data;
                }
            }
            catch(Exception ex)
            {
                IHelp.GetLogManager().LogFile(ex.ToString());
            }
            return true;
        }

        static CPropLocalConfig()
        {

        }

    }
}
