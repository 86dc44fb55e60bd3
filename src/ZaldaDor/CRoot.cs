/*
 * Builds, on first request, one root object that creates and owns the game-wide services (network,
 * camera, animation, timers, scene, sound, events, location) and hands them out through getters.
 * Each frame, OnTick polls input, advances timers and animations, runs one network step, and then
 * calls the inherited logic-tree Update. A scene change takes two calls. SetLoadingSceneName runs
 * before the load: it clears UI and per-scene managers and creates or drops the dance manager.
 * OnSceneLoadedEnd runs after the load and sets up per-scene state based on CLevelManager's loaded
 * level name. The dance manager is the only service that comes and goes; it is null in any scene
 * other than stage or introduction.
 */
using System;
using UnityEngine;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.DanceMode;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Location;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

using ZaldaDor.Framework.Resource;

namespace ZaldaDor
{
    public class CRoot : ILogicBase
    {
        /// <summary>
        /// Holds the single root object; it stays null until the first GetInstance call.
        /// </summary>
        static private CRoot s_CRootInstance = null;
        #region GetInstance
        static public CRoot GetInstance()
        {
            if (s_CRootInstance == null)
            {
                s_CRootInstance = new CRoot();

                // The instance is stored before OnInit runs, so any code reached from OnInit that
                // calls GetInstance gets this same object rather than building a second one.
                s_CRootInstance.OnInit();

                // Runs only on the first call, after every service field has been assigned.
                CMiscHelp.OnInitGameRun();
            }
            return s_CRootInstance;
        }
        #endregion

        public ICameraBase GetCamera()
        {
            return s_CameraIns;
        }

        public CAnimSystem GetMovieSystem()
        {
            return s_MovieService;
        }

        public CTimerCtrl GetTimerCtrl()
        {
            return s_TimerService;
        }

        public CSceneService GetSceneService()
        {
            return s_SceneService;
        }

        public CLogHelp GetLogService()
        {
            return s_LogHelp;
        }

        public CNetMainLogic GetNetControl()
        {
            return s_NetControl;
        }
        public CNetService GetNetService()
        {
            return s_NetService;
        }

        public CAccManager GetAccManager()
        {
            return s_AccManager;
        }

        public ISoundManager GetSoundManager()
        {
            return s_SoundManager;
        }

        /// <summary>
        /// Returns null outside the stage and introduction scenes, so callers such as
        /// IHelp.GetBeatKeyManager must check for it.
        /// </summary>
        public CDanceManager GetDanceManager()
        {
            return s_DanceManager;
        }

        public CEventManager GetEventManager()
        {
            return s_EventManager;
        }

        public CLocationManager GetLocationManager()
        {
            return s_LocationManager;
        }

        /// <summary>
        /// Takes the name of the scene about to load. Any existing dance manager is always detached
        /// first (its children removed, then itself removed from this node). For the stage scene a
        /// fresh manager replaces it; for every other scene the field is set to null.
        /// </summary>
        public void SetLoadingSceneName(string name)
        {
            // CompareTo returns 0 only for an equal string. A null name throws here, before
            // anything has been reset.
            if (name.CompareTo(CLevelManager.stStage) == 0)
            {
                if (s_DanceManager != null)
                {
                    s_DanceManager.RemoveChildren();
                    RemoveChild(s_DanceManager);
                }
              
                s_DanceManager = new CDanceManager();
            }
            else 
            {
                if (s_DanceManager != null)
                {
                    s_DanceManager.RemoveChildren();
                    RemoveChild(s_DanceManager);
                    s_DanceManager = null;
                }
             }

            // Every scene change releases the position lock.
            LockPosition(false);
            // The previous name is kept so the scene service's BeforeChangeScene receives both the
            // old and the new name.
            string oldName = s_LoadingSceneName;
            s_LoadingSceneName = name;

            CMsgManager.GetInstance().SetHintItemEnd();

            CAniTipManager.DestroyAll();

            #region 需要返回的管理器。。。。
            CSceneEffectManager.GetInstance().UnRegisterAll();

            GetEventManager().Reset();
            #endregion

            #region UI控件，界面清理
            CEffectWndManager.GetInstance().ClearAll();
            GetSceneService().BeforeChangeScene(oldName, name);

            CWndController.GetInstance().Clear();
            #endregion

            #region 新场景设置
            // If no object named "GameController" exists, the notification is skipped.
            // DontRequireReceiver stops Unity from reporting an error when no component handles
            // OnChangeScene.
            GameObject gameCtrl = GameObject.Find("GameController");
            if (null != gameCtrl)
            {
                gameCtrl.SendMessage("OnChangeScene", SendMessageOptions.DontRequireReceiver);
            }
            #endregion

            // Resolving the main role goes through the scene service, which BeforeChangeScene was
            // given above.
            shopModel.GetInstance().SetShowAvatarTarget(IHelp.GetMainRole().GetUserId());
        }

