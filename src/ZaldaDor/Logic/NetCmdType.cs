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
}
