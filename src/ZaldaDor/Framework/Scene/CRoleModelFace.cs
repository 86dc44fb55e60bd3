/*
 * Makes a role's head blink by swapping the material on the first SkinnedMeshRenderer under the
 * child named "05". Each frame OnUpdate counts m_nextTime down; once it drops below zero,
 * ChangeFace loads the closeEyes material from the male or female folder and holds it for 0.24
 * seconds. After that the cached original material is put back and a new random wait is drawn.
 * SetRoleInfo has to be called first, because every step returns early without a valid role.
 */
using System;
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor;
using ZaldaDor.Framework.Resource;

/* 设计:
    专门控制头部眨眼
    每一帧检测，如果非闭眼状态，则随机倒计时；如果倒计时完毕则切换闭眼状态，然后保持0.24秒，然后切换回正常状态；
 */

namespace ZaldaDor.Framework.Scene
{
    public class CRoleModelFace
    {
        public void SetRoleInfo(ISceneRole role, bool male)
        {
            m_role = role;
            m_bMale = male;
        }

        public void OnInit()
        {
            if (null == m_matOrgFace)
            {
                m_matOrgFace = GetMaterial();
            }
        }
        /// <summary>
        /// Restarts the countdown. Disabling with autoResume puts the original face back; disabling
        /// without it leaves whatever face is currently showing.
        /// </summary>
        public void EnableAutoCloseEyes(bool bEnable, bool autoResume)
        {
            m_bEnableAutoCloseEyes = bEnable;
            m_timeChangeValid = 0.0f;
            RecalcNextChangeTime();

            if (!m_bEnableAutoCloseEyes)
            {
                if (autoResume)
                {
                    if (null != m_matOrgFace)
                    {
                        this.SetActiveFace(m_matOrgFace);
                        m_bFaceChanged = false;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while blinking is disabled.
        /// </summary>
        public void Reset()
        {
            if (m_bEnableAutoCloseEyes)
            {
                m_timeChangeValid = 0.0f;
                this.SetActiveFace(m_matOrgFace);
                m_bFaceChanged = false;
                RecalcNextChangeTime();
            }
        }

        /// <summary>
        /// Drops the cached original and disables blinking, so OnUpdate stays idle until
        /// EnableAutoCloseEyes(true) is called.
        /// </summary>
        public void Clear()
        {
            m_matOrgFace = null;
            m_timeChangeValid = 0.0f;
            m_bFaceChanged = false;
            m_bEnableAutoCloseEyes = false;
        }

        public void OnUpdate()
        {
            if (null == m_role || !m_role.IsValid())
            {
                return;
            }

            if (m_bEnableAutoCloseEyes)
            {
                if (m_bFaceChanged)
                {
                    m_timeChangeValid -= Time.deltaTime;
                    if (0.0f > m_timeChangeValid)
                    {
                        this.SetActiveFace(m_matOrgFace);
                        m_bFaceChanged = false;
                        RecalcNextChangeTime();
                    }
                }
                else
                {
                    // Waiting phase. With m_nextTime still at its constructor value of 0, the
                    // first frame with a positive deltaTime starts a blink at once.
                    m_nextTime -= Time.deltaTime;
                    if (0.0f > m_nextTime)
                    {
                        this.ChangeFace("closeEyes", 0.24f);
                        // This is set even if ChangeFace failed; m_timeChangeValid then keeps its
                        // earlier value, which is at most 0, so the next frame goes straight to
                        // restoring the original.
                        m_bFaceChanged = true;
                    }
                }
            }
        }

        public CRoleModelFace()
        {
            m_role = null;
            m_timeChangeValid = 0.0f;
            m_nextTime = 0.0f;
            m_bEnableAutoCloseEyes = true;
            m_bFaceChanged = false;
            m_bMale = true;
            m_matOrgFace = null;
        }

        public bool SetActiveFace(Material mat)
        {
            if (null == m_role || !m_role.IsValid() || null == mat)
            {
                return false;
            }
            // {0:D2} formats 5 as "05", the child name searched for.
            int indexHead = 5;
            Transform modelTrans = m_role.GetTransform();
            Transform hasHead = null != modelTrans ? modelTrans.Find(string.Format("{0:D2}", indexHead)) : null;
            if (null == hasHead)
            {
                return false;
            }

            SkinnedMeshRenderer[] rendHead = hasHead.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (null == rendHead || 0 == rendHead.Length)
            {
                return false;
            }

            // Only the first renderer found is changed; GetMaterial reads the same renderer, so
            // the cached original is the material this replaces.
            rendHead[0].sharedMaterial = mat;

            rendHead = null;
            return true;
        }

        //change face
        //fTime-保持的时间,之后恢复为正常脸
        bool ChangeFace(string faceName, float fTime)
        {
            if (null == m_role || !m_role.IsValid() || string.IsNullOrEmpty(faceName))
            {
                return false;
            }

            // The original has to be cached before the swap, or the restore step would have
            // nothing to put back.
            if (null == m_matOrgFace)
            {
                m_matOrgFace = this.GetMaterial();
                if (null == m_matOrgFace)
                {
                    return false;
                }
            }

            string matPath = m_bMale ? "Model/boy/Materials/" : "Model/girl/Materials/";

            matPath += faceName;
            Material mat = IResourceManager.GetInstance().CreateResource(matPath, false) as Material;

            bool bRes = this.SetActiveFace(mat);
            if (bRes)
            {
                m_timeChangeValid = fTime;
                m_bFaceChanged = true;
            }

            return bRes;
        }

        void RecalcNextChangeTime()
        {
            if (m_bEnableAutoCloseEyes)
            {
                // Male roles wait 5 to 7 seconds between blinks, female roles 4 to 6.
                m_nextTime = m_bMale ? UnityEngine.Random.Range(5.0f, 7.0f) : UnityEngine.Random.Range(4.0f, 6.0f);
            }
        }

        Material GetMaterial()
        {
            if (null == m_role || !m_role.IsValid())
            {
                return null;
            }
            int indexHead = 5;
            Transform modelTrans = m_role.GetTransform();
            Transform hasHead = null != modelTrans ? modelTrans.Find(string.Format("{0:D2}", indexHead)) : null;

            if (null == hasHead)
            {
                return null;
            }

            SkinnedMeshRenderer[] rendHead = hasHead.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (null == rendHead || 0 == rendHead.Length)
            {
                return null;
            }

            Material mat = rendHead[0].sharedMaterial;

            rendHead = null;
            return mat;
        }

        ISceneRole m_role;
        //剩余时间
        float m_timeChangeValid;
        //切换到下一状态的剩余时间
        float m_nextTime;
        //是否允许自动闭眼
        bool m_bEnableAutoCloseEyes;
        //性别
        bool m_bMale;
        /// <summary>
        /// Face material read before the first swap; every restore puts this material back.
        /// </summary>
        Material m_matOrgFace;
        //是否已经改变
        bool m_bFaceChanged;
    }
}