        //我试了一下，不能放在SetLoadingSceneName里，因为那时还未调用Awake，相关manager还没初始化。
        public void OnSceneLoadedEnd()
        {
            // Must run after loading ends, not in SetLoadingSceneName, because scene objects are
            // set up only once the level is loaded. Levels not named in the switch get only the
            // speaker switched off.
            CSpeaker.GetInstance().IsEnable = false;
            // Speaker starts disabled and is turned back on only in the character, personal, waiting
            // room and wedding scenes.
            switch (CLevelManager.GetInstance().loadedLevelName)
            {
                // For stage, SetLoadingSceneName has already created a manager, so
                // _ResetDanceManager reuses it. For introduction the field was set to null, so
                // _ResetDanceManager builds a new one.
                case CLevelManager.stStage:
                    {
                        _ResetDanceManager();
                    }
                    break;
                case CLevelManager.stIntroduction:
                    {
                        // The key and play modes are assigned before the dance manager is reset.
                        CDanceModeManager.KeyMode = ENUM_KEY_MODE.KEY_MODE_PAOPAO;
                        CDanceModeManager.PlayMode = ENUM_PLAY_MODE.PLAY_MODE_BATTLE;
                        _ResetDanceManager();

                        CreateTouchEffect();
                    }
                    break;
                case CLevelManager.stCharacter:
                    {
                        // Clears the random song state: local randomness is turned on and the
                        // success flag is cleared.
                        CSongManager.GetInstance().ResetRandomVar();
                        DanceSceneManager.IsRandomLocal = true;
                        DanceSceneManager.IsRandomSuccess = false;
                        CreateTouchEffect();
                        CSpeaker.GetInstance().IsEnable = true;
                    } break;
                case CLevelManager.stPersonal:
                    {
                        CFriendManager.GetInstance().ResetSendInviteTimesAll(enumFriendType.enumFriendType_Friend);
                        CPlayerInviteTable.GetInstance().ResetSendInviteTimesAll();
                        CreateTouchEffect();
                        CSpeaker.GetInstance().IsEnable = true;
                    } break;
                case CLevelManager.stWaitingroom:
                // The waiting room and the marriage level share this branch.
                case CSceneNameEnum.MarriageLevel:
                    {
                        CCandyManager.GetInstance().IsMarriySceneReady = true;
                        CreateTouchEffect();
                        CSpeaker.GetInstance().IsEnable = true;    
                    } break;
                case CLevelManager.stRehearse:
                    {
                       CreateTouchEffect();          
                    } break;
                case CLevelManager.stLogin:
                    {
                        CreateTouchEffect();   
                        // Passes "OnGameInit" with an empty argument to the plugin adapter.
                        CPluginCallAdapter.DoPluginSetFunc("OnGameInit", "");
                    } break;
            }
        }

        /// <summary>
        /// Creates the dance manager when it is missing, then calls OnEndLoadLevel before Reset, in
        /// that order.
        /// </summary>
        private void _ResetDanceManager()
        {
            if (s_DanceManager == null)
            {
                s_DanceManager = new CDanceManager();
            }
            s_DanceManager.OnEndLoadLevel();
            s_DanceManager.Reset();
        }

        //创建界面触摸特效
        private void CreateTouchEffect()
        {
            // Each call instantiates a new copy of the touch-effect prefab. If loading or
            // instantiation yields null, nothing is attached.
            GameObject nenhao = CMiscHelp.Instantiate(IHelp.GetResManager()
                .CreateResource("ui/particle/1014/touchEffect", false)) as GameObject;
            if (nenhao != null)
            {
                 // SetParent keeps world scale by default, so the local scale is set back to 1
                 // afterwards. The effect then takes on the UI camera's scale.
                 nenhao.transform.SetParent(GetInstance().GetCamera().GetUICamera().transform);
                nenhao.transform.localScale = new Vector3(1f, 1f, 1f);

            }
        }

