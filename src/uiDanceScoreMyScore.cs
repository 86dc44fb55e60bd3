/*
 * Drives the dance result page. Start reads the finished round's totals and picks either a grade
 * sprite or, in heart mode, a team win/lose/draw sprite. It also fills in the song name, BPM,
 * cover image and ranked-match panels, and starts result animations on the roles. A timed chain
 * follows: while the score sound plays, Update counts the shown score up through OnCalcScore.
 * OnTellPlayMyLevel then reveals the grade, and OnTellNextRole pulses each role window via
 * OnTellUIRoleAnim. Update also runs a ten-second countdown that calls OnClkContinue, and
 * OnPageInit must bind the widgets and audio clips before Awake and Start use them.
 */
using System;
using System.Web;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Logic;
using ZaldaDor.Net;

public class uiDanceScoreMyScore : MonoBehaviour
{
    /// <summary>
    /// Template digit sprite named Result0; OnCalcScore clones it for every higher digit and sizes
    /// all digits from its texture.
    /// </summary>
    private Transform m_ObjZero;//分数原点

    private UILabel m_LabelMusicName;//歌曲名称
    private UILabel m_LabelBPM;//当前音乐Bpm
    private UISprite m_MyLevel;//我的名次
    private UITexture m_MusicICON;//效果图
    private uiDanceRevenue m_RevenueDetail;//连击奖励
    private UISprite m_SpriteTime;//倒计时

    private AudioClip m_Audio0;//calcscore
    private AudioClip m_Audio1;//cool
    private AudioClip m_Audio2;//calcScoreResult

    /// <summary>
    /// Four role windows that OnTellNextRole pulses in turn; the array index reaches
    /// OnTellUIRoleAnim as the event userData.
    /// </summary>
    private GameObject[] m_WndRoles;
    private UILabel m_MsgType;//分数公式

	/// <summary>
	/// Start chooses the shown entry with an index, so this lose/draw/win order must stay in step
	/// with the PkResult mapping there.
	/// </summary>
	private GameObject[] m_PlayResultAni;//玩家游戏结果动画GameObject[0]是lose,GameObject[1]是draw,GameObject[2]是win
	
	private GameObject m_LadderLevelRoot;
	private UILabel m_LadderLevelTag;
	private UILabel m_LadderLevelSign;
	/// <summary>
	/// Two star objects; the number shown equals the non-legend star change of a ranked match.
	/// </summary>
	private GameObject[] m_LadderStar;
	
	private UILabel m_LadderWinCntTag;
    private UILabel m_shareLabel;//分享

    /// <summary>
    /// Taken from the score sound's length, so the count-up ends when that sound ends.
    /// </summary>
    private float c_iAnimTime;//计算分数总时间

    private int m_MyScore;

    /// <summary>
    /// Seconds elapsed in the count-up; OnCalcScore sets it to -1 when done, and Update only
    /// advances it while it is above -0.5.
    /// </summary>
    private float m_TimeLabor;
    private float m_ContinueTime;	// >0 : 倒计时中 , [-1 , -2) : 已触发跳转 且 倒计时停止更新

    /// <summary>
    /// Next role window for OnTellNextRole; it steps by 2 in heart mode and by 1 otherwise.
    /// </summary>
    private int m_RoleIndex;

    /// <summary>
    /// Makes OnPageInit run its lookups only once.
    /// </summary>
    private bool m_IsPageInit = false;

