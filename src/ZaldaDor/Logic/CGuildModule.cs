/*
 * Holds guild codes: member ranks, the rights a rank may hold, list view states and log entry
 * kinds. Each enum ends with a Count or MAX member.
 */
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Ranks start at 1, so enumGuildIndentity_Count is 4, one above the highest rank rather than
    /// the number of ranks.
    /// </summary>
    public enum enumGuildIndentity
    {
        enumGuildIndentity_President = 1, //会长 
        enumGuildIndentity_VicePresident = 2, //副会长
        enumGuildIndentity_Member = 3, //会员
        enumGuildIndentity_Count,
    }

    /// <summary>
    /// Invalid holds 0 and real rights run from 1 to 7. enumGuildRight_Count, 8, can therefore size
    /// an array indexed directly by right value, with slot 0 left unused.
    /// </summary>
    public enum enumGuildRight
    {
        enumGuildRight_Invalid = 0,

        enumGuildRight_Invite = 1, //邀请
        enumGuildRight_Quit = 2, //退出
        enumGuildRight_Expel = 3,  //驱逐
        enumGuildRight_Notice = 4, //公告
        enumGuildRight_DistributeRight = 5, //权限分配
        enumGuildRight_Transfer = 6, //转让
        enumGuildRight_Dissolve = 7, //解散

        enumGuildRight_Count,
    }

    public enum enumGuildListState
    {
        GUILD_LIST_BASE_INFO = 0,	//公会基础信息
        GUILD_LIST_MY_GUILD = 1,	//我的公会信息
        GUILD_LIST_SEARCH_RESULT = 2,	//公会查询结果
        GUILD_LIST_MAX = 3,	//最大值
    }

    /// <summary>
    /// Only the first log type is explicit, at 1, and the rest count up implicitly.
    /// enumGuildLogType_ChangeName is 20 and enumGuildLogType_Count is 21, and reordering members
    /// changes their numeric values.
    /// </summary>
    public enum enumGuildLogType
    {
        enumGuildLogType_Create = 1,
        enumGuildLogType_RequestDissolve,
        enumGuildLogType_CancelDissolve,
        enumGuildLogType_Dissolve,
        enumGuildLogType_RequestJoin,
        enumGuildLogType_CancelJoin,
        enumGuildLogType_AllowJoin,
        enumGuildLogType_RefuseJoin,
        enumGuildLogType_InviteJoin,
        enumGuildLogType_Join,
        enumGuildLogType_Quit,
        enumGuildLogType_Expel,
        enumGuildLogType_Promotion,
        enumGuildLogType_Demotion,
        enumGuildLogType_Transfer,
        enumGuildLogType_Contribition,
        enumGuildLogType_EditSign,
        enumGuildLogType_EditNotice,
        enumGuildLogType_GuildLevelUp,
        enumGuildLogType_ChangeName,
        enumGuildLogType_Count,
    }
    
}
