/*
 * Caches avatar info per user id and asks the server for it on first use. GetAvatarInfo returns
 * the cached entry; the first time an id is missing it sends a request and returns null.
 * OnResponseEquipInfo stores the reply and clears the id's pending mark. ClearAll empties both the
 * cache and the pending set, so later calls ask again.
 */
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Other roles' avatars, asked of the server once per role: null until the answer (user id,
    /// sex) has come.
    /// </summary>
    public class CAvatarEquipManager
    {
        static CAvatarEquipManager s_Instance;
        Dictionary<long, CAvatarInfo> m_Infos = new Dictionary<long, CAvatarInfo>();
        /// <summary>
        /// Ids with a request in flight, so repeated calls while waiting send only one request.
        /// </summary>
        HashSet<long> m_Asked = new HashSet<long>();

        public static CAvatarEquipManager GetInstance()
        {
            return s_Instance ?? (s_Instance = new CAvatarEquipManager());
        }

        public CAvatarInfo GetAvatarInfo(long userID)
        {
            CAvatarInfo info;
            if (m_Infos.TryGetValue(userID, out info))
            {
                return info;
            }
            if (m_Asked.Add(userID))
            {
                CDataArray msg = new CDataArray();
                msg.Push((int)ZaldaDor.Net.CustomClient.CustomClient__RESPONSE_PLAYER_EQUIP_INFO);
                msg.Push(userID);
                msg.Flush();
            }
            return null;
        }

        public bool IsAvatarDone(long userID)
        {
            return m_Infos.ContainsKey(userID);
        }

        public void ClearAll()
        {
            m_Infos.Clear();
            m_Asked.Clear();
        }

        public void OnResponseEquipInfo(CDataArray msg)
        {
            int index = 0;
            // Fields are read from index 1 on: the user id first, then the int that CAvatarInfo is
            // built from.
            long userID = msg.GetLong(++index);
            m_Infos[userID] = new CAvatarInfo(msg.GetInt(++index));
            m_Asked.Remove(userID);
        }
    }
}
