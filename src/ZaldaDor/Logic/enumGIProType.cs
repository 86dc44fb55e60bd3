namespace ZaldaDor.Logic
{
    /// <summary>
    /// The pay type a buy request names: diamonds (5) or bound diamonds (14), as the shop sends them.
    /// </summary>
    public enum enumGIProType
    {
        enumGIProType_Diamond = 5,
        enumGIProType_BindDiamond = 14
    }
}
