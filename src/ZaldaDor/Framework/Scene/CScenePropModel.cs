namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// A prop standing in the scene, known by the index the client gave it and its prop id.
    /// </summary>
    public class CScenePropModel : ISceneBaseObj
    {
        public override enumSceneObjType GetObjType()
        {
            return enumSceneObjType.SCENE_OBJ_ITEM_MISC;
        }

        public int GetClientIndex()
        {
            return GetNetProperty().GetInt("ClientIndex", -1);
        }

        public int GetPropID()
        {
            return GetNetProperty().GetInt("PropID", 0);
        }
    }
}
