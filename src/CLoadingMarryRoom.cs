/*
 * Loads the marriage room. Start clears room chat, hides the shop avatar, requests two UI
 * animations and reloads every scene role. Update then walks m_loadingStep through server data,
 * main role, scene, and music and shop-recommend readiness before loading the root's loading scene
 * asynchronously. The progress for each step goes to an optional CLoadingWatch.
 */
using System.Collections;
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Scene;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;

public class CLoadingMarryRoom : MonoBehaviour
{
    enum enumPersonalStep : uint
    {
        enumPersonalStep_None = 0,           // 没有做任何事情。
        enumPersonalStep_ServerDone,  // 服务器角色数据载入完成
        enumPersonalStep_RoleDone,    // 自己都已经创建成功，等待场景载入
        enumPersonalStep_WaitSceneDone,   // 等待所有等待项载入
        enumPersonalStep_ConfigDone,   // 载入游戏配置
        enumPersonalStep_End,
    }
    AsyncOperation async              = null;
    enumPersonalStep m_loadingStep    = enumPersonalStep.enumPersonalStep_None;
    
    void Awake()
    {
        async = null;
    }
    // Use this for initialization
    void Start()
    {
        CChatManager.GetInstance().DeleteChatData(enumChatChannel.enumChatChannel_Room);
        shopModel.GetInstance().SetAvatarEnable(false);
        IResourceManager.GetInstance().CreateResource("ui/anim/appeared", false);
        IResourceManager.GetInstance().CreateResource("ui/anim/disappear", false);
        int index = 0;
        ISceneBaseObj obj = null;
        // Reloads the roles at index 0, 1, 2 and so on until GetRoleObj returns null.
        while ((obj = IHelp.GetSceneManager().GetRoleObj(index++)) != null)
        {
            obj.Reload();
        }

        m_loadingStep = enumPersonalStep.enumPersonalStep_None;
    }

    // Update is called once per frame
    void Update()
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);
        IResourceManager.GetInstance().PopAsyncTask();
        float fPro = 0f;

        if (enumPersonalStep.enumPersonalStep_None == m_loadingStep)
        {
            // Besides the role's Sex property, the scene ID must already be 2000 or higher before
            // loading proceeds.
            if ((IHelp.GetMainRole().GetNetProperty().Check("Sex")) && (2000 <= IHelp.GetSceneManager().GetSceneID()))
            {
                m_loadingStep = enumPersonalStep.enumPersonalStep_ServerDone;
            }
        }

        // This is a separate if rather than an else, so a step reached in the None check is acted
        // on in the same frame.
        if (enumPersonalStep.enumPersonalStep_ServerDone == m_loadingStep)
        {
            if (IHelp.GetMainRole().IsReady())
            {
                m_loadingStep = enumPersonalStep.enumPersonalStep_RoleDone;
                IHelp.GetSceneManager().GetSceneObj().Reload();
            }
            fPro = 0.1f;
        }
        else if (enumPersonalStep.enumPersonalStep_RoleDone == m_loadingStep)
        {
            if (IHelp.GetSceneManager().GetSceneObj().IsReady())
            {
                m_loadingStep = enumPersonalStep.enumPersonalStep_WaitSceneDone;

                // These GetInstance calls only obtain the singletons; their readiness is polled in
                // the WaitSceneDone step.
                shopRecommend.GetInstance();
                CMessageManager.GetInstance();
                CMusicManager.GetInstance();
            }
            fPro = 0.3f;
        }
        else if(enumPersonalStep.enumPersonalStep_WaitSceneDone == m_loadingStep)
        {
            if (CMusicManager.GetInstance().IsReady() && shopRecommend.GetInstance().IsReady())
            {
                m_loadingStep = enumPersonalStep.enumPersonalStep_ConfigDone;
                // Advancing the step before starting the coroutine keeps it from starting again on
                // later frames.
                StartCoroutine(this.LoadScene());
            }
             fPro = 0.4f;
        }
        else if (enumPersonalStep.enumPersonalStep_ConfigDone == m_loadingStep)
        {
            // With no async handle yet the bar holds at 0.5; a load progress of 0.4 gives 0.7.
            fPro = 0.5f + (async != null ? 0.5f * async.progress : 0f);
        }
        CLoadingWatch watch = GetComponent<CLoadingWatch>();
        if (null != watch)
        {
            watch.SetStep(fPro);
        }
    }

    IEnumerator LoadScene()
    {
        // An active music index is chosen at random before the scene load begins.
        int nGetVal = UnityEngine.Random.Range(0, CMusicManager.GetInstance().GetMusicCount() - 1);
        CMusicManager.GetInstance().SetActiveMusicIndex(nGetVal);
        string loadingName = CRoot.GetInstance().GetLoadingSceneName();
        if(loadingName != null)
        {
            async = IHelp.DoLoadLevelAsync(loadingName);
        }
        yield return async;
    }
}