    /// <summary>
    /// Reads m_Audio0.length, which OnPageInit assigns, so OnPageInit has to run before Awake.
    /// </summary>
    private void Awake()
    {
        m_RoleIndex = 0;
        m_ContinueTime = 9.9999f;
        c_iAnimTime = m_Audio0.length;
    }
    private void Start()
    {
        // iSearchType starts at 4 and is passed by ref, so PlayDanceScoreAnim later receives
        // whatever value the lookup leaves in it.
        long iUserId = IHelp.GetMainRole().GetUserId();
        int iSearchType = 4;
        m_ContinueTime = 9.9999f;
        CRoleBeatKeyData_Total my_data = CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(iUserId, ref iSearchType);

        // Heart mode is a team match: the page shows which team won instead of a beat grade.
        if (CDanceModeManager.PlayMode == ENUM_PLAY_MODE.PLAY_MODE_HEART)
        {
            // 提前解析每支队伍的winCount最大值、分数情况
            int winCntAll_team0 = 0;
            int winCntAll_team1 = 0;
            int winCntAll_team2 = 0;
            int winScoreAll_team1 = 0;
            int winScoreAll_team2 = 0;
            // For each team it keeps the highest single-player winCount and the sum of scores;
            // players whose TeamId is not 1 or 2 are left out of the team values.
            for (int i = 0; i < CDanceModeManager.GetDanceModeIns().GetData_TotalCount(); i++)
            {
                CRoleBeatKeyData_Total total_Data = CDanceModeManager.GetDanceModeIns().GetData_TotalByIndex(i);
                if (null != total_Data)
                {
                    winCntAll_team0 = Mathf.Max(winCntAll_team0, total_Data.winCount);

                    ISceneRole sceneRole = IHelp.GetSceneManager().FindRoleByUserID(total_Data.userId);
                    if (null != sceneRole)
                    {
                        int teamId = sceneRole.GetNetProperty().GetInt("TeamId", 0);
                        if (1 == teamId)
                        {
                            winCntAll_team1 = Mathf.Max(winCntAll_team1, total_Data.winCount);
                            winScoreAll_team1 += total_Data.score;
                        }
                        else if (2 == teamId)
                        {
                            winCntAll_team2 = Mathf.Max(winCntAll_team2, total_Data.winCount);
                            winScoreAll_team2 += total_Data.score;
                        }
                    }
                }
            }

            enumTEAM_ID win_teamId = enumTEAM_ID.TEAM_ID_UNKNOWN;
            // 有队伍达到winCnt代表分出胜负
            if (winCntAll_team1 != winCntAll_team2)
            {
                // Team 1 is treated as red and team 2 as blue; for example, team1 max 2 against
                // team2 max 3 gives blue.
                win_teamId = winCntAll_team1 < winCntAll_team2 ? enumTEAM_ID.TEAM_ID_BLUE : enumTEAM_ID.TEAM_ID_RED;
            }
            else
            {
                // Ties on winCount fall back to summed score: 1500 against 1200 gives red, and
                // equal sums leave TEAM_ID_UNKNOWN, which is shown as a draw.
                if (winScoreAll_team1 != winScoreAll_team2)
                {
                    win_teamId = winScoreAll_team2 < winScoreAll_team1 ? enumTEAM_ID.TEAM_ID_RED : enumTEAM_ID.TEAM_ID_BLUE;
                }
            }

            // 依据本地玩家team进行界面区分
            int myTeamId = IHelp.GetMainRole().GetNetProperty().GetInt("TeamId", 0);
            // Only a player with a positive TeamId gets the red/blue panels.
            if (0 < myTeamId)
            {
                Transform finger_redwin = transform.Find("red/redwin");
                Transform finger_red = transform.Find("red/red");
                Transform finger_bluewin = transform.Find("blue/bluewin");
                Transform finger_blue = transform.Find("blue/blue");
                UILabel redScore = transform.GetChildComponent<UILabel>("red/winpt");
                UILabel blueScore = transform.GetChildComponent<UILabel>("blue/winpt");

                // When neither team wins, both panels show their non-winning variant.
                bool bRedWin = enumTEAM_ID.TEAM_ID_RED == win_teamId;
                bool bBlueWin = enumTEAM_ID.TEAM_ID_BLUE == win_teamId;

                CMiscHelp.SetActive(finger_redwin, bRedWin);
                CMiscHelp.SetActive(finger_red, !bRedWin);

                CMiscHelp.SetActive(finger_bluewin, bBlueWin);
                CMiscHelp.SetActive(finger_blue, !bBlueWin);

                if (null != redScore)
                {
                    redScore.text = winCntAll_team1.ToString();
                }
                if (null != blueScore)
                {
                    blueScore.text = winCntAll_team2.ToString();
                }

                if (enumTEAM_ID.TEAM_ID_UNKNOWN == win_teamId)
                {
                    m_MyLevel.spriteName = "draw";
                }
                else
                {
                    // Compares the raw TeamId cast to the enum, so the numeric TeamId values must
                    // match the enum's red and blue values.
                    if (win_teamId == (enumTEAM_ID)myTeamId)
                    {
                        m_MyLevel.spriteName = "win";
                    }
                    else
                    {
                        m_MyLevel.spriteName = "lose";
                    }
                }
            }
            else
            {
                // 无效的玩家，默认平局
                m_MyLevel.spriteName = "draw";
            }
            
        }
        
        
        // Starting at 0 (above -0.5) lets Update begin the count-up on the next frame.
        m_TimeLabor = 0f;
        // With no total data for this user, the score counts up to 0.
        m_MyScore = null != my_data ? my_data.score : 0;

        CMusicDescription MDes = CMusicManager.GetInstance().GetCurMusicDescription();
        m_LabelMusicName.text = MDes._MusicName;
        int iBpm = MDes._Bpm;       
        m_LabelBPM.text = "BPM : " + iBpm.ToString();

		// The cover is looked up by the current music ID; if there is no dance manager or no
		// texture, the icon is hidden.
		Texture2D texture = (null != CRoot.GetInstance().GetDanceManager()) ? IResourceManager.GetInstance().GetTexture("SoundInfo/image/" + CRoot.GetInstance().GetDanceManager().GetCurMusicID().ToString()) : null;
        if (null != texture)
        {
            m_MusicICON.gameObject.SetActive(true);
            m_MusicICON.mainTexture = texture;
        }
        else
        {
            m_MusicICON.gameObject.SetActive(false);
        }

        IHelp.GetSoundManager().PlayOnce(m_Audio0);//播放分数动画

        // Schedules the grade reveal for when the score sound ends.
        IHelp.GetEventManager().PushOnce(m_Audio0.length, OnTellPlayMyLevel);//为m_MyLevel赋值使其显示

        // 给我的等级赋值
        BeatKeyResult my_result = CDanceModeManager.GetDanceModeIns().GetMyTotalBeatKeyResult();
        // Stays D when no beat key manager exists.
        enumBeatKeyLevel lvl = enumBeatKeyLevel.BEATKEY_LEVEL_D;

        if(null != IHelp.GetBeatKeyManager())
        {
            // Passes the count of hit notes (perfect + cool + nice) and the perfect count on their
            // own.
            lvl = IHelp.GetBeatKeyManager().CalcBeatKeyLevel(my_result.m_PerfectCnt + my_result.m_CoolCnt + my_result.m_NiceCnt, my_result.m_PerfectCnt);
        }
        // Heart mode keeps the win/lose/draw sprite chosen above and does not overwrite it with a
        // grade.
        if(ENUM_PLAY_MODE.PLAY_MODE_HEART != CDanceModeManager.PlayMode)
        {
            if (enumBeatKeyLevel.BEATKEY_LEVEL_SS == lvl)
            {
                m_MyLevel.spriteName = "SS";
            }
            else if (enumBeatKeyLevel.BEATKEY_LEVEL_S == lvl)
            {
                m_MyLevel.spriteName = "S";
            }
            else if (enumBeatKeyLevel.BEATKEY_LEVEL_A == lvl)
            {
                m_MyLevel.spriteName = "A";
            }
            else if (enumBeatKeyLevel.BEATKEY_LEVEL_B == lvl)
            {
                m_MyLevel.spriteName = "B";
            }
            else if (enumBeatKeyLevel.BEATKEY_LEVEL_C == lvl)
            {
                m_MyLevel.spriteName = "C";
            }
            else
            {
                m_MyLevel.spriteName = "D";
            }
        }

        if (null != m_RevenueDetail)
        {
            m_RevenueDetail.SetData();
        }
        IHelp.GetMainRole().SetIdleAnim(null);

        if (CDanceModeManager.PlayMode == ENUM_PLAY_MODE.PLAY_MODE_HEART)
        {
            int mainTeamId = IHelp.GetMainRole().GetNetProperty().GetInt("TeamId", 0);
            // The Win or Fail animation depends on this player's own winCount being above 3 (for
            // example, 4 wins gives Win), not on the team result found earlier.
            bool bWin = (null != my_data && 3 < my_data.winCount) ? true : false;
            
            int roleIndex = 0;
            ISceneRole sceneRoleIt = null;
            // Walks the scene roles by index until GetRoleObj returns null, animating only the
            // main player's teammates.
            while (null != (sceneRoleIt = IHelp.GetSceneManager().GetRoleObj(roleIndex++) as ISceneRole))
            {
                // 与主用户不同队， 则无需处理
                if( mainTeamId != sceneRoleIt.GetNetProperty().GetInt("TeamId", 0))
                {
                    continue;
                }
                // 与主用户同队，则提供 左侧 或 右侧 结果
                string outAnimPath = "misc/heart/result/";
                // Builds a path such as misc/heart/result/L_Win_Score for the main player, or
                // R_Fail_Score for a teammate.
                if (IHelp.GetMainRole().GetUserId() == sceneRoleIt.GetUserId())
                    outAnimPath += "L_";
                else
                    outAnimPath += "R_";
                if (bWin)
                    outAnimPath += "Win";
                else
                    outAnimPath += "Fail";
                outAnimPath += "_Score";
                AnimationClip outAnim = CAnimManager.GetAnimClip(outAnimPath);
                if (null != outAnim)
                {
                    // Ends playback one millisecond before the clip's end.
                    float fTrimTime = outAnim.length - 0.001f;

                    sceneRoleIt.PlayAnimClip(outAnim, outAnimPath, 1.0f, fTrimTime, 0.0f);
                }
            }
        }
        else
        {
            IHelp.GetMainRole().PlayDanceScoreAnim(iSearchType);
        }
        
        if (null != m_MsgType)
        {
            // Only battle and score modes set the formula label; other modes leave its text
            // unchanged.
            if (ENUM_PLAY_MODE.PLAY_MODE_BATTLE == CDanceModeManager.PlayMode)
                m_MsgType.text = CTextHelp.GetInstance().GetText("dance_score_msgType_point");
            else if(ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode)
            {
                if(ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode)
                    m_MsgType.text = CTextHelp.GetInstance().GetText("dance_score_msgType_P");
                else
                    m_MsgType.text = CTextHelp.GetInstance().GetText("dance_score_msgType_combo");

            }
        }
		bool bIsQualifyingGame = CQualifyingManager.GetInstance().IsQualifyingGame;
		if(bIsQualifyingGame)
		{
			// Starts from the dance mode's own result index, and PkResult.Result overrides it: 0
			// becomes 1 (draw), 1 becomes 2 (win), 2 becomes 0 (lose). Any other value keeps the
			// original index.
			int nResultIndex = CDanceModeManager.GetDanceModeIns().GetData_FinalResultType();
			if(bIsQualifyingGame)
			{
				int nWinType = CQualifyingManager.GetInstance().PkResult.Result;
				switch(nWinType)
				{
				case 0:
					nResultIndex = 1;
					break;
				case 1:
					nResultIndex = 2;
					break;
				case 2:
					nResultIndex = 0;
					break;
				}
			}
			
			// Shows only the matching result object; an index outside 0..2 hides all three.
			for(int i = 0, length = m_PlayResultAni.Length; i < length; i++)
			{
				CMiscHelp.SetActive(m_PlayResultAni[i], i == nResultIndex);
			}
		}
		
		if(bIsQualifyingGame)
		{
			CMiscHelp.SetActive(m_LadderLevelRoot, true);
			
			// Stars start hidden; only the non-legend branches below show any.
			for(int i = 0; i < m_LadderStar.Length; i++)
			{
				CMiscHelp.SetActive(m_LadderStar[i], false);
			}
			int nWinningLevelChangedValue = CQualifyingManager.GetInstance().GetResultWinningLevelChangedValue();//天梯积分变化
			bool bIsLegendGrade =  CQualifyingManager.GetInstance().IsLegendGrade(CQualifyingManager.GetInstance().PkResult.QualifyLevel);
			// Legend grades show a signed number instead of stars.
			if(bIsLegendGrade)
			{
                m_LadderLevelTag.text = CTextHelp.GetInstance().GetText( "qualifying_score_grade_tag1", string.Empty );
				string symbol = nWinningLevelChangedValue < 0 ? "-" : "+";
				// For example, -3 gives "[#red]- 3[-]" and 5 gives "[#red]+ 5[-]".
				m_LadderLevelSign.text = "[#red]" + symbol + " " + Math.Abs(nWinningLevelChangedValue) + "[-]";
			}
			else
			{
				m_LadderLevelTag.text = CTextHelp.GetInstance().GetText( "qualifying_score_grade_tag", string.Empty );
				// Non-legend changes are shown as stars; a value outside -1..2 leaves the sign
				// label's text unchanged and all stars hidden.
				switch(nWinningLevelChangedValue)
				{
				case -1:
					m_LadderLevelSign.text = "[#red]-[-]";
					int nMinus1Cnt = Math.Abs(nWinningLevelChangedValue);//减几颗星
					for(int i = 0, length = m_LadderStar.Length; i < length; i++)
					{
						CMiscHelp.SetActive(m_LadderStar[i], i < nMinus1Cnt);
					}
					break;
				case 0:
					m_LadderLevelSign.text = "[#red]+ 0[-]";
					for(int i = 0, length = m_LadderStar.Length; i < length; i++)
					{
						CMiscHelp.SetActive(m_LadderStar[i], false);
					}
					break;
				// Shows one star for +1 and two for +2; the loop is bounded by the two-element
				// star array.
				case 1:
				case 2:
					m_LadderLevelSign.text = "[#red]+[-]";
					for(int i = 0, length = m_LadderStar.Length; i < length; i++)
					{
						CMiscHelp.SetActive(m_LadderStar[i], i < nWinningLevelChangedValue);
					}
					break;
				}
			}
            int nWinCnt = CQualifyingManager.GetInstance().PkResult.WinningStreak;//连胜次数
			// The streak count fills the localized format string.
			if(m_LadderWinCntTag != null)
			{
				m_LadderWinCntTag.text = string.Format(CTextHelp.GetInstance().GetText( "qualifying_score_winning_streak", string.Empty), nWinCnt);
			}
		}
		else
		{
			// Outside ranked matches, the result objects and the ladder panel are hidden.
			for(int i = 0, length = m_PlayResultAni.Length; i < length; i++)
			{
				CMiscHelp.SetActive(m_PlayResultAni[i], false);
			}
			CMiscHelp.SetActive(m_LadderLevelRoot, false);
		}
    }

