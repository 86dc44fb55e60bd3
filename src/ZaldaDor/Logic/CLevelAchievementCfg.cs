/*
 * Maps player levels to achievement ids loaded from text/levelAchievementCfg and reports level
 * changes to an external plugin. OnLevelChanged first submits the level through OnLevelSend, then
 * unlocks each achievement whose level lies above Currentlevel and at or below the new level.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Logic;
using UnityEngine;


namespace ZaldaDor.Logic
{
    class CLevelAchievementCfg : ITextBase
    {
        private Dictionary<int, string> m_AllLevelAchievement;
        int Currentlevel;

        private static CLevelAchievementCfg s_Instance;


        public static CLevelAchievementCfg GetInstance()
        {
            if( s_Instance != null )
            {
                return s_Instance;
            }

            s_Instance = new CLevelAchievementCfg();
            return s_Instance;
        }


        /// <summary>
        /// Does nothing, so loaded entries survive this clear; ClearDic is what empties the map.
        /// </summary>
        public override void Clear()
        {
        }

        protected override bool OnLoad(string loadedObj, int unUsed)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(loadedObj);

                // FirstChild must be the root element; a leading declaration or comment node makes
                // root null, and the exception from the next line is caught and logged, and the
                // method returns false.
                XmlElement root = doc != null ? doc.FirstChild as XmlElement : null;

                XmlElement rootElement = root.SelectSingleNode("Andriod") as XmlElement;
                if (rootElement == null)
                {
                    return false;
                }

                XmlNodeList xmlNodeList = rootElement.ChildNodes;
                if (xmlNodeList == null)
                {
                    return false;
                }

                // The old map is emptied only once the Andriod node is found, so a file without it
                // leaves earlier entries in place.
                m_AllLevelAchievement.Clear();
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    XmlElement element = xmlNodeList.Item(i) as XmlElement;

                    // A missing level is stored under -1; a repeated level keeps the last
                    // achievement id read.
                    int ID = CMiscHelp.GetXmlElemInt(element, "level", -1);

                    string strCondition = CMiscHelp.GetXmlElemString(element, "AchievementID", "");

                    m_AllLevelAchievement[ID] = strCondition;

                }


                return true;

            }
            catch
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load CLevelAchievementCfg File!");

            }
            finally
            {
                loadedObj = null;
            }

            return false;
        }


        public void OnLevelChanged( int _currentLevel )
        {
            OnLevelSend(_currentLevel);
            foreach ( var item1 in m_AllLevelAchievement.Keys )
            {
                // With Currentlevel at its initial -1, a new level of 10 unlocks every entry keyed
                // 0 through 10; an entry keyed -1 never qualifies.
                if (item1 <= _currentLevel && item1 > Currentlevel)
                {
                    CBelterioApiPlugin.GetInstance().UnlockAchievement(m_AllLevelAchievement[item1]);
                }
            }
        }


      //玩家提交自己等级
        public void OnLevelSend(int _currentLevel)
        {
            // The string stored under key 200000 is passed as the second argument of the
            // leaderboard submission; without that key nothing is sent.
            if (m_AllLevelAchievement.ContainsKey(200000))
            {
                CBelterioApiPlugin.GetInstance().SubmitLeaderBoardlevel(_currentLevel.ToString(), m_AllLevelAchievement[200000]);
            }
            
        }


        public void ClearDic()
        {
            m_AllLevelAchievement.Clear();
        }


        private CLevelAchievementCfg()
        {
            Currentlevel = -1;
            m_AllLevelAchievement = new Dictionary<int, string>();

            PushTask("text/levelAchievementCfg", 0);
        }
    }
}
