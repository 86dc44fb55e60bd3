/*
 * Quantity picker window for buying or using an item. One of three OpenWnd overloads fills the
 * name, price, cash icons and a starting amount. Every later change to the amount goes through
 * UpdateAmount, which clamps it and refreshes the count and total labels. The +/- buttons step by
 * one on a click, and holding them lets Update step by ten on a timer that speeds up after five
 * seconds. OnConfirm passes config id, amount and index to the handlers stored by SetListener,
 * after checking bound-diamond funds in one shop case.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;

public class AmountWnd : MonoBehaviour
{
    /// <summary>
    /// Signature of the three-argument listener; OnConfirm and OnComfirBuyUseDimond call it with
    /// the config id, the clamped amount and the item index.
    /// </summary>
    public delegate void OnConfirmAmount(int configId, long amount, int index);

    /// <summary>
    /// Buy listener that also receives a cash type: OnConfirm passes m_cashType, while
    /// OnComfirBuyUseDimond passes 5.
    /// </summary>
    public delegate void OnConfirmBuyAmount(int configId, long amount, int index, int cashType);

    /// <summary>
    /// OnCancelAndClose calls this without a null check, so one SetListener overload must have run
    /// before the cancel button can be clicked.
    /// </summary>
    public delegate void OnCancelAndExit();

    private AmountWnd amountWnd;

	private UITexture m_ItemIcon;
	private UILabel m_ItemName;
	private UILabel m_ItemPrice;
	private UILabel m_TotalPrice;
	private UILabel m_ItemCountInBox;
	private Transform m_Buy;
    private UILabel m_ItemCountInBar;
    private UILabel m_LabelUseTip;
    private UISprite m_CashIcon_0;
    private UISprite m_CashIcon_1;
    private UILabel m_BtnOkText;
    private Transform m_PayWayRoot;
    /// <summary>
    /// Two pay-way markers: OnClkDimond shows index 0 and OnClkBindDimond shows index 1. OnConfirm
    /// reads an active index 1 as the bound-diamond choice.
    /// </summary>
    private Transform[] m_paywayPoints;

    int m_configId;
    long m_amount;
    /// <summary>
    /// Unit price; totals are m_amount * m_price, computed as long because m_amount is long.
    /// </summary>
    int m_price;
    bool m_bDiamond;
    string m_iconPath;
    OnConfirmAmount m_confirmHandler;
    OnConfirmBuyAmount m_buyconfirmHandler;
    OnCancelAndExit m_cancelHandler;
    /// <summary>
    /// Milliseconds since the last repeat step while a button is held; each step subtracts 100 or
    /// 50 instead of resetting to zero.
    /// </summary>
    long m_pressTime;
    /// <summary>
    /// Total milliseconds the button has been held; after 5000 it switches Update to the faster
    /// repeat rate.
    /// </summary>
    long m_pressTime_1;
    bool m_pressAdd;
    bool m_pressSubtrac;
    int m_itemIndex;
    /// <summary>
    /// Passed to the buy listener. It is 0 after a buy-mode open of the int-count overload, 5 after
    /// OnClkDimond and 14 after OnClkBindDimond.
    /// </summary>
    int m_cashType;
    string m_userPropPrompt = null;

    bool isUseProp = false;
    /// <summary>
    /// Extra cap from owned stock, affordability or guild contribution. UpdateAmount applies it
    /// only when it is positive, so -1 or 0 leaves m_MaxNum as the only upper bound.
    /// </summary>
    long m_propCount = -1;
    bool isPageInit;
    int m_totalPrice;

    /// <summary>
    /// Hard upper bound for the amount. OnPageInit sets it to 999 only on the first init, so a
    /// SetMax made before the first OpenWnd is overwritten, and a later one persists across opens.
    /// </summary>
    long m_MaxNum;

    /// <summary>
    /// Resolves the child widgets by fixed paths once, guarded by isPageInit; each OpenWnd calls
    /// this first so the widget fields exist before they are written.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_MaxNum = 999;
            m_Buy = transform.Find("uiRootMin/buy");
            // The use-confirm prompt is fetched from the text table only while the field is still
            // null.
            if (null == m_userPropPrompt)
            {
                m_userPropPrompt = CTextHelp.GetInstance().GetText("WndPackage_Prop_UseConfirm");
            }
            m_LabelUseTip = transform.Find("uiRootMin/label_UseText").GetComponent<UILabel>();
            m_LabelUseTip.text = m_userPropPrompt;
            m_ItemIcon = transform.Find("uiRootMin/icon").GetComponent<UITexture>();
            m_ItemName = transform.Find("uiRootMin/label_Name").GetComponent<UILabel>();
            m_ItemPrice = transform.Find("uiRootMin/buy/label_UnitPrice").GetComponent<UILabel>();
            m_TotalPrice = transform.Find("uiRootMin/buy/label_TotalPrice").GetComponent<UILabel>();
            m_ItemCountInBox = transform.Find("uiRootMin/label_PropsCount").GetComponent<UILabel>();
            m_ItemCountInBar = transform.Find("uiRootMin/buy/label_Num").GetComponent<UILabel>();
            m_CashIcon_0 = transform.Find("uiRootMin/buy/goldIcon1").GetComponent<UISprite>();
            m_CashIcon_1 = transform.Find("uiRootMin/buy/goldIcon2").GetComponent<UISprite>();
            m_BtnOkText = transform.Find("uiRootMin/confirmButton/root/label").GetComponent<UILabel>();
            m_BtnOkText.text = CTextHelp.GetInstance().GetText("localization_confirm");

            m_PayWayRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/buy/paywayroot");
            m_paywayPoints = new Transform[2];
            m_paywayPoints[0] = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/buy/paywayroot/point1");
            m_paywayPoints[1] = CMiscHelp.GetChildComponent<Transform>(this.transform, "uiRootMin/buy/paywayroot/point2"); 
        }
    } 
    void OnPageShow()
    { 
    }  

    public UITexture GetItemIcon()
    {
        return m_ItemIcon;
    }

    public void SetListener(OnConfirmAmount confirmHandler, OnCancelAndExit cancelHandler)
    {
        m_confirmHandler = confirmHandler;
        m_cancelHandler = cancelHandler;
    }

    public void SetListener(OnConfirmBuyAmount confirmHandler, OnCancelAndExit cancelHandler)
    {
        m_buyconfirmHandler = confirmHandler;
        m_cancelHandler = cancelHandler;
    }

    /// <summary>
    /// Changes the cap only; the shown amount is not re-clamped until the next UpdateAmount.
    /// </summary>
    public void SetMax(long max)
    {
        m_MaxNum = max;
    }

	// Use this for initialization
	void Start () 
	{
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
        m_pressSubtrac = false;
        // m_itemIndex drops to -1 only if no OpenWnd has run yet, so an index set by an OpenWnd
        // before Start is kept.
        if (!isPageInit)
        {
            m_itemIndex = -1;
        }
	}

    void Update()
    {
        // A hidden icon means LoadTexture found no texture at m_iconPath, so the load is retried
        // every frame until it succeeds.
        if (!m_ItemIcon.gameObject.activeSelf)
        {
            LoadTexture();
        }

        // The first step fires after 1100 ms held. Subtracting 100 leaves about 1000, so further
        // steps follow every 100 ms. After 5 s the threshold is 1050 and 50 is subtracted, so
        // steps come about every 50 ms. Each step adds 10.
        if (m_pressAdd)         
        {
            m_pressTime += (long)(Time.deltaTime * 1000);
            m_pressTime_1 += (long)(Time.deltaTime * 1000);
            if (m_pressTime_1 > 5000)
            {
                if (m_pressTime > 1050)
                {
                    UpdateAmount(m_amount + 10);
                    m_pressTime -= 50;
                } 
            }
            else
            {
                if (m_pressTime > 1100)
                {
                    UpdateAmount(m_amount + 10);
                    m_pressTime -= 100;
                } 
            }
        }

        // Same timing as the + branch, stepping down by 10; UpdateAmount keeps the result at 1 or
        // more.
        if (m_pressSubtrac)         
        {
            m_pressTime += (long)(Time.deltaTime * 1000);
            m_pressTime_1 += (long)(Time.deltaTime * 1000);
            if (m_pressTime_1 > 5000)
            {
                if (m_pressTime > 1050)
                {
                    UpdateAmount(m_amount - 10);
                    m_pressTime -= 50;
                }
            }
            else
            {
                if (m_pressTime > 1100)
                {
                    UpdateAmount(m_amount - 10);
                    m_pressTime -= 100;
                }
            }
        } 
    }
    
    /// <summary>
    /// Requests m_MaxNum; UpdateAmount lowers it further to m_propCount when that is positive.
    /// </summary>
    void OnClkMax()
    {
        UpdateAmount(m_MaxNum); 
    }

    // “+1”按钮单点操作
    void OnAdd()
    {
        UpdateAmount(m_amount + 1);
    }

    /// <summary>
    /// Starts the hold timers from zero and clears the subtract flag, so only one direction repeats
    /// at a time.
    /// </summary>
    void OnPressAdd()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = true;
        m_pressSubtrac = false;
    }

    void OnReleaseAdd()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;   
    }

    void OnSubtract()
    {
        UpdateAmount(m_amount - 1);
    }

    void OnPressSubtract()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
        m_pressSubtrac = true; 
    }

    void OnReleaseSubtract()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressSubtrac = false; 
    }
	  
    /// <summary>
    /// The bound-diamond check runs only outside use mode, on the shop page, with the pay-way row
    /// shown and its second point active. If the check fails, a message box replaces the direct
    /// call, and the listeners run from OnComfirBuyUseDimond only if the user accepts.
    /// </summary>
    void OnConfirm()
    {
        if(!isUseProp && CWndController.GetInstance().ActivePage == enumPersonPage.PersonPage_Shop && m_PayWayRoot.gameObject.activeSelf && m_paywayPoints[1].gameObject.activeSelf == true)
        {
            bool bCheck = CurrencyGetManager.CheckCurrencyState(enumCurrencyType.BINDDIAMOND, m_amount * m_price);
            if (!bCheck)
            {
                string text = CTextHelp.GetInstance().GetText("send_equipment_need_more_money_binddiamond");
                // The arguments are total cost, current bound-diamond balance and shortfall;
                // amount 3 at price 20 with balance 45 gives 60, 45 and 15.
                text = string.Format(text, m_amount*m_price, CurrencyGetManager.BindDiamond.CurValue, m_amount*m_price - CurrencyGetManager.BindDiamond.CurValue);
                ZaldaDor.Framework.Misc.CMiscHelp.ShowMessageBox(ZaldaDor.enumMsgBoxType.enumMsgBox_AcceptCancel, text, new ZaldaDor.OnMsgBoxClkCallBack(OnComfirBuyUseDimond));
                return;
            }
        }
        if (null != m_confirmHandler)
		{
			m_confirmHandler(m_configId, m_amount, m_itemIndex);
		}
        if (null != m_buyconfirmHandler)
        {
            m_buyconfirmHandler(m_configId, m_amount, m_itemIndex, m_cashType);
        }
    }

    void OnCancelAndClose()
    {
		m_cancelHandler();
    }

    /// <summary>
    /// Loads a prefab through the resource manager and returns its UIAtlas, or null when the load
    /// yields no GameObject.
    /// </summary>
    UIAtlas _GetAtlas(string path)
    {
        GameObject go = IHelp.GetResManager().CreateResource(path) as GameObject;
        if (null != go)
        {
            return go.GetComponent<UIAtlas>();
        }


        return null;
    }
    /// <summary>
    /// isUseProp is set on each call here from the active page and the parent, so use mode holds
    /// only for the call that chose it.
    /// </summary>
    public void OpenWnd(int configId, int price, int count, string name, string iconPath, int index, bool bDiamond,int canUseBindDiamond)
    {
        OnPageInit();
        if (CWndController.GetInstance().ActivePage == enumPersonPage.PersonPage_MyPackage || transform.parent.name == "Wnd_SimplePackage")
        {
            isUseProp = true;
        }
        else
        {
            isUseProp = false;
        }
        // Fields from an earlier open, including hold flags and timers, are overwritten so a
        // reopened window starts from the new arguments.
        this.gameObject.SetActive(true);
        m_price = price;
        m_amount = count;
        m_configId = configId;
        m_iconPath = iconPath;
		m_itemIndex = index;
        m_ItemName.text = name;
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
        m_pressSubtrac = false;
		m_bDiamond = bDiamond;

		// Buy mode: m_propCount becomes -1 so only m_MaxNum caps the amount, and the cash type
		// resets to 0 before any pay-way choice.
		if (!isUseProp)
		{
            CMiscHelp.SetActive(m_LabelUseTip,false);
            m_propCount = -1;
            m_cashType = 0;
            CMiscHelp.SetActive(m_Buy, true);
			m_ItemPrice.text = m_price.ToString();



			UIAtlas atlas = _GetAtlas("ui/personal/avatar/propsBuy");
			m_CashIcon_0.atlas = atlas;
            m_CashIcon_1.atlas = atlas;
			if (m_bDiamond)
			{
                CMiscHelp.SetActive(m_PayWayRoot, false);
                m_CashIcon_0.spriteName = "icon_diamond"; 
				m_CashIcon_1.spriteName = "icon_diamond";
                // Bound diamond is offered only when the caller passes 1 and the active page is
                // not the send-equipment page. The pay-way row is then shown and OnClkBindDimond
                // preselects it, setting cash type 14.
                if (canUseBindDiamond == 1 && 
                    CWndController.GetInstance().ActivePage != enumPersonPage.PersonPage_SendEquip)
                {
                    m_CashIcon_0.spriteName = "icon_bangzuan"; 
                    m_CashIcon_1.spriteName = "icon_bangzuan";

                    CMiscHelp.SetActive(m_PayWayRoot, true);
                    OnClkBindDimond();
                }
			}
			else
			{
                m_CashIcon_0.spriteName = "goldIcon";
                m_CashIcon_1.spriteName = "goldIcon";
                CMiscHelp.SetActive(m_PayWayRoot, false);
			}
		}
		else
		{
			m_ItemPrice.text = m_userPropPrompt;
            CMiscHelp.SetActive(m_Buy, false);

            CMiscHelp.SetActive(m_LabelUseTip, true);
			
			m_amount = 1;// 使用道具不允许输入数量
			// The owned count becomes the cap, so + and max cannot exceed the number held.
			m_propCount = count;
		}
        LoadTexture();
        UpdateAmount(m_amount);
    }

    /// <summary>
    /// Open without a pay-way choice; it leaves isUseProp and m_cashType as the previous open set
    /// them. In buy mode the cap is how many units the currency's PreValue covers.
    /// </summary>
    public void OpenWnd(int configId, int price, long count, string name, string iconPath, int index, bool bDiamond, bool IsBuyGoods)
    {
        OnPageInit();
        this.gameObject.SetActive(true);
        m_price = price;
        m_amount = count;
        m_configId = configId;
        m_iconPath = iconPath;
        m_itemIndex = index;
        m_ItemName.text = name;
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
        m_pressSubtrac = false;

        if (IsBuyGoods)
        {
            CMiscHelp.SetActive(m_LabelUseTip, false);
            CMiscHelp.SetActive(m_Buy, true);
            m_ItemPrice.text = m_price.ToString();
            m_bDiamond = bDiamond;

            UIAtlas atlas = _GetAtlas("ui/personal/avatar/propsBuy");
            m_CashIcon_0.atlas = atlas;
            m_CashIcon_1.atlas = atlas;
            if (m_bDiamond)
            {
                m_CashIcon_0.spriteName = "icon_diamond"; 
                m_CashIcon_1.spriteName = "icon_diamond";
                // Integer division after the cast: a PreValue of 1000 at price 30 gives a cap of
                // 33.
                m_propCount = (int)CurrencyGetManager.Diamond.PreValue/price;
            }
            else
            {
                m_CashIcon_0.spriteName = "goldIcon";
                m_CashIcon_1.spriteName = "goldIcon";
                m_propCount = (int)CurrencyGetManager.Gold.PreValue / price;
            }
        }
        else
        {
            m_ItemPrice.text = m_userPropPrompt;
            CMiscHelp.SetActive(m_Buy, false);

            CMiscHelp.SetActive(m_LabelUseTip, true);

            m_amount = 1;// 使用道具不允许输入数量
            m_propCount = count; ;
        }
        LoadTexture();
        UpdateAmount(m_amount);
    }

    /// <summary>
    /// Guild-shop open: it takes a ready texture instead of a path and caps the amount by guild
    /// contribution over price. With contribution 250 and price 40 the cap is 6.
    /// </summary>
    public void OpenWnd(int configId, int price, long count, string name, Texture icon, int index)
    {
        OnPageInit();
        CMiscHelp.SetActive(m_LabelUseTip, false);
        this.gameObject.SetActive(true);
        int guildContribute = IHelp.GetMainRole().GetNetProperty().GetInt("GuildContribute", 0);
        m_propCount = guildContribute / price;
        m_price = price;
        m_amount = count;
        m_configId = configId;
        m_ItemIcon.mainTexture = icon;
        m_itemIndex = index;
        m_ItemName.text = name;
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
        m_pressSubtrac = false;

        m_ItemPrice.text = m_price.ToString();

        UIAtlas atlas = _GetAtlas("ui/personal/Guild/ALLGuildShop");
            m_CashIcon_0.atlas = atlas;
            m_CashIcon_1.atlas = atlas;
            m_CashIcon_0.spriteName = "GXD";
            m_CashIcon_1.spriteName = "GXD";


        UpdateAmount(m_amount);
    }

    // 选择支付方式
    void SetPayWayPointActive(int id)
    {
        for (int index = 0; index < m_paywayPoints.Length; index++)
        {
            CMiscHelp.SetActive(m_paywayPoints[index], false);
        }

        CMiscHelp.SetActive(m_paywayPoints[id], true);
    }

    void OnClkDimond()
    {
        m_CashIcon_0.spriteName = "icon_diamond"; 
        m_CashIcon_1.spriteName = "icon_diamond";
        m_cashType = 5;
        SetPayWayPointActive(0);
    }
    /// <summary>
    /// Index 1 marks bound diamond, and OnConfirm reads that index when it decides to check
    /// bound-diamond funds.
    /// </summary>
    void OnClkBindDimond()
    {
        m_cashType = 14;
        m_CashIcon_0.spriteName = "icon_bangzuan"; 
        m_CashIcon_1.spriteName = "icon_bangzuan";
        SetPayWayPointActive(1);
    }

    public long GetTotalPrice()
    {
        return m_amount * m_price;
    }

    /// <summary>
    /// Returns whether a Texture2D was loaded from m_iconPath. On failure it hides the icon object,
    /// which makes Update call this again each frame.
    /// </summary>
    bool LoadTexture()
    {
		Texture2D map = IResourceManager.GetInstance().CreateResource(m_iconPath) as Texture2D;
		if (null != map)
		{
            m_ItemIcon.mainTexture = map;
            m_ItemIcon.gameObject.SetActive(true);
            return true;
		}
		else
		{
            m_ItemIcon.gameObject.SetActive(false);
            return false;
		}
    }

    /// <summary>
    /// Clamps the request to the range 1 to m_MaxNum, then to m_propCount when that is positive,
    /// and writes the result to both count labels and the total. With max 999 and propCount 7, a
    /// request of 10 gives 7 and a request of 0 gives 1.
    /// </summary>
    void UpdateAmount(long newAmount)
    {
        if (newAmount < 1)
        {
            newAmount = 1;
        }
        else if (newAmount > m_MaxNum)
        {
            newAmount = m_MaxNum;
        }
        if (newAmount > m_propCount && m_propCount > 0)
        {
            newAmount = m_propCount;
        }

        m_amount = newAmount;
        m_ItemCountInBox.text = m_amount.ToString();
        m_ItemCountInBar.text = m_amount.ToString();
        m_TotalPrice.text = (m_amount * m_price).ToString();
        
    }

    /// <summary>
    /// Message box callback: on accept it calls the listeners with the current amount, and the buy
    /// listener gets 5, the value OnClkDimond sets, rather than m_cashType.
    /// </summary>
    void OnComfirBuyUseDimond(bool bConfirmed, ZaldaDor.CDataArray userData)
    {
        if(bConfirmed == true)
        {
            if (null != m_confirmHandler)
            {
                m_confirmHandler(m_configId, m_amount, m_itemIndex);
            }
            if (null != m_buyconfirmHandler)
            {
                m_buyconfirmHandler(m_configId, m_amount, m_itemIndex, 5);
            }

        }
    }
}
