/*
 * Ends an interaction by walking the role from its interaction pose to a target point, as a walk
 * event with the same message layout as the interaction event. OnStart clears the interacting
 * state, resets the role's "InteractionID" property to -1, marks the role as moving and aims the
 * base class move at m_targetPos. OnTick advances that move while the role is valid and not
 * interacting with another role. OnStop clears the states again, resets the role's clips and
 * refreshes the main role's follow camera.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// (停止交互移动产生的事件类)
    /// </summary>
    public class CInteractionStopEvent : CWalkEvent
    {
        public int m_nInteractionID;
        /// <summary>
        /// Destination of the walk; OnStart passes it to SetInfo as the move target.
        /// </summary>
        public Vector3 m_targetPos;
        public Vector3 m_targetForward;
        public override enumWalkEventType GetWalkType()
        {
            return enumWalkEventType.enumWalkEventType_InteractionStop;
        }
        public override void SendMsg()
        {
            // Same slot order as CInteractionEvent: header, user ID, interaction ID, position
            // floats, then forward floats.
            CDataArray sendArray = new CDataArray();
            sendArray.Push((int)EnumMsgFuncID.MsgFuncID_Walk);
            sendArray.Push((int)enumWalkEventType.enumWalkEventType_InteractionStop);
            sendArray.Push(m_userID);
            sendArray.Push(m_nInteractionID);
            sendArray.Push(m_targetPos.x);
            sendArray.Push(m_targetPos.y);
            sendArray.Push(m_targetPos.z);

            sendArray.Push(m_targetForward.x);
            sendArray.Push(m_targetForward.y);
            sendArray.Push(m_targetForward.z);

            sendArray.Flush();
        }
        public override int OnGetMsg(CDataArray msg, int startIndex)
        {
            // The base reads the user ID, then seven more slots are read here, so the result is
            // the incoming startIndex plus 8.
            startIndex = base.OnGetMsg(msg, startIndex);
            m_nInteractionID = msg.GetInt(startIndex++, 0);
            m_targetPos = new Vector3(
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f));
            m_targetForward = new Vector3(
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f),
                msg.GetFloat(startIndex++, 0.0f));
            return startIndex;
        }
        public override void OnStop()
        {
            ISceneBaseObj role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null != role)
            {
                role.RemoveRoleState(enumRoleState.enumWalkRole_InteractionWithNpc);
                role.RemoveRoleState(enumRoleState.enumWalkRole_Moving);
                // -1 is also the default CInteractionEvent uses when reading this property, so the
                // role counts as having no interaction.
                role.GetUserProperty().Add("InteractionID", -1);
                role.StopAnim();
                role.ResetIdleAnim();
            }
            // Enables the follow camera just long enough to flush it to the role's final position,
            // then switches it off.
            if (m_userID == IHelp.GetMainRole().GetUserId())
            {
                CWalkManager.GetInstance().GetWalkCamera().SetFollowCamera(true);
                CWalkManager.GetInstance().GetWalkCamera().FlushFollowCamera();
                CWalkManager.GetInstance().GetWalkCamera().SetFollowCamera(false);
            }
        }
        public override void OnStart()
        {
            ISceneBaseObj role = IHelp.GetSceneManager().FindRoleByUserID(m_userID);
            if (null == role)
            {
                m_endFlag = true;

                return;
            }
            role.RemoveRoleState(enumRoleState.enumWalkRole_InteractionWithNpc);
            role.AddRoleState(enumRoleState.enumWalkRole_Moving);
            // Cleared at the start as well as at the end, so a new interaction message for the
            // same ID is not matched while this walk runs.
            role.GetUserProperty().Add("InteractionID", -1);
            SetInfo(m_targetPos);
            // While the role interacts with another role, init is skipped here and OnTick returns
            // early, so the walk waits until that state clears.
            if (!role.CheckRoleState(enumRoleState.enumWalkRole_InteractionWithRole))
            {
                OnInit(role as ISceneRole);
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
            if (!role.IsValid() || role.CheckRoleState(enumRoleState.enumWalkRole_InteractionWithRole))
            {
                return;
            }
            // When the walk time elapses, OnTickMove sets m_endFlag and leaves the role facing
            // along its path.
            OnTickMove(role);
        }
    }
}
