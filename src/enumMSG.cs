using ZaldaDor.Net;

/// <summary>
/// Sign-in request: the activity award message with the activity ID and the operation.
/// </summary>
public enum enumMSG
{
    MSG_REQUEST_SIGN_ACTIVITY = (int)CustomClient.CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD,
}

public enum Enum_Activity_Opt
{
    Activity_Sign = 1,
}
