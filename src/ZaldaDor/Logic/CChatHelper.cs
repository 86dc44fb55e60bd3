using System;
using UnityEngine;
using ZaldaDor.Framework.Plugin;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Hands chat content from the game server and the voice chat SDK to CChatManager, and sends
    /// what the SDK records or uploads to the active channel.
    /// </summary>
    public static class CChatHelper
    {
        public static readonly string DEST_DIRECTORY = Application.persistentDataPath + "/chat/";

        public static string GetGuildChannelId()
        {
            return IHelp.GetMainRole().GetNetProperty().GetInt("GuildId", 0).ToString();
        }

        static CChatInfo ToChatInfo(CYunvaSDK.ChatContent content)
        {
            CYunvaSDK.UserInfo user = content.GetSenderInfo();
            CChatInfo info = new CChatInfo();
            info.UserInfo.SetValue(user.PhotoId, user.UserID, user.Name, user.Sex, user.VipLevel, user.MemberLevel, user.status, enumOnlineState.enumOnlineState_InLobby, 0, 0);
            string message = CYunvaSDK.CHAT_MSG_IMAGE == content.GetMsgType() ? content.GetSmallPic() : content.GetMessage();
            info.MessageInfo.SetValue(content.GetTime(), message, content.IsHistory() ? enumChatMessageState.enumChatMessageState_HistoryReady : enumChatMessageState.enumChatMessageState_Ready,
                CYunvaApi.GetChatType(content), content.GetVoiceLen(), content.GetSmallPic(), content.GetVoiceText());
            info.MessageInfo.SetRedbagID(content.GetRedbagID());
            return info;
        }

        /// <summary>
        /// Room, guild and world (scene) chat; the receiver id is the chat type followed by the channel id.
        /// </summary>
        public static void OnReceiveChannel(CYunvaSDK.ChatContent content)
        {
            string id = content.GetReceiveId();
            enumChatChannel channel = id.StartsWith(CYunvaSDK.CHAT_TYPE_GUILD) ? enumChatChannel.enumChatChannel_Guild
                : id.StartsWith(CYunvaSDK.CHAT_TYPE_SCENE) ? enumChatChannel.enumChatChannel_World : enumChatChannel.enumChatChannel_Room;
            CChatManager.GetInstance().AddPublicChatData(channel, ToChatInfo(content));
        }

        /// <summary>
        /// A private message; one from a role on the black list is dropped.
        /// </summary>
        public static void OnReceivePrivate(CYunvaSDK.ChatContent content)
        {
            CChatInfo info = ToChatInfo(content);
            if (CFriendManager.GetInstance().JudgeUserBlackByID(info.UserInfo.SenderID))
            {
                return;
            }
            CChatManager.GetInstance().AddPrivateChatData(info.UserInfo.SenderID, info);
        }

        /// <summary>
        /// The server's copy of a private message the player sent, filed under its receiver.
        /// </summary>
        public static void OnPrivateSendResultListener(bool bSuccess, CYunvaSDK.ChatContent content)
        {
            long receiverID = 0;
            if (bSuccess && long.TryParse(content.GetReceiveId(), out receiverID))
            {
                CChatManager.GetInstance().AddPrivateChatData(receiverID, ToChatInfo(content));
            }
        }

        /// <summary>
        /// Sends an uploaded voice or image to the channel it was recorded for; userid is the
        /// private target.
        /// </summary>
        static void SendToChannel(int channel, string userid, string msgType, string msg, string extMsg)
        {
            switch ((enumChatChannel)channel)
            {
                case enumChatChannel.enumChatChannel_Private:
                    CChatManager.GetInstance().SendChatMessage(userid, CYunvaSDK.CHAT_TYPE_PRIVATE, msgType, msg, extMsg);
                    break;
                case enumChatChannel.enumChatChannel_Guild:
                    CChatManager.GetInstance().SendChatMessage(GetGuildChannelId(), CYunvaSDK.CHAT_TYPE_GUILD, msgType, msg, extMsg);
                    break;
                case enumChatChannel.enumChatChannel_Room:
                    CChatManager.GetInstance().SendChatMessage(CRoomMananger.GetInstance().CurRoomID.ToString(), CYunvaSDK.CHAT_TYPE_ROOM, msgType, msg, extMsg);
                    break;
            }
        }

        public static void OnUpLoadCompleteCallback(int channelType, string msgType, string userid, int voiceLen, string fileUrl, string recordText)
        {
            string extMsg = CYunvaSDK.CHAT_MSG_VOICE == msgType ? voiceLen + "^" + recordText : fileUrl;
            SendToChannel(channelType, userid, msgType, fileUrl, extMsg);
        }

        /// <summary>
        /// A finished recording is uploaded unless the player cancelled it.
        /// </summary>
        public static void OnStopRecordCallback(string recordTime, string recordFilePath)
        {
            CChatManager chat = CChatManager.GetInstance();
            if (!chat.IsUpLoadAudio())
            {
                return;
            }
            string tag = CYunvaSDK.CHAT_MSG_VOICE + "|" + recordTime + "|" + (int)chat.ActiveChannel;
            if (enumChatChannel.enumChatChannel_Private == chat.ActiveChannel)
            {
                tag += "|" + chat.PrivateTargetID;
            }
            CYunvaSDK.GetInstance().UpLoad(recordFilePath, tag);
        }

        /// <summary>
        /// A recording the SDK uploaded itself, with its recognised text.
        /// </summary>
        public static void OnSpeechCallback(int recordTime, string filePath, string webUrl, string recordText)
        {
            CChatManager chat = CChatManager.GetInstance();
            if (chat.IsUpLoadAudio())
            {
                SendToChannel((int)chat.ActiveChannel, chat.PrivateTargetID.ToString(), CYunvaSDK.CHAT_MSG_VOICE, webUrl, recordTime + "^" + recordText);
            }
        }

        public static void OnFileCompleteCallback(string resType, bool result, string msg)
        {
            // The image being shown is loaded again now that its file is here.
            if (result && CYunvaSDK.CHAT_MSG_IMAGE == resType)
            {
                CChatManager.GetInstance().IsNeedShowImage = true;
            }
        }

        public static void OnVoicePlayOver(string type, bool bResult, string fileName)
        {
            CChatManager.GetInstance().IsNeedStopVoiceAni = true;
        }
    }
}
