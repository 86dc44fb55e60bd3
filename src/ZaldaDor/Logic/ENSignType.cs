namespace ZaldaDor.Logic
{
    // Kind of red-dot sign the signs manager keeps
    public enum ENSignType
    {
        ENSIGN_TYPE_QUESTION = 1,
    }

    // Where within its kind a sign stands
    public enum ENSignIndex
    {
        ENSIGN_QUESTION_ROOT = 0,
    }
}
