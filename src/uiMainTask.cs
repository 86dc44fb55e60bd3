/*
 * Shows the active main task's award strip and progress panel, and redraws both from CTaskManager
 * state on each frame while the component is enabled. ShowPage sets the last main index to -1 and
 * the active index to 0 and raises the manager's changed flag, so the next Update both rebuilds
 * the strip and re-targets the panel. Update rebuilds the strip whenever the last and active
 * indexes differ. SetMainPageList copies the active index into the last index, so that branch
 * stays quiet while the two are equal. OnClkGetAward either opens a choice window for choosable
 * awards or claims at once. OnPageInit must run before SetEnable, since it resolves every widget
 * the other methods use.
 */
using UnityEngine;
using System;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

public class uiMainTask : MonoBehaviour
{
    public void OnPageInit()
    {
        // Later calls return at once, so the widget lookups run a single time.
        if (isPageInit) return;
        isPageInit = true;

        m_AwardList = transform.Find("listRoot/MainAwardList").GetComponent<DMListView>();
        m_uiRootMain = transform.Find("PanelShared/uiRootMin/uiRoot/wndMain").gameObject;
        m_mainDescription = transform.Find("PanelShared/uiRootMin/uiRoot/wndMain/right/LabelDescription").GetComponent<UILabel>();
        m_mainStep = transform.Find("PanelShared/uiRootMin/uiRoot/wndMain/right/LabelFactor").GetComponent<UILabel>();
        m_mainbtnGetAward = transform.Find("PanelShared/uiRootMin/uiRoot/wndMain/right/btn_GetAward");
        m_CantGetRoot = transform.Find("PanelShared/uiRootMin/uiRoot/wndMain/right/btn_GetAward/root/cantGetRoot").gameObject;
        m_CanGetRoot = transform.Find("PanelShared/uiRootMin/uiRoot/wndMain/right/btn_GetAward/root/canGetRoot").gameObject;
        m_GettedRoot = transform.Find("PanelShared/uiRootMin/uiRoot/wndMain/right/btn_GetAward/root/gettedRoot").gameObject;

        m_AwardList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
    }

    public void SetEnable(bool bEnable)
    {
        if (bEnable)
        {
            ShowPage();
        }
        else
        {
            HidePage();
        }
    }


    private void ShowPage()
    {
        enabled = true;

        CTaskManager _Mgr = CTaskManager.GetInstance();

        // A last index of -1 can never equal the active index of 0, so the Update call below
        // always rebuilds the strip, even if index 0 was shown before.
        _Mgr.SetLastMainIndex(-1);
        _Mgr.SetActiveMainIndex(0);

        m_uiRootMain.SetActive(true);
        m_AwardList.gameObject.SetActive(true);
        // The raised flag makes Update's second branch move the active index to the last task of
        // the current type.
        CTaskManager.GetInstance().SetChanged(true);
        // Draws the page in this call instead of waiting for the next frame.
        Update();
    }

    private void HidePage()
    {
        m_uiRootMain.SetActive(false);
        m_AwardList.gameObject.SetActive(false);
        // Disabling the component stops Update from polling the manager while the page is hidden.
        enabled = false;
    }

    public void OnClkGetAward()
    {

        CTaskItem pItem = CTaskManager.GetInstance().FindTaskItemByIndex(enumTaskType.enumTaskType_Main, CTaskManager.GetInstance().GetActiveMainIndex());
        if (null == pItem)
        {
            return;
        }

        CTaskAwardGroup pGroup = CTaskCommonAward.GetInstance().Get(pItem.TaskID);
        if (null == pGroup)
        {
            return;
        }


        // When any award is choosable, the player picks one in the choice window, and
        // uiSelectAward.OnClkOk claims it with the picked AwardID.
        if (pGroup.ChoosableCount > 0)
        {
            Camera cam = IHelp.GetUICamera();
            if (cam == null)
            {
                return;
            }

            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_TaskRewardChoose);
            GameObject subpanel = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_TaskRewardChoose);


            IHelp.GetMainRole().GetNetProperty().GetInt("NewbieGuideStep", -1);
            // While the user guide is not over, the window's uiRootMin child is moved to (20,
            // -55).
            if (subpanel != null && !CUserGuideHelp.GetInstance().CheckOver())
            {
                Transform pTrans = subpanel.transform.Find("uiRootMin");
                if (pTrans != null)
                {
                    pTrans.localPosition = new Vector3(20f, -55f);
                }
            }

