namespace ZaldaDor.Logic
{
    /// <summary>
    /// Main types of the activity list, in the order of the activity page's tabs.
    /// </summary>
    public enum eActivtyType
    {
        MarvellousAcitvity,
        NewPlayerAcitvity,
        NewServerActivity,
        SpecialActivity,
    }
}
