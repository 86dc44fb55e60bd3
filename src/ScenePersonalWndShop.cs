/*
 * Drives the personal shop page: it finds and caches its UI children once, switches between the
 * shop view, the quick-buy view and the tab categories, and keeps the preview avatar, the
 * fashion-star label and a countdown label current every frame. Purchases start from the active or
 * passed shop item and are routed by item kind and tag to the group, activity, regular, balance or
 * amount-selection windows. The amount box then calls back into this class, which packs a
 * CDataArray and opens the balance window with it. OnPageInit must run before OnPageShow, Update
 * or any window call, because almost every cached reference starts out null. A static instance
 * lets other scripts and callbacks reach the live page.
 */
using System.Collections.Generic;
using ZaldaDor.Logic;

public class ScenePersonalWndShop : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Signature for confirm or cancel callbacks from the buying and balance windows; userData is
	/// the CDataArray that was passed into that window.
	/// </summary>
	public delegate void OnClickMsgCallBack(bool bConfirmed,ZaldaDor.CDataArray userData);
	/// <summary>
	/// Last instance whose Awake ran; cleared in OnDestroy, so GetInstance returns null once the
	/// page is destroyed.
	/// </summary>
	private static ScenePersonalWndShop s_instance = null;

	public static ScenePersonalWndShop GetInstance() { return s_instance; }

	private UnityEngine.Transform m_ShopCartWnd = null;
	private UnityEngine.Transform m_ShopCartCnt = null;
	private UnityEngine.Transform m_Sex = null;

	private uiBtnList m_btnList = null;
	private ItemPageGroup m_PageGroup = null;
	private ScenePersonalShopList m_ShopList = null;
	private DetailWnd m_WndDetail = null;
	private AmountWnd m_WndAmount = null;
	private ScenePersonalShopListViewAnim m_ShopListViewAnim = null;

	/// <summary>
	/// Two roots that make up the shop view: the right-hand shop buttons and the shop list window.
	/// They are toggled together with m_ShopCartOwned.
	/// </summary>
	private UnityEngine.GameObject[] m_ShopOwned = null;
	/// <summary>
	/// Two roots that make up the cart view. OnShowShopWnd hides them, and quick buy hides them
	/// along with the shop roots.
	/// </summary>
	private UnityEngine.GameObject[] m_ShopCartOwned = null;

	private UnityEngine.GameObject m_GroupFashionUp = null;
	private UISprite m_SpriteFashionUp = null;
	private UnityEngine.GameObject m_GroupFashionDown = null;
	private UISprite m_SpriteFashionDown = null;

	private UnityEngine.GameObject m_QuickBuyWnd = null;

	private UnityEngine.GameObject m_IconShop = null;
	private UnityEngine.GameObject m_IconShopCart = null;

	private UILabel m_star_numbers;

	private UnityEngine.GameObject m_arrowTop = null;
	private UnityEngine.GameObject m_arrowBottom = null;

	private ScenePersonalShopGroupbuying m_uiGorupBuying = null;
	private ScenePersonalShopbuying m_uiBuying = null;
	private ScenePersonalShopActivitybuying m_activityBuying = null;
	private UnityEngine.GameObject m_commend = null;
	private UnityEngine.GameObject m_QuickBuy = null;
	private UnityEngine.Transform m_FilterBtn = null;

	private UnityEngine.Transform m_PropTap = null;
	private UnityEngine.Transform m_ActivityTap = null;
	private UnityEngine.Transform m_VipTap = null;
	private UnityEngine.Transform m_DressTap = null;
	private UnityEngine.Transform m_JewelerTap = null;
	private UnityEngine.Transform m_PersonalTag = null;
	private UnityEngine.Transform m_FilteringBg = null;
	private UnityEngine.Transform m_FacebookAds = null;
	private UnityEngine.Transform m_BtnTemai = null;
	private DMListView m_FilterBtList = null;
	private UnityEngine.Transform btn_HideScene01;
	/// <summary>
	/// Set once GetCustomUserPhoto reports success, so later head-box previews do not request the
	/// photo again.
	/// </summary>
	private bool isPhotoReady = false;
	/// <summary>
	/// Guard that makes OnPageInit run its lookups only once per instance.
	/// </summary>
	private bool isPageInit = false;
	/// <summary>
	/// Set when the page was opened from the idol show with a known gift target. UpdateMyFashion
	/// then reads the star value from that target's card instead of the main role.
	/// </summary>
	private bool isComeFromIdosShow = false;

	private ZaldaDor.Framework.Misc.CIconAlign m_IconAlign = null;

	private UILabel m_shareLabel = null;

	private UITexture m_Yulanbg;
	private UITexture m_Head;
	/// <summary>
	/// Countdown seconds for m_time. It is reloaded from CMyPackageManager when that manager flags
	/// bNeedFreshUI, and lowered by frame time in SetTimeRun.
	/// </summary>
	private float lefttime = 0f;
	private UnityEngine.GameObject m_Daojishi;
	private UILabel m_time;
	/// <summary>
	/// True while the preview shows the main role's own sex; OnClkChangeShowModel flips it to
	/// preview the other sex.
	/// </summary>
	private bool		m_bMainRole = true;
	private	int			m_ChangeFlag = 0;
	private float		m_fChangeTime = 0.0f;
	/// <summary>
	/// True while the shop view (not the cart view) is shown; UpdateMyFashion and
	/// UpdateFashionChange only work while it is set.
	/// </summary>
	private bool		m_bInShopWnd = true;
	/// <summary>
	/// True while the quick-buy window is open; UpdateFashionChange hides the fashion arrows while
	/// it is set.
	/// </summary>
	private bool		m_bInQuickBuyWnd = false;
	/// <summary>
	/// Extra digit sprites cloned from m_SpriteFashionUp for offsets with more than one digit. They
	/// are kept and re-used, and hidden rather than destroyed when not needed.
	/// </summary>
	private System.Collections.Generic.List<UISprite> m_ListSpriteUp = null;
	private System.Collections.Generic.List<UISprite> m_ListSpriteDown = null;
	private System.Collections.Generic.List<UISprite> m_ListSpriteMyFashion = null;
	private int m_nMyFashionOld = 0;
	/// <summary>
	/// Last fashion offset drawn by UpdateFashionChange, used to skip redrawing the same number on
	/// later calls.
	/// </summary>
	private int m_nFashionOffsetOld = 0;

	//---------------------------------------------------------------------
	private void Awake()
	{
		s_instance = this;
		m_bInQuickBuyWnd = false;
		m_bInShopWnd = true;
		m_bMainRole = true;
		m_ChangeFlag = 0;
		m_fChangeTime = 0.0f;
		m_nFashionOffsetOld = 0;
		m_ListSpriteUp = new System.Collections.Generic.List<UISprite>();
		m_ListSpriteDown = new System.Collections.Generic.List<UISprite>();
		m_ListSpriteMyFashion = new System.Collections.Generic.List<UISprite>();
		m_nMyFashionOld = 0;
		// Wires the category button list to the shop list, so changing a sub-category reloads the
		// item list, and wires tab changes to ChangeMainType.
		m_btnList.SetChangedHandle(new uiBtnList.ChangeHandler(m_ShopList.ChangeList));
		m_PageGroup.SetChangedHandler(new ItemPageGroup.PageChangedHandler(ChangeMainType));
	}
	//---------------------------------------------------------------------
	private void OnDestroy() {
		s_instance = null;
	}
	//---------------------------------------------------------------------
	void Start()
	{
		// The returned instance is discarded; the call only makes sure the shop config singleton
		// exists before the page is used.
		ZaldaDor.Logic.CShopConfig.GetInstance();
		int iSex = ZaldaDor.IHelp.GetMainRole().GetSex();
		// Sex 0 selects the "icon00" sprite and any other value selects "icon01"; the same mapping
		// is used in OnPageShow and OnClkChangeShowModel.
		m_Sex.GetComponent<UISprite>().spriteName = (iSex==0)? "icon00":"icon01";
		m_btnList.OnUpdataRoleSex(iSex);
	}
	//---------------------------------------------------------------------
	private void SetIdolShowGiveaCloth()
	{
		// Gift mode applies only when the previously active page was the idol show. The buttons
		// below are hidden even when the target's avatar info is missing.
		if (ZaldaDor.Logic.CWndController.GetInstance().LastActivePage == ZaldaDor.Logic.enumPersonPage.PersonPage_IdolShow)
		{
			m_Sex.parent.gameObject.SetActive(false);
			m_ShopCartWnd.gameObject.SetActive(false);

			m_commend.SetActive(false);
			m_QuickBuy.SetActive(false);
			m_PropTap.gameObject.SetActive(false);

			long targetID = ZaldaDor.Logic.shopSendGiftTarget.GetInstance().TargetUserId;

			ZaldaDor.Logic.CAvatarInfo targetRoleInfo = ZaldaDor.Logic.CAvatarEquipManager.GetInstance().GetAvatarInfo(targetID);
			if (targetRoleInfo != null)
			{
				// Gift mode is entered only when the target's avatar info is known. In that case
				// the preview switches to the target's sex when it differs from the main role's,
				// and is pointed at the target.
				isComeFromIdosShow = true;
				if (targetRoleInfo.GetSex() != ZaldaDor.IHelp.GetMainRole().GetSex())
				{
					OnClkChangeShowModel();
				}
						
				ZaldaDor.Logic.shopModel.GetInstance().SetShowAvatarTarget(targetID);
				// Requests the target's card, which UpdateMyFashion then polls every frame to show
				// the target's fashion star value.
				ZaldaDor.Logic.logicCardManager.GetInstance().RequestCardInfo(targetID, false);
			}
		}
	}
	public void OnPageInit()
	{
		// Repeated calls return here, so the lookups and the one-time hide and show changes below
		// are not redone.
		if (isPageInit)
			return;

		isPageInit = true;

		m_ShopCartWnd = transform.Find("Panel/uiRootMin/anchorRight/Shop/Wnd_ShopCartCnt");
		m_ShopCartCnt = transform.Find("Panel/uiRootMin/anchorRight/Shop/Wnd_ShopCartCnt/Label_Num");
		m_Sex = transform.Find("Panel/uiRootMin/anchorRight/Shop/Btn_Sex/Background");
		m_Yulanbg = transform.Find("Panel/uiRootMin/anchorLT/Yulan/Background").GetComponent<UITexture>();
		m_Head = transform.Find("Panel/uiRootMin/anchorLT/Yulan/Head").GetComponent<UITexture>();
		m_Daojishi = transform.Find("Panel/uiRootMin/anchorLT/Daojishi").gameObject;
		m_time = transform.Find("Panel/uiRootMin/anchorLT/Daojishi/day").GetComponent<UILabel>();
		m_time.text = "";

		m_btnList = transform.Find("anchorRight/WndListShop/PanelBtnList").GetComponent<uiBtnList>();

		m_PageGroup = transform.Find("anchorRight/WndListShop/PageGroup").GetComponent<ItemPageGroup>();

		// The tab group takes its sprite paths in three blocks of six, in tab order: active roots,
		// then disabled roots, then header marks. OnPageInit(6, ...) reads them by that count, so
		// all three blocks must keep the same length and order.
		List<string> lstTabSprite = new List<string>();
		lstTabSprite.Add("Shared/label1/activeRoot");	// 促销
		lstTabSprite.Add("Shared/label2/activeRoot");	// 超值
		lstTabSprite.Add("Shared/label3/activeRoot");	// 服装
		lstTabSprite.Add("Shared/label4/activeRoot");	// 饰品
		lstTabSprite.Add("Shared/label5/activeRoot");	// 道具
		lstTabSprite.Add("Shared/label6/activeRoot");	// 私人

		lstTabSprite.Add("Shared/label1/disRoot");		// 促销
		lstTabSprite.Add("Shared/label2/disRoot");	// 超值
		lstTabSprite.Add("Shared/label3/disRoot");	// 服装
		lstTabSprite.Add("Shared/label4/disRoot");	// 饰品
		lstTabSprite.Add("Shared/label5/disRoot");	// 道具
		lstTabSprite.Add("Shared/label6/disRoot");	// 私人

		lstTabSprite.Add("Head_Mark_activity");
		lstTabSprite.Add("Head_Mark_VIP");
		lstTabSprite.Add("Head_Mark_Dress");
		lstTabSprite.Add("Head_Mark_Ornament");
		lstTabSprite.Add("Head_Mark_Tool");
		lstTabSprite.Add("Head_Mark_Personal");

		m_PageGroup.OnPageInit(6, lstTabSprite);

		// With the setting missing or 0, the tab group with index 3 is hidden.
		if (ZaldaDor.Logic.CMiscConfig.GetInstance().GetInt("ShowBrandMarkInShop",0) == 0)
		{
			List<int> lstHideType = new List<int>();
			lstHideType.Add(3);
			m_PageGroup.OnHideGroup(lstHideType);
		}

		m_ShopList = transform.Find("anchorRight/WndListShop/PanelListView").GetComponent<ScenePersonalShopList>();
		m_WndDetail = transform.Find("wnd_Detail").GetComponent<DetailWnd>();
		m_ShopListViewAnim = transform.Find("anchorRight/WndListShop/PanelListView").GetComponent<ScenePersonalShopListViewAnim>();

		m_ShopOwned = new UnityEngine.GameObject[2];
		m_ShopOwned[0] = transform.Find("Panel/uiRootMin/anchorRight/Shop").gameObject;
		m_ShopOwned[1] = transform.Find("anchorRight/WndListShop").gameObject;

		m_ShopCartOwned = new UnityEngine.GameObject[2];
		m_ShopCartOwned[0] = transform.Find("Panel/uiRootMin/anchorRight/ShopCart").gameObject;
		m_ShopCartOwned[1] = transform.Find("anchorRight/WndListShopCart").gameObject;

		m_GroupFashionUp = transform.Find("Panel/uiRootMin/anchorLT/fashion/arrowUP/up").gameObject;
		m_SpriteFashionUp = transform.Find("Panel/uiRootMin/anchorLT/fashion/arrowUP/up/arrowUP").GetComponent<UISprite>();
		m_GroupFashionDown = transform.Find("Panel/uiRootMin/anchorLT/fashion/arrowUP/down").gameObject;
		m_SpriteFashionDown = transform.Find("Panel/uiRootMin/anchorLT/fashion/arrowUP/down/arrowDown").GetComponent<UISprite>();

		m_QuickBuyWnd = transform.Find("subWndQuickBuy").gameObject;

		m_IconShop = transform.Find("Panel/uiRootMin/anchorLT/static_Shop").gameObject;
		m_IconShopCart = transform.Find("Panel/uiRootMin/anchorLT/static_ShopCart").gameObject;

		m_star_numbers = transform.Find("Panel/uiRootMin/anchorLT/myFashionRoot/fashion_star/number").GetComponent<UILabel>();

		m_arrowTop = transform.Find("Panel/uiRootMin/anchorRight/arrowup/arrowlist").gameObject;
		m_arrowBottom = transform.Find("Panel/uiRootMin/anchorRight/arrowdown/arrowlist").gameObject;

		m_uiGorupBuying = transform.Find("Group-buying").GetComponent<ScenePersonalShopGroupbuying>();
		m_activityBuying = transform.Find("acitivtyBuying").GetComponent<ScenePersonalShopActivitybuying>();
		m_commend = transform.Find("Panel/uiRootMin/anchorRight/Shop/Btn_Commend").gameObject;
		m_QuickBuy = transform.Find("Panel/uiRootMin/anchorRight/Shop/Btn_QuickBuy").gameObject;
		m_FilterBtn = transform.Find("Panel/uiRootMin/anchorRight/Shop/Btn_ Filtering");

		m_ActivityTap = transform.Find("anchorRight/WndListShop/PageGroup/Shared/label1");
		m_VipTap = transform.Find("anchorRight/WndListShop/PageGroup/Shared/label2");
		m_DressTap = transform.Find("anchorRight/WndListShop/PageGroup/Shared/label3");
		m_JewelerTap = transform.Find("anchorRight/WndListShop/PageGroup/Shared/label4");
		m_PropTap = transform.Find("anchorRight/WndListShop/PageGroup/Shared/label5");
		m_PersonalTag = transform.Find("anchorRight/WndListShop/PageGroup/Shared/label6");

		m_shareLabel = transform.Find("Panel/uiRootMin/anchorLT/shareBtn/root/ShareLabel").GetComponent<UILabel>();

		m_FilteringBg = transform.Find("Panel/uiRootMin/anchorRight/Shop/Filtering");
		m_FilterBtList = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<DMListView>(transform, "anchorRight/WndListShop/FilteringBtList");

		// Lays out the six tab transforms left to right. Rearrange is called again after tab
		// visibility changes in ChangeMainType and OnPageShow, so hidden tabs leave no gap.
		m_IconAlign = new ZaldaDor.Framework.Misc.CIconAlign(ZaldaDor.Framework.Misc.enumAlignType.L2R);
		m_IconAlign.AddObject(new UnityEngine.Transform[] { m_ActivityTap, m_VipTap, m_DressTap, m_JewelerTap, m_PropTap, m_PersonalTag });

		m_BtnTemai = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UnityEngine.Transform>(transform, "Panel/uiRootMin/anchorRight/Shop/Btn_Temai");

		uiMonoMenuArrow arrow = transform.GetComponent<uiMonoMenuArrow>();
		if (arrow != null)
		{
			List<string> list = new List<string>();
			list.Add("anchorRight/WndListShop/PanelBtnList");
			transform.GetComponent<uiMonoMenuArrow>().OnPageInit(list);
		}

		//check会员开关
		if (ZaldaDor.Net.CNetServerConfig.GetInstance().IsValidProxy() && ZaldaDor.Framework.Misc.CMiscHelp.ToInt(ZaldaDor.Logic.CChannelManager.GetInstance().GetChannelVal("DisableMember")) != 0)
		{
			UnityEngine.Transform trans_btn = transform.Find("Panel/uiRootMin/anchorRight/Shop/Btn_Huiyuan");
			ZaldaDor.Framework.Misc.CMiscHelp.SetActive(trans_btn, false);
		}

		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_BtnTemai, true);

		m_FacebookAds = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UnityEngine.Transform>(transform, "Panel/uiRootMin/anchorLT/btn_FBAds");
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_FacebookAds,false);

		btn_HideScene01 = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UnityEngine.Transform>(transform, "Panel/uiRootMin/anchorLT/btn_HideScene01");
		// The scene-hide button is hidden for the THAI, EN and EN_CN languages; string.Compare
		// returns 0 on an exact match.
		if(string.Compare("THAI",DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("EN",DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("EN_CN",DMResourceInterface.GetCurrentLanguage()) == 0)
		{
			ZaldaDor.Framework.Misc.CMiscHelp.SetActive(btn_HideScene01, false);
		}

	}

	private void SetAmount(AmountWnd amountWnd)
	{
		m_WndAmount = amountWnd;
	}

	void Update()
	{
		// Once the video watch count reaches 3, the ads button stays hidden. This matches the 3
		// used for the remaining count in OnClkFBAds_Thai.
		if (ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("VideoWatchNum", 0) >= 3)
		{
			ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_FacebookAds, false);
		}

		int iRewardMoney = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);//分享奖励
		if (m_shareLabel != null)
		{
			if (iRewardMoney > 0)
			{
				m_shareLabel.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("ShareCharm");
			}
			else
			{
				m_shareLabel.text = "";
			}
		}
		UpdateMyFashion();

		// Hides the avatar while the preview background is shown, and shows it again when the
		// preview is hidden.
		ZaldaDor.Framework.Misc.CMiscHelp.SetAvatarVisible(!m_Yulanbg.gameObject.activeSelf);

		// Copies a fresh remaining time only when the package manager flags one, then clears the
		// flag so the local countdown is not reset every frame.
		if (ZaldaDor.Logic.CMyPackageManager.GetInstance().bNeedFreshUI)
		{
			lefttime = ZaldaDor.Logic.CMyPackageManager.GetInstance().LeftTime;
			ZaldaDor.Logic.CMyPackageManager.GetInstance().bNeedFreshUI = false;
		}


		// lefttime starts at 0, so the first frame still runs SetTimeRun. That call drives it
		// below 0 without writing text, and from the next frame on the label is cleared until a
		// new time arrives.
		if (lefttime >= 0 )
		{
			SetTimeRun();
		}
		else
		{
			m_time.text = "";
		}
	}

	public void SetTimeRun()
	{
		// Frame time is subtracted before the check, so the label stops updating on the frame the
		// countdown crosses 0.
		lefttime -= UnityEngine.Time.deltaTime;
		if (lefttime > 0)
		{
			// Splits the float seconds into units. Example: 90061 s gives day 1 (90061/86400),
			// hour 1 (3661/3600), minute 1 (1501 % 60) and second 1 (90061 % 60).
			int day = (int)(lefttime / 24 / 60 / 60);
			int hour = (int)(lefttime % (24 * 60 * 60) / (60 * 60));
			int minute = (int)((lefttime / 60) % 60);
			int second = (int)(lefttime % 60);

			// The "LeftTime" text is used as a format with placeholders 0 to 3 for day, hour,
			// minute and second.
			string strTimeFormat = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("LeftTime");
			strTimeFormat = string.Format(strTimeFormat, day, hour, minute, second);

			m_time.text = strTimeFormat;
		}
	}

	private void OnInitPageShop(bool firstCall, float fTimeDelta, int userData)
	{
		// Restores the tab last stored in CShopManager.MainType, both in the tab group's index and
		// through ChangeMainType, then hides the item preview.
		int type = ZaldaDor.Logic.CShopManager.GetInstance().MainType;
		m_PageGroup.InitPageIndex(type);
		ChangeMainType(type);

		SetYulanActive(false);
	}

	public void ShowYulan(int configID)
	{
		string iconPath	=ZaldaDor.Logic.CPropManager.GetIconPath(configID);
		m_Yulanbg.mainTexture = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture(iconPath);


		// Takes the thousands digit of the id. Example: 12345 → 2345 / 1000 = 2, so the head-box
		// branch runs, which loads the user's photo and the box effect. Any other digit takes the
		// else branch, which removes effect children from the preview.
		if(((configID%10000)/1000) == 2)
		{
			if(!isPhotoReady)
			{
				// GetCustomUserPhoto returns whether the photo is ready, so the request is
				// repeated on later previews until it succeeds.
				isPhotoReady = ZaldaDor.Framework.Misc.CMiscHelp.GetCustomUserPhoto(m_Head,ZaldaDor.IHelp.GetMainRole().GetUserId(),ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto",0),ZaldaDor.IHelp.GetMainRole().GetSex(),m_Head.transform.localScale);
			}

			string effectIconPath = ZaldaDor.Logic.PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(configID).headBoxEffect;
			ZaldaDor.Logic.PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_Yulanbg.transform, effectIconPath, new UnityEngine.Vector3(4.76f, -2.56f, -1f), new UnityEngine.Vector3(3.3f, 3f, 1f));
			ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_Head.gameObject,true);
		}
		else
		{
			// Destroys all children of the preview background, such as an effect added by an
			// earlier head-box preview, before showing a non-head-box item.
			foreach(UnityEngine.Transform childtt in m_Yulanbg.transform)
			{
				if(null!=childtt)
				{
					UnityEngine.Object.Destroy(childtt.gameObject);
				}
			}

			ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_Head.gameObject,false);
		}
	}
	public void SetYulanActive(bool isActive)
	{
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_Yulanbg.gameObject, isActive);
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_Head.gameObject, isActive);
	}

	public void ShowItemDetailWnd(int configId)
	{
		if (null != m_WndDetail)
		{
			m_WndDetail.SetDetail(configId);
		}
	}

	public void PlayShopCartAnim(int configId,UnityEngine.Vector2 pos)
	{
		if (null != m_ShopListViewAnim)
		{
			m_ShopListViewAnim.AddAnimObj(configId, pos);
		}
	}

	private void CreateAmount()
	{
		// The amount page is shown first and then its GameObject is fetched from the window
		// controller. m_WndAmount is only set when that GameObject exists.
		ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Amount);


		UnityEngine.GameObject wndAmount = ZaldaDor.Logic.CWndController.GetInstance().CreateDelayBindWnd(ZaldaDor.Logic.enumPersonPage.PersonPage_Amount);
		if( null != wndAmount && null != wndAmount)
		{
			SetAmount(wndAmount.GetComponent<AmountWnd>());
		}
	}

	/// <summary>
	/// Every call shows the amount page again through CreateAmount before returning the cached
	/// component.
	/// </summary>
	public AmountWnd GetAmountWnd()
	{
		CreateAmount();
		return m_WndAmount;
	}

