/*
 * Drives the result screen shown after a personal or guild PVE stage. OnPageInit looks up every
 * widget and audio clip once by its hierarchy path. OnInit fills the labels, titles, award slots
 * and saved star result from the beat-key result and the PVE, guild-challenge and music managers.
 * PlayAnimation then starts a chain of timed callbacks through the event manager, which share
 * m_PassStar to reveal stars one by one before the success or failure title and its sound. Update
 * ticks the root systems each frame and reloads through the loading scene once the network reports
 * lobby logon.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor.DanceMode;
using UnityEngine;

public class PVEScore : MonoBehaviour
{
    /// <summary>
    /// Only one of the two titles stays active after OnInit; the result callbacks pick between them
    /// again with a 1/0 success flag.
    /// </summary>
    private GameObject m_Success;
    private GameObject m_Failed;
    /// <summary>
    /// Stars and effects are indexed 0..2 and match SpriteStar1..3 and Effect1..3; OnInit hides the
    /// stars and OnCallBackShowStarBegin turns each pair on by index.
    /// </summary>
    private GameObject m_Star0;
    private GameObject m_Star1;
    private GameObject m_Star2;
    private GameObject m_StarEffect0;
    private GameObject m_StarEffect1;
    private GameObject m_StarEffect2;

    //界面元素
    private UILabel m_BestScore; //最高分
    private UILabel m_LabelCombo; //最大连击
    private UILabel m_LabelPerfect; //perfect 节拍数
    private UILabel m_LabelCool; //cool 节拍数
    private UILabel m_LabelNice; //nice 节拍数
    private UILabel m_LabelMiss; //miss节拍数
    private UILabel m_LabelPVELevel; //第几章 第几关
    private UILabel m_LabelScore; //得分
    private UILabel m_LabelBOSSKilled; //击杀BOSS
    private UILabel m_LabelMusicName; //歌曲名称
    private UILabel m_LabelMusicInfo; //歌曲BPM 难度
    private UITexture m_TextureMusicIcon; //歌曲图标
    private Transform m_uiRoot;
    private Transform m_uiAgainBtn;
    private Transform m_uiReturnBtn;
    private Transform m_uiXuanyaoBtn;
    private Transform m_uiFanhuiBtn;
    private Transform m_pveScoreLabel;
    private Transform m_guildPveScoreLabel;

    //音乐
    private AudioClip m_AudioSuccess;
    private AudioClip m_AudioFailed;

    private AudioClip m_AudioStep0;
    private AudioClip m_AudioStep1;
    private AudioClip m_AudioStep2;

    /// <summary>
    /// Five fixed slots: OnInit fills slot i from award i and resets the rest, so any award past
    /// the fifth is not shown.
    /// </summary>
    private uiPVEAwardItem[] m_awardArray;

    // adding for energy system
    private UILabel m_energyCost;
    private UILabel m_shareLabel;

    /// <summary>
    /// Set on the first OnPageInit so later calls return at once and do not repeat the lookups.
    /// </summary>
    private bool isPageInit = false;
    /// <summary>
    /// Stars earned in this run, forced to 0 when the stage was not passed; OnInit and
    /// PlayAnimation write it, and the star chain reads it to decide whether another star follows.
    /// </summary>
    private int m_PassStar = 0;

    /// <summary>
    /// Must run before OnInit and PlayAnimation, which use these fields without null checks.
    /// Transform.Find returns null for a path that does not exist, so a renamed node fails here on
    /// .gameObject or GetComponent.
    /// </summary>
    public void OnPageInit()
    {
        if (true == isPageInit)
        {
            return;
        }

        isPageInit = true;

        m_Success = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/SpriteTitleSuccess").gameObject;
        m_Failed = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/SpriteTitleFailed").gameObject;
        m_Star0 = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/SpriteStar1").gameObject;
        m_Star1 = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/SpriteStar2").gameObject;
        m_Star2 = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/SpriteStar3").gameObject;

        m_StarEffect0 = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/Effect1").gameObject;
        m_StarEffect1 = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/Effect2").gameObject;
        m_StarEffect2 = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/Effect3").gameObject;

        m_BestScore = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/historyScore/historyMax").GetComponent<UILabel>();
        m_LabelCombo = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/maxcomboLabel").GetComponent<UILabel>();
        m_LabelPerfect = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/perfectItems/Label").GetComponent<UILabel>();
        m_LabelCool = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/coolItems/Label").GetComponent<UILabel>();
        m_LabelNice = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/hitItems/Label").GetComponent<UILabel>();
        m_LabelMiss = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/missItems/Label").GetComponent<UILabel>();
        m_LabelPVELevel = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/guanqiaPanel/level").GetComponent<UILabel>();
        m_LabelScore = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/scoreLabel").GetComponent<UILabel>();
        m_LabelBOSSKilled = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/killBossLabel").GetComponent<UILabel>();
        m_LabelMusicName = transform.Find("uiRoot/NewPveScore/uiRoot/MusicName/LabelMusicName").GetComponent<UILabel>();
        m_LabelMusicInfo = transform.Find("uiRoot/NewPveScore/uiRoot/MusicName/Label BPM").GetComponent<UILabel>();
        m_TextureMusicIcon = transform.Find("uiRoot/NewPveScore/uiRoot/MusicName/musicIcon").GetComponent<UITexture>();
        m_uiRoot = transform.Find("uiRoot");
        m_uiAgainBtn = transform.Find("uiRoot/NewPveScore/uiRoot/ButtonPlayAgain");
        m_uiReturnBtn = transform.Find("uiRoot/NewPveScore/uiRoot/ButtonReturnPVE");
        m_uiXuanyaoBtn = transform.Find("uiRoot/NewPveScore/uiRoot/ButtonXuanyaoAgain");
        m_uiFanhuiBtn = transform.Find("uiRoot/NewPveScore/uiRoot/ButtonReturnAgain");

        m_pveScoreLabel = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/PVEScoreLabel");
        m_guildPveScoreLabel = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/ScorePanel/GuildPVEScoreLabel");
        //加载音乐
        m_AudioSuccess = IResourceManager.GetInstance().GetAudioClip("Midi/BattleWin");
        m_AudioFailed = IResourceManager.GetInstance().GetAudioClip("Midi/BattleFail");
        m_AudioStep0 = IResourceManager.GetInstance().GetAudioClip("Midi/cool");
        m_AudioStep1 = IResourceManager.GetInstance().GetAudioClip("Midi/inGameResult0");
        m_AudioStep2 = IResourceManager.GetInstance().GetAudioClip("Midi/inGameResult1");

        m_awardArray = new uiPVEAwardItem[5];
        m_awardArray[0] = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/rewardPanel/rewardItems01").GetComponent<uiPVEAwardItem>();
        m_awardArray[1] = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/rewardPanel/rewardItems02").GetComponent<uiPVEAwardItem>();
        m_awardArray[2] = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/rewardPanel/rewardItems03").GetComponent<uiPVEAwardItem>();
        m_awardArray[3] = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/rewardPanel/rewardItems04").GetComponent<uiPVEAwardItem>();
        m_awardArray[4] = transform.Find("uiRoot/NewPveScore/uiRoot/ScorePanel/contentPanel/rewardPanel/rewardItems05").GetComponent<uiPVEAwardItem>();
        m_energyCost = transform.Find("uiRoot/NewPveScore/uiRoot/ButtonPlayAgain/root/cost").GetComponent<UILabel>();
        m_shareLabel = transform.Find("uiRoot/NewPveScore/uiRoot/ButtonXuanyao/root/ShareLabel").GetComponent<UILabel>();

        if (CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            UserGuideManager.StartUserGuide();
        }
    }

    /// <summary>
    /// Personal mode shows play-again and return-to-PVE, guild mode shows the other pair of
    /// buttons.
    /// </summary>
    public void OnInit()
    {
        CMiscHelp.SetActive(m_uiAgainBtn.gameObject, CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL);
        CMiscHelp.SetActive(m_uiReturnBtn.gameObject, CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL);

        CMiscHelp.SetActive(m_uiXuanyaoBtn.gameObject, CPveManager.CurMode == PVE_MODE.PVE_MODE_GUILD);
        CMiscHelp.SetActive(m_uiFanhuiBtn.gameObject, CPveManager.CurMode == PVE_MODE.PVE_MODE_GUILD);

        //获取节拍管理者
        CBeatKeyManager beatKeyMgr = IHelp.GetBeatKeyManager();
        CDanceManager danceMgr = CRoot.GetInstance().GetDanceManager();
        // 获取节拍成绩
        BeatKeyResult beatKeyResult = (CDanceModeManager.GetDanceModeIns().GetMyTotalBeatKeyResult());
        // Max combo falls back to "0" when there is no beat-key manager, while the beat result
        // itself is used without a null check.
        m_LabelCombo.text = (null != beatKeyMgr) ? beatKeyMgr.GetCtrlNode().GetComboMax().ToString() : "0";
        m_LabelPerfect.text = beatKeyResult.m_PerfectCnt.ToString();
        m_LabelCool.text = beatKeyResult.m_CoolCnt.ToString();
        m_LabelNice.text = beatKeyResult.m_NiceCnt.ToString();
        m_LabelMiss.text = beatKeyResult.m_MissCnt.ToString();

        
        // Personal mode shows the beat score. Guild mode shows the guild's total ratification
        // until IsRatificationFull, and after that swaps the score for the boss-killed text.
        if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
        {
            CMiscHelp.SetActive(m_pveScoreLabel, true);
            CMiscHelp.SetActive(m_guildPveScoreLabel, false);

            CMiscHelp.SetActive(m_LabelBOSSKilled, false);
            CMiscHelp.SetActive(m_LabelScore, true);
            
            //设置分数
            m_LabelScore.text = CMiscHelp.ToCacheFormatFull(beatKeyResult.m_Score);
        }
        else
        {
            CMiscHelp.SetActive(m_pveScoreLabel, false);

            if (CNewGuildChallengeManager.GetInstance().IsRatificationFull == false)
            {
                CMiscHelp.SetActive(m_LabelBOSSKilled, false);

                CMiscHelp.SetActive(m_guildPveScoreLabel, true);
                CMiscHelp.SetActive(m_LabelScore, true);

                m_LabelScore.text = CMiscHelp.ToCacheFormatFull(CNewGuildChallengeManager.GetInstance().TotalRatification);
            }
            else
            {
                CMiscHelp.SetActive(m_LabelBOSSKilled, true);

                CMiscHelp.SetActive(m_guildPveScoreLabel, false);
                CMiscHelp.SetActive(m_LabelScore, false);
                m_LabelBOSSKilled.text = CTextHelp.GetInstance().GetText("guild_boss_killed");
            }
        }
        
        //歌名
        CMusicDescription curMusicDescroption = CMusicManager.GetInstance().GetCurMusicDescription();
        m_LabelMusicName.text = curMusicDescroption._MusicName;
        int nBPM = curMusicDescroption._Bpm;
        string strInfo = ("BPM: " + nBPM.ToString() + " ");
        // Level falls back to 1 (NORMAL) without a dance manager. 0 is EASY, 1 is NORMAL and any
        // other value, negatives included, is HARD; for example BPM 128 at level 2 gives "BPM: 128
        // " followed by the HARD text.
        int nLevel = (null != danceMgr) ? danceMgr.GetCurMusicLevel() : 1;
        if (0 == nLevel)
        {
            strInfo += CTextHelp.GetInstance().GetText("pve_soundEasy", "EASY");
        }
        else if (1 == nLevel)
        {
            strInfo += CTextHelp.GetInstance().GetText("pve_soundNormal", "NORMAL");
        }
        else
        {
            strInfo += CTextHelp.GetInstance().GetText("pve_soundHard", "HARD");
        }
        
        // The icon is looked up by music id under SoundInfo/image/ and is hidden when there is no
        // dance manager or no texture comes back.
        Texture2D iconTexture = null;
        if (null != danceMgr)
        {
            iconTexture = IResourceManager.GetInstance().GetTexture("SoundInfo/image/" + danceMgr.GetCurMusicID().ToString());
        }
        if (null != iconTexture)
        {
            m_TextureMusicIcon.gameObject.SetActive(true);
            m_TextureMusicIcon.mainTexture = iconTexture;
        }
        else
        {
            m_TextureMusicIcon.gameObject.SetActive(false);
        }


        //Bpm 难度
        m_LabelMusicInfo.text = (strInfo);

        //关卡
        int nCurChapter = 0;
        int nCurPhase = 0;
        CPveManager.GetInstance().GetCurLevel(ref nCurChapter, ref nCurPhase);
        
        // Personal mode shows chapter-phase, for example chapter 3 phase 5 gives "3-5", with that
        // stage's energy cost from the award manager; guild mode shows the guild level alone and a
        // fixed cost.
        if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
        {
            m_LabelPVELevel.text = (string.Format("{0:D}-{1:D}", nCurChapter, nCurPhase));
            m_energyCost.text = (CPveAwardManager.GetInstance().GetStageEnergy(nCurChapter, nCurPhase)).ToString();
        }
        else
        {
            int guildLevel = 0;
            CPveManager.GetInstance().GetCurGuildLevel(ref guildLevel);
            m_LabelPVELevel.text = (string.Format("{0:D}", guildLevel));
            m_energyCost.text = "100";
        }
        

        //最高分
        int nBestScore = 0;
        m_BestScore.text = CMiscHelp.ToCacheFormatFull(nBestScore);

        CPveStage curPveStage = CPveManager.GetInstance().GetCurStage();

        // In personal mode success comes from the stage's IsPassed and is false with no current
        // stage; guild mode always counts as success.
        bool issuccess;

        if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
        {
            issuccess = (null != curPveStage) ? curPveStage.IsPassed() : false;
        }
        else
        {
            issuccess = true;
        }

        // Stars are cleared to 0 on failure before SetLevelResultPassedStar saves them with the
        // score, so a failed personal run saves zero stars.
        int nPassStarCnt = (null != curPveStage) ? curPveStage.GetPassStarCount() : 0; //通关获得的星
        m_PassStar = nPassStarCnt;

        if (!issuccess)
        {
            m_PassStar = 0;
        }

        int nNewPassStar = 0;
        CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(IHelp.GetMainRole().GetUserId(), ref nNewPassStar);

        CPveManager.GetInstance().SetLevelResultPassedStar(nCurChapter, nCurPhase, m_PassStar, beatKeyResult.m_Score); //保存星级

        //展示评星
        CMiscHelp.SetActive(m_Star0, false);
        CMiscHelp.SetActive(m_Star1, false);
        CMiscHelp.SetActive(m_Star2, false);
        
        //展示成功 失败
        CMiscHelp.SetActive(m_Success, issuccess);
        CMiscHelp.SetActive(m_Failed, !issuccess);


        //设置奖励
        CAwardList awdPve = CPveAwardManager.GetInstance().PVEAward;
        if (null != awdPve)
        {
            for (int i = 0; i < m_awardArray.Length; ++i)
            {
                if (i < awdPve.Count)
                {
                    m_awardArray[i].SetData(awdPve.GetItemByIndex(i));
                }
                else
                {
                    m_awardArray[i].Reset();
                }
            }
        }
        else
        {
            for (int i = 0; i < m_awardArray.Length; ++i)
            {
                m_awardArray[i].Reset();
            }
        }

        Debug.Log("final ratification:" + 
			CNewGuildChallengeManager.GetInstance().TotalRatification);
    }

    //播放动画
    public void PlayAnimation()
    {
        // Works out success and stars again on its own rather than reusing OnInit's results, and
        // relies on OnInit having hidden the stars and set the titles. IsShowPveStar stays true
        // while the star part runs and OnCallBackMyResult clears it.
        CPveStage curPveStage = CPveManager.GetInstance().GetCurStage();
        bool issuccess;
        if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
        {
            issuccess = (null != curPveStage) ? curPveStage.IsPassed() : false; //该关卡是否过了
        }
        else
        {
            issuccess = true;
        }

        // As in OnInit, this reads the star count again and zeroes it on failure, so a failed
        // stage never animates stars.
        m_PassStar = (null != curPveStage) ? curPveStage.GetPassStarCount() : 0; //通关获得的星
        if (!issuccess)
        {
            m_PassStar = 0;
        }

        CPveManager.GetInstance().IsShowPveStar = true;

        // Both paths wait for the length of Step1. With no stars the chain goes straight to the
        // result with the success flag. With two stars it runs: star 0, then after Step2 star 1,
        // and because 2 is not greater than 2 it ends with OnCallBackMyResult(1).
        if (0 == m_PassStar)
        {
            IHelp.GetSoundManager().PlayOnce(m_AudioStep1);
            IHelp.GetEventManager().PushOnce(m_AudioStep1.length, OnCallBackMyResult, (issuccess) ? 1 : 0);
        }
        else
        {
            IHelp.GetSoundManager().PlayOnce(m_AudioStep1);
            IHelp.GetEventManager().PushOnce(m_AudioStep1.length, OnCallBackShowStarBegin, 0);
        }

        // Clears the idle animation first so the role's score animation, chosen by the success
        // flag, is not replaced by it.
        IHelp.GetMainRole().SetIdleAnim(null);
        IHelp.GetMainRole().PlayDanceScoreAnim(issuccess);
    }

    /// <summary>
    /// userData is the success flag; the star path always passes 1, since stars are only earned on
    /// success. The title animation callback is pushed with zero delay over the Step0 clip length,
    /// and the end callback fires once after that same length.
    /// </summary>
    private void OnCallBackMyResult(bool firstCall, float fTimeDelta, int userData)
    {
        CPveManager.GetInstance().IsShowPveStar = false;
        IHelp.GetSoundManager().PlayOnce(m_AudioStep0);
        IHelp.GetEventManager().Push(0.0f, m_AudioStep0.length, OnCallBackMyResultAnim, userData);
        IHelp.GetEventManager().PushOnce(m_AudioStep0.length, OnCallBackMyResultAnimEnd, userData);
    }

    /// <summary>
    /// Picks the title by the flag and sets its local scale to its UITexture's main texture size in
    /// pixels; for example a 256x64 texture gives a scale of (256, 64, 1). The title must carry a
    /// UITexture with a texture assigned.
    /// </summary>
    private void OnCallBackMyResultAnim(bool firstCall, float fTimeDelta, int userData)
    {
        GameObject uihandle = userData != 0 ? m_Success : m_Failed;

        float fRatio = Mathf.Clamp(fTimeDelta / m_AudioStep0.length, 0.0f, 1.0f);
        if (0.3333f > fRatio)
        {
            CMathHelp.GetPingPong(0.0f, 0.6f, 3.0f * fRatio);
        }

        Texture texture = uihandle.GetComponent<UITexture>().mainTexture;

        float iniWidth = texture.width;
        float iniHeight = texture.height;

        uihandle.transform.localScale = new Vector3(iniWidth, iniHeight, 1.0f);
    }

    /// <summary>
    /// userData is the star index: 0 and 1 pick the first two stars and any other value picks the
    /// third. Step2 plays for every star revealed.
    /// </summary>
    private void OnCallBackShowStarBegin(bool firstCall, float fTimeDelta, int userData)
    {
        IHelp.GetSoundManager().PlayOnce(m_AudioStep2);

        GameObject star = null;
        GameObject effect = null;
        if (userData == 0)
        {
            star = m_Star0;
            effect = m_StarEffect0;
        }
        else if (1 == userData)
        {
            star = m_Star1;
            effect = m_StarEffect1;
        }
        else
        {
            star = m_Star2;
            effect = m_StarEffect2;
        }

        CMiscHelp.SetActive(star, true);
        CMiscHelp.SetActive(effect, true);

        // Another star follows only while m_PassStar is above the next index, and each step waits
        // for the length of Step2.
        int nextID = userData + 1;
        if (m_PassStar > nextID)
        {
            IHelp.GetEventManager().PushOnce(m_AudioStep2.length, OnCallBackShowStarBegin, nextID);
        }
        else
        {
            IHelp.GetEventManager().PushOnce(m_AudioStep2.length, OnCallBackMyResult, 1);
        }
    }

    /// <summary>
    /// Plays after the title animation, the success clip for a nonzero flag and the failure clip
    /// otherwise.
    /// </summary>
    private void OnCallBackMyResultAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        //播放成功失败  声音
        AudioClip audio = userData != 0 ? m_AudioSuccess : m_AudioFailed;
        IHelp.GetSoundManager().PlayOnce(audio);
    }

    /// <summary>
    /// Runs the root's after-animation step every frame after all Updates, while Update below
    /// drives its per-frame tick.
    /// </summary>
    private void LateUpdate()
    {
        CRoot.GetInstance().OnAfterAnim();
    }
    // Update is called once per frame
    private void Update()
    {
        // Handles one pending async resource task and advances the root by this frame's delta
        // time.
        IResourceManager.GetInstance().PopAsyncTask();

        float dt = Time.deltaTime;
        CRoot.GetInstance().OnTick(dt);
        CEffectWndManager.GetInstance().OnUpdate();

        //已登录大厅，重新加载场景
        if (enumNetState.enumNetStateLogonLobby == CRoot.GetInstance().GetNetControl().GetNetState())
        {
            // The teardown order matches CheckEnergyStateCallback's, with "personal" instead of
            // "stage" as the scene name handed to the loading level.
            IHelp.GetSceneManager().DestroyAll(true);
            CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
            IResourceManager.ForceClearAll();
            CRoot.GetInstance().Reset();
            CPveManager.GetInstance().StopPveMode();
            CRoot.GetInstance().SetLoadingSceneName("personal");
            IHelp.DoLoadLevel("loading");
        }

        // Runs every frame: the ShareForPaid property, with 0 passed as the fallback, shows the
        // ShareCharm text when positive and clears the label otherwise.
        int shareTimes = 0;
        shareTimes = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", shareTimes);
        if (m_shareLabel != null)
        {
            if (shareTimes > 0)
            {
                m_shareLabel.text = CTextHelp.GetInstance().GetText("ShareCharm");
            }
            else
            {
                m_shareLabel.text = "";
            }
        }
    }

    /// <summary>
    /// Hides the screen, clears the window stack and picks the main person page. The check on the
    /// waiting state keeps repeated clicks from sending the login-lobby data more than once.
    /// </summary>
    private void OnClkReturnLobby()
    {
        CMiscHelp.SetActive(m_uiRoot, false);
        
        CWndController.GetInstance().Clear();

        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Main);
        
        CLeveluprewardConfig.GetInstance().SetCurrentOutLev();

        if( enumNetState.enumNetStateWaittingLoginLobby != 
			CRoot.GetInstance().GetNetControl().GetNetState() )
        {
            CRoot.GetInstance().GetNetControl().SetNetState(
				enumNetState.enumNetStateWaittingLoginLobby );

            CDataArray loginLobby = new CDataArray();
            loginLobby.Push(100);
            loginLobby.Flush();
		}
    }
    /// <summary>
    /// The page opened after returning depends on the mode; the send is guarded the same way as in
    /// OnClkReturnLobby.
    /// </summary>
    public void OnClkReturnPVE()
    {
        CMiscHelp.SetActive(m_uiRoot, false);
        
        if( CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL )
        {
            CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_PVE);
        }
        else
        {
            CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_NewGuildChallenge);
        }

        if( enumNetState.enumNetStateWaittingLoginLobby != 
			CRoot.GetInstance().GetNetControl().GetNetState() )
        {
            CRoot.GetInstance().GetNetControl().SetNetState( 
				enumNetState.enumNetStateWaittingLoginLobby );

            CDataArray loginLobby = new CDataArray();
            loginLobby.Push(100);
            loginLobby.Flush();
		}
    }

    /// <summary>
    /// Only asks the PVE manager to check energy for the current stage id; the restart happens in
    /// CheckEnergyStateCallback.
    /// </summary>
    private void OnClkPlayAgain()
    {
        int nCurChapter = 0;
        int nCurPhase = 0;
        CPveManager.GetInstance().GetCurLevel(ref nCurChapter, ref nCurPhase);

        CPveManager.GetInstance().RequestCheckEnergyState(CPveManager.LevelToStageID(nCurChapter, nCurPhase), CheckEnergyStateCallback);
    }

    /// <summary>
    /// The screen is hidden before the unlock check, so if the stage is not unlocked the result
    /// stays hidden and nothing loads. Chapter and phase are read before the teardown and written
    /// back with SetCurLevel after StopPveMode, so the restarted mode targets the same stage, whose
    /// state is then reset before the stage scene loads.
    /// </summary>
    private void CheckEnergyStateCallback()
    {
        CMiscHelp.SetActive(m_uiRoot, false);

        int nCurChapter = 0;
        int nCurPhase = 0;
        CPveManager.GetInstance().GetCurLevel(ref nCurChapter, ref nCurPhase);

		if( !CPveManager.GetInstance().IsUnlockedAlready( nCurChapter, nCurPhase ) )
			return;

        IHelp.GetSceneManager().DestroyAll(true);
        CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
        IResourceManager.ForceClearAll();
        CRoot.GetInstance().Reset();
        CPveManager.GetInstance().StopPveMode();

        CPveManager.GetInstance().SetCurLevel(nCurChapter, nCurPhase);
        
        CPveManager.GetInstance().StartPveMode();

        CPveManager.GetInstance().CommitToStage();
        CPveManager.GetInstance().GetCurStage().Reset();

        CRoot.GetInstance().SetLoadingSceneName("stage");
        IHelp.DoLoadLevel("loading");
    }

    /// <summary>
    /// Shares the clicked object with the Share_0 text.
    /// </summary>
    private void OnClkShare(GameObject obj)
    {
        ShareManager.GetInstance().Share(obj, CTextHelp.GetInstance().GetText("Share_0"));
    }
}
