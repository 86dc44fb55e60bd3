using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One page of the world chat channels and the channel the player is in.
    /// </summary>
    public class CChannelInfo
    {
        public List<string> channelList = new List<string>();
        public string curChannelId = string.Empty;
        public int curPage = 1;
        public int maxPage = 1;
    }
}
