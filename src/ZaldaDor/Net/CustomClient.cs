/*
 * Declares a single enum that gives each message kind a fixed int code, from 100 up to 2009,
 * written in a mix of decimal and hexadecimal literals. Every member has an explicit initializer,
 * so the order of members in the file has no effect on their values and entries can be regrouped
 * without renumbering anything. No two members listed here share a value. That matters because C#
 * accepts duplicate enum values without a warning, and after that Enum.ToString or Enum.GetName
 * may return either name for the shared number.
 */
namespace ZaldaDor.Net
{
    /// <summary>
    /// No underlying type is given, so the members are int. Casting any int to this enum succeeds
    /// even when no member has that value, so Enum.IsDefined is the way to tell whether a received
    /// number names a member. A new member written without an initializer takes the previous
    /// member's value plus one. For example, one placed straight after
    /// CustomClient_CUSTOMMSG_TEST_BUY_ITEM (0x3a0 = 928) would get 929, which is already
    /// CustomClient_Request_Friends_List (0x3a1).
    /// </summary>
    public enum CustomClient
    {
        /// <summary>
        /// The first block runs as one sequence: 100 here, then 0x65 = 101 and 0x66 = 102 in hex,
        /// then 103 to 107 in decimal. The two English-version variants sit apart from it, at 118
        /// and 115.
        /// </summary>
        CustomClient_ReturnLobby = 100, //返回大厅
        CustomClient_RestartGame = 0x65, //重新开始游戏
        CustomClient_MusicSectionResult = 0x66, //传送音乐选段(中文版)
        /// <summary>
        /// 118 lies outside the 100–107 run and above the other English variant, 115, so the two
        /// language variants of a message do not sit at a fixed offset from each other.
        /// </summary>
        CustomClient_MusicSectionResult_EN = 118, //传送音乐选段(英文版)

        CLIENT_CUSTOMMSG_LOAD_COMPLETE = 103, //玩家载入完成(音乐选段)
        CLIENT_CUSTOMMSG_KEY_RESULT = 104,//客户端发给服务器的预测文本命中,送结果 (音乐选段)(中文版)
        CLIENT_CUSTOMMSG_KEY_RESULT_EN = 115,//客户端发给服务器的预测文本命中,送结果 (音乐选段)(英文版)
        CLIENT_CUSTOMMSG_READY = 105, // 本玩家选段成功
        CLIENT_CUSTOMMSG_BROADCAST_MSG = 106, // 客户端广播给其他客户端的信息
        CLIENT_CUSTOMMSG_PLAY_RESULT = 107,// 判断是否结束选段

        /// <summary>
        /// The guild codes start in decimal at 900 to 913 and continue in hex. 0x392 = 914 up to
        /// 0x39b = 923 extend the same run, and the decimal 920 in the middle fills the slot
        /// between 0x397 = 919 and 0x399 = 921.
        /// </summary>
        CustomClient_Request_Create_Guild = 900,            //请求创建公会
        CustomClient_Request_Guild_List_Data = 901,            //请求公会列表数据
        CustomClient_Invite_JoinIn_Guild = 902,            //邀请玩家加入公会
        CustomClient_Ack_Invite_JoinIn_Guild = 903,            //接受邀请加入公会
        CustomClient_Request_JoinIn_Guild = 904,            //申请加入公会
        CustomClient_Distribute_Guild_Right = 905,            //分配会长会导
        CustomClient_Expel_Guild_Member = 906,            //逐出会员
        CustomClient_Transfer_Guild_Owner = 907,            //移交会长
        CustomClient_Dissolve_Self_Guild = 908,            //解散公会
        CustomClient_Quit_Self_Guild = 909,            //退出公会
        CustomClient_Guild_Notice_Manage = 910,            //公会通知公告管理
        CustomClient_Search_Target_Guild = 911,            //查询具体工会
        CustomClient_Request_Guild_Base_Info = 912,            //请求公会基础信息
        CustomClient_Request_Guild_Member_Info = 913,            //请求工会成员信息
        CustomClient_Request_Guild_Notice_Info = 0x392,            //请求公会公告信息
        CustomClient_Request_Guild_Log_Info = 0x393,            //请求工会日志信息
        CustomClient_Cancel_JoinIn_Guild = 0x394,            //请求反馈工会邀请
        CustomClient_Guild_Signature_Manage = 0x395,            //工会签名管理
        CustomClient_Cancel_Dissolve_Self_Guild = 0x396,            //取消解散工会
        CustomClient_Open_Requst_JoninIn_List = 0x397,            //请求打开工会申请列表
        CustomClient_Process_JoinIn_Request = 920,            //处理加入工会请求
        CustomClient_Guild_Member_SignIn = 0x399,            //会员签到 
        CustomClient_CHAT_GUILD = 0x39a,            //工会聊天
        CustomClient_Get_Create_Guild_Condition = 0x39b, //创建工会条件获取


