/*
 * Sends and receives a walk-to-point message and drives one role's walk while the event runs.
 * SendMsg packs the fields in a fixed order, and OnGetMsg must read them in that same order.
 * OnStart marks the role as moving, OnTick advances it each frame, and OnStop clears the state and
 * returns the role to idle. Every step looks the role up again by user id, so a role that leaves
 * ends the event.
 */
using UnityEngine;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// Ids of the messages a client sends the others of its room.
    /// </summary>
    public enum EnumMsgFuncID
    {
        MsgFuncID_Walk = 130,
    }

    /// <summary>
    /// A role walks to a point of the waiting room; sent as user id and the point's x, y, z.
    /// </summary>
    public class CWalkMoveEvent : CWalkEvent
    {
        public Vector3 m_targetPos;

        public override enumWalkEventType GetWalkType()
        {
            return enumWalkEventType.enumWalkEventType_Move;
        }

        public override void SendMsg()
        {
            CDataArray sendArray = new CDataArray();
            // Message layout: function id 130, walk type, user id, then x, y and z as floats.
            sendArray.Push((int)EnumMsgFuncID.MsgFuncID_Walk);
            sendArray.Push((int)enumWalkEventType.enumWalkEventType_Move);
            sendArray.Push(m_userID);
            sendArray.Push(m_targetPos.x);
            sendArray.Push(m_targetPos.y);
            sendArray.Push(m_targetPos.z);
            sendArray.Flush();
        }

        public override int OnGetMsg(CDataArray msg, int startIndex)
        {
            startIndex = base.OnGetMsg(msg, startIndex);
            // The base returns the index after its own fields; the three floats are then read in
            // the x, y, z order SendMsg pushed them.
            m_targetPos = new Vector3(
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f));
            // Returns the index after z, so a caller can keep reading the same message.
            return startIndex;
        }

        public override void OnStart()
        {
            ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null == role)
            {
                m_endFlag = true;
                return;
            }
            // The moving flag is cleared only in OnStop, so it stays set for as long as the event
            // runs.
            role.AddRoleState(enumRoleState.enumWalkRole_Moving);
            SetInfo(m_targetPos);
            OnInit(role);
        }

        public override void OnTick()
        {
            ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null == role)
            {
                m_endFlag = true;
                return;
            }
            OnTickMove(role);
        }

        public override void OnStop()
        {
            ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null != role)
            {
                role.RemoveRoleState(enumRoleState.enumWalkRole_Moving);
                role.StopAnim();
                role.ResetIdleAnim();
            }
        }
    }
}
