/*
 * A small shop page that shows two horizontal lists of shop items, a limited-purchase list and a
 * limited-sale list, with a countdown taken from CShopManager's data. OnPageInit stores the page
 * as the static instance, looks up its widgets, subscribes RefreshUI to the manager's refresh
 * event and registers the page for frame updates; OnPageHide clears the instance and unsubscribes.
 * RefreshUI copies the manager's lists into the list views and seeds m_LeftTime, which Update then
 * counts down into both time labels. OnPageShow picks localized title textures, and a clothing
 * purchase goes through the personal shop window's buy dialog to OnBuyDressResult.
 */
using UnityEngine;
using System.Collections.Generic;

using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor;

public class uiSmallShop:IMonoBase
{
    /// <summary>
    /// Set in OnPageInit and cleared in OnPageHide, so GetInstance returns null after the page is
    /// hidden until OnPageInit runs again.
    /// </summary>
    static uiSmallShop s_instance = null;

    public static uiSmallShop GetInstance() { return s_instance; }

    UILabel m_firstTime = null;
    UILabel m_secondTime = null;
    DMListView m_LimitList = null; //限购
    DMListView m_ForsaleList = null; //限售
    Transform m_firstTimeRoot = null;
    Transform m_secondTimeRoot = null;
    UITexture m_temaiUI01 = null;
    UITexture m_temaiUI02 = null;



    DetailWnd m_WndDetail = null;
    /// <summary>
    /// Seconds left on the countdown shown in both time labels; RefreshUI sets it and Update
    /// decreases it.
    /// </summary>
    double m_LeftTime = 0;
    public override void OnPageInit()
    {
        s_instance = this;

        m_firstTime = CMiscHelp.GetChildComponent<UILabel>(this.transform, "Panel/uiRootMin/anchor/top/lefttime");
        m_secondTime = CMiscHelp.GetChildComponent<UILabel>(this.transform, "Panel/uiRootMin/anchor/bottom/lefttime");
        m_firstTimeRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "Panel/uiRootMin/anchor/top/time");
        m_secondTimeRoot = CMiscHelp.GetChildComponent<Transform>(this.transform, "Panel/uiRootMin/anchor/bottom/time");
        m_temaiUI01 = CMiscHelp.GetChildComponent<UITexture>(this.transform, "Panel/uiRootMin/anchor/top/title");
        m_temaiUI02 = CMiscHelp.GetChildComponent<UITexture>(this.transform, "Panel/uiRootMin/anchor/bottom/title");
        m_LimitList = CMiscHelp.GetChildComponent<DMListView>(this.transform, "LimitRoot");
        m_ForsaleList = CMiscHelp.GetChildComponent<DMListView>(this.transform, "ForsaleRoot");
        m_WndDetail = CMiscHelp.GetChildComponent<DetailWnd>(this.transform, "wnd_Detail");

        
        BindBtnClk("Panel/uiRootMin/closebutton/btn", OnClkClose);

        CShopManager.GetInstance().m_isNeedRefreshUI.AddWatcher(RefreshUI);
        m_LimitList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        m_ForsaleList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        // Registers the page for per-frame updates, which drive the countdown in Update.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }


    public override void Update()
    {
        // The countdown stops once it reaches zero or below; the last pass shows 00:00:00 because
        // the cast to int truncates toward zero.
        if (0 < m_LeftTime)
        {
            m_LeftTime -= Time.deltaTime;
            // Example: 3725.4 seconds truncates to 3725, giving 1 hour, 125 / 60 = 2 minutes and 5
            // seconds, shown as 01:02:05; hours above 99 show three digits.
            var lHour = (int)m_LeftTime / 3600;
            var lMinute = (int)m_LeftTime % 3600 / 60;
            var lSecond = (int)m_LeftTime % 60;

            m_firstTime.text = AddZero(lHour) + ":" + AddZero(lMinute) + ":" + AddZero(lSecond);
            m_secondTime.text = AddZero(lHour) + ":" + AddZero(lMinute) + ":" + AddZero(lSecond);
        }
    }

    /// <summary>
    /// Pads values below 10 with a leading zero, e.g. 7 becomes 07 and 12 stays 12.
    /// </summary>
    string AddZero(int time)
    {
        if (10 <= time)
        {
            return time.ToString();
        }
        return "0" + time;
    }
    public override void OnPageHide()
    {
        base.OnPageHide();
        s_instance = null;
        CShopManager.GetInstance().m_isNeedRefreshUI.RemoveWatcher(RefreshUI);
    }

