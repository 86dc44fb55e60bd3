using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Item commands the client sends, under the codes of CustomClient.
    /// </summary>
    public enum NetCmdType
    {
        CMDTYPE_PROP_USE = CustomClient.CustomClient_CUSTOMMSG_USE_ITEM,
        CMDTYPE_PROP_EQUIP = CustomClient.CustomClient_CUSTOMMSG_Equip_ITEM,
        CMDTYPE_RECYCLE_PROP = CustomClient.CustomClient_CUSTOMMSG_Recycle_ITEM,
        CMDTYPE_COMPOSE_CLOTHES = CustomClient.CustomClient_REQUEST_COMPOSE,
    }

    /// <summary>
    /// Pet requests the client sends, under the codes of CustomClient.
    /// </summary>
    public enum OPCODE
    {
        CODE_PETCONFIG_REQUEST = CustomClient.Client_CustomMsg_Pet_Config,
    }

    /// <summary>
    /// Red packet, guild, exchange, store and energy commands, under the codes of CustomClient.
    /// </summary>
    public enum enumCommand
    {
        CSRED_BAG_REQ = CustomClient.CLIENT_CUSTOMMSG_RED_PKT_SEND,
        CSOPEN_RED_BAG = CustomClient.CLIENT_CUSTOMMSG_RED_PKT_OPEN,
        CSGET_RED_BAG = CustomClient.CLIENT_CUSTOMMSG_RED_PKT_GET,
        CSGET_RED_BAG_INFO = CustomClient.CLIENT_CUSTOMMSG_RED_PKT_INFO,
        CSRED_BAG_MINE = CustomClient.CLIENT_CUSTOMMSG_RED_PKT_MINE,
        CSGUILD_BASE_INFO = CustomClient.CLIENT_CUSTOMMSG_GUILD_BASE_INFO,
        LMD_EXCHANGE_CONFIG_QUERY = CustomClient.CustomClient_REQUEST_EXCHANGE_TIMES,
        LMD_EXCHANGE_OPERATION = CustomClient.CustomClient_SEND_EXCHANGE_REQUEST,
        CMD_PRODUCT_INFO = CustomClient.CustomClient_RECHARGE,
        CMD_PRODUCT_INFO_REQ = CustomClient.Client_CustomMsg_GET_PRODUCT_INFO,
        ENERGY_BUY = CustomClient.CustomClient_REQUEST_BUY_ENERGY,
        ENERGY_CONFIG_UPDATE = CustomClient.CustomClient_REQUEST_ENERGY_CONFIG,
        ENERGY_CAPACITY_GET_NEXT_AWARD = CustomClient.CustomClient_GET_ENERGY_AWARD,
    }
}
