/*
 * Hosts the task window. It wires a four-tab page group to task types, picks which tab opens on
 * show, and switches between the main-task view and the other-task view when a tab changes.
 * OnPageInit must run before OnPageShow, because it caches the page group, the background and both
 * view components, and registers OnChangedHandle. Tab index and task type stay in step through an
 * offset of one in both directions. The selected type is stored in CTaskManager, and uiDailyTask
 * reads it back when it is enabled.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;

public class ScenePersonalWndTask : MonoBehaviour
{
    private ItemPageGroup m_uiPageGroup;
    private GameObject m_uiBgInner;

    private uiMainTask m_uiMainTask;
    private uiDailyTask m_uiDailyTask;

    private AudioClip m_StartClip;

    /// <summary>
    /// Both widths are read once, when the class is first used, with 675 as the fallback. The main
    /// width is applied to the background for the main tab, and the daily width for every other
    /// tab.
    /// </summary>
    private static readonly float INNER_SIZE_MAIN = CMiscConfig.GetInstance().GetFloat("inner_size_main", 675.0f);
    private static readonly float INNER_SIZE_DAILY = CMiscConfig.GetInstance().GetFloat("inner_size_daily", 675.0f);

    private bool isPageInit = false;

    private void OnClkReturn2MainPage()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Task);
    }

    public void OnPageInit()
    {
        // Stops repeated calls from finding the objects again or registering the change handler a
        // second time.
        if (isPageInit)
        { return; }

        isPageInit = true;

        m_uiPageGroup = transform.Find("PanelShared/uiRootMin/uiRoot/PageGroup").GetComponent<ItemPageGroup>();
        // Twelve paths in three groups of four, one per tab in the order main, daily, weekly,
        // couple: active-state roots, then disabled-state roots, then the buttons themselves. The
        // count 4 passed below matches each group.
        System.Collections.Generic.List<string> pageBtnPathList = new System.Collections.Generic.List<string>();
        pageBtnPathList.Add("btn_main/label1/activeRoot");
        pageBtnPathList.Add("btn_day/label2/activeRoot");
        pageBtnPathList.Add("btn_weekly/label2/activeRoot");
        pageBtnPathList.Add("btn_couple/label2/activeRoot");
        
        pageBtnPathList.Add("btn_main/label1/disRoot");
        pageBtnPathList.Add("btn_day/label2/disRoot");
        pageBtnPathList.Add("btn_weekly/label2/disRoot");
        pageBtnPathList.Add("btn_couple/label2/disRoot");
        
        pageBtnPathList.Add("btn_main");
        pageBtnPathList.Add("btn_day");
        pageBtnPathList.Add("btn_weekly");
        pageBtnPathList.Add("btn_couple");
        m_uiPageGroup.OnPageInit(4, pageBtnPathList);

        m_uiBgInner = transform.Find("PanelShared/uiRootMin/uiRoot/bg/inner").gameObject;

        m_uiMainTask = this.gameObject.GetComponent<uiMainTask>();
        m_uiDailyTask = this.gameObject.GetComponent<uiDailyTask>();

        m_StartClip = IResourceManager.GetInstance().GetAudioClip("Midi/inGameResult1");

        // Resets the stored task state so the window starts on the main type with main index 0
        // active.
        CTaskManager.GetInstance().SetCurTaskType(enumTaskType.enumTaskType_Main);
        CTaskManager.GetInstance().SetLastMainIndex(-1);
        CTaskManager.GetInstance().SetActiveMainIndex(0);

        CWndController.GetInstance().SetAnimationRoot(enumPersonPage.PersonPage_Task, transform.Find("listRoot").gameObject, transform.Find("PanelShared/uiRootMin/uiRoot").gameObject);

        if (null != m_uiPageGroup)
        {
            m_uiPageGroup.SetChangedHandler(OnChangedHandle);
        }

    }
    

    void Start()
    {
        CTaskConfig.GetInstance();
    }

    public void OnPageShow()
    {
        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_Task);

        if (null != m_StartClip)
        {
            IHelp.GetSoundManager().PlayOnce(m_StartClip);
        }

        if (null != m_uiPageGroup)
        {
            m_uiPageGroup.InitPageIndex(0);
        }

        int taskCnt = CTaskManager.GetInstance().GetTaskNotReadCnt(enumTaskType.enumTaskType_Main);
        int dailyTaskCnt = CTaskManager.GetInstance().GetTaskNotReadCnt(enumTaskType.enumTaskType_Daily);
        int weeklyTaskCnt = CTaskManager.GetInstance().GetTaskNotReadCnt(enumTaskType.enumTaskType_Weekly);
        int coupleTaskCnt = CTaskManager.GetInstance().GetTaskNotReadCnt(enumTaskType.enumTaskType_Couple);

        enumTaskType curPageType = CTaskManager.GetInstance().GetCurTaskType();

        // Tabs with unread tasks win in the order main, daily, weekly, couple. With nothing
        // unread, the type already stored in CTaskManager is kept. For example, 0 unread main and
        // 2 unread weekly opens the weekly tab.
        if (taskCnt > 0)
        {
            curPageType = enumTaskType.enumTaskType_Main;
        }
        else if (dailyTaskCnt > 0)
        {
            curPageType = enumTaskType.enumTaskType_Daily;
        }
        else if (weeklyTaskCnt > 0)
        {
            curPageType = enumTaskType.enumTaskType_Weekly;
        }
        else if (coupleTaskCnt > 0)
        {
            curPageType = enumTaskType.enumTaskType_Couple;
        }

        // While the user guide locks the screen, the main tab is forced regardless of unread
        // counts.
        if (CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            curPageType = enumTaskType.enumTaskType_Main;
        }
        // The page index is the task type value minus one, the inverse of OnChangedHandle.
        m_uiPageGroup.ChangeMainType((int)curPageType - 1);
    }

    public void OnPageHide()
    {
        // Sets the page type that matches the current level, falling back to the main page.
        if (CLevelManager.GetInstance().IsLevel("waitingroom"))
        {
            CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_waitingRoom);
        }
        else if (CLevelManager.GetInstance().IsLevel("marriage"))
        {
            CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_marriage);
        }
        else
        {
            CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_Main);
        }
    }

    void OnChangedHandle(int pageIndex)
    {
        // Page index 0 maps to task type value 1 and so on, matching the minus-one in OnPageShow.
        OnChangeTaskPage((enumTaskType)(pageIndex + 1));
    }

    void OnChangeTaskPage(enumTaskType taskType)
    {
        // Selecting the type already stored is ignored, so neither view is toggled. Because
        // OnPageInit stores the main type, the first change to the main tab returns here.
        if (CTaskManager.GetInstance().GetCurTaskType() == taskType)
        { return; }

        // Stored before the views are toggled, because uiDailyTask.ShowPage reads the current type
        // to decide which list to show.
        CTaskManager.GetInstance().SetCurTaskType(taskType);

        if (null != m_uiMainTask)
        {
            m_uiMainTask.SetEnable(enumTaskType.enumTaskType_Main == taskType);
        }
        if (null != m_uiDailyTask)
        {
            // One view serves daily, weekly and couple alike. Only the main and none types leave
            // it disabled.
            m_uiDailyTask.SetEnable(enumTaskType.enumTaskType_Main != taskType && enumTaskType.enumTaskType_None != taskType);
        }

        CMiscHelp.SetObjectScaleX(m_uiBgInner, enumTaskType.enumTaskType_Main == taskType ? INNER_SIZE_MAIN : INNER_SIZE_DAILY);
    }
}
