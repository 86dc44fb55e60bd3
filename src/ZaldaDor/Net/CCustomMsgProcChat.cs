/*
 * Handlers for chat messages from the server, plus the builder for outgoing chat. Incoming
 * handlers read fields with a pre-incremented cursor from position 1 and hand the results to
 * CChatManager, CChatHelper or the speaker queue. Private, scene and guild messages carry one
 * serialized ChatContent string, while public chat arrives as separate typed fields. The short
 * SendChatMessage overload builds a ChatContent and delegates to the other overload, which maps
 * the chat type to a command id, pushes the payload and flushes.
 */
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using static ZaldaDor.Framework.Plugin.CYunvaSDK;
namespace ZaldaDor.Net
{
    public static class CCustomMsgProcChat
    {
        public static void OnChatPublicResult(CDataArray msg)
        {
            if (msg == null)
            {
                return;
            }
            int pos = 0;
            int result = msg.GetInt(++pos, 0);

            // The result code picks the text key: for example, a result of 3 looks up
            // "chat_send_public_result_3", and that text is shown as a hint.
            string addText = String.Concat("chat_send_public_result_", result);
            string value = CTextHelp.GetInstance().GetText(addText);
            CMsgManager.GetInstance().PushHint(value, false);
        }

        public static void OnChatPublic(CDataArray msg)
        {
            int pos = 0;
            int redbag = msg.GetInt(++pos, 0);
            long sqr = msg.GetLong(++pos, 0);
            string senderName = msg.GetWideStr(++pos, "");
            int ownerideltype = msg.GetInt(++pos, 0);
            int ownerRealRole = msg.GetInt(++pos, 0);
            long senderId = msg.GetLong(++pos, 0);
            int level = msg.GetInt(++pos, 0);
            int vip = msg.GetInt(++pos, 0);
            string chat = msg.GetWideStr(++pos, "");
            string chatHot = "";
            if (chat.Contains("&"))
            {
                // Only the first two parts are kept. "hi&tag" gives chat "hi" and chatHot "tag",
                // and "a&b&c" gives "a" and "b", so "c" is dropped.
                string[] str = chat.Split('&');
                chat = str[0];
                chatHot = str[1];
            }
            // These two fields default to -1 rather than 0 when missing.
            int idol = msg.GetInt(++pos, -1);
            int robot = msg.GetInt(++pos, -1);

            CChatInfo chatInfo = new CChatInfo();
            chatInfo.UserInfo.SetValue(senderId, sqr, senderName, ownerideltype, ownerRealRole, vip, level, enumOnlineState.enumOnlineState_InLobby, idol, robot);
            // The timestamp is the local time of receipt, not a time taken from the message.
            chatInfo.MessageInfo.SetValue(DateTime.Now.ToString(CChatManager.s_ChatTimeFormat), chat, enumChatMessageState.enumChatMessageState_Ready, enumChatMessageType.enumChatMessageType_Text);
            chatInfo.MessageInfo.SetRedbagID(redbag);

            // The chat is stored before the red-bag text swap below, so the stored message keeps
            // the original text and only the speaker shows the replacement.
            CChatManager.GetInstance().AddPublicChatData(enumChatChannel.enumChatChannel_Public, chatInfo);

            if (redbag > 0)
            {
                chat = CTextHelp.GetInstance().GetText("redbag_pubilc");
            }

            // Blacklisted senders are still added to the public chat data; they are only kept off
            // the speaker queue.
            if (!CFriendManager.GetInstance().JudgeUserBlackByID(chatInfo.UserInfo.SenderID))
            {
                PublicSpeakerMessage msg_obj = new PublicSpeakerMessage(chatInfo, chat, chatHot);
                CSpeaker.GetInstance().EnterQueue(msg_obj);
            }
        }

        public static void OnChatPrivate(CDataArray msg)
        {
            int pos = 0;
            // The long at position 1 is read and discarded, which only moves the cursor so the
            // content is read from position 2.
            msg.GetLong(++pos, 0);
            string mContent = msg.GetWideStr(++pos, "");
            CChatHelper.OnReceivePrivate(new ChatContent(mContent));
        }

