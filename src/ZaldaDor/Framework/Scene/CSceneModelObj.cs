using UnityEngine;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// The scene model the dance takes place in, and the music config of the song played there.
    /// </summary>
    public class CSceneModelObj : ISceneBaseObj
    {
        public static string GetSceneModelPath(int sceneID)
        {
            return string.Format("Scene/{0}/S{0}", sceneID);
        }

        public override enumSceneObjType GetObjType()
        {
            return enumSceneObjType.SCENE_OBJ_SCENE;
        }

        // The scene reloads the model of its scene id.
        public override void Reload()
        {
            Destroy();
            LoadFromPrefab(GetSceneModelPath(GetUserProperty().GetInt("SceneID", 0)));
        }

        // In the scene, the song's music is on the scene's player, named by its id.
        public override void SubmitToScene()
        {
            base.SubmitToScene();
            GameObject audio = GameObject.Find("MainCamera/Audio");
            if (null != audio)
            {
                audio.GetComponent<AudioSource>().clip = IResourceManager.GetInstance().GetAudioClip("Sound/" + GetNetProperty().GetInt("MusicId", 0));
            }
        }

        string GetMusicCfgPath()
        {
            return string.Format("SoundInfo/{0:D}", GetNetProperty().GetInt("MusicId", 0));
        }

        public void PreLoadMusic()
        {
            IResourceManager.GetInstance().CreateResource(GetMusicCfgPath(), true);
        }

        public bool IsMusicReady()
        {
            return enumResState.enumResState_InMemory == IResourceManager.GetInstance().GetResState(GetMusicCfgPath());
        }
    }
}
