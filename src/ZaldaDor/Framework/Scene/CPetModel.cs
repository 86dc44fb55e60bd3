/*
 * Scene pet that, once ready, follows the role named by its PetHost property, with walk speed and
 * safe distance taken from pet config by model ID.
 */
namespace ZaldaDor.Framework.Scene
{
    public class CPetModel : ISceneNpcBase
    {
        public CPetModel() : base()
        {
        }

        public override void OnReady()
        {
            // A missing PetHost gives target 0, and with target 0 the follow step does nothing.
            SetFollowInfo(GetNetProperty().GetLong("PetHost", 0L), ZaldaDor.Logic.CPetActionConfig.GetInstance().GetWalkSpeedByModelID(GetModelID()), ZaldaDor.Logic.CPetActionConfig.GetInstance().GetSafeDistanceByModelID(GetModelID()));
        }

        public override enumSceneObjType GetObjType()
        {
            return enumSceneObjType.SCENE_OBJ_PET;
        }

        public override void Reload()
        {
            IsSubmitAlready = false;
            LoadingResource();
        }
    }
}
