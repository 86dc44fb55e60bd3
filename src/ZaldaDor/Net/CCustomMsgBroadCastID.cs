/*
 * Defines custom broadcast message ids with the explicit values 1 and 2.
 */
namespace ZaldaDor.Net
{
    public enum CCustomMsgBroadCastID
    {
        BroadCastID_TenMiss = 1,// 十一周年美女投票 -- 领取票后显示
        BroadCastID_UseDanceFace = 2,
    };

}
