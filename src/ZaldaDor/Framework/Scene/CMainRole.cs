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

        // The role's money and energy go to the units the currency windows show.
        protected override void OnNetPropChangeEnd(string key)
        {
            Logic.CurrencyUnit unit = NetPropKey.GOLD_CACHE_STRING == key ? Logic.CurrencyGetManager.Gold :
                NetPropKey.DIAMOND_CACHE_STRING == key ? Logic.CurrencyGetManager.Diamond :
                NetPropKey.BINDDIAMOND_CACHE_STRING == key ? Logic.CurrencyGetManager.BindDiamond :
                NetPropKey.ENERGY_CACHE_STRING == key ? Logic.CurrencyGetManager.Energy : null;
            if (null != unit)
            {
                unit.SetValue(NetPropKey.GOLD_CACHE_STRING == key ? GetNetProperty().GetLong(key) : GetNetProperty().GetInt(key, 0));
            }
            // The energy purchase's answer (the purchases made, sent whether it was made or refused) lets the next one go.
            if (NetPropKey.ELAPSED_TIMES_BUY_ENERGY == key)
            {
                Logic.CEnergyManager.GetInstance().ResetWaitingSign();
            }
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
