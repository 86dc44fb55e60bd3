/// <summary>
/// Logic controller told by CMonoCtrllorManager when the level changes or the game resets; each
/// one registers itself when it is made.
/// </summary>
public class IMonoCtrllor
{
    public IMonoCtrllor()
    {
        CMonoCtrllorManager.OnRegController(this);
    }

    public virtual void OnLevelChanged()
    {
    }

    public virtual void OnReset()
    {
    }
}
