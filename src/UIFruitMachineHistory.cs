/*
 * Shows a history window with three tabs: server-wide records, personal records and help. The two
 * record tabs share one list view. ShowSubPage is the single switch point. It gates tab changes on
 * the controller's CanDo, sets the title and description, and toggles tab button states,
 * backgrounds and roots. It then either requests history from the controller or fills the help
 * lists from config. History results come back through watchers on HistoryAll and HistorySelf,
 * which rebuild the shared list; they are added in OnPageInit and removed in OnDestroy.
 */
using System;
using ZaldaDor.Framework.Misc;
using UnityEngine;

using ZaldaDor.Logic;

//------------------------------------------------------------------------
/// <summary>
/// 水果机历史界面
/// </summary>
public class UIFruitMachineHistory : IMonoBase
{
    //上
    private UILabel m_uiTitile;
    private UILabel m_uiAppendMsg;
    private Transform m_uiBtnAllRecord;
    private Transform m_uiBtnSelfRecord;
    private Transform m_uiBtnHelp;
    //中：公有列表
    private DMListView m_uiCommonView;
    private Transform m_uiBgHistory;
    //子页面1：全服大奖
    private Transform m_uiRootAll;
    /// <summary>
    /// One sprite per fruit slot under allRecord, nodes named 1 to 8, filled from config indices 0
    /// to 7 at init.
    /// </summary>
    private UISprite[] m_uiFruitList;//所有水果
    //子页面2：个人大奖
    private Transform m_uiRootSelf;
    //子页面4：帮助
    private Transform m_uiRootHelp;
    private Transform m_uiBgHelp;
    private DMListView m_uiHelpViewUsual;
    private DMListView m_uiHelpViewSpecial;
    //----------------------
    private CFruitMachineHistoryCtrllor.enumSubPage m_ActivePageID;
    /// <summary>
    /// ShowSubPage indexes these arrays with (int)subPageID, so slots 0, 1 and 2 (all, self, help
    /// buttons) must line up with the integer values of History_All, History_Self and Help.
    /// </summary>
    private Transform[] m_BtnActiveRoot;
    private Transform[] m_BtnDisactiveRoot;

