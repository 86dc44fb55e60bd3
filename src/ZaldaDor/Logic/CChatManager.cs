/*
 * Holds the chat data types: sender details, message details, their pairing in one chat entry, and
 * contact-list rows. Alongside them is a static list of recently contacted users. That list
 * belongs to whichever role is logged in: its reading methods call _NeedLoad, which drops the list
 * when the role id changes, and then refill it from that role's XML file through _Load. Each
 * addition keeps at most 50 entries, newest first, and sets CChatManager.IsNeedRefreshContactList.
 * CChatInfo and CRecentInteractiveObj both look users up through CChatManager.GetChatUser to
 * decide whether a user's details are already known.
 */
namespace ZaldaDor.Logic
{
    using ZaldaDor.Framework;
    using ZaldaDor.Framework.IO;
    using ZaldaDor.Framework.Misc;
    using ZaldaDor.Framework.XML;
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class CChatUserInfo
    {
        public long UserPhoto;
        public long SenderID;
        public string UserName;
        public int UserSex;
        public int VipLevel;
        public int MemberLevel;
        public int Status;
        public enumOnlineState OnlineState;
        public int GuildID;
        public int HeadBoxID;
        public int CardID;
        public int ChatBubbleID;

        /// <summary>
        /// True when SenderID equals the logged-in role's user id. It needs IHelp.GetMainRole() to
        /// return a role, and GetDesc depends on it as well.
        /// </summary>
        public bool IsMainRole()
        {
            return (this.SenderID == IHelp.GetMainRole().GetUserId());
        }

        /// <summary>
        /// Every numeric field starts at -1 and the online state at offline.
        /// </summary>
        public CChatUserInfo()
        {
            this.UserPhoto = -1L;
            this.SenderID = -1L;
            this.UserName = string.Empty;
            this.UserSex = -1;
            this.VipLevel = -1;
            this.MemberLevel = -1;
            this.Status = -1;
            this.OnlineState = enumOnlineState.enumOnlineState_Offline;
            this.GuildID = -1;
            this.HeadBoxID = -1;
            this.CardID = -1;
            this.ChatBubbleID = -1;
        }

        /// <summary>
        /// Sets only the id, photo, name, sex, levels, status and online state. GuildID, HeadBoxID,
        /// CardID and ChatBubbleID keep the int default of 0, unlike the parameterless
        /// constructor's -1.
        /// </summary>
        public CChatUserInfo(long userID)
        {
            this.UserPhoto = -1L;
            this.SenderID = userID;
            this.UserName = string.Empty;
            this.UserSex = -1;
            this.VipLevel = -1;
            this.MemberLevel = -1;
            this.Status = -1;
            this.OnlineState = enumOnlineState.enumOnlineState_Offline;
        }

        /// <summary>
        /// HeadBoxID and ChatBubbleID are set only by the ten-argument overload and SetValue; here
        /// they, GuildID and CardID stay 0.
        /// </summary>
        public CChatUserInfo(long photoID, long userID, string name, int sex, int level, int member_level, int status, enumOnlineState onlineState)
        {
            this.UserPhoto = photoID;
            this.SenderID = userID;
            this.UserName = name;
            this.UserSex = sex;
            this.VipLevel = level;
            this.MemberLevel = member_level;
            this.Status = status;
            this.OnlineState = onlineState;
        }

        public CChatUserInfo(long photoID, long userID, string name, int sex, int level, int member_level, int status, enumOnlineState onlineState, int equipHeadBoxID, int equipChatBubbleID)
        {
            this.UserPhoto = photoID;
            this.SenderID = userID;
            this.UserName = name;
            this.UserSex = sex;
            this.VipLevel = level;
            this.MemberLevel = member_level;
            this.Status = status;
            this.OnlineState = onlineState;
            this.HeadBoxID = equipHeadBoxID;
            this.ChatBubbleID = equipChatBubbleID;
        }

        /// <summary>
        /// Copies photo, id, name, sex, levels, status and online state into a fresh object. The
        /// fields not listed take the parameterless constructor's values, so GuildID, HeadBoxID,
        /// CardID and ChatBubbleID are -1 in the copy.
        /// </summary>
        public CChatUserInfo DeepCopy()
        {
            return new CChatUserInfo { 
                UserPhoto = this.UserPhoto, 
                SenderID = this.SenderID, 
                UserName = this.UserName, 
                UserSex = this.UserSex, 
                VipLevel = this.VipLevel, 
                MemberLevel = this.MemberLevel, 
                Status = this.Status, 
                OnlineState = this.OnlineState
            };
        }

        public void SetValue(long photoID, long senderID, string name, int sex, int level, int member_level, int status, enumOnlineState onlineState, int equipHeadBoxID, int equipChatBubbleID)
        {
            this.UserPhoto = photoID;
            this.SenderID = senderID;
            this.UserName = name;
            this.UserSex = sex;
            this.VipLevel = level;
            this.MemberLevel = member_level;
            this.Status = status;
            this.OnlineState = onlineState;
            this.HeadBoxID = equipHeadBoxID;
            this.ChatBubbleID = equipChatBubbleID;
        }

        public string GetDesc()
        {
            return ("userID:" + this.SenderID + ", name:" + this.UserName + ", isMainRole:" + this.IsMainRole().ToString() + ", photoID:" + this.UserPhoto + ", sex:" + this.UserSex + ", status:" + this.Status + ", onlineState:" + this.OnlineState);
        }

        /// <summary>
        /// Compares the same eight fields that DeepCopy copies. A null other gives false, and the
        /// name is compared by value through string ==.
        /// </summary>
        public bool IsEqual(CChatUserInfo other)
        {
            return ((other != null) && ((((((this.UserPhoto == other.UserPhoto) && (this.SenderID == other.SenderID)) && (this.UserName == other.UserName)) && (this.UserSex == other.UserSex)) && (this.VipLevel == other.VipLevel)) && (((this.MemberLevel == other.MemberLevel) && (this.Status == other.Status)) && (this.OnlineState == other.OnlineState))));
        }
    }

