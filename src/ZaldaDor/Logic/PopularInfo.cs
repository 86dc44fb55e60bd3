namespace ZaldaDor.Logic
{
    /// <summary>
    /// Popularity one player gave another: praises, flowers, gifts and their charm totals.
    /// </summary>
    public class PopularInfo
    {
        public long nUserId;
        public string wstrName = string.Empty;
        public int nSex;
        public long nHeadId;
        public int nPraiseCount;
        public int nRoseCount;
        public int nLilyCount;
        public int nPerfumeCount;
        public int nCrystalCount;
        public int nTotalChamCount;
        public int nGiveFashionCount;
        public int nTotalBlueDiamond;
        public int nTotalMoreMeat;
        public int nTotalFruitPie;
        public int nTotalCake;
        public int nTotalCocktail;
        public int nTotalLipstick;
    }
}
