/*
 * Plays the end-of-dance sequence. OnPageInit loads the complete node, sound and camera clip once.
 * Start plays the sound, schedules a fade-out after 1.6 seconds and runs the DanceEnd camera
 * animation. The fade-out callback finally hides the complete node.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

public class GameStageComplete : MonoBehaviour
{
	Transform m_UIRoot;
	AudioClip m_AudioClip;
	AnimationClip m_cameraClip;
	bool isPageInit = false;
	public void OnPageInit()
	{
		if(!isPageInit)
		{
			isPageInit = true;
			m_UIRoot = transform.Find("complete");
			m_AudioClip = IResourceManager.GetInstance().GetAudioClip("Midi/complete");
			m_cameraClip = IResourceManager.GetInstance().GetAnimationClip("ui/anim/DanceEnd");
		}
	}

	void Start()
	{
		IHelp.GetSoundManager().PlayOnce(m_AudioClip);
		IHelp.GetEventManager().PushOnce(1.6f, new OnEventCall(StartFadeOut));

		Camera camera = CRoot.GetInstance().GetCamera().GetActiveCamera();
		if(null != m_cameraClip && null != camera)
		{
			Animation anim = camera.GetComponent<Animation>();
			if(null == anim)
			{
				// A newly added Animation component is set not to autoplay and to play once, so
				// DanceEnd does not loop.
				anim = camera.gameObject.AddComponent(typeof(Animation)) as Animation;
				anim.playAutomatically = false;
				anim.wrapMode = WrapMode.Once;
			}
			
			if(null == anim.GetClip("DanceEnd"))
			{
				anim.AddClip(m_cameraClip, "DanceEnd");
			}
			
			// Stopping first makes the clip start over from its beginning even if it was already
			// playing.
			anim.Stop();
			anim.Play("DanceEnd");

			CRoot.GetInstance().GetCamera().SetWatchTarget(null);
		}
	}

	void StartFadeOut(bool firstCall,float fTimeDelta,int userData)
	{
		if(null == gameObject)
		{
			return;
		}
		
		CMiscHelp.PlayUIFadeOutAnim(gameObject,OnFadeOutEnd);
	}

	void OnFadeOutEnd(bool firstCall,float fTimeDelta,int userData)
	{
		CMiscHelp.SetActive(m_UIRoot, false);
	}

}
