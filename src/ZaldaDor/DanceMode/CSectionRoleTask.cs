using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.DanceMode
{
    // One role's move from its spot to the spot of the new section
    public struct stRoleMoveInfo
    {
        public long _userID;
        public Vector3 _postionStart;
        public Quaternion _RotationStart;
        public Vector3 _postionEnd;
        public Quaternion _RotationEnd;
    }

    /// <summary>
    /// Moves the roles queued for a section change; a step of 0 is the start and 1 the end.
    /// </summary>
    public class CSectionRoleTask
    {
        public List<stRoleMoveInfo> m_listRoles = new List<stRoleMoveInfo>();

        public void Clear()
        {
            m_listRoles.Clear();
        }

        public void OnStep(float fStep)
        {
            fStep = Mathf.Clamp01(fStep);
            for (int i = 0; i < m_listRoles.Count; ++i)
            {
                stRoleMoveInfo info = m_listRoles[i];
                ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(info._userID);
                if (null != role)
                {
                    role.GetTransform().position = Vector3.Lerp(info._postionStart, info._postionEnd, fStep);
                    role.GetTransform().rotation = Quaternion.Lerp(info._RotationStart, info._RotationEnd, fStep);
                }
            }
        }
    }
}
