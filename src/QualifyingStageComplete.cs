/*
 * Shows the result panel at the end of a qualifying match and then fades it out. OnPageInit looks
 * up and caches the labels, sprites, textures and star transforms under four child roots
 * (promotion, legend promotion, defeat, draw). SetComplete reads the match result from
 * CQualifyingManager. For results 0, 1 and 2 it activates one root and passes the result to the
 * matching Set method, which fills in text, icon, background and stars and plays a sound. Start
 * runs SetComplete, plays a sound and a camera clip, and hands StartFadeOut to the event manager.
 * When the fade animation ends, OnFadeOutEnd hides the page.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class QualifyingStageComplete : MonoBehaviour
{
	#region member

	#region ui
	// 晋升后界面
	Transform commonWinRoot;
	UISprite commonwingradeBg;
	UILabel commonWinLevel;
	UILabel commonWinGrade;
	Transform commonWinStreak;
	UITexture commonGradeIcon;
	Transform comm3starRoot;
	Transform comm2starRoot;
	/// <summary>
	/// Each star image sits inside a slot transform one level up. The Set methods toggle that slot
	/// through .parent, so an unlit slot disappears together with its star.
	/// </summary>
	Transform[] comm_3stars;
	Transform[] comm_2stars;
	// 传奇晋升后界面
	Transform legendWinRoot;
	UISprite legendwingradeBg;
	UILabel legendWinRankNum;
	UILabel legendWinScore;
	UITexture legendGradeIcon;
	UILabel legendWinRank;
	// 淘汰界面
	Transform defeatRoot;
	UISprite defeatgradeBg;
	UITexture defeatGradeIcon;
	UILabel defeatLv;
	UILabel defeatGrade;
	Transform defeat_star_root;
	Transform defeat_3starRoot;
	Transform defeat_2starRoot;
	Transform[] defeat_3stars;
	Transform[] defeat_2stars;
	UILabel legendDefeatRank;
	UILabel legendDefeatScore;
	// 平局界面
	Transform drawRoot;
	UISprite drawgradeBg;
	UILabel drawnLv;
	UILabel drawGrade;
	Transform draw_star_root;
	Transform draw_3starRoot;
	Transform draw_2starRoot;
	/// <summary>
	/// Unlike the other star arrays, these three point at the slot transforms themselves rather
	/// than the star image inside. SetDraw toggles them directly instead of through .parent.
	/// </summary>
	Transform[] draw_3stars;
	Transform[] draw_2stars;
	UITexture drawGradeIcon;
	UILabel legendDRawRank;
	UILabel legendDRawScore; 
	#endregion

	#region resouce
	/// <summary>
	/// Loaded in OnPageInit and played once by Start. The sounds for each result type are loaded
	/// separately in the Set methods each time they run.
	/// </summary>
	private AudioClip m_AudioClip;
	/// <summary>
	/// Start registers this clip on the active camera's Animation component under the name
	/// DanceEnd.
	/// </summary>
	private AnimationClip m_cameraClip;
	#endregion
	#endregion

	#region interface
	/// <summary>
	/// Makes OnPageInit run its lookups and text resets only once. Because SetComplete calls
	/// OnPageInit itself, a later call cannot clear the texts that SetComplete has already filled
	/// in.
	/// </summary>
	bool isPageInit = false;
	/// <summary>
	/// Resolves every UI element by its path below this object's transform, so the paths must match
	/// the prefab hierarchy. It then blanks the dynamic texts and loads the completion sound and
	/// camera clip that Start needs.
	/// </summary>
	public void OnPageInit()
	{
		if (isPageInit)
			return;
		isPageInit = true;

		// 晋升后界面
		// 背景
		commonwingradeBg = CMiscHelp.GetChildComponent<UISprite>(transform, "successful/gift/giftBG");
		commonWinRoot = CMiscHelp.GetChildComponent<Transform>(transform, "successful");
		commonWinLevel = CMiscHelp.GetChildComponent<UILabel>(transform, "successful/gift/lv");
		commonWinGrade = CMiscHelp.GetChildComponent<UILabel>(transform, "successful/gift/grade");
		commonWinStreak = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/winstreak");
		commonGradeIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "successful/gift/iconTexture");
        // The arrays have fixed slot counts of 3 and 2. The Set methods index them with StarNum,
        // so star counts must fit these lengths.
        comm_3stars = new Transform[3];
        comm_3stars[0] = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/stars/3star/star1/star1");
        comm_3stars[1] = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/stars/3star/star2/star2");
        comm_3stars[2] = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/stars/3star/star3/star3");
		// Hidden by default. SetCommWin decides whether it shows.
		CMiscHelp.SetActive(commonWinStreak, false);
        comm3starRoot = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/stars/3star");
		comm2starRoot = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/stars/2star");
        comm_2stars = new Transform[2];
        comm_2stars[0] = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/stars/2star/star1/star1");
        comm_2stars[1] = CMiscHelp.GetChildComponent<Transform>(transform, "successful/gift/stars/2star/star2/star2");
        // 传奇晋升后界面
		legendwingradeBg = CMiscHelp.GetChildComponent<UISprite>(transform, "legend/gift/giftBG");
		legendWinRoot = CMiscHelp.GetChildComponent<Transform>(transform, "legend");
		legendWinRankNum = CMiscHelp.GetChildComponent<UILabel>(transform, "legend/gift/lv");
		legendWinScore = CMiscHelp.GetChildComponent<UILabel>(transform, "legend/gift/score");
		legendGradeIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "legend/gift/iconTexture");
		legendWinRank = CMiscHelp.GetChildComponent<UILabel>(transform, "legend/gift/rank");

		// 淘汰界面
		defeatRoot = CMiscHelp.GetChildComponent<Transform>(transform, "defeat");
		defeatgradeBg = CMiscHelp.GetChildComponent<UISprite>(transform, "defeat/gift/gradeBG");
		defeatLv = CMiscHelp.GetChildComponent<UILabel>(transform, "defeat/gift/lv");
		defeatGrade = CMiscHelp.GetChildComponent<UILabel>(transform, "defeat/gift/grade");
        defeat_star_root = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars");
        defeat_3stars = new Transform[3];
        defeat_3stars[0] = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars/3star/star1/star1");
        defeat_3stars[1] = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars/3star/star2/star2");
        defeat_3stars[2] = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars/3star/star3/star3");
		defeatGradeIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "defeat/gift/iconTexture");
		defeat_3starRoot = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars/3star");
		defeat_2starRoot = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars/2star");
        defeat_2stars = new Transform[2];
        defeat_2stars[0] = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars/2star/star1/star1");
        defeat_2stars[1] = CMiscHelp.GetChildComponent<Transform>(transform, "defeat/gift/stars/2star/star2/star2");
		legendDefeatRank = CMiscHelp.GetChildComponent<UILabel>(transform, "defeat/gift/rank");
		legendDefeatScore = CMiscHelp.GetChildComponent<UILabel>(transform, "defeat/gift/score");
		// 平局界面
		drawRoot = CMiscHelp.GetChildComponent<Transform>(transform, "draw");
		drawgradeBg = CMiscHelp.GetChildComponent<UISprite>(transform, "draw/gift/gradeBg");
		drawnLv = CMiscHelp.GetChildComponent<UILabel>(transform, "draw/gift/lv");
		drawGrade = CMiscHelp.GetChildComponent<UILabel>(transform, "draw/gift/grade");
        draw_star_root = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars");
        draw_3stars = new Transform[3];
        draw_3stars[0] = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars/3star/star1");
        draw_3stars[1] = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars/3star/star2");
        draw_3stars[2] = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars/3star/star3");
		drawGradeIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "draw/gift/iconTexture");
		draw_3starRoot = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars/3star");
		draw_2starRoot = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars/2star");
        draw_2stars = new Transform[2];
        draw_2stars[0] = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars/2star/star1/star1");
        draw_2stars[1] = CMiscHelp.GetChildComponent<Transform>(transform, "draw/gift/stars/2star/star2/star2");
		legendDRawRank = CMiscHelp.GetChildComponent<UILabel>(transform, "draw/gift/rank");
		legendDRawScore = CMiscHelp.GetChildComponent<UILabel>(transform, "draw/gift/score");

		// 清空所有动态文本
        // 晋升后界面
		commonWinLevel.text = string.Empty;
		commonWinGrade.text = string.Empty;
        // 传奇晋升后界面
        legendWinRankNum.text = string.Empty;
		// Formats the localized template with an empty value, so the label shows its caption
		// without a number until SetLegendWin formats it again with the real score.
		legendWinScore.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_win_legend_score"), string.Empty);
        // 淘汰界面
        defeatLv.text = string.Empty;
		defeatGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_your_grade"), string.Empty);
        // 平局界面
        drawnLv.text = string.Empty;
		drawGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_your_grade"), string.Empty);
        
		// 提示文字
        if (commonWinStreak != null)
		{
			commonWinStreak.Find ("prompt").GetComponent<UILabel> ().text = CTextHelp.GetInstance ().GetText ("qualifying_win_streak");
		}

		// 声音，特效初始化
		// 音频
		m_AudioClip = IResourceManager.GetInstance().GetAudioClip("Midi/complete");

		// 镜头摇动特效
		m_cameraClip = IResourceManager.GetInstance().GetAnimationClip("ui/anim/DanceEnd");
	}
	#endregion

	#region virtual
	// Use this for initialization
	void Start ()
	{
		// SetComplete has to run first, because it triggers OnPageInit, and that is where
		// m_AudioClip and m_cameraClip get loaded before they are used below.
		SetComplete();
        
        // 音频		
		IHelp.GetSoundManager().PlayOnce(m_AudioClip);
		// Passes StartFadeOut to the event manager with the value 3f. The fade-out and the later
		// page hide run from that callback, not from this method.
		IHelp.GetEventManager().PushOnce(3f, StartFadeOut);

        // 播放镜头动画
		Camera camera = CRoot.GetInstance().GetCamera().GetActiveCamera();
		// The camera clip plays only when both the clip and an active camera exist. Otherwise the
		// camera step is skipped entirely, including clearing the watch target.
		if (null != m_cameraClip && null != camera)
		{
			Animation anim = camera.GetComponent<Animation>();
			if (null == anim)
			{
				// A newly added component is set to play once and not auto-play. An existing
				// Animation component keeps its own settings.
				anim = camera.gameObject.AddComponent(typeof(Animation)) as Animation;
				anim.playAutomatically = false;
				anim.wrapMode = WrapMode.Once;
			}
			
			// Adds the clip only the first time. Later showings of this page reuse the clip
			// already registered on the same camera.
			if (null == anim.GetClip("DanceEnd"))
			{
				anim.AddClip(m_cameraClip, "DanceEnd");
			}
			
			// Stopping first makes the clip restart from the beginning even if it is still playing
			// from an earlier showing.
			anim.Stop();
			anim.Play("DanceEnd");
			CRoot.GetInstance().GetCamera().SetWatchTarget(null);
		}
	}
	#endregion

	#region function
    public void SetComplete()
    {
		OnPageInit();
        SelfQualifyPkResultInfo info = CQualifyingManager.GetInstance().PkResult;
        // A result of -1 returns before any root is toggled, so all four panels keep whatever
        // active state they had.
        if (info.Result == -1)
            return;
        // Result 2 shows the defeat panel, 1 a win panel and 0 the draw panel. Any other value
        // changes nothing.
        switch (info.Result)
        {
            case 2:
                {
                    CMiscHelp.SetActive(commonWinRoot, false);
                    CMiscHelp.SetActive(drawRoot, false);
                    CMiscHelp.SetActive(legendWinRoot, false);
                    CMiscHelp.SetActive(defeatRoot, true);
                    SetDefeat(info);
                }
                break;

            case 1:
                {
					// A win counts as legend once QualifyLevel reaches QfLevelNum. For example,
					// with QfLevelNum 10, level 10 shows the legend panel and level 9 the normal
					// promotion panel.
					if (info.QualifyLevel > QualifyingCfgManager.GetInstance().QfLevelNum - 1)
					{
						CMiscHelp.SetActive(commonWinRoot, false);
						CMiscHelp.SetActive(drawRoot, false);
						CMiscHelp.SetActive(legendWinRoot, true);
						CMiscHelp.SetActive(defeatRoot, false);
						SetLegendWin(info);
					}
					else
					{
						CMiscHelp.SetActive(commonWinRoot, true);
						CMiscHelp.SetActive(drawRoot, false);
						CMiscHelp.SetActive(legendWinRoot, false);
                        CMiscHelp.SetActive(defeatRoot, false);
						SetCommWin(info);
					}
                }
                break;

            case 0:
                {
                    CMiscHelp.SetActive(commonWinRoot, false);
                    CMiscHelp.SetActive(drawRoot, true);
                    CMiscHelp.SetActive(legendWinRoot, false);
                    CMiscHelp.SetActive(defeatRoot, false);
                    SetDraw(info);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Fills the normal promotion panel: background by mode, level number, lit stars, the grade
    /// line, the grade icon and the win-streak badge.
    /// </summary>
    void SetCommWin(SelfQualifyPkResultInfo info)
    {
        /////声音
        AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/LadderMode/star_up");
        CRoot.GetInstance().GetSoundManager().PlayOnce(clip);


		// Mode 1 selects mode2BG and mode 0 selects mode1BG. Any other mode leaves the sprite as
		// it was.
		if (CQualifyingManager.GetInstance ().Mode == 1) {
			commonwingradeBg.spriteName = "mode2BG";
		}
		if (CQualifyingManager.GetInstance ().Mode == 0) {
			commonwingradeBg.spriteName = "mode1BG";
		}
		
		// 等级
		commonWinLevel.text = info.QualifyLevel.ToString();
		
		// 晋升所得到的星
		if (info.StarAll == 2)
		{
			// StarAll 2 uses the two-slot row. Every other value falls back to the three-slot row.
			CMiscHelp.SetActive(comm3starRoot, false);
			CMiscHelp.SetActive(comm2starRoot, true);
            // When StarNum is larger than the slot count, the whole star update is skipped and the
            // slots keep their previous state. For example, StarAll 2 with StarNum 3 changes
            // nothing.
            if (info.StarNum <= comm_2stars.Length)
            {
                // Hides every slot first, then lights the first StarNum. For example, StarNum 1
                // shows slot 0 and hides slot 1.
                for (int i = 0; i < comm_2stars.Length; i++)
                {
                    CMiscHelp.SetActive(comm_2stars[i].parent, false);
                }
                for (int i = 0; i < info.StarNum; i++)
                {
                    CMiscHelp.SetActive(comm_2stars[i].parent, true);
                    CMiscHelp.SetActive(comm_2stars[i], true);
                    // If the level did not change, each lit slot's animation is stopped and
                    // disabled, so the stars appear static instead of animating in.
                    if (info.QualifyLevel == info.OriLevel)
                    {
                        Animation anim = comm_2stars[i].parent.GetComponent<Animation>();
                        if (anim != null)
                        {
                            anim.Stop();
                            anim.enabled = false;
                        }
                    }
                }
            }
		}
		else
		{
			CMiscHelp.SetActive(comm3starRoot, true);
			CMiscHelp.SetActive(comm2starRoot, false);
            if (info.StarNum <= comm_3stars.Length)
            {
                for (int i = 0; i < comm_3stars.Length; i++)
                {
                    CMiscHelp.SetActive(comm_3stars[i].parent, false);
                }
                for (int i = 0; i < info.StarNum; i++)
                {
                    CMiscHelp.SetActive(comm_3stars[i].parent, true);
                    CMiscHelp.SetActive(comm_3stars[i], true);
                    if (info.QualifyLevel == info.OriLevel)
                    {
                        Animation anim = comm_3stars[i].parent.GetComponent<Animation>();
                        if (anim != null)
                        {
                            anim.Stop();
                            anim.enabled = false;
                        }
                    }
                }
            }
		}

		// The grade-up text is used only when the grade number went up. An equal or lower grade
		// shows the plain current-grade text.
		if (info.oriGrade < info.Grade)
		{
			commonWinGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_win_grade_up"), info.GradeName);
		}
		else
		{
			commonWinGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_your_grade"), info.GradeName);
		}
		
		// 段位icon
		Texture2D icon = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(info.GameType, info.Grade);
		// A missing icon keeps the texture currently on the UITexture.
		if (icon != null)
		{
			commonGradeIcon.mainTexture = icon;
		}
		
		// 连胜
		if (info.WinningStreak > 2 && info.QualifyLevel - info.OriLevel > 1)
		{
			// The badge needs both a streak above 2 and a level gain of at least 2. For example, a
			// streak of 3 and level 4 to 6 shows it, while level 4 to 5 hides it.
			CMiscHelp.SetActive(commonWinStreak, true);
		}
		else
		{
			CMiscHelp.SetActive(commonWinStreak, false);
		}
	}

	/// <summary>
	/// Fills the legend promotion panel. RankNum fills both the large number label and the
	/// formatted rank line.
	/// </summary>
	void SetLegendWin(SelfQualifyPkResultInfo info)
	{
		/////声音
		AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/LadderMode/star_up");
		CRoot.GetInstance().GetSoundManager().PlayOnce(clip);

		if (CQualifyingManager.GetInstance ().Mode == 1) {
			legendwingradeBg.spriteName = "mode2BG";
		}
		if (CQualifyingManager.GetInstance ().Mode == 0) {
			legendwingradeBg.spriteName = "mode1BG";
		}

		// 名次
		legendWinRankNum.text = info.RankNum.ToString();

		// icon
		Texture2D icon = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(info.GameType, 0);
		// The legend icon is requested with grade 0, not info.Grade.
		if (icon != null)
		{
			legendGradeIcon.mainTexture = icon;
		}

		// 积分
		legendWinScore.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_win_legend_score"), info.Score);

		// 排名
		legendWinRank.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_ranknum"), info.RankNum);
	}
	
	/// <summary>
	/// Fills the defeat panel in one of two layouts. Legend level shows rank and score. Below
	/// legend, it shows level, grade and stars.
	/// </summary>
	void SetDefeat(SelfQualifyPkResultInfo info)
	{
        /////声音
        AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/LadderMode/grade_down");
        CRoot.GetInstance().GetSoundManager().PlayOnce(clip);

		if (CQualifyingManager.GetInstance ().Mode == 1) {
			defeatgradeBg.spriteName = "mode2BG";
		}
		if (CQualifyingManager.GetInstance ().Mode == 0) {
			defeatgradeBg.spriteName = "mode1BG";
		}


		// 传奇战斗
		if (info.QualifyLevel > QualifyingCfgManager.GetInstance().QfLevelNum - 1)
		{
			// In the legend layout the star area and grade label are hidden, and the level label
			// shows RankNum instead of the level.
			CMiscHelp.SetActive(defeat_star_root, false);
			defeatLv.text = info.RankNum.ToString ();
			
			// 段位icon
			Texture2D icon = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(info.GameType, 0);
			if (icon != null)
			{
				defeatGradeIcon.mainTexture = icon;
			}
			
			CMiscHelp.SetActive(legendDefeatRank, true);
			CMiscHelp.SetActive(legendDefeatScore, true);
			CMiscHelp.SetActive(defeat_2starRoot, false);
			CMiscHelp.SetActive(defeat_3starRoot, false);
			// defeatGrade is hidden here, but its text is still written after the branch.
			CMiscHelp.SetActive(defeatGrade, false);
			legendDefeatRank.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_ranknum"), info.RankNum);
			legendDefeatScore.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_win_legend_score"), info.Score);
		}
		else
		{
			CMiscHelp.SetActive(legendDefeatRank, false);
			CMiscHelp.SetActive(legendDefeatScore, false);
			CMiscHelp.SetActive(defeatGrade, true);

			// 段位icon
			Texture2D icon1 = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(info.GameType, info.Grade);
			if (icon1 != null)
			{
				defeatGradeIcon.mainTexture = icon1;
			}

			// 降级
			CMiscHelp.SetActive(defeat_star_root, true);
			if (info.StarAll == 2)
			{
				CMiscHelp.SetActive(defeat_2starRoot, true);
				CMiscHelp.SetActive(defeat_3starRoot, false);
				// Unlike the win and draw panels, defeat has no check that StarNum fits the array
				// length.
				for (int i = 0; i < defeat_2stars.Length; i++)
				{
					CMiscHelp.SetActive(defeat_2stars[i].parent, false);
				}
				for (int i = 0; i < info.StarNum; i++)
				{
					CMiscHelp.SetActive(defeat_2stars[i].parent, true);
					CMiscHelp.SetActive(defeat_2stars[i], true);
					// On defeat, the animation of every lit slot is stopped regardless of whether
					// the level changed.
					Animation anim = defeat_2stars[i].parent.GetComponent<Animation>();
					if (anim != null)
					{
						anim.Stop();
						anim.enabled = false;
					}
				}
				// This second pass turns on the last lit slot, StarNum - 1, again. For example,
				// StarNum 1 with 3 slots ends with one slot active.
				if (info.StarNum > 0)
				{
					for (int i = info.StarNum - 1; i < info.StarNum; i++)
					{
						CMiscHelp.SetActive(defeat_2stars[i].parent, true);
						CMiscHelp.SetActive(defeat_2stars[i], true);
					}
				}
			}
			else
			{
				CMiscHelp.SetActive(defeat_2starRoot, false);
				CMiscHelp.SetActive(defeat_3starRoot, true);
				for (int i = 0; i < defeat_3stars.Length; i++)
				{
					CMiscHelp.SetActive(defeat_3stars[i].parent, false);
				}
				for (int i = 0; i < info.StarNum; i++)
				{
					CMiscHelp.SetActive(defeat_3stars[i].parent, true);
					CMiscHelp.SetActive(defeat_3stars[i], true);
					Animation anim = defeat_3stars[i].parent.GetComponent<Animation>();
					if (anim != null)
					{
						anim.Stop();
						anim.enabled = false;
					}
				}
				if (info.StarNum > 0)
				{
					for (int i = info.StarNum - 1; i < info.StarNum; i++)
					{
						CMiscHelp.SetActive(defeat_3stars[i].parent, true);
						CMiscHelp.SetActive(defeat_3stars[i], true);
					}
				}
			}
			// Written after the star update, so the level label shows the level after this match.
			defeatLv.text = info.QualifyLevel.ToString ();
		}
		// The grade-down text is used only when the grade number dropped. This runs for both
		// layouts.
		if (info.oriGrade > info.Grade) 
		{
			defeatGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_win_grade_down"), info.GradeName);
		}
		else
		{
			defeatGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_your_grade"), info.GradeName);
		}
	}
	
	/// <summary>
	/// Fills the draw panel in the same two layouts as SetDefeat, with the draw sound and the draw
	/// star rows.
	/// </summary>
	void SetDraw(SelfQualifyPkResultInfo info)
	{
		/////声音
		AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/LadderMode/draw");
		CRoot.GetInstance().GetSoundManager().PlayOnce(clip);

		if (CQualifyingManager.GetInstance ().Mode == 1) {
			drawgradeBg.spriteName = "mode2BG";
		}
		if (CQualifyingManager.GetInstance ().Mode == 0) {
			drawgradeBg.spriteName = "mode1BG";
		}

		// 传奇战
		if (info.QualifyLevel > QualifyingCfgManager.GetInstance().QfLevelNum - 1)
		{
			CMiscHelp.SetActive(draw_star_root, false);
			drawnLv.text = info.RankNum.ToString();
			
			// 段位icon
			Texture2D picon = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(info.GameType, 0);
			if (picon != null)
			{
				drawGradeIcon.mainTexture = picon;
			}
			
			CMiscHelp.SetActive(draw_2starRoot, false);
			CMiscHelp.SetActive(draw_3starRoot, false);
			CMiscHelp.SetActive(legendDRawRank, true);
			CMiscHelp.SetActive(legendDRawScore, true);
			CMiscHelp.SetActive(drawGrade, false);
			legendDRawRank.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_ranknum"), info.RankNum);
			legendDRawScore.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_win_legend_score"), info.Score);
		}
		else
		{
			CMiscHelp.SetActive(legendDRawRank, false);
			CMiscHelp.SetActive(legendDRawScore, false);
			CMiscHelp.SetActive(drawGrade, true);

			// 段位icon
			Texture2D icon1 = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(info.GameType, info.Grade);
			if (icon1 != null)
			{
				drawGradeIcon.mainTexture = icon1;
			}

			// 星级
			CMiscHelp.SetActive(draw_star_root, true);
			if (info.StarAll == 2)
			{
				CMiscHelp.SetActive(draw_2starRoot, true);
				CMiscHelp.SetActive(draw_3starRoot, false);
				for (int i = 0; i < draw_2stars.Length; i++)
				{
					CMiscHelp.SetActive(draw_2stars[i].parent, false);
				}
				for (int i = 0; i < info.StarNum; i++)
				{
					CMiscHelp.SetActive(draw_2stars[i].parent, true);
					CMiscHelp.SetActive(draw_2stars[i], true);
					// In the two-slot row, animations are stopped only when the level is
					// unchanged. The three-slot branch below never touches animations.
					if (info.QualifyLevel == info.OriLevel)
					{
						Animation anim = draw_2stars[i].parent.GetComponent<Animation>();
						if (anim != null)
						{
							anim.Stop();
							anim.enabled = false;
						}
					}
				}
			}
			else
			{
				CMiscHelp.SetActive(draw_2starRoot, false);
				CMiscHelp.SetActive(draw_3starRoot, true);
				for (int i = 0; i < draw_3stars.Length; i++)
				{
					// These entries are the slots themselves, so no .parent is needed. Hiding all
					// three and then showing the first StarNum leaves exactly StarNum visible.
					CMiscHelp.SetActive(draw_3stars[i], false);
				}
				for (int i = 0; i < info.StarNum; i++)
				{
					CMiscHelp.SetActive(draw_3stars[i], true);
				}
			}
			drawnLv.text = info.QualifyLevel.ToString ();
		}
		if (info.oriGrade > info.Grade) 
		{
			drawGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_win_grade_down"), info.GradeName);
		}
		else
		{
			drawGrade.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_your_grade"), info.GradeName);
		}
	}
	
	//------------------------------------------------------------------
	
	void StartFadeOut(bool firstCall, float fTimeDelta, int userData)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null. A
		// callback that arrives after this object is gone therefore returns without touching it.
		if (null == this)
			return;
		
		// The fade animation calls OnFadeOutEnd when it finishes. Both callbacks use the
		// (firstCall, fTimeDelta, userData) signature, and this code does not read any of those
		// parameters.
		CMiscHelp.PlayUIFadeOutAnim(gameObject, OnFadeOutEnd);
	}
	
	void OnFadeOutEnd(bool firstCall, float fTimeDelta, int userData)
	{
		// 退出战斗场景
		if (null != this)
		{
			Debug.Log(1);
			// Hiding the PersonPage_Determine page is the last step of the sequence, after the
			// delay and the fade-out.
			CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Determine);
		}
	}
	#endregion
    
}