        /// <summary>
        /// 0x3a2 = 930 and 0x3a3 = 931 sit next to each other, but the recycle code on the next
        /// line, 0x3c8 = 968, lies well away from both.
        /// </summary>
        CustomClient_CUSTOMMSG_USE_ITEM = 0x3a2, //使用道具
        CustomClient_CUSTOMMSG_Recycle_ITEM = 0x3c8,        //0x3c8, 回收道具
        CustomClient_CUSTOMMSG_Equip_ITEM = 0x3a3, //装备道具

        /// <summary>
        /// These three codes step by two: 0x3aa = 938, 0x3ac = 940, 0x3ae = 942. The odd value
        /// 0x3ad = 941 in between belongs to CustomClient_REPORT_PVE_STATE further down.
        /// </summary>
        CustomClient_REQUEST_NOTIFY_MESSAGE = 0x3aa, //请求消息提醒 
        CustomClient_DELETE_NOTIFY_MESSAGE = 0x3ac, //删除消息提醒
        CustomClient_SET_PLAYER_PROPERTY = 0x3ae,            //修改角色属性(改名/修改性别)

        /// <summary>
        /// Most of this group counts up from 0x3e8 = 1000. The friend-list code 0x3a1 = 929, the
        /// room-info card code 0x3bd = 957 and the item, shop and buying codes 0x39c to 0x3a6 (924
        /// to 934) all fall in the 900s alongside the guild codes.
        /// </summary>
        CustomClient_Add_Player_Focus = 0x3e8, //添加好友
        CustomClient_Search_Near_Roles = 0x3e9, //搜索附近玩家
        CustomClient_Delete_Friend = 0x3ea, //删除好友
        CustomClient_Request_Friends_List = 0x3a1, //获得好友列表
        CustomClient_Search_Target_Friend = 0x3ec, //搜索目标好友
        CustomClient_InviteRolePlayGame = 0x3ed, //玩家间发起            游戏            邀            请
        CustomClient_SetInvitePlayGameResult = 0x3ee, //接受/拒绝            游戏            邀            请
        CustomClient_Prise_Player = 0x3ef, //赞暠玩家
        CustomClient_Give_Gift = 0x3f0, //赠送礼物
        CustomClient_Submit_My_Global_Position = 0x3f1, //提交玩家进            入游戏            时的全局地址
        CustomClient_Request_User_Card = 0x3f3, //请求玩家名片
        CustomClient_Request_User_Card_RoomInfo = 0x3bd, //请求玩家名片
        CustomClient_Remend_My_Card = 0x3f4, //向好友推荐名片
        CustomClient_REQUEST_TOPLIST_INFO = 0x460, //请求排行榜信息
        CustomClient_GET_USERINFO_SIMPLE = 0x3f9, //获取角色的简单级别，性别信息
        CustomClient_REQUEST_INVITE_LIST = 0x3fa,//邀            请            游戏            列表
        CustomClient_TRUMPET_CHAT = 0x3fd,			//0x3fd, 使用小喇叭聊天
        CustomClient_REQUEST_ITEM_EQUIP_DATA = 0x39c,//请求            道具            装备            数据
        CustomClient_WARE_ITEM_EQUIP = 0x39d,//        装备/卸载道具
        CustomClient_REQUEST_SHOP_DATA = 0x39e,//        请求            商城            数据
        CustomClient_BUY_SHOP_ITEM = 0x39f,//        购买商城物品
        CustomClient_SPECIAL_STORE_ITEM = 0x3a5,//        查询            & 购买特惠商品
        CustomClient_GROUP_BUYING_DATA = 0x3a6,//        购买            & 获取团购商品信息
        CustomClient_GIVE_ITEM = 0x3ff, //赠送道具
        CustomClient_SEND_MAIL = 0x405,	//发送邮件
        CustomClient_QUEST_MAIL_LIST = 0x406,//        查询            邮件            列表
        CustomClient_OPEN_MAIL = 0x407,//        打开            邮件
        CustomClient_DELETE_MAIL = 0x408,//        删除            邮件
        /// <summary>
        /// 0x3c6 = 966 puts this member in the 900s, away from the other mail codes 0x405 to 0x408
        /// (1029 to 1032) just above it.
        /// </summary>
        CustomClient_GET_MAIL_ATTACHMENT = 0x3c6,//        删除            邮件            附件
        CustomClient_RECHARGE = 0x40b,//请求            充值
        CustomClient_CUSTOMMSG_TEST_BUY_ITEM = 0x3a0,		//测试 购买 道具
        CustomClient_REPORT_USER_INPUT_DATA = 0x40d,//        上报用户输入数据

