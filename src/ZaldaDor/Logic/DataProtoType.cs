using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Request names the room and wish-fountain logic sends, on the client codes that carry them.
    /// </summary>
    public enum DataProtoType
    {
        net_modify_property_player = (int)CustomClient.CustomClient_CHANGE_ROOM_INFO,
        net_query_draw_data = (int)CustomClient.CustomClient_GET_TREVI_DATA,
        net_start_draw = (int)CustomClient.CustomClient_GET_TREVI_LOTTERY_AWARD,
        net_query_legend_item_data = (int)CustomClient.CustomClient_GET_TREVI_LEGEND_AWARD,
    }
}
