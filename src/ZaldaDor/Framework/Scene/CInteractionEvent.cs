/*
 * Moves a role to an interaction point and poses it there, as a walk event that is sent, received
 * and then run through start, tick and stop callbacks. SendMsg writes the interaction ID, position
 * and forward after the header and user ID, and OnGetMsg reads them back in the same order.
 * OnStart looks up the interaction item by ID and makes its center the move target. OnTick
 * advances that move through the base class and, once it ends, snaps the role to the item's center
 * and rotation and sets its interaction idle clip. The role's "InteractionID" user property links
 * received messages to the interaction the role is already in.
 */
using UnityEngine;
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// (交互信息操作类)
    /// </summary>
    public class CInteractionEvent : CWalkEvent
    {
        /// <summary>
        /// Key of the interaction item looked up in CWalkManager's interaction range; it is also
        /// stored on the role as its "InteractionID" user property.
        /// </summary>
        public int m_nInteractionID;
        public Vector3 m_curPos;
        public Vector3 m_curForward;
        public override enumWalkEventType GetWalkType()
        {
            return enumWalkEventType.enumWalkEventType_Interaction;
        }

        public override void SendMsg()
        {
            // Slot order must match OnGetMsg, which reads from the user ID onward: user ID,
            // interaction ID, three position floats, then three forward floats.
            CDataArray sendArray = new CDataArray();
            sendArray.Push((int)EnumMsgFuncID.MsgFuncID_Walk);
            sendArray.Push((int)enumWalkEventType.enumWalkEventType_Interaction);
            sendArray.Push(m_userID);
            sendArray.Push(m_nInteractionID);
            sendArray.Push(m_curPos.x);
            sendArray.Push(m_curPos.y);
            sendArray.Push(m_curPos.z);

            sendArray.Push(m_curForward.x);
            sendArray.Push(m_curForward.y);
            sendArray.Push(m_curForward.z);

            sendArray.Flush();
        }
        public override int OnGetMsg(CDataArray msg, int startIndex)
        {
            // The base reads the user ID and returns the next index, and each read below adds one,
            // so a call with startIndex 0 reads slots 0 to 7 and returns 8.
            startIndex = base.OnGetMsg(msg, startIndex);
            m_nInteractionID = msg.GetInt(startIndex++, 0);
            m_curPos = new Vector3(
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f));
            m_curForward = new Vector3(
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f));

            ISceneBaseObj role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            // A role whose stored interaction ID already equals the received one marks the event
            // ended on arrival; the -1 default means a role without the property never matches a
            // real ID.
            if (null != role && m_nInteractionID == role.GetUserProperty().GetInt("InteractionID", -1))
            {
                m_endFlag = true;
            }
            return startIndex;
        }
        public override void OnStart()
        {
            ISceneBaseObj role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null == role)
            {
                m_endFlag = true;
                return;
            }
            // Recorded before the item lookup, so the property is set even if the item is missing
            // and the event ends at once.
            role.GetUserProperty().Add("InteractionID", m_nInteractionID);
            role.AddRoleState(enumRoleState.enumWalkRole_PrepareInteractionWithNpc);

            CInteractionCliderItem item = CWalkManager.GetInstance().GetInteractionRange().FindInteracionCliderItem(m_nInteractionID);
            if (null == item)
            {
                m_endFlag = true;
                IHelp.GetLogManager().LogAuto("[Warning]: Missing Interaction Index : " + m_nInteractionID.ToString());
                return;
            }
            // No begin point is given, so OnInit starts the move from the role's position at the
            // moment it runs.
            SetInfo(item.GetCenter());
            // This check only skips initializing here; OnTick still calls OnInit through
            // OnTickMove, which has no such check.
            if (!role.CheckRoleState(enumRoleState.enumWalkRole_InteractionWithRole))
            {
                OnInit(role as ISceneRole);
            }
        }
        public override void OnStop()
        {
            ISceneBaseObj role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null != role)
            {
                // Promotes the preparing state set in OnStart to the interacting state and clears
                // the Moving state that OnInit added.
                role.AddRoleState(enumRoleState.enumWalkRole_InteractionWithNpc);
                role.RemoveRoleState(enumRoleState.enumWalkRole_Moving);
                role.RemoveRoleState(enumRoleState.enumWalkRole_PrepareInteractionWithNpc);
            }
            // For the main role the follow camera is enabled just long enough to flush it to the
            // new position, then switched off again.
            if (m_userID == IHelp.GetMainRole().GetUserId())
            {
                CWalkManager.GetInstance().GetWalkCamera().SetFollowCamera(true);
                CWalkManager.GetInstance().GetWalkCamera().FlushFollowCamera();
                CWalkManager.GetInstance().GetWalkCamera().SetFollowCamera(false);
            }
        }
        public override void OnTick()
        {
            ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null == role)
            {
                m_endFlag = true;
                return;
            }
            // An invalid role keeps the event alive without moving it, so the move resumes once
            // the role becomes valid.
            if (!role.IsValid())
            {
                return;
            }

            CInteractionCliderItem item = CWalkManager.GetInstance().GetInteractionRange().FindInteracionCliderItem(m_nInteractionID);
            if (null == item)
            {
                m_endFlag = true;
                return;
            }
            OnTickMove(role);
            // OnTickMove sets m_endFlag once the move duration has elapsed; only then is the role
            // placed in the final pose.
            if (m_endFlag)
            {
                OnEndAnimPosition(role);
            }
        }
        public void OnEndAnimPosition(ISceneRole role)
        {
            CInteractionCliderItem item = CWalkManager.GetInstance().GetInteractionRange().FindInteracionCliderItem(m_nInteractionID);
            if (null == item)
            {
                IHelp.GetLogManager().LogAuto("[Warning]: Missing Interaction Index : " + m_nInteractionID.ToString());
                return;
            }

            role.StopAnim();
            // Item rotation and center override the position and facing that OnTickMove gave the
            // role on its last tick.
            role.GetTransform().rotation = item.GetRotation();
            role.GetTransform().position = item.GetCenter();
            role.StopAnim();

            // A sex value of 0 passes true to the lookup; an empty result leaves the idle clip as
            // it was.
            string anim = CInteractionAnimCfg.GetInstance().GetInteractionAnim(m_nInteractionID, 0 == role.GetSex() ? true : false);
            if (false == string.IsNullOrEmpty(anim))
            {
                role.SetIdleAnim(anim);
            }
        }
    }
}
