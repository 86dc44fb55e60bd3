/*
 * Runs the client side of a fruit machine. It keeps one numeric machine state in a shared data
 * model and sends join, leave, run, force-close and open-query messages to the server, checking
 * that state before each send. CFruitIssueResult turns a result ID bitmask into 22 per-line win
 * flags, the first winning line and a display category. The lookup helpers build on that decoding:
 * they rebuild a result from an ID and gold count and map it through CFruitMachineConfig to fruit
 * indices, a result name or a history start position. Callers reach the single instance only
 * through GetInstance, because the constructor is private.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
	public class CFruitMachineCtrllor: IMonoCtrllor, IReadySite
	{
		/// <summary>
		/// Values for CFruitIssueResult.showType. ParseIssueID picks one of Result_Single through
		/// Result_SmallTwo, and Result_None appears only after Reset.
		/// </summary>
		public class enumFruitResultType
		{
			public const int Result_None = 0;		//无
			public const int Result_Single = 1;		//单线
			public const int Result_Train = 2;		//多线
			public const int Result_BigThree = 3;	//大组合(要求3格)
			public const int Result_BigTwo = 4;		//大组合(要求2格)
			public const int Result_SmallTwo = 5;	//小组合(要求2格)

		}
		#region 参数
		/// <summary>
		/// Number of bet tiers; GetTickValue accepts indices 0 to TICK_COUNT - 1 only.
		/// </summary>
		public const int TICK_COUNT = 4;			//金币数目
		/// <summary>
		/// CallServerRun requires exactly this many bet values, and the self-history parser reads
		/// this many bet values per record.
		/// </summary>
		public const int FRUIT_COUNT = 8;			//图标个数
		/// <summary>
		/// Number of low bits read from a result ID, which is also the length of resultArray.
		/// </summary>
		public const int RESULT_COUNT = 22;			//线路结果个数
		#endregion


		#region 单例
		private static CFruitMachineCtrllor s_instance;
		/// <summary>
		/// Creates the instance on first use and returns the same object on every later call.
		/// </summary>
		public static CFruitMachineCtrllor GetInstance()
		{
			if( s_instance != null )
				return s_instance;

			s_instance = new CFruitMachineCtrllor();
			return s_instance;
		}
		#endregion

		#region IFruitMachineCtrllor

		/// <summary>
		/// 取得已经下过注的水果ID
		/// </summary>
		/// <param name="payedID"></param>
		/// <returns></returns>
		public List<int> GetPayedFruitTypeList(List<int> payedID)
		{
			List<int> listValTemp = new List<int>();
			// The position in payedID is treated as the fruit type, and its value as the amount
			// bet on it. Zero or negative entries mean no bet and are skipped. For example, {0,
			// 500, 0, 200, ...} looks up types 1 and 3 and returns their configured indices.
			for( int i = 0, imax = payedID.Count; i < imax; i++ )
			{
				if( payedID[ i ] <= 0 )
				{
					continue;
				}
				int nType = i;
				CFruitBaseInfo baseInfo = CFruitMachineConfig.GetInstance().GetFruitInfo( nType );
				if( baseInfo == null )
				{
					continue;
				}
				listValTemp.Add( baseInfo.index );

			}

			return listValTemp;
		}

		/// <summary>
		/// 根据结果ID取的所有的中奖水果ID
		/// </summary>
		/// <param name="resultID"></param>
		/// <param name="goldCount"></param>
		/// <returns></returns>
		public List<int> GetResultFruitTypeList( int resultID, int goldCount )
		{
			List<int> listValTemp = new List<int>();

			// Decodes into a new CFruitIssueResult, so the shared m_fruitIssueResult is left as it
			// is.
			CFruitIssueResult fruitResult = CFruitIssueResult.GetFruitIssueResult( resultID, goldCount );
			// Each set flag is a winning line, and its result config gives the fruit. Lines
			// without config are skipped, so the list can be shorter than the number of wins. Two
			// lines that share a fruit add that fruit twice.
			for( int i = 0; i < fruitResult.resultArray.Length; i++ )
			{
				if( !fruitResult.resultArray[ i ] )
				{
					continue;
				}

				CFruitResultInfo resInfo = CFruitMachineConfig.GetInstance().GetResultInfo( i );
				if( resInfo == null )
				{
					continue;
				}

				listValTemp.Add( resInfo.fruitIndex );
			}

			return listValTemp;
		}

		/// <summary>
		/// 根据结果ID取得结果名字
		/// </summary>
		/// <param name="resultID"></param>
		/// <param name="goldCount"></param>
		/// <returns></returns>
		public string GetResultName( int resultID, int goldCount )
		{
			string strName = "";
			CFruitIssueResult fruitResult = CFruitIssueResult.GetFruitIssueResult( resultID, goldCount );

			// An award description configured for the show type takes priority. Without one, the
			// name comes from the first winning line that has config, using its RatioCompareResult
			// as the text key suffix. If neither is found, the empty initial value is returned.
			CFruitAwardInfo awardInfo = CFruitMachineConfig.GetInstance().GetAwardInfo( fruitResult.showType );
			if( awardInfo != null )
			{
				strName = awardInfo.Description;
				return strName;
			}

			for( int i = 0; i < fruitResult.resultArray.Length; i++ )
			{
				if( !fruitResult.resultArray[ i ] )
				{
					continue;
				}
				CFruitResultInfo resInfo = CFruitMachineConfig.GetInstance().GetResultInfo( i );
				if( resInfo == null )
				{
					continue;
				}
				strName = CTextHelp.GetInstance().GetText( "FMResult_Single_Desc_" + resInfo.RatioCompareResult );
				break;
			}

			return strName;
		}

		/// <summary>
		/// 空格平局值
		/// </summary>
		/// <param name="resultID"></param>
		/// <param name="goldCount"></param>
		/// <returns></returns>
		public float GetResultShowPos( int resultID, int goldCount )
		{
			// Uses only the fruit of the lowest-indexed winning line with config. It returns 0
			// when there is no such line or that fruit has no base info.
			List<int> listValTemp = GetResultFruitTypeList( resultID, goldCount );
			if( listValTemp == null || listValTemp.Count == 0 )
			{
				return 0.0f;
			}

			CFruitBaseInfo baseInfo = CFruitMachineConfig.GetInstance().GetFruitInfo( listValTemp[ 0 ] );
			if( baseInfo == null )
			{
				return 0.0f;
			}

			return baseInfo.historyResultStartPos;
		}

		//是否启动
		public bool IsEnable
		{
			get { return m_bEnable; }
			set
			{
				// Setting the flag also marks the open query as succeeded, so IsReady returns true
				// from then on without sending a query, until OnReset.
				m_bEnable = value;
				m_eQueryState = enumQueryState.enumQueryState_Success; ;
			}
		}

		/// <summary>
		/// state : 1 -IN ; 0 -OUT
		/// </summary>
		/// <param name="bIn"></param>
		public bool CallServerInOut( bool bIn )
		{
			return CallServerInOut( bIn, false );
		}
		/// <summary>
		/// A join is sent unless the state is already SendServerJoin. A leave is refused while the
		/// state is 20 or higher, meaning a leave was already sent or answered. bForceSend bypasses
		/// both checks. For example, from state 12 a leave sends and sets 20, and an immediate
		/// second leave returns false.
		/// </summary>
		public bool CallServerInOut( bool bIn , bool bForceSend)
		{
			CDataArray msg;
			if( bIn )
			{
				if ( bForceSend || enumFruitMachineState.State_SendServerJoin != GetFruitMachineState().Data)
				{
					GetFruitMachineState().Data  = enumFruitMachineState.State_SendServerJoin;

					msg = new CDataArray();
					msg.Push( (int)CustomClient.CustomClient_FRUIT_SET_ENABLE );
					msg.Push( 1 );
					msg.Flush();

					IHelp.GetLogManager().Log( "[SEND Fruit] IN" );
					return true;
				}
				return false;
			}

			// This check relies on the two leave states having the largest values in
			// enumFruitMachineState.
			if ( !bForceSend && enumFruitMachineState.State_SendServerLeave <= GetFruitMachineState().Data )
			{
				return false;
			}
			GetFruitMachineState().Data = enumFruitMachineState.State_SendServerLeave;

			msg = new CDataArray();
			msg.Push( (int)CustomClient.CustomClient_FRUIT_SET_ENABLE );
			msg.Push( 0 );
			msg.Flush();

			IHelp.GetLogManager().Log( "[SEND Fruit] OUT" );

			return true;
		}


		/// <summary>
		/// Sends the close request without reading or changing the machine state.
		/// </summary>
		public void CallServerForceOut()
		{
			CDataArray msg = new CDataArray();
			msg.Push( (int)CustomClient.CustomClient_FRUIT_CLOSE_FORCE );
			msg.Flush();
		}

		/// <summary>
		/// 客户端发送水果机开始状态
		/// </summary>
		/// <param name="listVal">
		/// 排序约定: 小-》大
		/// 这个列表的排序由水果机逻辑决定
		/// 但是由服务器给出的顺序决定
		/// </param>
		/// <returns></returns>
		public bool CallServerRun( List<int> listVal )
		{
			// A run is accepted only after a successful join (2) or a received result (12). This
			// class never assigns either value. Any other state, including SendRun (11), is
			// refused, so a second run cannot go out while one is pending.
			if( enumFruitMachineState.State_ServerCallJoin_SUCCESS != GetFruitMachineState().Data
				&& enumFruitMachineState.State_ServerResult != GetFruitMachineState().Data )
			{
				return false;
			}
			// A null list, or one with a count other than FRUIT_COUNT, is refused before the state
			// changes.
			if( listVal == null || FRUIT_COUNT != listVal.Count )
			{
				return false;
			}

			// The state moves to SendRun before the message is flushed.
			GetFruitMachineState().Data = enumFruitMachineState.State_SendRun;

			CDataArray msg = new CDataArray();
			msg.Push( (int)CustomClient.CustomClient_FRUIT_LOTTERY_DRAW );
			for( int i = 0; i < listVal.Count; i++ )
			{
				msg.Push( listVal[ i ] );
			}
			msg.Flush();

			return true;
		}

		/// <summary>
		/// 请求开始水果机
		/// </summary>
		/// <returns></returns>
		public bool IsReady()
		{
			// The first call from None sends one open query and returns false. Calls in the Send
			// or OverTime states keep waiting without resending. Only Success returns true.
			// OnReset sets the state back to None, which allows a new query.
			switch( m_eQueryState )
			{
				case enumQueryState.enumQueryState_None:
					m_eQueryState = enumQueryState.enumQueryState_Send;
					CDataArray msg = new CDataArray();
					msg.Push( (int)CustomClient.CustomClient_FRUIT_IS_OPEN );
					msg.Flush();

					break;

				case enumQueryState.enumQueryState_Success:
					return true;

				case enumQueryState.enumQueryState_Send:
				case enumQueryState.enumQueryState_OverTime:
				default:
					break;
			}
			return false;
		}
		#endregion

		#region 选择金币数
		public CDataModelInt GetActiveTickID()
		{
			return m_ActiveTickID;
		}

		public CDataModelInt GetTempTickID()
		{
			return m_tempTickID;
		}
		#endregion

		#region 刷新服务器没有的金币数

		//是否需要刷新的金币数
		public CDataModelBool IfNeedFreshGold()
		{
			return m_bShouldFresh;
		}
		#endregion


		#region 水果机的状态

		//水果机的状态
		public CDataModelInt GetFruitMachineState()
		{
			return m_fruitMachineState;
		}

		public CFruitIssueResult GetFruitIssueResult()
		{
			return m_fruitIssueResult;
		}

		public CDataModelBool GetResultUIEndFlag()
		{
			return m_fruitResultUIEnd;
		}

		#endregion

		#region 尝试更改客户端的状态
		/// <summary>
		/// Phases are grouped by value range: joining 1–3, running 11–12, leaving 20–21.
		/// CallServerInOut compares against these ranges with &lt;=, so the ordering matters.
		/// </summary>
		public class enumFruitMachineState
		{
			public const int State_None = 0;
			public const int State_SendServerJoin = 1;
			public const int State_ServerCallJoin_SUCCESS = 2;
			public const int State_ServerCallJoin_FAILED = 3;
			public const int State_SendRun = 11;
			public const int State_ServerResult = 12;
			public const int State_SendServerLeave = 20;
			public const int State_ServerCallLeave = 21;
		}
		#endregion

		#region 私有变量
		/// <summary>
		/// Set to false at construction and by OnReset.
		/// </summary>
		private CDataModelBool m_stateOpen;

		private CDataModelBool m_stateClose;

		//是否启用
		private bool m_bEnable = false;

		//水果机的状态
		private CDataModelInt m_fruitMachineState;

		//矫正请求
		private enumQueryState m_eQueryState = enumQueryState.enumQueryState_None;


		/// <summary>
		/// Returned by IfNeedFreshGold. OnReset leaves it unchanged.
		/// </summary>
		private CDataModelBool m_bShouldFresh;

		//当前已压定的金币数量 只ReadOnly
		private CDataModelInt m_tempTickID;

		//当前输赢金币数
		private CDataModelInt m_ActiveTickID;

		//水果机中奖结果
		private CFruitIssueResult m_fruitIssueResult;

		//水果机结果通知UI状态
		private CDataModelBool m_fruitResultUIEnd;

		#endregion




		#region 水果机中奖ISSUE结果ID

		/// <summary>
		/// The decoded outcome of one draw. Parse fills it from a server message, and
		/// GetFruitIssueResult builds one from a stored ID and gold amount.
		/// </summary>
		public class CFruitIssueResult
		{

			public int issueType { get; private set; }				//中奖类型
			public int resultIssueID { get; private set; }			//服务端下发的ID
			public int resultRate { get; private set; }				//中教倍率
			public int resultGold { get; private set; }				//本次中奖情况
			public int resultScore { get; private set; }			//赠送积分
			public long curGold { get; private set; }				//当前最新金币数
			public long curScore { get; private set; }				//当前最新积分值

			public int showType { get; private set; }				//展示类型
			public int firstIssue { get; private set; }				//第几根水果线中奖 
			public bool[] resultArray { get; private set; }			//本次结果组合情况


			/// <summary>
			/// Reads seven consecutive fields from startIndex: issue type, result ID, rate, gold,
			/// score, then two longs for current gold and current score. Each missing field reads
			/// as 0.
			/// </summary>
			public void Parse( CDataArray msg, int startIndex )
			{
				Reset();

				issueType = msg.GetInt( startIndex++, 0 );
				int nResultIssueID = msg.GetInt( startIndex++, 0 );
				resultRate = msg.GetInt( startIndex++, 0 );
				int nResultGold = msg.GetInt( startIndex++, 0 );
				resultScore = msg.GetInt( startIndex++, 0 );
				curGold = msg.GetLong( startIndex++, 0 );
				curScore = msg.GetLong( startIndex++, 0 );


				ParseIssueID( nResultIssueID, nResultGold );

				IHelp.GetLogManager().Log( "[FRUIT RESULT] : " + showType.ToString() );
			}

			public static CFruitIssueResult GetFruitIssueResult( int resultID, int goldCount )
			{
				CFruitIssueResult fruitIssueResult = new CFruitIssueResult();
				fruitIssueResult.ParseIssueID( resultID, goldCount );
				return fruitIssueResult;
			}

			/// <summary>
			/// Bit k of the ID (value 2^k) sets resultArray[21 - k]. Bits above 21 do not affect
			/// the flags. For example, ID 1 sets only resultArray[21], giving count 1, firstIssue
			/// 21 and Result_Single. ID 3 sets [20] and [21], giving firstIssue 20 and count 2.
			/// </summary>
			private void ParseIssueID( int resultIssueIDVal, int resultGoldVal )
			{
				resultIssueID = resultIssueIDVal;
				resultGold = resultGoldVal;
				int nCount = 0;						//待检测的资格
				int nMin = 1;
				firstIssue = 0;

				for( int i = 0; i < RESULT_COUNT; i++ )
				{
					bool bWin = 0 != ( ( resultIssueIDVal & nMin ) == 0 ? 0 : 1 );
					if( bWin )
					{
						nCount++;
					}

					int j = RESULT_COUNT - 1 - i;
					resultArray[ j ] = bWin;
					nMin = nMin * 2;
				}

				// Finds the lowest array index with a set flag, which is the highest winning bit.
				// It stays 0 when no bit is set.
				for( int i = 0; i < RESULT_COUNT; i++ )
				{
					if( resultArray[ i ] )
					{
						firstIssue = i;
						break;
					}
				}

				// Exactly one winning bit gives Single. Three exact whole-ID values map to the
				// combination types, and every other ID, including one with no bits set, falls
				// through to Train.
				if( 1 == nCount )
				{
					showType = enumFruitResultType.Result_Single;
				}
				//大组合(3格)
				else if( 4194388 == resultIssueID )
				{
					showType = enumFruitResultType.Result_BigThree;
				}
				//大组合(2格)
				else if( 8929824 == resultIssueID )
				{
					showType = enumFruitResultType.Result_BigTwo;
				}
				//小组合(2格)
				else if( 14752001 == resultIssueID )
				{
					showType = enumFruitResultType.Result_SmallTwo;
				}
				else
				{
					showType = enumFruitResultType.Result_Train;
				}
			}

			/// <summary>
			/// Clears issueType, showType and the flags. The gold, score and ID values stay as they
			/// are until the next parse overwrites them.
			/// </summary>
			public void Reset()
			{
				issueType = 0;
				showType = 0;
				for( int i = 0; i < RESULT_COUNT; i++ )
				{
					resultArray[ i ] = false;
				}
			}

			public CFruitIssueResult()
			{
				// The array must exist before Reset runs, because Reset writes into every slot.
				resultArray = new bool[ RESULT_COUNT ];

				Reset();
			}
		}
		#endregion


		#region 辅助方法
		/// <summary>
		/// 输入4 的指数倍值 获得正确的金币数量值
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public static int GetTickValue( int index )
		{
			// For example, index 2 gives 100 × 10^2 = 10000. RoundToInt removes float error from
			// Mathf.Pow. An index outside 0–3 gives 0.
			if( index < 0 || index >= TICK_COUNT )
			{
				return 0;
			}

			int nValue = 100 * Mathf.RoundToInt( Mathf.Pow( 10, index ) );		//100 1000 10000 100000

			return nValue;
		}

		/// <summary>
		/// 输入4的指数倍值 获得正确的金币数量值字符形式 和 此相关的金币方法
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public static string GetTickText( int index )
		{
			// An out-of-range index formats the value 0.
			return CMiscHelp.ToCacheFormat( GetTickValue( index ) );
		}
		#endregion

		/// <summary>
		/// 重置状态
		/// </summary>
		public override void OnReset()
		{
			m_bEnable = false;
			m_eQueryState = enumQueryState.enumQueryState_None;
			m_stateOpen.Data = false;
			m_stateClose.Data = false;
			m_fruitMachineState.Data = enumFruitMachineState.State_None;
		}

		/// <summary>
		/// The state and flag models are created before OnReset because it writes their Data. The
		/// tick models are created afterwards and set to 0.
		/// </summary>
		private CFruitMachineCtrllor()
		{
			m_fruitMachineState = new CDataModelInt();

			m_stateOpen = new CDataModelBool( );
			m_stateOpen.Data = false;
			m_stateClose = new CDataModelBool( );
			m_stateClose.Data = false;

			OnReset();

			m_tempTickID = new CDataModelInt();
			m_tempTickID.Data = 0;
			m_ActiveTickID = new CDataModelInt();
			m_ActiveTickID.Data = 0;
			m_bShouldFresh = new CDataModelBool();
			m_fruitIssueResult = new CFruitIssueResult();

			m_fruitResultUIEnd = new CDataModelBool();
		}
	}
}
