using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;

/// <summary>
/// Sweep replies, handed to PveSweepManager.
/// </summary>
public static class cbSweep
{
    // A count, then each reward's item id and number, shown as "itemId_count".
    public static void OnResponseSweep(CDataArray msg)
    {
        int pos = 0;
        int count = msg.GetInt(++pos, 0);
        List<string> rewards = new List<string>();
        for (int i = 0; i < count; ++i)
        {
            int itemID = msg.GetInt(++pos, 0);
            rewards.Add(itemID + "_" + msg.GetInt(++pos, 0));
        }
        PveSweepManager.GetInstance().ShowSweepDetail(rewards);
    }
}
