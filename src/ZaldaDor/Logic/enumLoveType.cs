namespace ZaldaDor.Logic
{
    // A friend's _isLover: 0 none, 1 the lover, 2 a lover of the other kind
    public enum enumLoveType
    {
        enumLover = 1,
        enumInterLover = 2,
    }
}
