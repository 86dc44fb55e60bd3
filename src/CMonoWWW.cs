/*
 * Moves files between local storage and a remote server from a Unity component: each frame Update
 * takes at most one download task and one upload task from CURLManager. A download is served from
 * the local cache directory when the file already exists; otherwise it runs in two web-thread
 * steps, first fetching a page whose text is the file's address (CGetRealURLMsg), then fetching
 * that address and caching the bytes (CMonoFileUpdateMsg). Every download path hands a result or
 * null to CURLManager, ends the task and clears m_bOnGet, which is the only thing that lets the
 * next download start. Uploads read a full file and its "_s" file from the user root, post both as
 * multipart form data on a worker thread, and report the outcome through SetPostResult and a hint.
 */
using System;
using System.Collections;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Framework.URL;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using ZaldaDor;

public class CMonoWWW : MonoBehaviour
{
	private const string boundary = "---------------------------***********";

	/// <summary>
	/// Joined with the user id through SIGN_FORMAT and hashed in GetMD5 to make the "sign" form
	/// field.
	/// </summary>
	private const string SIGN_SECRET = "YOUR_SIGN_SECRET";

	private const string SIGN_FORMAT = "userId={0}&secret={1}";
	/// <summary>
	/// True while a download is in flight; Update takes no new download task until a completion
	/// path resets it, so downloads run one at a time.
	/// </summary>
	private bool m_bOnGet;

	private void Awake()
	{
		m_bOnGet = false;
	}

	/// <summary>
	/// First download step: its response body is read as UTF-8 text and treated as the address of
	/// the actual file.
	/// </summary>
	private class CGetRealURLMsg : CThreadMsgWebGet
	{
		public CMonoWWW m_monoTarget = null;
		public string m_keyUrlName = "";
		public string m_localFull = "";

		public override void OnEndExcute()
		{
			if (!this.IsSuccess())
			{
				this.SetUrlFailed();
			}
			else
			{
				string eString = (0 < this.GetSize()) ? System.Text.Encoding.UTF8.GetString(this.GetBuffer(), 0, this.GetSize()) : string.Empty;
				if (!string.IsNullOrEmpty(eString))
				{
					// Keys ending in "_s" had that suffix removed before the page address was
					// built; putting it back on the returned address asks for the "_s" variant of
					// the file.
					if (this.m_keyUrlName.EndsWith("_s"))
					{
						eString += "_s";
					}
					CMonoFileUpdateMsg message = new CMonoFileUpdateMsg();
					message.m_keyUrlName = this.m_keyUrlName;
					message.m_monoTarget = this.m_monoTarget;
					message.m_localFull = this.m_localFull;
					message.SetUrl(eString);
					CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, message);
				}
				else
				{
					this.SetUrlFailed();
				}
			}
			base.OnEndExcute();
		}

