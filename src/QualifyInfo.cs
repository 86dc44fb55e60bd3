/// <summary>
/// One player's ranked-match standing in a mode: grade, stars, record and list rank.
/// </summary>
public class QualifyInfo
{
    public long UserID;
    public long HeadPhotoID;
    public int Sex;
    public int HeadBoxID;
    public string PlayerName = string.Empty;
    public int ModeName;
    public int Grade;
    public string GradeName = string.Empty;
    public int QualifyLevel;
    public int StarNum;
    public int StarAll;
    public int Score;
    public int MyRankNum;
    public int TotalGameNum;
    public int WinCount;
    public float WinRate;
}
