/*
 * Shows a timed level-up tip in which the level is drawn with up to three digit sprites.
 * OnPageInit caches the background, level-up and exp nodes once. For LevelUp, OnShowAnimationTip
 * shows the background and level-up node, sets CAniTipManager.IsShowingLevelEffect and schedules
 * OnHideAnimationTip after 3 seconds. m_CurrentTipSign records which tip is showing, so the hide
 * step knows what to turn off and when to clear the flag.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System.Security.Cryptography;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using System.Security.Cryptography;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework;
using ZaldaDor.Net;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Thread;

public class uiAnimationTips : MonoBehaviour {

	/// <summary>
	/// Positions of the ones, tens and hundreds sprites for a three-digit level; shorter levels are
	/// placed relative to these.
	/// </summary>
	Vector3 m_LevelTip1 = new Vector3(35f, -14f, 0);
	Vector3 m_LevelTip10 = new Vector3(0f, -14f, 0);
	Vector3 m_LevelTip100 = new Vector3(-35f, -14f, 0);
	
	public void OnPageInit()
	{	
		if(isPageInit)
		return;
		
		isPageInit = true;
		
		m_BgCommon = transform.Find("bg").GetComponent<UISprite>();
		m_TipLevelUp = transform.Find("levelup").gameObject;
		m_LevelNum1 = transform.Find("levelup/levelup/levelNumbers/0").GetComponent<UISprite> ();
		m_LevelNum10 = transform.Find("levelup/levelup/levelNumbers/1").GetComponent<UISprite> ();
		m_LevelNum100 = transform.Find ("levelup/levelup/levelNumbers/100").GetComponent<UISprite>();
		
		m_TipExpChanged = transform.Find("exp").gameObject;
	}
	
	void OnShowAnimationTip(enumTipSign destTipSign)
	{
		m_BgCommon.gameObject.SetActive(true);
		m_TipLevelUp.gameObject.SetActive (false);
		m_TipExpChanged.gameObject.SetActive (false);

		m_CurrentTipSign = destTipSign;
		switch(destTipSign)
		{
		case enumTipSign.LevelUp:
		{
			m_TipLevelUp.gameObject.SetActive(true);
			CAniTipManager.IsShowingLevelEffect = true;

			_SetLevelNumber(CAniTipManager.LevelNumber);
			
			CMiscHelp.ResetAnim(m_TipLevelUp.gameObject);
			
			// Any pending hide is stopped before a new one is pushed, so each level-up show waits
			// a fresh 3 seconds.
			IHelp.GetEventManager().StopEvent(OnHideAnimationTip);
			IHelp.GetEventManager().PushOnce(3.0f, OnHideAnimationTip);
			break;
		}
		// ExpChanged records the sign but shows only the background; the exp node stays hidden.
		case enumTipSign.ExpChanged:
		{
			break;
		}
		default:
		{
			break;
		}
		};
	}
	void OnDestroy()
	{
		m_BgCommon.gameObject.SetActive(false);
		m_TipLevelUp.gameObject.SetActive(false);
		CAniTipManager.IsShowingLevelEffect = false;
	}

	void OnShowNext()
	{
		// Hides at once through the timer handler, passing arguments that it does not read.
		OnHideAnimationTip(false, 0f, 0);
	}

	void OnHideAnimationTip(bool firstCall, float fTimeDelta, int userData)
	{
		m_BgCommon.gameObject.SetActive(false);

		switch(m_CurrentTipSign)
		{
		case enumTipSign.LevelUp:
		{
			m_TipLevelUp.gameObject.SetActive(false);
			CAniTipManager.IsShowingLevelEffect = false;
			break;
		}
		default:
		{
			break;
		}
		}
	}

	private void _SetLevelNumber(int levelNumber)
	{
		// The digit count comes from the decimal string, so 7 gives 1, 42 gives 2 and 123 gives 3.
		// Four or more digits fall to the default case and leave the sprites as they were.
		int levelDigitCount = levelNumber.ToString().Length;

		switch (levelDigitCount) {
		// A single digit uses only the tens sprite, centred at (0, -14).
		case 1:
				{
					m_LevelNum1.gameObject.SetActive(false);
					m_LevelNum10.gameObject.SetActive(true);
					m_LevelNum100.gameObject.SetActive(false);
					m_LevelNum10.spriteName = levelNumber.ToString();
					m_LevelNum10.transform.localPosition = m_LevelTip10;
					
				}break;
			
		case 2:
				{
					// For 42, m_LevelNum10 shows the tens digit "4" at (-17.5, -14) and m_LevelNum1
					// the ones digit "2" at (17.5, -14).
					int tens = levelNumber / 10;
					int ones = levelNumber % 10;
					m_LevelNum1.gameObject.SetActive(true);
					m_LevelNum10.gameObject.SetActive(true);
					m_LevelNum100.gameObject.SetActive(false);
					m_LevelNum1.spriteName = ones.ToString();
					m_LevelNum1.transform.localPosition = Vector3.Lerp(m_LevelTip1, m_LevelTip10, 0.5f);
					m_LevelNum10.spriteName = tens.ToString();
					m_LevelNum10.transform.localPosition = Vector3.Lerp(m_LevelTip10, m_LevelTip100, 0.5f);

				}break;

		case 3:
				{
					// For 123: hundreds = 1, tens = 23 / 10 = 2, ones = 23 % 10 = 3.
					int hundreds = levelNumber / 100;
					int tens = (levelNumber % 100) / 10;
					int ones = (levelNumber % 100) % 10;

					m_LevelNum1.gameObject.SetActive(true);
					m_LevelNum10.gameObject.SetActive(true);
					m_LevelNum100.gameObject.SetActive(true);

					m_LevelNum1.spriteName = ones.ToString();
					m_LevelNum1.transform.localPosition = m_LevelTip1;

					m_LevelNum10.spriteName = tens.ToString();
					m_LevelNum10.transform.localPosition = m_LevelTip10;

					m_LevelNum100.spriteName = hundreds.ToString();
					m_LevelNum100.transform.localPosition = m_LevelTip100;
				}break;

		default:
			{
				
			}break;
		}
	}
	
	UISprite	m_BgCommon;
	GameObject	m_TipLevelUp;
	//number1 的位置偏右
	private UISprite m_LevelNum1;
	private UISprite m_LevelNum10;
	private UISprite m_LevelNum100;
	private GameObject	m_TipExpChanged;
	
	private bool	isPageInit = false;
	private enumTipSign	m_CurrentTipSign;
}
