using System;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.XML;

namespace ZaldaDor.Framework.Misc {
	

	/// <summary>
	/// Description of CMiscHelp.
	/// </summary>
	public static class CMiscHelp
	{

		/// <summary>
		/// Starts true and is cleared by the first OnInitGameRun call, so the property recording
		/// there happens once per process.
		/// </summary>
		private static bool s_firstInit = true;

        /// <summary>
        /// Returns the longest play time in seconds over the emitting particle systems under the
        /// transform (root included). It returns -1 when any of them loops, and 0 for a null
        /// transform or when nothing emits. GetComponentsInChildren without includeInactive skips
        /// inactive objects, so hidden systems do not count.
        /// </summary>
        public static float ParticleSystemLength(Transform transform)
        {
            if (null == transform)
                return 0;
            float result = 0;
            ParticleSystem[] currParticles = transform.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particleSys in currParticles )
            {
                // Systems with emission turned off add nothing, even if they loop.
                if (!particleSys.enableEmission)
                    continue;
                // One looping emitter makes the total length unbounded, so the method returns -1
                // at once without checking the remaining systems.
                if ( particleSys.loop)
                {
                    return -1;
                }

                float currLength = 0;
                // With a zero rate nothing is emitted over the duration, so only the delay plus
                // one particle lifetime counts. Example: delay 0.5, lifetime 1 gives 1.5 whatever
                // the duration is.
                if( particleSys.emissionRate <= 0 )
                {
                    currLength = particleSys.startDelay + particleSys.startLifetime;
                }else
                {
                    // Emission lasts for the duration, but the last particles can outlive it.
                    // Example: delay 0.5, duration 2, lifetime 1 gives 0.5 + max(2, 1) = 2.5.
                    currLength = particleSys.startDelay + Mathf.Max(particleSys.duration, particleSys.startLifetime);
                }
                if( currLength > result )
                    result = currLength;
            }
            return result;
        }

        public static void LogCallStack(string ownerKey)
        {
        }
        
		/// <summary>
		/// 判断字符串是否以另外一个 指定的字符串开始
		/// </summary>
		/// <param name="wholeWords"></param>
		/// <param name="subWords"></param>
		/// <returns></returns>
		public static bool StartsWith(string wholeWords, string subWords)
		{
			// A null or empty string on either side gives false, so no string is treated as
			// starting with an empty prefix.
			if (string.IsNullOrEmpty(wholeWords) || string.IsNullOrEmpty(subWords))
				return false;
			
			// The length check comes first so the substring compare never reads past wholeWords.
			// string.Compare with these arguments is culture-sensitive, not ordinal.
			if (subWords.Length <= wholeWords.Length&& string.Compare(subWords, 0, wholeWords, 0, subWords.Length) == 0)
				return true;
			return false;
		}

		/// <summary>
		/// 获取字符串DJBHash
		/// </summary>
		/// <param name="strVal"></param>
		/// <returns></returns>
		public static int GetHash(string strVal)
		{
			// Null or empty input hashes to 0, the same value the byte overload returns for an
			// empty array.
			if( string.IsNullOrEmpty(strVal) )
				return 0;

			// Encoding.ASCII replaces every non-ASCII character with '?', so two strings that
			// differ only in such characters get the same hash.
			byte[] bytArr = Encoding.ASCII.GetBytes(strVal);
			int nResult = GetHash(bytArr);
			bytArr = null;
			return nResult;
		}
		
		/// <summary>
		/// 获取字符串DJBHash
		/// </summary>
		/// <param name="bytesVal"></param>
		/// <returns></returns>
		public static int GetHash(byte[] bytesVal)
		{
			// A null or empty array gives 0.
			if( null == bytesVal || 0 == bytesVal.Length)
				return 0;
			
			// djb2 hash
			int hash = 0;
			// Each step computes hash * 33 + byte, starting from 0. The shift and add wrap
			// silently in the default unchecked context, so long inputs give negative or wrapped
			// values instead of throwing.
			for( int i = 0; i < bytesVal.Length; i++ )
			{
				// Example: bytes for "ab" are 97 and 98. The first step gives 97, and the second
				// gives 97 * 33 + 98 = 3299.
				hash = (hash << 5) + hash + bytesVal[i];
			}
			return hash;
		}

		
		#region Encryption
		/// <summary>
		/// 计算 MD5 值
		/// </summary>
		/// <param name="data"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public static string GetMD5(byte[] data, int offset, int count)
		{
			// A null or empty array gives an empty string without hashing. The offset and count
			// are used as given and are not checked against the array here.
			if( null == data || data.Length == 0)
				return string.Empty;
			
			string md5 = string.Empty;
			try{
				MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
				// An offset or count outside the array makes ComputeHash throw; the catch below
				// turns that into an empty string.
				byte[] md5ByteArr = md5CryptoServiceProvider.ComputeHash(data, offset, count);
				md5CryptoServiceProvider = null;
				md5 = GetHexString(md5ByteArr);
				md5ByteArr = null;
			}catch{
				md5 = string.Empty;
			}
			return md5;
		}
		
		
		/// <summary>
		/// 计算 MD5 值
		/// </summary>
		/// <param name="streamVal"></param>
		/// <returns></returns>
		public static string GetMD5(System.IO.Stream streamVal)
		{
			string md5 = string.Empty;
			// Any failure, including a null or unreadable stream, gives an empty string. On
			// success the result is 32 lowercase hex characters. The stream is read from its
			// current position and is not closed here.
			try{
				MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
				byte[] md5ByteArr = md5CryptoServiceProvider.ComputeHash(streamVal);
				md5CryptoServiceProvider = null;
				md5 = GetHexString(md5ByteArr);
				md5ByteArr = null;
			}catch{
				md5 = string.Empty;
			}
			return md5;
		}

		
		/// <summary>
		/// Opens the file, hashes its content through the stream overload, and returns an empty
		/// string if the file cannot be opened or read.
		/// </summary>
		public static string GetMD5_File(string filePath)
		{
			string md5Str = string.Empty;
			FileStream fileST = null;
			try{
				fileST = File.OpenRead(filePath);
				md5Str = CMiscHelp.GetMD5(fileST);
			}catch{
				md5Str = string.Empty;
			}finally{
				// The finally block closes the file whether hashing succeeded or threw, so the
				// file handle is released on every path.
				if( null != fileST )
				{
					fileST.Close();
					fileST = null;
				}
			}
			return md5Str;
		}

		/// <summary>
		/// 获取byte数组对应的16进制字符串
		/// </summary>
		/// <param name="strArray"></param>
		/// <returns></returns>
		public static string GetHexString(byte[] strArray)
		{
			// A null or empty array gives an empty string.
			if( null == strArray || 0 == strArray.Length)
				return string.Empty;
			
			StringBuilder sb = new StringBuilder();
			int nBytesLen = strArray.Length;
			for (int i = 0; i < nBytesLen; i++)
			{
				// "x2" writes each byte as two lowercase hex digits with a leading zero. Example:
				// bytes 10 and 255 give "0aff".
				sb.Append(strArray[i].ToString("x2"));
			}
			return sb.ToString();
		}
        #endregion

		#region XmlDocument
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetXmlElemString(XmlElement elemNode, string key )
		{
			return GetXmlElemString(elemNode, key, "");
		}
		
		// The first element the path selects, or null.
		public static XmlElement GetXmlNodeByXpath(this XmlDocument doc, string xpath)
		{
			// SelectSingleNode can match an attribute, text or other node type. The "as" cast
			// turns any non-element match into null, the same as no match.
			return doc.SelectSingleNode(xpath) as XmlElement;
		}

		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="defaultVal"></param>
		/// <returns></returns>
		public static string GetXmlElemString(this XmlElement elemNode, string key, string defaultVal )
		{
			// HasAttribute is checked because GetAttribute returns an empty string for a missing
			// attribute. A missing attribute yields defaultVal. An attribute that is present but
			// empty yields "", not the default.
			if( null == elemNode || string.IsNullOrEmpty(key) || false == elemNode.HasAttribute(key) )
				return defaultVal;
			
			return elemNode.GetAttribute(key);
		}
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="fDefault"></param>
		/// <returns></returns>
		public static float GetXmlElemFloat(XmlElement elemNode, string key, float fDefault )
		{
			if( null == elemNode || string.IsNullOrEmpty(key) || false == elemNode.HasAttribute(key) )
				return fDefault;
			
			// The text is parsed with the invariant culture through ToFloat, so "1.5" reads the
			// same on every device locale. Unparsable text falls back to fDefault.
			string strVal = elemNode.GetAttribute(key);
			float fResult = 0;
			
			if( ToFloat(strVal, ref fResult) )
				return fResult;
			
			return fDefault;
		}
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="nDefault"></param>
		/// <returns></returns>
		public static int GetXmlElemInt(XmlElement elemNode, string key, int nDefault = 0)
		{
			if( null == elemNode || string.IsNullOrEmpty(key) || false == elemNode.HasAttribute(key) )
				return nDefault;
			
			string strVal = elemNode.GetAttribute(key);
			int nResult = 0;
			
			// ToInt uses Convert.ToInt32 with the current culture. Text such as "12.5", or a
			// number beyond the int range, fails and returns nDefault.
			if( ToInt(strVal, ref nResult) )
				return nResult;
			
			return nDefault;
		}
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="lDefault"></param>
		/// <returns></returns>
		public static long GetXmlElemLong(XmlElement elemNode, string key, long lDefault )
		{
			if( null == elemNode || string.IsNullOrEmpty(key) || false == elemNode.HasAttribute(key) )
				return lDefault;
			
			string strVal = elemNode.GetAttribute(key);
			long lResult = 0;
			
			// Uses the same fallback pattern as the int getter, but with Convert.ToInt64, so
			// values up to the long range parse.
			if( ToLong(strVal, ref lResult) )
				return lResult;
			
			return lDefault;
		}
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="dDefault"></param>
		/// <returns></returns>
		public static double GetXmlElemDouble(XmlElement elemNode, string key, double dDefault )
		{
			if( null == elemNode || string.IsNullOrEmpty(key) || false == elemNode.HasAttribute(key) )
				return dDefault;
			
			string strVal = elemNode.GetAttribute(key);
			double dResult = 0.0;
			
			// Parsed with the invariant culture, like the float getter.
			if( ToDouble(strVal, ref dResult) )
				return dResult;
			
			return dDefault;
		}
		#endregion

