/*
 * Shows the gift catalogue eight gifts per page, using two page containers that take turns: the
 * one flagged by m_active0 holds the current page, and the other is hidden. Each frame, Update
 * first checks the pointer for a horizontal swipe inside the gift area. A swipe makes MoveOneTick
 * change the page index, refresh the page dots, swap and refill the containers and start the 0.3
 * second slide that OnUIMoving plays. m_totalPage stays 0 until OnPageInit sets it, so swipes are
 * ignored before then. Picking a quantity opens a shared number box whose confirm callback calls
 * UseIdolGift, and the manager's refreshGiftPanel event, subscribed only while enabled, refills
 * the visible page.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiIdolShowGift : MonoBehaviour
{
	public Transform pointIndex0;
	public Transform pointIndex1;
	public Transform pointIndex2;
	public Transform m_GiftList0;
	public Transform m_GiftList1;
	/// <summary>
	/// Guards OnPageInit so the page count and page dots are set up only once.
	/// </summary>
	private bool isPageInit = false;

	public DMPanelCliper m_PanelCliper;
	//amountwindow
	public AmountWnd m_WndAmount = null;

	/// <summary>
	/// Zero-based index of the page being shown; SetPageIndex receives it plus one.
	/// </summary>
	private int m_curPicIndex;
	private int m_totalPage;
	/// <summary>
	/// True when m_GiftList0 holds the current page, false when m_GiftList1 does.
	/// </summary>
	private bool m_active0;
	/// <summary>
	/// Set while a press that began inside the swipe area is held; m_ClkPos is where that press
	/// began and m_MaxOffset the signed displacement of largest size seen on each axis since then.
	/// </summary>
	private bool m_bClkingInside;
	private Vector2 m_MaxOffset;
	private Vector2 m_ClkPos;
	/// <summary>
	/// Seconds into the current slide, or -1 when no slide is running.
	/// </summary>
	private float m_fTime;
	/// <summary>
	/// Slide direction chosen by the last swipe; true after a rightward drag.
	/// </summary>
	private bool m_bToLower;

	void Awake()
	{
		//动画相关
		m_curPicIndex = 0;
		m_active0 = true;
		m_bClkingInside = false;
		m_MaxOffset = Vector2.zero;
		m_ClkPos = Vector2.zero;
		m_fTime = -1f;
	}

	public void OnPageInit()
	{
		if (isPageInit == false)
		{
			isPageInit = true;
			// Integer division plus one: 10 gifts give 10 / 8 + 1 = 2 pages, and 7 gifts give 1.
			m_totalPage = CIdolConfig.GetInstance().GetGiftDictionary().Count / 8 + 1;
			InitPagePoint(m_totalPage);
			m_PanelCliper.SetAllignType(DMPanelCliper.Allign.Min);
		}
	}

	void OnEnable()
	{
		// OnDisable removes this same handler, so a disabled page is not refilled.
		CIdolShowManager.GetInstance().refreshGiftPanel += RefreshCurPageGift;
	}
	
	void OnDisable()
	{
		CIdolShowManager.GetInstance().refreshGiftPanel -= RefreshCurPageGift;
	}

	void Start()
	{
		// The first page goes into m_GiftList0, which matches m_active0 being true after Awake.
		m_GiftList0.gameObject.SetActive(true);
		SetCurPageGift(m_GiftList0);
		m_GiftList1.gameObject.SetActive(false);
	}
		
	void Update()
	{
		// The swipe check runs before the animation step, so a swipe released mid-slide resets
		// m_fTime and starts the next slide in the same frame.
		DoCheckUIMove();
		OnUIMoving();
	}

	/// <summary>
	/// Count 1 hides all three dots, 2 shows pointIndex0 and pointIndex2, and 3 shows all of them;
	/// any other count hides them all.
	/// </summary>
	private void InitPagePoint(int pageNum)
	{
		switch (pageNum)
		{
		case 1:
			CMiscHelp.SetActive(pointIndex0, false);
			CMiscHelp.SetActive(pointIndex1, false);
			CMiscHelp.SetActive(pointIndex2, false);
			break;
		case 2:
			CMiscHelp.SetActive(pointIndex0, true);
			CMiscHelp.SetActive(pointIndex1, false);

			CMiscHelp.SetActive(pointIndex2, true);
			break;
		case 3:
			CMiscHelp.SetActive(pointIndex0, true);
			CMiscHelp.SetActive(pointIndex1, true);

			CMiscHelp.SetActive(pointIndex2, true);
			break;
		default:
			CMiscHelp.SetActive(pointIndex0, false);
			CMiscHelp.SetActive(pointIndex1, false);
			CMiscHelp.SetActive(pointIndex2, false);
			break;
		}
	}

	public void OpenAmountWnd(int configId, int index, int price, int count, string name, string iconPath, bool bDiamond, bool bBuy)
	{
		// The title key and the IsBangzuan flag are fixed here; every other field comes from the
		// caller.
		ChooseBuyUseBoxInfo dataInfo = new ChooseBuyUseBoxInfo();
		dataInfo.Titlename = "selectnum";
		dataInfo.Configid = configId;
		dataInfo.Price = price;
		dataInfo.Count = count;
		dataInfo.Name = name;
		dataInfo.IconPath = iconPath;
		dataInfo.isDiamond = bDiamond;
		dataInfo.IsBuyOrUse = bBuy;
		dataInfo.IsBangzuan = true;

		ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(dataInfo);
		// Both callbacks are registered before ShowUI, so they are in place when the box appears.
		ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
		ChooseBuyUseNumBoxController.GetInstance().ShowUI();
	}

	private void OnConfirmAmount(int configId, long amount, int index)
	{
		// A config id of 0 returns without using a gift and without closing the window.
		if (configId == 0)
		{
			return;
		}
		// The target is lastGiveGiftId, which CloseSendGiftPanel resets to 0; the long amount is
		// narrowed to int.
		CIdolShowManager.GetInstance().UseIdolGift(CIdolShowManager.GetInstance().lastGiveGiftId, configId, (int)amount);
		OnCloseAmountWnd();
	}
	
	private void OnCloseAmountWnd()
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
	}

	/// <summary>
	/// Takes a one-based page number from 1 to 3 and marks that dot by showing its pointActive
	/// child and hiding its point child, doing the reverse on the other two dots; other values
	/// change nothing.
	/// </summary>
	private void SetPageIndex(int curIndex)
	{
		if (curIndex == 1)
		{
			CMiscHelp.SetActive(pointIndex0.Find("point"), false);
			CMiscHelp.SetActive(pointIndex0.Find("pointActive"), true);

			CMiscHelp.SetActive(pointIndex1.Find("point"), true);
			CMiscHelp.SetActive(pointIndex1.Find("pointActive"), false);

			CMiscHelp.SetActive(pointIndex2.Find("point"), true);
			CMiscHelp.SetActive(pointIndex2.Find("pointActive"), false);
		}
		else if (curIndex == 2)
		{
			CMiscHelp.SetActive(pointIndex0.Find("point"), true);
			CMiscHelp.SetActive(pointIndex0.Find("pointActive"), false);
			
			CMiscHelp.SetActive(pointIndex1.Find("point"), false);
			CMiscHelp.SetActive(pointIndex1.Find("pointActive"), true);
			
			CMiscHelp.SetActive(pointIndex2.Find("point"), true);
			CMiscHelp.SetActive(pointIndex2.Find("pointActive"), false);
		}
		else if (curIndex == 3)
		{
			CMiscHelp.SetActive(pointIndex0.Find("point"), true);
			CMiscHelp.SetActive(pointIndex0.Find("pointActive"), false);
			
			CMiscHelp.SetActive(pointIndex1.Find("point"), true);
			CMiscHelp.SetActive(pointIndex1.Find("pointActive"), false);
			
			CMiscHelp.SetActive(pointIndex2.Find("point"), false);
			CMiscHelp.SetActive(pointIndex2.Find("pointActive"), true);
		}
	}

	/// <summary>
	/// Refills whichever container is active with the current page.
	/// </summary>
	private void RefreshCurPageGift(CDataArray cd)
	{
		if (m_GiftList0.gameObject.activeSelf)
			SetCurPageGift(m_GiftList0);
		if (m_GiftList1.gameObject.activeSelf)
			SetCurPageGift(m_GiftList1);
	}
	
	private void SetCurPageGift(Transform activePage)
	{
		// Every cell is hidden first, so cells past the end of the gift list stay hidden on a
		// partial page.
		foreach (Transform buyitem in activePage)
		{
			CMiscHelp.SetActive(buyitem, false);
		}
		
		int current = m_curPicIndex;
		List<int> giftConfigId = CIdolConfig.GetInstance().GetGiftIdList();
		Dictionary<int, int> giftInfo = CIdolConfig.GetInstance().GetGiftDictionary();
		// On a partial last page only the remaining gifts are filled: with 10 gifts on page index
		// 1, 10 - 8 = 2 cells, gift0 and gift1, are filled; a page past the end gives a negative
		// count and fills none.
		if (current * 8 + 8 > giftConfigId.Count)
		{
			for (int i = 0; i < giftConfigId.Count - current * 8; i++)
			{
				Transform cell = activePage.FindChild("gift" + i);
				uiIdolGiftCell giftCell = cell.GetComponent<uiIdolGiftCell>();
				if (giftCell != null)
				{
					// Each cell gets the gift id at current * 8 + i and, as a string, that id's
					// value from the gift dictionary.
					giftCell.SetInfo(giftConfigId[current * 8 + i], giftInfo[giftConfigId[current * 8 + i]].ToString());
				}
				CMiscHelp.SetActive(cell, true);
			}
		}
		else if (current * 8 + 8 <= giftConfigId.Count)
		{
			// Expects the container's children to be named gift0 upward, with no more children
			// than gifts left from this page on.
			for (int i = 0; i < activePage.childCount; i++)
			{
				Transform cell = activePage.FindChild("gift" + i);
				uiIdolGiftCell giftCell = cell.GetComponent<uiIdolGiftCell>();
				if (giftCell != null)
				{
					giftCell.SetInfo(giftConfigId[current * 8 + i], giftInfo[giftConfigId[current * 8 + i]].ToString());
				}
				CMiscHelp.SetActive(cell, true);
			}
		}

	}

	private void OnUIMoving()
	{
		// The -1 sentinel from Awake or the end of a slide means idle.
		if (m_fTime < -0.5f)
		{
			return;
		}

		m_fTime += Time.deltaTime;
		// After 0.3 seconds the active container snaps to the origin, the other is hidden, and the
		// timer goes back to idle.
		if (m_fTime >= 0.3f)
		{
			if (m_active0)
			{
				m_GiftList0.transform.localPosition = Vector3.zero;
				m_GiftList1.gameObject.SetActive(false);
			}
			else
			{
				m_GiftList1.transform.localPosition = Vector3.zero;
				m_GiftList0.gameObject.SetActive(false);
			}
			m_fTime = -1f;
		}
		else
		{
			// Scaling by 3.3 maps 0 to 0.3 seconds onto about 0 to 0.99, and Lerp clamps t at 1.
			// At m_fTime 0.15, t = 0.495, so para0 = -640 + 0.495 * 640 = -323.2 and para1 =
			// 316.8.
			float t = 3.3f * m_fTime;
			if (m_bToLower)
			{
				// The active container comes in from -640 to 0 while the other moves from 0 to
				// 640.
				float para0 = Mathf.Lerp(-640f, 0f, t);
				float para1 = Mathf.Lerp(0f, 640f, t);
				if (m_active0)
				{
					m_GiftList0.transform.localPosition = new Vector3(para0, 0f, 0f);
					m_GiftList1.transform.localPosition = new Vector3(para1, 0f, 0f);
				}
				else
				{
					m_GiftList1.transform.localPosition = new Vector3(para0, 0f, 0f);
					m_GiftList0.transform.localPosition = new Vector3(para1, 0f, 0f);
				}
			}
			else
			{
				// The active container comes in from 640 to 0 while the other moves toward -640.
				float para0 = Mathf.Lerp(640f, 0f, t);
				float para1 = Mathf.Lerp(0f, -640f, t);
				if (m_active0)
				{
					m_GiftList0.transform.localPosition = new Vector3(para0, 0f, 0f);
					m_GiftList1.transform.localPosition = new Vector3(para1, 0f, 0f);
				}
				else
				{
					m_GiftList1.transform.localPosition = new Vector3(para0, 0f, 0f);
					m_GiftList0.transform.localPosition = new Vector3(para1, 0f, 0f);
				}
			}
		}
	}

	//检查是否触发列表跳翻动作
	private void DoCheckUIMove()
	{
		if (1 >= m_totalPage)
		{
			return;
		}
		
		// Scales a 640 by 640 area at the origin from a 960 by 640 reference to the screen: on a
		// 1920 by 1080 screen, x = 2 and y = 1.6875, which gives a 1280 by 1080 rect.
		float x = Screen.width / 960f;
		float y = Screen.height / 640f;
		Rect rect = new Rect(0, 0, 640f, 640f);
		rect.x *= x;
		rect.width *= x;
		rect.y *= y;
		rect.height *= y;
		
		Vector2 touchPos = Vector2.zero;
		int bMouseOn = CInputHelp.GetMousePosition(false, ref touchPos);
		// A negative result from GetMousePosition means no press.
		bool bPressing = bMouseOn < 0 ? false : true;
		bool clkInside = bPressing && rect.Contains(touchPos);
		
		if (m_bClkingInside)
		{
			if (!bPressing)
			{	
				m_bClkingInside = bPressing;
				
				float offsetx = m_MaxOffset.x;
				// The threshold is 20 reference units scaled by width, which is 40 pixels at a
				// width of 1920; a positive largest x offset turns toward the lower page and a
				// negative one toward the higher page.
				float minSpeed = 20f * x;
				if (minSpeed <= Mathf.Abs(offsetx))
				{
					MoveOneTick(offsetx > 0f ? true : false);
				}
				
				// Offsets are cleared on every release, whether or not the page turned.
				m_MaxOffset.x = 0f;
				m_MaxOffset.y = 0f;
			}
			else
			{
				float disx = touchPos.x - m_ClkPos.x;
				float disy = touchPos.y - m_ClkPos.y;
				// Keeps the farthest signed displacement rather than the latest, so dragging back
				// toward the start still counts the farthest point reached.
				m_MaxOffset.x = Mathf.Abs(m_MaxOffset.x) < Mathf.Abs(disx) ? disx : m_MaxOffset.x;
				m_MaxOffset.y = Mathf.Abs(m_MaxOffset.y) < Mathf.Abs(disy) ? disy : m_MaxOffset.y;
			}
		}
		else
		{
			// A press is tracked only if it starts inside the area.
			if (bPressing && clkInside && !m_bClkingInside)
			{
				m_bClkingInside = true;
				m_ClkPos = touchPos;
				m_MaxOffset = Vector2.zero;
			}
		}
	}
	
	private void MoveOneTick(bool bToLower)
	{
		if (1 >= m_totalPage)
		{
			return;
		}
		
		m_bToLower = bToLower;
		// Adding m_totalPage - 1 modulo m_totalPage steps back one page with wrap-around: with 3
		// pages, index 0 goes to 2, and stepping forward from 2 wraps to 0.
		m_curPicIndex = (m_curPicIndex + (bToLower ? m_totalPage - 1 : 1)) % m_totalPage;
		SetPageIndex(m_curPicIndex + 1);
		m_fTime = 0f;

		// After the flip, the hidden container receives the new page, and the one holding the old
		// page is deactivated at once.
		m_active0 = !m_active0;
		if (m_active0)
		{
			m_GiftList1.gameObject.SetActive(false);
			m_GiftList0.gameObject.SetActive(true);
			SetCurPageGift(m_GiftList0);
		}
		else
		{
			m_GiftList0.gameObject.SetActive(false);
			m_GiftList1.gameObject.SetActive(true);
			SetCurPageGift(m_GiftList1);
		}
	}

	void SetAmount(AmountWnd amountWnd)
	{
		m_WndAmount = amountWnd;
	}

	void CloseSendGiftPanel()
	{
		// If the idol show window is returned, its send-gift panel is closed as well.
		GameObject panel = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_IdolShow);
		if (panel != null)
		{
			panel.GetComponent<ScenePersonalWndIdols>().CloseSendGiftPanel();
		}
		// A later OnConfirmAmount passes this 0 as the target until lastGiveGiftId is set again.
		CIdolShowManager.GetInstance().lastGiveGiftId = 0;
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_IdolShowGift);
	}
	
	public void OnPageShow()
	{
		CMiscHelp.SetAvatarVisible(false);
	}
	
	public void OnPageHide()
	{
		CActivityManager.HasActivityBillShowOver = true;
	}
}
