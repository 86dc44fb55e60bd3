namespace ZaldaDor.Net
{
    /// <summary>
    /// Ranked-match (qualifying) replies, handed to CQualifyingManager. A player's standing is
    /// always sent as: user id, name, sex, head photo, head box, mode, server level, stars, score,
    /// games played and games won.
    /// </summary>
    public static class cbQualifying
    {
        static QualifyInfo ReadInfo(CDataArray msg, ref int pos)
        {
            QualifyInfo info = new QualifyInfo();
            info.UserID = msg.GetLong(++pos, 0);
            info.PlayerName = msg.GetWideStr(++pos, string.Empty);
            info.Sex = msg.GetInt(++pos, 0);
            info.HeadPhotoID = msg.GetLong(++pos, 0);
            info.HeadBoxID = msg.GetInt(++pos, 0);
            info.ModeName = msg.GetInt(++pos, 0);
            info.QualifyLevel = msg.GetInt(++pos, 0);
            info.StarNum = msg.GetInt(++pos, 0);
            info.Score = msg.GetInt(++pos, 0);
            info.TotalGameNum = msg.GetInt(++pos, 0);
            info.WinCount = msg.GetInt(++pos, 0);
            info.WinRate = 0 < info.TotalGameNum ? (float)info.WinCount / info.TotalGameNum : 0f;
            QualifyLevelInfo level = QualifyingCfgManager.GetInstance().GetSeverQualifyLevelInfo(info.QualifyLevel);
            if (null != level)
            {
                info.Grade = level.Grade;
                info.GradeName = level.Gradename;
                info.StarAll = level.Starall;
            }
            return info;
        }

        /// <summary>
        /// One player's standing in one mode; the main role's own also fills the mode list.
        /// </summary>
        public static void OnQualifyingPlayerInfoData(CDataArray msg)
        {
            int pos = 0;
            QualifyInfo info = ReadInfo(msg, ref pos);
            CQualifyingManager mgr = CQualifyingManager.GetInstance();
            mgr.RefreshPlayerQualifyInfo(info.UserID, info.ModeName, info.QualifyLevel, info.TotalGameNum);
            if (info.UserID == IHelp.GetMainRole().GetUserId())
            {
                mgr.AddSelfInfoList(info.ModeName, info);
                mgr.SetMatchSelfData(info.ModeName, info);
                mgr.RefreshQfModeList();
                mgr.RefreshMatchSelfInfo();
            }
        }

        /// <summary>
        /// Mode, state (0 queued, 1 matched, 2 still cooling down, else failed), the mode's
        /// cool-down seconds, then the opponent's standing when matched.
        /// </summary>
        public static void OnQualifyingMatchResultInfo(CDataArray msg)
        {
            int pos = 0;
            CQualifyingManager mgr = CQualifyingManager.GetInstance();
            int mode = msg.GetInt(++pos, 0);
            int state = msg.GetInt(++pos, 0);
            mgr.MatchCDTime[mode] = msg.GetInt(++pos, 0);
            mgr.IsInMatchQueue = 0 == state;
            switch (state)
            {
                case 0:
                    mgr.RefreshInMatchQueue();
                    break;
                case 1:
                    mgr.MatchedQueue["two"].Clear();
                    mgr.MatchedQueue["two"].Add(ReadInfo(msg, ref pos));
                    mgr.IsQualifyingGame = true;
                    mgr.RefreshMatchedSuccess();
                    mgr.RefreshRoleInfo();
                    break;
                case 2:
                    mgr.RefreshMatchTime();
                    break;
                default:
                    mgr.RefreshQfMatchFailed();
                    break;
            }
        }

        /// <summary>
        /// Mode, index of the first entry (0 starts a new list), list flag (0 the running list),
        /// the main role's rank (below 0 unranked), the list's description, a count, then each
        /// entry's standing and rank.
        /// </summary>
        public static void OnReceQualifyRankListData(CDataArray msg)
        {
            int pos = 0;
            CQualifyingManager mgr = CQualifyingManager.GetInstance();
            ++pos;
            if (0 == msg.GetInt(++pos, 0))
            {
                mgr.ClearRankList();
            }
            CurQualifyRankInfo rankInfo = mgr.CurrQualifyRankInfo;
            rankInfo.RankListFlag = msg.GetInt(++pos, 0);
            rankInfo.MyRankNum = msg.GetInt(++pos, -1);
            rankInfo.RankListDec = msg.GetWideStr(++pos, "");
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                QualifyInfo info = ReadInfo(msg, ref pos);
                info.MyRankNum = msg.GetInt(++pos, 0);
                mgr.AddRankListItem(info);
            }
            mgr.RefreshQfRankListBaseInfo();
            mgr.RefreshQfRankList();
        }

        /// <summary>
        /// Result, game type, server level now and before, score now and before, rank and winning
        /// streak of the main role's match.
        /// </summary>
        public static void OnReceQualifyResult(CDataArray msg)
        {
            int pos = 0;
            CQualifyingManager mgr = CQualifyingManager.GetInstance();
            SelfQualifyPkResultInfo result = mgr.PkResult;
            result.Result = msg.GetInt(++pos, 0);
            result.GameType = msg.GetInt(++pos, 0);
            result.QualifyLevel = msg.GetInt(++pos, 0);
            result.OriLevel = msg.GetInt(++pos, 0);
            result.Score = msg.GetInt(++pos, 0);
            result.OriSocre = msg.GetInt(++pos, 0);
            result.RankNum = msg.GetInt(++pos, 0);
            result.WinningStreak = msg.GetInt(++pos, 0);
            QualifyLevelInfo level = QualifyingCfgManager.GetInstance().GetSeverQualifyLevelInfo(result.QualifyLevel);
            if (null != level)
            {
                result.Grade = level.Grade;
                result.GradeName = level.Gradename;
                result.StarAll = level.Starall;
                result.StarNum = level.Star;
            }
            QualifyLevelInfo oriLevel = QualifyingCfgManager.GetInstance().GetSeverQualifyLevelInfo(result.OriLevel);
            if (null != oriLevel)
            {
                result.oriGrade = oriLevel.Grade;
            }
            mgr.IsInMatchQueue = false;
            mgr.DelayShowLaddrComplete();
            mgr.RefreshNeedToReturnToLobby();
        }

        /// <summary>
        /// Opening time from and to, a count, then each mode's cool-down seconds; a count, then each
        /// level's (from 0) grade, stars in all, star and grade name.
        /// </summary>
        public static void OnReceQualifyCfg(CDataArray msg)
        {
            int pos = 0;
            CQualifyingManager mgr = CQualifyingManager.GetInstance();
            mgr.Opentime[0] = msg.GetWideStr(++pos, "");
            mgr.Opentime[1] = msg.GetWideStr(++pos, "");
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                int cd = msg.GetInt(++pos, 0);
                if (i < mgr.MatchCDTime.Length)
                {
                    mgr.MatchCDTime[i] = cd;
                }
            }
            count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                QualifyLevelInfo level = new QualifyLevelInfo();
                level.Grade = msg.GetInt(++pos, 0);
                level.Starall = msg.GetInt(++pos, 0);
                level.Star = msg.GetInt(++pos, 0);
                level.Gradename = msg.GetWideStr(++pos, "");
                QualifyingCfgManager.GetInstance().SerSeverQualifyLevelInfo(i, level);
            }
        }
    }
}