    /// <summary>
    /// Content and delivery details of a single chat entry. Time is kept as text in the
    /// CChatManager.s_ChatTimeFormat layout.
    /// </summary>
    public class CChatMessageInfo
    {
        public string Time;
        public string ChatContent;
        public enumChatMessageState State;
        public enumChatMessageType Type;
        public enumSystemNoticeType InfoType;
        public float VoiceLength;
        public string voiceText;
        public string SmallPic;
        public int RedbagID;

        /// <summary>
        /// Time starts as the current local time formatted with s_ChatTimeFormat, and the three
        /// enums start at their _Count members.
        /// </summary>
        public CChatMessageInfo()
        {
            this.Time = DateTime.Now.ToString(CChatManager.s_ChatTimeFormat);
            this.ChatContent = string.Empty;
            this.State = enumChatMessageState.enumChatMessageState_Count;
            this.Type = enumChatMessageType.enumChatMessageType_Count;
            this.InfoType = enumSystemNoticeType.enumSystemNoticeType_Count;
            this.VoiceLength = 0f;
            this.SmallPic = "";
            this.voiceText = "";
            this.RedbagID = 0;
        }

        public CChatMessageInfo DeepCopy()
        {
            return new CChatMessageInfo { 
                Time = this.Time, 
                ChatContent = this.ChatContent, 
                State = this.State, 
                Type = this.Type, 
                InfoType = this.InfoType, 
                VoiceLength = this.VoiceLength, 
                SmallPic = this.SmallPic, 
                voiceText = this.voiceText, 
                RedbagID = this.RedbagID
            };
        }

        /// <summary>
        /// System-notice form: sets InfoType and leaves Type, VoiceLength, SmallPic and voiceText
        /// as they were. Because the overloads differ in parameter types, passing an
        /// enumSystemNoticeType picks this one.
        /// </summary>
        public void SetValue(string time, string content, enumSystemNoticeType type, enumChatMessageState state)
        {
            this.Time = time;
            this.ChatContent = content;
            this.InfoType = type;
            this.State = state;
        }

        /// <summary>
        /// Plain message form: VoiceLength is reset to 0, while SmallPic and voiceText keep what
        /// they held.
        /// </summary>
        public void SetValue(string time, string content, enumChatMessageState state, enumChatMessageType type)
        {
            this.Time = time;
            this.ChatContent = content;
            this.State = state;
            this.Type = type;
            this.VoiceLength = 0f;
        }

        /// <summary>
        /// Full form, used by CChatInfo; it sets every field except InfoType and RedbagID.
        /// </summary>
        public void SetValue(string time, string content, enumChatMessageState state, enumChatMessageType type, float voiceLength, string smallPic, string voicetext)
        {
            this.Time = time;
            this.ChatContent = content;
            this.State = state;
            this.Type = type;
            this.VoiceLength = voiceLength;
            this.SmallPic = smallPic;
            this.voiceText = voicetext;
        }

