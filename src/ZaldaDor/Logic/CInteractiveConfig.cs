/*
 * Reads each child element of the interactive config into an ActionInfo, keeping file order, and
 * answers lookups by action id or by membership level. A singleton queues the load on first use.
 * The level-based methods filter the whole list on every call, so GetActionCout and GetActionData
 * must be given the same level for an index taken from the count to be valid.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    // One interaction two players can do together
    public class ActionInfo
    {
        public int actionId;
        public string actionName;
        public string iconName;
        public int unlockType;
        public enumMemberLevel memberLevel;
    }

    /// <summary>
    /// The interactions from text/interactiveCfg, in file order, and the membership each needs.
    /// </summary>
    public class CInteractiveConfig : ITextBase
    {
        private static CInteractiveConfig s_Instance;
        private List<ActionInfo> m_Actions = new List<ActionInfo>();

        public static CInteractiveConfig GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CInteractiveConfig();
                s_Instance.PushTask("text/interactiveCfg", 0);
            }
            return s_Instance;
        }

        public override void Clear()
        {
            m_Actions.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement elem = node as XmlElement;
                if (elem != null)
                {
                    // The name attribute is a text key that is turned into display text once,
                    // here, so the stored name is in whatever language CTextHelp held when the
                    // file loaded.
                    m_Actions.Add(new ActionInfo
                    {
                        actionId = CMiscHelp.GetXmlElemInt(elem, "id", 0),
                        actionName = CTextHelp.GetInstance().GetText(CMiscHelp.GetXmlElemString(elem, "name", "")),
                        iconName = CMiscHelp.GetXmlElemString(elem, "icon", ""),
                        unlockType = CMiscHelp.GetXmlElemInt(elem, "unlock", 0),
                        memberLevel = (enumMemberLevel)CMiscHelp.GetXmlElemInt(elem, "level", 0),
                    });
                }
            }
            return true;
        }

        public List<int> GetActionList()
        {
            return m_Actions.ConvertAll(a => a.actionId);
        }

        // Membership an action needs; an unknown action needs none
        public enumMemberLevel GetActionLevel(int actionId)
        {
            // Find returns the first match, so if an id appears twice the earlier entry's level
            // applies.
            ActionInfo action = m_Actions.Find(a => a.actionId == actionId);
            return action != null ? action.memberLevel : enumMemberLevel.None;
        }

        public int GetActionCout(enumMemberLevel level)
        {
            return m_Actions.FindAll(a => a.memberLevel == level).Count;
        }

        public ActionInfo GetActionData(enumMemberLevel level, int index)
        {
            List<ActionInfo> actions = m_Actions.FindAll(a => a.memberLevel == level);
            // The index counts only actions of the given level: with levels None, Vip, None in the
            // file, GetActionData(None, 1) gives the third action, and an index out of range gives
            // null.
            return (index >= 0 && index < actions.Count) ? actions[index] : null;
        }
    }
}
