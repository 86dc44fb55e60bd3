/*
 * Keeps the client's chat state in a single instance: message groups per channel and per private
 * partner, a cache of user profiles, world channel paging, and change flags that UI code reads and
 * resets. Incoming messages arrive through AddPublicChatData or AddPrivateChatData, which also
 * cache the sender. Unknown senders are asked for through RequestUserInfo; its reply fills the
 * cache in AddChatUser, and UpdateUserInfoOfChatData then completes the waiting messages. Sending
 * builds a sender profile from the main role and passes it to CCustomMsgProcChat. World channels
 * are local numbers paged by RequestWorldChannelList, and joinChannel and onChooseChannel switch
 * the current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Task;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Chat state: the message groups per channel and per private target, the cache of chat
    /// users, the world channel, and the flags the chat windows poll each frame.
    /// </summary>
    public class CChatManager
    {
        /// <summary>
        /// Pattern for the time text of the notices that AddSystemInfo adds.
        /// </summary>
        public static string s_ChatTimeFormat = "yyyy-MM-dd HH:mm:ss";
        // World channels are numbered 1..WORLD_CHANNEL_COUNT
        private const int WORLD_CHANNEL_COUNT = 90;

        private static CChatManager s_Instance;
        /// <summary>
        /// Groups are created on first access and kept for the session. GetChatGroup sends the
        /// private channel to m_PrivateGroups, so it never gets an entry here.
        /// </summary>
        private Dictionary<enumChatChannel, CChatGroup> m_Groups = new Dictionary<enumChatChannel, CChatGroup>();
        /// <summary>
        /// Conversations, keyed by the other user's id.
        /// </summary>
        private Dictionary<long, CChatGroup> m_PrivateGroups = new Dictionary<long, CChatGroup>();
        /// <summary>
        /// Profiles keyed by user id. A message's sender is stored only when the id is not cached
        /// yet, so an incoming message never replaces a cached profile, while AddChatUser updates
        /// profiles in place.
        /// </summary>
        private Dictionary<long, CChatUserInfo> m_Users = new Dictionary<long, CChatUserInfo>();
        private CChannelInfo m_ChannelData = new CChannelInfo();
        private bool m_ChannelUpdate;
        private int m_CurChannelNum;
        private bool m_ShowOpenChatBtn = true;
        private bool m_UpLoadAudio;
        /// <summary>
        /// -1 means no partner; IsOtherRole rejects any id of 0 or less as well as the main role's
        /// own id.
        /// </summary>
        private long m_PrivateTargetID = -1;
        private int m_ActiveVoiceIndex = -1;

        public privateMsgArriva m_privateMsgArriva;

        public static CChatManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CChatManager();
            }
            return s_Instance;
        }

        private CChatManager()
        {
            ActiveChannel = GetDefaultChannel();
            ActiveContactLabel = enumChatContactLabel.enumChatContactLabel_Friend;
            CallerPage = enumPersonPage.PersonPage_MaxVal;
            publicText = "";
            // Holds the user ids whose profile request is pending, so RequestUserInfo does not
            // send them again.
            TaskController = new ITaskBase<long>();
        }

        public static enumChatChannel GetDefaultChannel()
        {
            return enumChatChannel.enumChatChannel_Public;
        }

        public static bool IsChannelEnabled(enumChatChannel channel, bool showHint)
        {
            // Only the world channel can be switched off through the server config; a missing key
            // counts as enabled, because the default is 1.
            bool enabled = channel != enumChatChannel.enumChatChannel_World
                || 0 != CNetServerConfig.GetInstance().GetConfigInt(NetServerKey.ENABLE_WORLD_CHAT, 1);
            if (!enabled && showHint)
            {
                CMiscHelp.ShowMessageHint("chat_channel_disabled", true);
            }
            return enabled;
        }

        public static bool IsChatMessageEnabled(enumChatMessageType type, bool showHint)
        {
            // Voice and image messages each have their own config switch; any other type has none
            // and is always allowed.
            string key = type == enumChatMessageType.enumChatMessageType_Voice ? NetServerKey.ENABLE_VOICE_CHAT_MSG
                : type == enumChatMessageType.enumChatMessageType_Image ? NetServerKey.ENABLE_IMAGE_CHAT_MSG : null;
            bool enabled = key == null || 0 != CNetServerConfig.GetInstance().GetConfigInt(key, 1);
            if (!enabled && showHint)
            {
                CMiscHelp.ShowMessageHint("chat_message_disabled", true);
            }
            return enabled;
        }

        public enumChatChannel ActiveChannel { get; set; }
        public enumChatContactLabel ActiveContactLabel { get; set; }
        public enumPersonPage CallerPage { get; set; }
        public string publicText { get; set; }
        public string ChatImageIdentifier { get; set; }
        public int LastShortcutIndexOfWC { get; set; }
        public ITaskBase<long> TaskController { get; private set; }
        public bool IsNeedRefreshContactList { get; set; }
        public bool IsNeedShowImage { get; set; }
        public bool IsNeedPlayVoiceAni { get; set; }
        public bool IsNeedStopVoiceAni { get; set; }
        public bool IsNeedRePainMenu { get; set; }
        public bool IsPrivateTargetChanged { get; set; }
        public bool IsVoiceIndexChanged { get; set; }
        public int LastAactiveVoiceIndex { get; private set; }

        public long PrivateTargetID
        {
            get { return m_PrivateTargetID; }
            set
            {
                // Once raised, the flag stays set until the UI resets it, so several changes
                // between two polls still show as a change.
                IsPrivateTargetChanged = IsPrivateTargetChanged || m_PrivateTargetID != value;
                m_PrivateTargetID = value;
                // The target's name is asked for, as the send and the name label need it.
                if (IsOtherRole(value) && GetChatUser(value) == null)
                {
                    RequestUserInfo(new long[] { value });
                }
            }
        }

        public int ActiveVoiceIndex
        {
            get { return m_ActiveVoiceIndex; }
            set
            {
                // The old index is recorded even when it does not change, and IsVoiceIndexChanged
                // is recomputed on every set, so setting the same index clears it.
                LastAactiveVoiceIndex = m_ActiveVoiceIndex;
                IsVoiceIndexChanged = m_ActiveVoiceIndex != value;
                m_ActiveVoiceIndex = value;
            }
        }

        // Only the private channel needs a partner, another role; the send button asks in every channel.
        public bool IsValidPrivateTarget()
        {
            return ActiveChannel != enumChatChannel.enumChatChannel_Private || IsOtherRole(m_PrivateTargetID);
        }

        static bool IsOtherRole(long userID)
        {
            return userID > 0 && userID != IHelp.GetMainRole().GetUserId();
        }

        public bool IsValidChannel()
        {
            // Count is the value SwitchChannelForced sets in passing, so a channel that is in the
            // middle of a switch is not valid.
            return ActiveChannel < enumChatChannel.enumChatChannel_Count && IsChannelEnabled(ActiveChannel, false)
                && (ActiveChannel != enumChatChannel.enumChatChannel_Private || IsValidPrivateTarget());
        }

        // The open chat window switches to the channel and, as it sees no channel before it, reloads it
        // even when it was the same; else the next one opened shows it.
        public void SwitchChannelForced(enumChatChannel channel)
        {
            ActiveChannel = enumChatChannel.enumChatChannel_Count;
            Camera cam = IHelp.GetUICamera();
            if (null != cam)
            {
                cam.BroadcastMessage("OnChangeChannelExternal", channel, SendMessageOptions.DontRequireReceiver);
            }
            ActiveChannel = channel;
            // Makes sure the channel's group exists before the window reads it.
            GetChatGroup(channel);
        }

        public bool IsShowOpenChatBtn()
        {
            return m_ShowOpenChatBtn;
        }

        public void SetOpenChatBtnVisible(bool visible)
        {
            m_ShowOpenChatBtn = visible;
        }

        public void SetbUpLoadAudio(bool upLoad)
        {
            m_UpLoadAudio = upLoad;
        }

        public bool IsUpLoadAudio()
        {
            return m_UpLoadAudio;
        }

        #region chat groups
        /// <summary>
        /// The private channel gives the conversation with the current private target.
        /// </summary>
        public CChatGroup GetChatGroup(enumChatChannel channel)
        {
            if (channel == enumChatChannel.enumChatChannel_Private)
            {
                // Gives null when no valid partner is set.
                return IsOtherRole(m_PrivateTargetID) ? GetPrivateGroup(m_PrivateTargetID) : null;
            }
            CChatGroup group;
            if (!m_Groups.TryGetValue(channel, out group))
            {
                group = new CChatGroup();
                m_Groups.Add(channel, group);
            }
            return group;
        }

        private CChatGroup GetPrivateGroup(long userID)
        {
            CChatGroup group;
            if (!m_PrivateGroups.TryGetValue(userID, out group))
            {
                group = new CChatGroup();
                m_PrivateGroups.Add(userID, group);
            }
            return group;
        }

        public void AddPublicChatData(enumChatChannel channel, CChatInfo info)
        {
            // Senders with an id of 0 or less are not cached.
            if (info.UserInfo.SenderID > 0 && !m_Users.ContainsKey(info.UserInfo.SenderID))
            {
                m_Users[info.UserInfo.SenderID] = info.UserInfo;
            }
            GetChatGroup(channel).Add(info);
            // A red bag's line is also listed under the red bag tab.
            if (info.MessageInfo.RedbagID > 0)
            {
                GetChatGroup(enumChatChannel.enumChatChannel_Redbag).Add(info);
            }
        }

        /// <summary>
        /// Files a private message under the other side of the conversation; its sender becomes
        /// a known chat user, as a public message's does.
        /// </summary>
        public void AddPrivateChatData(long conversationKey, CChatInfo info)
        {
            if (info.UserInfo.SenderID > 0 && !m_Users.ContainsKey(info.UserInfo.SenderID))
            {
                m_Users[info.UserInfo.SenderID] = info.UserInfo;
            }
            GetPrivateGroup(conversationKey).Add(info);
            CRecentInteractiveObj.AddToRecentInteractive(conversationKey);
            if (m_privateMsgArriva != null)
            {
                m_privateMsgArriva(info, conversationKey);
            }
        }

        public void AddSystemInfo(enumSystemNoticeType type, string message)
        {
            CChatInfo info = new CChatInfo();
            // System notices have no sender, get the local time and go only to the public channel.
            info.MessageInfo.SetValue(DateTime.Now.ToString(s_ChatTimeFormat), message, type, enumChatMessageState.enumChatMessageState_Ready);
            GetChatGroup(enumChatChannel.enumChatChannel_Public).Add(info);
        }

        public void DeleteChatData(enumChatChannel channel)
        {
            GetChatGroup(channel).Clear();
        }

        public int GetUnreadChatCount(long userID)
        {
            CChatGroup group;
            if (!m_PrivateGroups.TryGetValue(userID, out group))
            {
                return 0;
            }
            int count = 0;
            for (int i = 0; i < group.GetCount(); ++i)
            {
                CChatInfo info = group.GetInfo(i);
                // Only messages sent by the partner count, so the user's own messages in the
                // conversation are never counted as unread.
                if (info.UserInfo.SenderID == userID && info.MessageInfo.State != enumChatMessageState.enumChatMessageState_Read)
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Messages whose sender was unknown take the cached user once it is known; the rest are
        /// asked for.
        /// </summary>
        public void UpdateUserInfoOfChatData(enumChatChannel channel)
        {
            CChatGroup group = GetChatGroup(channel);
            if (group == null)
            {
                return;
            }
            List<long> missing = new List<long>();
            bool changed = false;
            for (int i = 0; i < group.GetCount(); ++i)
            {
                CChatInfo info = group.GetInfo(i);
                // Only messages still marked Sending are waiting for a profile. A cached profile
                // replaces the message's user info and moves its state to Success.
                if (info.MessageInfo.State != enumChatMessageState.enumChatMessageState_Sending)
                {
                    continue;
                }
                CChatUserInfo user = GetChatUser(info.UserInfo.SenderID);
                if (user != null)
                {
                    info.UserInfo = user;
                    info.MessageInfo.State = enumChatMessageState.enumChatMessageState_Success;
                    changed = true;
                }
                else if (!missing.Contains(info.UserInfo.SenderID))
                {
                    missing.Add(info.UserInfo.SenderID);
                }
            }
            if (changed)
            {
                // Touch runs once after the loop, and only if some message changed.
                group.Touch();
            }
            if (missing.Count > 0)
            {
                RequestUserInfo(missing.ToArray());
            }
        }

        /// <summary>
        /// Saves the list of private contacts for the next session.
        /// </summary>
        public void SerializePrivateAll()
        {
            CRecentInteractiveObj.SaveRecentInteractive();
        }
        #endregion

        #region chat users
        public CChatUserInfo GetChatUser(long userID)
        {
            CChatUserInfo user;
            return m_Users.TryGetValue(userID, out user) ? user : null;
        }

        public void DeleteChatUser(CChatUserInfo user)
        {
            if (user != null)
            {
                m_Users.Remove(user.SenderID);
                // Deleting a user also discards the conversation with them.
                m_PrivateGroups.Remove(user.SenderID);
                IsNeedRefreshContactList = true;
            }
        }

        /// <summary>
        /// Asks the server for the short profile of each user not already asked for.
        /// </summary>
        public void RequestUserInfo(long[] userIDs)
        {
            List<long> ask = new List<long>();
            for (int i = 0; i < userIDs.Length; ++i)
            {
                // Ids of 0 or less and ids already pending are skipped; when none are left, no
                // message is sent.
                if (userIDs[i] > 0 && !TaskController.IsProcessing(userIDs[i]))
                {
                    TaskController.AddTask(userIDs[i]);
                    ask.Add(userIDs[i]);
                }
            }
            if (ask.Count == 0)
            {
                return;
            }
            // The layout is the command, the count, then each id: ids 5 and 9 give the command, 2,
            // 5, 9.
            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CustomClient_GET_USERINFO_SIMPLE);
            msg.Push(ask.Count);
            for (int i = 0; i < ask.Count; ++i)
            {
                msg.Push(ask[i]);
            }
            msg.Flush();
        }

        /// <summary>
        /// Reply to RequestUserInfo: count, then per user id, photo, name, sex, vip, member level,
        /// status, online state, head box and chat bubble.
        /// </summary>
        public void AddChatUser(CDataArray msg)
        {
            int pos = 0;
            // Every read advances pos from 1, so each user takes ten fields and the next user
            // starts right after them.
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                long userID = msg.GetLong(++pos, 0);
                // An existing entry is updated in place, so messages that already hold this object
                // see the new values.
                CChatUserInfo user = GetChatUser(userID);
                if (user == null)
                {
                    user = new CChatUserInfo();
                    m_Users[userID] = user;
                }
                user.SetValue(msg.GetLong(++pos, 0), userID, msg.GetWideStr(++pos, ""), msg.GetInt(++pos, 0), msg.GetInt(++pos, 0),
                    msg.GetInt(++pos, 0), msg.GetInt(++pos, 0), (enumOnlineState)msg.GetInt(++pos, 0), msg.GetInt(++pos, 0), msg.GetInt(++pos, 0));
                // Clearing the pending mark lets the id be asked for again later.
                TaskController.RemoveTask(userID);
            }
            IsNeedRefreshContactList = true;
        }

        public void RefreshOnlineState(long userID, enumOnlineState nOnline)
        {
            CChatUserInfo user = GetChatUser(userID);
            if (user != null)
            {
                user.OnlineState = nOnline;
                IsNeedRefreshContactList = true;
            }
        }
        #endregion

        #region sending
        public void SendChatMessage(string chatId, string chatType, string msgType, string chatMsg, string extMsg)
        {
            CMainRole role = IHelp.GetMainRole();
            // The sender profile comes from the main role's network properties, with 0 or an empty
            // name when a property is absent.
            string senderInfo = ZaldaDor.Framework.Plugin.CYunvaSDK.SerialUserInfo(role.GetNetProperty().GetLong("HeadPhoto", 0), role.GetSex(),
                role.GetNetProperty().GetInt("Vip", 0), role.GetNetProperty().GetInt("mbship_lv", 0),
                role.GetNetProperty().GetWideStr("Name", ""), role.GetNetProperty().GetInt("NewbieGuideFlag", 0), role.GetUserId());
            CCustomMsgProcChat.SendChatMessage(chatId, chatType, msgType, chatMsg, extMsg, senderInfo);
        }

        // Chat in the room the player is in
        public void SendSceneChatMsg(string content)
        {
            SendChatMessage(CRoomMananger.GetInstance().CurRoomID.ToString(), "room", "TEXT", content, "");
        }

        // Reply to the world trumpet: the result code, shown as a hint when it failed
        public void onWorldChatResult(CDataArray msg)
        {
            // A result of 0 shows nothing; any other code builds the hint key, so 3 gives
            // chat_send_public_result_3.
            int result = msg.GetInt(1, 0);
            if (result != 0)
            {
                CMiscHelp.ShowMessageHint("chat_send_public_result_" + result, true);
            }
        }
        #endregion

        #region world channel
        public CChannelInfo GetChannelData()
        {
            return m_ChannelData;
        }

        public string GetWorldChannel()
        {
            return m_ChannelData.curChannelId;
        }

        public int GetCurChannelNum()
        {
            return m_CurChannelNum;
        }

        public bool IsChannelUpdata()
        {
            return m_ChannelUpdate;
        }

        public void SetChanneled(bool update)
        {
            m_ChannelUpdate = update;
        }

        /// <summary>
        /// Fills the channel page: pageSize channels from (page - 1) * pageSize + 1, page kept in
        /// 1..maxPage.
        /// </summary>
        public void RequestWorldChannelList(int pageSize, int page)
        {
            // Ceiling division: 90 channels give 10 pages with pageSize 9 and 5 pages with
            // pageSize 20.
            m_ChannelData.maxPage = (WORLD_CHANNEL_COUNT + pageSize - 1) / pageSize;
            // A page out of range is pulled in, so asking for page 12 of 10 shows page 10.
            m_ChannelData.curPage = Mathf.Clamp(page, 1, m_ChannelData.maxPage);
            m_ChannelData.channelList.Clear();
            // Page 2 of size 20 lists 21 to 40, and page 5 lists only 81 to 90, because the upper
            // end stops at WORLD_CHANNEL_COUNT.
            for (int id = (m_ChannelData.curPage - 1) * pageSize + 1; id <= Mathf.Min(WORLD_CHANNEL_COUNT, m_ChannelData.curPage * pageSize); ++id)
            {
                m_ChannelData.channelList.Add(id.ToString());
            }
            m_ChannelUpdate = true;
        }

        /// <summary>
        /// Asks to enter the current world channel; 0 lets the server choose one.
        /// </summary>
        public void joinChannel()
        {
            int channel = 0;
            // A current id that is not a number, including an empty or null one, leaves channel at
            // 0.
            int.TryParse(m_ChannelData.curChannelId, out channel);
            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CustomClient_ENTRY_CHNL);
            msg.Push(channel);
            msg.Flush();
        }

        public void onChooseChannel(int serial, int roomId, int result)
        {
            if (result != 0)
            {
                CMiscHelp.ShowMessageHint("channel_enter_failed", true);
                return;
            }
            // On success the world group is emptied, because its lines belong to the old channel.
            // The list then jumps to the page of 9 that holds the new room: room 23 gives page 22
            // / 9 + 1 = 3, which lists 19 to 27.
            m_ChannelData.curChannelId = roomId.ToString();
            DeleteChatData(enumChatChannel.enumChatChannel_World);
            RequestWorldChannelList(9, (roomId - 1) / 9 + 1);
        }

        public void onChannelNum(int channelIndex, int num)
        {
            // Only the count for the channel currently joined is kept; counts for other channels
            // are ignored.
            if (channelIndex.ToString() == m_ChannelData.curChannelId)
            {
                m_CurChannelNum = num;
                m_ChannelUpdate = true;
            }
        }
        #endregion

        #region emoticons
        /// <summary>
        /// Shows the text on the label and gives the size it prints at.
        /// </summary>
        public Vector2 SelectEmoticons(string text, UILabel label, CChatUserInfo user)
        {
            if (label == null)
            {
                return Vector2.zero;
            }
            label.text = text;
            // printedSize is the size the label takes after it lays out the new text.
            return label.printedSize;
        }

        public void ClearEmoticons(UILabel label)
        {
            if (label != null)
            {
                label.text = string.Empty;
            }
        }
        #endregion
    }
}