        /// <summary>
        /// A positive id also switches Type to Redbag. Zero or a negative id stores the id and
        /// leaves Type unchanged, so it does not undo an earlier switch.
        /// </summary>
        public void SetRedbagID(int redbagId)
        {
            this.RedbagID = redbagId;
            if (this.RedbagID > 0)
            {
                this.Type = enumChatMessageType.enumChatMessageType_Redbag;
            }
        }

        public string GetDesc()
        {
            return ("time:" + this.Time + ", content:" + this.ChatContent + ", voiceLen:" + this.VoiceLength.ToString() + ", MessageState:" + this.State + ", Type:" + this.Type);
        }

        /// <summary>
        /// Compares time, content, state, type, notice type, voice length and small picture;
        /// voiceText and RedbagID are not part of the comparison.
        /// </summary>
        public bool IsEqual(CChatMessageInfo other)
        {
            return ((other != null) && ((((((this.Time == other.Time) && (this.ChatContent == other.ChatContent)) && (this.State == other.State)) && (this.Type == other.Type)) && (this.InfoType == other.InfoType)) && ((this.VoiceLength == other.VoiceLength) && (this.SmallPic == other.SmallPic))));
        }
    }

    /// <summary>
    /// Pairs a sender with a message; all constructors chain down to the seven-argument one.
    /// </summary>
    public class CChatInfo
    {
        public CChatUserInfo UserInfo;
        public CChatMessageInfo MessageInfo;

        /// <summary>
        /// Chains with userID -1, so the seven-argument constructor skips the lookup and
        /// MessageInfo keeps its own defaults.
        /// </summary>
        public CChatInfo() : this(-1L, enumChatMessageType.enumChatMessageType_Count, string.Empty, 0f, "")
        {
        }

        public CChatInfo(long userID, enumChatMessageType type, string content) : this(userID, type, content, 0f, "")
        {
        }

        /// <summary>
        /// Stamps the entry with the current time in s_ChatTimeFormat and an empty voiceText.
        /// </summary>
        public CChatInfo(long userID, enumChatMessageType type, string content, float voiceLength, string smallPic) : this(userID, type, content, voiceLength, DateTime.Now.ToString(CChatManager.s_ChatTimeFormat), smallPic, "")
        {
        }

        /// <summary>
        /// UserInfo starts as a placeholder that holds only the id. For a positive id the user is
        /// looked up in CChatManager. When found, UserInfo becomes the returned object and the
        /// message is marked Success; otherwise the placeholder stays and the message is marked
        /// Sending. For zero or negative ids, none of type, content, voiceLength, time, smallPic or
        /// voiceText reach MessageInfo. Example: userID 42 with no known user gives a Sending
        /// message whose UserInfo has only SenderID 42.
        /// </summary>
        public CChatInfo(long userID, enumChatMessageType type, string content, float voiceLength, string time, string smallPic, string voiceText)
        {
            this.UserInfo = new CChatUserInfo(userID);
            this.MessageInfo = new CChatMessageInfo();
            if (userID > 0L)
            {
                bool isFindChatUser = false;
                CChatUserInfo chatUser = CChatManager.GetInstance().GetChatUser(userID);
                if (chatUser != null)
                {
                    this.UserInfo = chatUser;
                    isFindChatUser = true;
                }
                this.MessageInfo.SetValue(time, content, isFindChatUser ? enumChatMessageState.enumChatMessageState_Success : enumChatMessageState.enumChatMessageState_Sending, type, voiceLength, smallPic, voiceText);
            }
        }

        /// <summary>
        /// Copies both parts through their own DeepCopy, so the copy carries only the fields those
        /// methods copy.
        /// </summary>
        public CChatInfo DeepCopy()
        {
            return new CChatInfo { UserInfo = this.UserInfo.DeepCopy(), MessageInfo = this.MessageInfo.DeepCopy() };
        }

        public string GetDesc()
        {
            return ("msgInfo:[" + this.MessageInfo.GetDesc() + "], userInfo:[" + this.UserInfo.GetDesc() + "]");
        }

        /// <summary>
        /// Equal only when both the user part and the message part match through their own IsEqual.
        /// </summary>
        public bool IsEqual(CChatInfo other)
        {
            return ((other != null) && (this.UserInfo.IsEqual(other.UserInfo) && this.MessageInfo.IsEqual(other.MessageInfo)));
        }
    }

