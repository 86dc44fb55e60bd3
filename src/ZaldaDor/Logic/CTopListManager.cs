/*
 * Keeps leaderboard rows for each enumTopListType in parallel arrays of length enumTopList_Max,
 * indexed by the enum value: row lists, request versions, per-type data markers and the player's
 * own rank. QuestTopList sends request code 1120 with the type plus one and the stored version.
 * PushList parses the reply, which carries the type plus one again. It then records the own rank,
 * clears the list when the type's marker was 1, stores the reply's version as the new marker and
 * appends rows in one of three field layouts. ReadyToUpdateRankData re-requests a type whose
 * marker is 0, and ClearALLChangeDataFlag sets every marker back to 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One leaderboard row. Which fields PushList fills depends on the list type: the lover fields
    /// only for WeekLovers, _guidLevel only for the two guild lists, and the rest keep their
    /// defaults.
    /// </summary>
    public class ITopListItem
    {
        public int _rank;
        public long _userID;
        public long _photoID;
        public int _sex;
        public string _name;
        public int _vipLevel;
        public long _value;
        public int _guildID;
        public string _guildName;
        public int _member_level;
        public int _guidLevel;
        public int _headBoxID;
        public long loverId;
        public int loveValue;
        public long lover_a_userId;
        public string lover_a_name;
        public long lover_a_photoId;
        public int lover_a_sex;
        public int lover_a_viplevel;
        public int lover_a_membership;
        public long lover_b_userId;
        public string lover_b_name;
        public long lover_b_photoId;
        public int lover_b_sex;
        public int lover_b_viplevel;
        public int lover_b_membership;
    }
    /*!
     *  @brief 
     *  排行榜数据管理类
     *  
     */
    public class CTopListManager
    {
        private List<ITopListItem>[] m_listTopListAll;
        /// <summary>
        /// Set to true by every PushList; it is cleared only through SetChanged.
        /// </summary>
        private bool m_bIfChanged;
        private int[] m_listTopVersion;
        /// <summary>
        /// Holds the version number from the type's last reply. A 0 makes ReadyToUpdateRankData
        /// clear and re-request the type, and a 1 makes the next PushList replace the list instead
        /// of appending.
        /// </summary>
        private int[] m_isAllDataOk;
        /// <summary>
        /// -1 means the player is unranked on that list; PushList maps a server 0 to -1.
        /// </summary>
        private int[] m_my_rank;
        
        // 单例
        private static CTopListManager s_Instance;

        public static CTopListManager GetInstance()
        {

            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CTopListManager();
            return s_Instance;
        }

        public int GetCount(enumTopListType type)
        {
            int nType = (int)type;
            // An out-of-range type returns 0 instead of throwing. GetItem and QuestTopList use the
            // same guard.
            if (0 > nType || ((int)enumTopListType.enumTopList_Max) <= nType)
            {
                return 0;
            }
            return m_listTopListAll[nType].Count;
        }
        public ITopListItem GetItem(enumTopListType type, int index)
        {
            int nType = (int)type;
            if (0 > nType || ((int)enumTopListType.enumTopList_Max) <= nType)
            {
                return null;
            }
            // An index outside the row list returns null, including negative indexes.
            if (0 > index || m_listTopListAll[nType].Count <= index)
            {
                return null;
            }
            return m_listTopListAll[nType][index];
        }

        /*!
          *  @brief 
          *  目标是否更改
          *  @return bool
          */
        public bool IfChanged()
        {
            return m_bIfChanged;
        }
        /*!
          *  @brief 
          *  通知列表有变化，开始计时刷新
          *  @param[in] bool bVal
          *  @return 
          */
        public void SetChanged(bool bVal)
        {
            m_bIfChanged = bVal;
        }

        // 刷新时间
        public int RefreshTime
        {
            get;
            set;
        }

        // 记录打开排行榜后的时间
        public float DeltaTime
        {
            get;
            set;
        }

        public void QuestTopList(enumTopListType type)
        {
            int nType = (int)type;
            if (0 > nType || ((int)enumTopListType.enumTopList_Max) <= nType)
            {
                return;
            }
            CDataArray request = new CDataArray();
            if (null == request)
            {
                return;
            }
            request.Push(1120);
            request.Push(1 + (int)type); //排位都那在NetDefine中的定义就是这种+1的关系
            request.Push(m_listTopVersion[nType]); //版本号
            request.Flush();
        }
        public void PushList(CDataArray msg)
        {
            if (null == msg)
            {
                return;
            }
            // Set before parsing, so even a reply carrying zero rows marks the lists as changed.
            m_bIfChanged = true;//列表有变化，刷新计时器
            int nProp = 0;
            //NPC打开排行榜请求时传过来的数据
            int nRankType = msg.GetInt(++nProp) - 1;
            int nRankVersion = msg.GetInt(++nProp);
            int myRank = msg.GetInt(++nProp);
            if (myRank == 0)
                SetMyRank(nRankType, -1);
            else
                SetMyRank(nRankType, myRank); 

            //服务器下发全部数据，清空原有数据
            if (m_isAllDataOk[nRankType] == 1)
            {
                m_listTopListAll[nRankType].Clear();
            }
            //记录是否全部数据OK
            m_isAllDataOk[nRankType] = nRankVersion;
            //一次传输个数
            int nAllCount = msg.GetInt(++nProp);
            //情侣
            if(nRankType == (int)enumTopListType.enumTopList_WeekLovers)
            {
				for(int i = 0; i < nAllCount; i++)
				{
					ITopListItem item = new ITopListItem();
					item._rank = msg.GetInt(++nProp);
					item.loverId = msg.GetLong(++nProp, 0L);
					item.loveValue = msg.GetInt(++nProp);
					item.lover_a_userId = msg.GetLong(++nProp, 0L);
					item.lover_a_name = msg.GetWideStr(++nProp);
					item.lover_a_photoId = msg.GetLong(++nProp, 0L);
					item.lover_a_sex = msg.GetInt(++nProp);
					item.lover_a_viplevel = msg.GetInt(++nProp);
					item.lover_a_membership = msg.GetInt(++nProp);
					item.lover_b_userId = msg.GetLong(++nProp, 0L);
					item.lover_b_name = msg.GetWideStr(++nProp);
					item.lover_b_photoId = msg.GetLong(++nProp, 0L);
					item.lover_b_sex = msg.GetInt(++nProp);
					item.lover_b_viplevel = msg.GetInt(++nProp);
					item.lover_b_membership = msg.GetInt(++nProp);
					m_listTopListAll[nRankType].Add(item);
				}
            }
            else if(nRankType == (int)enumTopListType.enumTopList_WeekguildContribution || 
                nRankType == (int)enumTopListType.enumTopList_TotalGuild)
            {
                for (int i = 0; i < nAllCount; i++)
                {
                    ITopListItem item = new ITopListItem();
                    item._rank = msg.GetInt(++nProp);
                    item._userID = msg.GetLong(++nProp, 0L);
                    item._name = msg.GetWideStr(++nProp);
                    item._photoID = msg.GetLong(++nProp, 0L);
                    item._sex = msg.GetInt(++nProp);
                    item._vipLevel = msg.GetInt(++nProp);
                    item._value = msg.GetLong(++nProp, 0L);
                    item._guildID = msg.GetInt(++nProp);
                    item._guildName = msg.GetWideStr(++nProp);
                    item._member_level = msg.GetInt(++nProp);  // 临时放这里
                    item._guidLevel = msg.GetInt(++nProp);
                    item._headBoxID = msg.GetInt(++nProp, -1);
                    m_listTopListAll[nRankType].Add(item);
                }
            }
            else
            {
                for (int i = 0; i < nAllCount; i++)
                {
                    ITopListItem item = new ITopListItem();
                    item._rank = msg.GetInt(++nProp);
                    item._userID = msg.GetLong(++nProp, 0L);
                    item._name = msg.GetWideStr(++nProp);
                    item._photoID = msg.GetLong(++nProp, 0L);
                    item._sex = msg.GetInt(++nProp);
                    item._vipLevel = msg.GetInt(++nProp);
                    item._value = msg.GetLong(++nProp, 0L);
                    item._guildID = msg.GetInt(++nProp);
                    item._guildName = msg.GetWideStr(++nProp);
                    item._member_level = msg.GetInt(++nProp);  // 临时放这里
                    item._headBoxID = msg.GetInt(++nProp, -1);
                    m_listTopListAll[nRankType].Add(item);
                }
            }

        }
        public int IsRankDataOK(int rank_type)
        {
            // IsRankDataOK and the other int-keyed methods below do no range check, so an index
            // outside 0 to enumTopList_Max-1 throws IndexOutOfRangeException.
            return m_isAllDataOk[rank_type];
        }
        public int GetMyRank(int rank_type)
        {
            return m_my_rank[rank_type];
        }
        public void SetMyRank(int rank_type, int rank_value)
        {
            m_my_rank[rank_type] = rank_value;
        }
        /// <summary>
        /// Always returns false. Its effect is a clear and a fresh request when the type's marker
        /// is 0.
        /// </summary>
        public bool ReadyToUpdateRankData(int rank_type)
        {
            if(m_isAllDataOk[rank_type] == 0)
            {
                ClearRankData(rank_type);
                QuestTopList((enumTopListType)rank_type);
            }
            return false;
        }
        /// <summary>
        /// Appends without touching the marker or own rank; a null item is ignored.
        /// </summary>
        public void PutListItem(ITopListItem msg, int type)
        {
            if (msg == null) return;
            int nType = type;
            m_listTopListAll[nType].Add(msg);
        }
        /// <summary>
        /// Clears rows only; markers, versions and own ranks are kept.
        /// </summary>
        public void ClearAllRankData()
        {
            for (int i = 0; i < (int)enumTopListType.enumTopList_Max; ++i)
            {
                m_listTopListAll[i].Clear();
            }
        }
        public void ClearRankData(int rank_type)
        {
            m_listTopListAll[rank_type].Clear();
        }
        /// <summary>
        /// After this, the next ReadyToUpdateRankData call for each type clears and re-requests it.
        /// </summary>
        public void ClearALLChangeDataFlag()
        {
            for (int i = 0; i < (int)enumTopListType.enumTopList_Max; ++i)
            {
                m_isAllDataOk[i] = 0;
            }
        }

        /// <summary>
        /// Looks only for a direct child named "Wnd_Rank_" under the UI camera. It returns null
        /// when the camera, the child or the component is missing.
        /// </summary>
        public uiTopListWnd GetTopListScript()
        {
            Camera pCamera = IHelp.GetUICamera();
            if (null == pCamera)
            {
                return null;
            }
            Transform rankWndTf = pCamera.transform.FindChild("Wnd_Rank_");
            if (rankWndTf != null)
                return rankWndTf.GetComponent<uiTopListWnd>();

            return null;
        }

        // 构造函数
        private CTopListManager()
        {
            m_bIfChanged = false;
            m_listTopVersion = new int[(int)enumTopListType.enumTopList_Max];
            m_isAllDataOk = new int[(int)enumTopListType.enumTopList_Max];
            m_listTopListAll = new List<ITopListItem>[(int)enumTopListType.enumTopList_Max];
            // Own ranks start at -1 (unranked), while versions and markers start at 0, so the
            // first ReadyToUpdateRankData call for a type requests it.
            m_my_rank = new int[(int)enumTopListType.enumTopList_Max];
            for (int i = 0; i < (int)enumTopListType.enumTopList_Max; ++i)
            {
                m_listTopListAll[i] = new List<ITopListItem>();
                m_listTopVersion[i] = 0;
                m_isAllDataOk[i] = 0;
                m_my_rank[i] = -1;
            }
            DeltaTime = 0.0f;
        }
    }
}
