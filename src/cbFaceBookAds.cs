/*
 * Confirm-box callback for rewarded video: on confirm it asks the platform plugin to run
 * "RewardedVideoAds" with an empty argument, and cancel does nothing.
 */
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using ZaldaDor.Logic;

public class cbFaceBookAds : MonoBehaviour
{
    private static cbFaceBookAds s_Instance;
    /// <summary>
    /// Lazily creates one shared instance on the first call.
    /// </summary>
    public static cbFaceBookAds GetInstance()
    {
        if (null != s_Instance)
        {
            return s_Instance;
        }
        s_Instance = new cbFaceBookAds();
        return s_Instance;

    }

    //激励视频回掉函数
    public void IsWatch(bool bConfirmed, ZaldaDor.CDataArray userData)
    {
        if (!bConfirmed)
        {
            return;
        }

        CPluginCallAdapter.DoPluginSetFunc("RewardedVideoAds", string.Empty);
    }
}
