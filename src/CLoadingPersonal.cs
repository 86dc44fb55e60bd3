/*
 * Loads the personal screen once the role's server data has arrived. Update moves m_loadingStep
 * from WaitServer to WaitRoles, WaitGameConfig and AllDone, starting role, pet, shop-avatar and
 * service setup on the way. The config step waits for each CDependenceReadyManager dependency in
 * index order, then sends friend, PVE and other requests. On the first load since startup it also
 * waits for a 4-second timer, and then it loads the root's loading scene asynchronously. Progress
 * and a per-step tip text go to an optional CLoadingWatch.
 */
using System.Collections;
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Plugin;

public class CLoadingPersonal : MonoBehaviour
{
    /// <summary>
    /// This is static, so it spans every instance. Only the first config completion since startup
    /// starts the timer; later loads set m_is_out_of_time at once.
    /// </summary>
    static bool s_first = true;
    AsyncOperation m_async = null;
    /// <summary>
    /// Starts at a value the step is never set to, so the tip text is shown on the first Update
    /// that finds a watch.
    /// </summary>
    enumLoadingStep m_lastStep = enumLoadingStep.enumLoadingStep_WaitUnKnow;
    enumLoadingStep m_loadingStep = enumLoadingStep.enumLoadingStep_WaitServer;

    /// <summary>
    /// The number of dependencies found ready so far, in index order; it drives the WaitGameConfig
    /// progress.
    /// </summary>
    int m_loadCfgStep = 0;
    /// <summary>
    /// True until the first frame in which all dependencies are ready. That frame sends the
    /// one-time requests, and later frames wait for m_is_out_of_time.
    /// </summary>
    bool m_bCfgStepOne = true;
    void Awake()
    {
        m_async = null;
    }
    // Use this for initialization
    void Start()
    {
        m_bCfgStepOne = true;
        IResourceManager.GetInstance().CreateResource("ui/anim/appeared", true);
        IResourceManager.GetInstance().CreateResource("ui/anim/disappear", true);
        m_loadCfgStep = 0;
        m_lastStep = enumLoadingStep.enumLoadingStep_WaitUnKnow;
        m_loadingStep = enumLoadingStep.enumLoadingStep_WaitServer;
        IHelp.GetMainRole().SetEnable(true);
    }

