/*
 * Wraps the CYunvaPlugin chat plugin in a singleton and defines the string formats that carry chat
 * messages through it. UserInfo packs seven sender fields into an '&'-separated string, and
 * ChatContent packs a message, with that user string embedded after its length, into a
 * '|'-separated string; each Deserialize reads back what the matching Serialize writes. Recording
 * and playback pause or resume background music around the plugin calls. Downloads run through a
 * queue whose head is the file being fetched until NextDownload moves on. Static helpers check and
 * read local chat files and turn image files into textures.
 */
using ZaldaDor.Framework.IO;
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using System.IO;
using ZaldaDor.Framework.Misc;

//yunva sdk
namespace ZaldaDor.Framework.Plugin
{
    public class CYunvaSDK
    {
        public const string OBJECT_TAG = "YunvaApi"; // Unity Object的名字

        public const string CHAT_MSG_TEXT = "TEXT";   // 文本消息类型
        public const string CHAT_MSG_IMAGE = "IMAGE"; // 图像消息类型
        public const string CHAT_MSG_VOICE = "VOICE"; // 语音消息类型
        public const string CHAT_MSG_REDBAG = "REDBAG"; // 红包消息类型

        public const string CHAT_TYPE_SCENE = "scene"; // 场景聊天
        public const string CHAT_TYPE_ROOM = "room";   // 房间聊天
        public const string CHAT_TYPE_GUILD = "guild"; // 公会聊天
        public const string CHAT_TYPE_PRIVATE = "personal"; // 私人聊天

        /// <summary>
        /// Sender details carried with each chat message as one '&amp;'-separated string.
        /// </summary>
        public class UserInfo
        {
            /// <summary>
            /// Output order is sex, vip level, member level, photo id, status, user id, name, which
            /// is not the parameter order; name comes last so it may contain '&amp;'.
            /// </summary>
            public static string SerialUserInfo(long photo_id,int sex, int vip_level, int member_level, string name, int status, long userid)
            {
                return sex.ToString() + '&' + vip_level.ToString() + '&' + member_level.ToString() + '&' + photo_id.ToString() + '&' + status.ToString() + '&' + userid.ToString() + '&' + name;
            }

            public UserInfo(long photo_id, int sex, int vip_level, int member_level, string name, int status, long userid)
            {
                m_sex = sex;
                m_vip_level = vip_level;
                m_member_level = member_level;
                m_photo_id = photo_id;
                m_name = name;
                m_status = status;
                m_userid = userid;
            }
        
            public UserInfo(string string_user_info)
            {
                Deserialize(string_user_info);
            }
        
            /// <summary>
            /// Reads the six numeric fields by position and takes the name as everything after the
            /// sixth '&amp;', so an '&amp;' inside the name survives. Fewer than six fields or a
            /// non-number throws, and the exception reaches the constructor's caller.
            /// </summary>
            private void Deserialize(string serializedInfo)
            {
                try
                {
                    string[] details = serializedInfo.Split( '&' );
                    int idx = -1;
                    m_sex = Convert.ToInt32(details[++idx]);
                    m_vip_level = Convert.ToInt32(details[++idx]);
                    m_member_level = Convert.ToInt32(details[++idx]);
                    m_photo_id = Convert.ToInt64(details[++idx]);
                    m_status = Convert.ToInt32(details[++idx]);
                    m_userid = Convert.ToInt64(details[++idx]);
                    // Six field lengths plus six separators: for 1&2&3&4&0&99&Bob the lengths add
                    // up to 7, plus 6 gives 13, and Substring(13) is Bob.
                    int beginIndex = details[0].Length + details[1].Length + details[2].Length + details[3].Length + details[4].Length + details[5].Length + (idx + 1);
                    m_name = serializedInfo.Substring(beginIndex);
                }
                catch( Exception e )
                {
                    throw e;
                }
            }
        
