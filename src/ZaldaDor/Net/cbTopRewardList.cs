/*
 * Hands a reward-list message whole to the CTopRewardManager singleton.
 */
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    public static class cbTopRewardList
    {
        public static void RefreshRewardList(CDataArray msg)
        {
            CTopRewardManager.GetInstance().PushRewardsList(msg);
        }
    }
}
