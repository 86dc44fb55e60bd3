/*
 * Runs the stage presentation for one dance mode. Before play it caches clips, prefabs and a
 * sound, and each arriving role gets a show animation. That animation comes from the server or is
 * drawn without repeats from a pool of 1..6. On each music section it plans moves between numbered
 * scene points into the shared s_roleTask, sets master/challenger flags, and may play a partner
 * dance at BPM-scaled speed. When role animations start, it orders up to four user ids, then a
 * timed event chain shows one role at a time from the last index down to 0 before firing the
 * stored end callback. After the music, results pose the first-ranked role with win clips and the
 * rest with fail clips; the result screen keeps only the main role, parented into the score UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

namespace ZaldaDor.DanceMode
{
    //********************************************************************
    // 无队伍模式时，主角区分功能
    // COPY CDanceMode_DanceTeam
    //********************************************************************
    public class CDanceMode_Normal : CDanceMode
    {
        /// <summary>
        ///  随机的跳舞动作列表
        /// </summary>
        private List<System.Int32> m_randomAnimList;
        /// <summary>
        /// User ids in showcase order, rebuilt by OnStartRoleAnim and read by OnCallRoleAnim by
        /// index from the last entry down to 0; in PVP a pass that finds no new role appends 0.
        /// </summary>
        private List<System.Int64> m_PVPRoleArray;
        /// <summary>
        /// Camera position and forward captured when a role's showcase starts; OnCameraMoving
        /// offsets from these fixed values rather than from the live camera.
        /// </summary>
        private Vector3 m_cameraPos = Vector3.zero;
        private Vector3 m_forward;

        //***************************************************************
        public CDanceMode_Normal()
            : base()
        {
            // The pool stays empty until Clear fills it, so a draw before that returns 1.
            m_randomAnimList = new List<System.Int32>();
            m_PVPRoleArray = new List<Int64>();
        }

        //***************************************************************
        // 继承&重载
        //***************************************************************
        //***************************************************************
        public override void PrepareResources()
        {
            // The clips requested here are fetched later by GetAnimClip in OnSectionChanged and
            // OnMusicEndRoleAnim.
            base.PrepareResources();

            // 避免出现搓不出的情况
            CAnimManager.GetAnimClipCache("misc/ParterDance");

            // The WIN02 clips become the idle animation of the first-ranked role after the music
            // ends.
            CAnimManager.GetAnimClipCache("misc/boy/B_WIN02");
            CAnimManager.GetAnimClipCache("misc/girl/G_WIN02");

            // 男生、女生各自读，读完Cache放内存
            CAnimManager.GetAnimClipCache("misc/boy/B_Fail");
            CAnimManager.GetAnimClipCache("misc/girl/G_Fail");

            // Result-screen prefabs and the showcase sound are loaded here so OnCallRoleAnim can
            // play "Midi/FriendlyUpgrade" without waiting.
            IResourceManager.GetInstance().CreateResource("ui/beatkey/musicItems/pk", false);
            IResourceManager.GetInstance().CreateResource("ui/beatkey/musicItems/challeng0", false);
            IResourceManager.GetInstance().CreateResource("ui/beatkey/musicItems/challeng1", false);
            IResourceManager.GetInstance().CreateResource("ui/beatkey/musicItems/Master", false);
            IResourceManager.GetInstance().CreateResource("ui/beatkey/musicItems/challenger", false);

            IResourceManager.GetInstance().GetAudioClip("Midi/FriendlyUpgrade");
        }

        //***************************************************************
        public override void Clear()
        {
            // Clear also resets the draw pool, so distinct show animations are only guaranteed
            // among roles that become ready after the same Clear.
            base.Clear();

            m_randomAnimList.Clear();
            // Refills the pool as [1,2,3,4,5,6], letting up to six roles without a server value
            // get different show animations.
            for (int i = 0; i < 6; ++i)
            {
                m_randomAnimList.Add(i + 1);
            }

            // The showcase order from a previous round is dropped; OnStartRoleAnim rebuilds it.
            m_PVPRoleArray.Clear();
        }

        //***************************************************************
        public override void OnRoleReady(ISceneRole roleItem)
        {
            // A null role is ignored and consumes nothing from the pool.
            if (null != roleItem)
            {
                // 随机属性分配
                String randomAnimPath = roleItem.GetSex() == 0 ? "misc/boy/B_" : "misc/girl/G_";
                // A positive "DanceShowAction" from the server wins and leaves the pool untouched;
                // 0 or less draws from the pool. Example: a boy with server value 4 gets
                // "misc/boy/B_4".
                System.Int32 nSvrAnimVal = roleItem.GetNetProperty().GetInt("DanceShowAction", 0);
                System.Int32 nRandom = nSvrAnimVal > 0 ? nSvrAnimVal : GetAnimRandomVal();
                randomAnimPath += nRandom.ToString();
                // The chosen clip is cached now, and its number is stored as "RandomAnim" for
                // OnCallRoleAnim, which falls back to 1 if it is missing.
                CAnimManager.GetAnimClipCache(randomAnimPath);
                /// 设置上等待出场的动作
                roleItem.GetUserProperty().Add("RandomAnim", nRandom);

                // The membership level picks an effect name; an empty name skips the effect.
                string str = global::MemberManager.GetInstance().GetMemberEffectName(roleItem.GetNetProperty().GetInt("mbship_lv", 0));
                if (str != "")
                {
                    roleItem.PlayEffect(str, enumEffectType.enumEffect_Partical, 8000);
                }
            }
        }
        /// <summary>
        /// Walks the result totals in index order and treats index 0 as first place, so the totals
        /// must already be ordered by rank.
        /// </summary>
        public override void OnMusicEndRoleAnim()
        {
            for (int i = 0; i < CDanceModeManager.GetDanceModeIns().GetData_TotalCount(); ++i )
            {
                CRoleBeatKeyData_Total roleData = CDanceModeManager.GetDanceModeIns().GetData_TotalByIndex(i);
                if (null != roleData)
                {
                    ISceneRole roleObj = CRoot.GetInstance().GetSceneService().FindRoleByUserID(roleData.userId);
                    if (null != roleObj && roleObj.IsValid())
                    {
                        // Clears the section flags that OnSectionChanged set, before the final
                        // poses.
                        roleObj.GetUserProperty().Add("IsMaster", 0);
                        roleObj.GetUserProperty().Add("IsChallenger", 0);
                        // Drops cached animation state so the win or fail clip below starts clean.
                        roleObj.ClearAnimCached();
                        AnimationClip clip;

                        // 第一名
                        if (0 == i)
                        {
                            roleObj.PlayEffect("003",enumEffectType.enumEffect_Partical,5.0f);
                            String selectedAnimPath = roleObj.GetSex() == 0 ? "misc/boy/B_WIN01" : "misc/girl/G_WIN01";
                            clip = CAnimManager.GetAnimClip(selectedAnimPath);
                            if (null != clip)
                            {
                                // Plays the win clip for just under its length, then nudges the
                                // role with a 0.0001 s Update right after starting it.
                                roleObj.PlayAnimClip(clip, selectedAnimPath, 1.0f, clip.length - 0.001f, 0.0f, true, 0.0f);
                                roleObj.Update(0.0001f);
                            }

                            // After the win clip, WIN02 is set as the idle the role falls back to.
                            String idleAnimPath = roleObj.GetSex() == 0 ? "misc/boy/B_WIN02" : "misc/girl/G_WIN02";
                            roleObj.SetIdleAnim(idleAnimPath);

                            // 第一个角色摆正
                            Transform trans = IHelp.GetSceneManager().GetScenePointTrans(1001);
                            // The winner is snapped to scene point 1001 with its rotation; if the
                            // point is missing the role stays where it is.
                            if (null != trans)
                            {
                                roleObj.GetTransform().position = trans.position;
                                roleObj.GetTransform().rotation = trans.rotation;
                            }
                        }
                        else
                        {
                            // Every rank after the first plays Fail01 and then idles on Fail02.
                            String selectedAnimPath = roleObj.GetSex() == 0 ? "misc/boy/B_Fail01" : "misc/girl/G_Fail01";
                            clip = CAnimManager.GetAnimClip(selectedAnimPath);
                            if (null != clip)
                            {
                                roleObj.PlayAnimClip(clip, selectedAnimPath, 1.0f, clip.length - 0.001f, 0.0f, true, 0.0f);
                                roleObj.Update(0.0001f);
                            }

                            String idleAnimPath = roleObj.GetSex() == 0 ? "misc/boy/B_Fail02" : "misc/girl/G_Fail02";
                            roleObj.SetIdleAnim(idleAnimPath);

                            // Rank 1 goes to point 0, and ranks 2 and up use their own index, so
                            // point 1 is never used. Examples: i=1→0, i=2→2, i=3→3.
                            int posIndex = 0;
                            if (2 <= i)
                            {
                                posIndex = i;
                            }
                            Transform trans = IHelp.GetSceneManager().GetScenePointTrans(posIndex);
                            if (null != trans)
                            {
                                roleObj.GetTransform().position = trans.position;
                                roleObj.GetTransform().rotation = trans.rotation;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Destroys every scene role except the main role, clearing each one's user properties
        /// first.
        /// </summary>
        public override void OnBeforeShowResultUI()
        {
            ISceneBaseObj roleObj = null;
            int idx = 0;
            while (null != (roleObj = IHelp.GetSceneManager().GetRoleObj(idx++)))
            {
                if (IHelp.GetMainRole().GetUserId() != ((ISceneRole)roleObj).GetUserId())
                {
                    roleObj.GetUserProperty().Clear();
                    roleObj.Destroy();
                }
            }

            // With the package system, the dance animation, camera and avatar caches are released.
            // The main role's HoldResources call sits between dropping protected resources and
            // clearing the avatar cache.
            if (CResourceAdapter.GetInstance().IfUsePkgSystem())
            {
                IResourceManager.GetInstance().ClearSpecialCache(IResHelp._FunPathDanceAnim);
                IResourceManager.GetInstance().ClearSpecialCache(IResHelp._FunPathDanceCamera);
                IResHelp.GetInstance().ClearAllProtectedRes();
                IHelp.GetMainRole().HoldResources();
                IResourceManager.GetInstance().ClearSpecialCache(IResHelp._FunPathAvatar);
            }
        }
        /// <summary>
        /// Instantiates the score screen, enables it, sorts the results, then moves the main role
        /// into its 3D slot.
        /// </summary>
        public override void OnShowResultUI()
        {
            GameObject objUI = CMiscHelp.Instantiate("Prefab/ui/danceScore/DanceScoreRoot") as GameObject;
            if (null != objUI)
            {
                // The instance is renamed to a fixed name so it can be found by that name.
                objUI.name = "DanceScoreRoot";
                objUI.SetActive(true);
                objUI.transform.localScale = Vector3.one;

                // 居然有的时候UI管理器里没有（比如游戏中途退出），暂时发现这个问题不会导致崩溃
                CWndController.DoWithWndEnable(objUI);

                // 激活UI后，才有背景图，这个时候再查找UI位置
                CDanceModeManager.GetDanceModeIns().FilterRoleBeatKeyData();
                // Filtering runs before sorting, so sorting sees only the filtered beat-key data.
                CDanceModeManager.GetDanceModeIns().SortRoleResult();

                // 加载主角的RolePosition (RoleResult)
                if (null != IHelp.GetMainRole() && IHelp.GetMainRole().IsValid())
                {
                    // If "3DRoot/RolePos" is absent, Find returns null and the role is detached to
                    // the scene root.
                    Transform trans = objUI.transform.Find("3DRoot/RolePos");
                    IHelp.GetMainRole().GetTransform().parent = trans;
                    // Zeroing the local transform puts the role exactly on RolePos, facing the
                    // same way and at unit scale.
                    IHelp.GetMainRole().GetTransform().localPosition = Vector3.zero;
                    IHelp.GetMainRole().GetTransform().localRotation = Quaternion.identity;
                    IHelp.GetMainRole().GetTransform().localScale = Vector3.one;
                }
            }
        }

        //***************************************************************
        private System.Int32 GetAnimRandomVal()
        {
            // An empty or missing pool yields 1, so extra roles repeat animation 1 once six values
            // are used.
            if (null == m_randomAnimList || 0 == m_randomAnimList.Count)
            {
                return 1;
            }
            // Draws without replacement. Range excludes its max, and the clamp keeps the index
            // inside the list. Example: pool [1..6], index 2 returns 3 and leaves [1,2,4,5,6].
            System.Int32 nIdx = UnityEngine.Random.Range(0, m_randomAnimList.Count);
            nIdx = Mathf.Clamp(nIdx, 0, m_randomAnimList.Count - 1);
            System.Int32 val = m_randomAnimList[nIdx];
            m_randomAnimList.RemoveAt(nIdx);
            return val;
        }

        //***************************************************************
        /// <summary>
        /// 开始角色动作
        /// </summary>
        /// <param name="ptrRoleAnimEnd"></param>
        public override void OnStartRoleAnim(CDanceMode.OnRoleAnimEnd ptrRoleAnimEnd)
        {
            // The end callback is called by OnCallRoleAnim through m_ptrRoleAnimEnd once the
            // showcase index drops below 0.
            base.OnStartRoleAnim(ptrRoleAnimEnd);

            // 显示
            System.Int32 nRoleNum = IHelp.GetSceneManager().GetRoleNum();
            // The order is rebuilt each time, so showcases from earlier rounds leave no stale ids.
            m_PVPRoleArray.Clear();

            // 获取位置对应的人员
            if (ZaldaDor.Logic.CPveManager.GetInstance().IsPveMode())
            {
                // PVE
                for (int i = 0; i < 4; ++i)
                {
                    int nMidID = 0;
                    // PVE slot order maps to PosPoint as 0→1, 1→0, 2→3, 3→2. The first role found
                    // at that point is appended; a point with no role adds nothing, so the list
                    // can hold fewer than four ids.
                    switch (i)
                    {
                        case 3:
                            nMidID = 2;
                            break;
                        case 2:
                            nMidID = 3;
                            break;
                        case 1:
                            nMidID = 0;
                            break;
                        case 0:
                            nMidID = 1;
                            break;
                    }

                    ISceneBaseObj roleObj = null;
                    int idx = 0;
                    while (null != (roleObj = IHelp.GetSceneManager().GetRoleObj(idx++)))
                    {
                        if (nMidID == roleObj.GetNetProperty().GetInt("PosPoint", -1))
                        {
                            ISceneRole sceneRole = roleObj as ISceneRole;
                            m_PVPRoleArray.Add(sceneRole.GetUserId());
                            break;
                        }
                    }
                }
            }
            else
            {
                // PVP
                for (int i = 0; i < 4; ++i)
                {
                    // Each of four passes scans PosPoint in the order 3, 1, 0, 2 and keeps the
                    // role with the highest Fashion not yet listed; ties keep the earlier point.
                    // Example with Fashion 5, 9, 9, 2 at points 3, 1, 0, 2: the passes pick points
                    // 1, 0, 3, 2.
                    int nRoleFashion = -1;
                    long nRoleUserID = 0;
                    for (int j = 0; j < 4; ++j)
                    {
                        int nMidID = 0;
                        switch (j)
                        {
                            case 3:
                                nMidID = 2;
                                break;
                            case 2:
                                nMidID = 0;
                                break;
                            case 1:
                                nMidID = 1;
                                break;
                            case 0:
                                nMidID = 3;
                                break;
                        }

                        ISceneBaseObj roleObj = null;
                        int idx = 0;
                        while (null != (roleObj = IHelp.GetSceneManager().GetRoleObj(idx++)))
                        {
                            if (nMidID == roleObj.GetNetProperty().GetInt("PosPoint", -1))
                            {
                                ISceneRole sceneRole = roleObj as ISceneRole;
                                int nFashion = sceneRole.GetNetProperty().GetInt("Fashion", 0);
                                long userId = sceneRole.GetUserId();

                                // Only the first role at each PosPoint is looked at; a lower or
                                // equal fashion, or an id already taken, leaves the current pick
                                // unchanged.
                                if (nRoleFashion >= nFashion || m_PVPRoleArray.Contains(userId))  
                                {
                                    break;
                                }
                                nRoleFashion = nFashion;
                                nRoleUserID = userId;
                                break;
                            }
                        }
                    }
                    // nRoleUserID stays 0 when a pass picks nobody, for example when fewer than
                    // four roles exist.
                    m_PVPRoleArray.Add(nRoleUserID);
                }
            }

            // 统一取消
            ISceneBaseObj roleObjUnique = null;
            int roleIndex = 0;
            // Every role is hidden first. The chain then starts at index min(role count, list
            // size) - 1, so with four roles and four ids it shows indices 3, 2, 1, 0.
            while (null != (roleObjUnique = IHelp.GetSceneManager().GetRoleObj(roleIndex++)))
            {
                roleObjUnique.SetEnable(false);
            }

            // 调用回调(循环显示)
            OnCallRoleAnim(true, 0.0f, Math.Min(nRoleNum, m_PVPRoleArray.Count) - 1);

            // 时效特效
            CSceneEffectManager.GetInstance().RegisterDefaultTimeCallback(OnDefaultEffect);
            // Both registered time callbacks are empty handlers.
            CSceneEffectManager.GetInstance().RegisterShowTimeCallback(OnShowTime);
        }

        //***************************************************************
        void OnDefaultEffect(System.Single fTimeDuration)
        {
        }

        //***************************************************************
        void OnShowTime(System.Single fTimeDuration)
        {
        }

        //***************************************************************
        void OnCallRoleAnim(System.Boolean firstCall, System.Single fTimeDelta, System.Int32 userData)
        {
            // userData is the index into m_PVPRoleArray, counting down. Below 0, the showcase
            // ends: the end callback fires once and is nulled so a later call cannot repeat it.
            if (0 > userData)
            {
                if (null != m_ptrRoleAnimEnd)
                {
                    m_ptrRoleAnimEnd();
                    m_ptrRoleAnimEnd = null;
                }
                return;
            }

            // 排序
            ISceneRole roleObj = IHelp.GetSceneManager().FindRoleByUserID(m_PVPRoleArray[userData]);
            // A role that is not found or has no transform is skipped. The chain waits 2 s and
            // moves straight to the next lower index.
            if (null == roleObj || null == roleObj.GetTransform())
            {
                // Loading进来的可能没有显示
                IHelp.GetEventManager().PushOnce(2.0f, OnCallRoleAnim, userData - 1);
                return;
            }

            // 单人显示
            ISceneRole sceneRole = null;
            int idx = 0;
            while (null != (sceneRole = IHelp.GetSceneManager().GetRoleObj(idx++) as ISceneRole))
            {
                // Only the role being shown stays enabled; every other role is disabled on each
                // step.
                sceneRole.SetEnable(m_PVPRoleArray[userData] == sceneRole.GetUserId());
            }

            // 播放结果动作
            int nSex = roleObj.GetNetProperty().GetInt("Sex", 0);
            string animSubPath = string.Empty;
            // A role with an enabled vehicle takes a random play name from the vehicle config for
            // its sex; an empty name falls back to the pool animation below.
            if (roleObj.IfModelItemEnable(enumModelCategory.CategoryVehicle))
            {
                CRoleModelItem Item = roleObj.GetModelItem((int)enumModelCategory.CategoryVehicle);
                CRoleModelItem_VehicleCfg vehCfg = CRoleModelItem_VehicleCfgManager.GetInstance().GetVehicleCfg(Item.GetFullItemID());
                animSubPath = nSex == 0 ? vehCfg.GetMaleOwner().GetRandomPlayName() : vehCfg.GetFemaleOwner().GetRandomPlayName();
            }

            if (string.IsNullOrEmpty(animSubPath))
            {
                animSubPath = nSex == 0 ? "misc/boy/B_" : "misc/girl/G_";
                // The number stored by OnRoleReady picks B_n or G_n; a role never made ready gets
                // 1.
                int nAnimVal = roleObj.GetUserProperty().GetInt("RandomAnim", 1);
                animSubPath += nAnimVal.ToString();
            }

            AnimationClip clip = CAnimManager.GetAnimClip(animSubPath);
            if (null != clip)
            {
                // Clears the idle animation before the show clip plays, and the clip is played for
                // just under its length.
                roleObj.SetIdleAnim(null);
                roleObj.PlayAnimClip(clip, animSubPath, 1.0f, clip.length - 0.001f, 0.0f, false, 0.0f);
            }

            CRoot.GetInstance().GetSoundManager().PlayOnce(IResourceManager.GetInstance().GetAudioClip("Midi/FriendlyUpgrade"));
            // The combined effect plays only on high-quality devices; the sound plays on every
            // step.
            if (CAppOSHelp.IsHighQuality())
            {
                roleObj.PlayEffect("204", enumEffectType.enumEffect_Combine, 2.0f);
            }
            
            roleObj.Update(0.0005f);

            // 相机
            Camera camera = CRoot.GetInstance().GetCamera().GetActiveCamera();
            if (null != camera)
            {
                // Puts the camera 4 units in front of the role and 1 unit up, looking back at it.
                // The reversed forward is rotated -8.3° about world right. Example: a role at the
                // origin facing +Z gives camera (0,1,4) looking at about (0,-0.14,-0.99), tipped
                // slightly downward.
                camera.transform.position = roleObj.GetTransform().position + 4.0f * roleObj.GetTransform().forward;
                camera.transform.position += Vector3.up * 1.0f;

                Quaternion angle = Quaternion.AngleAxis(-8.3f, Vector3.right);
                Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, angle, new Vector3(1, 1, 1));
                camera.transform.forward = rotationMatrix.MultiplyPoint3x4(-roleObj.GetTransform().forward);

                m_cameraPos = camera.transform.position;
                // These values feed OnCameraMoving, which is pushed next. The next lower index is
                // then scheduled a fixed 2 s later whatever the clip length.
                m_forward = camera.transform.forward;
            }

            // 相机动画
            IHelp.GetEventManager().Push(0.5f, 0.25f, OnCameraMoving, 0);

            // 下一个角色
            IHelp.GetEventManager().PushOnce(2.0f, OnCallRoleAnim, userData - 1);
        }
        void OnCameraMoving(System.Boolean firstCall, System.Single fTimeDelta, System.Int32 userData)
        {
            Camera camera = CRoot.GetInstance().GetCamera().GetActiveCamera();
            if (null != camera)
            {
                // Moves along the stored forward at 5.2 and upward at 1.1 times the fTimeDelta
                // passed in. Example: 0.25 gives 1.3 units forward and 0.275 up from the stored
                // position.
                camera.transform.position = m_cameraPos + m_forward * fTimeDelta * 5.2f + Vector3.up * fTimeDelta * 1.1f;
            }
        }

        //***************************************************************
        protected override void OnSectionChanged()
        {
            // nSectionIndex is the server index plus 1. bPause is set when the server index equals
            // the section count; it then skips moves and dances and keeps seated roles' flags.
            // Example: 4 sections and server index 4 means pause.
            System.Int32 nServerIndex = GetServerSectionIndex();
            System.Int32 nSectionIndex = nServerIndex + 1;
            Boolean bPause = nServerIndex == CDanceModeManager.GetDanceModeIns().GetSectionCount();
            AnimationClip clip = CAnimManager.GetAnimClip("misc/ParterDance");

            // 角色位置变换(一次Move即可)
            ISceneRole roleObj = null;
            int idx = 0;
            // s_roleTask is static and shared, so it is emptied before this section's moves are
            // queued.
            s_roleTask.Clear();
            Transform transSceneObj = IHelp.GetSceneManager().GetSceneObj().GetTransform();
            int nTempObsIndex = 0;  // 闲置第一座位的人PosPoint都是0,临时处理下
            while (null != (roleObj = CRoot.GetInstance().GetSceneService().GetRoleObj(idx++) as ISceneRole))
            {
                // 前一段
                int nRolePos = roleObj.GetNetProperty().GetInt("PosPoint", 0);

                // 前面的段的PointPos
                int nCurPoint = roleObj.GetUserProperty().GetInt("CurPosPoint", -1);
                // The point from the previous section is saved as "OldPosPoint" before
                // "CurPosPoint" is overwritten below.
                roleObj.GetUserProperty().Add("OldPosPoint", nCurPoint);
                // PosPoint below 1000 marks a seated role, whose flags reset unless paused. At
                // 1000 or above, a role is master on server section 0 or if it already held either
                // flag; otherwise it is challenger.
                if (1000 > nRolePos)
                {
                    if (false == bPause)
                    {
                        roleObj.GetUserProperty().Add("IsMaster", 0);
                        roleObj.GetUserProperty().Add("IsChallenger", 0);
                    }
                }
                else
                {
                    bool bMaster = roleObj.GetUserProperty().GetInt("IsMaster", 0) != 0 || 0 != roleObj.GetUserProperty().GetInt("IsChallenger", 0);
                    if (0 == nServerIndex || bMaster)
                    {
                        roleObj.GetUserProperty().Add("IsMaster", 1);
                        roleObj.GetUserProperty().Add("IsChallenger", 0);
                    }
                    else
                    {
                        roleObj.GetUserProperty().Add("IsMaster", 0);
                        roleObj.GetUserProperty().Add("IsChallenger", 1);
                    }
                }

                float animClipElipse = 0.0f;
                if (false == bPause && roleObj.IsValid())
                {
                    int nPosPos = 0;
                    stRoleMoveInfo roleObjST = new stRoleMoveInfo();
                    roleObjST._userID = roleObj.GetUserId();
                    // Start position and rotation are copied component by component so the move
                    // keeps the values from this moment.
                    roleObjST._postionStart = new Vector3(roleObj.GetTransform().position.x, roleObj.GetTransform().position.y, roleObj.GetTransform().position.z);
                    roleObjST._RotationStart = new Quaternion(roleObj.GetTransform().rotation.x, roleObj.GetTransform().rotation.y, roleObj.GetTransform().rotation.z, roleObj.GetTransform().rotation.w);

                    // A role at 1000 or above goes to point 1001 on odd nSectionIndex. On even
                    // nSectionIndex it goes to 1001 as master or 1000 as challenger.
                    if (1000 <= nRolePos)
                    {
                        if (0 != nSectionIndex % 2)
                        {
                            nPosPos = 1001;
                        }
                        else
                        {
                            nPosPos = roleObj.GetUserProperty().GetInt("IsMaster", 0) != 0 ? 1001 : 1000;
                        }
                    }
                    else
                    {
                        // Seated roles, odd sections from 3 on: a role coming back from the center
                        // (CurPosPoint ≥ 1000) goes to point 0. Any other role moves to its
                        // current point + 2, so -1 becomes 1.
                        if (0 != nSectionIndex % 2)
                        {
                            if (2 <= nSectionIndex)
                            {
                                // 一定是Master返回去
                                if (1000 <= nCurPoint)
                                {
                                    nPosPos = 0;
                                }
                                else
                                {
                                    nPosPos = nCurPoint + 2; // 预留中心点的2个位置（Master/Challenger）
                                }
                            }
                            else
                            {
                                // In section 1 the first seated role takes point 0 and the rest
                                // take 2, 3, …; in even sections they take 0, 1, 2, … in scan
                                // order.
                                if (0 == nTempObsIndex)
                                {
                                    nPosPos = 0;
                                    nTempObsIndex = 2;  // 2/3号位
                                }
                                else
                                {
                                    nPosPos = nTempObsIndex;
                                    ++nTempObsIndex;
                                }
                            }
                        }
                        else
                        {
                            nPosPos = nTempObsIndex;
                            ++nTempObsIndex;
                        }
                    }
                    // The end pose is recorded only if the point exists, and "CurPosPoint" is
                    // updated either way.
                    Transform point = IHelp.GetSceneManager().GetScenePointTrans(nPosPos);

                    // 记录目标点
                    if (null != point)
                    {
                        roleObjST._postionEnd = point.position;
                        roleObjST._RotationEnd = point.rotation;
                    }

                    // 记录当前PointPos
                    roleObj.GetUserProperty().Add("CurPosPoint", nPosPos);

                    // 区分人数拷贝坐标
                    s_roleTask.m_listRoles.Add(roleObjST);
                }

                // Dancing happens when nSectionIndex is even and non-zero, which means the server
                // index is odd, and applies to seated roles or to roles for which the server index
                // is even.
                if (1000 > nRolePos || 0 == nServerIndex % 2)
                {
                    if (0 != nSectionIndex)
                    {
                        // 奇数段执行动作
                        if (0 == nSectionIndex % 2)
                        {
                            // PickLeftTime gives the time left in the section. Nothing left skips
                            // this role's dance; its move, already queued, still runs.
                            float fClipLen = PickLeftTime(nSectionIndex, false);
                            fClipLen -= animClipElipse;
                            if (0.0f >= fClipLen)
                            {
                                continue;
                            }
                            int nBPM = IHelp.GetBeatKeyManager().GetBpm();
                            // Speed scales with the beat from a 120 BPM base. Example: 90 BPM
                            // plays at 0.75 and 150 BPM at 1.25.
                            float animSpeed = nBPM / 120.0f;

                            // 固定时长
                            roleObj.PlayAnimClip(clip, "misc/ParterDance", animSpeed, fClipLen, animClipElipse, true, 0.0f);
                            roleObj.Update(0.0001f);
                        }
                    }
                }
            }

            // 相机
            if (0 != nSectionIndex % 2)
            {
                // Odd sections aim the camera at point 1001.
                CRoot.GetInstance().GetCamera().SetWatchTarget(IHelp.GetSceneManager().GetScenePointTrans(1001));
            }
            else
            {
                // Even sections aim at "posMid", created once under the scene object halfway
                // between points 1000 and 1001 and found again afterwards. If either point is
                // missing, the watch target is null.
                Transform mid = null != transSceneObj ? transSceneObj.Find("posMid") : null;
                if (null == mid && null != transSceneObj)
                {
                    Transform masterPos = IHelp.GetSceneManager().GetScenePointTrans(1000);
                    Transform challengerPos = IHelp.GetSceneManager().GetScenePointTrans(1001);

                    // 计算中点
                    if (null != masterPos && null != challengerPos)
                    {
                        GameObject obj = new GameObject();
                        obj.transform.parent = transSceneObj;
                        obj.name = "posMid";
                        obj.transform.localScale = Vector3.one;
                        obj.transform.position = Vector3.Lerp(masterPos.position, challengerPos.position, 0.5f);
                        obj.transform.rotation = Quaternion.Lerp(masterPos.rotation, challengerPos.rotation, 0.5f);
                        mid = obj.transform;
                    }
                }

                CRoot.GetInstance().GetCamera().SetWatchTarget(mid);
            }

            // The move event is pushed only when at least one role was queued, and reads the
            // shared s_roleTask.
            if (0 != s_roleTask.m_listRoles.Count)
            {
                CRoot.GetInstance().GetEventManager().Push(0.0f, 0.5f, OnSectionRoleMoveing);
            }

            // From section 3 on, odd unpaused sections trigger the show-time effect after 0.5 s.
            if (2 <= nSectionIndex && 0 != nSectionIndex % 2 && false == bPause)
            {
                // 时效特效
                IHelp.GetEventManager().PushOnce(0.5f, On3DShowTimeEff);
            }
        }

        //***************************************************************
        protected override void OnSectionChangedClient()
        {
            // Only classic key mode is told that the section changed on the client side.
            if (ENUM_KEY_MODE.KEY_MODE_CLASSICS == CDanceModeManager.KeyMode)
            {
                ClassicalKeyLogic.GetInstance().IsMusicSectionChangedClient = true;
            }
        }

        //***************************************************************
        // Event Callback
        //***************************************************************

        //***************************************************************
        static void On3DShowTimeEff(System.Boolean firstCall, System.Single fTimeDelta, System.Int32 userData)
        {
            ISceneRole roleObj = null;
            int idx = 0;
            // Plays the effect on the first role found at PosPoint 1000 or above and stops there,
            // so it reaches at most one role.
            while (null != (roleObj = CRoot.GetInstance().GetSceneService().GetRoleObj(idx++) as ISceneRole))
            {
                int nPointPos = roleObj.GetNetProperty().GetInt("PosPoint", 0);
                if (1000 <= nPointPos)
                {
                    roleObj.PlayEffect("102", enumEffectType.enumEffect_Combine, 8.0f);
                    break;
                }
            }
        }
    }
}