        public string GetLoadingSceneName()
        {
            return s_LoadingSceneName;
        }


        /// <summary>
        /// Runs once per frame in a fixed order: input, timers, animations, one network step (a
        /// state change or one message), then the logic tree.
        /// </summary>
        public void OnTick(float fDeltaTime)
        {
            Framework.Misc.CInputHelp.Detect();

            //定时器运行
            GetTimerCtrl().OnTick(fDeltaTime);

            //动画管理器收集过滤删除动画，先过滤再删除
            GetMovieSystem().Update(fDeltaTime);

            //net消息处理
            GetNetService().OnUpdate();
            //逻辑树遍历动作
            Update(fDeltaTime);
        }
        /// <summary>
        /// Separate post-update pass for the movie system and then the scene service; OnTick does
        /// not call it.
        /// </summary>
        public void OnAfterAnim()
        {
            GetMovieSystem().OnAfterUpdate();
            GetSceneService().OnAfterUpdate();
        }
        /// <summary>
        /// Stores the personal-scene page to open. It defaults to PersonPage_Main from the
        /// constructor.
        /// </summary>
        public void SetOpenPage(enumPersonPage pageIndex)
        {
            m_returnPage = pageIndex;
        }
        public enumPersonPage GetOpenPage() { return m_returnPage; }

        /// <summary>
        /// The flag is false after OnInit and after every SetLoadingSceneName.
        /// </summary>
        public bool IfLockPosition()
        {
            return m_bLockPosition;
        }

        public void LockPosition(bool bLock)
        {
            m_bLockPosition = bLock;
        }

		protected override void OnPaint()
        {

        }
        // The logic tree's pass shows the next message box and hint of their queues, the renew box asked for, and the speaker's next message.
        protected override void OnUpdate()
        {
            CMsgBoxControl.GetInstance().OnTryExecuteHead();
            CRenewMsgBoxControl.GetIntance().OnTryExecuteRenewBox();
            CMsgManager.GetInstance().OnTryExecuteHead();
            CSpeaker.GetInstance().Refresh(Time.deltaTime);
        }
		protected override void OnPaintEnd()
        {
            // Flushes the image helper before the font helper at the end of each paint pass.
            CImageHelp.Flush();
            CFontHelp.Flush();
        }
        /// <summary>
        /// Called once, from GetInstance. The loading scene name starts as an empty string, and the
        /// dance manager stays null until a stage load.
        /// </summary>
        void OnInit()
        {
            s_LogHelp = new CLogHelp();
			CGameSetting gs = CGameSetting.GetInstance();
            s_NetService = new CNetService();
			s_CameraIns = new ICameraBase();
            s_MovieService = new CAnimSystem();
            s_TimerService = new CTimerCtrl();
            s_SceneService = new CSceneService();

            s_LoadingSceneName = "";

            s_SoundManager = new ISoundManager();
            s_AccManager = new CAccManager();
            s_NetControl = new CNetMainLogic();
            s_EventManager = new CEventManager();

            s_DanceManager = null;

            s_LocationManager = new CLocationManager();

            m_bLockPosition = false;
        }


        //构造函数里无new动作，真正的New()发生在OnInit函数。

		private CRoot () {
            // Only the return page is set here; every service field stays null until OnInit.
            m_returnPage = enumPersonPage.PersonPage_Main;
        }

        private CNetService s_NetService;
        private ICameraBase s_CameraIns;
        private CAnimSystem s_MovieService;
        private CTimerCtrl s_TimerService;
        private CSceneService s_SceneService;
        private CLogHelp s_LogHelp;
        /// <summary>
        /// Holds the name last passed to SetLoadingSceneName, or "" after OnInit.
        /// </summary>
        private string s_LoadingSceneName;
        private CNetMainLogic s_NetControl;
        private CAccManager s_AccManager;
        private ISoundManager s_SoundManager;
        private CDanceManager s_DanceManager;
        private CEventManager s_EventManager;
        private CLocationManager s_LocationManager;
        private bool m_bLockPosition;
        private enumPersonPage m_returnPage;
    }
}