        public static void OnChatPrivateMyself(CDataArray msg)
        {
            int pos = 0;
            msg.GetLong(++pos, 0);
            string mContent = msg.GetWideStr(++pos, "");
            CChatHelper.OnPrivateSendResultListener(true, new ChatContent(mContent));
        }

        public static void OnChatScene(CDataArray msg)
        {
            int pos = 0;
            msg.GetLong(++pos, 0);
            string mContent = msg.GetWideStr(++pos, "");
            CChatHelper.OnReceiveChannel(new ChatContent(mContent));
        }

        public static void OnChatGuild(CDataArray msg)
        {
            int pos = 0;
            // The guild layout has an extra permission field first, so the content string sits at
            // position 3 instead of 2.
            int CurPermission = msg.GetInt(++pos, 0);//玩家当前逻辑群权限
            msg.GetLong(++pos, 0);
            string mContent = msg.GetWideStr(++pos, "");
            ChatContent chatContent = new ChatContent(mContent);
            chatContent.SetData(CurPermission);
            CChatHelper.OnReceiveChannel(chatContent);
        }

        public static void SendChatMessage(string chatType, ChatContent chatContent)
        {
            if (chatContent == null)
            {
                return;
            }
            // GuildInfo is overwritten before the type check, so it changes even when the send is
            // abandoned for an unknown type or a bad receiver id.
            CRedBagManager.GetInstance().GuildInfo = chatContent.Serialize();
            CDataArray msg = new CDataArray();
            switch (chatType)
            {
                case "guild"://family
                    msg.Push((int)CustomClient.CustomClient_CHAT_GUILD);
                    msg.Push(chatContent.Serialize());
                    break;
                case "room":
                    msg.Push((int)CustomClient.CustomClient_CHAT_SCENE);
                    msg.Push(chatContent.Serialize());
                    break;
                case "personal":
                    long recvId = 0;
                    // Private chat needs a numeric receiver id; the id is then pushed both as a
                    // long and as its original string.
                    if (!long.TryParse(chatContent.GetReceiveId(), out recvId))
                        return;
                    msg.Push((int)CustomClient.CustomClient_CHAT_PRIVATE);
                    msg.Push(recvId);
                    msg.Push(chatContent.GetReceiveId());
                    msg.Push(chatContent.Serialize());
                    break;
                default:
                    return;
            }
            // This point is reached only after one of the three known chat types has filled the
            // message.
            msg.Flush();
        }

        public static void SendChatMessage(string chatId, string chatType, string msgType, string chatMsg, string extMsg, string senderInfo)
        {
            string receiverId = chatId;
            // For non-personal chats the type becomes a prefix: chatType "guild" with chatId "12"
            // gives receiverId "guild12". Personal chats keep the bare id, which the other
            // overload must parse as a long.
            if ("personal".CompareTo(chatType) != 0)
            {
                receiverId = chatType + chatId;
            }

            string senderId = IHelp.GetMainRole().GetUserId().ToString();

            // The send time is the local clock formatted as "yyyy-MM-dd HH:mm:ss".
            ChatContent chatContent = new ChatContent(false, receiverId, msgType, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), senderId, extMsg, senderInfo, chatMsg);
            SendChatMessage(chatType, chatContent);
        }

        public static void ChannelChangeResult(CDataArray msg)
        {
            int pos = 0;
            int mCSerial = msg.GetInt(++pos, 0);
            int roomId = msg.GetInt(++pos, 0);
            int Result = msg.GetInt(++pos, 0);
            CChatManager.GetInstance().onChooseChannel(mCSerial, roomId, Result);
        }

        public static void ChannelNumChangeResult(CDataArray msg)
        {
            int pos = 0;
            int channelIndex = msg.GetInt(++pos, 0);
            int numChange = msg.GetInt(++pos, 0);
            CChatManager.GetInstance().onChannelNum(channelIndex, numChange);
        }
    }
}
