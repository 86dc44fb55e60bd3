namespace ZaldaDor.Logic
{
    /// <summary>
    /// One line of the scrolling broadcast; msgType picks its colour and backdrop (0 to 5).
    /// </summary>
    public class BroadMessage
    {
        public string msg;
        public int msgType;

        public BroadMessage(string text, int type)
        {
            msg = text;
            msgType = type;
        }
    }
}
