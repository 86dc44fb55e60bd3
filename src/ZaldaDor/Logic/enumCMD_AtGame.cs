/*
 * Names the guild request codes by the CustomClient codes they send, plus the two requests cast
 * from CLIENT_CUSTOMMSG codes. Each value is cast from its CustomClient member, so a value here
 * always equals the code sent and follows it when that code changes.
 */
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    // Guild commands the client sends, by their wire codes
    public enum enumCMD_AtGame
    {
        enumCMD_Guild_Create = (int)CustomClient.CustomClient_Request_Create_Guild,
        enumCMD_Guild_GetBaseInfo = (int)CustomClient.CustomClient_Request_Guild_List_Data,
        enumCMD_Guild_Invitee_Join = (int)CustomClient.CustomClient_Invite_JoinIn_Guild,
        enumCMD_Guild_Invitor_AckJoin = (int)CustomClient.CustomClient_Ack_Invite_JoinIn_Guild,
        enumCMD_Guild_Invitee_IntroduceJoin = (int)CustomClient.CustomClient_Request_JoinIn_Guild,
        /// <summary>
        /// Named Modify here, this sends the code for handing out guild rights.
        /// </summary>
        enumCMD_Guild_Manage_Modify = (int)CustomClient.CustomClient_Distribute_Guild_Right,
        /// <summary>
        /// The kick out value is CustomClient's expel member code.
        /// </summary>
        enumCMD_Guild_Manage_KickOut = (int)CustomClient.CustomClient_Expel_Guild_Member,
        enumCMD_Guild_Manage_TransferMaster = (int)CustomClient.CustomClient_Transfer_Guild_Owner,
        enumCMD_Guild_Manage_Dissolve = (int)CustomClient.CustomClient_Dissolve_Self_Guild,
        enumCMD_Guild_Member_QuitGuild = (int)CustomClient.CustomClient_Quit_Self_Guild,
        enumCMD_Guild_Manage_Writenotice = (int)CustomClient.CustomClient_Guild_Notice_Manage,
        enumCMD_Guild_Base_Serach = (int)CustomClient.CustomClient_Search_Target_Guild,
        enumCMD_Guild_RequestInfo_Base = (int)CustomClient.CustomClient_Request_Guild_Base_Info,
        enumCMD_Guild_RequestInfo_Member = (int)CustomClient.CustomClient_Request_Guild_Member_Info,
        enumCMD_Guild_RequestInfo_Notice = (int)CustomClient.CustomClient_Request_Guild_Notice_Info,
        enumCMD_Guild_RequestInfo_Log = (int)CustomClient.CustomClient_Request_Guild_Log_Info,
        enumCMD_Guild_Invitee_CancelJoin = (int)CustomClient.CustomClient_Cancel_JoinIn_Guild,
        /// <summary>
        /// SaveConcern sends the guild signature manage code.
        /// </summary>
        enumCMD_Guild_SaveConcern = (int)CustomClient.CustomClient_Guild_Signature_Manage,
        enumCMD_Guild_Manage_CancelDissolve = (int)CustomClient.CustomClient_Cancel_Dissolve_Self_Guild,
        /// <summary>
        /// Sends the code that opens the join request list.
        /// </summary>
        enumCMD_Guild_RequestList_OpenWindow = (int)CustomClient.CustomClient_Open_Requst_JoninIn_List,
        enumCMD_Guild_OperateRequest_Join = (int)CustomClient.CustomClient_Process_JoinIn_Request,
        enumCMD_Guild_SignIn = (int)CustomClient.CustomClient_Guild_Member_SignIn,
        enumCMD_Guild_ExtraData_RequestCreateCondition = (int)CustomClient.CustomClient_Get_Create_Guild_Condition,
        /// <summary>
        /// The rename request is cast from a CLIENT_CUSTOMMSG code rather than a CustomClient_ one.
        /// </summary>
        enumCMD_ChangeNameReq_GuildName = (int)CustomClient.CLIENT_CUSTOMMSG_GUILD_RENAME,
        /// <summary>
        /// GetPlayerBossList sends the guild elite info code.
        /// </summary>
        enumCMD_GetPlayerBossList = (int)CustomClient.CLIENT_CUSTOMMSG_GET_GUILD_ELITE_INFO,
    }
}
