/// <summary>
/// The wish fountain's draw request: the currency, then the kind of draw (LotteryType: 3 one with
/// gold, 4 one with diamonds, 5 and 6 ten), as the reward window's "again" buttons send it.
/// </summary>
public enum enumDrawType
{
    enumDrawType_Gold = 1,
    enumDrawType_Diamond = 2,
}

public enum enumDrawItemNum
{
    enumDrawItemNum_GoldOne = 3,
    enumDrawItemNum_DiamondOne = 4,
    enumDrawItemNum_GoldTen = 5,
    enumDrawItemNum_DiamondTen = 6,
}