        CustomClient_CLEAR_ALL_READ_SIGNS = 0x40f, //清理所有读取标记
        CustomClient_CHAT_PRIVATE = 0x3fe, //私聊信息
        CustomClient_CHAT_SCENE = 0x411, //场景聊天
        CustomClient_CHAT_PUBLIC = 0x3f8, //公共频道聊天
        CustomClient_QUERY_TASK_AWARD = 0x3fc, //请求主线任务            奖励
        CustomClient_REQUEST_GET_VIP_GIFT = 0x3d7, //请求领取VIP每日礼包
        CustomClient_SAVE_PHOTO = 0x41a, //请求保存照片
        CustomClient_DELETE_PHOTO = 0x41b, //请求删除照片
        CustomClient_PVE_SET_RESULT = 0x41c, //提交PVE关卡结果
        CustomClient_PVE_GET_LIST = 0x41d, //获取PVE信息
        CustomClient_Use_Top_Card = 0x465,            //使用名片卡
        
        /// <summary>
        /// The lottery codes 0x5f5 to 0x5f9 are 1525 to 1529. The sign-in codes that follow, 0x424
        /// and 0x425, are 1060 and 1061.
        /// </summary>
        CustomClient_OPEN_LOTTERY_UI = 0x5f5, //打开刮刮乐抽奖界面
        CustomClient_BEGEN_LOTTERY = 0x5f6, //开始抽奖
        CustomClient_RESET_AWARD_LIST = 0x5f7, //重置名单
        CustomClient_REQUSET_LOTTERY_AWARD_GET_INFO = 0x5f8, //获取当经可获奖内容
        CustomClient_GET_LOTTERY_PRIZE = 0x5f9, //领取刮刮乐奖
        CustomClient_GET_SIGNIN_INFO = 0x424, //获取签到信息
        CustomClient_SIGNIN = 0x425, //签到领取奖励
        CLIENT_CUSTOMMSG_GET_ACTIVITY_LIST = 0x3a7, //获取活动列表
        CLIENT_CUSTOMMSG_GET_ACTIVITY_DATA = 0x3a8, //获取活动数据
        CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD = 0x3a9, //领取活动奖励
        CustomClient_SAVE_GUIDE_STEP = 0x3d5, //保存引导步骤
        CustomClient_COMPLETE_ALL_GUIDE = 0x431,  //完成全部引导
        CustomClient_REPORT_PVE_STATE = 0x3ad, //上报pve状况 

        CustomClient_FullDown_Version = 0x432, //全量下载资讯

