using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The player's pets: the one following the role and the one picked on the pet page, whose
    /// models show beside the avatar.
    /// </summary>
    public class CPetManager
    {
        static CPetManager s_Instance = null;

        public ISceneNpcBase CurrentFollowedPet { get; set; }
        public ISceneNpcBase CurrentSelectedPetObj { get; set; }

        public static CPetManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CPetManager();
            }
            return s_Instance;
        }

        // A pet model of the scene, loading its resources.
        public ISceneNpcBase CreatePetObject(int modelID)
        {
            ISceneNpcBase pet = (ISceneNpcBase)IHelp.GetSceneManager().CreateGameObj("pet" + modelID, enumSceneObjType.SCENE_OBJ_PET);
            pet.GetNetProperty().SetInt("ModelID", modelID);
            pet.LoadingResource();
            return pet;
        }

        public void SetPetModelVisable(bool bShow)
        {
            foreach (ISceneNpcBase pet in new ISceneNpcBase[] { CurrentFollowedPet, CurrentSelectedPetObj })
            {
                if (null != pet)
                {
                    pet.SetVisible(bShow);
                }
            }
        }
    }
}
