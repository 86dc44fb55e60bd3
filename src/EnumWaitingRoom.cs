/// <summary>
/// Waiting room values: a member's ReadyState (0 or 1) and the room's dancing State; the main
/// role's busy states for opening the bag or shop there; the request that changes ReadyState.
/// </summary>
public enum enumWaitingRoomState
{
    NotReadyState = 0,
    IsReadyState = 1,
    WAIT_ROOM_STATE_DANCE = 2,
}

public enum EnumWaitingState
{
    WAITING_SHOP = 1,
    WAITING_BAG = 2,
    WAAITING_DEFUALT = 3,
}

public enum MESSAGE_TYPE
{
    MSG_REQUEST_CHANGESTATE = 0x441,
}

// The room's RoomLvType: whether its songs take the normal level or only the easy one.
public enum enumSongLvType
{
    NORMAL_AND_EASY = 0,
    ONLY_EASY = 1,
}