            public string Serialize()
            {
                return SerialUserInfo(m_photo_id, m_sex, m_vip_level, m_member_level, m_name, m_status, m_userid);
            }
        
            public int Sex { get { return m_sex;} }
            public int VipLevel { get { return m_vip_level;} }
            public int MemberLevel { get { return m_member_level;} }
            public long PhotoId { get { return m_photo_id;} }
            public string Name { get {return m_name;} }
            public int status { get { return m_status; } }
            public long UserID { get { return m_userid; } }

            private int m_sex;
            private int m_vip_level;
            private int m_member_level;
            private long m_photo_id;
            private string m_name;
            private int m_status;
            private long m_userid;
        }

        /// <summary>
        /// The identity argument fills the status slot.
        /// </summary>
        public static string SerialUserInfo(long photo_id, int sex, int vip_level, int member_level, string name, int identity, long userid)
        {
            return UserInfo.SerialUserInfo(photo_id, sex, vip_level, member_level, name, identity, userid);
        }

        /// <summary>
        /// One chat message. Its serialized form has nine '|'-separated fields: field 6 is the
        /// length of the embedded UserInfo string in field 7, and field 8 is the message text.
        /// </summary>
        public class ChatContent
        {

		    public ChatContent( string serializedInfo )
		    {
                Deserialize(serializedInfo);
		    } 

		    public ChatContent( bool isHistory, string receive_id , string type , string time , string sender_id, string extMsg , string sender_extra_info , string msg)
			{
                Initialize(isHistory, receive_id, type, time, sender_id, extMsg, sender_extra_info, msg);
			}

			/// <summary>
			/// Only this setter stores the red bag id; Serialize does not write it, so it is not
			/// part of the serialized string.
			/// </summary>
			public void SetData (int redbagId)
			{
				m_redbagID = redbagId;
			}