        /// <summary>
        /// 0x438 to 0x43a are 1080 to 1082. The key-guide code on the line after them, 0x430 =
        /// 1072, sits just below COMPLETE_ALL_GUIDE (0x431 = 1073) and FullDown_Version (0x432 =
        /// 1074).
        /// </summary>
        CustomClient_START_INTERACTIVE_ACTIONS = 0x438,   //发起互动动作
        CustomClient_ACCEED_INTERACTIVE_ACTIONS = 0x439,   //同意互动动作
        CustomClient_END_INTERACTIVE_ACTIONS = 0x43a,   //结束互动动作

        CustomClient_COMPLETE_KEY_GUIDE = 0x430,  //内存关键引导

        CustomClient_CHANGE_ROOM_INFO = 0x442, //修改房间信息
        CustomClient_KICKOUT_PLAYER = 0x443, //踢出玩家
        CustomClient_PROGRESS_OF_LOADING = 0x444, //上报载入进度
        CustomClient_START_DANCE_MANUAL = 0x445,         //开始舞蹈教程 
        CustomClient_SELECT_TEAM = 0x446, //选择队伍

        CustomClient_GET_HOT_MUSIC_TOP_LIST = 0x3f7, //获取本月热播榜
        /// <summary>
        /// 0x5DC = 1500 and 0x5DD = 1501 start a run that the energy and PVE codes continue further
        /// down. 0x5DE to 0x5E1 are 1502 to 1505, and 0x5E2 onward carries on into the lovers
        /// codes.
        /// </summary>
        CustomClient_GET_DANCE_SCORE_LIST = 0x5DC, //获取舞王榜
        CustomClient_GET_PLAYER_DANCE_MAX_SCORE = 0x5DD,//获取个人最高分
        CustomClient_RECEIVE_NOVICEPACKAGE = 0x42c, //领取新手礼包
        //-------------增加装备时装详细信息，带Client_CustomMsg偏移
        CustomClient__RESPONSE_PLAYER_EQUIP_INFO = 0x413,
        CustomClient_RENEW_ITEM = 0x3b6,        //道具续费
        CustomClient_GET_RENEW_ITEM_PRICE = 0x3b7,//获取道具续费价格

        CustomClient_SET_PVE_STORY_INDEX = 0x456, //设置剧情关卡


        CustomClient_REQUEST_EXCHANGE_TIMES = 0x3bf,     //请求自己的亲送礼和私送礼的情况
        CustomClient_SEND_EXCHANGE_REQUEST = 0x3c0,     //送礼的通知给对方
        CustomClient_SELECT_TITLE = 0x47e, //选择称号
        CustomClient_GET_TREVI_DATA = 0x474,//获取许愿池数据
        CustomClient_GET_TREVI_LOTTERY_AWARD = 0x475,//许愿池抽奖获取奖励
        CustomClient_GET_TREVI_LEGEND_AWARD = 0x476,//获取许愿池传说奖励
        CustomClient_GET_ACHIEVEMENT = 0x3b1,//玩家达成成就
        CustomClient_RECV_ACHIEVEMENT_AWARD = 0x3b2,//领取成就奖励
        CustomClient_GET_ACHIEVEMENT_DATA = 0x3b3,//获取成就数据
        CustomClient_GET_GIFT_BAG_INFO = 0x4b0, //获取礼包信息

