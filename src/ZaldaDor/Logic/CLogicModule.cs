using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public enum enumPersonPage
    {
        /// <summary>
        /// The values run on from 0 in order, so putting a member in this first run moves every
        /// later value up to the explicit 32.
        /// </summary>
        PersonPage_Main,                        // 精彩活动 10月27日元素增加活动入口
        PersonPage_Shop,                        // 商城
        PersonPage_MyPackage,                   // 背包
        PersonPage_Friend, 						// 好友
        PersonPage_Message, 					// 私信
        PersonPage_SystemSet, 					// 系统设置
        PersonPage_PVE,							// pve
        PersonPage_PlayMode,					// 游戏模式
        PersonPage_Card,						// 名片
        PersonPage_Task,						// 任务
        PersonPage_TopList,						// 排行榜
        PersonPage_Guild,						// 公会信息
        PersonPage_VIP,							// VIP
        PersonPage_Chat,						// 聊天
        PersonPage_Lottery,		    			// 新手抽奖
        PersonPage_SignIn,		    			// 签到送礼
        PersonPage_Activity,	    			// 活动
        PersonPage_CreateRoom,   				// 创建房间
        PersonPage_Recharge,	    			// 充值
        PersonPage_SpeakerBox,		            // 喇叭

        PersonPage_MenuList,                    // 菜单列表
        PersonPage_Exchange,                    // 兑换
        PersonPage_Wish,                        // 许愿

        PersonPage_GuideVer2,                   // v2版本新手引导

        PersonPage_Gift,			            // 赠送礼物
        PersonPage_Achievement,                 // 成就系统

        PersonPage_FstRecharge,                 // 首充活动
        PersonPage_ActivityBill,                // 活动担保

        PersonPage_EnergyValue,                // 能量值

        PersonPage_WorkShop,                    // 工坊界面

        /// <summary>
        /// Pinned at 32, so the next members are 33 on up to 124, just below the explicit 125.
        /// </summary>
        PersonPage_Profess = 32,			// 工坊界面

        PersonPage_OnlineReward,                 // 在线奖励活动

        PersonPage_LoveCard,                     // 情侣卡显示

        PersonPage_DayRecharge,                  // 累计充值活动

        PersonPage_LoveHis,                      // 情侣历程

        PersonPage_GiftList,                     // 礼物列表

        PersonPage_GuildInfo,                    // 工会情况
        PersonPage_ChangeName,                   // 改名
        PersonPage_MarryList,                    // 民政局登记
        PersonPage_MarryCandy,                   // 喜糖
        PersonPage_Bless,                        // 祝福
        PersonPage_PveSweep,                     // PVE普通轻松过关
        PersonPage_CustomShop,                   // 明星舞台秀及自定义物品兑换
        PersonPage_ContriShop,                   // 公会贡献物品商店
        PersonPage_Member,                       // VIP界面
        PersonPage_GuildChallenge,               // 公会新春秀
        PersonPage_GuildChallengeTeam,           // 公会福娃配
        PersonPage_IdolShow,                     // 偶像秀功能入口
        PersonPage_Qualifying,                   // 巅峰竞速资格赛界面
        PersonPage_createRole,                   // 角色创建
        PersonPage_Introduction,                 // 角色自述
        PersonPage_loading,                      // 场景
        PersonPage_Login,                        // 角色登陆
        PersonPage_marriage,                     // 大厅
        PersonPage_Personal,                     // 个人中心
        PersonPage_stage,                        // 舞台显示
        PersonPage_start,                        // 开始菜单
        PersonPage_waitingRoom,                  // 等至房间
        PersonPage_MainPet,                      // 主界面宠物
        PersonPage_LevelUpReward,                // 升级获得奖励
        PersonPage_WaitingRoomInvite,            // 等至房间舞伴邀请
        PersonPage_WaitingRoomSetRoom,           // 等待场景房间号设置
        PersonPage_WaitingRoomSetSong,           // 等待场景选歌
        PersonPage_FruitMachine,                 // 玩家背包水果机获得界面
        PersonPage_FruitMachineChoose,           // 水果机主界面
        PersonPage_WaitingRoomSetScene,          // 等待房间场景设置
        PersonPage_WaitingRoomSetMode,           // 等待房间游戏模式设置
        PersonPage_MessageBox,                   // 消息提示
        PersonPage_MessageHint,                  // 冒泡提示
        PersonPage_Emotion,                      // 表情
        PersonPage_PageTips,                     // 百宝箱界面物品提示
        PersonPage_MusicInfoHis,                 // 歌曲详细信息
        PersonPage_Props,                        // 道具界面
        PersonPage_AchievementMuseum,            // 成就馆
        PersonPage_Constellation,                // 星座界面
        PersonPage_SendEquip,                    // 赠送装备
        PersonPage_Determine,                    // 购买确认界面
        PersonPage_TileList,                     // 称号列表界面
        PersonPage_FashionStars,                 // 舞台秀界面
        PersonPage_Popularity,                   // 人气值弹出
        PersonPage_ZZSysBroadcast,               // 系统滚动公告
        PersonPage_ItemGetBox,                   // Item获得提示框
        PersonPage_AnimationTips,                // 动画界面
        PersonPage_RankingsPanel,                // 排行榜界面
        PersonPage_Amount,                       // 金额
        PersonPage_RenewBox,                     // 会员续费确认框
        PersonPage_CurrencyGet,                  // 货币获取框
        PersonPage_TaskRewardChoose,             // 任务奖励选择框
        PersonPage_SubViewCard,                  // 查看个人名片
        PersonPage_CountDown,                    // 倒计时界面
        PersonPage_ChatMe,                       // 聊天界面
        PersonPage_ChatOther,                    // 聊天界面
        PersonPage_FruitMachineIntegralMall,     // 积分商城
        PersonPage_Guide,                        // 引导界面
        PersonPage_BigWinner,                    // 大奖界面
        PersonPage_IntegralRanking,              // 积分排行
        PersonPage_ShopBuying,                   // 商城购买提示
        PersonPage_FruitMachineResult,           // 水果机押注结果
        PersonPage_FruiMachineHistory,           // 水果机押注历史
        PersonPage_PetbirthEffect,               // 宠物孵化特效
        PersonPage_FruiMachinePopAward,          // 水果机弹出礼品领取提示框
        PersonPage_FruiMachineMyOrder,           // 水果机个人押注历史记录
        PersonPage_FruiMachineWriteOrder,        // 水果机个人写守注
        PersonPage_BeatKeyClassical,             // 打击感经典模式
        PersonPage_PveStory,                     // 剧情界面
        PersonPage_MaterialGet,                  // 材料获得界面
        PersonPage_MaterialUpdate,               // 材料合成特效界面
        PersonPage_Blance,                       // 连击界面
        PersonPage_ActivityMenberRenew,          // 会员续费界面
        PersonPage_IdolShowGift,                 // 偶像秀赠送礼物
        PersonPage_WorkShopSelect,               // 工坊主界面
        PersonPage_MagicWorkShopMain,            // 魔法工坊主界面
        PersonPage_MagicWorkShopIllustrated,     // 魔法工坊图鉴界面
        PersonPage_MagicWorkShopChooseItem,      // 魔法工坊选择界面
        PersonPage_MagicWorkShopFlood,           // 魔法工坊注水界面
        PersonPage_MagicWorkShopUpgrade,         // 魔法工坊升级界面
        PersonPage_MagicWorkShopShow,            // 魔法工坊result信息
        PersonPage_MagicWorkShopFloodHelp,       // 魔法工坊注水界面详细信息
        PersonPage_MagicWorkShopUpgradeHelp,     // 魔法工坊升级界面详细信息
        PersonPage_FirstRechargeDisplay = 125,   // 首充展示界面
        PersonPage_InterActive,                  // 互动话题界面逻辑处理
        PersonPage_FamilySelect,                 // 家庭-称呼选择界面逻辑处理
        PersonPage_FamilyWnd,                    // 家庭-姓名、功能按钮管理界面逻辑处理
        PersonPage_FamilyConclude,               // 家庭-整合界面逻辑处理
        PersonPage_FamilyPing,                   // 家庭-匹配界面逻辑处理
        PersonPage_FamilySelectType,             // 家庭-选择界面逻辑处理
        PersonPage_ChatRoomSet,                  // 聊天房间界面逻辑处理
        PersonPage_Indiana,                      // 夺宝界面
        PersonPage_LotteryShop,                  // 扭蛋商店
        /// <summary>
        /// Jumps to 200, so PersonPage_Waitting is 201 and PersonPage_CommonMask is 202.
        /// </summary>
        PersonPage_PersonalEffectWnd = 200,      // 个人特效界面

        // 动画播放过程中界面, 新加界面在这个以下(等待，公共遮罩界面不在这个范围内的时候把界面隐掉)
        PersonPage_Waitting,                     // .....等待

        PersonPage_CommonMask,   				 //公共遮罩界面
        /// <summary>
        /// Set to 301, above both the 200 run and the lower blocks.
        /// </summary>
        PersonPage_PersonalAvatarBG = 301,//个人头像时装

        /// <summary>
        /// Restarts at 135, so this run takes 135 to 159 and ends just below
        /// PersonPage_LanguageSelect at 160; adding members here can collide with 160.
        /// </summary>
        PersonPage_RedbagSend = 135,  // 发红包
        PersonPage_RedbagOpen,  // 开红包
        PersonPage_RedbagGet,   // 领取红包
        PersonPage_RedbagResult, // 领取红包结果
        PersonPage_RedbagMine, // 我抢到危险包
        PersonPage_LotterySelect, // 扭蛋选择界面
        PersonPage_GiftPreview,  // 明星时装套装预览
        PersonPage_BuyGiftPakage, // 购买礼包界面

        PersonPage_ExitGame,                    // 退出询问界面

        PersonPage_PropsDetail, // 道具详细界面
        PersonPage_CoupleEntrance, // 情侣墙

        PersonPage_CoupleWall,
        PersonPage_PublishCoupleWallInfo,
        PersonPage_CoupleWallExpress,
        PersonPage_SeeCoupleWallExpressDetail,
        PersonPage_SeeCoupleWallPublicDetail,  // 看公开告白
        PersonPage_MagicRemove, //魔法工坊洗点界面
        PersonPage_NewGuildChallenge,
        PersonPage_NewMessageBox,   // 消息窗口
        PersonPage_GuildEnergy,

        PersonPage_SmallShop,       // 商城小街商店界面

        PersonPage_GuideHelp,       // 引导帮助界面
        PersonPage_HideScene,//隐藏3DScene
        PersonPage_LotteryConfirm, // 扭蛋确认        

        /// <summary>
        /// All ids must stay below PersonPage_MaxVal.
        /// </summary>
        PersonPage_LanguageSelect = 160, // 语言切换界面

        // 界面定义值不要越过1000, 如果需要新添枚举值，进来看看什么位置空缺需要的地方
        PersonPage_MaxVal = 1000,
    }

    public enum enumCDKey
    {
        /// <summary>
        /// Starts at 1, so the two forum values are 4 and 5.
        /// </summary>
        enumCDKey_NovicePackage = 1, //新手礼包
        enumCDKey_Privilege = 2, //新手特权
        enumCDKey_Guild = 3, //公会建设
        enumCDKey_Forum_1 = 4,//论坛1层活动
        enumCDKey_Forum_2 = 5,//论坛2层活动
    };
    
    // 歌曲组
    public enum enumSongGroup
    {
        enumSongGroup_All = 0, // 全部歌曲
        enumSongGroup_Hot, // 热门歌曲
        enumSongGroup_New, // 最新歌曲
        enumSongGroup_Chinese, // 华语歌曲
        enumSongGroup_United, // 欧美歌曲
        enumSongGroup_Japan, // 日语歌曲
        enumSongGroup_Count,
    };
    
    // 游戏模式
    public enum enumDifficutyLevel
    {
        /// <summary>
        /// Easy is 0, Normal is 1 and Hard is 2, while Classical_Normal is fixed at 10.
        /// </summary>
        Easy, // 简单
        Normal, // 正常
        Hard, // 魔鬼
        Classical_Normal = 10, //经典模式 + 难度3
    };
    
    // 随机音乐
    public enum enumRandomMusicRange
    {
        /// <summary>
        /// Negative values pick a group of songs instead of a single song, and 0 means no pick.
        /// </summary>
        None = 0, //
        All = -1, // 任意歌曲
        Hot = -2, // 热歌
        New = -3, // 新歌
        CN = -4, // 华语
        EU = -5, // 欧美
        JK = -6, // 日语
    }
    
    //玩家在线状态
    public enum enumOnlineState
    {
        /// <summary>
        /// Numbers 7 to 9 are skipped, so the marry states sit at 10 and 11.
        /// </summary>
        enumOnlineState_Offline = 0, //离线
        enumOnlineState_InLobby = 1, //大厅
        enumOnlineState_InPVE = 2, //PVE中
        enumOnlineState_QualifyMatch = 3, // 资格赛场景
        enumOnlineState_WaitDance = 4, // 等待房间
        enumOnlineState_DanceReady = 5, // 开始游戏中
        enumOnlineState_InDance = 6, // 歌曲场景中
        enumOnlineState_WaitMarry = 10, // 民政局候选区
        enumOnlineState_BusyMarry = 11,//民政局忙碌
    };

    public enum enumCardParams
    {
        /// <summary>
        /// Parameter ids start at 1 and run without gaps, so enumCardParam_Background is 25.
        /// </summary>
        enumCardParam_UserID = 1, // UserID
        enumCardParam_Name, // 名字
        enumCardParam_Sex, // 性别
        enumCardParam_VIP, // VIP
        enumCardParam_Charm, // 喜欢数量
        enumCardParam_Level, // 等级
        enumCardParam_TitleID, // 称号
        enumCardParam_StarSign, // 星座
        enumCardParam_Home, // 归属城市
        enumCardParam_Distance, // 相隔城市
        enumCardParam_Praise, // 被点赞总数
        enumCardParam_EnablePraise, // 是否可以点赞
        enumCardParam_ProfileSign, // 个性签名
        enumCardParam_EnableFocus, // 是否可以查看
        enumCardParam_Description, // 星点封面内容
        enumCardParam_HeadPhotoID, // 头像
        enumCardParam_Fashion, // 魅力值,
        enumCardParam_CurExp, // 当前经验值
        enumCardParam_LevelUpExp, // 升级经验值
        enumCardParam_RechargedValue, // 累计充值值
        enumCardParam_GuildName, // 公会名
        enumCardParam_Guide, // 指路牌
        enumCardParam_MemberLevel, // 会员等级
        enumCardParam_HeadBox, // 头像框
        enumCardParam_Background, // 背景
        
    };

    public enum enumFriendType
    {
        /// <summary>
        /// Values run 0 to 3, and enumFriendType_Max is 4.
        /// </summary>
        enumFriendType_Friend = 0,// 好友
        enumFriendType_Focused,// 关注
        enumFriendType_Fans,// 粉丝
        enumFriendType_Black,// 黑名单
        enumFriendType_Max,// 最大值
    }

    public enum enumFriendPage
    {
        enumPageList = 0,
        enumPageSearch,
        enumPageMax,
    }

    public enum enumGiftListMode
    {
        enumGiftList_NoConfirm = 0,
        enumGiftList_Confirm,
        enumGiftList_Max,
    }

    public enum enumPropType
    {
        /// <summary>
        /// Starts at 30, so the interface tab values are 30 to 35; the item values restart at 81
        /// and enumPropType_Max is 85.
        /// </summary>
        enumPropType_All = 30, // 界面标签
        enumPropType_Present, // 界面标签
        enumPropType_Pet, // 界面标签
        enumPropType_WorkShop, // 界面标签
        enumPropType_Interaction, // 界面标签
        enumPropType_Function, // 界面标签
		enumPropType_HeadBox = 81,
		enumPropType_CardBG,
        enumPropType_ChatBubble,
        enumPropType_EnterRoomAnim,
		enumPropType_Max,
    }

    public enum enumState
    {
        /// <summary>
        /// These are bit flags that can be combined with OR; enumState_Max at 0xFFFFF has the low
        /// 20 bits set, which covers every flag here.
        /// </summary>
        enumState_Free = 0, // 闲置状态
        enumState_Shop = 1, //1<<0 是否在商城状态
        enumState_Bag = 2, //1<<1 是否在背包设置状态
        enumState_Action = 4, //1<<2 是否在动作管理状态
        enumState_Profess = 8, //1<<3 是否穿装备状态
        enumstate_Iteractive = 16, //1<<4 是否处于互动界面
        enumState_Max = 0xFFFFF, //最大值
    };

    public enum enumSweep
    {
        /// <summary>
        /// The value is the count of runs itself: 1 or 5.
        /// </summary>
        Sweep_One = 1,//轻松过关
        Sweep_Five = 5,//连续5次
    }

    public enum enumTaskState
    {
        /// <summary>
        /// None is 0, so a task that has not been set up reads as having no state.
        /// </summary>
        enumTaskState_None = 0, //无此任务状态
        enumTaskState_GetAward, // 完成任务，等待补发任务奖励
        enumTaskState_NotComplete, // 尚未完成
        enumTaskState_Completed, // 已完成任务
    };

    public enum enumTaskType
    {
        /// <summary>
        /// Main is 1, and Max is 6, one above the highest type.
        /// </summary>
        enumTaskType_None = 0,
        enumTaskType_Main,
        enumTaskType_Daily,
        enumTaskType_Weekly,
        enumTaskType_Couple,
        enumTaskType_MarriageDancer,
        Max,
    }

    public enum enumTipSign
    {
        /// <summary>
        /// Starts at 1, so Count is 3.
        /// </summary>
        LevelUp = 1, //升级标志
        ExpChanged, // 经验值改变
        Count,
    }

    public enum enumTopListType
    {
        /// <summary>
        /// Values run 0 to 14 with no gaps, and enumTopList_Max is 15.
        /// </summary>
        enumTopList_TotalLevel = 0,
        enumTopList_TotalFashion,
        enumTopList_WeekCharm,
        enumTopList_music,
        enumTopList_TotalConsume,
        enumTopList_WeekScore,
        enumTopList_WeekWin,
        enumTopList_TotalFans,
        enumTopList_TotalGuild,
        enumTopList_TotalRecharge,
        enumTopList_WeekConsume,
        enumTopList_WeekguildContribution,
        enumTopList_WeekLovers,
        enumTopList_WeekHorn,
        enumTopList_WeekRecharge,
        enumTopList_Max,
    }

    public enum enumVipGiftState
    {
        /// <summary>
        /// Starts at 1, so Count is 4.
        /// </summary>
        CantGet = 1,
        CanGet,
        AlreadyGetted,
        Count,
    }

    public enum enumSpecialNPC
    {
        mengmengda = 0,
    }
}
