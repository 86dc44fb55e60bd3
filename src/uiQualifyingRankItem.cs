/*
 * Fills one row of the qualifying leaderboard. OnPageInit resolves the child widgets, and its flag
 * stops it from running more than once. SetInfo stores the QualifyInfo and sets the name, grade,
 * head box, background, rank, win figures and legend score. Update keeps requesting the player's
 * photo from the stored info until the loader reports success.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;

public class uiQualifyingRankItem : MonoBehaviour 
{
	private UISprite m_rankNumPic;
	private UILabel m_playerName;
	private UILabel m_rankNum;
	private UITexture m_headPhoto;
	private UILabel m_GradeName;

	private Transform selfBg;
	private Transform otherBg;

	private UILabel m_legendScore;

	private UILabel m_winRate;
	private UILabel m_winCount;
	private UILabel m_level;

	private UISprite m_HeadBox;	

	/// <summary>
	/// Once this is true, Update stops calling the photo loader.
	/// </summary>
	private bool isPhotoReady;
	private Vector3 photoSize;

	private QualifyInfo selfInfo;

	private bool isPageInit = false;
	
	public void OnPageInit()
	{
		if (isPageInit)
		{
			return;
		}

		isPageInit = true;

		m_rankNumPic = CMiscHelp.GetChildComponent<UISprite>(transform,"root/rankNumPic");
		m_playerName = CMiscHelp.GetChildComponent<UILabel>(transform,"root/avatar/name");
		m_rankNum = CMiscHelp.GetChildComponent<UILabel>(transform,"root/rankNumLabel");
		m_headPhoto = CMiscHelp.GetChildComponent<UITexture>(transform,"root/avatar/headPhoto");
		m_GradeName = CMiscHelp.GetChildComponent<UILabel>(transform,"root/grade"); 

		selfBg = CMiscHelp.GetChildComponent<Transform>(transform, "root/bgMe");
		otherBg = CMiscHelp.GetChildComponent<Transform>(transform, "root/bgOther");

		m_legendScore = CMiscHelp.GetChildComponent<UILabel>(transform,"root/score");

		m_winRate = CMiscHelp.GetChildComponent<UILabel>(transform,"root/winRate");
		m_winCount = CMiscHelp.GetChildComponent<UILabel>(transform,"root/winCount");
		m_level = CMiscHelp.GetChildComponent<UILabel>(transform,"root/level");
		m_HeadBox = CMiscHelp.GetChildComponent<UISprite>(transform, "root/avatar/avatarBox");

		CMiscHelp.SetActive(m_rankNumPic.gameObject, false);

		if (m_rankNum != null)
		{
			m_rankNum.text = string.Empty;			
		}

		if (m_winRate != null)
		{
			m_winRate.text = string.Empty;	
		}
	}

	void Start()
	{
		// The photo's starting scale is captured once and passed to the loader as the target size.
		photoSize = m_headPhoto.transform.localScale;
	}

	void Update()
	{
		if (!isPhotoReady && selfInfo != null)
		{
			isPhotoReady = CMiscHelp.GetCustomUserPhoto(m_headPhoto, selfInfo.UserID, selfInfo.HeadPhotoID, selfInfo.Sex, photoSize, false);
		}

		// Each frame, any head-box child whose world y lies between -0.4 and 0.4 is switched on;
		// nothing here switches children off.
		foreach(Transform trans in m_HeadBox.transform)
		{			
			if (trans.transform.position.y <= 0.4f && trans.transform.position.y >= -0.4f)
			{
				CMiscHelp.SetActive(trans.gameObject, true);
			}
		}
	}
	
	public void SetInfo(QualifyInfo info)
	{
		selfInfo = info;

		m_playerName.text = info.PlayerName;
		m_GradeName.text = info.GradeName.ToString();

		m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info.HeadBoxID).headBoxName;
		string headBoxEffect = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info.HeadBoxID).headBoxEffect;
		// The head-box effect is attached with fixed position and scale values.
		PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBox.transform, headBoxEffect, new Vector3(4.87f, -2.9f, -3f), new Vector3(3.4f, 3.4f, 290.5f));

		// The row whose user ID matches the main role gets the highlighted background.
		if (info.UserID == IHelp.GetMainRole().GetUserId())
		{
			CMiscHelp.SetActive(selfBg,true);
			CMiscHelp.SetActive(otherBg,false);
		}
		else
		{
			CMiscHelp.SetActive(selfBg,false);
			CMiscHelp.SetActive(otherBg,true);
		}

		m_winRate.text = info.WinRate.ToString("P");
		m_level.text = info.QualifyLevel.ToString();
		// Ranks 1 to 3 get a medal sprite instead of a number. A rank of 0 or less hides both the
		// sprite and the number, so no rank shows; rank 7 shows the text "7".
		if (info.MyRankNum < 4)
		{
			CMiscHelp.SetActive(m_rankNumPic.gameObject, true);
			CMiscHelp.SetActive(m_rankNum.gameObject, false);
			m_rankNum.text = string.Empty;
			m_rankNumPic.gameObject.SetActive(true);
			switch(info.MyRankNum)
			{
			case 1:
				m_rankNumPic.spriteName = "1st";
				break;
			case 2:
				m_rankNumPic.spriteName = "2nd";
				break;
			case 3:
				m_rankNumPic.spriteName = "3rd";
				break;
			default:
				m_rankNumPic.gameObject.SetActive(false);
				break;
			}
		}
		else
		{
			CMiscHelp.SetActive(m_rankNumPic.gameObject, false);
			CMiscHelp.SetActive(m_rankNum.gameObject, true);
			m_rankNum.text = info.MyRankNum.ToString();
		}
				
		m_winCount.text = info.WinCount.ToString();

		// This uses the same legend threshold as the mode card: the score shows only for levels
		// past QfLevelNum - 1.
		if (info.QualifyLevel > (QualifyingCfgManager.GetInstance().QfLevelNum - 1))
		{
			m_legendScore.text = info.Score.ToString();
			m_legendScore.gameObject.SetActive(true);
		}
		else
		{
			m_legendScore.gameObject.SetActive(false);
		}
	}
}