        CustomClient_Get_Reward_List_From_Server = 0x4BA,                        //向服务器获得一个推荐的奖励
        CustomClient_REQUEST_BUY_ENERGY = 0x5DE,     //请求购买能量值
        CustomClient_REQUEST_ENERGY_CONFIG = 0x5DF,  //请求能量值配置
        CustomClient_GET_ENERGY_AWARD = 0x5E0,
        CustomClient_BEGIN_PVE_GAME = 0x5E1, //请求开始PVE游戏(duet模式)
        //情侣模式
        CustomClient_REQUEST_PROFESS = 0x5E2, //请求求婚
        CustomClient_REQUEST_IS_LOVERS = 0x3B9,//请求两人是否为情侣
        CustomClient_REQUEST_LOVERS_DATA = 0x5E4,
        /// <summary>
        /// 0x5E3 = 1507 is listed after 0x5E4 = 1508. This has no effect, because each value is
        /// written out explicitly.
        /// </summary>
        CustomClient_REQUEST_WATER_LOVE_TREE = 0x5E3,//浇灌爱情树
        CustomClient_REQUEST_COUPLE_GIFT = 0x5E5,//领取二人礼包
        CustomClient_REQUEST_RELIVE_LOVERS = 0x5E7,//重新签下爱情契约
        CustomClient_REQUEST_LOVE_LOG = 0x5E8,//获取爱情日志
        CustomClient_REQUEST_APPLY_MARRY = 0x5E9,//情侣发起结婚请求
        CustomClient_REQUEST_ANSWER_MARRY = 0x5EA,//情侣回复结婚请求
        CustomClient_REQUEST_GIVE_CANDIES = 0x3BE,//赠送喜糖
        CustomClient_REQUEST_GET_CANDIES = 0x5EB,//领取喜糖奖励
        CustomClient_REQUEST_BEGIN_MARRAY = 0x5ED,//开始结婚礼堂活动
        CustomClient_REQUEST_BREAK_MARRAY = 0x5EE,     //打破婚姻状态
        CustomClient_REQUEST_MARRAY_BLESS = 0x3C1,//情侣请求祝福
        CustomClient_REQUEST_MARRAY_BLESSLIST = 0x5F2,//查看祝福列表
        CustomClient_REQUEST_SWEEP = 0x5F4,     //请求扫墓 
        CustomClient_REQUEST_CONTISHOP = 0x483,     //请求贡献商店信息
        CustomClient_REQUEST_MEMBER = 0x3CA,    //请求尊贵会员
        CustomClient_REQUEST_MEMBER_GIFT = 0x3CB,//请求领取会员礼包
        CustomClient_REQUEST_MEMBER_DAIMOND = 0x3CC,//请求领取会员钻石
        CustomClient_REQUEST_CONTRIBUY = 0x484,     //请求购买贡献物品
        CustomClient_REQUEST_LOVERS_DECLARATION = 0x3AF,//请求情侣宣言
        CustomClient_GET_PVE_AWARD = 0x422, //领取年轻无双闯关奖励 
        CustomClient_GET_PVE_CONFIG = 0x423, //获取年轻无双闯关配置

        CustomClient_REQUEST_COMPOSE_MULTI_FORMULA = 0x3cE, //请求合成多个公式的信息
        CustomClient_REQUEST_COMPOSE_FORMULA = 0x3cF, //请求合成公式信息
        CustomClient_REQUEST_DECOMPOSE_FORMULA = 0x3D0, //请求分解公式信息
        CustomClient_REQUEST_COMPOSE = 0x3D1, //请求合成
        CustomClient_REQUEST_DECOMPOSE = 0x3D2, //请求分解
        CustomClient_Change_Name = 0x3B0, //改名
        CustomClient_GET_VITALITY_DATA = 0x3BB, //请求活跃度数据
        CustomClient_GET_VITALITY_AWARD = 0x3BC, //请求领取活跃度奖励
        CustomClient_ENTRY_CHNL = 0x3b5,  //请求专属渠道
        /// <summary>
        /// 0x5F0 = 1520 falls between the lovers codes 0x5EE = 1518 and 0x5F2 = 1522, so a new
        /// lovers member cannot take this slot.
        /// </summary>
        CustomClient_Check_New_Name = 0x5F0,                        //检查名字是否合法
        
        CustomClient_Request_Customization_Data = 0x3C5,            //定制信息
        CustomClient_Request_Customization_Buy = 0x4C4,             //定制购买
        CustomClient_Request_Customization_Equip = 0x4C5,           //定制装备

        CustomClient_Request_Attention_Friend=0x5fa,                //关注玩家

