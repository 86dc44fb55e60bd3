/*
 * Defines codes for chat channels, contact labels and message kinds, along with the progress
 * states of checks, queries, interactive info and chat messages. It also declares the
 * privateMsgArriva delegate, whose handlers receive a CChatInfo together with a long
 * conversationKey. The check and query states jump from their early steps straight to 10, while
 * the chat message states run through consecutive values.
 */
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Channels count up from 0, so enumChatChannel_Count is 8 and can size a per-channel array.
    /// </summary>
    public enum enumChatChannel
    {
        enumChatChannel_Public = 0,
        enumChatChannel_Room,
        enumChatChannel_Guild,
        enumChatChannel_Private,
        enumChatChannel_World,
        enumChatChannel_Redbag,
        enumChatChannel_CoupleWall_Public,
        enumChatChannel_CoupleWall_Express,
        enumChatChannel_Count,
    }

    public enum enumChatContactLabel
    {
        enumChatContactLabel_Friend = 0,
        enumChatContactLabel_Concern,
        enumChatContactLabel_Recently,
        enumChatContactLabel_Guild,
        enumChatContactLabel_Redbag,
        enumChatContactLabel_Count,
    }

    public enum enumMessageType
    {
        enumMessageType_System = 0,
        enumMessageType_Player,
        enumMessageType_Count,
    }

    public enum enumSystemNoticeType
    {
        enumSystemNoticeType_Notice = 0,
        enumSystemNoticeType_Tip,
        enumSystemNoticeType_Count,
    }

    /// <summary>
    /// PlyaerMsgType_Commaon is 0 and the rest follow implicitly, making
    /// PlayerMsgType_EnterIdolShow 7 and PlayerMsgType_Count 8.
    /// </summary>
    public enum enumPlayerMessageType
    {
        PlyaerMsgType_Commaon = 0,
        PlayerMsgType_Praise,
        PlayerMsgType_Gift,
        PlayerMsgType_BeAttention,
        PlayerMsgType_BeFriend,
        PlayerMsgType_Valid_Time,
        PlayerMsgType_Rename,
        PlayerMsgType_EnterIdolShow,
        PlayerMsgType_Count,
    }

    public enum enumServerMessageType
    {
        ServerMsgType_Praise = 0,
        ServerMsgType_Count,
    }

    public enum enumChatMessageType
    {
        enumChatMessageType_Text = 0,//文本消息
        enumChatMessageType_Voice,//语音消息
        enumChatMessageType_Image,//图片消息
        enumChatMessageType_Redbag,//红包消息
        enumChatMessageType_Count,
    };

    /// <summary>
    /// Because of the gap between Begin (1) and End (10), a test such as state &gt;=
    /// enumCheckState_Begin also matches End. Compare for equality to single out the started step.
    /// </summary>
    public enum enumCheckState
    {
        enumCheckState_None = 0,//尚未开始检测
        enumCheckState_Begin = 1,//开始检测
        enumCheckState_End = 10,//检测完成
    };

    /// <summary>
    /// OverTime (2) is below Success (10), so an ordering comparison treats a timed-out query as
    /// less far along than a successful one.
    /// </summary>
    public enum enumQueryState
    {
        enumQueryState_None = 0,//尚未开始查询
        enumQueryState_Send = 1,//已发出查询的请求
        enumQueryState_OverTime = 2,//超时
        enumQueryState_Success = 10,//得到查询结果
    };

    public enum enumInteractiveInfoState
    {
        enumInteractiveInfoState_WaitForUserInfo = 0,//等待处理UserInfo协议
        enumInteractiveInfoState_Ready = 1,//UserInfo协议获得后，数据可用状态
        enumInteractiveInfoState_Count,
    }

    /// <summary>
    /// Values run from 0 to 6 with no gaps, so enumChatMessageState_Count, 7, can size an array
    /// indexed by state.
    /// </summary>
    public enum enumChatMessageState
    {
        enumChatMessageState_WaitForUserInfo = 0,
        enumChatMessageState_Ready = 1,//实时聊天消息，数据可用状态
        enumChatMessageState_History = 2,//加载历史
        enumChatMessageState_HistoryReady = 3,//历史聊天消息，数据可用状态
        enumChatMessageState_Read = 4,//已读消息
        enumChatMessageState_Sending = 5,
        enumChatMessageState_Success = 6,
        enumChatMessageState_Count,
    }
    public delegate void privateMsgArriva(CChatInfo info, long conversationKey);
}
