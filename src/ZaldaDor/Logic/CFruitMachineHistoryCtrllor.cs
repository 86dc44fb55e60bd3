/*
 * Loads, stores and presents fruit machine draw history. Request methods stamp a cooldown time,
 * clear the target group and send a request. The matching Response methods parse records out of
 * the reply, add them to that group and sort it by time string with the ascending flag false.
 * CFruitMachineHistoryGroup wraps a watchable data model list, so watchers added through it
 * observe these changes. CFruitMachineHistoryUnit resolves its bet and result fruit sprites on
 * demand through CFruitMachineCtrllor and CFruitMachineConfig.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework;
using UnityEngine;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
	/// <summary>
	/// One history record. payedID holds one bet amount per fruit type, indexed by type. The sprite
	/// properties are recomputed on every read.
	/// </summary>
	public class CFruitMachineHistoryUnit
	{
		public int ID;
		public string time;
		public List<int> payedID;
		public int resultID;
		public int goldCount;
		public int scoreCount;

		public CFruitMachineHistoryUnit()
		{
			ID = 0;
			time = "";
			payedID = new List<int>();
			resultID = 0;
			goldCount = 0;
			scoreCount = 0;
		}

		public List<string> PayedFruitSpriteList
		{
			get
			{
				return GetFruitSpriteList( CFruitMachineCtrllor.GetInstance().GetPayedFruitTypeList( payedID ) );
			}
		}

		public List<string> ResultFruitSpriteList
		{
			get
			{
				return GetFruitSpriteList( CFruitMachineCtrllor.GetInstance().GetResultFruitTypeList( resultID, goldCount ) );
			}
		}

		/// <summary>
		/// Fruits without base config are skipped, so the result can be shorter than the input.
		/// </summary>
		private List<string> GetFruitSpriteList( List<int> fruitIndexList )
		{
			List<string> result = new List<string>();
			for( int i = 0; i < fruitIndexList.Count; ++i )
			{
				CFruitBaseInfo fruitInfo = CFruitMachineConfig.GetInstance().GetFruitInfo( fruitIndexList[ i ] );
				if( fruitInfo != null )
				{
					result.Add( fruitInfo.spriteName );
				}
			}
			return result;
		}
	}

	public class CFruitMachineHistoryGroup
	{
		public CFruitMachineHistoryGroup()
		{
			m_Data = new CDataModelList();
			m_IsAsendSort = false;
		}

		/// <summary>
		/// Always returns true.
		/// </summary>
		public bool Add( CFruitMachineHistoryUnit unit )
		{
			m_Data.Add( unit );
			return true;
		}

		public void Clear()
		{
			m_Data.Clear();
		}

		public void AddWatcher( IEventDispatcher.OnEventCallBack site )
		{
			m_Data.AddWatcher( site );
		}

		public void RemoveWatcher( IEventDispatcher.OnEventCallBack site )
		{
			m_Data.RemoveWatcher( site );
		}

		public CFruitMachineHistoryUnit GetUnitByIndex( int index )
		{
			// Because of the as cast, a stored value that is not a history unit comes back as
			// null.
			return m_Data.GetValue( index ) as CFruitMachineHistoryUnit;
		}

		public void SortByTime( bool ascendOrder )
		{
			// The direction is stored first because SortFunctor reads it during the sort.
			m_IsAsendSort = ascendOrder;
			m_Data.Sort( SortFunctor );
		}


		private int SortFunctor( object lhs, object rhs )
		{
			CFruitMachineHistoryUnit leftUnit = lhs as CFruitMachineHistoryUnit;
			CFruitMachineHistoryUnit rightUnit = rhs as CFruitMachineHistoryUnit;

			// The key is the time text as stored, after spaces were replaced, and not a parsed
			// date.
			return CSortTemplete.SortFunctor<string>(
				new SortKeyInfo<string>( leftUnit.time, rightUnit.time, m_IsAsendSort ) );
		}

		public int HistoryCount
		{
			get
			{
				return m_Data.Count;
			}
		}

		private CDataModelList m_Data;
		private bool m_IsAsendSort;
	}

	public class CFruitMachineHistoryCtrllor : IMonoCtrllor
	{
		/// <summary>
		/// Only the two history pages have a cooldown in CanDo. Help and Count always return true.
		/// </summary>
		public enum enumSubPage
		{
			History_All,
			History_Self,
			Help,
			Count,
		}

		public static CFruitMachineHistoryCtrllor GetInstance()
		{
			if( s_Instance == null )
			{
				s_Instance = new CFruitMachineHistoryCtrllor();
			}
			return s_Instance;
		}

		// 请求全服历史
		public void RequestHistoryAll()
		{
			// The cooldown starts when the request is sent, and the group is emptied before any
			// reply arrives.
			LastRequestTimeAll = Time.timeSinceLevelLoad;

			m_HistoryAll.Clear();
			CDataArray data = new CDataArray();
			data.Push( (int)CustomClient.CUSTOMCLIENT_FRUIT_REQUEST_HISTORY_ALL );
			data.Flush();
		}

		// 接收全服历史
		public void ResponseHistoryAll( CDataArray msg )
		{
			if( null == msg )
			{
				return;
			}
			// Index 1 is skipped, index 2 is the record count and index 3 is the number of fields
			// per record. Record i starts reading at i * singleNode + 4. For example, with
			// singleNode 3, record 1 reads indices 7, 8 and 9.
			int parseIndex = 0;
			msg.GetInt( ++parseIndex, 0 );							// 保留
			int recordNum = msg.GetInt( ++parseIndex, 0 );			// 总记录条数
			int singleNode = msg.GetInt( ++parseIndex, 0 );			// 每个节点中参数个数
			
			for( int i = 0; i < recordNum; ++i )
            {
				int startIndex = i * singleNode + parseIndex;

				CFruitMachineHistoryUnit historyUnit = new CFruitMachineHistoryUnit();
				historyUnit.ID = msg.GetInt( ++startIndex, 0 );
				historyUnit.time = msg.GetWideStr( ++startIndex, "" );
				historyUnit.resultID = msg.GetInt( ++startIndex, 0 );

				// Every space in the time becomes a line break.
				historyUnit.time = historyUnit.time.Replace( ' ', '\n' );

				m_HistoryAll.Add( historyUnit );
            }

			m_HistoryAll.SortByTime( false );
		}

		// 请求自己的历史
		public void RequestHistorySelf()
		{
			LastRequestTimeSelf = Time.timeSinceLevelLoad;

			m_HistorySelf.Clear();
			CDataArray data = new CDataArray();
			data.Push( (int)CustomClient.CUSTOMCLIENT_FRUIT_REQUEST_HISTORY_SELF );
			data.Flush();
		}

		// 接收自己的历史
		public void ResponseHistorySelf( CDataArray msg )
		{
			if( null == msg )
			{
				return;
			}
			int parseIndex = 0;
			msg.GetInt( ++parseIndex, 0 );							// 保留
			int recordNum = msg.GetInt( ++parseIndex, 0 );			// 总记录条数
			// Each self record holds ID, time, FRUIT_COUNT bet values, result, gold and score,
			// which is 13 fields when FRUIT_COUNT is 8. The record stride still comes from
			// singleNode in the message.
			int singleNode = msg.GetInt( ++parseIndex, 0 );			// 每个节点中参数个数

			for( int i = 0; i < recordNum; ++i )
			{
				int startIndex = i * singleNode + parseIndex;

				CFruitMachineHistoryUnit historyUnit = new CFruitMachineHistoryUnit();
				historyUnit.ID = msg.GetInt( ++startIndex, 0 );
				historyUnit.time = msg.GetWideStr( ++startIndex, "" );

				for( int j = 0; j < CFruitMachineCtrllor.FRUIT_COUNT; j++ )
				{
					historyUnit.payedID.Add( msg.GetInt( ++startIndex, 0 ) );
				}

				historyUnit.resultID = msg.GetInt( ++startIndex, 0 );
				historyUnit.goldCount = msg.GetInt( ++startIndex, 0 );
				historyUnit.scoreCount = msg.GetInt( ++startIndex, 0 );

				historyUnit.time = historyUnit.time.Replace( ' ', '\n' );

				m_HistorySelf.Add( historyUnit );
			}
			m_HistorySelf.SortByTime( false );
		}

		/// <summary>
		/// Only the record lists are cleared. The cooldown timestamps are kept.
		/// </summary>
		public override void OnReset()
		{
			base.OnReset();

			m_HistoryAll.Clear();
			m_HistorySelf.Clear();
		}

		public void InitCD()
		{
			// All-server history is available at once, while self history must wait a full
			// cooldown.
			LastRequestTimeAll = Time.timeSinceLevelLoad - REQUEST_CD_ALL;
			LastRequestTimeSelf = Time.timeSinceLevelLoad;
		}

		public bool CanDo( enumSubPage type )
		{
			bool bRest = true;

			float curTime = Time.timeSinceLevelLoad;
			switch( type )
			{
				case enumSubPage.History_All:
					bRest = ( curTime - LastRequestTimeAll >= REQUEST_CD_ALL ) ? true : false;
					break;
				case enumSubPage.History_Self:
					bRest = ( curTime - LastRequestTimeSelf >= REQUEST_CD_SELF ) ? true : false;
					break;
			}
			return bRest;
		}

		/// <summary>
		/// Read once when the type initializes. A missing key gives 0, which means no cooldown.
		/// </summary>
		private static readonly float REQUEST_CD_ALL =  CMiscConfig.GetInstance().GetInt( "FM_History_CD_ALL", 0 );
		private static readonly float REQUEST_CD_SELF = CMiscConfig.GetInstance().GetInt( "FM_History_CD_SELF", 0 );


		public CFruitMachineHistoryGroup HistoryAll { get { return m_HistoryAll; } }
		public CFruitMachineHistoryGroup HistorySelf { get { return m_HistorySelf; } }

		public float LastRequestTimeAll{get;set;}
		public float LastRequestTimeSelf { get; set; }

		#region 私有变量
		private static CFruitMachineHistoryCtrllor s_Instance = null;
		private CFruitMachineHistoryGroup m_HistoryAll;
		private CFruitMachineHistoryGroup m_HistorySelf;
		#endregion

		private CFruitMachineHistoryCtrllor()
		{
			m_HistoryAll = new CFruitMachineHistoryGroup();
			m_HistorySelf = new CFruitMachineHistoryGroup();
		}
	}
}
