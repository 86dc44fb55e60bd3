/*
 * Keeps the energy-purchase rules for each VIP level and sends energy requests to the server.
 * RequestEnergyConfig asks for the table while none is stored. ReponseEnergyConfig fills two
 * dictionaries keyed by VIP level: one holds the buy-count limit, the other the cost item and
 * amount. The properties combine those tables with the main role's net properties to give limits,
 * remaining buys and price. RequestBuyEnergy raises a static wait flag that blocks further buys
 * until ResetWaitingSign clears it.
 */
using System.Collections.Generic;
using ZaldaDor.Net;
using UnityEngine;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    public class CEnergyManager
    {
        /// <summary>
        /// Static, so every caller shares it; only ResetWaitingSign lowers it after
        /// RequestBuyEnergy raises it.
        /// </summary>
        private static bool s_WaitingForServerReponse;

        private Dictionary<int, int> m_BuyTimes;
        private Dictionary<int, KeyValuePair<int, int>> m_PriceInfo; 
        
        private static CEnergyManager s_Instance;

        public static CEnergyManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CEnergyManager();
            }
            return s_Instance;
        }

        public void RequestEnergyConfig()
        {
            // The table is requested only while both dictionaries are empty; a reply whose levels
            // were all skipped leaves them empty, so a later call asks again.
            if (m_BuyTimes.Count != 0 || m_PriceInfo.Count != 0)
            {
                return;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.ENERGY_CONFIG_UPDATE);
            msg.Flush();
        }

        public void ReponseEnergyConfig(CDataArray msg)
        {
            if (null == msg)
            {
                return;
            }

            // Reading starts at position 1, which holds the record count, and each record then
            // takes four ints: with a count of 2 the first record is read from 2 to 5 and the
            // second from 6 to 9.
            int index = 0;
            int count = msg.GetInt(++index, 0);

            for (int i = 0; i < count; ++i)
            {
                int vipLv = msg.GetInt(++index, 0);
                int maxTimes = msg.GetInt(++index, 0);
                int costId = msg.GetInt(++index, 0);
                int costNum = msg.GetInt(++index, 0);
                // Levels above the top VIP level are skipped, but their four ints have already
                // been read, so the next record still lines up.
                if(vipLv > CVipManager.GetInstance().MAX_VIP_LEVEL())
                {
                    continue;
                }

                // Dictionary.Add throws if a VIP level arrives twice, including in a second reply
                // after the tables are filled.
                m_BuyTimes.Add(vipLv, maxTimes);
                m_PriceInfo.Add(vipLv, new KeyValuePair<int, int>(costId, costNum));
            }

            IsConfigDataReady = true;
        }

        public void RequestBuyEnergy()
        {
            if (s_WaitingForServerReponse)
            {
                return;
            }
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.ENERGY_BUY);
            msg.Flush();
            s_WaitingForServerReponse = true;
        }

        public void RequestGetEnergyAward()
        {
            CDataArray msg = new CDataArray();
            msg.Push((int)enumCommand.ENERGY_CAPACITY_GET_NEXT_AWARD);
            msg.Flush();
        }

        public void ResetWaitingSign()
        {
            s_WaitingForServerReponse = false;
        }

        /// <summary>
        /// Returns the (cost id, cost amount) pair for the VIP level the server reports, or (0, 0)
        /// when that level has no entry.
        /// </summary>
        public KeyValuePair<int, int> GetEnergyBuyInfo()
        {
            int vipLevel = CVipManager.GetInstance().GetVipLevelFromSvr();
            if (!m_PriceInfo.ContainsKey(vipLevel))
            {
                return new KeyValuePair<int, int>(0, 0);            
            }
            return m_PriceInfo[vipLevel];
        }

        public int MaxEnergyValue
        {
            get { return IHelp.GetMainRole().GetNetProperty().GetInt("MaxTili", 0); }
        }

        public int UpLimitedTimes
        {
            get { return _GetBuyTimes(CVipManager.GetInstance().MAX_VIP_LEVEL()); }
        }

        public int MaxTimes // max times based on current vip level
        {
            get {return _GetBuyTimes(CVipManager.GetInstance().GetVipLevelFromSvr());}
        }

        public int ElapsedTimes
        {
            get { return IHelp.GetMainRole().GetNetProperty().GetInt("BuyTiliCount", 0); }
        }

        public int RemainTimes
        {
            // Clamps at zero when more buys are recorded than the current limit allows: a limit of
            // 3 with 5 used gives 0, and with 1 used gives 2.
            get { return Mathf.Clamp(MaxTimes - ElapsedTimes, 0, MaxTimes); }
        }

        public bool IsConfigDataReady{ get; set; }

        public bool IsOverflow
        {
            get { return CurrencyGetManager.Energy.CurValue >= MaxEnergyValue; }
        }


        /// <summary>
        /// Levels missing from the table fall back to a limit of 1, and so does every level before
        /// the config reply arrives.
        /// </summary>
        private int _GetBuyTimes(int vipLevel)
        {
            if (!m_BuyTimes.ContainsKey(vipLevel))
            {
                return 1;
            }
            else
            {
                return m_BuyTimes[vipLevel];
            }
        }

        private CEnergyManager()
        {
            m_BuyTimes = new Dictionary<int, int>();
            m_PriceInfo = new Dictionary<int, KeyValuePair<int, int>>();
        }
    }
}