    public class ChatContactInfo
    {
        public long PhotoID;
        public long UserID;
        public string Name;
        public int Sex;
        public int VipLevel;
        public int MemberLevel;
        public string GuildName;
        public int UnreadCount;
        public enumOnlineState OnlineState;

        /// <summary>
        /// Reads the unread count from CChatManager once, at construction, so it does not follow
        /// later changes. VipLevel starts at 0, while the other unknown values are -1 or empty.
        /// </summary>
        public ChatContactInfo(long userID)
        {
            this.PhotoID = -1L;
            this.UserID = userID;
            this.Name = "";
            this.Sex = -1;
            this.VipLevel = 0;
            this.MemberLevel = -1;
            this.GuildName = "";
            this.UnreadCount = CChatManager.GetInstance().GetUnreadChatCount(userID);
            this.OnlineState = enumOnlineState.enumOnlineState_Offline;
        }

        public ChatContactInfo(long photoID, long userID, string name, int sex, int level, int member_level, string gname, int unreadCnt, enumOnlineState onlineState)
        {
            this.PhotoID = photoID;
            this.UserID = userID;
            this.Name = name;
            this.Sex = sex;
            this.VipLevel = level;
            this.MemberLevel = member_level;
            this.GuildName = gname;
            this.UnreadCount = unreadCnt;
            this.OnlineState = onlineState;
        }
    }

    /// <summary>
    /// Keys are user ids. Values hold the last contact time and whether the user's details were
    /// known when the entry was added. After each addition the list is ordered newest first.
    /// </summary>
    public static class CRecentInteractiveObj
    {
        /// <summary>
        /// Null means not loaded for the current owner; _NeedLoad sets it back to null on a role
        /// change.
        /// </summary>
        private static List<KeyValuePair<long, InteractiveObjInfo>> s_InterativeList = null;
        /// <summary>
        /// Upper bound on stored entries; once an addition goes past it, the oldest entry is
        /// dropped.
        /// </summary>
        private static int MAX_INTERACTIVE_OBJECT_COUNT = 50;
        /// <summary>
        /// Rebuilt from the logged-in role whenever that role changes.
        /// </summary>
        private static string FILENAME = (CChatHelper.DEST_DIRECTORY + IHelp.GetMainRole().GetUserId().ToString() + "-interactive.txt");
        /// <summary>
        /// Id of the role the list belongs to. Starting at -1 makes the first _NeedLoad call see a
        /// change for any other id.
        /// </summary>
        private static long s_OwnerID = -1L;

        /// <summary>
        /// Has side effects: on a role change it records the new owner, drops the list and rebuilds
        /// FILENAME. It returns true whenever the list is null, so callers create an empty list and
        /// call _Load right after a true result.
        /// </summary>
        private static bool _NeedLoad()
        {
            long userId = IHelp.GetMainRole().GetUserId();
            if (userId != s_OwnerID)
            {
                s_OwnerID = userId;
                s_InterativeList = null;
                FILENAME = (CChatHelper.DEST_DIRECTORY + userId.ToString() + "-interactive.txt");
            }
            return (s_InterativeList == null);
        }

        /// <summary>
        /// Loads the list if needed, then records the contact at the current time, which places it
        /// at index 0.
        /// </summary>
        public static void AddToRecentInteractive(long userID)
        {
            if (_NeedLoad())
            {
                s_InterativeList = new List<KeyValuePair<long, InteractiveObjInfo>>();
                _Load();
            }
            AddToRecentInteractive(userID, DateTime.Now);
        }

