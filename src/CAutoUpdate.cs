/*
 * Runs the app-package version check before login and reports the outcome to a login UI object.
 * CheckUpdate finds the UI target and deletes any leftover downloaded package. If a request URL is
 * configured, it queues a web fetch, and CPkgVersionCheckMsg compares the fetched version with the
 * local one. A newer remote version is handed to the native update plugin; any other result ends
 * the check. The remaining handlers pass the plugin's progress, size confirmation, errors and
 * completion on to m_LoginTarget as SetStep, SetDesc and CheckEnd messages, and skip them while it
 * is null.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class CAutoUpdate : MonoBehaviour
{
	/// <summary>
	/// Web request whose completion handler parses the remote version and picks between a full
	/// update and ending the check; m_updateInstance must be set before it is queued.
	/// </summary>
	class CPkgVersionCheckMsg:CThreadMsgWebGet
	{
		public CAutoUpdate m_updateInstance;
		
		public override void OnEndExcute()
		{
			string pkg_version = null;
			// A failed request or an empty body leaves pkg_version null, which counts as no update
			// needed.
			if (IsSuccess() && GetSize() > 0)
			{
				try
				{
					pkg_version = Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
					int len = pkg_version.IndexOf('\n');
					if (0 < len)
					{
						pkg_version = pkg_version.Remove(len);
					}
				}
				catch
				{
					// Any exception while decoding or trimming throws the version away, so the
					// check ends without an update.
					pkg_version = null;
				}
			}
			
			base.OnEndExcute();
			
			bool needfullupdate = false;
			if (!string.IsNullOrEmpty(pkg_version))
			{
				String local_version = CSystemTool.GetInstance().GetAppVersion();
				IHelp.GetLogManager().LogFile("LOCAL=> [" + local_version + "]  REMOTE=> [" + pkg_version + "]");
				
				String[] local_version_values = local_version.Split('.');
				String[] pkg_version_values = pkg_version.Split('.');
				
				// Versions with different segment counts, such as local 1.2 against remote 1.2.1,
				// are not compared and do not trigger an update.
				if (local_version_values != null && pkg_version_values != null 
				    && local_version_values.Length == pkg_version_values.Length && pkg_version_values.Length > 0)
				{
					//逐段数字匹配
					for (int i = 0; i < local_version_values.Length; i++)
					{
						// The first segment that differs decides. Local 1.10.0 against remote
						// 1.9.9 stops at 10 > 9 with no update, while 1.2.3 against 1.3.0 stops at
						// 2 < 3 and updates. Equal versions fall through with no update.
						int localNum = 0;
						CMiscHelp.ToInt(local_version_values[i], ref localNum);
						
						int remoteNum = 0;
						CMiscHelp.ToInt(pkg_version_values[i], ref remoteNum);
						
						if (localNum < remoteNum)
						{
							needfullupdate = true;
							break;
						}
						else if (localNum > remoteNum)
						{
							needfullupdate = false;
							break;
						}
					}
				}
			}
			
			if (needfullupdate)
			{
				m_updateInstance.OnStartFullUpdateImpl(pkg_version);
			}
			else
			{
				m_updateInstance.CallCheckEnd();
			}
		}
	}
	
	/// <summary>
	/// Receives the SetDesc, SetStep and CheckEnd messages; OnPageInit sets it, and it stays null
	/// if neither lookup finds the object.
	/// </summary>
	private Transform m_LoginTarget;
	
	
	private bool	isPageInit = false;

	public void OnPageInit()
	{	
		if (isPageInit)
			return;
		
		isPageInit = true;

		// A global search by name comes first; the parent's child named logicRoot is the fallback.
		GameObject login = GameObject.Find("logicRoot");
		if (null != login)
		{
			m_LoginTarget = login.transform;
		}
		else if (null != transform.parent)
		{
			m_LoginTarget = transform.parent.Find("logicRoot");
		}
	}

	public void CheckUpdate()
	{
		OnPageInit();
		CSystemTool.GetInstance().ClearSystemMemory();
        IHelp.GetLogManager().LogFile("Setting Name : " + CNetServerConfig.GetInstance().GetCurSetting());
		// This is the same path OnContinueUpdate downloads into, so a package left from an earlier
		// run is removed before a new check.
		string delFile = CIOVar.GetUserRootPath() + "/update_temp.apk";
		if (File.Exists(delFile))
		{
			File.Delete(delFile);
		}

		bool needcheck = false;
		string request_url = CNetServerConfig.GetInstance().GetConfigString("appVersionRequest", "");
		if (!string.IsNullOrEmpty(request_url))
		{
			needcheck = true;
		}

		if (needcheck)
		{
			CPkgVersionCheckMsg msg = new CPkgVersionCheckMsg();
			msg.m_updateInstance = this;
			msg.SetUrl(request_url);
			// The result arrives in CPkgVersionCheckMsg.OnEndExcute; nothing is sent to the login
			// target on this path until then.
			CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, msg);
		}
		else
		{
			CallCheckEnd();
		}
	}

	private void OnStartFullUpdateImpl(string versionName)
	{
		String appVersionRequest = CNetServerConfig.GetInstance().GetConfigString("appVersionRequest", "");
		String appVersionUpdate = CNetServerConfig.GetInstance().GetConfigString("appVersionUpdate", "");
				
		bool result = CAutoUpdatePlugin.GetInstance().BelterioCheckUpdate_Android(appVersionRequest, 
                        appVersionUpdate, versionName);
		// A false result from the plugin ends the check; a true one only shows the check_update
		// text and leaves the check open.
		if (result)
		{
			if (m_LoginTarget != null)
			{
				m_LoginTarget.SendMessage("SetDesc", CTextHelp.GetInstance().GetText("check_update"),
				                          SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			CallCheckEnd();
		}
	}
	
	/// <summary>
	/// Callback of the confirm box pushed by CheckResult, whose data array holds the request and
	/// update strings. A missing array or an empty string sends CheckEnd instead of starting the
	/// download.
	/// </summary>
	public void OnContinueUpdate(bool bConfirmed, CDataArray userData)
	{
		if (null == userData)
		{
			Debug.Log("OnContinueUpdate: userData is null");
			if (m_LoginTarget != null)
			{
				m_LoginTarget.SendMessage("CheckEnd", SendMessageOptions.DontRequireReceiver);
			}
			
			return;
		}
		
		// Index 0 is read as appVersionRequest and index 1 as appVersionUpdate. The call below
		// passes them back in request, update order.
		String appVersionUpdate = userData.GetWideStr(1, "");
		String appVersionRequest = userData.GetWideStr(0, "");
		
		if (string.IsNullOrEmpty(appVersionUpdate) || string.IsNullOrEmpty(appVersionRequest))
		{
			Debug.Log("OnContinueUpdate: invalid params");
			if (m_LoginTarget != null)
			{
				m_LoginTarget.SendMessage("CheckEnd", SendMessageOptions.DontRequireReceiver);
			}
			
			return;
		}
		String downLoadPath = CIOVar.GetUserRootPath() + "/update_temp.apk";
		CAutoUpdatePlugin.GetInstance().BelterioStartUpdate_Android(appVersionRequest,
		                       appVersionUpdate,
		                       downLoadPath);
		
		if (m_LoginTarget != null)
		{
			m_LoginTarget.SendMessage("SetDesc", CTextHelp.GetInstance().GetText("check_update"),
			                          SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void WaitforInstall()
	{
		Debug.Log("WaitforInstall");
		if (m_LoginTarget != null)
		{
			m_LoginTarget.SendMessage("SetDesc", CTextHelp.GetInstance().GetText("install_update"),
			                          SendMessageOptions.DontRequireReceiver);
		}
	}
	private void DownloadProgress(string msg)
	{
		if (m_LoginTarget != null)
		{
			m_LoginTarget.SendMessage("SetStep", msg, SendMessageOptions.DontRequireReceiver);
			m_LoginTarget.SendMessage("SetDesc", CTextHelp.GetInstance().GetText("download_Update"),
			                          SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// msg has the form request&amp;length&amp;update. Only the first two parts are taken from the
	/// split, and update is the rest of the string, so it may itself contain '&amp;'. For
	/// a&amp;2048&amp;b&amp;c the substring starts at 4 + 1 + 2 = 7 and gives b&amp;c.
	/// </summary>
	private void CheckResult(string msg)
	{
		Debug.Log("CheckResult:" + msg);
		string[] msgPart = msg.Split('&');
		
		string length_text = msgPart[1];
		string appVersionRequest = msgPart[0];
		string appVersionUpdate = msg.Substring(length_text.Length + appVersionRequest.Length + 2);
		
		CDataArray data = new CDataArray();
		data.Push(appVersionRequest);
		data.Push(appVersionUpdate);
		int fileSize = 0;
		try
		{
			// A length that is not an int ends the check without asking the user.
			fileSize = Convert.ToInt32(length_text);
		}
		catch
		{
			if (m_LoginTarget != null)
			{
				m_LoginTarget.SendMessage("CheckEnd", SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		// Converts bytes to megabytes, e.g. 2097152 gives 2.0, which is formatted into the
		// localized size prompt.
		float fSize = fileSize / (1024.0f*1024.0f);
		string str = CTextHelp.GetInstance().GetText("auto_update_please_check_net_state");
		str = string.Format(str, fSize);
		CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, str, OnContinueUpdate, data);
	}

	/// <summary>
	/// msg chooses the suffix of the localized error key; whichever button is pressed,
	/// OnContinueGame ends the check.
	/// </summary>
	void UpdateError(string msg)
	{
		Debug.Log("UpdateError:" + msg);
		string str = CTextHelp.GetInstance().GetText("auto_update_error_" + msg);
		CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, str, OnContinueGame, null);
		
	}
	
	public void OnContinueGame(bool bConfirmed, CDataArray userData)
	{
		CallCheckEnd();
	}
	 
	void UpdateFinish(string msg)
	{
		if (m_LoginTarget == null)
			return;

		m_LoginTarget.SendMessage("CheckEnd", SendMessageOptions.DontRequireReceiver);
		m_LoginTarget.SendMessage("SetDesc", CTextHelp.GetInstance().GetText("lastest_version_now"),
		                          SendMessageOptions.DontRequireReceiver);
	}

	private void CallCheckEnd()
	{
		if (null != m_LoginTarget)
		{
			m_LoginTarget.SendMessage("CheckEnd", SendMessageOptions.DontRequireReceiver);
		}
	}
}
