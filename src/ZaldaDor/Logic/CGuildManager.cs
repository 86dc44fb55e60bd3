/*
 * Holds the client's guild state in one shared CGuildManager: a list of CGuild objects loaded page
 * by page from the server, a set of change flags, the invite list and the guild creation
 * conditions. Each request or action method pushes a command id and its fields into a new
 * CDataArray and flushes it. The Process…Message handlers parse the server's replies into
 * CGuildData, fill the list through AddGuild and raise flags such as IsGuildListChanged, which
 * nothing in this class clears. Queries about the player's own guild read the main role's
 * "GuildId" net property and look it up in the loaded list, so they return null or defaults until
 * that guild has been loaded.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Task;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    //////////////////////////////////////////////////////////////////////////
    // 公会管理器
    //////////////////////////////////////////////////////////////////////////
    public class CGuildManager
    {
        //////////////////////////////////////////////////////////////////////////
        // 成员变量
        //////////////////////////////////////////////////////////////////////////
        public int CurrentGuildPage;                // 公会列表当前服务器页码
        /// <summary>
        /// Set to true only when a guild rename response reports success.
        /// </summary>
        public bool isNeedChangeName;
        /// <summary>
        /// Keyed by a long taken from each invite message; AckInviteJoinInGuild removes the entry
        /// it answers.
        /// </summary>
        protected ITaskBase<long> m_InvitorList = null;        // 玩家受邀入会请求列表
        protected List<CGuild> m_GuildList = null;                  // 公会列表
        protected CCreateCondition m_CreateCondition = null;        // 创建公会的条件

        /// <summary>
        /// Starts at -1 from the constructor and is otherwise only read and written through
        /// ActiveGuildID.
        /// </summary>
        protected int m_ActiveGuildID = 0;                          // 通过客户端操作生成的一个有效的公会ID 以此为标识返回查看到的详细界面
        /// <summary>
        /// Guild id used by the RequestJoinInGuild overload that takes no id; set it through
        /// ReQuestGuildID before calling that overload.
        /// </summary>
        protected int m_RequestGuildID = 0;

        protected bool m_IsGuildIDChanged = false;

        protected bool m_IsGuildDataUpdate = false;

        /// <summary>
        /// Set to true by ProcessGuildBaseInfoMessage but not by the search result handler.
        /// </summary>
        protected bool m_IsGuildListChangedReady = false;           // 公会列表读取完毕
        protected bool m_IsGuildListChanged = false;                // 公会列表刷新
        protected bool m_IsSelfGuildBaseChanged = false;            // 玩家自身公会的基本信息刷新
        protected bool m_IsSelfGuildMemberChanged = false;          // 玩家自身公会的成员信息刷新
        protected bool m_IsSelfGuildLogChanged = false;             // 玩家自身公会的日志信息刷新
        protected bool m_IsSelfJoinInRequestChanged = false;        // 玩家自身加入公会的请求信息刷新(通知仅发送给会长和副会长)
        protected bool m_IsCreateConditonChanged = false;           // 创建公会条件刷新
        protected bool m_IsCreateGuildSuccess = false;              // 创建公会成功刷新
        protected bool m_IsOtherGuildInfoChanged = false;           // 玩家自身以外的任意公会的具体信息的刷新
        protected bool m_IsGuildDutyChanged = false;                // 公会职务刷新
        /// <summary>
        /// Gate for RequestNextPageGuildMemberInfo; each processed list page sets it to true.
        /// </summary>
        protected bool m_IsReadyToGetMoreMemebers = false;

        /// <summary>
        /// Starts at GUILD_LIST_MAX, which is neither the search result state nor the base info
        /// state, so paging is allowed from the start.
        /// </summary>
        protected enumGuildListState m_GuildListState = enumGuildListState.GUILD_LIST_MAX;

        protected string m_LastGuildSearchKey = "";                 // 探班列表中的搜索关键词

        protected bool m_BeKickOutGuildAndNeedBox = false;
        //////////////////////////////////////////////////////////////////////////
        // 方法
        //////////////////////////////////////////////////////////////////////////
        public static readonly int PAGE_SIZE = 6;       // 服务器单页的数据数量

        /// <summary>
        /// Created only in GetInstance, because the constructor is private.
        /// </summary>
        private static CGuildManager s_Instance = null;

        private CGuildManager()
        {
            m_InvitorList = new ITaskBase<long>();
            
            m_GuildList = new List<CGuild>();

            // -1 is the starting value. Real guild ids are above 0, since AddGuild rejects ids of
            // 0 or less.
            m_ActiveGuildID = -1;

            // Page 1 makes the first list reply clear the old list before adding, as
            // ProcessGuildBaseInfoMessage does on page 1.
            CurrentPage = 1;

            m_IsGuildIDChanged = false;
            m_IsGuildDataUpdate = false;

            m_IsGuildListChangedReady = false;
            m_IsGuildListChanged = false;
            m_IsSelfGuildBaseChanged = false;
            m_IsSelfGuildMemberChanged = false;
            m_IsSelfGuildLogChanged = false;
            m_IsSelfJoinInRequestChanged = false;
            m_IsCreateConditonChanged = false;
            m_IsCreateGuildSuccess = false;
            m_IsOtherGuildInfoChanged = false;
            m_IsGuildDutyChanged = false;
            m_IsReadyToGetMoreMemebers = false;

            m_BeKickOutGuildAndNeedBox = false;
            
            m_GuildListState = enumGuildListState.GUILD_LIST_MAX;

            m_LastGuildSearchKey = "";

            
        }

        /// <summary>
        /// 根据ID获取对应公会
        /// </summary>
        /// <param name="guildID"></param>
        /// <returns></returns>
        public CGuild GetGuildByID(long guildID)
        {
            if (m_GuildList.Count == 0)
            {
                return null;
            }

            // List.Find returns null when no guild matches, so the empty-list check above gives
            // the same result as a miss.
            return m_GuildList.Find((CGuild curGuild) =>
            {
                return curGuild.GuildID == guildID;
            });
        }

        /// <summary>
        /// 根据索引值获取对应公会
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CGuild GetGuildByIndex(int index)
        {
            if (m_GuildList.Count == 0)
            {
                return null;
            }

            if (index < 0 || index >= m_GuildList.Count)
            {
                return null;
            }

            return m_GuildList[index];
        }

        /// <summary>
        /// 根据玩家userID获取对应公会
        /// 注意：一个玩家只能存在于一个公会中
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CGuild GetGuildByUserID(long userID)
        {
            // Scans only guilds in the loaded list and returns the first one that has this user as
            // a member. A player whose guild is not loaded gives null.
            int count = m_GuildList.Count;
            if (count == 0)
            {
                return null;
            }

            for (int i = 0; i < count; ++i)
            {
                CGuild theCurGuild = GetGuildByIndex(i);
                if (theCurGuild == null)
                {
                    continue;
                }

                CGuildRole theCurMember = theCurGuild.GetGuildMember(userID);
                if (theCurMember != null)
                {
                    return theCurGuild;
                }
            }
            return null;
        }

        public bool IsGuildMananger()
        {
            // Checks the main role against its own "GuildId". A player with no guild has id 0,
            // which never matches, so the result is false.
            return IsGuildManager(IHelp.GetMainRole().GetNetProperty().GetInt("GuildId"), IHelp.GetMainRole().GetUserId());
        }

        /// <summary>
        /// 用于检测指定玩家是否为指定公会的会长
        /// </summary>
        /// <param name="guildID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool IsGuildManager(int guildID, long userID)
        {
            CGuild theGuild = GetGuildByID(guildID);
            // False when the guild is not loaded or the user is not among its loaded members.
            CGuildRole curMember = theGuild != null ? theGuild.GetGuildMember(userID) : null;
            if (curMember == null)
            {
                return false;
            }

            // Only duty value 1 counts here; any other duty gives false.
            if (curMember.Data.Duty == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取指定公会名称
        /// </summary>
        /// <param name="guidID"></param>
        /// <returns></returns>
        public string GetGuildName(int guidID)
        {
            CGuild theGuild = GetGuildByID(guidID);

            // An unloaded guild gives an empty string rather than null.
            if (theGuild != null)
            {
                return theGuild.Data.GuildName;
            }

            return "";
        }

        /// <summary>
        /// 是否已参加公会
        /// </summary>
        /// <returns>是否已参加公会</returns>
        public bool IsAlreayInGuild()
        {
            // A "GuildId" of 0 means the player is in no guild; any other value counts as a
            // membership, even if that guild is not loaded.
            return IHelp.GetMainRole().GetNetProperty().GetInt("GuildId") != 0;
        }

        /// <summary>
        ///   获取公会状态, 包含： 不存在 status = -1
        ///                        正常 status = 0
        ///                        解散中 status = 1
        ///                        解散时间已到 status = 2
        /// </summary>
        /// <returns></returns>
        public int GetStateSelfGuild()
        {
            CGuild mGuild = GetInstance().GetSelfGuild();

            // -1 also covers a guild that exists on the server but is not in the loaded list.
            if (mGuild == null || mGuild.Data == null)
            {
                return -1;
            }

            // Only a non-empty DissolveTime marks a dissolving guild; without it the state is 0.
            if (!string.IsNullOrEmpty(mGuild.Data.DissolveTime))
            {
                DateTime dDissolve = Convert.ToDateTime(mGuild.Data.DissolveTime);
                DateTime dServer = Convert.ToDateTime(mGuild.Data.CurServerTime);
                DateTime dClient = mGuild.Data.CurClientTime;
                // 剩余时间
                TimeSpan tsServerRemainTime = dDissolve - dServer;
                // 经历时间
                TimeSpan tsClientPassTime = DateTime.Now - dClient;
                // 实际剩余时间
                TimeSpan tsRealRemainTime = tsServerRemainTime.CompareTo(tsClientPassTime) < 0 ? new TimeSpan(0, 0, 0) : tsServerRemainTime - tsClientPassTime;

                // Exactly zero remaining counts as time up, so it returns 2.
                if (tsRealRemainTime > TimeSpan.Zero)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }

         
            return 0;
        }

        /// <summary>
        /// 获取自身在公会中的职务
        /// </summary>
        /// <returns>自身在公会中的职务, 若不在公会中则返回Count</returns>
        public enumGuildIndentity GetSelfDuty()
        {
            // enumGuildIndentity_Count is the "no duty" answer both when the guild is not loaded
            // and when the player's member entry or its data is missing.
            CGuild mGuild = GetInstance().GetSelfGuild();

            if (mGuild == null)
            {
                return enumGuildIndentity.enumGuildIndentity_Count;
            }

            CGuildRole mGuildRole = mGuild.GetGuildMember(IHelp.GetMainRole().GetUserId());
            if (mGuildRole == null || mGuildRole.Data == null)
            {
                return enumGuildIndentity.enumGuildIndentity_Count;
            }
            
            
            // The stored number is cast without a range check, so an unknown duty value becomes an
            // unnamed enum value.
            return (enumGuildIndentity)mGuildRole.Data.Duty;
        }

        /// <summary>
        /// 获取玩家自身的公会
        /// </summary>
        /// <returns>玩家自身的公会</returns>
        public CGuild GetSelfGuild()
        {
            // Id 0 (no guild) never matches a loaded guild, because AddGuild rejects ids of 0 or
            // less, so the result is then null.
            int selfGuildID = IHelp.GetMainRole().GetNetProperty().GetInt("GuildId");

            return GetGuildByID(selfGuildID);
        }

        /// <summary>
        /// 获取玩家自身在公会中的详细信息
        /// </summary>
        /// <returns></returns>
        public CGuildRole GetSelfInfo()
        {
            CGuild mGuild = GetSelfGuild();
            if (mGuild == null)
            {
                return null;
            }

            return mGuild.GetGuildMember(IHelp.GetMainRole().GetUserId());
        }

        /// <summary>
        /// 获取公会会长在公会中的详细信息
        /// </summary>
        /// <returns></returns>
        public CGuildRole GetSelfGuildMaster()
        {
            CGuild mGuild = GetSelfGuild();
            if (mGuild == null)
            {
                return null;
            }

            return mGuild.GetGuildMaster();
        }

        /// <summary>
        /// 获取指定的区域名称
        /// </summary>
        /// <param name="destID">区域ID号</param>
        /// <returns>该ID对应的区域显示名称(未知则返回空白字符串)</returns>
        public string GetDistrictName(int destID)
        {
            // A text keyed by the district id itself takes precedence. The fixed keys below are
            // used only when that lookup returns an empty string. For example, id 3 with no
            // "guild_district_name_3" text gives the "guild_district_west" text.
            string districtText = CTextHelp.GetInstance().GetText("guild_district_name_" + destID, "");
            if (!string.IsNullOrEmpty(districtText))
            {
                return districtText;
            }
            // Ids outside 1 to 5 with no per-id text give an empty string.
            switch (destID)
            {
                case 1:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_district_east");
                case 2:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_district_south");
                case 3:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_district_west");
                case 4:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_district_north");
                case 5:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_district_center");
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取指定的公会职务名称
        /// </summary>
        /// <param name="duty">职务ID号</param>
        /// <returns>该ID对应的职务显示名称(未知则返回空白字符串)</returns>
        public string GetDutyName(int duty)
        {
            // Duties other than the three named ones give an empty string.
            switch ((enumGuildIndentity)duty)
            {
                case enumGuildIndentity.enumGuildIndentity_President:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_duty_president");
                case enumGuildIndentity.enumGuildIndentity_VicePresident:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_duty_vicepresident");
                case enumGuildIndentity.enumGuildIndentity_Member:
                    return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("guild_duty_member");
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// 用于检测自身的操作是否处于编辑状态
        /// </summary>
        /// <returns>是否处于编辑状态</returns>
        public bool IsInEditState()
        {
            // Read from the user property set, not the net property set that holds "GuildId".
            return IHelp.GetMainRole().GetUserProperty().GetInt("IsGuildEdit") == 1;
        }

        /// <summary>
        /// 设置创建公会的基础条件信息
        /// </summary>
        /// <param name="gold">金币</param>
        /// <param name="level">等级</param>
        /// <param name="length">长度</param>
        /// <returns>设置是否成功</returns>
        public bool SetCreateCondtion(int gold, int level, int length)
        {
            // The condition object is created on first use and then reused, so later calls
            // overwrite the same fields.
            if (m_CreateCondition == null)
            {
                m_CreateCondition = new CCreateCondition();
            }
            // After the creation above this check always passes, so the method always returns
            // true.
            if (m_CreateCondition != null)
            {
                m_CreateCondition.NeedGold = gold;
                m_CreateCondition.NeedLevel = level;
                m_CreateCondition.NameLength = length;

                return true;
            }
            return false;
        }

        /// <summary>
        /// 用于创建指定名称，指定区域的公会
        /// </summary>
        /// <param name="guildName">公会名称</param>
        /// <param name="districtID">区域ID号</param>
        public void RequestCreateGuild(string guildName, int districtID)
        {
            // Message layout: command id, guild name, district id.
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Create);
            buffer.Push(guildName);
            buffer.Push(districtID);
            buffer.Flush();
        }

        /// <summary>
        /// 发送获取公会列表数据的请求
        /// </summary>
        public void RequestGuildListData()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_GetBaseInfo);
            // Sends whatever CurrentPage holds, with PAGE_SIZE (6) entries per page; this method
            // does not change CurrentPage.
            buffer.Push(CurrentPage);
            buffer.Push(PAGE_SIZE);
            buffer.Flush();
        }

        /// <summary>
        /// 请求下一页公会列表数据(搜索结果状态下不请求)
        /// </summary>
        public void RequestNextPageGuildMemberInfo()
        {
            // Paging is only allowed after a list page has been processed and not while a search
            // result is shown, so search results are not mixed with plain list pages.
            if (IsReadyToGetMoreMembers && GetInstance().GuildListState != enumGuildListState.GUILD_LIST_SEARCH_RESULT)
            {
                // Switches the state back to base info before sending, so the next call passes the
                // same check.
                GetInstance().GuildListState = enumGuildListState.GUILD_LIST_BASE_INFO;
                RequestGuildListData();
            }
        }

        /// <summary>
        /// 用于同意或拒绝入会请求
        /// </summary>
        /// <param name="result">是否同意兼回复</param>
        /// <param name="userData">用户数据：入会申请的转换值</param>
        public void AckInviteJoinInGuild(bool result, CDataArray userData)
        {
            if (userData == null)
            {
                return;
            }

            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Invitor_AckJoin);
            // Reuses fields of the received invite message: the int at index 1 and the long at
            // index 3, with 1 or 0 for the answer in between.
            buffer.Push(userData.GetInt(1));
            buffer.Push(result ? 1 : 0);
            buffer.Push(userData.GetLong(3));
            buffer.Flush();

            // The same long at index 3 is the invite list key, so the invite is dropped locally
            // once answered, whether accepted or declined.
            GetInstance().InvitorList.RemoveTask(userData.GetLong(3));
        }

        /// <summary>
        /// 发送邀请入会的请求
        /// </summary>
        /// <param name="beInvitedUser">被邀请者ID</param>
        public void InviteJoinInGuild(long beInvitedUser, string appendMsg)
        {
            // Message layout: command id, invited user id, free text.
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Invitee_Join);
            buffer.Push(beInvitedUser);
            buffer.Push(appendMsg);
            buffer.Flush();
        }

        /// <summary>
        /// 请求加入指定ID的公会
        /// </summary>
        /// <param name="guildID">指定公会ID</param>
        public void RequestJoinInGuild(int guildID,bool isApply)
        {
            CDataArray buffer = new CDataArray();
            // isApply chooses between the apply and cancel commands; both send only the guild id.
            buffer.Push(isApply ? (int)enumCMD_AtGame.enumCMD_Guild_Invitee_IntroduceJoin : (int)enumCMD_AtGame.enumCMD_Guild_Invitee_CancelJoin);
            buffer.Push(guildID);
            buffer.Flush();
        }

        public void RequestJoinInGuild(bool isApply,CDataArray userData)
        {
            // Takes the target guild from ReQuestGuildID, so that must be set before this call.
            int guildId = GetInstance().ReQuestGuildID;
            CDataArray buffer = new CDataArray();
            buffer.Push(isApply ? (int)enumCMD_AtGame.enumCMD_Guild_Invitee_IntroduceJoin : (int)enumCMD_AtGame.enumCMD_Guild_Invitee_CancelJoin);
            buffer.Push(guildId);
            buffer.Flush();
        }

        /// <summary>
        /// 用于升级/降低指定玩家的公会权限
        /// </summary>
        /// <param name="destUserID">目标玩家的ID</param>
        /// <param name="option">升级/降低的选项</param>
        public void DistributeGuildRight(long destUserID, int option)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Manage_Modify);
            buffer.Push(destUserID);
            // Message layout: command id, target user, option value as given by the caller.
            buffer.Push(option);
            buffer.Flush();
        }

        /// <summary>
        /// 用于驱逐会员
        /// </summary>
        /// <param name="destUserID">被驱逐者的ID</param>
        public void ExpelGuildMember(long destUserID)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Manage_KickOut);
            buffer.Push(destUserID);
            buffer.Flush();
        }

        /// <summary>
        /// 用于转让公会会长
        /// </summary>
        /// <param name="destUserID">会长收任者ID</param>
        public void TransferGuildOwner(long destUserID)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Manage_TransferMaster);
            buffer.Push(destUserID);
            buffer.Flush();
        }

        /// <summary>
        /// 用于解散自身所在公会
        /// </summary>
        public void DissolveSelfGuild(bool bReally)
        {
            CDataArray buffer = new CDataArray();
            // false sends the cancel-dissolve command instead, with no other fields.
            buffer.Push(bReally ? (int)enumCMD_AtGame.enumCMD_Guild_Manage_Dissolve : (int)enumCMD_AtGame.enumCMD_Guild_Manage_CancelDissolve);
            buffer.Flush();
        }

        /// <summary>
        /// 用于主动退出公会
        /// </summary>
        public void QuitSelfGuild()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Member_QuitGuild);
            buffer.Flush();
        }

        /// <summary>
        /// 保存公告
        /// </summary>
        /// <param name="content">公告内容文本</param>
        public void GuildNoticeManage(string content)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Manage_Writenotice);
            buffer.Push(content);
            buffer.Flush();
        }

        /// <summary>
        /// 用于搜索目标公会
        /// </summary>
        /// <param name="searchKey">搜索关键词</param>
        public void SearchTargetGuild(string searchKey)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_Base_Serach);
            buffer.Push(searchKey);
            buffer.Flush();
        }

        /// <summary>
        /// 用于自身所在公会信息的请求
        /// </summary>
        public void RequestGuildBaseInfo()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_RequestInfo_Base);
            buffer.Flush();
        }

        /// <summary>
        /// The same command as the overload without an argument, with a guild id added for a guild
        /// other than the player's own.
        /// </summary>
        public void RequestGuildBaseInfo(int guildID)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_RequestInfo_Base);
            buffer.Push(guildID);
            buffer.Flush();
        }

        /// <summary>
        /// 用于自身所在公会成员信息的请求
        /// </summary>
        public void RequestGuildMemberInfo()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_RequestInfo_Member);
            buffer.Flush();
        }

        /// <summary>
        /// 用于初始化自身所在公会的公告信息
        /// </summary>
        public void RequestGuildNoticeInfo()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_RequestInfo_Notice);
            buffer.Flush();
        }

        /// <summary>
        /// 用于自身所在公会日志信息的请求
        /// </summary>
        public void RequestGuildLogInfo()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_RequestInfo_Log);
            buffer.Flush();
        }

        /// <summary>
        /// 保存签名
        /// </summary>
        /// <param name="content">签名文本</param>
        public void GuildSignatureManage(string content)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_SaveConcern);
            buffer.Push(content);
            buffer.Flush();
        }

        /// <summary>
        /// 用于打开公会入会请求列表(接着会通知玩家自身公会加入请求变更的通知)
        /// </summary>
        public void OpenRequestJoinInList()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_RequestList_OpenWindow);
            buffer.Flush();
        }

        /// <summary>
        /// 用于处理入会请求(会长/副会长发出)
        /// </summary>
        /// <param name="destUserID">被请求处理者的ID号</param>
        /// <param name="bAllowed">请求结果</param>
        public void ProcessJoinInRequest(long destUserID, bool bAllowed)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_OperateRequest_Join);
            buffer.Push(destUserID);
            buffer.Push(bAllowed ? 1 : 0);
            buffer.Flush();
        }

        /// <summary>
        /// 发送签到报文(用于会员)
        /// </summary>
        public void SendSignInRequest()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_SignIn);
            buffer.Flush();
        }

        /// <summary>
        /// 获取创建公会的条件
        /// </summary>
        public void GetCreateGuildCondtion()
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)enumCMD_AtGame.enumCMD_Guild_ExtraData_RequestCreateCondition);
            buffer.Flush();
        }

        /// <summary>
        /// 公会数据设置接口,用于添加公会对象
        /// 注:内部方法
        /// </summary>
        /// <param name="dataVal"> 需要添加的公会对象 </param>
        /// <returns> 是否添加成功 </returns>
        public bool AddGuild(CGuildData dataVal)
        {
            // Rejects null data and ids of 0 or less, so no guild with such an id ever enters the
            // list.
            if (dataVal == null || dataVal.GuildID <= 0)
            {
                return false;
            }
            // A duplicate id is ignored, not merged; the first loaded copy stays.
            CGuild existCheck = GetGuildByID(dataVal.GuildID);
            if (existCheck != null)
            {
                return false;
            }

            CGuild newGuild = new CGuild(dataVal);
            // Appended without sorting, so callers sort afterwards, as ProcessGuildBaseInfoMessage
            // does through SortGuildList.
            m_GuildList.Add(newGuild);

            return true;
        }

        /// <summary>
        /// 公会数据接口,用于删除特定公会
        /// </summary>
        /// <param name="guildID"> 特定的公会ID </param>
        /// <returns> 是否删除成功 </returns>
        public bool DelGuild(long guildID)
        {
            CGuild guildToRemove = GetGuildByID(guildID);

            if (guildToRemove == null)
            {
                return false;
            }

            // The guild's own data is cleared before removal, so other references to this CGuild
            // see it emptied.
            guildToRemove.ClearAll();
            return m_GuildList.Remove(guildToRemove);
        }

        /// <summary>
        /// 清空所有公会数据接口
        /// </summary>
        /// <returns></returns>
        public bool ClearAll()
        {
            int counter = m_GuildList.Count;
            if (counter == 0)
            {
                return true;
            }

            // Each guild is cleared before the list is emptied, as in DelGuild. The method returns
            // true even for an empty list.
            for (int i = 0; i < counter; ++i)
            {
                CGuild curGuild = GetGuildByIndex(i);
                if (curGuild != null)
                {
                    curGuild.ClearAll();
                }
            }

            m_GuildList.Clear();

            return true;
        }

        /// <summary>
        /// 根据公会ID更新对应公会的内容
        /// </summary>
        /// <param name="dataVal"></param>
        /// <returns></returns>
        public bool UpdateGuild(CGuildData dataVal, bool isFirstTime)
        {
            // Same id rule as AddGuild: null data or an id of 0 or less gives false.
            if (dataVal == null || dataVal.GuildID <= 0)
            {
                return false;
            }
            CGuild existCheck = GetGuildByID(dataVal.GuildID);
            if (existCheck == null)
            {
                // 单个条目更新
                AddGuild(dataVal);
            }
            else
            {
                // An existing guild's data object is replaced, and the list is resorted because
                // IsBeApplying may have changed.
                existCheck.Data = dataVal;
                m_GuildList.Sort(_SortFunctor);
                // 整体更新
                m_IsGuildDataUpdate = true;
            }

            // The second lookup always finds the guild: its id was checked to be above 0 and was
            // absent before, so AddGuild succeeded.
            if (isFirstTime)
            {
                if (existCheck == null)
                {
                    existCheck = GetGuildByID(dataVal.GuildID);
                }
                
                existCheck.IsBaseInfoReady = true;
            }

            return true;
        }

        /// <summary>
        /// 排序
        /// </summary>
        public void SortGuildList()
        {
            if (m_GuildList.Count == 0)
            {
                return;
            }

            // List.Sort is not stable, so guilds in the same group may change their relative order
            // on each sort.
            m_GuildList.Sort(_SortFunctor);
        }

        /// <summary>
        /// 公会列表排序规则：已申请的公会排在前面
        /// </summary>
        private static int _SortFunctor(CGuild lth, CGuild rth)
        {
            // Null entries sort ahead of non-null ones, and two nulls compare equal.
            if (lth == null)
            {
                if (rth != null)
                {
                    return -1;
                }
                return 0;
            }

            if (rth == null)
            {
                return 1;
            }

            // Guilds being applied to map to 1 and all others to 2, so they sort first. For
            // example, two applied guilds and four others give the two applied ones in the first
            // two places.
            int lthOrder = lth.Data.IsBeApplying ? 1 : 2;
            int rthOrder = rth.Data.IsBeApplying ? 1 : 2;
            return lthOrder.CompareTo(rthOrder);
        }

        /// <summary>
        /// 根据指定公会职务更新该如自身所在成员的职务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateGuildMemberInfo(long userID, string fieldName, string value)
        {
            // 获取玩家自身的公会
            CGuild mSelfGuild = GetSelfGuild();
            if (mSelfGuild == null)
            {
                return false;
            }

            // 获取玩家自身在公会中的成员数据
            CGuildRole mSelfGuildRole = mSelfGuild.GetGuildMember(userID);
            if (mSelfGuildRole == null)
            {
                return false;
            }

            // The field name is matched case-insensitively. The change is applied to the member
            // with userID in the player's own guild, and fails when that guild or member is not
            // loaded.
            switch (fieldName.ToLower())
            {
                case "duty":
                    // Convert.ToInt32 throws FormatException on text that is not a number; null
                    // gives 0.
                    mSelfGuildRole.Data.Duty = Convert.ToInt32(value);
                    break;
                case "decrease":
                    // Removes the member from the local guild; this message type carries no server
                    // call here.
                    mSelfGuild.DelMember(userID);
                    break;
                case "transfer":
                    {
                        // userID is the new leader. The role changes depend on the local player's
                        // current duty: if the local player was president, the two swap roles;
                        // otherwise the old master is demoted and the userID member becomes
                        // president.
                        mSelfGuild.Data.OwnerName = mSelfGuildRole.Data.Name;
                        // The local player's own entry decides how duties change. If it is not
                        // loaded, no duty changes, but OwnerName has already been updated.
                        CGuildRole mMyGuildRole = GetSelfInfo();

                        if (mMyGuildRole != null)
                        {
                            switch ((enumGuildIndentity)mMyGuildRole.Data.Duty)
                            {
                                // Here the local player is the old master, so its own entry is
                                // demoted without a lookup.
                                case enumGuildIndentity.enumGuildIndentity_President:
                                    {
                                        // 更新自身权限
                                        mSelfGuildRole.Data.Duty = (int)enumGuildIndentity.enumGuildIndentity_President;
                                        mMyGuildRole.Data.Duty = (int)enumGuildIndentity.enumGuildIndentity_Member;
                                    }
                                    break;
                                case enumGuildIndentity.enumGuildIndentity_VicePresident:
                                case enumGuildIndentity.enumGuildIndentity_Member:
                                    { 
                                        // The old master has to be looked up before the new
                                        // leader is promoted. Once two members hold duty 1,
                                        // GetGuildMaster's result is no longer certain.
                                        CGuildRole oldMasterRole = GetSelfGuildMaster();
                                        // 更新原会长权限
                                        if (oldMasterRole != null)
                                        {
                                            oldMasterRole.Data.Duty = (int)enumGuildIndentity.enumGuildIndentity_Member;
                                        }
                                        // 更新新会长权限
                                        mSelfGuildRole.Data.Duty = (int)enumGuildIndentity.enumGuildIndentity_President;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    break;
                case "add_contribution":
                    // The value replaces ConValue rather than adding to it: "350" sets 350
                    // whatever the old value was.
                    mSelfGuildRole.Data.ConValue = Convert.ToInt32(value);
                    break;
                case "sign_in_ok":
                    mSelfGuildRole.Data.IsSignIn = true;
                    break;
                case "concern_ok":
                    mSelfGuildRole.Data.IsConcern = true;
                    break;
                default:
                    // An unknown field name changes nothing and returns false.
                    return false;
            }

            return true;
        }
        
        /// <summary>
        /// 获取CGuild数量接口
        /// </summary>
        /// <returns> 公会数量 </returns>
        public int GetGuildCount()
        {
            return m_GuildList.Count;
        }

        #region 公会变更状态接口
        //////////////////////////////////////////////////////////////////////////
        // 公会Client端附加数据变更获取接口
        //////////////////////////////////////////////////////////////////////////
        public ITaskBase<long> InvitorList
        {
            get { return m_InvitorList; }
        }

        public CCreateCondition GetCreateCondtion
        {
            get
            {
                // Without stored conditions a fresh default object is returned each time and not
                // kept, so edits to it are lost.
                if (m_CreateCondition != null)
                {
                    return m_CreateCondition;
                }
                return new CCreateCondition();
            }
        }



        public int ActiveGuildID
        {
            get { return m_ActiveGuildID; }
            set { m_ActiveGuildID = value; }
        }

        /// <summary>
        /// Read by the RequestJoinInGuild overload that takes no guild id.
        /// </summary>
        public int ReQuestGuildID
        {
            get
            {
                return m_RequestGuildID;
            }
            set
            {
                m_RequestGuildID = value;
            }
        }

        /// <summary>
        /// 公会列表刷新
        /// </summary>
        public bool IsGuildListChanged
        {
            // Set to true by both the list page handler and the search handler, and cleared only
            // by callers.
            get { return m_IsGuildListChanged; }
            set { m_IsGuildListChanged = value; }
        }

        /// <summary>
        /// 公会列表读取完成
        /// </summary>
        public bool IsGuildListChangedReady
        {
            get { return m_IsGuildListChangedReady; }
            set { m_IsGuildListChangedReady = value; }
        }

        /// <summary>
        /// 自身公会基础信息更改
        /// </summary>
        public bool IsSelfGuildBaseChanged
        {
            get { return m_IsSelfGuildBaseChanged; }
            set { m_IsSelfGuildBaseChanged = value; }
        }

        /// <summary>
        /// 自身公会成员信息更改
        /// </summary>
        public bool IsSelfGuildMemberChanged
        {
            get { return m_IsSelfGuildMemberChanged; }
            set { m_IsSelfGuildMemberChanged = value; }
        }

        /// <summary>
        /// 自身公会日志信息更改
        /// </summary>
        public bool IsSelfGuildLogChanged
        {
            get { return m_IsSelfGuildLogChanged; }
            set { m_IsSelfGuildLogChanged = value; }
        }

        /// <summary>
        /// 自身入会请求信息的通知(接着会触发公会详细界面入会请求显示内容的刷新)
        /// </summary>
        public bool IsSelfJoinInRequestChanged
        {
            get { return m_IsSelfJoinInRequestChanged; }
            set { m_IsSelfJoinInRequestChanged = value; }
        }

        /// <summary>
        /// 创建公会的条件信息的刷新
        /// </summary>
        public bool IsCreateConditonChanged
        {
            get { return m_IsCreateConditonChanged; }
            set { m_IsCreateConditonChanged = value; }
        }

        /// <summary>
        /// 公会创建成功
        /// </summary>
        public bool IsCreateGuildSuccess
        {
            get { return m_IsCreateGuildSuccess; }
            set { m_IsCreateGuildSuccess = value; }
        }

        /// <summary>
        /// 探班公会信息刷新
        /// </summary>
        public bool IsOtherGuildInfoChanged
        {
            get { return m_IsOtherGuildInfoChanged; }
            set { m_IsOtherGuildInfoChanged = value; }
        }

        /// <summary>
        /// 职务任命成功
        /// </summary>
        public bool IsGuildDutyChanged
        {
            get { return m_IsGuildDutyChanged; }
            set { m_IsGuildDutyChanged = value; }
        }

        /// <summary>
        /// 是否可以继续发送列表请求
        /// </summary>
        public bool IsReadyToGetMoreMembers
        {
            // Set to true after each processed list page; RequestNextPageGuildMemberInfo checks
            // it.
            get { return m_IsReadyToGetMoreMemebers; }
            set { m_IsReadyToGetMoreMemebers = value; }
        }

        /// <summary>
        /// 用于公会列表数据整体的刷新(包括刚接收第一页时和搜索内容时)
        /// </summary>
        public bool IsGuildDataUpdate
        {
            // Set to true by UpdateGuild only when an already loaded guild is replaced.
            get { return m_IsGuildDataUpdate; }
            set { m_IsGuildDataUpdate = value; }
        }

        /// <summary>
        /// 用于当前公会列表的服务器页码
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// 用于公会列表界面的当前工作状态
        /// </summary>
        public enumGuildListState GuildListState
        {
            // Compared with GUILD_LIST_SEARCH_RESULT to block paging.
            get { return m_GuildListState; }
            set { m_GuildListState = value; }
        }

        /// <summary>
        /// 用于探班查询的公会ID改变通知
        /// </summary>
        public bool IsGuildIDChanged
        {
            get
            {
                return m_IsGuildIDChanged;
            }
            set
            {
                m_IsGuildIDChanged = value;
            }
        }

        /// <summary>
        /// 用于公会搜索(探班)时最后一次的搜索关键词
        /// </summary>
        public string LastGuildSearchKey
        {
            get { return m_LastGuildSearchKey; }
            set { m_LastGuildSearchKey = value; }
        }

        /// <summary>
        /// 用于标识被踢出公会需要弹出宝箱标识
        /// </summary>
        public bool BeKickOutGuildAndNeedBox
        {
            get
            {
                return m_BeKickOutGuildAndNeedBox;
            }
            set
            {
                m_BeKickOutGuildAndNeedBox = value;
            }
        }
        #endregion

        /// <summary>
        /// 读取服务的所有“游戏端的”公会数据集合
        /// </summary>
        public void ProcessGuildBaseInfoMessage(CDataArray dataBuffer)
        {

            if (dataBuffer == null)
            {
                return;
            }

            // Page 1 replaces the whole list, and later pages append to it. GetInstance() returns
            // this same object, since the constructor is private.
            if (GetInstance().CurrentPage == 1)
            {// 如果是第一页，则移除所有对象，

                GetInstance().ClearAll();
            }

            int counter = 0;

            // Index 0 is not read; reading starts at 1. Index 1 is the server page, 2 is read and
            // dropped, and 3 is the number of guilds that follow.
            counter++;
            int currentServerPage = dataBuffer.GetInt(counter);
            counter++;
            dataBuffer.GetInt(counter);
            counter++;
            int thisPageDataCount = dataBuffer.GetInt(counter);
            // Stores the page the server reports, which may differ from the CurrentPage that was
            // requested.
            CurrentGuildPage = currentServerPage;
            // Each guild takes ten consecutive fields. With two guilds, the first uses indices 4
            // to 13 and the second 14 to 23.
            for (int i = 0; i < thisPageDataCount; ++i)
            {

                CGuildData curData = new CGuildData();

                counter++;
                curData.GuildID = dataBuffer.GetInt(counter);
                counter++;
                curData.PhotoID = dataBuffer.GetLong(counter);
                counter++;
                curData.GuildName = dataBuffer.GetWideStr(counter);
                counter++;
                curData.GuildLevel = dataBuffer.GetInt(counter);
                counter++;
                curData.OwnerName = dataBuffer.GetWideStr(counter);
                counter++;
                curData.DistrictID = dataBuffer.GetInt(counter);
                counter++;
                curData.CurMemberCount = dataBuffer.GetInt(counter);
                counter++;
                curData.MaxMemberCount = dataBuffer.GetInt(counter);
                counter++;
                curData.IsBeApplying = dataBuffer.GetInt(counter) == 1;
                counter++;
                curData.CreateDate = dataBuffer.GetWideStr(counter);

                // A guild already loaded from an earlier page is skipped by AddGuild, so its first
                // copy stays.
                GetInstance().AddGuild(curData);
            }
            // Flags are raised before sorting. Any consumer that runs after this method returns
            // sees the list already sorted.
            GetInstance().IsGuildListChanged = true;
            GetInstance().IsGuildListChangedReady = true;
            GetInstance().SortGuildList();
            // Reopens paging for RequestNextPageGuildMemberInfo.
            GetInstance().IsReadyToGetMoreMembers = true;
        }

        /// <summary>
        /// 读取服务的所有“游戏端的”公会数据集合(探班专用)
        /// </summary>
        public void ProcessResearchResultMessage(CDataArray dataBuffer)
        {

            if (dataBuffer == null)
            {
                return;
            }

            int counter = 0;

            // Same layout as a list page, but both header values before the count are read and
            // dropped.
            counter++;
            dataBuffer.GetInt(counter);
            counter++;
            dataBuffer.GetInt(counter);
            counter++;
            int thisPageDataCount = dataBuffer.GetInt(counter);
            // A search result always replaces the whole list, whatever CurrentPage holds. Unlike a
            // list page, it is not sorted and does not set the ready or paging flags.
            GetInstance().ClearAll();
            for (int i = 0; i < thisPageDataCount; ++i)
            {

                CGuildData curData = new CGuildData();

                counter++;
                curData.GuildID = dataBuffer.GetInt(counter);
                counter++;
                curData.PhotoID = dataBuffer.GetLong(counter);
                counter++;
                curData.GuildName = dataBuffer.GetWideStr(counter);
                counter++;
                curData.GuildLevel = dataBuffer.GetInt(counter);
                counter++;
                curData.OwnerName = dataBuffer.GetWideStr(counter);
                counter++;
                curData.DistrictID = dataBuffer.GetInt(counter);
                counter++;
                curData.CurMemberCount = dataBuffer.GetInt(counter);
                counter++;
                curData.MaxMemberCount = dataBuffer.GetInt(counter);
                counter++;
                curData.IsBeApplying = dataBuffer.GetInt(counter) == 1;
                counter++;
                curData.CreateDate = dataBuffer.GetWideStr(counter);

                GetInstance().AddGuild(curData);
            }
            GetInstance().IsGuildListChanged = true;
        }




        /// <summary>
        /// 获取唯一实例
        /// </summary>
        /// <returns></returns>
        public static CGuildManager GetInstance()
        {
            // Lazily creates the single instance on first call.
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CGuildManager();
            return s_Instance;
        }

        /// <summary>
        /// 用于判断公会名改名卡的各种条件和信息
        /// </summary>
        public CChangeNameInfo ChangeNameInitializer
        {
            // Every read rewrites the change-name manager's shared InformationContainer for guild
            // names and returns that same object, so reading this property configures the
            // change-name flow.
            get
            {
                CChangeNameInfo info = CChangeNameManager.GetInstance().InformationContainer;
                info.OperationType = enumChangeNameModule.GuildName;
                info.CurrentName = CGuildManager.GetInstance().GetGuildName(IHelp.GetMainRole().GetNetProperty().GetInt("GuildId"));
                info.CardID = enumItemID.Change_name_guild;
                // The cost comes from config key "ChangeName_Cost_Guild", falling back to 599 when
                // that key is absent.
                info.DiamondCount = CMiscConfig.GetInstance().GetInt("ChangeName_Cost_Guild", 599);
                info.IsRandomType = false;
                info.IsUnique = true;
                info.Requestor = new OnChangeNameCallback(RequestChangeName);
                info.Responsor = new OnChangeNameCallback(ResponseChangeName);

                // The card ID alone at index 0, which RequestChangeName sends: the shared container
                // still holds the last opening's.
                info.CustomParams.Clear();
                info.CustomParams.Push((int)info.CardID);
                // Simplified Chinese uses one config key for the name length limit and every other
                // language uses the "EN" key, each with its own default.
                if (string.Compare("CN_SIMPLIFIED", ZaldaDor.Framework.Localization.CLocalizationManager.currentLanguage) == 0)
                {
                    info.MaxCharNum = CMiscConfig.GetInstance().GetValue("GuildNameMaxCharCount", "6,0");
                }
                else
                {
                    info.MaxCharNum = CMiscConfig.GetInstance().GetValue("GuildNameMaxCharCountEN", "14,0");
                }
                return info;
            }
        }

        /// <summary>
        /// Holds the name from the last change-name response, and an empty string when that
        /// response had no name.
        /// </summary>
        public string newName = "";


        private void RequestChangeName(enumChangeNameModule type, CDataArray data)
        {
            CDataArray buffer = new CDataArray();
            // Message layout: command id, the new name held by CChangeNameManager, then the int at
            // index 0 of the given parameters.
            buffer.Push((int)enumCMD_AtGame.enumCMD_ChangeNameReq_GuildName);
            buffer.Push(CChangeNameManager.GetInstance().NewName);
            buffer.Push(data.GetInt(0));
            buffer.Flush();
        }

        private void ResponseChangeName(enumChangeNameModule type, CDataArray data)
        {
            UnityEngine.Debug.Log("response");
            if (data == null)
            {
                return;
            }

            // Reads the new name at index 1 and the error code at index 2, defaulting to "" and
            // -1.
            int theCounter = 0;
            newName = data.GetWideStr(++theCounter, "");
            int errorCode = data.GetInt(++theCounter, -1);

            // 0 means success; any other code picks a failure hint, for example -1 when the code
            // is missing, which gives "change_guild_code_-1".
            if (errorCode == 0)
            {
                isNeedChangeName = true;
                CMiscHelp.ShowMessageHint("change_rt_code_" + errorCode, true);
                // Looks for the change-name window under the UI camera and gives null when there
                // is no UI camera.
                UnityEngine.Transform parentTrans = CRoot.GetInstance().GetCamera().GetUICamera() == null ? null : CRoot.GetInstance().GetCamera().GetUICamera().transform.Find("Wnd_ChangeName");
                if (parentTrans != null)
                {
                    // DontRequireReceiver keeps SendMessage from logging an error when nothing on
                    // the window handles "DoCancel".
                    parentTrans.SendMessage("DoCancel", UnityEngine.SendMessageOptions.DontRequireReceiver);
                }

                // The local copy of the player's guild gets the new name only if that guild is
                // loaded.
                CGuild thisGuild = CGuildManager.GetInstance().GetGuildByID(IHelp.GetMainRole().GetNetProperty().GetInt("GuildId"));
                if (thisGuild != null)
                {
                    thisGuild.Data.GuildName = newName;
                }
            }
            else
            {
                CMiscHelp.ShowMessageHint("change_guild_code_" + errorCode, true);
            }
        }
    }
}