/// <summary>
/// Fills the shared choose-number box for buying. Its confirm goes to OnConfirmAmount and its
/// cancel to OnCloseAmountWnd.
/// </summary>
public void OpenAmountWnd( int configId,int price,int count,int maxcount,string name,string iconPath , bool bDiamond , int canUseDiamond ,ZaldaDor.Logic.ItemTag itemtag ,int limtnCount)
{
 ZaldaDor.Logic.ChooseBuyUseBoxInfo boxinfo = new ZaldaDor.Logic.ChooseBuyUseBoxInfo();

 	boxinfo.Titlename = "selectnum";
 	boxinfo.Configid = configId;
 	boxinfo.Price = price;
 	boxinfo.Count = count;
 	boxinfo.Name = name;
 	boxinfo.IconPath = iconPath;
 	boxinfo.isDiamond = bDiamond;
 	boxinfo.IsBuyOrUse = true;
 	// canUseDiamond 0 sets IsBangzuan; any other value clears it.
 	boxinfo.IsBangzuan =  ( canUseDiamond == 0 );
 	boxinfo.Itemtag = itemtag;
 	boxinfo.LimtnCount = limtnCount;

	ZaldaDor.Logic.ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox ( boxinfo );

	ZaldaDor.Logic.ChooseBuyUseNumBoxController.GetInstance().SetBuyListener( new ZaldaDor.Logic.ChooseBuyUseNumBoxController.OnConfirmBuyAmount ( OnConfirmAmount ) , new ZaldaDor.Logic.ChooseBuyUseNumBoxController.OnCancelAndExit( OnCloseAmountWnd ) );
 	ZaldaDor.Logic.ChooseBuyUseNumBoxController.GetInstance().ShowUI();
}

