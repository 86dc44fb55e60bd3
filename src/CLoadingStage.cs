/*
 * Loads a dance stage. Start resets per-stage state, begins recording package resource tasks and
 * reloads the roles and the scene. Update then walks m_Step through server, roles, scene, music
 * and dance-config readiness before loading the root's loading scene asynchronously. The music
 * step loads the movie by music ID and queues a camera animation and a sound image resource, whose
 * states are checked before finishing. In a qualifying game, a 20-second server timeout or a lost
 * in-game net state abandons the stage and switches to CLoadingPersonal. Progress and per-step
 * tips go to an optional CLoadingWatch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Package;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Scene;
using ZaldaDor.DanceMode;
public class CLoadingStage : MonoBehaviour
{
    AsyncOperation async              = null;
    /// <summary>
    /// Progress persists across frames, so steps that do not assign it keep showing the last value.
    /// </summary>
    float m_fLoadingStep              = 0f;
    enumLoadingStep m_Step            = enumLoadingStep.enumLoadingStep_WaitServer;
    enumLoadingStep m_lastShowStep    = enumLoadingStep.enumLoadingStep_WaitUnKnow;
    /// <summary>
    /// Resource paths created in the music step; the dance-config step waits until each is in
    /// memory or reported as not existing.
    /// </summary>
    List<string> m_ListTasks          = new List<string>();

    void Awake()
    {
        m_lastShowStep = enumLoadingStep.enumLoadingStep_WaitUnKnow;
        m_Step         = enumLoadingStep.enumLoadingStep_WaitServer;
        m_fLoadingStep = 0f;
        async          = null;
        m_ListTasks    = new List<string>();
    }

    // Use this for initialization
    void Start()
    {
        CPhotoManager.GetInstance().ClearExceptSceneRoles();
        // GetComponent is used here without a null check, so a CLoadingWatch is expected on this
        // object when Start runs.
        GetComponent<CLoadingWatch>().EnableTotalProcess(true);

        shopModel.GetInstance().SetAvatarEnable(false);
        // The counts reset here feed the task fraction shown during WaitDanceConfig until
        // EndAutoResRecord.
        CPackageManager.GetInstance().ResetAutoResRecord();
        CPackageManager.GetInstance().BeginAutoResRecord();
        CTitleManager.GetInstance().ClearAnimList();

        int index = 0;
        ISceneBaseObj obj = null;
        while ((obj = IHelp.GetSceneManager().GetRoleObj(index++)) != null)
        {
            obj.Reload();
        }

        CBeatKeyManager beatKeyManager = IHelp.GetBeatKeyManager();
        if(null != beatKeyManager)
        {
            beatKeyManager.Reset();
        }

        if(CPveManager.GetInstance().IsPveMode())
        {
            IHelp.GetSceneManager().GetSceneObj().Reload();
        }
        else
        {
            // StageModel is 1-based with a default of 1, so a value of 3 selects scene ID 2.
            int nModel = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("StageModel", 1);
            IHelp.GetSceneManager().SetSceneID(nModel - 1);
            IHelp.GetSceneManager().GetSceneObj().Reload();
        }
    }

    // Update is called once per frame
    void Update()
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);
        IResourceManager.GetInstance().PopAsyncTask();
        enumNetState state = CRoot.GetInstance().GetNetControl().GetNetState();
        if(CQualifyingManager.GetInstance().IsQualifyingGame)
        {
            float fMaxTimeLimt = 20f;
            // Time.timeSinceLevelLoad measures from the current level load, so the 20-second limit
            // applies only while still waiting for the server.
            if ((enumLoadingStep.enumLoadingStep_WaitServer == m_Step && fMaxTimeLimt <= Time.timeSinceLevelLoad)
                || (enumLoadingStep.enumLoadingStep_WaitServer < m_Step && enumNetState.enumNetStateInGame != state))
            {
                // Teardown clears scenes, movie sequences and resources and resets the root before
                // the personal loader is added. Returning skips the progress update for this
                // frame.
                IHelp.GetSceneManager().DestroyAll(true);
                CRoot.GetInstance().GetMovieSystem().DelSequenceAll();
                IResourceManager.ForceClearAll();
                CRoot.GetInstance().Reset();
                CRoot.GetInstance().SetOpenPage(ZaldaDor.Logic.enumPersonPage.PersonPage_Qualifying);
                CRoot.GetInstance().SetLoadingSceneName("personal");
                gameObject.AddComponent<CLoadingPersonal>();
                this.enabled = false;
                return;
            }
        }
        if (enumLoadingStep.enumLoadingStep_WaitServer == m_Step)
        {
            if (enumNetState.enumNetStateInGame == state)
            {
                m_Step = enumLoadingStep.enumLoadingStep_WaitRoles;
            }
        }
        else if (enumLoadingStep.enumLoadingStep_WaitRoles == m_Step)
        {
            if (CRoot.GetInstance().GetSceneService().GetMainRole().IsReady())
            {
                m_Step = enumLoadingStep.enumLoadingStep_WaitScene;
            }
            m_fLoadingStep = 0.05f;
        }
        else if (enumLoadingStep.enumLoadingStep_WaitScene == m_Step)
        {
            if (CRoot.GetInstance().GetSceneService().GetSceneObj().IsReady())
            {
                m_Step = enumLoadingStep.enumLoadingStep_WaitMusic;
                // Music preloading starts here and is polled through IsMusicReady in the next
                // step.
                IHelp.GetSceneManager().GetSceneObj().PreLoadMusic();
            }
            m_fLoadingStep = 0.1f;
        }
        else if (enumLoadingStep.enumLoadingStep_WaitMusic == m_Step)
        {
            if (IHelp.GetSceneManager().GetSceneObj().IsMusicReady())
            {
                int nLevel = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicLevel", 1);
                int nMusicID = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicId", 0);
                CRoot.GetInstance().GetMovieSystem().Pause();
                CRoot.GetInstance().GetMovieSystem().LoadFromXmlByMusicID(nMusicID);
                CRoot.GetInstance().GetMovieSystem().ChooseMusicSection();
                CRoot.GetInstance().GetMovieSystem().ChooseBeatKeyData(nLevel);

                int nSceneID = IHelp.GetSceneManager().GetSceneObj().GetUserProperty().GetInt("SceneID", 0);
                // For scene ID 5 this builds camera/Scene/5/S5_1; a music ID of 12 gives
                // SoundInfo/image/12.
                string strAniPath = "camera/Scene/" + nSceneID.ToString() + "/S" + nSceneID.ToString() + "_1";
                IResourceManager.GetInstance().CreateResource(strAniPath, true);
                m_ListTasks.Add(strAniPath);
                string strSndPath = "SoundInfo/image/" + nMusicID;
                IResourceManager.GetInstance().CreateResource(strSndPath, true);
                m_ListTasks.Add(strSndPath);

                m_Step = enumLoadingStep.enumLoadingStep_WaitDanceConfig;
            }
            m_fLoadingStep = 0.15f;
        }
        else if(enumLoadingStep.enumLoadingStep_WaitDanceConfig == m_Step)
        {
            m_fLoadingStep = 0.2f;
            if (IHelp.GetMovieSystem().GetSequenceCount() != 0)//等待序列创建结束，此过程包含部分资源载入
            {
                int nCount = CPackageManager.GetInstance().GetTotalResTaskCount();
                int nRef   = CPackageManager.GetInstance().GetDoneResTaskRef();
                float fVal = nCount != 0 ? (float)nRef / nCount : 0f;
                // Task progress fills 0.2 to 0.9; for example, 3 of 4 tasks done gives 0.2 + 0.525
                // = 0.725.
                m_fLoadingStep += 0.7f * fVal;
            }

            if (IHelp.GetMovieSystem().IsReady())
            {
                bool bAllReady = true;
                for (int i = 0; i < m_ListTasks.Count; i++)
                {
                    enumResState ret = IResourceManager.GetInstance().GetResState(m_ListTasks[i]);
                    // A resource reported as not existing does not block loading. Any other
                    // non-memory state makes the check repeat next frame.
                    if(enumResState.enumResState_InMemory != ret && enumResState.enumResState_NotExist != ret)
                    {
                        bAllReady = false;
                        break;
                    }
                }
                if (bAllReady)
                {
                    m_ListTasks.Clear();
                    //过场动画和声音资源确定
                    CRoot.GetInstance().GetMovieSystem().ChooseMusicSection();
                    CRoot.GetInstance().GetMovieSystem().ChooseBeatKeyData(IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicLevel", 1));
                    // Setting AllDone and 0.9 before the coroutine starts keeps this block from
                    // running again.
                    m_Step = enumLoadingStep.enumLoadingStep_AllDone;
                    m_fLoadingStep = 0.9f;
                    CPackageManager.GetInstance().EndAutoResRecord();
                    StartCoroutine(this.LoadScene());
                }
            }
            else if (IHelp.GetMovieSystem().IfCfgNotExist())
            {
                int nMusicID = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicId", 0);
                // The step is left unchanged, so while the config is missing the flag is set again
                // every frame and the watch is not updated.
                CResourceWWW.SetFailedFlag("MusicCfg : "  + nMusicID);
                return;
            }
        }
        else if(enumLoadingStep.enumLoadingStep_AllDone == m_Step)
        {
            // Until LoadScene assigns async, the previous 0.9 is kept; a progress of 0.5 shows
            // 0.95.
            m_fLoadingStep = async != null ? 0.9f + 0.1f * async.progress : m_fLoadingStep;
        }
        CLoadingWatch watch = GetComponent<CLoadingWatch>();
        if(null != watch)
        {
            watch.SetStep(m_fLoadingStep);
            if(m_lastShowStep != m_Step)
            {
                m_lastShowStep = m_Step;
                // Tips change only when the step changes; the clamped step value picks the text
                // key.
                int nTipPos = Mathf.Clamp((int)m_Step, 0, 10);
                watch.ShowTotalProcessTips(CTextHelp.GetInstance().GetText("loadingStep" + nTipPos));
            }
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
