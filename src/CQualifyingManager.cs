/*
 * Client-side state for ranked qualifying matches. It sends match, rank-list, player-data and
 * config requests to the server as CDataArray messages, and caches what comes back: the rank list,
 * the player's own per-mode entries, the matched queue under the keys "one" and "two", the last PK
 * result, and each seen player's best grade. Callers fill these caches through the Add/Set/Refresh
 * methods, read them through the properties and getters, and then call a Refresh* method so that
 * subscribers to the matching parameterless event can update. The singleton depends on
 * QualifyingCfgManager for the mode count, the level count and the server level info, so its
 * constructor also creates that manager.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Net;
using UnityEngine;

public class CQualifyingManager
{
    public delegate void CallBack();

    public event CallBack RefrQfModeList;
    public event CallBack RefrQfRankListBaseInfo;
    public event CallBack RefrQfRankList;
    public event CallBack RefrQfMatchFailed;
    public event CallBack RefrQfMatchSuccess;
    public event CallBack RefrQfMatchRoleInfo;
    public event CallBack RefrQfMatchSelfInfo;
    public event CallBack RefrQfInMatchQueue;
    public event CallBack ReturnToLobby;

    public event CallBack RefrQfMatchCd;

    public string[] Opentime;
    public bool IsFullDownLoad;
    public bool RemindOnce;
    public bool RemindMatchTimeOnce;
    public bool IsQualifyingGame;
    public bool IsInMatchQueue;
    public int Mode;
    /// <summary>
    /// Sized once in the constructor from QfModeNum as read at that moment; a later change to
    /// QfModeNum does not resize it.
    /// </summary>
    public int[] MatchCDTime;
    private static CQualifyingManager s_instance;
    private int qfModeNum;
    private List<QualifyInfo> selfQualifyInfoList;
    private List<QualifyInfo> qualifyInfoList;
    /// <summary>
    /// Both keys are created in the constructor, so the indexers that use "one" and "two" never hit
    /// a missing key. "one" holds the player's own entries, indexed by mode.
    /// </summary>
    private Dictionary<string, List<QualifyInfo>> matchedQueue;
    private CurQualifyRankInfo curQualifyRankInfo;
    private SelfQualifyPkResultInfo pkResult;

    /// <summary>
    /// Each entry is added only by RefreshPlayerQualifyInfo after a failed lookup, so the list
    /// holds at most one entry per user id.
    /// </summary>
    private List<QualifyInfo> allPlayerQualifyInfo;

    public int OpenLevel = 15;

    /// <summary>
    /// Calling QualifyingCfgManager.GetInstance first makes the config manager exist before its
    /// mode count is read. The config request is sent only after every collection has been created.
    /// </summary>
    private CQualifyingManager()
    {
        qfModeNum = QualifyingCfgManager.GetInstance().QfModeNum;
        MatchCDTime = new int[qfModeNum];
        selfQualifyInfoList = new List<QualifyInfo>();
        curQualifyRankInfo = new CurQualifyRankInfo();
        qualifyInfoList = new List<QualifyInfo>();
        matchedQueue = new Dictionary<string, List<QualifyInfo>>();
        matchedQueue["one"] = new List<QualifyInfo>();
        matchedQueue["two"] = new List<QualifyInfo>();
        pkResult = new SelfQualifyPkResultInfo();
        allPlayerQualifyInfo = new List<QualifyInfo>();
        Opentime = new string[2];
        RequestQualifyingCfg();
    }

    public static CQualifyingManager GetInstance()
    {
        // Created lazily on the first call, with no locking.
        return s_instance ?? (s_instance = new CQualifyingManager());
    }

    /// <summary>
    /// The level is legend when it is at least QfLevelNum. With the default of 96, levels 96 and up
    /// are legend and 95 is not.
    /// </summary>
    public bool IsLegendGrade(int level)
    {
        return level > QualifyingCfgManager.GetInstance().QfLevelNum - 1;
    }

    //返回胜利后， 我的段位升降情况
    public int GetResultWinningLevelChangedValue()
    {
        // Result -1 means no PK result has been stored, which is also the state after
        // ClearPkResult. In that case the method returns 0, the same value as an unchanged grade.
        // Note that this method writes to pkResult and to the player's own matched-queue entry.
        if (pkResult.Result != -1)
        {
            int changedValue;
            QualifyInfo changeLevelInfo;
            if (pkResult.QualifyLevel > QualifyingCfgManager.GetInstance().QfLevelNum - 1)
            {
                // Legend players are compared by score instead of level. A score of 100 with an
                // original score of 0 is treated as an original score of 100, so the change is 0
                // rather than 100.
                if (pkResult.Score == 100 && pkResult.OriSocre == 0)
                    pkResult.OriSocre = 100;
                // Only changes from -1 to 2 are returned as they are; any other change, such as 3
                // or -4, comes back as -2. For example, score 5 against an original 3 gives 2,
                // while score 10 against 3 gives -2.
                changedValue = pkResult.Score - pkResult.OriSocre;
                //是否升级，降级
                switch (changedValue)
                {
                    case 2:
                        return 2;
                    case 1:
                        return 1;
                    case 0:
                        return 0;
                    case -1:
                        return -1;
                    default:
                        return -2;
                }
            }
            // An original level of 0 counts as 1. For example, QualifyLevel 2 with OriLevel 0
            // gives a change of 1, which is returned as 1.
            if (pkResult.OriLevel == 0)
                pkResult.OriLevel = 1;
            //服务器原始的，现在的
            changedValue = pkResult.QualifyLevel - pkResult.OriLevel;
            //得到段位列表中，我的信息           
            changeLevelInfo = MatchedQuailfyPlayerInfo("one", GetInstance().Mode);
            // The new level is written into the player's own matched-queue entry for the current
            // Mode, so later reads of that entry show the level after the match.
            if (changeLevelInfo != null)
                changeLevelInfo.QualifyLevel = pkResult.QualifyLevel;
            switch (changedValue)
            {
                case 2:
                    return 2;
                case 1:
                    return 1;
                case 0:
                    return 0;
                case -1:
                    return -1;
                default:
                    return -2;
            }
        }
        // A warning is logged, and 0 is returned as if the grade had not changed.
        Debug.LogWarning("no result!");
        return 0;
    }

    public void AddRankListItem(QualifyInfo info)
    {
        qualifyInfoList.Add(info);
    }

    public void ClearRankList()
    {
        qualifyInfoList.Clear();
    }

    public Dictionary<string, List<QualifyInfo>> MatchedQueue
    {
        get { return matchedQueue; }
    }

    public List<QualifyInfo> SelfQualifyInfoList
    {
        get { return selfQualifyInfoList; }
    }

    public List<QualifyInfo> QualifyInfoList
    {
        get { return qualifyInfoList; }
    }

    public void AddSelfInfoList(int nMode, QualifyInfo sqf)
    {
        // Slot 0 holds mode 0 and slot 1 holds mode 1; any other mode is ignored. If the list is
        // empty, a mode 1 entry is appended at index 0, so the slot layout holds only when mode 0
        // was added first.
        if (nMode == 0)
        {
            if (selfQualifyInfoList.Count >= 1)
            {
                selfQualifyInfoList.RemoveAt(0);
                selfQualifyInfoList.Insert(0, sqf);
            }
            else
                selfQualifyInfoList.Add(sqf);
        }
        // When there are fewer than two entries, the entry is appended through the singleton's
        // list, which is this same list.
        if (nMode == 1)
        {
            if (selfQualifyInfoList.Count >= 2)
            {
                selfQualifyInfoList.RemoveAt(1);
                selfQualifyInfoList.Insert(1, sqf);
            }
            else
                GetInstance().SelfQualifyInfoList.Add(sqf);
        }
    }

    public void SetMatchSelfData(int nMode, QualifyInfo selfInfo)
    {
        if (nMode == 0)
        {
            // Same slot rules as AddSelfInfoList, applied to matchedQueue["one"]: mode 0 replaces
            // index 0, and mode 1 replaces index 1 only when two entries already exist.
            if (matchedQueue["one"].Count >= 1)
            {
                matchedQueue["one"].RemoveAt(0);
                matchedQueue["one"].Insert(0, selfInfo);
            }
            else
            {
                matchedQueue["one"].Add(selfInfo);
            }
        }
        if (nMode == 1)
        {
            if (matchedQueue["one"].Count >= 2)
            {
                matchedQueue["one"].RemoveAt(1);
                matchedQueue["one"].Insert(1, selfInfo);
            }
            else
                matchedQueue["one"].Add(selfInfo);
        }
    }

    public int GetMyIndexInRankList()
    {
        if (qualifyInfoList.Count > 0)
        {
            // Linear search for the main role's user id. For example, if that id is at positions 3
            // and 7, the result is 3. If the id is absent or the list is empty, the result is -1.
            var selfId = IHelp.GetMainRole().GetUserId();
            var index = -1;
            for (var i = 0; i < qualifyInfoList.Count; i++)
            {
                if (qualifyInfoList[i].UserID == selfId)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        return -1;
    }

    public QualifyInfo GetRankListTargetInfo(int index)
    {
        // Out-of-range indexes, including the -1 returned by GetMyIndexInRankList, give null
        // instead of throwing.
        if (index >= 0 && index < qualifyInfoList.Count)
            return qualifyInfoList[index];
        else return null;
    }

    public void ClearSelfInfoList()
    {
        selfQualifyInfoList.Clear();
    }

    public CurQualifyRankInfo CurrQualifyRankInfo
    {
        get { return curQualifyRankInfo; }
    }

    /// <summary>
    /// Every Refresh* method raises its event only when it has subscribers, so calling one with no
    /// listeners does nothing.
    /// </summary>
    public void RefreshQfRankListBaseInfo()
    {
        if (RefrQfRankListBaseInfo != null)
            RefrQfRankListBaseInfo();
    }

    public void RefreshQfModeList()
    {
        if (RefrQfModeList != null)
            RefrQfModeList();
    }

    public void RefreshQfMatchFailed()
    {
        if (RefrQfMatchFailed != null)
            RefrQfMatchFailed();
    }

    public void RefreshQfRankList()
    {
        if (RefrQfRankList != null)
            RefrQfRankList();
    }

    public void RefreshMatchedSuccess()
    {
        if (RefrQfMatchSuccess != null)
            RefrQfMatchSuccess();
    }

    public void RefreshInMatchQueue()
    {
        if (RefrQfInMatchQueue != null)
            RefrQfInMatchQueue();
    }

    public void RefreshRoleInfo()
    {
        if (RefrQfMatchRoleInfo != null)
            RefrQfMatchRoleInfo();
    }

    public void RefreshMatchSelfInfo()
    {
        if (RefrQfMatchSelfInfo != null)
            RefrQfMatchSelfInfo();
    }

    public void RefreshNeedToReturnToLobby()
    {
        if (ReturnToLobby != null)
            ReturnToLobby();
    }

    public void RefreshMatchTime()
    {
        if (RefrQfMatchCd != null)
            RefrQfMatchCd();
    }

    public bool QualifyNeedQuitContDown()
    {
        // Returns true only during a qualifying game, and only once a PK result exists or the
        // network state has left in-game. In that case it also stops the countdown callback and
        // hides the "countdown" child of Wnd_LadderMode.
        if (GetInstance().IsQualifyingGame)
        {
            if (GetInstance().PkResult.Result != -1
                || enumNetState.enumNetStateInGame != CRoot.GetInstance().GetNetControl().GetNetState())
            {
                IHelp.GetEventManager().StopEvent(ZaldaDor.Net.CCustomMsgProc.OnCountDownCallback);
                var root = ZaldaDor.Framework.Misc.CMiscHelp.FindTransFromUICamera("Wnd_LadderMode");
                // root is null when Wnd_LadderMode is not under the UI camera.
                var child = root != null ? root.Find("countdown") : null;
                if (child != null)
                    ZaldaDor.Framework.Misc.CMiscHelp.SetActive(child, false);
                return true;
            }
        }
        return false;
    }

    public QualifyInfo MatchedQuailfyPlayerInfo(string key, int mode)
    {
        QualifyInfo info = null;
        // For "one", the mode picks index 0 or 1, and a missing slot gives null. For "two", the
        // first entry is returned whatever the mode. Any other key, or a mode other than 0 or 1
        // with "one", gives null.
        if (key == "one" && mode == 0 && matchedQueue["one"].Count > 0)
            info = matchedQueue["one"][0];
        if (key == "one" && mode == 1 && matchedQueue["one"].Count > 1)
            info = matchedQueue["one"][1];
        if (key == "two" && matchedQueue["two"].Count > 0)
            info = matchedQueue["two"][0];
        return info;
    }

    public void RequestMatch(int mode, int clearCd, int index)
    {
        // The message id goes first, and the values follow in push order. The server reads them in
        // that order, so reordering the pushes changes the message.
        var data = new CDataArray();
        data.Push((int)CustomClient.CLIENT_CUSTOMMSG_START_RANKEDMATCH);
        data.Push(mode);
        data.Push(clearCd);
        data.Push(index);
        data.Flush();
    }

    public void RequestStopMatch()
    {
        var data = new CDataArray();
        data.Push((int)CustomClient.CLIENT_CUSTOMMSG_STOP_RANKEDMATCH);
        data.Flush();
    }

    public void RequestPlayerQualifyingData(int mode, long userId)
    {
        // The cached grade for this user is dropped before the request, so
        // RefreshPlayerQualifyInfo starts a fresh entry. The user id is pushed before the mode,
        // which is the reverse of the parameter order.
        ClearDestPlayerQulifyInfo(userId);
        var data = new CDataArray();
        data.Push((int)CustomClient.CLIENT_CUSTOMMSG_GET_PLAYER_RANKEDMATCH_DATA);
        data.Push(userId);
        data.Push(mode);
        data.Flush();
    }

    public void RequestPlayerQualifyingData(long userId)
    {
        // Requests modes 0 and 1. Each call clears the user's cached grade first.
        RequestPlayerQualifyingData(0, userId);
        RequestPlayerQualifyingData(1, userId);
    }

    public void RequestQualifyingRankList(int nMode, int nlndex)
    {
        var data = new CDataArray();
        data.Push((int)CustomClient.CLIENT_CUSTOMMSG_GET_MATCH_RANKLIST);
        data.Push(nMode);
        data.Push(nlndex);
        data.Flush();
    }

    public void RequestQualifyingCfg()
    {
        var data = new CDataArray();
        data.Push((int)CustomClient.CLIENT_CUSTOMMSG_GET_RANKEDMATCH_CONFIG);
        data.Flush();
    }

    public SelfQualifyPkResultInfo PkResult
    {
        get { return pkResult; }
    }

    public void ClearPkResult()
    {
        // Replaces the object instead of resetting its fields, so a reference taken earlier
        // through PkResult keeps the old data.
        pkResult = new SelfQualifyPkResultInfo();
    }

    private void LaterShowLaddrComplete(bool firstCall, float fTimeDelta, int userData)
    {
        // Adapts IsShowLaddrComplete to the event manager's callback signature; the callback's
        // arguments are ignored.
        IsShowLaddrComplete();
    }

    public void DelayShowLaddrComplete()
    {
        // The call is deferred only while the qualifying page is active and the network is not in
        // the lobby state. In every other case it runs at once.
        if (ZaldaDor.Logic.CWndController.GetInstance().ActivePage == ZaldaDor.Logic.enumPersonPage.PersonPage_Qualifying)
        {
            if (enumNetState.enumNetStateLogonLobby != CRoot.GetInstance().GetNetControl().GetNetState())
            {
                // Scheduled once with a delay of 14 through the event manager.
                IHelp.GetEventManager().PushOnce(14f, LaterShowLaddrComplete);
                return;
            }
        }

        IsShowLaddrComplete();
    }

    public bool IsShowLaddrComplete()
    {
        // Returns false outside a qualifying game. Otherwise it always returns true, whichever
        // camera branch runs.
        if (!IsQualifyingGame)
            return false;
        if (null != IHelp.GetUICamera())
        {
            // With a UI camera, it shows the Determine page and asks CGameMain on LogicRoot to
            // restore the camera and stop the qualifying game. Without one, it resets the game
            // camera directly.
            ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Determine);
            var rootGo = GameObject.Find("LogicRoot");
            if (rootGo != null)
            {
                var cGameMain = rootGo.GetComponent<CGameMain>();
                cGameMain.ResumeCameraStartState();
                cGameMain.SpecialStopQualifyingGame();
            }
        }
        else
        {
            CRoot.GetInstance().GetCamera().SetWatchTarget(null);
            CRoot.GetInstance().GetCamera().ResumeStartState();
        }
        return true;
    }

    #region 段位

    public void RefreshPlayerQualifyInfo(long userId, int modeId, int level, int totalCount)
    {
        //服务器的等级state
        var infoLevel = QualifyingCfgManager.GetInstance().GetSeverQualifyLevelInfo(level);
        // Unknown server levels fall back to grade 25.
        var starLevel = infoLevel != null ? infoLevel.Grade : 25;
        //allPlayerQualifyInfo: 这里面存放的是，玩家加入游戏的时候，服务器返回的数据。 里面包含已获得段位。
        //infolevel，存入qualifyinfo  会被更新
        var info = GetDestPlayerQulifyInfo(userId);
        if (info == null)
        {
            info = new QualifyInfo();
            info.UserID = userId;
            info.ModeName = modeId;
            info.Grade = starLevel;
            // When the total count is 0, a new entry is built but not stored, so the user keeps no
            // cached grade. This check applies only when no entry exists yet.
            if (totalCount == 0)
            {
                return;
            }
            allPlayerQualifyInfo.Add(info);
        }
        else
        {
            // Only a smaller grade replaces the cached one. For example, cached 10 and new 7 gives
            // 7 with the new mode, while new 12 leaves 10 in place.
            if (info.Grade > starLevel)
            {
                //玩家最高的在其身上显示
                info.ModeName = modeId;
                info.Grade = starLevel;
            }
        }
    }

    public Texture2D GetTitleIconRes(long userId)
    {
        var info = GetDestPlayerQulifyInfo(userId);
        if (info == null)
            return null;
        // Uses the small icon variant. For example, ModeName 1 and Grade 7 give
        // "Texture/qualifying/icon1_7s".
        var path = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(info.ModeName,
                                                                             info.Grade,
                                                                             false);
        return path;
    }

    public string GetTitleIconPath(long userId)
    {
        var info = GetDestPlayerQulifyInfo(userId);
        if (info == null)
            return null;
        var path = QualifyingCfgManager.GetInstance().GetQualifyingGradeIconPath(info.ModeName,
                                                                                 info.Grade,
                                                                                 false);
        return path;
    }

    public QualifyInfo GetDestPlayerQulifyInfo(long userId)
    {
        // Returns the first entry with this user id, or null when there is none.
        return allPlayerQualifyInfo.Find(curInfo => curInfo.UserID == userId);
    }

    public void ClearDestPlayerQulifyInfo(long userId)
    {
        // Does nothing when the user has no cached entry.
        var info = GetDestPlayerQulifyInfo(userId);
        if (info != null)
        {
            allPlayerQualifyInfo.Remove(info);
        }
    }

    #endregion
}
