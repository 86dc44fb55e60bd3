namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// Config ids of the model items the shop puts on a try-on model by default.
    /// </summary>
    public enum enumModelSubItem
    {
        // The denim trousers of the shop data.
        Clothe_TrousersBlack = 11300001,
    }
}
