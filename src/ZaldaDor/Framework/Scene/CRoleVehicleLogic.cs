using System;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// Double riding: a partner rides a role's vehicle by following it (Follow state and
    /// FollowTarget set to the owner's id). Sends invites, kicks and leaves; applies the server's
    /// invite, agree and kick messages (message id first, then the role ids).
    /// </summary>
    public static class CRoleVehicleLogic
    {
        public static enumVehicleState GetRoleVehicleState(ISceneBaseObj roleObj)
        {
            if (roleObj.CheckRoleState(enumRoleState.enumWalkRole_Follow))
            {
                return enumVehicleState.enumMyVehicleState_Follow;
            }
            ISceneRole role = roleObj as ISceneRole;
            if (null == role || !role.IfModelItemEnable(enumModelCategory.CategoryVehicle))
            {
                return enumVehicleState.enumMyVehicleState_None;
            }
            return 0 != GetPartnerID(roleObj.GetUserId()) ? enumVehicleState.enumMyVehicleState_WithPartner : enumVehicleState.enumMyVehicleState_FreeToInvite;
        }

        public static enumVehicleState GetMainRoleVehicleState()
        {
            return GetRoleVehicleState(IHelp.GetMainRole());
        }

        // The id of the role that rides the owner's vehicle, or 0.
        static long GetPartnerID(long ownerID)
        {
            ISceneBaseObj roleObj = null;
            int i = 0;
            while ((roleObj = IHelp.GetSceneManager().GetRoleObj(i++)) != null)
            {
                if (roleObj.CheckRoleState(enumRoleState.enumWalkRole_Follow) && ownerID == roleObj.GetUserProperty().GetLong(UserPropKey.FOLLOW_TARGET, 0))
                {
                    return roleObj.GetUserId();
                }
            }
            return 0;
        }

        public static void SendInvitePartner(BetterList<long> idList)
        {
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CLIENT_CUSTOMMSG_DOUBLEMOUNT_INVITE);
            data.Push(idList.size);
            for (int i = 0; i < idList.size; i++)
            {
                data.Push(idList[i]);
            }
            data.Flush();
        }

        public static void SendKickPartner()
        {
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CLIENT_CUSTOMMSG_SCENE_DOUBLEMOUNT_KICK);
            data.Push(GetPartnerID(IHelp.GetMainRole().GetUserId()));
            data.Flush();
        }

        public static void SendLeaveVehicle()
        {
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CLIENT_CUSTOMMSG_SCENE_DOUBLEMOUNT_LEAVE);
            data.Flush();
        }

        // An owner invites the main role: it is asked, and a yes is sent back as agree.
        public static void OnServerMsgInvite(CDataArray msg)
        {
            CDataArray ownerData = new CDataArray();
            ownerData.Push(msg.GetLong(1, 0));
            ISceneRole owner = IHelp.GetSceneManager().FindRoleByUserID(msg.GetLong(1, 0));
            string name = null == owner ? string.Empty : owner.GetNetProperty().GetWideStr("Name", string.Empty);
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, String.Format(CTextHelp.GetInstance().GetText("vehicle_invite"), name), OnInviteAnswer, ownerData);
        }

        static void OnInviteAnswer(bool bConfirmed, CDataArray userData)
        {
            if (bConfirmed)
            {
                CDataArray data = new CDataArray();
                data.Push((int)CustomClient.CLIENT_CUSTOMMSG_SCENE_DOUBLEMOUNT_AGREE);
                data.Push(userData.GetLong(0, 0));
                data.Flush();
            }
        }

        // Owner id, then partner id: the partner now follows the owner.
        public static void OnServerMsgAgree(CDataArray msg)
        {
            ISceneRole partner = IHelp.GetSceneManager().FindRoleByUserID(msg.GetLong(2, 0));
            if (null != partner)
            {
                partner.GetUserProperty().Add(UserPropKey.FOLLOW_TARGET, msg.GetLong(1, 0));
                partner.AddRoleState(enumRoleState.enumWalkRole_Follow);
            }
        }

        // The partner id: it leaves the vehicle it rode.
        public static void OnServerMsgKick(CDataArray msg)
        {
            ISceneRole partner = IHelp.GetSceneManager().FindRoleByUserID(msg.GetLong(1, 0));
            if (null != partner)
            {
                partner.GetUserProperty().Add(UserPropKey.FOLLOW_TARGET, 0L);
                partner.RemoveRoleState(enumRoleState.enumWalkRole_Follow);
            }
        }
    }
}