    //--------------------------------------------------------
    #region Override
    public override void OnPageInit()
    {
        // These lookups are dereferenced at once, so a missing node throws a
        // NullReferenceException here rather than being skipped like the button state roots below.
        m_uiTitile = transform.FindChild("main/uiRootMin/title/titleTXT").GetComponent<UILabel>();
        m_uiAppendMsg = transform.FindChild("main/uiRootMin/title/appendMSG").GetComponent<UILabel>();
        m_uiBtnAllRecord = transform.FindChild("main/uiRootMin/button/btnAllRecord");
        m_uiBtnSelfRecord = transform.FindChild("main/uiRootMin/button/btnSelfRecord");
        m_uiBtnHelp = transform.FindChild("main/uiRootMin/button/btnHelp");
        //--------
        m_uiCommonView = transform.FindChild("recordListView").GetComponent<DMListView>();
        m_uiBgHistory = transform.FindChild("main/uiRootMin/bg/bg_inner");
        //全服大奖
        m_uiRootAll = transform.FindChild("main/uiRootMin/allRecord");
        m_uiFruitList = new UISprite[8];
        m_uiFruitList[0] = transform.FindChild("main/uiRootMin/allRecord/1").GetComponent<UISprite>();
        m_uiFruitList[1] = transform.FindChild("main/uiRootMin/allRecord/2").GetComponent<UISprite>();
        m_uiFruitList[2] = transform.FindChild("main/uiRootMin/allRecord/3").GetComponent<UISprite>();
        m_uiFruitList[3] = transform.FindChild("main/uiRootMin/allRecord/4").GetComponent<UISprite>();
        m_uiFruitList[4] = transform.FindChild("main/uiRootMin/allRecord/5").GetComponent<UISprite>();
        m_uiFruitList[5] = transform.FindChild("main/uiRootMin/allRecord/6").GetComponent<UISprite>();
        m_uiFruitList[6] = transform.FindChild("main/uiRootMin/allRecord/7").GetComponent<UISprite>();
        m_uiFruitList[7] = transform.FindChild("main/uiRootMin/allRecord/8").GetComponent<UISprite>();
        //个人大奖
        m_uiRootSelf = transform.FindChild("main/uiRootMin/selfRecord");
        //帮助
        m_uiRootHelp = transform.FindChild("main/uiRootMin/help");
        m_uiBgHelp = transform.FindChild("main/uiRootMin/bg/bg_help");
        m_uiHelpViewUsual = transform.FindChild("helpView_usual").GetComponent<DMListView>();
        m_uiHelpViewSpecial = transform.FindChild("helpView_special").GetComponent<DMListView>();

        //--------
        m_BtnActiveRoot = new Transform[3];
        // A missing tab button leaves null slots here instead of throwing.
        m_BtnActiveRoot[0] = (null != m_uiBtnAllRecord) ? m_uiBtnAllRecord.FindChild("active") : null;
        m_BtnActiveRoot[1] = (null != m_uiBtnSelfRecord) ? m_uiBtnSelfRecord.FindChild("active") : null;
        m_BtnActiveRoot[2] = (null != m_uiBtnHelp) ? m_uiBtnHelp.FindChild("active") : null;
        m_BtnDisactiveRoot = new Transform[3];
        m_BtnDisactiveRoot[0] = (null != m_uiBtnAllRecord) ? m_uiBtnAllRecord.FindChild("disactive") : null;
        m_BtnDisactiveRoot[1] = (null != m_uiBtnSelfRecord) ? m_uiBtnSelfRecord.FindChild("disactive") : null;
        m_BtnDisactiveRoot[2] = (null != m_uiBtnHelp) ? m_uiBtnHelp.FindChild("disactive") : null;

        //--------
        //中：公有列表
        m_uiCommonView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_uiHelpViewUsual.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        m_uiHelpViewSpecial.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        //与数据绑定
        CFruitMachineHistoryCtrllor.GetInstance().HistoryAll.AddWatcher(SetHistoryAll);
        // Both watchers fill the same m_uiCommonView.
        CFruitMachineHistoryCtrllor.GetInstance().HistorySelf.AddWatcher(SetHistorySelf);

        //--------
        //按钮加载
        BindBtnClk(m_uiBtnAllRecord, OnButtonClickProc);
        BindBtnClk(m_uiBtnSelfRecord, OnButtonClickProc);
        BindBtnClk(m_uiBtnHelp, OnButtonClickProc);
        // All four buttons share one handler that dispatches on the GameObject name, so a renamed
        // button node no longer matches any case.
        BindBtnClk("main/uiRootMin/button/btnClose", OnButtonClickProc);

        //找默认页签
        m_ActivePageID = CFruitMachineHistoryCtrllor.enumSubPage.Count;

        //全服列表
        for (int i = 8 - 1; i >= 0; --i)
        {
            // A null config entry gives the sprite an empty name.
            CFruitBaseInfo tInfo = CFruitMachineConfig.GetInstance().GetFruitInfoByIndex(i);
            m_uiFruitList[i].spriteName = (null != tInfo) ? tInfo.spriteName : "";
        }
    }

    //--------------------------------------------------------

    public override void OnDestroy()
    {
        base.OnDestroy();
        CFruitMachineHistoryCtrllor.GetInstance().HistoryAll.RemoveWatcher(SetHistoryAll);
        CFruitMachineHistoryCtrllor.GetInstance().HistorySelf.RemoveWatcher(SetHistorySelf);
    }

    //--------------------------------------------------------

    public override void OnPageShow()
    {
        // Runs before ShowSubPage, which consults the same controller's CanDo.
        CFruitMachineHistoryCtrllor.GetInstance().InitCD();

        // Init sets the active page to Count, which matches no tab, so the first show passes the
        // same-page check. If the window was last left on the all tab, this call returns at that
        // check and sends no new request.
        ShowSubPage(CFruitMachineHistoryCtrllor.enumSubPage.History_All);

        base.OnPageShow();
    }

