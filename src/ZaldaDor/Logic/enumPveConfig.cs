namespace ZaldaDor.Logic
{
    /// <summary>
    /// Tags of the PVE config files that CPveManager queues, one per parser.
    /// </summary>
    public enum enumPveConfig
    {
        LEVEL_CONFIG = 0,
        GROUP_CONFIG,
        PLOT_CONFIG,
        GUILD_STAGE,
    }
}
