namespace ZaldaDor.Net.Protocol {
	/// <summary>
	/// 客户端到服务器的协议
	/// </summary>
	public enum enumC2S : short
	{
		/// <summary>
		/// The underlying type is short, so every value must fit in -32768..32767.
		/// </summary>
		CLIENT_REGISTER				= 1,		// 客户端请求 登录或者注册服务器和账号服务器
		CLIENT_VALID_ACC			= 2,		// 客户端验证账号
		CLIENT_LOGIN				= 3,		// 客户端请求登录到游戏服务器
		CLIENT_LOGIN_LOBBY			= 4,		// 玩家请求进入游戏服务器
		CLIENT_ENTRY_GAME			= 5,		// 玩家请求进入游戏
		CLIENT_EXIT_GAME			= 6,		// 玩家请求进入游戏大厅
		CLIENT_READY				= 7,		// 客户端可以开始玩了
		/// <summary>
		/// This one code carries every custom client request, with the actual request inside the
		/// byte payload.
		/// </summary>
		CLIENT_CUSTOM				= 8,		// byte[] 定制 自定义协议
		CLIENT_BEGIN_GAME			= 9,		// 客户端开始玩了
		CLIENT_CREATE_ROLE			= 10,		// 用于取名字.....
		CLIENT_RELINK				= 11,		// 客户端重新链接
		CLIENT_BEAT_HEART			= 12,		// 客户端-服务器 心跳 间隔30秒发送一次
		CLIENT_LOGIN_DSKY			= 13,		// 第三方sdk登录
		CLIENT_ROOM_LIST			= 14,		// 请求房间列表
		CLIENT_CREATE_ROOM			= 15,		// 请求创建房间
		CLIENT_ENTRY_ROOM			= 16,		// 请求进入指定房间
		CLIENT_QUERY_ROOM_INFO		= 17,		// 查询房间信息
		CLIENT_ACTIVATION_CODE		= 18,		// 兑换码 领取奖励
		CLIENT_QUERY_MARRYLIST		= 19,		// 请求婚礼场列表
		CLIENT_ENTRY_MARRYROOM		= 20,		// 请求进入婚礼场
		CLIENT_Check_Name			= 21,		// 请求修改名字
		CLIENT_LOGIN_GUEST			= 22,		// 游客登录
		/// <summary>
		/// MSG_MAX is 23, one past the last command, so a table indexed by command needs 23
		/// entries.
		/// </summary>
		CLIENT_MSG_MAX				= 23,
	};

	/// <summary>
	/// 服务器到客户端的 @协议消息
	/// </summary>
	public enum enumS2C : short
	{
		/// <summary>
		/// 0 is used by the error code, so a zero-valued S2C field reads as SERVER_ERROR_CODE.
		/// </summary>
		SERVER_ERROR_CODE			= 0,		// 服务器返回的错误消息提示
		SERVER_REGISTER				= 1, 		// 服务器返回 的注册ID
		SERVER_VALID_ACC			= 2,		// 服务器返回验证帐号 的注册ID
		SERVER_LOGIN				= 3,		// 服务器返回 的登录到游戏服务器消息
		SERVER_LOGIN_LOBBY			= 4,		// 服务器返回 玩家请求的游戏服务器，如果第一次进入游戏 则创建角色
		SERVER_ROLE_AVATAR			= 5,		// 服务器返回公会角色信息
		SERVER_ENTRY_SCENE			= 6,		// 服务器返回 进入游戏场景的消息
		SERVER_PROPERTY_TABLE		= 7,		// Object属性表格
		SERVER_SCENE_PROPERTY		= 8,		// 服务器返回游戏场景的属性
		SERVER_ADD_OBJECT			= 9,		// 服务器返回添加对象的消息
		SERVER_REMOVE_OBJECT		= 10,		// 服务器返回删除对象的消息
		SERVER_EXIT_GAME			= 11,		// 服务器返回退出游戏的消息
		SERVER_CUSTOM				= 12,		// 服务器返回定制消息
		SERVER_OBJECT_PROPERTY		= 13,		// 服务器返回物体属性
		SERVER_FIRST_ENTRY			= 14,		// 服务器返回第一次进入，创建角色
		SERVER_CREATE_ROLE			= 15,		// 用于取名字.....
		SERVER_REBACK_LOBBY			= 16,		// 返回大厅
		SERVER_ITEM_PROPERTY		= 17,		// 背包物品属性
		SERVER_ITEM_RELINK			= 18,		// 重新刷道具
		SERVER_SYSTEM_INFO			= 19,		// 服务器系统消息
		SERVER_ACTIVATION_CODE		= 20,		// 服务器返回兑换码结果
		/// <summary>
		/// The codes jump from 20 to 170, so they are not contiguous.
		/// </summary>
		SERVER_ROOM_LIST			= 170,		// 返回房间列表
		SERVER_CREATE_ROOM			= 171,		// 返回创建房间结果
		SERVER_ENTRY_ROOM			= 172,		// 服务器返回进入房间结果
		SERVER_ROOM_INFO			= 173,		// 服务器返回房间信息
		SERVER_MARRYLIST			= 174,		// 服务器返回婚礼场列表
		SERVER_ENTRY_MARRYROOM		= 175,		// 服务器返回进入婚礼场结果
		/// <summary>
		/// Name checking uses 180, not 176.
		/// </summary>
		SERVER_Check_Name			= 180,		// 服务器返回名字结果
		/// <summary>
		/// MSG_MAX takes 181, one more than the value above, so a table indexed by code needs 181
		/// entries even though most are unused.
		/// </summary>
		SERVER_MSG_MAX								// 客户端到服务器消息 最大Index
	};


	/// <summary>
	/// 定制化协议统一命名标准
	/// </summary>
	public struct stCommonDef
	{
		/// <summary>
		/// This struct holds only constants and is never instantiated for data. The 128 and 32 are
		/// fixed field lengths that both sides are assumed to share.
		/// </summary>
		public const int MSG_ACCOUNT_LENGTH			= 128;
		public const int MSG_TEXT_LENGTH			= 32;
	};

}
