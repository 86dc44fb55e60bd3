/*
 * Declares the slipper swing key type. It reports SWING_SLIPPER and does nothing when its group is
 * pressed.
 */
using UnityEngine;


// 地板砖的 Qqc模式
namespace ZaldaDor.DanceMode {
    public class CBeatKeySwingSlipper : IBeatKeySwingBase {

        public override enumSwingType GetSwingType() {
            return enumSwingType.SWING_SLIPPER;
        }
        public override void CallEnterCmd(int group, bool bFirstEnter) {
        }

    }

}
