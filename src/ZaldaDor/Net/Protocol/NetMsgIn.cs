/*
 * Turns raw server-to-client bytes into typed message objects. DeserialFromServer reads a short
 * message ID at the start position, and Create_S2C maps that ID to a fresh instance of the
 * matching subclass. That instance's Deserial override then reads its own fields with Help.Pop,
 * which moves the position it is given by ref. Each subclass reports its ID through GetS2CMsgID,
 * and GetMsgID narrows that enum to the short used on the wire. Messages that carry trailing
 * variable data handle it in one of three ways: they copy the remaining bytes into m_PropBuf, hand
 * them to CDataArray, or read a count followed by that many records.
 */
using System.Net.Sockets;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Net.Protocol
{
	/// <summary>
	/// Base of every incoming message. A subclass that does not override Deserial reads nothing
	/// past the ID, as SMsgFirstLogin does.
	/// </summary>
	public abstract class INetMsgBaseS2C
	{
		public abstract enumS2C GetS2CMsgID();
		/// <summary>
		/// This switch is the only place that maps an ID to a message type. An ID with no case
		/// makes DeserialFromServer return null and leaves its payload unread, so a new incoming
		/// type needs both a subclass and a case here. Every call returns a new object, so parsed
		/// messages never share state.
		/// </summary>
		public static INetMsgBaseS2C Create_S2C( short msgID )
		{
			switch( ( enumS2C )msgID )
			{
			case enumS2C.SERVER_CUSTOM:
				return new SMsgCustom();
			case enumS2C.SERVER_VALID_ACC:
				return new SMsgAcc();
			case enumS2C.SERVER_LOGIN:
                return new SMsgLogin();
			case enumS2C.SERVER_LOGIN_LOBBY:
                return new SMsgLoginLobby();
			case enumS2C.SERVER_ERROR_CODE:
				return new SMsgErrorCode();
			case enumS2C.SERVER_ROLE_AVATAR:
                return new SMsgRoleAvatar();
			case enumS2C.SERVER_PROPERTY_TABLE:
				return new SMsgPropertyTable();

			case enumS2C.SERVER_ENTRY_SCENE:
				return new SMsgEntryScene();
            case enumS2C.SERVER_SCENE_PROPERTY:
				return new SMsgSceneProperty();
            case enumS2C.SERVER_ADD_OBJECT:
				return new SMsgAddObj();
			case enumS2C.SERVER_REMOVE_OBJECT:
				return new SMsgRemoveObj();
			case enumS2C.SERVER_OBJECT_PROPERTY:
				return new SMsgChangeProperty();
			case enumS2C.SERVER_FIRST_ENTRY:
				return new SMsgFirstLogin();
			case enumS2C.SERVER_CREATE_ROLE:
				return new SMsgCreateRoleResult();
			case enumS2C.SERVER_REGISTER:
				return new SMsgRegister();
			case enumS2C.SERVER_ITEM_PROPERTY:
				return new SMsgItemPropertyChange();
			case enumS2C.SERVER_ITEM_RELINK:
				return new SMsgRelink();
			case enumS2C.SERVER_SYSTEM_INFO:
				return new SMsgSystemInfo();
			case enumS2C.SERVER_ROOM_LIST:
				return new SMsgRoomList();
            case enumS2C.SERVER_MARRYLIST:
                return new SMsgMarryList();
			case enumS2C.SERVER_CREATE_ROOM:
				return new SMsgCreateRoom();

			case enumS2C.SERVER_ENTRY_ROOM:
				return new SMsgEntryRoom();
            case enumS2C.SERVER_ENTRY_MARRYROOM:
                return new SMsgEntryMARRYRoom();

			case enumS2C.SERVER_ROOM_INFO:
				return new SMsgRoomInfo();
			case enumS2C.SERVER_ACTIVATION_CODE:
				return new SMsgActivationCode();
			case enumS2C.SERVER_Check_Name:
				return new SMsgCheckNameResult();

			default: 
				return null;
			}
		}
		/// <summary>
		/// This cast is the inverse of the one in Create_S2C, so a message's ID round-trips through
		/// the factory.
		/// </summary>
		public short GetMsgID()
		{
            return (short)GetS2CMsgID();
        }

		/// <summary>
		/// len counts the whole message, ID included. Example: with nStart 10 and len 50, popping
		/// the ID moves nStart to 12, so the subclass receives start 12 and length 48.
		/// </summary>
		public static INetMsgBaseS2C DeserialFromServer(byte[] buffer, int nStart, int len)
		{
			short MsgID = 0;
			// The original start is kept so the bytes consumed by the ID can be measured after Pop
			// has moved nStart.
			int nMsgStart = nStart;
			Help.Pop( buffer, ref nStart, ref MsgID);

			INetMsgBaseS2C pS2CMsg = INetMsgBaseS2C.Create_S2C( MsgID );
			if( null != pS2CMsg )
			{
				// len is reduced by the 2 ID bytes already consumed; types that copy a payload
				// measure against the bytes that follow the ID.
				pS2CMsg.Deserial( buffer, nStart, len - ( nStart - nMsgStart ) );
			}

			return pS2CMsg;
		}

        public virtual void Deserial(byte[] buffer, int nStart, int len) {}
    }

	public class SMsgRegister : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_REGISTER; }
		/// <summary>
		/// This is the only field read; any bytes after it are ignored.
		/// </summary>
		public byte result;

		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			Help.Pop(buffer, ref nStart, ref result);
		}
	}

    public class SMsgCustom : INetMsgBaseS2C
    {
        public override enumS2C GetS2CMsgID() { return enumS2C.SERVER_CUSTOM; }
        public CDataArray       dataArray;
        public SMsgCustom()
        {
            dataArray = new CDataArray();
        }
        /// <summary>
        /// If the array was set to null after construction it is recreated. Otherwise it is
        /// cleared, so a reused message does not keep units from an earlier parse.
        /// </summary>
        public override void Deserial(byte[] buffer, int nStart, int len)
        {
            if (dataArray == null)
            {
                dataArray = new CDataArray();
            }
            else
            {
                dataArray.Clear();
            }


            // The call is given an end position, nStart + len, rather than a count. With start 12
            // and length 48 that end is 60.
            dataArray.ParseFromStream(buffer, nStart, nStart + len);
        }
    }
    /// <summary>
    ///  验证账号返回消息
    /// </summary>
	public class SMsgAcc : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_VALID_ACC;}
		public byte result; 
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
		    Help.Pop(buffer, ref nStart, ref result);
		}
	}

	/// <summary>
	/// 请求登陆返回消息
	/// </summary>
	public class SMsgLogin : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_LOGIN; }
		public byte result; 
		public long userID;

		/// <summary>
		/// Fields are read in wire order, the result byte first and then the user ID. Swapping the
		/// Pops would misread both.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			Help.Pop( buffer, ref nStart, ref result );
			Help.Pop( buffer, ref nStart, ref userID );
		}
	}
	/// <summary>
