// Stand-in for the voice-chat SDK's native plugin: voice is not available here. Nothing is recorded,
// sent or played; a playback ends on the next frame through the callback the native side sends.
using UnityEngine;

namespace ZaldaDor.Framework.Plugin
{
    public class CYunvaPlugin
    {
        static CYunvaPlugin s_instance;

        public static CYunvaPlugin GetInstance()
        {
            return s_instance ??= new CYunvaPlugin();
        }

        static void Unavailable(string call)
        {
            Debug.Log("[voice stand-in] " + call + ": voice chat is not available here");
        }

        public void InitService(string userId, string nickname, bool bDebug) { Unavailable("InitService"); }
        public void joinChat(string chatType, string channelId) { Unavailable("joinChat"); }
        public void LeaveChat() { }

        public bool SendMessage(string chatType, string chatId, string msgType, string msg, string expand)
        {
            Unavailable("SendMessage");
            return false;
        }

        public void StartRecord(string fileName, string ext) { Unavailable("StartRecord"); }
        public void StopRecord() { }

        public void PlayAudio(string fileUrl)
        {
            Unavailable("PlayAudio");
            GameObject api = GameObject.Find("YunvaApi");
            if (null != api)
            {
                foreach (MonoBehaviour script in api.GetComponents<MonoBehaviour>())
                {
                    script.Invoke("PlayAudioCallback", 0f);
                }
            }
        }

        public void StopPlay() { }
        public void UpLoad(string fileName, string fileId) { Unavailable("UpLoad"); }
        public void DownLoad(string fileUrl, string fileName, string fileId) { Unavailable("DownLoad"); }
    }
}