    //--------------------------------------------------------

    public override void OnPageHide()
    {
        base.OnPageHide();
    }
    #endregion

    //--------------------------------------------------------
    #region Ctr

    private void OnButtonClickProc(GameObject go)
    {
        // Null senders are ignored; other names fall through the switch with no action.
        if (null == go)
        {
            return;
        }

        //Tab切换
        switch (go.name)
        {
            case "btnAllRecord":
                {
                    ShowSubPage(CFruitMachineHistoryCtrllor.enumSubPage.History_All);
                }
                break;

            case "btnSelfRecord":
                {
                    ShowSubPage(CFruitMachineHistoryCtrllor.enumSubPage.History_Self);
                }
                break;

            case "btnHelp":
                {
                    ShowSubPage(CFruitMachineHistoryCtrllor.enumSubPage.Help);
                }
                break;

            case "btnClose":
                {
                    CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruiMachineHistory);
                }
                break;
        }
    }

    //--------------------------------------------------------

    private void ShowSubPage(CFruitMachineHistoryCtrllor.enumSubPage subPageID)
    {
        // Clicking the tab that is already active does nothing, not even a refresh request.
        if (m_ActivePageID == subPageID)
        {
            return;
        }

        // When CanDo refuses, a hint is shown and m_ActivePageID is left unchanged, so the tab
        // does not switch and a later click can retry.
        if (!CFruitMachineHistoryCtrllor.GetInstance().CanDo(subPageID))
        {
            CMiscHelp.ShowMessageHint("click_too_fast_to_response", true);
            return;
        }

        m_ActivePageID = subPageID;

        //--------

        bool bIsHelpPage = CFruitMachineHistoryCtrllor.enumSubPage.Help == subPageID;

        // Text keys are built from the enum's integer value; a tab whose value is 1 reads
        // FMHistory_Title_1 and FMHistory_Description_1.
        m_uiTitile.text = CTextHelp.GetInstance().GetText("FMHistory_Title_" + (int)subPageID);

        //附加文本的处理
        m_uiAppendMsg.text = CTextHelp.GetInstance().GetText("FMHistory_Description_" + (int)subPageID, "");
        // The description lookup is given "" as its second argument, and the label is hidden
        // whenever the resulting text is empty.
        CMiscHelp.SetActive(m_uiAppendMsg, !string.IsNullOrEmpty(m_uiAppendMsg.text));

        //--------

        for (int i = 0; i < m_BtnActiveRoot.Length; ++i)
        {
            // For each button exactly one of its active and disactive nodes ends up shown.
            CMiscHelp.SetActive(m_BtnActiveRoot[i], i == (int)subPageID);
        }

        for (int i = 0; i < m_BtnDisactiveRoot.Length; ++i)
        {
            CMiscHelp.SetActive(m_BtnDisactiveRoot[i], i != (int)subPageID);
        }

        //"bg_inner"的3种情况：对应列表的背景，空，对应帮助的背景
        CMiscHelp.SetActive(m_uiBgHistory, !bIsHelpPage);
        CMiscHelp.SetActive(m_uiBgHelp, bIsHelpPage);

        // The record tabs show the shared list and the help tab shows the two help lists instead.
        CMiscHelp.SetActive(m_uiCommonView, !bIsHelpPage);
        CMiscHelp.SetActive(m_uiHelpViewUsual, bIsHelpPage);
        CMiscHelp.SetActive(m_uiHelpViewSpecial, bIsHelpPage);

        // All three roots are hidden first and the switch re-enables one, so no root from the
        // previous tab stays visible.
        CMiscHelp.SetActive(m_uiRootAll, false);
        CMiscHelp.SetActive(m_uiRootSelf, false);
        CMiscHelp.SetActive(m_uiRootHelp, false);

        //--------

        switch (subPageID)
        {
            case CFruitMachineHistoryCtrllor.enumSubPage.History_All://公有空间
                {
                    CMiscHelp.SetActive(m_uiRootAll, true);
                    // Only sends the request. The list is rebuilt when HistoryAll notifies
                    // SetHistoryAll, and until then the shared view still holds whatever it showed
                    // last.
                    CFruitMachineHistoryCtrllor.GetInstance().RequestHistoryAll();
                }
                break;

            case CFruitMachineHistoryCtrllor.enumSubPage.History_Self://自有空间
                {
                    CMiscHelp.SetActive(m_uiRootSelf, true);
                    // Same as the all tab, but the result arrives through HistorySelf and
                    // SetHistorySelf.
                    CFruitMachineHistoryCtrllor.GetInstance().RequestHistorySelf();
                }
                break;

            case CFruitMachineHistoryCtrllor.enumSubPage.Help:
                {
                    //说明页里，全量数据读配置来做
                    CMiscHelp.SetActive(m_uiRootHelp, true);

                    int iUsualCount = CFruitMachineConfig.GetInstance().fruitCount;
                    // The help cells are rebuilt from config every time the help tab is entered; a
                    // cell without the expected component is skipped.
                    m_uiHelpViewUsual.SetCount(iUsualCount, "Prefab/ui/LotteryNEW1/LotteryShows/helpCell_usual");
                    for (int i = 0; i < iUsualCount; ++i)
                    {
                        UIHelpCell_Usual uiCell = m_uiHelpViewUsual.GetChild(i).GetComponent<UIHelpCell_Usual>();
                        if (null == uiCell)
                        {
                            continue;
                        }

                        uiCell.SetData(CFruitMachineConfig.GetInstance().GetFruitInfoByIndex(i));
                    }

                    int iSpecialCount = CFruitMachineConfig.GetInstance().awardCount;
                    // One row per award entry, from awardCount in config.
                    m_uiHelpViewSpecial.SetCount(iSpecialCount, "Prefab/ui/LotteryNEW1/LotteryShows/helpCell_special");
                    for (int i = 0; i < iSpecialCount; ++i)
                    {
                        UIHelpCell_Special_Row uiCell = m_uiHelpViewSpecial.GetChild(i).GetComponent<UIHelpCell_Special_Row>();
                        if (null == uiCell)
                        {
                            continue;
                        }

                        uiCell.SetData(CFruitMachineConfig.GetInstance().GetAwardInfoByIndex(i));
                    }
                }
                break;
        }
    }
    #endregion

    //--------------------------------------------------------

    private void SetHistoryAll(IEventBase evt)
    {
        // Clears the view and builds one allRecordCell per unit, giving cell i its position i and
        // unit i. It does not check the active tab, so the group that notifies last is the one
        // shown.
        m_uiCommonView.DeleteAll();

        CFruitMachineHistoryGroup group = CFruitMachineHistoryCtrllor.GetInstance().HistoryAll;

        int count = group.HistoryCount;
        m_uiCommonView.SetCount(count, "Prefab/ui/LotteryNEW1/LotteryShows/allRecordCell");

        for (int i = 0; i < count; ++i)
        {
            UIHistoryCell_All uiCell = m_uiCommonView.GetChild(i).GetComponent<UIHistoryCell_All>();
            
            if (null == uiCell)
            {
                continue;
            }
            
            uiCell.SetData(i, group.GetUnitByIndex(i));
        }
    }

    //--------------------------------------------------------

    private void SetHistorySelf(IEventBase evt)
    {
        // Mirrors SetHistoryAll with the personal group and selfRecordCell prefab; it also writes
        // into the shared view regardless of the active tab.
        m_uiCommonView.DeleteAll();

        CFruitMachineHistoryGroup group = CFruitMachineHistoryCtrllor.GetInstance().HistorySelf;

        int count = group.HistoryCount;
        m_uiCommonView.SetCount(count, "Prefab/ui/LotteryNEW1/LotteryShows/selfRecordCell");

        for (int i = 0; i < count; ++i)
        {
            UIHistoryCell_Self uiCell = m_uiCommonView.GetChild(i).GetComponent<UIHistoryCell_Self>();

            if (null == uiCell)
            {
                continue;
            }
            
            uiCell.SetData(i, group.GetUnitByIndex(i));
        }
    }
}
