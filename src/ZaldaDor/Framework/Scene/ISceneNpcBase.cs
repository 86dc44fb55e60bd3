/*
 * Scene NPC base used by pets: it loads a net NPC model and trails a followed role each frame.
 * While following is enabled, OnUpdate runs the follow step. When the role is farther away than
 * the safe distance, the object gains the moving state, turns toward the role and steps along its
 * forward axis. When it comes close, it loses that state and switches to the stand clip. Net
 * property changes drive enabling: Hide switches it directly, and PetHost enables it only while
 * the host is neither interacting with an NPC nor busy. SubmitToScene caches the bones under Bip01
 * when the object first becomes valid, and OnPaint draws the name in a few levels.
 */
namespace ZaldaDor.Framework.Scene
{
    public class ISceneNpcBase : ISceneBaseObj
    {
        /// <summary>
        /// User ID of the role to follow; 0 turns the follow step off.
        /// </summary>
        protected long m_FollowTargetID;

        /// <summary>
        /// World units per second moved along forward while following.
        /// </summary>
        protected float m_FollowSpeed;

        /// <summary>
        /// Distance to the followed role beyond which the object starts moving.
        /// </summary>
        protected float m_SafeDistance;

        /// <summary>
        /// Backing field of IsEnableFollow; write it through the property so that disabling also
        /// clears the moving state.
        /// </summary>
        private bool m_IsEnableFollow;

        public bool IsSubmitAlready
        {
            get;
            set;
        }

        public bool IsEnableFollow
        {
            get
            {
                return m_IsEnableFollow;
            }
            set
            {
                m_IsEnableFollow = value;
                // With the moving state dropped, re-enabling lets the follow step see a change
                // again and call StartFollow if the role is still far.
                if (!m_IsEnableFollow) {
                    RemoveRoleState(enumRoleState.enumWalkRole_Moving);
                }
            }
        }

        /// <summary>
        /// Following is switched together with visibility, so a hidden NPC neither moves nor keeps
        /// the moving state.
        /// </summary>
        public override void SetEnable(bool b)
        {
            IsEnableFollow = b;
            base.SetEnable(b);
        }

        public ISceneNpcBase() : base()
        {
            m_FollowTargetID = 0L;
            m_FollowSpeed = ZaldaDor.Common.PET_DEFAULT_WALK_SPEED;
            m_SafeDistance = ZaldaDor.Common.PET_DEFAULT_SAFE_DISTANCE;
            IsSubmitAlready = false;
            IsEnableFollow = true;
        }

        /// <summary>
        /// Loads the prefab at GetFullModelResPath, which is an empty path when the model's object
        /// type is not 5.
        /// </summary>
        public void LoadingResource()
        {
            string fullModelResPath = GetFullModelResPath();
            LoadFromPrefab(fullModelResPath, true);
        }