        /// <summary>
        /// The idol codes go from 0x5fb to 0x603 (1531 to 1539) without 0x600 = 1536. The two goods
        /// codes below them jump to 0x613 and 0x614, which are 1555 and 1556.
        /// </summary>
        CustomClient_Request_Idol_Rank=0x5fb,                       //查询偶像排行
        CustomClient_Request_Idol_Top_Rank=0x5fc,                   //查询偶像榜排行
        CustomClient_Request_Idol_Collection=0x5fd,                 //偶像收藏
        CustomClient_Request_Get_Idol_Collection=0x5fe,             //查询我的偶像收集
        CustomClient_Request_Query_Player_Idol_Info=0x5ff,          //查看玩家偶像信息
        CustomClient_Request_Get_Welcome_Log=0x601,                 //查询通知信息
        CustomClient_Request_Idol_Details = 0x602,                  // idol的详情
        CustomClient_Request_Welcom_Log_Player_ID_List = 0x603,     // idol的详情
        CustomClient_Request_Get_Welcom_Goods_List = 0x613,			//请求通知商品列表
        CustomClient_Request_Use_Welcom_Goods = 0x614,              //使用双通知商品

        CLIENT_CUSTOMMSG_GET_GUILD_ELITE_INFO = 0x4CE,              //请求公会精英赛信息
        CustomClient_Request_BrandStore_Info = 0x3B8,               //告示牌数据

        /// <summary>
        /// 0x610 = 1552, 0x611 = 1553 and 0x612 = 1554 run in sequence. The decimal 1550 in the
        /// middle equals 0x60E, so it falls two below this run rather than inside it.
        /// </summary>
        CLIENT_CUSTOMMSG_START_RANKEDMATCH = 0x610, //请求开始排位赛（新的匹配系统使用）
        CLIENT_CUSTOMMSG_GET_PLAYER_RANKEDMATCH_DATA = 0x3D3, //获取玩家竞技数据
        /// <summary>
        /// The leading zero in 0x0611 does not change the value. It is the same 1553 as 0x611.
        /// </summary>
        CLIENT_CUSTOMMSG_STOP_RANKEDMATCH = 0x0611, //暂停排位赛（新的匹配系统使用）
        CLIENT_CUSTOMMSG_GET_MATCH_RANKLIST = 1550, //获取排行榜
        CLIENT_CUSTOMMSG_GET_RANKEDMATCH_CONFIG = 0x612,    //查询排位赛信息（(字段) 16－最小匹配时间, 17－最小匹配分数变化等）
        CLIENT_CUSTOMMSG_GUILD_RENAME = 0x618, //公会改名所需的客户端－》服务端请求命令。
        
        CLIENT_CUSTOMMSG_SCREENSHOTS_SHARE = 0x3D4, //截图分享

        /// <summary>
        /// 0x7d0 = 2000 starts the range that the double-mount codes near the end continue, at 2005
        /// to 2009.
        /// </summary>
        CLIENT_CUSTOMMSG_SCENE_WALK = 0x7d0, //场景走路

