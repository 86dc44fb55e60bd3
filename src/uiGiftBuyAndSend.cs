/*
 * Fills the labels of the page for buying and sending a gift. OnPageInit caches five labels from
 * fixed child paths, and OnInit, which writes to them, must run after it. OnInit reads the active
 * gift and its target from CGiftManager to build the send text, then shows the player's balance
 * and the gift price in one currency.
 */
using ZaldaDor.Framework.Misc;
using UnityEngine;

using ZaldaDor.Logic;
using ZaldaDor;

//购买并赠送页面

public class uiGiftBuyAndSend : MonoBehaviour {

	UILabel m_MyGold;       //我的虚拟币
	UILabel m_GiftPrice;    //礼物价格
	UILabel m_MyGoldName;   //我的天堂币／钻石
	UILabel m_GiftPriceName;//礼物价格／钻石
	UILabel m_SendLabel;    // 赠送文字标签
	
	public void OnPageInit()
	{
		// Each path must exist under this object: Find returns null for a missing child, and the
		// GetComponent call then throws.
		m_MyGold = transform.Find("price/Label_Mine").GetComponent<UILabel>();
		m_GiftPrice = transform.Find("price/Label_Price").GetComponent<UILabel>();
		m_MyGoldName = transform.Find("price/Label").GetComponent<UILabel>();
		m_GiftPriceName = transform.Find("price/Label_").GetComponent<UILabel>();
		m_SendLabel = transform.Find("text/Label_SendTarget").GetComponent<UILabel>();
	}
	
	private void OnInit()
	{
		enumGift curGift = CGiftManager.GetInstance().GetActiveGift();
		
		//得知礼物类型
		m_MyGoldName.text = CTextHelp.GetInstance().GetText("Wnd_Gift_price");
		m_GiftPriceName.text = CTextHelp.GetInstance().GetText("Wnd_Gift_price_");
		// The first format argument is the gift's display name and the second is the target
		// player's name.
		m_SendLabel.text = string.Format(CTextHelp.GetInstance().GetText("Wnd_Gift_Label_SendTarget"),CGiftManager.GetGiftTextName(curGift), CGiftManager.GetInstance().GetTargetName());
		
		{
			// The rose is priced in the long "GCash" property with the "LoveGoldDesc" suffix;
			// every other gift uses the int "DCash" property with "DiamondDesc".
			if (curGift == enumGift.GIFT_ROSE)
			{
				long iHas = IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0L);
				
				m_MyGold.text = CMiscHelp.ToCacheFormatFull(iHas) + CTextHelp.GetInstance().GetText("LoveGoldDesc");
				
				m_GiftPrice.text = CGiftManager.GetGiftPrice(curGift).ToString() + CTextHelp.GetInstance().GetText("LoveGoldDesc");
			}
			else
			{
				int iHas = IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0);
				
				m_MyGold.text = CMiscHelp.ToCacheFormatFull(iHas) + CTextHelp.GetInstance().GetText("DiamondDesc");
				
				m_GiftPrice.text = CGiftManager.GetGiftPrice(curGift).ToString() + CTextHelp.GetInstance().GetText("DiamondDesc");
			}
		}
	}
}
