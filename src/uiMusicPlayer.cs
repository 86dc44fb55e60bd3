/*
 * Background music player widget with previous, next and pause buttons, a track label and an
 * animated record and needle. OnPageInit resets state, registers s_instance and wires the button
 * listeners. Start then selects the first track. OnSelectMusic asks the resource manager to load
 * the clip asynchronously. The static OnMusicResourceResult plays it, records the active index and
 * schedules OnMusicPlayEnd for the clip length, which picks a random next track. Loaded clips are
 * tracked in a list of up to six ids so their cached resources can be released together.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;

public class uiMusicPlayer : MonoBehaviour
{
	// Use this for initialization
    public void OnPageInit()
	{
		// The static load callback reaches this window only through s_instance, so it must be set
		// before any load is requested.
		s_instance = this;
		m_curPlayingMusicID = 0;

		m_listMusicCache = new List<int>();

 		m_bMusicPlaying = false;
 		m_bIsPause = false;
        m_bShowBGM = false;

		OnInitTransRoot(this.transform);
	}
	void Start()
	{
		OnSelectMusic(CMusicManager.GetInstance().GetNextPlayMusicID());
	}
	public void OnInitTransRoot(Transform transRoot)
	{
		m_transformBGM = transRoot.Find("BgmInfo");
		if(null != m_transformBGM)
		{
			var trans = m_transformBGM.Find("btnPre");
			if(null != trans)
			{
				// Each listener is added with +=, so running this on the same transform again
				// would register duplicate handlers.
				UIEventListener.Get(trans.gameObject).onClick += OnClkPreSound;
			}
			trans = m_transformBGM.Find("btnNext");
			if(null != trans)
			{
				UIEventListener.Get(trans.gameObject).onClick += OnClkNextSound;
			}
			trans = m_transformBGM.Find("btnNext 1");
			if(null != trans)
			{
				UIEventListener.Get(trans.gameObject).onClick += OnClkPauseMusic;
			}
			m_labelSoundInfo = CMiscHelp.GetChildComponent<UILabel>(m_transformBGM,"labelSoundName");
		}

		Transform transButton = transRoot.Find("BgmBtn");
		if(null != transButton)
		{
			m_spriteCD = transButton.Find("root/btn1");
			m_spriteNeedle = transButton.Find("root/btn2");
			UIEventListener.Get(transButton.gameObject).onClick += OnClkBGMButton;
		}

		// 设置界面
		if(0 != m_curPlayingMusicID && null != m_labelSoundInfo)
		{
			CMusicDescription musicDesc = CMusicManager.GetInstance().GetMusicDescription(m_curPlayingMusicID);
			if(null != musicDesc)
			{
				m_labelSoundInfo.text = musicDesc._MusicName;
			}

		}


 	}
	void Update()
	{
 		if(m_bMusicPlaying && !m_bIsPause)
 		{
 			float time = Time.timeSinceLevelLoad;
			if(null != m_spriteNeedle)
			{
				// 2*(time%0.5) sweeps 0 to 1 every half second and feeds GetPingPong with the
				// values 4 and -4.
				m_spriteNeedle.localRotation = Quaternion.Euler(0,0, CMathHelp.GetPingPong(4,-4,2.0f*(time%0.5f))) ;
			}
			if(null != m_spriteCD)
			{
				// Goes from 360 down to 0 degrees over each 2 seconds, one full turn. Example: at
				// time 0.5 the angle is 360-90=270.
				m_spriteCD.localRotation = Quaternion.Euler(0,0,360 - (180.0f)*(time%2.0f));
			}
 		}

	}
	void OnDestroy()
	{
		// Cleared so a load that finishes after destruction is ignored by OnMusicResourceResult.
		s_instance = null;
	}

	static uiMusicPlayer s_instance;
	void OnClkBGMButton(GameObject go)
	{
		m_bShowBGM = !m_bShowBGM;
		CMiscHelp.SetActive(m_transformBGM,m_bShowBGM);
	}
	void OnClkPreSound(GameObject go)
	{
		OnSelectMusic(CMusicManager.GetInstance().GetPrePlayMusicID());
	}
	void OnClkNextSound(GameObject go)
	{
		OnSelectMusic(CMusicManager.GetInstance().GetNextPlayMusicID());
	}
	void OnClkPauseMusic(GameObject go)
	{
		m_bIsPause = !m_bIsPause;
		UISprite spPause = m_transformBGM.Find("btnNext 1").GetComponent<UISprite>();
		spPause.spriteName = m_bIsPause ? "bofangbutton": "zantingbutton";

		AudioSource audioSource;
        // The audio source is looked up by scene path, and the path depends on whether the
        // "waitingroom" level is loaded.
        if (CLevelManager.GetInstance().IsLevel("waitingroom"))
        {
            audioSource = GameObject.Find("MainCamera/AudioBG").GetComponent<AudioSource>();
        }
        else
        {
            audioSource = GameObject.Find("3DRoot/Audio").GetComponent<AudioSource>();
        }


		if(m_bIsPause)
		{
			audioSource.Pause();
			// Stops the end-of-track event so the player does not move to another track while
			// paused.
			IHelp.GetEventManager().StopEvent(OnMusicPlayEnd);
		}
		else
		{
			audioSource.Play();
			if(m_bMusicPlaying && null != audioSource.clip)
			{
				IHelp.GetEventManager().StopEvent(OnMusicPlayEnd);
				// Reschedules the end event for the remaining time only. Example: a 200-second
				// clip resumed at 50 seconds fires in 150 seconds.
				IHelp.GetEventManager().PushOnce(audioSource.clip.length - audioSource.time, OnMusicPlayEnd);
			}
		}
	}
	void OnSelectMusic(int musicID)
	{

		// When the current language is "CN_SIMPLIFIED", selecting a track always clears the pause
		// and loads. For any other language, a paused player only records the new id and returns
		// without loading.
		if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
		{
			if (m_bIsPause)
			{
				UISprite spPause = m_transformBGM.Find("btnNext 1").GetComponent<UISprite>();
				spPause.spriteName = "zantingbutton";
				m_bIsPause = false;
			}

			CMusicDescription musicDesc = CMusicManager.GetInstance().GetMusicDescription(musicID);
			if (null != musicDesc && null != m_labelSoundInfo)
			{
				m_labelSoundInfo.text = musicDesc._MusicName;
			}

			// Stays false until the load callback succeeds, which also stops the record and needle
			// animation in Update meanwhile.
			m_bMusicPlaying = false;
			m_curPlayingMusicID = musicID;

			// The music id is passed as user data so the callback knows which track finished
			// loading.
			IHelp.GetResManager().CreateResource("Sound/" + musicID, true, OnMusicResourceResult,musicID);
			
		}
		else
		{
			if (m_bIsPause)
			{
				UISprite spPause = m_transformBGM.Find("btnNext 1").GetComponent<UISprite>();
				spPause.spriteName = "bofangbutton";
				m_bIsPause = true;
			}

			CMusicDescription musicDesc = CMusicManager.GetInstance().GetMusicDescription(musicID);
			if (null != musicDesc && null != m_labelSoundInfo)
			{
				m_labelSoundInfo.text = musicDesc._MusicName;
			}
			
			m_bMusicPlaying = false;
			m_curPlayingMusicID = musicID;
			
			if (m_bIsPause)
			{
				return;
			}
			
			IHelp.GetResManager().CreateResource("Sound/" + musicID, true, OnMusicResourceResult, musicID);
		}
	}
	static void OnMusicResourceResult(string resName,UnityEngine.Object obj,int userData)
	{
		if(null == s_instance)
		{
			return;
		}

		// A null result means the load failed, and the else branch moves on to the next track
		// instead.
		if(null !=obj)
		{

			s_instance.m_bMusicPlaying = true;

			AudioClip clip = (AudioClip)obj;


		
			IHelp.GetSoundManager().PlayAsRoot(clip);



 			CMusicManager.GetInstance().SetActiveMusicIndex(CMusicManager.GetInstance().GetMusicIndex(userData));

			//外部事件改内部事件
			IHelp.GetEventManager().StopEvent(s_instance.OnMusicPlayEnd);
 			IHelp.GetEventManager().PushOnce(clip.length,s_instance.OnMusicPlayEnd);

			// 缓存6首音乐
			if(!s_instance.m_listMusicCache.Contains(userData))
			{
				// Once six ids are held, every cached sound in the list is cleared before the new
				// id is added. Example: loading a seventh distinct track empties the list and
				// leaves just that id.
				if(MusicCacheMax <= s_instance.m_listMusicCache.Count)
				{
					for(int i=0;i<s_instance.m_listMusicCache.Count;i++)
					{
						IHelp.GetResManager().ClearCache("Sound/" + s_instance.m_listMusicCache[i]);
					}

 					s_instance.m_listMusicCache.Clear();
				}
 				s_instance.m_listMusicCache.Add(userData);
 			}

		}
		else
		{

			s_instance.OnSelectMusic(CMusicManager.GetInstance().GetNextPlayMusicID());

		}
	}
	void OnMusicPlayEnd(bool firstCall,float fTimeDelta,int userData)
	{
		// The next track is chosen at random, not taken from the previous and next order used by
		// the buttons.
		OnSelectMusic(CMusicManager.GetInstance().GetRandomPlayMusicID());
	}


	private bool m_bShowBGM;
	private Transform m_transformBGM;
	private UILabel m_labelSoundInfo;
	private Transform m_spriteNeedle;
	private Transform m_spriteCD;

	private bool m_bMusicPlaying;
	private bool m_bIsPause;
	private const int MusicCacheMax = 6;
	private int m_curPlayingMusicID;
	private List<int> m_listMusicCache;
}
