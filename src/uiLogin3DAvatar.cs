/*
 * Poses and animates the two preview characters and watches for the lobby login. Start fetches the
 * scene roles with user ids 0 and 1, parents them beside the male and female marker transforms and
 * copies each marker's local pose. OnActiveMale and OnActiveFemale play the chosen side's
 * enter-stage clip, return the other role to its standby idle and swap the effect objects. Update
 * ticks CRoot and calls PopAsyncTask each frame until the net state reaches
 * enumNetStateLogonLobby. At that point it destroys the scene and loads the loading level.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;

public class uiLogin3DAvatar : MonoBehaviour {

    //男女性的角色位置朝向
    public Transform m_TransMale;
    public Transform m_TransFemale;

    public GameObject m_EffectMale;
    public GameObject m_EffectFemale;
	// Use this for initialization
	void Start () 
    {
        // In this class user id 0 is paired with the boy animations and the male marker, and user
        // id 1 with the girl animations and the female marker.
        ISceneRole bodyBoy = IHelp.GetSceneManager().FindRoleByUserID(0);
        if (null != bodyBoy)
        {
            bodyBoy.SubmitToScene();
            // A role that is not ready after SubmitToScene is left unparented and unposed.
            if (bodyBoy.IsReady())
            {
                // The role is reparented before the local pose is copied, so localRotation,
                // localScale and localPosition take effect in the marker's parent space.
                bodyBoy.GetTransform().parent = this.m_TransMale.parent;

                if ( !bodyBoy.IfExistAnim() )
                {
                    bodyBoy.SetIdleAnim("misc/boy/B_Standby01");
                }

                bodyBoy.Update(0.001f);

                bodyBoy.GetTransform().localRotation = this.m_TransMale.localRotation;
                bodyBoy.GetTransform().localScale = this.m_TransMale.localScale;
                bodyBoy.GetTransform().localPosition = this.m_TransMale.localPosition;
            }
        }

        ISceneRole bodyGirl = IHelp.GetSceneManager().FindRoleByUserID(1);
        if (null != bodyGirl)
        {
            bodyGirl.SubmitToScene();
            if (bodyGirl.IsReady())
            {
                bodyGirl.GetTransform().parent = this.m_TransFemale.parent;


                if (!bodyGirl.IfExistAnim() )
                {
                    bodyGirl.SetIdleAnim("misc/girl/G_Standby01");
                }

                bodyGirl.Update(0.001f);

                bodyGirl.GetTransform().localRotation = this.m_TransFemale.localRotation;
                bodyGirl.GetTransform().localScale = this.m_TransFemale.localScale;
                bodyGirl.GetTransform().localPosition = this.m_TransFemale.localPosition;
            }
        }
	}

    /// <summary>
    /// Unity runs LateUpdate after every Update in the frame, so OnAfterAnim follows this frame's
    /// ticks.
    /// </summary>
    void LateUpdate()
    {
        CRoot.GetInstance().OnAfterAnim();
    }

    /// <summary>
    /// Clears the male role's idle, plays B_EnterStage and passes the clip length minus 0.001 as
    /// the end time; for example, a 2.5-second clip gives 2.499. The female role is stopped and set
    /// back to G_Standby01, and only the male effect stays active.
    /// </summary>
    void OnActiveMale()
    {
        ISceneRole body = IHelp.GetSceneManager().FindRoleByUserID(0);
        AnimationClip clip = CAnimManager.GetAnimClip("misc/boy/B_EnterStage");

        if(body.IsValid() ) 
        {
            body.SetIdleAnim(null);
        }

        body.PlayAnimClip(clip, "misc/EnterStage", 1.0f, (clip.length - 0.001f), 0, false, 0);

        body.Update(0.0001f);

        ISceneRole bodyGirl = IHelp.GetSceneManager().FindRoleByUserID(1);
        bodyGirl.StopAnim();
        bodyGirl.SetIdleAnim("misc/girl/G_Standby01");
        bodyGirl.Update(0.0001f);

        m_EffectMale.SetActive(true);
        m_EffectFemale.SetActive(false);
    }

    /// <summary>
    /// Mirrors OnActiveMale with the roles, clips and effects swapped.
    /// </summary>
    void OnActiveFemale()
    {
        ISceneRole body = IHelp.GetSceneManager().FindRoleByUserID(1);
        AnimationClip clip = CAnimManager.GetAnimClip("misc/girl/G_EnterStage");

        if(body.IsValid() ) 
        {
            body.SetIdleAnim(null);
        }

        body.PlayAnimClip(clip, "misc/EnterStage", 1.0f, (clip.length - 0.001f), 0, false, 0);

        body.Update(0.0001f);

        ISceneRole bodyBoy = IHelp.GetSceneManager().FindRoleByUserID(0);
        bodyBoy.StopAnim();
        bodyBoy.SetIdleAnim("misc/boy/B_Standby01");
        bodyBoy.Update(0.0001f);

        m_EffectMale.SetActive(false);
        m_EffectFemale.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () 
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);

        // Checked after the tick each frame. Once the lobby login state is seen, all scene objects
        // are destroyed, "introduction" is set as the loading scene name and the loading level is
        // loaded, which skips PopAsyncTask for that frame.
        if (enumNetState.enumNetStateLogonLobby == CRoot.GetInstance().GetNetControl().GetNetState())
        {
            IHelp.GetSceneManager().DestroyAll(true);

            CRoot.GetInstance().SetLoadingSceneName("introduction");
            IHelp.DoLoadLevel("loading");
            return;
        }

        IResourceManager.GetInstance().PopAsyncTask();

        return;
	}
}
