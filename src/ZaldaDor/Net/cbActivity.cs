/*
 * Static callbacks that pass a CDataArray, unchanged, to CActivityManager for activity details,
 * award acceptance results and the activity list.
 */
using ZaldaDor.Logic;
using UnityEngine;
using ZaldaDor;

namespace ZaldaDor.Net
{
    public static class cbActivity
    {
        public static void FreshActivityDetail(CDataArray msg)
        {
            CActivityManager.GetInstance().FreshActivityDetail(msg);
        }

        public static void AcceptAwardResult(CDataArray msg)
        {
            CActivityManager.GetInstance().AcceptAwardResult(msg);
        }

        public static void FreshActivityList(CDataArray msg)
        {
            CActivityManager.GetInstance().FreshActivityList(msg);
        }
    }
}
