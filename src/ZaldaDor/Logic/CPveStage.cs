/*
 * Holds one PvE dance stage: its scene, music, key and play modes, pass conditions, star score
 * rates and NPC dancers. Both public constructors fill these fields through LoadFromXml, either
 * from a resource file chosen by the stage ID or from a given XML element whose child nodes become
 * the NPCs. During play, beat-key and section triggers are forwarded to every NPC, and section
 * scores of the main role and the NPCs are compared to pick winners. GetMaxScoreCount must run
 * before IsWinerPlayer, because it builds the shared m_listSectionScore that IsWinerPlayer reads.
 * Star thresholds are worked out from the beat key manager's total maximum score.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

using ZaldaDor.DanceMode;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Net;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;


namespace ZaldaDor.Logic
{
	/// <summary>
	/// PvE关卡
	/// </summary>
	public class CPveStage
	{
		///////基本信息/////////////
		/// <summary>
		/// 场景
		/// </summary>
		private int m_nSceneID;

		/// <summary>
		/// 音乐ID
		/// </summary>
		private int m_nMusicID;

        /// <summary>
        /// 音乐难度
        /// </summary>
        private int m_nMusicLevel;

        /// <summary>
        /// 是不是Boss关
        /// </summary>
        private bool m_IsBossLevel;

        /// <summary>
        /// 关联DanceData中的KeyMode
        /// </summary>
        private ENUM_KEY_MODE m_KeyMode;

        /// <summary>
        /// 关联DanceData中的PlayMode
        /// </summary>
        private ENUM_PLAY_MODE m_PlayMode;

		///////胜利条件/////////////
		/// <summary>
		/// 阶段ID
		/// </summary>
		private int m_stageID;

		/// <summary>
		/// 根据得分的过关条件，顺序对应0，1，2个星星需要的关键值
		/// </summary>
		private stWinFactor[] m_listWinFactor;

		/// <summary>
		/// 过关条件
		/// </summary>
		private Dictionary<int, IBeatKeyFactor> m_listFactor;


		//////////////NPC信息/////////////
		/// <summary>
		/// NPC列表
		/// </summary>
		private List<CDanceNpc> m_listNpc;

		/// <summary>
		/// 排行用Playerid
		/// </summary>
		private List< KeyValuePair< long , int > > m_listSectionScore = null;

		/// <summary>
		/// One slot per win factor level; the rate is a percentage, so GetStarPoint and
		/// GetPassStarCount multiply it by 0.01 before applying it to the total maximum score.
		/// </summary>
		private class stWinFactor
		{
			public float _fFactorScoreRate; //乘以100
		}

		/// <summary>
		/// Creates every win factor slot before loading, so SetWinFactor can write into them. The
		/// load result is not returned; fields that were not yet read when loading stops keep their
		/// default values.
		/// </summary>
		public CPveStage( int stageID )
		{
			m_stageID = stageID;

			m_listNpc = new List<CDanceNpc>();
			m_listFactor = new Dictionary<int, IBeatKeyFactor>();
			m_listWinFactor = new stWinFactor[(int)ENUM_WIN_FACTOR_LEVEL.ENUM_WIN_FACTOR_MAX];
			for (int i = 0; i < m_listWinFactor.Length; ++i)
			{
				m_listWinFactor[i] = new stWinFactor();
			}

			LoadFromXml();
		}		

		/// <summary>
		/// The stage ID is taken from the element's StageID attribute and handed back through the
		/// ref parameter. If the element is null, it comes back as 0.
		/// </summary>
		public CPveStage( XmlElement stageElement , ref int stageID )
		{
			m_listNpc = new List<CDanceNpc>();
			m_listFactor = new Dictionary<int, IBeatKeyFactor>();
			m_listWinFactor = new stWinFactor[(int)ENUM_WIN_FACTOR_LEVEL.ENUM_WIN_FACTOR_MAX];
			for (int i = 0; i < m_listWinFactor.Length; ++i)
			{
				m_listWinFactor[i] = new stWinFactor();
			}

			LoadFromXml( stageElement );
			stageID = m_stageID;
		}

		/// <summary>
		/// Forwards the beat-key judge trigger to each NPC in list order.
		/// </summary>
		public void TriggerBeatKey()
		{
			for (int i = 0; i < m_listNpc.Count; ++i)
			{
				m_listNpc[i].TriggerBeatKey2Judge();
			}
		}

		public void TriggerNextSection()
		{
			for (int i = 0; i < m_listNpc.Count; ++i)
			{
				m_listNpc[i].TriggerNextSection();
			}
		}

		/// <summary>
		/// A single pass tracks the best and second-best section scores. The main role seeds the
		/// best slot, and second place starts at -1 with the main role's ID. Trace: main 50, NPC A
		/// 70, NPC B 60. A beats 50, so the main role drops to second and A becomes best; B is not
		/// above 70 but is above 50, so B takes second. An NPC that only ties the best score does
		/// not displace it. With no NPCs, both outputs are the main role's ID.
		/// </summary>
		public void TriggerSectionResult( int mainRoleSectionScore , ref long winerUserID , ref long sliverWinerID )
		{
			long nMaxUserID = IHelp.GetMainRole().GetUserId();
			long nSliverUserid = nMaxUserID;
			int nMaxScrore = mainRoleSectionScore;
			int nSliverScore = -1;

			for (int i = 0; i < GetNpcCount(); ++i)
			{
				long userID = GetNpc(i).GetUserID();
				int score = GetNpc(i).GetSectionScore();
				if (nMaxScrore < score)
				{
					nSliverScore = nMaxScrore;
					nSliverUserid = nMaxUserID;

					nMaxUserID = userID;
					nMaxScrore = score;
				}
				else if( nSliverScore < score)
				{
					nSliverScore = score;
					nSliverUserid = userID;
				}
			}

			winerUserID = nMaxUserID;
			sliverWinerID = nSliverUserid;
		}		

		/// <summary>
		/// 获得最大分数个数
		/// </summary>
		/// <returns></returns>
		public int GetMaxScoreCount( int mainRoleScore )
		{
			// The list is created once and then reused. Each call clears and refills it, so it
			// always reflects the scores passed to the latest call.
			if (null == m_listSectionScore)
			{
				m_listSectionScore = new List<KeyValuePair<long , int>>();
			}
			else
			{
				m_listSectionScore.Clear();
			}
			// The main role is added first, so the list has at least one entry and index 0 is
			// valid after sorting.
			m_listSectionScore.Add( new KeyValuePair<long,int>( IHelp.GetMainRole().GetUserId() , mainRoleScore) );
			for (int i = 0; i < GetNpcCount(); ++i )
			{
				m_listSectionScore.Add(new KeyValuePair<long,int>( GetNpc(i).GetUserID() , GetNpc(i).GetSectionScore()));
			}
			m_listSectionScore.Sort(DanceResultSortFunctor);

			// Counts every entry whose score equals the score of the first entry after sorting,
			// including that first entry. Example: sorted scores 90, 90, 70 give 2.
			int countMax = 1;
			KeyValuePair<long,int> max = m_listSectionScore[0];
			int maxScore = max.Value;
			{
				for (int i = 1; i<m_listSectionScore.Count; i++)
				{
					if (m_listSectionScore[i].Value == maxScore)
					{
						countMax++;
					}
				}
			}
			return countMax;
		}

		/// <summary>
		/// Compares by score (Value) only. Entries with equal scores have no defined relative
		/// order, because List.Sort is not stable.
		/// </summary>
		private int DanceResultSortFunctor(KeyValuePair<long, int> lhs, KeyValuePair<long, int> rhs )
		{
			return CSortTemplete.SortFunctor<int>(new SortKeyInfo<int>(lhs.Value,rhs.Value, false ) );
		}

		/// <summary>
		/// 判断玩家是否赢
		/// </summary>
		/// <param name="userID"></param>
		/// <returns></returns>
		public bool IsWinerPlayer( long userID )
		{
			// Reads the list built by the latest GetMaxScoreCount; before the first such call the
			// field is null. Returns true when the user's score equals the first sorted entry's
			// score. Returns false when the user ID is not in the list.
			for (int i = 0, count = m_listSectionScore.Count; i < count; ++i)
			{
				KeyValuePair<long , int> user = m_listSectionScore[i];
				if (user.Key == userID)
				{
					return (m_listSectionScore[i].Value == m_listSectionScore[0].Value );
				}
			}
			return false;
		}
	
		/// <summary>
		/// 提交到场景
		/// </summary>
		public void CommitToStage()
		{
			{
	        	// Dispatch order: reset the main role's PosPoint to 0, submit each NPC, send the
	        	// music ID and level as scene properties, then send the scene entry.
	        	SMsgChangeProperty msg = new SMsgChangeProperty();
		        msg.ObjectId = IHelp.GetMainRole().GetUserId();
		        msg.m_PropPtr = new CProperty();
		        msg.m_PropPtr.SetInt("PosPoint" , 0 );
		        CRoot.GetInstance().GetNetService().DispatchMessage(msg);
	        }
			for (int i = 0; i < GetNpcCount(); ++i)
			{
				GetNpc(i).SubmitToStage();
			}
            //设置MusicInfo
			{
	            SMsgSceneProperty msg = new SMsgSceneProperty();
	            msg.m_PropPtr = new CProperty();
	            msg.m_PropPtr.SetInt("MusicId" , m_nMusicID);
                msg.m_PropPtr.SetInt("MusicLevel", m_nMusicLevel);
	            CRoot.GetInstance().GetNetService().DispatchMessage(msg);
            }            

			{
				//进入场景
				SMsgEntryScene  entryScene = new SMsgEntryScene();
				entryScene.userID = IHelp.GetMainRole().GetUserId();
				entryScene.nSceneModel = m_nSceneID;
				// The player count is the NPCs plus the main role; with 3 NPCs it sends 4.
				entryScene.nEntryPlayersNum = GetNpcCount() + 1;
				CRoot.GetInstance().GetNetService().DispatchMessage(entryScene);
			}
		}

		/// <summary>
		/// 设置场景
		/// </summary>
		/// <param name="sceneID"></param>
		public void SetSceneID(int sceneID )
		{
			m_nSceneID = sceneID;
		}
        
        /// <summary>
        /// 获得场景
        /// </summary>
        /// <returns></returns>
		public int GetSceneID()
		{
			return m_nSceneID;
		}

		/// <summary>
		/// 设置音乐信息
		/// </summary>
		/// <param name="musicID"></param>
		/// <param name="musicLevel"></param>
		public void SetMusicInfo( int musicID , int musicLevel )
		{
			m_nMusicID = musicID;
			m_nMusicLevel = musicLevel;
		}

		/// <summary>
		/// 获得音乐信息
		/// </summary>
		/// <param name="musicID"></param>
		/// <param name="musicLevel"></param>
		public void GetMusicInfo( ref int musicID , ref int musicLevel )
		{
			musicID = m_nMusicID;
			musicLevel = m_nMusicLevel;
		}

        /// <summary>
        /// 判断当前级是否是BOSS关
        /// </summary>
        /// <returns></returns>
        public bool IsBossLevel()
        {
            return m_IsBossLevel;
        }

        /// <summary>
        /// 获得key的模式
        /// </summary>
        /// <returns></returns>
        public ENUM_KEY_MODE GetKeyMode()
        {
           return m_KeyMode;
        }

        /// <summary>
        /// 获得玩法模式
        /// </summary>
        /// <returns></returns>
        public ENUM_PLAY_MODE GetPlayMode()
        {
            return m_PlayMode;
        }
        

		public void Reset ()
		{
			for( int i = 0; i < m_listNpc.Count; ++i )
			{
				m_listNpc[i].Clear(); 
			}
		}


		/// <summary>
		/// 设置NPC数量
		/// </summary>
		/// <param name="count"></param>
		public void SetNpcCount( int count )
		{
			// A negative count is treated as 0, which empties the list.
			count = Mathf.Max( 0 , count );

			if (m_listNpc.Count < count)
			{	//增加NPC列表
				int gap = count - m_listNpc.Count;
				for (int i = 0; i < gap; ++i)
				{
					m_listNpc.Add(new CDanceNpc());
				}
			}
			else if( m_listNpc.Count > count)
			{	//删除多余的
				int delnum = m_listNpc.Count - count;
				// Removes from the tail, so the first count NPCs are kept.
				m_listNpc.RemoveRange( count , delnum );
			}

			// Every NPC is re-initialised here, including ones that were kept. Each gets the
			// negative ID -(index+1): index 0 gets -1, index 1 gets -2. These IDs are what
			// GetNpcByUserID and the section ranking see.
			for (int i = 0; i < m_listNpc.Count; ++i)
			{
				m_listNpc[i].InitParams();
				m_listNpc[i].SetUserID(-(i+1L));
			}
		}

        /// <summary>
        /// 获得NPC数量
        /// </summary>
        /// <returns></returns>
		public int GetNpcCount()
		{
			return m_listNpc.Count;
		}		

        /// <summary>
        /// 获得符合index的NPC指针
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
		public CDanceNpc GetNpc( int index ) 
		{
			// Returns null instead of throwing for an index outside 0 to count-1.
			if ( 0 > index || GetNpcCount() <= index )
			{
				return null;
			}
			return m_listNpc[index];
		}

        /// <summary>
        /// 根绝用户ID得到NPC
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
		public CDanceNpc GetNpcByUserID( long userID )
		{
			for (int i = 0; i < GetNpcCount(); ++i)
			{
				if( userID == m_listNpc[i].GetUserID() )
				{
					return m_listNpc[i];
				}
			}
			return null;
		}
        
        /// <summary>
        /// 获得过关参数
        /// </summary>
        /// <returns></returns>
		public List<IBeatKeyFactor> GetFactorListPtr()
		{
			// Builds a new list on each call, in the dictionary's enumeration order. Adding to or
			// removing from the returned list does not change the stage's factors.
			List<IBeatKeyFactor> listFactor = new List<IBeatKeyFactor>();
			Dictionary<int, IBeatKeyFactor>.Enumerator iter = m_listFactor.GetEnumerator();
			while (iter.MoveNext())
			{
				listFactor.Add( iter.Current.Value );
			}
			return listFactor;
		}

		/// <summary>
		/// 设置分数条件
		/// </summary>
		/// <param name="scoreRate"></param>
		/// <param name="FactorLevel"></param>
		public bool SetWinFactor( float scoreRate , int FactorLevel )
		{
			// Only levels from 0 up to ENUM_WIN_FACTOR_MAX-1 are accepted; any other level returns
			// false and stores nothing.
			if( 0 > FactorLevel || m_listWinFactor.Length <= FactorLevel)
			{
				return false;
			}
			m_listWinFactor[FactorLevel]._fFactorScoreRate = scoreRate;
			return true;
		}

		/// <summary>
		/// 获得分数条件
		/// </summary>
		/// <param name="scoreRate"></param>
		/// <param name="FactorLevel"></param>
		/// <returns></returns>
		public bool GetWinFactor( ref float scoreRate , int FactorLevel )
		{
			if( 0 > FactorLevel || m_listWinFactor.Length <= FactorLevel)
			{
				return false;
			}
			scoreRate = m_listWinFactor[FactorLevel]._fFactorScoreRate;
			return true;
		}

        /// <summary>
        /// 设置过关条件
        /// </summary>
        /// <param name="factor"></param>
		public void SetFactor( IBeatKeyFactor factor )
		{
			if( null != factor )
			{
				// Factors are keyed by their type, so setting a second factor of the same type
				// replaces the first. A null factor is ignored.
				m_listFactor[factor.GetFactorType()] = factor;
			}
		}

        /// <summary>
        /// 设置过关条件
        /// </summary>
        /// <param name="type"></param>
		public void RemoveFactor( int type )
		{
			if( m_listFactor.ContainsKey( type ) )
			{
				m_listFactor.Remove( type );
			}
		}

        /// <summary>
        /// 判断过关条件
        /// </summary>
        /// <returns></returns>
		public bool IsPassed()
		{
			// Every stored factor must pass. With no factors stored, the stage counts as passed.
			Dictionary<int, IBeatKeyFactor>.Enumerator iter = m_listFactor.GetEnumerator();
			while (iter.MoveNext())
			{
				if (false == iter.Current.Value.Pass())
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// 获得过关条件（显示用）
        /// </summary>
        /// <returns></returns>
		public string GetFactorString()
		{
			string str = string.Empty;
			string desc = CTextHelp.GetInstance().GetText("BKR_SONG_NAME");

			// The combo factor's text comes first. Every other factor follows, each preceded by a
			// newline. If there is no combo factor, the result begins with a newline.
			if (m_listFactor.ContainsKey((int)eBeatKeyResultType.BeatKeyCombo))
			{
				str = m_listFactor[(int)eBeatKeyResultType.BeatKeyCombo].GetFactorString();
			}
			Dictionary<int, IBeatKeyFactor>.Enumerator iter = m_listFactor.GetEnumerator();
			while (iter.MoveNext())
			{
				if( (int)eBeatKeyResultType.BeatKeyCombo != iter.Current.Key  )
				{
					str += "\n";

					str += iter.Current.Value.GetFactorString();
				}
			}
			return str;
		}

		/// <summary>
		/// Star index 1 to 3 maps to win factor slot index-1. Example: total max score 10000 with
		/// rate 80 gives floor(10000*0.01*80) = 8000. Any other index, or a missing beat key
		/// manager, gives 0.
		/// </summary>
		public int GetStarPoint(int index)
		{
			if (null == IHelp.GetBeatKeyManager())
				return 0;

			if (index <= 3 && index >= 1)
			{
				int totalMaxScore = IHelp.GetBeatKeyManager().GetTotalMaxScore();

				return Mathf.FloorToInt(totalMaxScore * 0.01f * m_listWinFactor[index - 1]._fFactorScoreRate);
			}
			return 0;
		}

		public int GetPassStarCount()
		{
			if (null == IHelp.GetBeatKeyManager())
				return 0;

			// The player's score is the main role's total beat-key result from the dance mode
			// manager.
			BeatKeyResult selfBeatKeyResult = CDanceModeManager.GetDanceModeIns().GetMyTotalBeatKeyResult();
			int playerScore = selfBeatKeyResult.m_Score;

			int totalMaxScore = IHelp.GetBeatKeyManager().GetTotalMaxScore();

			// The checks run from the highest level down, so the first threshold met decides the
			// count. Example: total 10000 with rates 60, 80, 100 for levels 1 to 3; a score of
			// 8500 fails 10000, meets 8000, and returns 2.
			if ( Mathf.FloorToInt(totalMaxScore * 0.01f * m_listWinFactor[(int)ENUM_WIN_FACTOR_LEVEL.ENUM_WIN_FACTOR_LEVEL3]._fFactorScoreRate) <= playerScore )
			{
				return 3;
			}
			else if ( Mathf.FloorToInt(totalMaxScore * 0.01f * m_listWinFactor[(int)ENUM_WIN_FACTOR_LEVEL.ENUM_WIN_FACTOR_LEVEL2]._fFactorScoreRate) <= playerScore )
			{
				return 2;
			}
			else if ( Mathf.FloorToInt(totalMaxScore * 0.01f * m_listWinFactor[(int)ENUM_WIN_FACTOR_LEVEL.ENUM_WIN_FACTOR_LEVEL1]._fFactorScoreRate) <= playerScore )
			{
				return 1;
			}
			return 0;
		}
		
		/// <summary>
		/// 从XmlElement中加载
		/// </summary>
		/// <returns>false:失败 true:成功</returns>
		private bool LoadFromXml()
		{
			int mainLevel = 0;
			int subLevel = 0;
			// The stage ID is split into a main level and a sub level by CPveManager. A negative
			// result for either stops the load before any field is set.
			mainLevel = CPveManager.StageIDToLevel(m_stageID, ref subLevel );
			if (0 > mainLevel || 0 > subLevel)
			{
				return false;
			}

			try
			{
				XmlDocument xmlDocument = GetPVEConfig( mainLevel , subLevel );
				// The stage settings are attributes on the document's first child element, and
				// each child node of that element describes one NPC.
				XmlElement element = xmlDocument != null ? xmlDocument.FirstChild as XmlElement : null;
				XmlNodeList xmlElement = element != null ? element.ChildNodes : null;
				if (xmlElement == null)
				{
					return false;
				}

				m_nSceneID = CMiscHelp.GetXmlElemInt( element , "SceneID" , 0 );
				m_nMusicID = CMiscHelp.GetXmlElemInt( element , "MusicID" , 0 );
                m_nMusicLevel = CMiscHelp.GetXmlElemInt(element, "MusicLevel", 1);
                // True only when the attribute is present and its value is 1; any other value, or
                // no attribute, gives false.
                m_IsBossLevel = (element.HasAttribute("IsBossLevel") ? 1 == CMiscHelp.GetXmlElemInt(element, "IsBossLevel", 0) ? true : false : false);
                // Without the attribute, the key mode falls back to KEY_MODE_PAOPAO, and the play
                // mode below falls back to PLAY_MODE_NORMAL.
                m_KeyMode = element.HasAttribute("KeyMode") ? (ENUM_KEY_MODE)CMiscHelp.GetXmlElemInt(element, "KeyMode", 0) : ENUM_KEY_MODE.KEY_MODE_PAOPAO;
                m_PlayMode = element.HasAttribute("PlayMode") ? (ENUM_PLAY_MODE)CMiscHelp.GetXmlElemInt(element, "PlayMode", 0) : ENUM_PLAY_MODE.PLAY_MODE_NORMAL;

				// Cleared first so that a reload keeps no factors from a previous load.
				m_listFactor.Clear();

				//目前有四种属性
				if (element.HasAttribute("FactorBeatKeyResult"))
				{
					// The presence of each attribute decides which factor class is created. Each
					// factor reads its own values from the same element.
					CFactorBeatKeyResult factor = new CFactorBeatKeyResult();
					factor.DeserialFromXml(element);
					SetFactor(factor);
				}
				if( element.HasAttribute("FactorWinCount"))
				{
					CFactorBeatKeyWinPoint factor = new CFactorBeatKeyWinPoint();
					factor.DeserialFromXml(element);
					SetFactor(factor);
				}
				if( element.HasAttribute("FactorScore"))
				{
					CFactorBeatKeyScore factor = new CFactorBeatKeyScore();
					factor.DeserialFromXml(element);
					SetFactor(factor);
				}
				if( element.HasAttribute("FactorCombo"))
				{
					CFactorBeatKeyCombo factor = new CFactorBeatKeyCombo();
					factor.DeserialFromXml(element);
					SetFactor(factor);
				}

				//过关条件，分数百分比
				float scoreRate = 80;
				for (int i = 0; i < (int)ENUM_WIN_FACTOR_LEVEL.ENUM_WIN_FACTOR_MAX; ++i)
				{
					// Reads ScoreRate0, ScoreRate1 and so on; a missing attribute defaults to 80
					// percent.
					scoreRate = CMiscHelp.GetXmlElemFloat( element , "ScoreRate"+i.ToString() , 80 );
					SetWinFactor( scoreRate , i );
				}

				// Clearing before SetNpcCount means every NPC is a fresh instance, with one NPC
				// per child node.
				m_listNpc.Clear();
				SetNpcCount( xmlElement.Count );

				for (int i = 0; i < xmlElement.Count; ++i)
				{
					// Each child node must be an element. Any other node type makes the cast
					// throw; the catch below then returns false, leaving the NPCs created so far
					// in place.
					XmlElement NPCNode = (XmlElement)xmlElement.Item( i );
					GetNpc(i).DeserialFromXml( NPCNode );
				}

				return true;
			}
			catch 
			{
				return false;
			}
		}

		/// <summary>
		/// 从XmlElement中加载
		/// </summary>
		/// <returns>false:失败 true:成功</returns>
		/// <param name='root'>
		/// XmlElement:
		///    <FactorInfo FactorBeatKeyResult="FactorWinCount" FactorWinCount="ScoreRate0" ScoreRate0="80"  ScoreRate1="100" ScoreRate2="90"  ScoreRate3="80">
		/// </param>
		private bool LoadFromXml( XmlElement root )
		{
			// Reads the same attributes and NPC children as the resource-file version, but takes
			// the stage ID from the element's StageID attribute instead of using a preset ID.
			if (null == root)
			{
				return false;
			}
			try
			{		
				XmlNodeList xmlElement = root != null ? root.ChildNodes : null;
				if (xmlElement == null)
				{
					return false;
				}

				// The stage ID is read first; the XML constructor hands it back to its caller even
				// when a later step throws.
				m_stageID = CMiscHelp.GetXmlElemInt( root , "StageID" , 0 );

				m_nSceneID = CMiscHelp.GetXmlElemInt( root , "SceneID" , 0 );
				m_nMusicID = CMiscHelp.GetXmlElemInt( root , "MusicID" , 0 );
                m_nMusicLevel = CMiscHelp.GetXmlElemInt(root, "MusicLevel", 1);
                m_IsBossLevel = (root.HasAttribute("IsBossLevel") ? 1 == CMiscHelp.GetXmlElemInt(root, "IsBossLevel", 0) ? true : false : false);
                m_KeyMode = root.HasAttribute("KeyMode") ? (ENUM_KEY_MODE)CMiscHelp.GetXmlElemInt(root, "KeyMode", 0) : ENUM_KEY_MODE.KEY_MODE_PAOPAO;
                m_PlayMode = root.HasAttribute("PlayMode") ? (ENUM_PLAY_MODE)CMiscHelp.GetXmlElemInt(root, "PlayMode", 0) : ENUM_PLAY_MODE.PLAY_MODE_NORMAL;
				
				// Cleared so that only factors named by this element remain.
				m_listFactor.Clear();

				//目前有四种属性
				if (root.HasAttribute("FactorBeatKeyResult"))
				{
					CFactorBeatKeyResult factor = new CFactorBeatKeyResult();
					factor.DeserialFromXml(root);
					SetFactor(factor);
				}
				if( root.HasAttribute("FactorWinCount"))
				{
					CFactorBeatKeyWinPoint factor = new CFactorBeatKeyWinPoint();
					factor.DeserialFromXml(root);
					SetFactor(factor);
				}
				if( root.HasAttribute("FactorScore"))
				{
					CFactorBeatKeyScore factor = new CFactorBeatKeyScore();
					factor.DeserialFromXml(root);
					SetFactor(factor);
				}
				if( root.HasAttribute("FactorCombo"))
				{
					CFactorBeatKeyCombo factor = new CFactorBeatKeyCombo();
					factor.DeserialFromXml(root);
					SetFactor(factor);
				}
				
				//过关条件，分数百分比
				float scoreRate = 80;
				for (int i = 0; i < (int)ENUM_WIN_FACTOR_LEVEL.ENUM_WIN_FACTOR_MAX; ++i)
				{
					scoreRate = CMiscHelp.GetXmlElemFloat( root , "ScoreRate"+i.ToString() , 80 );
					SetWinFactor( scoreRate , i );
				}
				
				// Same rebuild as the file-based load: one fresh NPC per child node, each filled
				// from its node.
				m_listNpc.Clear();
				SetNpcCount( xmlElement.Count );
				
				for (int i = 0; i < xmlElement.Count; ++i)
				{
					XmlElement NPCNode = (XmlElement)xmlElement.Item( i );
					GetNpc(i).DeserialFromXml( NPCNode );
				}
				
				return true;
			}
			catch
			{
				return false;
			}
		}

		private XmlDocument GetPVEConfig( int mainLevel, int subLevel )
		{
			XmlDocument doc = null; 
			// The resource path is built from both levels; for example, main level 2 and sub level
			// 5 give "PVE/2_5".
			string URL = "PVE/" + mainLevel.ToString() + "_" + subLevel.ToString();
			TextAsset text = (TextAsset)IResourceManager.GetInstance().CreateResource(URL, false);
			if (null != text)
			{
				try
				{
					// Unparseable text yields null rather than an exception, and the callers treat
					// null as a failed load.
					doc = new XmlDocument();
					doc.LoadXml(text.text);
				}
				catch
				{
					doc = null ;
				}
			}
			//释放
			IResourceManager.GetInstance().ClearCache( URL );

			// The cache entry for the path is cleared whether or not parsing succeeded. Only the
			// parsed document is returned.
			return doc ;
		}
		
		/// <summary>
		/// Not reachable from outside the class; instances are created through the stage-ID or
		/// XML-element constructors.
		/// </summary>
		private CPveStage()
		{}
	}
}
