/*
 * Declares the hold swing key type. It reports SWING_HOLD and does nothing on a group press, so
 * only the base class behaviour applies.
 */
using UnityEngine;


// 地板砖的 长按模式
namespace ZaldaDor.DanceMode
{
    public class CBeatKeySwingHold : IBeatKeySwingBase
    {
        public override enumSwingType GetSwingType()
        {
            return enumSwingType.SWING_HOLD;
        }

        public override void CallEnterCmd(int group, bool bFirstEnter)
        {

        }
    }

}
