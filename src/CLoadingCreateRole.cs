/*
 * Runs a loading screen as a step counter that advances at most once per check per frame. It waits
 * in order for the scene roles with user IDs 0 and 1, then text help, then sensitive-word data,
 * then starts an async level load. Start begins sub-model loading on both roles. Each Update ticks
 * the root, pumps the resource manager's async tasks and passes a 0–1 progress value to an
 * attached CLoadingWatch, if one is present.
 */
using System.Collections;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using UnityEngine;

public class CLoadingCreateRole : MonoBehaviour
{
	/// <summary>
	/// Steps: 0 waits for role 0, 1 for role 1, 2 for text help, 3 for sensitive words, 4 starts
	/// the load, and 5 tracks it.
	/// </summary>
	int m_loadingStep = 0;
	AsyncOperation async = null;
	
	void Awake()
	{
		async = null;
	}
	
	void Start()
	{
		ISceneRole roleA = IHelp.GetSceneManager().FindRoleByUserID(0);
		ISceneRole roleB = IHelp.GetSceneManager().FindRoleByUserID(1);
		
		roleA.LoadSubModels();
		roleB.LoadSubModels();
		
		m_loadingStep = 0;
	}
	
	void Update()
	{
		CRoot.GetInstance().OnTick(Time.deltaTime);
		IResourceManager.GetInstance().PopAsyncTask();

		float progress = 0.0f;

		// The checks are plain ifs rather than else-ifs, so several steps can complete in one
		// frame; the last step reached sets the progress value.
		if(0 == m_loadingStep)
		{
			ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(0);
			if(role.IsReady())
			{
				m_loadingStep = 1;
			}
		}
		
		if(1 == m_loadingStep)
		{
			ISceneRole role = IHelp.GetSceneManager().FindRoleByUserID(1);
			if(role.IsReady())
			{
				m_loadingStep = 2;
			}
			
			progress = 0.2f;
		}
		
		if(2 == m_loadingStep)
		{
			if(CTextHelp.GetInstance().IsReady())
			{
				m_loadingStep = 3;
			}

			progress = 0.4f;
		}
		
		if(3 == m_loadingStep)
		{
			if(CSensitiveWordManager.GetInstance().IsReady())
			{
				m_loadingStep = 4;
			}
			
			progress = 0.5f;
		}
		
		if(4 == m_loadingStep)
		{
			CRandomRoleName.GetInstance();
            StartCoroutine(LoadScene()); // load first step
			// Moving straight to step 5 makes sure the coroutine is started only once.
			m_loadingStep = 5;
			
			progress = 0.6f;
		}
		
		if(5 == m_loadingStep)
		{
			progress = 0.6f;
			
            if (async != null)
            {
                // For example, async.progress 0.5 gives 0.6 + 0.4 × 0.5 = 0.8.
                progress += 0.4f * async.progress;
            }
		}
		
		CLoadingWatch watch = GetComponent<CLoadingWatch>();
		if(null != watch)
		{
			watch.SetStep(progress);
		}
	}

    //show load step
    IEnumerator LoadScene()
    {
        string loadingName = CRoot.GetInstance().GetLoadingSceneName();
        // With no loading scene name, async stays null and progress holds at 0.6.
        if (loadingName != null)
        {
            async = IHelp.DoLoadLevelAsync(loadingName);
        }
        yield return async;
    }
}
