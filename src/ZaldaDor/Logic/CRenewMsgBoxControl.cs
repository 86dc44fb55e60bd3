/*
 * Shows the renew box for one item in two steps. OpenRenewBox stores the item's config and server
 * IDs as a pending array, and OnTryExecuteRenewBox later opens the window and passes those IDs to
 * uiRenewBox.Init. The pending array stays until CloseRenewBox clears it.
 */
using ZaldaDor.Framework.Resource;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
	//renew box, din jin, renew may cost different currency
	public class CRenewMsgBoxControl 
	{	
		private const string RENEW_BOX_OBJ_NAME = "Wnd_RenewBox";
		private const string PREFAB_RENEW_BOX_PATH = "Prefab/Wnd_RenewBox";

		private static CRenewMsgBoxControl s_intance = null;
		private GameObject m_renewBoxObj = null;
		private CDataArray m_renewItems;

        
		public static CRenewMsgBoxControl GetIntance()
		{
			if(null == s_intance)
			{
				s_intance = new CRenewMsgBoxControl();	
			}
			return s_intance;
		} 
		
		private CRenewMsgBoxControl()
		{
			m_renewBoxObj = null;
			m_renewItems = null;
		}
		
		public void OnTryExecuteRenewBox()
		{
			if(m_renewItems == null){
				return;
			}	
			
			Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();	
			if(null == uiCamera){
				return;
			}		
			
			// A child with the box's name already under the UI camera means the box is shown, so
			// no second copy is made.
			Transform renewTrans = uiCamera.transform.Find(RENEW_BOX_OBJ_NAME);		
			if(null != renewTrans){
				return;	
			}		
						
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RenewBox);

			GameObject renewBoxObj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_RenewBox);
			uiRenewBox renewBox = (null != renewBoxObj) ? renewBoxObj.GetComponent<uiRenewBox>() : null;
			if(null != renewBox){
				// Positions 0 and 1 hold the config and server IDs pushed by OpenRenewBox; a
				// missing value reads as -1.
				renewBox.Init(m_renewItems.GetInt(0, -1), m_renewItems.GetInt(1, -1));
			}
		}
		
		public bool OpenRenewBox()
		{
			CRenewItemInfo itemInfo = shopRenewItem.GetRenewItemInfo();
			if(null == itemInfo)
			{
				return false;	
			}
			
			// With neither cash price set, the item cannot be renewed: a notice is shown, and true
			// is returned without storing anything.
			if(itemInfo.m_dCash == 0 && itemInfo.m_gCash == 0)
			{
				CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText("Renew_Goods_Unable_Renew"), null);
				return true;
			}
			
			CDataArray itemArr = new CDataArray();
			itemArr.Push(itemInfo.m_configId);
			itemArr.Push(itemInfo.m_serverId);
			
			return OpenRenewBox(itemArr);
		}

		public bool OpenRenewBox(CDataArray itemArr)
		{
			if(null != m_renewBoxObj)
			{
				return false;
			}
			
			m_renewItems = itemArr;
			return true;
		}
		
		public void CloseRenewBox()
		{
			m_renewItems = null;
			m_renewBoxObj = null;
		}
	}
}
