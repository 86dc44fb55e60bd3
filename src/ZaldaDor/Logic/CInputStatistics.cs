using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Counts the player's inputs by kind (SIT) with their details, and reports them to the server.
    /// </summary>
    public static class CInputStatistics
    {
        private static int[] s_counts = new int[(int)SIT.Count];
        private static List<int> s_details = new List<int>();

        public static void Increase(SIT type, params int[] details)
        {
            s_counts[(int)type]++;
            if (details.Length > 0)
            {
                s_details.Add((int)type);
                s_details.Add(details.Length);
                s_details.AddRange(details);
            }
        }

        /// <summary>
        /// Sends the counts of every kind, then the details, and starts counting afresh.
        /// </summary>
        public static void UploadInputInfo()
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CustomClient_REPORT_USER_INPUT_DATA);
            for (int i = 0; i < s_counts.Length; i++)
            {
                msg.Push(s_counts[i]);
                s_counts[i] = 0;
            }
            foreach (int value in s_details)
            {
                msg.Push(value);
            }
            s_details.Clear();
            msg.Flush();
        }
    }
}
