using System;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Guild replies, handed to CGuildManager. Result replies start with the result (0 is done);
    /// another result shows the action's error text.
    /// </summary>
    public static class CCustomMsgProcGuild
    {
        static CGuildManager Guilds { get { return CGuildManager.GetInstance(); } }

        static bool IsDone(CDataArray msg, string action)
        {
            int result = msg.GetInt(1, -1);
            if (0 != result)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("guild_", action, "_error_", result), true);
            }
            return 0 == result;
        }

        // Applies a change to one member of the player's own guild.
        static void UpdateMember(CDataArray msg, string action, string field, string value)
        {
            if (IsDone(msg, action) && Guilds.UpdateGuildMemberInfo(msg.GetLong(2, 0), field, value))
            {
                Guilds.IsSelfGuildMemberChanged = true;
            }
        }

        public static void OnReponseGuildList(CDataArray msg)
        {
            if (enumGuildListState.GUILD_LIST_SEARCH_RESULT == Guilds.GuildListState)
            {
                Guilds.ProcessResearchResultMessage(msg);
            }
            else
            {
                Guilds.ProcessGuildBaseInfoMessage(msg);
            }
        }

        /// <summary>
        /// Id, photo, name, level, its experience and the next level's, owner, district, member
        /// count and limit, creation date, signature, notice, dissolve time and server time.
        /// </summary>
        public static void OnSelfGuildBaseInfo(CDataArray msg)
        {
            int pos = 0;
            CGuildData data = new CGuildData();
            data.GuildID = msg.GetInt(++pos, 0);
            data.PhotoID = msg.GetLong(++pos, 0);
            data.GuildName = msg.GetWideStr(++pos, "");
            data.GuildLevel = msg.GetInt(++pos, 0);
            data.CurLevelExperience = msg.GetInt(++pos, 0);
            data.UpLevelExperience = msg.GetInt(++pos, 0);
            data.OwnerName = msg.GetWideStr(++pos, "");
            data.DistrictID = msg.GetInt(++pos, 0);
            data.CurMemberCount = msg.GetInt(++pos, 0);
            data.MaxMemberCount = msg.GetInt(++pos, 0);
            data.CreateDate = msg.GetWideStr(++pos, "");
            data.Signature = msg.GetWideStr(++pos, "");
            data.Notice = msg.GetWideStr(++pos, "");
            data.DissolveTime = msg.GetWideStr(++pos, "");
            data.CurServerTime = msg.GetWideStr(++pos, "");
            data.CurClientTime = DateTime.Now;
            Guilds.UpdateGuild(data, true);
            Guilds.IsSelfGuildBaseChanged = true;
            // The guild's page shows its members with its base info: they are asked next.
            Guilds.RequestGuildMemberInfo();
        }

        /// <summary>
        /// Guild id, a count, then id, photo, name, sex, level, duty, title, contribution, online,
        /// followed, vip level, signed in, member level and offline time of each member.
        /// </summary>
        public static void OnSelfGuildMemberInfo(CDataArray msg)
        {
            int pos = 0;
            CGuild guild = Guilds.GetGuildByID(msg.GetInt(++pos, 0));
            int count = msg.GetInt(++pos, 0);
            if (null == guild)
            {
                return;
            }
            guild.ClearMember();
            for (int i = 0; i < count; ++i)
            {
                CMemberData data = new CMemberData();
                data.UserID = msg.GetLong(++pos, 0);
                data.PhotoID = msg.GetLong(++pos, 0);
                data.Name = msg.GetWideStr(++pos, "");
                data.Sex = msg.GetInt(++pos, 0);
                data.Level = msg.GetInt(++pos, 0);
                data.Duty = msg.GetInt(++pos, 0);
                data.TitleID = msg.GetInt(++pos, 0);
                data.ConValue = msg.GetInt(++pos, 0);
                data.IsOnline = 0 != msg.GetInt(++pos, 0);
                data.IsConcern = 0 != msg.GetInt(++pos, 0);
                data.VipLevel = msg.GetInt(++pos, 0);
                data.IsSignIn = 0 != msg.GetInt(++pos, 0);
                data.MemberLevel = msg.GetInt(++pos, 0);
                data.OfflineTime = msg.GetInt(++pos, 0);
                guild.AddMember(data);
            }
            Guilds.IsSelfGuildMemberChanged = true;
            Guilds.IsReadyToGetMoreMembers = true;
            // The chat's guild tab waits for them.
            UnityEngine.Camera cam = IHelp.GetUICamera();
            if (null != cam)
            {
                cam.BroadcastMessage("OnGuildMemberListInitialized", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Guild id and its notice.
        /// </summary>
        public static void OnSelfGuildNoticeInfo(CDataArray msg)
        {
            CGuild guild = Guilds.GetGuildByID(msg.GetInt(1, 0));
            if (null != guild)
            {
                guild.Data.Notice = msg.GetWideStr(2, "");
                Guilds.IsSelfGuildBaseChanged = true;
            }
        }

        /// <summary>
        /// Guild id, a count, then operation, time, operator, operatee and parameters of each log.
        /// </summary>
        public static void OnSelfGuildLogInfo(CDataArray msg)
        {
            int pos = 0;
            CGuild guild = Guilds.GetGuildByID(msg.GetInt(++pos, 0));
            int count = msg.GetInt(++pos, 0);
            if (null == guild)
            {
                return;
            }
            guild.ClearLog();
            for (int i = 0; i < count; ++i)
            {
                CLogData data = new CLogData();
                data.OpType = msg.GetInt(++pos, 0);
                data.OpTime = msg.GetWideStr(++pos, "");
                data.Operator = msg.GetWideStr(++pos, "");
                data.Operatee = msg.GetWideStr(++pos, "");
                data.Params = msg.GetWideStr(++pos, "");
                guild.AddLog(data);
            }
            Guilds.IsSelfGuildLogChanged = true;
        }

        public static void OnGuildLogList(CDataArray msg)
        {
            OnSelfGuildLogInfo(msg);
        }

        /// <summary>
        /// Guild id, a count, then id, name, level, fashion, popularity, vip and member level of
        /// each player asking to join.
        /// </summary>
        public static void OnRequestJoinInList(CDataArray msg)
        {
            int pos = 0;
            CGuild guild = Guilds.GetGuildByID(msg.GetInt(++pos, 0));
            int count = msg.GetInt(++pos, 0);
            if (null == guild)
            {
                return;
            }
            guild.ClearJoinInRequest();
            for (int i = 0; i < count; ++i)
            {
                CJoinRequstData data = new CJoinRequstData();
                data.UserID = msg.GetLong(++pos, 0);
                data.UserName = msg.GetWideStr(++pos, "");
                data.UserLevel = msg.GetInt(++pos, 0);
                data.FashionVal = msg.GetInt(++pos, 0);
                data.PopularityVal = msg.GetInt(++pos, 0);
                data.VipLevel = msg.GetInt(++pos, 0);
                data.MemberLevel = msg.GetInt(++pos, 0);
                guild.AddJoinInRequest(data);
            }
            Guilds.IsSelfJoinInRequestChanged = true;
        }

        /// <summary>
        /// Guild id, inviter name, inviter id and guild name; the answer goes back with this data.
        /// </summary>
        public static void OnBeInvitedJoinInGuild(CDataArray msg)
        {
            long inviterID = msg.GetLong(3, 0);
            if (Guilds.InvitorList.IsProcessing(inviterID))
            {
                return;
            }
            Guilds.InvitorList.AddTask(inviterID);
            string text = string.Format(CTextHelp.GetInstance().GetText("guild_invite_join_tip"), msg.GetWideStr(2, ""), msg.GetWideStr(4, ""));
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_AcceptCancel, text, Guilds.AckInviteJoinInGuild, msg);
        }

        /// <summary>
        /// Gold, level and name length needed to found a guild.
        /// </summary>
        public static void OnCreateGuildContion(CDataArray msg)
        {
            if (Guilds.SetCreateCondtion(msg.GetInt(1, 0), msg.GetInt(2, 0), msg.GetInt(3, 0)))
            {
                Guilds.IsCreateConditonChanged = true;
            }
        }

        /// <summary>
        /// Result and the new guild's id.
        /// </summary>
        public static void OnCreateGuildResult(CDataArray msg)
        {
            if (IsDone(msg, "create"))
            {
                Guilds.IsCreateGuildSuccess = true;
                Guilds.RequestGuildBaseInfo(msg.GetInt(2, 0));
            }
        }

        /// <summary>
        /// Result and the guild asked to join (or no longer).
        /// </summary>
        static void SetApplying(CDataArray msg, string action, bool bApplying)
        {
            CGuild guild = IsDone(msg, action) ? Guilds.GetGuildByID(msg.GetInt(2, 0)) : null;
            if (null != guild)
            {
                guild.Data.IsBeApplying = bApplying;
                Guilds.IsGuildListChanged = true;
            }
        }

        public static void OnRequestJoinInResult(CDataArray msg)
        {
            SetApplying(msg, "join", true);
        }

        public static void OnCancelJoinInResult(CDataArray msg)
        {
            SetApplying(msg, "cancel_join", false);
        }

        /// <summary>
        /// Result and the player whose request was answered.
        /// </summary>
        public static void OnJoinRequestProcessResult(CDataArray msg)
        {
            CGuild guild = IsDone(msg, "process_join") ? Guilds.GetSelfGuild() : null;
            if (null != guild && guild.DelJoinInRequest(msg.GetLong(2, 0)))
            {
                Guilds.IsSelfJoinInRequestChanged = true;
                Guilds.RequestGuildMemberInfo();
            }
        }

        /// <summary>
        /// Result, the member and the new duty.
        /// </summary>
        public static void OnDistributeRightResult(CDataArray msg)
        {
            UpdateMember(msg, "distribute_right", "duty", msg.GetInt(3, 0).ToString());
            Guilds.IsGuildDutyChanged = true;
        }

        public static void OnExpelMemberResult(CDataArray msg)
        {
            UpdateMember(msg, "expel", "decrease", "");
        }

        public static void OnTransferMasterResult(CDataArray msg)
        {
            UpdateMember(msg, "transfer", "transfer", "");
            Guilds.IsGuildDutyChanged = true;
        }

        public static void OnGuildSignInResult(CDataArray msg)
        {
            UpdateMember(msg, "sign_in", "sign_in_ok", "");
        }

        /// <summary>
        /// The member and his contribution total.
        /// </summary>
        public static void OnAddContributionValue(CDataArray msg)
        {
            if (Guilds.UpdateGuildMemberInfo(msg.GetLong(1, 0), "add_contribution", msg.GetInt(2, 0).ToString()))
            {
                Guilds.IsSelfGuildMemberChanged = true;
            }
        }

        /// <summary>
        /// Result and the time the guild will be dissolved.
        /// </summary>
        public static void OnRequestDissolveResult(CDataArray msg)
        {
            CGuild guild = IsDone(msg, "dissolve") ? Guilds.GetSelfGuild() : null;
            if (null != guild)
            {
                guild.Data.DissolveTime = msg.GetWideStr(2, "");
                Guilds.IsSelfGuildBaseChanged = true;
            }
        }

        public static void OnCancelDissolveResult(CDataArray msg)
        {
            CGuild guild = IsDone(msg, "cancel_dissolve") ? Guilds.GetSelfGuild() : null;
            if (null != guild)
            {
                guild.Data.DissolveTime = "";
                Guilds.IsSelfGuildBaseChanged = true;
            }
        }

        /// <summary>
        /// Guild id, its new level and the experience for the next one.
        /// </summary>
        public static void OnGuildLevelUp(CDataArray msg)
        {
            CGuild guild = Guilds.GetGuildByID(msg.GetInt(1, 0));
            if (null != guild)
            {
                guild.Data.GuildLevel = msg.GetInt(2, 0);
                guild.Data.UpLevelExperience = msg.GetInt(3, 0);
                Guilds.IsSelfGuildBaseChanged = true;
            }
        }

        public static void OnKickOutGuild(CDataArray msg)
        {
            Guilds.BeKickOutGuildAndNeedBox = true;
        }
    }
}