    /// <summary>
    /// Binds the child widgets by path and loads the three sound clips; Awake and Start dereference
    /// several of these fields.
    /// </summary>
    public void OnPageInit()
    {
        if (m_IsPageInit)
            return;
        m_IsPageInit = true;

        m_ObjZero = transform.Find("score_Result/Result0");//分数原点

        m_LabelMusicName = transform.GetChildComponent<UILabel>("Label Song");
        m_LabelBPM = transform.GetChildComponent<UILabel>("Label_StaticBPM");
        m_MyLevel = transform.GetChildComponent<UISprite>("SpriteMyLevel/SpriteMyLevel");
        m_MusicICON = transform.GetChildComponent<UITexture>("musicICON");
        m_RevenueDetail = transform.GetChildComponent<uiDanceRevenue>("earnings");
        m_SpriteTime = transform.GetChildComponent<UISprite>("continueButton/root/time");

        // The fixed size of 4 bounds both OnTellNextRole sequences.
        m_WndRoles = new GameObject[4];
        m_WndRoles[0] = transform.GetChildGameObject("role0");
        m_WndRoles[1] = transform.GetChildGameObject("role1");
        m_WndRoles[2] = transform.GetChildGameObject("role2");
        m_WndRoles[3] = transform.GetChildGameObject("role3");

        m_MsgType = transform.GetChildComponent<UILabel>("static/SpriteResultAllBG/type");


        m_Audio0 = IResourceManager.GetInstance().GetAudioClip("Midi/ingame_singles_angelattack");
        m_Audio1 = IResourceManager.GetInstance().GetAudioClip("Midi/cool");
        m_Audio2 = IResourceManager.GetInstance().GetAudioClip("Midi/inGameResult1");
        
        m_PlayResultAni = new GameObject[3];
        m_PlayResultAni[0] = transform.GetChildGameObject("lose");
        m_PlayResultAni[1] = transform.GetChildGameObject("draw");
        m_PlayResultAni[2] = transform.GetChildGameObject("win");
        
        m_LadderLevelRoot = transform.GetChildGameObject("LadderLevel");
        m_LadderLevelTag = transform.GetChildComponent<UILabel>("LadderLevel/duanweiTag");
        m_LadderLevelSign = transform.GetChildComponent<UILabel>("LadderLevel/duanweiSign");
        // Only two star slots exist, which is why star counts stop at 2.
        m_LadderStar = new GameObject[2];
        m_LadderStar[0] = transform.GetChildGameObject("LadderLevel/star2");
        m_LadderStar[1] = transform.GetChildGameObject("LadderLevel/star3");
        m_LadderWinCntTag = transform.GetChildComponent<UILabel>("LadderLevel/winCntTag");
        m_shareLabel = transform.GetChildComponent<UILabel>("shareButton/root/Sharelabel");
        // Preloads the streak text with 0 until Start sets the real count.
        if(m_LadderWinCntTag != null)
        {
            m_LadderWinCntTag.text = String.Format(CTextHelp.GetInstance().GetText( "qualifying_score_winning_streak", string.Empty), 0);
        }
        
        // Loads the localized version of the heart result atlas.
        CLocalizationManager.LocalizeUIAtlas("ui/danceScore/ScoreHeart", "ui/danceScore/ScoreHeart");
    }

