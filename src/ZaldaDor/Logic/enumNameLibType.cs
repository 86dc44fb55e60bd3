namespace ZaldaDor.Logic
{
    // The three parts of a random role name; a name order's digits pick them
    public enum enumNameLibType
    {
        enumNameLibPrefix = 0,
        enumNameLibMiddle,
        enumNameLibPostfix,
        enumNameLibCount,
    }
}
