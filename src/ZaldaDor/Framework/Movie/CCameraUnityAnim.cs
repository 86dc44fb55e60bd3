using UnityEngine;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Movie
{
    /// <summary>
    /// A camera move of the stage: the scene's camera clip, posed on the active camera at the
    /// movie time.
    /// </summary>
    public class CCameraUnityAnim : CAnimNode
    {
        AnimationClip m_Clip;

        // Clips live under camera/, where the stage loading has already asked for them
        public void LoadCameraAnim(string path)
        {
            m_Clip = IResourceManager.GetInstance().GetAnimationClip("camera/" + path);
        }

        // Once the clip is there, the node lasts as long as the clip
        public bool IsReady()
        {
            if (null == m_Clip)
            {
                return false;
            }
            SetTimeRange(0f, m_Clip.length);
            return true;
        }

        public override void OnAnim()
        {
            base.OnAnim();
            Camera camera = CRoot.GetInstance().GetCamera().GetActiveCamera();
            if (null == m_Clip || null == camera)
            {
                return;
            }
            Animation anim = camera.GetComponent<Animation>();
            if (m_Clip != anim.GetClip(m_Clip.name))
            {
                anim.AddClip(m_Clip, m_Clip.name);
            }
            anim[m_Clip.name].time = Tell();
            anim.Play(m_Clip.name);
            anim.Sample();
        }
    }
}
