/*
 * Loads exit-game notice rows from "text/ExitGameCfg" into a list through the ITextBase task
 * queue, and serves them by activity id or as the whole list. A single instance is created lazily,
 * and its constructor queues the load.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class ExitGameNoticeData
    {
        public int activityID;
        public string btnName;
        public string desc;
        public string iconName;
        public int pageID;
        public int m_signMainType = 0; // 行为统计的主标签
        public int m_signSubType = 0; //  行为统计的子标签
    }
    public class ExitGameNoticeConfig : ITextBase
    {
        List<ExitGameNoticeData> m_ExitGameList;
        private static ExitGameNoticeConfig m_instance = null;
        public static ExitGameNoticeConfig GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new ExitGameNoticeConfig();
            }
            return m_instance;
        }
        public ExitGameNoticeConfig()
        {
            m_ExitGameList = new List<ExitGameNoticeData>();
            // The list is filled only when the base class calls OnLoad, so it stays empty until
            // then.
            this.PushTask("text/ExitGameCfg");  
        }
        
        public override void Clear()
        {
        }
        /// <summary>
        /// Each element child becomes one row with defaults (activityID 0, pageID -1, statistics
        /// tags 0), and non-element nodes are skipped; every path returns false.
        /// </summary>
        protected override bool OnLoad(XmlElement rootNode, int userData)
        {

            if (null == rootNode)
                return false;

            try
            {
                XmlNodeList rootList = rootNode.ChildNodes;
                if (null == rootList)
                    return false;

                for (int i = 0; i < rootList.Count; ++i)
                {
                    XmlElement temp = rootList[i] as XmlElement;
                    if (null != temp)
                    {
                        ExitGameNoticeData item = new ExitGameNoticeData();
                        item.activityID = CMiscHelp.GetXmlElemInt(temp, "activityID", 0);
                        item.btnName = CMiscHelp.GetXmlElemString(temp, "btnName", "");
                        item.desc = CMiscHelp.GetXmlElemString(temp, "desc", "");
                        item.iconName = CMiscHelp.GetXmlElemString(temp, "iconName", "");
                        item.pageID = CMiscHelp.GetXmlElemInt(temp, "pageID", -1);
                        // 统计新加
                        item.m_signMainType = CMiscHelp.GetXmlElemInt(temp, "mainType", 0); // 行为统计的主标签
                        item.m_signSubType = CMiscHelp.GetXmlElemInt(temp, "subType", 0); //  行为统计的子标签
      
                        m_ExitGameList.Add(item);
                    }
                }
            }
            catch
            {
                // Rows parsed before the failure stay in the list.
                IHelp.GetLogManager().LogFile("text/ExitGameCfg don't Exit!!!");
            }

            return false;
        }
        /// <summary>
        /// Linear search returning the first row with that activity id, or null.
        /// </summary>
        public ExitGameNoticeData GetExitGameData(int nActivityID)
        {
            for (int i = 0; i < m_ExitGameList.Count; ++i)
            {
                if (m_ExitGameList[i].activityID == nActivityID)
                {
                    return m_ExitGameList[i];
                }
            }
            return null;
        }
        public List<ExitGameNoticeData> GetExitGameList()
        {
            // Returns the list itself, so changes made by the caller alter the stored rows.
            return m_ExitGameList;
        }
    }
}
