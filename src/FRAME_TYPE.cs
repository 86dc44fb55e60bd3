/// <summary>
/// Frames of CMonoManager.AddFrame: 1 runs Update, 2 LateUpdate.
/// </summary>
public class FRAME_TYPE
{
    public const int P_R_C_S = 1;
}
