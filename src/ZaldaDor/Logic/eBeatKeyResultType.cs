namespace ZaldaDor.Logic
{
    // A PVE stage's pass condition kinds, as their factors' GetFactorType gives them
    public enum eBeatKeyResultType
    {
        BeatKeyResult,
        BeatKeyWinPoint,
        BeatKeyScore,
        BeatKeyCombo
    }
}
