/*
 * Drives the waiting-room loading sequence as a per-frame state machine. Start clears room chat,
 * preloads two UI animations and reloads every role and pet scene object. Each Update then ticks
 * the root, drains queued async resource tasks and tests the readiness gate for the current step:
 * server data, then role, then scene and interaction config, then music and shop recommendations.
 * Once those pass, LoadScene starts the asynchronous level load. Every frame a 0..1 progress value
 * goes to the CLoadingWatch on the same GameObject, which adds this component in its own Start.
 */
using System;
using System.Collections;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;


public class CLoadingWaitingRoom : MonoBehaviour
{
    /// <summary>
    /// Steps advance one at a time from Update, and each transition happens on the first frame its
    /// gate condition holds.
    /// </summary>
    enum enumPersonalStep
    {
        enumPersonalStep_None = 0,
        enumPersonalStep_ServerDone,
        enumPersonalStep_RoleDone,
        enumPersonalStep_WaitSceneDone,
        enumPersonalStep_ConfigDone,
        enumPersonalStep_End,
    }

    /// <summary>
    /// Set only by LoadScene; Update reads its progress during the final step. Awake nulls it so
    /// that step reports 0.5 until a load has actually started.
    /// </summary>
    private AsyncOperation async;
    private CLoadingWaitingRoom.enumPersonalStep m_loadingStep;

    void Awake()
    {
        async = null;
    }

    void Start()
    {
        CChatManager.GetInstance().DeleteChatData(enumChatChannel.enumChatChannel_Room);
        shopModel.GetInstance().SetAvatarEnable(false);
        IResourceManager.GetInstance().CreateResource("ui/anim/appeared", false);
        IResourceManager.GetInstance().CreateResource("ui/anim/disappear", false);
        int nIndex = 0;
        ISceneBaseObj scenebaseObj = null;
        // Walks role objects by index until GetRoleObj returns null, so it reloads every role that
        // is currently registered.
        while (null != (scenebaseObj = IHelp.GetSceneManager().GetRoleObj(nIndex++)))
        {
            scenebaseObj.Reload();
        }
        nIndex = 0; scenebaseObj = null;
        while (null != (scenebaseObj = CRoot.GetInstance().GetSceneService().GetSceneBaseObj(nIndex++, enumSceneObjType.SCENE_OBJ_PET)))
        {
            scenebaseObj.Reload();
        }
        m_loadingStep = enumPersonalStep.enumPersonalStep_None;
    }

    /// <summary>
    /// The progress value sent each frame belongs to the step in effect when the frame began. On
    /// the frame ServerDone passes to RoleDone it still reports 0.1, and the next frame reports
    /// 0.35.
    /// </summary>
    void Update()
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);
        IResourceManager.GetInstance().PopAsyncTask();
        float total4NextStep = 0.0f;
        switch (m_loadingStep)
        {
            case enumPersonalStep.enumPersonalStep_None:
                {
                    // Waits until the main role's net property "Sex" passes Check and the scene ID
                    // is 2000 or more. Then it queues the VIP icon, emoticon and speaker-box
                    // caches for later use.
                    if (true == IHelp.GetMainRole().GetNetProperty().Check("Sex") && 2000 <= IHelp.GetSceneManager().GetSceneID())
                    {
                        m_loadingStep = enumPersonalStep.enumPersonalStep_ServerDone;

                        IResHelp.PushCache(string.Format("localization/{0}/{1}", CLocalizationManager.currentLanguage, "ui/vip/vipicon"));
                        IResHelp.PushCache("ui/vipicon/vipicon");
                        IResHelp.PushCache("ui/Chat/emoticonsPrefab1");
                        CWndController.GetInstance().PushPageCache(enumPersonPage.PersonPage_SpeakerBox);
                    }
                }
                break;
            case enumPersonalStep.enumPersonalStep_ServerDone:
                {
                    if (true == IHelp.GetMainRole().IsReady())
                    {
                        m_loadingStep = enumPersonalStep.enumPersonalStep_RoleDone;

                        // The scene object is reloaded only after the role is ready; the next step
                        // polls it with IsReady.
                        IHelp.GetSceneManager().GetSceneObj().Reload();

                        CInteractionAnimCfg.GetInstance().SetSceneID(IHelp.GetSceneManager().GetSceneID());
                    }
                    total4NextStep = 0.1f;
                }
                break;
            case enumPersonalStep.enumPersonalStep_RoleDone:
                {
                    if (IHelp.GetSceneManager().GetSceneObj().IsReady() && CInteractionAnimCfg.GetInstance().IsReady())
                    {
                        m_loadingStep = enumPersonalStep.enumPersonalStep_WaitSceneDone;
                        // These GetInstance calls are made here so that the next step can poll
                        // IsReady on the music manager and on shop recommendations.
                        shopRecommend.GetInstance();
                        CMessageManager.GetInstance();
                        CMusicManager.GetInstance();

                    }
                    total4NextStep = 0.35f;
                }
                break;
            case enumPersonalStep.enumPersonalStep_WaitSceneDone:
                {
                    if (CMusicManager.GetInstance().IsReady() && shopRecommend.GetInstance().IsReady())

                    {
                        m_loadingStep = enumPersonalStep.enumPersonalStep_ConfigDone;
                        // The step is advanced before the coroutine starts, so the coroutine is
                        // launched only once.
                        StartCoroutine(LoadScene());
                    }
                    total4NextStep = 0.5f;
                }
                break;
            case enumPersonalStep.enumPersonalStep_ConfigDone:
                {
                    // Maps load progress onto the second half of the bar. For example,
                    // async.progress 0.6 gives 0.5 + 0.3 = 0.8. While async is null it stays at
                    // 0.5.
                    total4NextStep = 0.5f + (null != async ? 0.5f * async.progress : 0.0f);
                }
                break;
            default:
                break;
        }

        // Without a CLoadingWatch on this GameObject the progress value is simply dropped.
        CLoadingWatch loadingWatch = GetComponent<CLoadingWatch>();
        if (null != loadingWatch)
        {
            loadingWatch.SetStep(total4NextStep);
        }
    }

    IEnumerator LoadScene()
    {
        {
            // Random.Range with int arguments excludes its upper bound, so with 5 tracks the index
            // falls between 0 and 3.
            int nGetVal = UnityEngine.Random.Range(0, CMusicManager.GetInstance().GetMusicCount() - 1);
            CMusicManager.GetInstance().SetActiveMusicIndex(nGetVal);
        }
		
        string loadingName = CRoot.GetInstance().GetLoadingSceneName();
		// With no loading scene name, async stays null. The yield then only waits one frame, and
		// the bar stays at 0.5.
		if(loadingName!=null)
		{
			async = IHelp.DoLoadLevelAsync(loadingName);
		}
        yield return async;
    }
}
