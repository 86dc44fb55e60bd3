/*
 * Base of every object in the 3D scene: it holds the model GameObject, two property sets,
 * walk-state flags and the idle animation. Loading happens in steps. LoadFromPrefab only asks the
 * resource manager for the prefab, IsReady reports when the prefab is in memory, and SubmitToScene
 * instantiates it and applies the enabled and visible flags and the idle loop. Both flags are
 * stored apart from the model, so they may be set before it exists, and ShowModel applies both
 * whenever either one changes. The animation helpers all act on the model's Animation component
 * and do nothing when it has none.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// Object of the 3D scene: a model loaded from a prefab, the server's properties (net) and the
    /// client's own (user), walk states and the idle animation it returns to. A model asked for by
    /// LoadFromPrefab is ready once its prefab is loaded; the scene's script that waits for it puts
    /// it in (SubmitToScene) and places it.
    /// </summary>
    public class ISceneBaseObj : ILogicBase
    {
        public struct stSkeltonTrans
        {
            public Vector3 m_position;
            public Quaternion m_rotationInvert;
        }

        /// <summary>
        /// Null until SubmitToScene or AttacheSceneObj runs, and null again after Destroy; most
        /// methods check it first.
        /// </summary>
        protected GameObject m_pGameObject;
        protected Transform m_skeletonRoot;
        protected Transform[] m_skeletonChildren;
        protected Dictionary<string, int> m_skeletonChildrenDic;
        protected stSkeltonTrans[] m_skeletonChildrenTPos;

        string m_Name = "";
        long m_UserId = 0;
        /// <summary>
        /// Kept after Destroy, so Reload can load the same prefab again.
        /// </summary>
        string m_PrefabPath;
        string m_IdleAnim;
        bool m_bEnable = true;
        bool m_bVisible = true;
        /// <summary>
        /// Flag set: bits are added and cleared one mask at a time.
        /// </summary>
        enumRoleState m_RoleState = enumRoleState.enumWalkRole_None;
        CProperty m_NetProperty = new CProperty();
        CDataProperty m_UserProperty = new CDataProperty();

        public ISceneBaseObj()
        {
            // Registered here so that subclass overrides of the two change hooks receive every
            // change of the net properties.
            m_NetProperty.OnRegisterListener(OnNetPropChangeBefore, OnNetPropChangeEnd);
        }

        public virtual enumSceneObjType GetObjType()
        {
            return enumSceneObjType.SCENE_OBJ_BASE;
        }

        public virtual void OnCreate()
        {
            // Resets the flags for a fresh or reused object; the model and properties are left as
            // they are.
            m_RoleState = enumRoleState.enumWalkRole_None;
            m_bEnable = true;
            m_bVisible = true;
        }

        public void SetName(string name)
        {
            m_Name = name;
            if (null != m_pGameObject)
            {
                m_pGameObject.name = name;
            }
        }

        public string GetName()
        {
            return m_Name;
        }

        public long GetUserId()
        {
            return m_UserId;
        }

        public void SetUserId(long userId)
        {
            m_UserId = userId;
        }

        public CProperty GetNetProperty()
        {
            return m_NetProperty;
        }

        public CDataProperty GetUserProperty()
        {
            return m_UserProperty;
        }

        public int GetModelID()
        {
            return m_NetProperty.GetInt("ModelID", 0);
        }

        public Transform GetTransform()
        {
            return null != m_pGameObject ? m_pGameObject.transform : null;
        }

        // Wraps an object the scene already holds.
        public void AttacheSceneObj(string name)
        {
            m_Name = name;
            // Unity's GameObject.Find returns null when no active object has that name, which
            // leaves this object not valid.
            m_pGameObject = GameObject.Find(name);
        }

        public void LoadFromPrefab(string prefabPath)
        {
            LoadFromPrefab(prefabPath, false);
        }

        public void LoadFromPrefab(string prefabPath, bool bAsync)
        {
            m_PrefabPath = prefabPath;
            // Only requests the prefab; no GameObject exists until SubmitToScene runs.
            IResourceManager.GetInstance().CreateResource(prefabPath, bAsync);
        }

        public bool IsValid()
        {
            return null != m_pGameObject;
        }

        public virtual bool IsReady()
        {
            // An object already in the scene is ready whatever the state of its prefab.
            if (IsValid())
            {
                return true;
            }
            enumResState state = IResourceManager.GetInstance().GetResState(m_PrefabPath);
            return !string.IsNullOrEmpty(m_PrefabPath) && enumResState.enumResState_InMemory == state;
        }

        // Puts the loaded model into the scene.
        public virtual void SubmitToScene()
        {
            // Does nothing when the model already exists, so calling it twice never builds a
            // second one.
            if (IsValid() || string.IsNullOrEmpty(m_PrefabPath))
            {
                return;
            }
            m_pGameObject = CMiscHelp.Instantiate(m_PrefabPath) as GameObject;
            if (null != m_pGameObject)
            {
                m_pGameObject.name = m_Name;
                // Applies the flags that were set while the model did not exist.
                m_pGameObject.SetActive(m_bEnable && m_bVisible);
                ResetIdleAnim();
            }
        }

        public virtual void OnReady()
        {
            ResetIdleAnim();
        }

        public virtual void Reload()
        {
            // Loads synchronously with the path kept from the last load; SubmitToScene must still
            // be called to rebuild the model.
            Destroy();
            LoadFromPrefab(m_PrefabPath);
        }

        // A hidden model is hidden no longer once it is gone: the next one loaded shows.
        public virtual void Destroy()
        {
            if (null != m_pGameObject)
            {
                CMiscHelp.Destroy(m_pGameObject);
                m_pGameObject = null;
            }
            m_bVisible = true;
        }

        // Keeps the model's prefab loaded when caches are cleared.
        public void HoldResources()
        {
            if (!string.IsNullOrEmpty(m_PrefabPath))
            {
                IResHelp.GetInstance().PushProtecedRes(m_PrefabPath);
            }
        }

        public bool IsEnable()
        {
            return m_bEnable;
        }

        public virtual void SetEnable(bool b)
        {
            m_bEnable = b;
            ShowModel();
        }

        public bool IsVisible()
        {
            return m_bVisible;
        }

        public void SetVisible(bool b)
        {
            m_bVisible = b;
            ShowModel();
        }

        protected bool IsTitleVisible()
        {
            return m_bVisible;
        }

        public void AddRoleState(enumRoleState state)
        {
            // Adding a bit keeps the bits already set, for example Moving added to a state that
            // holds other flags.
            m_RoleState |= state;
        }

        public void RemoveRoleState(enumRoleState state)
        {
            m_RoleState &= ~state;
        }

        public bool CheckRoleState(enumRoleState state)
        {
            // With a mask of several flags this is true if any one of them is set.
            return 0 != (m_RoleState & state);
        }

        public enumRoleState GetRoleState()
        {
            return m_RoleState;
        }

        public virtual string GetIdleAnimName()
        {
            return m_IdleAnim;
        }

        public virtual string GetRalaxAnimName()
        {
            return null;
        }

        // Null goes back to the object's own idle animation.
        public void SetIdleAnim(string animName)
        {
            m_IdleAnim = animName;
            ResetIdleAnim();
        }

        public void ResetIdleAnim()
        {
            // The clip is set to loop and registered under its own name; without a clip or an
            // Animation component nothing changes.
            AnimationClip clip = CAnimManager.GetAnimClip(GetIdleAnimName());
            Animation anim = GetAnimation();
            if (null != clip && null != anim)
            {
                clip.wrapMode = WrapMode.Loop;
                anim.AddClip(clip, clip.name);
                anim.Play(clip.name);
            }
        }

        // Plays a clip once; with bBackToIdle the idle animation follows it.
        public void PlayAnimClip(AnimationClip clip, string animName, float fSpeed, float fLength, float fFadeTime, bool bBackToIdle = true, float fStartTime = 0f)
        {
            Animation anim = GetAnimation();
            if (null == clip || null == anim)
            {
                return;
            }
            // The clip is registered under animName, so its speed and start time are set on that
            // state before the crossfade starts it.
            anim.AddClip(clip, animName);
            AnimationState state = anim[animName];
            state.speed = fSpeed;
            state.time = fStartTime;
            anim.CrossFade(animName, fFadeTime);
            if (bBackToIdle)
            {
                AnimationClip idle = CAnimManager.GetAnimClip(GetIdleAnimName());
                if (null != idle)
                {
                    anim.AddClip(idle, idle.name);
                    // PlayQueued starts the idle loop once the clip just crossfaded in has
                    // finished.
                    anim.PlayQueued(idle.name);
                }
            }
        }

        public void StopAnim()
        {
            Animation anim = GetAnimation();
            if (null != anim)
            {
                anim.Stop();
            }
        }

        public void PauseAnim()
        {
            // Freezes every state of the component, including states that are not playing.
            SetAnimSpeed(0f);
        }

        public void ResumeAnim()
        {
            // Sets every state to speed 1, so a speed given through PlayAnimClip is not restored.
            SetAnimSpeed(1f);
        }

        // Position and rotation of a bone of the model, found by name.
        public Transform GetChildBoneTrans(string boneName, ref Vector3 pos, ref Quaternion rot)
        {
            // Searches depth-first from the model's root; pos and rot keep the caller's values
            // when no bone matches.
            Transform bone = FindBone(GetTransform(), boneName);
            if (null != bone)
            {
                pos = bone.position;
                rot = bone.rotation;
            }
            return bone;
        }

        // Screen point above a bone, where the object's title is drawn.
        protected Vector3 GetTitleRectCenter2D(string boneName, float fHeight)
        {
            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            Transform bone = GetChildBoneTrans(boneName, ref pos, ref rot);
            UnityEngine.Camera cam = IHelp.Get3DSceneCamera();
            if (null == bone || null == cam)
            {
                return Vector3.zero;
            }
            // The z of the result is the distance in front of the camera. Callers get Vector3.zero
            // when the bone or the camera is missing.
            return cam.WorldToScreenPoint(pos + Vector3.up * fHeight);
        }

        public virtual void OnAfterAnimUpdate()
        {
        }

        protected virtual void OnNetPropChangeBefore(string key, CPropData newData)
        {
        }

        protected virtual void OnNetPropChangeEnd(string key)
        {
        }

        protected Animation GetAnimation()
        {
            return null != m_pGameObject ? m_pGameObject.GetComponent<Animation>() : null;
        }

        void SetAnimSpeed(float fSpeed)
        {
            Animation anim = GetAnimation();
            if (null == anim)
            {
                return;
            }
            foreach (AnimationState state in anim)
            {
                state.speed = fSpeed;
            }
        }

        void ShowModel()
        {
            if (null != m_pGameObject)
            {
                // The model shows only when it is both enabled and visible, so either flag alone
                // can hide it.
                m_pGameObject.SetActive(m_bEnable && m_bVisible);
            }
        }

        static Transform FindBone(Transform root, string boneName)
        {
            // The root itself is checked first, then its children in order, so the first match in
            // depth-first order wins.
            if (null == root || root.name == boneName)
            {
                return root;
            }
            foreach (Transform child in root)
            {
                Transform found = FindBone(child, boneName);
                if (null != found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
