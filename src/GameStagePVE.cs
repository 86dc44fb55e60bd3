/*
 * Drives the heads-up display of a PVE dance stage. It fills up to three quest panels and a
 * three-star score panel from the current stage's factor list and star thresholds, then polls
 * score and factor values while the stage plays. OnPageInit finds every widget by hierarchy path.
 * Start and Update write to those widgets, so OnPageInit has to run before them. The pause menu
 * freezes and resumes the movie system, background audio, role animations and camera animation
 * through the static PausePVE/ResumePVE pair, and restart, quit and lobby-logon paths tear the
 * scene down and reload through the "loading" level.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Net;

public class GameStagePVE : MonoBehaviour
{
	/// <summary>
	/// Pause window root and its buttons, all found by path in OnPageInit; Update and the click
	/// handlers call SetActive on them directly.
	/// </summary>
	GameObject				m_WndPauseRoot;
	GameObject				m_BtnPause;
	GameObject				m_BtnRestart;

	/// <summary>
	/// Quest panel for the stage's first factor, with pass and failed icons, a short description
	/// label and a current-value label; the quest1 and quest2 groups below mirror it for the second
	/// and third factors.
	/// </summary>
	public GameObject		m_WndQuest0;
	GameObject				m_WndQuestPass0;
	GameObject				m_WndQuestFailed0;
	UILabel					m_LabelDescription0;
	UILabel					m_LabelCurValue0;

	public GameObject		m_WndQuest1;
	GameObject				m_WndQuestPass1;
	GameObject				m_WndQuestFailed1;
	UILabel					m_LabelDescription1;
	UILabel					m_LabelCurValue1;

	public GameObject		m_WndQuest2;
	GameObject				m_WndQuestPass2;
	GameObject				m_WndQuestFailed2;
	UILabel					m_LabelDescription2;
	UILabel					m_LabelCurValue2;

	/// <summary>
	/// Star panel: a description label that shows the next threshold and the current score, plus
	/// the star0..star2 objects lit by UpdataStar.
	/// </summary>
	UILabel					m_LabelStarDescription;
	public	GameObject		m_WndStar;
	public	GameObject[]	m_Stars;
	
    /// <summary>
    /// Score thresholds for one, two and three stars, filled in Start from GetStarPoint(1), (2) and
    /// (3); GetStarNum compares against them in that order.
    /// </summary>
    int[] m_StarScore = new int[3];


	/// <summary>
	/// Published in Start and cleared in OnDestroy, so GetPVEStageUI returns null before Start and
	/// after destruction.
	/// </summary>
	static GameStagePVE		s_Instance = null;

	/// <summary>
	/// Accumulates frame time; the factor poll in Update runs once this passes 0.5 seconds and then
	/// resets it to zero.
	/// </summary>
	float					m_TimeLabor = 0f;
	/// <summary>
	/// Counts down by frame time and is reset to zero when it reaches zero, so as written the star
	/// refresh runs on every frame.
	/// </summary>
	float					m_TimeLaborStar =0;
	/// <summary>
	/// Starts true and is cleared the first time a poll finds any failed factor.
	/// </summary>
	bool					m_bFirstFindFailed = true;
	/// <summary>
	/// Last displayed value per factor type, so a value label is rewritten only when its value
	/// changes; Update indexes it without a key check, relying on Start having stored each shown
	/// factor's type.
	/// </summary>
	Dictionary<int, int>	m_FactorOld;
	/// <summary>
	/// Star count last passed to UpdataStar, so stars are refreshed only when the count changes.
	/// </summary>
	int						m_LastStarNum;

	public static GameStagePVE GetPVEStageUI()
	{
		return s_Instance;
	}

	void OnDestroy()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Resets both timers and the failed flag for each new instance.
	/// </summary>
	void Awake()
	{
		m_TimeLabor = 0f;
		m_TimeLaborStar =0;
		m_bFirstFindFailed = true;
	}

	/// <summary>
	/// Each Find(...).gameObject or GetComponent call here throws if the path is missing from the
	/// prefab, so these paths must match the hierarchy.
	/// </summary>
	public void OnPageInit()
	{
		m_WndPauseRoot = transform.Find("pauseWnd").gameObject;
		m_BtnRestart = transform.Find("pauseWnd/uiRootMain/btn_Restart").gameObject;
		m_BtnPause = transform.Find("anchorTopRight/uiRootMin/btn_Pause").gameObject;

        m_WndQuest0 = transform.Find("anchorLeft/root/quest0").gameObject;
        m_WndQuestPass0 = transform.Find("anchorLeft/root/quest0/iconPass").gameObject;
        m_WndQuestFailed0 = transform.Find("anchorLeft/root/quest0/iconFailed").gameObject;
        m_LabelDescription0 = transform.Find("anchorLeft/root/quest0/LabelDescription").GetComponent<UILabel>();
        m_LabelCurValue0 = transform.Find("anchorLeft/root/quest0/LabelCurValue").GetComponent<UILabel>();

        m_WndQuest1 = transform.Find("anchorLeft/root/quest1").gameObject;
        m_WndQuestPass1 = transform.Find("anchorLeft/root/quest1/iconPass").gameObject;
        m_WndQuestFailed1 = transform.Find("anchorLeft/root/quest1/iconFailed").gameObject;
        m_LabelDescription1 = transform.Find("anchorLeft/root/quest1/LabelDescription").GetComponent<UILabel>();
        m_LabelCurValue1 = transform.Find("anchorLeft/root/quest1/LabelCurValue").GetComponent<UILabel>();

        m_WndQuest2 = transform.Find("anchorLeft/root/quest2").gameObject;
        m_WndQuestPass2 = transform.Find("anchorLeft/root/quest2/iconPass").gameObject;
        m_WndQuestFailed2 = transform.Find("anchorLeft/root/quest2/iconFailed").gameObject;
        m_LabelDescription2 = transform.Find("anchorLeft/root/quest2/LabelDescription").GetComponent<UILabel>();
        m_LabelCurValue2 = transform.Find("anchorLeft/root/quest2/LabelCurValue").GetComponent<UILabel>();

		
		m_LabelStarDescription = transform.Find("anchorLeft/root/threeStar/LabelDescription").GetComponent<UILabel>();
		m_WndStar = transform.Find("anchorLeft/root/threeStar").gameObject;
		// The star objects are named star0, star1 and star2 under threeStar.
		m_Stars = new GameObject[3];
	
		for (int i = 0; i < m_Stars.Length; i ++)
		{
			m_Stars[i] = transform.Find("anchorLeft/root/threeStar/star" + i).gameObject;	
		}
	}

	void Start()
	{
		// Must exist before the quest panels below store their starting values in it.
		m_FactorOld = new Dictionary<int, int>();

		s_Instance = this;
		
		m_LastStarNum = 0;
		// Star levels are numbered from 1, so index i holds the threshold for i + 1 stars.
		for (int i = 0; i < m_StarScore.Length; i++)
		{
			m_StarScore[i] = CPveManager.GetInstance().GetCurStage().GetStarPoint(i + 1);
		}
        CPveStage pPveStage = CPveManager.GetInstance().GetCurStage();
        if (null == pPveStage)
        {
            return;
        }
        // One panel per factor, up to three; any factors past the third get no panel.
        List<IBeatKeyFactor> listFactors = pPveStage.GetFactorListPtr();
        if (null != listFactors && 0 < listFactors.Count)
        {
			CMiscHelp.SetActive(m_WndQuest0, true);
			CMiscHelp.SetActive(m_WndQuestPass0, false);
			CMiscHelp.SetActive(m_WndQuestFailed0, false);
			
            IBeatKeyFactor pFactor = listFactors[0];
            if (null != pFactor && null != m_LabelDescription0)
            {
				m_LabelDescription0.text = pFactor.GetFactorStringShort();
				// Places the value label just after the description text. For example, with the
				// description at x = 10 and a drawn width of 120 pixels, the value label goes to x
				// = 130.
				Vector3 pos = m_LabelDescription0.transform.localPosition;
				pos.x += CFontHelp.GetDrawPixelWidth(m_LabelDescription0);
				
				// Negative values are shown as 0, and the clamped value is the one stored for
				// change detection in Update.
				int nGetValue = Mathf.Max(0, pFactor.GetCurValue());
				m_FactorOld[pFactor.GetFactorType()] = nGetValue;
                if( null != m_LabelCurValue0 )
				{
                	m_LabelCurValue0.text = "( " + nGetValue.ToString() + " )";
					m_LabelCurValue0.transform.localPosition = pos;
					m_LabelCurValue0.gameObject.SetActive(true);				
				}
			}
        }
        else
        {
			CMiscHelp.SetActive(m_WndQuest0, false);
		}

        // The same setup for the second factor, used only when the list has at least two entries.
        if (null != listFactors && 1 < listFactors.Count)
        {
			CMiscHelp.SetActive(m_WndQuest1, true);
			CMiscHelp.SetActive(m_WndQuestPass1, false);
			CMiscHelp.SetActive(m_WndQuestFailed1, false);
			
            IBeatKeyFactor pFactor = listFactors[1];
            if (null != pFactor && null != m_LabelDescription1 )
            {
				m_LabelDescription1.text = pFactor.GetFactorStringShort();
				Vector3 pos = m_LabelDescription1.transform.localPosition;
				pos.x += CFontHelp.GetDrawPixelWidth(m_LabelDescription1);

				int nGetValue = Mathf.Max(0, pFactor.GetCurValue());
				m_FactorOld[pFactor.GetFactorType()] = nGetValue;
                if( null != m_LabelCurValue1 )
				{
                	m_LabelCurValue1.text = "( " + nGetValue.ToString() + " )";
					m_LabelCurValue1.transform.localPosition = pos;
					m_LabelCurValue1.gameObject.SetActive(true);				
				}
			}
        }
        else
        {
			CMiscHelp.SetActive(m_WndQuest1, false);
		}

        // The same setup for the third factor.
        if (null != listFactors && 2 < listFactors.Count)
        {
			CMiscHelp.SetActive(m_WndQuest2, true);
			CMiscHelp.SetActive(m_WndQuestPass2, false);
			CMiscHelp.SetActive(m_WndQuestFailed2, false);
			
            IBeatKeyFactor pFactor = listFactors[2];
            if (null != pFactor && null != m_LabelDescription2)
            {
				m_LabelDescription2.text = pFactor.GetFactorStringShort();
				Vector3 pos = m_LabelDescription2.transform.localPosition;
				pos.x += CFontHelp.GetDrawPixelWidth(m_LabelDescription2);

				int nGetValue = Mathf.Max(0, pFactor.GetCurValue());
				m_FactorOld[pFactor.GetFactorType()] = nGetValue;
                if( null != m_LabelCurValue2 )
				{
                	m_LabelCurValue2.text = "( " + nGetValue.ToString() + " )";
					m_LabelCurValue2.transform.localPosition = pos;
					m_LabelCurValue2.gameObject.SetActive(true);				
				}
			}
        }
        else
        {
			CMiscHelp.SetActive(m_WndQuest2, false);
		}

		// Moves the star panel onto the position of the last visible quest panel; with two factors
		// it takes quest1's position, and with zero or more than three it stays where it is.
		if (null != m_WndStar)
		{
			int nQuestNum = null == listFactors ? 0 : listFactors.Count;
			switch(nQuestNum)
			{
			case 1:
				if (null != m_WndQuest0)
				{
					m_WndStar.transform.localPosition = m_WndQuest0.transform.localPosition;
				}
				break;
			case 2:
				if (null != m_WndQuest1)
				{
					m_WndStar.transform.localPosition = m_WndQuest1.transform.localPosition;
				}
				break;
			case 3:
				if (null != m_WndQuest2)
				{
					m_WndStar.transform.localPosition = m_WndQuest2.transform.localPosition;
				}
				break;
			}
		}

		// All stars start hidden; Update lights them as the score passes each threshold.
		if (null != m_Stars)
		{
			for (int i = 0; i < m_Stars.Length; i++)
			{
				CMiscHelp.SetActive(m_Stars[i], false);
			}
		}
		
		//更新总分
		CMiscHelp.SetActive(m_LabelStarDescription, true);
	}

	void Update()
	{
		// Nothing is refreshed until the beat key manager exists.
		if (IHelp.GetBeatKeyManager() == null)
		{
			return;
		}

        // Outside dancing the pause button and window are hidden, so pausing is offered only
        // mid-dance.
        if (!CRoot.GetInstance().GetDanceManager().IfDancing())
        {
			m_BtnPause.SetActive(false);
			m_WndPauseRoot.SetActive(false);        
		}

        // On reaching lobby logon, clears scene objects, movie sequences, resources, the PVE mode
        // and the root, then loads "personal" through "loading". It opens the PVE page in personal
        // mode or the guild challenge page otherwise, and returns so nothing below touches the
        // torn-down state.
        if (enumNetState.enumNetStateLogonLobby == CRoot.GetInstance().GetNetControl().GetNetState())
        {
            IHelp.GetSceneManager().DestroyAll(true);
			CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
			IResourceManager.ForceClearAll();
			CPveManager.GetInstance().StopPveMode();
			CRoot.GetInstance().Reset();
			if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
			{
				CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_PVE);
			}
			else
			{
				CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_NewGuildChallenge);
			}
			CRoot.GetInstance().SetLoadingSceneName("personal");
			IHelp.DoLoadLevel("loading");
			return;
        }

		//刷新星星
		m_TimeLaborStar -= Time.deltaTime;
		if (m_TimeLaborStar <= 0)
		{
			m_TimeLaborStar = 0;
			int nCurScore = IHelp.GetBeatKeyManager().GetCtrlNode().GetScore();
			// UpdataStar runs only when the star count changes.
			int nCurStarNum = GetStarNum(nCurScore);
			if (m_LastStarNum != nCurStarNum)
			{
				 UpdataStar(nCurStarNum);
				m_LastStarNum = nCurStarNum;
			}

			// Picks the threshold the player is working toward; at two or three stars it shows the
			// third. Example: thresholds 100/200/300 and score 150 give one star, so the label
			// reads "200 ( 150 )".
			int nNeedScore = 0;
			switch (nCurStarNum)
			{
			case 0:
				nNeedScore = m_StarScore[0];
				break;
			case 1:
				nNeedScore = m_StarScore[1];
				break;
			case 2:
			case 3:
				nNeedScore = m_StarScore[2];
				break;
			}
			// The threshold is joined into the format string, and only the score fills {0}; the
			// bracketed hex and [-] set and end the label colour for the score part.
			m_LabelStarDescription.text = string.Format(nNeedScore + " [FFFFFF]( {0} )[-]", nCurScore);
		}
		
        m_TimeLabor += Time.deltaTime;
        if (0.5f < m_TimeLabor)
        {
            bool bHasFailed = false;
            m_TimeLabor = 0f;

			// In guild mode the poll stops here after resetting the timer, so quest values and
			// icons are never refreshed for guild stages.
			if (CPveManager.CurMode == PVE_MODE.PVE_MODE_GUILD)
			{
				return;
			}
			
			
            CPveStage pPveStage = CPveManager.GetInstance().GetCurStage();
            List<IBeatKeyFactor> listFactors = ( null == pPveStage ) ? null : pPveStage.GetFactorListPtr();
            if (null != listFactors)
            {
                if (0 < listFactors.Count)
                {
                    int nGetValue = Mathf.Max(0, listFactors[0].GetCurValue());
                    // Rewrites the label only when the clamped value differs from the last one
                    // shown.
                    if (nGetValue != m_FactorOld[listFactors[0].GetFactorType()])
				    {
                        m_FactorOld[listFactors[0].GetFactorType()] = nGetValue;
                        m_LabelCurValue0.text = "( " + nGetValue.ToString() + " )";
                    }

                    // Failed takes precedence over passed; both icons are only ever switched on
                    // here, never back off.
                    if (listFactors[0].IsFailed())
                    {
                        bHasFailed = true;
						m_WndQuestFailed0.SetActive(true);
                    }
                    else
                    if (listFactors[0].IsAlreadyPass())
                    {
						m_WndQuestPass0.SetActive(true);
                    }
                }

                // Same polling for the second factor.
                if (1 < listFactors.Count)
                {
                    int nGetValue = Mathf.Max(0, listFactors[1].GetCurValue());
                    if (nGetValue != m_FactorOld[listFactors[1].GetFactorType()])
                    {
                        m_FactorOld[listFactors[1].GetFactorType()] = nGetValue;
                        m_LabelCurValue1.text = "( " + nGetValue.ToString() + " )";
                    }

                    if (listFactors[1].IsFailed())
                    {
                        bHasFailed = true;
						m_WndQuestFailed1.SetActive(true);
                    }
                    else
                    if (listFactors[1].IsAlreadyPass())
                    {
						m_WndQuestPass1.SetActive(true);
                    }
                }

                // Same polling for the third factor.
                if (2 < listFactors.Count)
                {
                    int nGetValue = Mathf.Max(0, listFactors[2].GetCurValue());
					if (nGetValue != m_FactorOld[listFactors[2].GetFactorType()])
                    {
                        m_FactorOld[listFactors[2].GetFactorType()] = nGetValue;
                        m_LabelCurValue2.text = "( " + nGetValue.ToString() + " )";
                    }

                    if (listFactors[2].IsFailed())
                    {
                        bHasFailed = true;
						m_WndQuestFailed2.SetActive(true);
                    }
                    else
                    if (listFactors[2].IsAlreadyPass())
                    {
						m_WndQuestPass2.SetActive(true);
                    }
                }
            }

            // Only the first detection changes the flag; later failures leave it false.
            if (bHasFailed && m_bFirstFindFailed)
            {
				m_bFirstFindFailed = false;
            }
        }
    }

	/// <summary>
	/// Pauses the movie system first. If no "MainCamera/Audio" object exists it returns early,
	/// leaving audio, role animations and the camera animation running.
	/// </summary>
	public static void PausePVE()
	{
        CRoot.GetInstance().GetMovieSystem().Pause();
        if (null == GameObject.Find("MainCamera/Audio") )
        {
			return;
		}

        AudioSource pGroundRhythm = GameObject.Find("MainCamera/Audio").GetComponent<AudioSource>();

        if (null != pGroundRhythm)
        {
            pGroundRhythm.Pause();
        }
        int i = 0;
        ISceneBaseObj pObj = null;
        // Walks role objects by increasing index until GetRoleObj returns null, pausing each one's
        // animation.
        while (null != (pObj = IHelp.GetSceneManager().GetRoleObj(i++)))
        {
            pObj.PauseAnim();
        }

        // Stops the active camera's Animation component, if there is one.
        Camera pcTemp = CRoot.GetInstance().GetCamera().GetActiveCamera();
        Animation pAnim = (null != pcTemp) ? pcTemp.GetComponent<Animation>() : null;
        if (null != pAnim)
        {
            pAnim.Stop();
        }
	}

	void OnPause()
	{
		PausePVE();
	}

	//HUD按钮--显示暂停菜单
	public void AutoShowPauseWnd()
	{
		// A visible pause button means play is running, so the menu opens; otherwise play resumes.
		// The button is also hidden whenever Update sees no dancing, and in that case this takes
		// the resume path.
		if (m_BtnPause.activeSelf)
		{
			OnClkShowPauseWnd();
		}
		else
		{
			OnClkResumePVE();
		}
	}

	//HUD按钮--显示暂停菜单
	void OnClkShowPauseWnd()
    {
		// Ignored when there is no dance manager or no dance in progress.
		if (null == CRoot.GetInstance().GetDanceManager() ||
			!CRoot.GetInstance().GetDanceManager().IfDancing())
		{
			return;
		}
		
		m_BtnPause.SetActive(false);
		m_WndPauseRoot.SetActive(true);
		
		// Restart is offered only in personal mode.
		CMiscHelp.SetActive(m_BtnRestart, CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL);
		
		OnPause();
    }

	//暂停菜单--重玩关卡
	void OnClkRestartPVE()
    {
        // While the guide locks the screen, a hint is shown and the restart is refused.
        if (CUserGuideHelp.GetInstance().CheckScreenLocked()) // 新手阶段不能退出
        {
            string pExitPagePrompt = CTextHelp.GetInstance().GetText("userguide_pve_exit");
            CMsgManager.GetInstance().PushHint(pExitPagePrompt, true);
            return;
        }

        // Personal mode asks for an energy check on the stage ID built from chapter and level, and
        // the restart continues in CheckEnergyStateCallback. Guild mode restarts at once.
        if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
        {
            int nChapter = 0;
            int nLevel = 0;
            CPveManager.GetInstance().GetCurLevel(ref nChapter, ref nLevel);
            CPveManager.GetInstance().RequestCheckEnergyState(CPveManager.LevelToStageID(nChapter, nLevel), CheckEnergyStateCallback);
        }
        else
        {
            RestartGuildPVEStage();
        }
	
    }

	//重玩公会关卡
	void RestartGuildPVEStage()
	{
		// Reads the guild stage ID before teardown and uses it both to restart guild mode and to
		// commit to the stage.
		int nStageID = 0;
		
		CPveManager.GetInstance().GetCurGuildLevel(ref nStageID);
		
        // Teardown order matches the other reload paths: scene objects, movie sequences,
        // resources, then the root.
        IHelp.GetSceneManager().DestroyAll(true);
        CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
        IResourceManager.ForceClearAll();
        CRoot.GetInstance().Reset();

        CPveManager.GetInstance().StopPveMode();
        CPveManager.GetInstance().StartPveGuildMode(nStageID);
		CPveManager.GetInstance().CommitToGuildStage(nStageID);

        CRoot.GetInstance().SetLoadingSceneName("stage");
        IHelp.DoLoadLevel("loading");
	}
	
	void CheckEnergyStateCallback()
    { 
        int nChapter = 0;
        int nLevel = 0;
        CPveManager.GetInstance().GetCurLevel(ref nChapter, ref nLevel);

        // The restart goes ahead only if the current level is already unlocked.
        if (false == CPveManager.GetInstance().IsUnlockedAlready(nChapter, nLevel))
        {
            return;
        }

        IHelp.GetSceneManager().DestroyAll(true);
        CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
        IResourceManager.ForceClearAll();
		CRoot.GetInstance().Reset();

        CPveManager.GetInstance().StopPveMode();
        // The level saved before teardown is set again after StopPveMode and before StartPveMode
        // and CommitToStage.
        CPveManager.GetInstance().SetCurLevel(nChapter, nLevel);
		CPveManager.GetInstance().StartPveMode();
        CPveManager.GetInstance().CommitToStage();

        CRoot.GetInstance().SetLoadingSceneName("stage");
		IHelp.DoLoadLevel("loading");
    }

	/// <summary>
	/// Resumes the movie system. If no "MainCamera/Audio" object exists it returns early, leaving
	/// role animations paused.
	/// </summary>
	public static void ResumePVE()
	{
        CRoot.GetInstance().GetMovieSystem().Resume();
        if (null == GameObject.Find("MainCamera/Audio") )
        {
			return;
		}
        AudioSource pGroundRhythm = GameObject.Find("MainCamera/Audio").GetComponent<AudioSource>();
        if (null != pGroundRhythm)
        {
			// Seeks the movie to the music's current time before playing again, so cutscenes stay
			// in step with the audio.
			CRoot.GetInstance().GetMovieSystem().Seek(pGroundRhythm.time);
            pGroundRhythm.Play();
        }

        int i = 0;
        ISceneBaseObj pObj = null;
        while (null != (pObj = IHelp.GetSceneManager().GetRoleObj(i++)))
        {
            pObj.ResumeAnim();
        }
		
        // A zero-length update applies the seek without advancing time.
        CRoot.GetInstance().GetMovieSystem().Update(0);
	}

	//继续游戏
	void OnClkResumePVE()
	{
		// Hides the menu and restores the pause button before unfreezing playback.
		m_WndPauseRoot.SetActive(false);
		m_BtnPause.SetActive(true);
		ResumePVE();
    }

	
	//暂停菜单--退出关卡
	void OnClkQuitPVE()
	{
        // While the guide locks the screen, quitting is refused with the same hint as restart.
        if (CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            string pExitPagePrompt = CTextHelp.GetInstance().GetText("userguide_pve_exit");
            CMsgManager.GetInstance().PushHint(pExitPagePrompt, true);
            return;
        }
		
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Main);

		// Sends only when not already waiting for lobby login; the state is set first, so repeated
		// clicks send nothing more.
		if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
		{
			CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);
			if (CPveManager.CurMode == PVE_MODE.PVE_MODE_GUILD)
			{
				int nStageID = 0;
				CPveManager.GetInstance().GetCurGuildLevel(ref nStageID);
				
				int nDance = CRoot.GetInstance().GetDanceManager().GetCurMusicLength();
					
				// Guild mode first sends a packet beginning 1629 with the stage ID, a star rank of
				// 0, the challenge damage total, the music length and three zeros.
				CDataArray dataToSend = new CDataArray();
				dataToSend.Push(1629);
				dataToSend.Push(nStageID);
				dataToSend.Push(0); //char nStarRank, 		//星级
				dataToSend.Push( CNewGuildChallengeManager.GetInstance().TotalRatification ); //short nHarm,			//伤害
				dataToSend.Push(nDance);
				dataToSend.Push(0);
				dataToSend.Push(0);
				dataToSend.Push(0);
				dataToSend.Flush();
			}
			
			// In both modes a packet containing 100 follows.
			CDataArray data = new CDataArray();
			data.Push(100);
			data.Flush();
		}

    }

	/// <summary>
	/// Each threshold has to be exceeded, not just reached. With thresholds 100/200/300, a score of
	/// 200 gives one star and 201 gives two.
	/// </summary>
	private int GetStarNum(int allScore)
	{
		if (allScore > m_StarScore[2])
			return 3;
		if (allScore > m_StarScore[1])
			return 2;
		if (allScore > m_StarScore[0])
			return 1;
		return 0;
	}

	//刷新星星
	private void UpdataStar(int starNum)
	{
		// Lights the first starNum stars, or all of them at three or more; no star is switched
		// off, so a lower count leaves earlier stars lit.
		if (starNum < 3) {
			for (int i = 0; i < starNum; i++) {
				if(!m_Stars[i].activeInHierarchy)
					m_Stars[i].SetActive(true);
			}
		} else {
			for (int i = 0; i < m_Stars.Length; i++) {
				if(!m_Stars[i].activeInHierarchy)
					m_Stars[i].SetActive(true);
			}
		}
	}
}