        /// <summary>
        /// The pet codes cover 0x615 to 0x61F, which is 1557 to 1567, but they are listed out of
        /// numeric order. 0x61F = 1567 is used two entries after this group by
        /// CustomClient_LeveLUp_Award_List, and 0x618 = 1560 is used above by
        /// CLIENT_CUSTOMMSG_GUILD_RENAME.
        /// </summary>
        Client_CustomMsg_ChangePetName 			= 0x617,	// 改名(Server->Client)
        Client_CustomMsg_PetCarryBack			= 0x616,	// 收回(Server->Client)
        Client_CustomMsg_GetPetList				= 0x615,	// 获得宠物列表(Server->Client)
        Client_CustomMsg_ActivePet 				= 0x61B,	// 激活宠物(Server -> Client)
        Client_CustomMsg_UseExpMedicion 		= 0x619,	// 使用宠物经验药水(Server -> Client)
        Client_CustomMsg_Pet_UpQuality 			= 0x61A,	// 宠物进阶(Server -> Client)
        Client_CustomMsg_But_PetEnergy		 	= 0x61C,	// 购买宠物体力(Server -> Client)
        Client_CustomMsg_HatchTime				= 0x61E,	// 跳过孵化时间(Server->Client)
        /// <summary>
        /// 0x3C2 = 962 puts this member back in the 900s, although the pet codes on either side of
        /// it are in the 1550s and 1560s.
        /// </summary>
        Client_CustomMsg_GET_PRODUCT_INFO = 0x3C2, //获取进售列表
        Client_CustomMsg_Pet_Config 			= 0x61D,	// 宠物配置信息
		Client_CustomMsg_GET_MBSHIP_RECHARGE_AWARRD_INFO = 0x3cd, //请求领取会员充值奖励
		CustomClient_LeveLUp_Award_List = 0x61F,	//升级有礼
		CustomClient_SIGLE_ITEM_INFO= 0x3d6, //请求某个物品的信息
		CLIENT_CUSTOMMSG_ITEM_INFO=0x3de, //获取道具强化表
		CLIENT_CUSTOMMSG_GET_AVATAR_SYNTHESIS_INFO=0x3d8,//请求服装升级信息
		CLIENT_CUSTOMMSG_AVATAR_SYNTHESIS=0x3d9, //客户端请求合成妆容
		CLIENT_CUSTOMMSG_AVATAR_EMBED_GEM=0x3da,//客户端请求镶嵌宝石
		CLIENT_CUSTOM_ADDFAMILY_REQ=0x3df,		//请求加入家族
		CLIENT_CUSTOM_FAMILY_AGEREORREFUSE=0x3e0,		//答复家族加入或者拒绝
		CLIENT_CUSTOM_FAMILY_AGEREORREFUSE_SELECTED=0x3e1,		//答复被选家族认同或拒绝
		CLIENT_CUSTOM_PIQNIN_REQ=0x3e2, //赶走此人
		CLIENT_GET_FAMILY_INFO_lIST=0x3e3, //获取家族按等级排序列表
		CLIENT_CUSTOMMSG_FAMILY_BROKEN=0x3e5, //解散家族
		/// <summary>
		/// The codes 0x64d to 0x651 are the consecutive values 1613 to 1617.
		/// </summary>
		CLIENT_CUSTOMMSG_DUOBAO_CONFIG=0x64d, //获取夺宝配置
		CLIENT_CUSTOMMSG_DUOBAO=0x64e, //请求参与夺宝
		CLIENT_CUSTOMMSG_DUOBAO_STORE_BUY=0x64f, //请求购买夺宝商店中的商品
		CLIENT_CUSTOMMSG_DUOBAO_STORE_OPEN=0x650, //请求获取指定夺宝商店的列表
		CLIENT_CUSTOMMSG_DUOBAO_EXTRAITEM_GET=0x651, //夺宝中奖后，夺宝宝箱领取物品
		/// <summary>
		/// The codes from here to the next blank line span 0x62C = 1580 to 0x63F = 1599, except for
		/// 0x3e6 = 998 on the last of them. The store, history and winner codes inside that span
		/// are not in numeric order.
		/// </summary>
		CustomClient_FRUIT_IS_OPEN=0x62C, //请求水果机是否开放
		CustomClient_FRUIT_SET_ENABLE=0x62D, //请求是否允许水果机活动
		CustomClient_FRUIT_LOTTERY_DRAW=0x62E, //请求开始抽取水果机
		CustomClient_FRUIT_CLOSE_FORCE=0x62F, //请求强制关闭
		CustomClient_FRUIT_GET_STORE_ITEMS=0x636, //请求获取水果机商店列表
		CLIENT_CUSTOMMSG_FRUIT_GET_TOPLIST_OF_SCORE=0x635, //请求获取水果机积分排行榜
		CUSTOMCLIENT_FRUIT_REQUEST_HISTORY_ALL=0x63B,	//请求获取水果机历史记录－全部人的
		CUSTOMCLIENT_FRUIT_REQUEST_HISTORY_SELF=0x63C,	//请求获取水果机历史记录－自己的
		CustomClient_FRUIT_BUY_ITEM=0x637, //请求购买水果机商品
		CustomClient_FRUIT_GET_HOT_ITEM_LIST=0x63f, //请求获取水果机长龙记录列表
		CLIENT_CUSTOMMSG_FRUIT_GET_LUCKY_WINNER_LIST=0x63E, //请求获取水果机幸运中将列表
		CLIENT_CUSTOMMSG_BIANSHEN_LEFTTIME=0x3e6, //获取变身时间

