using UnityEngine;

namespace ZaldaDor.Framework.Ini
{
	/// <summary>
	/// This class represens each node in ini configuration file
	/// </summary>
	public class CIniItem 
	{
		/// <summary>
		/// 哈希值
		/// </summary>
		public int nHash;
		/// <summary>
		/// The key and value text of one ini entry, stored as plain strings.
		/// </summary>
		public string strKey;
		public string strValue;
	}
}
