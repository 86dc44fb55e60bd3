using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Stands in for the server toward the PVE stage's NPC dancers: they live only on this
    /// client, so their ready notices are kept here instead of going to the server.
    /// </summary>
    public class CServerSimulator
    {
        private List<long> m_ReadyNpcs = new List<long>();

        public void Reset()
        {
            m_ReadyNpcs.Clear();
        }

        // True when the message (a load-complete notice of an NPC) was answered here and must not be sent
        public bool Intercept2ServerMsg(CDataArray msg)
        {
            if (msg.GetInt(0, -1) != (int)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE)
            {
                return false;
            }
            long userID = msg.GetLong(1, 0);
            if (userID == IHelp.GetMainRole().GetUserId())
            {
                return false;
            }
            if (!m_ReadyNpcs.Contains(userID))
            {
                m_ReadyNpcs.Add(userID);
            }
            return true;
        }
    }
}
