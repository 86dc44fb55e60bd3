namespace ZaldaDor.Net {
	/// <summary>
	/// 定制协议类型 定义
	/// </summary>
	public enum CustomServer
	{
		/// <summary>
		/// Each value is a message ID that must match the server exactly, so existing numbers must
		/// never be renumbered. Members are grouped by feature, not sorted, so check the whole enum
		/// for a free number before adding one. Two names with the same value would make a switch
		/// over this enum fail to compile with duplicate case labels.
		/// </summary>
		CustomServer_AllReady				= 1,
		CustomServer_MusicSectionResult		= 2, //舞蹈过渡区分数
		CustomServer_MusicEndResult			= 3, //舞蹈结算
		CustomServer_CUSTOMMSG_KEY_RESULT   = 4,	// 音乐音符结果
		/// <summary>
		/// Value 5 is unused between here and the entry above.
		/// </summary>
		CustomServer_CUSTOMMSG_RESTART_GAME = 6,	// 重新开始游戏

        /*notification message*/
        CustomServer_CUSTOMMSG_BROADCAST_MSG = 106,	// 小喇叭通知
        /// <summary>
        /// Notification IDs sit in the 100 range, apart from the 1000+ block below.
        /// </summary>
        CustomServer_CUSTOMMSG_PLAY_RESULT = 107,
        /*end of notification*/

        /*roster message*/
		
		CustomServer_PUSH_ADD_FRIEND                = 1000,	//通知添加好友
		CustomServer_PUSH_NEAR_PLAYERS              = 1001,	//附近的玩家
		CustomServer_SHOP_PAGE_DATA_RESULT          = 1003,   //商店数据
		CustomServer_SHOP_BUY_RESULT                = 1004,   //商店购买
		CustomServer_RECHARGE_ACK                   = 1005,   //充值
		CustomServer_GET_ITEM_NOTICE                = 1006,   //获取物品
        CustomServer_RESPONSE_CONTISHOP = 1007, //连续签到
        /// <summary>
        /// 1535 and 1510 are declared out of numeric order inside the shop block; a member's
        /// position in the source does not affect its value.
        /// </summary>
        CustomServer_RESPONSE_MEMBER = 1535,
        CustomServer_BUSY_STATEINFO = 1510,
		CustomServer_GROUP_BUYING_DATA              = 1008,   //团购数据
        CustomServer_SPECIAL_STORE_ITEM             = 1009,   //特惠商品
		CustomServer_SEND_MAIL_RESULT               = 1010,   //发送邮件
		CustomServer_MSG_HINT_HAS_NEW_MAIL          = 1011,   //收到邮件
		CustomServer_MAIL_LIST_DATA                 = 1012,   //邮件列表
		CustomServer_MAIL_INFO                      = 1013,   //邮件内容
		CustomServer_MAIL_DELETE_MAIL_RESULT        = 1014,   //删邮件
        CustomServer_Response_Customization_Data    = 1016,   //返回定制物品表
        /// <summary>
        /// The customization buy and equip results use 1130 and 1131, not numbers next to 1016.
        /// </summary>
        CustomServer_Response_Customization_Buy     = 1130,   //购买定制物品  
        CustomServer_Response_Customization_Equip   = 1131,   //装备定制物品
        

        CustomServer_FRIEND_PROPERTY				= 1019,	//好友属性改变
		CustomServer_FRIEND_CHANGE_STATE			= 1020,	//好友状态改变
		CustomServer_FRIEND_LIST					= 1021,	//返回好友列表
		CustomServer_DELETE_FRIEND					= 1022,	//删除好友返回
		CustomServer_GetInvitePlayGame				= 1023,	//推荐好友
		CustomServer_Card_Infomation                = 1025, //卡片信息
		CustomServer_Card_RoomInfo                  = 1048, //卡片房间信息可
		/// <summary>
		/// The 1180 value is declared between 1048 and 1027; the value, not the position, is what
		/// goes on the wire.
		/// </summary>
		CustomServer_TOPLIST_INFORMATION			= 1180, //排行榜信息
		CustomServer_REQUEST_PLAYER_EQUIP_INFO		= 1027, //请求玩家装备信息

		CustomServer_CHAT_PRIVATE_ME				= 1030,	//通知本人点击私聊
		CustomServer_CHAT_PRIVATE_CALL				= 1031,	//被私聊返回
		CustomServer_CHAT_SCENE						= 1032,	//场景聊天草稿
		CustomServer_CHAT_PUBLIC					= 1033,	
		CustomServer_CHAT_PUBLIC_RESULT				= 1037,	//全服聊天结果
		CustomServer_TRUMPET_CHAT_RESULT			= 1038, //小喇叭聊天通知结果
        CustomServer_CHAT_GUILD                     = 1085, //公会聊天
        CustomServer_ENTRY_CHAT_CHNL                = 1090, //加入聊天频道
        CustomServer_PUMSGCHNL                      = 1257, //系统弹信通知
		
		CustomServer_POHOT_LIST                     = 1034, //拍照请求技能

		CustomServer_TASK_LIST						= 1035,	//任务列表
		CustomServer_TASK_ITEM_FRESH				= 1036,	//任务进度刷新
        CustomServer_MBSHIP_RECHARGE_AWARD_ACK      = 1570, //月卡领取

		CustomServer_PVE_LIST						= 1040, // pve 列表
		CustomServer_ITEM_EQUIP_RESULT				= 1041, // 道具装备结果
		CustomServer_ITEM_DELETE					= 1042,	// 道具删除结果

		CustomServer_CUSTOMMSG_TEST_BUY_ITEM		= 1043,	//购买商品结果
		CustomServer_TOP_LIST_HOT_MUSIC             = 1045,	//热门歌单
		CustomServer_GET_USERINFO_SIMPLE			= 1046, //信息简单接口
		CustomServer_GET_INVITE_LIST				= 1047, //邀请列表

        CustomServer_BEINVITED_JOININ_GUILD 		= 1050,	//被邀请加入
        CustomServer_REPONSE_GUILD_LIST     		= 1051,	//公会列表
        CustomServer_SELF_GUILD_BASE_INFO   		= 1052,	//自己的公会信息
        CustomServer_SELF_GUILD_MEMBER_INFO 		= 1053,	//自己的公会成员信息
        CustomServer_SELF_GUILD_NOTICE_INFO 		= 1054,	//自己的公会通知信息
        CustomServer_SELF_GUILD_LOG_INFO    		= 1055,	//自己的公会日志信息
        CustomServer_DISTRIBUTE_RIGHT_RESULT	 	= 1056,	//分配权限
        CustomServer_REQUEST_JOININ_RESULT      	= 1057,	//申请加入公会
        CustomServer_CANCEL_JONININ_RESULT      	= 1058,	//取消申请加入
        CustomServer_CREATE_GUILD_RESULT        	= 1059,	//创建公会
        CustomServer_EXPEL_MEMBER_RESULT        	= 1060,	//踢人
        CustomServer_TRANSFER_MASTER_RESULT     	= 1061,	//传位
        CustomServer_REQUEST_JOININ_LIST        	= 1062,	//申请公会列表
        CustomServer_GUILD_LOG_LIST             	= 1063,	//公会日志列表
        CustomServer_ADD_CONTRIBUTION_VALUE     	= 1064,	//增加贡献值
        CustomServer_GUILD_SIGNIN_RESULT        	= 1065,	//公会签到
        CustomServer_PRISE_PLAYER_RESULT        	= 1066,	//赞他结果
        CustomServer_JOINREQUEST_PROCESS_RESULT 	= 1067,	//同意或者拒绝加入
        CustomServer_ADD_FOCUS_RESULT           	= 1068,	//关注/取消关注
        CustomServer_GUILD_LEVEL_UPGRADE        	= 1069,	//升级结果
		
        /*return vip award result*/
        CustomServer_GET_VIP_GIFT_RESULT            = 1075,
        CustomServer_GIVE_GIFT_RESULT = 1076,	/*赠送获赞结果*/

        /*end of return vip award result*/

        CustomServer_OPEN_LOTTERY_UI                = 1525,
        CustomServer_Get_Cost_Config                = 1526,
        CustomServer_LOTTERY_RESULT                 = 1527,
        CustomServer_LOTTERY_AWARD_GET_INFO         = 1528,

        CustomServer_REQUEST_DISSOLVE_RESULT    	= 1078,	//请求解散
        CustomServer_CANCEL_DISSOLVE_RESULT     	= 1079,	//取消解散
		CustomServer_LEVEL_UP						= 1086, //升级信息
		CustomServer_CREATE_GUILD_CONDITON			= 1100, //创建帮会条件
		
		CustomServer_MSG_BOX_PRAISE                 = 1105, //谁赞了我
		CustomServer_MSG_BOX_GIVE_PRESENT           = 1106,  //礼物盒

        /*<<<activity*/
        CustomServer_MSG_GET_ACTIVITY_LIST_ACK      = 1120, //活动列表
        CustomServer_MSG_GET_ACTIVITY_DATA_ACK      = 1121, //活动数据
        CustomServer_MSG_RECEIVE_ACTIVITY_AWARD_ACK = 1122, //领取活动奖励
        /*>>>end of activity*/

		CustomServer_MSG_EQUIP_ITEM_RESULT          = 1044, // 舞装装备

		CustomServer_START_INTERACTIVE_ACTIONS		= 1150,	// 开始请求邀请玩家
		CustomServer_ACCEED_INTERACTIVE_ACTIONS 	= 1151,	// 是否接受邀请
		CustomServer_DO_INTERACTIVE_ACTIONS			= 1152,	// 双人拉手，打招呼，回应
			
		CustomServer_SWITCH_TO_DANCE_ROOM			= 1160, //跳转服通知
		CustomServer_GET_NOTIFY_MESSAGE				= 1161, //提示kick
		CustomServer_PRE_SWITCH_POS					= 1162, //合体预传送
		
		CustomServer_GET_DANCE_SCORE_LIST			= 1500,	// 获取个人历史得分
		CustomServer_GET_PLAYER_MAX_SCORE			= 1501,	// 获取个人最高得分排名
		CustomServer_REQUEST_ENERGY_CONFIG_ACK		= 1502,
		CustomServer_BEGIN_PVE_GAME					= 1503,
		/// <summary>
		/// 1039 belongs to the PVE group even though it sits numerically among the chat IDs.
		/// </summary>
		CustomServer_SAVE_PVE_SCORE_RESULT			= 1039, // PVE 关闭

		CustomServer_RESPONSE_EXCHANGE_TIMES		= 1190,	// 玩家兑换抽奖码有剩余次数
		CustomServer_RESPONSE_EXCHANGE_RESULT		= 1191, // 玩家兑换抽奖码获得道具结果


		/// <summary>
		/// These two members use the SERVER_CUSTOMMSG_ prefix instead of CustomServer_, so code
		/// that refers to them must use these exact names.
		/// </summary>
		SERVER_CUSTOMMSG_RENEW_ITEM             		= 1170,	// 续费道具
		SERVER_CUSTOMMSG_RENEW_ITEM_PRICE       		= 1171,	// 续费道具价格

		/*tribi begin*/
		CustomServer_GET_TREVI_DATA_ACK             = 1200, //特雷弗数据
		CustomServer_TREVI_LOTTERY_AWARD_ACK        = 1201, //特雷弗抽奖结果
		CustomServer_GET_TREVI_LEGEND_AWARD_ACK     = 1202, //特雷弗领取传奇奖励
		/*tribi end*/


		/*teamwork begin*/
		CutomServer_GET_VITALITY_DATA_ACK			= 1255, // 获取玩家活力值
		CutomServer_GET_VITALITY_AWARD_ACK			= 1256, // 领取奖品
		/*teamwork end*/

		/*scoremsg begin*/
		CustomServer_GET_ACHIEVEMENT_ACK			= 1220,	// 成就达成ACK
		CustomServer_UPDATE_COND_ACK				= 1221, // 成就更新ACK
		CustomServer_GET_ACHIEVEMENT_DATA_ACK	 	= 1222, // 获取成就数据ACK
		/*scoremsg end*/

        /*changename begin*/
        CutomServer_ChangeName_Result = 1250, // 玩家请求修改名字
        CustomServer_Check_Name_result=1251,//玩家请求修改名字返回
        /*changename end*/
		
		/*reward*/
		CustomServer_Get_Reward_List				= 1235, //请求獎勵列表

		/*compose*/
		CustomServer_RESPONSE_COMPOSE_MULTI_FORMULA	= 1239,
		CustomServer_RESPONSE_COMPOSE_FORMULA		= 1240,
		CustomServer_RESPONSE_DECOMPOSE_FORMULA		= 1241,
		CustomServer_RESPONSE_COMPOSE				= 1242,
		CustomServer_RESPONSE_DECOMPOSE				= 1243,

		/*lovers*/
		CustomServer_RESPONSE_PROFESS				= 1504,
		CustomServer_RESPONSE_LOVERS_DATA			= 1508,
		CustomServer_RESPONSE_IS_LOVERS				= 1523,
		CustomServer_LOVERS_DECLARATION_ACK			= 1505,
		CustomServer_RESPONSE_WATER_LOVE_TREE		= 1507,
		CustomServer_RESPONSE_COUPLE_GIFT			= 1509,
		CustomServer_RESPONSE_RELIVE_LOVERS			= 1511,
		CustomServer_RESPONSE_LOVE_LOG				= 1512,
		CustomServer_RESPONSE_APPLY_MARRY			= 1513,
		CustomServer_RESPONSE_GIVE_CANDIES			= 1514,
		CustomServer_RESPONSE_REFRESH_CANDIES		= 1515,
		CustomServer_RESPONSE_GET_CANDIES			= 1516,
		CustomServer_RESPONSE_BEGIN_MARRAY			= 1518,
		CustomServer_RESPONSE_REFRESH_MARRAY_TAG	= 1519,
		CustomServer_RESPONSE_MARRAY_BLESS			= 1521,
		CustomServer_RESPONSE_MARRAY_BLESSLIST		= 1522,
		CustomServer_RESPONSE_SWEEP					= 1524,
		
		/*high stream skill*/
		CustomServer_GIVE_ITEM_GLAMOUR				= 1529,	// 赠送魅力值
		
		/*figure customization*/
		CustomServer_Response_Attention_Friend = 1536, // 返回所有关注的好友...用于偶像选举 
		CustomServer_Response_Idol_Rank				  = 1537, // 返回偶像排行榜...
		CustomServer_Response_Idol_Top_Rank			  = 1538, // 返回偶像排行榜前多少名排行的对象的ID
		CustomServer_Response_Get_Idol_Collection     = 1539, // 请求自己的偶像收藏表
		CustomServer_Response_Idol_Collection = 1540, // 已收藏的偶像表
		CustomServer_Response_Query_Idol_Info		  = 1542, // 返回偶像列表的收藏数量，票数，排名等信息
		CustomServer_Response_Ballot_Idol			  = 1543, // 返回给我投票的ID
		CustomServer_Response_Get_Welcome_Log         = 1544, // 偶像日志
		CustomServer_Response_Idol_config_Data        = 1545, // 偶像选举配置数据
		CustomServer_Response_Idol_Details            = 1546, // 偶像选举详情
		CustomServer_Response_Welcome_Log_Player_Id_List = 1547, // 收到
        /// <summary>
        /// 1577 follows the pet IDs 1568 to 1576, which are declared further down.
        /// </summary>
        CustomServer_LeveLUp_Award_List = 1577,//领取升级奖励

        // 单点投送
        CustomServer_SIGLE_ITEM_INFO = 1585, // 单点投送聊天服务器服务器返回
        // 简易商城
        CustomServer_FRUIT_IS_OPEN = 1590,
        CustomServer_FRUIT_IS_FINISHED = 1591,
        CustomServer_FRUIT_LOTTERY_DRAW_RESULT = 1592,
        CustomServer_FRUIT_SEND_STORE_ITEMS = 1600,
        /// <summary>
        /// The CustomSERVER_ casing is part of these member names.
        /// </summary>
        CustomSERVER_FRUIT_SEND_LUCKY_WINNER_LIST = 1608,
        CustomSERVER_CUSTOMMSG_FRUIT_SEND_TOPLIST_OF_SCORE = 1599,
        CustomServer_FRUIT_RESPONSE_HISTORY_ALL = 1605, // 全服历史开奖
        CustomServer_FRUIT_RESPONSE_HISTORY_SELF = 1606, // 个人历史开奖
        CustomServer_FRUIT_SEND_HOT_ITEM_LIST = 1609,
        		
		/*guild activity*/
		SERVER_CUSTOMMSG_GET_GUILD_ELITE_INFO_ACK = 1270, // 请求联盟战信息
		SERVER_CUSTOMMSG_GUILD_UPDATE_RATIFICATION_ACK = 1271, // 请求改变联盟战条件结果
		
		/*avatar synthesis begin*/
		SERVER_CUSTOMMSG_GET_AVATAR_SYNTHESIS_INFO = 1245,
		SERVER_CUSTOMMSG_AVATAR_SYNTHESIS = 1246,
		SERVER_CUSTOMMSG_AVATAR_EMBED_GEM = 1247,
		/*avatar synthesis end*/
		
		/* Family Begin*/
		SERVER_CUSTOMMSG_FAMILY_ADD_REQUEST		= 1612,	// 情侣联系方式
		SERVER_CUSTOMMSG_SAMEGENERATION_ACK		= 1613,	// 同辈面板
		SERVER_CUSTOMMSG_PINQIN_POSITIONLIST_ACK= 1614,	// 拼亲列表返回
		SERVER_CUSTOMMSG_FAMILY_REQUEST_ACK		= 1615,	// 申请记录
		SERVER_CUSTOMMSG_FAMILY_AGREEORFEFUSE_ACK=1616,	// 同意或拒绝结果
		SERVER_CUSTOMMSG_FAMILY_INFO_ACK		= 1617,	// 家族信息
		SERVER_CUSTOMMSG_FAMILY_BROKEN_ACK		= 1618,	// 家族解散
		/*Family E n d*/
        
        SERVER_CUSTOMMSG_BIANSHENTIME_LEFT_ACK      = 1619,  //变身剩余时间ACK
        SERVER_CUSTOMMSG_DUOBAO_ACK                 = 1620,  //一次抽奖ACK
        SERVER_CUSTOMMSG_DUOBAO_CONFIG_ACK          = 1621,  //请求获得夺宝配置回复
        SERVER_CUSTOMMSG_DUOBAO_STORE_ACK           = 1622,  //获得夺宝商店配置
        SERVER_CUSTOMMSG_DUOBAO_GETEXITEM_ACK       = 1623,  //获得可兑换物品列表
        SERVER_CUSTOMMSG_DUOBAO_STOREBUY_ACK        = 1624,  //夺宝商店购买ack
        
		SERVER_CUSTOMMSG_RED_PKT_RESULT			= 1630,	// 红包操作返回		
		SERVER_CUSTOMMSG_RED_PKT_INFO_ACK		= 1631,	// 红包列表返回
		SERVER_CUSTOMMSG_RED_PKT_MINE_ACK		= 1632,	// 我的红包返回
		
		SERVER_CUSTOMMSG_GUILD_BASE_INFO		= 1634,	// 获得联盟基本信息
		SERVER_CUSTOMMSG_PETCELL_NUM		= 1635,	// 宠物格子数目
		

        SERVER_CUSTOMMSG_GIFTBAG_INFO_ACK       = 1638,  //礼包系统，信息返回
        SERVER_CUSTOMMSG_RECYCLING_ACK          = 1650,  //回收
        

		SERVER_CUSTOMMSG_ADD_BLACK_RESULT       = 1653,  //添加黑名单结果
		SERVER_CUSTOMMSG_DELETE_BLACK_RESULT    = 1654,  //解除黑名单结果
		//update plan of lovewall
		SERVER_CUSTOMMSG_LOVEWALL_ALL_INFO      = 1639,  //加载告白墙 
        SERVER_CUSTOMMSG_LOVEWALL_ADDINFO_ACK   = 1640,  //添加告白
        SERVER_CUSTOMMSG_LOVEWALL_DELETEINFO_ACK= 1641,  //删除告白
        SERVER_CUSTOMMSG_LOVEWALL_CONFESSION_ACK= 1642,  //添加告白
        SERVER_CUSTOMMSG_LOVEWALLRECORD_INFO    = 1643,  //告白记录
        SERVER_CUSTOMMSG_LOVEWALLRECORD_PROCESSACK= 1644,  //处理告白记录
        SERVER_CUSTOMMSG_LOVEWALLRECORD_CLEARREADACK= 1645,  //清除告白记录
		
		//updata plan of guildelitepve
		SERVER_CUSTOMMSG_CHALLENGEBOSS_START      = 1646, // 开始合作Pve战斗
		SERVER_CUSTOMMSG_GUILDELITEPVE_CMT_INFO_ACK = 1647, // 获取评论信息ACK
		
		SERVER_CUSTOMMSG_BUY_GUILDELITECHAL_ACK = 1651, //	联盟挑战精英战
		
		//double mount
		SERVER_CUSTOMMSG_DOUBLEMOUNT_INVITE	    = 2001, // double mount invite
		SERVER_CUSTOMMSG_DOUBLEMOUNT_AGREE	    = 2002,	// double mount agree
		SERVER_CUSTOMMSG_DOUBLEMOUNT_KICK	    = 2003, // double mount kick
		
		/// <summary>
		/// 9000 is the largest ID in this enum, so every value fits in a 16-bit field.
		/// </summary>
		CustomServer_STORE_PRESENT                  = 9000, // 离线赠送礼物
		SERVER_CUSTOMMSG_VEDIOWATCH_ACK	        = 1700, // 录像回放	
		
		KickOutGuild = 1088, // 把玩家踢出工会

		CustomServer_Add_LoveValue 				    = 1549,	// 增加爱情值

		CustomServer_BrandStore_Item 				= 1550,

        CustomServer_CUSTOMMSG_GET_MATCH_RANKLIST_ACK = 1560, // 排名赛排行榜
		CustomServer_Player_Rankedmatch_Data_ACK     = 1561, // 排名赛玩家信息
		CustomServer_Start_RankedMatch_Ack 			 = 1562, // 排名赛开始战斗回馈
		CustomServer_GET_RANKEDMATCH_CONFIG_ACK 	 = 1563,	// 赛场参数配置
		CustomServer_LADDER_RESULT 	 				 = 1564, // 排名赛结算结果
		CustomServer_Idow_Show 						= 1548,		// pk偶像
		CustomServer_Idow_Welcom_Good_List 			= 1565,	// 欢迎表 
		CustomServer_GUILD_RENAME_ACK			= 1567, 			// 工會改名通知
		/// <summary>
		/// 2000 falls just below the double-mount IDs 2001 to 2003.
		/// </summary>
		CustomServer_SCENE_WALK = 2000,
		CustomServer_Announce_Cloth = 1566, //公告衣服
		
		//pet
		CustomServer_ChangePetName_Result =1576,		//宠物改名
		CustomServer_Pet_Carry_Back = 1569, //携带,归巢
		CustomServer_PetList_Result = 1568, //宠物列表
		CustomServer_ActivePet_Resul = 1571,
		CustomServer_Pet_Upgrade =1572, //宠物升级
		CustomServer_Pet_UpQuality = 1573, //宠物升级
		CustomServer_Pet_BuyEnergy = 1574, //宠物购买能量
		/// <summary>
		/// This member name starts with a lower-case c, unlike the others.
		/// </summary>
		customServer_Pet_Config=1575, //宠物配置
		/// <summary>
		/// The double underscore is part of the member name.
		/// </summary>
		CustomServer__SEND_PRODUCT_INFO			= 1110, 			// 产品信息

		/*custom service*/
		SERVER_CUSTOMMSG_ITEM_INFO = 1586,	//物品信息
    }

	/// <summary>
	/// 服务器表现层协议配置
	/// </summary>
	public static  class NetServerKey
	{
		/// <summary>
		/// 逻辑服务器id
		/// </summary>
		public const string LOGIC_SERVER_IP = "logicServerIP";
		/// <summary>
		/// 逻辑服务器端口
		/// </summary>
		public const string LOGIC_SERVER_PORT = "logicServerPort";
		/// <summary>
		/// 逻辑服务器域名/
		/// </summary>
		public const string LOGIC_SERVER_DNS = "logicServerDNS";
		/// <summary>
		/// sdk登录验证用，性能因素， 如果没有sdk就设置为127.0.0.1
		/// </summary>
		public const string LOGIC_SERVER_SDK = "logicServerSDK";
		/// <summary>
		/// 逻辑服务器id
		/// </summary>
		public const string LOGIC_SERVER_ID ="logicServerID";
		/// <summary>
		/// 版本检测 后台地址
		/// </summary>
		public const string APP_VERSION_REQUEST ="appVersionRequest";
		/// <summary>
		/// app自更新地址
		/// </summary>
		public const string APP_VERSION_UPDATE ="appVersionUpdate";
		/// <summary>
		/// web服务器地址
		/// </summary>
		public const string WEB_SERVER_POST = "webServerPost";
		/// <summary>
		/// web服务器地址
		/// </summary>
		public const string WEB_SERVER_GET="webServerGet";
		/// <summary>
		/// 获取登录广播信息
		/// </summary>
		public const string WEB_LOGIN_BROADCAST = "webLoginBroadCast";
		/// <summary>
		/// 获取真实广播信息(用于检查本地是否显示 被第三方sdk篡改过)
		/// </summary>
		public const string WEB_LOGIN_BROADCAST_REAL_URL = "webLoginBroadCastRealUrl";
		/// <summary>
		/// 资源服务器ios
		/// </summary>
		public const string RES_SERVER_CURL_IOS ="resServerIOS";
		/// <summary>
		/// 资源服务Android
		/// </summary>
		public const string RES_SERVER_CURL_ANDROID = "resServerAndroid";
		/// <summary>
		/// 资源服务器版本配置
		/// </summary>
		public const string RES_SERVER_CURL_VERSION_CFG = "resServerVersionCfg";
		/// <summary>
		/// 是否显示登登陆管理
		/// </summary>
		public const string DIS_ENABLE_LOGIN_MANAGER = "disEnableLoginManager";
		/// <summary>
		/// 是否显示登登陆管理
		/// </summary>
		public const string DIS_ENABLE_DIRECT_LINK = "disEnableDirectLink";
		/// <summary>
		/// 是否允许充值
		/// </summary>
		public const string ENABLE_RECHARGE = "enableRecharge";
		/// <summary>
		/// 是否允许世界说话
		/// </summary>
		public const string ENABLE_WORLD_CHAT = "enableWorldChat";
		/// <summary>
		/// 是否允许语音上传
		/// </summary>
		public const string ENABLE_VOICE_CHAT_MSG = "enableVoiceChatMsg";
		/// <summary>
		/// 是否允许图片上传功能
		/// </summary>
		public const string ENABLE_IMAGE_CHAT_MSG = "enableImageChatMsg";
		/// <summary>
		/// 服务器环境【b:c开发】【p线上】【t：测试】
		/// </summary>
		public const string SERVER_ENVIRONMENT = "serverEnviroment";
		/// <summary>
		/// 是否允许显示在平台管理菜单
		/// </summary>
		public const string ENABLE_PLATFORM_MANAGER = "enablePlatformManager";
        /// <summary>
        /// 是否允许显示在游戏内切换账号按钮
        /// </summary>
        public const string ENABLE_CHANGE_ACCOUT = "enableChangeAccoutInGame";
        /// <summary>
        /// 是否显示IOS版的充值按钮
        /// </summary>
        public const string ENABLE_Show_GoogleIcon = "enableShowGoogleIcon";
        /// <summary>
        /// 是否允许显示推广图标
        /// </summary>
        public const string ENABLE_SHOW_PROMOTIONICON = "enableShowPromotionIcon";
        /// <summary>
        /// 是否点击广播文字显示充值界面
        /// </summary>
        public const string ENABLE_START_BROADCAST = "enableStartBroadcast";
        /// <summary>
        /// 是否显示退出实名认证界面的弹出框
        /// </summary>
        public const string SHOW_EXIT_BOX = "isShowExitBox";
        /// <summary>
        /// URl转发服务关键字
        /// </summary>
        public const string URL_PROXY = "urlProxy";
        /// <summary>
        /// 服务器列表地址
        /// </summary>
        public const string SERVER_LIST_URL ="serverListURL";
        /// <summary>
        /// 服务器状态地址
        /// </summary>
        public const string SERVER_STATE_URL ="serverStateURL";
		/// <summary>
		/// 联系客服相关
		/// </summary>
		public const string ContactCustomer_Add ="QuestionAdd";
		/// <summary>
		/// Each const value is a lookup key, so the string must match the key in the configuration
		/// source character for character. Renaming the C# const does not affect the key.
		/// </summary>
		public const string ContactCustomer_Reply="QuestionReply";
		public const string ContactCustomer_Delete="QuestionDelete";
		public const string ContactCustomer_DetailList="QuestionDetailList";
		public const string ContactCustomer_List="QuestionList";
		/// <summary>
		/// These two keys end in "URL", while the other customer-contact keys do not.
		/// </summary>
		public const string ContactCustomer_Signs="GetQuestionSignsURL";
		public const string ContactCustomer_REmoveSigns="RemoveQuestionSignsURL";
		
		/// <summary>
		/// 联系客服—qq群是否开启 （0是屏蔽，不开启，1是开启）
		/// </summary>
		public const string NEED_MASK_QQ_GROUP = "MaskQQGroup";
		/// <summary>
		/// 商城品牌区
		/// </summary>
		public const string ShopBrandRootURL ="ShopBrandRootURL";
        /// <summary>
        /// 实名注册是否开启
        /// </summary>
        public const string Show_TrueName_Rigister = "IsShowTrueNameRegisterBtn";

        /// <summary>
        /// 论坛是否开启
        /// </summary>
        public const string Show_Contact = "IsShowContact";

    }


	//网络协议的状态
	public enum enumNetState
	{
		/// <summary>
		/// -1 sits outside the 0-based sequence, so a default(enumNetState) of 0 means
		/// WaittingLink, not Invalid.
		/// </summary>
		enumNetStateInvalid				= -1,
		/// <summary>
		/// The values rise in step with the connect, account, login, lobby and game order. Any
		/// check that compares states by size depends on this order.
		/// </summary>
		enumNetStateWaittingLink		= 0x0000,
		enumNetStateLinked				= 0x0001,
		enumNetStateWaittingRegisterAcc	= 0x0002,
		enumNetStateRegisterAccSuccess	= 0x0003,
		enumNetStateWaittingAcc			= 0x0004,
		enumNetStateAccSuccess			= 0x0005,
		enumNetStateWaittingLoginServer	= 0x0006,
		enumNetStateLogonServer			= 0x0007,
		enumNetStateWaittingLoginLobby	= 0x0008,
		enumNetStateFirstLogin			= 0x0009,
		/// <summary>
		/// Role creation is numbered after FirstLogin and before LogonLobby.
		/// </summary>
		enumNetStateWaittingCreateRole	= 0x000A,
		enumNetStateCreateRoleSuccess	= 0x000B,
		enumNetStateLogonLobby			= 0x000C,
		enumNetStateWaittingToPlayGame	= 0x000D,
		/// <summary>
		/// InGame is the highest state at 14 (0x0E).
		/// </summary>
		enumNetStateInGame				= 0x000E,
	}

	public enum enumNetWorkMode
	{
		/// <summary>
		/// None has the implicit value 0, so an uninitialised field reads as "no network". Wifi is
		/// 1 and Other is 2.
		/// </summary>
		enumNetWork_None,   //没有网络
		enumNetWork_Wifi,   //wifi
		enumNetWork_Other,  //2/3/4G等移动网络
	}

	/// <summary>
	/// 系统弹框类型
	/// </summary>
	public enum enumSystemInfoType
	{
		/// <summary>
		/// Each type is a separate bit so that types can be combined with | and tested with &amp;.
		/// The flags start at bit 1, so the value 1 is not assigned to any type.
		/// </summary>
		enumSystemInfoType_SystemInfo		= (0x01<<1),
		enumSystemInfoType_SystemNo			= (0x01<<2),
		enumSystemInfoType_RollInfo			= (0x01<<3),
		enumSystemInfoType_MessageBox		= (0x01<<4),
		enumSystemInfoType_DebugInfo		= (0x01<<5),
		enumSystemInfoType_SysBoard			= (0x01<<6),
		/// <summary>
		/// Animation is the highest flag, at 128.
		/// </summary>
		enumSystemInfoType_Animation		= (0x01<<7),
		/// <summary>
		/// Count takes the value after the last member, 128 + 1 = 129. That is neither a count of
		/// the seven types nor a single bit.
		/// </summary>
		enumSystemInfoType_Count
	}

}