        /// <summary>
        /// The base check must pass first. Then this requests the idle and walk clips for the model
        /// and reports ready only when each clip is in memory or reported as not existing, so a
        /// missing clip does not hold readiness back.
        /// </summary>
        public override bool IsReady()
        {
            if (!base.IsReady()) {
                return false;
            }
            string idleAnimPath = "Model/skeleton/" + GetIdleAnimName();
            ZaldaDor.IHelp.GetResManager().CreateResource(idleAnimPath, true);
            string walkAnimPath = "Model/skeleton/" + ZaldaDor.Logic.CPetActionConfig.GetInstance().GetActionResByModelID(GetModelID(), ZaldaDor.Logic.PetActionType.WALK);
            ZaldaDor.IHelp.GetResManager().CreateResource(walkAnimPath, true);
            ZaldaDor.Framework.Resource.enumResState idleResState = ZaldaDor.IHelp.GetResManager().GetResState(idleAnimPath);
            ZaldaDor.Framework.Resource.enumResState walkResState = ZaldaDor.IHelp.GetResManager().GetResState(walkAnimPath);
            if (ZaldaDor.Framework.Resource.enumResState.enumResState_InMemory == idleResState || ZaldaDor.Framework.Resource.enumResState.enumResState_NotExist == idleResState) {
                if (ZaldaDor.Framework.Resource.enumResState.enumResState_InMemory == walkResState || ZaldaDor.Framework.Resource.enumResState.enumResState_NotExist == walkResState) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: modelID 51234567 with object type 5 gives folder "34567" (the decimal text
        /// minus its first three characters) and base "Model/netNpc/5/{sex}/{state}/34567/". The
        /// path then ends in "51234567" on high quality, "51234567low" with the package system, and
        /// "Low/51234567" otherwise. With object type 5, an ID of fewer than three digits makes
        /// Substring throw.
        /// </summary>
        public string GetFullModelResPath()
        {
            int modelID = GetModelID();
            int objectType = GetObjectType(modelID);
            // Any object type other than 5 returns an empty path.
            if (5 != objectType) {
                return "";
            }
            string modelFolder = modelID.ToString().Substring(3);
            string basePath = string.Concat(new object[]
            {
            "Model/netNpc/",
            objectType,
            "/",
            GetSex(modelID),
            "/",
            GetState(modelID),
            "/",
            modelFolder,
            "/"
            });
            if (ZaldaDor.Framework.Misc.CAppOSHelp.IsHighQuality()) {
                return basePath + modelID;
            }
            if (ZaldaDor.Framework.Resource.CResourceAdapter.GetInstance().IfUsePkgSystem()) {
                return basePath + modelID + "low";
            }
            return basePath + "Low/" + modelID;
        }

        public int GetObjectType(int modelID)
        {
            return ZaldaDor.Framework.Misc.CMiscHelp.GetBitValue(modelID, 1u, 0);
        }

        public int GetSex(int modelID)
        {
            return ZaldaDor.Framework.Misc.CMiscHelp.GetBitValue(modelID, 2u, 0);
        }

        public int GetState(int modelID)
        {
            return ZaldaDor.Framework.Misc.CMiscHelp.GetBitValue(modelID, 3u, 0);
        }

        /// <summary>
        /// Combines the GetBitValue results for 4 and 5 as tens and units, so 3 and 7 give 37.
        /// </summary>
        public int GetSubType(int modelID)
        {
            int fourthDigit = ZaldaDor.Framework.Misc.CMiscHelp.GetBitValue(modelID, 4u, 0);
            int fifthDigit = ZaldaDor.Framework.Misc.CMiscHelp.GetBitValue(modelID, 5u, 0);
            return fourthDigit * 10 + fifthDigit;
        }

        /// <summary>
        /// CPetModel calls this once ready, with values from pet config.
        /// </summary>
        public void SetFollowInfo(long targetID, float speed, float safeDistance)
        {
            SetFollowTarget(targetID);
            SetFollowSpeed(speed);
            SetSafeDistance(safeDistance);
        }

        public void SetFollowTarget(long targetID)
        {
            m_FollowTargetID = targetID;
        }

        public void SetFollowSpeed(float speed)
        {
            m_FollowSpeed = speed;
        }

        public void SetSafeDistance(float safeDistance)
        {
            m_SafeDistance = safeDistance;
        }

        public override string GetIdleAnimName()
        {
            return ZaldaDor.Logic.CPetActionConfig.GetInstance().GetActionResByModelID(GetModelID(), ZaldaDor.Logic.PetActionType.STAND);
        }

        public override string GetRalaxAnimName()
        {
            return ZaldaDor.Logic.CPetActionConfig.GetInstance().GetActionResByModelID(GetModelID(), ZaldaDor.Logic.PetActionType.IDLE);
        }

        public override void Destroy()
        {
            IsSubmitAlready = false;
            base.Destroy();
        }

        /// <summary>
        /// Reports true when no role with the follow target ID is found, so a missing owner counts
        /// as enabled.
        /// </summary>
        public bool IsOwnerObjEnable()
        {
            ISceneRole iSceneRole = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_FollowTargetID);
            if (iSceneRole == null) {
                return true;
            }
            return iSceneRole.IsEnable();
        }

        /// <summary>
        /// The walk clip is looked up by the owner's PetModelID property, 0 if missing, not by this
        /// object's own model ID.
        /// </summary>
        protected virtual void StartFollow(ISceneRole ownerObj)
        {
            int modelID = ownerObj.GetNetProperty().GetInt("PetModelID", 0);
            string actionResByModelID = ZaldaDor.Logic.CPetActionConfig.GetInstance().GetActionResByModelID(modelID, ZaldaDor.Logic.PetActionType.WALK);
            SetIdleAnim(actionResByModelID);
        }

        /// <summary>
        /// Turns toward the owner and switches to the stand clip; if any step throws, the facing is
        /// reset to world forward (0, 0, 1) instead.
        /// </summary>
        protected virtual void StopFollow(ISceneRole ownerObj)
        {
            try {
                _SetAngle(ownerObj);
                int modelID = ownerObj.GetNetProperty().GetInt("PetModelID", 0);
                string actionResByModelID = ZaldaDor.Logic.CPetActionConfig.GetInstance().GetActionResByModelID(modelID, ZaldaDor.Logic.PetActionType.STAND);
                SetIdleAnim(actionResByModelID);
            } catch {
                GetTransform().forward = UnityEngine.Vector3.forward;
            }
        }

        /// <summary>
        /// Does nothing while disabled or while the host is interacting with an NPC; a host that is
        /// not found counts as not interacting.
        /// </summary>
        public override void SubmitToScene()
        {
            if (!IsEnable()) {
                return;
            }
            long hostID = GetNetProperty().GetInt("PetHost", -1);
            ISceneBaseObj sceneBaseObj = ZaldaDor.IHelp.GetSceneManager().GetSceneBaseObj(hostID);
            bool isHostInteracting = sceneBaseObj != null ? sceneBaseObj.CheckRoleState(enumRoleState.enumWalkRole_InteractionWithNpc) : false;
            if (isHostInteracting) {
                return;
            }
            // Validity is compared before and after the base submit, so the bone cache is built
            // only on the change to valid and not on every submit.
            bool wasValid = IsValid();
            base.SubmitToScene();
            if (IsValid() && !wasValid) {
                m_skeletonRoot = m_pGameObject.transform.Find("Bip01");
                m_skeletonChildren = (null != m_skeletonRoot) ? m_skeletonRoot.GetComponentsInChildren<UnityEngine.Transform>() : null;
                // Without a Bip01 root or any bones, both bone caches are set to null.
                if (m_skeletonChildren == null || m_skeletonChildren.Length == 0) {
                    m_skeletonChildrenDic = null;
                    m_skeletonChildrenTPos = null;
                    return;
                }
                if (m_skeletonChildrenDic != null) {
                    m_skeletonChildrenDic.Clear();
                } else {
                    m_skeletonChildrenDic = new System.Collections.Generic.Dictionary<string, int>();
                }
                // Stores each bone's index by name, plus its current world position and inverse
                // rotation; two bones with the same name would make Dictionary.Add throw.
                m_skeletonChildrenTPos = new ISceneBaseObj.stSkeltonTrans[m_skeletonChildren.Length];
                for (int i = 0; i < m_skeletonChildren.Length; i++) {
                    m_skeletonChildrenDic.Add(m_skeletonChildren[i].gameObject.name, i);
                    m_skeletonChildrenTPos[i] = new ISceneBaseObj.stSkeltonTrans {
                        m_position = m_skeletonChildren[i].position,
                        m_rotationInvert = UnityEngine.Quaternion.Inverse(m_skeletonChildren[i].rotation)
                    };
                }
            }
        }

        protected override void OnNetPropChangeBefore(string key, ZaldaDor.Framework.Scene.CPropData newData)
        {
            // Hide 0 enables the object and any other value disables it; the new value is read as
            // a four-byte int before it is applied.
            if (string.Compare("Hide", key) == 0) {
                bool b = newData.GetInt() == 0;
                SetEnable(b);
            }
        }

        protected override void OnNetPropChangeEnd(string key)
        {
            // After PetHost changes, the pet is enabled only if the host is neither in the NPC
            // interaction state nor in the interactive busy state; an unknown host leaves enabling
            // as it was.
            if (string.Compare("PetHost", key) == 0)
            {
                long hostID = GetNetProperty().GetLong("PetHost", 0L);
                ISceneBaseObj sceneBaseObj = ZaldaDor.IHelp.GetSceneManager().GetSceneBaseObj(hostID);
                if (sceneBaseObj == null) {
                    return;
                }
                bool isInteracting = sceneBaseObj.CheckRoleState(enumRoleState.enumWalkRole_InteractionWithNpc);
                ZaldaDor.Logic.enumState busyState = (ZaldaDor.Logic.enumState)sceneBaseObj.GetNetProperty().GetInt("BusyState", 0);
                bool isBusy = ZaldaDor.Logic.enumState.enumstate_Iteractive == busyState;
                bool b = !isInteracting && !isBusy;
                SetEnable(b);
            }
        }

        protected override void OnPaint()
        {
            // The name is drawn only for an active object with a visible title, and only in the
            // stage, waitingroom and marriage levels.
            if (null == m_pGameObject || !m_pGameObject.activeSelf || !IsTitleVisible()) {
                return;
            }
            bool isStage = ZaldaDor.Framework.Level.CLevelManager.GetInstance().IsLevel("stage");
            bool isWaitingRoom = ZaldaDor.Framework.Level.CLevelManager.GetInstance().IsLevel("waitingroom");
            bool isMarriage = ZaldaDor.Framework.Level.CLevelManager.GetInstance().IsLevel("marriage");
            if (!isStage && !isWaitingRoom && !isMarriage) {
                return;
            }
            UnityEngine.Vector3 titleRectCenter2D = GetTitleRectCenter2D("Bip01 Head", 0.4f);
            float scale = ZaldaDor.Framework.Misc.CAppOSHelp.GetScale();
            if (GetNetProperty().Check("Name")) {
                string wideStr = GetNetProperty().GetWideStr("Name", "???");
                if (!string.IsNullOrEmpty(wideStr)) {
                    // Font size scales from 18, so scale 1.5 gives 27.
                    int fontSize = UnityEngine.Mathf.RoundToInt(scale * 18f);
                    UnityEngine.Vector2 textSize = ZaldaDor.Framework.Misc.CFontHelp.GetDrawPixelSize(wideStr, fontSize, false);
                    UnityEngine.Vector2 titleOffsetByModelID = ZaldaDor.Logic.CPetActionConfig.GetInstance().GetTitleOffsetByModelID(GetModelID());
                    // Centred horizontally on the head point; Screen.height minus y turns Unity's
                    // bottom-up screen coordinate into a top-down one. The config offset's x
                    // shifts the box vertically and its y is the box height.
                    UnityEngine.Rect pixelRect = new UnityEngine.Rect {
                        x = titleRectCenter2D.x - 0.5f * textSize.x,
                        y = UnityEngine.Screen.height - titleRectCenter2D.y + titleOffsetByModelID.x,
                        width = textSize.x,
                        height = titleOffsetByModelID.y
                    };
                    // Opaque white text.
                    UnityEngine.Color color = new UnityEngine.Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
                    ZaldaDor.Framework.Misc.CFontHelp.Print(wideStr, pixelRect, color, fontSize, UnityEngine.FontStyle.Bold, ZaldaDor.Framework.Misc.enumFontAlignment.enumFontAlignment_Center, titleRectCenter2D.z);
                }
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // The follow step runs after the base update, and only while following is enabled.
            if (IsEnableFollow) {
                _OnFollowProc();
            }
        }

        private void _OnFollowProc()
        {
            // No following without a valid own object and a non-zero target.
            if (!IsValid() || 0L == m_FollowTargetID) {
                return;
            }
            ISceneRole iSceneRole = ZaldaDor.IHelp.GetSceneManager().FindRoleByUserID(m_FollowTargetID);
            if (iSceneRole == null || !iSceneRole.IsValid()) {
                return;
            }
            float distance = UnityEngine.Vector3.Distance(iSceneRole.GetTransform().localPosition, GetTransform().position);
            bool shouldMove = distance > m_SafeDistance;
            bool isMoving = CheckRoleState(enumRoleState.enumWalkRole_Moving);
            // The moving state and the follow animation change only on the frames where moving and
            // should-move differ, not every frame.
            if (shouldMove != isMoving) {
                if (shouldMove) {
                    AddRoleState(enumRoleState.enumWalkRole_Moving);
                    StartFollow(iSceneRole);
                } else {
                    RemoveRoleState(enumRoleState.enumWalkRole_Moving);
                    StopFollow(iSceneRole);
                }
            }
            // Turns toward the role first, then steps along forward: speed 3 with deltaTime 0.02
            // moves 0.06 units this frame.
            if (shouldMove) {
                _SetAngle(iSceneRole);
                float step = m_FollowSpeed * UnityEngine.Time.deltaTime;
                UnityEngine.Vector3 offset = UnityEngine.Vector3.Normalize(GetTransform().forward) * step;
                UnityEngine.Vector3 position = GetTransform().position + offset;
                GetTransform().position = position;
            }
        }

        /// <summary>
        /// Faces the owner. The transform is written only when x or z of the normalized direction
        /// differs from forward by 0.0001 or more, and y is not compared.
        /// </summary>
        private void _SetAngle(ISceneRole ownerObj)
        {
            if (ownerObj == null) {
                return;
            }
            UnityEngine.Vector3 localPosition = ownerObj.GetTransform().localPosition;
            UnityEngine.Vector3 localPosition2 = GetTransform().localPosition;
            UnityEngine.Vector3 direction = localPosition - localPosition2;
            direction = UnityEngine.Vector3.Normalize(direction);
            UnityEngine.Vector3 forward = UnityEngine.Vector3.Normalize(GetTransform().forward);
            if (_IsEqualFloat(direction.x, forward.x) && _IsEqualFloat(direction.z, forward.z)) {
                return;
            }
            GetTransform().forward = direction;
        }

        /// <summary>
        /// Floats count as equal when they differ by less than 0.0001.
        /// </summary>
        private bool _IsEqualFloat(float a, float b)
        {
            if (!(UnityEngine.Mathf.Abs(a - b) < 0.0001f)) {
                return false;
            }
            return true;
        }
    }
}
