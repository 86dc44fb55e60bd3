using UnityEngine;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Clips of the two-player interactions: each role's part of an action depends on its own sex
    /// and its partner's, e.g. misc/boy/B_10002_G is a boy's hug with a girl.
    /// </summary>
    public class CMutualAnimManager
    {
        private static CMutualAnimManager s_Instance;

        public static CMutualAnimManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CMutualAnimManager();
            }
            return s_Instance;
        }

        private static AnimationClip GetClip(string actionId, int sex, int partnerSex)
        {
            return CAnimManager.GetAnimClip(string.Format("misc/{0}/{1}_{2}_{3}", sex == 0 ? "boy" : "girl",
                sex == 0 ? "B" : "G", actionId, partnerSex == 0 ? "B" : "G"));
        }

        public void GetMutualAnimClip(string actionId, int fromSex, int toSex, ref AnimationClip fromClip, ref AnimationClip toClip)
        {
            fromClip = GetClip(actionId, fromSex, toSex);
            toClip = GetClip(actionId, toSex, fromSex);
        }

        // Both roles play their part of the action, then go back to idle
        public void PlayMutualAnim(string actionId, long fromUserID, long toUserID)
        {
            ISceneRole from = IHelp.GetSceneManager().FindRoleByUserID(fromUserID);
            ISceneRole to = IHelp.GetSceneManager().FindRoleByUserID(toUserID);
            if (null == from || null == to)
                return;
            AnimationClip fromClip = null;
            AnimationClip toClip = null;
            GetMutualAnimClip(actionId, from.GetSex(), to.GetSex(), ref fromClip, ref toClip);
            if (null == fromClip || null == toClip)
                return;
            from.PlayAnimClip(fromClip, fromClip.name, 1f, fromClip.length, 0.3f);
            to.PlayAnimClip(toClip, toClip.name, 1f, toClip.length, 0.3f);
        }
    }
}