		#region DMXmlNode
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="nDefault"></param>
        /// <returns></returns>
		public static int GetXmlElemInt(DMXmlNode elemNode, string key, int nDefault )
		{
			// For DMXmlNode these getters only guard null and empty keys. Parsing and the
			// missing-attribute fallback are handled by the node's own typed getters.
			if( null == elemNode || string.IsNullOrEmpty(key) )
				return nDefault;
			return elemNode.GetAttributeInt(key, nDefault);
		}
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="lDefault"></param>
		/// <returns></returns>
		public static long GetXmlElemLong(DMXmlNode elemNode, string key, long lDefault )
		{
			if( null == elemNode || string.IsNullOrEmpty(key) )
				return lDefault;
			
			return elemNode.GetAttributeLong(key, lDefault);
		}
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="fDefault"></param>
		/// <returns></returns>
        public static float GetXmlElemFloat(DMXmlNode elemNode, string key, float fDefault )
		{
			if( null == elemNode || string.IsNullOrEmpty(key) )
				return fDefault;
			
			return elemNode.GetAttributeFloat(key, fDefault);
		}

		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="dDefault"></param>
		/// <returns></returns>
        public static double GetXmlElemDouble(DMXmlNode elemNode, string key, double dDefault )
		{
			if( null == elemNode || string.IsNullOrEmpty(key))
				return dDefault;
			
			return elemNode.GetAttributeDouble(key, dDefault);
		}
		
        /// <summary>
        /// 获取元素内容
        /// </summary>
        /// <param name="elemNode"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetXmlElemString(DMXmlNode elemNode, string key )
        {
			return GetXmlElemString(elemNode, key, string.Empty);
		}
		
		/// <summary>
		/// 获取元素内容
		/// </summary>
		/// <param name="elemNode"></param>
		/// <param name="key"></param>
		/// <param name="defaultVal"></param>
		/// <returns></returns>
        public static string GetXmlElemString(DMXmlNode elemNode, string key, string defaultVal )
		{
			if( null == elemNode || string.IsNullOrEmpty(key) )
				return defaultVal;
			
            string attribute = elemNode.GetAttribute(key);
            // Unlike the XmlElement overload, an attribute that is present but empty also falls
            // back to defaultVal here.
            if (!string.IsNullOrEmpty(attribute))
            {
                return attribute;
            }
			
			return defaultVal;
		}
        #endregion


		/// <summary>
		/// 颜色换算
		/// </summary>
		/// <returns></returns>
		public static Color Color32ToColor(Color32 color32Val)
		{
			// Passes the four byte channels of the Color32 to the byte overload below.
			return CMiscHelp.Color32ToColor(color32Val.r, color32Val.g, color32Val.b, color32Val.a);
		}
		

		/// <summary>
        /// 颜色换算
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <param name="a"></param>
		/// <returns></returns>
		public static Color Color32ToColor(byte r, byte g, byte b, byte a)
		{
            // Each 0–255 channel is scaled linearly by this factor. Example: 128 becomes 0.50176,
            // and 255 becomes 0.9996 rather than exactly 1.
            float fConvert2Float = 0.00392f;
            return new Color(fConvert2Float * r, fConvert2Float * g, fConvert2Float * b, fConvert2Float * a);
		}
		
		
		/// <summary>
		/// 颜色换算
		/// </summary>
		/// <returns></returns>
		public static Color32 ColorToColor32(Color colorVal)
		{
            return CMiscHelp.ColorToColor32(colorVal.r, colorVal.g, colorVal.b, colorVal.a);
		}
		
        /// <summary>
        /// 颜色换算
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static Color32 ColorToColor32(float r, float g, float b, float a)
        {
            // Each float channel is multiplied by 255 and rounded. Example: 0.5 gives 127.5, which
            // rounds to 128. Inputs are not clamped, and the byte cast keeps only the low 8 bits,
            // so 1.2 gives 306 and then 50.
            return new Color32
            {
                r = (byte)Mathf.RoundToInt(r * 255),
                g = (byte)Mathf.RoundToInt(g * 255),
                b = (byte)Mathf.RoundToInt(b * 255),
                a = (byte)Mathf.RoundToInt(a * 255)
            };
		}
        
		/// <summary>
		/// 实例化资源
		/// </summary>
		/// <param name="resPath"></param>
		/// <returns></returns>
		public static UnityEngine.Object Instantiate(string resPath)
		{
			// Loads the resource by path, clones it, and prepares the clone as a UI page. A failed
			// load returns null without throwing.
			UnityEngine.Object resObject = IResourceManager.GetInstance().CreateResource(resPath, false);
			
			UnityEngine.Object newObj = (null != resObject) ? UnityEngine.Object.Instantiate(resObject) : null;
			GameObject gameObj = (null != newObj)? newObj as GameObject : null;
			if( null != gameObj )
			{
				// Scripts listed on the UIMonoInvoker are attached before BindPageVariable runs,
				// so their OnPageInit methods are found and called in the same pass.
				UIMonoInvoker monoInvoker = gameObj.GetComponent<UIMonoInvoker>();
				if( null != monoInvoker )
				{
					monoInvoker.InvokMonoScripts();
				}
				// Page text is applied by resource path, which is why only this overload does it;
				// the object overload has no path to look text up by.
				CUITextConfig.GetInstance().InitPageTextByPath(resPath, gameObj);
				BindPageVariable(gameObj.transform);
                // Activation comes last, after scripts, text and OnPageInit have run on the clone.
                gameObj.SetActive(true);
			}
			return newObj;
		}
		
		/// <summary>
		/// 实例化对象
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static UnityEngine.Object Instantiate(UnityEngine.Object obj)
		{
			// Same preparation as the path overload, except page text is not applied. A
			// non-GameObject object is cloned and returned without any setup.
			UnityEngine.Object newObj = (null != obj) ? UnityEngine.Object.Instantiate(obj) : null;
			GameObject gameObj = (null != newObj)? newObj as GameObject : null;
			if( null != gameObj )
			{
				UIMonoInvoker monoInvoker = gameObj.GetComponent<UIMonoInvoker>();
				if( null != monoInvoker )
				{
					monoInvoker.InvokMonoScripts();
				}
				BindPageVariable(gameObj.transform);
                gameObj.SetActive(true);
			}
			return newObj;
		}
		
		/// <summary>
		/// 创建对象脚本
		/// </summary>
		/// <param name="trsf"></param>
		/// <param name="scripName"></param>
		/// <returns></returns>
		public static MonoBehaviour InvokMonoScript(Transform trsf, string scripName)
		{
			if( null == trsf||string.IsNullOrEmpty(scripName))
				return null;
			try{
				// Type.GetType finds a type by plain name only in the calling assembly or
				// mscorlib. Types elsewhere need an assembly-qualified name, otherwise null is
				// returned.
				Type scripType = Type.GetType(scripName);
                if (scripType != null)
                {
                	Component scriptIns = trsf.gameObject.AddComponent(scripType);
                	return (null != scriptIns)? scriptIns as MonoBehaviour : null;
                }
                return null;
			}catch(Exception e){
				// Errors from lookup or AddComponent go to both the Unity console and the game log
				// file. The method then returns null.
				UnityEngine.Debug.LogError(e.Message);
                ZaldaDor.IHelp.GetLogManager().LogFile(e.Message);
			}
			return null;
		}
		
		/// <summary>
		/// 绑定界面上的成员变量
		/// </summary>
		/// <param name="destObj"></param>
		public static void BindPageVariable(Transform destObj)
		{
			if( null == destObj)
				return;
			
			// Children are handled before the node's own scripts, so OnPageInit runs bottom-up:
			// the deepest scripts first and the root last.
			int nChildCount = destObj.childCount;
			int i = 0;
			for( i = 0; i < nChildCount; i ++ )
			{
				BindPageVariable( destObj.GetChild(i) );
			}

			MonoBehaviour[] monos = destObj.GetComponents<MonoBehaviour>();
			if( null != monos)
			{
				for( i = 0; i < monos.Length; i ++)
				{
					try{
						MonoBehaviour mono = monos[i];
						Type monoType = mono.GetType();
						if( null != monoType )
						{
							// GetMethod with only a name finds a public method, instance or
							// static. Errors such as a missing argument list or an ambiguous
							// overload throw, and the catch skips that component without stopping
							// the others.
							MethodInfo method = monoType.GetMethod("OnPageInit");
							if( null != method )
							{
								method.Invoke(mono, null);
							}
						}
					}catch{continue;}
				}
			}
		}

		/// <summary>
		/// 获取角色的名字颜色 
		/// </summary>
		/// <param name="role"></param>
		public static Color GetRoleNameColor(ZaldaDor.Framework.Scene.ISceneRole role)
		{
			if (null == role)
				return Color.white;

			// The membership level comes from the role's network property "mbship_lv", with 0 when
			// it is absent. It is combined with the role's user id and sex to pick the color.
			return CMiscHelp.GetRoleNameColor(role.GetNetProperty().GetInt("mbship_lv", 0), role.GetUserId(), role.GetSex());
		}
		
		
		/// <summary>
        /// 获取角色的名字颜色 
		/// </summary>
		/// <param name="memberLevel"></param>
        /// <param name="userID"></param>
        /// <param name="sex"></param>
        public static Color GetRoleNameColor(int memberLevel, long userID, int sex)
        {
            // The role counts as the main role when its user id equals the main role's id.
            // GetMainRole is called on every use.
            return GetRoleNameColor(memberLevel, userID == ZaldaDor.IHelp.GetMainRole().GetUserId(), sex);
		}


        /// <summary>
        ///通过member等级和是否是主角获取角色的RoleName颜色
        /// </summary>
        /// <param name="memberLevel"></param>
        /// <param name="isMainRole"></param>
        /// <returns></returns>
        public static Color GetRoleNameColor(int memberLevel, bool isMainRole, int sex)
        {
            // A level of 0 or less skips the lookup entirely.
            if (memberLevel > 0)
            {
                // The color map key is "member" followed by the level. Example: level 2 looks up
                // "member2". An empty result falls through to the main, female and male colors.
                string currColorVal = ColorMap.GetColorValue("member" + memberLevel);
                if (!string.IsNullOrEmpty(currColorVal))
                {
                    return NGUITools.ParseColor(currColorVal, 0);
                }
            }
            // Priority order is membership color, then main player, then sex. Any nonzero sex
            // counts as female.
            if (isMainRole)
            {
                return Common.COLOR_MAIN_PLAYER;
            }
            else if (sex != 0)
            {
                return Common.COLOR_FEMALE_PLAYER;
            }

            return Common.COLOR_MALE_PLAYER;
        }

		/// <summary>
		/// 处理玩家在线状态
		/// </summary>
        /// <param name="photoHost"></param>
        /// <param name="onlineState"></param>
        /// <param name="memberLevel">1-4 分别代表 银卡 金卡 蓝钻 红钻</param>
        /// <param name="userID"></param>
        /// <param name="sex"></param>
		/// <returns></returns>
		public static Color ProcessOnlineState( ZaldaDor.Logic.enumOnlineState onlineState, UITexture photoHost, int memberLevel, long userID, int sex )
		{
			return ProcessOnlineState(onlineState, photoHost, memberLevel, userID == ZaldaDor.IHelp.GetMainRole().GetUserId(), sex);
		}


