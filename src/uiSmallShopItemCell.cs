/*
 * Shows one shop item in a Unity UI cell and handles that cell's buy, gift, detail and preview
 * clicks. OnPageInit caches the child widgets by hierarchy path, so it must run before SetData or
 * Update uses them. SetData stores the item in m_curData, clears m_bTextureDone and swaps the
 * background particle effect. After that, Update polls LoadImage every frame until the icon
 * resolves, and it also reapplies the ownership, price, duration, corner-tag and discount widgets
 * from m_curData. The click handlers open the shop's buying, gift or detail windows, and the
 * static callbacks turn a confirmed purchase into a request through CShopManager.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class uiSmallShopItemCell : MonoBehaviour
{
    private Transform m_TimeSeven;
    private Transform m_TimeThirty;
    private Transform m_TimeForever;
    private Transform m_FashionTag;
    private Transform m_CornerRoot;
    private Transform m_CornerNewRoot;
    private Transform m_CornerHOTRoot;
    private Transform m_CornerTimeRoot;
    private Transform m_CornerLimitRoot;
    private Transform m_CornerGroupRoot;
    private Transform m_CornerLimitPRoot;
    private Transform m_saleRoot;
    private Transform m_texiaoRoot;
    private GameObject m_ActiveRoot;
    private GameObject m_BtnShopCart;
    private GameObject m_BtnDetail;
    private GameObject m_BtnSendGift;
    private UITexture m_TextureIcon;
    private UILabel m_LabelName;
    private UILabel m_LabelPrice;
    private UILabel m_OwnedLabel;
    private UILabel m_orginalPrice;
    private UILabel m_discountlabel;
    private UILabel m_saleDiscount;
    private UILabel m_LabelCount;
    private UISprite m_IfOwned;
    private UISprite m_CashIcon;
    /// <summary>
    /// Item currently displayed; Update and every click handler read it, and while it is null they
    /// do nothing.
    /// </summary>
    private CShopItemData m_curData;
    /// <summary>
    /// Stays false until LoadImage reports the icon as settled, meaning the texture loaded or the
    /// resource is known not to exist; SetData clears it so a new item's icon is loaded again.
    /// </summary>
    private bool m_bTextureDone;

    /// <summary>
    /// Resolves every widget once by fixed child path. Transform.Find returns null when a path is
    /// missing, so the four button lookups throw if the prefab's layout changes.
    /// </summary>
    public void OnPageInit()
    {
        this.m_TimeSeven = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/timeList/time7");
        this.m_TimeThirty = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/timeList/time30");
        this.m_TimeForever = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/timeList/time999");
        this.m_FashionTag = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/Label_Fashion");
        this.m_CornerRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/CornerIconList");
        this.m_CornerNewRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/CornerIconList/CornerIconNew");
        this.m_CornerHOTRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/CornerIconList/CornerIconHOT");
        this.m_CornerTimeRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/CornerIconList/CornerIconTime");
        this.m_CornerLimitRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/CornerIconList/CornerIconLimit");
        this.m_CornerGroupRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/CornerIconList/CornerIconGroup");
        this.m_CornerLimitPRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/itemUIRoot/CornerIconList/CornerIconLimitP");
        this.m_saleRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/sale");
        this.m_texiaoRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "root/Background");
        this.m_ActiveRoot = base.transform.Find("root/itemUIRoot/activeRoot").gameObject;
        this.m_BtnShopCart = base.transform.Find("root/itemUIRoot/activeRoot/Btn_shopcart").gameObject;
        this.m_BtnDetail = base.transform.Find("root/itemUIRoot/activeRoot/Btn_detail").gameObject;
        this.m_BtnSendGift = base.transform.Find("root/itemUIRoot/activeRoot/Btn_gift").gameObject;
        this.m_TextureIcon = CMiscHelp.GetChildComponent<UITexture>(base.transform, "root/itemUIRoot/icon");
        this.m_LabelName = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root/itemUIRoot/Label_Name");
        this.m_LabelPrice = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root/itemUIRoot/Label_Price");
        this.m_OwnedLabel = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root/itemUIRoot/OwnedLabel");
        this.m_orginalPrice = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root/sale/label_sale");
        this.m_discountlabel = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root/itemUIRoot/discountroot/discount");
        this.m_saleDiscount = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root/sale/label_sale 1");
        this.m_LabelCount = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root/itemUIRoot/Label_Remaining");
        this.m_IfOwned = CMiscHelp.GetChildComponent<UISprite>(base.transform, "root/itemUIRoot/icon_Owned");
        this.m_CashIcon = CMiscHelp.GetChildComponent<UISprite>(base.transform, "root/icon_Gold");
    }

    /// <summary>
    /// Keeps Update from loading an icon before the first SetData call.
    /// </summary>
    private void Awake()
    {
        this.m_bTextureDone = false;
    }

    /// <summary>
    /// b selects which of two background effects is spawned. A null item hides the whole cell and
    /// returns at once, leaving m_curData and the other widgets as they were.
    /// </summary>
    public void SetData(CShopItemData data, bool b)
    {
        if (data == null)
        {
            CMiscHelp.SetActive(base.gameObject, false);
            return;
        }
        this.m_curData = data;
        // Makes Update load the icon of the new item instead of keeping the previous one.
        this.m_bTextureDone = false;
        this.m_LabelName.text = CShopConfig.GetInstance().GetName(data.modelID);
        // Starts with the action buttons and the remaining-count label hidden; Update shows the
        // count again only for tags that use it.
        CMiscHelp.SetActive(this.m_ActiveRoot, false);
        CMiscHelp.SetActive(this.m_LabelCount, false);
        this.OnMouseOut();
        // b true gives "1268" and false gives "1269"; the name is used both as the prefab path
        // segment and as the child's name for later removal.
        string effectName = (!b) ? "1269" : "1268";
        // Removes any effect left by an earlier SetData, whichever of the two names it has, so
        // repeated calls do not stack effects. Unity destroys objects at the end of the frame, so
        // deleting inside the loop does not disturb the iteration.
        foreach (Transform child in this.m_texiaoRoot)
        {
            if (child.name == "1268" || child.name == "1269")
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        // Builds the path "ui/particle/<name>/<name>". If instantiation fails, the cell simply has
        // no effect.
        GameObject effect = CMiscHelp.Instantiate("ui/particle/" + effectName + "/" + effectName) as GameObject;
        if (null != effect)
        {
            effect.transform.name = effectName;
            effect.transform.parent = this.m_texiaoRoot.transform;
            // Fixed placement and scale for the effect inside the Background node.
            effect.transform.localPosition = new Vector3(0.85f, -0.48f, 0f);
            effect.transform.localScale = new Vector3(2.35f, 2.4f, 1f);
        }
    }

    /// <summary>
    /// Runs every frame and rewrites the widgets from the current data, so changes such as itemOwnd
    /// becoming true appear without another SetData call.
    /// </summary>
    private void Update()
    {
        if (!this.m_bTextureDone && this.m_curData != null)
        {
            // Retries each frame until LoadImage returns true; a missing icon counts as done, so
            // polling stops in that case too.
            this.m_bTextureDone = this.LoadImage(this.m_curData.modelID, this.m_curData.itemServerID);
        }
        if (this.m_curData == null)
        {
            return;
        }
        // Clothing shows the fashion tag. Its cart button is hidden once owned, while the owned
        // sprite and label are shown; other items always keep the cart button and never show
        // ownership.
        if (CShopManager.IsClothing(this.m_curData.modelID))
        {
            CMiscHelp.SetActive(this.m_BtnShopCart, !this.m_curData.itemOwnd);
            CMiscHelp.SetActive(this.m_FashionTag, true);
            CMiscHelp.SetActive(this.m_IfOwned, this.m_curData.itemOwnd);
            CMiscHelp.SetActive(this.m_OwnedLabel, this.m_curData.itemOwnd);
        }
        else
        {
            CMiscHelp.SetActive(this.m_BtnShopCart, true);
            CMiscHelp.SetActive(this.m_FashionTag, false);
            CMiscHelp.SetActive(this.m_IfOwned, false);
            CMiscHelp.SetActive(this.m_OwnedLabel, false);
        }
        // Only itemLife 999, 30 or 7 picks a duration badge and rewrites the price. Any other
        // value leaves the badges, price label and currency icon as they were last set.
        if (999 == this.m_curData.itemLife)
        {
            CMiscHelp.SetActive(this.m_TimeSeven, false);
            CMiscHelp.SetActive(this.m_TimeThirty, false);
            CMiscHelp.SetActive(this.m_TimeForever, true);
            // A gold price of 0 means the item is priced in diamonds. Example: itemPrice 0,
            // itemDiamond 50 and CanBuyUseBindDiamond 1 show 50 with "icon_bangzuan"; any other
            // CanBuyUseBindDiamond value shows "diamondIcon".
            if (this.m_curData.itemPrice == 0)
            {
                this.m_LabelPrice.text = CMiscHelp.ToCacheFormatFull(this.m_curData.itemDiamond);
                this.m_CashIcon.spriteName = ((1 != this.m_curData.CanBuyUseBindDiamond) ? "diamondIcon" : "icon_bangzuan");
            }
            else
            {
                this.m_LabelPrice.text = CMiscHelp.ToCacheFormatFull(this.m_curData.itemPrice);
                this.m_CashIcon.spriteName = "goldIcon";
            }
        }
        else if (30 == this.m_curData.itemLife)
        {
            CMiscHelp.SetActive(this.m_TimeSeven, false);
            CMiscHelp.SetActive(this.m_TimeThirty, true);
            CMiscHelp.SetActive(this.m_TimeForever, false);
            if (this.m_curData.itemPrice == 0)
            {
                this.m_LabelPrice.text = CMiscHelp.ToCacheFormatFull(this.m_curData.itemDiamond);
                this.m_CashIcon.spriteName = ((1 != this.m_curData.CanBuyUseBindDiamond) ? "diamondIcon" : "icon_bangzuan");
            }
            else
            {
                this.m_LabelPrice.text = CMiscHelp.ToCacheFormatFull(this.m_curData.itemPrice);
                this.m_CashIcon.spriteName = "goldIcon";
            }
        }
        else if (7 == this.m_curData.itemLife)
        {
            CMiscHelp.SetActive(this.m_TimeSeven, true);
            CMiscHelp.SetActive(this.m_TimeThirty, false);
            CMiscHelp.SetActive(this.m_TimeForever, false);
            if (this.m_curData.itemPrice == 0)
            {
                this.m_LabelPrice.text = CMiscHelp.ToCacheFormatFull(this.m_curData.itemDiamond);
                this.m_CashIcon.spriteName = ((1 != this.m_curData.CanBuyUseBindDiamond) ? "diamondIcon" : "icon_bangzuan");
            }
            else
            {
                this.m_LabelPrice.text = CMiscHelp.ToCacheFormatFull(this.m_curData.itemPrice);
                this.m_CashIcon.spriteName = "goldIcon";
            }
        }
        // Exactly one corner icon is active per tag, and an unknown tag hides all six. GROUP and
        // LIMTN/DAYLIMTN also show nleftNum through the "SurplusNum" text; no branch here hides
        // the count again, only SetData does.
        if (ItemTag.NEW == this.m_curData.itemTag)
        {
            CMiscHelp.SetActive(this.m_CornerNewRoot, true);
            CMiscHelp.SetActive(this.m_CornerHOTRoot, false);
            CMiscHelp.SetActive(this.m_CornerTimeRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitRoot, false);
            CMiscHelp.SetActive(this.m_CornerGroupRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitPRoot, false);
        }
        else if (ItemTag.HOT == this.m_curData.itemTag)
        {
            CMiscHelp.SetActive(this.m_CornerNewRoot, false);
            CMiscHelp.SetActive(this.m_CornerHOTRoot, true);
            CMiscHelp.SetActive(this.m_CornerTimeRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitRoot, false);
            CMiscHelp.SetActive(this.m_CornerGroupRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitPRoot, false);
        }
        else if (ItemTag.GROUP == this.m_curData.itemTag)
        {
            CMiscHelp.SetActive(this.m_CornerNewRoot, false);
            CMiscHelp.SetActive(this.m_CornerHOTRoot, false);
            CMiscHelp.SetActive(this.m_CornerTimeRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitRoot, false);
            CMiscHelp.SetActive(this.m_CornerGroupRoot, true);
            CMiscHelp.SetActive(this.m_CornerLimitPRoot, false);
            CMiscHelp.SetActive(this.m_LabelCount, true);
            this.m_LabelCount.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum"), this.m_curData.nleftNum);
        }
        else if (ItemTag.LIMTT == this.m_curData.itemTag)
        {
            CMiscHelp.SetActive(this.m_CornerNewRoot, false);
            CMiscHelp.SetActive(this.m_CornerHOTRoot, false);
            CMiscHelp.SetActive(this.m_CornerTimeRoot, true);
            CMiscHelp.SetActive(this.m_CornerLimitRoot, false);
            CMiscHelp.SetActive(this.m_CornerGroupRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitPRoot, false);
        }
        else if (ItemTag.LIMTN == this.m_curData.itemTag || ItemTag.DAYLIMTN == this.m_curData.itemTag)
        {
            CMiscHelp.SetActive(this.m_CornerNewRoot, false);
            CMiscHelp.SetActive(this.m_CornerHOTRoot, false);
            CMiscHelp.SetActive(this.m_CornerTimeRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitRoot, true);
            CMiscHelp.SetActive(this.m_CornerGroupRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitPRoot, false);
            CMiscHelp.SetActive(this.m_LabelCount, true);
            if (this.m_LabelCount != null)
            {
                this.m_LabelCount.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum"), this.m_curData.nleftNum);
            }
        }
        else if (ItemTag.LIMTP == this.m_curData.itemTag)
        {
            CMiscHelp.SetActive(this.m_CornerNewRoot, false);
            CMiscHelp.SetActive(this.m_CornerHOTRoot, false);
            CMiscHelp.SetActive(this.m_CornerTimeRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitRoot, false);
            CMiscHelp.SetActive(this.m_CornerGroupRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitPRoot, true);
        }
        else
        {
            CMiscHelp.SetActive(this.m_CornerNewRoot, false);
            CMiscHelp.SetActive(this.m_CornerHOTRoot, false);
            CMiscHelp.SetActive(this.m_CornerTimeRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitRoot, false);
            CMiscHelp.SetActive(this.m_CornerGroupRoot, false);
            CMiscHelp.SetActive(this.m_CornerLimitPRoot, false);
        }
        // Only a factor strictly between 0 and 1 counts as a sale; 0, 1 or above hides the sale
        // root and leaves the normal price from the duration branch.
        if (0f < this.m_curData.DisCount && 1f > this.m_curData.DisCount)
        {
            CMiscHelp.SetActive(this.m_saleRoot, true);
            float originalPrice = 0f;
            // Takes the price from the item data: gold, or diamonds when the gold price is 0.
            // Example: a price of 200 with DisCount 0.8 shows 200 as the original price and 160
            // as the new one.
            originalPrice = (this.m_curData.itemPrice == 0) ? this.m_curData.itemDiamond : this.m_curData.itemPrice;
            // The (int) casts below truncate rather than round: a price of 99 at 0.85 is 84.15 and
            // is shown as 84.
            float discountedPrice = originalPrice * this.m_curData.DisCount;
            this.m_orginalPrice.text = CMiscHelp.ToCacheFormatFull((int)originalPrice);
            string arg = CMiscHelp.ToCacheFormatFull((int)discountedPrice);
            // Overwrites the price set by the duration branch with the discounted amount, wrapped
            // in the "DiscountPirce" config format.
            this.m_LabelPrice.text = string.Format(CMiscConfig.GetInstance().GetValue("DiscountPirce", string.Empty), arg);
            // The "minusdiscount" setting shows the share taken off, so 0.8 gives about 20.
            // Otherwise the factor is shown in tenths, so 0.8 gives about 8.
            if (CMiscConfig.GetInstance().GetValue("WishShowDiscountFormat") == "minusdiscount")
            {
                this.m_discountlabel.text = string.Format(CTextHelp.GetInstance().GetText("Discount_Other", string.Empty), (1f - this.m_curData.DisCount) * 100f);
                this.m_saleDiscount.text = string.Format(CTextHelp.GetInstance().GetText("DiscountWithoutColor_Other", string.Empty), (1f - this.m_curData.DisCount) * 100f);
            }
            else
            {
                this.m_discountlabel.text = string.Format(CTextHelp.GetInstance().GetText("Discount", string.Empty), this.m_curData.DisCount * 10f);
                this.m_saleDiscount.text = string.Format(CTextHelp.GetInstance().GetText("DiscountWithoutColor", string.Empty), this.m_curData.DisCount * 10f);
            }
            CMiscHelp.SetActive(this.m_saleRoot, true);
            // Returning here skips the line below that would hide the sale root.
            return;
        }
        CMiscHelp.SetActive(this.m_saleRoot, false);
    }

    /// <summary>
    /// Returns true once the icon is settled: the texture loaded and shown, or the resource state
    /// is NotExist and the icon is hidden. While loading, it returns false and shows a spinning
    /// wait image instead.
    /// </summary>
    private bool LoadImage(int configId, int serverId)
    {
        bool result = false;
        string iconPath = CShopManager.GetIconPath(configId);
        // Called every frame until success, so the resource manager is asked again each frame
        // while the icon is still pending.
        UnityEngine.Object resource = IResourceManager.GetInstance().CreateResource(iconPath, true);
        if (null == resource)
        {
            if (enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(iconPath))
            {
                result = true;
                this.m_TextureIcon.gameObject.SetActive(false);
            }
            else
            {
                // If the wait texture is not available either, the icon is left unchanged for this
                // frame.
                Texture2D texture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != texture)
                {
                    this.m_TextureIcon.mainTexture = texture;
                    float degree = Time.timeSinceLevelLoad;
                    // Spins once per second with a decreasing angle: at timeSinceLevelLoad 2.25
                    // the fraction is 0.25, giving 360 - 90 = 270 degrees.
                    degree = 360f - 360f * (degree - Mathf.Floor(degree));
                    this.m_TextureIcon.transform.localEulerAngles = new Vector3(0f, 0f, degree);
                    this.m_TextureIcon.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            result = true;
            // A direct cast, so a resource at this path that is not a Texture2D throws
            // InvalidCastException.
            Texture2D mainTexture = (Texture2D)resource;
            this.m_TextureIcon.mainTexture = mainTexture;
            // Clears any rotation left by the spinning wait image.
            this.m_TextureIcon.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            this.m_TextureIcon.gameObject.SetActive(true);
        }
        return result;
    }

    /// <summary>
    /// Walks three levels up the hierarchy and, for items 0 to 2 under both LimitRoot and
    /// ForsaleRoot, closes the action panel and shows the corner icons again. This leaves at most
    /// one open panel among those cells, and the cell needs at least three ancestors or
    /// parent.parent.parent throws.
    /// </summary>
    private void InitButton()
    {
        Transform parent = base.transform.parent.parent.parent;
        for (int i = 0; i < 3; i++)
        {
            Transform limitActiveRoot = parent.Find("LimitRoot/Controler/item" + i + "/root/itemUIRoot/activeRoot");
            Transform limitCornerIcons = parent.Find("LimitRoot/Controler/item" + i + "/root/itemUIRoot/CornerIconList");
            CMiscHelp.SetActive(limitActiveRoot, false);
            CMiscHelp.SetActive(limitCornerIcons, true);
        }
        for (int j = 0; j < 3; j++)
        {
            Transform saleActiveRoot = parent.Find("ForsaleRoot/Controler/item" + j + "/root/itemUIRoot/activeRoot");
            Transform saleCornerIcons = parent.Find("ForsaleRoot/Controler/item" + j + "/root/itemUIRoot/CornerIconList");
            CMiscHelp.SetActive(saleActiveRoot, false);
            CMiscHelp.SetActive(saleCornerIcons, true);
        }
    }

    /// <summary>
    /// Buying is refused when the shop's current model and the main role differ in sex, and nothing
    /// else changes in that case.
    /// </summary>
    private void OnClkShopCart()
    {
        if (shopModel.GetInstance().GetCurShopModel().GetSex() != IHelp.GetMainRole().GetSex())
        {
            CMiscHelp.ShowMessageHint("ForbidBuyOtherSex", true);
            return;
        }
        ScenePersonalWndShop instance = ScenePersonalWndShop.GetInstance();
        if (null == instance)
        {
            return;
        }
        CShopItemData cshopItemData = this.m_curData;
        if (this.m_curData == null)
        {
            return;
        }
        if (CShopManager.IsClothing(cshopItemData.itemServerID))
        {
            // Owned clothing or personal items only get a hint and return; the action panel stays
            // open.
            if (cshopItemData.itemOwnd)
            {
                string text = CTextHelp.GetInstance().GetText("shop_hasOwndInBag");
                CMsgManager.GetInstance().PushHint(text, true);
                return;
            }
            // Clothing goes through OnBuyDressResult and everything else through OnBuyToolResult;
            // the window calls back later with the user's choice and a CDataArray.
            instance.OpenBuyingWnd(new ScenePersonalWndShop.OnClickMsgCallBack(uiSmallShopItemCell.OnBuyDressResult), cshopItemData);
        }
        else if (CShopManager.isPersonal(cshopItemData.itemServerID))
        {
            if (cshopItemData.itemOwnd)
            {
                string text = CTextHelp.GetInstance().GetText("shop_hasOwndInBag");
                CMsgManager.GetInstance().PushHint(text, true);
                return;
            }
            instance.OpenBuyingWnd(new ScenePersonalWndShop.OnClickMsgCallBack(uiSmallShopItemCell.OnBuyToolResult), cshopItemData);
        }
        else
        {
            instance.OpenBuyingWnd(new ScenePersonalWndShop.OnClickMsgCallBack(uiSmallShopItemCell.OnBuyToolResult), cshopItemData);
        }
        // Closes this cell's panel and restores its corner icons once the buying window is open.
        CMiscHelp.SetActive(this.m_ActiveRoot, false);
        CMiscHelp.SetActive(this.m_CornerRoot, true);
    }

    /// <summary>
    /// On confirmation, forwards slots 0 to 4 of userData in order as a dress purchase and empties
    /// the cart. A cancel does nothing.
    /// </summary>
    public static void OnBuyDressResult(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            CShopManager.GetInstance().SendBuyRequestToServer(true, userData.GetInt(0, 0), userData.GetInt(1, 0), userData.GetInt(2, 0), userData.GetInt(3, 0), userData.GetInt(4, 0));
            CShopCartManager.GetInstance().Clear();
        }
    }

    /// <summary>
    /// On confirmation, slot 5 is the pay type, or slot 3 when slot 5 is 0. Before sending a pay
    /// type of 14, the bind-diamond balance is checked against the goods config.
    /// </summary>
    public static void OnBuyToolResult(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            int payType = userData.GetInt(5, 0);
            bool noPayType = payType == 0;
            if (noPayType)
            {
                payType = userData.GetInt(3, 0);
            }
            int goodsId = userData.GetInt(0, 0);
            int count = userData.GetInt(1, 0);
            CShopConfig.GoodsConfig goodsConfig = CShopConfig.GetInstance().GetGoodsConfig(goodsId);
            if (goodsConfig != null)
            {
                int num = 0;
                // Unit diamond price: a factor in (0, 1] scales the permanent price, truncated.
                // Example: price 100 at 0.75 gives 75, and buying 3 needs 225.
                bool hasDiscount = goodsConfig.DisCount > 0f && goodsConfig.DisCount <= 1f;
                if (hasDiscount)
                {
                    num = (int)(goodsConfig.DisCount * (float)goodsConfig._permanentDiamondPrise);
                }
                else
                {
                    num = goodsConfig._permanentDiamondPrise;
                }
                // The check applies only with a positive unit price, a positive count and pay type
                // 14; any other case goes straight to the request below.
                bool payWithBindDiamond = num > 0 && count > 0 && payType == 14;
                if (payWithBindDiamond)
                {
                    bool enoughBindDiamond = CurrencyGetManager.CheckCurrencyState(enumCurrencyType.BINDDIAMOND, num * count);
                    if (!enoughBindDiamond)
                    {
                        string text = CTextHelp.GetInstance().GetText("send_equipment_need_more_money_binddiamond", string.Empty);
                        // Fills the message with the total needed, the current bind-diamond
                        // balance and the shortfall. With 225 needed and 100 held, that is 225,
                        // 100, 125.
                        text = string.Format(text, new object[]
                        {
                            num * count,
                            CurrencyGetManager.BindDiamond.CurValue,
                            num * count - CurrencyGetManager.BindDiamond.CurValue
                        });
                        // The purchase is left to the user: confirming calls OnComfirmUseDiamond
                        // with userData, and the cart is not cleared on this path.
                        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, new OnMsgBoxClkCallBack(uiSmallShopItemCell.OnComfirmUseDiamond), userData, enumMsgBoxCustomKey.MsgBoxKey_Count);
                        return;
                    }
                }
            }
            // Also reached when no goods config exists for the id, since the balance check is
            // skipped then.
            CShopManager.GetInstance().SendBuyRequestToServer(false, userData.GetInt(0, 0), userData.GetInt(1, 0), userData.GetInt(2, 0), payType, 0);
            CShopCartManager.GetInstance().Clear();
            return;
        }
        bool reopenAmount = true;
        // After a cancel, the amount window reopens unless userData has more than five entries and
        // slot 5 is 0. A five-entry array always reopens it.
        bool noPayTypeGiven = userData.GetCount() > 5 && userData.GetInt(5, 0) == 0;
        if (noPayTypeGiven)
        {
            reopenAmount = false;
        }
        if (reopenAmount)
        {
            ScenePersonalWndShop instance = ScenePersonalWndShop.GetInstance();
            if (null != instance)
            {
                instance.OnOpenAmountWnd();
            }
        }
    }

    /// <summary>
    /// Repeats the purchase from slots 0 to 2 with pay type 5 instead of the original one. A cancel
    /// sends nothing.
    /// </summary>
    private static void OnComfirmUseDiamond(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            CShopManager.GetInstance().SendBuyRequestToServer(false, userData.GetInt(0, 0), userData.GetInt(1, 0), userData.GetInt(2, 0), 5, 0);
        }
    }

    /// <summary>
    /// Fills the shared shopSendGiftTarget with this item, one unit and its price. A positive
    /// diamond price is used first, otherwise gold: itemDiamond 0 with itemPrice 300 caches 300
    /// gold.
    /// </summary>
    private void OnClkSendGift()
    {
        CShopItemData cshopItemData = this.m_curData;
        if (cshopItemData == null)
        {
            return;
        }
        shopSendGiftTarget.GetInstance().TargetGiftName = CShopConfig.GetInstance().GetName(cshopItemData.modelID);
        shopSendGiftTarget.GetInstance().TargetGiftID = cshopItemData.itemServerID;
        shopSendGiftTarget.GetInstance().TargetGiftCount = 1;
        shopSendGiftTarget.GetInstance().TargetItem = cshopItemData;
        bool flag = 0 < cshopItemData.itemDiamond;
        int cur_price = (!flag) ? cshopItemData.itemPrice : cshopItemData.itemDiamond;
        shopSendGiftTarget.GetInstance().CacheGiftPrice(cur_price, flag);
        bool flag2 = CurrencyGetManager.CheckCurrencyState((!flag) ? enumCurrencyType.GOLD : enumCurrencyType.DIAMOND, cur_price);
        // The gift page opens only when the currency check passes; either way this cell's panel
        // closes.
        if (flag2)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SendEquip);
            shopSendGiftTarget.GetInstance().InitUI();
        }
        CMiscHelp.SetActive(this.m_ActiveRoot, false);
        CMiscHelp.SetActive(this.m_CornerRoot, true);
    }

    /// <summary>
    /// Clothing gets no detail view, and the panel stays open.
    /// </summary>
    private void OnClickDetail()
    {
        CShopItemData cshopItemData = this.m_curData;
        if (cshopItemData == null)
        {
            return;
        }
        if (CShopManager.IsClothing(cshopItemData.modelID))
        {
            return;
        }
        // Integer division sends model ids from 90000 to 99999 to the item preview instead. That
        // path returns before closing the panel.
        if (9 == cshopItemData.modelID / 10000)
        {
            CShopManager.GetInstance().ItemPreview(cshopItemData.modelID);
            return;
        }
        uiSmallShop instance = uiSmallShop.GetInstance();
        if (instance != null)
        {
            instance.ShowItemDetailWnd(cshopItemData.modelID);
        }
        CMiscHelp.SetActive(this.m_ActiveRoot, false);
        CMiscHelp.SetActive(this.m_CornerRoot, true);
    }

    /// <summary>
    /// Only clothing is previewed; other items do nothing.
    /// </summary>
    private void OnClkPreview()
    {
        if (CShopManager.IsClothing(this.m_curData.itemServerID))
        {
            CShopManager.GetInstance().ItemPreview(this.m_curData.itemServerID);
        }
    }

    /// <summary>
    /// Order matters: InitButton closes all listed cells' panels first, so OnItemPress can then
    /// open this one. Reversed, InitButton would close this cell's panel if it is among those
    /// items.
    /// </summary>
    private void OnItemClickedProc()
    {
        this.InitButton();
        this.OnClkPreview();
        this.OnItemPress();
    }

    /// <summary>
    /// Opens this cell's action panel and hides its corner icons while the panel is shown.
    /// </summary>
    private void OnItemPress()
    {
        CShopItemData cshopItemData = this.m_curData;
        if (this.m_curData == null)
        {
            return;
        }
        CMiscHelp.SetActive(this.m_ActiveRoot, true);
        if (CShopManager.IsClothing(cshopItemData.modelID))
        {
            CMiscHelp.SetActive(this.m_BtnDetail, false);
            CMiscHelp.SetActive(this.m_BtnSendGift, true);
            // Clothing has no detail button, so the gift button takes its place.
            this.m_BtnSendGift.transform.localPosition = this.m_BtnDetail.transform.localPosition;
        }
        else
        {
            CMiscHelp.SetActive(this.m_BtnDetail, true);
            bool canSendInShop = false;
            CDataProperty localProperty = CPropManager.GetLocalProperty(cshopItemData.modelID);
            if (localProperty != null)
            {
                canSendInShop = (localProperty.GetInt("enableSendInShop", 0) != 0);
            }
            // Other items show the gift button only when the local property "enableSendInShop" is
            // non-zero and buyLimited is not 1; without a property, it stays hidden.
            CMiscHelp.SetActive(this.m_BtnSendGift, canSendInShop && 1 != cshopItemData.buyLimited);
        }
        CMiscHelp.SetActive(this.m_CornerRoot, false);
    }

    /// <summary>
    /// Closes the action panel but leaves the corner icons as they are; an empty cell is left
    /// untouched.
    /// </summary>
    private void OnMouseOut()
    {
        CShopItemData cshopItemData = this.m_curData;
        if (cshopItemData == null)
        {
            return;
        }
        CMiscHelp.SetActive(this.m_ActiveRoot, false);
    }
}
