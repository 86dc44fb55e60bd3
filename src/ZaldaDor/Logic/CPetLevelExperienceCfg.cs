/*
 * Loads a pet level table from an XML text asset and uses it for experience calculations. OnLoad
 * fills a dictionary of levelEffect rows keyed by level. GetCurLevelEffect reads that dictionary
 * with a fallback to the previous level, and the other two methods build on it, one also reading
 * the quality's maximum level from CPetConfig.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.IO;


namespace ZaldaDor.Logic
{
	public class CPetLevelExperienceCfg : ITextBase
	{
		public class levelEffect
		{
			public int needNextLevelExperience;
			public int needTotalExperience;
			public int effectExp;
			public int effectGold;
			
			public levelEffect()
			{
				needNextLevelExperience = 0;
                needTotalExperience = 0;
                effectExp = 0;
                effectGold = 0;
			}
		}
		
		private Dictionary<int, levelEffect> m_LevelData = new Dictionary<int, levelEffect>();
		static private CPetLevelExperienceCfg m_Instance = null;

		public static CPetLevelExperienceCfg GetInstance()
		{
			if (m_Instance == null)
				m_Instance = new CPetLevelExperienceCfg();
			return m_Instance;
		}
		
		public override void Clear()
		{
			
		}

		protected override bool OnLoad(string texAsset, int userData)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument(); 
				if (xmlDoc != null)
				{
					xmlDoc.LoadXml(texAsset);
					XmlElement root = xmlDoc.FirstChild as XmlElement;
					
					if (root == null)
					{
						root = (XmlElement)CXMLHelper.GetXmlNodeByXpath(xmlDoc, "root");
					}
					
					if (root == null || root.ChildNodes == null)
					{
						return false;
					}
					m_LevelData.Clear();
					for(int i = 0; i < root.ChildNodes.Count; i++)
					{
						if (root.ChildNodes[i].NodeType == XmlNodeType.Element)
						{
							XmlElement ele = (XmlElement)root.ChildNodes[i];
							int tempLevel = CMiscHelp.GetXmlElemInt(ele, "level", 0);
							levelEffect levelData = new levelEffect();
							levelData.needTotalExperience = CMiscHelp.GetXmlElemInt(ele, "needTotalExperience", 0); 
							levelData.needNextLevelExperience = CMiscHelp.GetXmlElemInt(ele, "needExperience", 0);
							levelData.effectExp = CMiscHelp.GetXmlElemInt(ele, "canEffectExp", 0);
							levelData.effectGold = CMiscHelp.GetXmlElemInt(ele, "canEffectGold", 0);
							// A later row with the same level replaces the earlier one.
							m_LevelData[tempLevel] = levelData;
						}
					}
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
			
		}
		
		private CPetLevelExperienceCfg()
		{
			PushTask("text/Pet/PetLevelExperienceCfg", 0);
		}

        public levelEffect GetCurLevelEffect(int level)
		{
			// Falls back to the row for level - 1 when a level is missing, then to an all-zero
			// levelEffect; it searches no further back.
			if (m_LevelData.ContainsKey(level))
				return m_LevelData[level];
			else if (m_LevelData.ContainsKey(level-1))
				return m_LevelData[level-1];
			else 
				return new levelEffect();
		}
				
		public int GetNeedExperienceForMax(int level , int quality , int curExp)
		{
			// Experience still needed for the quality's maximum level: with a max-level total of
			// 1000, a current-level total of 400 and curExp 50, the result is 550. It turns
			// negative once the pet holds more than that, and an unknown quality gives maxlevel 0.
			int maxlevel = CPetConfig.GetInstance().GetQualityconfig(quality).maxlevel;
			int needexp=GetCurLevelEffect(maxlevel).needTotalExperience;
			int haveexp = GetCurLevelEffect(level).needTotalExperience + curExp ;
			int remainexp = needexp - haveexp ;
			return remainexp ;
		}
		
		//升级用
		public int GetGoLevel(int level , int currentExp , int addExp , out int afterlevelExp)
		{
			//当前等级还需要的经验
			int neededExp = GetCurLevelEffect(level).needNextLevelExperience - currentExp;
			// The plain sum is the answer when no level is gained: currentExp 80 plus addExp 10
			// gives 90.
			afterlevelExp = currentExp + addExp;
			// Example: level 3 needs 100, currentExp is 80 and addExp is 50, so neededExp is 20;
			// one pass consumes it, level becomes 4 and afterlevelExp 30, and if level 4 needs 200
			// the loop stops and returns 4.
			while (addExp >= neededExp && GetCurLevelEffect(level).needNextLevelExperience > 0)
			{
				//经验减去所需的经验
				addExp = addExp - neededExp;
				// Through GetCurLevelEffect's fallback, a level just past the last row borrows
				// that row's requirement: with rows up to 10, level 11 uses row 10, and only level
				// 12 reads zero and stops the loop.
				level++;
				
				// A level row whose requirement is 0 or missing makes neededExp 0; the loop
				// condition then stops at that level.
				neededExp = GetCurLevelEffect(level).needNextLevelExperience ;
				afterlevelExp = addExp;
			}
			return level;
		}
		
	}
}
