/*
 * Quick-buy window that shows the player's gold, diamond and bind-diamond balances and the items
 * in the quick-buy cart. Update polls the balances from the main role's net properties every frame
 * and rewrites a label only when its value changes. When the cart manager raises its changed flag,
 * Update recomputes the totals, closes the window if the cart is empty, marks each total as
 * affordable or not, and refills the item list. Buying goes OnClkBuy, then a confirm box, then
 * OnMsgClkResult. If bind diamonds fall short, a second confirm box sends the request through
 * OnClkBuyUseBindDiamond.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

 public class ScenePersonalShopQuickBuy : MonoBehaviour
{
    /// <summary>
    /// Horizontal list holding one ScenePersonalShopQuickBuyItem per cart entry.
    /// </summary>
    DMListView m_uiListView;

    UILabel m_labelMyGold;
    UILabel m_labelMyBindDiamond;
    UILabel m_labelMyDiamond;
    UILabel m_labelGoldTotalEnough;
    UILabel m_labelGoldTotalNotEnough;
    UILabel m_labelDiamondTotalEnough;
    UILabel m_labelDiamondTotalNotEnough;
    UILabel m_labelBindDiamondTotalEnough;
    UILabel m_labelBindDiamondNotEnough;
    UISprite m_GoldOrBindDiamondSpri;
    Transform myOwnGoldRoot;
    Transform myOwnBindDiamondRoot;
    GameObject m_buyBtn;
    GameObject m_ShopRoot;

    bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;

            m_uiListView = this.transform.Find("PanelListView").GetComponent<DMListView>();
            m_labelMyBindDiamond = this.transform.Find("panel/uiRootMin/static/binddiamond/labelMine").GetComponent<UILabel>();
            m_labelMyGold = CMiscHelp.GetChildComponent<UILabel>(base.transform, "panel/uiRootMin/static/gold/labelMine");
            m_labelMyDiamond = this.transform.Find("panel/uiRootMin/static/diamond/labelMine").GetComponent<UILabel>();
            m_labelGoldTotalEnough = this.transform.Find("panel/uiRootMin/goldlabelTotal").GetComponent<UILabel>();
            m_labelGoldTotalNotEnough = this.transform.Find("panel/uiRootMin/goldNotEnoughlabelTotal").GetComponent<UILabel>();
            m_labelDiamondTotalEnough = this.transform.Find("panel/uiRootMin/diamondlabelTotal").GetComponent<UILabel>();
            m_labelDiamondTotalNotEnough = this.transform.Find("panel/uiRootMin/diamondNotEnoughlabelTotal").GetComponent<UILabel>();
            m_buyBtn = this.transform.Find("panel/uiRootMin/Btn_Buy").gameObject;
            // The parent object is the shop page. OnClkClose notifies it by SendMessage when this
            // window closes.
            m_ShopRoot = this.transform.parent.gameObject;
            m_labelBindDiamondTotalEnough = CMiscHelp.GetChildComponent<UILabel>(this.transform, "panel/uiRootMin/bindDiamondlabelTotal");
            m_labelBindDiamondNotEnough = CMiscHelp.GetChildComponent<UILabel>(this.transform, "panel/uiRootMin/bindDimondNotEnoughlabelTotal");
            m_GoldOrBindDiamondSpri = CMiscHelp.GetChildComponent<UISprite>(this.transform, "panel/uiRootMin/static/GameObject/goldOrbindDiamondSpri");

            myOwnGoldRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "panel/uiRootMin/static/gold");
            myOwnBindDiamondRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "panel/uiRootMin/static/binddiamond");


            m_uiListView.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        }
    }

    void Awake()
    {
        // Starting at -1 makes the first Update see a gold value that differs from this one, so
        // the gold label gets written for any balance that is not -1.
        m_myGoldOld = -1L;
    }

    void OnInit()
    {
        m_myGoldOld = IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0L);
        m_labelMyGold.text = CMiscHelp.ToCacheFormatFull(m_myGoldOld);
        m_myDiamondOld = IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0);
        m_labelMyDiamond.text = CMiscHelp.ToCacheFormatFull(m_myDiamondOld);
        m_myBindDiamondOld = IHelp.GetMainRole().GetNetProperty().GetInt("BindCash", 0);
        m_labelMyBindDiamond.text = CMiscHelp.ToCacheFormatFull(m_myBindDiamondOld);
        m_labelGoldTotalNotEnough.text = "???";
        m_labelDiamondTotalNotEnough.text = "???";

        m_labelGoldTotalEnough.gameObject.SetActive(false);
        m_labelDiamondTotalEnough.gameObject.SetActive(false);
        m_buyBtn.SetActive(true);
    }

    /// <summary>
    /// Last balances shown. Update compares them with fresh reads so the labels are rewritten only
    /// on change.
    /// </summary>
    long m_myGoldOld;
    int m_myDiamondOld;
    int m_myBindDiamondOld;

    void Update()
    {
        long myGoldNew = IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0L);
        if (myGoldNew != m_myGoldOld)
        {
            m_myGoldOld = myGoldNew;
            m_labelMyGold.text = CMiscHelp.ToCacheFormatFull(m_myGoldOld);
        }

        int myDiamondNew = IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0);
        if (myDiamondNew != m_myDiamondOld)
        {
            m_myDiamondOld = myDiamondNew;
            m_labelMyDiamond.text = CMiscHelp.ToCacheFormatFull(m_myDiamondOld);
        }

        int myBindDiamondNew = IHelp.GetMainRole().GetNetProperty().GetInt("BindCash", 0);
        if (myBindDiamondNew != m_myBindDiamondOld)
        {
            m_myBindDiamondOld = myBindDiamondNew;
            m_labelMyBindDiamond.text = CMiscHelp.ToCacheFormatFull(m_myBindDiamondOld);
        }

        // The flag is cleared before the refresh, so a later change in the cart triggers the
        // refresh again.
        if (shopQuickBuyManager.GetInstance().IfChanged())
        {
            shopQuickBuyManager.GetInstance().SetChanged(false);
            Int64 totalPrice = shopQuickBuyManager.GetInstance().GetTotalPrice();
            int totalDiamond = shopQuickBuyManager.GetInstance().GetTotalDiamond();
            int totalBindDiamond = shopQuickBuyManager.GetInstance().GetTotalBindDiamond();
            // The cart counts as empty only when every total is zero or below and there are no
            // items. In that case a hint is shown and the window closes instead of showing an
            // empty list.
            if (0 >= totalPrice && 0 >= totalDiamond && 0 >= totalBindDiamond && 0 == shopQuickBuyManager.GetInstance().GetBuyItemCount())
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("ShopQuickBuyNone", true);
                this.OnClkClose();
                return;
            }
            // The diamond total is shown in the enough or not-enough label by comparing it with
            // this frame's balance. For example, a total of 50 with 30 owned shows 50 in the
            // not-enough label.
            if (totalDiamond <= myDiamondNew)
            {
                m_labelDiamondTotalEnough.gameObject.SetActive(true);
                m_labelDiamondTotalEnough.text = totalDiamond.ToString();
                m_labelDiamondTotalNotEnough.gameObject.SetActive(false);
            }
            else
            {
                m_labelDiamondTotalNotEnough.gameObject.SetActive(true);
                m_labelDiamondTotalNotEnough.text = totalDiamond.ToString();
                m_labelDiamondTotalEnough.gameObject.SetActive(false);
            }

            // The bind-diamond total uses the same split, based on this frame's bind-diamond
            // balance.
            if (totalBindDiamond <= myBindDiamondNew)
            {
                m_labelBindDiamondNotEnough.gameObject.SetActive(false);
                m_labelBindDiamondTotalEnough.text = totalBindDiamond.ToString();
                m_labelBindDiamondTotalEnough.gameObject.SetActive(true);
            }
            else
            {
                m_labelBindDiamondTotalEnough.gameObject.SetActive(false);
                m_labelBindDiamondNotEnough.text = totalBindDiamond.ToString();
                m_labelBindDiamondNotEnough.gameObject.SetActive(true);
            }


            int itemCount = shopQuickBuyManager.GetInstance().GetBuyItemCount();

            // SetCount sizes the list before the loop, so GetChild(i) is valid for every i below
            // itemCount. Rows without the item component are skipped.
            m_uiListView.SetCount(itemCount);
            for (int i = 0; i < itemCount; i++)
            {
                stBuyItemData buyItem = shopQuickBuyManager.GetInstance().GetBuyItemPtr(i);
                ScenePersonalShopQuickBuyItem showItem = m_uiListView.GetChild(i).GetComponent<ScenePersonalShopQuickBuyItem>();
                if (null != showItem)
                {
                    showItem.SetItemInfo(buyItem.m_modelID, buyItem.m_nGcash, buyItem.m_nDiamond, buyItem.m_nBindDiamond);
                }
            }
        }
    }

    /// <summary>
    /// Callback of the second confirm box. It runs only when the player accepts paying the
    /// bind-diamond shortfall. It writes the same header and per-item groups as OnMsgClkResult,
    /// with its own pay-method choice for each item.
    /// </summary>
    void OnClkBuyUseBindDiamond(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            CDataArray outData = new CDataArray();
            outData.Push(927);
            outData.Push(-1); // CID
            outData.Push(1); // nActionType
            int itemCount = shopQuickBuyManager.GetInstance().GetBuyItemCount();
            outData.Push(itemCount); //nQuickItemCount
            for (int i = 0; i < itemCount; i++)
            {
                stBuyItemData buyItem = shopQuickBuyManager.GetInstance().GetBuyItemPtr(i);
                if (null != buyItem)
                {
                    outData.Push(buyItem.m_modelID); // Model ID
                    outData.Push(1); // nAppendCount
                    outData.Push(7); // nBuyFrim

                    // Checked in this order: gold first, then zero bind diamond, then the rest.
                    if (buyItem.m_nGcash != 0)
                    {
                        outData.Push(1); // nPayMethod
                    }
                    else if (buyItem.m_nBindDiamond == 0)
                    {
                        outData.Push(5); // nPayMethod
                    }
                    else
                    {
                        outData.Push(14); // nPayMethod
                    }
                }
            }
            outData.Flush();
        }
    }

    /// <summary>
    /// Callback of the first confirm box. A bind-diamond shortfall diverts to a second box.
    /// Otherwise it sends the purchase, hides the buy button and closes the window.
    /// </summary>
    public void OnMsgClkResult(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            if (!CurrencyGetManager.CheckCurrencyState(enumCurrencyType.BINDDIAMOND, shopQuickBuyManager.GetInstance().GetTotalBindDiamond()))
            {
                string affordWayText = CTextHelp.GetInstance().GetText("send_equipment_need_more_money_binddiamond");
                // The format arguments are the total, the current balance and their difference.
                // For example, a total of 120 with 80 owned gives a shortfall of 40.
                affordWayText = string.Format(affordWayText, shopQuickBuyManager.GetInstance().GetTotalBindDiamond(), CurrencyGetManager.BindDiamond.CurValue, shopQuickBuyManager.GetInstance().GetTotalBindDiamond() - CurrencyGetManager.BindDiamond.CurValue);
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, affordWayText, OnClkBuyUseBindDiamond);
                return;
            }
            CDataArray outData = new CDataArray();
            outData.Push(927);
            outData.Push(-1); // CID
            outData.Push(1); // nActionType
            int itemCount = shopQuickBuyManager.GetInstance().GetBuyItemCount();
            outData.Push(itemCount); //nQuickItemCount
            outData.Push(4);
            // Each item adds four values in order: model ID, append count, buy source and pay
            // method.
            for (int i = 0; i < itemCount; i++)
            {
                stBuyItemData buyItem = shopQuickBuyManager.GetInstance().GetBuyItemPtr(i);
                if (null != buyItem)
                {
                    outData.Push(buyItem.m_modelID); // Model ID
                    outData.Push(1); // nAppendCount
                    outData.Push(7); // nBuyFrim

                    // The pay method is picked by the first nonzero price, checking diamond, then
                    // bind diamond, then falling back to 1.
                    if (buyItem.m_nDiamond != 0)
                    {
                        outData.Push(5); // nPayMethod
                    }
                    else if (buyItem.m_nBindDiamond != 0)
                    {
                        outData.Push(14); // nPayMethod
                    }
                    else
                    {
                        outData.Push(1); // nPayMethod
                    }
                }
            }
            outData.Flush();
            // The buy button is hidden and the window closed right after Flush, so the same cart
            // cannot be submitted twice from this window.
            m_buyBtn.SetActive(false);
            this.OnClkClose();
        }
    }

    /// <summary>
    /// The confirm text is formatted with the diamond total and then the bind-diamond total, in
    /// that order.
    /// </summary>
    public void OnClkBuy()
    {
        string tip = CTextHelp.GetInstance().GetText("ShopQuickBuy");
        tip = string.Format(tip, shopQuickBuyManager.GetInstance().GetTotalDiamond().ToString(), shopQuickBuyManager.GetInstance().GetTotalBindDiamond().ToString());
        CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, tip, OnMsgClkResult, null);
    }

    /// <summary>
    /// The list is emptied before the shop page is told and this object is deactivated.
    /// DontRequireReceiver keeps the message from failing when the shop page has no handler.
    /// </summary>
    void OnClkClose()
    {
        m_uiListView.SetCount(0);
        m_ShopRoot.SendMessage("OnCallCloseQuickBuyWnd", SendMessageOptions.DontRequireReceiver);
        this.gameObject.SetActive(false);
    }
}
