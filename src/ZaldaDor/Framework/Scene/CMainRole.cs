namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// The player's own role.
    /// </summary>
    public class CMainRole : ISceneRole
    {
        public override enumSceneObjType GetObjType()
        {
            return enumSceneObjType.SCENE_OBJ_MAIN_ROLE;
        }

        public CRoleModelItem FindModelItem(int category)
        {
            return GetModelItem(category);
        }

        // Leaving the stage ends the dance: the role stands idle again.
        public void OnChangeScene(string oldName, string newName)
        {
            RemoveRoleState(enumRoleState.enumWalkRole_Moving);
            SetIdleAnim(null);
        }

        public void PlayDanceScoreAnim(bool bWin)
        {
            PlayDanceScoreAnim(bWin ? 1 : 0);
        }

        // 1 and up are the win poses, 0 the lose pose.
        public void PlayDanceScoreAnim(int nRank)
        {
            string sex = 0 == GetSex() ? "boy/B_" : "girl/G_";
            UnityEngine.AnimationClip clip = CAnimManager.GetAnimClip("misc/" + sex + (0 < nRank ? "Win" : "Lose"));
            if (null != clip)
            {
                PlayAnimClip(clip, clip.name, 1f, clip.length, 0f);
            }
        }
    }
}
