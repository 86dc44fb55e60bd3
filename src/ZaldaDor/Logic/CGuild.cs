/*
 * Keeps the client-side state of one guild: the guild's data plus three lists, holding members,
 * log entries and join requests. Each list wraps raw data objects in small logic classes. Add
 * methods wrap and append the data, and only AddMember refuses an ID that is already present.
 * Lookups go by user ID, by index or by name. Every lookup returns null, or -1, instead of
 * throwing when nothing matches. The member list is sorted again after every addition, so its
 * index order follows the sort keys rather than the order of insertion. CGuildLog and
 * CJoinInRequest expose a few fields of the data they wrap.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.XML;
using UnityEngine;

namespace ZaldaDor.Logic
{
	public class CGuild
	{

        /// <summary>
        /// The lists start empty, and the ready flag starts false until a caller sets it. dataVal
        /// is not checked, so GuildID throws if null is passed.
        /// </summary>
        public CGuild(CGuildData dataVal)
        {
            this.m_Data = dataVal;

            m_MemberList = new List<CGuildRole>();
            m_LogList = new List<CGuildLog>();
            m_JoinReqList = new List<CJoinInRequest>();

			m_IsBaseInfoReady = false;
        }

        /// <summary>
        /// 增加成员
        /// </summary>
        /// <param name="dataVal"></param>
        /// <returns></returns>
        public bool AddMember(CMemberData dataVal)
        {
            // Rejects null data and any UserID already in the list, so member IDs stay unique.
            // Returns true only when a role was added.
            if (null == dataVal)
            {
                return false;
            }

            CGuildRole tempRole = this.GetGuildMember(dataVal.UserID);
            if (null != tempRole)
            {
                return false;
            }

            CGuildRole curGuildRole = new CGuildRole(dataVal);
            this.m_MemberList.Add(curGuildRole);

            // The whole list is sorted after each single add. GetGuildMemberByIndex therefore sees
            // sorted order, and adding n members runs n full sorts.
            this.m_MemberList.Sort(_Sortfunctor);

            return true;
        }

        /// <summary>
        /// 增加Log
        /// </summary>
        /// <param name="dataVal"></param>
        /// <returns></returns>
        public bool AddLog(CLogData dataVal)
        {
            // Logs are only appended and never sorted, so a log's index is its order of arrival.
            // Nothing rejects duplicate entries.
            if (null == dataVal)
            {
                return false;
            }

            CGuildLog curLog = new CGuildLog(dataVal);
            this.m_LogList.Add(curLog);

            return true;
        }

        /// <summary>
        /// 增加入会申请
        /// </summary>
        /// <param name="dataVal"></param>
        /// <returns></returns>
        public bool AddJoinInRequest(CJoinRequstData dataVal)
        {
            // Duplicate user IDs are accepted here. GetJoinInRequest and DelJoinInRequest then
            // reach only the first match.
            if (null == dataVal)
            {
                return false;
            }

            CJoinInRequest curRequst = new CJoinInRequest(dataVal);
            this.m_JoinReqList.Add(curRequst);

            return true;
        }

        /// <summary>
        /// 删除成员
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool DelMember(long userID)
        {
            // Returns false when the ID is not a member. Otherwise it removes that one role and
            // returns Remove's result.
            CGuildRole curGuildRole = this.GetGuildMember(userID);
            if (null == curGuildRole)
            {
                return false;
            }

            return this.m_MemberList.Remove(curGuildRole);
        }

        /// <summary>
        /// 删除入会申请
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool DelJoinInRequest(long userID)
        {
            // Removes only the first request with this user ID. Any later duplicates stay in the
            // list.
            CJoinInRequest curRequst = this.GetJoinInRequest(userID);
            if (null == curRequst)
            {
                return false;
            }

            return this.m_JoinReqList.Remove(curRequst);
        }

        /// <summary>
        /// 清空全部
        /// </summary>
        public void ClearAll()
        {
            // RemoveRange(0, Count) empties each list, and on an empty list it removes nothing.
            // The guild data and IsBaseInfoReady are left unchanged.
            this.m_MemberList.RemoveRange(0, this.m_MemberList.Count);
            this.m_LogList.RemoveRange(0, this.m_LogList.Count);
            this.m_JoinReqList.RemoveRange(0, this.m_JoinReqList.Count);
        }

        /// <summary>
        /// 清空成员列表
        /// </summary>
        public void ClearMember()
        {
            this.m_MemberList.RemoveRange(0, this.m_MemberList.Count);
        }

        /// <summary>
        /// 清空Log列表
        /// </summary>
        public void ClearLog()
        {
            this.m_LogList.RemoveRange(0, this.m_LogList.Count);
        }

        /// <summary>
        /// 清空入会申请列表
        /// </summary>
        public void ClearJoinInRequest()
        {
            this.m_JoinReqList.RemoveRange(0, this.m_JoinReqList.Count);
        }

        /// <summary>
        /// 获取成员个数
        /// </summary>
        /// <returns></returns>
        public int GetMemberCount()
        {
            return this.m_MemberList.Count;
        }

        /// <summary>
        /// 获取Log个数
        /// </summary>
        /// <returns></returns>
        public int GetLogCount()
        {
            return this.m_LogList.Count;
        }

        /// <summary>
        /// 获取入会申请个数
        /// </summary>
        /// <returns></returns>
        public int GetJoinInRequestCount()
        {
            return this.m_JoinReqList.Count;
        }


        /// <summary>
        /// 获取比自己低地位的下属的数量
        /// </summary>
        /// <returns></returns>
        public int GetSubordinateCount()
        {
            // Finds the local player's own entry. If that player is not in the member list, the
            // count is 0.
            CGuildRole tRole = GetGuildMember(IHelp.GetMainRole().GetUserId());
            if(null == tRole)
            {
                return 0;
            }

            int count = 0;

            for (int i = 0; i < this.m_MemberList.Count; i++)
            {
                // A larger Duty value counts as a lower rank. For example, with your own Duty at
                // 2, members at 3 or 4 are counted, while those at 1 or 2, yourself included, are
                // not.
                if(this.m_MemberList[i].Data.Duty>tRole.Data.Duty)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 根据ID查询成员信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CGuildRole GetGuildMember(long userID)
        {
            // Find already returns null when nothing matches, so this guard only exits early on an
            // empty list.
            if (this.m_MemberList.Count == 0)
            {
                return null;
            }

            return m_MemberList.Find((CGuildRole curGuildRole) =>
                {
                    return (curGuildRole.UserID == userID);
                });
        }

        /// <summary>
        /// 根据ID查询入会申请
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CJoinInRequest GetJoinInRequest(long userID)
        {
            if (m_JoinReqList.Count == 0)
            {
                return null;
            }

            return m_JoinReqList.Find((CJoinInRequest curRequest) =>
                {
                    return (curRequest.UserID == userID);
                });
        }

        /// <summary>
        /// 获取会长
        /// </summary>
        /// <returns></returns>
        public CGuildRole GetGuildMaster()
        {
            if (m_MemberList.Count == 0)
            {  
                return null;
            }

            // Duty 1 is taken as the guild master. If several members have it, the first one in
            // sorted order is returned.
            return m_MemberList.Find((CGuildRole curGuildRole) =>
                {
                    return (1 == curGuildRole.Data.Duty);
                });
        }

        /// <summary>
        /// 根据Index查询成员列表
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CGuildRole GetGuildMemberByIndex(int index)
        {
            if (m_MemberList.Count == 0)
            {
                return null;
            }

            // An index outside 0..Count-1 returns null instead of throwing.
            if (index < 0 || index >= m_MemberList.Count)
            {
                return null;
            }

            return this.m_MemberList[index];
        }

        /// <summary>
        /// 根据Index查询Log列表
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CGuildLog GetGuildLogByIndex(int index)
        {
            if (this.m_LogList.Count == 0)
            {
                return null;
            }

            if (index < 0 || index >= this.m_LogList.Count)
            {
                return null;
            }

            return this.m_LogList[index];
        }

        /// <summary>
        /// 根据Index查询入会申请列表
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CJoinInRequest GetJoinInRequestByIndex(int index)
        {
            if (this.m_JoinReqList.Count == 0)
            {
                return null;
            }

            if (index < 0 || index >= this.m_JoinReqList.Count)
            {
                return null;
            }

            return this.m_JoinReqList[index];
        }

        public long GetMemberIDByName(string name)// 根据名字获取ID,用于入会申请
        {
            // A linear scan with exact, case-sensitive string equality. The first member with the
            // name wins, and -1 means no member has that name.
            foreach (var v in m_MemberList)
            {
                if(v.Data.Name==name)
                {
                    return v.Data.UserID;
                }
            }

            return -1;
        }

        /// <summary>
        /// 公会成员列表排序
        /// </summary>
        /// <param name="lth"></param>
        /// <param name="rth"></param>
        /// <returns></returns>
        static int _Sortfunctor(CGuildRole lth, CGuildRole rth)
        {
            // Builds a two-key comparison with OfflineTime as the first key and Duty as the
            // second, both flagged true. CSortTemplete decides what the flags and the ordering
            // mean.
            return CSortTemplete.SortFunctor2<int>
                (
                new SortKeyInfo<int>(lth.Data.OfflineTime, rth.Data.OfflineTime, true),
                new SortKeyInfo<int>(lth.Data.Duty, rth.Data.Duty, true)
                );
        }


        #region  Property
        /// <summary>
        /// Reads and writes through m_Data, so it requires Data to be non-null. Replacing Data
        /// changes which object this property touches.
        /// </summary>
        public int GuildID
        {
            get
            {
                return m_Data.GuildID;
            }

            set
            {
                this.m_Data.GuildID = value;
            }
        }

        public CGuildData Data
        {
            get
            {
                return m_Data;
            }

            set
            {
                m_Data = value;
            }
        }

        /// <summary>
        /// Only callers change this flag. ClearAll and the other methods here leave it as it is.
        /// </summary>
        public bool IsBaseInfoReady
        {
            get { return m_IsBaseInfoReady; }
            set { m_IsBaseInfoReady = value; }
        }
        #endregion

        private CGuildData m_Data;                   // 公会信息数据
        private List<CGuildRole> m_MemberList;       // 会员信息列表
        private List<CGuildLog> m_LogList;           // 日志信息列表
        private List<CJoinInRequest> m_JoinReqList;  // 入会申请列表

		private bool m_IsBaseInfoReady;
    }

    #region logic子类


    /// <summary>
    /// OpType is read-only here and always reflects the current Data. Assigning a new Data changes
    /// what it returns.
    /// </summary>
    public class CGuildLog
    {
        public CGuildLog(CLogData dataVal)
        {
            this.m_Data = dataVal;
        }

        #region  Property

        public int OpType
        {
            get
            {
                return this.m_Data.OpType;
            }
        }

        public CLogData Data
        {
            get
            {
                return m_Data;
            }

            set
            {
                m_Data = value;
            }
        }

        #endregion

        private CLogData m_Data;
    }

    /// <summary>
    /// UserID is the key that CGuild uses to find and remove requests. It is read live from Data.
    /// </summary>
    public class CJoinInRequest
    {
        public CJoinInRequest(CJoinRequstData dataVal)
        {
            this.m_Data = dataVal;
        }

        #region  Property

        public long UserID
        {
            get
            {
                return this.m_Data.UserID;
            }
        }

        public CJoinRequstData Data
        {
            get
            {
                return m_Data;
            }

            set
            {
                m_Data = value;
            }
        }

        #endregion

        private CJoinRequstData m_Data;
    }

    #endregion
}
