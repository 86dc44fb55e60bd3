/*
 * Loads the personal prop looks into three id-keyed tables and makes sure each loaded id has a
 * personal equip slot. It then serves lookups and places the matching effect objects in the scene.
 * The private constructor queues the config load; OnLoad fills the tables and adds any missing
 * slot to CPropEquipManager's list; Clear empties the tables but leaves those slots.
 * SetUserHeadBoxEffect finds its earlier effect by a fixed child name, so each parent holds at
 * most one.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Looks of the personal props (head boxes, chat bubbles, room entry animations) from
    /// "text/personaliseCfg"; each prop also gets a personal slot in CPropEquipManager.
    /// </summary>
    public class PersonaliseConfig : ITextBase
    {
        public class HeadBoxInfo
        {
            public string headBoxName = "";
            public string headBoxEffect = "";
        }

        /// <summary>
        /// Child name that marks the placed head box effect, so the next call can find and remove
        /// it.
        /// </summary>
        private const string EFFECT_NAME = "HeadBoxEffect";
        private Dictionary<int, HeadBoxInfo> m_headBoxes = new Dictionary<int, HeadBoxInfo>();
        private Dictionary<int, string> m_chatBubbles = new Dictionary<int, string>();
        private Dictionary<int, string> m_enterRoomAnims = new Dictionary<int, string>();
        private static PersonaliseConfig s_Instance;
        // The waiting room's main UI collider.
        public BoxCollider ColliderUnderControl;

        public static PersonaliseConfig GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new PersonaliseConfig();
            }
            return s_Instance;
        }

        private PersonaliseConfig()
        {
            PushTask("text/personaliseCfg");
        }

        /// <summary>
        /// An unknown id gives an empty head box.
        /// </summary>
        public HeadBoxInfo GetUserHeadBoxInfoByID(int id)
        {
            HeadBoxInfo info;
            // A known id returns the stored object, so changing it changes the table; an unknown
            // id gets a fresh empty one on each call.
            return m_headBoxes.TryGetValue(id, out info) ? info : new HeadBoxInfo();
        }

        public string GetChatBubbleSpriteNameByID(int id)
        {
            string name;
            // An unknown id gives the empty sprite name.
            return m_chatBubbles.TryGetValue(id, out name) ? name : "";
        }

        /// <summary>
        /// Puts the head box's effect under parent at the given place and scale; an empty effect
        /// takes the old one away.
        /// </summary>
        public void SetUserHeadBoxEffect(Transform parent, string effect, Vector3 position, Vector3 scale)
        {
            Transform old = parent.Find(EFFECT_NAME);
            if (old != null)
            {
                // Found by EFFECT_NAME, so only the first child with that name is removed.
                Object.Destroy(old.gameObject);
            }
            if (string.IsNullOrEmpty(effect))
            {
                return;
            }
            // A failed instantiation leaves the parent with no effect, because the old one has
            // already been removed.
            GameObject effectObj = CMiscHelp.Instantiate(effect) as GameObject;
            if (effectObj != null)
            {
                effectObj.name = EFFECT_NAME;
                effectObj.transform.parent = parent;
                effectObj.transform.localPosition = position;
                effectObj.transform.localScale = scale;
            }
        }

        /// <summary>
        /// Plays the room entry animation of the prop on the role.
        /// </summary>
        public void PlayEnterRoomAnim(ISceneBaseObj role, int configID)
        {
            string anim;
            // Nothing plays for a null role or for an id with no entry; an entry with an empty
            // anim name still reaches Instantiate.
            if (role == null || !m_enterRoomAnims.TryGetValue(configID, out anim))
            {
                return;
            }
            GameObject animObj = CMiscHelp.Instantiate(anim) as GameObject;
            if (animObj != null)
            {
                animObj.transform.parent = role.GetTransform();
                // Only the local position is set, to the role's origin.
                animObj.transform.localPosition = Vector3.zero;
            }
        }

        public override void Clear()
        {
            m_headBoxes.Clear();
            m_chatBubbles.Clear();
            m_enterRoomAnims.Clear();
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            // The shared slot table of CPropEquipManager, changed in place.
            Dictionary<int, CPropEquipManager.EquipPropInfo> slots = CPropEquipManager.GetInstance().PersonalEquipPropList;
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                // A row with no id is filed under -1.
                int id = CMiscHelp.GetXmlElemInt(element, "id", -1);
                switch (element.Name)
                {
                    case "headBox":
                        HeadBoxInfo info = new HeadBoxInfo();
                        info.headBoxName = CMiscHelp.GetXmlElemString(element, "name", "");
                        info.headBoxEffect = CMiscHelp.GetXmlElemString(element, "effect", "");
                        // A repeated id of the same kind keeps the last row.
                        m_headBoxes[id] = info;
                        break;
                    case "chatBubble":
                        m_chatBubbles[id] = CMiscHelp.GetXmlElemString(element, "sprite", "");
                        break;
                    case "enterRoomAnim":
                        m_enterRoomAnims[id] = CMiscHelp.GetXmlElemString(element, "anim", "");
                        break;
                }
                // Every element row, whatever its name, gets a slot if its id has none. An
                // existing slot is kept, and head box, bubble and anim rows that share an id share
                // one slot.
                if (!slots.ContainsKey(id))
                {
                    slots[id] = new CPropEquipManager.EquipPropInfo(id);
                }
            }
            return true;
        }
    }
}
