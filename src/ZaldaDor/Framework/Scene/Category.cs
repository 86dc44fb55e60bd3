namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// Part ids of the left and right sock, whose preview moves the dancer forward.
    /// </summary>
    public enum Category
    {
        Cate_LEsock = 80,
        Cate_RIsock = 81
    }
}
