/*
 * Runs a qualifying-match panel through three stages: matching, a success animation, and loading
 * before the battle. Update ticks a shared timer. After 10 seconds the timer sends the match
 * request once, and later it can show a one-time "too long" prompt; every frame it refreshes the
 * mm:ss labels. When the manager's role-info event reports an opponent, loading is armed. Once the
 * timer passes 2 seconds, Update polls the scene's net properties to load music, the scene model,
 * roles and team effects. Progress is summed into a 0–100 step that is flushed whenever it
 * changes. OnPageInit must run before Update or OnDisable, because both use the panels it looks
 * up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Movie;
using ZaldaDor.DanceMode;
using ZaldaDor.Net;

public class uiQualifyingMatching : MonoBehaviour
{
    private UILabel qfModeTitle1;
    private UILabel qfModeTitle2;
    private UILabel qfMachingPrompt;
    private UILabel qfLoadingResourcePrompt;
    private Transform matchingPanel;
    private Transform matchSuccessPanel;
    private Transform successAninPanel;
    private Transform successAnin;
    private uiQuailfyMatchSucessInfoCell selfinfoItem;
    private uiQuailfyMatchSucessInfoCell selfinfoItem1;
    private uiQuailfyMatchSucessInfoCell otherIndoItem;
    private Transform sim_matchInfoItem;
    private UILabel cancelMatchBtMsg;
    private UILabel giveupBtMsg;
    private UISprite leftProgressBar;
    private UILabel leftCaption;
    private UISprite rightProgressBar;
    private UILabel rightCaption;
    /// <summary>
    /// Set by SetRoleInfo. While it is non-null, Update hides it every frame.
    /// </summary>
    private ISceneBaseObj mainRole;

    private bool isPageInit = false;
    /// <summary>
    /// Elapsed seconds on the matching panel before the "too long" prompt appears. It is read from
    /// the qualifying config in OnPageInit.
    /// </summary>
    private float matchRemindeTime;
    private bool hasReminded = false; //是否已经弹过提示对话框了
    /// <summary>
    /// Cleared only by the cancel and quit buttons, so the timed match request goes out once per
    /// match attempt.
    /// </summary>
    private bool hasSend = false; //是否已经发送了开始匹配消息
    /// <summary>
    /// Seconds since the last StartMatchSimulate or MatchSuccess. It drives the 10-second request,
    /// the reminder, the 2-second loading delay and both time labels.
    /// </summary>
    private float time = 0.0f;

    private int modeIndex; //当前模式索引

    //战斗场景切换
    private bool isNeedLoadingRes = false;
    /// <summary>
    /// While false, Update calls AvoidQuitWithNoScene every frame. That lets a room host keep
    /// trying until a scene is requested.
    /// </summary>
    private bool isSetSceneIdYet = false;
    /// <summary>
    /// Set when step 100 is sent. After that the left bar is pinned at 100 and the success prompt
    /// text is used.
    /// </summary>
    private bool isLoadingSuccess = false;
    /// <summary>
    /// 0 means no music yet. OnEnable sets the scene ID to -1, so any scene ID of 0 or more counts
    /// as new.
    /// </summary>
    private int m_curPVPMusicID = 0;
    private int m_curPVPSceneID = 0;

    /// <summary>
    /// Last progress step flushed. Comparing against it keeps an unchanged step from being flushed
    /// again.
    /// </summary>
    private int m_loadingStep = 0;
    /// <summary>
    /// Map share of the progress, either 0 or 10.
    /// </summary>
    private int m_loadingScene = 0;
    /// <summary>
    /// Role share of the progress, 0 to 20, computed in OnUpdateRoles.
    /// </summary>
    private int m_loadingRoleStep = 0;
    /// <summary>
    /// Last PlayMode value handled by OnUpdateDanceMode. A change from it triggers the team-effect
    /// rebuild or teardown.
    /// </summary>
    private int m_danceMode = 0;
    /// <summary>
    /// Keyed by user ID. The value is the team whose effect is currently shown on that role, so a
    /// team change knows which effect to stop.
    /// </summary>
    private Dictionary<long,int> m_roleWatch;//保存当前role的一些信息

    /// <summary>
    /// Role objects at scene indexes 0 and 1, filled by SetRoleInfo. They feed the left and right
    /// loading bars.
    /// </summary>
    ISceneBaseObj selfRole;
    ISceneBaseObj otherRole; 

    /// <summary>
    /// Runs its lookups only once, guarded by isPageInit. It hides all three panels, clears the
    /// titles and prompts, and sets the button captions.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }
        isPageInit = true;

        //一级UI文本
        qfModeTitle1 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsimulate/Title/text");
        qfModeTitle2 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsuccess/Title/text");

        //模式描述文本
        qfMachingPrompt = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsimulate/prompt");

        qfLoadingResourcePrompt = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsuccess/prompt");

        //匹配中
        matchingPanel = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/matchsimulate");
        matchSuccessPanel = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/matchsuccess");
        successAninPanel = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/succeed");
        successAnin = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/succeed/successful");

        //模拟匹配头像动画
        sim_matchInfoItem = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/matchsimulate/right/RightMatchInfoItem");

        //自己头像信息 匹配中
        selfinfoItem = CMiscHelp.GetChildComponent<uiQuailfyMatchSucessInfoCell>(matchingPanel, "left/LeftMatchInfoItem");
        //自己头像信息 匹配成功
        selfinfoItem1 = CMiscHelp.GetChildComponent<uiQuailfyMatchSucessInfoCell>(matchSuccessPanel, "left/LeftMatchInfoItem");
        //对手头像信息 匹配成功
        otherIndoItem = CMiscHelp.GetChildComponent<uiQuailfyMatchSucessInfoCell>(matchSuccessPanel, "right/RightMatchInfoItem");

        rightProgressBar = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/matchsuccess/barRight/bgleft 1");
        rightCaption = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsuccess/barRight/caption");
        leftProgressBar = CMiscHelp.GetChildComponent<UISprite>(transform, "uiRootMin/matchsuccess/barLeft/bgleft 1");
        leftCaption = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsuccess/barLeft/caption");

        cancelMatchBtMsg = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsimulate/btn_leave/appendMsg");
        giveupBtMsg = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/matchsuccess/btn_leave/appendMsg");
        CMiscHelp.SetActive(matchingPanel.gameObject, false);
        CMiscHelp.SetActive(matchSuccessPanel.gameObject, false);
        CMiscHelp.SetActive(successAninPanel.gameObject, false);

        qfModeTitle1.text = string.Empty;
        qfModeTitle2.text = string.Empty;
        qfMachingPrompt.text = string.Empty;
        qfLoadingResourcePrompt.text = string.Empty;
        cancelMatchBtMsg.text = CTextHelp.GetInstance().GetText("qualifying_cancelmatching");
        giveupBtMsg.text = CTextHelp.GetInstance().GetText("qualifying_giveup");
        matchRemindeTime = QualifyingCfgManager.GetInstance().QfMatchTimeRemind;
    }

    /// <summary>
    /// Copies RemindMatchTimeOnce from the manager, so the "too long" prompt stays suppressed
    /// across later openings once it has been shown. Loading state is also reset here.
    /// </summary>
    private void OnEnable()
    {
        //添加自己的 事件监听
        CQualifyingManager.GetInstance().RefrQfMatchFailed += MatchFailed;
        CQualifyingManager.GetInstance().RefrQfMatchRoleInfo += SetRoleInfo;
        hasReminded = CQualifyingManager.GetInstance().RemindMatchTimeOnce;

        m_curPVPMusicID = 0;
        // -1 rather than 0, so scene 0 still differs and triggers a prepare in OnUpdateScene.
        m_curPVPSceneID = -1;
        m_loadingStep = 0;
        m_loadingRoleStep = 0;
        m_loadingScene = 0;
        m_roleWatch = new Dictionary<long, int>();
    }
    /// <summary>
    /// Unsubscribes, stops the simulation event and leaves the match queue if still in it. It also
    /// restores the panels to the matching layout for the next opening.
    /// </summary>
    private void OnDisable()
    {
        //关闭计时模拟
        //移除监听
        CQualifyingManager.GetInstance().RefrQfMatchFailed -= MatchFailed;
        CQualifyingManager.GetInstance().RefrQfMatchRoleInfo -= SetRoleInfo;
        CloseSimulatar();

        CMiscHelp.SetActive(matchingPanel, true);
        CMiscHelp.SetActive(matchSuccessPanel, false);
        CMiscHelp.SetActive(successAninPanel, false);
        CMiscHelp.SetActive(successAnin, false);

        if (CQualifyingManager.GetInstance().IsInMatchQueue)
        {
            CQualifyingManager.GetInstance().RequestStopMatch();
        }

        isNeedLoadingRes = false;
        // Setting this to true stops Update from retrying AvoidQuitWithNoScene. A qualifying game
        // still gets one final scene check just below.
        isSetSceneIdYet = true;

        if (CQualifyingManager.GetInstance().IsQualifyingGame)
        {
            AvoidQuitWithNoScene();
        }
    }

    /// <summary>
    /// Handler for the manager's match-failed event. It acts only when the panel sits under a
    /// ScenePersonalQualifyingWnd: it stops the simulation, cancels the match and shows a failure
    /// hint.
    /// </summary>
    private void MatchFailed()
    {
        //关闭计时模拟
        ScenePersonalQualifyingWnd wnd = CMiscHelp.GetParentComponent<ScenePersonalQualifyingWnd>(transform);
        if (null != wnd)
        {
            CloseSimulatar();
            wnd.CancelMatch();
            CMsgManager.GetInstance().PushHintUseTextHelp("Qualifying_MatchFailed", true);
        }
    }

    /// <summary>
    /// Also used by ShowMathTimeToLong when the player declines to keep waiting.
    /// </summary>
    public void OnCancelBtClick()
    {
        hasSend = false;
        ScenePersonalQualifyingWnd parentWnd = CMiscHelp.GetParentComponent<ScenePersonalQualifyingWnd>(transform);
        if (parentWnd != null)
        {
            //关闭计时模拟
            CloseSimulatar();
            CQualifyingManager.GetInstance().RequestStopMatch();
            parentWnd.CancelMatch();
        }
    }

    /// <summary>
    /// Leaves the match queue if queued. When PkResult.Result is -1 and the network state is not
    /// waiting for lobby login, it flushes a ReturnLobby custom message and makes sure a scene
    /// exists. With any other result it shows the aborted hint instead.
    /// </summary>
    public void OnQuitBtClick()
    {
        hasSend = false;
        ScenePersonalQualifyingWnd parentWnd = CMiscHelp.GetParentComponent<ScenePersonalQualifyingWnd>(transform);
        if (parentWnd != null)
        {
            if (CQualifyingManager.GetInstance().IsInMatchQueue)
            {
                CQualifyingManager.GetInstance().RequestStopMatch();
            }
            if (CQualifyingManager.GetInstance().PkResult.Result == -1)
            {
                if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
                {
                    CDataArray userData = new CDataArray();
                    userData.Push((int)CustomClient.CustomClient_ReturnLobby);
                    userData.Flush();
                    AvoidQuitWithNoScene();
                    return;
                }
            }
            else
            {
                CMiscHelp.ShowMessageHint(CTextHelp.GetInstance().GetText("Qualifying_Aborted"), true);
            }
        }
    }

    //开始匹配
    public void StartMatchSimulate()
    {
        //显示匹配的UI
        CMiscHelp.SetActive(matchingPanel.gameObject, true);
        //关闭其它的UI
        CMiscHelp.SetActive(matchSuccessPanel.gameObject, false);

        // The clock starts at "00:00". From then on OnUpdateTime rewrites this label every frame.
        qfMachingPrompt.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_matching_prompt"), "00:00");
        time = 0.0f;

        //开启头像动画
        uiQuailfyMatchSucessInfoCell matchInfoItem = sim_matchInfoItem.GetComponent<uiQuailfyMatchSucessInfoCell>();
        if (matchInfoItem != null)
        {
            matchInfoItem.StartSimulation();
        }
    }

    /// <summary>
    /// Event-manager callback with the (firstCall, delta, userData) signature. CloseSimulatar
    /// passes this method to StopEvent.
    /// </summary>
    private void MatchSimulate(bool firstCall, float fTimeDelta, int userData)
    {
        uiQuailfyMatchSucessInfoCell matchInfoItem = sim_matchInfoItem.GetComponent<uiQuailfyMatchSucessInfoCell>();
        if (matchInfoItem != null)
        {
            matchInfoItem.StopSimulating();
        }
    }

    public void SetMatchSuccessAnim()
    {
        CMiscHelp.SetActive(matchingPanel.gameObject, false);

        CMiscHelp.SetActive(successAninPanel.gameObject, true);
        CMiscHelp.SetActive(successAnin.gameObject, true);
    }

    //匹配成功
    public void MatchSuccess()
    {
        //匹配成功音效
        AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/LadderMode/match_success");
        CRoot.GetInstance().GetSoundManager().PlayOnce(clip);

        //加载资源
        CMiscHelp.SetActive(matchSuccessPanel.gameObject, true);

        Animation anim = successAnin.GetComponent<Animation>();
        if (anim != null)
        {
            // Hides the success picture half a second after the clip ends. For example, a 1.5 s
            // clip hides at 2.0 s.
            IHelp.GetEventManager().PushOnce(anim.clip.length + 0.5f, HideSuccessPic);
        }

        qfLoadingResourcePrompt.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_loading_prompt"), "00:00");

        time = 0.0f;
        
        // Closes the open message box, for example the "too long" prompt that OnUpdateTime may
        // have pushed.
        CMsgBoxControl.GetInstance().CloseMsgBox();
    }

     

    /// <summary>
    /// Handler for RefrQfMatchRoleInfo. Role 0 is treated as self and role 1 as the opponent. The
    /// opponent's name, head photo, sex and head box are copied into the manager's "two" slot 0
    /// entry, which is then shown in the opponent cell.
    /// </summary>
    private void SetRoleInfo()
    {
        mainRole = IHelp.GetMainRole();

        selfRole = IHelp.GetSceneManager().GetRoleObj(0);
        otherRole = IHelp.GetSceneManager().GetRoleObj(1);

        QualifyInfo userinfo = CQualifyingManager.GetInstance().MatchedQuailfyPlayerInfo("two", 0);
        // init
        if(null!=otherRole)
        {
            // Arms loading. Update starts the loading steps once the timer passes 2 s, and retries
            // the scene request until it is sent.
            isNeedLoadingRes = true;
            isSetSceneIdYet = false;
            isLoadingSuccess = false;
        }
        if (null != otherRole)
        {
            userinfo.PlayerName = otherRole.GetNetProperty().GetWideStr("Name", string.Empty);
            userinfo.HeadPhotoID = otherRole.GetNetProperty().GetLong("HeadPhoto", 0L);
            userinfo.Sex = otherRole.GetNetProperty().GetInt("Sex", 0);
            userinfo.HeadBoxID = otherRole.GetNetProperty().GetInt("IdvHeadBox", 0);
        }

        if (userinfo != null && otherRole != null && otherIndoItem != null)
        {
            otherIndoItem.SetInfo(userinfo);
        }
    }

    //隐藏成功图
    void HideSuccessPic(bool firstCall, float fTimeDelta, int userData)
    {
        CMiscHelp.SetActive(successAnin.gameObject, false);
    }

    //删除事件
    public void CloseSimulatar()
    {
        IHelp.GetEventManager().StopEvent(MatchSimulate);
    }

    /// <summary>
    /// Stores the mode for the 10-second match request. The same key builds both titles, so index 1
    /// reads "qualifying_mode_name_1".
    /// </summary>
    public void MatchInit(int modeIndex) {

        this.modeIndex = modeIndex;

        //第一页
        qfModeTitle1.text = CTextHelp.GetInstance().GetText("qualifying_mode_name_" + modeIndex);
        qfModeTitle2.text = CTextHelp.GetInstance().GetText("qualifying_mode_name_" + modeIndex);

        //第二页
        if (modeIndex == 0)
        {
            // Mode 0 shows entry 0 of the "one" queue, and every other mode shows entry 1. The
            // same info goes into both self cells.
            QualifyInfo selfinfo = CQualifyingManager.GetInstance().MatchedQueue["one"][0];

            if (selfinfo != null && selfinfoItem != null)
            {
                selfinfoItem.SetInfo(selfinfo);
            }

            if (selfinfo != null && selfinfoItem1 != null)
            {
                selfinfoItem1.SetInfo(selfinfo);
            }
        }
        else
        {
            QualifyInfo selfinfo = CQualifyingManager.GetInstance().MatchedQueue["one"][1];

            if (selfinfo != null && selfinfoItem != null)
            {
                selfinfoItem.SetInfo(selfinfo);
            }

            if (selfinfo != null && selfinfoItem1 != null)
            {
                selfinfoItem1.SetInfo(selfinfo);
            }
        }
    }


    /// <summary>
    /// Callback for the "too long" message box. Declining cancels the match; accepting keeps
    /// waiting.
    /// </summary>
    private void ShowMathTimeToLong(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed) //取消 
        {
            OnCancelBtClick();
        }
    }

    /// <summary>
    /// Order per frame: hide the main role, advance the timer, retry the scene request, run the
    /// loading steps once armed and past 2 s, then refresh the progress bars while the success
    /// panel is visible.
    /// </summary>
    private void Update()
    {
        if (mainRole != null)
        {
            if (mainRole.IsVisible())
            {
                mainRole.SetVisible(false);
            }
        }

        OnUpdateTime();
        if (false == isSetSceneIdYet)
        {
            AvoidQuitWithNoScene();
        }
        if (isNeedLoadingRes && time > 2)
        {
            OnUpdateMusic();
            OnUpdateMusicStep();
            OnUpdateScene();
            OnUpdateDanceMode();
            OnUpdateRoles();
        }
        //匹配成功 加载资源
        if (matchSuccessPanel.gameObject.activeSelf == true)
        {
            if (null != selfRole)
            {
                // Until loading succeeds, the left bar follows self's LoadState. A negative value
                // leaves the bar as it was.
                int percent = 0;
                if (!isLoadingSuccess)
                {
                    percent = selfRole.GetNetProperty().GetInt("LoadState", 0);
                }
                else
                {
                    percent = 100;
                }
                
                if (percent >= 0)
                {
                    leftProgressBar.fillAmount = percent / 100.0f;
                    leftCaption.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_loading"), percent);
                }
            }

            if (null != otherRole)
            {
                int percent = 0;
                string name = otherRole.GetName();
                // Takes the name's text from index 4 onward as an integer and divides it by
                // 100000. For example, 912345 / 100000 = 9. If that text is not an integer,
                // int.Parse throws.
                int division = int.Parse(name.Substring(4))/100000;
                if (9 == division)//本地双PK
                {
                    percent = selfRole.GetNetProperty().GetInt("LoadState", 0);
                }
                else//网络pk
                {
                    percent = otherRole.GetNetProperty().GetInt("LoadState", 0);
                }

                // Values 0 to 97 are shown as they are, and 98 or more shows as a full bar at 100.
                // Negative values leave the right bar unchanged.
                if (percent >= 0 && percent <= 97)
                {
                    rightProgressBar.fillAmount = percent / 100.0f;
                    rightCaption.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_loading"), percent);
                }
                else if (percent >= 98)
                {
                    rightProgressBar.fillAmount = 1.0f;
                    rightCaption.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_loading"), 100);
                }
            }
        }
    }

    /// <summary>
    /// Returns early unless both prompt labels exist. Otherwise it advances the timer, fires the
    /// one-time request and reminder, and writes the elapsed time into both prompts.
    /// </summary>
    private void OnUpdateTime()
    {
        if (qfMachingPrompt == null)
        {
            return;
        }

        if (qfLoadingResourcePrompt == null)
        {
            return;
        }

        #region 临时处理方法
        if (isLoadingSuccess)
        {
            qfLoadingResourcePrompt.text = CTextHelp.GetInstance().GetText("qualifying_loading_success");
        }
        #endregion


        time = time + Time.deltaTime;

        //在开始匹配的10秒
        if (!hasSend && time >= 10)
        {
            hasSend = true;
            CQualifyingManager.GetInstance().RequestMatch(modeIndex, 0, 1);
        }

        // Only fires while the matching panel is visible. It also sets the manager's flag so later
        // openings skip the prompt.
        if (!hasReminded && matchingPanel.gameObject.activeSelf && time > matchRemindeTime)
        {
            hasReminded = true;
            CQualifyingManager.GetInstance().RemindMatchTimeOnce = true;

            //弹出对话框
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_AcceptCancel, CTextHelp.GetInstance().GetText("Qualifying_TooLong"), ShowMathTimeToLong, new CDataArray());
        }

        string sTime = string.Empty;
        // Minutes wrap at 60. For example, 75.4 s shows "01:15", and 3700 s shows "01:40".
        int minute = ( (int)time  / 60 )% 60;
        int second = (int)time % 60;

        sTime = minute.ToString("00") + ":" + second.ToString("00");
       
        //匹配提示的时间
        qfMachingPrompt.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_matching_prompt"), sTime);

        //等待加载提示的时间
        qfLoadingResourcePrompt.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_loading_prompt"), sTime);
    }

    /// <summary>
    /// The scene ID is StageModel minus 1, so a missing value gives -2. Only a room host acts: when
    /// the ID is negative or 2001 and no request has been made, it sends a random dance scene once.
    /// </summary>
    private void AvoidQuitWithNoScene()
    {
        int sceneID = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("StageModel", -1) - 1;
        int isRoomHost = IHelp.GetMainRole().GetNetProperty().GetInt("IsRoomHost");
        if (isRoomHost != 0)
        {
            if (sceneID < 0 || sceneID == 2001)
            {
                if (false == isSetSceneIdYet)
                {                    
                    WaitingRoomHelper.SendRandomDanceScene();
                    isSetSceneIdYet = true;
                }
            }
        }
    }


    /// <summary>
    /// Copies KeyMode and PlayMode into CDanceModeManager on every call. The map share resets when
    /// the scene ID is exactly -1, which is StageModel 0.
    /// </summary>
    private void OnUpdateScene()
    {
        int sceneID = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("StageModel", -1) - 1;
        CDanceModeManager.KeyMode = (ENUM_KEY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("KeyMode", 0);
        CDanceModeManager.PlayMode = (ENUM_PLAY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("PlayMode");

        if (sceneID == -1)
        {
            m_loadingScene = 0;
        }
        AvoidQuitWithNoScene();
        // A new scene ID resets the map share and prepares its model. The ID is passed as userData
        // so OnPrepareSceneResult can discard stale results.
        if (0 <= sceneID && sceneID != m_curPVPSceneID)
        {
            m_curPVPSceneID = sceneID;
            m_loadingStep = 0;
            m_loadingScene = 0;
            IResourceManager.GetInstance().PrepareResource(CSceneModelObj.GetSceneModelPath(sceneID), OnPrepareSceneResult, sceneID);
        }
    }

    /// <summary>
    /// Walks roles by index until GetRoleObj returns null. Each enabled role is hidden and counted;
    /// roles that are not ready start loading their model.
    /// </summary>
    private void OnUpdateRoles()
    {
        int roleCount = 0;
        int ready = 0;
        int index = 0;
        ISceneBaseObj role = null;
        while( null != (role = CRoot.GetInstance().GetSceneService().GetRoleObj(index++)))
        {
            ISceneRole realrole = role as ISceneRole;
            if (null != realrole && realrole.IsEnable())
            {
                if (realrole.IsVisible()) realrole.SetVisible(false);
                ++roleCount;
                if ( realrole.IsReady() )
                {
                    ++ready;
                }
                else
                {
                    realrole.LoadRoleModel();
                }
            }
        }

        // With no enabled roles, both counts are 0 and the full 20 is taken, which avoids dividing
        // by zero. Otherwise 1 ready of 3 gives 20 × 1/3 ≈ 6.67, rounded to 7.
        if (roleCount == ready)
        {
            m_loadingRoleStep = 20;
        }
        else
        {
            m_loadingRoleStep = Mathf.RoundToInt( 20.0f * ready / roleCount );
        }
        m_loadingRoleStep = Mathf.Clamp(m_loadingRoleStep, 0, 20);
    }

    /// <summary>
    /// On a new positive MusicId, requests the sound and its SoundInfo config, passing the ID to
    /// both callbacks. The step is reset to 0 so the next computed step is flushed.
    /// </summary>
    private void OnUpdateMusic()
    {
        int musicID = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicId", 0);
        if (0 < musicID && musicID != m_curPVPMusicID)
        {
            m_curPVPMusicID = musicID;
            IResourceManager.GetInstance().CreateResource(string.Format("Sound/{0:D}", m_curPVPMusicID), 
                true, 
                OnMusicResourceResult, m_curPVPMusicID );
            string soundCfgPath = string.Format("SoundInfo/{0:D}", m_curPVPMusicID);
            m_loadingStep = 0;
            IResourceManager.GetInstance().CreateResource(soundCfgPath, true, OnMusicCfgDone, m_curPVPMusicID);            
        }
    }

    /// <summary>
    /// Plays the loaded sound only while a qualifying game is active. The clip is fetched again by
    /// the ID passed as userData.
    /// </summary>
    private void OnMusicResourceResult(string resName, UnityEngine.Object obj, int userData)
    {
        if (CQualifyingManager.GetInstance().IsQualifyingGame)
        {
            AudioClip clip = IResourceManager.GetInstance().CreateResource( string.Format("Sound/{0:D}", userData), true) as AudioClip;
            IHelp.GetSoundManager().PlayAsRoot(clip, true);
        }
    }

    /// <summary>
    /// Runs only with the package system. It sums music (10), download (0–60), roles (0–20) and map
    /// (0 or 10). For example, music in memory plus 30 of 60 files done, all roles ready and the
    /// map prepared gives 10 + 30 + 20 + 10 = 70.
    /// </summary>
    private void OnUpdateMusicStep()
    {
        if (false == CResourceAdapter.GetInstance().IfUsePkgSystem())
        {
            return;
        }
        int step = 0;
        
        // load music -> 10
        if (0 < m_curPVPMusicID && enumResState.enumResState_InMemory == IResourceManager.GetInstance().GetResState(string.Format("Sound/{0:D}", m_curPVPMusicID)))
        {
            step = 10;
        }
        // download rdds -> 60~10
        CPkgResService pkgService = IResourceManager.GetInstance().GetRDDMService();
        int done = pkgService.GetCurTask().GetDoneCount();
        int total = pkgService.GetCurTask().GetTotalCount();
        // With no download task (total 0) there is nothing to wait for: the share is full.
        if ( 0 != total )
        {
            if (total <= done)
            {
                step += 60;
            }
            else
            {
                int subStep = Mathf.FloorToInt((float)done / total * 60);
                // An unfinished download never reports 0 or the full 60 share.
                subStep = Mathf.Clamp( subStep, 1, 59 );
                step += subStep;
            }
        }
        else
        {
            step += 60;
        }
        // create role -> 20
        step += m_loadingRoleStep;
        // create map -> 10
        step += m_loadingScene;

        // A step is flushed only when it differs from the last one sent.
        if ( step != m_loadingStep )
        {
            m_loadingStep = step;
            SendLoadingStep(step);
        }
    }
    /// <summary>
    /// Steps below 1 are not flushed. Step 100 marks loading as done and fills the left bar. The
    /// step is flushed after the PROGRESS_OF_LOADING code in a CDataArray.
    /// </summary>
    private void SendLoadingStep(int step)
    {
        if (1 <= step)
        {
            if (100 == step)
            {
                isLoadingSuccess = true;
                leftProgressBar.fillAmount = 1.0f;
                leftCaption.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_loading"), 100);
            }
            CDataArray userData = new CDataArray();
            userData.Push((int)CustomClient.CustomClient_PROGRESS_OF_LOADING);
            userData.Push(step);
            userData.Flush();
        }
    }

    /// <summary>
    /// When PlayMode changes to 2, the watch list is rebuilt from every role. Leaving 2 stops
    /// effects "216" and "217" on the watched roles and clears the list. While PlayMode stays 2,
    /// roles are re-checked every call.
    /// </summary>
    private void OnUpdateDanceMode()
    {
        int danceMode = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("PlayMode", 0);
        if (m_danceMode != danceMode)
        {
            m_danceMode = danceMode;
            if (2 == m_danceMode)// team mode
            {
                m_roleWatch.Clear();
                int arrayCount = 0;
                ISceneRole role = null;
                while (null != (role = (ISceneRole)IHelp.GetSceneManager().GetRoleObj(arrayCount++)))
                {
                    CheckRoleTeam(role);
                }
            }
            else
            {
                foreach (KeyValuePair<long, int> item in m_roleWatch)
                {
                    ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(item.Key);
                    if (null != role)
                    {
                        role.StopEffect("216");
                        role.StopEffect("217");
                    }
                }
                m_roleWatch.Clear();
            }
        }
        else if (2 == m_danceMode)
        {
            int arrayCount = 0;
            ISceneRole role = null;
            while (null != (role = (ISceneRole)IHelp.GetSceneManager().GetRoleObj(arrayCount++)))
            {
                CheckRoleTeam(role);
            }

            // Removes at most one departed role per call. The break is needed because changing a
            // Dictionary during foreach invalidates its enumerator.
            foreach (KeyValuePair<long, int> item in m_roleWatch)
            {
                role = IHelp.GetSceneManager().FindRoleByUserID(item.Key);
                if (null == role)
                {
                    m_roleWatch.Remove(item.Key);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Skips null or invalid roles. Team 1 gets effect "216", team 2 gets "217", and other teams
    /// get none. For example, a move from team 1 to team 2 stops "216", plays "217" and stores 2.
    /// </summary>
    private void CheckRoleTeam(ISceneRole role)
    {
        if (null == role || false == role.IsValid())
        {
            return;
        }
        int teamId = role.GetNetProperty().GetInt("TeamId");
        int oldTeamId = 0;
        if (m_roleWatch.TryGetValue(role.GetUserId(), out oldTeamId))
        {
            if (teamId != oldTeamId)
            {
                if (1 == oldTeamId)
                {
                    role.StopEffect("216");
                }
                else if (2 == oldTeamId)
                {
                    role.StopEffect("217");
                }

                if (1 == teamId)
                {
                    role.PlayEffect("216");
                }
                else if (2 == teamId)
                {
                    role.PlayEffect("217");
                }
                m_roleWatch[role.GetUserId()] = teamId;
            }
        }
        else
        {
            if (1 == teamId)
            {
                role.PlayEffect("216");
            }
            else if (2 == teamId)
            {
                role.PlayEffect("217");
            }
            m_roleWatch.Add(role.GetUserId(), teamId);
        }
        
    }

    /// <summary>
    /// Unity's overloaded == makes a destroyed component compare equal to null, so late callbacks
    /// are ignored here. Results for a scene that is no longer current are ignored too. The map
    /// share is set to 10 whatever the result flag says.
    /// </summary>
    public void OnPrepareSceneResult(string resName, bool result, int userData)// ok or cancel
    {
        if (null == this || m_curPVPSceneID != userData)
        {
            return;
        }
        m_loadingScene = 10;
        CDanceModeManager.KeyMode = (ENUM_KEY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("KeyMode", 0);
        CDanceModeManager.PlayMode = (ENUM_PLAY_MODE)IHelp.GetSceneManager().GetSceneNetProperty().GetInt("PlayMode");
        // Without the package system there is no step tracking, so a prepared scene reports 100
        // once the music config is also ready.
        if (false == CResourceAdapter.GetInstance().IfUsePkgSystem() && 0 < m_curPVPMusicID
            && enumResState.enumResState_InMemory == IResourceManager.GetInstance().GetResState(string.Format("SoundInfo/{0:D}", m_curPVPMusicID)))
        {
            SendLoadingStep(100);
        }
    }
    

    /// <summary>
    /// With the package system, this starts the config's download task and recomputes the step.
    /// Without it, this method and OnPrepareSceneResult each check the other's state, so whichever
    /// finishes second sends 100.
    /// </summary>
    private void OnMusicCfgDone(string resName, UnityEngine.Object obj, int userData)
    {
        if (CResourceAdapter.GetInstance().IfUsePkgSystem())
        {
            string soundCfgPath = string.Format("SoundInfo/{0:D}", userData);
            CAnimSystem.InvokDownLoadTask(soundCfgPath);
            if (null != this)
            {
                OnUpdateMusicStep();
            }
        }
        else
        {
            if (m_loadingScene == 10)
            {
                SendLoadingStep(100);
            }
        }
    }
}
