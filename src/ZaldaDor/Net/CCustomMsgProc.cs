using UnityEngine;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Dance round, song info, PVE, recharge and busy-state replies. Where the code fixes no
    /// layout, players come as a count followed by one record per player, user id first.
    /// </summary>
    public static class CCustomMsgProc
    {
        static CGameMain GetGameMain()
        {
            GameObject logicRoot = GameObject.Find("LogicRoot");
            return null != logicRoot ? logicRoot.GetComponent<CGameMain>() : null;
        }

        // Every player has loaded: the roles are shown, and their animation end queues _StartGame.
        public static void OnAllReady(CDataArray msg)
        {
            CGameMain gameMain = GetGameMain();
            if (null != gameMain)
            {
                gameMain.OnBeforeMusicShowRoles();
            }
        }

        public static void _StartGame(bool firstCall, float fTimeDelta, int userData)
        {
            CGameMain gameMain = GetGameMain();
            if (null != gameMain)
            {
                gameMain.OnStartDanceGame();
            }
        }

        // Section index (as the client counts them), count, then user id, section score and sections won so far of each
        // player: the score goes on the player's total, whose win count the crowns and the section ranking read.
        public static void OnMusicSectionResult(CDataArray msg)
        {
            int pos = 0;
            CDanceMode mode = CDanceModeManager.GetDanceModeIns();
            int section = msg.GetInt(++pos, 0);
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                CRoleBeatKeyData_Total total = new CRoleBeatKeyData_Total();
                total.userId = msg.GetLong(++pos, 0);
                total.score = msg.GetInt(++pos, 0);
                total.winCount = msg.GetInt(++pos, 0);
                mode.OnServer_ServerRoleBeatKeyResult(total.userId, total.score, section);
                mode.SetData_Total(total);
            }
            mode.ServerCallTriggerNextSection();
            CGameMain gameMain = GetGameMain();
            if (null != gameMain && null != gameMain.m_GameStage)
            {
                gameMain.m_GameStage.SendMessage("OnSectionResult", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Count, then user id, score, win count and max combo of each player, then the earnings. The totals replace
        // those that the sections' results summed.
        public static void OnMusicEndResult(CDataArray msg)
        {
            int pos = 0;
            CDanceMode mode = CDanceModeManager.GetDanceModeIns();
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                long userID = msg.GetLong(++pos, 0);
                CRoleBeatKeyData_Total data = mode.GetData_TotalByUserID(userID);
                if (null == data)
                {
                    data = new CRoleBeatKeyData_Total();
                    data.userId = userID;
                    mode.SetData_Total(data);
                }
                data.score = msg.GetInt(++pos, 0);
                data.winCount = msg.GetInt(++pos, 0);
                data.maxCombo = msg.GetInt(++pos, 0);
            }
            // Then the main role's earnings: base and added experience, base and added gold.
            RevenueDetailData revenue = new RevenueDetailData();
            revenue.ExpBase = msg.GetInt(++pos, -1);
            revenue.ExpAdd = msg.GetInt(++pos, -1);
            revenue.GoldBase = msg.GetInt(++pos, -1);
            revenue.GoldAdd = msg.GetInt(++pos, -1);
            IHelp.GetBeatKeyManager().RevenueDetail = revenue;
            mode.SortRoleResult();
            mode.ServerCallMusicEnd();
            CRoot.GetInstance().GetDanceManager().SetDancing(false);
            mode.OnMusicEndRoleAnim();
            // The end poses play for 3 seconds before the score screen.
            IHelp.GetEventManager().PushOnce(3.0f, _ShowResult);
        }

        static void _ShowResult(bool firstCall, float fTimeDelta, int userData)
        {
            CDanceModeManager.GetDanceModeIns().OnBeforeShowResultUI();
            CDanceModeManager.GetDanceModeIns().OnShowResultUI();
        }

        // Section index, count, then user id and perfect, cool, hit and miss counts of each player.
        public static void OnBeatKeyResult(CDataArray msg)
        {
            int pos = 0;
            int section = msg.GetInt(++pos, 0);
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                long userID = msg.GetLong(++pos, 0);
                int perfect = msg.GetInt(++pos, 0);
                int cool = msg.GetInt(++pos, 0);
                int hit = msg.GetInt(++pos, 0);
                int miss = msg.GetInt(++pos, 0);
                CDanceModeManager.GetDanceModeIns().OnServer_SectionJudgeResult(userID, section, perfect, cool, hit, miss);
            }
        }

        // The room starts the song: the stage level is loaded anew, with the room's roles and properties.
        public static void OnRestartGame(CDataArray msg)
        {
            CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
            IResourceManager.ForceClearAll();
            CRoot.GetInstance().Reset();
            CRoot.GetInstance().SetLoadingSceneName("stage");
            IHelp.DoLoadLevel("loading");
        }

        // User id, combo and last judge result (enumJudgeResult) of another player.
        public static void OnDancePlayResult(CDataArray msg)
        {
            int pos = 0;
            long userID = msg.GetLong(++pos, 0);
            int combo = msg.GetInt(++pos, 0);
            CDanceModeManager.GetDanceModeIns().SetData_Active(userID, combo, (enumJudgeResult)msg.GetInt(++pos, 0));
        }

        // The signed order code for the payment plugin.
        public static void OnRechargeCallSignedCode(CDataArray msg)
        {
            CRechargeManager.GetInstance().OnServerCallProductSign(msg.GetWideStr(1, ""));
        }

        public static void OnCallPveResultList(CDataArray msg)
        {
            CPveManager.GetInstance().SetLevelResultByServer(msg);
        }

        // The score is saved: the result screen may play its star animation.
        public static void OnSavePveScoreSuccess(CDataArray msg)
        {
            CPveManager.GetInstance().IsInitOrPlayeOver = true;
        }

        // Seconds left before the switch to the dance room.
        public static void OnStartCountDownForSwitchToDance(CDataArray msg)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_CountDown);
            IHelp.GetEventManager().StopEvent(OnCountDownCallback);
            IHelp.GetEventManager().PushOnce(0.0f, OnCountDownCallback, msg.GetInt(1, 0));
        }

        // Shows the seconds left (0 closes the page), then ticks once a second.
        public static void OnCountDownCallback(bool firstCall, float fTimeDelta, int userData)
        {
            if (CQualifyingManager.GetInstance().QualifyNeedQuitContDown())
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CountDown);
                return;
            }
            GameObject wnd = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_CountDown);
            if (null != wnd)
            {
                wnd.SendMessage("DisplayCountDown", userData, SendMessageOptions.DontRequireReceiver);
            }
            if (0 < userData)
            {
                IHelp.GetEventManager().PushOnce(1.0f, OnCountDownCallback, userData - 1);
            }
        }

        // Count, then user id and the position point each player is moved to.
        public static void OnBeforeSwitchPosition(CDataArray msg)
        {
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(msg.GetLong(++pos, 0));
                int posPoint = msg.GetInt(++pos, 0);
                if (null != role)
                {
                    role.GetNetProperty().SetInt("PosPoint", posPoint);
                }
            }
        }

        public static void OnFreshHotMusic(CDataArray msg)
        {
            CSongManager.GetInstance().OnFreshHotSong(msg);
        }

        public static void OnFreshSongInfoMyScore(CDataArray msg)
        {
            CSongManager.GetInstance().OnFreshMyScore(msg);
        }

        public static void OnFreshSongInfoRankList(CDataArray msg)
        {
            CSongManager.GetInstance().OnFreshSongDetail(msg);
        }

        // Result (0 refused), state and operation of the main role's busy-state change.
        public static void OnChangeRoleState(CDataArray msg)
        {
            int pos = 0;
            bool result = 0 != msg.GetInt(++pos, 0);
            int state = msg.GetInt(++pos, 0);
            CStateManager.GetInstance().ChangeMainRoleStateResult(result, state, msg.GetInt(++pos, 0));
        }
    }
}
