/*
 * Turns the rewarded-video result string into an int; any value other than 0 builds a data array
 * holding 1800 and flushes it.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class FBReturnMessage : MonoBehaviour
{
    //几种广告Cb函数

    //激励视频Cb函数
    private void ReturnRewardedVideoAds(string param)
    {
        int nResult = CMiscHelp.ToInt(param);  // success = 1; faild = 0; UnKown = 2; 
        // Both 1 and 2 take this path, so only an explicit 0 skips the push.
        if (nResult != 0)
        {
            ZaldaDor.CDataArray userdata = new ZaldaDor.CDataArray();
            // 参数代表addprocess 所关联的进度条的id;
            userdata.Push(1800);
            userdata.Flush();
        }
    }

}
