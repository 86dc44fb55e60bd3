/*
 * Handles the score mall. It holds data model lists for mall items, popularity prizes and orders,
 * plus a score property. Request methods build and send one message each. Parse methods fill a
 * list from a server message starting at a given index. Each parse reads a header of clear flag,
 * record count and record length: a clear flag of 0 empties the list first, and any other value
 * appends. GetInstance returns a shared instance, though the public constructor also allows
 * separate ones.
 */
using System;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
	/// <summary>
	/// 积分商城逻辑处理
	/// </summary>
	public class CFruitMachineIntegralMallCtrllor : IMonoCtrllor
	{
		#region 单例
		private static CFruitMachineIntegralMallCtrllor s_instance;
		public static CFruitMachineIntegralMallCtrllor GetInstance()
		{
			if( s_instance != null )
				return s_instance;

			s_instance = new CFruitMachineIntegralMallCtrllor();
			return s_instance;
		}
		#endregion

		#region 私有变量
		private CDataModelList mallData;
		private CDataModelList ppData;
		private CDataModelList myEoData;
		private CDataModelList eoData;
		private CDataModelNetProperty myScore;
		#endregion

		/// <summary>
		/// Creates empty lists and the score property. The singleton in GetInstance comes through
		/// this same constructor.
		/// </summary>
		public CFruitMachineIntegralMallCtrllor()
		{
			mallData = new CDataModelList();
			ppData = new CDataModelList();
			eoData = new CDataModelList();
			myEoData = new CDataModelList();
			myScore = new CDataModelNetProperty();
		}

		public void RequestFruitMachineShop()
		{
			CDataArray data = new CDataArray();
			data.Push( (int)CustomClient.CustomClient_FRUIT_GET_STORE_ITEMS );
			data.Flush();
		}


		/// <summary>
		/// The message carries the item id followed by the four strings in order. Through
		/// HandleInfo, a null argument is left out and an empty string is sent, so the position of
		/// later strings depends on which arguments were null.
		/// </summary>
		public void RequestFruitMachineBuy( int id, string name = "", string phone = "", string email = "", string address = "" )
		{
			CDataArray data = new CDataArray();
			data.Push( (int)CustomClient.CustomClient_FRUIT_BUY_ITEM );
			data.Push( id );

			HandleInfo( name, data );
			HandleInfo( phone, data );
			HandleInfo( email, data );
			HandleInfo( address, data );

			data.Flush();
		}

		public void RequestFMPopularityPrizeList()
		{
			CDataArray data = new CDataArray();
			data.Push( (int)CustomClient.CustomClient_FRUIT_GET_HOT_ITEM_LIST );
			data.Flush();
		}

		public void RequestFMMyOrderList()
		{
			CDataArray data = new CDataArray();
			data.Push( 1 );
			data.Flush();
		}

		/// <summary>
		/// Any non-null string is pushed, empty included. Null adds nothing.
		/// </summary>
		private void HandleInfo( string str, CDataArray cd )
		{
			if( !string.IsNullOrEmpty( str ) )
			{
				cd.Push( str );
				return;
			}
			if( null != str )
			{
				cd.Push( str );
			}
		}

		#region 数据访问接口

		/// <summary>
		/// 取得积分商城数据
		/// </summary>
		/// <returns></returns>
		public CDataModelList GetMallData()
		{
			return mallData;
		}

		/// <summary>
		/// 取得人气排行数据
		/// </summary>
		/// <returns></returns>
		public CDataModelList GetFMPoPrizeData()
		{
			return ppData;
		}

		public CDataModelList GetEntityOrderData()
		{
			return eoData;
		}

		public CDataModelList GetMyEntityOrderData()
		{
			return myEoData;
		}

		public CDataModelNetProperty GetMyScore()
		{
			return myScore;
		}

		/// <summary>
		/// 获得游戏积分商城水果Item
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Fruit_IntegralMallItem GetMallItem( int index )
		{
			// An explicit cast, unlike the as casts elsewhere, so a stored value of another type
			// throws InvalidCastException.
			return (Fruit_IntegralMallItem)mallData.GetValue( index );
		}

		public PopularityPrizeItem GetAwardRanktem( int index )
		{
			return (PopularityPrizeItem)ppData.GetValue( index );
		}

		#endregion

		#region 访问数据模块

		#region 服务器返回积分商城信息 1597
		/// <summary>
		/// 处理积分商城数据
		/// 从 MSG_SC_SLOT_SCORESHOP_RESP 指定位置开始数据列表
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="startIndex">指定Msg开始位置</param>
		public void ParseMallData( CDataArray msg, int startIndex )
		{
			// Record i starts at startIndex + i * oneDataLen, after the three header ints, and is
			// read as eight ints. For example, with the header at 5, records start at 8, and
			// record 1 starts at 8 + oneDataLen. A missing remaining count reads as -1, every
			// other missing field as 0.
			int clearVal = msg.GetInt( startIndex++, 0 );
			if( 0 == clearVal )
			{
				mallData.Clear();
			}
			int listNum = msg.GetInt( startIndex++, 0 );
			int oneDataLen = msg.GetInt( startIndex++, 0 );

			for( int i = 0; i < listNum; i++ )
			{
				int nIndex = startIndex + i * oneDataLen;

				Fruit_IntegralMallItem item = new Fruit_IntegralMallItem();

				item.NFruitConfigId = msg.GetInt( nIndex++, 0 );
				item.NType = msg.GetInt( nIndex++, 0 );
				item.NConfigId = msg.GetInt( nIndex++, 0 );
				item.NNeedScore = msg.GetInt( nIndex++, 0 );
				item.NNeedGCash = msg.GetInt( nIndex++, 0 );
				item.NLable = msg.GetInt( nIndex++, 0 );
				item.NMaxCount = msg.GetInt( nIndex++, 0 );
				item.NRemainCount = msg.GetInt( nIndex++, -1 );

				mallData.Add( item );
			}
		}
		#endregion

		#region 服务器返回人气奖品 1599
		public void ParsePrizeData( CDataArray msg, int startIndex )
		{
			// Records are read back to back, three ints each, with startIndex advanced after every
			// field.
			int clearVal = msg.GetInt( startIndex++, 0 );
			if( 0 == clearVal )
			{
				ppData.Clear();
			}
			int listNum = msg.GetInt( startIndex++, 0 );
			int oneDataLen = msg.GetInt( startIndex++, 0 );
			for( int i = 0; i < listNum; i++ )
			{
				PopularityPrizeItem piItem = new PopularityPrizeItem();

				piItem.NIndex = msg.GetInt( startIndex++, 0 );
				piItem.NConfigId = msg.GetInt( startIndex++, 0 );
				piItem.NSellCount = msg.GetInt( startIndex++, 0 );

				ppData.Add( piItem );
			}
		}
		#endregion

		#region 服务器返回结果 1598
		/// <summary>
		/// Each record is an int ID, a wide-string name and an int count. Time and State stay null
		/// here.
		/// </summary>
		public void ParseMyEoData( CDataArray msg, int startIndex )
		{
			int clearVal = msg.GetInt( startIndex++, 0 );
			if( 0 == clearVal )
			{
				myEoData.Clear();
			}
			int listNum = msg.GetInt( startIndex++, 0 );
			int oneDataLen = msg.GetInt( startIndex++, 0 );
			for( int i = 0; i < listNum; i++ )
			{
				OrderItem eoItem = new OrderItem();

				eoItem.ID = msg.GetInt( startIndex++, 0 );
				eoItem.Name = msg.GetWideStr( startIndex++, System.String.Empty );
				eoItem.Num = msg.GetInt( startIndex++, 0 );

				myEoData.Add( eoItem );
			}
		}

		public int MyTargetBuyItemId { get; set; }

		#endregion

		#endregion

		#region 数据成员类

		/// <summary>
		/// 积分商城水果Item
		/// </summary>
		public class Fruit_IntegralMallItem
		{
			private int nFruitConfigId;
			private int nType;
			private int nConfigId;
			private int nNeedScore;
			private int nNeedGCash;
			private int nLable;
			private int nMaxCount;
			private int nRemainCount;

			/// <summary>
			/// Ids, type, label and remaining count start at -1. Costs and max count start at 0.
			/// ParseMallData overwrites all eight.
			/// </summary>
			public Fruit_IntegralMallItem()
			{
				nFruitConfigId = -1;
				nType = -1;
				nConfigId = -1;
				nNeedScore = 0;
				nNeedGCash = 0;
				nLable = -1;
				nMaxCount = 0;
				nRemainCount = -1;
			}

			public int NFruitConfigId
			{
				get
				{
					return nFruitConfigId;
				}
				set
				{
					nFruitConfigId = value;
				}
			}
			public int NType
			{
				get
				{
					return nType;
				}
				set
				{
					nType = value;
				}
			}
			public int NConfigId
			{
				get
				{
					return nConfigId;
				}
				set
				{
					nConfigId = value;
				}
			}
			public int NNeedScore
			{
				get
				{
					return nNeedScore;
				}
				set
				{
					nNeedScore = value;
				}
			}
			public int NNeedGCash
			{
				get
				{
					return nNeedGCash;
				}
				set
				{
					nNeedGCash = value;
				}
			}
			public int NLable
			{
				get
				{
					return nLable;
				}
				set
				{
					nLable = value;
				}
			}
			public int NMaxCount
			{
				get
				{
					return nMaxCount;
				}
				set
				{
					nMaxCount = value;
				}
			}

			public int NRemainCount
			{
				get
				{
					return nRemainCount;
				}
				set
				{
					nRemainCount = value;
				}
			}
		}

		/// <summary>
		/// 水果机人气领取item
		/// </summary>
		public class PopularityPrizeItem
		{
			/// <summary>
			/// Filled by ParsePrizeData in the order index, config id, sell count.
			/// </summary>
			public int NIndex { get; set; }
			public int NConfigId { get; set; }
			public int NSellCount { get; set; }
		}

		/// <summary>
		/// 实物订单
		/// </summary>
		public class OrderItem
		{
			/// <summary>
			/// ParseMyEoData sets only ID, Name and Num.
			/// </summary>
			public int ID { get; set; }
			public string Name { get; set; }
			public int Num { get; set; }
			public string Time { get; set; }
			public string State { get; set; }
		}
		#endregion
	}
}