    /// <summary>
    /// Sizes the grade sprite to the pixel size of its atlas region, then activates its parent. It
    /// then plays the second sound and starts the role sequence at 80% of that sound's length, so
    /// the two sounds overlap.
    /// </summary>
    private void OnTellPlayMyLevel(bool firstCall, float fTimeDelta, int userData)//在t秒后OnTellPlayMyLevel才开始执行
    {
        if (null != m_MyLevel && null != m_MyLevel.transform.parent)
        {

            if (null != m_MyLevel.mainTexture)
            {
                m_MyLevel.transform.localScale = new Vector3(m_MyLevel.mainTexture.width * m_MyLevel.innerUV.width, m_MyLevel.mainTexture.height * m_MyLevel.innerUV.height, 1.0f);
            }
            CMiscHelp.SetActive(m_MyLevel.transform.parent, true);


        }

        IHelp.GetSoundManager().PlayOnce(m_Audio1);
        IHelp.GetEventManager().PushOnce(m_Audio1.length*0.8f, OnTellNextRole);
    }

    /// <summary>
    /// Heart mode pulses two windows per step: step one does windows 0 and 1 and moves the index to
    /// 2, step two does windows 2 and 3 and moves it to 4, which stops the chain.
    /// </summary>
    private void OnTellNextRole(bool firstCall, float fTimeDelta, int userData)
    {
        if (ENUM_PLAY_MODE.PLAY_MODE_HEART == CDanceModeManager.PlayMode)
        {
            if (m_WndRoles.Length > m_RoleIndex)
            {
                IHelp.GetSoundManager().PlayOnce(m_Audio2);
                // Push with duration m_Audio2.length calls OnTellUIRoleAnim repeatedly, passing
                // the window index as userData.
                IHelp.GetEventManager().Push(0.0f, m_Audio2.length, OnTellUIRoleAnim, m_RoleIndex);
                IHelp.GetEventManager().Push(0.0f, m_Audio2.length, OnTellUIRoleAnim, m_RoleIndex+1);
            }

            m_RoleIndex += 2;
            if (m_WndRoles.Length > m_RoleIndex)
            {
                IHelp.GetEventManager().PushOnce(m_Audio2.length * 0.7f, OnTellNextRole);
            }
        }
        else
        {
            // Outside heart mode, each of the four windows gets one step, but only existing,
            // active windows are pulsed; inactive ones are skipped silently.
            if(m_WndRoles.Length > m_RoleIndex && null != m_WndRoles[m_RoleIndex] && m_WndRoles[m_RoleIndex].activeInHierarchy)
            {
                IHelp.GetSoundManager().PlayOnce(m_Audio2);
                IHelp.GetEventManager().Push(0.0f, m_Audio2.length, OnTellUIRoleAnim, m_RoleIndex);
            }

            m_RoleIndex++;
            if (m_WndRoles.Length > m_RoleIndex)
            {
                // The next step starts at 70% of the sound's length, so successive pulses overlap.
                IHelp.GetEventManager().PushOnce(m_Audio2.length * 0.7f, OnTellNextRole);
            }
        }
    }

