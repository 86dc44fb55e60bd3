/// <summary>
/// One server-provided qualifying level: grade, star counts and name.
/// </summary>
public class QualifyLevelInfo
{
    public int Grade;
    public int Starall;
    public int Star;

    public string Gradename;
}