        /// <summary>
        /// Ids of zero or below are ignored. An existing entry for the id is removed first, so each
        /// user appears once, with the latest time passed in. The list is then sorted oldest first,
        /// trimmed at index 0 when it holds more than 50, and reversed to newest first. Example:
        /// with 50 entries, adding a new id at the current time gives 51 entries; the oldest is
        /// removed and the new id ends at index 0.
        /// </summary>
        public static void AddToRecentInteractive(long userID, DateTime dateTime)
        {
            if (0L >= userID)
            {
                return;
            }
            if (_NeedLoad())
            {
                s_InterativeList = new List<KeyValuePair<long, InteractiveObjInfo>>();
                _Load();
            }
            // The Remove inside the foreach is followed straight away by break, so the enumerator
            // is not advanced after the list changes.
            foreach (KeyValuePair<long, InteractiveObjInfo> pair in s_InterativeList)
            {
                if (pair.Key == userID)
                {
                    s_InterativeList.Remove(pair);
                    break;
                }
            }
            InteractiveObjInfo @object = new InteractiveObjInfo(dateTime, GetUserState(userID));
            s_InterativeList.Add(new KeyValuePair<long, InteractiveObjInfo>(userID, @object));
            // Sorting ascending puts the oldest entry at index 0 for the trim; the Reverse below
            // restores newest-first order.
            s_InterativeList.Sort(new Comparison<KeyValuePair<long, InteractiveObjInfo>>(CRecentInteractiveObj._SortFunctorRI));
            if (s_InterativeList.Count > MAX_INTERACTIVE_OBJECT_COUNT)
            {
                s_InterativeList.RemoveAt(0);
            }
            s_InterativeList.Reverse();
            CChatManager.GetInstance().IsNeedRefreshContactList = true;
        }

        public static int GetRecentInteractiveCount()
        {
            if (_NeedLoad())
            {
                s_InterativeList = new List<KeyValuePair<long, InteractiveObjInfo>>();
                _Load();
            }
            return s_InterativeList.Count;
        }

        /// <summary>
        /// Counts only entries in the given state; see GetUserState for how that state is chosen.
        /// </summary>
        public static int GetRecentInteractiveCount(enumInteractiveInfoState state)
        {
            if (_NeedLoad())
            {
                s_InterativeList = new List<KeyValuePair<long, InteractiveObjInfo>>();
                _Load();
            }
            int matchCount = 0;
            int count = s_InterativeList.Count;
            for (int i = 0; i < count; i++)
            {
                if (state == s_InterativeList[i].Value.State)
                {
                    matchCount++;
                }
            }
            return matchCount;
        }

        /// <summary>
        /// Returns -1 for an empty list or an index outside it; index 0 is the most recent contact.
        /// </summary>
        public static long GetRecentInteractiveID(int index)
        {
            if (_NeedLoad())
            {
                s_InterativeList = new List<KeyValuePair<long, InteractiveObjInfo>>();
                _Load();
            }
            int count = s_InterativeList.Count;
            if ((count == 0) || ((index < 0) || (index >= count)))
            {
                return -1L;
            }
            return s_InterativeList[index].Key;
        }

        /// <summary>
        /// index counts only entries in the given state. matchIndex starts at -1 and rises on each
        /// match, so the entry returned is the one whose match number equals index. Example: with
        /// states Wait, Ready, Wait, Ready, asking for Ready at index 1 returns the id at position
        /// 3. The early check uses the full list length, so an index beyond the number of matches
        /// falls through to -1 at the end.
        /// </summary>
        public static long GetRecentInteractiveID(int index, enumInteractiveInfoState state)
        {
            if (_NeedLoad())
            {
                s_InterativeList = new List<KeyValuePair<long, InteractiveObjInfo>>();
                _Load();
            }
            int count = s_InterativeList.Count;
            if ((count == 0) || ((index < 0) || (index >= count)))
            {
                return -1L;
            }
            int matchIndex = -1;
            for (int i = 0; i < count; i++)
            {
                if (state == s_InterativeList[i].Value.State)
                {
                    matchIndex++;
                }
                if (matchIndex == index)
                {
                    return s_InterativeList[i].Key;
                }
            }
            return -1L;
        }

        /// <summary>
        /// Ready when CChatManager already has a CChatUserInfo for the id, otherwise
        /// WaitForUserInfo. The state is fixed at the moment the entry is added.
        /// </summary>
        private static enumInteractiveInfoState GetUserState(long userID)
        {
            CChatUserInfo chatUser = CChatManager.GetInstance().GetChatUser(userID);
            if (chatUser != null)
            {
                return enumInteractiveInfoState.enumInteractiveInfoState_Ready;
            }
            return enumInteractiveInfoState.enumInteractiveInfoState_WaitForUserInfo;
        }

        /// <summary>
        /// Runs only when the list is already loaded for the current role; it never reads the file.
        /// For each stored id it calls TaskController.RemoveTask with that id before requesting
        /// fresh user info.
        /// </summary>
        public static void RefreshOnlineState()
        {
            if (!_NeedLoad())
            {
                for (int i = 0; i < s_InterativeList.Count; i++)
                {
                    long userId = s_InterativeList[i].Key;
                    CChatManager.GetInstance().TaskController.RemoveTask(userId);
                    CChatManager.GetInstance().RequestUserInfo(new long[] { userId });
                }
                CChatManager.GetInstance().IsNeedRefreshContactList = true;
            }
        }