		    /// <summary>
		    /// sender_extra_info must be in UserInfo format, or the UserInfo constructor throws out
		    /// of here. m_sender_id keeps the raw argument, while GetSenderId reads the user id
		    /// from the sender info.
		    /// </summary>
		    private void Initialize( bool isHistory , string receive_id , string type , string time , string sender_id, string extMsg , string sender_extra_info , string msg )
		    {
                m_isHistory = isHistory;
			    m_receiver_id = receive_id;
			    m_type = type;
                m_sender_info = new UserInfo(sender_extra_info);

                try
                {
                    // A time not in yyyy-MM-dd HH:mm:ss form is replaced by the current local time
                    // instead of failing.
                    m_time = DateTime.ParseExact(time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
                }
                catch
                {
                    m_time = DateTime.Now;
                }

			    m_sender_id = sender_id;

			    m_message = msg;
			    // extMsg is the small picture name only for IMAGE messages; others get an empty
			    // string.
			    if ( CHAT_MSG_IMAGE == type )
			    {
				    m_smallPic = extMsg;
			    }
                else
                {
                    m_smallPic = "";
                }

                m_voicetext = "";
                if( CHAT_MSG_VOICE == type )
                {
                    UnityEngine.Debug.Log("ChatContent construct with 6 args. voiceLen :" + extMsg + " ,msg :" + msg);
                    try
                    {
                        // For VOICE, extMsg is length^text: 3.5^hello gives a length of 3.5 and
                        // the text hello, a bare 3.5 leaves the text empty, and an unparsable
                        // length becomes 0.
                        string[] values = extMsg.Split('^');
                        m_voiceLen = (float)Convert.ToDouble(values[0]);
                        if (values.Length > 1)
                            m_voicetext = values[1];
                    }
                    catch
                    {
                        m_voiceLen = 0f;
                        Debug.Log("ChatContent m_voiceLen = System.Convert.ToInt32( voiceLen ) exception");
                    }
			    }
                else
                {
                    // -1 marks a message that is not voice, distinct from the 0 of a voice message
                    // with a bad length.
                    m_voiceLen = -1f;
                }
		    }
		
		    /// <summary>
		    /// Writes the same ext layout that Initialize reads and prefixes the user string with
		    /// its length, so Deserialize can cut it out even if it holds '|'.
		    /// </summary>
		    public string Serialize()
		    {
			    string ext = "";
			    if( CHAT_MSG_IMAGE == m_type )
			    {
				    ext = m_smallPic;
			    }
                else if (CHAT_MSG_VOICE == m_type)
                {
                    ext = m_voiceLen + "^" + m_voicetext;
			    }
			
			    string userInfo = m_sender_info.Serialize();
			
			    return string.Format( MessageFromat , m_isHistory ? "true" : "false" , 
									                m_receiver_id ,
									                m_type , 
									                m_time.ToString( "yyyy-MM-dd HH:mm:ss" ),
									                m_sender_id ,
									                ext, userInfo.Length , userInfo, m_message
								                );
		    }

		    /// <summary>
		    /// The split is used only to read the first seven fields, so those must not contain
		    /// '|'. The user info and message are then cut from the original string by position, so
		    /// the message may contain '|'.
		    /// </summary>
		    private void Deserialize(string serializedInfo)
		    {
                UnityEngine.Debug.Log("ParseChatContent : " + serializedInfo);
			    string [] details = serializedInfo.Split('|');
			
			    try
			    {
				    int info_length = Convert.ToInt32( details[6] );

                    // Seven field lengths plus seven separators. If fields 0 to 6 are 5, 2, 4, 19,
                    // 2, 0 and 2 characters long, the sum is 34, so user info starts at 41; with a
                    // length of 20 it ends at 61 and the message starts at 62.
                    int beginIndex = details[0].Length + details[1].Length + details[2].Length + details[3].Length
                        + details[4].Length + details[5].Length + details[6].Length + 7;
                    int msgIndex = beginIndex + info_length + 1;
				    // The first field counts as true for any casing of true; anything else is
				    // false.
				    this.Initialize(
                        ("true".CompareTo(details[0].ToLower()) == 0), 
						details[1] , details[2] , 
						details[3] , details[4] , 
						details[5] , serializedInfo.Substring( beginIndex , info_length ), serializedInfo.Substring(msgIndex )
					);
			    }
			    catch( Exception e )
			    {
				    throw e;
			    }
		    }
		
		    public UserInfo GetSenderInfo()
		    {
			    return m_sender_info;
		    }
		
		    public bool IsHistory()
		    {
			    return m_isHistory;
		    }
		
		    public string GetReceiveId()
		    {
			    return m_receiver_id;
		    }
		
		    public string GetMsgType()
		    {
			    return m_type;
		    }
		
		    public string GetTime()
		    {
			    return m_time.ToString("yyyy-MM-dd HH:mm:ss");
		    }
		
		    public string GetSenderId()
		    {
			    return m_sender_info.UserID.ToString();
		    }
		
		    public string GetMessage()
		    {
			    return m_message;
		    }

            public float GetVoiceLen()
            {
                return m_voiceLen;
            }

            public string GetVoiceText()
            {
                return m_voicetext;
            }
		
		    public string GetSmallPic()
		    {
			    return m_smallPic;
		    }

			public int GetRedbagID(){
				return m_redbagID;
			}
		
		    /// <summary>
		    /// Field order shared by Serialize and Deserialize.
		    /// </summary>
		    private const string MessageFromat = "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}";
		    private bool m_isHistory;
		    private string m_receiver_id;
		    private string m_type;
		    private string m_sender_id;
		    private string m_message;
		    private string m_smallPic;
            private string m_voicetext;
            private float m_voiceLen;
		    private DateTime m_time;
		    private UserInfo m_sender_info;	
			private int m_redbagID;
        }
    
