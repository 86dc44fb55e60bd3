/*
 * Drives the per-frame framework services for the game. Each Update pumps registered mono updates,
 * drains thread messages and advances timers by the frame time, then runs a periodic chat save and
 * handles the Escape key, while LateUpdate forwards to the late-update hook. It also offers a
 * one-shot delayed callback through a coroutine and clears windows on scene change. On application
 * quit it saves account, chat and recent-interaction data, then closes the network and stops the
 * worker threads.
 */
using UnityEngine;
using System.Collections;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Framework.Version;
using ZaldaDor.Logic;

public class CGameController : MonoBehaviour 
{
    public delegate void DelayDelegate();
    /// <summary>
    /// Every pending delay coroutine shares this field and invokes whatever it holds when its wait
    /// ends, so a later SetDelayCallBack also replaces the callback of earlier pending waits.
    /// </summary>
    public DelayDelegate FunDelay;
    private float m_timeLabor;

	void Awake()
	{
        FunDelay = null;
	}

	void Start()
	{
        m_timeLabor = 0.0f;
	}

	public void SetDelayCallBack(DelayDelegate callback, float delay)
	{
		FunDelay = callback;
		StartCoroutine(delayFun(delay));
	}
	
	private IEnumerator delayFun(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if(FunDelay != null)
		{
			FunDelay();
		}
	}

    // 清场处理（场景切换）
    public void OnChangeScene()
    {
        CWndController.GetInstance().Clear();
    }
	
	void Update()
    {
        CMonoManager.OnUpdate();

        CThreadManager.GetInstance().OnGetMsg();

        CTimerManager.GetInstance().RefreshTimer(Time.deltaTime);

        // 只有在非舞台场景中才定时存盘
        if ( false==CLevelManager.GetInstance().IsLevel("stage") &&
            false==CLevelManager.GetInstance().IsLevel("introduction"))
        {
            m_timeLabor += Time.deltaTime;

            if(10.0f<m_timeLabor)
            {
                m_timeLabor = 0;
                // 及时存盘，已防登陆登出时，数据紊乱问题
                CChatManager.GetInstance().SerializePrivateAll();
            }
        }

        // Escape键：关闭消息框、暂停或退出游戏
        if ( Input.GetKeyDown(KeyCode.Escape) )
        {
            // Escape is handled in priority order: an open message box is answered with a false
            // result, then a dancing PVE stage outside show time opens its pause window, and only
            // otherwise does the game exit.
            if (CMsgBoxControl.GetInstance().IsMsgBoxActive())
            {
                CMsgBoxControl.GetInstance().OnClkResult(false, true);
            }
            else if (CPveManager.GetInstance().IsPveMode() && CRoot.GetInstance().GetDanceManager() != null
                && CRoot.GetInstance().GetDanceManager().IfDancing()
                && null != GameStagePVE.GetPVEStageUI()
                && CSceneEffectManager.GetInstance().IsInShowTime() == false)
            {
                GameStagePVE.GetPVEStageUI().AutoShowPauseWnd();
            }
            else
            {
                CAppOSHelp.ExitGame();
            }
        }
	}

	
	void LateUpdate() 
    {
        CMonoManager.OnLateUpdate();
	}	

    private void OnShowQuitConfirmMsgBox()
    {
        // The exit page needs a logged-in user id above zero, a non-empty exit notice list, a
        // level other than loading and no locked guide screen; if any of these fails, the plain
        // confirm box is shown instead.
        if ( IHelp.GetMainRole().GetUserId() > 0 && 
             ExitGameNoticeConfig.GetInstance().GetExitGameList().Count > 0 &&
             !CLevelManager.GetInstance().IsLevel("loading") && !CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ExitGame);
        }
        else
        {
            ExitGameByOldFunction();
        }
    }

    private void ExitGameByOldFunction()
    {
        CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_ConfirmCancel,
                    CTextHelp.GetInstance().GetText("quit_game_confirm_tip"),
                    OnQuitConfirmProc, null);
    }
	
	private void OnQuitConfirmProc(bool result, CDataArray userData)
	{
		if ( result )
		{
			CAppOSHelp.FinalExit();
		}
	}
	
	void OnApplicationQuit()
	{
		CRoot.GetInstance().GetAccManager().Save();

        CRoot.GetInstance().GetNetControl().Close();

        // 及时存盘，已防登陆登出时，数据紊乱问题
        CChatManager.GetInstance().SerializePrivateAll();
        CRecentInteractiveObj.SaveRecentInteractive();
        // 退出场景后清理定时器
        CTimerManager.GetInstance().KillAll();

        CInputStatistics.UploadInputInfo();

        // With the package system, the version database is stopped first, then four named threads,
        // with the IO thread stopped through the silent stop; without it, every thread is stopped
        // in one call.
        if (CResourceAdapter.GetInstance().IfUsePkgSystem())
        {
            CVersionDB.GetInstance().StopDB();
            CThreadManager thm = CThreadManager.GetInstance();
            thm.Stop(enumThreadID.enumThread_Web);
            thm.Stop(enumThreadID.enumThread_Receive);
            thm.Stop(enumThreadID.enumThread_Send);
            thm.SlienceStop(enumThreadID.enumThread_IO);
        }
        else 
        {
            CThreadManager.GetInstance().StopAll();
        }

        PlayerPrefs.DeleteKey("all_perfect_sign");
	}
}
