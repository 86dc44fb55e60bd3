/*
 * Runs the dance stage scene from load, through song start, to the end of play. Start reads the
 * key and play modes outside PVE, hides the stage, preloads effects, animations and sounds,
 * registers the scene and local role, and records the start time for the ready timeout. Update
 * first waits two frames and sends stage ready. After that it returns to the lobby when the
 * network says so, drives the logic tick from the music clock while dancing, or, before dancing,
 * brings remote roles into the scene and sends load-complete once all are ready or 30 seconds
 * pass. OnBeforeMusicShowRoles saves the camera and starts the role intro animations; their end
 * schedules the countdown sounds and the game start, and OnStartDanceGame builds the props UI,
 * resets the logic and plays the music from zero.
 */
using System;
using System.Security.Cryptography;

using UnityEngine;

using LitJson;

using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class CGameMain : MonoBehaviour {

    public GameObject m_GameStage = null;

    // 负数：每帧递增，到0时发送舞台就绪消息
    private int m_bFirst = 0;
    /// <summary>
    /// Once set by OnStartDanceGame, Update only ticks the logic and no longer runs the loading
    /// handshake.
    /// </summary>
    private bool m_bDancing = false;

    /// <summary>
    /// m_fTimePlayed and m_fTimeStart anchor the music clock, holding the audio position and level
    /// time captured on the first playing frame; m_bLastPlay records whether the previous frame was
    /// already playing.
    /// </summary>
    private float m_fTimePlayed = 0;
    private float m_fTimeStart = 0;
    private bool m_bLastPlay = false;

    /// <summary>
    /// Counts the remote roles that became ready outside PVE. It is set to -6 once load-complete is
    /// sent, so the 30-second timeout, which needs a value of 0 or more, stops firing.
    /// </summary>
    private int m_PlayerCountOfReadyState = 0;

    private GameObject m_uiEquipProp = null;
    private Vector3 m_OldCameraPos;
    private Quaternion m_OldCameraRotation;

    /// <summary>
    /// Level time at the end of Start, used as the base for the 30-second ready timeout.
    /// </summary>
    private float m_fTimeOverTimeLabor = 0;

	void Awake()
	{
        m_PlayerCountOfReadyState = 0;
	}

	// Use this for initialization
	void Start () 
    {
        // Seeds Unity's random generator with the low 32 bits of the current tick count.
        UnityEngine.Random.seed = (int)(DateTime.Now.Ticks & 0xFFFFFFFF);

        int KeyMode = 0;
        int PlayMode = 0;
        if (!CPveManager.GetInstance().IsPveMode())
        {
            // 模式设置是实在场景初始化时接收到网络消息
            CProperty sp = IHelp.GetSceneManager().GetSceneNetProperty();
            // A missing scene property set leaves both modes at 0; in PVE the modes are not
            // touched here.
            KeyMode = null != sp ? sp.GetInt("KeyMode", 0) : 0;
            PlayMode = null != sp ? sp.GetInt("PlayMode", 0) : 0;
            CDanceModeManager.KeyMode = (ENUM_KEY_MODE)KeyMode;
            CDanceModeManager.PlayMode = (ENUM_PLAY_MODE)PlayMode;
        }

        //  开始歌曲前，舞台不显示，等动画结束后才显示
        CDanceModeManager.GetDanceModeIns().Clear();
        CMiscHelp.SetActive(m_GameStage, false);
        
        // 设置场景进入前的环境条件
        if(null != CRoot.GetInstance().GetDanceManager())
        {
            CRoot.GetInstance().GetDanceManager().SetDancing(false);
        }
        m_bFirst = -2;
        m_bDancing = false;


        CImageHelp.Init();
        //预加载连击特效
        IResourceManager.GetInstance().CreateResource("Effect/Combine/206/206", true);
        //预加载模型动画
        CAnimManager.GetAnimClipCache("misc/boy/B_Standby01");
        CAnimManager.GetAnimClipCache("misc/girl/G_Standby01");
        CAnimManager.GetAnimClipCache("misc/boy/B_Miss");
        CAnimManager.GetAnimClipCache("misc/girl/G_Miss");
        //预加载聊天表情资源
        IResourceManager.GetInstance().CreateResource("ui/Chat/emoticonsPrefab1", false);
        //预加载全服广播提空窗口资源
        IResourceManager.GetInstance().CreateResource("Prefab/wnd_ZZSysBroadcast", false);
        
        // 场景的资源加载相关的状态内部已经变化了，需要设置
        CRoot.GetInstance().OnSceneLoadedEnd();

        // 加载场景相关的物件到坐标系统
        IHelp.GetSceneManager().GetSceneObj().SubmitToScene();
        IHelp.GetMainRole().SubmitToScene();
        IHelp.GetMainRole().PlayMemberShipEffect(true);

        // 重新建立本地玩家闲置循环
        IHelp.GetMainRole().GetUserProperty().Add("SendReady", 0);
        CDanceModeManager.GetDanceModeIns().OnRoleReady(IHelp.GetMainRole());

        IHelp.GetMovieSystem().SetIntroduceMode(false);
        CRoot.GetInstance().GetMovieSystem().SetEditMode(false);

        // 当前音乐信息
        AudioSource audio = GameObject.Find("MainCamera/Audio").GetComponent<AudioSource>();
        if(null != audio && null!= audio.clip)
        {
            int musicid = 0;
            // The music id is parsed from the clip name, and the level falls back to 1 when the
            // property is absent.
            CMiscHelp.ToInt(audio.clip.name, ref musicid);
            int musiclevel = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicLevel", 1);
            CRoot.GetInstance().GetDanceManager().SetCurMusicID(musicid);
            CRoot.GetInstance().GetDanceManager().SetCurMusicLevel(musiclevel);

            CRoot.GetInstance().GetMovieSystem().Pause();

            IHelp.GetBeatKeyManager().OnPreImplementMusicCfg();
            
            // 设置音乐长度
            if (null != CRoot.GetInstance().GetDanceManager())
            {
                CRoot.GetInstance().GetDanceManager().SetCurMusicLength(Mathf.RoundToInt(audio.clip.length));
            }
        }

        // 预先加载打击的声音资源
        if (IHelp.GetSoundManager().IsBeatKeyMidiEnable())
        {
            IResourceManager.GetInstance().GetAudioClip("Midi/BeatKey/perfect");
            IResourceManager.GetInstance().GetAudioClip("Midi/BeatKey/miss");
        }
        

        // 准备舞台的资源，具体logic管理类去实现
        CDanceModeManager.GetDanceModeIns().PrepareResources();

        IHelp.GetMainRole().ResetIdleAnim();

        CRoot.GetInstance().GetSceneService().OnAllReady();

        // 通知场景已加载
        Transform trans = IHelp.GetSceneManager().GetSceneObj().GetTransform();
        if (null != trans)
        {
            trans.SendMessage("_OnSceneLoaded", SendMessageOptions.DontRequireReceiver);
        }

        m_fTimeOverTimeLabor = Time.timeSinceLevelLoad;
	}

    public void OnBeforeMusicShowRoles()
    {
        // 记录镜头初始位置
        Camera cam = CRoot.GetInstance().GetCamera().GetActiveCamera();
        if (null != cam)
        {
            // The pose is copied into fields so that later camera moves leave the stored start
            // state unchanged; ResumeCameraStartState restores it when the role animations end.
            m_OldCameraPos = new Vector3(cam.transform.position.x, cam.transform.position.y, cam.transform.position.z);
            m_OldCameraRotation = new Quaternion(cam.transform.rotation.x, cam.transform.rotation.y,
                cam.transform.rotation.z, cam.transform.rotation.w);
        }

        // 改为外部事件驱动多个角色动画
        CDanceModeManager.GetDanceModeIns().OnStartRoleAnim(OnRoleAnimEnd);

        Transform trans = IHelp.GetSceneManager().GetSceneObj().GetTransform();
        if (null != trans)
        {
            trans.SendMessage("OnShowRoles", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ResumeCameraStartState()
    {
        Camera cam = CRoot.GetInstance().GetCamera().GetActiveCamera();
        if (null != cam)
        {
            cam.transform.position = m_OldCameraPos;
            cam.transform.rotation = m_OldCameraRotation;
        }
    }

    //开始Main的Stage逻辑
	public void OnStartDanceGame()
	{
		m_bDancing = true;

        CPropEquipManager.GetInstance().FreshEnableUsedItemCount();
        Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();
        // The props UI is attached to the UI camera one unit toward negative z, with identity
        // rotation and unit scale; the stage transform is sent to it only when a stage is
        // assigned.
        GameObject prefab = CMiscHelp.Instantiate("Prefab/ui/props/UIprops") as GameObject;
        prefab.transform.parent = camera.transform;
        prefab.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
        prefab.transform.localRotation = Quaternion.identity;
        prefab.transform.localScale = Vector3.one;
        prefab.name = "uiEquipProp";
        if ( null!=m_GameStage )
        {
			prefab.SendMessage("OnInit", m_GameStage.transform, SendMessageOptions.DontRequireReceiver);
        }

        // 关闭所有角色的IDLE闲置动作
		ISceneRole sceneRole = null;
        // Walks the roles by index until the first null, turning off the idle animation, the
        // current animation and the vehicle model of each.
        for(int index=0; ((sceneRole= IHelp.GetSceneManager().GetRoleObj(index)as ISceneRole)!=null); index++)
        {
            sceneRole.SetIdleAnim(null);
            sceneRole.StopAnim();
            sceneRole.EnableModelItem(enumModelCategory.CategoryVehicle, false);
        }

        // 重置LOGIC的状态，舞蹈管理器的状态需要全部设置到默认状态
        CRoot.GetInstance().Reset();

        CRoot.GetInstance().GetMovieSystem().Reset();
        CRoot.GetInstance().GetMovieSystem().Resume();
        CRoot.GetInstance().GetDanceManager().SetDancing( true );

        AudioSource audio = GameObject.Find("MainCamera/Audio").GetComponent<AudioSource>();
        if(null != audio)
        {
            audio.time = 0.0f;
            audio.Play();
        }


        // With 0, Update skips its countdown branch from here on.
        m_bFirst = 0;


        int i;
        ISceneBaseObj sceneObj = null;
        for (i = 0; null != (sceneObj = CRoot.GetInstance().GetSceneService().GetRoleObj(i)); i++)
        {
            // Every role starts dancing at its network spawn point, which defaults to 0 and is
            // recorded as current, old and original position.
            sceneObj.GetUserProperty().Add("IsDancing", 1);

            // 默认都保持着此前的出生点
            int posPoint = sceneObj.GetNetProperty().GetInt("PosPoint", 0);
            sceneObj.GetUserProperty().Add("CurPosPoint", posPoint);
            sceneObj.GetUserProperty().Add("OldPosPoint", posPoint);
            sceneObj.GetUserProperty().Add("OrgPosPoint", posPoint);
        }

        // 场景点的控制
        CRoot.GetInstance().GetCamera().SetWatchTarget(IHelp.GetMainRole().GetTransform());

        // 以场景为基准的镜头动画
        int sceneId = IHelp.GetSceneManager().GetSceneObj().GetUserProperty().GetInt("SceneID", 0);
        CAnimSequence anim = CRoot.GetInstance().GetMovieSystem().GetSequence("camera");
        if ( null!=anim )
        {
            CCameraUnityAnim c = new CCameraUnityAnim();
            c.SetTimeRange( 0, 1 );
            // For scene id 12 this loads Scene/12/S12_1 as a camera node covering time 0 to 1 of
            // the camera sequence.
            c.LoadCameraAnim( "Scene/" + sceneId.ToString() + "/S" + sceneId.ToString() + "_1" );
            c.IsReady();
            anim.AddNode(c);
        }

        // 加载UI
        DestroyWaittingRoomUI();

        if ( null!=m_GameStage )
        {
            m_GameStage.SetActive(true);
            m_GameStage.SendMessage("Update", SendMessageOptions.DontRequireReceiver);
            m_GameStage.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
        }

        // Classical key logic is also initialised for score play mode, whatever the key mode.
        if (CDanceModeManager.KeyMode == ENUM_KEY_MODE.KEY_MODE_CLASSICS ||
            CDanceModeManager.PlayMode == ENUM_PLAY_MODE.PLAY_MODE_SCORE)
        {
            ClassicalKeyLogic.GetInstance().Init();
        }
	}

    public void DestroyWaittingRoomUI()
    {
        CMsgBoxControl.GetInstance().Disable(enumMsgBoxCustomKey.MsgBoxKey_Guild, false);
    }
	
	void Update()
	{
        // Tracing from -2: the first frame moves to -1 and returns, and the second reaches 0,
        // sends stage ready and returns, so nothing else in Update runs on those two frames.
        if (0 > m_bFirst)
        {
            m_bFirst++;

            if( 0== m_bFirst)
            {
                // 场景数据完成后，发送舞台就绪消息
                CRoot.GetInstance().GetNetControl().SendStageReady();
            }

            return;
        }

        // Async resource tasks are popped only after the countdown frames.
        IResourceManager.GetInstance().PopAsyncTask();

        #region 已返回大厅
        // Outside PVE, a lobby net state ends the stage. Cameras are hidden, scenes, movies, the
        // local role and resources are released, and the logic is reset. The loading level is then
        // loaded toward the personal scene, with either the qualifying page or the create-room
        // page set to open.
        if (!CPveManager.GetInstance().IsPveMode() && (enumNetState.enumNetStateLogonLobby == CRoot.GetInstance().GetNetControl().GetNetState()))
		{
			//隐藏场景镜头
			CMiscHelp.SetActive(IHelp.GetUICamera(), false);
			CMiscHelp.SetActive(IHelp.Get3DSceneCamera(), false);
			
            // 先释放所有场景
            IHelp.GetSceneManager().DestroyAll(true);

            // 删除影片
			CRoot.GetInstance().GetMovieSystem().DelSequenceAll();

            // 删掉本地玩家
			IHelp.GetMainRole().Destroy();

            IResourceManager.ForceClearAll();

            CPhotoManager.GetInstance().ClearExceptSceneRoles();

            //设置各LOGIC状态
            CRoot.GetInstance().Reset();

            if ( CQualifyingManager.GetInstance().IsQualifyingGame )
            {
                CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Qualifying);
            }
            else
            {
                CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_CreateRoom);
            }
			CRoot.GetInstance().SetLoadingSceneName( "personal" );
			IHelp.DoLoadLevel("loading");
			return;
		}
        #endregion


        if (m_bDancing)
        {
            // In PVE with the movie stopped (paused, not ended), the logic is ticked with zero time so
            // it is held in place.
            if (CPveManager.GetInstance().IsPveMode() && CRoot.GetInstance().GetDanceManager().IfDancing() &&
                !CRoot.GetInstance().GetMovieSystem().IsPlaying())
            {
                // Clearing this makes the next playing frame re-read audio.time instead of
                // extrapolating across the pause.
                m_bLastPlay = false;
                CRoot.GetInstance().OnTick(0);
                return;
            }

            bool lastPlay = m_bLastPlay;

            GameObject music = GameObject.Find("MainCamera/Audio");
            AudioSource audio = null != music ? music.GetComponent<AudioSource>() : null;
            if (null != audio && audio.isPlaying)
            {
                m_bLastPlay = true;
                float timeCosted = 0;
                if (lastPlay)
                {
                    // During continuous play the music time is extrapolated from level time; for
                    // example, audio.time 2.0 captured at level time 10.0 gives 2.05 at level time
                    // 10.05.
                    timeCosted = m_fTimePlayed + (Time.timeSinceLevelLoad - m_fTimeStart);
                }
                else
                {
                    m_fTimePlayed = audio.time;
                    timeCosted = m_fTimePlayed;
                    m_fTimeStart = Time.timeSinceLevelLoad;
                }

                // The tick is the gap between that music time and the movie position, so with the
                // movie at 2.00 and the music at 2.05 the logic advances 0.05 seconds, keeping the
                // movie in step with the audio.
                CRoot.GetInstance().OnTick( timeCosted - CRoot.GetInstance().GetMovieSystem().Tell() );
            }
            else
            {
                m_bLastPlay = false;
                // Without playing audio the logic advances by the frame time.
                CRoot.GetInstance().OnTick( Time.deltaTime );
            }


            return;
        }
        else
        {
            // Before dancing the logic still ticks every frame, and then the loading and ready
            // handshake below runs.
            CRoot.GetInstance().OnTick(Time.deltaTime);
        }


        //－－－－－－－－－－－－－－－－－－－－
        long userId = IHelp.GetMainRole().GetUserId();
        // A lone local player sends load-complete for itself once, which its SendReady flag
        // records.
        if( IHelp.GetSceneManager().GetRoleNum()<=1 &&
            0==IHelp.GetMainRole().GetUserProperty().GetInt("SendReady", 0)  )
        {
            CDataArray msg = new CDataArray( );
            msg.Push( (ushort)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE );
            msg.Push( userId );
            msg.Flush();
            IHelp.GetMainRole().GetUserProperty().Add("SendReady", 1);
        }

        int i;
        ISceneBaseObj baseObj = null;
        // Skips the local role and roles that are already valid; a ready role is brought into the
        // scene, and any other remote role continues loading its model.
        for(i=0; null!=(baseObj=IHelp.GetSceneManager().GetRoleObj(i)); i++)
        {
            ISceneRole sceneObj = baseObj as ISceneRole;
            if( null==sceneObj )
            {
                continue;
            }

            if( userId == sceneObj.GetUserId() )
            {
                continue;
            }

            if(sceneObj.IsValid())
            {
                continue;
            }

            // 加载后正在逐步进入状态
            if (sceneObj.IsReady())
            {
                sceneObj.SubmitToScene();

                sceneObj.PlayMemberShipEffect(true);

                sceneObj.ResetIdleAnim();

                // 重新计算
                CDanceModeManager.GetDanceModeIns().OnRoleReady(sceneObj);

                sceneObj.OnReady();

                // PVE模式下，为每个非本地角色发送一次ready消息
                if(CPveManager.GetInstance().IsPveMode())
                {
                    // In PVE each remote role gets its own load-complete message once, and the
                    // shared ready count is not used.
                    if (0 != sceneObj.GetUserProperty().GetInt("SendReady", 0))
                    {
                        continue;
                    }
                    CDataArray msg = new CDataArray();
                    msg.Push((ushort)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE);
                    msg.Push(sceneObj.GetUserId());
                    msg.Flush();
                    sceneObj.GetUserProperty().Add("SendReady", 1);
                    continue;
                }


                // 判断各人物是否都ready了
                m_PlayerCountOfReadyState++;

                // 统一发送场景中参演角色进入开始状态的消息
                if (m_PlayerCountOfReadyState + 1 < IHelp.GetSceneManager().GetRoleNum())
                {
                    continue;
                }

                CDataArray allData = new CDataArray();

                allData.Push((ushort)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE);
                allData.Push(IHelp.GetMainRole().GetUserId());
                allData.Flush();

                // 开始音乐
                m_PlayerCountOfReadyState = -6;
                break;
            }

            // 建立非本地角色模型
            sceneObj.LoadRoleModel();
        }// for


        // 超过30秒仍未全部就绪时，强制发送就绪消息
        if (0 <= m_PlayerCountOfReadyState && !CPveManager.GetInstance().IsPveMode() &&
            30 < (Time.timeSinceLevelLoad - m_fTimeOverTimeLabor))
        {
            m_PlayerCountOfReadyState = -6;

            // 风险可能导致其它人，没收到进歌消息
            CDataArray allData = new CDataArray();
            allData.Push((ushort)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE);
            allData.Push( userId );
            allData.Flush();
        }
	}

    void LateUpdate()
    {
        CRoot.GetInstance().OnAfterAnim();
    }

    /// <summary>
    /// These event callbacks match the event manager signature; their arguments are ignored, and
    /// each plays a one-shot voice clip.
    /// </summary>
    void OnPlayReady(bool firstCall, float fTimeDelta, int userData)
    {
        AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/v_ready");
        CRoot.GetInstance().GetSoundManager().PlayOnce(clip);
    }

    void OnPlayGo(bool firstCall, float fTimeDelta, int userData)
    {
        AudioClip clip = IResourceManager.GetInstance().GetAudioClip("Midi/v_go");
        CRoot.GetInstance().GetSoundManager().PlayOnce(clip);
    }

    void OnMusicInfoEnd(bool firstCall, float fTimeDelta, int userData)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MusicInfoHis);
    }

    void OnRoleAnimEnd()
    {
        Transform trans = IHelp.GetSceneManager().GetSceneObj().GetTransform();
        if (null != trans)
        {
            trans.SendMessage("OnEndShowRoles", SendMessageOptions.DontRequireReceiver);
        }

        ISceneBaseObj obj = null;
        for (int i = 0; (obj = IHelp.GetSceneManager().GetRoleObj(i)) != null; i++)
        {
            // Each role is enabled and put back to idle before the countdown starts.
            obj.SetEnable( true );
            obj.StopAnim();

            // 游戏开始后，不会再摆所有角色的初始化指定动作了，所以提前指定所有角色IDLE动作
            obj.ResetIdleAnim();
        }

        //音乐信息 加载
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MusicInfoHis);
        GameObject goPer = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_MusicInfoHis);

        if (null != goPer)
        {
            goPer.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
        }

        #region 延后的准备和开始游戏音控制
        // Delays are given to PushOnce in this order: ready voice, go voice, hiding the music
        // info, then the game start. SpecialStopQualifyingGame cancels these same four callbacks.
        IHelp.GetEventManager().PushOnce(0.200f, OnPlayReady);

        IHelp.GetEventManager().PushOnce(3.32f, OnPlayGo);

        IHelp.GetEventManager().PushOnce(4.6f, OnMusicInfoEnd);

        IHelp.GetEventManager().PushOnce(5.0f, CCustomMsgProc._StartGame);
        #endregion

        // Puts back the camera pose captured in OnBeforeMusicShowRoles.
        ResumeCameraStartState();
    }

    public void SpecialStopQualifyingGame()
    {
        // Cancels the countdown events scheduled in OnRoleAnimEnd before stopping the music, so
        // the game start is not triggered.
        IHelp.GetEventManager().StopEvent(OnPlayReady);
        IHelp.GetEventManager().StopEvent(OnPlayGo);
        IHelp.GetEventManager().StopEvent(OnMusicInfoEnd);
        IHelp.GetEventManager().StopEvent(CCustomMsgProc._StartGame);

        GameObject music = GameObject.Find("MainCamera/Audio");
        AudioSource audio = null != music ? music.GetComponent<AudioSource>() : null;
        if (null != audio)
        {
            audio.Stop();
        }
    }
}