        /// <summary>
        /// True only for an existing file longer than 10 bytes; an empty name, a missing file or
        /// any IO error gives false.
        /// </summary>
        public static bool IsFileValid(string fileFullPath)
        {
            if (string.IsNullOrEmpty(fileFullPath))
            {
                return false;
            }
			if (!File.Exists(fileFullPath))
			{
				return false;
			}
			try
			{
				FileStream file = File.OpenRead(fileFullPath);
				int fileLength = (int)file.Length;
				file.Close();
                file = null;

				if (0 >= fileLength)
				{
					return false;
				}
				return fileLength > 10;
			}
			catch
			{
				return false;
			}
        }

        /// <summary>
        /// Returns the whole file as bytes, or null for an empty path, a missing or empty file, or
        /// an IO error; each case writes its own numbered debug log.
        /// </summary>
        public static byte[] ReadChatFile(string fileFullPath)
        {
            if (string.IsNullOrEmpty(fileFullPath))
            {
                Debug.Log("ReadChatFile 1");
                return null;
            }
			if (!File.Exists(fileFullPath))
			{
				Debug.Log("ReadChatFile 2");
				return null;
			}
			try
			{
				FileStream file = File.OpenRead(fileFullPath);
				int fileLength = (int)file.Length;
				if (0 >= fileLength)
				{
					Debug.Log("ReadChatFile 3");
					file.Close();
					return null;
				}
				byte[] buf = new byte[fileLength];
				file.Read(buf, 0, fileLength);
				file.Close();

                file = null;
				return buf;
			}
			catch
			{
                Debug.Log("ReadChatFile 4");
				return null;
			}
        }

        
        static CYunvaSDK s_instance = null;

        /// <summary>
        /// Creates the download queue and the plugin singleton up front.
        /// </summary>
        private CYunvaSDK()
        {
            m_downloadList = new List<string>();
            CYunvaPlugin.GetInstance();
        }

        public static CYunvaSDK GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CYunvaSDK();
            }
            return s_instance;
        }

        public void InitService(string userId, string nickname, bool bDebug)
        {
            CYunvaPlugin.GetInstance().InitService(userId, nickname, bDebug);
        }

        /// <summary>
        /// Leaves the current chat before joining, and always joins as a scene chat.
        /// </summary>
        public void joinChat(string channelId)
        {
            LeaveChat();
            CYunvaPlugin.GetInstance().joinChat(CHAT_TYPE_SCENE, channelId);
        }

        public void LeaveChat()
        {
            CYunvaPlugin.GetInstance().LeaveChat();
        }

        /// <summary>
        /// Always sent on the scene chat type; returns the plugin's result.
        /// </summary>
        public bool SendMessage(string chatId, string msgType, string msg, string expand) //发送信息
        {
            return CYunvaPlugin.GetInstance().SendMessage( CHAT_TYPE_SCENE, chatId, msgType , msg , expand );
        }

        public void StartRecord(string ext)
        {
            // Names the recording after the main role's user id and the local time, as
            // userId_yyyyMMddHHmmss.amr under the user root path.
            string fileName = IHelp.GetMainRole().GetUserId().ToString()+"_" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            fileName = CIOVar.GetUserRootPath() + "/" + fileName + ".amr";

            CYunvaPlugin.GetInstance().StartRecord(fileName, ext);
            // Background music is paused after the recording starts and resumed by StopRecord.
            HideBackMusic();
        }

        public void StopRecord()
        {
            CYunvaPlugin.GetInstance().StopRecord();
            ShowBackMusic();
        }

        public void PlayAudio(string fileUrl) //With AMR
        {
            HideBackMusic();
            // curVoice holds the URL now playing and is returned by getCurVoice; StopPlay and
            // ClearCurVoice reset it to empty.
            curVoice = fileUrl;
            CYunvaPlugin.GetInstance().PlayAudio(fileUrl);
        }

        string curVoice = "";
        public string getCurVoice()
        {
            return curVoice;
        }

        public void ClearCurVoice()
        {
            curVoice = "";
        }

        public void StopPlay()
        {
            ShowBackMusic();
            curVoice = "";
            CYunvaPlugin.GetInstance().StopPlay();
        }

