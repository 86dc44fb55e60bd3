/*
 * Hands each top list reply unchanged to CTopListManager.PushList.
 */
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    public static class CCustomMsgProcTopList
    {
        public static void OnFreshTopList(CDataArray msg)
        {
            CTopListManager.GetInstance().PushList(msg);
        }
    }
}
