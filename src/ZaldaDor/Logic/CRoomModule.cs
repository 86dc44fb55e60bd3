/*
 * Defines room codes: byte-backed room change kinds, room states, bless item ids and rename card
 * item ids.
 */
using ZaldaDor.Net;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Values start at 1, so Count is 7, one more than the six change kinds.
    /// </summary>
    public enum enumChangeRoomInfoType
        : byte
    {
        ChangeScene = 1,               // 场景
        ChangeDanceMusic,              // 第一首演奏曲
        ChangePlayMode,                // 游戏模式
        ChangeBGMusic,                 // 背景音乐
        ChangeRoomName,                // 房间名称
        ChangePassword,                // 房间密码

        Count,
    }

    public enum enumRoomState
    {
        Waiting = 0, //等待
        Dancing, //正在炫舞
        Full, //房间满
        Buzy, //繁忙
        Count,
    }

    /// <summary>
    /// Big_Red follows implicitly as 30007.
    /// </summary>
    public enum enumBless
    {
        Small_Red = 30006,//小红花
        Big_Red,          //大红花
    }

    public enum enumItemID
    {
        Change_name_card = 6,             //修改名称卡
        Change_name_guild = 9,//公会改名卡
        Count = 10,
    }
}
