/// <summary>
/// Client requests of the card window: the op code, then id/value pairs of the changed fields.
/// </summary>
public enum enumClientOp
{
    enumWndCtrl_SetCardInfo = 0x3f2,
}
