/*
 * Drives one qualifying-mode card. OnPageInit must run first: it looks up the child widgets by
 * path and fills placeholder text. SetModeItemTitle then records the mode index and shows the
 * artwork for mode 0 or 1, and SetModeItemDetail fills in win rate, game count, score, rank, grade
 * icon and stars from a QualifyInfo. Both match entry points end in a confirm callback that
 * requests a match only when a mode index is set and the network is logged on to the lobby.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Logic;

public class uiQualifyingModeItem : MonoBehaviour 
{
	private UILabel classicItemTitle;
	private UILabel bubbleItemTitle;
	private Transform m_ClassicTitle;
	private Transform m_BubbleTitle;
	
	private UISprite gradeStarLevelPicBg;
	private UITexture gradeStarLevelPic;

	private Transform[] star3gradePic;
	private Transform[] star2gradePic;

	private Transform star2Root;
	private Transform star3Root;

	private UILabel m_level;
	private UILabel m_score;
	private UILabel m_LegendRank;

	private UILabel m_winRate;
	private UILabel m_totalGameNum;

    private Transform m_MatchButtonGrey;
    private Transform m_MatchButtonLight;

	private Transform m_ClassicGradePicFx;
	private Transform m_CommonGradePicFx;

	/// <summary>
	/// Stays -1 until SetModeItemTitle stores an index, and both confirm callbacks do nothing while
	/// it is -1.
	/// </summary>
	private int modeIndex = -1;
	
	public void OnPageInit()
	{
	    gradeStarLevelPicBg = CMiscHelp.GetChildComponent<UISprite>(transform,"icon/iconBg");
		gradeStarLevelPic = CMiscHelp.GetChildComponent<UITexture>(transform,"icon/icon");

		m_ClassicTitle = CMiscHelp.GetChildComponent<Transform>(transform,"ClassicTitle");
		m_BubbleTitle = CMiscHelp.GetChildComponent<Transform>(transform,"BubbleTitle");
		classicItemTitle = CMiscHelp.GetChildComponent<UILabel>(transform,"ClassicTitle/text");
		bubbleItemTitle = CMiscHelp.GetChildComponent<UILabel>(transform,"BubbleTitle/text");


		star2Root = CMiscHelp.GetChildComponent<Transform>(transform,"content/2star");
		star3Root = CMiscHelp.GetChildComponent<Transform>(transform,"content/3star");

		star2gradePic = new Transform[2];
		star2gradePic[0] = CMiscHelp.GetChildComponent<Transform>(transform, "content/2star/star1");
		star2gradePic[1] = CMiscHelp.GetChildComponent<Transform>(transform, "content/2star/star2");

		star3gradePic = new Transform[3];
		for (int i=0;i<star3gradePic.Length;i++)
		{
			star3gradePic[i] = CMiscHelp.GetChildComponent<Transform>(transform, "content/3star/star"+(i + 1));
		}
			
		m_level = CMiscHelp.GetChildComponent<UILabel>(transform, "icon/lv");
		// The level label starts hidden, and SetModeItemDetail only ever hides it again.
		CMiscHelp.SetActive(m_level,false);
		m_score = CMiscHelp.GetChildComponent<UILabel>(transform, "content/Information/score");
		m_LegendRank = CMiscHelp.GetChildComponent<UILabel>(transform, "content/Information/rank");
		CMiscHelp.SetActive(m_LegendRank,false);
		m_winRate = CMiscHelp.GetChildComponent<UILabel>(transform, "content/Information/winrate");
		m_totalGameNum = CMiscHelp.GetChildComponent<UILabel>(transform, "content/Information/totalgamenum");

		m_ClassicGradePicFx = CMiscHelp.GetChildComponent<Transform>(transform,"icon/LegendFx");
		m_CommonGradePicFx = CMiscHelp.GetChildComponent<Transform>(transform,"icon/CommonFx");
		
		m_MatchButtonGrey = CMiscHelp.GetChildComponent<Transform>(transform, "btn_start/grey");
		m_MatchButtonLight = CMiscHelp.GetChildComponent<Transform>(transform, "btn_start/light");

		classicItemTitle.text = CTextHelp.GetInstance().GetText("qualifying_mode_name_1");
		bubbleItemTitle.text = CTextHelp.GetInstance().GetText("qualifying_mode_name_0");
		m_level.text = string.Empty;

		// Each template is formatted with an empty string so the label shows its caption with no
		// value until SetModeItemDetail fills it.
		m_score.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_legend_score"), string.Empty);
		m_winRate.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_mywin_rate"),string.Empty);
		m_totalGameNum.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_mytotal_gamenum"), string.Empty);
		m_LegendRank.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_ranknum"),string.Empty);		
	}

	void OnEnable()
	{
		// Fields are looked up in OnPageInit, so this needs OnPageInit to have run before the
		// object is first enabled.
		MatchButtonControl();
	}

	private void MatchButtonControl()
	{
		CMiscHelp.SetActive(m_MatchButtonGrey.gameObject, false);
		CMiscHelp.SetActive(m_MatchButtonLight.gameObject, true);
	}

   	public void MatchPrepare()
	{
		// Only the first call that sees a full download shows the reminder box; RemindOnce is set
		// so later calls skip it. OnMatchBtClick receives the user's answer as its callback.
		if(CQualifyingManager.GetInstance().IsFullDownLoad && !CQualifyingManager.GetInstance().RemindOnce)
		{
			CQualifyingManager.GetInstance().RemindOnce = true;
			CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm,CTextHelp.GetInstance().GetText("downloadFullRemind"),OnMatchBtClick,new CDataArray());
			return;
		}
		// With no reminder pending, the match request goes ahead as if the user had confirmed.
		OnMatchBtClick(true, new CDataArray());
	}

	public void SpendMoneyToSikpMatchCD()
	{
		// The remaining cooldown is read for the manager's current Mode, not this card's
		// modeIndex, and is treated as seconds.
		int cdLeft = CQualifyingManager.GetInstance().MatchCDTime[CQualifyingManager.GetInstance().Mode];
		// A cooldown of zero or less shows no box, so nothing happens.
		if ( cdLeft > 0 )
		{
			string timeString = string.Empty;
			// For example 3725 gives minute 62 % 60 = 2 and second 5, shown as "02:05"; whole
			// hours are not shown.
			int minute = cdLeft / 60 % 60;
			int second = cdLeft % 60;
			timeString = minute.ToString("00") + ":" + second.ToString("00");

			string msgstr = CTextHelp.GetInstance().GetText("Qualifying_MatchCd");
			msgstr = string.Format(msgstr, timeString);
			CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel,msgstr,OnMatchSpendMoneyBtClick,new CDataArray());	
		}
	}
	
	private void OnMatchBtClick(bool isConfirm,CDataArray cd)
	{
		if (isConfirm && modeIndex != -1)
		{
			//判断网络
			if ( enumNetState.enumNetStateLogonLobby != CRoot.GetInstance().GetNetControl().GetNetState() )
			{
				return;
			}
			CQualifyingManager.GetInstance().Mode = modeIndex;
			CQualifyingManager.GetInstance().RequestMatch(modeIndex,0,0); 
			CQualifyingManager.GetInstance().ClearPkResult();
		}
	}

	private void OnMatchSpendMoneyBtClick(bool isConfirm,CDataArray cd)
	{
		if (isConfirm && modeIndex != -1)
		{
			//判断网络
			if ( enumNetState.enumNetStateLogonLobby != CRoot.GetInstance().GetNetControl().GetNetState() )
			{
				return;
			}

			//检测砖石
			if( !CurrencyGetManager.CheckCurrencyState(enumCurrencyType.DIAMOND, QualifyingCfgManager.GetInstance().Cd_Cost))
			{
				return;
			}

			CQualifyingManager.GetInstance().Mode = modeIndex;
			CQualifyingManager.GetInstance().RequestMatch(modeIndex, 1, 0); 
			CQualifyingManager.GetInstance().ClearPkResult();
		}
	}

	public void SetModeItemTitle(string str, int index)
	{
		classicItemTitle.text = str;
		bubbleItemTitle.text = str;

		modeIndex = index;
		
		switch (index)
		{
			case 0:
				CMiscHelp.SetActive(m_ClassicTitle.gameObject, false);
				CMiscHelp.SetActive(m_BubbleTitle.gameObject, true);
				gradeStarLevelPicBg.spriteName = "mode1";
				CMiscHelp.SetActive(m_CommonGradePicFx.gameObject,true);
	            CMiscHelp.SetActive(m_ClassicGradePicFx.gameObject,false);
				break;
			case 1:
				CMiscHelp.SetActive(m_ClassicTitle.gameObject, true);
				CMiscHelp.SetActive(m_BubbleTitle.gameObject, false);
				gradeStarLevelPicBg.spriteName = "mode2";
				CMiscHelp.SetActive(m_CommonGradePicFx.gameObject, false);
				CMiscHelp.SetActive(m_ClassicGradePicFx.gameObject,true);
				break;
			// Any other index is still stored in modeIndex, but the title, background and effects
			// are left as they were.
			default:
				break;
		}
	}

	public void SetModeItemDetail(QualifyInfo info)
	{
		m_winRate.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_mywin_rate"), info.WinRate.ToString("P"));
		m_totalGameNum.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_mytotal_gamenum"), info.TotalGameNum);
		
		// A level past the last configured index uses the legend layout, with score and rank and
		// no stars. With QfLevelNum 5, level 5 is legend and level 4 takes the star branch.
		if (info.QualifyLevel > (QualifyingCfgManager.GetInstance().QfLevelNum - 1))
		{
			// A rank of 0 or less leaves the rank label in whatever state it was already in.
			if(info.MyRankNum > 0)
			{
				CMiscHelp.SetActive(m_LegendRank, true);
				m_LegendRank.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_ranknum"), info.MyRankNum.ToString());
			}

			m_score.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_legend_score"), info.Score);
			m_score.gameObject.SetActive(true);
			
			SetGradeIcon(info.Grade);
			CMiscHelp.SetActive(star2Root, false);
			CMiscHelp.SetActive(star3Root, false);
		}
		else
		{
			CMiscHelp.SetActive(m_level, false);
			CMiscHelp.SetActive(m_LegendRank, false);
			m_score.gameObject.SetActive(false);
			
			SetGradeIcon(info.Grade);
			SetStarNum(info.StarNum,info.StarAll);
		}
	}

	private void SetGradeIcon(int grade)
	{
		// The icon set is chosen by comparing the label text with the localised classic name, not
		// by modeIndex. A null texture keeps the previous picture.
		if (classicItemTitle.text == CTextHelp.GetInstance().GetText("qualifying_mode_name_1"))
		{
			Texture2D tex = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(1, grade);
			if (tex != null)
			{
				gradeStarLevelPic.mainTexture = tex;
			}
		}
		else
		{
			Texture2D tex = QualifyingCfgManager.GetInstance().GetQualifyingGradeIcon(0, grade);
			if (tex != null)
			{
				gradeStarLevelPic.mainTexture = tex;
			}
		}	
	}

	private void SetStarNum(int num, int statAll)
	{
		// A total of 2 uses the two-star row, and any other total uses the three-star row. For
		// example num 1 with total 3 turns all three stars off and then turns star1 on.
		if (statAll == 2)
		{
			CMiscHelp.SetActive(star2Root, true);
			CMiscHelp.SetActive(star3Root, false);

			// A count outside 0 to Length leaves the stars as they were.
			if (num >= 0 && num <= star2gradePic.Length)
			{
				for (int i=0; i < star2gradePic.Length; i++)
				{
					CMiscHelp.SetActive(star2gradePic[i].gameObject, false);
				}

				for (int i=0;i<num;i++)
				{
					CMiscHelp.SetActive(star2gradePic[i].gameObject,true);
				}
			}
		}
		else
		{
			CMiscHelp.SetActive(star2Root, false);
			CMiscHelp.SetActive(star3Root, true);
			
			if (num >= 0 && num <= star3gradePic.Length)
			{
				for (int i=0; i < star3gradePic.Length; i++)
				{
					CMiscHelp.SetActive(star3gradePic[i].gameObject, false);
				}
				
				for (int i=0;i<num;i++)
				{
					CMiscHelp.SetActive(star3gradePic[i].gameObject,true);
				}
			}
		}
	}
}
