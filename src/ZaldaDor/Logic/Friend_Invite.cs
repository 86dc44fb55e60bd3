/*
 * Keeps the client-side friend data: CFriendInfo is the shared record, and three lazily created
 * singletons hold lists of it. The invite and search tables are flat lists with one entry per
 * _userID, while CFriendManager holds one list per enumFriendType, plus per-type counts of entries
 * not offline, a one-shot send state and a request-over flag. Adding a known user ID updates the
 * stored entry in place, the manager re-sorts a list through SortFunctor after adds and state
 * changes, and most mutations raise a changed flag that callers poll with IfChanged and reset with
 * SetChanged. Server requests are CDataArray messages headed by an enumCMD value and then flushed.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Task;
using UnityEngine;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One user as shown in a friend, invite or search list; the constructor fills most numeric
    /// fields with -1.
    /// </summary>
    public class CFriendInfo
    {
        public enumFriendType	_FriendType;
        public long 			_userID;
        public int 				_sex;    
        public int				_Level;
        public int				_VipLevel;
        public int				_Distance;
        public enumOnlineState	_OnlineState;
        public string			_name;
        public long				_photoHeadID;
        /// <summary>
        /// Invitation selection, counted by GetSelectedCount and cleared by SetInviteUnSelectedAll.
        /// </summary>
        public bool				_IsSelected;
        public int              _SendInviteTimes;
        public int              _isLover;
        public int              _member_level;
        public bool             _isSpecial;
        public int  	        _headbox_id;
        public bool             _IsBlack;

        public CFriendInfo()
        {
            _FriendType = enumFriendType.enumFriendType_Max;
            _userID = -1;
            _sex = -1;
            _Level = -1;
            _VipLevel = -1;
            _Distance = -1;
            _OnlineState = enumOnlineState.enumOnlineState_Offline;
            _name = "";
            _photoHeadID = -1;
            _IsSelected = false;
            _SendInviteTimes = 0;
            _isLover = 0;
            _member_level = -1;
            _isSpecial = false;
            _headbox_id = 0;
            _IsBlack = false;
        }

        /// <summary>
        /// Copies the server-provided fields. _IsSelected, _SendInviteTimes and _IsBlack are not
        /// copied, so when Add or AddFriend refreshes an existing entry, its selection and invite
        /// count survive. A null argument leaves the entry unchanged.
        /// </summary>
        public void Copy(CFriendInfo other)
        {
            if (other == null)
            {
                return;
            }

            _FriendType = other._FriendType;
            _userID = other._userID;
            _sex = other._sex;
            _Level = other._Level;
            _VipLevel = other._VipLevel;
            _Distance = other._Distance;
            _OnlineState = other._OnlineState;
            _name = other._name;
            _photoHeadID = other._photoHeadID;
            _isLover = other._isLover;
            _member_level = other._member_level;
            _isSpecial = other._isSpecial;
            _headbox_id = other._headbox_id;
        }
    }

    //引用类
    public class CPlayerInviteTable
    {
        public static CPlayerInviteTable GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }

            s_Instance = new CPlayerInviteTable();
            return s_Instance;
        }

        public bool IfChanged()
        {
            return s_bChanged;
        }
        public void SetChanged(bool b)
        {
            s_bChanged = b;
        }
        public int GetCount()
        {
            return s_listRequest.Count;
        }
        public CFriendInfo GetPlayer(int nIndex)
        {
            if (0 > nIndex || GetCount() <= nIndex)
            {
                return null;
            }
            return s_listRequest[nIndex];
        }
        /// <summary>
        /// Keeps one entry per _userID. For a known ID, Copy updates the stored object and the
        /// passed object is not kept; a new ID is appended. The changed flag is raised either way.
        /// </summary>
        public void Add(CFriendInfo info)
        {
            int nPos = FindIndex(info._userID);

            if (-1 == nPos)
            {
                s_listRequest.Add(info);
            }
            else
            {
                s_listRequest[nPos].Copy(info);
            }
            SetChanged(true);
        }
        /// <summary>
        /// Removes the first entry with this ID; the flag is raised only when something was
        /// removed.
        /// </summary>
        public void Pop(long userID)
        {
            int nPos = FindIndex(userID);
            if (-1 != nPos)
            {
                s_listRequest.RemoveAt(nPos);
                SetChanged(true);
            }
        }
        /// <summary>
        /// Raises the changed flag even when the list was already empty.
        /// </summary>
        public void ClearAll()
        {
            s_listRequest.Clear();
            s_listRequest = new List<CFriendInfo>();
            SetChanged(true);
        }
        /// <summary>
        /// Linear scan returning -1 when the ID is absent, the value that Add and Pop test for.
        /// </summary>
        public int FindIndex(long userID)
        {
            for (int i = 0; i < s_listRequest.Count; ++i)
            {
                if (userID == s_listRequest[i]._userID)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// The message holds only the command id, with no page or filter values.
        /// </summary>
        public void RequestInviteList()
        {
            CDataArray data = new CDataArray();
            data.Push((int)enumCMD.enumPHP2Game_UpdateInviteFriendInfo);
            data.Flush();
        }

        public int GetSelectedCount()
        {
            int nCount = 0;
            for (int i = 0, iMax = s_listRequest.Count; i < iMax; ++i)
            {
                if (s_listRequest[i]._IsSelected)
                {
                    ++nCount;
                }
            }
            return nCount;
        }

        public void SetInviteUnSelectedAll()
        {
            for (int i = 0, iMax = s_listRequest.Count; i < iMax; ++i)
            {
                if (s_listRequest[i]._IsSelected)
                {
                    s_listRequest[i]._IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Sets every entry's invite counter back to 0, selected or not.
        /// </summary>
        public void ResetSendInviteTimesAll()
        {
            for (int i = 0, iMax = s_listRequest.Count; i < iMax; ++i)
            {
                s_listRequest[i]._SendInviteTimes = 0;
            }
        }

        private static CPlayerInviteTable s_Instance = null;

        private CPlayerInviteTable()
        {
            s_listRequest = new List<CFriendInfo>();
            s_bChanged = false;
        }

        private List<CFriendInfo>	s_listRequest;
        private bool s_bChanged;
    }

    public class CPlayerSearchTable
    {
        public static CPlayerSearchTable GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }

            s_Instance = new CPlayerSearchTable();
            return s_Instance;
        }

        public bool IfChanged()
        {
            return s_bChanged;
        }
        public void SetChanged(bool b)
        {
            s_bChanged = b;
        }
        public int GetCount()
        {
            return s_listRequest.Count;
        }
        public CFriendInfo GetPlayer(int nIndex)
        {
            if (0 > nIndex || GetCount() <= nIndex)
            {
                return null;
            }
            return s_listRequest[nIndex];
        }
        /// <summary>
        /// Entries whose _Level is 0 or below, including the constructor default of -1, are dropped
        /// without touching the list or the flag. Other entries get the same one-per-ID update or
        /// append as in the invite table.
        /// </summary>
        public void Add(CFriendInfo info)
        {
            int nPos = FindIndex(info._userID);
            int nLevel = info._Level;
            if (0 >= nLevel)
            {
                return;
            }

            if (-1 == nPos)
            {
                s_listRequest.Add(info);
            }
            else
            {
                s_listRequest[nPos].Copy(info);
            }
            SetChanged(true);
        }
        public void Pop(long userID)
        {
            int nPos = FindIndex(userID);
            if (-1 != nPos)
            {
                s_listRequest.RemoveAt(nPos);
                SetChanged(true);
            }
        }
        public void ClearAll()
        {
            s_listRequest.Clear();
            s_listRequest = new List<CFriendInfo>();
            SetChanged(true);
        }
        public int FindIndex(long userID)
        {
            for (int i = 0; i < s_listRequest.Count; ++i)
            {
                if (userID == s_listRequest[i]._userID)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// The message holds only the search command id, with no search terms.
        /// </summary>
        public void SendServerListRequest()
        {
            CDataArray data = new CDataArray();
            data.Push((int)enumCMD.enumPHP2Game_SearchUser);
            data.Flush();
        }

        private static CPlayerSearchTable s_Instance = null;

        private CPlayerSearchTable()
        {
            s_listRequest = new List<CFriendInfo>();
            s_bChanged = false;
        }

        private List<CFriendInfo> s_listRequest;
        private bool s_bChanged;
    }

    // 动态交友系统中所有好友列表（好友/关注/粉丝/黑名单）；属于属性集合，非引用类
    public class CFriendManager
    {
        /// <summary>
        /// Created on the first call; the private constructor sizes every per-type array by
        /// enumFriendType_Max.
        /// </summary>
        public static CFriendManager GetInstance()
        {
            if (null != s_Instance)
            {
                return s_Instance;
            }

            s_Instance = new CFriendManager();
            return s_Instance;
        }

        /// <summary>
        /// Page number sent with each list request; it starts at 1, and this class never changes it
        /// after the constructor.
        /// </summary>
        public int CurrentPage
        {
            get;
            set;
        }

        public enumFriendPage CurrentFriendPage
        {
            get
            {
                return m_ActivePage;
            }
            set
            {
                m_ActivePage = value;
            }
        }

        public enumFriendType CurrentFriendType
        {
            get
            {
                return m_activeFriendType;
            }
            set
            {
                m_activeFriendType = value;
            }
        }

        /// <summary>
        /// Created once in the constructor and exposed read-only; this class does not otherwise use
        /// it.
        /// </summary>
        public ITaskBase<long> ApplyingReceived
        {
            get
            {
                return m_ApplyingReceived;
            }
        }

        /// <summary>
        /// Client and server type numbers differ by one: client value k goes out as k+1, and
        /// ToClientType subtracts 1, so the two round-trip.
        /// </summary>
        public static int ToServerType(enumFriendType type)
        {
            return (int)type + 1;
        }

        public static enumFriendType ToClientType(int friendType)
        {
            return (enumFriendType)(friendType - 1);
        }

        // 绑定枚举值的优先级数据，以便排序
        public static int GetPriority(enumOnlineState nOnlineState)
        {
            // Lower values sort earlier in SortFunctor. The listed online states rank 0 to 4,
            // offline ranks 238, and any other state gets 255, which places it after offline.
            switch (nOnlineState)
            {
                case enumOnlineState.enumOnlineState_InLobby:
                    return 0;

                case enumOnlineState.enumOnlineState_WaitDance:
                    return 1;

                case enumOnlineState.enumOnlineState_InDance:
                    return 2;

                case enumOnlineState.enumOnlineState_DanceReady:
                    return 3;

                case enumOnlineState.enumOnlineState_InPVE:
                    return 4;

                case enumOnlineState.enumOnlineState_Offline:
                    return 238;

                default:
                    return byte.MaxValue;
            }
        }

        #region 协议发送接口

	    // 向服务器发送请求
	    public void SendServerListRequest(enumFriendType friendType)
	    {
            // Out-of-range types, including enumFriendType_Max, are ignored, and so are types
            // already marked as request-over.
            int nFriendType = (int)friendType;

            if (0 > nFriendType || (int)enumFriendType.enumFriendType_Max <= nFriendType)
            {
		        return;
	        }

            if (IsRequestOverAlready(friendType))
            {
                return;
            }

            // Sends at most one request per type: the state is set to 1 before sending, and only
            // DelFriendAll sets it back to 0. The message carries the command, the server type
            // (client value plus one), CurrentPage and PAGE_SIZE.
            if (0 == m_SendState[nFriendType])
            {
                m_SendState[nFriendType] = 1;

                CDataArray data = new CDataArray();
                data.Push((int)enumCMD.enumPHP2Game_UserFriendList);
                data.Push(CFriendManager.ToServerType(friendType));
                data.Push(this.CurrentPage);
                data.Push(PAGE_SIZE);
                data.Flush();
            }
        }

        /// <summary>
        /// The flag is inverted on the wire: 0 asks to mark the friend special and 1 to unmark, the
        /// same encoding that RefreshAttentionState reads back. The type sent is CurrentFriendType,
        /// so that must be set first; its initial value enumFriendType_Max would go out as Max+1.
        /// </summary>
        public void SetSpecialFriendState(long friendID, bool asSpecialFriend)
        {
            CDataArray data = new CDataArray();
            data.Push((int)enumCMD.enumPHP2Game_BeSpecialFriend);
            data.Push(asSpecialFriend ? 0 : 1);
            data.Push(friendID);
            data.Push(CFriendManager.ToServerType(CurrentFriendType));
            data.Flush();
        }

        public void RequestAddBlackUser(long userId)
        {
            CDataArray data = new CDataArray();
            data.Push((int)enumCMD.enumPHP2Game_AddBlackUser);
            data.Push(userId);
            data.Flush();
        }

        public void RequestDeleteBlackUser(long userId)
        {
            CDataArray data = new CDataArray();
            data.Push((int)enumCMD.enumPHP2Game_DeleteBlackUser);
            data.Push(userId);
            data.Flush();
        }

        /// <summary>
        /// operationType 0 marks the entry special and any other value clears it. The list is
        /// re-sorted because specialness is a sort key, and a user not in that type's list is
        /// ignored.
        /// </summary>
        public void RefreshAttentionState(enumFriendType type, long friendID, int operationType)
        {
            CFriendInfo info = GetFriend(type, friendID);
            if (null == info)
            {
                return;
            }
            info._isSpecial = (operationType == 0 ? true : false);
            SortOnline(type);
            SetChanged(true);
        }

        #endregion

        #region 基础操作

        public bool IfChanged()
        {
            return s_Changed;
        }

        public void SetChanged(bool b)
        {
            s_Changed = b;
        }

        /// <summary>
        /// Only the name IdvHeadBox is handled; any other name changes nothing but still returns
        /// true. false means the user is in none of the lists, and the flag is raised only when the
        /// head box value actually differs.
        /// </summary>
        public bool SetFriendProperty(long userID, string propName, int value)
        {
            enumFriendType type = enumFriendType.enumFriendType_Max;
            CFriendInfo info = this.FindFriend(userID, ref type);

            if (null == info)
            {
                return false;
            }

            switch (propName)
            {
                case "IdvHeadBox":
                    {
                        if (info._headbox_id != value)
                        {
                            info._headbox_id = value;
                            this.SetChanged(true);
                        }
                        break;
                    }
            }

            return true;
        }

        // 设置玩家属性 - 在线状态
        public bool SetFriendState(long userID, enumOnlineState nOnline)
        {
            // FindFriend sets type to the first list holding the user, and that list's online
            // count is the one adjusted.
            enumFriendType type = enumFriendType.enumFriendType_Max;
            CFriendInfo info = this.FindFriend(userID, ref type);

            if (null == info)
            {
                IHelp.GetLogManager().LogFile("[Error] : CFriendManager.SetFriendState Can't Find UserID" + userID);
                return false;
            }

            // Every state except offline counts as 1. Offline to in-lobby adds 1, in-lobby to
            // offline subtracts 1, and a change between two online states adds 0.
            int nOldState = info._OnlineState == enumOnlineState.enumOnlineState_Offline ? 0 : 1; // : old state
            int nNewState = nOnline == enumOnlineState.enumOnlineState_Offline ? 0 : 1; // : new state

            m_listOnLineState[(int)type] += (nNewState - nOldState);
            info._OnlineState = nOnline;

            // Re-sorted because online state feeds the third sort key.
            SortOnline(info._FriendType);
            SetChanged(true);

            // 通知聊天好友在线状态刷新
            CChatManager.GetInstance().RefreshOnlineState(userID, nOnline);
            return true;
        }

        // 找到指定UserID的玩家，返回 CFriendInfo 和 enumFriendType
        public CFriendInfo FindFriend(long userID, ref enumFriendType type)
        {
            // Lists are searched in enum order and the first match wins; type is written only on a
            // match, so on a miss it keeps the caller's value.
            for( int i = 0; i < (int)enumFriendType.enumFriendType_Max; ++i )
            {
                for (int k = 0; k < s_listFriends[i].Count; ++k)
                {
                    if( userID == s_listFriends[i][k]._userID )
                    {
                        type = (enumFriendType)i;
                        return s_listFriends[i][k];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// string.Compare here is culture-sensitive and case-sensitive; lists are searched in enum
        /// order and the first exact match is returned.
        /// </summary>
        public CFriendInfo FindFriend(string name)
        {
            for (int i = 0; i < (int)enumFriendType.enumFriendType_Max; ++i)
            {
                for (int k = 0; k < s_listFriends[i].Count; ++k)
                {
                    if (0 == string.Compare(s_listFriends[i][k]._name, name))
                    {
                        return s_listFriends[i][k];
                    }
                }
            }
            return null;
        }

        public int GetFriendCount(enumFriendType type)
        {
            int nFriendType = (int)type;
            if (0 > nFriendType || nFriendType >= (int)enumFriendType.enumFriendType_Max)
            {
                return 0;
            }
            return s_listFriends[nFriendType].Count;
        }

        /// <summary>
        /// Returns the stored count of non-offline entries rather than scanning, so it is only as
        /// accurate as the adds, deletes and state changes that maintain it.
        /// </summary>
        public int GetFriendOnLineCount(enumFriendType type)
        {
            int nFriendType = (int)type;
            if (0 > nFriendType || nFriendType >= (int)enumFriendType.enumFriendType_Max)
            {
                return 0;
            }
            return m_listOnLineState[nFriendType];
        }

        // 根据 nIndex 获得玩家信息 in Vector
	    public CFriendInfo GetFriend(enumFriendType type, int nIndex)
	    {
            // The type and the position are both range-checked; either one out of range gives
            // null.
            int nFriendType = (int)type;
            if (0 > nFriendType || nFriendType >= (int)enumFriendType.enumFriendType_Max)
            {
                return null;
            }

		    if(0 > nIndex || s_listFriends[nFriendType].Count <= nIndex)
		    {
			    return null;
		    }
		    return s_listFriends[nFriendType][nIndex];
	    }

        // 根据 userID 获得玩家信息 in Vector
        public CFriendInfo GetFriend(enumFriendType type, long userID)
        {
            // Matches _userID within a single list only, whereas FindFriend searches every list.
            int nFriendType = (int)type;
            if (0 > nFriendType || nFriendType >= (int)enumFriendType.enumFriendType_Max)
            {
                return null;
            }

            return s_listFriends[nFriendType].Find((CFriendInfo curInfo) =>
                {
                    return curInfo._userID == userID;
                } );
        }

        /// <summary>
        /// Substring match with string.Contains, which is ordinal and case-sensitive. Returns a new
        /// list, empty when nothing matches, or null for an out-of-range type.
        /// </summary>
        public List<CFriendInfo> GetFriend(enumFriendType type, string userNamePartly)
        {
            int nFriendType = (int)type;
            if (0 > nFriendType || nFriendType >= (int)enumFriendType.enumFriendType_Max)
            {
                return null;
            }

            List<CFriendInfo> listResult = new List<CFriendInfo>();
            List<CFriendInfo> listToFind = s_listFriends[nFriendType];
            for (int i = 0, iMax = listToFind.Count; i < iMax; ++i)
            {
                if (listToFind[i]._name.Contains(userNamePartly))
                {
                    listResult.Add(listToFind[i]);
                }
            }
            return listResult;
        }

        // 添加玩家
	    public void AddFriend(CFriendInfo friend)
	    {
            // An out-of-range type is silently ignored. nOldState stays 0 for a new user, so the
            // count delta below is +1 for a new online friend and 0 for a new offline one.
            int nFriendType = (int)friend._FriendType;
            if (0 <= nFriendType && nFriendType < (int)enumFriendType.enumFriendType_Max)
            {
                bool bFind = false;
                int nOldState = 0;

                for (int i = 0; i < s_listFriends[nFriendType].Count; ++i)
                {
                    if (friend._userID == s_listFriends[nFriendType][i]._userID)
                    {
                        bFind = true;
                        nOldState = s_listFriends[nFriendType][i]._OnlineState == enumOnlineState.enumOnlineState_Offline ? 0 : 1;
                        s_listFriends[nFriendType][i].Copy(friend);
                        break;
                    }
                }

                if (false == bFind)
                {
                    // A new lover entry goes to the front and other entries go to the end;
                    // SortOnline below still reorders the whole list, with the lover value as its
                    // first key.
                    if (friend._isLover == (int)enumLoveType.enumLover || friend._isLover == (int)enumLoveType.enumInterLover)
                    {
                        s_listFriends[nFriendType].Insert(0, friend);
                    }
                    else
                    {
                        s_listFriends[nFriendType].Add(friend);
                    }
                }

                int nNetState = friend._OnlineState == enumOnlineState.enumOnlineState_Offline ? 0 : 1;
                m_listOnLineState[nFriendType] += (nNetState - nOldState); // increase

                SortOnline(friend._FriendType);
                SetChanged(true);
            }
	    }

        // 批量添加玩家
        public void AddFriends(CFriendInfo[] friends, enumFriendType Type)
	    {
            // Each element gets the same update-or-append and online counting as in AddFriend, but
            // new lovers are not moved to the front, and sorting happens once after the loop
            // rather than per element.
            for (int i = 0; i < friends.Length; ++i)
            {
                int nFriendType = (int)friends[i]._FriendType;
                if (0 <= nFriendType && nFriendType < (int)enumFriendType.enumFriendType_Max)
                {
                    List<CFriendInfo> friendList = s_listFriends[nFriendType];

                    bool bFind = false;
                    int nOldState = 0;
                    int j = 0;
                    for (j = 0; j < friendList.Count; ++j)
                    {
                        if (friends[i]._userID == friendList[j]._userID)
                        {
                            bFind = true;
                            nOldState = friendList[j]._OnlineState == enumOnlineState.enumOnlineState_Offline ? 0 : 1; // : old state
                            friendList[j].Copy(friends[i]);
                            break;
                        }
                    }

                    int nNewState = friends[i]._OnlineState == enumOnlineState.enumOnlineState_Offline ? 0 : 1; // : new state
                    if (bFind) // update
                    {
                        m_listOnLineState[nFriendType] += (nNewState - nOldState);
                    }
                    else // new
                    {
                        m_listOnLineState[nFriendType] += nNewState;
                        friendList.Add(friends[i]);
                    }
                    friendList = null;
                }
            }

            // Type only decides which lists are sorted, not where elements go; enumFriendType_Max
            // sorts the friend, focused, fans and black lists.
            if (Type != enumFriendType.enumFriendType_Max)
            {
                SortOnline(Type);
            }
            else
            {
                SortOnline(enumFriendType.enumFriendType_Friend);
                SortOnline(enumFriendType.enumFriendType_Focused);
                SortOnline(enumFriendType.enumFriendType_Fans);
                SortOnline(enumFriendType.enumFriendType_Black);
            }

            SetChanged(true);

            // BroadcastMessage calls OnFriendListInitialized on every script on the UI camera's
            // object and its children; DontRequireReceiver stops Unity from reporting an error
            // when none of them defines it.
            Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();
            cam.gameObject.BroadcastMessage("OnFriendListInitialized", SendMessageOptions.DontRequireReceiver);
	    }

	    // 删除玩家
        public bool DelFriend(long userID, enumFriendType Type)
	    {
            // A valid type removes from that list only; any other value removes the first match
            // across all lists in enum order. Removal keeps the remaining order, so no re-sort is
            // needed, and the online count drops only when the removed entry was not offline.
            int nFriendType = (int)Type;
            if (0 <= nFriendType && nFriendType < (int)enumFriendType.enumFriendType_Max)
            {
                for (int i = 0; i < s_listFriends[nFriendType].Count; ++i)
                {
                    if (userID == s_listFriends[nFriendType][i]._userID)
                    {
                        int nNetState = s_listFriends[nFriendType][i]._OnlineState == enumOnlineState.enumOnlineState_Offline ? 0 : 1;
                        m_listOnLineState[nFriendType] -= nNetState;
                        s_listFriends[nFriendType].RemoveAt(i);

                        SetChanged(true);
                        return true;
                    }
                }
            }
            else
            {
                for (nFriendType = 0; nFriendType < (int)enumFriendType.enumFriendType_Max; ++nFriendType)
                {
                    for (int i = 0; i < s_listFriends[nFriendType].Count; ++i)
                    {
                        if (userID == s_listFriends[nFriendType][i]._userID)
                        {
                            int nNetState = s_listFriends[nFriendType][i]._OnlineState == enumOnlineState.enumOnlineState_Offline ? 0 : 1;
                            m_listOnLineState[nFriendType] -= nNetState;
                            s_listFriends[nFriendType].RemoveAt(i);

                            SetChanged(true);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        // 清空玩家信息
        public void DelFriendAll()
        {
            // Resets the lists, online counts and send states, which lets SendServerListRequest
            // send again. The request-over flags are kept, and the changed flag is cleared rather
            // than raised.
            for (int i = 0; i < (int)enumFriendType.enumFriendType_Max; ++i)
            {
                s_listFriends[i].Clear();
                m_listOnLineState[i] = 0;
                m_SendState[i] = 0;
            }
            s_Changed = false;
        }

        // 判定某个用户是否是聊天屏蔽用户
        public bool JudgeUserBlackByID(long userID)
        {
            // Only the black list is consulted.
            List<CFriendInfo> listToFind = s_listFriends[(int)enumFriendType.enumFriendType_Black];
            
            for (int i = 0; i < listToFind.Count; ++i)
            {
                if (listToFind[i]._userID == userID)
                {
                    return true;
                }
            }
            return false;
        }

        // 判定某个用户是否是聊天屏蔽用户
        public bool JudgeUserBlackByName(string[] userName)
        {
            // True when any name in the array exactly matches the name of any black-listed entry;
            // an empty array or an empty black list gives false.
            List<CFriendInfo> userList = s_listFriends[(int)enumFriendType.enumFriendType_Black];

            for (int k = 0; k < userList.Count; ++k)
            {
                for (int j = 0; j < userName.Length; ++j)
                {
                    if (0 == string.Compare(userList[k]._name, userName[j]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // 玩家排序
        public void SortOnline(enumFriendType type)
	    {
            // List.Sort is not stable, so entries that SortFunctor ranks equal may change places
            // between sorts.
            int nFriendType = (int)type;
            if (0 <= nFriendType && nFriendType < (int)enumFriendType.enumFriendType_Max)
            {
                s_listFriends[nFriendType].Sort(SortFunctor);
            }
        }

        #endregion

        #region 获得/设置自身状态

        /*
            邀请相关
         */
        public int GetSelectedCount(enumFriendType type)
        {
            // Counts the selected entries of one list; an out-of-range type gives 0.
            int nCount = 0;
            int nFriendType = (int)type;
            if (0 <= nFriendType && nFriendType < (int)enumFriendType.enumFriendType_Max)
            {
                List<CFriendInfo> listToSet = s_listFriends[nFriendType];

                for (int i = 0, iMax = listToSet.Count; i < iMax; ++i)
                {
                    if (listToSet[i]._IsSelected)
                    {
                        ++nCount;
                    }
                }
            }
            return nCount;
        }

        public void SetInviteUnSelectedAll(enumFriendType type)
        {
            int nFriendType = (int)type;
            if (0 <= nFriendType && nFriendType < (int)enumFriendType.enumFriendType_Max)
            {
                List<CFriendInfo> listToSet = s_listFriends[nFriendType];

                for (int i = 0, iMax = listToSet.Count; i < iMax; ++i)
                {
                    if (listToSet[i]._IsSelected)
                    {
                        listToSet[i]._IsSelected = false;
                    }
                }
            }
        }

        public void ResetSendInviteTimesAll(enumFriendType type)
        {
            int nFriendType = (int)type;
            if (0 <= nFriendType && nFriendType < (int)enumFriendType.enumFriendType_Max)
            {
                List<CFriendInfo> listToSet = s_listFriends[nFriendType];

                for (int i = 0, iMax = listToSet.Count; i < iMax; ++i)
                {
                    listToSet[i]._SendInviteTimes = 0;
                }
            }
        }

        /*
            请求数据相关
         */
        public void SetRequestOverFlag(enumFriendType type, bool flag)
        {
            // Once a type is marked as over, SendServerListRequest skips it until this is called
            // again with false.
            int nFriendType = (int)type;
            if (0 > nFriendType || nFriendType >= (int)enumFriendType.enumFriendType_Max)
            {
                return;
            }
            m_RequestOverFlag[nFriendType] = flag;
        }

        public bool IsRequestOverAlready(enumFriendType type)
        {
            // Out-of-range types report false, but SendServerListRequest has already rejected them
            // before calling this.
            int nFriendType = (int)type;
            if (0 > nFriendType || nFriendType >= (int)enumFriendType.enumFriendType_Max)
            {
                return false;
            }
            return m_RequestOverFlag[nFriendType];
        }

        #endregion

        #region 私有部分

        // queryfriendlist : pagesize
        public static readonly int PAGE_SIZE = 500;

        // 内部使用 - 排序比较
        private int SortFunctor(CFriendInfo lhs, CFriendInfo rhs)
        {
            // Three keys go to CSortTemplete.SortFunctor3 in this order: _isLover with flag false,
            // specialness (0 for special, 1 otherwise) with flag true, and the GetPriority rank
            // with flag true. A non-zero result from it is returned unchanged.
            int lhsLover = lhs._isLover;
            int rhsLover = rhs._isLover;

            int lhsMain = lhs._isSpecial ? 0 : 1;
            int rhsMain = rhs._isSpecial ? 0 : 1;

            int lhsSecond = GetPriority(lhs._OnlineState);
            int rhsSecond = GetPriority(rhs._OnlineState);

            int nPriorityResult = CSortTemplete.SortFunctor3<int>(new SortKeyInfo<int>(lhsLover, rhsLover, false), new SortKeyInfo<int>(lhsMain, rhsMain, true), new SortKeyInfo<int>(lhsSecond, rhsSecond, true));
            if (0 == nPriorityResult)
            {
                // On a tie between different sexes, if the main role's Sex property passes Check,
                // the entry whose sex differs from the player's goes first; otherwise the lower
                // _sex value goes first. Equal sexes leave the tie at 0.
                if (lhs._sex != rhs._sex)
                {
                    if (IHelp.GetMainRole().GetNetProperty().Check("Sex"))
                    {
                        int currentPlayerSex = IHelp.GetMainRole().GetSex();

                        if (lhs._sex != currentPlayerSex)
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else if (lhs._sex < rhs._sex)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            return nPriorityResult;
        }

        #endregion

        #region 私有成员

        /// <summary>
        /// Instance fields of the singleton; there is one list per enumFriendType, indexed by its
        /// int value.
        /// </summary>
        private List<CFriendInfo>[]			s_listFriends;
		/// <summary>
		/// Per-type count of entries whose state is not offline, adjusted step by step by
		/// AddFriend, AddFriends, SetFriendState and DelFriend.
		/// </summary>
		private int[]						m_listOnLineState;
        /// <summary>
        /// Per-type 0 or 1: it becomes 1 once a list request is sent and returns to 0 only in
        /// DelFriendAll.
        /// </summary>
        private int[]                       m_SendState;
        /// <summary>
        /// Per-type flag set through SetRequestOverFlag; while it is set, no further list requests
        /// are sent for that type.
        /// </summary>
        private bool[]                      m_RequestOverFlag;
		private bool						s_Changed;

        private enumFriendPage               m_ActivePage;
        private enumFriendType				m_activeFriendType;
        
        ITaskBase<long> m_ApplyingReceived;

        private CFriendManager()
        {	
            m_listOnLineState = new int[(int)enumFriendType.enumFriendType_Max];
            s_listFriends = new List<CFriendInfo>[(int)enumFriendType.enumFriendType_Max];
            m_SendState = new int[(int)enumFriendType.enumFriendType_Max];
            m_RequestOverFlag = new bool[(int)enumFriendType.enumFriendType_Max];

            for (int i = 0; i < (int)enumFriendType.enumFriendType_Max; ++i)
            {
                s_listFriends[i] = new List<CFriendInfo>();
                m_listOnLineState[i] = 0;
                m_SendState[i] = 0;
                m_RequestOverFlag[i] = false;
            }

            // Pages are numbered from 1.
            this.CurrentPage = 1;
            s_Changed = false;
            m_ActivePage = enumFriendPage.enumPageMax;
            m_activeFriendType = enumFriendType.enumFriendType_Max;

            m_ApplyingReceived = new ITaskBase<long>();
        }

        #endregion

        private static CFriendManager s_Instance = null;
    }
}