/// <summary>
/// Same box as OpenAmountWnd but in use mode (IsBuyOrUse false). Confirm goes to
/// OnConfirmAmountInShopCart, which edits cart entry index.
/// </summary>
public void OpenAmountWndInShopCart ( int configId,int price,int count,string name,string iconPath ,int index , bool bDiamond , int canUseDiamond ,ZaldaDor.Logic.ItemTag itemtag ,int limtnCount)
{

 ZaldaDor.Logic.ChooseBuyUseBoxInfo boxinfo = new ZaldaDor.Logic.ChooseBuyUseBoxInfo();
 boxinfo.Titlename = "selectnum";
 boxinfo.Configid = configId;
 boxinfo.Price = price;
 boxinfo.Count = count;
 boxinfo.Name = name;
 boxinfo.IconPath = iconPath;
 boxinfo.isDiamond = bDiamond;
 boxinfo.IsBuyOrUse = false;
 boxinfo.IsBangzuan =  canUseDiamond == 0 ;
 boxinfo.Itemtag = itemtag;
 boxinfo.LimtnCount = limtnCount;

 ZaldaDor.Logic.ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox ( boxinfo );
 ZaldaDor.Logic.ChooseBuyUseNumBoxController.GetInstance().SetUseListener( new ZaldaDor.Logic.ChooseBuyUseNumBoxController.OnConfirmUseAmount( OnConfirmAmountInShopCart ) , new ZaldaDor.Logic.ChooseBuyUseNumBoxController.OnCancelAndExit( OnCloseAmountWnd ) );
 ZaldaDor.Logic.ChooseBuyUseNumBoxController.GetInstance().ShowUI();

}

