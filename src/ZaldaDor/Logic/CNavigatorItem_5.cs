/*
 * Task navigation into a dance room. Only in the "personal" level does it call EnterDanceRoom,
 * with PLAY_MODE_MAX and KEY_MODE_CLASSICS. Elsewhere it does nothing, and OnlyPersonalLevel
 * returns false.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;
using ZaldaDor.DanceMode;

namespace ZaldaDor.Logic
{
    public class CNavigatorItem_5 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel()
        {
            return false;
        }

        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                EnterDanceRoom(ENUM_PLAY_MODE.PLAY_MODE_MAX, ENUM_KEY_MODE.KEY_MODE_CLASSICS);
            }
        }
    }
}
