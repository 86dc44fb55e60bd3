/*
 * Runs a renew dialog for an item the player owns. Init stores the goods and server ids, fills in
 * the name with its BuyDay count and the star level from the package item, clears the prices, and
 * starts loading the icon. Update retries the icon and the renew price each frame until each
 * succeeds; a price is accepted only when shopRenewItem's current info matches both ids. OnConfirm
 * checks readiness, any pending request and the currency, then sends RenewMyItem, and the panel
 * fades out. The static s_localPath, recorded on the first Init, lets the static callbacks find
 * this window again through the UI camera.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

public class uiRenewBox : MonoBehaviour 
{
	/// <summary>
	/// Root of the panel that the fade-out animates; it is also registered as the page's animation
	/// root.
	/// </summary>
	private GameObject m_uiRenewPanel;
	
	private UILabel m_uiGoodsName;
	private UILabel m_uiGoodsPrice;
	private UILabel m_uiRenewCost;
	private UILabel m_uiLevel;
	private UITexture m_uiGoodsIcon;
    private UISprite m_orignPriceIcon;
    private UISprite m_discountPriceIcon;
	
    private UILabel m_PriceDesc;
	
	private bool m_isDataReady;
	private bool m_isIconReady;
	/// <summary>
	/// Set when a renew request is sent and cleared only by Init, so later confirms are ignored
	/// until then.
	/// </summary>
	private bool m_isWaitingResult;
	
	private int m_goodsId;
	private int m_serverId;
	
	/// <summary>
	/// Discounted price worked out in LoadRenewData and checked against the player's currency in
	/// OnConfirm.
	/// </summary>
	private int m_renewCost;
	
	/// <summary>
	/// Normal icon scale, captured in Awake and restored after the wait texture has resized the
	/// icon.
	/// </summary>
	private Vector3 m_iconScale;
	
	void Awake()
	{
		m_goodsId = -1;
		m_serverId = -1;
		m_renewCost = 0;
		
		m_isDataReady = false;
		m_isIconReady = false;
		m_isWaitingResult = false;
		
		// m_uiGoodsIcon, m_PriceDesc and m_orignPriceIcon are assigned only in OnPageInit, so
		// OnPageInit has to run before this component's Awake.
		m_iconScale = m_uiGoodsIcon.transform.localScale;
        // Puts the original-price icon just right of the price description, using that label's
        // drawn pixel width.
        m_orignPriceIcon.transform.localPosition = new Vector3(m_PriceDesc.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(m_PriceDesc), m_orignPriceIcon.transform.localPosition.y, m_orignPriceIcon.transform.localPosition.z);
	}

    private bool isPageInit = false;
    public void OnPageInit()
    {
        if ( !isPageInit )
        {
            isPageInit = true;
            m_uiRenewPanel = transform.Find("uiRootMin/uiRoot").gameObject;
            m_uiGoodsName = transform.Find("uiRootMin/uiRoot/content/Information/goods_name").GetComponent<UILabel>();
            m_uiGoodsPrice = transform.Find("uiRootMin/uiRoot/content/Information/goods_price").GetComponent<UILabel>();
            m_uiRenewCost = transform.Find("uiRootMin/uiRoot/content/Information/GameObject/renew_cost").GetComponent<UILabel>();
            m_uiLevel = transform.Find("uiRootMin/uiRoot/content/Information/rank/level").GetComponent<UILabel>();
            m_uiGoodsIcon = transform.Find("uiRootMin/uiRoot/content/Pic/goods_icon").GetComponent<UITexture>();

            m_PriceDesc = transform.Find("uiRootMin/uiRoot/content/Information/price").GetComponent<UILabel>();
            m_orignPriceIcon = transform.Find("uiRootMin/uiRoot/content/Information/icon").GetComponent<UISprite>();
            m_discountPriceIcon = transform.Find("uiRootMin/uiRoot/content/Information/GameObject/icon1").GetComponent<UISprite>();

            CWndController.GetInstance().SetAnimationRoot(enumPersonPage.PersonPage_RenewBox, new GameObject[] { m_uiRenewPanel });
        }
    }
	
	void Update()
	{
		if (!m_isIconReady)
		{
			m_isIconReady = LoadIcon(m_goodsId);
		}
		
		if (!m_isDataReady)
		{
			m_isDataReady = LoadRenewData(m_goodsId, m_serverId);
		}
	}
	
	public void Init(int goodsId, int serverId)
	{
		m_goodsId = goodsId;
		m_serverId = serverId;
		
		// The ids are stored before this check; when the item is missing, the labels and flags are
		// left as they were.
		CItemBase item = CMyPackageManager.GetInstance().GetItemData(goodsId, serverId);
		if (null == item)
		{
			return;
		}
		
		string fmt = CTextHelp.GetInstance().GetText("RenewGoodsName");
		string goodsName = CShopConfig.GetInstance().GetName(m_goodsId); 
		int goodsDays = item.property.GetInt("BuyDay", 0);
		m_uiGoodsName.text = string.Format(fmt, goodsName, goodsDays);
		
		m_uiLevel.text = item.fashionStarValue.ToString();
		
		m_uiRenewCost.text = "";
		m_uiGoodsPrice.text = "";
		
		// Recorded once and shared by all instances; OnClose and OnFadeOutEnd are static and rely
		// on it to reach the window.
		if (null == s_localPath)
		{
			s_localPath = CMiscHelp.FindTransNameFromUICamera(transform);
		}
		
		m_isWaitingResult = false;
		
		// Forces Update to wait for renew info that matches the new ids.
		m_isDataReady = false;
		m_isIconReady = LoadIcon(m_goodsId);
	}
	
	static string s_localPath;
	
	bool LoadIcon(int goodsId)
	{
		string path = CShopManager.GetIconPath(goodsId);
		
		// A resource that is not a Texture2D also comes back null here and is treated as not
		// ready.
		Texture2D iconTexture = IResourceManager.GetInstance().CreateResource(path, false) as Texture2D;
		
		if (null == iconTexture)
		{
			Texture2D waitTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
			if (null != waitTexture)
			{
				m_uiGoodsIcon.mainTexture = waitTexture;
                float fCurrTime = Time.timeSinceLevelLoad;
                fCurrTime = 360.0f - 360.0f * (fCurrTime - Mathf.Floor(fCurrTime));
                m_uiGoodsIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, fCurrTime);
                // Sizes the spinner to the wait texture's pixel size; a successful load restores
                // m_iconScale.
                m_uiGoodsIcon.transform.localScale = new Vector3(waitTexture.width, waitTexture.height, 1.0f);
			}
			return false;
		}
		
		m_uiGoodsIcon.mainTexture = iconTexture;
		m_uiGoodsIcon.transform.localScale = m_iconScale;
        m_uiGoodsIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		return true;
	}
	
	bool LoadRenewData(int goodsId, int serverId)
	{
		//load for online cost
		CRenewItemInfo info = shopRenewItem.GetRenewItemInfo();
		// No info yet, or info for another item: report not ready so Update tries again next
		// frame.
		if (null == info || info.m_configId != goodsId || info.m_serverId != serverId)
		{
			return false;
		}
		
		// The diamond price takes precedence, and gold is used only when m_dCash is zero. If both
		// are zero, the price label stays empty, m_renewCost keeps its earlier value, and the data
		// still counts as ready.
		if (info.m_dCash != 0)
		{
            m_orignPriceIcon.spriteName = "icon_diamond";
            m_discountPriceIcon.spriteName = "icon_diamond";
			// m_discount works on a ten-point scale and the result is floored. For example, 200 *
			// 8 / 10 = 160, and 15 * 7 / 10 = 10.5 becomes 10.
			m_renewCost = Mathf.FloorToInt(info.m_dCash * info.m_discount / 10.0f);
			m_uiGoodsPrice.text = info.m_dCash.ToString();
		}
		else if (info.m_gCash != 0)
		{
            m_orignPriceIcon.spriteName = "Gold";
            m_discountPriceIcon.spriteName = "Gold";

			m_renewCost = Mathf.FloorToInt(info.m_gCash * info.m_discount / 10.0f);
			m_uiGoodsPrice.text = info.m_gCash.ToString();
		}
		m_uiRenewCost.text = m_renewCost.ToString();

        m_orignPriceIcon.transform.localScale = Vector3.one * 30;
        m_discountPriceIcon.transform.localScale = Vector3.one * 30;

        // With the icon scaled to 30, the price label starts 30 units right of the icon's
        // position.
        m_uiGoodsPrice.transform.localPosition = new Vector3(m_orignPriceIcon.transform.localPosition.x + m_orignPriceIcon.transform.localScale.x, m_uiGoodsPrice.transform.localPosition.y, m_uiGoodsPrice.transform.localPosition.z);		
		return true;
	}
    /// <summary>
    /// Static callback that ignores both arguments; it finds the window through s_localPath and
    /// sends it OnCancel, which starts the fade-out.
    /// </summary>
    public static void OnClose(bool bConfirmed, CDataArray userData)
    {
		Transform char_trans = CMiscHelp.FindTransFromUICamera(s_localPath);
		if (null == char_trans)
		{
			return;
		}
		
		char_trans.gameObject.SendMessage("OnCancel", SendMessageOptions.DontRequireReceiver);
    }
	public void OnConfirm()
	{		
		// Until matching renew info arrives, it only shows a hint.
		if (!m_isDataReady)
		{
			//waite for info end
            CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("Renew_Waite_GoodsInfo"), true);
			return;
		}
		
		if (m_isWaitingResult)
		{
			//current had a purchase
			return;
		}

		CRenewItemInfo info = shopRenewItem.GetRenewItemInfo();
        if (null == info)
        {
            return;
        }

        // Uses the same choice as LoadRenewData: gold when m_dCash is zero, otherwise diamond.
        enumCurrencyType currencyType = (info.m_dCash == 0 ? enumCurrencyType.GOLD : enumCurrencyType.DIAMOND);
		// If the currency check fails, the panel simply closes without sending a request.
		if (CurrencyGetManager.CheckCurrencyState(currencyType, m_renewCost))
		{
			m_isWaitingResult = true;
			shopRenewItem.RenewMyItem(m_goodsId, m_serverId);
            OnCancel();
			return;
		}
		
		OnCancel();
	}
    /// <summary>
    /// On confirm, it closes this panel and asks the UI camera to open the recharge window;
    /// DontRequireReceiver avoids an error if nothing handles the message.
    /// </summary>
    public void OnRecharge(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            OnCancel();
            Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();
            if (null != cam)
            {
                cam.gameObject.SendMessage("ShowRechargeWndInternal", CRechargeManager.enumRequestFrom.Other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

	public void OnCancel()
	{
		// OnFadeOutEnd runs when the fade-out animation finishes.
		CMiscHelp.PlayUIFadeOutAnim(m_uiRenewPanel, OnFadeOutEnd);
	}

	/// <summary>
	/// Static, so it finds the window through s_localPath; if the window is gone, nothing is
	/// hidden.
	/// </summary>
	private static void OnFadeOutEnd(bool firstCall, float fTimeDelta, int userData)
	{
		Transform trans = CMiscHelp.FindTransFromUICamera(s_localPath);
		if (null == trans)
		{
			return;
		}

		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RenewBox);
		// 隐藏出错提示信息框
		CRenewMsgBoxControl.GetIntance().CloseRenewBox();
	}
}
