/*
 * Lays out a row of up to ten uiKey children centred on this object, stretching normal, flash and
 * finish-move backgrounds to the row's width. OnPageInit caches the children once and must precede
 * SetKeysInfo, which places keys and backgrounds from key data; Init supplies the key spacing.
 * SetKeyResult marks a key as pressed. SetLightBgVisible shows the flash background and hides it
 * again after 0.3 seconds through a timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;

public class uiKeyGroup : MonoBehaviour 
{
	uiKey[] m_keys;

	GameObject m_bgLeft;
	GameObject m_bgMiddle;
	GameObject m_bgRight;

	GameObject m_bgLightLeft;
	GameObject m_bgLightMiddle;
	GameObject m_bgLightRight;

	GameObject m_bgFinishMoveRoot;
	GameObject m_bgFinishMoveLeft;
	GameObject m_bgFinishMoveMiddle;
	GameObject m_bgFinishMoveRight;

	GameObject m_bgFinishMoveFX1;
	GameObject m_bgFinishMoveFX2;

	/// <summary>
	/// The gap between neighbouring keys; Awake sets it to 10 and Init overrides it.
	/// </summary>
	float m_keyDistance;
	int m_groupId;

	double m_bpmTime;

	public void OnPageInit()
	{
		if (!isPageInit) {
			isPageInit = true;
			m_keys = new uiKey[10];
			m_keys[0] = transform.Find("key").GetComponent<uiKey>();
			m_keys[1] = transform.Find("key1").GetComponent<uiKey>();
			m_keys[2] = transform.Find("key2").GetComponent<uiKey>();
			m_keys[3] = transform.Find("key3").GetComponent<uiKey>();
			m_keys[4] = transform.Find("key4").GetComponent<uiKey>();
			m_keys[5] = transform.Find("key5").GetComponent<uiKey>();
			m_keys[6] = transform.Find("key6").GetComponent<uiKey>();
			m_keys[7] = transform.Find("key7").GetComponent<uiKey>();
			m_keys[8] = transform.Find("key8").GetComponent<uiKey>();
			m_keys[9] = transform.Find("key9").GetComponent<uiKey>();

			m_bgLeft = transform.Find("normalBG/bgleft").gameObject;
			m_bgMiddle = transform.Find("normalBG/bgmiddle").gameObject;
			m_bgRight = transform.Find("normalBG/bgright").gameObject;

			m_bgLightLeft = transform.Find("lightBG/bgleft").gameObject;
			m_bgLightMiddle = transform.Find("lightBG/bgmiddle").gameObject;
			m_bgLightRight = transform.Find("lightBG/bgright").gameObject;

			m_bgFinishMoveRoot = transform.Find("finishMoveBG").gameObject;
			m_bgFinishMoveLeft = transform.Find("finishMoveBG/bgleft").gameObject;
			m_bgFinishMoveMiddle = transform.Find("finishMoveBG/bgmiddle").gameObject;
			m_bgFinishMoveRight = transform.Find("finishMoveBG/bgright").gameObject;

			m_bgFinishMoveFX1 = transform.Find("finishMoveBG/fx1").gameObject;
			m_bgFinishMoveFX2 = transform.Find("finishMoveBG/fx2").gameObject;

		}
	}
	bool isPageInit = false; 

	void Awake()
	{
		m_keyDistance = 10;
		m_groupId = 0;

		m_bpmTime = 0;
	}

	public void Init(int keyDistance, double bpmTime)
	{
		m_keyDistance = keyDistance;
		m_bpmTime = bpmTime;
	}

	public void SetKeysInfo(List<ClassicalKeyUnit> keyData)
	{
		// A null or empty list, or one with more than ten entries, leaves the current layout
		// untouched.
		if (null == keyData || keyData.Count > m_keys.Length || keyData.Count == 0)
		{
			return;
		}

		// The distance from the first key centre to the last. For example, width 40, distance 10
		// and 5 keys give 200, so the keys sit at -100, -50, 0, 50 and 100.
		float totalWidth = (m_keys[0].GetWidth() + m_keyDistance) * (keyData.Count - 1);

		// Each middle piece spans the row. Each left piece sits at the first key's x, and each
		// right piece is pushed out by its own x scale.
		CMiscHelp.SetObjectScaleX(m_bgMiddle, totalWidth + 0.1f);
		CMiscHelp.SetObjectPositionX(m_bgLeft, -0.5f * totalWidth);
		CMiscHelp.SetObjectPositionX(m_bgRight, 0.5f * totalWidth  + m_bgRight.transform.localScale.x);

		CMiscHelp.SetObjectScaleX(m_bgLightMiddle, totalWidth + 0.1f);
		CMiscHelp.SetObjectPositionX(m_bgLightLeft, -0.5f * totalWidth);
		CMiscHelp.SetObjectPositionX(m_bgLightRight, 0.5f * totalWidth  + m_bgLightRight.transform.localScale.x);

		SetLightBgVisible(false);

		// The finish-move background appears only for rows of seven or more keys in score play
		// mode.
		if (keyData.Count >= 7 && ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode)
		{
			CMiscHelp.SetActive(m_bgFinishMoveRoot, true);
			CMiscHelp.SetObjectScaleX(m_bgFinishMoveMiddle, totalWidth + 0.1f);
			CMiscHelp.SetObjectPositionX(m_bgFinishMoveLeft, -0.5f * totalWidth);
			CMiscHelp.SetObjectPositionX(m_bgFinishMoveRight, 0.5f * totalWidth  + m_bgFinishMoveRight.transform.localScale.x);
		}
		else
		{
			CMiscHelp.SetActive(m_bgFinishMoveRoot, false);
		}

		float fLeft = -totalWidth / 2;

		for(int i = 0; i < m_keys.Length; i ++)
		{
			if (i < keyData.Count)
			{
				m_keys[i].gameObject.SetActive(true);
				
				// The uiKey keeps the data's KeyID, while SetKeyResult indexes keys by slot
				// position.
				m_keys[i].Init(keyData[i].KeyID, keyData[i].KeyValue);

				CMiscHelp.SetObjectPositionX(m_keys[i].gameObject, fLeft);

				fLeft += m_keys[0].GetWidth() + m_keyDistance;
			}
			else
			{
				m_keys[i].gameObject.SetActive(false);
			}
		}
		SetKeyBgVisible(true);
	}

	public void HideFrame()
	{
		// Calls OnPageInit itself so hiding works even before page setup; the guard makes repeated
		// calls harmless.
		OnPageInit();
		for(int i = 0; i < m_keys.Length; i ++)
		{
			m_keys[i].gameObject.SetActive(false);
		}
		SetKeyBgVisible(false);
	}

	public void SetKeyResult(int keyID, bool bResult)
	{
		// keyID here is a slot index into m_keys, and out-of-range values are ignored.
		if(m_keys.Length <= 0 || keyID < 0 || keyID >= m_keys.Length)
		{
			return;
		}
		
		// Only a true result changes the key; false leaves a pressed key pressed.
		if (bResult)
		{
			m_keys[keyID].SetKeyState(true);
		}
	}

	public void SetKeyBgVisible(bool bVisible)
	{
		m_bgLeft.SetActive(bVisible);
		m_bgMiddle.SetActive(bVisible);
		m_bgRight.SetActive(bVisible);
	}

	public void SetLightBgVisible(bool bVisible)
	{
		m_bgLightLeft.SetActive(bVisible);
		m_bgLightMiddle.SetActive(bVisible);
		m_bgLightRight.SetActive(bVisible);

		if (bVisible)
		{
			// Restarting the timer on every call keeps the flash visible for 0.3 seconds after the
			// latest call.
			IHelp.GetEventManager().StopEvent(OnHideLightBG);
			IHelp.GetEventManager().PushOnce(0.3f, OnHideLightBG);
		}
	}

	/// <summary>
	/// Calls SetLightBgVisible(false), which hides the flash without scheduling another timer.
	/// </summary>
	private void OnHideLightBG(bool firstCall, float fTimeDelta, int userData)
	{
		SetLightBgVisible(false);
	}

	

}