//	/// 请求进入斗舞大厅返回消息
//	/// </summary>
	public class SMsgLoginLobby : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_LOGIN_LOBBY;}
		/// <summary>
		/// The body is empty, so this message carries nothing beyond its ID.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{ }
	}

	/// <summary>
	/// 请求错误消息码
	/// </summary>
	public class SMsgErrorCode : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_ERROR_CODE; }
		public int errorcode;       //错误码

		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			Help.Pop( buffer, ref nStart, ref errorcode);
		}
    }

    /// <summary>
    /// 请求角色数据
    /// </summary>
    public class SMsgRoleAvatar : INetMsgBaseS2C
    {
        public SMsgRoleAvatar()
        {
            avatarArray = new List<avatarData>();
        }
        public override enumS2C GetS2CMsgID() { return enumS2C.SERVER_ROLE_AVATAR; }

        public long userID;
        public int equipPosNuml;
        public List<avatarData> avatarArray;

        /// <summary>
        /// The record count is read before any record. The list is cleared so each parse holds only
        /// this message's entries, and a count of zero or below leaves it empty.
        /// </summary>
        public override void Deserial(byte[] buffer, int nStart, int len)
        {
            Help.Pop(buffer, ref nStart, ref userID);
            Help.Pop(buffer, ref nStart, ref equipPosNuml);

            avatarArray.Clear();
            for (int i = 0; i < equipPosNuml; ++i)
            {
                avatarData data = new avatarData();
                Help.Pop( buffer, ref nStart, ref data.avatarIndex );
                Help.Pop( buffer, ref nStart, ref data.avatarModel );

                avatarArray.Add(data);
            }
        }

        /// <summary>
        /// This is a value type, so each record is added to the list by copy after both of its
        /// fields are filled.
        /// </summary>
        public struct avatarData
        {
            public int avatarIndex;
            public int avatarModel;
        }
    }
	

	/// <summary>
	/// 请求属性表
	/// </summary>
	public class SMsgPropertyTable : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_PROPERTY_TABLE; }
		public short nCount;//属性总数
		public List<PropData> propArray;
		/// <summary>
		/// nCount is a short, so at most 32767 entries are read. A zero or negative count leaves
		/// propArray empty but not null.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			Help.Pop( buffer, ref nStart, ref nCount );
			// The list is created on first use because the class has no constructor to do it.
			if( null == propArray )
			{
				propArray = new List<PropData>();
			}
			else
			{
				propArray.Clear();
			}

			for( short propIndex = 0; propIndex < nCount; ++ propIndex )
			{
				PropData propData = new PropData();
				// The type arrives as one byte and is widened into the int field, so it ranges
				// from 0 to 255.
				byte Temp = 0;
				Help.Pop( buffer, ref nStart, ref propData.propName );
				Help.Pop( buffer, ref nStart, ref Temp );
				propData.propType = Temp;
				propArray.Add( propData );
			}
		}
		
		public struct PropData
		{
			public string	propName;
			public int		propType;
		}
	}

    /// <summary>
	/// 进入场景消息
	/// </summary>
	public class SMsgEntryScene : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_ENTRY_SCENE; }
        public long userID;
        public int nSceneModel;
        public int nRoomLvType;
        public int nRoomMainType;
		public int nEntryPlayersNum;		// 最大活动玩家数
		/// <summary>
		/// The five fields are read in the order the server writes them; the order of the Pops is
		/// the layout.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			Help.Pop( buffer, ref nStart, ref userID );
			Help.Pop( buffer, ref nStart, ref nSceneModel );
			Help.Pop( buffer, ref nStart, ref nRoomLvType );
			Help.Pop( buffer, ref nStart, ref nRoomMainType );
			Help.Pop( buffer, ref nStart, ref nEntryPlayersNum );
		}
	}

	/// <summary>
	/// 场景属性
	/// </summary>
	public class SMsgSceneProperty : INetMsgBaseS2C
	{
		public SMsgSceneProperty()
		{
			m_PropBuf = null;
		}
		
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_SCENE_PROPERTY; }
		public byte[] m_PropBuf;
		public CProperty m_PropPtr;
		/// <summary>
		/// The whole body after the ID is property data, so all len bytes from nStart are copied. A
		/// length of zero or less leaves m_PropBuf null. m_PropPtr is not touched here.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{

			int nBufLen = len;
			if( 0 < nBufLen )
			{
				m_PropBuf = new byte[nBufLen];

				for( int i = 0; i < nBufLen; ++i )
				{
					m_PropBuf[i] = buffer[i + nStart];
				}
			}
			else
			{

				m_PropBuf = null;
			}
		}
	}	

	/// <summary>
	/// 添加物体
	/// </summary>
	public class SMsgAddObj : INetMsgBaseS2C
	{
        public override enumS2C GetS2CMsgID() { return enumS2C.SERVER_ADD_OBJECT; }
		public long	   ObjectId;
		public short   nType;
        public int nModelId;
		public byte[] m_PropBuf;
        public CProperty _attachedProp;
		/// <summary>
		/// The three fixed fields come first, and whatever is left of the body is copied as
		/// property bytes.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			int nTempStart = nStart;
			Help.Pop( buffer, ref nStart, ref ObjectId );
			Help.Pop( buffer, ref nStart, ref nType );
            Help.Pop( buffer, ref nStart, ref nModelId );
			// The remaining length comes from how far the Pops actually advanced nStart, so no
			// field size is hard-coded. Example: with len 40, if the header took 14 bytes,
			// m_PropBuf gets 26.
			int nBufLen = len - ( nStart - nTempStart );

			if( 0 < nBufLen )
			{
				m_PropBuf = new byte[nBufLen];

				for( int i = 0; i < nBufLen; ++i )
				{
					m_PropBuf[i] = buffer[i + nStart];
				}
			}
			else
			{
				m_PropBuf = null;
			}
		}
	}

	/// <summary>
	/// 移除物体
	/// </summary>
	public class SMsgRemoveObj : INetMsgBaseS2C
	{
        public override enumS2C GetS2CMsgID() { return enumS2C.SERVER_REMOVE_OBJECT; }
        public long   ObjectId;
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
            Help.Pop( buffer, ref nStart, ref ObjectId );
		}
	}

	/// <summary>
	/// 属性改变
	/// </summary>
	public class SMsgChangeProperty : INetMsgBaseS2C
	{
        public override enumS2C GetS2CMsgID() { return enumS2C.SERVER_OBJECT_PROPERTY; }
        public long   ObjectId;
		public byte[] m_PropBuf;
		public CProperty m_PropPtr;
		/// <summary>
		/// After the object ID, the rest of the body is copied as property bytes. A body with
		/// nothing past the ID leaves m_PropBuf null.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			int nTempStart = nStart;
            Help.Pop( buffer, ref nStart, ref ObjectId );
			
			int nBufLen = len - ( nStart - nTempStart );
			if( 0 < nBufLen )
			{
				m_PropBuf = new byte[nBufLen];

				for( int i = 0; i < nBufLen; ++i )
				{
					m_PropBuf[i] = buffer[i + nStart];
				}
			}
			else
			{
				m_PropBuf = null;
			}
		}
	}

	/// <summary>
	/// There is no Deserial override, so the base version runs and the message is only its ID.
	/// </summary>
	public class SMsgFirstLogin : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_FIRST_ENTRY; }
		
	}

	public class SMsgCreateRoleResult : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_CREATE_ROLE; }
		public byte result;//值为0说明是创建成功，否则为错误码
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			Help.Pop( buffer, ref nStart, ref result );
		}
	}

	public class SMsgItemPropertyChange : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_ITEM_PROPERTY; }
		public int m_nItemServerID;
		public byte[] m_PropBuf;
		/// <summary>
		/// The item ID is read first, and the rest of the body is copied the same way as in
		/// SMsgChangeProperty.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
			int nTempStart = nStart;
			Help.Pop( buffer, ref nStart, ref m_nItemServerID );
			int nBufLen = len - ( nStart - nTempStart );
			if( 0 < nBufLen )
			{
				m_PropBuf = new byte[nBufLen];

				for( int i = 0; i < nBufLen; ++i )
				{
					m_PropBuf[i] = buffer[i + nStart];
				}
			}
			else
			{
				m_PropBuf = null;
			}
		}
	}

	public class SMsgRelink : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_ITEM_RELINK;}
        public int m_SceneType;
		public override void Deserial(byte[] buffer, int nStart, int len)
		{
            Help.Pop( buffer, ref nStart, ref m_SceneType);
		}
	}

	public class SMsgSystemInfo : INetMsgBaseS2C
	{
		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_SYSTEM_INFO; }
		public short   m_InfoType;
		public short   m_SubType;
		public string m_InfoContent;
		public byte   m_ParamCount;
		public string[] m_Params;
		/// <summary>
		/// m_ParamCount is a byte, so at most 255 parameters are read, each converted to a string.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart, int len)
		{

			Help.Pop( buffer, ref nStart, ref m_InfoType );
			Help.Pop( buffer, ref nStart, ref m_SubType );
			Help.Pop( buffer, ref nStart, ref m_InfoContent );

			Help.Pop( buffer, ref nStart, ref m_ParamCount );
			if( m_ParamCount > 0 )
			{
				m_Params = new string[m_ParamCount];
				
				for( int i = 0; i < m_ParamCount; ++i )
				{
					// Each parameter is preceded by one raw type byte, read straight from the
					// buffer rather than through Help.Pop. CDataArray.CreateUnitByType builds a
					// unit for that type, and FromStream moves nStart past the unit's value.
					int type = buffer[nStart++];
					IDataUnit data = CDataArray.CreateUnitByType( type );
					// An unknown type stops the parse. The count and array are reset so callers
					// never see a partly filled array, because later parameters cannot be located
					// without knowing this one's size.
					if( null == data )
					{
						m_ParamCount = 0;
						m_Params = null;
						return;
					}
					data.FromStream( buffer, ref nStart );
				    m_Params[i] = data.GetStringData();
				}
			}
			else
			{
				m_Params = null;
			}
		}
	}


	public class SMsgRoomList : INetMsgBaseS2C
	{
		public struct RoomInfo
		{
			public int		_nRoomId;
			public string 	_strRoomName;
			public int		_nRoomState;
			public int		_nMaleNum;
			public int 		_nFemaleNum;
			public int		_nIsLocked;
			public int 		_nSongLv;
			public int 		_nPlayMode;
			public int 		_nKeyMode;
            public int      _topLeftTime;
		}

		public override enumS2C GetS2CMsgID(){ return enumS2C.SERVER_ROOM_LIST; }
		public int nTotalPage;
		public int nCurPage;
		public int nRoomNum;
		public RoomInfo[] arrRoomInfo;
		/// <summary>
		/// The paging values and the room count come first, then one record per room.
		/// </summary>
		public override void Deserial(byte[] buffer, int nStart,int len)
		{
			Help.Pop( buffer, ref nStart, ref nTotalPage );
			Help.Pop( buffer, ref nStart, ref nCurPage );
			Help.Pop( buffer, ref nStart, ref nRoomNum );
			
			// A zero count returns before arrRoomInfo is assigned.
			if( nRoomNum == 0 )
				return;

			// A negative count is rejected, and so is one larger than the bytes left in the whole
			// buffer (not len), since every room takes several bytes. Without this check a corrupt
			// count could allocate a huge array.
			if( nRoomNum < 0 || nRoomNum > buffer.Length - nStart )
			{
				nRoomNum = 0;
				arrRoomInfo = null;
				return;
			}

			arrRoomInfo = new RoomInfo[nRoomNum];
			// The Pops write directly into the array elements by ref. The order of the ten fields
			// per room must match the sender.
			for( int i = 0; i < nRoomNum; ++ i )
			{
				Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nRoomId );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._strRoomName );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nRoomState );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nMaleNum );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nFemaleNum );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nIsLocked );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nSongLv );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nPlayMode );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._nKeyMode );
                Help.Pop( buffer, ref nStart, ref arrRoomInfo[i]._topLeftTime );

			}
		}
	}
}
