/*
 * Waits for the network to reach the link-waiting state, then starts an async load of the root's
 * loading scene. The watch's total progress and tip label are switched off.
 */
using System.Collections;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
public class CLoadingLogin : MonoBehaviour
{
    int m_Labor = 0;
    AsyncOperation async              = null;

    void Awake()
    {
        async = null;
        m_Labor = 0;
        GetComponent<CLoadingWatch>().EnableTotalProcess(false);
        GetComponent<CLoadingWatch>().EnableLabelTip(false);
    }

    void Update()
    {
        CRoot.GetInstance().OnTick(Time.deltaTime);
        IResourceManager.GetInstance().PopAsyncTask();
        enumNetState state = CRoot.GetInstance().GetNetControl().GetNetState();
        // Nothing happens until the net state reaches at least WaittingLink.
        if (enumNetState.enumNetStateWaittingLink > state)
        {    // 大于免费等待连接状态
            return;
        }

        // m_Labor counts frames once that net state is reached and stops at 2, so LoadScene starts
        // exactly once, on the second such frame.
        if (2 > m_Labor)
        {
            m_Labor++;
            if (2 == m_Labor)
            {
                StartCoroutine(this.LoadScene());
            }
        }
    }

    IEnumerator LoadScene()
    {
        string loadingName = CRoot.GetInstance().GetLoadingSceneName();
        if(loadingName != null)
        {
            async = IHelp.DoLoadLevelAsync(loadingName);
        }
        yield return async;
    }
}
