/*
 * Lazily created singleton that sends marriage room, apply-to-marry and bless list requests, and
 * caches the replies for a uiMarryList window. That window is bound on demand from
 * PersonPage_MarryList. Incoming data is stored by InitMarryData and InitBlessData, which raise
 * MarryChanged or BlessChanged; the Refresh methods then push the cached lists into the window. A
 * room page request sets a pending flag that IsDataReady reports and that RefreshMarryListData or
 * IsInFreshAwake clears. Page requests are throttled to one per second of realtime.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Net.Protocol;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CMarryListManager
    {
        private uiMarryList mUIMarryList;

        private static CMarryListManager s_Instance;

        private MarryListItemData myData;
        private List<MarryListItemData> otherList;

        public int MaxPage = 0;
        public int CurPage = 0;

        public bool MarryChanged = false;
        public bool BlessChanged = false;

        /// <summary>
        /// True from a sent room page request until the list is refreshed or IsInFreshAwake passes;
        /// IsDataReady reports its inverse.
        /// </summary>
        private bool m_MarryRoomList = false;
        /// <summary>
        /// Realtime of the last room page request sent, shared by the throttle in RequestRoomPage
        /// and by IsInFreshAwake.
        /// </summary>
        private double m_lastRequstTimePos = 0;

        public bool MarryStart = false;

        public bool MarryEnd = true;

        private List<MarryListItemData> allData;

        private List<BlessListData> blessData;

        public static CMarryListManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }

            s_Instance = new CMarryListManager();

            return s_Instance;
        }

        private CMarryListManager()
        {        
        }

        /// <summary>
        /// Builds a fresh combined list with the caller's own entry first, when present, followed
        /// by the others.
        /// </summary>
        public void InitMarryData(MarryListItemData myData, List<MarryListItemData> otherData)
        {
            this.myData = myData;
            this.otherList = otherData;
            allData = new List<MarryListItemData>();
            if (myData != null)
            {
                allData.Add(myData);
            }
            allData.AddRange(otherData);
            MarryChanged = true;
        }

        /// <summary>
        /// Appends rather than replaces, so earlier entries stay until ClearOldBlessData runs.
        /// BlessChanged is raised only when result is 1.
        /// </summary>
        public void InitBlessData(List<BlessListData> data,int result)
        {
            if (blessData == null)
            {
                blessData = new List<BlessListData>();
            }
            blessData.AddRange(data);
            if (result == 1)
            {
                BlessChanged = true;
            }
        }

        public void ClearOldBlessData()
        {
            if (blessData != null)
            {
                blessData.Clear();
            }
            if (MarryListInstance != null)
            {
                MarryListInstance.GetBlessList().DeleteAll();
            }
        }

        public void RefreshMarryListData()
        {
            m_MarryRoomList = false;
            MarryListInstance.Init(allData);
        }

        public void RefreshBlessListData()
        {            
            MarryListInstance.InitBless(blessData);
        }

        /// <summary>
        /// Requests within one second of the last sent one are ignored and leave the pending flag
        /// as it was.
        /// </summary>
        public void RequestRoomPage(int page)
        {
            if (Time.realtimeSinceStartup - m_lastRequstTimePos < 1.0f)
            {
                return;
            }
            m_lastRequstTimePos = Time.realtimeSinceStartup;
            CMsgRequestMarryList msgRequestMarryList = new CMsgRequestMarryList();
            msgRequestMarryList.nSelectType = 0;
            msgRequestMarryList.nPage = page;
            CRoot.GetInstance().GetNetService().SendMsgStruct(msgRequestMarryList);
            m_MarryRoomList = true;
        }

        public void RequestApplyMarry()
        {
            CDataArray arry = new CDataArray();
            arry.Push((int)D2S_MSGID.D2S_MSGID_JINYUANJIE_XIALU_JOINQUEUE);
            arry.Flush();
        }

        /// <summary>
        /// roomType goes into the main room type field, while the sub type and count are always
        /// sent as 0.
        /// </summary>
        public void RequestEntryMarryRoom(int entryType,int roomType,int roomId)
        {
            CMsgEntryMarryRoom msgEntryMarryRoom = new CMsgEntryMarryRoom();
            msgEntryMarryRoom.nEntryType = entryType;
            msgEntryMarryRoom.nRoomId = roomId;
            msgEntryMarryRoom.nRoomType = 0;
            msgEntryMarryRoom.nRoomMainType = roomType;
            msgEntryMarryRoom.count = 0;

            CRoot.GetInstance().GetNetService().SendMsgStruct(msgEntryMarryRoom);
        }

        /// <summary>
        /// Clears the cached bless list and the window's entries right after sending, so replies
        /// arriving later through InitBlessData start from empty.
        /// </summary>
        public void RequestBlessList()
        {
            CDataArray arry = new CDataArray();
            arry.Push((int)D2S_MSGID.D2S_MSGID_XIAYU_JIANGE_LIST);
            arry.Flush();
            IHelp.GetLogManager().Log("###request bless list");
            ClearOldBlessData();
        }

        /// <summary>
        /// Converts a 1-based item number into a page and slot, with three slots per page: 5 gives
        /// page 1, index 1, and 3 gives page 0, index 2.
        /// </summary>
        public void ChangeClicked(int no)
        {
            int page = (no - 1) / 3;
            int index = (no - 1) % 3;
            MarryListInstance.OnClickCellItem(page, index);
        }

        public bool IsDataReady
        {
            get { return !m_MarryRoomList; }
        }

        /// <summary>
        /// Measures realtimeSinceStartup seconds against the stamp written by the last room
        /// request. Returning true also clears the pending flag.
        /// </summary>
        public bool IsInFreshAwake()
        {
            if (Time.realtimeSinceStartup - m_lastRequstTimePos < 1.0f)
            {
                return false;
            }
            m_MarryRoomList = false;
            return true;
        }

        private uiMarryList MarryListInstance
        {
            get
            {
                if (mUIMarryList == null)
                {
                    GameObject obj = CWndController.GetInstance()
                        .CreateDelayBindWnd(enumPersonPage.PersonPage_MarryList);
                    if (null != obj)
                    {
                        mUIMarryList = obj.GetComponent<uiMarryList>();
                    }
                }

                return mUIMarryList;
            }

            set { mUIMarryList = value; }
        }

    }
}
