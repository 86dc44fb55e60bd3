/*
 * Drives the introduction loading screen as a per-frame state machine. Each Update ticks the root
 * and drains queued async resource tasks, then checks the current step's readiness condition; when
 * it holds, Update starts the next load and advances m_IntroStep. The chain runs from server role
 * data to the main role, then scene 0 with its configs, the dance-guide background music and the
 * localized movie config. It ends with an async load of the scene named by the root. Each step
 * maps to a progress value that is pushed to an optional CLoadingWatch on the same object.
 */
using UnityEngine;
using System.Collections;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Package;
using ZaldaDor.Framework.Localization;
using ZaldaDor.DanceMode;
public class CLoadingIntroduction : MonoBehaviour
{
    /// <summary>
    /// Handle of the async scene load started by LoadScene. It stays null until that coroutine
    /// runs, or if the loading scene name is null, and the DanceResDone step then reports 0.8.
    /// </summary>
    AsyncOperation async              = null;
    enum enumIntroStep : int
    {
        enumIntroStep_None = 0,           // 没有做任何事情。
        enumIntroStep_ServerDone,  // 服务器角色数据载入完成
        enumIntroStep_RoleDone,    // 自己都已经创建成功，等待场景载入
        enumIntroStep_SceneDone,   // 载入剧情的背景音乐，然后启动剧情查询。
        enumIntroStep_SoundDone,   // 剧情查询查询到了，启动剧情背景音乐的资源创建。
        enumIntroStep_DanceResDone, // 剧情背景音乐会自动载入剧情的相关资源（舞台资源，剧情资源，动画资源），等待剧情相关资源载入
        enumIntroStep_End,
    }
    /// <summary>
    /// Only Update advances this, one step per satisfied condition. enumIntroStep_End is never
    /// assigned here, so DanceResDone is the final state.
    /// </summary>
    enumIntroStep              m_IntroStep = enumIntroStep.enumIntroStep_None;
    
    void Awake()
    {
        async = null;
    }

    // Use this for initialization
    void Start()
    {
        m_IntroStep = enumIntroStep.enumIntroStep_None;
        // Clearing leftover sequences matters because the SoundDone step treats a non-zero
        // sequence count as the sign that the newly loaded config has produced sequences.
        CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
        CRoot.GetInstance().GetMovieSystem().Pause();

        // The results are discarded here; the RoleDone step polls both configs again before moving
        // on.
        CMiscConfig.GetInstance().IsReady();
        CUITextConfig.GetInstance().IsReady();
    }

    // Update is called once per frame
    void Update()
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);
        IResourceManager.GetInstance().PopAsyncTask();
        // Progress for this frame; steps that do not set it, such as None, report 0.
        float fPro = 0f;
        switch (m_IntroStep)
        {
            case enumIntroStep.enumIntroStep_None: // 服务器角色信息等待
                {
                    if (IHelp.GetMainRole().GetNetProperty().Check("Sex"))
                    {
                        m_IntroStep = enumIntroStep.enumIntroStep_ServerDone;
                        IHelp.GetSceneManager().GetMainRole().Reload();
                    }
                }
                break;
            case enumIntroStep.enumIntroStep_ServerDone: // 等待主角
                {
                    if (CRoot.GetInstance().GetSceneService().GetMainRole().IsReady())
                    {
                        m_IntroStep = enumIntroStep.enumIntroStep_RoleDone;
                        IHelp.GetSceneManager().SetSceneID(0);
                        IHelp.GetSceneManager().GetSceneObj().Reload();
                    }
                    fPro = 0.1f;
                }
                break;
            case enumIntroStep.enumIntroStep_RoleDone: // 等待场景
                {
                    if (IHelp.GetSceneManager().GetSceneObj().IsReady() && CMiscConfig.GetInstance().IsReady()
                        && CUITextConfig.GetInstance().IsReady())
                    {
                        m_IntroStep = enumIntroStep.enumIntroStep_SceneDone;
                        IResourceManager.GetInstance().CreateResource(CUserGuideHelp.DanceGuideBGM, true);
                    }
                    fPro = 0.3f;
                }
                break;
            case enumIntroStep.enumIntroStep_SceneDone:
                {
                    if (enumResState.enumResState_InMemory == IResourceManager.GetInstance().GetResState(CUserGuideHelp.DanceGuideBGM))
                    {
                        m_IntroStep = enumIntroStep.enumIntroStep_SoundDone;
                        CPackageManager.GetInstance().ResetAutoResRecord();
                        CPackageManager.GetInstance().BeginAutoResRecord();
                        CRoot.GetInstance().GetMovieSystem().LoadFromXml(CLocalizationManager.GetLocalizePath("Config/00002"), null, 0);
                    }
                    fPro = 0.4f;
                }
                break;
            case enumIntroStep.enumIntroStep_SoundDone:
                {
                    if (IHelp.GetMovieSystem().GetSequenceCount() != 0)
                    {
                        int nCount = CPackageManager.GetInstance().GetTotalResTaskCount();
                        int nRef = CPackageManager.GetInstance().GetDoneResTaskRef();
                        // Guarding nCount avoids dividing by zero. For example, 5 done of 10 tasks
                        // gives fVal 0.5 and fPro 0.4 + 0.2 = 0.6.
                        float fVal = nCount != 0 ? (float)nRef / nCount : 0f;
                        fPro = 0.4f + 0.4f * fVal;
                    }

                    if (IHelp.GetMovieSystem().IsReady())
                    {
                        // The record begun in SceneDone is closed once the movie system is ready.
                        // The step advances in the same frame, so the coroutine starts only once.
                        CPackageManager.GetInstance().EndAutoResRecord();
                        m_IntroStep = enumIntroStep.enumIntroStep_DanceResDone;
                        StartCoroutine(this.LoadScene());
                    }
                }
                break;
            case enumIntroStep.enumIntroStep_DanceResDone:
                {
                    // Async progress fills the last fifth of the bar; a progress of 0.5 gives 0.9.
                    fPro = 0.8f + (async != null ? 0.2f * async.progress : 0f);
                }
                break;
        }
        CLoadingWatch watch = GetComponent<CLoadingWatch>();
        if (null != watch)
        {
            watch.SetStep(fPro);
        }
    }

    IEnumerator LoadScene()
    {
        string loadingName = CRoot.GetInstance().GetLoadingSceneName();
        if(loadingName != null)
        {
            async = IHelp.DoLoadLevelAsync(loadingName);
        }
        yield return async;
    }
}