    public override void OnPageShow()
    {
        // Only these four language codes pick new title textures; any other language keeps
        // whatever textures the widgets already hold.
        if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)//简体
        {
            m_temaiUI01.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/avatar/BQTM");
            m_temaiUI02.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/avatar/XSQG");
        }
        else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)//en
        {
            m_temaiUI01.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/avatar/BQTM");
            m_temaiUI02.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/avatar/XSQG");
        }
        else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)//泰文
        {
            m_temaiUI01.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/avatar/BQTM");
            m_temaiUI02.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/avatar/XSQG");
        }
        else if (string.Compare("EN_CN",DMResourceInterface.GetCurrentLanguage()) == 0)//英文包
        {
            m_temaiUI01.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/avatar/BQTM");
            m_temaiUI02.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/avatar/XSQG");
        }

        base.OnPageShow();
    }

    public void ShowItemDetailWnd(int configId)
    {
        if (null != m_WndDetail)
        {
            m_WndDetail.SetDetail(configId);
        }
    }

    void RefreshUI(IEventBase evt)
    {
       List<CShopItemData> lstLimit = CShopManager.GetInstance().limitList;
       List<CShopItemData> lstForsale = CShopManager.GetInstance().forSaleList;

       // The countdown comes from the first limited item if there is one, otherwise from the first
       // for-sale item, otherwise it is 0, which keeps Update from ticking.
       m_LeftTime =  lstLimit.Count == 0 ? lstForsale.Count == 0 ? 0 : lstForsale[0].nLeftTime : lstLimit[0].nLeftTime;
        if(null != lstLimit)
        {
            // SetCount runs before the loop so that GetChild(i) exists for each item, and dragging
            // is turned off.
            m_LimitList.SetCount(lstLimit.Count);
            m_LimitList.EnableDrag(false);

            for(int i = 0; i < lstLimit.Count; ++i)
            {
                // Passing true here, and false for the for-sale list, tells each cell which list
                // it is in.
                m_LimitList.GetChild(i).GetComponent<uiSmallShopItemCell>().SetData(lstLimit[i],true);
            }
        }

        if(null != lstForsale)
        {
            m_ForsaleList.SetCount(lstForsale.Count);
            m_ForsaleList.EnableDrag(false);

            for (int i = 0; i < lstForsale.Count; ++i)
            {
                m_ForsaleList.GetChild(i).GetComponent<uiSmallShopItemCell>().SetData(lstForsale[i], false);
            }
        }

        // Each list's time label and time root are hidden when that list is empty.
        CMiscHelp.SetActive(m_firstTime, 0 == lstLimit.Count ? false : true);
        CMiscHelp.SetActive(m_firstTimeRoot, 0 == lstLimit.Count ? false : true);
        CMiscHelp.SetActive(m_secondTime, 0 == lstForsale.Count ? false : true);
        CMiscHelp.SetActive(m_secondTimeRoot, 0 == lstForsale.Count ? false : true);
    }

    void OnClkClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SmallShop);
    }

    void OnClkBuyCloth(GameObject go)
    {
        // Buying needs the personal shop window; without it the click does nothing.
        ScenePersonalWndShop scenePersonalWnd = ScenePersonalWndShop.GetInstance();
        if (null == scenePersonalWnd)
            return;

        CShopItemData data = null;
        const int ITEM_TYPE = 0; //衣服类型字段是 0
        const int BUY_CLOTHING = 2;
        // Asks the manager for an item using the two constants and whether the active model is
        // male; no match ends the click.
        data = CShopManager.GetInstance().GetItem(ITEM_TYPE, BUY_CLOTHING, shopModel.GetInstance().IsActiveMale());
        if (data == null)
        {
            return;
        }

        // Only clothing items go on, and an item that is already owned shows the shop_hasOwndInBag
        // hint instead of opening the buy dialog.
        if (CShopManager.IsClothing(data.itemServerID))
        {
            if (data.itemOwnd)
            {
                string strMsg = CTextHelp.GetInstance().GetText("shop_hasOwndInBag");
                CMsgManager.GetInstance().PushHint(strMsg, true);
                return;
            }
              scenePersonalWnd.OpenBuyingWnd(OnBuyDressResult, null);
        }
    }

    /// <summary>
    /// Callback for the buy dialog: on confirm it sends a buy request built from the first five
    /// integers in userData and then empties the shopping cart; on cancel nothing happens.
    /// </summary>
    public static void OnBuyDressResult(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            CShopManager.GetInstance().SendBuyRequestToServer(true, userData.GetInt(0), userData.GetInt(1), userData.GetInt(2), userData.GetInt(3), userData.GetInt(4));
            CShopCartManager.GetInstance().Clear();
        }
    }
}
