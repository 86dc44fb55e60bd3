/*
 * Runs the lobby scene's per-frame control. Start does per-load setup, plus a block guarded by the
 * static s_First that runs once until OnBeforeRelink resets it. Update pumps async resource tasks
 * and ticks CRoot. When the network is in game state outside one scene and room-type pair, Update
 * instead tears down the windows, the main role and cached data, and loads the loading scene.
 * LateUpdate opens the first page once, shows the activity bill before the sign-in page, and keeps
 * broadcasts and the chat button in step.
 */
using UnityEngine;


using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;

public class ScenePersonalMainPage : MonoBehaviour
{

    public GameObject m_WndUIScene;
    public GameObject m_WndTopShared;
    public GameObject m_WndReturnObj;
    public GameObject m_BtnOpenChat;
    
    public Transform m_bgNormal;
    public Transform m_bgShopPackage;
    public Transform m_bgFamily;

    private Transform m_goldDiamondRoot;

    /// <summary>
    /// Set in Start and consumed by the first LateUpdate, so the opening page is chosen once per
    /// scene load, after Start.
    /// </summary>
    private bool m_bFirstFresh = false;

    /// <summary>
    /// Static, so it outlives scene reloads. The language-specific plugin call fires only on the
    /// first LateUpdate since the class was loaded, and OnBeforeRelink does not reset it.
    /// </summary>
    private static bool s_LateUpdateFirst = true;
    /// <summary>
    /// Static guard for the one-time setup in Start. OnBeforeRelink sets it back to true, so a
    /// relink repeats that setup.
    /// </summary>
    private static bool s_First = true;

    void Awake()
    {
        CWndController.GetInstance().RootPage = enumPersonPage.PersonPage_Main;
    }
    
