using ZaldaDor.Net;

/// <summary>
/// Ids of the custom requests the couple, membership and profess windows send; the same numbers as
/// in CustomClient, under the names those windows use.
/// </summary>
public enum D2S_MSGID
{
    MSGID_GET_VIP_INFO = CustomClient.CustomClient_REQUEST_MEMBER,
    D2S_MSGID_GET_MEMBER_RETURN = CustomClient.CustomClient_REQUEST_MEMBER_GIFT,
    D2S_MSGID_MASTER = CustomClient.CustomClient_REQUEST_PROFESS,
    D2S_MSGID_SEND_QINMIDU = CustomClient.CustomClient_REQUEST_LOVERS_DATA,
    D2S_MSGID_MAKE_WATER = CustomClient.CustomClient_REQUEST_WATER_LOVE_TREE,
    D2S_MSGID_GET_GIFT = CustomClient.CustomClient_REQUEST_COUPLE_GIFT,
    MSGID_RESET_MARRIAGE = CustomClient.CustomClient_REQUEST_RELIVE_LOVERS,
    D2S_MSGID_LOVE_HIS = CustomClient.CustomClient_REQUEST_LOVE_LOG,
    D2S_MSGID_JINYUANJIE_XIALU_JOINQUEUE = CustomClient.CustomClient_REQUEST_APPLY_MARRY,
    MSGID_GIVEUP_MARRIAGE = CustomClient.CustomClient_REQUEST_BREAK_MARRAY,
    D2S_MSGID_XIAYU_JIANGE_LIST = CustomClient.CustomClient_REQUEST_MARRAY_BLESSLIST,
    // Gift (1) or boo (2) thrown at the other role in the profess room.
    MSGID_SHIT = 0x5F1,
    // Leaving the profess room for the lobby, as the other rooms do.
    D2S_MSGID_ROLE_LEAVE = 100,
}
