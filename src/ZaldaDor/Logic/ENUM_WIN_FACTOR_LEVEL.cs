namespace ZaldaDor.Logic
{
    // PVE star tiers: the score rate each tier needs, read as ScoreRate0..2
    public enum ENUM_WIN_FACTOR_LEVEL
    {
        ENUM_WIN_FACTOR_LEVEL1 = 0,
        ENUM_WIN_FACTOR_LEVEL2,
        ENUM_WIN_FACTOR_LEVEL3,
        ENUM_WIN_FACTOR_MAX,
    }
}