		/// <summary>
		/// 0x37a to 0x380 are 890 to 896, the lowest values in the enum after the 100s block. The
		/// blacklist codes 0x382 and 0x383 are 898 and 899, just below the guild codes that start
		/// at 900.
		/// </summary>
		CLIENT_CUSTOMMSG_GUILD_BASE_INFO = 0x37a,	//请求工会信息 
		CLIENT_CUSTOMMSG_RED_PKT_SEND	= 0x37b,	//发送红包信息
		CLIENT_CUSTOMMSG_RED_PKT_OPEN	= 0x37c,	//打开红包（领取）
		CLIENT_CUSTOMMSG_RED_PKT_GET	= 0x37d,	//获取红包	
		CLIENT_CUSTOMMSG_RED_PKT_INFO	= 0x37e,	//通知红包信息
		CLIENT_CUSTOMMSG_RED_PKT_MINE	= 0x37F,	//获取自己收到的红包
		CLIENT_CUSTOMMSG_GET_GIFTBAG_ALLITEM	= 0x380,	//获取礼品红包内的物品

		/// <summary>
		/// These codes run from 0x653 = 1619 to 0x65f = 1631 with no gaps except 0x656 and 0x657.
		/// Some have no description.
		/// </summary>
		CLIENT_CUSTOMMSG_LOVEWALL_INFO = 0x653, 
		CLIENT_CUSTOMMSG_LOVEWALL_ISSUE_INFO = 0x654,
		CLIENT_CUSTOMMSG_LOVEWALLRECORD_CLEAR_ALLREAD = 0x655,
		CLIENT_CUSTOMMSG_LOVEWALL_DELETE_MYINFO = 0x658,
		CLIENT_CUSTOMMSG_LOVEWALL_CONFESSION = 0x659,
		CLIENT_CUSTOMMSG_LOVEWALLRECORD_GETINFO = 0x65a,
		CLIENT_CUSTOMMSG_LOVEWALLRECORD_ISREAD = 0x65b,
		CLIENT_CUSTOMMSG_CHALLENGEBOSS_START = 0x65c,
		CLIENT_CUSTOMMSG_GUILDELITE_CMT = 0x65d,
		CLIENT_CUSTOMMSG_GUILDELITE_RATIFICATION = 0x65e,
		CLIENT_CUSTOMMSG_BUY_GUILD_CHALLENGE_COUNT = 0x65f,
        CLIENT_CUSTOMMSG_ADD_BLACKUSER		= 0x382,	//添加黑名单
		CLIENT_CUSTOMMSG_DELETE_BLACKUSER  = 0x383,	//移除黑名单

        /// <summary>
        /// 0x7d5 to 0x7d8 are 2005 to 2008. The decimal 2009 on the busy-control member continues
        /// the same sequence, so the next free value above it is 2010.
        /// </summary>
        CLIENT_CUSTOMMSG_DOUBLEMOUNT_INVITE		= 0x7d5, 	//企鹅双人骑乘的相关信息
		CLIENT_CUSTOMMSG_SCENE_DOUBLEMOUNT_AGREE		= 0x7d6,
		CLIENT_CUSTOMMSG_SCENE_DOUBLEMOUNT_KICK		= 0x7d7,
		CLIENT_CUSTOMMSG_SCENE_DOUBLEMOUNT_LEAVE		= 0x7d8,
		CustomClient_CUSTOMMSG_BUSY_CTRL		= 2009,

		/// <summary>
		/// 0x708 = 1800 is the only member between 1631 and 2000.
		/// </summary>
		CLINET_CUSTOMMSG_VEDIOWATCH_NUM = 0x708,//获取在线观看直播人数
        
    }
 

}
