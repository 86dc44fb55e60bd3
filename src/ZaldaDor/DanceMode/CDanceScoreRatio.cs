/*
 * Loads per-key-mode score ratio tables from XML text through ITextBase and answers ratio queries
 * by combo count and fashion star count. The constructor queues the load. Until OnLoad adds a
 * table for a key mode, every query for that mode returns the default of 10. Each table is kept in
 * descending RatioValue order, so List.Find returns the highest ratio whose combo threshold is met
 * or whose star range contains the count. The current ratio is clamped between 10 and the maximum
 * that GetMaxScoreRatio allows.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode
{
	/// <summary>
	/// 舞力倍数管理器类，用于加载舞力倍数配置并激活舞力倍数
	/// </summary>
	public class CDanceScoreRatio : ITextBase
	{
	#region Embeded types
		/// <summary>
		/// One table row holds a ratio, an inclusive fashion star range and a combo threshold. The
		/// defaults match any star count and any combo count of at least -1.
		/// </summary>
		internal class ScoreRatioUnit
		{
			public int RatioValue;
			public int MinFashionStar = int.MinValue;
			public int MaxFashionStar = int.MaxValue;
			public int ComboCount = -1;

			public ScoreRatioUnit()
			{
				RatioValue = 0;
				MinFashionStar = int.MinValue;
				MaxFashionStar = int.MaxValue;
				ComboCount = -1;
			}
		} // end of class ScoreRatioUnit
	#endregion

	#region Variables
		/// <summary>
		/// 默认舞力倍数值
		/// </summary>
		private static int s_DefaultRatio = 10;

		/// <summary>
		/// 自我引用的实例
		/// </summary>
		private static CDanceScoreRatio s_Instance = null;

		/// <summary>
		/// 舞力倍数库
		/// </summary>
		private Dictionary<ENUM_KEY_MODE/* key mode */, List<ScoreRatioUnit>> m_ScoreRatioLib = null;
	#endregion

	#region Singleton interface
		/// <summary>
		/// 获取实例
		/// </summary>
		public static CDanceScoreRatio GetInstance()
		{
			if (null == s_Instance)
				s_Instance = new CDanceScoreRatio();
			return s_Instance;
		}
	#endregion

	#region Public methods
		/// <summary>
		/// 获取指定连击数对应的舞力倍数值
		/// </summary>
		/// <param name="comboCount">当前的连击数</param>
		/// <returns>如果可以获取到对应的值，返回对应的值。否则返回默认的舞力倍数。</returns>
		public int GetSelfScoreRatio(int comboCount)
		{
			// The star count comes from the main role's "Fashion" net property, with 0 as the
			// fallback argument.
			return GetCurScoreRatio(comboCount, IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0)/* current fashion star count */);
		} // end of GetSelfScoreRatio

		/// <summary>
		/// 获取指定时尚星级下的释放的舞力倍数
		/// </summary>
		/// <param name="comboCount">当前的连击数</param>
		/// <param name="fashionStarCount">当前时尚星级</param>
		/// <returns>返回当前时尚星级下的释放的舞力倍数。</returns>
		public int GetCurScoreRatio(int comboCount, int fashionStarCount)
		{
			// The key mode is read from CDanceModeManager.KeyMode at the time of the call.
			return GetCurScoreRatio(CDanceModeManager.KeyMode, comboCount, fashionStarCount);
		} // end of GetCurScoreRatio

		/// <summary>
		/// 获取指定类型的舞力倍数
		/// </summary>
		/// <param name="keyMode">标记类型</param>
		/// <param name="comboCount">当前的连击数</param>
		/// <param name="fashionStarCount">当前时尚星级</param>
		/// <returns>如果可以找到对应的舞力倍数， 返回对应的舞力倍数。 否则返回默认的舞力倍数。</returns>
		public int GetCurScoreRatio(ENUM_KEY_MODE keyMode, int comboCount, int fashionStarCount)
		{
			List<ScoreRatioUnit> destList = _GetDestScoreRatioLib(keyMode);
			// A missing or empty table returns 10 directly, with no clamping.
			if (null == destList || 0 == destList.Count) return s_DefaultRatio;
			// Rows are in descending ratio order, so the first row whose combo threshold is met
			// wins. Example: rows (ratio 30, combo 50), (20, 20), (15, 0) and combo 25 skip 30 and
			// pick 20.
			ScoreRatioUnit destRatioUnit = destList.Find((ScoreRatioUnit curUnit) => { return (comboCount >= curUnit.ComboCount); });
			int nRatioValue = ( null == destRatioUnit ) ? s_DefaultRatio : destRatioUnit.RatioValue;
			if (CQualifyingManager.GetInstance().IsQualifyingGame)
			{
				// In a qualifying game the cap uses the top row's MinFashionStar instead of the
				// player's stars. This makes the cap the ratio of the first row covering that
				// value, which is row 0 itself when its range contains its own minimum.
				return UnityEngine.Mathf.Clamp(nRatioValue, s_DefaultRatio, GetMaxScoreRatio(keyMode, destList[0].MinFashionStar));
			}
			else
			{
				// Values below 10 are raised to 10, and values above the star cap are lowered.
				// Example: combo gives 20 and stars 3 fall in a row with ratio 15, so the result
				// is 15.
				nRatioValue = UnityEngine.Mathf.Clamp(nRatioValue, s_DefaultRatio, GetMaxScoreRatio(keyMode, fashionStarCount));
				return nRatioValue;
			}
		} // end of GetCurScoreRatio

		/// <summary>
		/// 获取指定时尚星级对应的最大的舞力倍数值
		/// </summary>
		/// <param name="keyMode">模式类型</param>
		/// <param name="fashionStarCount">当前时尚星级</param>
		/// <returns>如果可以获取到对应的值，返回对应的值。否则返回默认的舞力倍数。</returns>
		public int GetMaxScoreRatio(ENUM_KEY_MODE keyMode, int fashionStarCount)
		{
			List<ScoreRatioUnit> destList = _GetDestScoreRatioLib(keyMode);
			// Unlike GetCurScoreRatio, an empty table is not special-cased: Find returns null and
			// the default follows.
			if (null == destList) return s_DefaultRatio;
			// The range is inclusive at both ends. Because of the descending order, overlapping
			// ranges resolve to the higher ratio.
			ScoreRatioUnit destRatioUnit = destList.Find((ScoreRatioUnit curUnit) => { return (fashionStarCount >= curUnit.MinFashionStar) && (fashionStarCount <= curUnit.MaxFashionStar); });
			if (null != destRatioUnit)
			{
				return destRatioUnit.RatioValue;
			}
			return s_DefaultRatio;
		} // end of GetMaxScoreRatio
	#endregion

	#region ITextBase Implement
		/// <summary>
		/// Empties the tables but keeps the dictionary, so a later OnLoad can refill it.
		/// </summary>
		public override void Clear()
		{
			if (null != m_ScoreRatioLib)
			{
				m_ScoreRatioLib.Clear();
			}
		} // end of Clear
	#endregion

	#region Property
	#endregion

	#region Operation
		protected override bool OnLoad(string loadedObj, int UnUsed)
		{
			try
			{
				// Empty text returns false and leaves the existing tables untouched.
				if (string.IsNullOrEmpty(loadedObj)) return false;
				XmlNodeList lstXmlNode = null;
				XmlDocument xmlDoc = new XmlDocument();
				if (null != xmlDoc)
				{
					XmlElement rootElem = null;
					xmlDoc.LoadXml(loadedObj);
					// The root must be the document's first child. If an XML declaration or
					// comment comes first, the cast gives null and the load returns false.
					rootElem = xmlDoc.FirstChild as XmlElement;
					lstXmlNode = (null != rootElem) ? rootElem.ChildNodes : null;
				}
				if (null == lstXmlNode) return false;
				for (int i = 0, j = lstXmlNode.Count; i < j; ++i)
				{
					XmlNodeList lstScoreRatio = lstXmlNode.Item(i).ChildNodes;
					// A section without a "value" attribute is treated as KEY_MODE_PAOPAO.
					ENUM_KEY_MODE keymode = (ENUM_KEY_MODE)CMiscHelp.GetXmlElemInt(lstXmlNode.Item(i) as XmlElement, "value", (int)ENUM_KEY_MODE.KEY_MODE_PAOPAO);
					// Sections that map to KEY_MODE_MAX are skipped.
					if (ENUM_KEY_MODE.KEY_MODE_MAX == keymode)
						continue;
					var list = new List<ScoreRatioUnit>();
					for (int m = 0, n = lstScoreRatio.Count; m < n; ++m)
					{
						XmlElement eachElem = lstScoreRatio.Item(m) as XmlElement;
						string fashionStart = CMiscHelp.GetXmlElemString(eachElem, "fashionStart");
						if (string.IsNullOrEmpty(fashionStart)) continue;
						int nSeperatePos = fashionStart.IndexOf(',');
						// fashionStart needs a comma after at least one character, so "2,5" gives
						// the range 2 to 5 while ",5" skips the row. A non-numeric part falls back
						// to 0 for the minimum or int.MaxValue for the maximum.
						if (nSeperatePos <= 0) continue;
						string strMinStar = fashionStart.Substring(0, nSeperatePos);
						string strMaxStar = fashionStart.Substring(nSeperatePos + 1);
						var ratio = new ScoreRatioUnit();
						ratio.RatioValue = CMiscHelp.GetXmlElemInt(eachElem, "ratio");
						ratio.MinFashionStar = CMiscHelp.IsNumberic(strMinStar) ? Convert.ToInt32(strMinStar) : 0;
						ratio.MaxFashionStar = CMiscHelp.IsNumberic(strMaxStar) ? Convert.ToInt32(strMaxStar) : int.MaxValue;
						ratio.ComboCount = CMiscHelp.GetXmlElemInt(eachElem, "combo");
						list.Add(ratio);
					}
					// An ascending sort followed by Reverse gives descending RatioValue order,
					// which both lookups rely on. List.Sort is unstable, so rows with equal ratios
					// have no guaranteed order.
					list.Sort(_SortFunctor);//排序
					list.Reverse();
					// Dictionary.Add throws on a repeated key mode. The catch below then ends the
					// load, keeping the sections already added.
					m_ScoreRatioLib.Add(keymode, list);
				}
			}
			catch (System.Exception e)
			{
				// Parse errors and duplicate keys are only logged, and the method still returns
				// true.
				IHelp.GetLogManager().LogFile(e.ToString());
			}
			return true;
		} // end of OnLoad

		/// <summary>
		/// 排序仿函数
		/// </summary>
		/// <param name="lth">左手边操作数</param>
		/// <param name="rth">右手边操作数</param>
		/// <returns>返回排序算法中需要排序依据</returns>
		private int _SortFunctor(ScoreRatioUnit lth, ScoreRatioUnit rth)
		{
			return lth.RatioValue.CompareTo(rth.RatioValue);
		} // end of _SortFunctor
	#endregion

	#region Internal Helper
		/// <summary>
		/// 获取指定的模式的舞力倍数库
		/// </summary>
		/// <param name="keyMode">模式类型</param>
		/// <returns>如果可以找到对应的库， 返回对应的库，否则范围空</returns>
		private List<ScoreRatioUnit> _GetDestScoreRatioLib(ENUM_KEY_MODE keyMode)
		{
			List<ScoreRatioUnit> destList = null;
			// TryGetValue leaves destList null for a key mode with no table.
			m_ScoreRatioLib.TryGetValue(keyMode, out destList);
			return destList;
		} // end of _GetDestScoreRatioLib
	#endregion

	#region Constructors
		/// <summary>
		/// 构造函数
		/// </summary>
		private CDanceScoreRatio()
		{
			m_ScoreRatioLib = new Dictionary<ENUM_KEY_MODE, List<ScoreRatioUnit>>();
			// Queues "text/danceScoreRatio"; the tables stay empty until OnLoad runs with that
			// text.
			PushTask("text/danceScoreRatio", 0);
		} // end of CDanceScoreRatio
	#endregion
	} // end of class CDanceScoreRatio
} // end of namespace ZaldaDor.DanceMode
