/*
 * Lazily created singleton that holds the main package and language from a bundled XML resource,
 * plus the player's chosen language kept in a user file. Setting CurLanguage saves the value to
 * disk, but CLocalizationManager.currentLanguage is assigned only when the user file is loaded.
 */
using UnityEngine;
using System;
using System.Text;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Task;
using ZaldaDor.Framework.XML;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Localization;

namespace ZaldaDor
{
	/// <summary>
	/// 游戏配置管理类
	/// </summary>
	public class CGameSetting
	{
	#region Singleton
		/// <summary>
		/// 自我引用的实例
		/// </summary>
		private static CGameSetting s_Instance;
		
		/// <summary>
		/// 构造函数
		/// </summary>
		private CGameSetting()
		{
			// The order matters: _OnLoadUserLan falls back to MainLanguage, which only
			// _OnLoadSetting fills.
			this._OnLoadSetting("GameSetting/Setting");
			this._OnLoadUserLan("GameSetting/UserLan.cfg");
		}
		/// <summary>
		/// 获取实例
		/// </summary>
		public static CGameSetting GetInstance()
		{
			// The first call builds the instance and loads both configuration files synchronously.
			if (null == s_Instance)
				s_Instance = new CGameSetting();
			return s_Instance;
		}
	#endregion
	
	#region Propery
		private string m_curLanVal;
		/// <summary>
		/// 主包名
		/// </summary>
		public string MainPackage { get; private set; }
		/// <summary>
		/// 主语言
		/// </summary>
		public string MainLanguage { get; private set; }
		/// <summary>
		/// 当前使用的语言
		/// </summary>
		public string CurLanguage 
		{
			get { return m_curLanVal; }
			set
			{
                // Null, empty or unchanged values are ignored, so no directory is created and no
                // file is written for them.
                if (!string.Equals(m_curLanVal, value) && !string.IsNullOrEmpty(value) )
				{
					// 记录客户端语言
					m_curLanVal = value;
					CWriteVar.CreateDirectory("GameSetting");
					CWriteVar.WriteFile("GameSetting/UserLan.cfg", m_curLanVal, true);
				}
			}
		}
	#endregion
	
	#region Operation
		private void _OnLoadSetting(string configPath)
		{
			TextAsset asset = null;
			try
			{
				string data = null;
				bool openEditTestCfgEnable = false;
				if (!openEditTestCfgEnable)
				{
					asset = Resources.Load(configPath) as TextAsset;
					// If Resources.Load finds no TextAsset, asset is null and reading .text
					// throws. The exception is logged below, and MainLanguage and MainPackage stay
					// null.
					data = asset.text;
				}

				DMXmlDocument xmlDoc = DMXmlDocument.LoadXml(data);
                DMXmlNode rootNode = xmlDoc.FirstChild;
                DMXmlNodeList nodeItemLst = ( null != rootNode ) ? rootNode.ChildNodes : null;
				if (null != nodeItemLst)
				{
					for (int i = 0; i < nodeItemLst.Count; ++i)
					{
                        DMXmlNode eachItem = nodeItemLst.Item(i);
						string nameVal = eachItem.GetAttribute("name");
						// Only items named env_language and env_package are read, and if either
						// name appears twice the later value wins.
						if (string.Equals("env_language", nameVal))
						{
							this.MainLanguage = eachItem.GetAttribute("value");
						}
						else if (string.Equals("env_package", nameVal))
						{
							this.MainPackage = eachItem.GetAttribute("value");
						}
					}
				}
			}
			catch (System.Exception e)
			{
				IHelp.GetLogManager().LogFile(e.ToString());
			}
			finally
			{
				if (null != asset)
				{
					// Unloading happens in finally, so the TextAsset is released whether parsing
					// succeeded or threw.
					Resources.UnloadAsset(asset);
				}
			}
		}
		
		private void _OnLoadUserLan(string configPath)
		{
			string data = string.Empty;
			byte[] fileBytes = CReadVar.ReadFile(configPath);
			// A missing or empty file leaves data empty, which falls back to MainLanguage below.
			if (null != fileBytes && 0 < fileBytes.Length)
			{
				try
				{
					data = Encoding.UTF8.GetString(fileBytes);
				}
				catch
				{
					// A decoding failure is treated the same as an empty file.
					data = string.Empty;
				}
			}
			if(!string.IsNullOrEmpty(data))
			{
				// Trimming stops a trailing newline or spaces in the file from becoming part of
				// the language value.
				m_curLanVal = data.Trim();
			}
			else
			{
				m_curLanVal = this.MainLanguage;
			}
			// This can be null when the setting had no env_language and there is no user file.
			CLocalizationManager.currentLanguage = m_curLanVal;
		}
	#endregion
    } // end of class CGameSetting
} // end of namespace ZaldaDor
