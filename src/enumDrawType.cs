/// <summary>
/// The wish fountain's draw request: the currency, then the number of draws.
/// </summary>
public enum enumDrawType
{
    enumDrawType_Gold = 1,
    enumDrawType_Diamond = 2,
}

public enum enumDrawItemNum
{
    enumDrawItemNum_GoldOne = 1,
    enumDrawItemNum_GoldTen = 10,
    enumDrawItemNum_DiamondOne = 1,
    enumDrawItemNum_DiamondTen = 10,
}
