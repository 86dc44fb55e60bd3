namespace ZaldaDor.Logic
{
    /// <summary>
    /// Custom messages the client sends (the first number of the CDataArray).
    /// </summary>
    public enum enumMsgSend
    {
        SMsgSend_StudyDanceComplete = 1095,
    }
}
