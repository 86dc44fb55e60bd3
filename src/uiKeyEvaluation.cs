/*
 * Shows the judge result of a key press: a perfect panel with combo digits and a score-ratio
 * bonus, or a shared panel for cool, hit and miss. OnPageInit binds thirteen child objects from a
 * caller's path list by position. SetResult picks the panel, sets its sprites, restarts its
 * animation and schedules a timer that resets the display to KEY_INIT after 1.5 seconds scaled by
 * BPMScale. HideResult plays a panel's "disappear" clip on demand.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using System.Collections.Generic;

public class uiKeyEvaluation : MonoBehaviour {

	Transform m_rootPerfect;
	UISprite m_perfectLightEffect;
	UISprite m_perfectResult;
	Transform m_perfectCount;
	UISprite m_count100;
	UISprite m_count10;
	UISprite m_count1;
	Transform m_perfectRatio;
	UISprite m_ratioInteger;
	UISprite m_ratioDigital;
	Transform m_rootOther;
	UISprite m_otherLightEffect;
	UISprite m_otherResult;

	/// <summary>
	/// Each index has a fixed role, so the list order must match: 0 to 9 belong to the perfect
	/// panel and 10 to 12 to the other panel. A short list leaves the later paths empty.
	/// </summary>
	public void OnPageInit(List<string> path)
	{
		m_rootPerfect = CMiscHelp.GetChildComponent<Transform>(transform, _GetUIResPath(0, path));
		m_perfectLightEffect = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(1, path));
		m_perfectResult = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(2, path));
		m_perfectCount = CMiscHelp.GetChildComponent<Transform>(transform, _GetUIResPath(3, path));
		m_count100 = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(4, path));
		m_count10 = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(5, path));
		m_count1 = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(6, path));
		m_perfectRatio = CMiscHelp.GetChildComponent<Transform>(transform, _GetUIResPath(7, path));
		m_ratioInteger = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(8, path));
		m_ratioDigital = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(9, path));
		m_rootOther = CMiscHelp.GetChildComponent<Transform>(transform, _GetUIResPath(10, path));
		m_otherLightEffect = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(11, path));
		m_otherResult = CMiscHelp.GetChildComponent<UISprite>(transform, _GetUIResPath(12, path));
	}

	/// <summary>
	/// Only a perfect reads the current combo from the beat key manager; every other result passes
	/// zero, which only the perfect panel would have used.
	/// </summary>
	public void SetResult(enumJudgeResult result)
	{
		int perfectCount = 0;
		if (enumJudgeResult.KEY_PERFECT == result)
		{
			perfectCount = IHelp.GetBeatKeyManager().GetCombo();
		}
		SetResult(result, perfectCount);
	}

	public void SetResult(enumJudgeResult result, int perfectCount)
	{
		// Disables the chosen panel's Animation first, so a disappear clip started by HideResult
		// stops playing on it.
		Animation anim = _GetAnimComponent(result);
		if (null != anim)
		{
			anim.enabled = false;
		}

		// Stored before _FireHideProc, which passes it to the timer as user data.
		m_Result = result;

		switch (result)
		{
		// KEY_INIT and KEY_MAX hide both panels and schedule no timer; this is how the hide timer
		// clears the display.
		case enumJudgeResult.KEY_INIT:
		case enumJudgeResult.KEY_MAX:
			CMiscHelp.SetActive(m_rootPerfect, false);
			CMiscHelp.SetActive(m_rootOther, false);
			break;
		case enumJudgeResult.KEY_PERFECT:
			CMiscHelp.SetActive(m_rootPerfect, true);
			CMiscHelp.SetActive(m_rootOther, false);

			// Replaces any pending hide timer, so a quick run of results stays visible until the
			// newest one expires.
			_FireHideProc();

			m_perfectLightEffect.spriteName = _GetEffectRes(result);
			m_perfectResult.spriteName = _GetResultRes(result);
			_RefreshPerfectCount(perfectCount);
			_RefreshPerfectRatio(perfectCount);

			CMiscHelp.ResetAnim(m_rootPerfect.gameObject);
			break;
		default:
			CMiscHelp.SetActive(m_rootPerfect, false);
			CMiscHelp.SetActive(m_rootOther, true);

			_FireHideProc();

			m_otherLightEffect.spriteName = _GetEffectRes(result);
			m_otherResult.spriteName = _GetResultRes(result);

			CMiscHelp.ResetAnim(m_rootOther.gameObject);
			break;
		}
	}

	public void HideResult(enumJudgeResult result)
	{
		Animation anim = _GetAnimComponent(result);
		// Returns without playing when the panel has no Animation or no clip named "disappear".
		AnimationClip clip = (null != anim) ? anim.GetClip("disappear") : null;
		if (null == clip) 
		{
			return;
		}
		
		clip.wrapMode = WrapMode.Once;
		anim.enabled = true;
		anim.Play(clip.name);
	}

	string _GetEffectRes(enumJudgeResult result)
	{
		switch (result)
		{
		case enumJudgeResult.KEY_PERFECT:
			return "lightBg";
		case enumJudgeResult.KEY_COOL:
			return "coolBG";
		case enumJudgeResult.KEY_HIT:
			return "hitBG";
		case enumJudgeResult.KEY_MISS:
			return "missBG";
		default:
			return "";
		}
	}

	string _GetResultRes(enumJudgeResult result)
	{
		switch (result)
		{
		case enumJudgeResult.KEY_PERFECT:
			return "P";
		case enumJudgeResult.KEY_COOL:
			return "cool";
		case enumJudgeResult.KEY_HIT:
			return "hit";
		case enumJudgeResult.KEY_MISS:
			return "miss";
		default:
			return "";
		}
	}

	Animation _GetAnimComponent(enumJudgeResult result)
	{
		// Every result other than KEY_PERFECT, KEY_INIT included, maps to the other panel.
		Transform parent = (enumJudgeResult.KEY_PERFECT == result) ? m_rootPerfect : m_rootOther;
		return (null != parent) ? parent.GetComponent<Animation>() : null ;
	}

	void _RefreshPerfectCount(int perfectCount)
	{
		// Digits fill from m_count100 onward. For example, 7 puts num7 in m_count100; 57 puts num5
		// and num7 in m_count100 and m_count10; 123 gives num1, num2 and num3; anything above 999
		// shows 999.
		int count = Mathf.Clamp(perfectCount, 0, 999);
		// A zero or negative combo hides the whole count group.
		if (count <= 0)
		{
			CMiscHelp.SetActive(m_perfectCount, false);
			return;
		}
		CMiscHelp.SetActive(m_perfectCount, true);
		if (count < 10)
		{
			CMiscHelp.SetActive(m_count100, true);
			CMiscHelp.SetActive(m_count10, false);
			CMiscHelp.SetActive(m_count1, false);
			m_count100.spriteName = "num" + count;
		}
		else if (count < 100)
		{
			CMiscHelp.SetActive(m_count100, true);
			CMiscHelp.SetActive(m_count10, true);
			CMiscHelp.SetActive(m_count1, false);
			m_count100.spriteName = "num" + (count / 10);
			m_count10.spriteName = "num" + (count % 10);
		}
		else
		{
			CMiscHelp.SetActive(m_count100, true);
			CMiscHelp.SetActive(m_count10, true);
			CMiscHelp.SetActive(m_count1, true);
			m_count100.spriteName = "num" + (count / 100);
			m_count10.spriteName = "num" + (count % 100 / 10);
			m_count1.spriteName = "num" + (count % 10);
		}
	}

	void _RefreshPerfectRatio(int perfectCount)
	{
		if (null == m_perfectRatio)
		{
			return;
		}

		CMiscHelp.SetActive(m_perfectRatio, true);
		CMiscHelp.SetActive(m_ratioInteger, true);
		CMiscHelp.SetActive(m_ratioDigital, true);

		// The ratio is split into two digit sprites; for example, 25 gives bonus2 and bonus5.
		int ratio = CDanceScoreRatio.GetInstance().GetSelfScoreRatio(perfectCount);
		m_ratioInteger.spriteName = "bonus" + (ratio / 10);
		m_ratioDigital.spriteName = "bonus" + (ratio % 10);
	}

	void _FireHideProc()
	{
		IHelp.GetEventManager().StopEvent(_OnHideEvaluation);

		// 暂时还不好做成配置, 先写死
		float hideTime = 1.5f * ClassicalKeyLogic.GetInstance().BPMScale;
		IHelp.GetEventManager().PushOnce(hideTime, _OnHideEvaluation, (int)m_Result);
	}

	/// <summary>
	/// userData is ignored; resetting to KEY_INIT hides both panels.
	/// </summary>
	void _OnHideEvaluation(bool firstCall, float fTimeDelta, int userData)
	{
		SetResult(enumJudgeResult.KEY_INIT);
	}

	string _GetUIResPath(int index, List<string> pathSet)
	{
		if (index < 0 || index >= pathSet.Count)
		{
			return "";
		}
		return pathSet[index];
	}

	enumJudgeResult m_Result;
}
