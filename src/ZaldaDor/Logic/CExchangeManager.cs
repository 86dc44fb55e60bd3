/*
 * Sends diamond-exchange requests and the exchange-count query, and caches the server's replies.
 * The count reply stores two values in CurrentTimes, the first in x and the second in y, and
 * raises IsTimesChanged, which stays set until a caller clears it. The result reply updates only x
 * and SurpriseType.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CExchangeManager
    {
        private bool m_IsTimesChanged;
        private Vector2 m_CurrentTimes;
        private int m_SurpriseType;

        private static CExchangeManager s_Instance;

        public static CExchangeManager GetInstance() {
		    if(null == s_Instance) {
			    s_Instance = new CExchangeManager();
		    }
		    return s_Instance;
	    }

        public void SendExchangeRequest(int diamondCount)
        {
            // Negative amounts, and amounts that CheckCurrencyState rejects, are dropped without
            // sending anything.
            if (diamondCount < 0 || !CurrencyGetManager.CheckCurrencyState(enumCurrencyType.DIAMOND, diamondCount))
                return;

            CDataArray msg = new CDataArray();
		
		    msg.Push((int)enumCommand.LMD_EXCHANGE_OPERATION);
		
		    msg.Push(diamondCount);
		
		    msg.Flush();

            IHelp.GetLogManager().Log("send exchange");
        }

        public void GetExchangResultFromServer(CDataArray msg)
        {
            if (null == msg) 
            {
                return;
            }

            int index = 0;
            // A missing code reads as -1 and takes the failure branch.
            int returnCode = msg.GetInt(++index, -1);

            if (returnCode == 0)
            {
                // Positions 2 and 3 are read and discarded; the surprise type is at 4 and the new
                // count at 5.
                msg.GetInt(++index, 0);
                msg.GetInt(++index, 0);
                SurpriseType = msg.GetInt(++index, 0);
                int currentTimes = msg.GetInt(++index, 0);

                // IsTimesChanged is raised only when the count differs from the cached x, so a
                // repeat of the same value leaves it alone.
                if (currentTimes != CurrentTimes.x)
                {
                    IsTimesChanged = true;
                    m_CurrentTimes.x = currentTimes;                    
                }
            }
            else
            {
                // The hint key carries the code: code 3 gives "Exchange_failed_errorCode_3".
                CMiscHelp.ShowMessageHint("Exchange_failed_errorCode_"+returnCode, true);
            }
        }

        public void SendExchangeTimesRequest() {
		    CDataArray msg = new CDataArray();
		
		    msg.Push((int)enumCommand.LMD_EXCHANGE_CONFIG_QUERY);
		
		    msg.Flush();
	    }

        public void GetExchangTimesFromServer(CDataArray msg)
        {
		    // The flag is raised and the pair zeroed before the null check, so a null reply still
		    // reports a change, with both values at 0.
		    IsTimesChanged = true;
		
		    m_CurrentTimes = Vector2.zero;
		
		    if(null == msg){
			    return;
		    }
		
		    m_CurrentTimes.x = msg.GetInt(1, 0);
		    m_CurrentTimes.y = msg.GetInt(2, 0);
	    }

        /// <summary>
        /// Types 0 and 1 map to fixed amounts that pair with GetGoldCount (10 with 100, and 100
        /// with 1250); any other type gives 0.
        /// </summary>
        public int GetDiamondCount(int exchangeType)
        {
            switch (exchangeType)
            {
                case 0:
                    return 10;
                case 1:
                    return 100;
                default:
                    return 0;
            }
        }

        public int GetGoldCount(int exchangeType)
        {
            switch (exchangeType)
            {
                case 0:
                    return 100;
                case 1:
                    return 1250;
                default:
                    return 0;
            }
        }

        public bool IsTimesChanged {
		    get {
			    return m_IsTimesChanged;
		    }
		    set {
			    m_IsTimesChanged = value;
		    }
	    }

        public Vector2 CurrentTimes {
		    get {
			    return m_CurrentTimes;
		    }
		    set {
			    m_CurrentTimes = value;
		    }
	    }

        public int SurpriseType {
		    get {
			    return m_SurpriseType;
		    }
		    set {
			    m_SurpriseType = value;
		    }
	    }

        private CExchangeManager() {
		    // Starts raised, so the first reader sees a change before any reply arrives.
		    m_IsTimesChanged = true;
	    }
    }
}
