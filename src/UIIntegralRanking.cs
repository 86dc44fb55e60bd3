/*
 * Shows an integral ranking page with three tabs for yesterday, today and history, all drawn into
 * one list view. A tab click marks that tab and asks the rank controller to send its request. It
 * then clears the list and redraws it from the controller's current list for that tab. Watchers
 * registered at init redraw again when the controller's lists change, but each handler draws only
 * when its tab is the current one. A waiting window is created on the first tab choice and is
 * hidden when the controller's ring flag turns false, and closing unregisters the watchers before
 * hiding the page.
 */
using UnityEngine;
using System;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class UIIntegralRanking : IMonoBase
{
    /// <summary>
    /// Tab identifiers; ChooseTab handles the first three, and m_CurTab holds one of them so the
    /// list handlers know which list may draw.
    /// </summary>
    enum enumSubPage
    {
        YesterdayBtn = 1,
        TodayBtn = 2,
        HistoryBtn = 3,
        CloseBtn = 4,
    }

    // Close  Buttons
    private GameObject m_CloseBtn = null;

    /// <summary>
    /// Each tab has an "on" and an "off" child, and ChooseTab leaves exactly one of each pair
    /// active.
    /// </summary>
    private Transform m_TyesterdayOn = null;
    private Transform m_TyesterdayOff = null;
    private Transform m_TtodayOn = null;
    private Transform m_TtodayOff = null;
    private Transform m_ThistoryOn = null;
    private Transform m_ThistoryOff = null;

    /// <summary>
    /// Waiting window, created lazily by the first ChooseTab call and reused on later calls.
    /// </summary>
    private GameObject m_loading = null;
    private float refreshtime = 0.0f;
    /// <summary>
    /// Starts on Today, the same tab OnPageShow opens.
    /// </summary>
    private enumSubPage m_CurTab = enumSubPage.TodayBtn;

    DMListView mRankingViewList = null;

    public override void OnPageInit()
    {
        base.OnPageInit();

        // find buttons
        m_CloseBtn              = transform.FindChild("uiRootMin/closeButton").gameObject;

        m_TyesterdayOn          = FindTransform("uiRootMin/button/1/btnon");
        m_TyesterdayOff         = FindTransform("uiRootMin/button/1/btnoff");

        m_TtodayOn              = FindTransform("uiRootMin/button/2/btnon");
        m_TtodayOff             = FindTransform("uiRootMin/button/2/btnoff");

        m_ThistoryOn            = FindTransform("uiRootMin/button/3/btnon");
        m_ThistoryOff           = FindTransform("uiRootMin/button/3/btnoff");

        // The list is laid out vertically with minimum alignment, and all three tabs render their
        // rows into this one view.
        mRankingViewList = transform.Find("list").GetComponent<DMListView>();
        mRankingViewList.SetEnumInfo(DMListView.Type.Vertical,DMListView.Allign.Min);

        // The watchers are in place before any request is sent, so data that arrives later still
        // triggers a redraw; OnDestroy removes the same four.
        CIntegralRankController.GetInstance().IsRingOver.AddWatcher(SetShowRing);
        CIntegralRankController.GetInstance().GetYesterdayList.AddWatcher(SetYesterdayRankingInfo);
        CIntegralRankController.GetInstance().GetTodayList.AddWatcher(SetTodayRankingInfo);
        CIntegralRankController.GetInstance().GetHistoriesList.AddWatcher(SetHistoryRankingInfo);

        // Clicks are bound to the "off" children only, so a tab that is already selected, whose
        // off child is hidden, cannot be clicked again.
        BindBtnClk(m_TyesterdayOff, OpenYesterdayAddup);
        BindBtnClk(m_TtodayOff, OpenTodayAddup);
        BindBtnClk(m_ThistoryOff, OpenHistoryAddup);

        BindBtnClk(m_CloseBtn, CloseUI);
    }

    public override void OnPageShow()
    {
        base.OnPageShow();

        // Every showing resets to the Today tab and asks for its data again.
        OpenTodayAddup(null);
    }

    private void ChooseTab(UIIntegralRanking.enumSubPage page)
    {
        // Created once; later tab switches reuse the same window.
        if (m_loading == null)
        {
            m_loading = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_Waitting);
        }

        // Set before the request goes out so that the watcher handlers fired by the reply see the
        // new tab.
        m_CurTab = page;

        switch (page)
        {
            case UIIntegralRanking.enumSubPage.YesterdayBtn:
                m_TyesterdayOn.gameObject.SetActive(true);
                m_TyesterdayOff.gameObject.SetActive(false);
                m_TtodayOn.gameObject.SetActive(false);
                m_TtodayOff.gameObject.SetActive(true);
                m_ThistoryOn.gameObject.SetActive(false);
                m_ThistoryOff.gameObject.SetActive(true);
                break;
            case UIIntegralRanking.enumSubPage.TodayBtn:
                m_TyesterdayOn.gameObject.SetActive(false);
                m_TyesterdayOff.gameObject.SetActive(true);
                m_TtodayOn.gameObject.SetActive(true);
                m_TtodayOff.gameObject.SetActive(false);
                m_ThistoryOn.gameObject.SetActive(false);
                m_ThistoryOff.gameObject.SetActive(true);
                break;
            case UIIntegralRanking.enumSubPage.HistoryBtn:
                m_TyesterdayOn.gameObject.SetActive(false);
                m_TyesterdayOff.gameObject.SetActive(true);
                m_TtodayOn.gameObject.SetActive(false);
                m_TtodayOff.gameObject.SetActive(true);
                m_ThistoryOn.gameObject.SetActive(true);
                m_ThistoryOff.gameObject.SetActive(false);
                break;
        }
    }

    public void OpenYesterdayAddup(GameObject go)
    {
        ChooseTab(UIIntegralRanking.enumSubPage.YesterdayBtn);

        // Yesterday uses request 1, Today uses request 0 and History uses request 2.
        CIntegralRankController.GetInstance().TrySendRequest1();

        // Clears the previous tab's rows, then draws whatever the controller already holds for
        // this tab; the watcher draws again once the list changes.
        mRankingViewList.DeleteAll();
        SetYesterdayRankingInfo(null);
    }

    private void OpenTodayAddup(GameObject go)
    {
        ChooseTab(UIIntegralRanking.enumSubPage.TodayBtn);

        CIntegralRankController.GetInstance().TrySendRequest0();

        mRankingViewList.DeleteAll();
        SetTodayRankingInfo(null);
    }

    private void OpenHistoryAddup(GameObject go)
    {
        ChooseTab(UIIntegralRanking.enumSubPage.HistoryBtn);

        CIntegralRankController.GetInstance().TrySendRequest2();

        mRankingViewList.DeleteAll();
        SetHistoryRankingInfo(null);

    }

    void CloseUI(GameObject go)
    {
        // Unregisters the controller watchers before the page is hidden.
        OnDestroy();
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_IntegralRanking);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        CIntegralRankController.GetInstance().IsRingOver.RemoveWatcher(SetShowRing);
        CIntegralRankController.GetInstance().GetYesterdayList.RemoveWatcher(SetYesterdayRankingInfo);
        CIntegralRankController.GetInstance().GetTodayList.RemoveWatcher(SetTodayRankingInfo);
        CIntegralRankController.GetInstance().GetHistoriesList.RemoveWatcher(SetHistoryRankingInfo);
    }

    void SetShowRing(IEventBase evt)
    {
        // Only the false state hides the waiting window; a true value leaves it as it is.
        if (!CIntegralRankController.GetInstance().IsRingOver.Data) CMiscHelp.SetActive(m_loading, false);//隐藏等待界面
    }

    void SetYesterdayRankingInfo(IEventBase evt)
    {
        // Lists can change while another tab is open, and this guard keeps them from overwriting
        // the visible tab's rows.
        if (m_CurTab != enumSubPage.YesterdayBtn) return;
        CDataModelList data = CIntegralRankController.GetInstance().GetYesterdayList;

        int iItemCnt = data.GetCount();
        // Sizing the view first means GetChild has a row for every index from 0 to count-1; with a
        // count of 0 the loop is skipped and the view is left empty.
        mRankingViewList.SetCount(iItemCnt);

        for (int i = 0; i < iItemCnt; i++)
        {
            // Rows without an IntegralItem component are skipped, and an element that is not a
            // Fruit_IntegralRankItem reaches InitPage as null through the as cast.
            var tempScript = mRankingViewList.GetChild(i).GetComponent<IntegralItem>(); //初始化Item脚本
            if (tempScript != null)
            {
                tempScript.InitPage((data.GetValue(i) as CIntegralRankController.Fruit_IntegralRankItem)); //数据绑定
            }
        }
    }

    void SetTodayRankingInfo(IEventBase evt)
    {
        // Same flow as SetYesterdayRankingInfo, but it reads the today list and draws only on the
        // Today tab.
        if (m_CurTab != enumSubPage.TodayBtn) return;
        CDataModelList data = CIntegralRankController.GetInstance().GetTodayList;

        int iItemCnt = data.GetCount();
        mRankingViewList.SetCount(iItemCnt);

        for (int i = 0; i < iItemCnt; i++)
        {
            var tempScript = mRankingViewList.GetChild(i).GetComponent<IntegralItem>(); //初始化Item脚本
            if (tempScript != null)
            {
                tempScript.InitPage((data.GetValue(i) as CIntegralRankController.Fruit_IntegralRankItem)); //数据绑定
            }
        }
    }

    void SetHistoryRankingInfo(IEventBase evt)
    {
        // Same flow as SetYesterdayRankingInfo, but it reads the histories list and draws only on
        // the History tab.
        if (m_CurTab != enumSubPage.HistoryBtn) return;
        CDataModelList data = CIntegralRankController.GetInstance().GetHistoriesList;

        int iItemCnt = data.GetCount();
        mRankingViewList.SetCount(iItemCnt);

        for (int i = 0; i < iItemCnt; i++)
        {
            var tempScript = mRankingViewList.GetChild(i).GetComponent<IntegralItem>(); //初始化Item脚本
            if (tempScript != null)
            {
                tempScript.InitPage((data.GetValue(i) as CIntegralRankController.Fruit_IntegralRankItem)); //数据绑定
            }
        }
    }
}