    // Update is called once per frame
    void Update()
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);
        IResourceManager.GetInstance().PopAsyncTask();
        float fPro = 0f;
        if (enumLoadingStep.enumLoadingStep_WaitServer == m_loadingStep)
        {
            if (IHelp.GetMainRole().GetNetProperty().Check("Sex"))
            {
                long userId = IHelp.GetMainRole().GetUserId();
                BuglyAgent.SetUserId(userId.ToString());
                m_loadingStep = enumLoadingStep.enumLoadingStep_WaitRoles;
                IHelp.GetSceneManager().GetMainRole().Reload();
                if (CPetManager.GetInstance().CurrentFollowedPet != null)
                    CPetManager.GetInstance().CurrentFollowedPet.Reload();

                Debug.Log("userid=" + IHelp.GetMainRole().GetUserId() + "  username=" + IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "null"));
                CYunvaApi.StartYunvaService(IHelp.GetMainRole().GetUserId(), IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "role_name"));
                shopModel.GetInstance().Destroy();
                shopModel.GetInstance().SetShowAvatarTarget(IHelp.GetSceneManager().GetMainRole().GetUserId());
            }
        }
        else if (enumLoadingStep.enumLoadingStep_WaitRoles == m_loadingStep)
        {
            if (IHelp.GetMainRole().IsReady())
            {
                string roleName = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
                CUserInfoApi.GetInstance().SetRoleName(roleName);

                enumPersonPage eOpenPage = CRoot.GetInstance().GetOpenPage();
                CWndDescription description = CWndController.GetInstance().GetDescription(eOpenPage);
                // A page whose description has isShow3DModel set to 0 hides the shop avatar and
                // disables the main role. A missing description leaves both as they are.
                if((null != description) && (0 == description.isShow3DModel))
                {
                    shopModel.GetInstance().SetAvatarEnable(false);
                    IHelp.GetMainRole().SetEnable(false);
                }

                IResHelp.PushCache(string.Format("localization/{0}/ui/vip/vipicon", CLocalizationManager.currentLanguage));
                IResHelp.PushCache("ui/vipicon/vipicon");
                IResHelp.PushCache("ui/Chat/emoticonsPrefab1");
                CWndController.GetInstance().PushPageCache(enumPersonPage.PersonPage_SpeakerBox);

                m_loadingStep = enumLoadingStep.enumLoadingStep_WaitGameConfig;
                CDependenceReadyManager.GetInstance();
                logicActivityPic.GetInstance().Init();

                // IsFirstCreate is cleared after one read, so create_role is reported only once
                // per set flag and every other login reports role_login. Both paths update user
                // info when the API instance exists.
                if (PlayerPrefs.GetInt("IsFirstCreate", 0) == 1)
                {
                    PlayerPrefs.SetInt("IsFirstCreate", 0);
                    if (null != CPriroNorApi.GetInstance())
                    {
                        CPriroNorApi.GetInstance().UpdateUserInfo();
                    }
                    CPluginCallAdapter.DoPluginSetFunc("create_role", "");
                }
                else
                {
                    if (null != CPriroNorApi.GetInstance())
                    {
                        CPriroNorApi.GetInstance().UpdateUserInfo();
                    }
                    CPluginCallAdapter.DoPluginSetFunc("role_login", "");
                }
            }

            fPro = 0.2f;
        }
        else if (enumLoadingStep.enumLoadingStep_WaitGameConfig == m_loadingStep)
        {
            CDependenceReadyManager ready = CDependenceReadyManager.GetInstance();
            // At most one dependency advances per frame, and a later one is not checked until
            // every earlier one is ready.
            if (m_loadCfgStep < ready.GetDepCount() && ready.IsDepReady(m_loadCfgStep))
            {
                m_loadCfgStep++;
            }

            if (m_loadCfgStep == ready.GetDepCount())
            {
                if (m_bCfgStepOne)
                {
                    m_bCfgStepOne = false;
                    CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Friend);
                    CFriendManager.GetInstance().SendServerListRequest(enumFriendType.enumFriendType_Focused);
                    CMessageManager.GetInstance();

                    // Cleared before the branch. On the first pass the timer callback sets it
                    // after 4 seconds; otherwise it is set immediately so the next frame can
                    // finish.
                    m_is_out_of_time = false;
                    if (s_first)
                    {
                        s_first = false;
                        CTimerManager.GetInstance().CreateTimer(4.0f,
                            new TimerCallbackProc(TimerCallbackProc),1);
                    }
                    else
                    {
                        m_is_out_of_time = true;
                    }
                    CPveManager.GetInstance().QueryPVEServerList();
                }
                else if(m_is_out_of_time)
                {
                    // Advancing to AllDone first keeps this block and LoadScene from running again
                    // on later frames.
                    m_loadingStep = enumLoadingStep.enumLoadingStep_AllDone;
                    CChatManager.GetInstance().joinChannel();//加入聊天频道	
                    CGuildManager.GetInstance().RequestGuildBaseInfo();
                    if (null != CPriroNorApi.GetInstance())
                    {
                        CPriroNorApi.GetInstance().InitUserInfo();
                    }
                    CFamilyManager.GetInstance().RequsetFamilyInfo(IHelp.GetMainRole().GetUserId());

                    CDataArray cdata = new CDataArray();
                    cdata.Push(929);
                    cdata.Push(4);
                    cdata.Push(1);
                    cdata.Push(500);
                    cdata.Flush();
                    CChatManager.GetInstance().SetOpenChatBtnVisible(true);
                    // The currency page is cached only for roles at level 10 or below; a missing
                    // Level counts as 0.
                    if (10 >= IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0))
                    {
                        CWndController.GetInstance().PushPageCache(enumPersonPage.PersonPage_CurrencyGet);
                    }
                    CWndController.GetInstance().PushPageCache(enumPersonPage.PersonPage_Shop);
                    CWndController.GetInstance().PushPageCache(enumPersonPage.PersonPage_MyPackage);
                    CMusicManager.GetInstance().GetRandomPlayMusicID();
                    StartCoroutine(this.LoadScene());
                }
            }
            // Config progress spans 0.2 to 0.7; for example, 3 of 6 dependencies ready gives 0.2 +
            // 0.25 = 0.45.
            fPro = 0.2f + 0.5f * m_loadCfgStep / ready.GetDepCount();
        }
        else if (enumLoadingStep.enumLoadingStep_AllDone == m_loadingStep)
        {
            // The scene load fills the last 0.3, holding at 0.7 until LoadScene assigns m_async.
            fPro = 0.7f + (m_async != null ? 0.3f * m_async.progress : 0f);
        }
        CLoadingWatch watch = GetComponent<CLoadingWatch>();
        if (null != watch)
        {
            watch.SetStep(fPro);
            if (m_lastStep != m_loadingStep)
            {
                m_lastStep = m_loadingStep;
                // The step's integer value, clamped to 0..10, selects the tip text key, such as
                // loadingStep3.
                int nTipPos = Mathf.Clamp((int)m_loadingStep, 0, 10);
				watch.ShowTotalProcessTips(CTextHelp.GetInstance().GetText("loadingStep" + nTipPos));
            }
        }
    }

    IEnumerator LoadScene()
    {
        string loadingName = CRoot.GetInstance().GetLoadingSceneName();
        if(loadingName != null)
        {
            m_async = IHelp.DoLoadLevelAsync(loadingName);
        }
        yield return m_async;
    }
    bool m_is_out_of_time = false;
    /// <summary>
    /// Timer callback registered in the WaitGameConfig step; setting the flag lets the next Update
    /// finish loading.
    /// </summary>
    public void TimerCallbackProc()
    {
        m_is_out_of_time = true;
    }
}
