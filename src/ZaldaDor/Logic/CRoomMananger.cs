/*
 * Keeps the client side of the room lobby. It sends room-list, room-search, create and join
 * requests through the net service and stores what the server's replies bring back. Each of these
 * request kinds has its own pending flag. The flag is set after the send and cleared by the
 * matching reply handler or by Reset. While search, create or join is pending, another request of
 * that kind is refused with a hint; room-list requests are instead throttled to one per second by
 * IsInFreshAwake. List replies rebuild m_roomArr, and search replies build a RoomDetail that is
 * attached to the matching list entry and held for one pickup by GetSearchResult.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Net.Protocol;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    public class CRoomMananger : ITextBase
    {
        /// <summary>
        /// Values are cast to int for nRoomType in every request. The value 1 is the one the
        /// EntryRoom overloads check against the player's level.
        /// </summary>
        public enum RoomType  //房间类型
        {
            RoomType_NewPlayer = 1,
            RoomType_Common    = 2,
            RoomType_Cat       = 3,
        }

        /// <summary>
        /// Cast to int for nRoomMainType in requests. With RoomType_ChatRoom (5), quick join uses
        /// the chat-room default name and entry drops any mode filter.
        /// </summary>
        public enum RoomMainType //房间大类型
        {
            RoomMainType_Common       = 0,
            RoomMainType_Marry        = 1,
            RoomMainType_GuildChallenge = 2,
            RoomType_ChatRoom = 5,
        }

        /// <summary>
        /// One entry of the current room-list page, built by OnFreshRoomList. _roomDetail stays
        /// null until a search reply with the same room id arrives through SetRoomDetail.
        /// </summary>
        public class RoomInfo
        {
            public bool                 _bIsLocked;
            public enumRoomState        _nRoomState;
            public int                  _nRoomId;
            /// <summary>
            /// One slot per player: a 1 for each female first, then a 0 for each male. For example,
            /// 2 female and 1 male give [1,1,0].
            /// </summary>
            public int[]                _memberInfo;
            public string               _strRoomName;
            public int                  _nSongLv;
            public int                  _nPlayMode;
            public int                  _nKeyMode;
            public int                  _topCardLeftTime;
            public RoomDetail           _roomDetail;
        }

        /// <summary>
        /// Full description of one room, copied from a search reply.
        /// </summary>
        public class RoomDetail
        {
            public struct MemberInfo
            {
                public long            _nUserId;
                public string          _strNickName;
                public int             _nSex;
                public int             _nLv;
                public int             _nVipLv;
                public int             _nMemberLv;
            }

            public byte               nResult;
            public long               nOwnerId;
            public int                nRoomType;
            public RoomType           enumRoomType;
            public int                nRoomId;
            public string             strRoomName;
            public enumRoomState      nRoomState;
            public bool               bNeedPwd;
            public int                nPlayMode;
            public int                nMusicId;
            public enumDifficutyLevel nMusicLevel;
            public enumRandomMusicRange nRandomRange;
            public int                nKeyMode;
            public long               nMasterId;
            public int                nRoomSceneID;
            public int                nRoomMainType;
            public MemberInfo[]       arrInfo;

            public RoomDetail(SMsgRoomInfo roomInfo)
            {
                nResult       = roomInfo.nResult;
                nOwnerId      = roomInfo.nOwnerId;
                nRoomType     = roomInfo.nRoomType;
                enumRoomType  = (RoomType)(nRoomType - 1);
                nRoomId       = roomInfo.nRoomId;
                nPlayMode     = roomInfo.nPlayMode;
                nRoomState    = (enumRoomState)roomInfo.nRoomState;
                strRoomName   = roomInfo.strRoomName;
                // Only exactly 1 means a password is needed; any other value reads as none.
                bNeedPwd      = (roomInfo.nNeedPwd == 1);
                nMusicId      = roomInfo.nMusicId;
                nMusicLevel   = (enumDifficutyLevel)roomInfo.nMusicLevel;
                nRandomRange = (enumRandomMusicRange)roomInfo.nRandomRange;
                nKeyMode      = roomInfo.nKeyMode;
                nMasterId     = roomInfo.nMasterId;
                nRoomSceneID = roomInfo.nRoomScene;
                nRoomMainType = roomInfo.nRoomMainType;
                // A reply with no member array leaves arrInfo null and skips the full-room
                // promotion below, so readers must check arrInfo before use.
                if (null == roomInfo.arrInfo)
                {
                    arrInfo = null;
                    return;
                }
                // Four members in a waiting room are reported as Full, the same 4-player rule
                // OnFreshRoomList applies to list entries.
                if (4 == roomInfo.arrInfo.Length && enumRoomState.Waiting == nRoomState)
                {
                    nRoomState = enumRoomState.Full;
                }

                // Builds a new array and copies each member field by field, so the detail does not
                // hold the message's member array.
                arrInfo = new MemberInfo[roomInfo.arrInfo.Length];
                for (int i = 0; i < arrInfo.Length; ++i)
                {
                    arrInfo[i]._nUserId   = roomInfo.arrInfo[i]._nUserId;
                    arrInfo[i]._strNickName = roomInfo.arrInfo[i]._strNickName;
                    arrInfo[i]._nSex      = roomInfo.arrInfo[i]._nSex;
                    arrInfo[i]._nLv       = roomInfo.arrInfo[i]._nLv;
                    arrInfo[i]._nVipLv    = roomInfo.arrInfo[i]._nVipLv;
                    arrInfo[i]._nMemberLv = roomInfo.arrInfo[i]._nMemberLV;
                }
            }
        }

        /// <summary>
        /// Created lazily by GetInstance, with no locking.
        /// </summary>
        private static CRoomMananger s_instance;
        private bool                 m_onlyShowFree;
        /// <summary>
        /// Only reply handlers in this class set these two flags true; clearing them is left to
        /// callers through the public properties.
        /// </summary>
        private bool                 m_IsNeedRefreshRoomList = false;
        private bool                 m_IsNeedRefreshChallengeRoomList = false;
        /// <summary>
        /// One pending flag per request kind: create, search, join and room list.
        /// </summary>
        private bool                 m_waitingCreateResult;
        private bool                 m_waitingRoomDetail;
        private bool                 m_waitingJoinDetail;
        private bool                 m_waitingRoomList;


        /// <summary>
        /// Time of day in milliseconds when the last room-list request went out. A value of 0, from
        /// the constructor or FreshTime, lets the next request through.
        /// </summary>
        private double               m_lastRequstTimePos;

        private RoomMainType         m_current_room_main_type;
        private RoomType             m_current_room_type;
        private int                  m_current_room_ID;
        private string               m_current_room_password;
        /// <summary>
        /// Zero-based index of the last received page; the wire format is one-based.
        /// </summary>
        private int                  m_curPage;

        private RoomDetail           m_roomDetail;
        private List<RoomInfo>       m_roomArr;

        /// <summary>
        /// Modes the player chose as filters. SetCurModeList keeps this a duplicate-free subset of
        /// m_AllModeList.
        /// </summary>
        private List<int>              m_CurModeList;
        /// <summary>
        /// Every mode id read from the mode config by OnLoad.
        /// </summary>
        private List<int>              m_AllModeList;

        public static CRoomMananger GetInstance()
        {
            if (null == s_instance)
            {
                s_instance = new CRoomMananger();
            }
            return s_instance;
        }

        /// <summary>
        /// Starts true in the constructor; nothing else in this class reads or changes it.
        /// </summary>
        public bool CanInvite
        {
            get;
            set;
        }

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the manager.
        /// </summary>
        private CRoomMananger()
        {
            m_onlyShowFree     = false;
            m_roomDetail       = null;

            CanInvite          = true;

            m_curPage          = 0;
            m_roomArr          = new List<RoomInfo>();

            m_AllModeList = new List<int>();

            m_waitingCreateResult = false;
            m_waitingRoomDetail   = false;
            m_waitingJoinDetail   = false;
            m_waitingRoomList     = false;
            m_lastRequstTimePos    = 0;

            m_current_room_main_type = RoomMainType.RoomMainType_Common;
            m_current_room_type = RoomType.RoomType_NewPlayer;

            m_CurModeList = new List<int>();

            // Queues the mode config with userData 0. m_AllModeList stays empty until OnLoad has
            // run, and until then SetCurModeList accepts no mode.
            PushTask("text/DanceModeConfig", 0);
        }

        /// <summary>
        /// Empties only the loaded mode ids; the chosen modes, the room list and the pending flags
        /// are kept.
        /// </summary>
        public override void Clear()
        {
            if (null != m_AllModeList)
            {
                m_AllModeList.Clear();
            }
        }

        /// <summary>
        /// Parses the config XML. Each child of the root element adds its "id" value once, with 0
        /// as the default passed, so duplicate ids collapse into one. Any exception, including a
        /// missing root element, makes this return false; ids added before the exception stay in
        /// the list.
        /// </summary>
        protected override bool OnLoad(string text_asset, int userData)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(text_asset);
                text_asset = null;

                XmlElement root = doc.SelectSingleNode("root") as XmlElement;
                XmlNodeList nodes = root.ChildNodes;
                if (null == nodes)
                {
                    return false;
                }
                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlElement node = nodes.Item(i) as XmlElement;
                    int nID = CMiscHelp.GetXmlElemInt(node, "id", 0);

                    if (!m_AllModeList.Contains(nID))
                    {
                        m_AllModeList.Add(nID);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller's changes also change the bounds
        /// SetCurModeList checks against.
        /// </summary>
        public List<int> GetALlMode()
        {
            return m_AllModeList;
        }

        public List<int> GetCurModeList()
        {
            return m_CurModeList;
        }

        public void ClearCurModeList()
        {
            m_CurModeList.Clear();
        }

        /// <summary>
        /// Ignores ids that are not in the loaded config and ids that are already chosen.
        /// </summary>
        public void SetCurModeList(int modeId)
        {
            if (!m_AllModeList.Contains(modeId))
            {
                return;
            }

            if (!m_CurModeList.Contains(modeId))
            {
                m_CurModeList.Add(modeId);
            }
        }

        /// <summary>
        /// Clears every pending-request flag, so no request of any kind is refused as pending
        /// afterwards.
        /// </summary>
        public void Reset()
        {
            m_waitingCreateResult = false;
            m_waitingRoomDetail   = false;
            m_waitingJoinDetail   = false;
            m_waitingRoomList     = false;
        }

        public RoomType CurRoomType
        {
            get
            {
                return m_current_room_type;
            } 

            set
            {
                m_current_room_type = value;
            }
        }


        public RoomMainType CurRoomMainType
        {
            get
            {
                return m_current_room_main_type;
            }

            set
            {
                m_current_room_main_type = value;
            }
        }

        public int CurRoomID
        {
            get { return  m_current_room_ID;  }
            set { m_current_room_ID = value; }
        }

        public string CurPassword
        {
            get { return m_current_room_password; }
            set { m_current_room_password = value; }
        }

        public bool OnlyShowFree
        {
            get
            {
                return m_onlyShowFree;
            }
            set { m_onlyShowFree = value; }
        }

        public int CurRoomPageIdx
        {
            get
            {
                return m_curPage;
            }
        }

        /// <summary>
        /// False only while a room-list request is pending. IsInFreshAwake clears the flag once a
        /// second has passed, so a missing reply does not hold it false past the next allowed
        /// request.
        /// </summary>
        public bool IsDataReady
        {
            get
            {
                return !m_waitingRoomList;
            }
        }

        public void ClearRoomList()
        {
            m_roomArr.Clear();
        }

        /// <summary>
        /// Forgets the last request time and the pending flag, so the next RequestRoomPage goes out
        /// at once instead of waiting out the one-second throttle.
        /// </summary>
        public void FreshTime()
        {
            m_lastRequstTimePos = 0;
            m_waitingRoomList   = false;
        }

        /// <summary>
        /// Throttle for room-list requests: returns false while fewer than 1000 ms have passed
        /// since the last request; otherwise it clears the pending flag and returns true. For
        /// example, a last request at 50,000 ms and now at 50,400 ms give passed = 400, so the
        /// request is dropped; at 51,000 ms it goes out.
        /// </summary>
        public bool IsInFreshAwake()
        {
            // Uses time of day in milliseconds, which goes back to zero at midnight: a request stored
            // before it is then ahead of now and throttles nothing (else none went out till that time the next day).
            double passed = DateTime.Now.TimeOfDay.TotalMilliseconds - m_lastRequstTimePos;
            if (0 <= passed && passed < 1000)
            {
                return false;
            }
            m_waitingRoomList   = false;
            return true;
        }


        /// <summary>
        /// Picks the overload from the chosen modes. Choosing none or all of them means no filter:
        /// with 5 loaded modes, 0 or 5 chosen sends an unfiltered request, while 2 chosen sends
        /// those 2 ids.
        /// </summary>
        public void RequestRoomPage(int pageIndex)
        {
            if (m_CurModeList.Count == m_AllModeList.Count || m_CurModeList.Count == 0)
            {
                RequestRoomPage(pageIndex
                           , m_onlyShowFree
                           , CurRoomMainType
                           , m_current_room_type);
            }
            else
            {
                RequestRoomPage(pageIndex
                                  , m_onlyShowFree
                                  , CurRoomMainType
                                  , m_CurModeList
                                  , m_current_room_type);
            }

        }

        /// <summary>
        /// Sends an unfiltered list request. When throttled it returns silently, so that call gets
        /// no reply.
        /// </summary>
        public void RequestRoomPage(int pageIndex, bool isShowOnlyFree,RoomMainType maintype, RoomType roomType)
        {
            if (!IsInFreshAwake())
            {
                return;
            }   
            if (pageIndex < 0)
            {
                pageIndex = 0;
            }
            CMsgRequestRoomList msg = new CMsgRequestRoomList();
            // Server pages are one-based, so local index 0, or any negative index after the clamp,
            // asks for page 1.
            msg.nPage           = pageIndex + 1;
            msg.nRoomMainType   = (int)maintype;
            msg.nRoomType       = (int)roomType;
            msg.nSelectFlag     = m_onlyShowFree ? 1 : 0;
            // A mode count of 0 means no mode filter.
            msg.num = 0;
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            m_waitingRoomList   = true;
            m_lastRequstTimePos = DateTime.Now.TimeOfDay.TotalMilliseconds;

        }

        /// <summary>
        /// Sends a list request filtered by mode ids. The ids go into the message only when the
        /// list is not null and its count differs from the count of loaded modes. An empty list
        /// therefore still ends with num 0.
        /// </summary>
        public void RequestRoomPage(int pageIndex ,bool isShowOnlyFree,RoomMainType mainType,List<int> m_Conditions,RoomType roomType)
        {
            if (!IsInFreshAwake())
            {
                return;
            }  
            if (pageIndex < 0)
            {
                pageIndex = 0;
            }
            CMsgRequestRoomList msg = new CMsgRequestRoomList();
            msg.nPage = pageIndex + 1;
            msg.nRoomMainType = (int)mainType;
            msg.nRoomType = (int)roomType;
            msg.nSelectFlag = m_onlyShowFree ? 1 : 0;
            if (null != m_Conditions)
            {
                if (m_Conditions.Count == m_AllModeList.Count)
                {
                    msg.num = 0;
                }
                else
                {
                    msg.num = m_Conditions.Count;
                    msg.modeId = m_Conditions;
                }
            }
            else
            {
                msg.num = 0;
            }
            
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            // Marks the request pending and starts the one-second throttle window from now.
            m_waitingRoomList   = true;
            m_lastRequstTimePos = DateTime.Now.TimeOfDay.TotalMilliseconds;
        }

        /// <summary>
        /// Handles a room-list reply. It clears the pending flag, raises IsNeedRefreshRoomList,
        /// stores the zero-based page and rebuilds m_roomArr from the first nRoomNum entries. As a
        /// result, indices passed to GetRoomInfo refer to this page only.
        /// </summary>
        public void OnFreshRoomList(SMsgRoomList msg)
        {
            Debug.Log("OnFreshRoomList");
            m_waitingRoomList      = false;
            IsNeedRefreshRoomList = true;
            // Reply pages are one-based, so page 1 becomes index 0.
            m_curPage              = msg.nCurPage - 1;
            m_roomArr.Clear();

            string temp = "";
            for (int i = 0; i < msg.nRoomNum; ++i)
            {
                // Each room appends a "{0}->" placeholder that the Format call below fills with
                // the room name, building a log line such as "A->B->". The names already in the
                // line have their braces doubled, so a "{" in one does not break the next Format.
                temp = temp.Replace("{", "{{").Replace("}", "}}") + "{0}->";
                RoomInfo one = new RoomInfo();

                one._nRoomId = msg.arrRoomInfo[i]._nRoomId;
                // Occupancy is the female and male counts added together.
                int playerNum = msg.arrRoomInfo[i]._nFemaleNum + msg.arrRoomInfo[i]._nMaleNum;
                one._nRoomState = (enumRoomState)msg.arrRoomInfo[i]._nRoomState;
                // A room with 4 or more players that isn't dancing shows as Full; for example, 3
                // female and 1 male while Waiting become Full. A Dancing room keeps its state
                // whatever its count.
                if (enumRoomState.Dancing != one._nRoomState && 4 <= playerNum)
                {
                    one._nRoomState = enumRoomState.Full;
                }
                one._strRoomName = msg.arrRoomInfo[i]._strRoomName;
                one._bIsLocked = (msg.arrRoomInfo[i]._nIsLocked == 1);
                one._nSongLv = msg.arrRoomInfo[i]._nSongLv;
                one._nPlayMode = msg.arrRoomInfo[i]._nPlayMode;
                one._nKeyMode = msg.arrRoomInfo[i]._nKeyMode;
                one._memberInfo = new int[playerNum];
                one._topCardLeftTime = msg.arrRoomInfo[i]._topLeftTime;
                for (int j = 0; j < one._memberInfo.Length; ++j)
                {
                    if (j < msg.arrRoomInfo[i]._nFemaleNum)
                        one._memberInfo[j] = 1;
                    else
                        one._memberInfo[j] = 0;
                }

                temp = string.Format(temp, one._strRoomName);
                m_roomArr.Add(one);
            }
            // Nothing is logged for an empty page.
            if (temp != "")
            {
                Debug.Log(temp);
            }
        }

        /// <summary>
        /// Returns null, rather than throwing, for an index outside the current page's entries.
        /// </summary>
        public RoomInfo GetRoomInfo(int roomIndex)
        {
            if (0 > roomIndex || m_roomArr.Count <= roomIndex)
            {
                return null;
            }

            return m_roomArr[roomIndex];
        }
        /// <summary>
        /// List.Find returns null when no entry of the current page has that id.
        /// </summary>
        public RoomInfo GetRoomInfoByRoomId(int roomId)
        {
            return m_roomArr.Find(ri => roomId == ri._nRoomId);
        }

        /// <summary>
        /// The live list, which each list reply clears and refills in place.
        /// </summary>
        public List<RoomInfo> GetRoomInfoList()
        {
            return m_roomArr;
        }

        public void SearchRoomListDetail()
        {
            // Each room's search is sent: the waiting-detail check, meant for one search at a time,
            // is passed for every room of the list.
            for (int i = 0; i < m_roomArr.Count; ++i)
            {
                m_waitingRoomDetail = false;
                SearchRoom(m_roomArr[i]._nRoomId);
            }
        }

        /// <summary>
        /// Attaches a search result to the first list entry with the same room id. A room that is
        /// not on the current page gets nothing, yet the challenge-list refresh flag is still
        /// raised.
        /// </summary>
        private void SetRoomDetail(RoomDetail detail)
        {
            for (int i = 0; i < m_roomArr.Count; ++i)
            {
                RoomInfo one = m_roomArr[i];
                if (null != one && one._nRoomId == detail.nRoomId)
                {
                    one._roomDetail = detail;
                    break;
                }
            }
            IsNeedRefreshChallengeRoomList = true;
        }

        /// <summary>
        /// Sends a search for one room under the current main and room type; it is refused with a
        /// hint while a search is pending. It also asks for the current page again. That request
        /// falls under the one-second throttle, so within SearchRoomListDetail's loop at most one
        /// page request goes out.
        /// </summary>
        public void SearchRoom(int roomId)
        {
            if (m_waitingRoomDetail)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Waiting_Room_Detail", true);
                return;
            }
            CMsgSearchRoom msg = new CMsgSearchRoom();
            msg.nRoomId = roomId;
            msg.nRoomType = (int)CurRoomType;
            msg.nRoomMainType = (int)CurRoomMainType;
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            m_waitingRoomDetail = true;
            RequestRoomPage(CurRoomPageIdx);
        }

        /// <summary>
        /// Result 1 means the room does not exist: a hint is shown and the previous search result
        /// is left as it was.
        /// </summary>
        public void OnRoomInfo(SMsgRoomInfo roomInfo)
        {
            m_waitingRoomDetail = false;
            if (1 == roomInfo.nResult)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Not_Exist", true);
                return;
            }

            m_roomDetail = new RoomDetail(roomInfo);


            SetRoomDetail(m_roomDetail);
        }

        /// <summary>
        /// Hands out the latest search result once. The stored reference is cleared, so a second
        /// call returns null until another reply arrives.
        /// </summary>
        public RoomDetail GetSearchResult()
        {
            RoomDetail detail = m_roomDetail;
            m_roomDetail = null;
            return detail;
        }

        /// <summary>
        /// Asks the server to create a room of the current main and room type in the active
        /// waiting-room scene. It is refused with a hint while a creation is pending or when the
        /// name holds a sensitive word.
        /// </summary>
        public void CreateRoom(string roomName, string pwd,bool isUseTopCard)
        {
            if (m_waitingCreateResult)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Waiting_Create_Result", true);
                return;
            }
            if (CSensitiveWordManager.GetInstance().IfExistSensitiveWord(roomName))
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Name_Exist_Sensitive_Word", true);
                return;
            }

            CMsgCreateRoom msg = new CMsgCreateRoom();

            string scenePath = "";
            string textName = "";
            // Only the returned scene id is sent; the path and text name this call fills are not
            // used here.
            int roomScene = DanceSceneManager.GetInstance().GetWaitingRoomInfo(DanceSceneManager.GetInstance().ActiveWaitingRoomIndex , ref scenePath,ref textName);
            msg.nSceneModel = roomScene;
            msg.nRoomMainType = (int)CurRoomMainType;
            msg.nRoomType = (int)CurRoomType;
            msg.nGuildPass = 0;
            // The item id is 10006 when the top card is used, otherwise 0.
            msg.nItemID = isUseTopCard ? 10006 : 0;
            msg.roomName = roomName;
            msg.password = pwd;

            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            m_waitingCreateResult = true;
        }
        /// <summary>
        /// Guild-challenge creation. It ignores the current types and the active scene, and always
        /// sends scene 2002, the GuildChallenge main type and the Common room type, together with
        /// the given guild pass.
        /// </summary>
        public void CreateRoom(string roomName, string pwd, bool isUseTopCard, int nGuildPass)
        {
            if (m_waitingCreateResult)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Waiting_Create_Result", true);
                return;
            }
            if (CSensitiveWordManager.GetInstance().IfExistSensitiveWord(roomName))
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Name_Exist_Sensitive_Word", true);
                return;
            }

            CMsgCreateRoom msg = new CMsgCreateRoom();

            msg.nSceneModel = 2002;
            msg.nRoomMainType = (int)RoomMainType.RoomMainType_GuildChallenge;
            msg.nRoomType = (int)RoomType.RoomType_Common;
            msg.nGuildPass = nGuildPass;
            msg.nItemID = isUseTopCard ? 10006 : 0;
            msg.roomName = roomName;
            msg.password = pwd;
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            m_waitingCreateResult = true;
        }
        /// <summary>
        /// Clears both the creation and the join pending flags. Results 1, 2, 3 and 8 show their
        /// hints; any other value shows none.
        /// </summary>
        public void OnCreateResult(int result)
        {
            m_waitingCreateResult = false;
            m_waitingJoinDetail = false;
            if (1 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Name_Out_Of_Max_Len", true);
                return;
            }
            if (2 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Pwd_Out_Of_Max_Len", true);
                return;
            }
            if (3 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Hall_Is_Full", true);
                return;
            }
            if (8 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Creat_Chat_Error", true);
                return;
            }
        }

        /// <summary>
        /// Sends entry type 1 with room id -1, passing the localized default room name as the
        /// password argument and the chosen modes as the filter. For the ChatRoom main type, the
        /// six-argument overload clears that list, which is m_CurModeList itself, so the player's
        /// mode choices are emptied.
        /// </summary>
        public void QuickJoin()
        {
            string name = (CurRoomMainType == RoomMainType.RoomType_ChatRoom) ? CTextHelp.GetInstance().GetText("ChatRoom_Default_Name") : CTextHelp.GetInstance().GetText("Room_Default_Name");
            EntryRoom(1, -1, name, m_CurModeList);
        }

        /// <summary>
        /// Entry type 0 with an empty password, under the current main and room type.
        /// </summary>
        public void JoinRoom(int roomId)
        {
            EntryRoom(0, roomId, "");
        }

        /// <summary>
        /// Uses the room id and password that the caller stored in CurRoomID and CurPassword
        /// beforehand.
        /// </summary>
        public void JoinRoomWithPassword()
        {
            EntryRoom(0, CurRoomID, CurPassword);
        }

        public void EntryRoom(int entryType, int roomId, string pwd)
        {
            EntryRoom(entryType, (int)CurRoomMainType, (int)CurRoomType, roomId, pwd);
        }
        /// <summary>
        /// Players above Common.PROTECTED_LEVEL may not enter new-player rooms (type 1). The level
        /// comes from the main role's "Level" property, with 0 when it is absent.
        /// </summary>
        public void EntryRoom(int entryType, int roomType,int roomID, string pwd)
        {
            if ((int)RoomType.RoomType_NewPlayer == roomType && IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0) > Common.PROTECTED_LEVEL)
            {
                string msgStr = string.Format( CTextHelp.GetInstance().GetText("cant_create_or_join_new_player_room"), Common.PROTECTED_LEVEL);
                CMiscHelp.ShowMessageHint(msgStr, true);
                return;
            }

            // Allows one join at a time; OnEntryResult or OnCreateResult clears this flag.
            if (m_waitingJoinDetail)
            {
                CMiscHelp.ShowMessageHint("Room_Waiting_Join_Result", true);
                return;
            }
            CMsgEntryRoom msg = new CMsgEntryRoom();
            msg.nEntryType = entryType;
            msg.nRoomId = roomID;
            msg.password = pwd;
            msg.nRoomType = roomType;
            msg.num = 0;    
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            m_waitingJoinDetail = true;
        }

        /// <summary>
        /// Makes the same level and pending checks as the overload above, also sends the main type,
        /// and uses no mode filter.
        /// </summary>
        public void EntryRoom(int entryType, int roomMainType, int roomType, int roomID, string pwd)
        {
            if ((int)RoomType.RoomType_NewPlayer == roomType && IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0) > Common.PROTECTED_LEVEL)
            {
                string msgStr = string.Format(CTextHelp.GetInstance().GetText("cant_create_or_join_new_player_room"), Common.PROTECTED_LEVEL);
                CMiscHelp.ShowMessageHint(msgStr, true);
                return;
            }

            if (m_waitingJoinDetail)
            {
                CMiscHelp.ShowMessageHint("Room_Waiting_Join_Result", true);
                return;
            }
            CMsgEntryRoom msg = new CMsgEntryRoom();
            msg.nEntryType = entryType;
            msg.nRoomId = roomID;
            msg.password = pwd;
            msg.nRoomType = roomType;
            msg.nRoomMainType = roomMainType;
            msg.num = 0;
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            m_waitingJoinDetail = true;
        }

        public void EntryRoom(int entryType, int roomId, string pwd,List<int> conditionList)
        {
            EntryRoom(entryType, (int)CurRoomMainType,(int)CurRoomType, roomId, pwd,conditionList);
        }

        /// <summary>
        /// Join with an optional mode filter. The ids are sent only when the list is neither empty
        /// nor as long as the loaded mode list. For example, with 5 loaded modes, 2 chosen sends
        /// num 2, while 0 or 5 chosen sends num 0.
        /// </summary>
        public void EntryRoom(int entryType, int roomMainType, int roomType, int roomID, string pwd, List<int> conditionList)
        {
            if ((int)RoomType.RoomType_NewPlayer == roomType && IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0) > Common.PROTECTED_LEVEL)
            {
                string msgStr = string.Format(CTextHelp.GetInstance().GetText("cant_create_or_join_new_player_room"), Common.PROTECTED_LEVEL);
                CMiscHelp.ShowMessageHint(msgStr, true);
                return;
            }

            if (m_waitingJoinDetail)
            {
                CMiscHelp.ShowMessageHint("Room_Waiting_Join_Result", true);
                return;
            }
            CMsgEntryRoom msg = new CMsgEntryRoom();
            msg.nEntryType = entryType;
            msg.nRoomId = roomID;
            msg.password = pwd;
            msg.nRoomMainType = roomMainType;
            msg.nRoomType = roomType;
            // Chat rooms take no mode filter, so the caller's list object itself is emptied and
            // reads empty afterwards.
            if (msg.nRoomMainType == (int)RoomMainType.RoomType_ChatRoom && conditionList != null)
            {
                conditionList.Clear();
            }
            if (conditionList != null)
            {
                if (conditionList.Count == m_AllModeList.Count || conditionList.Count == 0)
                {
                    msg.num = 0;
                }
                else
                {
                    msg.num = conditionList.Count;
                    msg.modeId = conditionList;
                }
            }
            else
            {
                msg.num = 0;
            }
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
            m_waitingJoinDetail = true;
        }


        /// <summary>
        /// Clears the join pending flag. Any positive result re-requests the current page, subject
        /// to the one-second throttle, and then 1, 2, 3, 4 and 7 show hints. Zero and negative
        /// results do neither.
        /// </summary>
        public void OnEntryResult(int result)
        {
            m_waitingJoinDetail = false;
            if (result > 0)
            {
                RequestRoomPage(CurRoomPageIdx);
            }

            if (1 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Is_Full", true);
                return;
            }
            if (2 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Not_Exist", true);
                return;
            }
            if (3 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_Error_Password", true);
                return;
            }
            if (4 == result || 7 == result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("Room_In_Game", true);
                return;
            }
        }

        /// <summary>
        /// Set true by OnFreshRoomList; callers reset it.
        /// </summary>
        public bool IsNeedRefreshRoomList
        {
            get { return m_IsNeedRefreshRoomList; }
            set { m_IsNeedRefreshRoomList = value; }
        }

        /// <summary>
        /// Set true by SetRoomDetail each time a search reply is stored.
        /// </summary>
        public bool IsNeedRefreshChallengeRoomList
        {
            get { return m_IsNeedRefreshChallengeRoomList; }
            set { m_IsNeedRefreshChallengeRoomList = value; }
        }
    }
}
