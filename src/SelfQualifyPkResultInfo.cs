/// <summary>
/// The main role's result of one qualifying match; Result stays -1 until a result arrives.
/// </summary>
public class SelfQualifyPkResultInfo
{
    public int Result = -1;
    public int GameType;
    public int Grade;
    public int oriGrade;
    public string GradeName = "";
    public int QualifyLevel;
    public int OriLevel;
    public int Score;
    public int OriSocre;
    public int StarAll;
    public int StarNum;
    public int RankNum;
    public int WinningStreak;
}
