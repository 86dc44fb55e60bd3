using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One idol row of the idol show: who, ranks, popularity counts and photo ids.
    /// </summary>
    public class CIdolInfo
    {
        public long _userID;
        public string _name = string.Empty;
        public int _sex;
        public int _headBox;
        public long _photoHeadID;
        // 1 for a collected player who is not on the list
        public int _isNotIdol;
        // 1 when the main role has collected this idol
        public int _nStoreFlag;
        public int _CurrRankIndex;
        public int _nUpWeekRankIndex;
        public int _nMaxRanking;
        public int _nlnRankWeekCount;
        public int _nWelcomeValue;
        public int _nPraise;
        public int _nHasPraised;
        public int _nGiveGiftCount;
        public int _nGiveFashCount;
        public int _nPhotoCount;
        public List<long> _photoIds = new List<long>();
    }
}
