/*
 * Shows a two-tab page: a couple wall with four filter buttons, and a message log with a clear
 * button. The tab and filter handlers switch widget visibility, set CoupleWallManager's current
 * filter index and need-refresh flags, and ask the manager for data. The manager reports back
 * through two watched flags. FreshCoupleUI and FreshMessageLogUI rebuild their list only while the
 * matching flag is set, then clear it. The watchers are added in OnPageShow and removed in
 * OnPageHide, so they act only while the page is shown.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Framework.Misc;

public class uiCoupleWall : IMonoBase
{
    private DMListView m_coupleWallList = null;
    private DMListView m_messageLogList = null;

    /// <summary>
    /// SetBtnSprite swaps the sprite names on these to mark the selected filter.
    /// </summary>
    private UISprite m_allBtnSprite = null;
    private UISprite m_boyBtnSprite = null;
    private UISprite m_girlBtnSprite = null;
    private UISprite m_mineBtnSprite = null;

    /// <summary>
    /// Each tab label has an a and a b child. The tab handlers show a on the active tab and b on
    /// the other.
    /// </summary>
    private Transform m_coupleWallActiveTrans;
    private Transform m_coupleWallDisactiveTrans;
    private Transform m_messageLogActiveTrans;
    private Transform m_messageLogDisactiveTrans;

    private Transform m_allBtnTrans;
    private Transform m_boyBtnTrans;
    private Transform m_girlBtnTrans;
    private Transform m_mineBtnTrans;

    /// <summary>
    /// The tips and the clear button are visible only on the log tab; the publish button only on
    /// the wall tab.
    /// </summary>
    private Transform m_messageLogTips;
    private Transform m_clearBtnTrans;

    private Transform m_publishBtnTrans;

    private Transform m_picture;

    /// <summary>
    /// Caches the two lists, the filter sprites and transforms, the tab highlight pairs and the
    /// other widgets by child path, then binds the tab, filter, publish and clear buttons.
    /// </summary>
    public override void OnPageInit()
    {
        m_coupleWallList = CMiscHelp.GetChildComponent<DMListView>(this.transform, "CoupleWallList");
        m_coupleWallList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_messageLogList = CMiscHelp.GetChildComponent<DMListView>(this.transform, "MessageLogList");
        m_messageLogList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        m_allBtnSprite = CMiscHelp.GetChildComponent<UISprite>(this.transform, "Pannel/uiRootMin/MarryList/other/btn1/button/button");
        m_boyBtnSprite = CMiscHelp.GetChildComponent<UISprite>(this.transform, "Pannel/uiRootMin/MarryList/other/btn2/button/button");
        m_girlBtnSprite = CMiscHelp.GetChildComponent<UISprite>(this.transform, "Pannel/uiRootMin/MarryList/other/btn3/button/button");
        m_mineBtnSprite = CMiscHelp.GetChildComponent<UISprite>(this.transform, "Pannel/uiRootMin/MarryList/other/btn4/button/button");

        m_coupleWallActiveTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/labe1/a");
        m_coupleWallDisactiveTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/labe1/b");
        m_messageLogActiveTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/labe2/a");
        m_messageLogDisactiveTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/labe2/b");

        m_allBtnTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/btn1");
        m_boyBtnTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/btn2");
        m_girlBtnTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/btn3");
        m_mineBtnTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/btn4");

        m_messageLogTips = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/messageTips");
        m_clearBtnTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/btnClear");

        m_publishBtnTrans = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/MarryList/other/btnPublish");

        m_picture = CMiscHelp.GetChildComponent<Transform>(this.transform, "Pannel/uiRootMin/anchorLT/title");

        this.BindBtnClk("Pannel/uiRootMin/MarryList/other/labe1", new UIEventListener.VoidDelegate(OnClickCoupleWallBtn));
        this.BindBtnClk("Pannel/uiRootMin/MarryList/other/labe2", new UIEventListener.VoidDelegate(OnClickMessageLogBtn));
        this.BindBtnClk("Pannel/uiRootMin/MarryList/other/btn1", new UIEventListener.VoidDelegate(OnClickAllBtn));
        this.BindBtnClk("Pannel/uiRootMin/MarryList/other/btn2", new UIEventListener.VoidDelegate(OnClickBoyBtn));
        this.BindBtnClk("Pannel/uiRootMin/MarryList/other/btn3", new UIEventListener.VoidDelegate(OnClickGirlBtn));
        this.BindBtnClk("Pannel/uiRootMin/MarryList/other/btn4", new UIEventListener.VoidDelegate(OnClickMineBtn));

        this.BindBtnClk("Pannel/uiRootMin/MarryList/other/btnPublish", new UIEventListener.VoidDelegate(OnClickPublishBtn));

        this.BindBtnClk(m_clearBtnTrans, new UIEventListener.VoidDelegate(OnClickClearBtn));
    }

    public override void OnPageShow()
    {
        // When the current language is EN, the title is moved to the fixed local position (120,
        // -8). Other languages keep the prefab position.
        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            m_picture.localPosition = new Vector3(120, -8f, 0);

        }
        
        // Resetting to -1 gets past the guard in OnClickCoupleWallBtn, so the wall tab is laid out
        // and its data requested on every show, even if it was the last tab used.
        m_PageID = -1;
        OnClickCoupleWallBtn(null);

        // 每次打开界面后，强制显示对应全部按钮
        OnClickAllBtn(null);

        // The new event is passed straight to both handlers, which ignore it. This fills the lists
        // from data the manager already holds before the watchers are attached. OnClickAllBtn has
        // just raised the wall flag, so the wall list is regenerated here.
        CEventChangeAll evt = new CEventChangeAll();
        FreshCoupleUI(evt);
        FreshMessageLogUI(evt);
        CoupleWallManager.GetInstance().Get_NeedFreshCoupleWallUI().AddWatcher(FreshCoupleUI);
        CoupleWallManager.GetInstance().Get_NeedFreshMessageLogUI().AddWatcher(FreshMessageLogUI);
    }

    public override void OnPageHide()
    {
        // Removes the watchers added in OnPageShow, so the refresh handlers stop running while the
        // page is hidden.
        base.OnDestroy();
        CoupleWallManager.GetInstance().Get_NeedFreshCoupleWallUI().RemoveWatcher(FreshCoupleUI);
        CoupleWallManager.GetInstance().Get_NeedFreshMessageLogUI().RemoveWatcher(FreshMessageLogUI);
    }

    // 0: 留言板，1: 信函
    private int m_PageID = -1;

    /// <summary>
    /// Does nothing if the wall tab is already active, which avoids a repeat request. Otherwise it
    /// shows the filter buttons, which exist only on this tab, and asks the manager for wall data.
    /// The list itself is filled later through FreshCoupleUI.
    /// </summary>
    private void OnClickCoupleWallBtn(GameObject go)
    {
        if (m_PageID != 0)
        {
            m_PageID = 0;
            CMiscHelp.SetActive(m_coupleWallActiveTrans, true);
            CMiscHelp.SetActive(m_coupleWallDisactiveTrans, false);
            CMiscHelp.SetActive(m_messageLogActiveTrans, false);
            CMiscHelp.SetActive(m_messageLogDisactiveTrans, true);

            // 留言板有按钮组，信函没有
            CMiscHelp.SetActive(m_allBtnTrans, true);
            CMiscHelp.SetActive(m_boyBtnTrans, true);
            CMiscHelp.SetActive(m_girlBtnTrans, true);
            CMiscHelp.SetActive(m_mineBtnTrans, true);

            CMiscHelp.SetActive(m_clearBtnTrans, false);
            CMiscHelp.SetActive(m_messageLogTips, false);

            CMiscHelp.SetActive(m_publishBtnTrans, true);

            CMiscHelp.SetActive(m_coupleWallList, true);
            CMiscHelp.SetActive(m_messageLogList, false);

            CoupleWallManager.GetInstance().RequireCoupleWallInfo();
        }
    }

    /// <summary>
    /// Counterpart for the log tab: filters and publish are hidden, clear and the tips are shown,
    /// and the log data is requested. It is guarded on tab 1 in the same way.
    /// </summary>
    private void OnClickMessageLogBtn(GameObject go)
    {
        if (m_PageID != 1)
        {
            m_PageID = 1;
            CMiscHelp.SetActive(m_coupleWallActiveTrans, false);
            CMiscHelp.SetActive(m_coupleWallDisactiveTrans, true);
            CMiscHelp.SetActive(m_messageLogActiveTrans, true);
            CMiscHelp.SetActive(m_messageLogDisactiveTrans, false);

            CMiscHelp.SetActive(m_allBtnTrans, false);
            CMiscHelp.SetActive(m_boyBtnTrans, false);
            CMiscHelp.SetActive(m_girlBtnTrans, false);
            CMiscHelp.SetActive(m_mineBtnTrans, false);

            CMiscHelp.SetActive(m_clearBtnTrans, true);
            CMiscHelp.SetActive(m_messageLogTips, true);
            CMiscHelp.SetActive(m_publishBtnTrans, false);

            CMiscHelp.SetActive(m_coupleWallList, false);
            CMiscHelp.SetActive(m_messageLogList, true);

            CoupleWallManager.GetInstance().RequireMessageLogInfo();
        }
    }

    /// <summary>
    /// With no list for the current filter index, it hides the wall list and clears the flag, so
    /// the list stays hidden until new data raises the flag again. Otherwise it regenerates the
    /// list only while the flag is set.
    /// </summary>
    private void FreshCoupleUI(IEventBase evt)
    {
        if (null == CoupleWallManager.GetInstance().GetCoupleWallDataListByIndex(CoupleWallManager.GetInstance().CurCoupleWallInfoIndex))
        {
            CMiscHelp.SetActive(m_coupleWallList, false);
            CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(false);
            return;
        }

        if (CoupleWallManager.GetInstance().Get_NeedFreshCoupleWallUI().Data)
        {
            int nCount = CoupleWallManager.GetInstance().GetCoupleWallDataListByIndex(CoupleWallManager.GetInstance().CurCoupleWallInfoIndex).Count;

            m_coupleWallList.GenerateItemList(nCount);
            // Shown only on the wall tab, so data arriving while the log tab is open does not make
            // the wall list visible over it.
            if (0 == m_PageID)
            {
                CMiscHelp.SetActive(m_coupleWallList, true);
            }
            CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(false);
        }
    }

    /// <summary>
    /// Same pattern as FreshCoupleUI for the log, which has no filter index and becomes visible
    /// only when tab 1 is active.
    /// </summary>
    private void FreshMessageLogUI(IEventBase et)
    {
        if (null == CoupleWallManager.GetInstance().GetMessageLogDataList())
        {
            CMiscHelp.SetActive(m_messageLogList, false);
            CoupleWallManager.GetInstance().Set_MessageLogNeedFreshUI(false);
            return;
        }

        if (CoupleWallManager.GetInstance().Get_NeedFreshMessageLogUI().Data)
        {
            int nCount = CoupleWallManager.GetInstance().GetMessageLogDataList().Count;
            m_messageLogList.GenerateItemList(nCount);
            if (1 == m_PageID)
            {
                CMiscHelp.SetActive(m_messageLogList, true);
            }
            CoupleWallManager.GetInstance().Set_MessageLogNeedFreshUI(false);
        }
    }

    private void OnClickPublishBtn(GameObject go)
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PublishCoupleWallInfo);
    }

    /// <summary>
    /// The four filter handlers set the manager's index to 0, 1, 2 or 3 and raise the wall flag,
    /// then highlight their own button. They send no request, so FreshCoupleUI rebuilds from
    /// whatever the manager already holds for that index.
    /// </summary>
    private void OnClickAllBtn(GameObject go)
    {
        CoupleWallManager.GetInstance().CurCoupleWallInfoIndex = 0;
        CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(true);
        SetBtnSprite(0);
    }

    private void OnClickBoyBtn(GameObject go)
    {
        CoupleWallManager.GetInstance().CurCoupleWallInfoIndex = 1;
        CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(true);
        SetBtnSprite(1);
    }

    private void OnClickGirlBtn(GameObject go)
    {
        CoupleWallManager.GetInstance().CurCoupleWallInfoIndex = 2;
        CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(true);
        SetBtnSprite(2);
    }

    private void OnClickMineBtn(GameObject go)
    {
        CoupleWallManager.GetInstance().CurCoupleWallInfoIndex = 3;
        CoupleWallManager.GetInstance().Set_CoupleWallNeedFreshUI(true);
        SetBtnSprite(3);
    }

    /// <summary>
    /// Asks the manager to clear read log entries only when a log list exists and has entries. A
    /// null or empty list does nothing.
    /// </summary>
    private void OnClickClearBtn(GameObject go)
    {
        if (null != CoupleWallManager.GetInstance().GetMessageLogDataList() && CoupleWallManager.GetInstance().GetMessageLogDataList().Count > 0)
        {
            CoupleWallManager.GetInstance().ClearAlreadyReadMessageLog();
        }
    }

    /// <summary>
    /// Gives the button at the index the anniu13 sprite and the other three anniu14. Any index
    /// outside 0 to 3 leaves all four sprites unchanged.
    /// </summary>
    private void SetBtnSprite(int index)
    {       
        switch (index)
        {
            case 0:
                m_allBtnSprite.spriteName = "anniu13";
                m_boyBtnSprite.spriteName = "anniu14";
                m_girlBtnSprite.spriteName = "anniu14";
                m_mineBtnSprite.spriteName = "anniu14";
                break;
            case 1:
                m_allBtnSprite.spriteName = "anniu14";
                m_boyBtnSprite.spriteName = "anniu13";
                m_girlBtnSprite.spriteName = "anniu14";
                m_mineBtnSprite.spriteName = "anniu14";
                break;
            case 2:
                m_allBtnSprite.spriteName = "anniu14";
                m_boyBtnSprite.spriteName = "anniu14";
                m_girlBtnSprite.spriteName = "anniu13";
                m_mineBtnSprite.spriteName = "anniu14";
                break;
            case 3:
                m_allBtnSprite.spriteName = "anniu14";
                m_boyBtnSprite.spriteName = "anniu14";
                m_girlBtnSprite.spriteName = "anniu14";
                m_mineBtnSprite.spriteName = "anniu13";
                break;
            default:
                break;
        }
    }
}
