namespace ZaldaDor.Logic
{
    // Kind of red-dot sign the signs manager keeps
    public enum ENSignType
    {
        ENSIGN_TYPE_QUESTION = 1,
        // Sub kind: the mail type
        ENSIGN_TYPE_MAIL = 4,
    }

    // Where within its kind a sign stands
    public enum ENSignIndex
    {
        ENSIGN_QUESTION_ROOT = 0,
    }
}
