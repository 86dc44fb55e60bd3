/*
 * Holds per-model pet behaviour settings read from an XML text asset and answers lookups for
 * scale, title offset, walk speed, safe distance and action resource names. OnLoad walks the
 * root's child elements and splits each one's comma-separated model IDs. It feeds the same element
 * into an ActionConfigGroup for each ID, and each group sorts its child action units into lists
 * keyed by the action type derived from the action ID. Lookups by pet ID first map the pet to a
 * model through CPetManager, then read that model's group. When a unit is missing they fall back
 * to the group's common values, and when the group is missing to the Common defaults. The single
 * instance queues its asset on construction, and while the library is empty every lookup returns
 * these fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Lazily created singleton; m_ActionConfigLib, mapping model ID to its group, is the only
    /// state the lookups read.
    /// </summary>
    public class CPetActionConfig : ITextBase
    {
        #region class ActionConfigUnit
        // 某个动作对应的宠物行为描述
        public class ActionConfigUnit
        {
            public int actionID = -1;                         // 动作ID
            public float walkSpeed = Common.PET_DEFAULT_WALK_SPEED;    // 移动到目的地的速度(单位米/每秒)
            public float safeDistance = Common.PET_DEFAULT_SAFE_DISTANCE;    // 安全距离(当离玩家越来越近判定比较危险)
            /// <summary>
            /// The level window is half-open, [x, y); with its zero default CanDo rejects every
            /// level, so a unit only becomes usable once DeserialFromXml sets a range.
            /// </summary>
            public Vector2 unlockLevelRange = Vector2.zero;  // 解锁等级段

            public ActionConfigUnit()
            {

            }

            /// <summary>
            /// Passes when level lies in [x, y): for a range of (5, 10), levels 5 through 9 pass
            /// and 10 fails; the int level is compared against the float components.
            /// </summary>
            public bool CanDo(int level)
            {
                if (level < unlockLevelRange.x || level >= unlockLevelRange.y)
                    return false;

                return true;
            }

            /// <summary>
            /// Resets every field to the value its initializer gives.
            /// </summary>
            public void Clear()
            {
                actionID = -1;
                walkSpeed = Common.PET_DEFAULT_WALK_SPEED;
                safeDistance = Common.PET_DEFAULT_SAFE_DISTANCE;
                unlockLevelRange = Vector2.zero;
            }

            /// <summary>
            /// Fills the unit from the element's attributes through CMiscHelp, keeping the Common
            /// defaults where speed or distance are absent; it returns false only for a null
            /// element.
            /// </summary>
            public bool DeserialFromXml(XmlElement root)
            {
                if (root == null)
                    return false;

                actionID = CMiscHelp.GetXmlElemInt(root, "id", -1);
                unlockLevelRange = CMiscHelp.ParseVector2(CMiscHelp.GetXmlElemString(root, "", "-1,-1"));
                walkSpeed = CMiscHelp.GetXmlElemFloat(root, "walk_speed", Common.PET_DEFAULT_WALK_SPEED);
                safeDistance = CMiscHelp.GetXmlElemFloat(root, "safe_distance", Common.PET_DEFAULT_SAFE_DISTANCE);

                // A negative bound means open on that side: x becomes float.MinValue and y
                // float.MaxValue, so (-1, 20) lets any level below 20 pass and (-1, -1) lets every
                // level pass.
                if (unlockLevelRange.x < 0)
                    unlockLevelRange.x = float.MinValue;
                if (unlockLevelRange.y < 0)
                    unlockLevelRange.y = float.MaxValue;

                return true;
            }
        }
        #endregion

        #region class ActionConfigGroup
        // 某个模型对应的行为属性描述
        internal class ActionConfigGroup
        {
            public Vector3 showFactor = Vector3.one;                          // 缩放系数
            /// <summary>
            /// Same pair that GetTitleOffsetByModelID returns when a model has no group.
            /// </summary>
            public Vector2 titleOffset = new Vector2(-38f, 38f);
            public float commonWalkSpeed = Common.PET_DEFAULT_WALK_SPEED;    // 移动到目的地的速度(单位米/每秒)
            public float commonSafeDistance = Common.PET_DEFAULT_SAFE_DISTANCE;    // 安全距离(当离玩家越来越近判定比较危险)
            /// <summary>
            /// Action units filed under the type DeserialFromXml derives from each unit's actionID;
            /// several units may share one type, and GetConfigUnit(PetActionType) picks among them.
            /// </summary>
            public Dictionary<PetActionType, List<ActionConfigUnit>> configList = new Dictionary<PetActionType, List<ActionConfigUnit>>();

            public ActionConfigGroup()
            {

            }

            /// <summary>
            /// Walks each type's list and returns the first unit whose actionID matches, or null;
            /// since a unit's list is chosen from its own ID, a given ID can only sit in one list.
            /// </summary>
            public ActionConfigUnit GetConfigUnit(int actionID)
            {
                ActionConfigUnit retUnit = null;
                Dictionary<PetActionType, List<ActionConfigUnit>>.Enumerator pos = configList.GetEnumerator();
                while (pos.MoveNext())
                {
                    retUnit = GetConfigUnitFromList(pos.Current.Value, actionID);
                    if (retUnit != null)
                        break;
                }

                return retUnit;
            }

            /// <summary>
            /// Picks one unit of the type at random; Random.Range with int arguments excludes the
            /// upper bound, so with three units the index is 0, 1 or 2. Returns null when the type
            /// has no units.
            /// </summary>
            public ActionConfigUnit GetConfigUnit(PetActionType actionType)
            {
                List<ActionConfigUnit> faceAction = GetActionList(actionType);
                if (faceAction == null || faceAction.Count == 0)
                    return null;
                int index = UnityEngine.Random.Range(0, faceAction.Count);
                return faceAction[index];
            }

            /// <summary>
            /// Resets the scalars to their initializer values and empties configList; the unit
            /// objects themselves are not cleared.
            /// </summary>
            public void Clear()
            {
                showFactor = Vector3.one;
                titleOffset = new Vector2(-38f, 38f);
                commonWalkSpeed = Common.PET_DEFAULT_WALK_SPEED;
                commonSafeDistance = Common.PET_DEFAULT_SAFE_DISTANCE;
                configList.Clear();
            }

            /// <summary>
            /// Reads the group attributes and then treats every child element as one action unit.
            /// configList is not emptied first. If one model ID is listed in more than one group
            /// element, its group object is fed several elements: the scalar attributes end with
            /// the later element's values and the units accumulate.
            /// </summary>
            public bool DeserialFromXml(XmlElement root)
            {
                if (root == null)
                    return false;

                showFactor = CMiscHelp.ParseVector3(CMiscHelp.GetXmlElemString(root, "showFactor", "1,1,1"));
                titleOffset = CMiscHelp.ParseVector2(CMiscHelp.GetXmlElemString(root, "title_offset", "-38, 38"));
                commonWalkSpeed = CMiscHelp.GetXmlElemFloat(root, "common_walk_speed", Common.PET_DEFAULT_WALK_SPEED);
                commonSafeDistance = CMiscHelp.GetXmlElemFloat(root, "common_safe_distance", Common.PET_DEFAULT_SAFE_DISTANCE);

                XmlNodeList nodeList = root.ChildNodes;
                for (int i = 0, count = nodeList.Count; i < count; ++i)
                {
                    XmlElement actionIns = nodeList.Item(i) as XmlElement;
                    if (actionIns == null)
                        continue;

                    ActionConfigUnit unit = new ActionConfigUnit();
                    if (!unit.DeserialFromXml(actionIns))       // 将单条动作属性读出
                        continue;

                    // Units are filed under the type CMiscHelp.GetBitValue extracts from the
                    // action ID; any that yield PetActionType.MAX are dropped.
                    PetActionType actionType = (PetActionType)CMiscHelp.GetBitValue(unit.actionID, 1u, 6);     // 得到该动作的类型
                    if (PetActionType.MAX == actionType)
                        continue;

                    // A type's list is created on its first unit, so this path never stores an
                    // empty list.
                    List<ActionConfigUnit> actionList = GetActionList(actionType);
                    if (actionList == null)
                    {
                        actionList = new List<ActionConfigUnit>();
                        configList[actionType] = actionList;
                    }
                    actionList.Add(unit);
                }

                return true;
            }

            #region 辅助函数
            /// <summary>
            /// Returns null rather than an empty list when the type is absent; callers test for
            /// that.
            /// </summary>
            private List<ActionConfigUnit> GetActionList(PetActionType actionType)
            {
                List<ActionConfigUnit> faceAction = null;
                configList.TryGetValue(actionType, out faceAction);

                return faceAction;
            }

            private ActionConfigUnit GetConfigUnitFromList(List<ActionConfigUnit> unitList, int actionID)
            {
                if (unitList == null && unitList.Count == 0)
                    return null;

                return unitList.Find(curUnit =>
                    {
                        return curUnit.actionID == actionID;
                    });
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Keyed by model ID; several IDs listed on one XML element each get their own group object
        /// parsed from that element.
        /// </summary>
        private Dictionary<int, ActionConfigGroup> m_ActionConfigLib = new Dictionary<int, ActionConfigGroup>();
        static CPetActionConfig s_Instance;
        #region 接口函数
        /// <summary>
        /// The first call runs the private constructor, which queues the config asset.
        /// </summary>
        public static CPetActionConfig GetInstance()
        {
            if (s_Instance == null)
                s_Instance = new CPetActionConfig();

            return s_Instance;
        }

        // 得到缩放系数
        public Vector3 GetShowFactorByPetID(long petID)
        {
            // Pet-ID variants only translate the pet to its model through CPetManager and defer to
            // the model-ID variant.
            int modelID = CPetManager.GetInstance().GetModelIDByPetID(petID);
            return GetShowFactorByModelID(modelID);
        }

        // 得到标题偏移量
        public Vector2 GetTtileOffsetByPetID(long petID)
        {
            int modelID = CPetManager.GetInstance().GetModelIDByPetID(petID);
            return GetTitleOffsetByModelID(modelID);
        }

        // 得到移动速度
        public float GetWalkSpeedByPetID(long petID, int walkActionID)
        {
            int modelID = CPetManager.GetInstance().GetModelIDByPetID(petID);
            ActionConfigGroup group = null;
            // Three-level fallback: no group for the pet's model gives
            // Common.PET_DEFAULT_WALK_SPEED, a group without a unit for walkActionID gives its
            // commonWalkSpeed, and otherwise the unit's own walkSpeed is returned.
            if (!m_ActionConfigLib.TryGetValue(modelID, out group) || group == null)
                return Common.PET_DEFAULT_WALK_SPEED;
            ActionConfigUnit unit = group.GetConfigUnit(walkActionID);
            return unit == null ? group.commonWalkSpeed : unit.walkSpeed;
        }

        // 得到安全距离
        public float GetSafeDistanceByPetID(long petID, int walkActionID)
        {
            int modelID = CPetManager.GetInstance().GetModelIDByPetID(petID);
            ActionConfigGroup group = null;
            // Same fallback order as GetWalkSpeedByPetID, applied to the safe distance values.
            if (!m_ActionConfigLib.TryGetValue(modelID, out group) || group == null)
                return Common.PET_DEFAULT_SAFE_DISTANCE;
            ActionConfigUnit unit = group.GetConfigUnit(walkActionID);
            return unit == null ? group.commonSafeDistance : unit.safeDistance;
        }

        // 通过宠物id和动作id换动作资源名
        public string GetActionResByPetID(long petID, int actionID)
        {
            int modelID = CPetManager.GetInstance().GetModelIDByPetID(petID);
            return GetActionResByModelID(modelID, actionID);
        }

        // 通过宠物id和动作类型换动作资源名
        public string GetActionResByPetID(long petID, PetActionType actionType)
        {
            int modelID = CPetManager.GetInstance().GetModelIDByPetID(petID);
            return GetActionResByModelID(modelID, actionType);
        }

        // 通过宠物模型id获得缩放系数
        public Vector3 GetShowFactorByModelID(int modelID)
        {
            // Vector3.one comes back both when the model has no entry and when its entry is null.
            Vector3 retVec = Vector3.one;
            ActionConfigGroup group = null;
            if (!m_ActionConfigLib.TryGetValue(modelID, out group))
                return retVec;

            if (group != null)
                retVec = group.showFactor;

            return retVec;
        }

        // 通过宠物模型id获得称号偏移
        public Vector2 GetTitleOffsetByModelID(int modelID)
        {
            // Same pair as ActionConfigGroup's default titleOffset, used when no group is found.
            Vector2 retVec = new Vector2(-38f, 38f);
            ActionConfigGroup group = null;
            if (!m_ActionConfigLib.TryGetValue(modelID, out group))
                return retVec;

            if (group != null)
                retVec = group.titleOffset;

            return retVec;
        }

        // 通过宠物模型id获得移动速度
        public float GetWalkSpeedByModelID(int modelID)
        {
            float walkSpeed = Common.PET_DEFAULT_WALK_SPEED;
            ActionConfigGroup group = null;
            if (!m_ActionConfigLib.TryGetValue(modelID, out group))
                return walkSpeed;

            // Unlike the pet-ID variant, which looks up one walk action ID, this picks a random
            // WALK unit; if several WALK units have different speeds, repeated calls can return
            // different values.
            ActionConfigUnit unit = group.GetConfigUnit(PetActionType.WALK);

            if (unit == null)
            {
                if (group != null)
                    walkSpeed = group.commonWalkSpeed;
            }
            else
                walkSpeed = unit.walkSpeed;

            return walkSpeed;
        }

        // 通过宠物模型id获得安全距离
        public float GetSafeDistanceByModelID(int modelID)
        {
            float safeDistance = Common.PET_DEFAULT_SAFE_DISTANCE;
            ActionConfigGroup group = null;
            if (!m_ActionConfigLib.TryGetValue(modelID, out group))
                return safeDistance;

            // Same random WALK pick as GetWalkSpeedByModelID, so results can vary between calls
            // when several WALK units exist.
            ActionConfigUnit unit = group.GetConfigUnit(PetActionType.WALK);

            if (unit == null)
            {
                if (group != null)
                    safeDistance = group.commonSafeDistance;
            }
            else
                safeDistance = unit.safeDistance;

            return safeDistance;
        }

        // 通过模型id和动作id获得动作资源名
        public string GetActionResByModelID(int modelID, int actionID)
        {
            ActionConfigGroup group = null;
            if (!m_ActionConfigLib.TryGetValue(modelID, out group))
                return "";

            // The unit only gates the call: an empty string comes back when the model lacks this
            // action ID. Otherwise CPetActionLib resolves the name from the type derived from
            // actionID and the ID itself, not from any unit field.
            ActionConfigUnit unit = group == null ? null : group.GetConfigUnit(actionID);
            if (unit == null)
                return "";
            return CPetActionLib.GetInstance().GetActionRes((PetActionType)CMiscHelp.GetBitValue(actionID, 1u, 6), actionID);
        }

        // 通过模型id和动作类型获得动作资源名
        public string GetActionResByModelID(int modelID, PetActionType actionType)
        {
            ActionConfigGroup group = null;
            if (!m_ActionConfigLib.TryGetValue(modelID, out group))
                return "";

            // A random unit of the requested type is chosen, so the resource name can vary per
            // call when the model has several actions of that type; the result is an empty string
            // when none exist.
            ActionConfigUnit unit = group.GetConfigUnit(actionType);
            if (unit == null)
                return "";
            return CPetActionLib.GetInstance().GetActionRes(actionType, unit.actionID);
        }

        /// <summary>
        /// True for any model ID that appeared in the loaded asset, even if its group holds no
        /// actions.
        /// </summary>
        public bool IsValidModelID(int modelID)
        {
            return m_ActionConfigLib.ContainsKey(modelID);
        }
        #endregion

        #region Override Functions
        public override void Clear()
        {
            // Each group's data is cleared before the dictionary entries are dropped.
            Dictionary<int, ActionConfigGroup>.Enumerator pos = m_ActionConfigLib.GetEnumerator();
            while (pos.MoveNext())
            {
                pos.Current.Value.Clear();
            }
            m_ActionConfigLib.Clear();
        }

        protected override bool OnLoad(string texAsset, int userData)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(texAsset);
                // Only the document's first child is taken as the root; each of its element
                // children describes a set of models sharing one behaviour block.
                XmlNode rootNode = xmlDoc.FirstChild;
                if (rootNode == null || rootNode.ChildNodes == null)
                    return false;

                XmlNodeList modelGroupNodeList = rootNode.ChildNodes;
                for (int i = 0, count = modelGroupNodeList.Count; i < count; ++i)
                {
                    XmlElement modelGroupIns = modelGroupNodeList.Item(i) as XmlElement;
                    if (modelGroupIns == null || modelGroupIns.NodeType == XmlNodeType.Comment)
                        continue;

                    string modelGroupId = CMiscHelp.GetXmlElemString(modelGroupIns, "id", "");
                    if (string.IsNullOrEmpty(modelGroupId))
                        continue;

                    // The id attribute is a comma-separated model list; empty pieces, as in "3,,5"
                    // or after a trailing comma, are skipped, and each remaining model gets the
                    // same element parsed into its own group.
                    foreach (string i_ModelId in modelGroupId.Split(','))
                    {
                        if (string.IsNullOrEmpty(i_ModelId))
                            continue;

                        int modelID = 0;
                        CMiscHelp.ToInt(i_ModelId, ref modelID);

                        ActionConfigGroup group = null;
                        // Reuses the group when the model ID was seen before, so a later element
                        // adds its units to it (see ActionConfigGroup.DeserialFromXml).
                        if (m_ActionConfigLib.ContainsKey(modelID))
                        {
                            group = m_ActionConfigLib[modelID];
                        }
                        else
                        {
                            group = new ActionConfigGroup();
                            m_ActionConfigLib.Add(modelID, group);
                        }

                        group.DeserialFromXml(modelGroupIns);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Any parse error is logged to the Unity console and the log file and reported as
                // false; groups added before the error stay in the library.
                Debug.LogError(e.Message);
                IHelp.GetLogManager().LogFile(e.Message);
            }
            return false;
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Private so that GetInstance is the only way in; it queues the pet action config text
        /// through PushTask inherited from ITextBase.
        /// </summary>
        private CPetActionConfig()
        {
            PushTask("text/Pet/petActionCfg", 0);
        }
        #endregion
    }
}
