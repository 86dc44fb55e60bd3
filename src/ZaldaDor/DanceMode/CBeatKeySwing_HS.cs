/*
 * Declares the combined hold and slipper swing key type. It reports SWING_HOLD_AND_SLIPPER and
 * does nothing when its group is pressed.
 */
using UnityEngine;


// 地板砖的 长按 + Qqc 模式
namespace ZaldaDor.DanceMode {
    public class CBeatKeySwing_HS : IBeatKeySwingBase {

        public override enumSwingType GetSwingType() {
            return enumSwingType.SWING_HOLD_AND_SLIPPER;
        }
        public override void CallEnterCmd(int group, bool bFirstEnter) {
        }
    }
}
