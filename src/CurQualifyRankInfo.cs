/// <summary>
/// The main role's place in the qualifying ranking: MyRankNum is below 0 while unranked;
/// RankListFlag 0 marks the running list, any other value the last one.
/// </summary>
public class CurQualifyRankInfo
{
    public int MyRankNum = -1;
    public int RankListFlag;
    public string RankListDec = "";
}