        /// <summary>
        /// Creates the target directory when it is missing and returns false if that fails. It also
        /// returns false without writing when the list is empty or not loaded for the current role.
        /// Each entry becomes a data node under root with userID and dateTime parameters. dateTime
        /// uses s_ChatTimeFormat, so _Load can parse it back with ParseExact. The file is written
        /// in the list's newest-first order.
        /// </summary>
        public static bool SaveRecentInteractive()
        {
            if (!Directory.Exists(CChatHelper.DEST_DIRECTORY) && !CWriteVar.CreateDirectoryFull(CChatHelper.DEST_DIRECTORY))
            {
                return false;
            }
            if (_NeedLoad() || (s_InterativeList.Count == 0))
            {
                return false;
            }
            System.Xml.XmlDocument doc = CXMLHelper.CreateXmlDocument("root", "1.0", "UTF-8", string.Empty);
            if (doc != null)
            {
                int count = s_InterativeList.Count;
                for (int i = 0; i < count; i++)
                {
                    KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[2];
                    parameters[0] = new KeyValuePair<string, string>("userID", s_InterativeList[i].Key.ToString());
                    parameters[1] = new KeyValuePair<string, string>("dateTime", s_InterativeList[i].Value.Time.ToString(CChatManager.s_ChatTimeFormat));
                    CXMLHelper.CreateXmlNodeByXPath(doc, "root", "data", "", parameters);
                }
                doc.Save(FILENAME);
                return true;
            }
            string msg = string.Format("Save recent interactive data failed, accountID = {0:D}", IHelp.GetMainRole().GetUserId());
            IHelp.GetLogManager().LogFile(msg);
            return false;
        }

        /// <summary>
        /// Orders by time ascending; DateTime.CompareTo returns negative, zero or positive.
        /// </summary>
        private static int _SortFunctorRI(KeyValuePair<long, InteractiveObjInfo> lth, KeyValuePair<long, InteractiveObjInfo> rth)
        {
            return lth.Value.Time.CompareTo(rth.Value.Time);
        }

        /// <summary>
        /// Needs a non-null list, which callers create just before calling it. Each data node with
        /// a non-empty dateTime is re-added through AddToRecentInteractive. That call removes
        /// duplicates, applies the 50-entry limit and reads each user's state afresh. A missing
        /// userID reads as 0 and is ignored there. Because the list is non-null during the load,
        /// the nested _NeedLoad calls return false and do not start another load.
        /// </summary>
        private static void _Load()
        {
            if (!File.Exists(FILENAME) || (s_InterativeList == null))
            {
                return;
            }
            byte[] buffer = CReadVar.ReadFileFullPath(FILENAME);
            if ((buffer == null) || (buffer.Length == 0))
            {
                return;
            }
            string xml = System.Text.Encoding.UTF8.GetString(buffer);
            DMXmlDocument document = DMXmlDocument.LoadXml(xml);
            DMXmlNode firstChild = document.FirstChild;
            if (firstChild != null)
            {
                DMXmlNodeList childNodes = firstChild.ChildNodes;
                int count = childNodes.Count;
                for (int i = 0; i < count; i++)
                {
                    DMXmlNode node = childNodes.Item(i);
                    if (node != null)
                    {
                        string dateText = CMiscHelp.GetXmlElemString(node, "dateTime", "");
                        if (!string.IsNullOrEmpty(dateText))
                        {
                            long userID = CMiscHelp.GetXmlElemLong(node, "userID", 0L);
                            // ParseExact throws a FormatException when the text does not match
                            // s_ChatTimeFormat.
                            DateTime time = DateTime.ParseExact(dateText, CChatManager.s_ChatTimeFormat, System.Globalization.CultureInfo.CurrentCulture);
                            AddToRecentInteractive(userID, time);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry payload: contact time and user-info state, defaulting to now and WaitForUserInfo.
        /// </summary>
        private class InteractiveObjInfo
        {
            public DateTime Time = DateTime.Now;
            public enumInteractiveInfoState State = enumInteractiveInfoState.enumInteractiveInfoState_WaitForUserInfo;

            public InteractiveObjInfo()
            {
            }

            public InteractiveObjInfo(DateTime dTime, enumInteractiveInfoState state)
            {
                this.Time = dTime;
                this.State = state;
            }
        }
    }
}