        public void UpLoad(string fileName, string fileId)
        {
            CYunvaPlugin.GetInstance().UpLoad(fileName, fileId);
        }

        public void DownLoad(string fileUrl, string fileName, string fileId)
        {
            CYunvaPlugin.GetInstance().DownLoad(fileUrl,fileName,fileId);
        }

        public Texture2D LoadImage(string imageName)
        {
            // A trailing .jpg is cut off before reading, so a.jpg is read from the file a.
            if (imageName.EndsWith(".jpg"))
            {
                imageName = imageName.Substring(0, imageName.Length - 4);
            }

            string wrapedImageName = imageName;
            UnityEngine.Debug.Log("LoadImage fullPath: " + imageName);

            byte[] data = ReadChatFile(wrapedImageName);
            // Needs more than 10 bytes; the 1x1 RGB24 texture is only a placeholder that
            // Texture2D.LoadImage resizes to the decoded image.
            if( null != data && data.Length > 10 )
            {
                Texture2D ret = new Texture2D( 1, 1,TextureFormat.RGB24 , false );
                ret.LoadImage(data); 
                UnityEngine.Debug.Log("LoadImage Success , fullPath: " + imageName);
                return ret;
            }
            UnityEngine.Debug.Log("LoadImage Failed , fullPath: " + imageName);
            return null;
        }

		public static void OpenPhotoLib( CSnapshot.OnDoneCallback callback )
		{
            // Looks up the scene object named uiCamera and returns without calling back if that
            // object or its CMonoSnapLib component is missing.
            GameObject camera = GameObject.Find("uiCamera");
            CMonoSnapLib photoLib = (null != camera) ? camera.GetComponent<CMonoSnapLib>() : null;
            if(photoLib == null) return;
			photoLib.SnapFromPhotoLib( callback , null );
		}
        //外部统一调用的后台下载接口，完成后检查下载队列，查找到下一个要下载的文件
        List<string> m_downloadList; 
        /// <summary>
        /// An empty URL or name returns false. Otherwise returns true, even for a duplicate, which
        /// is ignored.
        /// </summary>
        public bool AddDownload(string fileUrl, string fileName)
        {
            if(string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(fileUrl))
            {
                return false;
            }
            
            // Entries are url|name, and the head entry is the one being downloaded, so a download
            // starts here only when the queue was empty.
            if(!m_downloadList.Contains(fileUrl + "|" + fileName))
            {              
                if( 0 == m_downloadList.Count)
                {
                    DownLoad(fileUrl,fileName, "");
                }

                m_downloadList.Add(fileUrl + "|" + fileName);
            }
            return true;
        }

        /// <summary>
        /// Drops the head, taken as finished, and starts the next entry; returns false when nothing
        /// is left to start.
        /// </summary>
        public bool NextDownload()
        {
            if( 0 == m_downloadList.Count)
                return false ;

            m_downloadList.RemoveAt(0);

            if (m_downloadList.Count > 0)
            {                
                string[] temp = m_downloadList[0].Split(new char[] { '|' });

                // An entry that splits into fewer than two parts stays at the head without being
                // started.
                if (temp.Length < 2)
                    return false;

                DownLoad(temp[0], temp[1], "");
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Pauses only when the sound manager reports root music playing; otherwise does nothing.
        /// </summary>
        public void HideBackMusic()
        {
            if (CRoot.GetInstance().GetSoundManager().IsRootPlaying())
            {
                CRoot.GetInstance().GetSoundManager().AutoPlayPause();
            }
        }

        /// <summary>
        /// Counterpart of HideBackMusic: calls AutoPlayPause only when root music is not playing.
        /// </summary>
        public void ShowBackMusic()
        {
            if (!CRoot.GetInstance().GetSoundManager().IsRootPlaying())
            {
                CRoot.GetInstance().GetSoundManager().AutoPlayPause();
            }
        }
    }

}
