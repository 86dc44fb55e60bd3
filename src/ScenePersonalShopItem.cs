/*
 * Runs one tile of a shop grid. The tile holds a category type and an index, and every frame it
 * fetches the matching CShopItemData from CShopManager. From that data it sets the icon, name,
 * price and currency icon, corner tag, rental-time tag, countdown, discount, coupon and quality
 * sign. OnPageInit caches the child widgets and must run before SetShopItemIndex, which resets the
 * per-item state and refreshes the tile at once. Selecting the tile tries on or previews the item
 * and shows an action row while hiding the tags; CShopManager's active index makes sure only one
 * tile shows its row. Buy, gift and link confirmations go through message-box callbacks that read
 * positional CDataArray values and send requests to the server.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class ScenePersonalShopItem : MonoBehaviour
{
	private GameObject m_UIRoot;

	private UITexture m_TextureIcon;

	private UILabel m_LabelName;

	private UILabel m_LabePrice;

	private UISprite m_IfOwned;

	private UILabel m_Ownedlabel;

	private UISprite m_BackGround;

	private Transform m_ItemAcitveLight;

	private UISprite m_CashIcon;

	private UILabel m_Fashion;

	private GameObject m_Empty;

	private GameObject m_ActiveRoot;

	private GameObject m_BtnShopCart;

	private GameObject m_BtnDetail;

	private GameObject m_BtnSendGift;

	private GameObject m_btnBuyInEntityShop;

	private GameObject m_FashionTag;

	private UISprite m_uiVip;

	private UILabel m_VipLabel;

	/// <summary>
	/// Holds signs q2 to q5 at indices 0 to 3. SetQuality relies on this order when it maps a level
	/// to index level - 2.
	/// </summary>
	private GameObject[] m_QualitySign;

	private GameObject m_uiTimeobj;

	private UILabel m_Labeltime;

	private UILabel m_LabelCount;

	private UISprite m_uiTagBg;

	private GameObject m_uiStart;

	private GameObject m_CornerNewRoot;

	private GameObject m_CornerHOTRoot;

	private GameObject m_CornerTimeRoot;

	private GameObject m_CornerLimitRoot;

	private GameObject m_CornerGroupRoot;

	private GameObject m_CornerLimitPRoot;

	private GameObject m_TimeSeven;

	private GameObject m_TimeThirty;

	private GameObject m_TimeForever;

	private Transform m_discountroot;

	private UILabel m_discountlabel;

	private UILabel m_couponlabel;

	private Transform m_TimeRoot;

	/// <summary>
	/// Server ID of the item whose quality sign was last set. Update calls SetQuality only when the
	/// shown item's server ID differs from this value.
	/// </summary>
	private int shopItemId;

	/// <summary>
	/// True while Update should count m_leftTime down and redraw the hours, minutes and seconds
	/// label. UpdataTimeData sets it for a start time under one day. It is cleared when the time
	/// runs out or when a new item is assigned.
	/// </summary>
	private bool m_bChangeTime;

	/// <summary>
	/// Time until start, in milliseconds, because UpdataTimeData multiplies seconds by 1000. While
	/// it is positive, the timed-tag branches of Update show the start marker and the countdownBG2
	/// background.
	/// </summary>
	private long m_leftTime;

	/// <summary>
	/// Lets the child lookups in OnPageInit run only once, even though both Awake and outside
	/// callers may call it.
	/// </summary>
	private bool isPageInit;

	private Transform m_magicTag;

	private Transform CanEmbed;

	private UITexture m_JewelIcon;

	private UILabel m_JewelLevel;

	private bool m_jewelIconDone;

	private Transform m_composeTag;

	private Transform m_newTagEffectRoot;

	private Transform m_saleRoot;

	private UILabel m_orginalPrice;

	private UILabel m_saleDiscount;

	/// <summary>
	/// Stays false until LoadImage reports that the icon is settled, so Update retries the load
	/// every frame. It is reset whenever a new item is assigned.
	/// </summary>
	private bool m_bTextureDone;

	/// <summary>
	/// Category type and index passed to CShopManager.GetItem. Every handler fetches the item data
	/// again from these two values instead of keeping a copy.
	/// </summary>
	private int m_Type;

	private int m_Index;

	/// <summary>
	/// Last fashion value written by FreshFashion. The value -1 forces the next call to write the
	/// label.
	/// </summary>
	private int m_OldFashion;

	/// <summary>
	/// Set by SetShopItemIndex. If the index was assigned before Awake ran, Awake sees this flag
	/// and skips its defaults.
	/// </summary>
	private bool m_bIsInit;

	/// <summary>
	/// Caches the child widgets by fixed hierarchy paths. It must run before SetShopItemIndex,
	/// which uses these fields without null checks. Transform.Find returns null for a missing path,
	/// so a lookup followed directly by .gameObject or GetComponent fails with a null reference if
	/// the prefab hierarchy changes.
	/// </summary>
	public void OnPageInit()
	{
		if (!isPageInit)
		{
			isPageInit = true;
			m_UIRoot = base.transform.Find("itemUIRoot").gameObject;
			m_TextureIcon = base.transform.Find("itemUIRoot/icon").GetComponent<UITexture>();
			m_TimeSeven = base.transform.Find("timeList/time7").gameObject;
			m_TimeThirty = base.transform.Find("timeList/time30").gameObject;
			m_TimeForever = base.transform.Find("timeList/time999").gameObject;
			m_CornerNewRoot = base.transform.Find("itemUIRoot/CornerIconList/CornerIconNew").gameObject;
			m_CornerHOTRoot = base.transform.Find("itemUIRoot/CornerIconList/CornerIconHOT").gameObject;
			m_CornerTimeRoot = base.transform.Find("itemUIRoot/CornerIconList/CornerIconTime").gameObject;
			m_CornerLimitRoot = base.transform.Find("itemUIRoot/CornerIconList/CornerIconLimit").gameObject;
			m_CornerGroupRoot = base.transform.Find("itemUIRoot/CornerIconList/CornerIconGroup").gameObject;
			m_CornerLimitPRoot = base.transform.Find("itemUIRoot/CornerIconList/CornerIconLimitP").gameObject;
			m_TimeRoot = base.transform.Find("timeList");
			m_LabelName = base.transform.Find("itemUIRoot/Label_Name").GetComponent<UILabel>();
			m_LabePrice = base.transform.Find("itemUIRoot/Label_Price").GetComponent<UILabel>();
			m_IfOwned = base.transform.Find("itemUIRoot/icon_Owned").GetComponent<UISprite>();
			m_Ownedlabel = base.transform.Find("itemUIRoot/OwnedLabel").GetComponent<UILabel>();
			m_BackGround = base.transform.Find("Background").GetComponent<UISprite>();
			m_ItemAcitveLight = CMiscHelp.GetChildComponent<Transform>(base.transform, "active");
			m_CashIcon = base.transform.Find("icon_Gold").GetComponent<UISprite>();
			m_Fashion = base.transform.Find("itemUIRoot/Label_Fashion/Label_FashionNumStatic").GetComponent<UILabel>();
			m_Empty = base.transform.Find("Background-icon").gameObject;
			m_ActiveRoot = base.transform.Find("itemUIRoot/activeRoot").gameObject;
			m_BtnShopCart = base.transform.Find("itemUIRoot/activeRoot/Btn_shopcart").gameObject;
			m_BtnDetail = base.transform.Find("itemUIRoot/activeRoot/Btn_detail").gameObject;
			m_btnBuyInEntityShop = base.transform.Find("itemUIRoot/activeRoot/btn_entityShop").gameObject;
			m_BtnSendGift = base.transform.Find("itemUIRoot/activeRoot/Btn_gift").gameObject;
			m_FashionTag = base.transform.Find("itemUIRoot/Label_Fashion").gameObject;
			m_uiVip = base.transform.Find("itemUIRoot/icon_vip").GetComponent<UISprite>();
			m_VipLabel = base.transform.Find("itemUIRoot/vipLabel").GetComponent<UILabel>();
			// Slot i holds sign q(i+2). Keep this order, because SetQuality picks the slot as
			// level - 2.
			m_QualitySign = new GameObject[4];
			m_QualitySign[0] = base.transform.Find("quality/q2").gameObject;
			m_QualitySign[1] = base.transform.Find("quality/q3").gameObject;
			m_QualitySign[2] = base.transform.Find("quality/q4").gameObject;
			m_QualitySign[3] = base.transform.Find("quality/q5").gameObject;
			m_uiTimeobj = base.transform.Find("itemUIRoot/icon_Countdown2").gameObject;
			m_Labeltime = base.transform.Find("itemUIRoot/icon_Countdown2/Label_Name").GetComponent<UILabel>();
			m_LabelCount = base.transform.Find("itemUIRoot/Label_Remaining").GetComponent<UILabel>();
			m_uiTagBg = base.transform.Find("itemUIRoot/icon_Countdown2/icon_countdown").GetComponent<UISprite>();
			m_uiStart = base.transform.Find("itemUIRoot/icon_Countdown2/root").gameObject;
			m_discountroot = CMiscHelp.GetChildComponent<Transform>(base.transform, "itemUIRoot/discountroot");
			m_discountlabel = CMiscHelp.GetChildComponent<UILabel>(base.transform, "itemUIRoot/discountroot/discount");
			m_couponlabel = CMiscHelp.GetChildComponent<UILabel>(base.transform, "itemUIRoot/coupon");
			m_magicTag = CMiscHelp.GetChildComponent<Transform>(base.transform, "itemUIRoot/magic");
			CanEmbed = CMiscHelp.GetChildComponent<Transform>(base.transform, "itemUIRoot/magic/CanEmbed");
			m_JewelIcon = CMiscHelp.GetChildComponent<UITexture>(base.transform, "itemUIRoot/magic/Jewel");
			m_JewelLevel = CMiscHelp.GetChildComponent<UILabel>(base.transform, "itemUIRoot/magic/label");
			m_composeTag = CMiscHelp.GetChildComponent<Transform>(base.transform, "itemUIRoot/compose");
			m_newTagEffectRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "itemUIRoot/CornerIconList/CornerIconNew/1200");
			m_saleRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "sale");
			m_orginalPrice = CMiscHelp.GetChildComponent<UILabel>(base.transform, "sale/label_sale");
			m_saleDiscount = CMiscHelp.GetChildComponent<UILabel>(base.transform, "sale/label_sale 1");
		}
	}

	/// <summary>
	/// Writes the defaults only when SetShopItemIndex has not already run. Otherwise a type and
	/// index assigned before Awake would be lost.
	/// </summary>
	private void Awake()
	{
		if (!m_bIsInit)
		{
			m_Type = -1;
			m_Index = -1;
			m_OldFashion = -1;
			m_bTextureDone = false;
			m_bChangeTime = false;
			m_leftTime = 0L;
		}
		OnPageInit();
		// Runs SetQuality once so the quality signs are reset before any item is shown.
		SetQuality(ItemQuality.COUNT);
	}

	/// <summary>
	/// Points the tile at a new item. It clears the countdown, texture and fashion caches and hides
	/// the optional widgets, so nothing from the previous item stays on screen.
	/// </summary>
	public void SetShopItemIndex(int nType, int index)
	{
		m_Type = nType;
		m_Index = index;
		m_bTextureDone = false;
		m_OldFashion = -1;
		m_bIsInit = true;
		m_bChangeTime = false;
		m_leftTime = 0L;
		m_IfOwned.gameObject.SetActive(false);
		m_VipLabel.gameObject.SetActive(false);
		m_Ownedlabel.gameObject.SetActive(false);
		m_TextureIcon.gameObject.SetActive(false);
		m_uiTimeobj.SetActive(false);
		m_LabelCount.gameObject.SetActive(false);
		// The lookup also depends on whether the active shop model is male, so the same type and
		// index can resolve to different items.
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item != null)
		{
			m_LabelName.text = CShopConfig.GetInstance().GetName(item.modelID);
			// Only the GROUP, LIMTT, LIMTN and DAYLIMTN tags seed the countdown here. Items with
			// any other tag keep m_leftTime at 0.
			if (ItemTag.GROUP == item.itemTag || ItemTag.LIMTT == item.itemTag || ItemTag.LIMTN == item.itemTag || ItemTag.DAYLIMTN == item.itemTag)
			{
				UpdataTimeData(item.nStartTime, item.nLeftTime);
			}
		}
		else
		{
			// An empty name lets the name fallback near the end of Update fill it in later.
			m_LabelName.text = "";
		}
		// Refreshes right away instead of waiting for the next frame. OnMouseOut then closes any
		// action row left over from the previous item.
		Update();
		OnMouseOut();
	}

	/// <summary>
	/// Rebuilds the whole tile every frame from the current item data. An empty slot shows only the
	/// placeholder background. Otherwise the tile runs the countdown and sets the icon, corner tag,
	/// price, coupon, ownership widgets, discount, name and quality, in that order. It ends by
	/// hiding the tags again if the action row is open.
	/// </summary>
	private void Update()
	{
		// The New-tag effect shows only while the tile's world Y lies between -0.8 and 0.5. For
		// example, a tile scrolled to y = 0.6 loses the effect while the tile itself stays
		// visible.
		if (base.transform.position.y > -0.8f && base.transform.position.y < 0.5f)
		{
			CMiscHelp.SetActive(m_newTagEffectRoot, true);
		}
		else
		{
			CMiscHelp.SetActive(m_newTagEffectRoot, false);
		}
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		// With no item at this slot, the tile shows only its placeholder background, hides the
		// content, buttons, time tags, currency and quality signs, and returns early.
		if (item == null)
		{
			m_Empty.SetActive(true);
			m_UIRoot.SetActive(false);
			m_ActiveRoot.SetActive(false);
			m_TimeSeven.gameObject.SetActive(false);
			m_TimeThirty.gameObject.SetActive(false);
			m_TimeForever.gameObject.SetActive(false);
			m_CashIcon.gameObject.SetActive(false);
			int i = 0;
			for (int count = m_QualitySign.Length; i < count; i++)
			{
				CMiscHelp.SetActive(m_QualitySign[i].gameObject, false);
			}
			return;
		}
		// Counts down in milliseconds by the frame time. For example, 3725000 ms left gives 3725
		// s, which is 1 hour, 2 minutes and 5 seconds, formatted through the RightTime text.
		if (m_bChangeTime)
		{
			m_leftTime -= (long)(Time.deltaTime * 1000f);
			if (m_leftTime > 0)
			{
				long totalSeconds = m_leftTime / 1000;
				long hours = totalSeconds / 3600;
				long minutes = totalSeconds / 60 % 60;
				long seconds = totalSeconds % 60;
				string text = CTextHelp.GetInstance().GetText("RightTime");
				text = string.Format(text, hours, minutes, seconds);
				m_Labeltime.text = text;
			}
			else
			{
				// Once the time passes zero, counting stops and m_leftTime stays at or below zero.
				// The GROUP and LIMTT branches below then switch to the end-time label.
				m_bChangeTime = false;
			}
		}
		m_UIRoot.SetActive(true);
		m_Empty.SetActive(false);
		m_CashIcon.gameObject.SetActive(true);
		m_uiVip.gameObject.SetActive(item.itemVip);
		m_VipLabel.gameObject.SetActive(item.itemVip);
		// LoadImage returns false while the icon is still loading, so this keeps retrying on later
		// frames.
		if (!m_bTextureDone)
		{
			m_bTextureDone = LoadImage(item.modelID, item.itemServerID);
		}
		// Each recognised tag turns on exactly one corner icon. An unrecognised tag hides all six.
		if (ItemTag.NEW == item.itemTag)
		{
			m_CornerNewRoot.SetActive(true);
			m_CornerHOTRoot.SetActive(false);
			m_CornerTimeRoot.SetActive(false);
			m_CornerLimitRoot.SetActive(false);
			m_CornerGroupRoot.SetActive(false);
			m_CornerLimitPRoot.SetActive(false);
		}
		else if (ItemTag.HOT == item.itemTag)
		{
			m_CornerNewRoot.SetActive(false);
			m_CornerHOTRoot.SetActive(true);
			m_CornerTimeRoot.SetActive(false);
			m_CornerLimitRoot.SetActive(false);
			m_CornerGroupRoot.SetActive(false);
			m_CornerLimitPRoot.SetActive(false);
		}
		else if (ItemTag.GROUP == item.itemTag)
		{
			m_CornerNewRoot.SetActive(false);
			m_CornerHOTRoot.SetActive(false);
			m_CornerTimeRoot.SetActive(false);
			m_CornerLimitRoot.SetActive(false);
			m_CornerGroupRoot.SetActive(true);
			m_CornerLimitPRoot.SetActive(false);
			m_uiTimeobj.SetActive(true);
			m_LabelCount.gameObject.SetActive(true);
			m_LabelCount.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum"), item.nleftNum);
			// While a start time is pending, the start marker and the countdownBG2 background
			// show. Otherwise the end-time label is rebuilt from nLeftTime every frame, with
			// countdownBG.
			if (m_leftTime > 0)
			{
				m_uiStart.SetActive(true);
				m_uiTagBg.spriteName = "countdownBG2";
			}
			else
			{
				UpdataTimeData(0, item.nLeftTime);
				if (m_uiStart != null)
				{
					m_uiStart.SetActive(false);
				}
				if (m_uiTagBg != null)
				{
					m_uiTagBg.spriteName = "countdownBG";
				}
			}
		}
		else if (ItemTag.LIMTT == item.itemTag)
		{
			m_CornerNewRoot.SetActive(false);
			m_CornerHOTRoot.SetActive(false);
			m_CornerTimeRoot.SetActive(true);
			m_CornerLimitRoot.SetActive(false);
			m_CornerGroupRoot.SetActive(false);
			m_CornerLimitPRoot.SetActive(false);
			m_uiTimeobj.SetActive(true);
			if (m_leftTime > 0)
			{
				if (m_uiStart != null)
				{
					m_uiStart.SetActive(true);
				}
				if (m_uiTagBg != null)
				{
					m_uiTagBg.spriteName = "countdownBG2";
				}
			}
			else
			{
				UpdataTimeData(0, item.nLeftTime);
				CMiscHelp.SetActive(m_uiStart, false);
				if (m_uiTagBg != null)
				{
					m_uiTagBg.spriteName = "countdownBG";
				}
			}
		}
		else if (ItemTag.LIMTN == item.itemTag || ItemTag.DAYLIMTN == item.itemTag)
		{
			m_CornerNewRoot.SetActive(false);
			m_CornerHOTRoot.SetActive(false);
			m_CornerTimeRoot.SetActive(false);
			m_CornerLimitRoot.SetActive(true);
			m_CornerGroupRoot.SetActive(false);
			m_CornerLimitPRoot.SetActive(false);
			m_LabelCount.gameObject.SetActive(true);
			// For LIMTN and DAYLIMTN, the time object shows only while a start time is pending.
			// The remaining-count label shows in both cases.
			if (m_leftTime > 0)
			{
				if (m_uiStart != null)
				{
					m_uiStart.SetActive(true);
				}
				if (m_uiTagBg != null)
				{
					m_uiTagBg.spriteName = "countdownBG2";
				}
				if (m_uiTimeobj != null)
				{
					m_uiTimeobj.SetActive(true);
				}
			}
			else
			{
				CMiscHelp.SetActive(m_uiTimeobj, false);
			}
			if (m_LabelCount != null)
			{
				m_LabelCount.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum"), item.nleftNum);
			}
		}
		else if (ItemTag.LIMTP == item.itemTag)
		{
			m_CornerNewRoot.SetActive(false);
			m_CornerHOTRoot.SetActive(false);
			m_CornerTimeRoot.SetActive(false);
			m_CornerLimitRoot.SetActive(false);
			m_CornerGroupRoot.SetActive(false);
			m_CornerLimitPRoot.SetActive(true);
		}
		else
		{
			m_CornerNewRoot.SetActive(false);
			m_CornerHOTRoot.SetActive(false);
			m_CornerTimeRoot.SetActive(false);
			m_CornerLimitRoot.SetActive(false);
			m_CornerGroupRoot.SetActive(false);
			m_CornerLimitPRoot.SetActive(false);
		}
		// itemLife values 999, 30 and 7 pick the time tag and the price source. Any other itemLife
		// leaves the price label, the currency icon and the time tags as they were.
		if (item.itemLife == 999)
		{
			m_TimeSeven.gameObject.SetActive(false);
			m_TimeThirty.gameObject.SetActive(false);
			m_TimeForever.gameObject.SetActive(true);
			if ((int)enumShopClothingType.enumShopClothingType_activity == m_Type)
			{
				// A gold price of zero falls back to the diamond price. CanBuyUseBindDiamond equal
				// to 1 replaces the diamond icon with the bind-diamond icon.
				if (item.itemPrice == 0)
				{
					m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.itemDiamond);
					if (item.CanBuyUseBindDiamond == 1)
					{
						m_CashIcon.spriteName = "icon_bangzuan";
					}
					else
					{
						m_CashIcon.spriteName = "diamondIcon";
					}
				}
				else
				{
					m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.itemPrice);
					m_CashIcon.spriteName = "goldIcon";
				}
			}
			else if (item.permanentCoinPrise == 0)
			{
				m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.permanentDiamondPrise);
				if (item.CanBuyUseBindDiamond == 1)
				{
					m_CashIcon.spriteName = "icon_bangzuan";
				}
				else
				{
					m_CashIcon.spriteName = "diamondIcon";
				}
			}
			else
			{
				m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.permanentCoinPrise);
				m_CashIcon.spriteName = "goldIcon";
			}
		}
		else if (item.itemLife == 30)
		{
			m_TimeSeven.gameObject.SetActive(false);
			m_TimeThirty.gameObject.SetActive(true);
			m_TimeForever.gameObject.SetActive(false);
			if ((int)enumShopClothingType.enumShopClothingType_activity == m_Type)
			{
				if (item.itemPrice == 0)
				{
					m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.itemDiamond);
					if (item.CanBuyUseBindDiamond == 1)
					{
						m_CashIcon.spriteName = "icon_bangzuan";
					}
					else
					{
						m_CashIcon.spriteName = "diamondIcon";
					}
				}
				else
				{
					m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.itemPrice);
					m_CashIcon.spriteName = "goldIcon";
				}
			}
			else if (item.permanentCoinPrise == 0)
			{
				m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.permanentDiamondPrise);
				if (item.CanBuyUseBindDiamond == 1)
				{
					m_CashIcon.spriteName = "icon_bangzuan";
				}
				else
				{
					m_CashIcon.spriteName = "diamondIcon";
				}
			}
			else
			{
				m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.permanentCoinPrise);
				m_CashIcon.spriteName = "goldIcon";
			}
		}
		else if (item.itemLife == 7)
		{
			m_TimeSeven.gameObject.SetActive(true);
			m_TimeThirty.gameObject.SetActive(false);
			m_TimeForever.gameObject.SetActive(false);
			if (item.itemPrice == 0)
			{
				m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.itemDiamond);
				if (item.CanBuyUseBindDiamond == 1)
				{
					m_CashIcon.spriteName = "icon_bangzuan";
				}
				else
				{
					m_CashIcon.spriteName = "diamondIcon";
				}
			}
			else
			{
				m_LabePrice.text = CMiscHelp.ToCacheFormatFull(item.itemPrice);
				m_CashIcon.spriteName = "goldIcon";
			}
		}
		// The coupon label shows only when the owned icon is hidden and DeductBindDiamond is
		// nonzero. The owned icon is updated further down, so this check reads the state it had
		// after the previous frame.
		if (!m_IfOwned.gameObject.activeSelf)
		{
			if (item.DeductBindDiamond != 0)
			{
				CMiscHelp.SetActive(m_couponlabel, true);
				if (m_couponlabel != null)
				{
					m_couponlabel.text = string.Format(CTextHelp.GetInstance().GetText("BindDiamondCoupon", string.Empty), item.DeductBindDiamond);
				}
			}
			else
			{
				CMiscHelp.SetActive(m_couponlabel, false);
			}
		}
		else
		{
			CMiscHelp.SetActive(m_couponlabel, false);
		}
		// Clothing and personal items show the cart button only when the item is not owned, and
		// they show the owned icon and label when it is. Any other item always keeps the cart
		// button.
		bool isClothing = CShopManager.IsClothing(item.modelID);
		if (isClothing)
		{
			m_BtnShopCart.SetActive(!item.itemOwnd);
			m_FashionTag.SetActive(true);
			m_IfOwned.gameObject.SetActive(item.itemOwnd);
			m_Ownedlabel.gameObject.SetActive(item.itemOwnd);
			m_Fashion.text = item.itemFashion.ToString();
			// The gem-embed tag needs both the config flag and a part ID from the fixed list. The
			// jewel level label stays hidden in that case.
			if (CShopConfig.GetInstance().CanEmbed_Gem(item.modelID))
			{
				int partId = CItemManager.GetInstance().GetPartIDByClothConfigID(item.modelID);
				if (partId != 2 && partId != 7 && partId != 13 && partId != 15 && partId != 80 && partId != 81)
				{
					CMiscHelp.SetActive(m_magicTag, false);
					CMiscHelp.SetActive(CanEmbed, false);
				}
				else
				{
					CMiscHelp.SetActive(m_magicTag, true);
					CMiscHelp.SetActive(CanEmbed, true);
					CMiscHelp.SetActive(m_JewelLevel, false);
				}
			}
			else
			{
				CMiscHelp.SetActive(m_magicTag, false);
				CMiscHelp.SetActive(CanEmbed, false);
			}
		}
		else if (CShopManager.isPersonal(item.modelID))
		{
			CMiscHelp.SetActive(m_BtnShopCart, !item.itemOwnd);
			CMiscHelp.SetActive(m_magicTag, false);
			m_IfOwned.gameObject.SetActive(item.itemOwnd);
			m_Ownedlabel.gameObject.SetActive(item.itemOwnd);
			m_Fashion.text = item.itemFashion.ToString();
		}
		else
		{
			m_BtnShopCart.SetActive(true);
			m_FashionTag.SetActive(false);
			CMiscHelp.SetActive(m_magicTag, false);
			CDataProperty localProperty = CPropManager.GetLocalProperty(item.modelID);
			if (localProperty != null)
			{
				localProperty.GetInt("compose");
			}
			CDataProperty localProperty2 = CPropManager.GetLocalProperty(item.modelID);
			if (localProperty2 != null && localProperty2.GetInt("giftPackage") == 1)
			{
				m_BtnShopCart.SetActive(true);
			}
		}
		// The discount applies only when it is strictly between 0 and 1. The original price is the
		// one the branches above show, taken from the item data (the permanent prices but for type
		// 71 and 7-day items). For example, 200 with a discount of 0.8 gives 160.
		if (item.DisCount > 0f && item.DisCount < 1f)
		{
			CMiscHelp.SetActive(m_discountroot, false);
			CMiscHelp.SetActive(m_saleRoot, true);
			float originalPrice = ((int)enumShopClothingType.enumShopClothingType_activity == m_Type || 7 == item.itemLife) ? ((item.itemPrice == 0) ? item.itemDiamond : item.itemPrice) : ((item.permanentCoinPrise == 0) ? item.permanentDiamondPrise : item.permanentCoinPrise);
			float discountedPrice = originalPrice * item.DisCount;
			m_orginalPrice.text = CMiscHelp.ToCacheFormatFull((int)originalPrice);
			string arg = CMiscHelp.ToCacheFormatFull((int)discountedPrice);
			m_LabePrice.text = string.Format(CMiscConfig.GetInstance().GetValue("DiscountPirce", string.Empty), arg);
			if (CMiscConfig.GetInstance().GetValue("WishShowDiscountFormat") == "minusdiscount")
			{
				// DisCount is a price multiplier. With 0.8, the minusdiscount format shows 20 (the
				// percentage taken off), while the default format shows 8 (the multiplier times
				// ten).
				m_discountlabel.text = string.Format(CTextHelp.GetInstance().GetText("Discount_Other", string.Empty), (1f - item.DisCount) * 100f);
				m_saleDiscount.text = string.Format(CTextHelp.GetInstance().GetText("DiscountWithoutColor_Other", string.Empty), (1f - item.DisCount) * 100f);
			}
			else
			{
				m_discountlabel.text = string.Format(CTextHelp.GetInstance().GetText("Discount", string.Empty), item.DisCount * 10f);
				m_saleDiscount.text = string.Format(CTextHelp.GetInstance().GetText("DiscountWithoutColor", string.Empty), item.DisCount * 10f);
			}
			CMiscHelp.SetActive(m_saleRoot, true);
		}
		else
		{
			CMiscHelp.SetActive(m_discountroot, false);
			CMiscHelp.SetActive(m_saleRoot, false);
		}
		// Fills in a missing name: non-clothing items use the local property "name", and clothing
		// uses the shop config.
		if (string.IsNullOrEmpty(m_LabelName.text))
		{
			if (!isClothing)
			{
				CDataProperty localProperty3 = CPropManager.GetLocalProperty(item.modelID);
				m_LabelName.text = ((localProperty3 != null) ? localProperty3.GetWideStr("name", " ") : "");
			}
			else
			{
				m_LabelName.text = CShopConfig.GetInstance().GetName(item.modelID);
			}
		}
		// The quality sign changes only when a different server ID appears, so unchanged frames
		// skip the loop in SetQuality.
		if (item.itemServerID != shopItemId)
		{
			shopItemId = item.itemServerID;
			SetQuality(item.qualityLevel);
		}
		// When a compose formula has arrived and this tile is the active one, the flag is cleared
		// before the try-on. Other tiles therefore skip it, and it runs only once.
		if (CFragmentManager.GetInstance().IsComposeFormulaReceived && CShopManager.GetInstance().GetActiveItem() == m_Index)
		{
			CFragmentManager.GetInstance().IsComposeFormulaReceived = false;
			OnClkItem();
		}
		// The corner tags and labels above are turned back on every frame, so this hides them
		// again while the action row is open.
		ControyUiWhenActiveItem(m_ActiveRoot.activeSelf);
	}

	/// <summary>
	/// Takes times in seconds. A positive start time of at least one day shows a day count and does
	/// not count down. A shorter start time turns on the per-frame countdown. With no start time,
	/// the label shows how long until the end. m_leftTime always becomes the start time in
	/// milliseconds.
	/// </summary>
	private void UpdataTimeData(int nStartTime, int nEndTime)
	{
		m_leftTime = nStartTime * 1000L;
		if (nStartTime > 0)
		{
			// For example, 200000 seconds divided by 3600 and then by 24 gives 2 days. Anything
			// under 86400 seconds gives 0 and falls through to the countdown.
			int days = nStartTime / 3600 / 24;
			if (days > 0)
			{
				m_Labeltime.text = string.Format(CTextHelp.GetInstance().GetText("RightTime1"), days);
				return;
			}
			m_bChangeTime = true;
		}
		else
		{
			// An end time of zero or less leaves the label unchanged.
			if (nEndTime <= 0)
			{
				return;
			}
			// For example, 90000 s gives 1 day and picks OverDay. 7200 s gives 0 days and 2 hours
			// and picks OverHour. Anything under 3600 s picks OverEnd.
			int endDays = nEndTime / 3600 / 24;
			int endHours = nEndTime / 3600;
			if (endDays > 0)
			{
				m_Labeltime.text = string.Format(CTextHelp.GetInstance().GetText("OverDay"), endDays);
			}
			else if (endHours > 0)
			{
				m_Labeltime.text = string.Format(CTextHelp.GetInstance().GetText("OverHour"), endHours);
			}
			else
			{
				m_Labeltime.text = CTextHelp.GetInstance().GetText("OverEnd");
			}
		}
	}

	/// <summary>
	/// Hides all four signs, then shows at most one. For example, level 4 turns on index 2, which
	/// is q4. Levels outside 2 to 5 leave every sign hidden.
	/// </summary>
	private void SetQuality(ItemQuality destLevel)
	{
		int i = 0;
		for (int count = m_QualitySign.Length; i < count; i++)
		{
			CMiscHelp.SetActive(m_QualitySign[i].gameObject, false);
		}
		int level = (int)destLevel;
		if (level > 1 && level < 6)
		{
			CMiscHelp.SetActive(m_QualitySign[level - 2].gameObject, true);
		}
	}

	/// <summary>
	/// Returns true once nothing more needs to be done: either the texture was loaded, or the
	/// resource state says it does not exist, in which case the icon is hidden. While the resource
	/// is still loading, it shows a spinning wait texture and returns false, so Update tries again
	/// on the next frame.
	/// </summary>
	private bool LoadImage(int configId, int serverId)
	{
		bool result = false;
		string iconPath = CShopManager.GetIconPath(configId);
		Object resource = IResourceManager.GetInstance().CreateResource(iconPath, true);
		if (null == resource)
		{
			if (enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(iconPath))
			{
				result = true;
				m_TextureIcon.gameObject.SetActive(false);
			}
			else
			{
				Texture2D texture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
				if (null != texture)
				{
					m_TextureIcon.mainTexture = texture;
					float degree = Time.timeSinceLevelLoad;
					// Uses the fractional part of the level time for one full turn per second. For
					// example, t = 12.25 gives 360 - 90 = 270 degrees.
					degree = 360f - 360f * (degree - Mathf.Floor(degree));
					m_TextureIcon.transform.localEulerAngles = new Vector3(0f, 0f, degree);
					m_TextureIcon.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			result = true;
			Texture2D texture2D = (Texture2D)resource;
			m_TextureIcon.mainTexture = texture2D;
			// Clears any rotation left over from the wait spinner.
			m_TextureIcon.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			m_TextureIcon.gameObject.SetActive(true);
		}
		return result;
	}

	/// <summary>
	/// Writes the label only when the value changes. The -1 reset in SetShopItemIndex forces the
	/// first write.
	/// </summary>
	private void FreshFashion(int fashion)
	{
		if (m_OldFashion != fashion)
		{
			m_OldFashion = fashion;
			m_Fashion.text = fashion.ToString();
		}
	}

	/// <summary>
	/// Opens the buying window after these checks: the shop model must match the main role's sex,
	/// the shop window and the item must exist, and clothing or personal items must not already be
	/// owned. Clothing items get the dress callback and all other items get the tool callback. The
	/// action row is then hidden.
	/// </summary>
	private void OnClkShopCart()
	{
		if (shopModel.GetInstance().GetCurShopModel().GetSex() != IHelp.GetMainRole().GetSex())
		{
			CMiscHelp.ShowMessageHint("ForbidBuyOtherSex");
			return;
		}
		ScenePersonalWndShop instance = ScenePersonalWndShop.GetInstance();
		if (null == instance)
		{
			return;
		}
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item == null)
		{
			return;
		}
		// In category 72, a mbship_lv of 0 or less stops the purchase and instead asks whether to
		// open the member page.
		if (m_Type == 72)
		{
			int num = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv");
			if (0 >= num)
			{
				CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("NotMember1", "???"), OnMsgBoxClk);
				return;
			}
		}
		if (CShopManager.IsClothing(item.modelID))
		{
			if (item.itemOwnd)
			{
				string text = CTextHelp.GetInstance().GetText("shop_hasOwndInBag");
				CMsgManager.GetInstance().PushHint(text);
				return;
			}
			instance.OpenBuyingWnd(OnBuyDressResult);
		}
		else if (CShopManager.isPersonal(item.modelID))
		{
			if (item.itemOwnd)
			{
				string text = CTextHelp.GetInstance().GetText("shop_hasOwndInBag");
				CMsgManager.GetInstance().PushHint(text);
				return;
			}
			instance.OpenBuyingWnd(OnBuyToolResult);
		}
		else
		{
			instance.OpenBuyingWnd(OnBuyToolResult);
		}
		m_ActiveRoot.SetActive(false);
	}

	/// <summary>
	/// On confirm, requests fresh member info before showing the member page.
	/// </summary>
	private static void OnMsgBoxClk(bool isConfirmed, CDataArray userData)
	{
		if (isConfirmed)
		{
			MemberManager.GetInstance().RequestMemberInfo();
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Member);
		}
	}

	/// <summary>
	/// Forwards the first five userData integers to the server as a dress purchase, then empties
	/// the cart.
	/// </summary>
	public static void OnBuyDressResult(bool bConfirmed, CDataArray userData)
	{
		if (bConfirmed)
		{
			CShopManager.GetInstance().SendBuyRequestToServer(true, userData.GetInt(0), userData.GetInt(1), userData.GetInt(2), userData.GetInt(3), userData.GetInt(4));
			CShopCartManager.GetInstance().Clear();
		}
	}

	/// <summary>
	/// On confirm, currency type 14 is checked against the bind-diamond balance first. A shortfall
	/// opens a confirm box that can retry with currency 5. Otherwise the purchase is sent and the
	/// cart is cleared. On cancel, the amount window reopens unless userData carries a sixth value
	/// equal to 0.
	/// </summary>
	public static void OnBuyToolResult(bool bConfirmed, CDataArray userData)
	{
		if (bConfirmed)
		{
			// Uses index 5 as the currency, and falls back to index 3 when index 5 is 0.
			int currencyType = userData.GetInt(5);
			if (currencyType == 0)
			{
				currencyType = userData.GetInt(3);
			}
			int goodsId = userData.GetInt(0);
			int count = userData.GetInt(1);
			CShopConfig.GoodsConfig goodsConfig = CShopConfig.GetInstance().GetGoodsConfig(goodsId);
			if (goodsConfig != null)
			{
				int num = 0;
				// Unit price is the permanent diamond price scaled by a discount in (0, 1]. For
				// example, 100 with a discount of 0.8 gives 80, and buying 3 needs 240 bind
				// diamonds.
				num = ((!(goodsConfig.DisCount > 0f) || !(goodsConfig.DisCount <= 1f)) ? goodsConfig._permanentDiamondPrise : ((int)(goodsConfig.DisCount * (float)goodsConfig._permanentDiamondPrise)));
				if (num > 0 && count > 0 && currencyType == 14)
				{
					bool enough = CurrencyGetManager.CheckCurrencyState(enumCurrencyType.BINDDIAMOND, num * count);
					if (!enough)
					{
						string text = CTextHelp.GetInstance().GetText("send_equipment_need_more_money_binddiamond");
						// The message gets the required amount, the current balance and the
						// shortfall. For example, 240 required with 100 held gives a shortfall of
						// 140.
						text = string.Format(text, num * count, CurrencyGetManager.BindDiamond.CurValue, num * count - CurrencyGetManager.BindDiamond.CurValue);
						// Passes userData unchanged, so the retry in OnComfirmUseDiamond buys the
						// same goods and count.
						CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, OnComfirmUseDiamond, userData);
						return;
					}
				}
			}
			CShopManager.GetInstance().SendBuyRequestToServer(false, userData.GetInt(0), userData.GetInt(1), userData.GetInt(2), currencyType);
			CShopCartManager.GetInstance().Clear();
		}
		else
		{
			bool reopenAmountWnd = true;
			if (userData.GetCount() > 5 && userData.GetInt(5) == 0)
			{
				reopenAmountWnd = false;
			}
			if (reopenAmountWnd)
			{
				ScenePersonalWndShop instance = ScenePersonalWndShop.GetInstance();
				if (null != instance)
				{
					instance.OnOpenAmountWnd();
				}
			}
		}
	}

	/// <summary>
	/// Sends the same goods, count and third value again with currency 5, and leaves the cart as it
	/// is.
	/// </summary>
	private static void OnComfirmUseDiamond(bool bConfirmed, CDataArray userData)
	{
		if (bConfirmed)
		{
			CShopManager.GetInstance().SendBuyRequestToServer(false, userData.GetInt(0), userData.GetInt(1), userData.GetInt(2), 5);
		}
	}

	/// <summary>
	/// Fills the gift target with this item's name, server ID, a count of 1 and its price. If the
	/// balance is enough, it sends at once when a recipient is already set, or else opens the send
	/// page. The action row is hidden in every case.
	/// </summary>
	private void OnClkSendGift()
	{
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item != null)
		{
			// The recipient is kept only when returning to the idol show page; from anywhere else
			// it is cleared.
			if (CWndController.GetInstance().CustomReturnPage != enumPersonPage.PersonPage_IdolShow)
			{
				shopSendGiftTarget.GetInstance().TargetUserName = string.Empty;
				shopSendGiftTarget.GetInstance().TargetUserId = -1L;
			}
			shopSendGiftTarget.GetInstance().TargetGiftName = CShopConfig.GetInstance().GetName(item.modelID);
			shopSendGiftTarget.GetInstance().TargetGiftID = item.itemServerID;
			shopSendGiftTarget.GetInstance().TargetGiftCount = 1;
			// A positive diamond price pays in diamonds, and otherwise the gold price is used. The
			// same flag picks currency value 1 or 0 for the balance check.
			bool flag = ((item.itemDiamond > 0) ? true : false);
			int num = (flag ? item.itemDiamond : item.itemPrice);
			shopSendGiftTarget.GetInstance().CacheGiftPrice(num, flag);
			if (CurrencyGetManager.CheckCurrencyState((enumCurrencyType)(flag ? 1 : 0), num))
			{
				if (!string.IsNullOrEmpty(shopSendGiftTarget.GetInstance().TargetUserName) && shopSendGiftTarget.GetInstance().TargetUserId != -1)
				{
					shopSendGiftTarget.GetInstance().SendGift();
				}
				else
				{
					CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SendEquip);
					shopSendGiftTarget.GetInstance().InitUI();
				}
			}
			CMiscHelp.SetActive(m_ActiveRoot, false);
		}
	}

	/// <summary>
	/// Clothing items have no detail action. Items whose modelID has a ten-thousands digit of 9 go
	/// to the preview and return before the action row is hidden.
	/// </summary>
	private void OnClickDetail()
	{
		Debug.Log("Shop click detail");
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item != null && !CShopManager.IsClothing(item.modelID))
		{
			if (9 == item.modelID / 10000)
			{
				CShopManager.GetInstance().ItemPreview(item.modelID);
				return;
			}
			ScenePersonalWndShop instance = ScenePersonalWndShop.GetInstance();
			if (null != instance)
			{
				instance.ShowItemDetailWnd(item.modelID);
			}
			m_ActiveRoot.SetActive(false);
		}
	}

	/// <summary>
	/// Runs the try-on or preview first, then opens the action row.
	/// </summary>
	private void OnItemClickedProc()
	{
		OnClkItem();
		OnItemPress();
	}

	/// <summary>
	/// Resets the avatar and the preview panel first. Clothing goes straight to try-on. Other items
	/// are tried on only when their ten-thousands digit is 8 and a compose formula exists, and then
	/// the formula's target item is tried on instead.
	/// </summary>
	private void OnClkItem()
	{
		CMiscHelp.SetAvatarVisible(true);
		ScenePersonalWndShop.GetInstance().SetYulanActive(false);
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item != null)
		{
			int itemId = item.modelID;
			if (!CShopManager.IsClothing(itemId))
			{
				// For example, modelID 61234 has 6 in the ten-thousands place and 1 in the
				// thousands place, so it plays the enter-room animation. Any other thousands digit
				// hides the avatar and shows the preview.
				if (itemId / 10000 == 6)
				{
					if (itemId % 10000 / 1000 == 1)
					{
						PersonaliseConfig.GetInstance().PlayEnterRoomAnim(shopModel.GetInstance().GetCurShopModel(), itemId);
					}
					else
					{
						CMiscHelp.SetAvatarVisible(false);
						ScenePersonalWndShop.GetInstance().SetYulanActive(true);
						ScenePersonalWndShop.GetInstance().ShowYulan(itemId);
					}
				}
				if (8 != itemId / 10000)
				{
					return;
				}
				CFormula formula = CFragmentManager.GetInstance().GetFormula(itemId);
				if (formula == null)
				{
					return;
				}
				itemId = formula.TargetItemID;
			}
			CShopManager.GetInstance().TryOn(itemId);
			shopModel.GetInstance().AutoPushAndClearUnused(itemId);
		}
	}

	/// <summary>
	/// Does nothing when no link is found for the item's server ID. Otherwise the link is pushed
	/// into userData so the confirm callback can read it back at index 0.
	/// </summary>
	private void OnClkEntityShop()
	{
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item != null)
		{
			string url = ShopBrandRegion.GetInstance().GetURLByID(item.itemServerID.ToString());
			if (url != "")
			{
				CDataArray data = new CDataArray();
				data.Push(url);
				string text = string.Format(CTextHelp.GetInstance().GetText("JumpUrlMsg"), ShopBrandRegion.GetInstance().GetCurBrandData().Name);
				CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, _OnDoConfirmCallBack, data, enumMsgBoxCustomKey.MsgBoxKey_Guild);
			}
		}
	}

	private void _OnDoConfirmCallBack(bool bConfirmed, CDataArray userData)
	{
		if (bConfirmed)
		{
			string wideStr = userData.GetWideStr(0);
			CPriroNorApi.GetInstance().JumpWebURL(wideStr);
		}
	}

	/// <summary>
	/// Shows the action row, picks which buttons apply, closes the row on the tile that was active
	/// before, and records this tile as the active one.
	/// </summary>
	private void OnItemPress()
	{
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item != null)
		{
			m_ActiveRoot.SetActive(true);
			// This runs before the button states below are set, so its time-list check sees the
			// old states. The call at the end of the next Update uses the new ones.
			ControyUiWhenActiveItem(m_ActiveRoot.activeSelf);
			if (CShopManager.IsClothing(item.modelID))
			{
				m_BtnDetail.SetActive(false);
				// Categories 73 and 74 hide the gift button for clothing. Otherwise the gift
				// button takes the hidden detail button's position.
				if (m_Type == 73 || m_Type == 74)
				{
					m_BtnSendGift.SetActive(false);
				}
				else
				{
					m_BtnSendGift.SetActive(true);
					m_BtnSendGift.transform.localPosition = m_BtnDetail.transform.localPosition;
				}
				m_btnBuyInEntityShop.SetActive(item.CanBuyInEntityShop);
			}
			else
			{
				m_BtnDetail.SetActive(true);
				m_btnBuyInEntityShop.SetActive(false);
				bool canSendInShop = false;
				CDataProperty localProperty = CPropManager.GetLocalProperty(item.modelID);
				if (localProperty != null)
				{
					canSendInShop = localProperty.GetInt("enableSendInShop", 0) != 0;
				}
				// Non-clothing gifts need enableSendInShop to be nonzero and buyLimited to be
				// different from 1.
				m_BtnSendGift.SetActive(canSendInShop && 1 != item.buyLimited);
			}
			int activeItem = CShopManager.GetInstance().GetActiveItem();
			// Finds the group through the grandparent transform, so each tile must sit two levels
			// below a ScenePersonalShopItemGroup.
			if (-1 != activeItem && activeItem != m_Index)
			{
				ScenePersonalShopItemGroup group = base.transform.parent.parent.GetComponent<ScenePersonalShopItemGroup>();
				ScenePersonalShopItem activeTile = group.GetItem(activeItem);
				if (null != activeTile)
				{
					activeTile.OnMouseOut();
				}
			}
			CMiscHelp.SetActive(m_ItemAcitveLight, true);
			CShopManager.GetInstance().SetActiveItem(m_Index);
			CShopManager.GetInstance().SetActiveItemValidation(item.itemLife);
		}
	}

	/// <summary>
	/// Closes the action row and the highlight. Nothing happens for an empty slot.
	/// </summary>
	private void OnMouseOut()
	{
		CShopItemData item = CShopManager.GetInstance().GetItem(m_Type, m_Index, shopModel.GetInstance().IsActiveMale());
		if (item != null)
		{
			CMiscHelp.SetActive(m_ActiveRoot, false);
			CMiscHelp.SetActive(m_ItemAcitveLight, false);
			ControyUiWhenActiveItem(m_ActiveRoot.activeSelf);
		}
	}

	/// <summary>
	/// Keeps the time list visible by default. While the row is open, it hides every corner tag,
	/// ownership widget, coupon, countdown and discount, and it also hides the time list when the
	/// entity-shop button is shown or when both gift and detail are shown. Nothing is restored when
	/// the row is closed; Update turns the tags back on next frame.
	/// </summary>
	private void ControyUiWhenActiveItem(bool isActive)
	{
		CMiscHelp.SetActive(m_TimeRoot, true);
		if (isActive)
		{
			CMiscHelp.SetActive(m_CornerNewRoot, false);
			CMiscHelp.SetActive(m_CornerHOTRoot, false);
			CMiscHelp.SetActive(m_CornerTimeRoot, false);
			CMiscHelp.SetActive(m_CornerLimitRoot, false);
			CMiscHelp.SetActive(m_CornerGroupRoot, false);
			CMiscHelp.SetActive(m_CornerLimitPRoot, false);
			CMiscHelp.SetActive(m_IfOwned, false);
			CMiscHelp.SetActive(m_Ownedlabel, false);
			CMiscHelp.SetActive(m_couponlabel, false);
			CMiscHelp.SetActive(m_uiTimeobj, false);
			CMiscHelp.SetActive(m_uiTagBg, false);
			CMiscHelp.SetActive(m_uiStart, false);
			CMiscHelp.SetActive(m_discountroot, false);
			if (m_btnBuyInEntityShop != null && m_btnBuyInEntityShop.activeSelf)
			{
				CMiscHelp.SetActive(m_TimeRoot, false);
			}
			if (m_BtnSendGift != null && m_BtnDetail != null && m_BtnSendGift.activeSelf && m_BtnDetail.activeSelf)
			{
				CMiscHelp.SetActive(m_TimeRoot, false);
			}
		}
	}
}
