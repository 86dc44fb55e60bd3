/*
 * Drives the in-game dance HUD: it finds its UI nodes, picks the panel for the current play mode,
 * and refreshes the score, section or time progress and combo display every frame. OnPageInit
 * fills the node fields, and Awake and Start then read them, so it has to run before Awake or
 * those calls dereference null. Update runs the score, section, combo and broadcast refreshers in
 * turn, and slides the score bars while the static move flags ask for it. Show-time banners are
 * driven by scene-effect callbacks and timed event-manager pushes. Broadcast slides are driven by
 * the system broadcast and its end callback.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Scene;

public class CGameDancing : MonoBehaviour 
{
	private GameObject m_ModeNormal;
	private GameObject m_ModeHeart;
	private GameObject m_ModeScore;
	private GameObject m_ModeBattle;
    private GameObject m_ModeGuildChallenge;

	private GameObject m_rootCrown;
	private GameObject m_rootTime;
	private UILabel m_musicTime;

	private GameObject m_rootSection;
	private UISprite m_CurSection;
	private UISprite m_MaxSection;

	private UISprite m_MyScore;
    private UILabel m_ScoreDesc;
	private UISprite m_SectionStep;

	
	
	private Transform m_ComboRoot;
	private Transform m_ComboLevel0;
	private Transform m_ComboLevel1;
	private Transform m_ComboLevel2;

    private Transform m_ComboRateRoot;
    private UISprite m_ComboRate0;
    private UISprite m_ComboRate1;

	private Transform m_ShowTime;
	private Transform m_RetunBt;
	private Transform[] m_ScoreRoot = null;
	private Transform m_labelHide;
	private Transform m_labelShow;
	private Transform m_labelFree;
	private Transform m_labelStand;
	/// <summary>
	/// Guards OnPageInit so the Find lookups run once, however many times it is called.
	/// </summary>
	private bool isPageInit = false;
    public void OnPageInit() 
    {
        if (isPageInit == false)
        {
            isPageInit = true;
            m_ModeNormal = transform.Find("Panel/DanceModeNormal").gameObject;
            m_ModeHeart = transform.Find("Panel/DanceModeHeart").gameObject;
            m_ModeScore = transform.Find("Panel/DanceModeScore").gameObject;
            m_ModeBattle = transform.Find("Panel/DanceModeBattle").gameObject;
            m_ModeGuildChallenge = transform.Find("Panel/DanceModeBOSS").gameObject;

            m_rootCrown = transform.Find("Panel/shared/uiRootMin/anchorBottom/scoreRoot1111").gameObject;
            m_rootTime = transform.Find("Panel/shared/uiRootMin/anchorBottom/timeRoot1111").gameObject;
            m_musicTime = transform.Find("Panel/shared/uiRootMin/anchorBottom/timeRoot1111/musicTime").GetComponent<UILabel>();
            m_rootSection = transform.Find("Panel/shared/uiRootMin/anchorRB/Section1111").gameObject;
            m_CurSection = transform.Find("Panel/shared/uiRootMin/anchorRB/Section1111/SpriteLeft").GetComponent<UISprite>();
            m_MaxSection = transform.Find("Panel/shared/uiRootMin/anchorRB/Section1111/SpriteRight").GetComponent<UISprite>();
            m_MyScore = transform.Find("Panel/shared/uiRootMin/anchorBottomLeft/Score/Sprite0").GetComponent<UISprite>();
            m_ScoreDesc = transform.Find("Panel/shared/uiRootMin/anchorBottomLeft/Score/root_LabelItem_007").GetComponent<UILabel>();
            m_SectionStep = transform.Find("Panel/shared/uiRootH/anchorBottom/root/SpriteStep").GetComponent<UISprite>();

            m_ComboRoot = transform.Find("Panel/shared/uiRootMin/anchorLeft/combo");
            m_ComboLevel0 = transform.Find("Panel/shared/uiRootMin/anchorLeft/combo/ComboRoot1");
            m_ComboLevel1 = transform.Find("Panel/shared/uiRootMin/anchorLeft/combo/ComboRoot2");
            m_ComboLevel2 = transform.Find("Panel/shared/uiRootMin/anchorLeft/combo/ComboRoot3");

            m_ComboRateRoot = transform.Find("Panel/shared/uiRootMin/anchorLeft/combo/WndComboRate");
            m_ComboRate0 = transform.Find("Panel/shared/uiRootMin/anchorLeft/combo/WndComboRate/comboRate0").GetComponent<UISprite>();
            m_ComboRate1 = transform.Find("Panel/shared/uiRootMin/anchorLeft/combo/WndComboRate/comboRate1").GetComponent<UISprite>();

            m_ShowTime = transform.Find("UIshowtime");
            // Every bar in this array moves vertically together in _AdjustScoreBarPos. Entries
            // whose path is not found stay null and are skipped there.
            m_ScoreRoot = new Transform[9];
            m_ScoreRoot[0] = transform.Find("Panel/DanceModeNormal/uiRootMin/anchorBottom/scoreRoot");
            m_ScoreRoot[1] = transform.Find("Panel/shared/uiRootMin/anchorRB/Section1111");
            m_ScoreRoot[2] = transform.Find("Panel/uiRootH/uiRootMin/anchorBottom/root");
            m_ScoreRoot[3] = transform.Find("Panel/shared/uiRootMin/anchorBottomLeft/Score");
            m_ScoreRoot[4] = transform.Find("Panel/DanceModeHeart/anchorBottom/scoreRoot");
            m_ScoreRoot[5] = transform.Find("Panel/shared/uiRootMin/anchorBottom/scoreRoot1111");
            m_ScoreRoot[6] = transform.Find("Panel/shared/uiRootMin/anchorBottom/timeRoot1111");
            m_ScoreRoot[7] = transform.Find("Panel/DanceModeBOSS/anchorBottom/scoreRoot");
            m_ScoreRoot[8] = transform.Find("Panel/DanceModeBattle/uiRootMin/anchorBottom/scoreRoot");

           
            // The return button is fetched through CMiscHelp while the camera and hide-scene
            // labels use plain Find. Each label pair is toggled so that exactly one of the two is
            // visible.
            m_RetunBt = CMiscHelp.GetChildComponent<Transform>(this.transform, "Panel/shared/uiRootMin/anchorTopRight/root/btn_Return");
            m_labelFree = transform.Find("Panel/shared/uiRootMin/anchorTopRight/root/btn_Camera/root/root_LabelItem_002");
            m_labelStand = transform.Find("Panel/shared/uiRootMin/anchorTopRight/root/btn_Camera/root/root_LabelItem_003");
            m_labelShow = transform.Find("Panel/shared/uiRootMin/anchorTopRight/root/btn_HideScene/root/root_LabelItem_000");
            m_labelHide = transform.Find("Panel/shared/uiRootMin/anchorTopRight/root/btn_HideScene/root/root_LabelItem_001");
        }
    }
   

	/// <summary>
	/// Resets the combo tracking so the first refresh sees a changed state. m_lastNotZero starts at
	/// -1, so the slide-out of a zero combo at startup measures from before time zero.
	/// </summary>
	void Awake () 
    {
	    m_bEnableUpdateCombo = true;
		m_lastComboPower = -1;
	    m_LastComboVal = 0;
        m_LastComboTriggerTime = 0;
        m_lastZero = 0;
        m_lastNotZero = -1;
        m_LastScore = 0;

        // Places the first score digit just right of the score caption, at the caption's x plus
        // its drawn pixel width, so the digits follow the caption whatever its length.
        m_MyScore.transform.localPosition = new Vector3(m_ScoreDesc.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(m_ScoreDesc), m_MyScore.transform.localPosition.y, m_MyScore.transform.localPosition.z);

        // m_ListScores holds one sprite per score digit. It starts with only the template digit,
        // and UpdateScore appends clones as the score gains digits.
        m_ListScores = new List<UISprite>();
        m_ListScores.Add(m_MyScore);
        
        m_v2ComboNum = Vector2.zero;
        // The list may already exist, because AddBroadTransform creates it on demand and can be
        // called before Awake.
        if (null == m_broadControlerList)
	    {
	        m_broadControlerList = new List<Transform>();
	    }

		// Starting label state: the hide-scene and stand labels show. The click handlers later
		// swap each pair.
		m_labelHide.gameObject.SetActive(true);
		m_labelShow.gameObject.SetActive(false);
		m_labelStand.gameObject.SetActive(true);
		m_labelFree.gameObject.SetActive(false);
	}

    void Start()
    {
		// The return-to-lobby button is shown only in qualifying games.
		if (CQualifyingManager.GetInstance().IsQualifyingGame)
		{
			CMiscHelp.SetActive(m_RetunBt, true);
		}
		else
		{
			CMiscHelp.SetActive(m_RetunBt, false);
		}

        ENUM_PLAY_MODE danceMode = CDanceModeManager.PlayMode;
        // In personal PVE only the panel matching the play mode is made active. Any other PVE mode
        // activates the boss panel and leaves the four mode panels unchanged.
        if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
        {
            CMiscHelp.SetActive(m_ModeNormal, ENUM_PLAY_MODE.PLAY_MODE_NORMAL == danceMode);
            CMiscHelp.SetActive(m_ModeHeart, ENUM_PLAY_MODE.PLAY_MODE_HEART == danceMode);
            CMiscHelp.SetActive(m_ModeScore, ENUM_PLAY_MODE.PLAY_MODE_SCORE == danceMode);
            CMiscHelp.SetActive(m_ModeBattle, ENUM_PLAY_MODE.PLAY_MODE_BATTLE == danceMode);
        }
        else
        {
            CMiscHelp.SetActive(m_ModeGuildChallenge, true);
        }

        // Classic key mode opens its own beat-key page. UpdateMyCombo also hides the combo-rate
        // display in this mode.
        if (ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_BeatKeyClassical);
        }
        

        m_targetDanceMode = SetActiveDanceMode(CDanceModeManager.PlayMode);
        
        Rect rc = new Rect();
        // The size of the COMBO_1 atlas image becomes the base scale for every combo digit sprite.
        // UpdateMyCombo multiplies it by the bounce factors.
        CUIAtlasHelp.GetImageRect(ref rc, "ui/GameStage/gameStage", "COMBO_1");
        m_v2ComboNum.x = rc.width;
        m_v2ComboNum.y = rc.height;

        CMiscHelp.SetActive(m_ShowTime, false);

        // These callbacks hide the show-time banner when the default effect runs, and schedule it
        // when show time begins.
        CSceneEffectManager.GetInstance().RegisterDefaultTimeCallback(OnDefaultEffect);
        CSceneEffectManager.GetInstance().RegisterShowTimeCallback(OnShowTime);
    }


    /// <summary>
    /// Only maps the play mode to its panel and activates nothing itself; callers do that. In
    /// personal PVE a mode outside the four listed returns null, and callers skip a null result.
    /// </summary>
    GameObject SetActiveDanceMode(ENUM_PLAY_MODE danceMode)
    {
        if (CPveManager.CurMode == PVE_MODE.PVE_MODE_PERSONAL)
        {
            switch (danceMode)
            {
                case ENUM_PLAY_MODE.PLAY_MODE_NORMAL:
                    return m_ModeNormal;
                case ENUM_PLAY_MODE.PLAY_MODE_HEART:
                    return m_ModeHeart;
                case ENUM_PLAY_MODE.PLAY_MODE_SCORE:
                    return m_ModeScore;
                case ENUM_PLAY_MODE.PLAY_MODE_BATTLE:
                    return m_ModeBattle;
            }
            return null;
        }
        else
        {
            return m_ModeGuildChallenge;            
        }
        
    }
	void OnDefaultEffect(float fTimeDuration)
	{
        m_ShowTime.gameObject.SetActive(false);
	}
	/// <summary>
	/// Waits 0.15 seconds before the banner appears. OnUIShowTimeStart then schedules its own hide
	/// 4.2 seconds later.
	/// </summary>
	void OnShowTime(float fTimeDuration)
	{
		IHelp.GetEventManager().PushOnce(0.15f, OnUIShowTimeStart);
	}

	void OnUIShowTimeStart(bool firstCall, float fTimeDelta, int userData)
	{
		// The banner animation is reset before the object is activated, so every show time replays
		// it from the start.
		CMiscHelp.ResetAnim(m_ShowTime.gameObject);
		m_ShowTime.gameObject.SetActive(true);
		IHelp.GetEventManager().PushOnce(4.2f, OnUIShowTimeEnd);
	}

	void OnUIShowTimeEnd(bool firstCall, float fTimeDelta, int userData)
	{
		// Checked because this runs 4.2 seconds after being scheduled.
		if (null != m_ShowTime)
		{
			m_ShowTime.gameObject.SetActive(false);
		}
	}

    
    /// <summary>
    /// Registers an extra transform to ride up and down with the score bars while a broadcast
    /// shows. Duplicates are ignored, so registering the same transform again has no effect.
    /// </summary>
    public void AddBroadTransform(Transform trans)
    {
		if(null == m_broadControlerList)
		{
			m_broadControlerList = new List<Transform>();
		}
		if(!m_broadControlerList.Contains(trans))
        {
            m_broadControlerList.Add(trans);
        }
    }
    GameObject m_targetDanceMode = null;
    GameObject m_KeyClassical = null;
    List<Transform> m_broadControlerList;
    /// <summary>
    /// Resolves the mode panel on demand when Start has not yet set it, then activates it and
    /// forwards OnInit; a panel without that handler is not an error. If a broadcast is already
    /// playing, it starts one here and raises the score bars.
    /// </summary>
    void OnInit()
    {
        if (null == m_targetDanceMode)
        {
            m_targetDanceMode = SetActiveDanceMode(CDanceModeManager.PlayMode);
        }
        if (null != m_targetDanceMode)
        {
            CMiscHelp.SetActive(m_targetDanceMode, true);
            m_targetDanceMode.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
        }

        if (CSystemBroadCast.GetInstance().IsPlaying())
        {
            Vector3 prev = Vector3.zero;
            Vector3 next = Vector3.zero;

            // Screen-centered coordinates: the broadcast runs between points 320 scaled units in
            // from the left and right edges and 15 units above the bottom edge. The vertical
            // offset uses the smaller of the two axis scales.
            float halfScrW = 0.5f * Screen.width;
            float halfScrH = 0.5f * Screen.height;

            float scaleX = CAppOSHelp.GetRealScaleX();
            float scaleY = CAppOSHelp.GetRealScaleY();
            float scale = Mathf.Min(scaleX, scaleY);

            prev.Set(-halfScrW + 320.0f*scaleX, -halfScrH + 15.0F*scale, -8.0f);
            next.Set(halfScrW - 320.0f*scaleX, -halfScrH + 15.0F * scale, -8.0f);

            // These static flags make Update raise the score bars from 0 to 34 over
            // CHANGE_HEIGHT_TIME, freeing room for the broadcast.
            s_NeedMove = true;
            s_IsMoveUp = true;
            s_TimeElapsed = 0f;

            CSystemBroadCast.GetInstance().TryMove(prev, next, OnCallSystemBroadCastEnd);
        }

    }
    /// <summary>
    /// Sends EnableSolid or DisableSolid to the scene root. If there is no scene object, nothing is
    /// sent and the labels keep their state.
    /// </summary>
    void OnClkEnableScene(bool bCheck)
    {
        CSceneModelObj sceneObj = IHelp.GetSceneManager().GetSceneObj();
        Transform root = sceneObj != null ? sceneObj.GetTransform() : null;
        if (null != root)
        {
            root.SendMessage(bCheck ? "EnableSolid" : "DisableSolid", SendMessageOptions.DontRequireReceiver);
            if (bCheck)
            {
				m_labelShow.gameObject.SetActive(false);
				m_labelHide.gameObject.SetActive(true);
            }
            else
            {
				m_labelShow.gameObject.SetActive(true);
				m_labelHide.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggles the scripted camera. When the movie system or its "camera" sequence is missing, the
    /// method returns before touching anything, labels included.
    /// </summary>
    void OnClkEnableCamera(bool bEnable)
    {
        CAnimSystem mainAnim = IHelp.GetMovieSystem();
        CAnimSequence camAnimSeq = mainAnim != null ? mainAnim.GetSequence("camera") : null;
        if (null == camAnimSeq)
        {
            return;
        }

        camAnimSeq.SetEnable(bEnable);

        Camera cam = IHelp.Get3DSceneCamera();
        Animation comAnim = null != cam ? cam.gameObject.GetComponent<Animation>() : null;
        if (null != comAnim)
        {
            comAnim.enabled = bEnable;
        }

        if (bEnable)
        {
			m_labelFree.gameObject.SetActive(false);
			m_labelStand.gameObject.SetActive(true);

            // On re-enable, every camera node is seeked to the current movie time so the scripted
            // camera rejoins the playback instead of resuming from where it was disabled.
            float curTime = mainAnim.Tell();
            for (int ia = 0, numa = camAnimSeq.GetNodeCount(); ia < numa; ++ia)
            {
                CAnimNode a = camAnimSeq.GetNode(ia);
                if (null != a)
                {
                    a.Seek(curTime);
                }
            }
        }
        else
        {
			m_labelFree.gameObject.SetActive(true);
			m_labelStand.gameObject.SetActive(false);

            // On disable, the camera is put back to its start state through the CGameMain
            // component on the LogicRoot object, if one is found.
            GameObject logicRoot = GameObject.Find("LogicRoot");
            CGameMain gameMain = null != logicRoot ? logicRoot.GetComponent<CGameMain>() : null;
            if (null != gameMain)
            {
                gameMain.ResumeCameraStartState();
            }
        }
    }
    /// <summary>
    /// Works like OnInit: resolves and activates the mode panel, then forwards the section-result
    /// message to it.
    /// </summary>
    void OnSectionResult()
    {
        if (null == m_targetDanceMode)
        {
            m_targetDanceMode = SetActiveDanceMode(CDanceModeManager.PlayMode);
        }
        if(null !=  m_targetDanceMode)
        {
            CMiscHelp.SetActive(m_targetDanceMode, true);
            m_targetDanceMode.SendMessage("OnSectionResult", SendMessageOptions.DontRequireReceiver);
        }
    }
    void OnReturnToLobbyBtClick()
    {
		CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "ingame_quit_confirm_tips", OnQuitConfirmCallBack);
    }


    /// <summary>
    /// Acts only on confirm, and only when the net state is not already waiting for lobby login, so
    /// repeated confirms do not set it twice. It sets that state and flushes a one-value data
    /// array.
    /// </summary>
    void OnQuitConfirmCallBack(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed)
        {
            return;
        }
        
        if (CRoot.GetInstance().GetNetControl().GetNetState() != enumNetState.enumNetStateWaittingLoginLobby)
        {
            CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);

            CDataArray arg = new CDataArray();
            arg.Push(100);
            arg.Flush();
        }
    }

    /// <summary>
    /// These statics are shared by every instance. The static end callback can therefore flag the
    /// move without holding an instance, and OnInit, OnSystemBroadCastEnd and UpdateSystemBroadCast
    /// all reset the same slide.
    /// </summary>
    private static readonly float CHANGE_HEIGHT_TIME = 0.4f;
    private static bool s_IsMoveUp = true;
    private static bool s_NeedMove = false;
    private static float s_TimeElapsed = 0.0f;
    /// <summary>
    /// Static callback given to the broadcast. It locates the GameDancing node under the UI camera
    /// and forwards the end through SendMessage, reaching OnSystemBroadCastEnd on this component.
    /// </summary>
    static void OnCallSystemBroadCastEnd()
    {
        Transform danceModeNode = CMiscHelp.FindTransFromUICamera("GameDancing");
        if (null != danceModeNode)
        {
            danceModeNode.SendMessage("OnSystemBroadCastEnd", SendMessageOptions.DontRequireReceiver);
        }

    }
    void OnSystemBroadCastEnd()
    {
        //播放完成，放下去
        s_NeedMove = true;
        s_IsMoveUp = false;
        s_TimeElapsed = 0f;
    }

    /// <summary>
    /// Polled each frame. Whenever the broadcast reports a showable item, the slide restarts upward
    /// from elapsed zero and the broadcast is invoked with positions it supplies.
    /// </summary>
    void UpdateSystemBroadCast()
    {
        if (CSystemBroadCast.GetInstance().IfShowValid())
        {
            //播放
            Vector3 prev = Vector3.zero;
            Vector3 next = Vector3.zero;
            s_NeedMove = true;
            s_IsMoveUp = true;
            s_TimeElapsed = 0f;

            CSystemBroadCast.GetInstance().GetBroadCastPos(ref prev, ref next);

            CSystemBroadCast.GetInstance().Invok(prev, next, true, OnCallSystemBroadCastEnd);
        }
    }


	private int m_LastScore;
	private List<UISprite> m_ListScores;
    /// <summary>
    /// Nothing refreshes while there is no beat-key manager, including the score-bar slide.
    /// </summary>
    void Update()
    {
        if (ZaldaDor.IHelp.GetBeatKeyManager() == null)
        {
            return;
        }

        UpdateScore();
        UpdateMusicSection();
		UpdateMyCombo();

        UpdateSystemBroadCast();

        if (s_NeedMove)
        {
            _AdjustScoreBarPos(Time.deltaTime);
        }
    }
    /// <summary>
    /// Score mode shows the remaining music time and fills the step bar by music progress. Other
    /// modes show the current and total section icons and fill by progress within the current
    /// section.
    /// </summary>
    void UpdateMusicSection()
    {
        if (ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode)
        {
            CMiscHelp.SetActive(m_rootCrown, false);
            CMiscHelp.SetActive(m_rootTime, true);
            CMiscHelp.SetActive(m_rootSection, false);

            float startTime = 0;
            float endTime = 0;
            IHelp.GetMovieSystem().GetSequenceTimeRange("musicSection", ref startTime, ref endTime);
            float curTime = IHelp.GetMovieSystem().Tell();

            float rate = 0;
            string time = "0:00";
            // Example: endTime 200 and curTime 50 give rate 0.25, a bar scale of 240 and 150
            // seconds left, shown as "2:30". Past endTime, or with no range, the text stays "0:00"
            // and rate stays 0.
            if (endTime > 0 && curTime <= endTime)
            {
                rate = curTime / (endTime);

                float timeLeft = endTime - curTime;
                int min = Mathf.FloorToInt(timeLeft / 60.0f);
				int second = Mathf.FloorToInt(timeLeft % 60.0f);

				time = string.Format("{0}:{1:D2}", min, second);
            }

            // Clamped to at least 1 so the bar scale never reaches zero, even at the very start.
            CMiscHelp.SetObjectScaleX(m_SectionStep.gameObject, Mathf.Clamp(960.0f * rate, 1.0f, 960.0f));
            m_musicTime.text = time;
        }
        else
        {
            CMiscHelp.SetActive(m_rootCrown, true);
            CMiscHelp.SetActive(m_rootTime, false);
            CMiscHelp.SetActive(m_rootSection, true);

            int curSection = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
            int sectionCount = CDanceModeManager.GetDanceModeIns().GetSectionCount();
            // The current section index is zero-based, so it is shown plus one; the count is shown
            // as is.
            m_CurSection.spriteName = "icon_" + (curSection + 1).ToString();
            m_MaxSection.spriteName = "icon_" + sectionCount.ToString();


            float rate = 0.0f;
            
            float curTime = 0;
            float totalTime = 0;
            // Rate stays 0 when the section time lookup fails, which leaves the bar at the minimum
            // width of 1.
            if (CBeatKeyManager.GetSectionTime(curSection, ref curTime, ref totalTime))
            {
                rate = curTime / totalTime;
            }
            CMiscHelp.SetObjectScaleX(m_SectionStep.gameObject, Mathf.Clamp(960.0f * rate, 1.0f, 960.0f));
        }
    }

    /// <summary>
    /// Rebuilds digit sprites only when the score changes. Each character of the decimal string
    /// becomes a sprite name. For example, 1234 sets sprites 0 to 3 to "1", "2", "3" and "4".
    /// </summary>
    void UpdateScore()
    {
        if (ZaldaDor.IHelp.GetBeatKeyManager() == null)
        {
            return;
        }

        int curScore = ZaldaDor.IHelp.GetBeatKeyManager().GetCtrlNode().GetScore();
        if (curScore != m_LastScore)
        {
            m_LastScore = curScore;
            char[] szScore = m_LastScore.ToString().ToCharArray();
            for (int i = 0; i < szScore.Length; ++i)
            {
                // Once the score has more digits than there are sprites, a clone of the template
                // is appended. It sits right of the previous digit, offset by its own x scale, and
                // shares the template's parent, scale, rotation and height. Sprites are never
                // removed.
                if (m_ListScores.Count <= i)
                {
                    GameObject newScore = (GameObject)CMiscHelp.Instantiate(m_MyScore.gameObject);
                    newScore.name = "Sprite" + (i + 1).ToString();
                    newScore.transform.parent = m_ListScores[0].transform.parent;
                    newScore.transform.localScale = m_ListScores[0].transform.localScale;
                    newScore.transform.localRotation = m_ListScores[0].transform.localRotation;
                    Vector3 pos = new Vector3(m_ListScores[i-1].transform.localPosition.x + newScore.transform.localScale.x,
                        m_ListScores[0].transform.localPosition.y, m_ListScores[0].transform.localPosition.z);
                    newScore.transform.localPosition = pos;
                    UISprite us = newScore.GetComponent<UISprite>();
                    m_ListScores.Add(us);
                }
                m_ListScores[i].spriteName = szScore[i].ToString();
            }
        }
    }

	private bool m_bEnableUpdateCombo = true;
	

	/// <summary>
	/// m_lastComboPower caches the displayed ratio so the bonus sprite names change only when it
	/// changes. m_lastZero and m_lastNotZero record the last frame times the combo was zero or
	/// positive, and they drive the slide timings.
	/// </summary>
	private int m_lastComboPower = -1;
    private int m_LastComboVal = 0;
    private float m_LastComboTriggerTime = 0;
    private Vector2 m_v2ComboNum = Vector2.zero;
    private float m_lastZero = 0;
    private float m_lastNotZero = -1;

    /// <summary>
    /// Timings are in seconds and the distance is in local units. A digit bounce lasts 0.6 of a
    /// normalised span reached in 0.4 seconds, so it ends after 0.24 seconds.
    /// </summary>
    private const float s_ComboRootMoveTime = 0.3f;
    private const float s_ComboRootFarDis = 220.0f;
    private const float s_ComboBoundInTime = 0.4f;
    private const float s_ComboBoundDuration = 0.6f;
    private const float s_ComboMaxScaleX = 1.2f;
    private const float s_ComboMaxScaleY = 1.6f;
	/// <summary>
	/// Each frame this refreshes the combo display: the score-ratio badge, the level root chosen by
	/// combo step, the slide in or out, and up to three bouncing digits. It is disabled during the
	/// PVE guide, and in classic key mode it only hides the rate badge.
	/// </summary>
	void UpdateMyCombo()
	{
        if (!m_bEnableUpdateCombo || CDanceModeManager.KeyMode == ENUM_KEY_MODE.KEY_MODE_CLASSICS)
		{
            m_ComboRateRoot.gameObject.SetActive(false);
            return;
		}

        float curTime = CRoot.GetInstance().Tell();
        int curCombo = ZaldaDor.IHelp.GetBeatKeyManager() != null ? ZaldaDor.IHelp.GetBeatKeyManager().GetCombo() : 0;
        // Exactly one of the two timestamps advances each frame. The slide animations measure time
        // since the other state was last seen.
        if (0 >= curCombo)
        {
            m_lastZero = curTime;
        }
        else
        {
            m_lastNotZero = curTime;
        }

        // During show time the combo is hidden. Its value is reset, so the first combo after show
        // time counts as a change and bounces.
        if (CSceneEffectManager.GetInstance().IsInShowTime())
        {
            m_ComboRoot.gameObject.SetActive(false);
            m_LastComboVal = 0;
            m_LastComboTriggerTime = curTime;
            return;
        }
        else
        {
            m_ComboRoot.gameObject.SetActive(true);
        }

        // The ratio badge appears only above a combo of 1. Example: ratio 23 gives one = 3 and
        // zero = 2, so comboRate0 shows "bonus3" and comboRate1 shows "bonus2".
        if (1 < curCombo)
        {
            m_ComboRateRoot.gameObject.SetActive(true);
            int comboPower = CDanceScoreRatio.GetInstance().GetSelfScoreRatio(curCombo);
            if(comboPower != m_lastComboPower)
            {
				m_lastComboPower = comboPower;

				int one = m_lastComboPower % 10;
				int zero = m_lastComboPower / 10;
				m_ComboRate0.spriteName = "bonus" + one;
				m_ComboRate1.spriteName = "bonus" + zero;
            }
        }
        else
        {
            m_ComboRateRoot.gameObject.SetActive(false);
        }
        

		string prefix = "COMBO";
        // The combo step picks both the visible level root and the sprite-name prefix: step 0 uses
        // "COMBOa_", step 1 uses "COMBO_", and any other step uses "COMBOc_".
        int comboStep = ZaldaDor.IHelp.GetBeatKeyManager().GetComboStep();

		Transform curRoot = null;

		if(0 == comboStep)
		{
			prefix += "a_";
			m_ComboLevel1.gameObject.SetActive(false);
			m_ComboLevel2.gameObject.SetActive(false);
			m_ComboLevel0.gameObject.SetActive(true);

			curRoot = m_ComboLevel0;
		}
		else if(1 == comboStep)
		{
			prefix += "_";
			m_ComboLevel0.gameObject.SetActive(false);
			m_ComboLevel2.gameObject.SetActive(false);
			m_ComboLevel1.gameObject.SetActive(true);

			curRoot = m_ComboLevel1;
		}
		else
		{
			prefix += "c_";
			m_ComboLevel0.gameObject.SetActive(false);
			m_ComboLevel1.gameObject.SetActive(false);
			m_ComboLevel2.gameObject.SetActive(true);

			curRoot = m_ComboLevel2;
		}

		UISprite comboStatic = curRoot.Find("comboStatic").GetComponent<UISprite>();
		UISprite combo0 = curRoot.Find("combo0").GetComponent<UISprite>();
		UISprite combo1 = curRoot.Find("combo1").GetComponent<UISprite>();
		UISprite combo2 = curRoot.Find("combo2").GetComponent<UISprite>();

        //combo = 0, static ani there a while, and then move away.
        //combo != 0, move in
        if (0 >= curCombo)
        {
            // For 0.3 seconds after the last positive combo, a "COMBO_0" sprite slides left.
            // Example: 0.15 seconds gives x = -110 of the -220 target. After that every digit is
            // hidden, but the root stays where the slide left it.
            float offset = curTime - m_lastNotZero;
            if (s_ComboRootMoveTime > offset)
            {
                comboStatic.gameObject.SetActive(true);
                combo0.gameObject.SetActive(false);
                combo1.gameObject.SetActive(false);
                combo2.gameObject.SetActive(true);
                combo2.spriteName = "COMBO_0";

                Vector3 pos = m_ComboRoot.localPosition;
				pos.x = Mathf.Lerp(0, -s_ComboRootFarDis, offset / s_ComboRootMoveTime);
                m_ComboRoot.localPosition = pos;
            }
            else
            {
                comboStatic.gameObject.SetActive(false);
                combo0.gameObject.SetActive(false);
                combo1.gameObject.SetActive(false);
                combo2.gameObject.SetActive(false);
            }
        }
        else
        {
            comboStatic.gameObject.SetActive(true);

            // Slides in from -220 to 0 over 0.3 seconds measured from the last zero-combo frame,
            // then stays pinned at 0.
            float offset = curTime - m_lastZero;
            if (offset < s_ComboRootMoveTime)
            {
                Vector3 pos = m_ComboRoot.localPosition;
                pos.x = Mathf.Lerp(-s_ComboRootFarDis, 0, offset / s_ComboRootMoveTime);
                m_ComboRoot.localPosition = pos;
            }
            else
            {
                Vector3 pos = m_ComboRoot.localPosition;
                pos.x = 0;
                m_ComboRoot.localPosition = pos;
            }

            // Each combo change restarts the bounce clock. Example: 0.12 seconds later, fOut is
            // 0.3 and the ping-pong input is 0.5. From 0.24 seconds on, fOut reaches 0.6 and both
            // scales are 1.
            if (m_LastComboVal != curCombo)
            {
                m_LastComboVal = curCombo;
                m_LastComboTriggerTime = curTime;
            }

            float delta = curTime - m_LastComboTriggerTime;

            float fOut = Mathf.Clamp(delta / s_ComboBoundInTime, 0.0f, 1.0f);
            float scx = (s_ComboBoundDuration <= fOut) ? 1.0f : CMathHelp.GetPingPong(1.0f, s_ComboMaxScaleX, fOut / s_ComboBoundDuration);
            float scy = (s_ComboBoundDuration <= fOut) ? 1.0f : CMathHelp.GetPingPong(1.0f, s_ComboMaxScaleY, fOut / s_ComboBoundDuration);

            // Splits the combo into ones, tens and hundreds. Example: 123 gives bi = 3, si = 2 and
            // gi = 1.
            int bi = curCombo % 10;
            int si = (curCombo / 10) % 10;
            int gi = curCombo / 100;

            float draw_pos_x = 0.0f;

			Vector3 v_scale = Vector3.zero;
			v_scale.x = scx * m_v2ComboNum.x;
			v_scale.y = scy * m_v2ComboNum.y;
			v_scale.z = 1.0f;

            // The leading digit always goes in combo2 and the following digits go rightward into
            // combo1 and combo0. Each next digit sits one scaled width minus 4 units right of the
            // previous one, so they overlap slightly.
            if (1 <= gi)
            {
                combo2.gameObject.SetActive(true);
                combo2.spriteName = prefix + gi.ToString();
                combo2.transform.localScale = v_scale;
                draw_pos_x = combo2.transform.localPosition.x + v_scale.x - 4.0f;

                combo1.gameObject.SetActive(true);
                combo1.spriteName = prefix + si.ToString();
                combo1.transform.localScale = v_scale;
                Vector3 w1_pos = combo1.transform.localPosition;
                w1_pos.x = draw_pos_x;
                combo1.transform.localPosition = w1_pos;
                draw_pos_x += v_scale.x;
                draw_pos_x -= 4.0f;

                combo0.gameObject.SetActive(true);
                combo0.spriteName = prefix + bi.ToString();
                combo0.transform.localScale = v_scale;
                Vector3 w0_pos = combo0.transform.localPosition;
                w0_pos.x = draw_pos_x;
                combo0.transform.localPosition = w0_pos;
            }
            else if (1 <= si)
            {
                combo2.gameObject.SetActive(true);
                combo2.spriteName = prefix + si.ToString();
                combo2.transform.localScale = v_scale;
                draw_pos_x = combo2.transform.localPosition.x + v_scale.x - 4.0f;

                combo1.gameObject.SetActive(true);
                combo1.spriteName = prefix + bi.ToString();
                combo1.transform.localScale = v_scale;
                Vector3 w1_pos = combo1.transform.localPosition;
                w1_pos.x = draw_pos_x;
                combo1.transform.localPosition = w1_pos;

                combo0.gameObject.SetActive(false);
            }
            else
            {
                combo2.gameObject.SetActive(true);
                combo2.spriteName = prefix + bi.ToString();
                combo2.transform.localScale = v_scale;

                combo1.gameObject.SetActive(false);
                combo0.gameObject.SetActive(false);
            }
        }
	}
    /// <summary>
    /// Freezes combo refresh for the PVE guide and shows only the static combo label on level 0.
    /// OnEndPVEGuide clears the freeze.
    /// </summary>
    public void OnBeginPVEGuide()
    {
        m_ComboRoot.gameObject.SetActive(true);

        m_ComboLevel1.gameObject.SetActive(false);
        m_ComboLevel2.gameObject.SetActive(false);
        m_ComboLevel0.gameObject.SetActive(true);

		m_bEnableUpdateCombo = false;

		m_ComboLevel0.Find("comboStatic").gameObject.SetActive(true);
		m_ComboLevel0.Find("combo0").gameObject.SetActive(false);
		m_ComboLevel0.Find("combo1").gameObject.SetActive(false);
		m_ComboLevel0.Find("combo2").gameObject.SetActive(false);
    }
    /// <summary>
    /// Resumes PVE and hides the combo root until UpdateMyCombo, enabled again here, shows it on
    /// the next frame outside show time.
    /// </summary>
    void OnEndPVEGuide()
    {
        GameStagePVE.ResumePVE();

        m_ComboRoot.gameObject.SetActive(false);

		m_bEnableUpdateCombo = true;
    }
    /// <summary>
    /// Moves every score bar and registered broadcast transform to the same local y. Moving up goes
    /// from 0 to 34 and moving down goes from 34 to 0, both over CHANGE_HEIGHT_TIME.
    /// </summary>
    private void _AdjustScoreBarPos(float deltaTime)
    {
        if (null == m_ScoreRoot)
        {
            return;
        }

        s_TimeElapsed += deltaTime;
        float fFrom = 34.0f;
        float fTo = 0.0f;
        if (s_IsMoveUp)
        {
            fFrom = 0.0f;
            fTo = 34.0f;
        }
        // Example: 0.2 seconds elapsed gives t = 0.5 and a height of 17. Mathf.Lerp clamps t to 1,
        // so once 0.4 seconds have passed the height equals the target and the move flag clears.
        float t = s_TimeElapsed / CHANGE_HEIGHT_TIME;
        float fCurH = Mathf.Lerp(fFrom, fTo, t);
        if (fCurH == fTo)
        {
            s_NeedMove = false;
        }

        float newposY = Mathf.Clamp(fCurH, 0.0F, 34.0F);

		for (int i = 0, count = m_ScoreRoot.Length; i < count; ++i)
		{
			Transform e = m_ScoreRoot[i];
			if (null == e)
			{
                continue;
			}
			CMiscHelp.SetObjectPositionY(e.gameObject, newposY);
		}

        if (null != m_broadControlerList)
        {
            for (int i = 0; i < m_broadControlerList.Count; i++)
            {
                Transform node = m_broadControlerList[i];
                if (null != node)
                {
                    CMiscHelp.SetObjectPositionY(node.gameObject, newposY);
                }
            }
        }
    }

}
