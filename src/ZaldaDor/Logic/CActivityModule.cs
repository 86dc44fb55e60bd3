/*
 * Defines the integer codes for activities, activity templates, activity categories, gift item
 * ids, award claim states and top-ranking reward tiers. They are plain enums with no behavior.
 * Many members carry explicit, non-contiguous values, so these codes cannot be walked by simple
 * increment or used directly as dense array indexes. The trailing Max members mean different
 * things: in enumActivityType and TopRewardType, Max equals the number of members, but in
 * enumActivityTempleteType it is one higher.
 */
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Ids are explicit and sparse (14 jumps to 17, 28 to 37, 52 to 1000), so checking for a known
    /// activity means testing membership, not comparing against bounds. The -1 member sits below
    /// every positive id.
    /// </summary>
    public enum enumActivity
    {
        Activity_WaitForMore = -1,//活动未开启
        Activity_GiftExchange = 1,// 礼品兑换
        Activity_FstRechargeAward = 2,// 首充礼券
        Activity_NewPlayerAward = 3,// 新手领奖
        Activity_LoginAward = 4,// 累登送礼
        Activity_OnlineAward = 5,// 在线领奖
        Activity_FstWinAward = 6,// 首胜礼券
        Activity_DoubleAward = 7,// 双倍经验
        Activity_CardAward = 8,// 点卡赠送

        Activity_SignAward = 9,// 签到送东币
        Activity_LevelAward = 10,// 升级

        Activity_Valentine_Day = 11,// 情人节礼券
        Activity_New_Year_Eve = 12,// 跨年瓜分固定奖池
        Activity_SignIn_new = 13,// 定时登录活动替换

        Activity_DayRecharge = 14,// 累计充值送礼券
        Activity_Trevi_Discount = 17,// 折扣活动
        Activity_InGuildAward = 18,//公会得奖
        Activity_ComulRecharge = 22,// 累积充值
        Activity_ItemExchange = 24,// 道具兑换礼品
        Activity_UpgradeLevelNew = 25,// 新渠道升级送奖

        Activity_SingleRechargeDiscount = 27,//单笔限时优惠活动；东方币折扣销售
        Activity_AccumulateRechargeDiscount = 28,
        Activity_AccumulateUseSpeaker = 37,//累计送奖和许愿活动
        Activity_AccumulateGoldWish = 38,//累计充值东币额度送道具

        Activity_AccumulateDiamondWish = 39,//累计消费钻石购物额度送道具
        
        Activity_BuyGiftPackage = 48,//购买礼包
        Activity_RechargeRebate = 49,//返利活动
        Activity_KeepLogin = 50,//连续登陆
        Activity_DuobaoDiscount = 52,// 折扣活动

        Activity_Member = 1000,// 会员活动
    }

    public enum enumActivityTempleteType
    {
        SingleLevel = 1,                            // 单级模板
        MultiLevel = 2,                             // 多级模板
        AdvertiseModel = 3,                         // 打捞灯塔模板
        MultiLevelWithMoney = 4,                    // 累积充值送钱
        /// <summary>
        /// Max takes the next implicit value, 5. Because templates start at 1, this is one above
        /// the highest template, not the template count of 4.
        /// </summary>
        Max,
    }

    public enum enumActivityType
    {
        Marvellous = 0,                             // 精彩活动
        NewPlayer = 1,                              // 新手活动
        NewServer = 2,                              // 新服活动
        Special = 3,                                // 特色活动
        /// <summary>
        /// Categories start at 0, so Max is 4, equal to the number of categories, and can size an
        /// array indexed by category.
        /// </summary>
        Max,
    }

    public enum enumGift
    {
        GIFT_NONE = 0,                              // 无
        GIFT_ROSE = 30001,                          // 玫瑰花
        GIFT_LILY = 30002,                          // 百合花
        GIFT_PERFUME = 30003,                       // 香水
        GIFT_CRYSTAL = 30004,                       // 水晶
        GIFT_CANDY = 30005,                         // 喜糖
    }

    public enum enumAwardState
    {
        Invalid = -1,                               // 无效
        Accepted = 0,                               // 已领取
        EnableAccept = 1,                           // 可领取
        /// <summary>
        /// AcceptNow is an alias holding the same value 1 as EnableAccept. The two names compare
        /// equal and cannot both appear as case labels in one switch.
        /// </summary>
        AcceptNow = EnableAccept,
        DisableAccept = 2,                          // 不可领取
    }

    /// <summary>
    /// Every member after the first is numbered implicitly, so TopRewardType_Top_Hundred is 4 and
    /// TopRewardType_Top_Fifty is 5. Inserting a member shifts every later value.
    /// </summary>
    internal enum TopRewardType
    {
        TopRewardType_First = 0,
        TopRewardType_Second,
        TopRewardType_Third,
        TopRewardType_Top_Ten,
        TopRewardType_Top_Hundred,
        TopRewardType_Top_Fifty,
        TopRewardType_Max,
    }
    
}
