/*
 * Drives the screen side of the classic key mode. Each frame it polls ClassicalKeyLogic for the
 * section state and shows or hides the UI. When the logic reports a new active key queue, it
 * resets the moving ball, schedules an auto-miss and loads the key set into uiKeyGroup.
 * Arrow-button clicks are checked against the active key and either advance or reset
 * ActiveKeyIndex. The beat button judges the queue from timing and ball geometry, and
 * _ShowKeyResult then reports the result, plays a sound and schedules the evaluation hide and the
 * section submit. OnPageInit must run before the first Update, because Update reads the transforms
 * it looks up.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Resource;


public class uiClassicKey : MonoBehaviour {
	/// <summary>
	/// 包含滚条的ui区-父物件
	/// </summary>
	private Transform m_uiRootBall;
	/// <summary>
	/// 除了滚条之外的ui区域-父物件
	/// </summary>
	private Transform m_uiRootOther;
	/// <summary>
	/// beat判定点底图-成功成分
	/// </summary>
	private GameObject m_uiJudgePoint;
	/// <summary>
	/// beat判定点底图-左的beat
	/// </summary>
	private GameObject m_uiBall;
	/// <summary>
	/// beat判定点-botton成分
	/// </summary>
	private GameObject m_uiBallBG;
	/// <summary>
	/// 底图-矩形
	/// </summary>
	private GameObject m_uiBallShadow;
	/// <summary>
	/// 长条配置管理者
	/// </summary>
	private uiKeyGroup m_keyGroup;
	/// <summary>
	/// 消灭所有按键动画
	/// </summary>
	private GameObject m_uiFinishMove;
	/// <summary>
	/// 关卡id
	/// </summary>
	private GameObject m_uiRootLevel;
	/// <summary>
	/// 关卡ui显示源
	/// </summary>
	private UISprite m_uiLevel;
	/// <summary>
	/// 评估值可视化模块
	/// </summary>
	private uiKeyEvaluation m_uiKeyEvaluation;
	/// <summary>
	/// beat按钮特效
	/// </summary>
	private GameObject m_effectBeatKey;
	/// <summary>
	/// up按钮特效
	/// </summary>
	private GameObject m_effectUpKey;
	/// <summary>
	/// left按钮特效
	/// </summary>
	private GameObject m_effectLeftKey;
	/// <summary>
	/// down按钮特效
	/// </summary>
	private GameObject m_effectDownKey;
	/// <summary>
	/// 消灭按键动画的特效
	/// </summary>
	private GameObject m_effectFinishMove;
    /// <summary>
    /// Judge marker whose local x shifts the span used by both _GetCurPosByTime and
    /// _ProcessQueueJudge, and whose x scale is subtracted in m_ballJudgeHelpLength.
    /// </summary>
    private GameObject m_uiBeat;

	#region 内部数据变量

	/// <summary>
	/// Guards OnPageInit so the child lookups and geometry reads run once, however often the page
	/// is initialised.
	/// </summary>
	private bool isPageInit = false;
	/// <summary>
	/// 滚条的速度
	/// </summary>
	private float m_ballSpeed = 0;
	/// <summary>
	/// 滚条移动的范围
	/// </summary>
	private float m_ballDistance;
	/// <summary>
	/// 滚条的起始坐标点
	/// </summary>
	private Vector3 m_ballStartPos;
	/// <summary>
	/// 滚条的负载宽度CurLevelCount
	/// </summary>
	private float m_ballLength;
	/// <summary>
	/// 判定辅助区域长度
	/// </summary>
	private float m_ballJudgeHelpLength;
    /// <summary>
    /// X scales for the judge area, applied by _RefreshJudgeAreaRange to m_uiJudgePoint; Mid is
    /// also its value outside beats 0 to 7.
    /// </summary>
    private float Min_JudgeScale = 30f;
    private float Mid_JudgeScale = 60f;
    private float Max_JudgeScale = 90f;
	/// <summary>
	/// 是否进入举动状态
	/// </summary>
    private bool m_bInDancing = false;

    /// <summary>
    /// Set when a queue starts and cleared by a beat judgment, so a pending _OnAutoMiss that still
    /// fires after the player judged does nothing.
    /// </summary>
    private bool m_bNeedAutoMiss = false;

	#endregion

	/// <summary>
	/// 页面初始化
	/// </summary>
	public void OnPageInit() {
		if (!isPageInit) {
			isPageInit = true;
			m_uiRootBall = transform.Find("rootBall");
			m_uiRootOther = transform.Find("rootOther");
			m_uiBeat = transform.Find("rootOther/anchorCenter/ball/beatdian").gameObject;
            m_uiJudgePoint = transform.Find("rootOther/anchorCenter/ball/beatbg").gameObject;
			m_uiBall = transform.Find("rootBall/anchorCenter/ball/huangdian").gameObject;
			m_uiBallBG = transform.Find("rootOther/anchorCenter/ball/content").gameObject;
			m_uiBallShadow = transform.Find("rootBall/anchorCenter/ball/huidian").gameObject;
			m_keyGroup = transform.Find("rootOther/anchorCenter/keySlot").GetComponent<uiKeyGroup>();
			m_uiFinishMove = transform.Find("rootOther/anchorCenter/ball/finishMove").gameObject;	//消灭所有按键的动画
			m_uiRootLevel = transform.Find("rootOther/anchorCenter/ball/levelRoot").gameObject;
			m_uiLevel = transform.Find("rootOther/anchorCenter/ball/levelRoot/lvname").GetComponent<UISprite>();	//关卡Id
															
			m_uiKeyEvaluation = transform.Find("rootOther/anchorCenter/evaluation").GetComponent<uiKeyEvaluation>();//评估值可视化模块
				
            List<string> pathList = new List<string>();
            {
				//key系列评估值路径
                pathList.Add("Perfect");
                pathList.Add("Perfect/bg/bg");
                pathList.Add("Perfect/evaluation/perfect");
                pathList.Add("Perfect/evaluation/numbers");
                pathList.Add("Perfect/evaluation/numbers/number1");
                pathList.Add("Perfect/evaluation/numbers/number2");
                pathList.Add("Perfect/evaluation/numbers/number3");
                pathList.Add("Perfect/evaluation/bei");
                pathList.Add("Perfect/evaluation/bei/number1");
                pathList.Add("Perfect/evaluation/bei/number2");
                pathList.Add("evaluation");
                pathList.Add("evaluation/bg/bg");
                pathList.Add("evaluation/evaluation/evaluation");
            }
            m_uiKeyEvaluation.OnPageInit(pathList);
			//特效
			m_effectBeatKey = transform.Find("rootOther/anchorLeft/btnJudgement/beat/Effect").gameObject;
			m_effectUpKey = transform.Find("rootOther/anchorRight/btnKeyUp/red/Effect").gameObject;
			m_effectLeftKey = transform.Find("rootOther/anchorRight/btnKeyLeft/blue/Effect").gameObject;
			m_effectDownKey = transform.Find("rootOther/anchorRight/btnKeyDown/yellow/Effect").gameObject;
			m_effectFinishMove = transform.Find("rootOther/anchorCenter/ball/content/Effect").gameObject;

			//获取参数
			m_ballLength = m_uiBall.transform.localScale.x;
			// Travel range of the ball: background width minus ball width, e.g. 400 - 20 = 380.
			m_ballDistance = m_uiBallBG.transform.localScale.x - m_ballLength;
		    m_ballStartPos = m_uiBall.transform.localPosition;
			// Ball width minus 2 minus how far the beat marker is wider than 4, never adding width
			// back; e.g. ball 20 and marker 6 give 20 - 2 - 2 = 16.
			m_ballJudgeHelpLength = m_ballLength - 2f - Mathf.Max(0f, m_uiBeat.transform.localScale.x - 4);

			// The shadow marks where the beat press landed; it stays hidden until
			// _ProcessQueueJudge shows it.
			CMiscHelp.SetActive(m_uiBallShadow, false);
		}
	}

	void Awake () {
		m_bInDancing = false;
		m_ballSpeed = 0f;
	}

	/// <summary>
	/// Polls the logic singleton rather than receiving events, so visibility changes happen only on
	/// the transition frame, guarded by activeInHierarchy.
	/// </summary>
	void Update () {

		//检查当前小节的ui显示状态
		enumTriggerState curState = ClassicalKeyLogic.GetInstance().GetCurSectionState();
		if(enumTriggerState.Trigger_BeatKey == curState)
		{
			if(!m_uiRootOther.gameObject.activeInHierarchy)
			{
				_SetUIVisible(true);
			}
		}
		if(enumTriggerState.Trigger_Final == curState
			|| enumTriggerState.Trigger_None == curState)
		{
			if(m_uiRootOther.gameObject.activeInHierarchy)
			{
				_SetUIVisible(false);
			}
		}

		//检查key列表是否发生变化
		if(ClassicalKeyLogic.GetInstance().IsActiveQueueIndexChanged)
		{
			// Cleared at once so the reset below runs a single time per queue change.
			ClassicalKeyLogic.GetInstance().IsActiveQueueIndexChanged = false;
            if(!m_bInDancing)
            {
                m_bInDancing = true;
                CMiscHelp.SetActive(m_uiRootBall, true);
            }
			//重置beat位置
			m_uiBall.transform.localPosition = m_ballStartPos;
			//重置按键效果
			_PlayKeyPressEffect("");

            //处理超时回调
            m_bNeedAutoMiss = true;
            // Auto-miss fires 0.51 s after JudgeTime unless _ProcessQueueJudge stops it first.
            IHelp.GetEventManager().PushOnce(ClassicalKeyLogic.GetInstance().JudgeTime + 0.51f, _OnAutoMiss);			

			//重置左边钮组
			m_keyGroup.SetKeysInfo(ClassicalKeyLogic.GetInstance().ActiveKeySet);
		}

		//调整判定区位置
		_AdjustJudgePointPostion();

		//调整判定区域大小
		_RefreshJudgeAreaRange();
	}

	/// <summary>
	/// 按钮点击处理消息
	/// </summary>
	/// <param name='destObj'>
	/// Destination object.
	/// </param>
	private void OnButtonClickProc(GameObject destObj)
	{
        // Clicks are ignored outside a dance, after the queue was already judged, or with no
        // source object; the button name picks the action.
        if (!m_bInDancing || ClassicalKeyLogic.GetInstance().IsJudgeAlready || null == destObj)
        {
            return;
        }

        switch(destObj.name)
		{
		case "triggerJudgement":	//下钮开始判定
		{
            _ProcessQueueJudge();
            _PlayKeyPressEffect("beat");
            break;
		}
		case "triggerKeyUp":		//上钮
		{
			_ProcessKeyPress(enumClassicalKeyValue.UP);
            _PlayKeyPressEffect("up");
            break;
        }
        case "triggerKeyLeft":		//左钮
		{
			_ProcessKeyPress(enumClassicalKeyValue.LEFT);
            _PlayKeyPressEffect("left");
			break;
		}
		case "triggerKeyDown":		//右钮
		{
			_ProcessKeyPress(enumClassicalKeyValue.DOWN);
            _PlayKeyPressEffect("down");
            break;
		}
		default:
			break;
		}
	}

	/// <summary>
	/// 设置按键配置结果
	/// </summary>
	/// <param name='keyId'>
	/// Key identifier.
	/// </param>
	private void SetKeyResult(int keyId, bool bReult)
	{
		m_keyGroup.SetKeyResult(keyId, bReult);
	}

	/// <summary>
	/// 设置当前按键关卡id
	/// </summary>
	/// <param name='level'>
	/// 设置关卡
	/// </param>
	private void SetLevelNum(int level)
	{
        if (ENUM_PLAY_MODE.PLAY_MODE_SCORE == CDanceModeManager.PlayMode && ClassicalKeyLogic.GetInstance().IsFinishMoveKey)
		{
			CMiscHelp.SetActive(m_uiRootLevel, false);
			
			CMiscHelp.SetActive(m_uiFinishMove, true);
			CMiscHelp.SetActive(m_effectFinishMove, true);			
		}else{
			CMiscHelp.SetActive(m_uiRootLevel, true);
			
			CMiscHelp.SetActive(m_uiFinishMove, false);
			CMiscHelp.SetActive(m_effectFinishMove, false);
			m_uiLevel.spriteName = "num" + level;
		}
	}

	/// <summary>
	/// 处理按键按压动作
	/// </summary>
	/// <param name='pressedKeyValue'>
	/// Pressed key value.
	/// </param>
	private void _ProcessKeyPress(enumClassicalKeyValue pressedKeyValue)
	{
		// A matching key advances ActiveKeyIndex and lights slot KeyID - 1; any wrong key sends
		// the index back to 0 and reloads the whole key set, so the sequence restarts.
		ClassicalKeyUnit activeKeyData = ClassicalKeyLogic.GetInstance().ActiveKeyData;
		if(null != activeKeyData)
		{
			if(pressedKeyValue == activeKeyData.KeyValue)
			{
				ClassicalKeyLogic.GetInstance().ActiveKeyIndex += 1;
				SetKeyResult(activeKeyData.KeyID - 1, true);
			}else{
                //按下了不相符的Key
				ClassicalKeyLogic.GetInstance().ActiveKeyIndex = 0;
				m_keyGroup.SetKeysInfo(ClassicalKeyLogic.GetInstance().ActiveKeySet);
				m_keyGroup.SetLightBgVisible(true);
			}
        }
	}

	/// <summary>
	/// 开始Beat判定
	/// </summary>
	private void _ProcessQueueJudge()
	{
		//停止上次判定的超时回调
        ClassicalKeyLogic.GetInstance().IsJudgeAlready = true;
		// IsJudgeAlready is set first so further clicks are rejected, then the pending auto-miss
		// is cancelled and its flag cleared.
		IHelp.GetEventManager().StopEvent(_OnAutoMiss);
        m_bNeedAutoMiss = false;

		//计算评判结果
		enumJudgeResult judgeResult = enumJudgeResult.KEY_INIT;

		// Timing is judged only when at least one key was pressed and ActiveKeyIndex reached
		// ActiveKeyLevel; an incomplete sequence is a miss.
		if(ClassicalKeyLogic.GetInstance().ActiveKeyIndex > 0 
			&& ClassicalKeyLogic.GetInstance().ActiveKeyIndex >= ClassicalKeyLogic.GetInstance().ActiveKeyLevel)
		{
			float fTimeAll = ClassicalKeyLogic.GetInstance().TimeToStart;
			float fTimeLeft = fTimeAll - ClassicalKeyLogic.GetInstance().JudgeTime;
			float fPosScaleAll = m_ballDistance * 0.5f;
			float fPosOffAll = fPosScaleAll + m_uiBeat.transform.localPosition.x;
			float fPosOffLeft = ClassicalKeyLogic.GetInstance().JudgeTime;
			// Scales JudgeTime by help length over the half range plus marker x; e.g. help 16,
			// half range 190, marker x 0, JudgeTime 2 gives 16 * 2 / 190 ≈ 0.168.
			float fPosOffTest = m_ballJudgeHelpLength * fPosOffLeft / fPosOffAll;

			judgeResult = ClassicalKeyLogic.GetInstance().GetJudgeValByOffTime(fTimeLeft, fPosOffTest);
        }else{
			judgeResult = enumJudgeResult.KEY_MISS;
        }

		// Leaves the shadow at the ball's current x as a marker of the press; _OnHideEvaluation
		// hides it again.
		CMiscHelp.SetActive(m_uiBallShadow, true);
		CMiscHelp.SetObjectPositionX(m_uiBallShadow, _GetCurPosByTime());

		//显示评判结果
		_ShowKeyResult(judgeResult);
	}

	/// <summary>
	/// 设置界面显示与否
	/// </summary>
	/// <param name='visible'>
	/// Visible.
	/// </param>
	private void _SetUIVisible(bool visible)
	{
		// On hide the dance state ends, the ball row is hidden and IsPartStart is set on the
		// logic; pending section data is sent at once.
		_HideKeySlot();
		
		CMiscHelp.SetActive(m_uiRootOther, visible);
		SetLevelNum(ClassicalKeyLogic.GetInstance().NextKeyLevel);

		_PlayKeyPressEffect("");

		if(!visible)
		{
			m_bInDancing = visible;
            CMiscHelp.SetActive(m_uiRootBall, visible);
            ClassicalKeyLogic.GetInstance().IsPartStart = true;
        }

		//小节结束，发送小节完成数据
		if(!visible && ClassicalKeyLogic.GetInstance().IsNeedSendSectionData)
		{
			_OnSendSectionData(false, 0, 0);
		}
	}

	/// <summary>
	/// 超时判定：作miss
	/// </summary>
	private void _OnAutoMiss(bool firstCall, float fTimeDelta, int userData)
	{
        // Same outcome as a missed beat press, but only if no beat judgment cleared
        // m_bNeedAutoMiss meanwhile.
        if (m_bNeedAutoMiss)
        {
            ClassicalKeyLogic.GetInstance().IsJudgeAlready = true;
            _ShowKeyResult(enumJudgeResult.KEY_MISS);
        }
	}

	/// <summary>
	/// 显示评判结果
	/// </summary>
	/// <param name='result'>
	/// Result.
	/// </param>
	private void _ShowKeyResult(enumJudgeResult result)
	{
        // The prop helper may replace the result; KEY_INIT and KEY_MAX then mean nothing to show.
        result = IBeatKeyHelp.TryUsePropItem(result);
        if (enumJudgeResult.KEY_INIT != result && enumJudgeResult.KEY_MAX != result)
        {
			_HideKeySlot();
			SetLevelNum(ClassicalKeyLogic.GetInstance().NextKeyLevel);

			//beatkey结果层的处理
			CRoot.GetInstance().GetDanceManager().GetBeatkeyManager().PushJudgeResult(result, true);

			//显示结果评估
			m_uiKeyEvaluation.SetResult(result);
			//延时发送小节结束数据
            if (ClassicalKeyLogic.GetInstance().IsNeedSendSectionData)
			{
				// _OnSendSectionData rechecks and clears IsNeedSendSectionData, so only the first
				// of this delayed call and a hide in _SetUIVisible submits.
				float fDelayTime = 3.5f;
                IHelp.GetEventManager().PushOnce(fDelayTime, _OnSendSectionData);
			}
			//延时隐藏评估模块
			IHelp.GetEventManager().StopEvent(_OnHideEvaluation);
            float fStayTime = 1.5f * ClassicalKeyLogic.GetInstance().BPMScale;
			IHelp.GetEventManager().PushOnce(fStayTime, _OnHideEvaluation, (int)result);

			//评估音效处理
			string keyMidi = "";
			switch(result)
			{
			case enumJudgeResult.KEY_PERFECT:
			{
				int curCombo = IHelp.GetBeatKeyManager().GetCombo();
				// Perfect sounds follow the combo: 0 to 3 map to p1 to p3 via the clamp, multiples
				// of 5 use p5 and the rest p4; e.g. combo 10 gives p5, combo 7 gives p4.
				if(curCombo <= 3)
				{
                    keyMidi = "Midi/jingdian/p" + Mathf.Clamp(curCombo, 1, 3);
                }else if(0 == (curCombo % 5)){
                    keyMidi = "Midi/jingdian/p5";                    
                }else{
                    keyMidi = "Midi/jingdian/p4";
                }
				break;
			}
			case enumJudgeResult.KEY_COOL:
                keyMidi = "Midi/jingdian/cool";
				break;
			case enumJudgeResult.KEY_HIT:
                keyMidi = "Midi/jingdian/hit";
				break;
			case enumJudgeResult.KEY_MISS:
                keyMidi = "Midi/jingdian/miss";
				break;
			default:
				break;
			}
			if(!string.IsNullOrEmpty(keyMidi))
			{
				AudioClip keyClip = IResourceManager.GetInstance().GetAudioClip(keyMidi);
                CRoot.GetInstance().GetSoundManager().PlayOnce(keyClip);
			}
		}
	}

	/// <summary>
	/// 发送当前小节信息
	/// </summary>
    private void _OnSendSectionData(bool firstCall, float fTimeDelta, int userData)
	{
        if (!ClassicalKeyLogic.GetInstance().IsNeedSendSectionData)
        {
            return;
        }
        ClassicalKeyLogic.GetInstance().IsNeedSendSectionData = false;
        IHelp.GetBeatKeyManager().SubmitCurScoreToServer(ClassicalKeyLogic.FakeSectionID);
	}

	/// <summary>
	/// 隐藏评估图标
	/// </summary>
    private void _OnHideEvaluation(bool firstCall, float fTimeDelta, int userData)
	{
		// Only the shadow marker is hidden here; the evaluation visuals are left to
		// uiKeyEvaluation.
		CMiscHelp.SetActive(m_uiBallShadow, false);
	}

	/// <summary>
	/// 隐藏长条模块
	/// </summary>
	private void _HideKeySlot()
	{
		m_keyGroup.HideFrame();
	}

	/// <summary>
	/// 根据当前时间获取对应beat的x位置
	/// </summary>
	/// <returns>
	/// 如果在判定区范围内或者在预备区，返回对应的位置x坐标
	/// 其他情况，均返回起始坐标
	/// </returns>
	private float _GetCurPosByTime()
	{
		// Position grows with TimeToStart over JudgeTime across the half range plus marker x, then
		// wraps once by the full distance if it leaves ±half range; e.g. distance 400, marker x 0,
		// start x -200, TimeToStart 1, JudgeTime 2 gives -200 + 0.5 * 200 = -100.
		float fPosScaleAll = m_ballDistance * 0.5f;
		float fPosOffAll = fPosScaleAll + m_uiBeat.transform.localPosition.x;
		float fPosOffLeft = ClassicalKeyLogic.GetInstance().JudgeTime;
		float fTimeAll = ClassicalKeyLogic.GetInstance().TimeToStart;
		//左边：距离判定区越远，速度越快
        float fPosReturn = m_ballStartPos.x + fTimeAll/fPosOffLeft * fPosOffAll;
        //大于方向限制时，调整为判定区
        if (fPosReturn > fPosScaleAll)
        {
            fPosReturn -= m_ballDistance;
        }
		else if(fPosReturn < -fPosScaleAll)
		{
            fPosReturn += m_ballDistance;
        }
        return fPosReturn;		
	}

	/// <summary>
	/// 根据当前时间调整判定点坐标
	/// </summary>
	private void _AdjustJudgePointPostion()
	{
		if(!m_bInDancing || null == m_uiBall)
		{
			return;
		}
		CMiscHelp.SetObjectPositionX(m_uiBall, _GetCurPosByTime());
	}

	/// <summary>
	/// 刷新判定区域范围
	/// </summary>
	private void _RefreshJudgeAreaRange()
	{
		if(!m_bInDancing)
		{
			return;
		}
		float fTimeToStart = ClassicalKeyLogic.GetInstance().TimeToStart;
		float fOneBeatTime = ClassicalKeyLogic.GetInstance().OneBeatTime;
		// Which beat of the section TimeToStart is in selects the lerp pair; the fraction through
		// that beat is the lerp factor. Ends meet between beats, so the size changes without
		// jumps.
		int beatIndex = Mathf.FloorToInt(fTimeToStart / fOneBeatTime);
        float fScale = Mid_JudgeScale;
		switch(beatIndex)
		{
		case 0:
		case 2:
		case 4:
		{
			fScale = Mathf.Lerp(Mid_JudgeScale, Min_JudgeScale, (fTimeToStart % fOneBeatTime) / fOneBeatTime);
			break;
		}
		case 1:
		case 3:
		case 7:
		{
			fScale = Mathf.Lerp(Min_JudgeScale, Mid_JudgeScale, (fTimeToStart % fOneBeatTime) / fOneBeatTime);
			break;
		}
		case 5:
		{
			// E.g. OneBeatTime 0.5, TimeToStart 2.75: beat 5, fraction 0.5, scale lerp(30, 90,
			// 0.5) = 60.
			fScale = Mathf.Lerp(Min_JudgeScale, Max_JudgeScale, (fTimeToStart % fOneBeatTime) / fOneBeatTime);
			break;
		}
		case 6:
		{
			fScale = Mathf.Lerp(Max_JudgeScale, Min_JudgeScale, (fTimeToStart % fOneBeatTime) / fOneBeatTime);
			break;
		}
		}
		CMiscHelp.SetObjectScaleX(m_uiJudgePoint, fScale);
	}

	/// <summary>
	/// 播放按钮特效
	/// </summary>
	private void _PlayKeyPressEffect(string keyFlag)
	{
		//播放按键动画
		GameObject tarObj = null;
		// State is the userData handed to _OnEffectPlayEnd to pick which effect to hide; the beat
		// effect stays 0.55 s, the others 0.45 s.
		int state = -1;
		float fDelayTime = 0.45f;
		switch(keyFlag)
		{
		case "beat":
		{
			tarObj = m_effectBeatKey;
			state = 0;
			fDelayTime = 0.55f;
			break;
		}
		case "up":
		{
			tarObj = m_effectUpKey;
			state = 1;
			break;
		}
		case "left":
		{
			tarObj = m_effectLeftKey;
			state = 2;
			break;
		}
		case "down":
		{
			tarObj = m_effectDownKey;
			state = 3;
			break;
		}
		default:
			break;
		}
		if(null != tarObj)
		{
			//立即隐藏不相干的按键特效
			IHelp.GetEventManager().StopEvent(_OnEffectPlayEnd);
            // Turning the object off and on restarts its effect even if it was still playing.
            CMiscHelp.SetActive(tarObj, false);
            CMiscHelp.SetActive(tarObj, true);
			IHelp.GetEventManager().PushOnce(fDelayTime, _OnEffectPlayEnd, state);
		}else{
			//立即隐藏不相干的按键特效
			CMiscHelp.SetActive(m_effectBeatKey, false);
			CMiscHelp.SetActive(m_effectUpKey, false);
			CMiscHelp.SetActive(m_effectLeftKey, false);
			CMiscHelp.SetActive(m_effectDownKey, false);
        }
	}

	/// <summary>
	/// 按键特效回调
	/// </summary>
	/// <param name='userData'>
	/// User data.
	/// </param>
    private void _OnEffectPlayEnd(bool firstCall, float fTimeDelta, int userData)
	{
		// Values 0 to 3 match the states set in _PlayKeyPressEffect; any other value is ignored.
		switch(userData)
		{
		case 0:
		{
			CMiscHelp.SetActive(m_effectBeatKey, false);
			break;
		}
		case 1:
		{
			CMiscHelp.SetActive(m_effectUpKey, false);
			break;
		}
		case 2:
		{
			CMiscHelp.SetActive(m_effectLeftKey, false);
			break;
		}
		case 3:
		{
			CMiscHelp.SetActive(m_effectDownKey, false);
			break;
		}
		default:
			break;
		}
	}
}
