/*
 * Static callbacks that pass a CDataArray, unchanged, to CAchievementDataMgr's refresh methods for
 * the item list, progress and detail data.
 */
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    public static class cbAchievement
    {
        public static void OnFreshAchList(CDataArray msg)
        {
            CAchievementDataMgr.GetInstance().FreshAchItemList(msg);
        }

        public static void OnFreshProgress(CDataArray msg)
        {
            CAchievementDataMgr.GetInstance().FreshAchProgress(msg);
        }

        public static void OnFreshDetail(CDataArray msg)
        {
            CAchievementDataMgr.GetInstance().FreshAchDetailData(msg);
        }
    }
}
