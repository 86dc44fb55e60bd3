/*
 * Drives the wish-fountain page, which holds a gold draw panel, a diamond draw panel, a reward
 * window, a display panel and an item-detail window. OnPageInit looks these up once and must run
 * before OnPageShow or Update use those fields. OnPageShow requests draw data, legend item data
 * and the activity list. Update polls CWishFountainMgr and CActivityManager for change flags,
 * refreshes the panels and clears each flag after use. The draw callbacks build a CDataArray of
 * draw type and draw count, then either claim a free draw at once or show a confirmation box that
 * hands the array to OnGetDrawAward.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using System.Collections.Generic;
using UnityEngine;

public class WishFountainWnd : MonoBehaviour
{

	private uiDrawItem m_uiDiamondDraw;
	private uiDrawItem m_uiGoldDraw;
	private RewardWnd m_uiReward;
	private uiItemDisplay m_uiDisplay;
	private Transform m_DetailWnd;

	private GameObject m_DiscountImage;

	private DMPanelCliper m_uiCliperTitle;
	private DMPanelCliper m_uiCliperWndGold;
	private DMPanelCliper m_uiCliperWndDiamond;
	private Transform m_picture;

	/// <summary>
	/// Guards OnPageInit so the lookups and panel setup run only on the first call.
	/// </summary>
	bool isPageInit;
	public void OnPageInit()
	{
		if (!isPageInit)
		{
			isPageInit = true;
			m_uiDiamondDraw = transform.Find("root0/WndDimond").GetComponent<uiDrawItem>(); ;
			List<string> DiamondDrawSetting = new List<string>();
			DiamondDrawSetting.Add("uiRootMin/root");
			DiamondDrawSetting.Add("uiRootMin/root/CDcheck/wish");
			DiamondDrawSetting.Add("uiRootMin/root/CDcheck/one");
			DiamondDrawSetting.Add("uiRootMin/root/CD/time");
			DiamondDrawSetting.Add("uiRootMin/root/CD/one");
			DiamondDrawSetting.Add("uiRootMin/root/CDcheck/fameTimes1");
			DiamondDrawSetting.Add("uiRootMin/root/CDcheck/fameTimes2");
			DiamondDrawSetting.Add("uiRootMin/root/CD/nine");
			DiamondDrawSetting.Add("uiRootMin/root/CD/tenbutton/ten/mark");
			DiamondDrawSetting.Add("uiRootMin/root/CD/tenbutton/ten/label 1");
			m_uiDiamondDraw.OnPageInit(DiamondDrawSetting);

			m_uiGoldDraw = transform.Find("root0/WndGold").GetComponent<uiDrawItem>();
			// Mirrors the diamond list position for position, with empty strings in the two
			// fame-times slots and no ten-button entries.
			List<string> GoldDrawSetting = new List<string>();
			GoldDrawSetting.Add("uiRootMin/root");
			GoldDrawSetting.Add("uiRootMin/root/CDcheck/wish");
			GoldDrawSetting.Add("uiRootMin/root/CDcheck/one");
			GoldDrawSetting.Add("uiRootMin/root/CD/time");
			GoldDrawSetting.Add("uiRootMin/root/CD/one");
			GoldDrawSetting.Add("");
			GoldDrawSetting.Add("");
			GoldDrawSetting.Add("uiRootMin/root/CD/nine");
			m_uiGoldDraw.OnPageInit(GoldDrawSetting);
			m_uiReward = transform.Find("Draw Panel").GetComponent<RewardWnd>();
			m_uiDisplay = transform.Find("Display").GetComponent<uiItemDisplay>();
			m_DetailWnd = transform.Find("ItemDetail");
			m_DiscountImage = transform.Find("root0/Title/bgbottom").gameObject;

			m_uiCliperTitle = transform.Find("root0/Title").GetComponent<DMPanelCliper>();
			m_uiCliperWndGold = transform.Find("root0/WndGold").GetComponent<DMPanelCliper>();
			m_uiCliperWndDiamond = transform.Find("root0/WndDimond").GetComponent<DMPanelCliper>();
			m_uiCliperTitle.SetAllignType(DMPanelCliper.Allign.Min);
			m_uiCliperWndGold.SetAllignType(DMPanelCliper.Allign.Min);
			m_uiCliperWndDiamond.SetAllignType(DMPanelCliper.Allign.Min);
			m_picture = CMiscHelp.GetChildComponent<Transform>(transform, "Panel 1/anchorLT/TITLE");
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Refreshes only when the manager flags new data. The flag is cleared only after a
		// non-null data object was applied, so a null result leaves it set and the check repeats
		// next frame.
		if (CWishFountainMgr.GetInstance().IfChangedData())
		{
			CDrawItemData data = CWishFountainMgr.GetInstance().GetDrawData();
			if (null != data)
			{
				// Gold draws carry no total price or discount, so -1 is passed for both.
				m_uiGoldDraw.OnFreshData(data.goldTotal, data.freeGoldNum,
					data.goldCDTime, -1, -1);
				m_uiDiamondDraw.OnFreshData(data.diamondTotal, data.freeDiamondNum,
					data.diamondCDTime, data.diamondTotalPrice, data.diamondDiscount);
				CWishFountainMgr.GetInstance().SetChanged(false);
			}
		}

		if (CActivityManager.IsActivityListChanged)
		{
			// The static flag is shared, so clearing it here consumes the change. The discount
			// image then shows only while an activity detail is set.
			CActivityManager.IsActivityListChanged = false;
			CMiscHelp.SetActive(m_DiscountImage, (null != CActivityManager.CurrentActivityDetail));
		}
	}

	public void OnPageShow()
	{
		// For English the title picture moves to a fixed local position; other languages keep the
		// position from the prefab.
		if (0 == string.Compare("EN", DMResourceInterface.GetCurrentLanguage()))
		{
			m_picture.localPosition =new Vector3(120, -8, 0); 
		}
		CMiscHelp.SetAvatarVisible(false);
		CWishFountainMgr.GetInstance().OnRequestDrawInitData();
		m_uiDiamondDraw.OnPageShow();
		m_uiGoldDraw.OnPageShow();
		m_uiReward.gameObject.SetActive(false);
		CWishFountainMgr.GetInstance().RequestLegendItemData();

		CSignsManager.GetInstance().SetCurrentPageType( enumPersonPage.PersonPage_Wish );

		// Activity 17 is made current before the list is requested; OnPageHide resets it to -1.
		CActivityManager.CurrentActivityID = 17;
		CActivityManager.GetInstance().RequestActivityList();
	}

	public void OnPageHide()
	{
		CActivityManager.CurrentActivityID = -1;
		gameObject.SetActive(false);
	}

	public void OnFreshRewardData(ZaldaDor.CDataArray msg)
	{
		m_uiReward.OnOpenWnd(msg);
	}

	/// <summary>
	/// A one-time gold draw skips confirmation when the gold panel reports it free, calling
	/// OnGetDrawAward with true directly. Otherwise a confirm/cancel box is shown with
	/// OnGetDrawAward as its handler and param as its data.
	/// </summary>
	void OnGoldDrawOnceCallBack()
	{
		CDataArray param = new CDataArray();
		param.Push((int)enumDrawType.enumDrawType_Gold);
		param.Push((int)enumDrawItemNum.enumDrawItemNum_GoldOne);
		if (m_uiGoldDraw.IsFree())
		{
			CWishFountainMgr.GetInstance().OnGetDrawAward(true, param);
		}
		else
		{
		CMsgBoxControl.GetInstance()
			.Push( enumMsgBoxType.enumMsgBox_ConfirmCancel,
			CTextHelp.GetInstance().GetText("WishFountain_one_gold_buy"),
			CWishFountainMgr.GetInstance().OnGetDrawAward, param);
		}
	}
	/// <summary>
	/// Ten gold draws always go through the confirmation box; there is no free path.
	/// </summary>
	void OnGoldDrawTenCallBack()
	{
		CDataArray param = new CDataArray();
		param.Push((int)enumDrawType.enumDrawType_Gold);
		param.Push((int)enumDrawItemNum.enumDrawItemNum_GoldTen);

		CMsgBoxControl.GetInstance()
			.Push(enumMsgBoxType.enumMsgBox_ConfirmCancel,
			CTextHelp.GetInstance().GetText("WishFountain_ten_gold_buy"),
			CWishFountainMgr.GetInstance().OnGetDrawAward, param);
	}
	void OnDiamondDrawOnceCallBack()
	{
		CDataArray param = new CDataArray();
		param.Push((int)enumDrawType.enumDrawType_Diamond);
		param.Push((int)enumDrawItemNum.enumDrawItemNum_DiamondOne);

		if (m_uiDiamondDraw.IsFree())
		{
			CWishFountainMgr.GetInstance().OnGetDrawAward(true, param);
		}
		else
		{
		CMsgBoxControl.GetInstance()
			.Push(enumMsgBoxType.enumMsgBox_ConfirmCancel,
			CTextHelp.GetInstance().GetText("WishFountain_one_diamond_buy"),
			CWishFountainMgr.GetInstance().OnGetDrawAward, param);
		}
	}

	void OnDiamondDrawTenCallBack()
	{
		string content = "";
		CDrawItemData item = CWishFountainMgr.GetInstance().GetDrawData();
		if (item != null)
		{
			// The displayed price is the total price times the discount divided by 10, so a
			// discount of 8 on a total of 3000 shows 2400. Without draw data the box is shown with
			// empty text.
			content = string.Format(CTextHelp.GetInstance().GetText("WishFountain_ten_diamond_buy"),
				item.diamondTotalPrice * item.diamondDiscount / 10);
		}
		CDataArray param = new CDataArray();
		param.Push((int)enumDrawType.enumDrawType_Diamond);
		param.Push((int)enumDrawItemNum.enumDrawItemNum_DiamondTen);

		CMsgBoxControl.GetInstance()
			.Push(enumMsgBoxType.enumMsgBox_ConfirmCancel,
			content,
			CWishFountainMgr.GetInstance().OnGetDrawAward, param);
	}

	/// <summary>
	/// Shows the detail window and sends OnInit with the config id; nothing fails if no component
	/// receives it.
	/// </summary>
	void OnOpenItemDetailWnd(int config_id)
	{
		m_DetailWnd.gameObject.SetActive(true);
		m_DetailWnd.SendMessage("OnInit", config_id, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Shows the display panel and sends it OnInit without an argument, also tolerating a missing
	/// receiver.
	/// </summary>
	void OpenDisplay()
	{
		m_uiDisplay.gameObject.SetActive(true);
		m_uiDisplay.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
	}

	void OnPageTips()
	{
		PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_Wish);
	}
}
