using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// Walking in the waiting room: the camera that follows the player's role, and the places
    /// roles can interact at.
    /// </summary>
    public class CWalkManager
    {
        static CWalkManager s_Instance = null;
        CWalkCamera m_Camera = new CWalkCamera();
        CInteractionRange m_Range = new CInteractionRange();
        List<CWalkEvent> m_Events = new List<CWalkEvent>();

        public static CWalkManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CWalkManager();
                CRoot.GetInstance().AddChild(new CWalkTicker());
            }
            return s_Instance;
        }

        public CWalkCamera GetWalkCamera()
        {
            return m_Camera;
        }

        public CInteractionRange GetInteractionRange()
        {
            return m_Range;
        }

        // A new scene starts with no walks, no interaction places and a camera that follows nothing.
        public void OnReset()
        {
            m_Events.Clear();
            m_Range.Clear();
            m_Camera.SetFollowCamera(false);
        }

        // A walk from the server starts at once and then runs a step each frame until it ends.
        public void AddWalkEvent(CWalkEvent evt)
        {
            if (!evt.IsEnd())
            {
                evt.OnStart();
                m_Events.Add(evt);
            }
        }

        void OnTick()
        {
            foreach (CWalkEvent evt in m_Events.ToArray())
            {
                if (!evt.IsEnd())
                {
                    evt.OnTick();
                }
                if (evt.IsEnd())
                {
                    evt.OnStop();
                    m_Events.Remove(evt);
                }
            }
        }

        // Steps the walks in the logic tree under CRoot.
        class CWalkTicker : ILogicBase
        {
            protected override void OnUpdate()
            {
                GetInstance().OnTick();
            }
        }
    }

    /// <summary>
    /// The scene camera of the waiting room: it stays behind the player's role at the distance it
    /// had when following began. Taps on the excepted UI colliders do not move the role.
    /// </summary>
    public class CWalkCamera
    {
        bool m_bEnable = false;
        bool m_bFollow = false;
        Vector3 m_Offset = new Vector3(0f, 3f, -6f);
        List<GameObject> m_ExceptColliders = new List<GameObject>();

        public void SetEnable(bool bEnable)
        {
            m_bEnable = bEnable;
            m_ExceptColliders.Clear();
        }

        public void SetFollowCamera(bool bFollow)
        {
            m_bFollow = bFollow;
        }

        public void PushExceptUICollider(GameObject collider)
        {
            m_ExceptColliders.Add(collider);
        }

        // Moves the camera behind the player's role at once.
        public void FlushFollowCamera()
        {
            UnityEngine.Camera cam = IHelp.Get3DSceneCamera();
            Transform role = IHelp.GetMainRole().GetTransform();
            if (!m_bEnable || !m_bFollow || null == cam || null == role)
            {
                return;
            }
            cam.transform.position = role.position + m_Offset;
            cam.transform.LookAt(role);
        }

        // Turns the camera to look along the role's facing.
        public void DoWatchForwardPos(ISceneRole role)
        {
            UnityEngine.Camera cam = IHelp.Get3DSceneCamera();
            Transform target = null != role ? role.GetTransform() : null;
            if (!m_bEnable || null == cam || null == target)
            {
                return;
            }
            cam.transform.LookAt(target.position + target.forward);
        }
    }
}
