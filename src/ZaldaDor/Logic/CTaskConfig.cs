/*
 * Loads task description text from an XML resource and answers lookups by task ID through one
 * lazily created instance. OnLoad fills two tables: description ID to text, and task ID to
 * description ID. GetTaskDescription chains the two. Clear empties both tables but keeps them, so
 * a later load can refill them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
using UnityEngine;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 任务描述表（动态文本，不能使用文本常量表）
    /// </summary>
    public class CTaskConfig : ITextBase
    {
        //<key=ActID, value=DescID>
        Dictionary<int, int> m_TaskDescLib;

        //<key=数据ID, value=描述文本>
        Dictionary<int, string> m_DescTextLib;

        static CTaskConfig s_Instance;
        public static CTaskConfig GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CTaskConfig();
            }

            return s_Instance;
        }

        public string GetTaskDescription(int taskID)
        {
            if (!m_TaskDescLib.ContainsKey(taskID))
            {
                // A task with no mapping, or one mapped to an ID with no text, comes back as an
                // empty string.
                return "";
            }

            return GetDescriptonDirectly(m_TaskDescLib[taskID]);
        }

        public string GetDescriptonDirectly(int descID)
        {
            if (m_DescTextLib.ContainsKey(descID))
            {
                return m_DescTextLib[descID];
            }

            return "";
        }

        public override void Clear()
        {
            if (m_TaskDescLib != null)
                m_TaskDescLib.Clear();
            if (m_DescTextLib != null)
                m_DescTextLib.Clear();
        }

        protected override bool OnLoad(string loadedObj, int UnUsed)
        {
            try
            {
                XmlDocument XmlDoc = new XmlDocument();
                // A null resolver stops the parser from fetching external entities or DTDs.
                XmlDoc.XmlResolver = null;
                XmlDoc.LoadXml(loadedObj);
                XmlElement rootElement = XmlDoc?.DocumentElement;
                XmlNodeList firstLevelChildList = rootElement?.ChildNodes;
                if (firstLevelChildList == null)
                {
                    return false;
                }

                for (int i = 0; i < firstLevelChildList.Count; i++)
                {
                    // Top-level children named "description" hold the texts; every other top-level
                    // child is read as a task-to-description map.
                    if (firstLevelChildList[i].Name.CompareTo("description") == 0)//loaded description
                    {
                        XmlNodeList childNodeList = firstLevelChildList[i].ChildNodes;
                        for (int j = 0; j < childNodeList.Count; j++)
                        {
                            // Child nodes that are not elements, such as comments or text, give
                            // null here and are skipped.
                            XmlElement element = childNodeList.Item(j) as XmlElement;
                            if (element != null)
                            {
                                // A missing field defaults to ID 0 or empty text, and a repeated
                                // ID overwrites the earlier entry.
                                int descID = CMiscHelp.GetXmlElemInt(element, "descriptionID", 0);
                                string descText = CMiscHelp.GetXmlElemString(element, "text", "");
                                m_DescTextLib[descID] = descText;

                            }
                        }//for(int j)
                    }//if(descrioption)
                    else                //loaded Task map to descriotion directly
                    {
                        XmlNodeList childNodeList = firstLevelChildList[i].ChildNodes;
                        for (int j = 0; j < childNodeList.Count; j++)
                        {
                            XmlElement element = childNodeList.Item(j) as XmlElement;
                            if (element != null)
                            {
                                // The task ID comes from the Id field; if an ID repeats, the last
                                // mapping is kept.
                                int actID = CMiscHelp.GetXmlElemInt(element, "Id", 0);
                                int descID = CMiscHelp.GetXmlElemInt(element, "descriptionID", 0);
                                m_TaskDescLib[actID] = descID;
                            }

                        }//for(int j)
                    }//else(act)
                }//for(int i)

                return true;

            }
            catch (Exception ex)
            {
                // Any parse failure is logged and false is returned; entries read before the
                // failure stay in the tables.
                CLogHelp logHandler = IHelp.GetLogManager();
                logHandler.LogFile(ex.ToString());
            }

            return false;
        }

        CTaskConfig()
        {
            m_TaskDescLib = new Dictionary<int, int>();
            m_DescTextLib = new Dictionary<int, string>();
            // The resource path is passed to PushTask in the constructor, so it is registered as
            // soon as the instance exists.
            PushTask("text/taskCfg");
        }
    }//class CTaskConfig
}//namespace ZaldaDor.Logic
