/*
 * Builds client-to-server messages. Each class names its ID through GetC2SMsgID, and its Serial
 * override calls the base Serial and then appends its fields to a shared BetterList<byte> with
 * Help.Push. The order of pushes in Serial is the wire layout, so it must match what the server
 * reads. Strings are sent either with a fixed width such as 32, 64 or 128, or with their own
 * Length; in the second case the field must be set before Serial runs. Some messages add variable
 * parts: the login messages leave off a field depending on the current language, and room requests
 * append a pair of ints for each entry in modeId.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.DanceMode;
using ZaldaDor;
using UnityEngine;

namespace ZaldaDor.Net.Protocol
{
	/// <summary>
//	/// 验证账号信息
//	/// </summary>
	public class CMsgAcc : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_VALID_ACC;}
		/// <summary>
		/// The base call runs first, so whatever it writes comes before version, account and
		/// secrte. The widths 128 and 32 are part of the layout the server reads.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );
			Help.Push( ref buffer, version);
			Help.Push( ref buffer, account, 128 );
			Help.Push( ref buffer, secrte, 32 );
		}
		
		public int version;
		public string account;
		public string secrte;
	}

	/// <summary>
	//	/// 发送平台账号信息
	//	/// </summary>
	public class CMsgPrironorAcc : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID() { return enumC2S.CLIENT_LOGIN_DSKY; }
		public override void Serial(ref BetterList<byte> buffer)
		{
            base.Serial( ref buffer );
		    // When the current language compares equal to "THAI", the same five fields are sent
		    // but the message ends before userId. Otherwise userId is appended last.
		    if(String.Compare("THAI", DMResourceInterface.GetCurrentLanguage())==0)
            {
                Help.Push(ref buffer, version);
                Help.Push(ref buffer, openId, 64);
                Help.Push(ref buffer, gameId, 16);
                Help.Push(ref buffer, sessionId, 64);
                Help.Push(ref buffer, whiteSign, 128);

                return;
            }
            Help.Push( ref buffer, version );
			Help.Push( ref buffer, openId, 64 );
			Help.Push( ref buffer, gameId, 16 );
			Help.Push( ref buffer, sessionId, 64 );
			Help.Push( ref buffer, whiteSign, 128);
			Help.Push( ref buffer, userId );
		}

		public int version;									// 版本
		public string openId;						// OpenId（中台返回）
		public string gameId;						// GameId（CP分配）
		public string sessionId;					// Sessionid（中台返回）传输时用作下载的key,下载时需用uft-8编码
		public long userId;							// 用户ID（中台返回）
		public string whiteSign;					// 客户端传输进入SDK，SDK用于请求中台时使用，客户端并不验证,传输时需用url-8编码	
	}

	/// <summary>
	//	/// 发送游客账号信息
	//	/// </summary>
	public class CMsgPrironorAcc_Guest : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID() { return enumC2S.CLIENT_LOGIN_GUEST; }
		/// <summary>
		/// The layout and the language branch are the same as in CMsgPrironorAcc; only the message
		/// ID differs.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
            base.Serial( ref buffer );
            if (String.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                Help.Push(ref buffer, version);
                Help.Push(ref buffer, openId, 64);
                Help.Push(ref buffer, gameId, 16);
                Help.Push(ref buffer, sessionId, 64);
                Help.Push(ref buffer, whiteSign, 128);

                return;
            }
            Help.Push( ref buffer, version );
			Help.Push( ref buffer, openId, 64 );
			Help.Push( ref buffer, gameId, 16 );
			Help.Push( ref buffer, sessionId, 64 );
			Help.Push( ref buffer, whiteSign, 128);
			Help.Push( ref buffer, userId );
		}

		public int version;									// 版本
		public string openId;						// OpenId（中台返回）
		public string gameId;						// GameId（CP分配）
		public string sessionId;					// Sessionid（中台返回）传输时用作下载的key,下载时需用uft-8编码
		public long userId;							// 用户ID（中台返回）
		public string whiteSign;					// 客户端传输进入SDK，SDK用于请求中台时使用，客户端并不验证,传输时需用url-8编码	
	}

	/// <summary>
//	/// 登陆
//	/// </summary>
	public class CMsgLogin : INetMsgBaseC2S
	{
		/// <summary>
		/// There is no Serial override, so only what the base Serial writes is sent.
		/// </summary>
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_LOGIN;}
		
	}

	/// <summary>
//	/// 请求进入大厅
//	/// </summary>
	public class CMsgLoginLobby : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_LOGIN_LOBBY;}
		/// <summary>
		/// Each string after MobilePlatform is pushed with its own Length as the width. Reading
		/// Length on a null string throws a NullReferenceException, so all seven must be assigned
		/// before sending.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );
			Help.Push( ref buffer, UserID );
            Help.Push( ref buffer, MobilePlatform );
            Help.Push(ref buffer, PrironorChannelId,PrironorChannelId.Length);
            Help.Push(ref buffer, GameVersion,GameVersion.Length);
            Help.Push(ref buffer, DevicesId,DevicesId.Length);
            Help.Push(ref buffer, OSVersion,OSVersion.Length);
            Help.Push(ref buffer, MobileModel,MobileModel.Length);
            Help.Push(ref buffer, ServiceProvider,ServiceProvider.Length);
            Help.Push(ref buffer, NetType,NetType.Length);
        }
		public long UserID;  

        /// <summary>
        /// 以下都是用于账号绑定
        /// </summary>
        public int MobilePlatform;  //移动平台
        public string PrironorChannelId;
        public string GameVersion;
        public string DevicesId;
        public string OSVersion;
        public string MobileModel;
        public string ServiceProvider;
        public string NetType;
		
	}
	
	/// <summary>
//	/// 请求进入游戏
//	/// </summary>
	public class CMsgEntryGame : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_ENTRY_GAME;}
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );
			Help.Push( ref buffer, UserID );
		}
		public long UserID;   
	}	

    /// <summary>
    /// 客户端准备就绪
    /// </summary>
    public class CMsgClientStageReady : INetMsgBaseC2S
    {
        public override enumC2S GetC2SMsgID() { return enumC2S.CLIENT_READY; }
        /// <summary>
        /// Only the base part is sent; this message has no fields of its own.
        /// </summary>
        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);

        }
    }

    /// <summary>
//	/// 获取战斗总数据
//	/// </summary>
	public class CMsgBeginGame : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){
			return enumC2S.CLIENT_BEGIN_GAME;
		}
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );
			Help.Push( ref buffer, UserID );
		}
		public long UserID;
	}	

	
	/// <summary>
//	/// 创建角色
//	/// </summary>
	public class CMsgCreateRole : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_CREATE_ROLE;}
		/// <summary>
		/// Name uses a fixed width of 32, while the later strings use their own lengths and so must
		/// not be null. The order user ID, sex, platform, name, then the binding strings is the
		/// wire layout.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );
			Help.Push( ref buffer, UserID );
			Help.Push( ref buffer, Sex );
            Help.Push( ref buffer, MobilePlatform );
			Help.Push( ref buffer, Name,32 );
            Help.Push( ref buffer, PrironorChannelId, PrironorChannelId.Length );
            Help.Push( ref buffer, GameVersion,GameVersion.Length );
            Help.Push( ref buffer, DevicesId,DevicesId.Length );
            Help.Push( ref buffer, OSVersion,OSVersion.Length );
            Help.Push( ref buffer, MobileModel,MobileModel.Length );
            Help.Push( ref buffer, ServiceProvider,ServiceProvider.Length );
            Help.Push( ref buffer, NetType,NetType.Length );

        }
		public long UserID;
		public short Sex;       // 性别 男为1 女为0
		public string Name;		// 名称

        /// <summary>
        /// 以下都是用于账号绑定
        /// </summary>
        public int MobilePlatform;  //移动平台
        public string PrironorChannelId;
        public string GameVersion;
        public string DevicesId;
        public string OSVersion;
        public string MobileModel;
        public string ServiceProvider;
        public string NetType;
	}

    /// <summary>
    /// 重新连接到服务器并恢复
    /// </summary>
    public class CMsgRelink : INetMsgBaseC2S
    {
        public override enumC2S GetC2SMsgID() { return enumC2S.CLIENT_RELINK;}
        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);
            Help.Push(ref buffer, UserID);
        }
        public long UserID;
    }	

	
	/// <summary>
	//	/// 客户端上传心跳
	//	/// </summary>
	public class CMsgBeatHeart : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID() { return enumC2S.CLIENT_BEAT_HEART; }
		/// <summary>
		/// A heartbeat carries nothing beyond what the base Serial writes.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial(ref buffer);
		}
	}

	/// <summary>
//	/// 请求房间列表
//	/// </summary>
	public class CMsgRequestRoomList : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_ROOM_LIST;}
		/// <summary>
		/// The format string only gathers values for the debug log; it does not change the bytes
		/// that are sent.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			string strinfo = "{0}:{1}:{2}:{3}:";
			base.Serial( ref buffer );
			Help.Push( ref buffer, nSelectFlag );
			Help.Push( ref buffer, nRoomMainType );
			Help.Push( ref buffer, nRoomType );
			Help.Push( ref buffer, nPage );
            // num is sent as given, before the mode pairs; it is not taken from modeId.Count.
            Help.Push(ref buffer, num);

            strinfo = string.Format(strinfo, nSelectFlag, nRoomType, nPage, num);

			// Each mode ID is split into two ints, the remainder by 100 first and then the
			// quotient. For example, 1203 sends 3 and then 12.
			if(null != modeId)
			{
                for (int i = 0; i < modeId.Count;i++ )
                {
                    // The earlier Format has already filled its own placeholders, so each later
                    // Format call sees only the two new ones appended here.
                    strinfo += "{0}:{1}:";
                    Help.Push(ref buffer, modeId[i] % 100);
                    Help.Push(ref buffer, modeId[i] / 100);
                    strinfo = string.Format(strinfo, modeId[i] % 100, modeId[i] / 100);
                }
			}

			UnityEngine.Debug.Log(strinfo);
		}

		public int nSelectFlag;
		public int nRoomMainType;
		public int nRoomType;
		public int nPage;
        public int num;
        /// <summary>
        /// The list starts empty, so by default no pairs are sent. The null check in Serial matters
        /// only if a caller assigns null.
        /// </summary>
        public List<int> modeId = new List<int>();
	}

    public class CMsgRequestMarryList : INetMsgBaseC2S
    {
        public override enumC2S GetC2SMsgID() { return enumC2S.CLIENT_QUERY_MARRYLIST;}
        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);
            Help.Push(ref buffer, nSelectType);
            Help.Push(ref buffer, nPage);
        }

        public int nSelectType;
        public int nPage;
    }

	/// <summary>
//	/// 创建房间
//	/// </summary>
	public class CMsgCreateRoom : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_CREATE_ROOM;}
		/// <summary>
		/// The five ints go first, then roomName and password with their own lengths, so both
		/// strings must be non-null.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );

			Help.Push( ref buffer, nSceneModel );
			Help.Push( ref buffer, nRoomMainType );
			Help.Push( ref buffer, nRoomType );
			Help.Push( ref buffer, nGuildPass );
			Help.Push( ref buffer, nItemID );
			Help.Push( ref buffer, roomName, roomName.Length );
			Help.Push( ref buffer, password, password.Length );
		}

		public int nSceneModel;// 场景
		public int nRoomMainType;// 房间类型
		public int nRoomType;// 级别
		public int nGuildPass;// 公会副本
		public int nItemID;// 背包快速开房间物品
		public string roomName;// 房间名字
		public string password;// 房间密码
	}

	/// <summary>
//	/// 进入房间
//	/// </summary>
	public class CMsgEntryRoom : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_ENTRY_ROOM;}
		/// <summary>
		/// password is pushed before the mode pairs. Each modeId entry is converted by
		/// CDanceModeManager into a play mode and a key mode, sent as two ints.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );

			Help.Push( ref buffer, nEntryType );
			Help.Push( ref buffer, nRoomMainType );
			Help.Push( ref buffer, nRoomType );
			Help.Push( ref buffer, nRoomId );
			Help.Push( ref buffer, nGuildPass );
			Help.Push( ref buffer, num);
			Help.Push( ref buffer, password, password.Length );

            if (null != modeId)
            {
                for (int i = 0; i < modeId.Count; i++)
                {
                    Help.Push(ref buffer, (int)CDanceModeManager.GetPlayModeFromDanceMode(modeId[i]));
                    Help.Push(ref buffer, (int)CDanceModeManager.GetKeyModeFromDanceMode(modeId[i]));
                }
            }


        }

		public int nEntryType;
		public int nRoomMainType;// 房间类型
		public int nRoomType;// 级别
		public int nRoomId;// 房间ID
		public int nGuildPass;// 公会副本
        public int num;
        public string password;
        public List<int> modeId = new List<int>();
	}

    /// <summary>
    //	/// 进入房间婚礼秀专用
    //	/// </summary>
    public class CMsgEntryMarryRoom : INetMsgBaseC2S
    {
        public override enumC2S GetC2SMsgID() { return enumC2S.CLIENT_ENTRY_MARRYROOM; }
        /// <summary>
        /// The leading fields match CMsgEntryRoom, but no mode pairs follow. password defaults to
        /// an empty string, so password.Length works even if the caller never sets it.
        /// </summary>
        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);

            Help.Push(ref buffer, nEntryType);
            Help.Push(ref buffer, nRoomMainType);
            Help.Push(ref buffer, nRoomType);
            Help.Push(ref buffer, nRoomId);
            Help.Push(ref buffer, nGuildPass);
            Help.Push(ref buffer, count);
            Help.Push(ref buffer, password, password.Length);
        }

        public int nEntryType;
        public int nRoomMainType;// 房间类型
        public int nRoomType;// 级别
        public int nRoomId;// 房间ID
        public int nGuildPass;// 公会副本
        public int count ;
        public string password = "";
    }

	/// <summary>
//	/// 按房间查询
//	/// </summary>
	public class CMsgSearchRoom : INetMsgBaseC2S
	{
		public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_QUERY_ROOM_INFO;}
		/// <summary>
		/// The order here is room ID, room type, then main type, unlike the main-type-first order
		/// of the other room messages.
		/// </summary>
		public override void Serial(ref BetterList<byte> buffer)
		{
			base.Serial( ref buffer );
			Help.Push( ref buffer, nRoomId);
			Help.Push( ref buffer, nRoomType );
			Help.Push( ref buffer, nRoomMainType );
		}
		public int nRoomId;
		public int nRoomType;
		public int nRoomMainType;
	}	

    public class CMsgCheckName : INetMsgBaseC2S
    {
        public override enumC2S GetC2SMsgID(){ return enumC2S.CLIENT_Check_Name;}
        /// <summary>
        /// Only the new name is sent, at a fixed width of 32.
        /// </summary>
        public override void Serial(ref BetterList<byte> buffer)
        {
            base.Serial(ref buffer);
            Help.Push(ref buffer, _newName, 32);
        }
        public string _newName;
    }	
}