		public static Color ProcessOnlineState( ZaldaDor.Logic.enumOnlineState onlineState, UITexture photoHost, int memberLevel, bool isMainRole, int sex )
		{
			// Any value other than the enum's zero value counts as online.
			bool bIfOnline = (default(ZaldaDor.Logic.enumOnlineState) != onlineState);
	
			// set player photo
			if( null != photoHost)
			{
				// Offline players get the black-and-white shader. If Shader.Find returns null, the
				// photo's material is left unchanged.
				string shaderName = bIfOnline ? "Unlit/Transparent Colored" : "Unlit/TransparentBlackAndWhite";
				Shader tranShader = Shader.Find(shaderName);
				if( null != tranShader )
				{
					// A new Material is created on every call and takes over the photo's current
					// main texture.
					Material itemIconMaterial = new Material(tranShader);
					itemIconMaterial.mainTexture = photoHost.mainTexture;
					photoHost.material = itemIconMaterial;
				}
			}
	
	
			// set player name
			if( bIfOnline )
			{
                // The name color for an online player uses the same rules as GetRoleNameColor.
                // Offline players are always gray.
                return GetRoleNameColor(memberLevel, isMainRole, sex);	// online
			}else
			{
				return Common.COLOR_GRAY;
			}
		}


		/// <summary>
		/// 获取玩家在线状态描述
		/// </summary>
		/// <param name="isOnline"></param>
		/// <param name="offlineTime"></param>
		public static string GetOnlineDesc( bool isOnline, int offlineTime )
		{
			string strInfo = "";
			
	
			// offlineTime is in hours, as the divisions by 24 below show. The branches are checked
			// from largest to smallest, so order matters.
			if( isOnline )
			{
				strInfo = CTextHelp.GetInstance().GetText("player_online_desc");
			}else if( offlineTime >= (30*24) ) 	// 显示月
			{
				strInfo = CTextHelp.GetInstance().GetText("player_offline_time_month");
			}else if( offlineTime >= 24 )		// 显示天
			{
				strInfo = CTextHelp.GetInstance().GetText("player_offline_time_day");
				// Example: 50 hours gives FloorToInt(50 / 24f) = 2, inserted into the day text.
				strInfo = string.Format(strInfo, Mathf.FloorToInt(offlineTime / 24f) );
			}else if(offlineTime <= 0)			// 小于1个小时
			{
				strInfo = CTextHelp.GetInstance().GetText("player_offline_within_hour");
			}else
			{
				strInfo = CTextHelp.GetInstance().GetText("player_offline_time_hour");
				strInfo = string.Format(strInfo, offlineTime);
			}
			
			return strInfo;
		}
			

		public static string ToCacheFormat(int val )
		{
			return CMiscHelp.ToCacheFormat((long)val);
		}
		
		/// <summary>
        /// 格式化元宝显示格式
		/// </summary>
		/// <param name="val"></param>
		public static string ToCacheFormat(long val )
		{
			// The base comes from config, with -1 when it is missing. A missing or non-positive
			// base disables the unit form entirely.
			int nBase = CMiscConfig.GetInstance().GetInt("CurrencyOrNumUnitSmall", -1);
            // The unit form is used only when the value is more than twice the base. Example: with
            // base 10000, 25000 becomes "2" plus the unit text, while 15000 stays "15,000".
            if (0 < nBase && nBase * 2 < val)
			{
				// Integer division drops the remainder, so 29999 with base 10000 shows as 2 units.
				long lUnit = val / nBase;
                return string.Format("{0:N0}{1}", lUnit, CMiscConfig.GetInstance().GetValue("CurrencyOrNumUnitSmallText", string.Empty));
			}else
			{
				return string.Format("{0:N0}", val);
			}
		}

        /// <summary>
        /// 全部数字化格式
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string ToCacheFormatFull(this long val)
        {
            // N0 adds group separators from the current culture and no decimals. Example: 1234567
            // becomes "1,234,567" under an English culture.
            return string.Format("{0:N0}", val);
        }

        public static string ToCacheFormatFull(this int val)
        {
            return ToCacheFormatFull((long)val);
        }



		/// <summary>
		/// 格式化字节数显示格式
		/// </summary>
		/// <param name="bytes"></param>
		public static string ToBytesFormat(int bytes )
		{
			// 小于1024
			if( 1024 > bytes)
			{
				// Each unit step uses integer division and truncates, so 1536 bytes shows "1KB"
				// and 1048575 shows "1023KB".
				return bytes.ToString() + "B";
			}
			
			// 小于1024*1024
			if( 1024 * 1024 > bytes)
			{
				int nVal = bytes/1024;
				return nVal.ToString() + "KB";
			}
			
			// 小于1024*1024*1024
			if( 1024 * 1024 * 1024 > bytes)
			{
				int nVal = bytes/(1024 * 1024);
				return nVal.ToString() + "MB";
			}
			
			// Only values of 1024³ and above reach this line. The largest int gives "1GB", and
			// negative values are caught by the first branch as bytes.
			int nVal2 = bytes/(1024 * 1024 * 1024);
			return nVal2.ToString() + "GB";

		}
		
		/// <summary>
		/// 格式化成以MB为单位
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public static string ToBytesFormatMB(int bytes)
		{
			// Always expressed in MB with three decimals. Example: 1572864 bytes gives "1.500MB".
			float fVal = (float)(bytes / (1024.0 * 1024));
			return string.Format("{0:F3}MB", fVal);
		}
		
		
		/// <summary>
		/// 时间格式化
		/// </summary>
		/// <param name="seconds"></param>
		public static string ToTimeFormat( int seconds )
		{
			// Zero or negative seconds give "00:00".
			if( 0 >= seconds )
				return "00:00";
			
			// Example: 3725 seconds gives 1 hour, 125 seconds left, 2 minutes and 5 seconds, so
			// "01:02:05".
			int hour = seconds / 3600;
			int remainSec = seconds - hour * 3600;
			int minute = remainSec / 60;
			int second = remainSec - minute * 60;

			// Under an hour the hour field is left out. Example: 125 seconds gives "02:05".
			if ( 0 >= hour )
			    return string.Format("{0:D2}:{1:D2}", minute, second);
            else
                return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
           

		}
		
		
		/// <summary>
		/// 格式化成两位小数表示
		/// </summary>
		/// <param name="strValue"></param>
		public static string ToMoneyFormat( string strValue )
		{
			if( string.IsNullOrEmpty(strValue))
				return "0";
			
			// 有小数点
			int nFindPos = strValue.IndexOf('.');
			if( nFindPos > 0)
				return System.Math.Round( Convert.ToDouble(strValue), 2).ToString();
			
			return strValue;
		}
		
		
		/// <summary>
		/// 获取动画物件播放的最大时长
		/// </summary>
		/// <param name="gameObj"></param>
		/// <returns></returns>
		public static float GetAnimMaxLength(Transform gameObj)
		{
			if( null == gameObj)
				return 0;
			
			// Takes the longest default-clip time over the Animation components under the object,
			// root included. Clip length is divided by playback speed. Example: a 2 s clip at
			// speed 2 counts as 1 s.
			float fResult = 0;
			Animation[] animArr = gameObj.GetComponentsInChildren<Animation>();
			for( int i = 0; i < animArr.Length; i ++ )
			{
				AnimationClip animClip = animArr[i].clip;
				if( null == animClip)
					continue;
				
				AnimationState animState = animArr[i][animClip.name];
                // When the clip has no state under its own name, the speed defaults to 1.
                float animSpeed = (null != animState) ? animState.speed : 1;
				fResult = Mathf.Max(fResult, animClip.length / animSpeed );
			}
			
			animArr = null;
			
			// A small margin is added only to a positive result, so a hierarchy with no clips
			// still returns exactly 0.
			return (fResult > 0) ? (fResult + 0.01f) : fResult;
		}
		
		
		public static void ResetAnim( GameObject gameObj )
		{
			if( null == gameObj)
				return;
			
			// Restarts every Animation under the object, including the root, from near the
			// beginning of each of its states.
			Animation[] animArr = gameObj.GetComponentsInChildren<Animation>();
			
			foreach( Animation animCpt in animArr)
			{
				foreach( AnimationState animState in animCpt)
				{
					// Each state's time is set to 0.01 s before Play starts the component's
					// default clip.
					animState.time = 0.01f;
				}
				animCpt.Play();
			}
		}


        public static void RemoveAnimClipAll(Animation anim)
        {
            if (null == anim)
                return;

            // Names are gathered first so that clips are not removed while the Animation's states
            // are being enumerated.
            List<string> listAnims = new List<string>();
            foreach (AnimationState animState in anim)
            {
                listAnims.Add(animState.name);
            }

            for (int i = 0; i < listAnims.Count; i++)
            {
                anim.RemoveClip(listAnims[i]);
            }
            listAnims = null;
            // Clearing the default clip and stopping after the removals leaves the component empty
            // and idle.
            anim.clip = null;
            anim.Stop();
        }
		
        /// <summary>
        /// 播放动画片段
        /// </summary>
        /// <param name="target"></param>
        /// <param name="animName"></param>
        /// <param name="defaultAnimPath"></param>
        public static void PlayAnimAsCross(GameObject target, string animName, string defaultAnimPath)
        {
            if (null == target)
                return;
            // An Animation component is added when the target has none, so the caller does not
            // need to prepare one.
            Animation anim = target.GetComponent<Animation>();
            if (null == anim)
            {
                anim = target.AddComponent<Animation>();
            }

            // The clip is looked up by animName. If it is missing, the clip at defaultAnimPath is
            // loaded and registered under animName, so later calls find it without loading again.
            AnimationClip animClip = anim.GetClip(animName);
            if (null == animClip)
            {
                animClip = IResourceManager.GetInstance().CreateResource(defaultAnimPath, false) as AnimationClip;
                if (null != animClip)
                    anim.AddClip(animClip, animName);
            }

            if (null != animClip)
            {
				// CrossFade runs only when a clip exists; a failed load leaves the current
				// animation playing.
				anim.CrossFade(animName);
			}
		}

