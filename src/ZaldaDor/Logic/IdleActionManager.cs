/*
 * Plays occasional random idle animations for scene roles and pets while they stand still. OnTick
 * is called per user id and keeps a CRoleIdleData for each, with a countdown that runs down by
 * Time.deltaTime only while the object's role state is enumWalkRole_None and no idle is playing.
 * When the countdown drops below zero, PlayRolesRandomIdleAction starts the object's relax
 * animation and schedules OnRolesIdleAnimEnd after the clip's length through a numbered task
 * entry. That callback clears the playing flag and starts a new countdown. Countdown lengths come
 * from GetNextTime, built on the changeTime value of RoleActionConfig.
 */
using System;
using ZaldaDor.Framework;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    public class IdleActionManager
    {
        /// <summary>
        /// Set to the base interval at construction and exposed through ElapsedTime; the idle
        /// countdowns themselves live in each CRoleIdleData.
        /// </summary>
        private float m_ElapsedTime;
        /// <summary>
        /// Numbers the idle-animation tasks; each started animation takes the next value as its key
        /// in m_TaskArray, and ClearAll restarts it at 0.
        /// </summary>
        private int m_indexLabor;

        bool m_IsRandomAinEnable = true;
        /// <summary>
        /// Maps a task number to the user id whose idle animation is pending, so the end callback,
        /// which only gets the number back, can find the role.
        /// </summary>
        private Dictionary<int, long> m_TaskArray = new Dictionary<int, long>();
        /// <summary>
        /// Per-user idle timing state keyed by user id; an entry is dropped once its object is no
        /// longer in the scene.
        /// </summary>
        private Dictionary<long, CRoleIdleData> rolesDictionary = new Dictionary<long, CRoleIdleData>();

        private IdleActionManager()
        {
            m_ElapsedTime = s_IntervalTime;
        }

        public static IdleActionManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new IdleActionManager();
            }

            return s_Instance;
        }

        public void OnTick(long userID)
        {
            // 婚礼跳过
            if (CLevelManager.GetInstance().IsLevel("marriage"))
            {
                return;
            }

            if (!IsRandomAinEnable)
            {
                return;
            }

            // 根据uin查找建筑或者人物
            ISceneBaseObj role = IHelp.GetSceneManager().GetSceneBaseObj(userID);

            // An object that left the scene loses its timing state, so if it comes back it starts
            // a fresh countdown.
            if (null == role)
            {
                if (rolesDictionary.ContainsKey(userID))
                {
                    rolesDictionary.Remove(userID);
                }
                return;
            }

            CRoleIdleData rid = null;
            // A newly seen user only gets an entry with a full countdown on this tick; counting
            // down starts on the next call.
            if (!rolesDictionary.TryGetValue(userID, out rid))
            {
                rid = new CRoleIdleData();
                rid.m_playingRandomIdle = false;
                rid.m_nextTime = GetNextTime(userID);
                rid.m_timeLabor = rid.m_nextTime;
                rolesDictionary.Add(userID, rid);
                return;
            }

            // A busy object, meaning any state other than enumWalkRole_None, has its countdown
            // refilled, so it must stand still for a whole interval before an idle plays; an idle
            // already running is left to finish.
            if (role.GetRoleState() != enumRoleState.enumWalkRole_None)
            {
                if (!rid.m_playingRandomIdle)
                {
                    rid.m_timeLabor = rid.m_nextTime;
                }
                return;
            }

            //正在做idle 动作
            if (rid.m_playingRandomIdle)
            {
                return;
            }       

            // Example: with a countdown of 12 and frames of 0.02, the idle is attempted on the
            // first tick where the remaining value drops below zero, after about 600 idle ticks.
            rid.m_timeLabor -= Time.deltaTime;
            if (0 > rid.m_timeLabor)
            {
                // Failure happens when no clip is found for the relax animation name; a new
                // countdown then starts instead of a retry on every tick.
                if (GetInstance().PlayRolesRandomIdleAction(role))
                {
                    rid.m_playingRandomIdle = true;
                }
                else
                {
                    rid.m_playingRandomIdle = false;
                    rid.m_nextTime = GetNextTime(userID);
                    rid.m_timeLabor = rid.m_nextTime;
                }
            }
        }

        /// <summary>
        /// Forgets every role and pending task and restarts task numbering, so the next task is
        /// numbered 1.
        /// </summary>
        public void ClearAll()
        {
            m_indexLabor = 0;
            m_TaskArray.Clear();
            rolesDictionary.Clear();
        }

        private bool PlayRolesRandomIdleAction(ISceneBaseObj destRole)
        {
            string strIdleAnimName = destRole.GetRalaxAnimName();
            long uid = destRole.GetUserId();
            string animClipName = strIdleAnimName;

            // 找到相应的idle动作
            AnimationClip endAnimClip = CAnimManager.GetAnimClip(animClipName);

            // Returns false without stopping or changing the object when no clip exists for its
            // relax animation name.
            if (null == endAnimClip)
            {
                return false;
            }

            int iObjType = (int)destRole.GetObjType();

            // A pet (object type 5) is always stopped. Any other type is cast to ISceneRole and is stopped
            // only when it is not playing its enter-room animation.
            if ((int)enumSceneObjType.SCENE_OBJ_PET == iObjType)
            {
                destRole.StopAnim();
            }
            else if (!(destRole as ISceneRole).GetIsPlayingEnterRoomAnim())
            {
                destRole.StopAnim();
            }

            destRole.SetIdleAnim(animClipName);

            ++m_indexLabor;
            // The new task number is both the key stored here and the user data handed to the
            // one-shot event, which fires after the clip's length.
            m_TaskArray.Add(m_indexLabor, uid);
            IHelp.GetEventManager().PushOnce(null != endAnimClip ? endAnimClip.length : 0.001f, OnRolesIdleAnimEnd, m_indexLabor);

            return true;
        }

        /// <summary>
        /// userData is the task number from PlayRolesRandomIdleAction, and an unknown number is
        /// ignored. The countdown is restarted before the scene lookup, and the timing entry is
        /// removed when the object is gone.
        /// </summary>
        private void OnRolesIdleAnimEnd(bool firstCall, float fTimeDelta, int userData)
        {
            long userId = -1;
            if (m_TaskArray.TryGetValue(userData, out userId))
            {
                CRoleIdleData rid = null;
                if (rolesDictionary.TryGetValue(userId, out rid))
                {
                    rid.m_playingRandomIdle = false;
                    rid.m_nextTime = GetNextTime(userId);
                    rid.m_timeLabor = rid.m_nextTime;
                }

                ISceneBaseObj destRole = IHelp.GetSceneManager().
                    GetSceneBaseObj(userId);

                //找到对象并且不为空 重置idle动作状态 否则清除挂载着该回调的对象
                if (null != destRole)
                {
                    destRole.ResetIdleAnim();
                }
                else
                {
                    if(rid != null)
                    {
                        rolesDictionary.Remove(userId);
                    }
                }
            }
        }

        /// <summary>
        /// The main role waits exactly the base interval. Others get the interval plus
        /// Random.Range(2, 5), an int from 2 to 4, so with an interval of 10 they wait 12, 13 or
        /// 14. When the id is found as a scene role, that role's GetNextRalaxTime receives the
        /// value and its result is returned.
        /// </summary>
        private float GetNextTime(long userId)
        {
            float next = 0;
            if (userId == IHelp.GetMainRole().GetUserId())
            {
                next = s_IntervalTime;
            }
            else
            {
                next = s_IntervalTime + UnityEngine.Random.Range(2, 5);
            }

            ISceneRole mRole = IHelp.GetSceneManager().FindRoleByUserID(userId);
            if (null != mRole)
            {
                return mRole.GetNextRalaxTime(next);
            }

            return next;
        }



        public float ElapsedTime
        {
            get
            {
                return m_ElapsedTime;
            }

            set
            {
                m_ElapsedTime = value;
            }
        }

        /// <summary>
        /// When false, OnTick returns before any lookup, so every countdown stays where it is.
        /// </summary>
        public bool IsRandomAinEnable
        {
            get { return m_IsRandomAinEnable; }
            set { m_IsRandomAinEnable = value; }
        }


        private class CRoleIdleData
        {
            public bool m_playingRandomIdle;
            public float m_nextTime; //下次播放的时间
            public float m_timeLabor; //一个周期的剩余时间
        }

        /// <summary>
        /// Read once from RoleActionConfig when the class's statics are initialised; if the
        /// changeTime entry is missing or empty at that moment, the interval is 0 and is not read
        /// again.
        /// </summary>
        private static float s_IntervalTime = RoleActionConfig.GetInstance().GetChangeTime();
        private static IdleActionManager s_Instance = null;
    }
}
