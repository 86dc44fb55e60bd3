/*
 * Base class for walk events: a factory maps a received type number to a subclass, and each event
 * carries a user ID and an end flag. Subclasses drive a timed straight-line move by calling
 * SetInfo first, then OnInit and OnTickMove. OnInit runs once the role is valid: it fixes the
 * start point and duration, turns the role along the path, marks it moving, plays a walk clip
 * chosen from a vehicle config or the role's sex, and sets up the follow camera. OnTickMove
 * interpolates the position each tick and sets the end flag when the time is up. DMCliderBase and
 * its triangle and box subclasses provide the ray tests used to pick interaction areas.
 */
using UnityEngine;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// 交互事件基类
    /// </summary>
    public class CWalkEvent
    {
        // 标识群体中的某一个对象(特指生动化操作对象)
        public long m_userID;
        // 要求场景要忽略滤波操作
        protected bool m_needSkip;
        // 表示事件结束与否
        protected bool m_endFlag;
        // 期望目标点
        protected Vector3 m_posTarget;
        //--------------------
        // 1. 表示是否存在起始点标识
        // 2. 如果带'Real'的成员变量初始值为无效的值，则使用的时刻点的实际坐标递归处理（主要是兼容递归情形）
        //--------------------
        private bool m_bExistBeginPos;
        /// <summary>
        /// Start point of the move, given through SetInfo(target, begin) or taken from the role's
        /// position in OnInit.
        /// </summary>
        private Vector3 m_posBeginReal;
        /// <summary>
        /// Level time when OnInit ran; OnTickMove measures elapsed time from it.
        /// </summary>
        private float m_timeBegin;
        /// <summary>
        /// Move duration in seconds, set by OnInit from the distance.
        /// </summary>
        private float m_timeTotal;
        /// <summary>
        /// Set when OnInit succeeds; it makes OnInit run at most once and keeps OnTickMove from
        /// moving the role before that.
        /// </summary>
        private bool m_initFlag;


        public CWalkEvent()
        {
            m_userID = 0;
            m_needSkip = false;
            m_endFlag = false;
            m_initFlag = false;
        }
        // (两点之间的移动速度)
        public static float GetMoveSpeedInv()
        {
            // Used as seconds per distance unit: OnInit multiplies the distance by it, so a 5-unit
            // move lasts 3.5 seconds.
            return 0.7f;
        }
        public static CWalkEvent GetWalkEvtIns(int walkEventType)
        {
            // Any other type number returns null, so the caller must check the result before use.
            if ((int)enumWalkEventType.enumWalkEventType_Move == walkEventType)
            {
                return new CWalkMoveEvent();
            }
            else if ((int)enumWalkEventType.enumWalkEventType_Interaction == walkEventType)
            {
                return new CInteractionEvent();
            }
            else if ((int)enumWalkEventType.enumWalkEventType_InteractionStop == walkEventType)
            {
                return new CInteractionStopEvent();
            }
            return null;
        }
        public bool IsEnd()
        {
            return m_endFlag;
        }
        public bool IsNeedSkip()
        {
            return m_needSkip;
        }
        public virtual enumWalkEventType GetWalkType()
        {
            return enumWalkEventType.enumWalkEventType_None;
        }
        public virtual void SendMsg()
        {

        }
        public virtual int OnGetMsg(CDataArray msg, int startIndex)
        {
            // Overrides call this first and continue reading from the index it returns.
            m_userID = msg.GetLong(startIndex, 0);
            return startIndex + 1;
        }
        public virtual void OnStart()
        {

        }
        public virtual void OnTick()
        {

        }
        public virtual void OnStop()
        {

        }
        //---------------------------------------------
        // 设置交互移动基本数据
        //---------------------------------------------
        protected void SetInfo(Vector3 targetPos)
        {
            // No begin point, so OnInit takes the role's current position as the start when it
            // runs.
            m_posTarget = new Vector3(targetPos.x, targetPos.y, targetPos.z);
            m_bExistBeginPos = false;
        }
        protected void SetInfo(Vector3 targetPos, Vector3 beginPos)
        {
            m_posTarget = new Vector3(targetPos.x, targetPos.y, targetPos.z);
            m_bExistBeginPos = true;
            m_posBeginReal = new Vector3(beginPos.x, beginPos.y, beginPos.z);
        }
        //---------------------------------------------
        // 交互位移操作
        //---------------------------------------------
        protected void OnTickMove(ISceneBaseObj role)
        {
            // Called every tick; OnInit does nothing once it has succeeded, and until it does the
            // role is not moved.
            OnInit(role as ISceneRole);
            if (!m_initFlag)
            {
                return;
            }

            Vector3 pos = Vector3.zero;
            Quaternion qad = Quaternion.identity;
            // The local position of the footsteps bone is added as an offset to every position set
            // below.
            Transform pTansform = role.GetChildBoneTrans("Bip01 Footsteps", ref pos, ref qad);

            // Elapsed time since OnInit; with a begin of 10 s, now 11.4 s and a total of 3.5 s,
            // rate is 0.4 and the role is placed 40% of the way from start to target.
            float timeCur = Time.timeSinceLevelLoad - m_timeBegin;
            if (timeCur < m_timeTotal)
            {
                float rate = timeCur / m_timeTotal;
                role.GetTransform().position = Vector3.Lerp(m_posBeginReal, m_posTarget, rate) + pTansform.localPosition;
            }
            else
            {
                // Final tick: ends the event, snaps to the target plus the bone offset and faces
                // along the path.
                m_endFlag = true;
                role.GetTransform().position = m_posTarget + pTansform.localPosition;
                Vector3 facing = m_posTarget - m_posBeginReal;
                // The y component is dropped so the role turns only around the vertical axis.
                facing.y = 0.0f;
                try
                {
                    // 兼容早期版本：不安全
                    facing = Vector3.Normalize(facing);
                    role.GetTransform().forward = facing;
                }
                catch
                {
                    // 如果出现意外，则使用旧方式
                    role.GetTransform().forward = Vector3.forward;
                }
            }
        }
        //---------------------------------------------
        // 交互操作初始化
        //---------------------------------------------
        protected void OnInit(ISceneRole sceneRole)
        {
            if (m_initFlag)
            {
                return;
            }
            // A missing or invalid role leaves m_initFlag false, so the next OnTickMove tries
            // again.
            if (null != sceneRole && sceneRole.IsValid())
            {
                m_initFlag = true;
                sceneRole.StopAnim();
                sceneRole.ResetIdleAnim();

                if (!m_bExistBeginPos)
                {
                    // Captured at init time rather than at SetInfo time, so the start is wherever
                    // the role stands when the move actually begins.
                    m_posBeginReal = sceneRole.GetTransform().position;
                }

                // 操作角色移动
                float distance = Vector3.Distance(m_posBeginReal, m_posTarget);
                m_timeBegin = Time.timeSinceLevelLoad;
                // Duration grows with distance; a zero distance gives a zero duration, and
                // OnTickMove then ends the move on its first tick.
                m_timeTotal = distance * GetMoveSpeedInv();

                Vector3 facing = m_posTarget - m_posBeginReal;
                facing.y = 0.0f;
                facing = Vector3.Normalize(facing);
                sceneRole.GetTransform().forward = facing;

                sceneRole.AddRoleState(enumRoleState.enumWalkRole_Moving);
                // 播放角色移动动画
                string animName = string.Empty;
                AnimationClip pAnimClip = null;
                // A vehicle uses the walk clip from its config; without a vehicle and without
                // wings the sex-based walk clip plays; a winged role without a vehicle gets no
                // walk clip.
                if (sceneRole.IfModelItemEnable(enumModelCategory.CategoryVehicle))
                {
                    CRoleModelItem item = sceneRole.GetModelItem((int)enumModelCategory.CategoryVehicle);
                    CRoleModelItem_VehicleCfg itemCfg = CRoleModelItem_VehicleCfgManager.GetInstance().GetVehicleCfg(item.GetFullItemID());
                    if (null != itemCfg)
                    {
                        // Sex 0 selects the male owner's clip names, any other value the female
                        // owner's.
                        CVehicleRoleAnimName roleAnim = 0 == sceneRole.GetSex() ? itemCfg.GetMaleOwner() : itemCfg.GetFemaleOwner();
                        pAnimClip = CAnimManager.GetAnimClip(roleAnim.AnimNameWalk);
                        if (null != pAnimClip)
                        {
                            // 时间伸长一点，保障动画操作以及渐变
                            sceneRole.PlayAnimClip(
                                pAnimClip,
                                animName,
                                1.0f,
                                m_timeTotal + 0.06f,
                                0.0f,
                                true,
                                0.0f);
                            sceneRole.Update(0.0001f);

                            // 设置跟随者动画
                            ISceneRole roleNext = null;
                            int index = 0;
                            // Walks scene roles by index until GetRoleObj yields null or an object
                            // that is not an ISceneRole; each other role in the Follow state whose
                            // FollowTarget is this user ID plays the vehicle's partner walk clip
                            // for the same duration.
                            while ((roleNext = IHelp.GetSceneManager().GetRoleObj(index++) as ISceneRole) != null)
                            {
                                if (roleNext.GetUserId() != sceneRole.GetUserId()
                                 && roleNext.CheckRoleState(enumRoleState.enumWalkRole_Follow)
                                 && sceneRole.GetUserId() == roleNext.GetUserProperty().GetLong("FollowTarget", 0))
                                {
                                    CVehicleRoleAnimName roleAnimNext = 0 == roleNext.GetSex() ? itemCfg.GetMalePartner() : itemCfg.GetFemalePartner();
                                    AnimationClip pAnimClipNext = CAnimManager.GetAnimClip(roleAnimNext.AnimNameWalk);
                                    if (null != pAnimClipNext)
                                    {
                                        // 时间伸长一点，保障动画操作以及渐变
                                        roleNext.PlayAnimClip(
                                            pAnimClipNext,
                                            roleAnimNext.AnimNameWalk,
                                            1.0f,
                                            m_timeTotal + 0.06f,
                                            0.0f,
                                            true,
                                            0.0f);
                                        roleNext.Update(0.0001f);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (!sceneRole.IfExistWing())
                {
                    // Sex here comes from the net property with default 0, while the vehicle
                    // branch uses GetSex; 0 selects the boy clip.
                    animName = 0 == sceneRole.GetNetProperty().GetInt("Sex", 0) ? "misc/boy/B_Walk" : "misc/girl/G_Walk";
                    pAnimClip = CAnimManager.GetAnimClip(animName);
                    if (null != pAnimClip)
                    {
                        // 时间伸长一点，保障动画操作以及渐变
                        sceneRole.PlayAnimClip(
                            pAnimClip,
                            animName,
                            1.0f,
                            m_timeTotal + 0.06f,
                            0.0f,
                            true,
                            0.0f);
                        sceneRole.Update(0.0001f);
                    }
                }
                // 相机部分
                if (sceneRole.GetUserId() == IHelp.GetMainRole().GetUserId())
                {
                    CWalkManager.GetInstance().GetWalkCamera().SetFollowCamera(true);
                    CWalkManager.GetInstance().GetWalkCamera().FlushFollowCamera();
                }
                else if (sceneRole.GetNetProperty().GetLong("FollowId", 0L) == IHelp.GetMainRole().GetUserId())
                {
                    CWalkManager.GetInstance().GetWalkCamera().SetFollowCamera(true);
                }
            }
        }
    }
    /// <summary>
    /// (交互碰撞体基类)
    /// </summary>
    public class DMCliderBase
    {
        //---------------------------------------------
        // 检测点是否在三角形内
        //---------------------------------------------
        public static bool PtInTriangle(Vector3 tri0, Vector3 tri1, Vector3 tri2, Vector3 P)
        {
            // Barycentric test: writes P - tri0 as u*(tri2 - tri0) + v*(tri1 - tri0) and accepts
            // when u and v are in range and u + v <= 1. For tri0 (0,0,0), tri1 (0,1,0), tri2
            // (1,0,0) and P (0.25,0.25,0), k is 1, u and v are both 0.25 and their sum 0.5 passes.
            Vector3 v0 = tri2 - tri0;
            Vector3 v1 = tri1 - tri0;
            Vector3 v2 = P - tri0;

            float dot00 = Vector3.Dot(v0, v0);
            float dot01 = Vector3.Dot(v0, v1);
            float dot02 = Vector3.Dot(v0, v2);
            float dot11 = Vector3.Dot(v1, v1);
            float dot12 = Vector3.Dot(v1, v2);

            float k = 1 / (dot00 * dot11 - dot01 * dot01);
            float u = (dot11 * dot02 - dot01 * dot12) * k;
            if (u < 0 || u > 1)
                return false;
            float v = (dot00 * dot12 - dot01 * dot02) * k;
            if (v < 0 || v > 1)
                return false;
            return u + v <= 1;
        }
        public static bool RayTraceTriangle(Vector3 v0, Vector3 v1, Vector3 v2, Ray rayVal, ref Vector3 posResult)
        {
            // Solves origin + t*dir = v0 + u*(v1 - v0) + v*(v2 - v0) by Cramer's rule: (a,e,i) is
            // v0 - v1, (b,f,j) is v0 - v2, (c,g,k) is the direction and (d,h,l) is v0 - origin.
            float a = v0.x - v1.x, b = v0.x - v2.x, c = rayVal.direction.x, d = v0.x - rayVal.origin.x;
            float e = v0.y - v1.y, f = v0.y - v2.y, g = rayVal.direction.y, h = v0.y - rayVal.origin.y;
            float i = v0.z - v1.z, j = v0.z - v2.z, k = rayVal.direction.z, l = v0.z - rayVal.origin.z;

            float m = (f * k) - (g * j);
            float n = (h * k) - (g * l);
            float p = (f * l) - (h * j);
            float q = (g * i) - (e * k);
            float s = (e * j) - (f * i);

            // invDet is the determinant of the system here and holds its inverse only after the
            // check below.
            float invDet = (a * m) + (b * q) + (c * s);
            // A near-zero determinant means the ray is parallel to the triangle's plane or the
            // triangle has no area, so there is no single hit.
            if ((-0.0001 < invDet) && (invDet < 0.0001))
            {
                return false;
            }
            invDet = 1.0f / invDet;

            // u and v are the barycentric weights of v1 and v2; a hit inside the triangle needs u
            // >= 0, v >= 0 and u + v <= 1.
            float u = ((d * m) - (b * n) - (c * p)) * invDet;
            if (u < 0.0f)
            {
                return false;
            }

            float r = (e * l) - (h * i);
            float v = ((a * n) + (d * q) + (c * r)) * invDet;
            if (v < 0.0f || u + v > 1.0f)
            {
                return false;
            }

            float t = ((a * p) - (b * r) + (d * s)) * invDet;
            // t is the distance along the ray in units of the direction's length; hits at or
            // behind the origin are rejected.
            if (t < Mathf.Epsilon)
            {
                return false;
            }
            else
            {
                // 通过上面的先决条件，已经说明相交部分有效
                posResult = rayVal.origin + (t * rayVal.direction);
                return true;
            }
        }

        /// <summary>
        /// The base collider never reports a hit; the triangle and box subclasses override both
        /// methods.
        /// </summary>
        public virtual bool Intersect(Ray rayVal)
        {
            return false;
        }
        public virtual Vector3 Result()
        {
            return Vector3.zero;
        }
    }
    /// <summary>
    /// (交互碰撞体 : 三角形)
    /// </summary>
    public class DMTriangleClider : DMCliderBase
    {
        /// <summary>
        /// Hit point from the last successful Intersect; a miss leaves the previous value in place.
        /// </summary>
        private Vector3 m_result;
        private Vector3 m_pos0;
        private Vector3 m_pos1;
        private Vector3 m_pos2;

        public DMTriangleClider(Vector3 pos0, Vector3 pos1, Vector3 pos2)
        {
            m_result = Vector3.zero;
            m_pos0 = new Vector3(pos0.x, pos0.y, pos0.z);
            m_pos1 = new Vector3(pos1.x, pos1.y, pos1.z);
            m_pos2 = new Vector3(pos2.x, pos2.y, pos2.z);
        }
        public override bool Intersect(Ray rayVal)
        {
            return RayTraceTriangle(m_pos0, m_pos1, m_pos2, rayVal, ref m_result);
        }
        public override Vector3 Result()
        {
            return m_result;
        }
        private DMTriangleClider()
        {
        }
    }
    /// <summary>
    /// (交互碰撞体 : 盒体)
    /// </summary>
    public class DMBoxClider : DMCliderBase
    {
        private Vector3 m_clidePt;
        private BoxCollider m_clider;

        public DMBoxClider(BoxCollider clider)
        {
            m_clidePt = Vector3.zero;
            m_clider = clider;
        }
        public override bool Intersect(Ray rayVal)
        {
            // Reset on every call, so Result returns zero after a miss.
            m_clidePt = Vector3.zero;
            if (null == m_clider)
            {
                return false;
            }
            RaycastHit hit = new RaycastHit();
            // Hits farther than 999 units along the ray are ignored.
            float maxDistance = 999.0f;
            bool bRval = m_clider.Raycast(rayVal, out hit, maxDistance);
            if (bRval)
            {
                // Rebuilt from the hit distance; it matches the hit point when the ray direction
                // has unit length.
                m_clidePt = rayVal.origin + hit.distance * rayVal.direction;
            }
            return bRval;
        }
        public override Vector3 Result()
        {
            return m_clidePt;
        }
    }
}
