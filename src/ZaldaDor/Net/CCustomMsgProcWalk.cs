using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Walks in the waiting room, handed to CWalkManager.
    /// </summary>
    public static class CCustomMsgProcWalk
    {
        // The walk event's type, then its fields in the order its SendMsg writes them.
        public static void OnWalkTick(CDataArray msg)
        {
            CWalkEvent evt = CWalkEvent.GetWalkEvtIns(msg.GetInt(1, 0));
            if (null != evt)
            {
                evt.OnGetMsg(msg, 2);
                CWalkManager.GetInstance().AddWalkEvent(evt);
            }
        }
    }
}