		/// <summary>
		/// Clears the busy flag and ends the task with no data, so waiters see a failure and Update
		/// can pop the next task.
		/// </summary>
		private void SetUrlFailed()
		{
			this.m_monoTarget.m_bOnGet = false;
			CURLManager.GetInstance().SetTaskTarget(this.m_keyUrlName, null, 0, 0);
			CURLManager.GetInstance().OnTaskEnd(this.m_keyUrlName);
		}
	}

	/// <summary>
	/// Second download step: fetches the resolved address, writes the bytes to m_localFull, then
	/// hands them to CURLManager under the original key.
	/// </summary>
	private class CMonoFileUpdateMsg : CThreadMsgWebGet
	{
		public CMonoWWW m_monoTarget = null;
		public string m_keyUrlName = "";
		public string m_localFull = "";

		public override void OnBackGroundExcuteEnd()
		{
			// An empty or failed response leaves any existing cache file untouched.
			if (this.IsSuccess() && 0 < this.GetSize())
			{
				CWriteVar.WriteFile(this.m_localFull, this.GetBuffer(), 0, this.GetSize(), true);
			}
		}

		public override void OnEndExcute()
		{
			CURLManager.GetInstance().SetTaskTarget(this.m_keyUrlName, null, 0, 0);
			if (this.IsSuccess() && 0 < this.GetSize())
			{
				// Publishes the downloaded bytes under the key; a failure falls to the null target
				// below, so the task always ends with a target set.
				CURLManager.GetInstance().SetTaskTarget(this.m_keyUrlName, this.GetBuffer(), 0, this.GetSize());
			}
			else
			{
				CURLManager.GetInstance().SetTaskTarget(this.m_keyUrlName, null, 0, 0);
			}
			CURLManager.GetInstance().OnTaskEnd(this.m_keyUrlName);
			// Cleared after OnTaskEnd so the next download cannot start before this one has been
			// reported.
			this.m_monoTarget.m_bOnGet = false;
			base.OnEndExcute();
		}
	}

	private void Update()
	{
		if (!this.m_bOnGet)
		{
			string urlMessage = CURLManager.GetInstance().PopTask();
			if (!string.IsNullOrEmpty(urlMessage))
			{
				this.m_bOnGet = true;
				_Get(urlMessage);
			}
		}
		// Uploads are not gated by m_bOnGet: one post task may be popped every frame, each running
		// in its own coroutine.
		string urlpost = CURLManager.GetInstance().PopPostTask();
		if (!string.IsNullOrEmpty(urlpost))
		{
			StartCoroutine("_Post2", urlpost);
		}
	}

	private void _Get(string url)
	{
		// An empty directory means no cache is used: nothing is looked up locally and
		// localFileFull stays null.
		string headStr = CURLManager.GetInstance().GetDwonloadTaskLocalDirect(url);
		bool bLoad = false;
		string localFileFull = null;
		if (!string.IsNullOrEmpty(headStr))
		{
			CWriteVar.CreateDirectory(headStr);
			localFileFull = headStr + "/" + url;
			if (CIOVar.IsFileExist(localFileFull))
			{
				bLoad = true;
			}
		}
		if (bLoad == false)
		{
			string urlPath = url;
			if (urlPath.EndsWith("_s"))
			{
				urlPath = urlPath.Substring(0, urlPath.Length - 2);
			}
			// After the "_s" strip a key must be exactly "id_name"; any other shape ends the task
			// with no target.
			string[] itemNames = urlPath.Split('_');
			if (itemNames.Length == 2)
			{
				string baseUrl = "{0}/{1}.html";
				int MAX_LEN = 16;
				int BREAK_LEN = 4;
				string preStr = "";
				// The id is zero-padded to 16 characters and cut into four-character directory
				// levels. For url "123_abc", itemstr is "0000000000000123", preStr becomes
				// "0000/0000/0000/0123", and fUrl is "0000/0000/0000/0123/123_abc.html".
				string itemstr = itemNames[0].PadLeft(MAX_LEN, '0');
				int preIndex = 0;
				string breakStr = itemstr.Substring(preIndex, BREAK_LEN);
				while (!string.IsNullOrEmpty(breakStr))
				{
					preIndex += BREAK_LEN;
					preStr += breakStr;
					if (preIndex < itemstr.Length)
					{
						preStr += "/";
						breakStr = itemstr.Substring(preIndex, BREAK_LEN);
					}
					else
					{
						// Once preIndex reaches the end, Substring(preIndex) yields the empty
						// string, which stops the loop without adding a trailing slash.
						breakStr = itemstr.Substring(preIndex);
					}
				}
				string fUrl = string.Format(baseUrl, preStr, urlPath);
				string realUrl = CURLManager.StaticGetUrl() + fUrl;
				CGetRealURLMsg message = new CGetRealURLMsg();
				message.m_keyUrlName = url;
				message.m_monoTarget = this;
				message.m_localFull = localFileFull;
				message.SetUrl(realUrl);
				CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, message);
			}
			else
			{
				CURLManager.GetInstance().OnTaskEnd(url);
				this.m_bOnGet = false;
			}
		}
		else
		{
			// A cache hit completes at once in this frame; a null read is passed on with length 0.
			byte[] result = CReadVar.ReadFile(localFileFull);
			CURLManager.GetInstance().SetTaskTarget(url, result, 0, (result != null) ? result.Length : 0);
			CURLManager.GetInstance().OnTaskEnd(url);
			this.m_bOnGet = false;
		}
	}

	private IEnumerator _Post2(string url)
	{
		string filePath = url;
		WWW www = new WWW("file://" + CIOVar.GetUserRootPath() + "/" + filePath);
		yield return www;

		if (www.bytes != null)
		{
			byte[] bigImage = www.bytes;
			string uploadFileSmall = url + "_s";
			WWW wwwSmall = new WWW("file://" + CIOVar.GetUserRootPath() + "/" + uploadFileSmall);
			yield return wwwSmall;
			if (wwwSmall.bytes != null)
			{
				byte[] smallImage = wwwSmall.bytes;

				string fileExpendName = CURLManager.GetInstance().GetPostTaskExpendName(url);

				string resultStr = null;
				System.Net.HttpStatusCode code = HttpStatusCode.InternalServerError;
				string postUrl = CURLManager.StaticPosUrl();
				// Everything the worker thread needs is read here in the coroutine. The thread
				// then touches only these locals, plus code and resultStr, which it writes.
				string userId = IHelp.GetMainRole().GetUserId().ToString();
				System.Threading.Thread postThread = new System.Threading.Thread(() =>
				{
					code = HttpPostData(
							postUrl,
							url,
							fileExpendName,
							userId,
							bigImage,
							smallImage,
							ref resultStr);
				});
				postThread.IsBackground = true;
				postThread.Start();
				// Polls once per frame instead of blocking; by the time Join runs the thread has
				// finished, so Join returns at once.
				while (postThread.IsAlive)
				{
					yield return null;
				}
				postThread.Join();

				int status = (int)code;
				// Any 2xx status counts as success, for example 200 or 201. The
				// InternalServerError default (500) stays when the request threw.
				bool success = (200 <= status && 300 > status) ? true : false;
				CURLManager.GetInstance().SetPostResult(url, success);
				if (success == true)
				{
					CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("UploadSuccess"), true);
				}
				else
				{
					CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("UploadFailed"), true);
					IHelp.GetLogManager().LogFile("[Error]:UploadFailed,File:"+url+"\r\nErrorCode:"+((int)code).ToString());
				}
			}
			else
			{
				CURLManager.GetInstance().SetPostResult(url, false);
				IHelp.GetLogManager().LogFile("[Error]:Post Failed Get Local Path: " + uploadFileSmall);
				
			}
		}
		else
		{
			CURLManager.GetInstance().SetPostResult(url, false);
			IHelp.GetLogManager().LogFile("[Error]:Post Failed Get Local Path: " + filePath);
			
		}
	}

	/// <summary>
	/// Fills SIGN_FORMAT with the user id and secret and returns its MD5 as an upper-case hex
	/// string, which is sent as the "sign" field.
	/// </summary>
	private static string GetMD5(string userID)
	{
		string sourceStr = string.Format(SIGN_FORMAT, userID, SIGN_SECRET);
		string hashStr = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sourceStr, "MD5").ToUpper();
		return hashStr;
	}

	/// <summary>
	/// The body holds two file parts, then plain fields, each preceded by the delimiter line.
	/// bigFileData is named fileName + expendName and smallFileData is named fileName + "_s" +
	/// expendName; the plain fields are fileName, userId and sign. Returns the response status, or
	/// InternalServerError if a WebException is thrown.
	/// </summary>
	private static HttpStatusCode HttpPostData(string url, string fileName, string expendName, string userId, byte[] bigImage, byte[] smallImage, ref string resultStr)
	{
		HttpStatusCode code = HttpStatusCode.InternalServerError;
		MemoryStream memStream = new MemoryStream();
		byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("-----------------------------***********\r\n");
		byte[] lengthbytes = System.Text.Encoding.ASCII.GetBytes("\r\n");

		string formdataTemplate = "";
		byte[] formitembytes = null;

		formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";

		System.String utf8String = null;
		utf8String = string.Format(formdataTemplate, "bigFileData",fileName + expendName);
		formitembytes = System.Text.Encoding.UTF8.GetBytes(utf8String);

		memStream.Write(boundarybytes, 0, boundarybytes.Length);
		memStream.Write(formitembytes, 0, formitembytes.Length);
		memStream.Write(bigImage, 0, bigImage.Length);
		memStream.Write(lengthbytes, 0, lengthbytes.Length);

		utf8String = string.Format(formdataTemplate, "smallFileData", fileName + "_s" + expendName);
		formitembytes = System.Text.Encoding.UTF8.GetBytes(utf8String);

		memStream.Write(boundarybytes, 0, boundarybytes.Length);
		memStream.Write(formitembytes, 0, formitembytes.Length);
		memStream.Write(smallImage, 0, smallImage.Length);
		memStream.Write(lengthbytes, 0, lengthbytes.Length);

		formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";
		utf8String = string.Format(formdataTemplate, "fileName", fileName);
		formitembytes = System.Text.Encoding.UTF8.GetBytes(utf8String);

		memStream.Write(boundarybytes, 0, boundarybytes.Length);
		memStream.Write(formitembytes, 0, formitembytes.Length);

		utf8String = string.Format(formdataTemplate, "userId", userId);
		formitembytes = System.Text.Encoding.UTF8.GetBytes(utf8String);
		memStream.Write(boundarybytes, 0, boundarybytes.Length);
		memStream.Write(formitembytes, 0, formitembytes.Length);

		utf8String = string.Format(formdataTemplate, "sign", GetMD5(userId));
		formitembytes = System.Text.Encoding.UTF8.GetBytes(utf8String);
		memStream.Write(boundarybytes, 0, boundarybytes.Length);
		memStream.Write(formitembytes, 0, formitembytes.Length);

		// The closing delimiter carries the trailing "--" that ends the multipart body.
		boundarybytes = System.Text.Encoding.ASCII.GetBytes("-----------------------------***********--\r\n");
		memStream.Write(boundarybytes, 0, boundarybytes.Length);

		#region Upload Proc

		// The buffered body is copied into one array so ContentLength can be set exactly before
		// the request stream is opened.
		memStream.Position = 0;
		byte[] postBuff = new byte[memStream.Length];
		memStream.Read(postBuff, 0, postBuff.Length);
		memStream.Close();

		HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
		request.KeepAlive = true;
		request.Method = "POST";
		request.Timeout = 30000;
		request.ContentType = "multipart/form-data; boundary=---------------------------***********";
		request.Headers.Add("Charset", "UTF-8");
		request.ContentLength = postBuff.Length;

		try
		{
			Stream uploadStream = request.GetRequestStream();
			uploadStream.Write(postBuff, 0, postBuff.Length);
			uploadStream.Close();

			// HttpWebRequest.GetResponse throws WebException for error statuses as well as for
			// timeouts, so in those cases code keeps InternalServerError; only timeouts are
			// logged.
			HttpWebResponse response = (HttpWebResponse)request.GetResponse();

			using (StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.GetEncoding("utf-8")))
			{
				//记录下响应的内容 
				resultStr = sr.ReadToEnd();
			}
			code = response.StatusCode;
			response.Close();
			request.Abort();
		}
		catch (WebException ex)
		{
			if (ex.Status == WebExceptionStatus.Timeout)
			{
				Debug.Log("WebException:" + ex.ToString());
			}
		}
		#endregion
		return code;
	}
}
