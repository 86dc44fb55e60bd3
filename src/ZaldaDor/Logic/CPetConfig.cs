/***************************config表**********************************/
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
	/// <summary>
	/// Lazily created singleton holding pet quality and energy-purchase tables that are filled from
	/// server responses rather than from a text asset.
	/// </summary>
	public class CPetConfig
	{ 	
		public class PetQualityDataUnit
		{
			public int   quality ;                    //品质
			public int   maxlevel;                   //品质最大等级
			public int   maxenergy;	                    //品质最大等级精力值 	
			public int   eatNum ;               //吃一个此品质的宠物可以吃掉的此级精力宠物个数
			public int   eatEnergy;              //吃掉一只此品质的宠物等级精力值可以获得的能量            
			public int   eatMaterialID;     	//吃掉宠物所获得的奖励道具id
			public int   studyNum ;             //学习技能所需消耗宠物的数量
			public int   studyEnergy ;       //学习技能消耗宠物经
			public int   studyMaterialID;		//学习技能所消耗宠物的id
			public int   drillNum ;               //钻研所需所消耗宠物的数量
			public int   drillEnergy ;            //钻研所消耗宠物宠物经验
			public int   drillMaterialID;		//钻研所消耗的宠物的道具id
			public PetQualityDataUnit()
			{
                quality = 0;
                maxlevel = 0;
                maxenergy = 0;
                eatNum = 0;
                eatEnergy = 0;
                eatMaterialID = 0;
                studyNum = 0;
                studyEnergy = 0;
                studyMaterialID = 0;
                drillNum = 0;
                drillEnergy = 0;
                drillMaterialID = 0;
			}
		}
		public class PetBuyEnergyDataConfigUnit
		{
			/************购买精力次数配置********************/
			public int 	buyNum;					//购买次数
			public int   needDiamond;			    //所需要的钻石数
			public int   addEnergy	;			    //购买增加此级精力
			public PetBuyEnergyDataConfigUnit()
			{
                buyNum = 0;
                needDiamond = 0;
                addEnergy = 0;
			}
		}
		
		/// <summary>
		/// Filled only by ResponsePetConfig and empty until the first response of each type
		/// arrives.
		/// </summary>
		private List<PetQualityDataUnit> m_QualityConfig = new List<PetQualityDataUnit>();
		private List<PetBuyEnergyDataConfigUnit> m_BuyEnergyConfig = new List<PetBuyEnergyDataConfigUnit>();
		static  CPetConfig s_Instance;
		public static CPetConfig GetInstance()
		{
			if (s_Instance == null)
				s_Instance = new CPetConfig();
			return s_Instance;
		}
		private CPetConfig()
		{
		}
		/// <summary>
		/// Pushes the opcode, then the type, and flushes; ResponsePetConfig treats type 1 as
		/// quality rows and any other value as energy-purchase rows.
		/// </summary>
		public void RequestPetConfig(int type)						//两个requerst
		{
			CDataArray sendMsg = new CDataArray();
			sendMsg.Push((int)OPCODE.CODE_PETCONFIG_REQUEST);
			sendMsg.Push(type);
			sendMsg.Flush();
		}
		
		public void ResponsePetConfig(CDataArray msg)
		{
			// Every read pre-increments index, so reads start at position 1: type, row count and
			// row size come first, then num rows of size slots each.
			int index =0;

			int type = msg.GetInt(++index, 0);
			if(1 == type)			//this is quality
			{
				int num = msg.GetInt(++index, 0);
				int size = msg.GetInt(++index, 0);
				
				// Each response replaces the whole table.
				m_QualityConfig.Clear();
				for (int i = 0; i<num; i++)
				{
					// Rows are located by stride, not by counting reads: with size 12, index is 3
					// after the header, so row 0 reads 4 to 15 and row 1 starts reading at 16 (3 +
					// 12 + 1).
					int nIndex = index +i*size;
					PetQualityDataUnit qDataInfo = new PetQualityDataUnit();
					qDataInfo.quality =msg.GetInt(++nIndex, 0);  
					qDataInfo.maxlevel =msg.GetInt(++nIndex, 0);
					qDataInfo.maxenergy=msg.GetInt(++nIndex, 0);
					qDataInfo.eatNum=msg.GetInt(++nIndex, 0);
					qDataInfo.eatEnergy=msg.GetInt(++nIndex, 0);
					qDataInfo.eatMaterialID = msg.GetInt(++nIndex, 0);
					qDataInfo.studyNum=msg.GetInt(++nIndex, 0);
					qDataInfo.studyEnergy=msg.GetInt(++nIndex, 0);
					qDataInfo.studyMaterialID = msg.GetInt(++nIndex, 0);
					qDataInfo.drillNum=msg.GetInt(++nIndex, 0);
					qDataInfo.drillEnergy=msg.GetInt(++nIndex, 0);
					qDataInfo.drillMaterialID = msg.GetInt(++nIndex, 0);
					m_QualityConfig.Add(qDataInfo);
				}
			}
			else		//this is buy
			{
				int num = msg.GetInt(++index, 0);
				int size = msg.GetInt(++index, 0);
				m_BuyEnergyConfig.Clear();
				for (int i = 0; i<num; i++)
				{
					int nIndex = index +i*size;
					PetBuyEnergyDataConfigUnit buyDataInfo = new PetBuyEnergyDataConfigUnit();
					buyDataInfo.buyNum=msg.GetInt(++nIndex, 0);
					buyDataInfo.needDiamond=msg.GetInt(++nIndex, 0);
					buyDataInfo.addEnergy=msg.GetInt(++nIndex, 0);
					m_BuyEnergyConfig.Add(buyDataInfo);
				}
			}
			return;
		}

		public  PetBuyEnergyDataConfigUnit  GetBuyDataconfig(int Num)
		{
			// An unknown buy count yields a fresh all-zero unit instead of null, so a missing row
			// looks like one with zero cost and zero energy.
			PetBuyEnergyDataConfigUnit unit = m_BuyEnergyConfig.Find( petbuy =>
			{
				return petbuy.buyNum == Num;
			});
			if(unit !=null)
				return unit;
			
			return new PetBuyEnergyDataConfigUnit();
		}
		
		public PetQualityDataUnit GetQualityconfig(int quality)
		{
			PetQualityDataUnit unit = m_QualityConfig.Find( petQuality =>
			{
				return petQuality.quality == quality;
			});
			if (unit!=null)
				return unit;
			// Same all-zero fallback for an unknown quality, which gives maxlevel 0.
			return new PetQualityDataUnit();
		}
		public int GetBuyEnergyMaxNum()
		{
			// The number of energy-purchase rows received, not the highest buyNum value.
			return m_BuyEnergyConfig.Count;
		}
		public int GetMaxLevel()
		{
			// Highest maxlevel across all quality rows; 0 when none have arrived.
			int maxlevel = 0;
			for (int i = 0;i <m_QualityConfig.Count; i++)
			{
				PetQualityDataUnit  unit = m_QualityConfig[i];
				if (unit.maxlevel>=maxlevel)
				{
					maxlevel =unit.maxlevel;
				}
			}
			return maxlevel;
		}
	}
}
