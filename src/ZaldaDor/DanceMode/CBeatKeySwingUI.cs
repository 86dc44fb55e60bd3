/*
 * Pairs a UI transform with the swing type it was created for, so that CUISwingBeatKeyMain can
 * return it to the pool for that type. The type is fixed at construction.
 */
using UnityEngine;


using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Misc;

// 地板砖的 UI表现
namespace ZaldaDor.DanceMode {
    public class CBeatKeySwingUI {

        public Transform m_transform;
        enumSwingType m_swingType;

        public enumSwingType GetSwingType() {
            return m_swingType;
        }

        public CBeatKeySwingUI(enumSwingType typeVal) {
            m_swingType = typeVal;
        }

        private CBeatKeySwingUI() {
            m_swingType = enumSwingType.SWING_NONE;
        }
    }
}
