/*
 * Implements a single-tap swing key that moves from its group's begin position towards its end
 * position. It is removed when it is pressed close to its judge time or once it is too late.
 * CallEnterCmd reacts only to the first frame of a press. OnAnim hides the UI outside a window
 * around the judge time, grows and moves it inside that window, and drops the key once it is more
 * than 0.2 s late. Every removal goes through PopFromGroup, which also returns the UI to the pool.
 */
using UnityEngine;

using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Movie;


// 地板砖的 单击模式
namespace ZaldaDor.DanceMode {
    public class CBeatKeySwingSimple : IBeatKeySwingBase {

        public override enumSwingType GetSwingType() {
            return enumSwingType.SWING_SIMPLE;
        }
        public override void CallEnterCmd(int group, bool bFirstEnter) {
            if (false == bFirstEnter) {
                return;
            }

            // dtJudge is negative before the judge time. A press more than 0.35 s early is ignored
            // and the key stays in its group. Any later press removes the key, and it is logged as
            // a miss when it is more than 0.2 s late.
            float dtJudge = Tell() - GetJudgeTime();
            // 提前判定
            if (-0.35f <= dtJudge) {
                if (dtJudge > 0.2f) {
                    Debug.Log("[MISS] : " + m_debugIndex);
                }else{
                    Debug.Log("[CLK] : " + m_debugIndex);
                }
                PopFromGroup(this.m_firstGroup);
            }

            }

        public override void OnAnim() {
            base.OnAnim();
            if (null == m_ptrUI) return;

            // 延迟判定
            float dtJudge = Tell() - GetJudgeTime();
            if (dtJudge > 0.2f) {
                Debug.Log("[MISS] : " + m_debugIndex);
                PopFromGroup(this.m_firstGroup);
                return;
            }

            // 表现时间
            if (null != m_ptrUI.m_transform) {
                float perdict_time = 0.6f;
                // The UI is visible only while dtJudge is at least -0.6 and below 0.2, that is,
                // from 0.6 s before the judge time until 0.2 s after it.
                if (-perdict_time > dtJudge || 0.2f <= dtJudge ) {
                    CMiscHelp.SetActive(m_ptrUI.m_transform, false);
                    return;
                }
                else {
                    CMiscHelp.SetActive(m_ptrUI.m_transform, true);
                }

                // 表现
                float t = (dtJudge + perdict_time) / perdict_time;
                float scale = Mathf.Lerp(64f, 128f, Mathf.Clamp01(t));

                Vector3 scaleVal = m_ptrUI.m_transform.localScale;
                scaleVal.x = scale;
                scaleVal.y = scale;
                m_ptrUI.m_transform.localScale = scaleVal;

                Vector3 posVal = m_ptrUI.m_transform.localPosition;
                Vector2 posBeg = Vector2.zero;
                Vector2 posEnd = Vector2.zero;
                if (CBeatKeySwingCtrollor.GetGroupPosRange(m_firstGroup, ref posBeg, ref posEnd)) {
                    posVal.x = posBeg.x + (posEnd.x - posBeg.x) * t;
                    posVal.y = posBeg.y + (posEnd.y - posBeg.y) * t;
                    m_ptrUI.m_transform.localPosition = posVal;
                }

            }

        }

        public override void OnAnimBegin() {
            base.OnAnimBegin();
            if (m_ptrUI != null && null != m_ptrUI.m_transform) {
                Vector3 posVal = m_ptrUI.m_transform.localPosition;
                // Parks the UI at a fixed position and hides it until OnAnim shows it inside the
                // visible window.
                posVal.x = -200;
                posVal.y = 200;
                m_ptrUI.m_transform.localPosition = posVal;
                CMiscHelp.SetActive(m_ptrUI.m_transform, false);
            }
                

        }

        public override void OnAnimEnd() {
            base.OnAnimEnd();
            // Ending the animation always removes the key from its group and releases its UI, even
            // if it was never judged.
            PopFromGroup(this.m_firstGroup);
        }

    }

}