	// Use this for initialization
    void Start()
    {
        m_bFirstFresh = true;
        CRoot.GetInstance().OnSceneLoadedEnd();
        CAppOSHelp.SetDefaultQuality();

        CQualifyingManager.GetInstance().IsQualifyingGame = false;//第一次进入大厅
        // Null when m_WndTopShared is unassigned. ShowGoldDiamondRoot passes this value straight
        // to CMiscHelp.SetActive.
        m_goldDiamondRoot = (null != m_WndTopShared) ? m_WndTopShared.transform.Find("uiRootMin/anchorRT") : null;
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Waitting);
        if (s_First)
        {
            s_First = false;
            
            CFullDownController.IfExistFullDownResources();
            IHelp.GetLocationManager().TrySendMyLocation();
            CMiscHelp.SetAvatarVisible(true);

            cbPackage.ResetRequestState();
            
            CLeveluprewardConfig.GetInstance().RequestAwardInfo();
            CLeveluprewardConfig.GetInstance().OldLevel = IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0);
        }
        // Runs on every Start, unlike the request-state reset above, which runs only inside the
        // guarded block.
        cbPackage.RequestPackageItems();//请求刷新背包数据


        CWndController.GetInstance().RootScene = m_WndUIScene.transform.FindChild("Effect");
        CWndController.GetInstance().SetSceneBG(new Transform[] { m_bgNormal, m_bgShopPackage, m_bgFamily });

        CQuestionManger.GetInstance().RequestQuestionChangeList();//新手问题请求
        int soundFlag = CMiscConfig.GetInstance().GetInt("ControlButtonSound", 1);//按钮音效flag
        IHelp.GetSoundManager().SetButtonSound(IHelp.GetAccManager().IfPlayMidi());
        if (UserGuideManager.Instance != null && !CUserGuideHelp.GetInstance().CheckOver())
        {
            UserGuideManager.StartUserGuide();
        }

    }
    // Update is called once per frame
    void Update()
    {
        IResourceManager.GetInstance().PopAsyncTask();

        if (enumNetState.enumNetStateInGame == CRoot.GetInstance().GetNetControl().GetNetState())
        {
            // In this scene and room-type pair, the flag is set and the PK result cleared only on
            // the first such frame. The method then falls through to CRoot.OnTick.
            if (2002 == IHelp.GetSceneManager().GetSceneID() &&
                3 == IHelp.GetSceneManager().GetRoomMainType())
            {
                if (!CQualifyingManager.GetInstance().IsQualifyingGame)
                {
                    CQualifyingManager.GetInstance().IsQualifyingGame = true;//竞技场内战
                    CQualifyingManager.GetInstance().ClearPkResult();
                }
            }
            else
            {
                CQualifyingManager.GetInstance().IsQualifyingGame = false;//竞技场大厅
                // Only the window of the active page is notified, but every existing window is
                // deactivated before the main role and caches are torn down.
                CWndController.GetInstance().ForEachExistWnd((enumPersonPage page, GameObject obj) =>
                {
                    if (CWndController.GetInstance().ActivePage == page)
                    {
                        CWndController.GetInstance().Notify(obj, true);
                    }
                    obj.SetActive(false);
                }
                );
                shopModel.GetInstance().ResumeMainRole();
                IHelp.GetMainRole().Destroy();
                IResourceManager.ForceClearAll();
                CAvatarEquipManager.GetInstance().ClearAll();
                CAchievementDataMgr.GetInstance().OnRemoveFriendData();
                CPhotoManager.GetInstance().ClearExceptSceneRoles();
                // The PVE check comes first, so PVE mode wins over the scene ID test when choosing
                // the scene to load next.
                if (CPveManager.GetInstance().IsPveMode())
                {
                    CRoot.GetInstance().SetLoadingSceneName("stage");
                }
                else if (2001 == IHelp.GetSceneManager().GetSceneID())
                {
                    CRoot.GetInstance().SetLoadingSceneName("marriage");
                }
                else 
                {
                    CRoot.GetInstance().SetLoadingSceneName("waitingroom");
                }

                IHelp.DoLoadLevel("loading");
                // Returning here skips CRoot.OnTick on the frame that starts the level load.
                return;
            }
        }

        CRoot.GetInstance().OnTick(Time.deltaTime);
    }
    // 优先只于 CRoot.GetInstance().OnAfterAnim();
    void LateUpdate()
    {
        //一个场景创建时只运行一次
        if (m_bFirstFresh)
        {
            m_bFirstFresh = false;
            CWndController.GetInstance().RootPage = enumPersonPage.PersonPage_Main;
            enumPersonPage showPage = CRoot.GetInstance().GetOpenPage();
            // PersonPage_MaxVal is treated as no choice, and the main page opens instead.
            if (enumPersonPage.PersonPage_MaxVal != showPage)
            {
                CWndController.GetInstance().ShowUI(showPage); 
            }
            else
            {
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Main);
            }
        }
        CEffectWndManager.GetInstance().OnUpdate();
        //活动公告可能较慢，等待途中可能打开商城，等活动公告未关闭的情况下重叠显示
        //活动公告完成之前是否安全
        if (!CActivityManager.HasActivityBillShowOver)
        {
            if (logicActivityPic.GetInstance().GetCount() != 0)
            {
                if (CWndController.GetInstance().ActivePage != enumPersonPage.PersonPage_ActivityBill)
                {
                    Debug.Log("Open Activity Bill");
                    if (!CUserGuideHelp.GetInstance().CheckScreenLocked())
                    {
                        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ActivityBill);
                    }
                    else
                    {
                        CActivityManager.HasActivityBillShowOver = true;
                    }
                }
            }
            else
            {
                CActivityManager.HasActivityBillShowOver = true;
            }
        }

        if (CActivityManager.HasActivityBillShowOver)
        {
            CSignActivity signActivity = CActivityManager.CurrentActivityDetail as CSignActivity;
            if (null != signActivity)
            {
                // Clearing IsNewUpdate before showing the page keeps the sign-in page from
                // reopening on later frames.
                if (signActivity.IsNewUpdate && signActivity.EnableSign)
                {
                    signActivity.IsNewUpdate = false;
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SignIn);
                }
            }
        }

        if (CSystemBroadCast.GetInstance().IfShowValid())
        {
            Vector3 vStart = Vector3.zero;
            Vector3 vEnd = Vector3.zero;
            CSystemBroadCast.GetInstance().GetBroadCastPos(ref vStart, ref vEnd);
            CSystemBroadCast.GetInstance().Invok(vStart, vEnd, false,null);
        }

        // The two checks toggle the button only when its state disagrees with the chat manager, so
        // SetActive is not called every frame.
        if (m_BtnOpenChat.activeInHierarchy && !CChatManager.GetInstance().IsShowOpenChatBtn())
        {
            m_BtnOpenChat.SetActive(false); 
        }
        if (!m_BtnOpenChat.activeInHierarchy && CChatManager.GetInstance().IsShowOpenChatBtn())
        {
            m_BtnOpenChat.SetActive(true); 
        }

        // OnAfterAnim runs after this frame's window, effect, broadcast and chat button updates.
        CRoot.GetInstance().OnAfterAnim();
        if (s_LateUpdateFirst)
        {
            s_LateUpdateFirst = false;
            // string.Compare returning 0 means the current language string equals "THAI".
            if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                CPluginCallAdapter.DoPluginSetFunc("OnEnterLobby", string.Empty);
            }
		}
    }

    void ShowReturnBtn(bool bShow)
    {
        CMiscHelp.SetActive(m_WndReturnObj, bShow);
    }
    void ShowGoldDiamondRoot(bool bShow)
    {
        CMiscHelp.SetActive(m_goldDiamondRoot, bShow);
    }
    void ShowUIScene(bool bShow)
    {
        // Shows or hides the top bar and the scene background together; OnUIPageChanged routes
        // page visibility here.
        ShowUITopShared(bShow);
        ShowUIBackGround(bShow);
    }

    void ShowUITopShared(bool bShow)
    {
        if (bShow)
        {
            // Currency values are refreshed before the top bar becomes visible.
            CurrencyGetManager.RefreshAll();
        }
        CMiscHelp.SetActive(m_WndTopShared, bShow);
    }

    void ShowUIBackGround(bool bShow)
    {
        CMiscHelp.SetActive(m_WndUIScene, bShow);
    }

    void OnUIPageChanged(bool visible)
    {
        ShowUIScene(visible);
    }

    void OnBeforeRelink()
    {
        // Clears the window controller and re-arms the one-time Start setup for the next load.
        CWndController.GetInstance().Clear();
        s_First = true;
    }
}