        /// <summary>
        /// 播放动画片段
        /// </summary>
        /// <param name="target"></param>
        /// <param name="animClip"></param>
        public static bool PlayAnimOnce(GameObject target, AnimationClip animClip)
        {
            if (null == target || null == animClip)
                return false;
            Animation anim = target.GetComponent<Animation>();
            if (null == anim)
            {
                anim = target.AddComponent<Animation>();
                // playAutomatically is turned off only on a component added here; existing
                // components keep their setting.
                anim.playAutomatically = false;
            }

            // WrapMode.Once is set on the clip object passed in, so the change stays on that clip
            // for every other user of it.
            animClip.wrapMode = WrapMode.Once;
            anim.clip = animClip;
            // The clip is registered under its own name only when missing, so repeated calls do
            // not add duplicates.
            if (!anim.GetClip(animClip.name))
            {
                anim.AddClip(animClip, animClip.name);
            }
            anim.Play(animClip.name);

            return true;
        }

		/// <summary>
		/// 播放动画一次，结束后触发回调函数
		/// </summary>
		/// <param name="target"></param>
		/// <param name="animClip"></param>
		/// <param name="callBack"></param>
		/// <param name="userData"></param>
		public static bool PlayAnimOnceWithCallBack(GameObject target, AnimationClip animClip, OnEventCall callBack, int userData)
		{
			// When the target or clip is null, the callback still fires at once with (true, 0,
			// userData). Callers that wait on it, such as page closing, go on even though no
			// animation played.
			if (!CMiscHelp.PlayAnimOnce(target, animClip))
			{
				if (callBack != null)
				{
					callBack(true, 0, userData);
				}
				return false;
			}
			
			// The callback is scheduled for the clip length plus 0.01 s. Playback speed is not
			// taken into account, so a faster or slower state does not shift the callback.
			IHelp.GetEventManager().PushOnce(animClip.length + 0.01f, callBack, userData);
			return true;
		}
		
		/// <summary>
		/// 播放动画一次，结束后触发回调函数
		/// </summary>
		/// <param name="target"></param>
		/// <param name="animClip"></param>
		/// <param name="callBack"></param>
		public static bool PlayAnimOnceWithCallBack(GameObject target, AnimationClip animClip, OnEventCall callBack)
		{
			return PlayAnimOnceWithCallBack(target, animClip, callBack, 0);
		}
		
		#region Page Anim
		
        /// <summary>
        /// 播放页面淡入动画
        /// </summary>
        /// <param name="target"></param>
        public static bool PlayUIFadeInAnim(GameObject target)
        {
            // The fade-in clip is loaded by a fixed path on every call. A failed load gives a null
            // clip, and PlayAnimOnce then returns false.
            AnimationClip clip = IResourceManager.GetInstance().CreateResource("ui/anim/appeared", false) as AnimationClip;
            return CMiscHelp.PlayAnimOnce(target, clip);
		}
        
		/// <summary>
        /// 播放页面淡入动画
		/// </summary>
		/// <param name="target"></param>
		public static bool PlayUIFadeInAnim(GameObject target, OnEventCall callBack)
		{
            AnimationClip clip = IResourceManager.GetInstance().CreateResource("ui/anim/appeared", false) as AnimationClip;
            return CMiscHelp.PlayAnimOnceWithCallBack(target, clip, callBack);
		}
        
		/// <summary>
        /// 播放页面淡出动画
		/// </summary>
		/// <param name="target"></param>
        public static bool PlayUIFadeOutAnim(GameObject target)
        {
            AnimationClip clip = IResourceManager.GetInstance().CreateResource("ui/anim/disappear", false) as AnimationClip;
            // Passing a null callback with userData 0 only plays the fade-out. If the clip fails
            // to load, nothing is called back.
            return CMiscHelp.PlayAnimOnceWithCallBack(target, clip, null, 0);
        }

        /// <summary>
        /// 播放页面淡出动画
        /// </summary>
        /// <param name="target"></param>
        public static bool PlayUIFadeOutAnim(GameObject target, OnEventCall callBack)
        {
            AnimationClip clip = IResourceManager.GetInstance().CreateResource("ui/anim/disappear", false) as AnimationClip;
            return CMiscHelp.PlayAnimOnceWithCallBack(target, clip, callBack);
        }

        /// <summary>
        /// 播放页面淡出动画
        /// </summary>
        /// <param name="target"></param>
        public static bool PlayUIFadeOutAnim(GameObject target, ZaldaDor.Logic.enumPersonPage page)
        {
			AnimationClip clip = IResourceManager.GetInstance().CreateResource("ui/anim/disappear", false) as AnimationClip;
			// The page enum is passed as the int userData, so the window controller's close
			// handler receives it when the fade ends, or at once if the clip could not be played.
			return CMiscHelp.PlayAnimOnceWithCallBack(target, clip, CWndController.GetInstance().OnCloseWndAnimationEnd, (int)page);
		}

        #endregion

        /// <summary>
        /// 将字符转换为数值
        /// </summary>
        /// <param name="strValue"></param>
        public static int ToInt(string strValue, int nDefaultVal = 0)
        {
            if (string.IsNullOrEmpty(strValue))
                return nDefaultVal;

            try
            {
                // Convert.ToInt32 uses the current culture and throws on bad format or overflow.
                // Both cases return nDefaultVal. Example: "42" gives 42, while "4.2" and
                // "9999999999" give the default.
                return Convert.ToInt32(strValue);
            }
            catch
            {
            }
            return nDefaultVal;
        }
		
        /// <summary>
        /// 将字符转换为数值
        /// </summary>
        /// <param name="strValue"></param>
        public static bool ToInt(string strValue, ref int nResult)
        {
            if (string.IsNullOrEmpty(strValue))
                return false;

            try
            {
                // nResult is written only on success, so on failure the caller's value stays as it
                // was.
                nResult = Convert.ToInt32(strValue);
                return true;
            }
            catch
            {
            }
            return false;
        }
		
		/// <summary>
		/// 将字符转换为数值
		/// </summary>
		/// <param name="charValue"></param>
		public static bool ToInt(char charValue, ref int nResult)
		{
			// Example: '7' becomes "7" and gives 7 with true. 'a' fails and leaves nResult
			// unchanged.
			string strVal = new string(charValue, 1);
			return ToInt(strVal, ref nResult);
		}
		
		/// <summary>
		/// 将字符转换为数值
		/// </summary>
		/// <param name="strValue"></param>
		public static bool ToFloat(string strValue, ref float fResult)
		{
			try
			{
				if (strValue == null)
					return false;
				
				// An empty string makes Convert throw, which the catch turns into false. The
				// invariant culture means a dot is always the decimal separator.
				fResult = Convert.ToSingle(strValue, System.Globalization.CultureInfo.InvariantCulture);
				return true;
			}
			catch
			{
			}
			return false;
		}
		
		/// <summary>
		/// 将字符转换为数值
		/// </summary>
		/// <param name="strValue"></param>
		public static float ToFloat(string strValue, float fDefault )
		{
			if (string.IsNullOrEmpty(strValue))
				return fDefault;

			try
			{
				return Convert.ToSingle(strValue, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch
			{
			}
			return fDefault;
		}

        /// <summary>
        /// 将字符转换为数值
        /// </summary>
        /// <param name="strValue"></param>
        public static bool ToLong(string strValue, ref long lResult)
        {
            try
            {
                if (strValue == null)
                    return false;

                // Uses the current culture, unlike the float and double parsers. On failure
                // lResult keeps the caller's value.
                lResult = Convert.ToInt64(strValue);
                return true;
            }
            catch
            {
            }
            return false;
        }
		
		
		public static bool ToDouble(string strValue, ref double dResult )
		{
			try
			{
				if (strValue == null)
					return false;

				// Invariant culture, like ToFloat. A null string returns false before Convert is
				// called.
				dResult = Convert.ToDouble(strValue, System.Globalization.CultureInfo.InvariantCulture);
				return true;
			}
			catch
			{
			}
			return false;
		}
		
		
		/// <summary>
		/// 获取子物件
		/// </summary>
		/// <param name="local"></param>
		public static GameObject GetChildGameObject(this Transform local, string path )
		{
			if( null == local )
				return null;
			
			// Transform.Find takes a '/'-separated path relative to local and searches only that
			// path, not the whole subtree.
			Transform transChild = local.Find(path);
			if( null == transChild)
				return null;
			
			return transChild.gameObject;
		}


        /// <summary>
        /// Depth-first search that does not descend below a node which has T. Other branches are
        /// still searched, and each match overwrites component. When several branches hold one, the
        /// last one visited wins. If none is found, component keeps its incoming value.
        /// </summary>
        public static void GetChildComponentRecursively<T>(Transform root, ref T component)where T : Component
        {
            if (null == root)
                return;

            T retComponent = root.GetComponent<T>();
            if (null != retComponent)
            {
                component = retComponent;
            }
            else
            {
                int childCount = root.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    GetChildComponentRecursively<T>(root.GetChild(i), ref component);
                }
            }
        }
		
        /// <summary>
        /// 获取子物件脚本
        /// </summary>
        /// <param name="local"></param>
        public static T GetChildComponent<T>(this Transform local, string path) where T : Component
        {
            if (null == local || string.IsNullOrEmpty(path))
                return null;

            Transform transChild = local.Find(path);
            if (null == transChild)
                return null;

            return transChild.GetComponent<T>();
        }

        /// <summary>
        /// 获取子物件脚本，并绑定点击函数
        /// </summary>
        /// <param name="local"></param>
        /// <param name="path"></param>
        /// <param name="delegateClk"></param>
        /// <returns></returns>
        public static Transform BindBtn(Transform local, string path, UIEventListener.VoidDelegate delegateClk)
        {
            if (null == local || string.IsNullOrEmpty(path))
                return null;

            Transform transChild = local.Find(path);
            if (null == transChild)
                return null;

            // The handler is added with +=, so binding the same path twice makes one click call it
            // twice.
            UIEventListener.Get(transChild.gameObject).onClick += delegateClk;
            return transChild;
        }

		public static T GetParentComponent<T>( Transform local ) where T : Component
		{
            // The search starts at local itself and walks up through parents. It returns null when
            // no node on the way has T.
            for (; (null != local); local = local.parent)
			{
            	T comp = local.GetComponent<T>();
				if( null != comp)
					return comp;
			};
			
			return null;
		}

        /// <summary>
        /// 取得结点真实的位置
        /// </summary>
        public static Vector3 GetLocalPositionReal(Transform trans)
        {
            Vector3 retPos = Vector3.zero;
            Transform parent = trans;
            // Sums localPosition from the node up to, but not including, the first ancestor with a
            // Camera. Rotation and scale are ignored. Example: (10,0,0) under (5,5,0) under the
            // camera gives (15,5,0).
            while (null != parent && null == parent.GetComponent<Camera>())
            {
                retPos += parent.localPosition;
                parent = parent.parent;
            }

            return retPos;
        }

		/// <summary>
        /// 隐藏或显示物件
		/// </summary>
		/// <param name="obj"></param>
        /// true 显示   false隐藏
		/// <param name="bActive"></param>
        public static void SetActive(GameObject obj, bool bActive)
		{
			if( null != obj)
				obj.SetActive(bActive);
		}

		/// <summary>
        /// 隐藏或显示物件
		/// </summary>
		/// <param name="trans"></param>
        /// true 显示   false隐藏
		/// <param name="bActive"></param>
        public static void SetActive(this Component trans, bool bActive)
		{
			if( null != trans && null != trans.gameObject)
				trans.gameObject.SetActive(bActive);
		}
		
        /// <summary>
        /// 递归地设置GameObject所有子物体SetLayer
        /// </summary>
        /// <param name="go">递归的根节点</param>
        /// <param name="layerName">Layer名称</param>
        public static void SetLayer(GameObject go, string layerName)
        {
            if (null == go)
                return;

            int nLayerVal = LayerMask.NameToLayer(layerName);
            _SetLayer(go.transform, nLayerVal);
        }

        /// <summary>
        /// 实现SetLayer的具体方法
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="layerVal"></param>
		private static void _SetLayer(Transform trans, int layerVal)
        {
            // A node that was active is turned off while its own layer and its children's layers
            // are set, then turned back on. OnDisable and OnEnable therefore run on it and its
            // active subtree. Inactive nodes get the new layer and stay inactive.
            bool selfActive = trans.gameObject.activeSelf;
            if (selfActive)
                trans.gameObject.SetActive(false);

            trans.gameObject.layer = layerVal;

            int childCount = trans.childCount;
            for (int i = 0; i < childCount; i++)
            {
				_SetLayer(trans.GetChild(i), layerVal);
            }

            if (selfActive)
                trans.gameObject.SetActive(true);
        }

        public static Transform FindTransFromUICamera(string name)
        {
            // Searches only the direct path below the UI camera's transform and returns null when
            // there is no UI camera.
            Camera currCamera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == currCamera)
                return null;

            return currCamera.transform.Find(name);
        }

