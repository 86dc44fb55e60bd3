using System.Collections.Generic;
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
        // The player's pets as the server lists them.
        List<CPet> m_PetList = new List<CPet>();
        // A pet was activated and its birth effect waits to be shown.
        public bool IsShowActivePet { get; set; }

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

        public int GetPetListCount()
        {
            return m_PetList.Count;
        }

        // 0 for a pet the list does not hold.
        public int GetModelIDByPetID(long petID)
        {
            CPet pet = m_PetList.Find(p => p.PetID == petID);
            return null != pet ? pet.ModelID : 0;
        }

        public void ShowActiveEffect()
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PetbirthEffect);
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
