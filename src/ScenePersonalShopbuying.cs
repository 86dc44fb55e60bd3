/*
 * Drives a purchase dialog for one shop item. OpenWnd reads the item's row (a CDataArray) and
 * fills the labels, tag and icon, then chooses a duration (7 or 999), a payment type (1, 5 or 14)
 * and an optional coupon. Every change to these choices goes through FreshPrice, which picks the
 * base price from the row, applies the row's multiplier and then FreshCouponPrice, leaving the
 * result in m_price. OnConfirm packs the choices into a CDataArray for the caller's callback,
 * first checking the bind-diamond balance; OnClose and the bind-diamond message-box callback hide
 * the page. Update keeps retrying the icon load and shows a spinning placeholder until it
 * succeeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;

/// <summary>
/// 货币类购买界面
/// </summary>
public class ScenePersonalShopbuying : MonoBehaviour
{
	#region  properties

	public UITexture m_uiTexture;
	public UISprite m_uiTag;
	public UILabel m_labelTag;
	public UILabel m_LabelAsk;
    public UILabel m_Label7;
    public UILabel m_LabelForever;
    public UILabel m_labelCoupon;
    public UISprite m_goldIcon1;
    public UISprite m_goldIcon2;
    public UISprite m_goldIcon3;
    Transform m_PayWayRoot;
    Transform m_Day7Root;
    Transform m_Day999Root;
    UIPopupList m_popuplist;
    Transform m_CouponRoot;
    UILabel m_freeLabel;

	/// <summary>
	/// Set true once the item icon has loaded; while false, Update retries the load every frame.
	/// </summary>
	public bool m_bLoad;
	int m_nConfigid;
	ScenePersonalWndShop.OnClickMsgCallBack m_CallBack;
	/// <summary>
	/// The item row passed to OpenWnd; FreshPrice and OnConfirm read prices and entry 1 from it by
	/// index.
	/// </summary>
	CDataArray m_data;
    bool isPageInit = false;
    /// <summary>
    /// Maps coupon display names from the popup to coupon ids; filled by SetCoupon and read by
    /// OnSelectionChange.
    /// </summary>
    Dictionary<string, int> m_CouponList;
    /// <summary>
    /// Final price after the row multiplier and the coupon, rebuilt by every FreshPrice call.
    /// </summary>
    int m_price;
    /// <summary>
    /// Chosen duration: 7, or 999 for permanent.
    /// </summary>
    int m_valid;
    /// <summary>
    /// 1 goes with the goldIcon prices, 5 with diamond and 14 with bind diamond; types 5 and 14
    /// read the diamond price entries.
    /// </summary>
    int m_payType;
    /// <summary>
    /// Selected coupon id, 0 for none; its thousands part picks the coupon kind.
    /// </summary>
    int m_CouponConfig;
    GameObject[] points;
    GameObject[] paywayPoints;

    #endregion

    /// <summary>
    /// Looks up the child widgets only once, guarded by isPageInit, so OpenWnd can call this on
    /// every open; the default visibility set here is then adjusted by OpenWnd.
    /// </summary>
    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            m_uiTexture = this.transform.Find("uiRootMin/Infor/icon").GetComponent<UITexture>();
            m_uiTag = this.transform.Find("uiRootMin/Infor/label").GetComponent<UISprite>();
            m_labelTag = this.transform.Find("uiRootMin/Infor/Label_tag").GetComponent<UILabel>();
            m_LabelAsk = this.transform.Find("uiRootMin/Infor/LabelAsk").GetComponent<UILabel>();
            m_Label7 = this.transform.Find("uiRootMin/Infor/day7/Label1").GetComponent<UILabel>();
            m_LabelForever = this.transform.Find("uiRootMin/Infor/day999/Label2").GetComponent<UILabel>();
            m_labelCoupon = this.transform.Find("uiRootMin/Infor/couponLabel/Label2").GetComponent<UILabel>();
            m_goldIcon1 = this.transform.Find("uiRootMin/Infor/day7/goldIcon1").GetComponent<UISprite>();
            m_goldIcon2 = this.transform.Find("uiRootMin/Infor/day999/goldIcon2").GetComponent<UISprite>();
            m_goldIcon3 = this.transform.Find("uiRootMin/Infor/couponLabel/goldIcon2").GetComponent<UISprite>();
            points = new GameObject[2];
            points[0] = this.transform.Find("uiRootMin/Infor/day7/point1").gameObject;
            points[1] = this.transform.Find("uiRootMin/Infor/day999/point2").gameObject;
            points[0].SetActive(true);
            points[1].SetActive(false);
            m_PayWayRoot = transform.Find("uiRootMin/Infor/paywayroot");
            paywayPoints = new GameObject[2];
            paywayPoints[0] = CMiscHelp.GetChildGameObject(this.transform, "uiRootMin/Infor/paywayroot/point1");
            paywayPoints[1] = CMiscHelp.GetChildGameObject(this.transform, "uiRootMin/Infor/paywayroot/point2");
            m_Day7Root = transform.Find("uiRootMin/Infor/day7");
            m_Day999Root = transform.Find("uiRootMin/Infor/day999");
            m_popuplist = this.transform.Find("uiRootMin/Infor/coupon").GetComponent<UIPopupList>();
            m_CouponRoot = transform.Find("uiRootMin/Infor/couponLabel");
            m_freeLabel = this.transform.Find("uiRootMin/Infor/freeLabel").GetComponent<UILabel>();
            CMiscHelp.SetActive(paywayPoints[0], false);
            CMiscHelp.SetActive(paywayPoints[1], true);
            CMiscHelp.SetActive(m_Day7Root, true);
            CMiscHelp.SetActive(m_Day999Root, true);
            CMiscHelp.SetActive(m_CouponRoot, false);
            CMiscHelp.SetActive(m_freeLabel, false);
            m_CouponList = new Dictionary<string, int>();
        }
    }
    /// <summary>
    /// 选择优惠券后改变其显示
    /// </summary>
    /// <param name="name"></param>
    void OnSelectionChange(string name)
    {
        m_CouponConfig = 0;
        // TryGetValue leaves 0 on a miss, so "None" or any unknown name clears the coupon;
        // FreshPrice rebuilds m_price from the row before applying the coupon, so coupons never
        // stack.
        m_CouponList.TryGetValue(name,out m_CouponConfig);
        FreshPrice();
    }
    /// <summary>
    /// 优惠券处理
    /// </summary>
    void FreshCouponPrice()
    {
        // Runs only at the end of FreshPrice, on the freshly computed m_price. The coupon kind is
        // the id's thousands part, e.g. 42005 / 1000 = 42. Both coupon displays are hidden first,
        // so config 0 or an unmatched kind shows neither.
        CMiscHelp.SetActive(m_CouponRoot, false);
        CMiscHelp.SetActive(m_freeLabel, false);
        if (m_CouponConfig / 1000 == 41)
        {
            string tips = CPropManager.GetLocalProperty(m_CouponConfig).GetWideStr("hint","");
            m_freeLabel.text = tips;
            // A free coupon sets the price to zero and shows its hint text instead of a coupon
            // price.
            m_price = 0;
            CMiscHelp.SetActive(m_freeLabel, true);
        }
        else if (m_CouponConfig / 1000 == 42)
        {
            float discount = CPropManager.GetLocalProperty(m_CouponConfig).GetFloat("discount", 0);
            if (discount > 0)
            {
                // Multiplies and truncates: price 200 with discount 0.8 gives 160. A discount of 0
                // or less leaves the price unchanged and the coupon label hidden.
                float dis =  m_price * discount;
                m_price = (int)dis;
                m_labelCoupon.text = string.Format("[#yellow]{0}[-]", m_price);
                CMiscHelp.SetActive(m_CouponRoot, true);
            }
           
        }
        else if (m_CouponConfig / 1000 == 43)
        {
            string deductible = CPropManager.GetLocalProperty(m_CouponConfig).GetWideStr("deductible", "");

            // The deductible is "threshold,amount"; a value that does not split into exactly two
            // parts leaves the price untouched.
            string[] deductibles = deductible.Split(',');
            if (deductibles == null || deductibles.Length != 2)
            {
                return;
            }
            // With "100,20", price 120 becomes 100 and price 90 stays 90. Only the label is
            // clamped at zero: with "30,50" and price 30, m_price holds -20.
            if (m_price >= int.Parse(deductibles[0]))
            {
                m_price -= int.Parse(deductibles[1]);
                m_labelCoupon.text = string.Format("[#yellow]{0}[-]",m_price > 0 ? m_price : 0);
                CMiscHelp.SetActive(m_CouponRoot, true);
            }
        }

    }
   

	void Start ()
	{
		m_bLoad = false;
	}
	
	void Update ()
	{
		// Retries for m_nConfigid each frame until LoadItemIcon reports success.
		if(!m_bLoad)
		{
			m_bLoad = LoadItemIcon(m_nConfigid);
		}
	}

    /// <summary>
	/// 第一次打开此窗口的数据
	/// </summary>
	public void OpenWnd(CDataArray userData,ItemTag nTag,int nTime,int nNum, ScenePersonalWndShop.OnClickMsgCallBack callBack)
	{
        // Must come first, because every later step uses the widgets it looks up.
        OnPageInit();
            Debug.Log("openWnd");
            CMiscHelp.SetAvatarVisible(false);
            gameObject.SetActive(true);
		m_bLoad = false;
		// m_data and a zero coupon must be set before SetPayWayPointActive below, because that
		// call runs FreshPrice, which reads the row and applies the current coupon.
		m_data = userData;
		m_CallBack = callBack;
		// Row entry 0 is the shop config id, or -1 if it is absent.
		m_nConfigid = m_data.GetInt(0, -1);
		m_CouponConfig = 0;

        //初始化支付方式
        CMiscHelp.SetActive(m_PayWayRoot, false);
        // Defaults to payment type 5 with the payment choice hidden; the branches below may
        // override this.
        SetPayWayPointActive(0);

        int price7 = 0;
        int price999 = 0;
        // A non-zero entry 3 or 7 selects the goldIcon prices and payment type 1, set directly
        // without FreshPrice; SetPointActive below recomputes the price with it. Otherwise entries
        // 4 and 8 are used, and a non-zero entry 9 outside the SendEquip page shows the payment
        // choice preselected to bind diamond (type 14).
        if (m_data.GetInt(3, 0) > 0 || m_data.GetInt(7, 0) > 0)
        {
            price7 = m_data.GetInt(3, 0);
            price999 = m_data.GetInt(7, 0);
            m_goldIcon1.spriteName = "goldIcon";
            m_goldIcon2.spriteName = "goldIcon";
            m_goldIcon3.spriteName = "goldIcon";
            m_payType = 1;
        }
        else
        {
            price7 = m_data.GetInt(4, 0);
            price999 = m_data.GetInt(8, 0);
            m_goldIcon1.spriteName = "icon_diamond";
            m_goldIcon2.spriteName = "icon_diamond";
            m_goldIcon3.spriteName = "icon_diamond";
            if (CWndController.GetInstance().ActivePage != enumPersonPage.PersonPage_SendEquip && m_data.GetInt(9, 0) != 0)
            {
                CMiscHelp.SetActive(m_PayWayRoot, true);
                SetPayWayPointActive(1);
                m_goldIcon1.spriteName = "icon_bangzuan";
                m_goldIcon2.spriteName = "icon_bangzuan";
                m_goldIcon3.spriteName = "icon_bangzuan";
            }
        }
		
        // Defaults to 7 days. If only the permanent price is positive, this switches to 999 and
        // hides the 7-day row. When both prices are positive or both are zero, both rows are shown
        // and 7 days stays selected.
        SetPointActive(0);
        if(price7 > 0 && price999 == 0)
        {
            SetPointActive(0);
            CMiscHelp.SetActive(m_Day999Root, false);
        }
        else if (price7 == 0 && price999 > 0)
        {
            SetPointActive(1);
            CMiscHelp.SetActive(m_Day7Root, false);
        }
        else
        {
            CMiscHelp.SetActive(m_Day999Root, true);
            CMiscHelp.SetActive(m_Day7Root, true);

        }

        m_Label7.text = string.Format("[#yellow]{0}[-]",price7);

        // Entry 11 is a price multiplier that defaults to 1. It is applied only when strictly
        // between 0 and 1, and the result is truncated: 199 with 0.5 shows 99. These labels show
        // prices before any coupon; the coupon result goes to m_labelCoupon.
        float mod = m_data.GetFloat(11,1);
        m_LabelForever.text = string.Format("[#yellow]{0}[-]",price999);

        
        if (mod > 0 && mod < 1)
        {
            float sflMod = price7 * mod;
            m_Label7.text = string.Format("[#yellow]{0}[-]",(int)sflMod);
            float sflMod1 = price999 * mod;
            m_LabelForever.text = string.Format("[#yellow]{0}[-]", (int)sflMod1);
        }

        // First load attempt; if it fails, Update keeps retrying.
        m_bLoad = LoadItemIcon(m_nConfigid);
		
		// Fills the localized question template with the shop item's name.
		m_LabelAsk.text = string.Format(CTextHelp.GetInstance().GetText("WndShop_buying_label_ask", ""),CShopConfig.GetInstance().GetName(m_nConfigid));

		
		// Both tag widgets are hidden first so a tag from an earlier open does not carry over;
		// LIMTP and unlisted tags leave them hidden.
		m_uiTag.gameObject.SetActive(false);
		m_labelTag.gameObject.SetActive(false);
		switch(nTag)
		{
			case ItemTag.HOT:
				m_uiTag.gameObject.SetActive(true);
				m_labelTag.gameObject.SetActive(true);
				m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_hot", "");
				m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_hot_bg", "");
				break;
			case ItemTag.LIMTN:
				m_uiTag.gameObject.SetActive(true);
				m_labelTag.gameObject.SetActive(true);
				m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_limitecount", "");
				m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_limitecount_bg", "");
				break;
			case ItemTag.GROUP:
				m_uiTag.gameObject.SetActive(true);
				m_labelTag.gameObject.SetActive(true);
				m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_group", "");
				m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_group_bg", "");
				break;
			case ItemTag.LIMTT:
				m_uiTag.gameObject.SetActive(true);
				m_labelTag.gameObject.SetActive(true);
				m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_limitetime", "");
				m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_limitetime_bg", "");
				break;
			case ItemTag.NEW:
				m_uiTag.gameObject.SetActive(true);
				m_labelTag.gameObject.SetActive(true);
				m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_new", "");
				m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_new_bg", "");
				break;
			case ItemTag.LIMTP:
				break;
			default:
				break;
		}

        // The coupon popup starts hidden; SetCoupon shows it only when at least one coupon is
        // usable.
        CMiscHelp.SetActive(m_popuplist, false);
        // Items tagged NEW never get the coupon list, so the popup stays hidden and m_CouponConfig
        // stays 0 as set above.
        if (nTag != ItemTag.NEW)
        {
            SetCoupon();
        }
		
	}
    /// <summary>
    /// 优惠券设置
    /// </summary>
    void SetCoupon()
    {
        // With no coupon configs this returns before touching the popup, which leaves the popup
        // hidden and its old items in place.
        List<int> config = CPropManager.GetInstance().GetCouponConfigList();
        if (config == null || config.Count == 0)
        {
            return;
        }
        // "None" is always the first item and is preselected; it has no key in m_CouponList, so it
        // maps to config 0.
        m_popuplist.items.Clear();
        m_popuplist.items.Add("None");
        for (int i = 0; i < config.Count; ++i)
        {
            if(CShopManager.GetInstance().isEnableUseCoupon(config[i]))
            {
                // The display name falls back to the id as text. Because the map is keyed by name,
                // two coupons with the same name resolve to the later id, and keys from earlier
                // opens are never removed.
                string name = CPropManager.GetLocalProperty(config[i]).GetWideStr("name", config[i] + "");
                m_CouponList[name] = config[i];
                m_popuplist.items.Add(name);
            }

        }
        m_popuplist.selection = m_popuplist.items[0];
        if (m_popuplist.items.Count > 1)
        {
            CMiscHelp.SetActive(m_popuplist, true);
        }
    }
    /// <summary>
    /// 价格与时间点的改变
    /// </summary>
    /// <param name="id"></param>
    void SetPointActive(int id)
    {
        // id 0 selects 7 days and any other id selects 999, but id also indexes the two markers,
        // so only 0 and 1 are valid. The price is refreshed before the marker is shown.
        for (int i = 0; i < points.Length; ++i)
        {
            points[i].SetActive(false);
        }
        if (id == 0)
        {
            m_valid = 7;
        }else
        {
            m_valid = 999;
        }
        FreshPrice();
        points[id].SetActive(true);
    }
    /// <summary>
    /// 支持的支付方式
    /// </summary>
    /// <param name="id"></param>
    void SetPayWayPointActive(int id)
    {
        // id 0 gives payment type 5, 1 gives 14 and anything else gives 1; since id also indexes
        // the two payway markers, callers pass 0 or 1.
        for (int i = 0; i < paywayPoints.Length; ++i)
        {
            paywayPoints[i].SetActive(false);
        }
        if (id == 0)
        {
            m_payType = 5;
        }
        else if (id == 1)
        {
            m_payType = 14;
        }
        else
        {
            m_payType = 1;
        }
        FreshPrice();
        CMiscHelp.SetActive(paywayPoints[id], true);
    }
    /// <summary>
    /// 价格与优惠券的改变
    /// </summary>
    void FreshPrice()
    {
        // For 7 days the base price is entry 4 for types 5 and 14 and entry 3 otherwise; any other
        // m_valid takes the permanent branch, which uses entry 8 or 7 (e.g. 999 with type 14 reads
        // entry 8). The entry-11 multiplier from OpenWnd is applied, then the coupon. This needs
        // m_data, so it must not run before OpenWnd sets it.
        if (m_valid == 7)
        {
            if(m_payType == 5 || m_payType == 14)
            {
                m_price = m_data.GetInt(4, 0);
            }
            else
            {
                m_price = m_data.GetInt(3, 0);
            }
            float mod = m_data.GetFloat(11, 1);

            if (mod > 0 && mod < 1)
            {
                float sflMod = m_price * mod;
                m_price = (int)sflMod;
            }

        }
        else
        {
            if (m_payType == 5 || m_payType == 14)
            {
                m_price = m_data.GetInt(8, 0);
            }
            else
            {
                m_price = m_data.GetInt(7, 0);
            }
            float mod1 = m_data.GetFloat(11, 1);
            if (mod1 > 0 && mod1 < 1)
            {
                float sflMod = m_price * mod1;
                m_price = (int)sflMod;
            }
        }
        FreshCouponPrice();
    }
    /// <summary>
    /// 选择7天点击
    /// </summary>
    void OnClk7()
    {
        SetPointActive(0);
    }
    /// <summary>
    /// 选择永久点击
    /// </summary>
    void OnClkForever()
    {
        SetPointActive(1);
    }
    /// <summary>
    /// 钻石支付方式点击
    /// </summary>
    void OnClkDimond()
    {
        // The sprites change only the currency icon; the price was already refreshed by the call
        // above.
        SetPayWayPointActive(0);
        m_goldIcon1.spriteName = "icon_diamond";
        m_goldIcon2.spriteName = "icon_diamond";
        m_goldIcon3.spriteName = "icon_diamond";
    }
    /// <summary>
    /// 绑定钻石支付方式点击
    /// </summary>
    void OnClkBindDimond()
    {
        SetPayWayPointActive(1);
        m_goldIcon1.spriteName = "icon_bangzuan";
        m_goldIcon2.spriteName = "icon_bangzuan";
        m_goldIcon3.spriteName = "icon_bangzuan";

    }
	
	//选择确定
	void OnConfirm()
	{
		// Payload order: config id, row entry 1, duration, payment type, coupon id, final price.
		CDataArray dataArr = new CDataArray();
		
		dataArr.Push(m_nConfigid);
		dataArr.Push(m_data.GetInt(1,0));
        dataArr.Push(m_valid);

        if (m_payType == 14)
        {
            // For bind diamond the balance is checked against m_price. When it is short, the
            // message shows the price, the amount owned and the shortfall (e.g. 120, 80, 40), and
            // the purchase can continue only through OnShowBindDiamondNotEnoughBack.
            bool state = CurrencyGetManager.CheckCurrencyState(enumCurrencyType.BINDDIAMOND, m_price);
            long feeCount = CurrencyGetManager.GetFeeCount(enumCurrencyType.BINDDIAMOND);
            if(!state)
            {
                // 直接关闭当前页面
                CMiscHelp.SetActive(transform, false);
                string tips = CTextHelp.GetInstance().GetText("send_equipment_need_more_money_binddiamond", string.Empty);
                tips = string.Format(tips, m_price, feeCount, m_price - feeCount);
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, tips, OnShowBindDiamondNotEnoughBack);
                return;
            }
        }

        dataArr.Push(m_payType);
        //优惠券
        dataArr.Push(m_CouponConfig);
        dataArr.Push(m_price);

        //活动商品的原价的修改
        CShopManager.GetInstance().SetActiveItemValidation(m_valid);
        //商城赠送
        shopSendGiftTarget.GetInstance().RefreshGiftPrice(m_valid);

        if(m_CallBack!=null)
            m_CallBack(true,dataArr);

        // Ids from 60000 to 69999 whose thousands digit is 0 or 2 keep the avatar hidden: 62345
        // (2345 / 1000 = 2) hides it, while 61234 shows it. All other ids show it.
        if (m_nConfigid/10000 == 6)
        {
            if (((m_nConfigid % 10000) / 1000) == 0 || ((m_nConfigid % 10000) / 1000) == 2)
            {
                CMiscHelp.SetAvatarVisible(false);
            }
            else
            {
                CMiscHelp.SetAvatarVisible(true);
            }
        }
        else
        {
            CMiscHelp.SetAvatarVisible(true);
        }
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ShopBuying);
	}
	
	//选择取消
	void OnClose()
	{
        // Same avatar rule as OnConfirm, but no callback is made, so nothing is bought.
        if (m_nConfigid / 10000 == 6)
        {
            if (((m_nConfigid % 10000) / 1000) == 0 || ((m_nConfigid % 10000) / 1000) == 2)
            {
                CMiscHelp.SetAvatarVisible(false);
            }
            else
            {
                CMiscHelp.SetAvatarVisible(true);
            }
        }
        else
        {
            CMiscHelp.SetAvatarVisible(true);
        }
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ShopBuying);
	}
	
	/// <summary>
	/// Returns false while the icon resource is not yet available and shows the wait texture
	/// instead; the result feeds m_bLoad, so Update keeps calling until it returns true.
	/// </summary>
	private bool LoadItemIcon(int configID)
	{
		string strIconPath = CShopManager.GetIconPath(configID);
		UnityEngine.Object pObj = IResourceManager.GetInstance().CreateResource(strIconPath,true);
		if(null==pObj)
		{
			Texture2D itemTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
		
			if(null!=itemTexture)
			{
				m_uiTexture.mainTexture=itemTexture;
				// The placeholder turns once per second: its angle is 360 times the part of the
				// current second still to come, e.g. at 2.25 s it is 270.
				float deg = Time.timeSinceLevelLoad;
				deg = 360 - 360*(deg - Mathf.Floor(deg));
				
				m_uiTexture.transform.localEulerAngles = new Vector3(0,0,deg);
				m_uiTexture.gameObject.SetActive(true);
			}
			
			return false;
		}
		
		// The loaded object is cast directly to Texture2D, and the rotation is reset so the icon
		// is not left at a spinner angle.
		Texture2D itemIcon = (Texture2D)pObj;
		m_uiTexture.mainTexture = (Texture)itemIcon;
		
		m_uiTexture.transform.localEulerAngles = new Vector3(0,0,0);
		m_uiTexture.gameObject.SetActive(true);
		return true;
	}

    /// <summary>
    /// 当绑定钻石不足时候回调
    /// </summary>
    /// <param name="bConfirmed"></param>
    /// <param name="userData"></param>
    public void OnShowBindDiamondNotEnoughBack(bool bConfirmed, CDataArray userData)
    {
        // Cancel behaves exactly like OnClose.
        if(!bConfirmed)
        {
            OnClose();
            return;
        }
        if(bConfirmed)
        {
            // This payload stops after the payment type, four entries against six in OnConfirm, so
            // no coupon or price is passed on; the avatar is shown whatever the config id.
            CDataArray dataArr = new CDataArray();

            dataArr.Push(m_nConfigid);
            dataArr.Push(m_data.GetInt(1, 0));
            dataArr.Push(m_valid);
            dataArr.Push(m_payType);

            //活动商品的原价的修改
            CShopManager.GetInstance().SetActiveItemValidation(m_valid);
            //商城赠送
            shopSendGiftTarget.GetInstance().RefreshGiftPrice(m_valid);

            if (m_CallBack != null)
                m_CallBack(true, dataArr);
                     
            CMiscHelp.SetAvatarVisible(true);
            
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ShopBuying);
        }
       
    }
}
