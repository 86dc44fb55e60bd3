/*
 * Handles in-app purchases. SendQueryProduct asks the server for a product sign and sets a wait
 * flag that blocks further queries until OnServerCallProductSign stores the sign or CancelProduct
 * clears it. ProcessRecharge hands the product to the payment plugin on the "prironorApi" object
 * when the server config enables recharge. While registered, it also watches the role's GrowValue
 * property and raises IsNeedRefreshProgressbar when it changes.
 */
using UnityEngine;
using ZaldaDor.Net;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;
using System;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;

namespace ZaldaDor.Logic
{
    public class CRechargeManager
    {
        public enum enumRequestFrom
        {
            VIP = 1,
            RechargeUI = 2,
            Other = 3,
        }

        private static CRechargeManager s_Instance;
        private bool m_IsNeedRefreshProgressbar;
        private bool m_bWaitting = false;
        private string m_strProductSign;
        public static CRechargeManager GetInstance() {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CRechargeManager();
            return s_Instance;
        }
        /// <summary>
        /// Cast to int for the recharge statistics; until something sets it, it holds 0, which is
        /// none of the enum's values.
        /// </summary>
        public CRechargeManager.enumRequestFrom RequestFrom { get; set; }
        public bool SendQueryProduct(int productID) {
		    if(m_bWaitting){
			    return false;
		    }
		
		    CDataArray msg = new CDataArray();
		    msg.Push((int)enumCommand.CMD_PRODUCT_INFO);
		    // The server receives the ID offset by 10001, so product 2 is sent as 10003.
		    msg.Push(productID + 10001);
		    msg.Flush();
		
		    m_bWaitting = true;
		
		    return true;
	    }        
        /// <summary>
        /// Indexes 0 to 5 pair with GetProductGoleValue: index 1 gives 18 here and 1900 there. Any
        /// other index gives -1.
        /// </summary>
        public float GetProductPrice(int productIndex)
        {
            switch (productIndex)
            {
                case 0:
                    return 0.01f;
                case 1:
                    return 18f;
                case 2:
                    return 50f;
                case 3:
                    return 98f;
                case 4:
                    return 168f;
                case 5:
                    return 348f;
                default:
                    return -1;
            }
        }

        public int GetProductGoleValue(int productIndex)
        {
        	switch(productIndex)
            {
                case 0:
                    return 600;
                case 1:
                    return 1900;
                case 2:
                    return 5300;
                case 3:
                    return 10900;
                case 4:
                    return 18900;
                case 5:
                    return 40000;
                default:
                    return -1;
            }
        }
	    
        /// <summary>
        /// Clears the stored sign without touching the wait flag.
        /// </summary>
        public void AfterCommitPluginRecharge()
        {
            m_strProductSign = string.Empty;
        }

        public void OnServerCallProductSign(string productSign)
        {
            m_bWaitting = false;
            m_strProductSign = productSign;
        }

        public void CancelProduct()
        {
            m_bWaitting = false;
            m_strProductSign = string.Empty;
        }

        public string GetServerProductSign()
	    {        
		    return m_strProductSign;
	    }

        public bool IsNeedRefreshProgressbar{
		    get {
			    return m_IsNeedRefreshProgressbar;
		    }
		    set {
			    m_IsNeedRefreshProgressbar = value;
		    }
	    }

        private CRechargeManager()
        {
            m_IsNeedRefreshProgressbar = false;
		    m_strProductSign = string.Empty;		
		    m_bWaitting = false;
	    }

        public bool IsWaitingServerSign()
        {
            return m_bWaitting;
        }

        /// <summary>
        /// Pair with StopWatchPropertyChange, which removes the same handler.
        /// </summary>
        public void StartWatchPropertyChange()
        {
        	    IHelp.GetMainRole().GetNetProperty().RegisterWatchKey("GrowValue", OnPropertyChanged);
        }

        public void StopWatchPropertyChange()
        {
            IHelp.GetMainRole().GetNetProperty().UnRegisterWatchKey("GrowValue", OnPropertyChanged);
        }

        public void ProcessRecharge(CRechargeUnit info)
        {
            if (info == null)
            {
                return;
            }

            // The unit ID is passed as the product index and the price in its default string form,
            // so 18 becomes "18".
            ProcessRecharge(info.ID, info.RmbCount.ToString(), info.Title, info.Description);
        }

        public void ProcessRecharge(int productIndex,string moneyCount, string title, string description)
        {
		    // A missing enableRecharge entry reads as 0, so recharge stays off unless the server
		    // config turns it on.
		    if(CNetServerConfig.GetInstance().GetConfigInt("enableRecharge", 0) == 0){
			    return;
		    }
		
 		    // The confirmation is counted before the plugin check, so it is recorded even when the
 		    // plugin is disabled.
 		    CInputStatistics.Increase(SIT.ConfirmRecharge, productIndex,(int)GetInstance().RequestFrom);

		    //call plugin to start charging
		    CPriroNorApi priroNorPlugin = GameObject.Find("prironorApi").GetComponent<CPriroNorApi>();
		
		    if(null != priroNorPlugin && priroNorPlugin.IsEnable()){
                string serverEnv = CNetServerConfig.GetInstance().GetConfigString("serverEnviroment", "debug");
                // For product 3 in the default environment this gives
                // "productId=3&userId=<id>&environment=debug".
                string extraInfoStr = "productId=" + productIndex + "&userId=" + IHelp.GetMainRole().GetUserId() + "&environment=" + serverEnv;
                priroNorPlugin.ShowChargeWithPrice(moneyCount, title, extraInfoStr, productIndex.ToString());
                IHelp.GetLogManager().LogFile("extraInfo=" + extraInfoStr);
            }
        }

        private void OnPropertyChanged(string name) {
            // Only the GrowValue key raises the flag, and nothing in this class lowers it.
            if(name.CompareTo("GrowValue") == 0) {
			    IsNeedRefreshProgressbar = true;
		    }
	    }

    }        
}
