/*
 * Loads per-activity settings from the text/activityCfg resource into a dictionary keyed by
 * activity id and answers typed lookups against it with caller-supplied defaults. The lazily
 * created singleton queues the load in its constructor; until OnLoad has filled the dictionary, or
 * for an id without an entry, every getter returns its default and IsValid returns false.
 * GetTempleteType turns the templete_name setting into the template enum that the activity factory
 * falls back on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using UnityEngine;


namespace ZaldaDor.Logic
{
    class CActivityConfig : ITextBase
    {

        static CActivityConfig s_Instace;
        public static CActivityConfig GetInstance()
        {
            if( s_Instace == null )
            {
                s_Instace = new CActivityConfig();
            }
            return s_Instace;
        }


        Dictionary<int, CDataProperty> m_ActivityConfigLib;


        CActivityConfig()
        {
            m_ActivityConfigLib = new Dictionary<int, CDataProperty>();
            PushTask("text/activityCfg", 0);
        }


        public string GetString( int activityID, string configKey, string defaultValue = "" )
        {
            CDataProperty cfg = _GetConfigLib( activityID );
            if ( cfg == null ) return defaultValue;
            return cfg.GetWideStr( configKey, defaultValue );
        }

        public float GetFloat( int activityID, string configKey, float defaultValue )
        {
            CDataProperty cfg = _GetConfigLib( activityID );
            if ( cfg == null ) return defaultValue;
            return cfg.GetFloat( configKey, defaultValue );
        }

        public int GetInt( int activityID, string configKey, int defaultValue )
        {
            CDataProperty cfg = _GetConfigLib( activityID );
            if ( cfg == null ) return defaultValue;
            return cfg.GetInt( configKey, defaultValue );
        }

        public bool IsValid( int activityID )
        {
            return m_ActivityConfigLib.ContainsKey( activityID );
        }


        public enumActivityTempleteType GetTempleteType( int activityID )
        {
            // A missing activity or key yields the empty default, which matches no case and gives
            // Max.
            string templete = GetString( activityID, "templete_name", "" );
            switch ( templete )
            {
                case "SML":
                    return enumActivityTempleteType.SingleLevel;

                case "TML":
                    return enumActivityTempleteType.MultiLevel;

                case "APT":
                    return enumActivityTempleteType.AdvertiseModel;

                case "TMLF":
                    return enumActivityTempleteType.MultiLevelWithMoney;
            }

            return enumActivityTempleteType.Max;
        }


        /*重载函数*/
        public override void Clear()
        {
            // Empties the lookup so every getter falls back to its default until the next load.
            if ( m_ActivityConfigLib != null ) 
                m_ActivityConfigLib.Clear();
        }

        /*重载函数*/
        protected override bool OnLoad( string loadedObj, int userData )
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(loadedObj);

                XmlElement root = doc != null ? doc.DocumentElement : null;

                XmlNodeList allConfigs = root.ChildNodes;
                if (allConfigs == null)
                {
                    return false;
                }

                for (int i = 0; i < allConfigs.Count; i++)
                {
                    XmlElement node = allConfigs[i] as XmlElement;

                    // An element without an id is stored under 0; a later element with the same id
                    // overwrites the earlier one.
                    int activityID = CMiscHelp.GetXmlElemInt(node, "id", 0);

                    CDataProperty cfg = new CDataProperty();
                    cfg.DeserialFromXml(node);

                    m_ActivityConfigLib[ activityID ] = cfg;
                }
            }
            catch ( Exception e )
            {
                // Parse errors are logged, entries added before the failure stay in the
                // dictionary, and the method still returns true.
                IHelp.GetLogManager().LogFile(e.ToString());
            }

            return true;
        }


        CDataProperty _GetConfigLib( int activityID )
        {
            CDataProperty cfg = null;
            // TryGetValue leaves cfg null for an unknown id, which each getter turns into its
            // default.
            m_ActivityConfigLib.TryGetValue( activityID, out cfg );

            return cfg;
        }
    }
}