    private void OnTellUIRoleAnim(bool firstCall, float fTimeDelta, int userData)
    {
        // Stretches the window's Y scale from 1 to 1.2 over the first 30% of the sound, then back
        // to 1 over the rest. For example, 15% gives 1.1 and 65% gives 1.2 - 0.2 * 0.35 / 0.7 =
        // 1.1.
        float scale = Mathf.Clamp(fTimeDelta / m_Audio2.length, 0.0f, 1.0f);
        float x = 1.0f;
        if (0.3f > scale)
        {
            x = 1.0f + 0.2f * scale / 0.3f;
        }
        else
        {
            x = 1.2f - 0.2f * (scale - 0.3f) / 0.7f;
        }

        Vector3 s = m_WndRoles[userData].transform.localScale;
        s.y = x;
        m_WndRoles[userData].transform.localScale = s;
    }

    /// <summary>
    /// Calls CRoot's after-animation step every frame.
    /// </summary>
    private void LateUpdate()
    {
        CRoot.GetInstance().OnAfterAnim();
    }
    /// <summary>
    /// This page feeds frame time to CRoot.OnTick, and it also runs the score count-up, the
    /// continue countdown and the share label.
    /// </summary>
    private void Update()
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);
        if (-0.5f < m_TimeLabor )
        {
            m_TimeLabor += Time.deltaTime;
            OnCalcScore();
        }
        // The countdown starts at 9.9999, so the first frame shows d10.
        if (-1.5f < m_ContinueTime)
        {
            m_ContinueTime -= Time.deltaTime;

            if (0.0f > m_ContinueTime)
            {
                // Setting -2 puts the value below -1.5, so the countdown stops and OnClkContinue
                // runs only once.
                m_ContinueTime = -2f;
                OnClkContinue();
            }
            else
            {
                // Rounds up to pick the digit sprite: 3.2 shows d4 and 0.4 shows d1; the clamp
                // keeps the name within d1..d10.
                int count = Mathf.CeilToInt(m_ContinueTime);
                count = Mathf.Clamp(count, 1, 10);
                m_SpriteTime.spriteName = "d" + count.ToString();
                m_SpriteTime.transform.localScale = new Vector3(m_SpriteTime.mainTexture.width * m_SpriteTime.innerUV.width, m_SpriteTime.mainTexture.height * m_SpriteTime.innerUV.height, 1.0f);
            }
        }
        // Re-read every frame, so the share text follows changes to the ShareForPaid property.
        int ShareForPaid = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
        if (m_shareLabel != null)
        {
            if (ShareForPaid > 0)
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
    /// Shows the score scaled by elapsed time: with m_MyScore 1000, a 2-second sound and 0.5 s
    /// elapsed, the display reads 250.
    /// </summary>
    private void OnCalcScore()
    {
        float fAnimScale = Mathf.Clamp(m_TimeLabor / c_iAnimTime, 0.0f, 1.0f);

        int my_score = (int)Math.Round((double)fAnimScale * m_MyScore);

        // Once time runs out, the exact final score is shown, and m_TimeLabor = -1 stops further
        // calls from Update.
        if (c_iAnimTime <= m_TimeLabor)//如果现在经过的时间大于总时间
        {
            m_TimeLabor = -1f;
            my_score = m_MyScore;//最终得分
        }
        string strScoreLabor = my_score.ToString();

        float fShowX = 0.0f;

        // Every digit uses the template's texture size and atlas.
        GameObject r0 = m_ObjZero.gameObject;
        UISprite r0_js = r0.GetComponent<UISprite>();
        float width = r0_js.mainTexture.width;
        float height = r0_js.mainTexture.height;


        // Works from the last character to the first, so i = 0 is the ones digit and Result0 stays
        // in place while higher digits extend to the left.
        for (int i = 0; i < strScoreLabor.Length; i++)
        {
            Transform childTrans = m_ObjZero.parent.Find("Result" + i.ToString());

            // Higher digits are cloned from the template the first time the number reaches that
            // length, and they are reused afterwards.
            if (null == childTrans)//没有creat出数字图片则新建
            {
				GameObject shownumgameobject =(GameObject)CMiscHelp.Instantiate(r0);
				shownumgameobject.transform.parent = m_ObjZero.parent;
				shownumgameobject.name = "Result" + i.ToString();
				shownumgameobject.transform.localPosition =new Vector3(r0.transform.localPosition.x, r0.transform.localPosition.y, r0.transform.localPosition.z);

                childTrans = shownumgameobject.transform;//childTrans获取生成图片的transform
            }
            
            string strCurLabor = strScoreLabor.Substring(strScoreLabor.Length - i - 1, 1);

            UISprite childTransJS = childTrans.GetComponent<UISprite>();

            childTransJS.atlas = r0_js.atlas;
            childTransJS.spriteName = strCurLabor;

            float fCurWidth = width * childTransJS.innerUV.width;

            childTrans.localScale = new Vector3(fCurWidth,height*childTransJS.innerUV.height, 1.0f);//子元素图片的大小

            // A "1" moves 6 units right and reserves 10 extra units of width for the next digit;
            // for i = 0 the shift is overwritten below.
            if (0 == string.Compare("1", strCurLabor))
            {
                fShowX += 6.0f;
                fCurWidth += 10.0f;
            }
            // The ones digit keeps its spot and sets the cursor at its x minus its width; each
            // later digit is placed at the cursor, which then moves left by that digit's width.
            if (0 != i)
            {
                childTrans.localPosition = new Vector3(fShowX, childTrans.localPosition.y, childTrans.localPosition.z);
                fShowX -= fCurWidth;
            }
            else
            {
                fShowX = childTrans.localPosition.x - fCurWidth;
            }
        }




    }


    /// <summary>
    /// Ranked matches return to the qualifying page, and code 100 is pushed and flushed only when
    /// the net state is not already waiting for the lobby login. Other matches push code 101.
    /// </summary>
    private void OnClkContinue()
    {
        if (CQualifyingManager.GetInstance().IsQualifyingGame)
        {
            CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Qualifying);
            if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
            {
                CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);
    
                CDataArray d = new CDataArray();
                d.Push(100);
                d.Flush();
            }  
            return;
        }

            CDataArray data = new CDataArray();
            data.Push(101);
            data.Flush();


    }

    /// <summary>
    /// Picks the share text by match type: Share_5 for ranked matches, Share_1 otherwise.
    /// </summary>
    private void OnClkShareMyScore(GameObject obj)
    {
        if (CQualifyingManager.GetInstance().IsQualifyingGame)
        {
            ShareManager.GetInstance().Share(obj, CTextHelp.GetInstance().GetText("Share_5"));
            return;
        }
        ShareManager.GetInstance().Share(obj, CTextHelp.GetInstance().GetText("Share_1"));
    }
}
