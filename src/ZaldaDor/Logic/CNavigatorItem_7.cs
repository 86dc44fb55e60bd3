/*
 * Task navigation into a dance room. Only in the "personal" level does it call EnterDanceRoom,
 * with PLAY_MODE_HEART and KEY_MODE_MAX. Elsewhere it does nothing, and OnlyPersonalLevel returns
 * false.
 */
using UnityEngine;
using ZaldaDor.Framework.Level;

namespace ZaldaDor.Logic
{
    public class CNavigatorItem_7 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel()
        {
            return false;
        }

        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                EnterDanceRoom(ZaldaDor.DanceMode.ENUM_PLAY_MODE.PLAY_MODE_HEART,
                    ZaldaDor.DanceMode.ENUM_KEY_MODE.KEY_MODE_MAX);
            }
        }
    }
}