public void OpenBalanceWnd(ZaldaDor.CDataArray userData,OnClickMsgCallBack callBack)
{
    // Shows the balance page before fetching its GameObject; the callback is handed to
    // BalanceWnd.OpenWnd.
    ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Blance);

    UnityEngine.GameObject balanceWnd = ZaldaDor.Logic.CWndController.GetInstance().CreateDelayBindWnd(ZaldaDor.Logic.enumPersonPage.PersonPage_Blance);

    BalanceWnd balanceUIWnd = balanceWnd.GetComponent<BalanceWnd>();
    if (null != balanceUIWnd)
    {
        balanceUIWnd.OpenWnd(userData, callBack);
    }

}

/// <summary>
/// With no data, the active item of the current sub-category is used for the preview model's sex.
/// Without a result it returns quietly.
/// </summary>
public void OpenBuyingWnd(OnClickMsgCallBack callBack ,ZaldaDor.Logic.CShopItemData data = null)
{

	ZaldaDor.Logic.CShopItemData item = null;

	bool bGuiding = (UserGuideManager.Instance != null) ? true : false;

	if(data==null)
	{
	    item = ZaldaDor.Logic.CShopManager.GetInstance().GetItem(ZaldaDor.Logic.CShopManager.GetInstance().SubType, ZaldaDor.Logic.CShopManager.GetInstance().GetActiveItem(), ZaldaDor.Logic.shopModel.GetInstance().IsActiveMale());
	}
    else
    {
        item = data;
    }

    if (null==item)
    {
	    return;
    }
	ZaldaDor.CDataArray userData;

	// All three branches push the same twelve values in the same order. The last branch pushes 0
	// in the sixth and seventh slots instead of the item's left number and left time.
	if (ZaldaDor.Logic.CShopManager.IsClothing(item.itemServerID))
	{
	    userData = new ZaldaDor.CDataArray();
	    userData.Push(item.itemServerID);
	    userData.Push(item.itemAmount);
	    userData.Push(item.itemLife);
	    userData.Push(item.itemPrice);
	    userData.Push(item.itemDiamond);
	    userData.Push(item.nleftNum);
	    userData.Push(item.nLeftTime);
	    userData.Push(item.permanentCoinPrise);
	    userData.Push(item.permanentDiamondPrise);
		userData.Push(item.CanBuyUseBindDiamond);
		userData.Push(item.DeductBindDiamond);
		userData.Push(item.DisCount);
	    // Group-tagged items always go to the group-buying window. ACT and every other tag both go
	    // to the regular buying window here.
	    if (ZaldaDor.Logic.ItemTag.GROUP == item.itemTag)
	    {
	        OpenGroupBuyingWnd(userData, item.itemServerID, callBack);
	    }
        else if(ZaldaDor.Logic.ItemTag.ACT == item.itemTag)
        {
            OpenBuyingWnd(userData, item.itemTag, item.nLeftTime, item.nleftNum, callBack);
        }
	    else
	    {
	        OpenBuyingWnd(userData,item.itemTag,item.nLeftTime, item.nleftNum,callBack);
	    }
	}
	else if (ZaldaDor.Logic.CShopManager.isPersonal(item.itemServerID))
	{
	    userData = new ZaldaDor.CDataArray();
	    userData.Push(item.itemServerID);
	    userData.Push(item.itemAmount);
	    userData.Push(item.itemLife);
	    userData.Push(item.itemPrice);
	    userData.Push(item.itemDiamond);
	    userData.Push(item.nleftNum);
	    userData.Push(item.nLeftTime);
	    userData.Push(item.permanentCoinPrise);
	    userData.Push(item.permanentDiamondPrise);
		userData.Push(item.CanBuyUseBindDiamond);
		userData.Push(item.DeductBindDiamond);
		userData.Push(item.DisCount);
	    if (ZaldaDor.Logic.ItemTag.GROUP == item.itemTag)
	    {
	        OpenGroupBuyingWnd(userData, item.itemServerID, callBack);
	    }
        else if (ZaldaDor.Logic.ItemTag.ACT == item.itemTag)
        {
            OpenBuyingWnd(userData, item.itemTag, item.nLeftTime, item.nleftNum, callBack);
        }
	    else
	    {
	        OpenBuyingWnd(userData,item.itemTag,item.nLeftTime, item.nleftNum,callBack);
	    }
	}
	else
	{
	    userData = new ZaldaDor.CDataArray();
	    userData.Push(item.itemServerID);
	    userData.Push(item.itemAmount);
	    userData.Push(item.itemLife);
	    userData.Push(item.itemPrice);
	    userData.Push(item.itemDiamond);
	    userData.Push(0);
	    userData.Push(0);
	    userData.Push(item.permanentCoinPrise);
	    userData.Push(item.permanentDiamondPrise);
		userData.Push(item.CanBuyUseBindDiamond);
		userData.Push(item.DeductBindDiamond);
		userData.Push(item.DisCount);
	    if (ZaldaDor.Logic.ItemTag.GROUP == item.itemTag)
	    {
	        OpenGroupBuyingWnd(userData, item.itemServerID, callBack);
	    }   
	    else 
	    {
	        // For items that are neither clothing nor personal: buyLimited 1 goes straight to the
	        // balance window. Otherwise an amount is chosen first, starting at count 1.
	        if (1 == item.buyLimited)
	        {
	            OpenBalanceWnd(userData,callBack);
	        }
            else
            {
                // Uses the diamond price when it is non-zero, else the coin price.
                int cashType = (item.permanentDiamondPrise != 0) ? item.permanentDiamondPrise : item.permanentCoinPrise;

				// A discount strictly between 0 and 1 scales the price and truncates it to int.
				// Example: diamond 100, coin 0, discount 0.8 gives 80; coin 500 with no diamond
				// price and discount 0.5 gives 250.
				if (item.DisCount > 0 && item.DisCount < 1)
				{
					if (cashType == item.permanentDiamondPrise)
					{
						float pricef = item.permanentDiamondPrise*item.DisCount;
						cashType = (int)pricef;
					}
					
					if (cashType == item.permanentCoinPrise)
					{
						float pricef = item.permanentCoinPrise*item.DisCount;
						cashType = (int)pricef;
					}
				}

                
                // For LIMTN and DAYLIMTN items, a left count of 0 shows the sold-out hint and
                // stops before the amount box opens.
                if (item.itemTag==ZaldaDor.Logic.ItemTag.LIMTN ||item.itemTag==ZaldaDor.Logic.ItemTag.DAYLIMTN)
                {
                    if (item.nleftNum == 0)
                    {
                        UnityEngine.GameObject messageHint = ZaldaDor.Logic.CWndController.GetInstance().CreateDelayBindWnd(ZaldaDor.Logic.enumPersonPage.PersonPage_MessageHint);
                        uiMessageHint hit = (null != messageHint) ? messageHint.GetComponent<uiMessageHint>() : null;
                        string s = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("Sorrygoodshavebeensoldout");
                        hit.Init(s);
                        return;
                    }
                }
				// The left count is passed as both the max count and the limit count; the diamond
				// flag is set whenever a diamond price exists.
				OpenAmountWnd(item.itemServerID, cashType, 1, item.nleftNum, ZaldaDor.Logic.CShopConfig.GetInstance().GetName(item.itemServerID), ZaldaDor.Logic.CShopManager.GetIconPath(item.modelID), !(item.permanentDiamondPrise == 0), item.CanBuyUseBindDiamond, item.itemTag, item.nleftNum);
            }

	    }
	}
}

	public void OpenGroupBuyingWnd(ZaldaDor.CDataArray userData, int nConfigId, OnClickMsgCallBack callBack)
	{
	    if (null != m_uiGorupBuying)
	    {
	        // Raises a group-window refresh message carrying the config id before the group window
	        // is opened.
	        ZaldaDor.CDataArray data = new ZaldaDor.CDataArray();
	        data.Push((int)ZaldaDor.Logic.enumMsgType.refreshwindow_grounp_message);
	        data.Push(nConfigId);
	        data.Flush();
	        m_uiGorupBuying.OpenWnd(userData, callBack);
	    }
	}

    public void OpenActivityBuyingWnd(ZaldaDor.CDataArray userData, ZaldaDor.Logic.ItemTag type, int nTime, int nNum, OnClickMsgCallBack callBack)
    {
        // Makes sure the shared buying window exists. The activity window is opened only when that
        // window could be created.
        CreatShopBuying();
        if (null != m_uiBuying)
        {
            m_activityBuying.OpenWnd(userData, type, nTime, nNum, callBack);
        }
    }

	public void OpenBuyingWnd(ZaldaDor.CDataArray userData, ZaldaDor.Logic.ItemTag type,int nTime,int nNum ,OnClickMsgCallBack callBack)
	{
		// Creates the buying window on first use; the call is skipped when no window could be
		// created.
		CreatShopBuying();
	    if (null != m_uiBuying)
	    {
	        m_uiBuying.OpenWnd(userData, type, nTime, nNum, callBack);
	    }
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// 确认购买数量
	/// </summary>
private void OnConfirmAmount(int configId, long amount,int index, int cashType)
	{

		// An unknown config id ends the confirm without closing the amount page.
		ZaldaDor.Logic.CShopConfig.GoodsConfig goodsConfig = ZaldaDor.Logic.CShopConfig.GetInstance().GetGoodsConfig(configId);
		if (goodsConfig == null)
		{
			return;
		}

		// The balance data holds config id, amount, validity, coin price, diamond price and cash
		// type, in that order.
		ZaldaDor.CDataArray userData = new ZaldaDor.CDataArray();
		userData.Push(configId);
		userData.Push((int)amount);
		userData.Push(goodsConfig._valid);

		// With a discount strictly between 0 and 1 both prices are pushed as scaled floats;
		// otherwise the config's own price values are pushed.
		if (goodsConfig.DisCount > 0 && goodsConfig.DisCount < 1)
		{

			float cashCoin = goodsConfig.DisCount*goodsConfig._permanentCoinPrise;

			float cashDiamond = goodsConfig.DisCount * goodsConfig._permanentDiamondPrise;

			userData.Push(cashCoin);

			userData.Push(cashDiamond);
		}
		else
		{
			userData.Push(goodsConfig._permanentCoinPrise);
			userData.Push(goodsConfig._permanentDiamondPrise);

		}
		

		// A cash type of 0 from the box is filled from the config: 1 when a coin price exists. A
		// diamond price overrides that with 14 or 5, depending on _canBeUseBindDiamond.
		if ( cashType == 0)
        {
            if(goodsConfig._permanentCoinPrise != 0)
            {
                cashType = 1;
            }
            if(goodsConfig._permanentDiamondPrise != 0)
            {
	            if  (goodsConfig._canBeUseBindDiamond == 1 ) // 标识商品成本为绑钻
	            {
		            cashType = 14;
	            }
	            else
	            {
		            cashType = 5;
	            }
	
            }
        }
		userData.Push(cashType);
		
        // Uses the static instance rather than this, so nothing opens once the page is destroyed;
        // the amount page is still closed below.
        ScenePersonalWndShop curwnd = GetInstance();
		if (null != curwnd)
		{
            
			curwnd.OpenBalanceWnd(userData,new ScenePersonalWndShop.OnClickMsgCallBack(ScenePersonalShopItem.OnBuyToolResult));
		}

        OnCloseAmountWnd();
	}

	/// <summary>
	/// 确认使用数量
	/// </summary>
	/// <param name="configId"></param>
	/// <param name="amount"></param>
	private void OnConfirmAmountInShopCart(int configId, long amount,int index)
	{

		// Rebuilds the cart entry from the goods config with the chosen amount and replaces entry
		// index in the cart manager.
		ZaldaDor.Logic.CShopConfig.GoodsConfig goodsConfig = ZaldaDor.Logic.CShopConfig.GetInstance().GetGoodsConfig(configId);
		if (goodsConfig == null)
		{
			return;
		}
		ZaldaDor.Logic.CShopItemData resultInfo = new ZaldaDor.Logic.CShopItemData();
		resultInfo.itemServerID = configId;
		resultInfo.itemAmount = (int)amount;
		resultInfo.itemFashion = goodsConfig._fashion;
		resultInfo.itemPrice = goodsConfig._price;
		resultInfo.itemDiamond = goodsConfig._diamond;
		resultInfo.modelID = goodsConfig._modelId;
		resultInfo.itemTag = goodsConfig._tag;
		resultInfo.itemLife = goodsConfig._valid;
		ZaldaDor.Logic.CShopCartManager.GetInstance().Update(resultInfo,index);

		// Needs m_WndAmount to have been set through CreateAmount. The fly-to-cart animation
		// starts at the amount window's item icon position.
		if(null != m_ShopListViewAnim && null != m_WndAmount.GetItemIcon())
		{
			UnityEngine.Vector3 pos = m_WndAmount.GetItemIcon().transform.position;
			m_ShopListViewAnim.AddAnimObj(configId,new UnityEngine.Vector2(pos.x,pos.y));
		}

		OnCloseAmountWnd();

	}

	private void OnCloseAmountWnd()
	{
		ZaldaDor.Logic.CWndController.GetInstance().HideUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Amount);
	}
	public void OnOpenAmountWnd()
	{
		// Reopens the amount page only after a window has been cached by CreateAmount.
		if (null != m_WndAmount)
		{
			ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Amount);
		}
	}

	public void OnPageShow()
	{
		// Releases a workshop preview model left over from another page, unbinding its items
		// before destroying it, so only the shop model is shown.
		if(ZaldaDor.Logic.MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel() != null)
		{
			ZaldaDor.Logic.MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel().SetModelItemBindBone(true);
			ZaldaDor.Logic.MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel().Destroy();
		}


		m_PageGroup.gameObject.SetActive(true);

		m_GroupFashionUp.SetActive(false);
		m_GroupFashionDown.SetActive(false);
		
        // OnHideSelect shows the commend and quick-buy buttons, but OnInitPageShop below calls
        // ChangeMainType, which hides them again.
        ZaldaDor.Net.cbPackage.RequestPackageItems();
        OnHideSelect();

		OnShowShopWnd();
		ZaldaDor.Logic.CSpeaker.GetInstance().IsOpenChat = false;
		// Showing the page always starts from the main role, so the sex icon and button list are
		// reset to the main role's sex.
		m_bMainRole = true;

		m_Sex.GetComponent<UISprite>().spriteName = (ZaldaDor.IHelp.GetMainRole().GetSex()==0)? "icon00":"icon01";
		m_btnList.OnUpdataRoleSex(ZaldaDor.IHelp.GetMainRole().GetSex());

		OnInitPageShop(true, 0, 0);
		ZaldaDor.Logic.shopModel.GetInstance().SetShowAvatarTarget(ZaldaDor.IHelp.GetMainRole().GetUserId());
		ZaldaDor.Logic.shopModel.GetInstance().SetAvatarEnable(true);
		FashionStarsManager.GetInstance().SetFashionStar(ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0), m_star_numbers);

		// Re-wears the stored suit when its id is positive.
		int suitId = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("SuitId", 0);
        if (suitId > 0)
        {
            ZaldaDor.IHelp.GetMainRole().WearSuit(suitId);
        }
        CSignsManager.GetInstance().SetCurrentPageType(ZaldaDor.Logic.enumPersonPage.PersonPage_Shop);
		ZaldaDor.Logic.CChatManager.GetInstance().SetOpenChatBtnVisible(false);

		// Runs after the avatar target was set to the main role, so in idol-show gift mode the
		// target set there replaces it.
		SetIdolShowGiveaCloth();

		if (m_IconAlign != null)
		{
			m_IconAlign.Rearrange();
		}

        // Raises a refresh message for the personal edit window once the page is set up.
        ZaldaDor.CDataArray data = new ZaldaDor.CDataArray();
        data.Push((int)ZaldaDor.Logic.enumMsgType.refreshwindow_EditPersonal);
        data.Flush();
	}

	public void OnPageHide()
	{
		// Undoes OnPageShow: chat is enabled again, the main role model is restored and cached
		// item icons and avatar resources are cleared.
		m_PageGroup.gameObject.SetActive(false);
		ZaldaDor.Logic.CSpeaker.GetInstance().IsOpenChat = true;

		ZaldaDor.Logic.shopModel.GetInstance().ResumeMainRole();
		ZaldaDor.Framework.Resource.IResHelp.ClearAllModelItemIcon();
		ZaldaDor.Framework.Resource.IResHelp.ClearAllAvatarResource();
		
		ZaldaDor.Logic.shopModel.GetInstance().ClearUnUsedList();
		
		ZaldaDor.IHelp.GetMainRole().ResetIdleAnim();

		ZaldaDor.Logic.CChatManager.GetInstance().SetOpenChatBtnVisible(true);
	}

	private void OnClkChangeShowModel()
	{
		// Toggles between the main role and the other sex; (sex + 1) % 2 maps 0 to 1 and 1 to 0.
		m_bMainRole = !m_bMainRole;
		int sex = ZaldaDor.IHelp.GetMainRole().GetSex();
		if (!m_bMainRole)
		{
			sex = (sex + 1) % 2;
		}

		m_btnList.OnUpdataRoleSex(sex);
		if (m_bMainRole)
		{
			ZaldaDor.Logic.shopModel.GetInstance().SwitchMainRoleModel();
		}
		else
		{
			// The alternate preview model is chosen by sex (true for 0), becomes the avatar target
			// and is enabled.
			ZaldaDor.Framework.Scene.ISceneRole role = ZaldaDor.Logic.shopModel.GetInstance().SwitchShowModel((0 == sex), true);
			ZaldaDor.Logic.shopModel.GetInstance().SetShowAvatarTarget(role.GetUserId());
			role.SetEnable(true);
		}
		m_Sex.GetComponent<UISprite>().spriteName = (sex == 0) ? "icon00" : "icon01";
		// Reapplies the current tab so the category buttons reload for the new sex.
		m_btnList.OnSetMainType(m_ShopList.mainType);
		m_btnList.OnPageShow();
	}
	private void OnClkRefreshModel()
	{
		 ZaldaDor.Logic.CShopManager.GetInstance().Refresh();
	}
	private void OnClkReturn()
	{
        // In the shop view, asks the UI camera object to clear its return target and go to the
        // main page; receivers are optional. In any other view it returns to the shop view.
        if (m_bInShopWnd){
            UnityEngine.Camera kCamera = ZaldaDor.IHelp.GetUICamera();
            if (null != kCamera)
            {
                kCamera.gameObject.SendMessage("ClearWatchReturnObj", UnityEngine.SendMessageOptions.DontRequireReceiver);
                kCamera.gameObject.SendMessage("OnClkReturn2MainPage", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }else{
            OnShowShopWnd();
        }
	}
	private void OnShowShopWnd()
	{
		if (null != m_IconShopCart)
		{
			m_IconShopCart.SetActive(false);
		}
		if (null != m_IconShop)
		{
			m_IconShop.SetActive(true);
		}

		m_bInShopWnd = true;
		// Shows the shop roots and hides the cart roots, which sets which list is visible.
		for ( int i = 0; i < m_ShopOwned.Length; i++)
		{

			m_ShopOwned[i].SetActive(true);
		}
		for ( int i = 0; i < m_ShopCartOwned.Length; i++)
		{
			m_ShopCartOwned[i].SetActive(false);
		}
	}
	private void OnShowShopCartWnd()
	{
		// Opens the package page on its cart tab and first sub-type instead of switching views
		// inside this page.
		ZaldaDor.Logic.CMyPackageManager.GetInstance().MainType = (int)ZaldaDor.Logic.PackType.CAR;
		ZaldaDor.Logic.CMyPackageManager.GetInstance().SubType = 0;
		ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_MyPackage);
	}
	private void UpdateMyFashion()
	{
		if (m_bInShopWnd == false)
		{
			return;
		}
		// For the main role, the star label updates only when the preview model has the main
		// role's sex and the fashion value changed since the last frame.
		if (!isComeFromIdosShow)
		{
			int iSex = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0);
			bool bMale = iSex == 0;
			if (ZaldaDor.Logic.shopModel.GetInstance().IsActiveMale() != bMale)
			{
				return;
			}

			int nFashion = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0);
			if (nFashion != m_nMyFashionOld)
			{
				m_nMyFashionOld = nFashion;
				FashionStarsManager.GetInstance().SetFashionStar(m_nMyFashionOld, m_star_numbers);
			}
		}
		else
		{
            // In gift mode the target's card is read every frame; nothing is shown until the
            // requested card info arrives.
            ZaldaDor.Logic.CUserCardParams userCardInfo = ZaldaDor.Logic.logicCardManager.GetInstance().GetUserCardInfo(ZaldaDor.Logic.shopSendGiftTarget.GetInstance().TargetUserId);

			if (userCardInfo != null)
			{
				FashionStarsManager.GetInstance().SetFashionStar(userCardInfo.GetInt(ZaldaDor.Logic.enumCardParams.enumCardParam_Fashion, 0), m_star_numbers);
			}
		}
	}

	private void UpdateFashionChange()
	{
		// The fashion-change arrows are hidden outside the shop view, during quick buy, for a
		// preview of the other sex, with no active item (negative index) and for items without
		// fashion.
		if (m_bInShopWnd == false || m_bInQuickBuyWnd == true)
		{
			m_GroupFashionUp.SetActive(false);
			m_GroupFashionDown.SetActive(false);
			return;
		}

		int iSex = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0);
		bool bMale = iSex == 0;
		int iActiveItem = ZaldaDor.Logic.CShopManager.GetInstance().GetActiveItem();
		if (ZaldaDor.Logic.shopModel.GetInstance().IsActiveMale() != bMale || 0 > iActiveItem)
		{
			m_GroupFashionUp.SetActive(false);
			m_GroupFashionDown.SetActive(false);
			return;
		}
		

		int type = ZaldaDor.Logic.CShopManager.GetInstance().SubType;
		ZaldaDor.Logic.CShopItemData item = ZaldaDor.Logic.CShopManager.GetInstance().GetItem(type, ZaldaDor.Logic.CShopManager.GetInstance().GetActiveItem(), bMale);
		if (item == null
			|| 0 >= item.itemFashion)
		{
			m_GroupFashionUp.SetActive(false);
			m_GroupFashionDown.SetActive(false);
			return;
		}

		int iSex_Sub = 0;
		int iModelType_Sub = 0;
		int iSubItem_Sub = 0;
		// Finds the equipment category of the item's model so the item can be compared with what
		// is worn in that category.
		ZaldaDor.Logic.CItemManager.GetSubModelInfo(item.modelID, ref iSex_Sub, ref iModelType_Sub, ref iSubItem_Sub);
		
		ZaldaDor.Logic.CItemData itemData = ZaldaDor.Logic.CItemManager.GetInstance().GetEquipItemPtr((ZaldaDor.Framework.Scene.enumModelCategory)iModelType_Sub);
		int iStarValue = (itemData != null) ? itemData.fashionStarValue : 0;
		// Compares the item's fashion with 90 % of the worn item's star value, using integer
		// division. Example: fashion 150 against star 100 gives 150 - 90 = 60 (up); fashion 50
		// gives -40 (down). Nothing worn counts as 0.
		int iFashionOffset = item.itemFashion - iStarValue * 9 / 10;

		if (iFashionOffset == 0)
		{
			m_nFashionOffsetOld = iFashionOffset;
			m_GroupFashionUp.SetActive(false);
			m_GroupFashionDown.SetActive(false);
			return;
		}
		else
		{
			// Returns early when the same offset is already shown, so digit sprites are not
			// rebuilt every call.
			if (m_nFashionOffsetOld == iFashionOffset)
			{
				if (m_GroupFashionUp.activeSelf || m_GroupFashionDown.activeSelf)
				{
					return;
				}
			}
		}
		m_nFashionOffsetOld = iFashionOffset;

		UISprite spriteIcon = null;
		System.Collections.Generic.List<UISprite> listSprite = null;
		string strPrefix = string.Empty;
		// Positive offsets use the up group and the "up_" digit sprites. Negative ones are made
		// positive and use the down group with "down_".
		if (0 < iFashionOffset)
		{
			//up
			spriteIcon = m_SpriteFashionUp;
			listSprite = m_ListSpriteUp;
			m_GroupFashionUp.SetActive(true);
			m_GroupFashionDown.SetActive(false);
			strPrefix = "up_";
		}
		else
		{
			//down
			iFashionOffset = -iFashionOffset;
			spriteIcon = m_SpriteFashionDown;
			listSprite = m_ListSpriteDown;
			m_GroupFashionDown.SetActive(true);

			m_GroupFashionUp.SetActive(false);

			strPrefix = "down_";
		}

		int iNum = 0;
		// Each decimal digit is one sprite. Example: 60 becomes "up_6" on the base sprite and
		// "up_0" on one clone placed one local-scale width to its right.
		char[] chOffset = iFashionOffset.ToString().ToCharArray();
		float fPosX = spriteIcon.transform.localPosition.x;
		iNum = chOffset.Length;
		for (int i = 0; i < chOffset.Length; i++)
		{
			if (0 == i)
			{
				spriteIcon.spriteName = strPrefix + chOffset[i].ToString();
				
				fPosX += spriteIcon.transform.localScale.x;
			}
			else
			{
				//克隆
				UISprite spriteClone = null;
				int iSubIndex = i - 1;
				// Clone slot i - 1 is reused when it exists; otherwise a copy of the base sprite
				// is made under the same parent and added to the list.
				if (iSubIndex < listSprite.Count)
				{
					spriteClone = listSprite[iSubIndex];
					spriteClone.gameObject.SetActive(true);
				}
				else
				{
					UnityEngine.GameObject goClone = ZaldaDor.Framework.Misc.CMiscHelp.Instantiate(spriteIcon.gameObject) as UnityEngine.GameObject;

					goClone.transform.parent = spriteIcon.transform.parent;
					goClone.name = "sprit" + i;
					spriteClone = goClone.GetComponent<UISprite>();

					listSprite.Add(spriteClone);
				}
				spriteClone.spriteName = strPrefix + chOffset[i].ToString();
				spriteClone.transform.localPosition = new UnityEngine.Vector3(fPosX, spriteIcon.transform.localPosition.y, spriteIcon.transform.localPosition.z);

				spriteClone.transform.localScale = spriteIcon.transform.localScale;

				fPosX += spriteClone.transform.localScale.x;
			}
		}
		
		// Clones beyond the iNum - 1 digits used are hidden from the end. Example: 2 digits with 3
		// clones hides indices 2 and 1 and keeps index 0.
		int iDisabled = iNum-1;
		//多余不需要的隐藏(不销毁)
		for (int i = 0, iSub = listSprite.Count - iDisabled; i < iSub; i++)
		{
			int iIndex = listSprite.Count - i - 1;
			listSprite[iIndex].gameObject.SetActive(false);
		}
	}

	private void OnGuideCommend()
	{
		// The preview sex starts from the main role and is inverted when the other-sex model is
		// shown.
		int iSex = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0);
		bool bMale = iSex == 0;

		if (!ZaldaDor.Logic.shopModel.GetInstance().IsMainRoleActive())
		{
			bMale = !bMale;
		}

		System.Collections.Generic.List<int> itemIDList = new System.Collections.Generic.List<int>();
		//默认黑牛仔裤
		itemIDList.Add((int)ZaldaDor.Framework.Scene.enumModelSubItem.Clothe_TrousersBlack);
		// Plays the change animation, removes shoes on a female preview, and puts the default
		// black trousers on the current shop model.
		ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().PlayChangeItemAnim();
		if (!bMale)
		{
            ZaldaDor.Framework.Scene.CRoleModelItem pItem = ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().GetModelItem((int)ZaldaDor.Framework.Scene.enumModelCategory.CategoryShoes);

			if (pItem != null)
			{
                pItem.OnDestroy(true);
			}
		}
		for (int i = 0; i < itemIDList.Count; i++)
		{
			ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().WearSubModel(itemIDList[i]);
		}
		itemIDList = null;
	}

	private void OnClkCommend()
	{
		int iSex = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0);
		bool bMale = iSex == 0;

		if (!ZaldaDor.Logic.shopModel.GetInstance().IsMainRoleActive())
		{
			bMale = !bMale;
		}

		// Nothing changes when no recommended items exist; otherwise each item is tried on through
		// the shop manager, after shoes are removed for a female preview.
		System.Collections.Generic.List<int> itemIDList = ZaldaDor.Logic.shopRecommend.GetInstance().GetRecomendItems(bMale);
		if (null == itemIDList || itemIDList.Count==0)
		{
			return;
		}

		if (!bMale)
		{
            ZaldaDor.Framework.Scene.CRoleModelItem pItem = ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().GetModelItem((int)ZaldaDor.Framework.Scene.enumModelCategory.CategoryShoes);

			if (pItem != null)
			{
                pItem.OnDestroy(true);
			}
		}

		for (int i = 0; i < itemIDList.Count; i++)
		{
			ZaldaDor.Logic.CShopManager.GetInstance().TryOn(itemIDList[i]);
		}
		
		
		itemIDList = null;
	}

	private void OnClkQuickBuy()
	{
		if (null == m_QuickBuyWnd){
			return; 
        }

        // Quick buy works only while the main-role model is shown; otherwise a hint is shown.
        if (!ZaldaDor.Logic.shopModel.GetInstance().IsMainRoleActive())
        {
            ZaldaDor.Framework.Misc.CMiscHelp.ShowMessageHint("ForbidBuyOtherSex", true);
            return;
        }

		// Builds a check-out message: the message type, the worn suit id when positive, then one
		// sub-model id for each category index 0 to 98 whose worn item has a positive sub index.
		ZaldaDor.CDataArray equipList = new ZaldaDor.CDataArray();
		equipList.Push((int)ZaldaDor.Logic.enumMsgType.refresh_shopCheckOut);
		int suitid = ZaldaDor.IHelp.GetMainRole().GetWearSuitID();
		if (0 < suitid)
        {
            equipList.Push(suitid);
        }

		for (int i = 0; i < 99; i++)
		{
            ZaldaDor.Framework.Scene.CRoleModelItem roleItem = ZaldaDor.IHelp.GetMainRole().FindModelItem(i);
			int iSub = (null != roleItem) ? roleItem.GetSubModelItemIndex() : -1;
			if (0 < iSub)
			{
				int iSex = roleItem.GetSexVal();
				int iSubItemID = ZaldaDor.Logic.CItemManager.GetSubModelID(iSex, i, iSub);
				equipList.Push(iSubItemID);
			}
		}

		equipList.Flush();

        // Hides the avatar and both view groups, plus fashion and list arrows, before starting the
        // quick-buy query and opening its window.
        ZaldaDor.Framework.Misc.CMiscHelp.SetAvatarVisible(false);
        for (int i = 0; i < m_ShopOwned.Length; i++)
		{
			m_ShopOwned[i].SetActive(false);
		}
		for (int i = 0; i < m_ShopCartOwned.Length; i++)
		{
			m_ShopCartOwned[i].SetActive(false);
		}

		m_GroupFashionUp.SetActive(false);
		m_GroupFashionDown.SetActive(false);
		m_arrowTop.SetActive(false);
		m_arrowBottom.SetActive(false);

		ZaldaDor.Logic.shopQuickBuyManager.GetInstance().BeginQuery();
		m_QuickBuyWnd.SetActive(true);
		m_QuickBuyWnd.SendMessage("OnInit", UnityEngine.SendMessageOptions.DontRequireReceiver);
		m_bInQuickBuyWnd = true;
	}

	private void OnCallCloseQuickBuyWnd()
	{
		m_bInQuickBuyWnd = false;

        ZaldaDor.Framework.Misc.CMiscHelp.SetAvatarVisible(true);

		// Returns to whichever view was active before quick buy.
		if (m_bInShopWnd)
		{
			OnShowShopWnd();
		}
		else
		{
			OnShowShopCartWnd();
		}
	}
	/// <summary>
	/// Leaves quick buy for the shop view in any case and hides the quick-buy window itself.
	/// </summary>
	private void OnClkToShopMainPage()
	{
		m_bInQuickBuyWnd = false;

        ZaldaDor.Framework.Misc.CMiscHelp.SetAvatarVisible(true);

		OnShowShopWnd();
		m_QuickBuyWnd.SetActive(false);
	}
	private void ChangeMainType(int type)
	{
		// Tab changes before OnPageInit are ignored. Otherwise the type is stored on both the list
		// and the shop manager so later pages reopen on it.
		if (m_ShopList == null)
			return;

		m_ShopList.mainType = type;
		ZaldaDor.Logic.CShopManager.GetInstance().MainType = type;
		m_btnList.OnSetMainType(type);
		m_btnList.OnPageShow();

		m_arrowTop.SetActive(false);
		m_arrowBottom.SetActive(false);
		m_commend.SetActive(false);
		m_QuickBuy.SetActive(false);

		if (m_IconAlign != null)
		{
			m_IconAlign.Rearrange();
		}

	}
	private void OnStepUpdata(float step)
	{
		// The scroll arrows are managed only for the SCROLL tab. Near 0 only the bottom arrow
		// shows, near 1 only the top one, and both show in between.
		if (m_ShopList.mainType != (int)ZaldaDor.Logic.PackType.SCROLL)
		{
			return;
		}

		if (step < 0.01f)
		{
			m_arrowTop.SetActive(false);
			m_arrowBottom.SetActive(true);
		}
		else if (step > 0.99f)
		{
			m_arrowTop.SetActive(true);
			m_arrowBottom.SetActive(false);
		}
		else
		{
			m_arrowTop.SetActive(true);
			m_arrowBottom.SetActive(true);
		}
	}

	private void OnShareClick(UnityEngine.GameObject obj)
	{
		ZaldaDor.Logic.ShareManager.GetInstance().Share(obj);
	}

	private void OnClkFBAds_Thai()
	{
		// Shows how many rewarded videos remain out of 3. Example: a watch count of 1 gives 2.
		// Confirming goes to the ads handler.
		string strContent = string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("zuanshijiangli"),(3-ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("VideoWatchNum",0)));
		ZaldaDor.Framework.Misc.CMiscHelp.ShowMessageBox(ZaldaDor.enumMsgBoxType.enumMsgBox_ConfirmCancel, strContent, cbFaceBookAds.GetInstance().IsWatch);
	}

    private void OnClickRecharge()
    {
        ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Recharge);
    }

	private void OnClkMember()
	{
		MemberManager.GetInstance().RequestMemberInfo();
		ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Member);
	}

	private void OnClkGuideShop()
	{
        // Requests activity store items for the main role's sex (true for sex 0) and opens the
        // small shop page.
        ZaldaDor.Logic.CShopManager.GetInstance().SendRequestActivityStoreItem ( ZaldaDor.IHelp.GetMainRole().GetSex() == 0  ? true:false );
		ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_SmallShop);
	}

	private void OnShowSelecet()
	{
		// Toggles the filter mode: 1 becomes 0 and any other value becomes 1. The current
		// sub-category's target group is then cleared and the list reloaded.
		if (ZaldaDor.Logic.CShopManager.GetInstance().M_selectType == 1)
		{
			ZaldaDor.Logic.CShopManager.GetInstance().M_selectType = 0;
		}
		else
		{
			ZaldaDor.Logic.CShopManager.GetInstance().M_selectType = 1;
		}
        int iSex = ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().GetSex();
        bool bMale = (iSex == 0);
		ZaldaDor.Logic.CShopManager.GetInstance().ClearTargetGroup(ZaldaDor.Logic.CShopManager.GetInstance().SubType, bMale);
		m_ShopList.ChangeList(ZaldaDor.Logic.CShopManager.GetInstance().SubType,true);
	}

	private void OnHideSelect()
	{
		// Resets the filter UI to closed and shows the commend and quick-buy buttons.
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_FilterBtList, false);
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_FilteringBg, false);
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_FilterBtn, false);
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_QuickBuy, true);
		ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_commend, true);
	}



	//---------------------------------------------------------------------
	private void CreatShopBuying()
	{
		// The buying window is created once and cached. If creation fails, later calls try again.
		if(m_uiBuying==null)
		{
			ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_ShopBuying);

			UnityEngine.GameObject buying = ZaldaDor.Logic.CWndController.GetInstance().CreateDelayBindWnd(ZaldaDor.Logic.enumPersonPage.PersonPage_ShopBuying);
			if (buying != null)
			{
				m_uiBuying = buying.GetComponent<ScenePersonalShopbuying>();
			}
		}
	}


}