		/// <summary>
		/// 全路径GameObject名称
		/// </summary>
		/// <param name="u3dComponent"></param>
		/// <returns></returns>
		public static string GetFullGameObjName(Component u3dComponent)
		{
			if (null == u3dComponent)
				return string.Empty;
			
			string result = u3dComponent.gameObject.name;
			
			Transform parentTrans = u3dComponent.transform.parent;
			while( null != parentTrans )
			{
				// Parent names are put in front one level at a time up to the scene root. Example:
				// a component on "leaf" under "child" under "root" gives "root/child/leaf".
				result = string.Format("{0}/{1}", parentTrans.gameObject.name, result);
				parentTrans = parentTrans.parent;
			}
			
			return result;
		}

        /// <summary>
        /// 是否有父子物体关系
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <returns></returns>
        public static bool IfParentAndChild(Transform parent, Transform child )
        {
            if (null == parent || null == child)
                return false;

            // A transform counts as its own parent here, and so does any ancestor at any depth.
            if (child == parent)
                return true;

            Transform childParent = child.parent;
            while (null != childParent)
            {
                if (childParent == parent)
                    return true;

                childParent = childParent.parent;
            }

            return false;
        }
		
				
		/// <summary>
		/// 判断transform是否是parent的子物体，如果不是返回空，如果是返回从直接子节点到trans之间的节点名称，用"/"分隔
        /// 例如 FindTransNameParent(trans, parent) 根据节点结构：parent/children/goods/trans，
        /// 则返回字符串“children/goods/trans”
		/// </summary>
		/// <param name="trans"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		public static string FindTransNameParent(Transform trans, Transform parent)
		{
			if( null == trans || null == parent)
				return null;
			
			bool isfind = false;
			string transName = trans.gameObject.name;
			
			// A direct child gives just its own name. trans equal to parent, or a trans outside
			// parent's subtree, walks up to the root and returns null.
			Transform transParent = trans.parent;
            if (transParent == parent)
                isfind = true;
            else
            {
                while (null != transParent)
                {
                    // Each step puts the current ancestor's name in front before moving up, so
                    // parent's own name is never included.
                    transName = transParent.gameObject.name + "/" + transName;
                    transParent = transParent.parent;
                    if (transParent == parent)
                    {
                        isfind = true;
                        break;
                    }
                }
            }
			
			if( !isfind )
				return null;
			
			return transName;
		}
		

		
		/// <summary>
		/// 从NGUI摄像机开始查找trans对应的路径
		/// </summary>
		/// <param name="trans"></param>
		/// <returns></returns>
		public static string FindTransNameFromUICamera(Transform trans)
		{
			Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();

			if( null == uiCamera)
				return null;
			
			return CMiscHelp.FindTransNameParent(trans, uiCamera.transform);
		}
		

        public static void SetAlphaValueOfAllChild(GameObject destObj, float destVal, float fontVal)
        {
            if (null == destObj)
                return;

            // Sprites and textures get destVal, while labels get the separate fontVal. Components
            // on inactive objects are skipped, because GetComponentsInChildren is called without
            // includeInactive.
            UISprite[] spriteArr = destObj.GetComponentsInChildren<UISprite>();
            for (int i = 0, iMax = spriteArr.Length; i < iMax; i++)
			{
                spriteArr[i].alpha = destVal;
            }

            UITexture[] texArr = destObj.GetComponentsInChildren<UITexture>();
            for (int i = 0, iMax = texArr.Length; i < iMax; i++)
			{
                texArr[i].alpha = destVal;
			}

            UILabel[] labelArr = destObj.GetComponentsInChildren<UILabel>();
            for (int i = 0, iMax = labelArr.Length; i < iMax; i++)
            {
                labelArr[i].alpha = fontVal;
            }
		}

        public static void SetAlphaValueOfAllChild(GameObject[] destObjArr, float destVal, float fontVal)
        {
            if (null == destObjArr || 0 == destObjArr.Length)
                return;

            for (int i = 0, iMax = destObjArr.Length; i < iMax; i++)
            {
                SetAlphaValueOfAllChild(destObjArr[i], destVal, fontVal);
            }
        }

		/// <summary>
        /// 删除Input输入框末尾的
		/// </summary>
		/// <param name="parentObject"></param>
		/// <param name="inputLabel"></param>
		public static string RemoveInputCaratChar( GameObject parentObject, UILabel inputLabel )
		{
			if( null == parentObject || null == inputLabel || string.IsNullOrEmpty(inputLabel.text))
				return "";
			
			// The caret text comes from the UIInput on parentObject, so that object is expected to
			// carry one.
			UIInput inputScript = parentObject.GetComponent<UIInput>();
			
			string resultText = inputLabel.text;
			string caratChar = inputScript.caratChar;
			
			// Only one trailing caret is removed. Example: "abc|" becomes "abc", and "abc||"
			// becomes "abc|".
			if( resultText.EndsWith( inputScript.caratChar) )
			{
				resultText = resultText.Remove(resultText.Length - caratChar.Length);
			}
			
			return resultText;
		}		

		/// <summary>
		/// 删除Input输入框末尾的
		/// </summary>
		/// <param name="inputLabel"></param>
		public static string RemoveInputCaratChar( UILabel inputLabel )
		{
			// Uses "|" as the caret text when no UIInput is available.
			return RemoveInputCaratChar(inputLabel, "|");
		}

		/// <summary>
		/// 删除Input输入框末尾的
		/// </summary>
		/// <param name="inputLabel"></param>
		public static string RemoveInputCaratChar( UILabel inputLabel, string caratChar )
		{
			if( null == inputLabel || string.IsNullOrEmpty(inputLabel.text))
				return "";
			
			string resultText = inputLabel.text;
			if (!string.IsNullOrEmpty(caratChar))
			{
				if (resultText.EndsWith(caratChar))
				{
					resultText = resultText.Remove(resultText.Length - caratChar.Length);
				}
			}

			return resultText;
		}	
		
		public static bool AdjustObjectPosition( GameObject destObj, float offsetX, float offsetY )
		{
			// With && the Y step runs only if X succeeded. Both fail only on a null object, so
			// either both axes move or neither does.
			return AdjustObjectPositionX(destObj, offsetX) && AdjustObjectPositionY(destObj, offsetY);
		}
		
		public static bool AdjustObjectPositionX( this GameObject destObj, float offsetX )
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localPosition;
			v3.x += offsetX;
			