            // If the window could not be created, no award list is passed.
            uiSelectAward pSearch = subpanel ? subpanel.GetComponent<uiSelectAward>() : null;
            if (null != pSearch)
            {
                pSearch.SetSelList(pGroup.ChoosableList);
            }
        }
        else
        {
            if (pItem != null)
            {
                // Award ID 0 is the same value uiSelectAward sends when nothing is selected.
                pItem.DoGetAward(0);
            }
        }
    }

    void Update()
    {
        CTaskManager pTaskManager = CTaskManager.GetInstance();
        if (pTaskManager.GetLastMainIndex() != pTaskManager.GetActiveMainIndex())
        {
            // The strip reads the award group of the active main task.
            CTaskItem pActiveItem = pTaskManager.FindTaskItemByIndex(enumTaskType.enumTaskType_Main, pTaskManager.GetActiveMainIndex());
            CTaskAwardGroup pGroup = (null != pActiveItem) ? CTaskCommonAward.GetInstance().Get(pActiveItem.TaskID) : null;


            if (null != pGroup)
            {
                // Old cells are deleted before the list is sized to the fixed award count.
                m_AwardList.DeleteAll();
                m_AwardList.SetCount(pGroup.StaticCount);
                for (int i = 0; i < pGroup.StaticCount; ++i)
                {

                    uiAwardcell pCell = m_AwardList.GetChild(i).GetComponent<uiAwardcell>();
                    if (null != pCell)
                    {
                        pCell.InitPage(pGroup.GetByIndex(i));
                    }
                }

                // One extra cell at index StaticCount shows a question icon for the choosable
                // awards. For example, StaticCount 3 fills cells 0 to 2 with awards and cell 3
                // with the icon, for a count of 4.
                if (pGroup.ChoosableCount > 0)
                {
                    m_AwardList.Increase(1);
                    uiAwardcell pCell = m_AwardList.GetChild(pGroup.StaticCount).GetComponent<uiAwardcell>();
                    if (null != pCell)
                    {
                        pCell.InitPage(StringHelper.StringFormat("Texture/other/{0}", "questionIcon"));

                    }
                }


                // Dragging is turned on only above 4 cells, so 3 fixed awards plus the icon cell
                // stay fixed in place.
                m_AwardList.EnableDrag(m_AwardList.GetCount() > 4);
            }
            // If no task exists at the active index, the last index is not updated, and this
            // branch runs again on the next frame.
            SetMainPageList();

        }

        if (pTaskManager.IfChanged())
        {
            // The flag is cleared first, so each SetChanged(true) is handled once.
            pTaskManager.SetChanged(false);

            int iCount = pTaskManager.GetTaskCount(pTaskManager.GetCurTaskType());
            // The index is the count minus one. A count of 5 gives 4, and a count of 0 gives -1,
            // which finds no task and hides the panel.
            CTaskManager.GetInstance().SetActiveMainIndex(iCount - 1);

            SetMainPageList();
        }
    }

    void SetMainPageList()
    {
        CTaskItem pActiveMainItem = CTaskManager.GetInstance().FindTaskItemByIndex(enumTaskType.enumTaskType_Main, CTaskManager.GetInstance().GetActiveMainIndex());
        if (pActiveMainItem != null)
        {
            m_uiRootMain.SetActive(true);

            CTaskManager.GetInstance().SetLastMainIndex(CTaskManager.GetInstance().GetActiveMainIndex());
            // Shows progress as current over pass value, for example "3/10".
            m_mainStep.text = pActiveMainItem.GetCurValue() + "/" + pActiveMainItem.GetPassValue();
            // The claim button is hidden once the award is taken. The cant and can roots follow
            // IfDone, and the getted root follows IfGetAward.
            m_mainbtnGetAward.gameObject.SetActive(!pActiveMainItem.IfGetAward);
            m_CantGetRoot.SetActive(!pActiveMainItem.IfDone);
            m_CanGetRoot.SetActive(pActiveMainItem.IfDone);
            m_GettedRoot.SetActive(pActiveMainItem.IfGetAward);
            m_mainDescription.text = CTaskConfig.GetInstance().GetTaskDescription(pActiveMainItem.TaskID);

        }
        else
        {
            m_uiRootMain.SetActive(false);
        }
    }
    // 控件引用部分
    private GameObject m_uiRootMain = null;
    /// <summary>
    /// Holds StaticCount cells, plus one more when the group has choosable awards.
    /// </summary>
    private DMListView m_AwardList = null;
    private UILabel m_mainDescription = null;
    private UILabel m_mainStep = null;
    private Transform m_mainbtnGetAward = null;
    private GameObject m_CantGetRoot = null;
    private GameObject m_CanGetRoot = null;
    private GameObject m_GettedRoot = null;
    // 数据变量部分
    private bool isPageInit = false;
}
