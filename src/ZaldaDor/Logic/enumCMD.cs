/*
 * Names the friend and blacklist request codes; each value is cast from the matching CustomClient
 * code, so converting between the two enums keeps the number.
 */
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    // Friend and invite commands the client sends, by their wire codes
    public enum enumCMD
    {
        enumPHP2Game_UpdateInviteFriendInfo = (int)CustomClient.CustomClient_REQUEST_INVITE_LIST,
        enumPHP2Game_SearchUser = (int)CustomClient.CustomClient_Search_Near_Roles,
        enumPHP2Game_UserFriendList = (int)CustomClient.CustomClient_Request_Friends_List,
        enumPHP2Game_BeSpecialFriend = (int)CustomClient.CustomClient_Request_Attention_Friend,
        enumPHP2Game_AddBlackUser = (int)CustomClient.CLIENT_CUSTOMMSG_ADD_BLACKUSER,
        enumPHP2Game_DeleteBlackUser = (int)CustomClient.CLIENT_CUSTOMMSG_DELETE_BLACKUSER,
    }
}
