/*
 * Collects small codes for feedback tickets, server list status and labels, PVE modes and the SIT
 * set. It also declares two timer callback delegate types: one takes no arguments and the other
 * receives a CDataArray.
 */
using ZaldaDor.Net;


namespace ZaldaDor.Logic
{
    /// <summary>
    /// Finished jumps to 4 after Accept (1), so the values 2 and 3 have no name here.
    /// </summary>
    public enum QuestionHandleState
    {
        Examine = 0, // 审核中
        Accept,      // 受理中
        Finished = 4, // 处理完成
    }

    public enum QuestionType
    {
        Bugs = 1, // Bug反馈
        Proposal, // 有什么玩法建议
        Complaint, // 投诉举报
        Other, // 其它
    }

    /// <summary>
    /// Backed by byte, so each value fits in a single byte.
    /// </summary>
    public enum ServerState : byte
    {
        CROWD = 1,// 拥挤
        BUSY,// 火爆
        FREE, // 空闲
        MAINTAIN,// 维护
        MAX, // 最大值
    }

    public enum ServerLabel : byte
    {
        NEW = 1, // 最新
        RECOMMEND, // 推荐
        HOT, // 火爆
        NORMAL, // 普通
        MAX, // 最大值
    }

    public enum PVE_MODE
    {
        PVE_MODE_PERSONAL = 1, // 单人
        PVE_MODE_GUILD = 2,    // 双人
    }

    public enum SIT
    {
        PVE = 1,
        PVP = 2,
        VIP = 3,
        RequestRecharge = 4,
        ConfirmRecharge = 5,
        AddGold = 6,
        AddDiamond = 7,
        Exchange = 11,
        Count = 12
    };

    public enum SDT
    {
        Count = 0
    };

    public delegate void TimerCallbackProc();

    public delegate void TimerCallbackProcCP(CDataArray cd);
}
