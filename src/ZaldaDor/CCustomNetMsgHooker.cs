/*
 * Routes server custom messages to handler methods using a numeric ID carried inside each message.
 * The constructor fills one dictionary that maps CustomServer enum values, cast to int, to
 * _ProcCustomMsg delegates. OnCallBackCustomMsg later reads the first int of the incoming
 * CDataArray and looks that key up in the same dictionary. It then invokes the matching delegate
 * with the whole array, or logs the ID when nothing matches. Registration writes through the
 * dictionary indexer, so a later registration for the same key replaces an earlier one.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Scene;


/// <summary>
/// 自定义协议消息钩子.
/// </summary>

namespace ZaldaDor
{
	namespace Net
	{
		/// <summary>
		/// Each hooker builds its whole dispatch table in its constructor. RegisterCustomCallback
		/// is private and is called only there, so the set of handled IDs is fixed once an instance
		/// exists. Supporting a new server message means adding a registration to the constructor.
		/// </summary>
		public class CCustomNetMsgHooker
		{
		
			/// <summary>
			/// Keyed by the int value of a CustomServer member, which is compared against the
			/// number found at index 0 of each message's data array. Each value is the method that
			/// receives that message's array. The constructor creates this dictionary once and
			/// never replaces it.
			/// </summary>
			private Dictionary<int, _ProcCustomMsg> m_arrayCustomProc;
			
			/// <summary>
			/// Dispatch takes two lookups: ContainsKey chooses between the handler and the log
			/// branch, then the indexer fetches the delegate. The handler runs synchronously inside
			/// this call, and any exception it throws propagates out uncaught. For example, if
			/// index 0 holds the value of CustomServer_FRIEND_LIST, OnFriendsList receives the full
			/// array.
			/// </summary>
			public void OnCallBackCustomMsg(Protocol.SMsgCustom customMsg)
			{
				// The message ID is read from the payload itself. The array is not trimmed
				// afterwards, so handlers still find the ID at index 0.
				int msgID = customMsg.dataArray.GetInt(0, -1);
				if (m_arrayCustomProc.ContainsKey(msgID))
				{
					_ProcCustomMsg pfnProc = m_arrayCustomProc[msgID];
					// The same array object is passed on with the ID still in place. A handler
					// registered under several IDs, such as ResponseChangeName, can therefore read
					// that value to tell which message arrived.
					pfnProc(customMsg.dataArray);
				}
				else
				{
					// An unregistered ID is only written to the root log service. The message is
					// dropped and no exception is raised, so a server message nobody registered
					// has no effect beyond this log line.
					CRoot.GetInstance().GetLogService().Log("Can't Find Call Back MsgID:" + msgID.ToString());
				}
			}
			
			/// <summary>
			/// Casts the enum to int so keys compare equal to the raw ID that OnCallBackCustomMsg
			/// reads. Indexer assignment, unlike Dictionary.Add, does not throw on an existing key.
			/// If two CustomServer members share a numeric value, the later call silently replaces
			/// the earlier handler.
			/// </summary>
			private void RegisterCustomCallback(CustomServer msgID, _ProcCustomMsg proc)
			{
				int nMsgID = (int)msgID;
				m_arrayCustomProc[nMsgID] = proc;
			}
			
			/// <summary>
			/// The signature every handler must match: it gets the complete CDataArray of one
			/// message, ID included, and returns nothing. A method whose parameter list differs
			/// will not convert to this delegate, so its registration below fails to compile.
			/// </summary>
			public delegate void _ProcCustomMsg(CDataArray msg);
			
			/// <summary>
			/// 构造处理列表
			/// </summary>
			public CCustomNetMsgHooker()
			{
				// The dictionary must exist before the first RegisterCustomCallback call, because
				// each call writes into it. Moving this line below any registration would throw
				// NullReferenceException during construction.
				m_arrayCustomProc = new Dictionary<int, _ProcCustomMsg>();
				
				// Order matters only for keys that repeat. Each call overwrites any earlier entry
				// for the same numeric ID, so the last registration in this constructor decides
				// which handler that ID reaches.
				RegisterCustomCallback(CustomServer.CustomServer_AllReady, CCustomMsgProc.OnAllReady);
				RegisterCustomCallback(CustomServer.CustomServer_MusicSectionResult, CCustomMsgProc.OnMusicSectionResult);
				RegisterCustomCallback(CustomServer.CustomServer_MusicEndResult, CCustomMsgProc.OnMusicEndResult);
				RegisterCustomCallback(CustomServer.CustomServer_CUSTOMMSG_KEY_RESULT, CCustomMsgProc.OnBeatKeyResult);
				RegisterCustomCallback(CustomServer.CustomServer_CUSTOMMSG_RESTART_GAME, CCustomMsgProc.OnRestartGame);	//主要用于jump区块
				RegisterCustomCallback(CustomServer.CustomServer_CUSTOMMSG_PLAY_RESULT, CCustomMsgProc.OnDancePlayResult);
				RegisterCustomCallback(CustomServer.CustomServer_RECHARGE_ACK, CCustomMsgProc.OnRechargeCallSignedCode);
				RegisterCustomCallback(CustomServer.CustomServer_PVE_LIST, CCustomMsgProc.OnCallPveResultList);
				RegisterCustomCallback(CustomServer.CustomServer_SWITCH_TO_DANCE_ROOM, CCustomMsgProc.OnStartCountDownForSwitchToDance);
				RegisterCustomCallback(CustomServer.CustomServer_PRE_SWITCH_POS, CCustomMsgProc.OnBeforeSwitchPosition);
				
				
				
				// Item and package replies all go to cbPackage. Each still needs its own entry,
				// because an ID missing from this table is only logged and never falls through to
				// a sibling handler.
				RegisterCustomCallback(CustomServer.CustomServer_ITEM_EQUIP_RESULT, cbPackage.OnFreshPackage);	//道具使用结果
				RegisterCustomCallback(CustomServer.CustomServer_ITEM_DELETE, cbPackage.OnItemDelete);
				RegisterCustomCallback(CustomServer.CustomServer_GET_ITEM_NOTICE, cbPackage.OnGetItemNoticeProc);	//道具获取提示消息刷新
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_BIANSHENTIME_LEFT_ACK, cbPackage.OnGetChristmasLeftTime);	//得到变身卡的剩余时间
				
				//商城
			    RegisterCustomCallback(CustomServer.CustomServer_SHOP_PAGE_DATA_RESULT, cbShop.OnShopPageData);	//商城页面数据
				RegisterCustomCallback(CustomServer.CustomServer_SHOP_BUY_RESULT, cbShop.OnShopBuyItemResult);	//购买结果
				RegisterCustomCallback(CustomServer.CustomServer_CUSTOMMSG_TEST_BUY_ITEM, cbShop.OnQuickBuyResult);	//快速购买结果
				RegisterCustomCallback(CustomServer.CustomServer_SPECIAL_STORE_ITEM, cbShop.OnShopAcitvityData);	//商城活动数据
				RegisterCustomCallback(CustomServer.CustomServer_GROUP_BUYING_DATA, cbShop.OnGroupBuyingData);	//群购信息
			
				// Renewal result and renewal price use SERVER_CUSTOMMSG-prefixed members, while
				// the other shop entries use CustomServer_. Both kinds are members of the same
				// CustomServer enum, so the prefix does not change how they are dispatched.
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_RENEW_ITEM, cbShop.OnRenewItemResult);	//续费结果
				
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_RENEW_ITEM_PRICE, cbShop.OnFreshRnewItemInfo);	//获取续费商品信息
				
			
				//好友
				RegisterCustomCallback(CustomServer.CustomServer_PUSH_ADD_FRIEND, CCustomMsgProcFriend.OnPushAddFriend);	//推送好友邀请
				RegisterCustomCallback(CustomServer.CustomServer_PUSH_NEAR_PLAYERS, CCustomMsgProcFriend.OnPushSearchPlayers);	//推送搜索到的玩家
				RegisterCustomCallback(CustomServer.CustomServer_GET_INVITE_LIST, CCustomMsgProcFriend.OnPushInvitePlayers);	//推送邀请列表
				
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_ADD_BLACK_RESULT, CCustomMsgProcFriend.OnAddBlackUser);	//添加黑名单结果
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DELETE_BLACK_RESULT, CCustomMsgProcFriend.OnDeleteBlackUser);	//删除黑名单结果
				
				RegisterCustomCallback(CustomServer.CustomServer_FRIEND_PROPERTY, CCustomMsgProcFriend.OnFriendPropertyChanged);	//好友属性变化
				
				RegisterCustomCallback(CustomServer.CustomServer_FRIEND_CHANGE_STATE, CCustomMsgProcFriend.OnFriendChangeState);	//好友状态变化
				
				RegisterCustomCallback(CustomServer.CustomServer_FRIEND_LIST, CCustomMsgProcFriend.OnFriendsList);	//好友列表
				RegisterCustomCallback(CustomServer.CustomServer_DELETE_FRIEND, CCustomMsgProcFriend.OnDeleteFriend);	//删除好友
				RegisterCustomCallback(CustomServer.CustomServer_Response_Attention_Friend, CCustomMsgProcFriend.OnAttentionFriendResult);
			    RegisterCustomCallback(CustomServer.CustomServer_GetInvitePlayGame, CCustomMsgProcFriend.OnGetInvitePlayGame);
			
				//聊天
				RegisterCustomCallback(CustomServer.CustomServer_CHAT_PUBLIC, CCustomMsgProcChat.OnChatPublic);
			    RegisterCustomCallback(CustomServer.CustomServer_CHAT_PUBLIC_RESULT, CCustomMsgProcChat.OnChatPublicResult);
			
				//Desc: 响应私聊频道消息
				RegisterCustomCallback(CustomServer.CustomServer_CHAT_PRIVATE_CALL, CCustomMsgProcChat.OnChatPrivate);
				RegisterCustomCallback(CustomServer.CustomServer_CHAT_PRIVATE_ME, CCustomMsgProcChat.OnChatPrivateMyself);
			
				//Desc: 响应场景聊天频道消息
				RegisterCustomCallback(CustomServer.CustomServer_CHAT_SCENE, CCustomMsgProcChat.OnChatScene);
			
				//公会聊天
				RegisterCustomCallback(CustomServer.CustomServer_CHAT_GUILD, CCustomMsgProcChat.OnChatGuild);
				// 响应红包结果消息
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_RED_PKT_RESULT, CRedBagManager.GetInstance().ReceiveRedBagResult);
				// 响应红包信息
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_RED_PKT_INFO_ACK, CRedBagManager.GetInstance().ReceiveRedBagInfo);
				// 响应我的红包信息
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_RED_PKT_MINE_ACK, CRedBagManager.GetInstance().RequestGetMyRedbagData);
				// The guild base info reply is routed to the red packet manager, while
				// CCustomMsgProcGuild separately receives CustomServer_SELF_GUILD_BASE_INFO. As
				// with the red packet entries above, GetInstance() runs once while this
				// constructor executes, and the delegate keeps the returned object as its target.
				// If that manager's instance were later replaced, these messages would still reach
				// the object captured here.
				RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_GUILD_BASE_INFO, CRedBagManager.GetInstance().RequestMyGuildBaseInfo);
				//卡包
				RegisterCustomCallback(CustomServer.CustomServer_Card_Infomation, CCustomMsgProcCard.OnCardRefresh);	//卡包信息刷新
				RegisterCustomCallback(CustomServer.CustomServer_Card_RoomInfo, CCustomMsgProcCard.OnCardRoomInfo);	//房间中房卡信息获取
				RegisterCustomCallback(CustomServer.CustomServer_POHOT_LIST, CCustomMsgProcCard.OnFreshPhotoList);	//照片列表刷新
				
				
				//任务
				RegisterCustomCallback(CustomServer.CustomServer_TASK_LIST, CCustomMsgProcTask.OnFreshTaskList);	//每日任务信息刷新
				RegisterCustomCallback(CustomServer.CustomServer_TASK_ITEM_FRESH, CCustomMsgProcTask.OnFreshTaskItem);	//每日任务信息刷新
				RegisterCustomCallback(CustomServer.CutomServer_GET_VITALITY_DATA_ACK, CCustomMsgProcTask.OnFreshDailyActiveData);	//每日活动量信息刷新
				RegisterCustomCallback(CustomServer.CutomServer_GET_VITALITY_AWARD_ACK, CCustomMsgProcTask.OnAcceptAwardResult);	//领取奖励结果
			
				//排行 
				RegisterCustomCallback(CustomServer.CustomServer_TOPLIST_INFORMATION, CCustomMsgProcTopList.OnFreshTopList);		
				
				//公会	
				RegisterCustomCallback(CustomServer.CustomServer_BEINVITED_JOININ_GUILD, CCustomMsgProcGuild.OnBeInvitedJoinInGuild);
				RegisterCustomCallback(CustomServer.CustomServer_REPONSE_GUILD_LIST, CCustomMsgProcGuild.OnReponseGuildList);	// 公会列表
				RegisterCustomCallback(CustomServer.CustomServer_SELF_GUILD_BASE_INFO, CCustomMsgProcGuild.OnSelfGuildBaseInfo);	//自己的公会基本信息
				RegisterCustomCallback(CustomServer.CustomServer_SELF_GUILD_MEMBER_INFO, CCustomMsgProcGuild.OnSelfGuildMemberInfo);	//自己的公会成员信息
				RegisterCustomCallback(CustomServer.CustomServer_SELF_GUILD_NOTICE_INFO, CCustomMsgProcGuild.OnSelfGuildNoticeInfo);	//自己的公会公告信息
				RegisterCustomCallback(CustomServer.CustomServer_SELF_GUILD_LOG_INFO, CCustomMsgProcGuild.OnSelfGuildLogInfo);	//自己的公会日志信息
				RegisterCustomCallback(CustomServer.CustomServer_DISTRIBUTE_RIGHT_RESULT, CCustomMsgProcGuild.OnDistributeRightResult);		//分配权限结果
				RegisterCustomCallback(CustomServer.CustomServer_REQUEST_JOININ_RESULT, CCustomMsgProcGuild.OnRequestJoinInResult);			//申请加入公会结果
				RegisterCustomCallback(CustomServer.CustomServer_CANCEL_JONININ_RESULT, CCustomMsgProcGuild.OnCancelJoinInResult);
				RegisterCustomCallback(CustomServer.CustomServer_CREATE_GUILD_RESULT, CCustomMsgProcGuild.OnCreateGuildResult);				//创建公会结果
			    RegisterCustomCallback(CustomServer.CustomServer_EXPEL_MEMBER_RESULT, CCustomMsgProcGuild.OnExpelMemberResult);						//踢出结果
			    RegisterCustomCallback(CustomServer.CustomServer_TRANSFER_MASTER_RESULT, CCustomMsgProcGuild.OnTransferMasterResult);				//转让会长结果
				RegisterCustomCallback(CustomServer.CustomServer_REQUEST_JOININ_LIST, CCustomMsgProcGuild.OnRequestJoinInList);						//申请加入列表
				RegisterCustomCallback(CustomServer.CustomServer_GUILD_LOG_LIST, CCustomMsgProcGuild.OnGuildLogList);								//公会日志刷新
				
				RegisterCustomCallback(CustomServer.CustomServer_ADD_CONTRIBUTION_VALUE, CCustomMsgProcGuild.OnAddContributionValue);				//贡献值增加
				RegisterCustomCallback(CustomServer.CustomServer_GUILD_SIGNIN_RESULT, CCustomMsgProcGuild.OnGuildSignInResult);						//签到
				RegisterCustomCallback(CustomServer.CustomServer_JOINREQUEST_PROCESS_RESULT, CCustomMsgProcGuild.OnJoinRequestProcessResult);		//批复或者回绝结果
			
				RegisterCustomCallback(CustomServer.CustomServer_GUILD_LEVEL_UPGRADE, CCustomMsgProcGuild.OnGuildLevelUp);						//公会升级
				RegisterCustomCallback(CustomServer.CustomServer_REQUEST_DISSOLVE_RESULT, CCustomMsgProcGuild.OnRequestDissolveResult);			//申请解散公会结果
				RegisterCustomCallback(CustomServer.CustomServer_CANCEL_DISSOLVE_RESULT, CCustomMsgProcGuild.OnCancelDissolveResult);				//取消解散公会结果
				RegisterCustomCallback(CustomServer.CustomServer_CREATE_GUILD_CONDITON, CCustomMsgProcGuild.OnCreateGuildContion);					//创建工会条件
								
				//vip
				RegisterCustomCallback(CustomServer.CustomServer_GET_VIP_GIFT_RESULT, CVipConfig.OnGetVipGiftResult);								//获取vip礼包随机奖励项
				//用户信息
				RegisterCustomCallback(CustomServer.CustomServer_REQUEST_PLAYER_EQUIP_INFO, CAvatarEquipManager.GetInstance().OnResponseEquipInfo);	
				// AddChatUser receives the simple user info reply. Like onWorldChatResult on the
				// next line, it is bound to whatever CChatManager object GetInstance() returns at
				// this moment.
				RegisterCustomCallback(CustomServer.CustomServer_GET_USERINFO_SIMPLE, CChatManager.GetInstance().AddChatUser);							//简单的玩家信息
				RegisterCustomCallback(CustomServer.CustomServer_TRUMPET_CHAT_RESULT, CChatManager.GetInstance().onWorldChatResult);	
				RegisterCustomCallback(CustomServer.CustomServer_SAVE_PVE_SCORE_RESULT, CCustomMsgProc.OnSavePveScoreSuccess);	
			// A second ID mapped to OnSavePveScoreSuccess. The method can tell the two messages
			// apart by reading the ID at index 0 of the array it receives.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_GUILDELITEPVE_CMT_INFO_ACK, CCustomMsgProc.OnSavePveScoreSuccess);	
				
				// Both exchange replies are bound to the CExchangeManager instance obtained during
				// construction, not looked up again when a message arrives.
				RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_EXCHANGE_TIMES, CExchangeManager.GetInstance().GetExchangTimesFromServer);
				RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_EXCHANGE_RESULT, CExchangeManager.GetInstance().GetExchangResultFromServer);
				
				RegisterCustomCallback(CustomServer.CustomServer_SEND_MAIL_RESULT, CCustomMsgProcMessage.OnSendMailResult);
				RegisterCustomCallback(CustomServer.CustomServer_MSG_HINT_HAS_NEW_MAIL, CCustomMsgProcMessage.OnNewMailNotify);
				RegisterCustomCallback(CustomServer.CustomServer_MAIL_LIST_DATA, CCustomMsgProcMessage.OnMailListData);
				RegisterCustomCallback(CustomServer.CustomServer_MAIL_INFO, CCustomMsgProcMessage.OnMailInfoData);
				RegisterCustomCallback(CustomServer.CustomServer_MAIL_DELETE_MAIL_RESULT, CCustomMsgProcMessage.OnDeleteMailResult);
			
			RegisterCustomCallback(CustomServer.CustomServer_PRISE_PLAYER_RESULT, CCustomMsgProcPlayerContact.OnPrisePlayer);
			RegisterCustomCallback(CustomServer.CustomServer_ADD_FOCUS_RESULT, CCustomMsgProcPlayerContact.OnAddFocus);
			RegisterCustomCallback(CustomServer.CustomServer_GIVE_GIFT_RESULT, CCustomMsgProcPlayerContact.OnGiveGift);
			// CCustomMsgProcLottery serves two separate ID groups: these four and the
			// SERVER_CUSTOMMSG_DUOBAO ones further down. Each ID still has its own method, so the
			// two groups do not share an entry point.
			RegisterCustomCallback(CustomServer.CustomServer_OPEN_LOTTERY_UI, CCustomMsgProcLottery.OnFreshLotteryTickets);
			RegisterCustomCallback(CustomServer.CustomServer_Get_Cost_Config, CCustomMsgProcLottery.OnFreshAwardCostConfig);
			RegisterCustomCallback(CustomServer.CustomServer_LOTTERY_RESULT, CCustomMsgProcLottery.OnFreshLotteryResult);
			RegisterCustomCallback(CustomServer.CustomServer_LOTTERY_AWARD_GET_INFO, CCustomMsgProcLottery.OnFreshLotteryGetInfo);
			
			RegisterCustomCallback(CustomServer.CustomServer_MSG_GET_ACTIVITY_DATA_ACK, cbActivity.FreshActivityDetail);
			RegisterCustomCallback(CustomServer.CustomServer_MSG_RECEIVE_ACTIVITY_AWARD_ACK, cbActivity.AcceptAwardResult);
			RegisterCustomCallback(CustomServer.CustomServer_MSG_GET_ACTIVITY_LIST_ACK, cbActivity.FreshActivityList);
			
			RegisterCustomCallback(CustomServer.CustomServer_START_INTERACTIVE_ACTIONS, CCustomMsgProcInteractive.OnReceiveInviteMsgFromSender);
			RegisterCustomCallback(CustomServer.CustomServer_ACCEED_INTERACTIVE_ACTIONS, CCustomMsgProcInteractive.OnReceiveAcceedResultFromOther);
			RegisterCustomCallback(CustomServer.CustomServer_DO_INTERACTIVE_ACTIONS, CCustomMsgProcInteractive.OnReceiveBeginInteractiveMsg);
			// CustomServer_GIVE_ITEM_GLAMOUR goes to the player contact handlers, not to the
			// interactive action group it sits beside.
			RegisterCustomCallback(CustomServer.CustomServer_GIVE_ITEM_GLAMOUR, CCustomMsgProcPlayerContact.OnSendOrRecvGiftResult);		
			RegisterCustomCallback(CustomServer.CustomServer_TOP_LIST_HOT_MUSIC, CCustomMsgProc.OnFreshHotMusic);	//刷新热门歌曲
			RegisterCustomCallback(CustomServer.CustomServer_GET_PLAYER_MAX_SCORE, CCustomMsgProc.OnFreshSongInfoMyScore);
			RegisterCustomCallback(CustomServer.CustomServer_GET_DANCE_SCORE_LIST, CCustomMsgProc.OnFreshSongInfoRankList);
			
			//提示消息
			RegisterCustomCallback(CustomServer.CustomServer_GET_NOTIFY_MESSAGE, cbReminder.OnProcessNotifyMessage);
			// The three TREVI replies go to cbDraw, even though they follow the notify message
			// entry under the same heading.
			RegisterCustomCallback(CustomServer.CustomServer_GET_TREVI_DATA_ACK, cbDraw.OnFreshDrawData);
			RegisterCustomCallback(CustomServer.CustomServer_TREVI_LOTTERY_AWARD_ACK, cbDraw.OnFreshPrize);
			RegisterCustomCallback(CustomServer.CustomServer_GET_TREVI_LEGEND_AWARD_ACK, cbDraw.OnFreshLegendItemData);
			//广播
			RegisterCustomCallback(CustomServer.CustomServer_CUSTOMMSG_BROADCAST_MSG, CCustomMsgBroadCastProc.OnBroadCastMsg);
			
			//成就	
			RegisterCustomCallback(CustomServer.CustomServer_GET_ACHIEVEMENT_ACK, cbAchievement.OnFreshAchList);	
			RegisterCustomCallback(CustomServer.CustomServer_UPDATE_COND_ACK, cbAchievement.OnFreshProgress);	
			RegisterCustomCallback(CustomServer.CustomServer_GET_ACHIEVEMENT_DATA_ACK, cbAchievement.OnFreshDetail);	
			
			//排行类信息列表
			RegisterCustomCallback(CustomServer.CustomServer_Get_Reward_List, cbTopRewardList.RefreshRewardList);
			//体力配置
			RegisterCustomCallback(CustomServer.CustomServer_REQUEST_ENERGY_CONFIG_ACK, CEnergyManager.GetInstance().ReponseEnergyConfig);

			//碎片
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_COMPOSE_MULTI_FORMULA, cbFragment.cbReponseComposeMultiFormula);
			// Each compose and decompose reply has its own key and its own cbFragment method.
			// Dropping one of these lines would leave that reply only logged.
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_COMPOSE_FORMULA, cbFragment.cbResponseComposeFormula);
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_DECOMPOSE_FORMULA, cbFragment.cbResponseDecomposeFormula);
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_COMPOSE, cbFragment.cbResponseCompose);
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_DECOMPOSE, cbFragment.cbResponseDecompose);
			// Although it sits among the fragment entries, CustomServer_BEGIN_PVE_GAME reaches
			// CPveManager's energy check. That handler is bound to the manager instance current at
			// construction.
			RegisterCustomCallback(CustomServer.CustomServer_BEGIN_PVE_GAME, CPveManager.GetInstance().ResponseCheckEnergyState);	//验证pve体力
			// Chat channel entry and channel head-count replies go to CCustomMsgProcChat, the same
			// class that handles the chat messages registered earlier.
			RegisterCustomCallback(CustomServer.CustomServer_ENTRY_CHAT_CHNL, CCustomMsgProcChat.ChannelChangeResult);	//进入聊天频道结果
			RegisterCustomCallback(CustomServer.CustomServer_PUMSGCHNL, CCustomMsgProcChat.ChannelNumChangeResult);	//变更频道人数通知
			
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_PROFESS, cbProfess.OnProfess);								//告白
			RegisterCustomCallback(CustomServer.CustomServer_LOVERS_DECLARATION_ACK, cbProfess.OnGiftBoo);							//扔彩蛋
		
			// global:: makes the name resolve to the top-level type, so a type with the same name
			// inside ZaldaDor or ZaldaDor.Net cannot take its place.
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_IS_LOVERS, global::cbCouple.OnResponseIsLover);					//情人判定
			// Couple data is dispatched to the top-level cbCouple type, as are the water, relive,
			// log, gift and love value entries further down.
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_LOVERS_DATA, global::cbCouple.OnCoupleInfo);
			
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_APPLY_MARRY, cbMarry.OnMarryApply);							//申请结婚
		
			// The wedding start, tag refresh, bless and bless list replies each map to a different
			// cbMarry method. The enum member names are used exactly as spelled.
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_BEGIN_MARRAY, cbMarry.OnStartMarry);							//婚礼开始
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_REFRESH_MARRAY_TAG, cbMarry.OnRefreshMarryTag);				//婚礼状态
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_MARRAY_BLESS, cbMarry.OnResponseBless);						//婚礼祝福
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_MARRAY_BLESSLIST, cbMarry.OnResponseBlessList);				//婚礼祝福列表
			
			// The candy give, refresh and get replies also go to cbMarry, so all of the shown
			// wedding flow lands in one class.
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_GIVE_CANDIES, cbMarry.OnGiveCandies);							//送糖果
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_REFRESH_CANDIES, cbMarry.OnRefreshCandies);					//刷新糖果数
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_GET_CANDIES, cbMarry.OnGetCandies);							//领取糖果
			
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_WATER_LOVE_TREE, global::cbCouple.OnWaterInfo);						//浇水
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_RELIVE_LOVERS, global::cbCouple.OnReliveLoverInfo);					//复婚
			
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_LOVE_LOG, global::cbCouple.OnLoveLog);								//爱情日志
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_COUPLE_GIFT, global::cbCouple.OnGetGift);								//情侣礼包
			
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_SWEEP, global::cbSweep.OnResponseSweep);								//扫荡
			
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_CONTISHOP, cbContriShop.OnResponseContriShop);				//功勋兑换
			
			RegisterCustomCallback(CustomServer.CustomServer_RESPONSE_MEMBER,cbMember.OnResponseMember);							//vip
			
			// The busy-state reply is handled by CCustomMsgProc, the class that also receives the
			// dance and music results registered at the top.
			RegisterCustomCallback(CustomServer.CustomServer_BUSY_STATEINFO,CCustomMsgProc.OnChangeRoleState);						//修改繁忙
			//修改名字
			RegisterCustomCallback(CustomServer.CutomServer_ChangeName_Result,CChangeNameManager.GetInstance().ResponseChangeName);
			// The guild rename reply shares ResponseChangeName with the player rename above and
			// the pet rename further down. The ID at index 0 of the array is what distinguishes
			// the three calls.
			RegisterCustomCallback(CustomServer.CustomServer_GUILD_RENAME_ACK,CChangeNameManager.GetInstance().ResponseChangeName);
			//随意搭
			RegisterCustomCallback(CustomServer.CustomServer_Response_Customization_Data,CCustomizationManager.GetInstance().ResponseCustomization);
			// The customization buy and equip replies use the CCustomizationManager object
			// captured at construction, the same one registered for customization data just above.
			RegisterCustomCallback(CustomServer.CustomServer_Response_Customization_Buy,CCustomizationManager.GetInstance().ResponseBuy);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Customization_Equip,CCustomizationManager.GetInstance().ResponseEquip);
			
			// Twelve consecutive idol show IDs route to cbIdolShow, each to a distinct method.
			RegisterCustomCallback(CustomServer.CustomServer_Idow_Show,cbIdolShow.OnPromptLastWeekRank);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Idol_Rank,cbIdolShow.OnHitRankList);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Idol_Top_Rank,cbIdolShow.OnTop10IdolsList);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Get_Idol_Collection,cbIdolShow.OnCollectList);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Idol_Collection,cbIdolShow.OnAddOrDeleteIdol);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Ballot_Idol,cbIdolShow.OnGetPresent);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Idol_config_Data,cbIdolShow.OnGetIdolConfig);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Idol_Details,cbIdolShow.OnGetIdolDetail);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Query_Idol_Info,cbIdolShow.OnSearchResult);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Get_Welcome_Log,cbIdolShow.OnGetPopularityDetailLog);
			RegisterCustomCallback(CustomServer.CustomServer_Response_Welcome_Log_Player_Id_List,cbIdolShow.OnGetPopularityPlayerList);
			RegisterCustomCallback(CustomServer.CustomServer_Idow_Welcom_Good_List,cbIdolShow.ReceiveIdolGiftList);
			// CNewGuildChallengeManager receives these two guild elite replies and the two
			// challenge boss replies at the end of the table. All four bind to the instance
			// returned during construction.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_GET_GUILD_ELITE_INFO_ACK,CNewGuildChallengeManager.GetInstance().ResponseNewChallengeBossData);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_GUILD_UPDATE_RATIFICATION_ACK,CNewGuildChallengeManager.GetInstance().ResponseNewRatification);
			
			//赠送礼物
			RegisterCustomCallback(CustomServer.CustomServer_STORE_PRESENT,shopSendGiftTarget.GetInstance().ResponseSendPresentResult);
			// KickOutGuild is an enum member without a prefix. It still dispatches like the
			// others, into the guild handlers.
			RegisterCustomCallback(CustomServer.KickOutGuild,CCustomMsgProcGuild.OnKickOutGuild);
			
			//亲密度，情侣相关
			RegisterCustomCallback(CustomServer.CustomServer_Add_LoveValue,global::cbCouple.AddLoveValue);
			
			
			// Brand store page data goes to cbShop, separately from the ordinary shop page data
			// registered earlier.
			RegisterCustomCallback(CustomServer.CustomServer_BrandStore_Item,cbShop.OnBrandShopPageData);
			
			//竞技场的回包
			RegisterCustomCallback(CustomServer.CustomServer_Player_Rankedmatch_Data_ACK,cbQualifying.OnQualifyingPlayerInfoData);
			// The qualifying replies for player data, match result, rank list, ladder result and
			// config each go to their own cbQualifying method.
			RegisterCustomCallback(CustomServer.CustomServer_Start_RankedMatch_Ack,cbQualifying.OnQualifyingMatchResultInfo);
			RegisterCustomCallback(CustomServer.CustomServer_CUSTOMMSG_GET_MATCH_RANKLIST_ACK,cbQualifying.OnReceQualifyRankListData);
			RegisterCustomCallback(CustomServer.CustomServer_LADDER_RESULT,cbQualifying.OnReceQualifyResult);
			RegisterCustomCallback(CustomServer.CustomServer_GET_RANKEDMATCH_CONFIG_ACK,cbQualifying.OnReceQualifyCfg);
			
			//行走
			RegisterCustomCallback(CustomServer.CustomServer_SCENE_WALK,CCustomMsgProcWalk.OnWalkTick);
			// The announce cloth reply goes to CActivityManager, although it is listed under the
			// walking heading.
			RegisterCustomCallback(CustomServer.CustomServer_Announce_Cloth,CActivityManager.GetInstance().ReceiveAnnounceCloth);
			
			//宠物相关
			RegisterCustomCallback(CustomServer.CustomServer_ChangePetName_Result,CChangeNameManager.GetInstance().ResponseChangeName);
			RegisterCustomCallback(CustomServer.CustomServer_Pet_Carry_Back,CPetManager.GetInstance().ResponseFollowOrRelese);
			// Pet replies mostly go to CPetManager, but the customServer_Pet_Config reply goes to
			// CPetConfig. Each GetInstance() call here supplies the target captured for its own
			// delegate.
			RegisterCustomCallback(CustomServer.CustomServer_PetList_Result,CPetManager.GetInstance().RefreshPetList);
			RegisterCustomCallback(CustomServer.CustomServer_ActivePet_Resul,CPetManager.GetInstance().ResponseActivePet);
			RegisterCustomCallback(CustomServer.CustomServer_Pet_Upgrade,CPetManager.GetInstance().ResponseLevelMsg);
			RegisterCustomCallback(CustomServer.CustomServer_Pet_BuyEnergy,CPetManager.GetInstance().ResponseBuyEnergy);
			RegisterCustomCallback(CustomServer.customServer_Pet_Config,CPetConfig.GetInstance().ResponsePetConfig);
			RegisterCustomCallback(CustomServer.CustomServer_Pet_UpQuality,CPetManager.GetInstance().ResponseUseQualityMaterial);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_PETCELL_NUM,CPetManager.GetInstance().ResponsePetCellNum);
			
			//充值相关
			RegisterCustomCallback(CustomServer.CustomServer__SEND_PRODUCT_INFO,CRechargeConfig.ResponseRecharegeAdditonalInfo);
			// global:: resolves MemberManager to the top-level type. Its instance is fetched once,
			// here.
			RegisterCustomCallback(CustomServer.CustomServer_MBSHIP_RECHARGE_AWARD_ACK,global::MemberManager.GetInstance().GetMemberReturn);
			
			//升级奖励
			RegisterCustomCallback(CustomServer.CustomServer_LeveLUp_Award_List,CLeveluprewardConfig.GetInstance().ResponseAwardInfo);
			RegisterCustomCallback(CustomServer.CustomServer_SIGLE_ITEM_INFO,cbShop.OnSigleItemInfo);
			
			// Single-item and multi-item info use separate IDs and separate cbShop methods.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_ITEM_INFO,cbShop.OnMultiItemInfo);
			
			// The family info, ping list, add request, agree-or-refuse, broken and same-generation
			// replies all go to cbFamily, one method each.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_FAMILY_INFO_ACK,cbFamily.OnFamilyDataUpdata);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_PINQIN_POSITIONLIST_ACK,cbFamily.OnFamilyPingDataUpdata);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_FAMILY_ADD_REQUEST,cbFamily.OnFamilyPingResult);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_FAMILY_AGREEORFEFUSE_ACK,cbFamily.OnFaimlyAddSuccess);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_FAMILY_BROKEN_ACK,cbFamily.OnFaimlyBrokenSuccess);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_SAMEGENERATION_ACK,cbFamily.OnSameGeneraTionSelected);
			//抢夺 
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DUOBAO_ACK,CCustomMsgProcLottery.FreshLotteryResult);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DUOBAO_CONFIG_ACK,CCustomMsgProcLottery.RefreshLotteryData);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DUOBAO_GETEXITEM_ACK,CCustomMsgProcLottery.ReceiveReward);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DUOBAO_STORE_ACK,CCustomMsgProcLottery.FreshLotteryShopData);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DUOBAO_STOREBUY_ACK,CCustomMsgProcLottery.ExchangeResult);
			
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_GIFTBAG_INFO_ACK,cbGiftPackage.OnReceiveGiftPackageData);
			
			//水果机
			RegisterCustomCallback(CustomServer.CustomServer_FRUIT_IS_OPEN, cbFruitMachine.OnMsgIsOpen);
			RegisterCustomCallback(CustomServer.CustomServer_FRUIT_IS_FINISHED, cbFruitMachine.OnMsgIsFinished);
			RegisterCustomCallback(CustomServer.CustomServer_FRUIT_LOTTERY_DRAW_RESULT, cbFruitMachine.OnMsgDrawResult);
			RegisterCustomCallback(CustomServer.CustomServer_FRUIT_SEND_STORE_ITEMS, cbFruitMachine.OnMsgFMShopData);
			RegisterCustomCallback(CustomServer.CustomServer_FRUIT_RESPONSE_HISTORY_ALL, cbFruitMachine.OnMsgFMHistoryAll);
			RegisterCustomCallback(CustomServer.CustomServer_FRUIT_RESPONSE_HISTORY_SELF, cbFruitMachine.OnMsgFMHistorySelf);
			// Among the fruit machine entries, the score top list goes to
			// CIntegralRankController's instance rather than to cbFruitMachine.
			RegisterCustomCallback(CustomServer.CustomSERVER_CUSTOMMSG_FRUIT_SEND_TOPLIST_OF_SCORE, CIntegralRankController.GetInstance().ResponseIntegralRankInfo);
			RegisterCustomCallback(CustomServer.CustomServer_FRUIT_SEND_HOT_ITEM_LIST,  cbFruitMachine.OnMsgFMPopularityPrizeData);
			RegisterCustomCallback(CustomServer.CustomSERVER_FRUIT_SEND_LUCKY_WINNER_LIST,  cbFruitMachine.OnMsgBigWinnerData);
			
			//锻造面板相关
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_GET_AVATAR_SYNTHESIS_INFO,cbWorkshop_Magic.OnReceiveClothUpstepMaterial);
			// The gem embed and synthesis results go to cbWorkshop_Magic, as does the synthesis
			// material info just above.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_AVATAR_EMBED_GEM,cbWorkshop_Magic.OnReceiveFloodResult);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_AVATAR_SYNTHESIS,cbWorkshop_Magic.OnReceiveUpgradeResult);
			
			//爱墙相关
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_LOVEWALL_ALL_INFO,global::cbCoupleWall.OnReceiveCoupleWallInfo);
			// The love wall delete, publish, record, process, clear-read and confession replies
			// all target the top-level cbCoupleWall type.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_LOVEWALL_DELETEINFO_ACK,global::cbCoupleWall.OnReceiveDeleteInfoResult);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_LOVEWALL_ADDINFO_ACK,global::cbCoupleWall.OnReceivePublishInfoResult);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_LOVEWALLRECORD_INFO,global::cbCoupleWall.OnReceiveMessageLogInfo);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_LOVEWALLRECORD_PROCESSACK,global::cbCoupleWall.OnReceiveExpressResultData);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_LOVEWALLRECORD_CLEARREADACK,global::cbCoupleWall.OnReceiveClearAlreadyMessageLog);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_LOVEWALL_CONFESSION_ACK,global::cbCoupleWall.OnReceiveExpressWork);
			
			
			//双人坐骑
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DOUBLEMOUNT_INVITE,CRoleVehicleLogic.OnServerMsgInvite);
			// The double mount invite, agree and kick messages go to CRoleVehicleLogic.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DOUBLEMOUNT_AGREE,CRoleVehicleLogic.OnServerMsgAgree);
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_DOUBLEMOUNT_KICK,CRoleVehicleLogic.OnServerMsgKick);
			
			//挑战boss相关
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_CHALLENGEBOSS_START,CNewGuildChallengeManager.GetInstance().ResponseStartChallengeResult);
			// These registrations close the table. Once the constructor returns, any ID not
			// registered above is only logged by OnCallBackCustomMsg.
			RegisterCustomCallback(CustomServer.SERVER_CUSTOMMSG_BUY_GUILDELITECHAL_ACK,CNewGuildChallengeManager.GetInstance().ResponseBuyGuildResult);
		}
		
		}
	}
}
