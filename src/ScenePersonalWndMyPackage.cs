/*
 * Controls the personal package page. It wires the page tabs and the button list to the package
 * list, shows item details and an icon preview, and opens the amount and recycle boxes through
 * ChooseBuyUseNumBoxController. The open methods store the item's sub type and index in fields,
 * and the confirm callbacks use those fields to look the item up again. Update polls shared state
 * each frame for the fashion stars, the renew prompt, the share label, avatar visibility and a
 * countdown whose start value comes from CMyPackageManager.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using System;
using System.Collections.Generic;
using System.Web;
using UnityEngine;

public class ScenePersonalWndMyPackage : MonoBehaviour
{
	/// <summary>
	/// Callback type handed to the balance window; it receives whether the user confirmed, together
	/// with the packed user data.
	/// </summary>
	public delegate void OnClickMsgCallBack(bool bConfirmed, CDataArray userData);

	/// <summary>
	/// Set in Awake and cleared in Destroy; GetInstance returns null outside that span.
	/// </summary>
	private static ScenePersonalWndMyPackage s_instance;

	private uiBtnList m_btnList;

	private ItemPageGroup m_pageArea;

	private DetailWnd m_WndDetail;

	private ScenePersonalPkgList m_PkgList;

	private UILabel m_starNumber;

	private GameObject m_arrowTop;

	private GameObject m_arrowBottom;

	private AmountWnd m_WndAmount;

	private UILabel m_shareLabel;

	/// <summary>
	/// Sub type of the item last passed to OpenAmountWnd or OpenRecycleWnd; the confirm callbacks
	/// use it, not their own arguments, to fetch the item.
	/// </summary>
	private int m_subType;

	/// <summary>
	/// Index paired with m_subType for that lookup.
	/// </summary>
	private int m_index;

	private bool isPageInit;

	private UITexture m_Yulanbg;

	private UITexture m_Head;

	/// <summary>
	/// Becomes true once the custom head photo has loaded, so ShowYulan stops requesting it.
	/// </summary>
	private bool isPhotoReady;

	private GameObject m_Daojishi;

	private UILabel m_time;

	/// <summary>
	/// Countdown in seconds. It is copied from CMyPackageManager.LeftTime when bNeedFreshUI is set
	/// and reduced by frame time; once it is negative, the label is cleared.
	/// </summary>
	private float lefttime;

	private bool m_bFirstOpen;

	/// <summary>
	/// Last fashion value displayed, so the stars are redrawn only when the value changes.
	/// </summary>
	private int m_nMyFashionOld;

	public static ScenePersonalWndMyPackage GetInstance()
	{
		return ScenePersonalWndMyPackage.s_instance;
	}

	private void Awake()
	{
		// Cleared so the countdown waits until the manager flags fresh data.
		CMyPackageManager.GetInstance().bNeedFreshUI = false;
		ScenePersonalWndMyPackage.s_instance = this;
		this.m_bFirstOpen = true;
		this.m_nMyFashionOld = 0;
		// Tab changes in the button list go straight to ScenePersonalPkgList.ChangeListType. Both
		// handlers need m_btnList, m_pageArea and m_PkgList, which OnPageInit assigns.
		this.m_btnList.SetChangedHandle(new uiBtnList.ChangeHandler(this.m_PkgList.ChangeListType));
		this.m_pageArea.SetChangedHandler(new ItemPageGroup.PageChangedHandler(this.OnPageChanged));
	}

	public void OnPageInit()
	{
		// The lookups run only once; later calls return at once.
		if (!this.isPageInit)
		{
			this.isPageInit = true;
			this.m_btnList = base.transform.Find("anchorRight/PanelBtnList").GetComponent<uiBtnList>();
			this.m_pageArea = base.transform.Find("anchorRight/PageGroup").GetComponent<ItemPageGroup>();
			List<string> list = new List<string>();
			list.Add("Shared/label1/activeRoot");
			list.Add("Shared/label1/activeRoot");
			list.Add("Shared/label1/activeRoot");
			list.Add("Shared/label2/activeRoot");
			list.Add("Shared/label3/activeRoot");
			list.Add("Shared/label4/activeRoot");
			list.Add("Shared/label1/disRoot");
			list.Add("Shared/label1/disRoot");
			list.Add("Shared/label1/disRoot");
			list.Add("Shared/label2/disRoot");
			list.Add("Shared/label3/disRoot");
			list.Add("Shared/label4/disRoot");
			list.Add("Head_Mark_Tool");
			list.Add("Head_Mark_Tool");
			list.Add("Head_Mark_Dress");
			list.Add("Head_Mark_Ornament");
			list.Add("Head_Mark_Tool");
			this.m_pageArea.OnPageInit(6, list);
			this.m_WndDetail = base.transform.Find("wnd_Detail").GetComponent<DetailWnd>();
			this.m_PkgList = base.transform.Find("anchorRight/PanelListView").GetComponent<ScenePersonalPkgList>();
			this.m_starNumber = base.transform.Find("Panel/Wnd_PkgRoot/anchorLT/myFashionRoot/fashion_star/number").GetComponent<UILabel>();
			this.m_arrowTop = base.transform.Find("Panel/Wnd_PkgRoot/anchorRight/arrowup/arrowlist").gameObject;
			this.m_arrowBottom = base.transform.Find("Panel/Wnd_PkgRoot/anchorRight/arrowdown/arrowlist").gameObject;
			this.m_shareLabel = base.transform.Find("Panel/Wnd_PkgRoot/anchorLT/shareBtn/root/ShareLabel").GetComponent<UILabel>();
			this.m_Yulanbg = base.transform.Find("Panel/Wnd_PkgRoot/anchorLT/Yulan/Background").GetComponent<UITexture>();
			this.m_Head = base.transform.Find("Panel/Wnd_PkgRoot/anchorLT/Yulan/Head").GetComponent<UITexture>();
			this.m_Daojishi = base.transform.Find("Panel/Wnd_PkgRoot/anchorLT/Daojishi").gameObject;
			this.m_time = base.transform.Find("Panel/Wnd_PkgRoot/anchorLT/Daojishi/day").GetComponent<UILabel>();
			// Starts empty; Update writes to it only while the countdown is running.
			this.m_time.text = "";
			uiMonoMenuArrow menuArrow = base.transform.GetComponent<uiMonoMenuArrow>();
			// The arrow component is optional; without a uiMonoMenuArrow, no arrow paths are
			// registered.
			if (menuArrow != null)
			{
				List<string> arrowPaths = new List<string>();
				arrowPaths.Add("anchorRight/PanelBtnList");
				base.transform.GetComponent<uiMonoMenuArrow>().OnPageInit(arrowPaths);
			}
		}
	}

	private void Destroy()
	{
		ScenePersonalWndMyPackage.s_instance = null;
	}

	private void Start()
	{
		// Only fetches the shop config instance; the result is not used.
		CShopConfig.GetInstance();
		int sex = IHelp.GetMainRole().GetSex();
		// Passes the main role's sex to the button list.
		this.m_btnList.OnUpdataRoleSex(sex);
	}

	private void SetAmount(AmountWnd amountWnd)
	{
		this.m_WndAmount = amountWnd;
	}

	public void OpenAmountWnd(int configId, int subType, int index, int price, int count, string name, string iconPath, bool bDiamond = false, int canUseDiamond = 0)
	{
		// Stored for OnConfirmAmount, which looks the item up by these values.
		this.m_subType = subType;
		this.m_index = index;
		// IsBuyOrUse is false on this path, and IsBangzuan is true only when canUseDiamond is 0.
		ChooseBuyUseBoxInfo openChooseNumBox = new ChooseBuyUseBoxInfo
		{
			Titlename = "selectnum",
			Configid = configId,
			Price = price,
			Count = count,
			Name = name,
			IconPath = iconPath,
			isDiamond = bDiamond,
			IsBuyOrUse = false,
			IsBangzuan = (canUseDiamond == 0)
		};
		ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(openChooseNumBox);
		// Confirming calls OnConfirmAmount and cancelling calls OnCloseAmountWnd; both listeners
		// are set before ShowUI.
		ChooseBuyUseNumBoxController.GetInstance().SetUseListener(new ChooseBuyUseNumBoxController.OnConfirmUseAmount(this.OnConfirmAmount), new ChooseBuyUseNumBoxController.OnCancelAndExit(this.OnCloseAmountWnd));
		ChooseBuyUseNumBoxController.GetInstance().ShowUI();
	}

	public void OpenRecycleWnd(int configId, int subType, int index, int price, int count, string name, string iconPath, bool bDiamond, int canUseDiamond, int severId, bool isRecycle = true)
	{
		this.m_subType = subType;
		this.m_index = index;
		// Unlike OpenAmountWnd, this sets IsBuyOrUse and isRecycle to true and carries the server
		// ID in the box.
		ChooseBuyUseBoxInfo openChooseNumBox = new ChooseBuyUseBoxInfo
		{
			Titlename = "selectnum",
			Configid = configId,
			Price = price,
			Count = count,
			severId = severId,
			Name = name,
			IconPath = iconPath,
			isDiamond = bDiamond,
			IsBuyOrUse = true,
			isRecycle = true,
			IsBangzuan = (canUseDiamond == 0)
		};
		ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(openChooseNumBox);
		// Confirming calls OnConfirmRecycleAmount; cancelling closes the amount page.
		ChooseBuyUseNumBoxController.GetInstance().SetRecycleListener(new ChooseBuyUseNumBoxController.OnconfirmRecycleAmount(this.OnConfirmRecycleAmount), new ChooseBuyUseNumBoxController.OnCancelAndExit(this.OnCloseAmountWnd));
		ChooseBuyUseNumBoxController.GetInstance().ShowUI();
	}

	public void OnConfirmRecycle(int configId, long amount, int index, int subType)
	{
		// Returns early when no item exists at that sub type and index.
		CPropItem item = CPropManager.GetInstance().GetItem(subType, index);
		if (item == null)
		{
			return;
		}
		CDataArray cDataArray = new CDataArray();
		cDataArray.Push(configId);
		cDataArray.Push((int)amount);
		cDataArray.Push(item.validation);
	}

	private void OnConfirmAmount(int configId, long amount, int index)
	{
		// Looks the item up by the stored m_subType and m_index, not by the index argument; if the
		// item is gone, nothing is sent and the amount page stays open.
		CPropItem item = CPropManager.GetInstance().GetItem(this.m_subType, this.m_index);
		if (item == null)
		{
			return;
		}
		// Sends the item's server ID and the chosen amount, narrowed from long to int.
		CPropManager.RequestUseItem(false, item.serverID, (int)amount);
		// Only config ID 10007 plays the button clip.
		if (configId == 10007)
		{
			AudioClip audioClip = IResourceManager.GetInstance().GetAudioClip("midi/belterio-button01");
			CRoot.GetInstance().GetSoundManager().PlayOnce(audioClip);
		}
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
	}

	private void OnConfirmRecycleAmount(int configId, int severId, int amount, bool isRecycle)
	{
		// Uses the same stored lookup as OnConfirmAmount; a missing item leaves the amount page
		// open.
		CPropItem item = CPropManager.GetInstance().GetItem(this.m_subType, this.m_index);
		if (item == null)
		{
			return;
		}
		if (configId == 10007)
		{
			AudioClip audioClip = IResourceManager.GetInstance().GetAudioClip("midi/belterio-button01");
			CRoot.GetInstance().GetSoundManager().PlayOnce(audioClip);
		}
		// Packed in the order config ID, amount, server ID for the balance window.
		CDataArray cDataArray = new CDataArray();
		cDataArray.Push(configId);
		cDataArray.Push(amount);
		cDataArray.Push(severId);
		isRecycle = true;
		ScenePersonalWndMyPackage instance = ScenePersonalWndMyPackage.GetInstance();
		if (null != instance)
		{
			// The balance window reports back to ScenePersonalPkgItem's OnBuyToolResult. Without a
			// live instance the balance window is skipped, but the amount page is still hidden.
			instance.OpenRecycleBalanceWnd(cDataArray, new ScenePersonalWndMyPackage.OnClickMsgCallBack(ScenePersonalPkgItem.getinstance().OnBuyToolResult));
		}
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
	}

	public void OpenRecycleBalanceWnd(CDataArray userData, ScenePersonalWndMyPackage.OnClickMsgCallBack callBack)
	{
		// The page is shown before the delay-bound window is fetched, and the recycle view opens
		// only if that window carries a BalanceWnd.
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Blance);
		BalanceWnd balanceWnd = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_Blance).GetComponent<BalanceWnd>();
		if (null != balanceWnd)
		{
			balanceWnd.OpenRecycleWnd(userData, callBack);
		}
	}

	private void OnCloseAmountWnd()
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
	}

	/// <summary>
	/// Its signature matches OnEventCall so OnPageShow can queue it. It restores the page group to
	/// the stored MainType and applies that page as if it had just been chosen.
	/// </summary>
	private void OnInitPageMyPackage(bool firstCall, float fTimeDelta, int userData)
	{
		int mainType = CMyPackageManager.GetInstance().MainType;
		this.m_pageArea.InitPageIndex(mainType);
		this.OnPageChanged(mainType);
	}

	public void ShowItemDetailWnd(int configId)
	{
		if (null != this.m_WndDetail)
		{
			this.m_WndDetail.SetDetail(configId);
		}
	}

	public void OnPageShow()
	{
		// Fresh package items are requested every time the page is shown.
		cbPackage.RequestPackageItems();
		// On the first show, init is queued for one frame's time plus 0.01 seconds; later shows
		// run it at once.
		if (this.m_bFirstOpen)
		{
			this.m_bFirstOpen = false;
			IHelp.GetEventManager().PushOnce(Time.deltaTime + 0.01f, new OnEventCall(this.OnInitPageMyPackage));
		}
		else
		{
			this.OnInitPageMyPackage(true, 0f, 0);
		}
		// Points the shop avatar at the main role and enables it; OnPageHide undoes this with
		// ResumeMainRole.
		shopModel.GetInstance().SetShowAvatarTarget(IHelp.GetMainRole().GetUserId());
		shopModel.GetInstance().SetAvatarEnable(true);
		FashionStarsManager.GetInstance().SetFashionStar(IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0), this.m_starNumber);
		CDataArray cDataArray = new CDataArray();
		cDataArray.Push(998);
		cDataArray.Flush();
	}

	public void OnPageHide()
	{
		shopModel.GetInstance().ResumeMainRole();
	}

	private void OnClkToShop()
	{
		CShopManager.GetInstance().MainType = 2;
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Shop);
		CShopManager shopManager = CShopManager.GetInstance();
		// Sex 0 gives a flag of 1, so the request receives true; any other sex gives false.
		int sexFlag = (IHelp.GetMainRole().GetSex() != 0) ? 0 : 1;
		shopManager.SendRequestActivityStoreItem(sexFlag != 0);
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SmallShop);
	}

	public void ShowYulan(int configID)
	{
		string iconPath = CPropManager.GetIconPath(configID);
		this.m_Yulanbg.mainTexture = IResourceManager.GetInstance().GetTexture(iconPath);
		// The thousands digit of the config ID picks the branch: 12345 gives 2345 / 1000 = 2, so
		// the head-box preview with photo and effect is shown.
		if (configID % 10000 / 1000 == 2)
		{
			// The photo is requested again on each call until one call reports success.
			if (!this.isPhotoReady)
			{
				this.isPhotoReady = CMiscHelp.GetCustomUserPhoto(this.m_Head, IHelp.GetMainRole().GetUserId(), IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0L), IHelp.GetMainRole().GetSex(), this.m_Head.transform.localScale);
			}
			string headBoxEffect = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(configID).headBoxEffect;
			PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(this.m_Yulanbg.transform, headBoxEffect, new Vector3(4.76f, -2.56f, -1f), new Vector3(3.3f, 3f, 1f));
			CMiscHelp.SetActive(this.m_Head.gameObject, true);
		}
		else
		{
			// The other branch destroys every child of the preview background and hides the head.
			foreach (Transform child in this.m_Yulanbg.transform)
			{
				if (null != child)
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
			CMiscHelp.SetActive(this.m_Head.gameObject, false);
		}
	}

	public void SetYulanActive(bool isActive)
	{
		CMiscHelp.SetActive(this.m_Yulanbg.gameObject, isActive);
		CMiscHelp.SetActive(this.m_Head.gameObject, isActive);
	}

	private void Update()
	{
		this.UpdateMyFashion();
		if (CMyPackageManager.GetInstance().IsRenewDataChanged)
		{
			CMyPackageManager.GetInstance().IsRenewDataChanged = false;
			CRenewMsgBoxControl.GetIntance().OpenRenewBox();
		}
		// The share label shows the ShareCharm text only while ShareForPaid is above 0.
		int shareForPaid = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
		if (shareForPaid > 0)
		{
			if (this.m_shareLabel != null)
			{
				this.m_shareLabel.text = CTextHelp.GetInstance().GetText("ShareCharm");
			}
		}
		else if (this.m_shareLabel != null)
		{
			this.m_shareLabel.text = "";
		}
		// The avatar stays hidden while the preview background is active.
		CMiscHelp.SetAvatarVisible(!this.m_Yulanbg.gameObject.activeSelf);
		// New countdown data is consumed once: the flag is cleared after LeftTime is copied.
		if (CMyPackageManager.GetInstance().bNeedFreshUI)
		{
			this.lefttime = CMyPackageManager.GetInstance().LeftTime;
			CMyPackageManager.GetInstance().bNeedFreshUI = false;
		}
		// A countdown at 0 or above keeps running; once it is negative, the label is cleared every
		// frame.
		if (this.lefttime >= 0f)
		{
			this.SetTimeRun();
			return;
		}
		this.m_time.text = "";
	}

	public void SetTimeRun()
	{
		// Frame time is subtracted first, so on the frame the time runs out the label keeps its
		// last text, and it is cleared on the next frame.
		this.lefttime -= Time.deltaTime;
		if (this.lefttime > 0f)
		{
			// For 90061 seconds this gives 1 day, 1 hour, 1 minute and 1 second.
			int days = (int)(this.lefttime / 86400f);
			int hours = (int)(this.lefttime % 86400f / 3600f);
			int minutes = (int)(this.lefttime / 60f) % 60;
			int seconds = (int)this.lefttime % 60;
			// The localized LeftTime text is formatted with days, hours, minutes and seconds, in
			// that order.
			string text = CTextHelp.GetInstance().GetText("LeftTime");
			text = string.Format(text, new object[]
			{
				days,
				hours,
				minutes,
				seconds
			});
			this.m_time.text = text;
		}
	}

	private void OnPageChanged(int pageIndex)
	{
		// Stores the page as the package main type, then passes it to the button list and
		// refreshes that list.
		this.m_PkgList.SetMainType(pageIndex);
		this.m_btnList.OnSetMainType(pageIndex);
		this.m_btnList.OnPageShow();
	}

	private void OnStepUpdata(float step)
	{
		// Step 0 shows only the lower arrow, 1 only the upper arrow, and any other value shows
		// both.
		if (step == 0f)
		{
			this.m_arrowTop.SetActive(false);
			this.m_arrowBottom.SetActive(true);
			return;
		}
		if (step == 1f)
		{
			this.m_arrowTop.SetActive(true);
			this.m_arrowBottom.SetActive(false);
			return;
		}
		this.m_arrowTop.SetActive(true);
		this.m_arrowBottom.SetActive(true);
	}

	private void UpdateMyFashion()
	{
		// Because the stored value starts at 0, a fashion value of 0 never triggers a redraw here;
		// OnPageShow sets the stars directly.
		int fashion = IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0);
		if (fashion != this.m_nMyFashionOld)
		{
			this.m_nMyFashionOld = fashion;
			FashionStarsManager.GetInstance().SetFashionStar(fashion, this.m_starNumber);
		}
	}

	private void OnShareClick(GameObject obj)
	{
		ShareManager.GetInstance().Share(obj, "");
	}
}