			destObj.transform.localPosition = v3;
			return true;
		}
		
		public static bool AdjustObjectPositionY( this GameObject destObj, float offsetY )
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localPosition;
			v3.y += offsetY;
			
			destObj.transform.localPosition = v3;
			return true;
		}
		
		public static bool AdjustObjectPositionZ( this GameObject destObj, float offsetZ )
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localPosition;
			v3.z += offsetZ;
			
			destObj.transform.localPosition = v3;
			return true;
		}
		
		
        public static bool SetObjectPosition(GameObject destObj, float newPosX, float newPosY)
        {
            // Sets absolute local X and Y, leaving Z as it was. Returns false only for a null
            // object.
            return SetObjectPositionX(destObj, newPosX) && SetObjectPositionY(destObj, newPosY);
		}
		
        public static bool SetObjectPositionX(GameObject destObj, float newPosX)
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localPosition;
            v3.x = newPosX;
			
			destObj.transform.localPosition = v3;
			return true;
		}
		
        public static bool SetObjectPositionY(GameObject destObj, float newPosY)
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localPosition;
            v3.y = newPosY;
			
			destObj.transform.localPosition = v3;
			return true;
		}
		
        public static bool SetObjectPositionZ(GameObject destObj, float newPosZ)
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localPosition;
            v3.z = newPosZ;
			
			destObj.transform.localPosition = v3;
			return true;
		}
		
		
		/// <summary>
		/// 设置物件大小
		/// </summary>
		/// <param name="destObj"></param>
		/// <param name="newScaleX"></param>
		/// <param name="newScaleY"></param>
		/// <returns></returns>
		public static bool SetObjectScale(GameObject destObj, float newScaleX, float newScaleY)
		{
			// Sets X and Y scale and leaves Z scale untouched. The && short-circuit behaves as in
			// the position helpers.
			return CMiscHelp.SetObjectScaleX(destObj, newScaleX) && CMiscHelp.SetObjectScaleY(destObj, newScaleY);
		}
		
		public static bool SetObjectScaleX(this GameObject destObj, float newScaleX)
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localScale;
			v3.x = newScaleX;
			
			destObj.transform.localScale = v3;
			return true;
		}
		
		public static bool SetObjectScaleY(this GameObject destObj, float newScaleY)
		{
			if( null == destObj)
				return false;
			
			Vector3 v3 = destObj.transform.localScale;
			v3.y = newScaleY;
			
			destObj.transform.localScale = v3;
			return true;
		}
		
		
		/// <summary>
		/// 获取默认头像数据
		/// </summary>
		/// <param name="sex"> 0 male 1 female </param>
		/// <returns></returns>
		public static Texture2D GetDefaultUserPhoto(int sex)
		{
			// Sex 0 gives the male icon; any other value gives the female icon.
			string resPath = (0 == sex)? "ui/avatar/iconMale" : "ui/avatar/iconFemale";
			return ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture(resPath);
		}
		
		/// <summary>
		/// 重载方法
		/// 获取用户头像（没有大头像）
		/// </summary>
		/// <param name="photoHost"></param>
		public static bool GetCustomUserPhoto(UITexture photoHost,  long userID, long photoID, int sex, Vector3 photoSize )
		{
			return GetCustomUserPhoto(photoHost, userID, photoID, sex, photoSize, false);
		}
		
		/// <summary>
		/// 重载方法
		/// 获取自定义用户头像数据
		/// </summary>
		/// <param name="photoHost"></param>
		/// <param name="userID"></param>
		/// <param name="photoID"></param>
		/// <param name="sex"> 0 male 1 female </param>
		public static bool GetCustomUserPhoto(UITexture photoHost,  long userID, long photoID, int sex, Vector3 photoSize, bool is_big_photo)
		{
            return GetCustomUserPhoto(photoHost, userID, photoID, sex, photoSize, is_big_photo, true);
        }

        /// <summary>
        /// 获取自定义用户头像数据
        /// </summary>
        /// <param name="photoHost"></param>
        /// <param name="userID"></param>
        /// <param name="photoID"></param>
        /// <param name="sex"> 0 male 1 female </param>
        /// <param name="is_head_photo"> true head photo     false photo(headphoto+bg)  </param>
        public static bool GetCustomUserPhoto(UITexture photoHost, long userID, long photoID, int sex, Vector3 photoSize, bool is_big_photo, bool is_head_photo)
        {
            // Returns true only when the requested photo or the default photo was actually put on
            // the host. The waiting image does not count.
            bool bChanged = false;
            if (null == photoHost)
                return bChanged;

            // Photo id 0 means no custom photo, so the default avatar for the sex is used.
            if (0 == photoID)			// 使用默认玩家头像
            {
                Texture texture = GetDefaultUserPhoto(sex);
                if (null != texture)
                {
                    bChanged = true;
                    photoHost.mainTexture = texture;
                    photoHost.transform.localScale = photoSize;
                    photoHost.transform.localRotation = Quaternion.identity;
                }
            }
            else
            {
                // The photo library is fetched per user for card photos. If it is null, the host
                // keeps its current texture and is still activated below.
                ZaldaDor.Logic.CPlayerPhotoLib playerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Card, userID);
                if (null != playerPhotoLib)
                {
                    Texture2D retTexture = null;

                    // A head photo is requested by id and sex; otherwise the full photo is
                    // requested by id and size. A null result means the photo is not available
                    // yet.
                    if (is_head_photo)
                    {
                        playerPhotoLib.SetHeadPhotoID(photoID, sex);
                        retTexture = playerPhotoLib.RequsetHeadPhoto();
                    }
                    else
                    {
                        playerPhotoLib.SetPhotoID(photoID, is_big_photo);
                        retTexture = playerPhotoLib.RequestPhotoByID(photoID, is_big_photo);
                    }

                    if (null != retTexture)
                    {
                        bChanged = true;
                        photoHost.mainTexture = retTexture;
                        photoHost.transform.localScale = photoSize;
                        photoHost.transform.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        // While waiting, a shared wait image is shown at its own pixel size in
                        // place of photoSize.
                        Texture2D waitTexture2D = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                        if (null != waitTexture2D)
                        {
                            photoHost.mainTexture = waitTexture2D;
                            float eulerVal = Time.timeSinceLevelLoad;
                            // The angle is 360 minus 360 times the fractional part of the time, so
                            // it goes through one full turn each second. Example: 12.25 s gives
                            // 270°. Calling this again each frame makes the wait image spin.
                            eulerVal = 360f - 360f * (eulerVal - Mathf.Floor(eulerVal));
                            photoHost.transform.localEulerAngles = new Vector3(0, 0, eulerVal);
                            photoHost.transform.localScale = new Vector3(waitTexture2D.width, waitTexture2D.height, 1);
                        }
                    }
                }
            }

            // The host is activated on every non-null path, even when nothing was set.
            photoHost.gameObject.SetActive(true);
            return bChanged;
        }

        /// <summary>
        /// / 设置Loading UI
        /// </summary>
        /// <param name="iconHost"></param>
        public static void SetLoadingAnim(UITexture iconHost)
        {
            if (null == iconHost)
                return;
            // Shows the same rotating wait image as the photo and icon helpers. Each call sets the
            // angle for the current moment, so it has to be called again to keep turning.
            Texture2D waitTexture2D = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != waitTexture2D)
            {
                iconHost.mainTexture = waitTexture2D;
                float eulerVal = Time.timeSinceLevelLoad;
                eulerVal = 360f - 360f * (eulerVal - Mathf.Floor(eulerVal));
                iconHost.transform.localEulerAngles = new Vector3(0, 0, eulerVal);
                iconHost.transform.localScale = new Vector3(waitTexture2D.width, waitTexture2D.height, 1);
            }

        }
		
		/// <summary>
		/// 重载的方法，默认不启用语言包
		/// </summary>
		/// <param name="iconHost"></param>
		/// <param name="iconPath"></param>
		/// <param name="orignalSize"></param>
		/// <returns></returns>
		public static bool SetTextureIcon(UITexture iconHost, string iconPath, Vector3 orignalSize)
		{
			return CMiscHelp.SetTextureIcon(iconHost, iconPath, orignalSize, false);
		}
		
		/// <summary>
		/// 用特定资源替代texture
		/// </summary>
		/// <param name="iconHost"></param>
		/// <param name="iconPath"></param>
		/// <param name="orignalSize"></param>
		public static bool SetTextureIcon(UITexture iconHost, string iconPath, Vector3 orignalSize, bool containLocalizeInfo)
		{
			if( null == iconHost)
				return false;

            // When asked, the path is first mapped to its localized form, and that path is used
            // for loading.
            if (containLocalizeInfo)
            {
                iconPath = ZaldaDor.Framework.Localization.CLocalizationManager.GetLocalizePath(iconPath);
            }

            bool bSet = false;
            // A loaded Texture2D is shown at orignalSize with no rotation. Any other asset type at
            // the path fails the cast and is treated as missing.
            Texture2D itemTexture = IResourceManager.GetInstance().CreateResource(iconPath, false) as Texture2D;
            if (null != itemTexture)
            {
                iconHost.mainTexture = itemTexture;
                iconHost.transform.localScale = orignalSize;
                iconHost.transform.localRotation = Quaternion.identity;
                bSet = true;
            }
            else
            {
                Texture2D waitTexture2D = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != waitTexture2D)
                {
                    iconHost.mainTexture = waitTexture2D;
                    float eulerVal = Time.timeSinceLevelLoad;
					eulerVal = 360f - 360f * (eulerVal - Mathf.Floor(eulerVal));
                    iconHost.transform.localEulerAngles = new Vector3(0, 0, eulerVal);
                    iconHost.transform.localScale = new Vector3(waitTexture2D.width, waitTexture2D.height, 1);
                }
                // The fallback wait image still counts as not set, so callers can retry later.
                bSet = false;
            }

            return bSet;
		}
		
		
       /// <summary>
       /// 记录堆栈信息
       /// </summary>
       /// <param name="maxRecordCount">指定记录堆栈信息的条数</param>
       static public void RecordStackTraceInfo(int maxRecordCount)
       {
           // true asks for file and line data, which are only filled when debug symbols are
           // available.
           StackTrace st = new StackTrace(true);
           int realFrameCount = st.FrameCount;
           int recordFrameCount = 0 < maxRecordCount ? Mathf.Min(realFrameCount, maxRecordCount) : realFrameCount;

           String stackMsg = string.Empty;
           // Frame 0 is this method, so recording starts at frame 1, the caller. Example:
           // maxRecordCount 3 records frames 1, 2 and 3. Zero or less records the full depth.
           for (int i = 1; i <= recordFrameCount; i++)
           {
               StackFrame sf = st.GetFrame(i);
               if (null != sf)
               {
                   stackMsg += string.Format("\r\nFile: {0}, Method: {1}, Line: {2}, Colum: {3}", sf.GetFileName(), sf.GetMethod().Name, sf.GetFileLineNumber(), sf.GetFileColumnNumber());
               }
           }

           if (!string.IsNullOrEmpty(stackMsg))
           {
			   ZaldaDor.IHelp.GetLogManager().LogFile(stackMsg);
           }
       }

		public static void AdjustVipPosition(UILabel uiName, GameObject vipObj)
		{
			if( null == uiName || null == vipObj)
				return;
			
			// Places the VIP icon relative to the name's drawn width and pivot. Example: pivot
			// Left, width 80, name at x 100 puts the icon at x 180.
			float uiNamePosX = uiName.transform.localPosition.x;
			var currWidth = CFontHelp.GetDrawPixelWidth(uiName);
			float vipOffsetX = GetVIPOffsetByUILabelPivot(currWidth, uiName.pivot);
			
			CMiscHelp.SetObjectPositionX(vipObj, uiNamePosX + vipOffsetX);
		}
		
		public static void AdjustVipPosition(UILabel uiName, GameObject vipObj, float offseX)
		{
			if( null == uiName || null == vipObj)
				return;
			
			float uiNamePosX = uiName.transform.localPosition.x;
			var currWidth = CFontHelp.GetDrawPixelWidth(uiName);
			// Adds a fixed 10 plus the caller's extra offset. With the example above and offseX 5,
			// the icon goes to x 195.
			float vipOffsetX = GetVIPOffsetByUILabelPivot(currWidth, uiName.pivot) + 10 + offseX;
			
			CMiscHelp.SetObjectPositionX(vipObj, uiNamePosX + vipOffsetX);
		}

		public static float GetVIPOffsetByUILabelPivot(float labelWidth, UIWidget.Pivot pivot)
		{
			// Returns how far the label's right edge is from its pivot point. A centered pivot is
			// half the width, a left pivot the full width, and a right pivot 0. Any other value
			// gives 0.
			switch(pivot)
			{
			case UIWidget.Pivot.Top:
			case UIWidget.Pivot.Center:
			case UIWidget.Pivot.Bottom:
				return labelWidth * 0.5f;
				
			case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Left:
			case UIWidget.Pivot.BottomLeft:
				return labelWidth;

			case UIWidget.Pivot.TopRight:
			case UIWidget.Pivot.Right:
			case UIWidget.Pivot.BottomRight:
				return 0;
			}

			return 0;
		}


		public static ZaldaDor.CDataArray CreateBroadCastMsg()
		{
			// The new array starts with one fixed leading value; callers push the message content
			// after it.
			ZaldaDor.CDataArray broadcastData = new ZaldaDor.CDataArray();
			broadcastData.Push(106);
			return broadcastData; 
        }
		

		/// <summary>
		/// 检查是否包含了非法的或者自定义的敏感词汇
		/// </summary>
		/// <param name="inputContent"></param>
		/// <param name="invalidTips"></param>
		/// <returns></returns>
		public static bool CheckUserInput( string inputContent, string invalidTips )
		{
			// Returns false and shows the hint at once when the text contains a sensitive word;
			// otherwise returns true and shows nothing.
			if( CSensitiveWordManager.GetInstance().IfExistSensitiveWord(inputContent) )
			{
				CMiscHelp.ShowMessageHint(invalidTips, true);
				return false;
			}
			return true;
		}
		
		
		
		/// <summary>
		/// 初始化角色在显示滚动条中的位置
		/// </summary>
		/// <param name="destRole"></param>
		public static void InitAvatarLocation(ZaldaDor.Framework.Scene.ISceneRole destRole)
		{
			// A null role falls back to the main role, so the main role is reset when no role is
			// given.
			if( null == destRole)
				destRole = IHelp.GetMainRole();
			
			if( destRole.IsValid() && null != destRole.GetTransform() )
			{
				destRole.GetTransform().localPosition = Vector3.zero;
				destRole.GetTransform().localRotation = Quaternion.identity;
			}
		}
		
		
		/// <summary>
		/// 设置摆拍角色的显隐系
		/// </summary>
		public static void SetAvatarVisible(bool bShow)
		{
			// 设置测试时的显隐
            ZaldaDor.Logic.shopModel.GetInstance().SetAvatarEnable(bShow);

			// 设置正常游戏时的显隐
            Camera currUICamera = ZaldaDor.IHelp.GetUICamera();

			// The "AvatarCenter" child under the UI camera is shown or hidden only when both the
			// camera and that child exist.
			Transform tranAvatarCenter = (null != currUICamera) ? currUICamera.transform.FindChild("AvatarCenter") : null;
			if( null != tranAvatarCenter )
				tranAvatarCenter.gameObject.SetActive(bShow);
		}
		
		/// <summary>
		/// 设置摆拍宠物的显隐系
		/// </summary>
		public static void SetPetVisible(bool bShow)
		{
			// 设置正常游戏时的显隐
            ZaldaDor.Logic.CPetManager.GetInstance().SetPetModelVisable(bShow);
		}
		

		
		/// <summary>
		/// 显示带确认按键的弹出框 
		/// </summary>
		/// <param name="appendDesc"></param>
		/// <param name="callBack"></param>
        public static void ShowMessageBox(ZaldaDor.enumMsgBoxType type, string appendDesc, ZaldaDor.OnMsgBoxClkCallBack callBack = null)
		{
			// MsgBoxKey_Count is used as the no-custom-key value.
			ShowMessageBox(type, appendDesc, callBack, null, ZaldaDor.enumMsgBoxCustomKey.MsgBoxKey_Count);
		}
		
		/// <summary>
		/// 显示带确认按键的弹出框 
		/// </summary>
		/// <param name="appendDesc"></param>
		/// <param name="callBack"></param>
        public static void ShowMessageBox(ZaldaDor.enumMsgBoxType type, string appendDesc, ZaldaDor.OnMsgBoxClkCallBack callBack, ZaldaDor.CDataArray userData, ZaldaDor.enumMsgBoxCustomKey customKey = ZaldaDor.enumMsgBoxCustomKey.MsgBoxKey_Count)
		{
			if( string.IsNullOrEmpty(appendDesc ) )
				return;
			
			// 局部变量，传入栈中
			string showDesc = CTextHelp.GetInstance().GetText(appendDesc);
            // appendDesc is a text id; the localized text is looked up before it goes to the
            // message box queue. An empty id shows nothing.
            ZaldaDor.CMsgBoxControl.GetInstance().Push(type, showDesc, callBack, userData, customKey);
		}
		
		
		public static void ShowMessageBox(ZaldaDor.enumMsgBoxType type, string appendDesc, ZaldaDor.OnMsgBoxClkCallBack callBack, ZaldaDor.CDataArray userData, float continueTime)
		{
			if( string.IsNullOrEmpty(appendDesc ) )
				return;
			
			// 局部变量，传入栈中
			string showDesc = CTextHelp.GetInstance().GetText(appendDesc);
            // Same as above, but passes a display time and uses no custom key.
            ZaldaDor.CMsgBoxControl.GetInstance().Push(type, showDesc, callBack, userData, ZaldaDor.enumMsgBoxCustomKey.MsgBoxKey_Count, continueTime);
		}

		/// <summary>
		/// 显示轻量级提示框
		/// </summary>
		/// <param name="hintTextID"></param>
		/// <param name="bShowAtOnce"></param>
		public static void ShowMessageHint(string hintTextID, bool bShowAtOnce = false)
		{
			if( string.IsNullOrEmpty(hintTextID ) )
				return;
			
			// The hint id is localized here, so callers pass ids, not display text.
			string showDesc = CTextHelp.GetInstance().GetText(hintTextID);
            ZaldaDor.CMsgManager.GetInstance().PushHint(showDesc, bShowAtOnce);
		}
		
		
		public static UnityEngine.Object GetDestinationRes(string resPath)
		{
			if( string.IsNullOrEmpty(resPath))
				return null;
			
			// The path is mapped to its localized form before loading.
			resPath = ZaldaDor.Framework.Localization.CLocalizationManager.GetLocalizePath(resPath);
			
			return ZaldaDor.IHelp.GetResManager().CreateResource(resPath, false);
		}
		
		/// <summary>
		/// 校验是否输入全部为数字
		/// </summary>
		/// <param name="strVal"></param>
		/// <returns></returns>
		public static bool IsNumberic(string strVal)
		{
            // \d in .NET matches any Unicode decimal digit, not only 0–9. $ also matches before a
            // final newline, so "123\n" passes. A null string makes IsMatch throw.
            Regex reg = new Regex("^\\d+$");
		    return reg.IsMatch(strVal);
        }
		
		/// <summary>
		/// 启动当前文本框中的默认值
		/// </summary>
		/// <param name="label"></param>
		public static void EnableDefaultValue(UILabel label)
		{
			if( null == label)
				return;
			
			// The UIInput is expected on the label's direct parent. Nothing happens when there is
			// no parent or no UIInput there.
			Transform tranParent = label.transform.parent;
			UIInput inputScript = (null != tranParent)? tranParent.GetComponent<UIInput>() : null;
			if( null != inputScript )
			{
				inputScript.showDefaultValueWhenEmpty = true;
			}
		}
		
		/// <summary>
		/// 启动当前文本框中的默认值
		/// </summary>
		/// <param name="input"></param>
		public static void EnableDefaultValue(UIInput input)
		{
			if( null == input)
				return;
			
			input.showDefaultValueWhenEmpty = true;
		}
		
		public static bool IsContainBit( short srcType, short dstBitValue )
		{
			// Values are widened to int with their sign, so a negative short keeps all its high
			// bits.
			return CMiscHelp.IsContainBit((int)srcType, (int)dstBitValue);
		}
		
		/// <summary>
		/// 判断目标值中是否包含bit上的flag标示
		/// </summary>
		/// <param name="srcType"></param>
		/// <param name="dstBitValue"></param>
		/// <returns></returns>
		public static bool IsContainBit( int srcType, int dstBitValue )
		{
			// True when any bit is set in both values. Example: 6 & 4 is nonzero, so true. A
			// dstBitValue of 0 always gives false.
			if( 0 == (srcType & dstBitValue))
				return false;
			
			return true;
		}
		
		/// <summary>
		/// 比较数值颜色，主要用在花费、需求值等关方面
		/// </summary>
		/// <param name="needCount"></param>
		/// <param name="ownedCount"></param>
		/// <returns></returns>
		public static Color GetTextColor( int needCount, int ownedCount )
		{
			if( ownedCount < needCount)
				return Color.red;
			
			return Color.white;
		}

        /// <summary>
        /// 比较数值颜色，主要用在花费、需求值等关方面
        /// </summary>
        /// <param name="needCount"></param>
        /// <param name="ownedCount"></param>
        /// <returns></returns>
        public static Color GetTextColor(float needCount, float ownedCount)
        {
            // Written as a negation so that a NaN in either value also gives red.
            if (!(ownedCount >= needCount))
                return Color.red;

            return Color.white;
        }
		
		/// <summary>
		/// 检查是否包含非英语字母
		/// </summary>
		public static bool ExistNonEnglishCharactor(string originalStr)
		{
			if( string.IsNullOrEmpty( originalStr))
				return false;
			
			bool bResult = false;
			// Encoding.Unicode is UTF-16 little-endian, so each character is two bytes with the
			// high byte second.
			byte[] bAsciiArr = Encoding.Unicode.GetBytes(originalStr);
			
			// Only the high bytes are checked. A nonzero one means a character above U+00FF.
			// Accented Latin-1 letters such as é have a zero high byte and do not count.
			for( int i = 1, iMax = bAsciiArr.Length; i < iMax; i += 2 )
			{
				if( bAsciiArr[i] != 0)
				{
					bResult = true;
					break;
				}
			}
			
			return bResult;
		}
		
		/// <summary>
		/// 利用Ascii码理解原理，
		/// 数字、英文、英文符号占用一个字节，非1个字节
		/// 设置参数原始字符串中的非Ascii码超过1个字节的字符数量
		/// </summary>
		/// <param name="originalStr"></param>
		/// <returns></returns>
		public static int GetByteCount( string originalStr )
		{
			if( string.IsNullOrEmpty( originalStr))
				return 0;
			
			int bResult = 0;
			// Counts the nonzero bytes in the UTF-16 form. Example: "A" gives 1, because its high
			// byte is 0. A character with both bytes nonzero gives 2.
			byte[] bAsciiArr = Encoding.Unicode.GetBytes(originalStr);
			
			for( int i = 0, iMax = bAsciiArr.Length; i < iMax; i ++ )
			{
				byte currVal = bAsciiArr[i];
				if( currVal != 0 )
				{
					bResult ++;
				}
			}
			return bResult;
		}

		/// <summary>
		/// 截取指定长度的字符串
		/// </summary>
		/// <param name="originalStr"></param>
		/// <param name="maxByteCount"></param>
		public static string ClampStringByteCount( string originalStr, int maxByteCount )
		{
			// 检查原始字符串的长度
			int nOriginalByteCount = GetByteCount( originalStr );
			// Strings within the limit, and null or empty ones (count 0), come back unchanged.
			if( nOriginalByteCount <= 0 || nOriginalByteCount <= maxByteCount )
			{
				return originalStr;
			}
			
			byte[] bAsciiArr = Encoding.Unicode.GetBytes(originalStr);
			int nAccuByteCount = 0;
			
			for( int i = 0, iMax = originalStr.Length; i < iMax; i ++ )
			{
				// Each character weighs 1 when its UTF-16 high byte is zero and 2 otherwise.
				byte currVal = bAsciiArr[i * 2 + 1];
				
				// 累加计数
				nAccuByteCount += (0 == currVal) ? 1 : 2;

				if( nAccuByteCount > maxByteCount )
				{
					// Cuts before the character that would pass the limit. Example: "ab" plus one
					// two-byte character with limit 3 sums to 1, 2, then 4 > 3, giving "ab".
					return originalStr.Substring( 0, i );
				}
			}
		
			return originalStr;
		}
		

		/// <summary>
		/// 从字符串文本中获取UIAnchor锚点设置
		/// </summary>
		/// <param name="strSide"></param>
		/// <returns></returns>
		public static UIAnchor.Side ConvertAnchorSideFromStr( string strSide )
		{
			UIAnchor.Side resultSide = UIAnchor.Side.Center;
			
			// A null string throws here. Unknown text keeps the Center default.
			strSide = strSide.ToLower();
			switch( strSide )
			{
			case "bottomleft":
				resultSide = UIAnchor.Side.BottomLeft;
				break;
			case "bottom":
				resultSide = UIAnchor.Side.Bottom;
				break;
			case "bottomright":
				resultSide = UIAnchor.Side.BottomRight;
				break;
				
			case "left":
				resultSide = UIAnchor.Side.Left;
				break;
			case "center":
				resultSide = UIAnchor.Side.Center;
				break;
			case "right":
				resultSide = UIAnchor.Side.Right;
				break;
				
			case "topleft":
				resultSide = UIAnchor.Side.TopLeft;
				break;
			case "top":
				resultSide = UIAnchor.Side.Top;
				break;
			case "topright":
				resultSide = UIAnchor.Side.TopRight;
				break;
			}
			return resultSide;
		}
		
		/// <summary>
		/// 从字符串文本中转换UIStretch类型
		/// </summary>
		/// <param name="strStyle"></param>
		/// <returns></returns>
		public static UIStretch.Style ConvertStretchStyleFromStr( string strStyle )
		{
			UIStretch.Style resultVal = UIStretch.Style.None;
			
			// A null string throws here. Unknown text gives None.
			strStyle = strStyle.ToLower();
			switch( strStyle )
			{
			case "horizontal":
				resultVal = UIStretch.Style.Horizontal;
				break;
			case "vertical":
				resultVal = UIStretch.Style.Vertical;
				break;
			case "both":
				resultVal = UIStretch.Style.Both;
				break;
			case "basedonheight":
				resultVal = UIStretch.Style.BasedOnHeight;
				break;
			case "minimize":
				resultVal = UIStretch.Style.Minimize;
				break;
			}
			return resultVal;
		}
		

		/// <summary>
        /// 获取指定transform是否存在UIStretch类型
		/// </summary>
		/// <param name="transformVal"></param>
		/// <returns>存在则返回当前设置的Style类型，否则返回UIStretch.Style.None</returns>
		public static UIStretch.Style GetUIStretchType(Transform transformVal)
		{
			// The search starts at the given node and walks up through its ancestors, returning
			// the first UIStretch style found.
			Transform currNode = transformVal;
			while( null != currNode)
			{
				UIStretch currUIStretch = currNode.GetComponent<UIStretch>();
				if( null != currUIStretch)
				{
					return currUIStretch.style;
				}
				currNode = currNode.parent;
			}
			
			return UIStretch.Style.None;
		}
		
		/// <summary>
		/// 转换XX,XX,XX格式的字符串为Vector4对象
		/// </summary>
		/// <param name="strVector4"></param>
		/// <returns></returns>
		public static Vector4 ParseVector4( string strVector4 )
		{
			// Every component starts at -1, and a string with fewer than three parts returns all
			// -1. Example: "1,2,3" gives (1,2,3,255), and "1,x,3,4" gives (1,-1,3,4).
			Vector4 vectorResult = new Vector4(-1, -1, -1, -1);
			
			if( string.IsNullOrEmpty(strVector4) )
				return vectorResult;
			
			string[] resultArr = strVector4.Split(new char[]{','});
			if( resultArr.Length < 3 )
				return vectorResult;
			
			// Each part is parsed on its own; a part that fails keeps its -1 while the others are
			// still filled.
			CMiscHelp.ToFloat(resultArr[0], ref vectorResult.x );
			CMiscHelp.ToFloat(resultArr[1], ref vectorResult.y );
			CMiscHelp.ToFloat(resultArr[2], ref vectorResult.z );

			// 关于zicon中的w的值是在当初插值的时候有问题，是255所以这里做一个容错
			if( resultArr.Length > 3 )
				CMiscHelp.ToFloat(resultArr[3], ref vectorResult.w );
			else
				vectorResult.w = 255;

			return vectorResult;
		}
		
		/// <summary>
		/// 转换XX,XX,XX格式的字符串为Vector3对象
		/// </summary>
		/// <param name="strVector3"></param>
		/// <returns></returns>
		public static Vector3 ParseVector3( string strVector3 )
		{
			Vector3 vectorResult = new Vector3(-1, -1, -1);
			
			if( string.IsNullOrEmpty(strVector3) )
				return vectorResult;
			
			// Parts past the third are ignored. A part that fails to parse stays -1.
			string[] resultArr = strVector3.Split(new char[]{','});
			if( resultArr.Length < 3 )
				return vectorResult;
			
			CMiscHelp.ToFloat(resultArr[0], ref vectorResult.x );
			CMiscHelp.ToFloat(resultArr[1], ref vectorResult.y );
			CMiscHelp.ToFloat(resultArr[2], ref vectorResult.z );
			return vectorResult;
		}
		
		/// <summary>
		/// 转换XX,XX格式的字符串为Vector2对象
		/// </summary>
		/// <param name="strVector2"></param>
		/// <returns></returns>
		public static Vector2 ParseVector2( string strVector2 )
		{
			// The Vector4 is converted to a Vector2 by dropping z and w, so the start value is
			// (-1,-1). Example: "200,300" gives (200,300), and "abc" gives (-1,-1).
			Vector2 vectorResult = new Vector4(-1, -1, 0, 0);
			
			if( string.IsNullOrEmpty(strVector2) )
				return vectorResult;
			
			string[] resultArr = strVector2.Split(new char[]{','});
			if( resultArr.Length < 2 )
				return vectorResult;
			
			CMiscHelp.ToFloat(resultArr[0], ref vectorResult.x );
			CMiscHelp.ToFloat(resultArr[1], ref vectorResult.y );
			return vectorResult;
		}
		
		/// <summary>
		/// 获取整数对应整个左侧向右移动某个位置上的值
		/// </summary>
		/// <param name="input"></param>
		/// <param name="posFromLeftSide"></param>
		/// <param name="defaultVal"></param>
		public static int GetBitValue(int input, uint posFromLeftSide, int defaultVal)
		{
            // Returns the decimal digit at position posFromLeftSide, counting the leftmost digit
            // as 1. Example: 12345 at position 2 gives 2.
            int realNumVal = input; int offsetVal = 0;

			// Counts the decimal digits. The do-while makes 0 count as one digit, and the sign
			// does not add a digit.
			do{
				offsetVal ++;
				int nResult = input / 10;
				input = nResult;
			}while( 0 != input );
			
			// 左侧偏移量
			int nOffsetVal = offsetVal - (int)posFromLeftSide;
			
			// A position past the last digit returns defaultVal. Example: position 6 of 12345
			// gives offset -1.
			while( nOffsetVal < 0)
				return defaultVal;
			
			// Drops nOffsetVal digits from the right. Example: 12345 at position 2 has offset 3,
			// so 12345 becomes 12 after three divisions.
			while(nOffsetVal > 0)
			{
                realNumVal = realNumVal / 10;
				-- nOffsetVal;
			}
			
			if( 0 != nOffsetVal)
				return defaultVal;

            // Abs makes negative inputs give a positive digit. Example: -123 at position 1 becomes
            // -1 and gives 1. Position 0 drops every digit and gives 0.
            return Mathf.Abs(realNumVal % 10);
		}
		
		/// <summary>
		/// 使用x，y保存 MaxChar 和 WrapWidth
		/// </summary>
		/// <param name="input"></param>
		/// <param name="configInfo"></param>
		/// <returns></returns>
		public static bool SetInputLimit(UIInput input, string configInfo)
		{
			if( null == input )
				return false;
			
			// x holds the max character count and y the label line width. A missing or bad config
			// leaves both at -1, and the checks below then skip them.
			Vector2 limits = ParseVector2(configInfo);
			if( limits.x >= 0)
			{
                input.maxChars = (int)limits.x;
			}
			
			if( null != input.label && limits.y >= 0)
			{
				input.label.lineWidth = (int)limits.y;
			}
			
			return true;
		}
		
		public static void OnInitGameRun()
		{
			// Only the first call records the "Level" and "Fashion" properties; later calls return
			// at once.
			if( false == s_firstInit)
				return;
			s_firstInit = false;

            ZaldaDor.Logic.CPropertySiteManager.GetInstance().RecordProperty("Level");
            ZaldaDor.Logic.CPropertySiteManager.GetInstance().RecordProperty("Fashion");
		}

		/// <summary>
		/// 随机一个数
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <param name="except"></param>
		/// <returns></returns>
		public static int RandomExcept(int min, int max, int except)
		{
			// 区间左闭右开
			if (except < min || max <= except)
				return UnityEngine.Random.Range(min, max);
			
			// Example: min 0, max 5, except 0 draws from 1 to 4.
			if (except == min)
				return UnityEngine.Random.Range(min + 1, max);
			
			if (except == max - 1)
				return UnityEngine.Random.Range(min, max - 1);
			
			// Draws from a range one shorter, then moves values at or above except up by one.
			// Example: min 0, max 5, except 2 draws 0 to 3, which maps to 0, 1, 3 or 4.
			int random = UnityEngine.Random.Range(min, max - 1);
			if (except > random)
				return random;
			
			return random + 1;
		}
		
		#region Destroy
		public static void Destroy(UnityEngine.Object target)
		{
			
			// Unity's overloaded == treats destroyed objects as null too, so destroying twice
			// returns early.
			if(null == target)
			{
				return;
			}
			
			// Destroys at once, not at frame end. The true flag also allows asset objects to be
			// destroyed, not just scene instances.
			UnityEngine.Object.DestroyImmediate(target, true);
		}
		#endregion
    }
}
