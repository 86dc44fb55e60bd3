/*
 * Maps each pet action type and action id to an animation resource name and reads the map through
 * a singleton. OnLoad builds the map from the pet action library that the private constructor
 * queues. A lookup falls through to the empty result when either level of the nested dictionary is
 * missing.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Animation resources of the pets' actions by type and action id, from "text/Pet/petActionLib".
    /// </summary>
    public class CPetActionLib : ITextBase
    {
        private Dictionary<PetActionType, Dictionary<int, string>> m_ActionRes = new Dictionary<PetActionType, Dictionary<int, string>>();
        private static CPetActionLib s_Instance;

        public static CPetActionLib GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CPetActionLib();
            }
            return s_Instance;
        }

        private CPetActionLib()
        {
            PushTask("text/Pet/petActionLib");
        }

        /// <summary>
        /// An action the library does not hold gives "".
        /// </summary>
        public string GetActionRes(PetActionType type, int actionID)
        {
            Dictionary<int, string> lib;
            string res;
            // The && stops at an unknown type, so the inner lookup is never made on a null
            // dictionary.
            if (m_ActionRes.TryGetValue(type, out lib) && lib.TryGetValue(actionID, out res))
            {
                return res;
            }
            return "";
        }

        public override void Clear()
        {
            m_ActionRes.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                PetActionType type = (PetActionType)CMiscHelp.GetXmlElemInt(element, "type", (int)PetActionType.MAX);
                Dictionary<int, string> lib;
                if (!m_ActionRes.TryGetValue(type, out lib))
                {
                    // The inner dictionary for a type is created on that type's first element and
                    // reused for every later element of the same type.
                    m_ActionRes[type] = lib = new Dictionary<int, string>();
                }
                // A repeated type and id pair overwrites the earlier one, so the last res listed
                // wins.
                lib[CMiscHelp.GetXmlElemInt(element, "id", -1)] = CMiscHelp.GetXmlElemString(element, "res", "");
            }
            return true;
        }
    }
}
