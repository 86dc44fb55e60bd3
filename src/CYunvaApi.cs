/*
 * Wraps the Yunva voice and chat SDK in a persistent Unity object named YunvaApi.
 * StartYunvaService creates that object once and initializes the SDK whenever the user ID differs
 * from the last one. InitYunvaService binds each callback delegate to a CChatHelper handler before
 * starting the SDK. The private callback methods take '|'-separated message strings, split them
 * into fields and forward them to those delegates. Until initialization has run, every delegate is
 * null and each callback does nothing.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Net;

/// <summary>
/// 云娃api
/// </summary>
public class CYunvaApi : MonoBehaviour
{
    //=================外部公开接口
    public delegate void OnCompletedCallback(string type, bool bResult, string fileName);
    public delegate void OnDownLoadCompleteCallback(string resType, bool result, string msg);
    public delegate void OnMsgReceiveCallback(CYunvaSDK.ChatContent content);
    public delegate void OnStopRecordCompleteCallback(string recordTime, string recordFilePath);
    public delegate void OnStopSpeechCompleteCallback(int recordTime, string filePath, string webUrl, string recordText);
    public delegate void OnUpLoadCompleteCallback(int channelType, string msgType, string userid, int voiceLen, string fileUrl, string recordText);
    //------------------------------------

    public static long s_LastUsrID = 0;
    /// <summary>
    /// s_LastUsrID starts at 0, so a user ID of 0 never triggers initialization. Calling again with
    /// the same ID only makes sure the object exists. The SDK runs in debug mode when
    /// serverEnviroment is "debug", which is also the default.
    /// </summary>
    public static void StartYunvaService(long userId, string nicknames)
    {
       GameObject apiObj = GameObject.Find("YunvaApi");

       if (null == apiObj)
       {
           apiObj = new GameObject("YunvaApi");
           apiObj.AddComponent<CYunvaApi>();
           GameObject.DontDestroyOnLoad(apiObj);          
       }

       if (s_LastUsrID != userId)
       {
           s_LastUsrID = userId;
           CYunvaApi yunvaApi = apiObj.GetComponent<CYunvaApi>();
           string serEnv =  CNetServerConfig.GetInstance().GetConfigString("serverEnviroment","debug");
           yunvaApi.InitYunvaService(userId, nicknames, serEnv == "debug");
       }
    }

    OnUpLoadCompleteCallback m_UnLoadResult = null;
    OnDownLoadCompleteCallback m_DownLoadResult = null;
    OnStopRecordCompleteCallback m_StopRecordResult  = null;
    OnCompletedCallback m_playCompleted = null;
    OnMsgReceiveCallback m_channelChatCallback;
    OnStopSpeechCompleteCallback m_StopSpeechResult = null;

    //初始化服务
    void InitYunvaService(long userId, string nickname, bool bDebug)
    {
        Debug.Log("CYunvaApi start : " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm::ss"));
        ZaldaDor.IHelp.GetLogManager().LogFile("CYunvaApi start : " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm::ss"));
        m_UnLoadResult = new OnUpLoadCompleteCallback(CChatHelper.OnUpLoadCompleteCallback);
        m_DownLoadResult = new OnDownLoadCompleteCallback(CChatHelper.OnFileCompleteCallback);
        m_StopRecordResult = new OnStopRecordCompleteCallback(CChatHelper.OnStopRecordCallback);
        m_playCompleted = new OnCompletedCallback(CChatHelper.OnVoicePlayOver);
        m_channelChatCallback = new OnMsgReceiveCallback(CChatHelper.OnReceiveChannel);
        m_StopSpeechResult = new OnStopSpeechCompleteCallback(CChatHelper.OnSpeechCallback);
        CYunvaSDK.GetInstance().InitService(userId.ToString(), nickname, bDebug);
    }

    /// <summary>
    /// Maps the SDK message type string to the chat enum. A null content or an unknown type returns
    /// the Count value, which marks an unrecognized message.
    /// </summary>
    public static enumChatMessageType GetChatType(CYunvaSDK.ChatContent content)
    {
        if (null == content)
            return enumChatMessageType.enumChatMessageType_Count;

        switch (content.GetMsgType())
        {
            case ("TEXT"):
                return enumChatMessageType.enumChatMessageType_Text;
            case ("IMAGE"):
                return enumChatMessageType.enumChatMessageType_Image;
            case ("VOICE"):
                return enumChatMessageType.enumChatMessageType_Voice;
            case ("REDBAG"):
                return enumChatMessageType.enumChatMessageType_Redbag;
            default:
                break;
        }
        return enumChatMessageType.enumChatMessageType_Count;

    }
    /// <summary>
    /// 下载图片的回调
    /// </summary>
    void DownLoadCallback(string msg)
    {
        if (null == msg)
            return;

        // The message needs at least two fields. The next queued download is started before the
        // result is reported, and the first field is passed on as the image file name.
        string[] strSplit = msg.Split('|');
        if (strSplit.Length < 2)
            return;
        CYunvaSDK.GetInstance().NextDownload();

        if (null != m_DownLoadResult)
        {
            m_DownLoadResult("IMAGE", true, strSplit[0]);
        }
    }
    /// <summary>
    /// 上传文件回调
    /// </summary>
    void UpLoadCallback(string msg)
    {
        if (null == msg)
            return;
        string result = "";
        int voiceLen = 0;
        int typeSDK = 0;
        int ChannelType = 0;
        string strType = "VOICE";
        // The fields are read by position as result, type, voice length, SDK type and channel
        // type. Missing trailing fields keep their defaults. For example, "url|VOICE|5|1|2" gives
        // voice length 5, SDK type 1 and channel type 2, while "url" alone gives VOICE and zeros.
        // Convert.ToInt32 throws on non-numeric text.
        string[] split = msg.Split('|');
        if (split.Length > 0)
        {
            result = (split[0]);
        }
        if (split.Length > 1)
        {
            strType = (split[1]);
        }
        if (split.Length > 2)
        {
            voiceLen = System.Convert.ToInt32((split[2]));
        }
        if (split.Length > 3)
        {
            typeSDK = System.Convert.ToInt32((split[3]));
        }
        if (split.Length > 4)
        {
            ChannelType = System.Convert.ToInt32(split[4]);
        }

        if (null != m_UnLoadResult)
        {
            m_UnLoadResult(typeSDK, strType, ChannelType.ToString(), voiceLen, result, "");
        }
    }
    /// <summary>
    /// 语音识别回调
    /// </summary>
    void SpeechCallback(string msg)
    {
        if (null == msg)
            return;

        // Four fields are needed: record time as an integer, file path, web URL and recognized
        // text.
        string[] split = msg.Split('|');
        if (split.Length < 4)
            return;

        if (null != m_StopRecordResult)
        {
            m_StopSpeechResult(System.Convert.ToInt32(split[0]), split[1], split[2], split[3]);
        }
    }
    /// <summary>
    /// 录音停止回调
    /// </summary>
    void StopRecordCallback(string msg)
    {
        if (null == msg)
            return;

        // Two fields are needed, record time and file path, and both are passed on as strings.
        string[] split = msg.Split('|');
        if (split.Length < 2)
            return;

        if (null != m_StopRecordResult)
        {
            m_StopRecordResult(split[0], split[1]);
        }
    
        
    }
    /// <summary>
    /// 语音播放结束时回调
    /// </summary>
    void PlayAudioCallback()
    {
        // Background music is restored and the current voice cleared before listeners are told
        // that playback ended.
        CYunvaSDK.GetInstance().ShowBackMusic();
        CYunvaSDK.GetInstance().ClearCurVoice();
        if (null != m_playCompleted)
        {
            m_playCompleted("VOICE", true, "");
        }
    }

    void OnChannelChatListen(string msg)
    {
        if (null == m_channelChatCallback)
            return;

        // The raw message is wrapped in a ChatContent, and no parsing happens here.
        m_channelChatCallback(new CYunvaSDK.ChatContent(msg));
    }
}
