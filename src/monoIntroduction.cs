/*
 * Runs a dance tutorial: a start panel, four practice pages (one per beat-key type), then an end
 * panel. Start clears state, moves the movie system's "roleAnim" sequence into a private
 * CAnimSystem driven by the music's time, and starts looping background music. Once a page's wait
 * time has passed, CallUIPageEnd hides the panels and resumes the movie system, and
 * StartNetBeatKeyGroup schedules beat keys on the music's beat grid. The scheduled
 * OnBeatKeyGroupEnd moves to the next page if any key scored, and shows the same page again if
 * none did. After the last page, a win animation plays and the end panel appears 1.6 s later.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using UnityEngine;
using ZaldaDor.Framework.Movie; 
using ZaldaDor.DanceMode;
using ZaldaDor.Logic;

public class monoIntroduction : MonoBehaviour 
{
	GameObject m_Start;
	GameObject m_End;
	GameObject[] m_Pages;
	GameObject m_3DSceneUI;
	GameObject m_PauseBtn;
	GameObject m_PauseWnd;
	AudioClip m_WinAudio;
	AudioSource m_audioSource;
	/// <summary>
	/// Audio time saved by OnClkPause and restored by OnClkContinue.
	/// </summary>
	float m_timeLast;
	/// <summary>
	/// Audio time of the beat grid's origin, used by GetNextBeatTime.
	/// </summary>
	public float m_MusicStart;
	/// <summary>
	/// Replaced from config in OnPageInit when the key exists.
	/// </summary>
	public int m_MusicBpm = 120;

	bool isPageInit = false;
	bool m_bActiveMovie = false;

	/// <summary>
	/// Is −1 before the first page and 0–3 on the pages; reaching m_Pages.Length (4) means the end.
	/// </summary>
	int m_activePageIndex = 0;

	/// <summary>
	/// Makes Update send OnSceneStart once, on the first frame.
	/// </summary>
	bool m_First = false;
	bool m_bEndPage = false;
	/// <summary>
	/// Number of beat keys in each group.
	/// </summary>
	int m_cicleCnt = 2;

	/// <summary>
	/// Level time at which movie time is zero; Update ticks the root toward timeSinceLevelLoad
	/// minus this value.
	/// </summary>
	float m_movieLabor = 0.0f;
	/// <summary>
	/// Level time when the current page was shown; CallUIPageEnd measures its wait from here.
	/// </summary>
	float m_uiBeginTime = 0.0f;
	/// <summary>
	/// Audio time from the previous frame, used to detect the music jumping backwards.
	/// </summary>
	float m_fLastAnimTime;
	/// <summary>
	/// Private player for the copied role animation; OnClkRestart and OnClkEnd set it to null,
	/// which stops Update from driving it.
	/// </summary>
	CAnimSystem m_SingleAnimPlayer;

	public void OnPageInit()
	{
		if( isPageInit == false )
		{
			isPageInit = true;
			
			m_Start = transform.Find("planStart").gameObject;
			m_End = transform.Find("planEnd").gameObject;
			
			m_Pages = new GameObject[4];
			m_Pages[0] = transform.Find("planKeys/key").gameObject;
			m_Pages[1] = transform.Find("planKeys/DoubleKey").gameObject;
			m_Pages[2] = transform.Find("planKeys/Ball").gameObject;
			m_Pages[3] = transform.Find("planKeys/Hold").gameObject;
			
			m_3DSceneUI = transform.Find("userExecute").gameObject;
			m_PauseBtn = transform.Find("userExecute/PauseButton").gameObject;
			m_PauseWnd = transform.Find("userExecute/pauseWnd").gameObject;
			
			m_WinAudio = IHelp.GetResManager().GetAudioClip("Midi/VSAni");
			
			GameObject obj = GameObject.Find("MainCamera/Audio");
			
			if(null != obj)
			{
				m_audioSource = obj.GetComponent<AudioSource>();
			}
			else
			{
				Transform objRoot = CGameHelp.GetRootTransform(transform);
				m_audioSource = objRoot.Find("MainCamera/Audio").GetComponent<AudioSource>();
			}
			
			if(CMiscConfig.GetInstance().Exist("Scene_BGM_Intruduction_BPM") == true)
			{
				m_MusicBpm = CMiscConfig.GetInstance().GetInt("Scene_BGM_Intruduction_BPM", 120);
			}
		}
	}
	
	void Awake()
	{
		m_timeLast = 0.0f;
		m_First = true;
		m_bEndPage = false;
		m_movieLabor = 0;
	}

	
	void Start () 
	{
		CDanceModeManager.ClearAll();
		
		// Set to −1 so that the first increment in OnScenePageEndImpl selects page 0.
		m_activePageIndex = -1;
		m_bActiveMovie = false;
		m_fLastAnimTime = -1.0f;
		
		m_SingleAnimPlayer = new CAnimSystem();
		m_SingleAnimPlayer.SetOverTimeAutoStop(false);
		m_SingleAnimPlayer.Pause();
		CAnimSequence seq = IHelp.GetMovieSystem().GetSequence("roleAnim");
		if(seq != null)
		{
			CAnimSequence p = m_SingleAnimPlayer.CreateSequence("roleAnim");
			m_SingleAnimPlayer.SetSequenceTimeRange("roleAnim", 0f, 8000f);
			// After the nodes are copied, the movie system's own sequence is deleted, so only this
			// player holds roleAnim.
			for(int i = 0; i < seq.GetNodeCount(); ++i)
			{
				p.AddNode(seq.GetNode(i));
			}			
			
		}
		IHelp.GetMovieSystem().DelSequence("roleAnim");
		
		for(int i=0; i<m_Pages.Length; ++i)
		{
			m_Pages[i].SetActive(false);
		}
		
		m_End.SetActive(false);
		m_Start.SetActive(true);
		
		IHelp.GetMovieSystem().SetIntroduceMode(true);
		IHelp.GetMovieSystem().DelSequenceAll();
		IHelp.GetMovieSystem().Pause();
		
		CRoot.GetInstance().OnSceneLoadedEnd();
		IHelp.GetMainRole().SubmitToScene();
		IHelp.GetMainRole().EnableModelItem( enumModelCategory.CategoryVehicle, false );
		IHelp.GetSceneManager().GetSceneObj().SubmitToScene();
		CRoot.GetInstance().Reset();
		// The result is discarded; the same win clip is requested again on the end page.
		CAnimManager.GetAnimClip(IHelp.GetMainRole().GetSex()==0?"misc/boy/B_WIN02":"misc/girl/G_WIN02");
		IHelp.GetMainRole().SetIdleAnim("misc/ParterDance");
		
		{
			AudioClip clip = IResourceManager.GetInstance().CreateResource(CUserGuideHelp.DanceGuideBGM, false) as AudioClip;
			if(null != clip)
			{
				m_audioSource.clip = clip;
				m_audioSource.playOnAwake=true;
				m_audioSource.loop = true;
				m_audioSource.clip.name = "00002";
				m_audioSource.Play();
			}
		}
	}
	
	void CallUIPageEnd()
	{
		float fWaitTime = 0.0f;
		
		// Pages 0 and 1 wait 0.8 s and the others 2.0 s. For example, with page 2 shown at 10.0 s,
		// a call at 11.5 returns early and a call at 12.1 goes ahead.
		if(m_activePageIndex == 0)
		{
			fWaitTime = 0.8f;
		}
		else if(1 == m_activePageIndex)
		{
			fWaitTime = 0.8f;
		}
		else if(2 == m_activePageIndex)
		{
			fWaitTime = 2.0f;
		}
		else 
		{
			fWaitTime = 2.0f;
		}
		
		float fCoolDown = Time.timeSinceLevelLoad - m_uiBeginTime;
		
		if(fWaitTime >= fCoolDown)
		{
			return;
		}
		
		m_Start.SetActive(false);
		m_End.SetActive(false);
		
		for(int i=0; i<m_Pages.Length; ++i)
		{
			m_Pages[i].SetActive(false);
		}
		
		m_3DSceneUI.SetActive(true);

        if (IHelp.GetSceneManager().GetSceneObj().IsValid())
        {
			IHelp.GetSceneManager().GetSceneObj().GetTransform().SendMessage("OnDefaultEffect", 0.0f, SendMessageOptions.DontRequireReceiver);
		}

		// With the movie active, Update ticks the root by music-relative time.
		m_bActiveMovie = true;
		IHelp.GetMovieSystem().Resume();
		
		StartNetBeatKeyGroup();
	}
	
	void CallScenePageEnd()
	{
		// Starts the wait timer that CallUIPageEnd checks.
		m_uiBeginTime = Time.timeSinceLevelLoad;
		
		OnScenePageEndImpl(true);
	}
	
	void OnScenePageEndImpl(bool bActiveNext)
	{		
		// With false, the index stays the same, so the current page is shown again for a retry.
		if(bActiveNext)
		{
			m_activePageIndex++;
		}
		
		m_3DSceneUI.SetActive(false);
		m_Start.SetActive(false);
		m_bEndPage = m_Pages.Length <= m_activePageIndex ? true : false;
		for(int i=0; i<m_Pages.Length; ++i)
		{
			m_Pages[i].SetActive(m_bEndPage ? false : (m_activePageIndex==i));
		}
		
		m_End.SetActive(false);
		m_bActiveMovie = false;
		
		IHelp.GetMovieSystem().Pause();
		
		if(true == m_bEndPage)
		{
			m_PauseWnd.SetActive(false);
			m_PauseBtn.SetActive(false);
			
			IHelp.GetMovieSystem().DelSequenceAll();
			
			IHelp.GetSoundManager().PlayAsRoot(null);
			IHelp.GetSoundManager().PlayOnce(m_WinAudio);
			
			AnimationClip anim = CAnimManager.GetAnimClip(IHelp.GetMainRole().GetSex()==0?"misc/boy/B_WIN02":"misc/girl/G_WIN02");
			
			m_SingleAnimPlayer.DelSequenceAll();
			IHelp.GetMainRole().SetIdleAnim(null);
			IHelp.GetMainRole().StopAnim();
			IHelp.GetMainRole().PlayAnimClip(anim, "Win", 1.0f, 2.6f * anim.length, 0, true, 0.0f);
			
			// The end panel is shown 1.6 s later by OnWillShowEndPage.
			CRoot.GetInstance().GetEventManager().PushOnce(1.6f, OnWillShowEndPage);
		}
		else 
		{
			m_SingleAnimPlayer.Pause();
			IHelp.GetMainRole().StopAnim();
			
			IHelp.GetMainRole().SetIdleAnim("misc/ParterDance");
			
			if(IHelp.GetSceneManager().GetSceneObj().IsValid())
			{
				IHelp.GetSceneManager().GetSceneObj().GetTransform().SendMessage("OnSceneStart", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void OnClkRestart()
	{
		// OnClkRestart and OnClkEnd tear everything down in the same way; only the next scene name
		// passed to "loading" differs.
		m_SingleAnimPlayer.DelSequenceAll();
		m_SingleAnimPlayer = null;
		
		IHelp.GetMovieSystem().SetIntroduceMode(false);
		IHelp.GetMovieSystem().DelSequenceAll();
		IHelp.GetSceneManager().GetMainRole().Destroy();
		IHelp.GetSceneManager().GetSceneObj().Destroy();
		IResourceManager.ForceClearAll();
		
		CRoot.GetInstance().SetLoadingSceneName("introduction");
		IHelp.DoLoadLevel("loading");
	}
	
	void OnClkEnd()
	{
		m_SingleAnimPlayer.DelSequenceAll();
		m_SingleAnimPlayer = null;
		
		IHelp.GetMovieSystem().SetIntroduceMode(false);
		IHelp.GetMovieSystem().DelSequenceAll();
		IHelp.GetSceneManager().GetMainRole().Destroy();
		IHelp.GetSceneManager().GetSceneObj().Destroy();
		IResourceManager.ForceClearAll();
		
		CRoot.GetInstance().SetLoadingSceneName("personal");
		IHelp.DoLoadLevel("loading");
	}
	
	void OnFinishStudy()
	{				
		// Pushes and flushes the study-complete message ID, then leaves the same way as OnClkEnd.
		CDataArray data = new CDataArray();
		data.Push((int)enumMsgSend.SMsgSend_StudyDanceComplete);
		data.Flush();
		
		OnClkEnd();
	}
	
	void OnClkContinue()
	{		
		m_PauseWnd.SetActive(false);
		m_PauseBtn.SetActive(true);
		m_audioSource.time = m_timeLast;
		m_audioSource.Play();
		
		if(IHelp.GetSceneManager().GetSceneObj().IsValid())
		{
			IHelp.GetSceneManager().GetSceneObj().GetTransform().SendMessage("OnDefaultEffect", 0.0f, SendMessageOptions.DontRequireReceiver);
		}

		// Re-anchors movie time so that the root continues from its paused time instead of jumping
		// by the length of the pause. For example, with Tell 12 and a level time of 40, the anchor
		// is 28; a frame at 40.02 gives curTime 12.02 and a tick of 0.02.
		m_movieLabor = Time.timeSinceLevelLoad - CRoot.GetInstance().Tell();
		m_bActiveMovie = true;
		m_SingleAnimPlayer.Resume();
		IHelp.GetMovieSystem().Resume();
		IHelp.GetMainRole().ResumeAnim();
	}

	void OnClkPause()
	{		
		m_PauseBtn.SetActive(false);
		m_PauseWnd.SetActive(true);
		m_timeLast = m_audioSource.time;
		m_audioSource.Pause();

		if(IHelp.GetSceneManager().GetSceneObj().IsValid())
        {
			IHelp.GetSceneManager().GetSceneObj().GetTransform().SendMessage("OnSceneStart", SendMessageOptions.DontRequireReceiver);
		}
		
		m_bActiveMovie = false;
		m_SingleAnimPlayer.Pause();
		IHelp.GetMovieSystem().Pause();
		IHelp.GetMainRole().PauseAnim();
	}
	
	void LateUpdate() 
	{
		CRoot.GetInstance().OnAfterAnim();
	}
	
	void Update () 
	{
		if(m_bActiveMovie)
		{
			float curTime = Time.timeSinceLevelLoad - m_movieLabor;
			
			// A negative time is wrapped by the clip length; for example, −0.5 with a 60 s clip
			// becomes 59.5.
			if(0.0f > curTime)
			{
				curTime += m_audioSource.clip.length;
			}
			
			// Ticks by the gap between the target time and the root's current time, so the root
			// lands on curTime.
			CRoot.GetInstance().OnTick(curTime - CRoot.GetInstance().Tell());
		}
		else if(m_bEndPage)
		{
			// On the end page the root keeps ticking by frame time while the movie is inactive.
			CRoot.GetInstance().OnTick(Time.deltaTime);
		}
		
		if(null != m_SingleAnimPlayer)
		{
			//防止直接关播放器导致Audio->time 突变
			if(5.0f < (m_fLastAnimTime - m_audioSource.time) )
			{
				m_SingleAnimPlayer.Reset();
				m_SingleAnimPlayer.Update(m_audioSource.time);
			}
			else 
			{
				m_SingleAnimPlayer.Update(m_audioSource.time - m_SingleAnimPlayer.Tell());
			}
		}
		
		m_fLastAnimTime = m_audioSource.time;
		
		if(m_First)
		{
			m_First = false;
            
			if(IHelp.GetSceneManager().GetSceneObj().IsValid())
            {
				IHelp.GetSceneManager().GetSceneObj().GetTransform().SendMessage("OnSceneStart", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void OnWillShowEndPage(bool firstCall, float fTimeDelta, int userData)
	{
		if(IHelp.GetSceneManager().GetSceneObj().IsValid())
		{
			IHelp.GetSceneManager().GetSceneObj().GetTransform().SendMessage("OnSceneStart", SendMessageOptions.DontRequireReceiver);
		}
		
		m_End.SetActive(true);
	}
	
	void OnBeatKeyGroupEnd(bool firstCall, float fTimeDelta, int userData)
	{
		BeatKeyResult result = IHelp.GetBeatKeyManager().GetCtrlNode().GetBeatkeySectionResult(0);
		
		// Any perfect, cool or nice hit in section 0 counts as a pass.
		if(0<result.m_PerfectCnt || 0<result.m_CoolCnt || 0<result.m_NiceCnt)
		{
			CallScenePageEnd();
		}
		else 
		{
			OnScenePageEndImpl(false);
		}
	}
	
	float GetNextBeatTime()
	{
		// At 120 BPM this unit is 1.0 s. Example: start 0.5, audio 3.2 → (3.2 − 0.5) / 1 = 2.7 →
		// ceil 3 → returns 3.5. An audio time exactly on the grid returns itself.
		float fBeatTime = 120.0f / m_MusicBpm;
		
		float curTime = m_audioSource.time;
		float mm = (curTime - m_MusicStart) / fBeatTime;
		mm = Mathf.Ceil(mm);
		mm = m_MusicStart + mm * fBeatTime;
		
		return mm;
	}
	
	void StartNetBeatKeyGroup()
	{
		// Clears the sequences and resets the movie and root clocks, and anchors m_movieLabor to
		// now, so key times count from zero at this moment.
		IHelp.GetMovieSystem().DelSequenceAll();
		IHelp.GetMovieSystem().Reset();
		CRoot.GetInstance().Reset();
		
		IHelp.GetBeatKeyManager().GetCtrlNode().SetSectionCnt(1);
		IHelp.GetBeatKeyManager().GetCtrlNode().SetCurSectionIndex(0);
		CAnimSequence seq = IHelp.GetMovieSystem().CreateSequence("beatKey");
		IHelp.GetMovieSystem().SetSequenceTimeRange("beatKey", 0.0f, 100.0f);
		m_SingleAnimPlayer.Reset();
		m_SingleAnimPlayer.Resume();
		m_SingleAnimPlayer.Seek(m_audioSource.time);
		
		IHelp.GetMainRole().SetIdleAnim(null);
		
		m_movieLabor = Time.timeSinceLevelLoad;
		
		float fBeatTime = 120.0f / m_MusicBpm;
		
		float curTime = m_audioSource.time;
		// The judge time is two units after the next grid point, and bornTime is that time
		// measured from now. For example, audio 3.2 gives a judge time of 5.5 and a bornTime of
		// 2.3.
		float judgeTime = GetNextBeatTime() + 2.0f * fBeatTime;
		float bornTime = judgeTime - curTime;
		
		if(m_activePageIndex == 0)
		{
			// The spacing is rounded up to whole units: at 1 s, ceil(2.2) = 3 s, so the keys fall
			// at 2.3 and 5.3 and the group ends at 6.8.
			float fTimeDe = Mathf.Ceil(2.2f / fBeatTime) * fBeatTime;
			
			for(int i=0; i<m_cicleCnt; ++i)
			{
				CBeatKeySimple key = new CBeatKeySimple();			
				key.SetJudgeTime(bornTime);			
				key.SetTimeRange(bornTime - 1.0f, bornTime + 1.2f);
				key.SetCenter(new Vector2(0.5f * Screen.width, 0.5f * Screen.height));		
				key.OnInit();
			
				seq.AddNode(key);
				
				// bornTime is not advanced after the last key, so it still holds that key's judge
				// time for the end event.
				if(i != m_cicleCnt-1)
				{
					bornTime += fTimeDe;
				}
			}
			
			// Fires 1.5 s after the last judge, which is later than the key's 1.2 s window.
			IHelp.GetEventManager().PushOnce(bornTime + 1.5f, OnBeatKeyGroupEnd);
		}
		else if(1 == m_activePageIndex)
		{
			float fTimeDe = Mathf.Ceil(2.2f / fBeatTime) * fBeatTime;
			
			for(int i=0; i<m_cicleCnt; ++i)
			{
				CBeatKeyCouple key = new CBeatKeyCouple();
				key.SetJudgeTime(bornTime);			
				key.SetTimeRange(bornTime - 1.0f, bornTime + 1.2f);
				key.SetCenter(new Vector2(0.3f * Screen.width, 0.5f * Screen.height));
				key.SetOffsetOtherX(0.4f);
				key.SetOffsetOtherY(0.0f);
				key.OnInit();
				
				seq.AddNode(key);
				
				if(i != m_cicleCnt-1)
				{
					bornTime += fTimeDe;
				}
			}
			
			IHelp.GetEventManager().PushOnce(bornTime + 1.5f, OnBeatKeyGroupEnd);
		}
		else if(2 == m_activePageIndex)
		{
			float fTimeDe = Mathf.Ceil(2.9f / fBeatTime) * fBeatTime;
			
			for(int i=0; i<m_cicleCnt; ++i)
			{
				// Every key on this page, including the first, is pushed 3 units later.
				bornTime += 3 * fBeatTime;
				
				CBeatKeyFollowDirect key = new CBeatKeyFollowDirect();				
				key.SetJudgeTime(bornTime);			
				key.SetTimeRange(bornTime - 1.0f, bornTime + 1.9f);
				key.SetCenter(new Vector2(0.725f * Screen.width, 0.5f * Screen.height));
				key.SetPingPongCount(1);
				key.SetTimePerCircle(1.2f);
				key.SetJudgePointCount(5);
				key.SetAngle(180.0f);
				key.SetLength(300);
				key.OnInit();
				
				seq.AddNode(key);
				
				if(i != m_cicleCnt-1)
				{
					bornTime += fTimeDe;
				}
			}
			
			// Fires 2.2 s after the last judge, which is later than the key's 1.9 s window.
			IHelp.GetEventManager().PushOnce(bornTime + 2.2f, OnBeatKeyGroupEnd);
		}
		else if(3 == m_activePageIndex)
		{
			float fTimeDe = Mathf.Ceil(3.4f / fBeatTime) * fBeatTime;
			
			for(int i=0; i<m_cicleCnt; ++i)
			{
				CBeatKeyHold key = new CBeatKeyHold();			
				key.SetJudgeTime(bornTime);			
				key.SetTimeRange(bornTime - 1.0f, bornTime + 2.4f);
				key.SetCenter(new Vector2(0.5f * Screen.width, 0.5f * Screen.height));
				key.SetJudgePointCount(6);
				key.SetHoldTime(1.2f);
				key.OnInit();
				
				seq.AddNode(key);
				
				if(i != m_cicleCnt-1)
				{
					bornTime += fTimeDe;
				}
			}
			
			// Fires 3.0 s after the last judge, which is later than the key's 2.4 s window.
			IHelp.GetEventManager().PushOnce(bornTime + 3.0f, OnBeatKeyGroupEnd);
		}
		else 
		{
			// An index outside 0–3 only logs; no keys or end event are scheduled.
			IHelp.GetLogManager().Log("[Error]:Intrduction Error Beatkey Index!!");
		}
	}
}
