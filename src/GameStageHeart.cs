/*
 * Shows one team's section progress and win points. SetTeamID picks the team. Each frame, Update
 * recomputes the team's share of the current section's score for the progress bar and percent
 * label. OnSectionResult reads the team's win count; when it rises, it plays a sound and an effect
 * that updates the win label 1.2 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Task;


/// <summary>
/// 心
/// </summary>
public class GameStageHeart : MonoBehaviour
{

	private UISprite m_spriteStep;
    private UISprite m_spriteStep2;
	private UILabel m_winPt;
    private UILabel m_scoreStep;
	private Transform m_winEffect;
	
	private enumTEAM_ID m_teamID;
	/// <summary>
	/// Last win count seen; it is reset to 0 in Start, so only counts above it trigger the effect.
	/// </summary>
	private int m_nWinPtOld;

	public void SetTeamID(enumTEAM_ID temID)
	{
		m_teamID = temID;
	}
	
	public void OnSectionResult()
	{
		int winPt = 0;
		
		int index = 0;
		CRoleBeatKeyData_Total data = null;
		// Takes the winCount of the first total-data entry whose user is on this team; stays 0 if
		// there is none.
		while((data = CDanceModeManager.GetDanceModeIns().GetData_TotalByIndex(index)) != null)
		{
			ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(data.userId);
			if(role != null && (int)m_teamID == role.GetNetProperty().GetInt("TeamId", 0))
			{
				winPt = data.winCount;
				break;
			}
			
			index++;
		}
		
		if(winPt != m_nWinPtOld)
		{
			// A lower count is only stored, without touching the label or playing a sound.
			if(m_nWinPtOld < winPt)
			{
				SetWinPt(winPt);
				CRoot.GetInstance().GetSoundManager().PlayOnce(IResourceManager.GetInstance().GetAudioClip("Midi/heart/winPt"));
			}
			
			m_nWinPtOld = winPt;
		}
	}

	void Start()
	{
		m_spriteStep = CMiscHelp.GetChildComponent< UISprite >(transform, "spriteStep");
        m_spriteStep2 = CMiscHelp.GetChildComponent<UISprite>(transform, "spriteStep");
		m_winPt = CMiscHelp.GetChildComponent< UILabel >(transform, "winPt");
        m_scoreStep = CMiscHelp.GetChildComponent<UILabel>(transform, "score");
		m_winEffect = transform.Find("up");
		CMiscHelp.SetActive(m_winEffect, false);
		
		m_nWinPtOld = 0;
	}

	void Update()
	{
		int section = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
		List< CRoleBeatKeyData_Section > dataList = CDanceModeManager.GetDanceModeIns().GetData_SectionList(section);
		if(dataList == null)
		{
			//进度归零
			SetStep(0.0f);
			return;
		}
		
		int myScore = 0;
		for(int i = 0; i < dataList.Count; i++)
		{
			ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(dataList[i]._userId);
			if(role != null && (int)m_teamID == role.GetNetProperty().GetInt("TeamId", 0))
			{
				myScore += dataList[i]._score;
			}	
		}

		// Team score is divided by twice the section's maximum. E.g. 300 against a maximum of 250
		// gives 300 / 500 = 0.6, shown as 60%. With no beat key manager the bar shows 0.
		int maxScore = IHelp.GetBeatKeyManager() != null ? 2 * IHelp.GetBeatKeyManager().GetSetionMaxScore(section) : 0;
		float fPercent = maxScore != 0 ? ((float)myScore / maxScore) : 0.0f;
		SetStep(fPercent);
	}
	
	/// <summary>
	/// 设置胜利点
	/// </summary>
	void SetWinPt(int winPt)
	{
		if(null != m_winEffect)
		{
			m_winEffect.gameObject.SetActive(true);
			CMiscHelp.ResetAnim(m_winEffect.gameObject);
			// The label changes only when the effect ends, and the new count travels as the
			// event's user data.
			IHelp.GetEventManager().PushOnce(1.2f, OnWinPtEffectEnd, winPt);
		}
		else
		{
			OnWinPtEffectEnd(true, 0.0f, winPt);
		}
	}
	
	void OnWinPtEffectEnd(bool firstCall,float fTimeDelta,int userData)
	{
		if(null != m_winPt)
		{
			    m_winPt.text = userData.ToString();
		}
		
		CMiscHelp.SetActive(m_winEffect, false);
	}
	
	/// <summary>
	/// 设置进度条的长度和百分比
	/// </summary>
	/// <param name="fStep"></param>
	void SetStep(float fStep)
	{
		// Clamped so a share above the maximum fills the bar at most fully and shows at most 100%.
		fStep = Mathf.Clamp(fStep, 0.0f, 1.0f);
		if(null != m_spriteStep)
		{
			m_spriteStep.fillAmount = fStep;
		}
        if(null != m_scoreStep)
        {
            int score = Mathf.RoundToInt(fStep * 100.0f);
            m_scoreStep.text = string.Format("{0:D}%", score);
        }
	}
}
