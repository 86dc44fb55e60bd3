/*
 * Drives the non-main task tabs. It shows one of the daily, weekly or couple list views, and for
 * daily and couple also the activity-award panel with its progress bar, three threshold points and
 * three award buttons. ScenePersonalWndTask toggles it through SetEnable after storing the current
 * type in CTaskManager. ShowPage points m_uiListOther at the visible list and raises the shared
 * changed flag. Update then rebuilds that list and clears the flag, and polls IsWaitingDailyData
 * and GetNeedFresh to swap the loading spinner for the award content and redraw it. An award
 * button opens a gift list whose accept callback claims the award by its active level.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiDailyTask : MonoBehaviour
{
    private DMListView m_uiListDaily;
    private DMListView m_uiListWeekly;
    private DMListView m_uiListCouple;
    private GameObject m_uiRoot;
    private GameObject m_awardContent;

    private UITexture m_uiLoading;

    private UILabel m_curDailyActive;
    private Transform[] m_uiBtnGroup;
    private GameObject[] m_uiActivePoint;
    private GameObject m_uiProgressbar;
    private Transform m_uiProgressbarBG;

    private bool m_isLoading;
    /// <summary>
    /// Index 0 to 2 of the award button last opened; it selects the config that OnFreshGiftListUI
    /// reads.
    /// </summary>
    private int m_activeAwardIndex;

    private DMListView m_uiListOther;	//instead only one of above three other list view

    private bool isPageInit = false;

    public void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }

        isPageInit = true;

        m_uiListDaily = transform.Find("listRoot/Wnd_Daily").GetComponent<DMListView>();
        m_uiListWeekly = transform.Find("listRoot/Wnd_Weekly").GetComponent<DMListView>();
        m_uiListCouple = CMiscHelp.GetChildComponent<DMListView>(transform, "listRoot/Wnd_Couple");
        m_uiRoot = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther").gameObject;
        m_awardContent = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content").gameObject;
        m_uiLoading = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/loading").GetComponent<UITexture>();

        m_curDailyActive = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/desc").GetComponent<UILabel>();

        // Index i of the button and point arrays matches award config i, so OnFreshDailyAwardUI
        // draws at most three awards.
        m_uiBtnGroup = new Transform[3];
        m_uiBtnGroup[0] = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/btn1");
        m_uiBtnGroup[1] = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/btn2");
        m_uiBtnGroup[2] = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/btn3");

        m_uiActivePoint = new GameObject[3];
        m_uiActivePoint[0] = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/point2").gameObject;
        m_uiActivePoint[1] = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/point3").gameObject;
        m_uiActivePoint[2] = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/point4").gameObject;

        m_uiProgressbar = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/progressBar/foreground").gameObject;
        m_uiProgressbarBG = transform.Find("PanelShared/uiRootMin/uiRoot/wndOther/content/progressBar/back");

        // Only the daily and weekly lists get a layout set here.
        m_uiListDaily.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        m_uiListWeekly.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        
        m_activeAwardIndex = 0;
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

    void ShowPage()
    {
        // Enabling the component lets Update run; HidePage disables it again.
        this.enabled = true;
        enumTaskType taskType = CTaskManager.GetInstance().GetCurTaskType();

        if (enumTaskType.enumTaskType_Daily == taskType)
        {
            // Daily shows the award panel root. The award request is sent on every show, and the
            // spinner stays up until Update sees IsWaitingDailyData turn false.
            m_uiRoot.gameObject.SetActive(true);
            m_uiListDaily.gameObject.SetActive(true);
            m_uiListWeekly.gameObject.SetActive(false);
            CMiscHelp.SetActive(m_uiListCouple, false);

            m_uiListOther = m_uiListDaily;

            //daily activity has 3 awards,so need ask them server every time
            CTaskManager.GetInstance().RequestDailyAwardInfo();

            m_isLoading = CTaskManager.GetInstance().IsWaitingDailyData;
            m_uiLoading.gameObject.SetActive(m_isLoading);
            m_awardContent.SetActive(!m_isLoading);
        }
        else if( enumTaskType.enumTaskType_Couple == taskType )
        {
            // Couple sends the same daily award request but hides the award panel root, so the
            // spinner and content toggles below act inside a hidden root.
            m_uiRoot.gameObject.SetActive(false);
            m_uiListDaily.gameObject.SetActive(false);
            m_uiListWeekly.gameObject.SetActive(false);
            CMiscHelp.SetActive(m_uiListCouple, true);

            m_uiListOther = m_uiListCouple;

            //daily activity has 3 awards,so need ask them server every time
            CTaskManager.GetInstance().RequestDailyAwardInfo();

            m_isLoading = CTaskManager.GetInstance().IsWaitingDailyData;
            m_uiLoading.gameObject.SetActive(m_isLoading);
            m_awardContent.SetActive(!m_isLoading);
        }
        else
        {
            // Every other type shows only the weekly list, with no award panel and no request.
            m_isLoading = false;
            m_uiListDaily.gameObject.SetActive(false);
            m_uiListWeekly.gameObject.SetActive(true);
            CMiscHelp.SetActive(m_uiListCouple, false);

            m_uiListOther = m_uiListWeekly;

            m_uiLoading.gameObject.SetActive(false);
            m_awardContent.SetActive(false);
        }

        // Raising the changed flag and calling Update at once builds the chosen list in this frame
        // rather than the next.
        CTaskManager.GetInstance().SetChanged(true);
        Update();
    }

    void HidePage()
    {
        m_awardContent.SetActive(false);
        m_uiListDaily.gameObject.SetActive(false);
        m_uiListWeekly.gameObject.SetActive(false);
        CMiscHelp.SetActive(m_uiListCouple, false);
        this.enabled = false;

        m_uiRoot.gameObject.SetActive(false);
    }

	void Update() 
    {
	    // The changed flag lives in CTaskManager and is cleared at the end of this block.
	    // m_uiListOther stays null until ShowPage first runs.
	    if (CTaskManager.GetInstance().IfChanged() && null != m_uiListOther)
        {
            enumTaskType taskType = CTaskManager.GetInstance().GetCurTaskType();
            Dictionary<int, List<CTaskItem>> taskSet = CTaskManager.GetInstance().GetTasks();
            // Only the daily and couple lists are sorted, and they are sorted in place inside the
            // manager's dictionary. The weekly list keeps its stored order.
            if (enumTaskType.enumTaskType_Daily == taskType || enumTaskType.enumTaskType_Couple == taskType)
            {
                taskSet[(int)taskType].Sort(TaskSortFunctor);
            }

            //task list
            int count = CTaskManager.GetInstance().GetTaskCount(taskType);
            // The list is emptied and resized to the count, then child i is bound to task i of the
            // stored list for this type.
            m_uiListOther.DeleteAll();
            m_uiListOther.SetCount(count);

            for (int i = 0; i < count; ++i)
            {
                uiTaskItemOther item = m_uiListOther.GetChild(i).GetComponent<uiTaskItemOther>();
                if (null != item)
                {
                    item.SetTaskOtherId(taskType, taskSet[(int)taskType][i].TaskID);
                }
            }

            OnFreshDailyAwardUI();
            CTaskManager.GetInstance().SetChanged(false);
        }

        //has receive data from server - task list and award info
        if (enumTaskType.enumTaskType_Daily == CTaskManager.GetInstance().GetCurTaskType() ||
            enumTaskType.enumTaskType_Couple == CTaskManager.GetInstance().GetCurTaskType() )
        {
            // Runs every frame on these two tabs. Once the server reply has arrived, the content
            // replaces the spinner. The award UI is redrawn once each time GetNeedFresh is set,
            // and the flag is cleared here.
            if (!CTaskManager.GetInstance().IsWaitingDailyData)
            {
                m_isLoading = CTaskManager.GetInstance().IsWaitingDailyData;
                m_uiLoading.gameObject.SetActive(m_isLoading);
                m_awardContent.SetActive(!m_isLoading);

                //task complete and award info ready
                if (CTaskManager.GetInstance().IsDailyAwardDataReady &&
                    CTaskManager.GetInstance().GetNeedFresh)
                {
                    OnFreshDailyAwardUI();
                    CTaskManager.GetInstance().GetNeedFresh = false;
                }
            }

            //animation
            if (null != m_uiLoading)
            {
                // The spinner is animated every frame on these tabs, even while it is hidden.
                CMiscHelp.SetLoadingAnim(m_uiLoading);
            }
        }
	}

    int TaskSortFunctor(CTaskItem lhs, CTaskItem rhs)
    {
        int lhsValue = (int)lhs.GetState();
        int rhsValue = (int)rhs.GetState();
        int lhsValue2 = lhs.ShowOrder;
        int rhsValue2 = rhs.ShowOrder;

        // State is passed as the first key and ShowOrder as the second.
        return CSortTemplete.SortFunctor2(
                                new SortKeyInfo<int>(lhsValue, rhsValue, true),
                                new SortKeyInfo<int>(lhsValue2, rhsValue2, true)
                    );
    }

    void OnFreshDailyAwardUI()
    {
        // Half the background's X scale, subtracted so point positions are measured around the
        // background's centre. For example, with a scale of 600 and a maximum of 30, a threshold
        // of 10 lands at 200 - 300 = -100.
        float fbgOffsetX = m_uiProgressbarBG.localScale.x / 2;
        int curActiveValue = CTaskManager.GetInstance().CurDailyActiveValue;

        //10 20 30 activevalue exchange
        int dailyAwardCount = CTaskManager.GetInstance().GetDailyAwardCount();
        // Bounded by both the configured award count and the three point slots.
        for (int i = 0; i < dailyAwardCount && i < m_uiActivePoint.Length; ++i)
        {
            CTaskDailyAward dailyAward = CTaskManager.GetInstance().GetDailyAwardConfig(i);

            //point1 set
            CMiscHelp.SetObjectPositionX(m_uiActivePoint[i], GetTargetStepPosition(dailyAward.ActiveValue, -fbgOffsetX));
            m_uiActivePoint[i].transform.FindChild("value").GetComponent<UILabel>().text = dailyAward != null ? dailyAward.ActiveValue.ToString() : "";


            //btn
            var exchangeBtn = m_uiBtnGroup[i].FindChild("anim");
            var btnScale = m_uiBtnGroup[i].GetComponent<UIButtonScale>();
            var unableGetPic = null != exchangeBtn ? exchangeBtn.Find("UnableGet") : null;
            var animcompont = null != exchangeBtn ? exchangeBtn.GetComponent<Animation>():null;
            var getShowPic = m_uiBtnGroup[i].Find("GotShow");

            // If any of these children is missing, the method returns at once, skipping the
            // remaining buttons, the description text and the progress bar.
            if (null == exchangeBtn || null == unableGetPic || null == getShowPic)
            {
                return;
            }

            // There are three button states. Below the threshold, the animation stops and the
            // transform is reset so the button does not keep the pose the animation left it in.
            // When the threshold is reached and AwardState is 0, the animation plays. Otherwise
            // the got marker replaces the unable picture and the scale effect is turned off.
            if (curActiveValue < dailyAward.ActiveValue)
            {//not enough, disable, show white pic none click
                if (animcompont != null && btnScale != null)
                {
                    animcompont.enabled = false;
                    exchangeBtn.localScale = new Vector3(1f, 1f, 1f);
                    exchangeBtn.localEulerAngles = Vector3.zero;
                    btnScale.enabled = true;
                    unableGetPic.gameObject.SetActive(true);
                    getShowPic.gameObject.SetActive(false);
                }
            }
            else if(dailyAward.AwardState == 0)
            {//active enough, active, able, show light pic, none clickable
                if (animcompont != null && btnScale != null)
                {
                    animcompont.enabled = true;
                    btnScale.enabled = true;
                    unableGetPic.gameObject.SetActive(true);
                    getShowPic.gameObject.SetActive(false);
                }
            }
            else
            {//got
                if (animcompont != null && btnScale != null)
                {
                    animcompont.enabled = false;
                    exchangeBtn.localScale = new Vector3(1f, 1f, 1f);
                    exchangeBtn.localEulerAngles = Vector3.zero;
                    btnScale.enabled = false;
                    unableGetPic.gameObject.SetActive(false);
                    getShowPic.gameObject.SetActive(true);

                }
            }
        }

        //descriptor
        m_curDailyActive.text = string.Format(CTextHelp.GetInstance().GetText("Wnd_Task_PanelShared_DailyActive"), curActiveValue.ToString());

        int curDailyActiveLevel = CTaskManager.GetInstance().CurDailyActiveLevel;


        // The foreground's X scale is the same fraction of the background width, with no offset.
        // For example, 15 of 30 on a 600 background gives 300.
        CMiscHelp.SetObjectScaleX(m_uiProgressbar, GetTargetStepPosition(curActiveValue, 0.0f));
    }

    /// <summary>
    /// Maps an active value to its share of MaxDailyActiveValue, multiplied by the background's X
    /// scale, plus the offset.
    /// </summary>
    float GetTargetStepPosition(int destActiveValue, float offset)
    {
        int maxActiveValue = CTaskManager.GetInstance().MaxDailyActiveValue;
        if (maxActiveValue == 0)
        {
            // With a maximum of zero the result is 0.0001, and the offset is not applied.
            return (float)((double)1 / 10000);
        }
        // The share is clamped to 0.0001..1, so values above the maximum stop at the full width
        // and the result never reaches zero.
        float fPointPos = Mathf.Clamp((destActiveValue * 1f / maxActiveValue), (float)((double)1 / 10000), 1f);
        float fFinalPointPos = fPointPos * m_uiProgressbarBG.localScale.x + offset;

        return fFinalPointPos;
    }

    /// <summary>
    /// 活跃度宝箱，显示奖品列表
    /// </summary>
    private void OpenAward(GameObject obj)
    {
        string strName = obj.name;
        // Only the three award button names select an award; any other object returns without
        // opening a list.
        switch (strName)
        {
            case "btn1":
                m_activeAwardIndex = 0;
                break;
            case "btn2":
                m_activeAwardIndex = 1;
                break;
            case "btn3":
                m_activeAwardIndex = 2;
                break;
            default:
                return;
        }

		OnFreshGiftListUI ();

    }

	void OnFreshGiftListUI()
	{
		CTaskDailyAward dailyAward = CTaskManager.GetInstance().GetDailyAwardConfig(m_activeAwardIndex);

		if (dailyAward == null)
		{ return; }

		CAwardList awardList = CActivityManager.GetInstance().GetGiftArray(dailyAward.GiftName);

		//left btn text
		string leftBtnText = CTextHelp.GetInstance().GetText(string.Format("Task_Daily_Award_List_Desc_{0}", dailyAward.ActiveLevel));

		//Resp arguments
		CDataArray respDataArray = new CDataArray();
		// The active level pushed here comes back in OnAcceptCallback as the award to accept.
		respDataArray.Push(dailyAward.ActiveLevel);
		// The confirm mode depends only on AwardState being 0, not on the current active value.
		enumGiftListMode mode = (dailyAward.AwardState == 0) ? enumGiftListMode.enumGiftList_Confirm : enumGiftListMode.enumGiftList_NoConfirm;

		CGiftListWnd.GetInstance().OpenGiftListWnd(mode, leftBtnText, awardList, respDataArray, OnAcceptCallback);
	}

    void OnAcceptCallback(CDataArray callbackData)
    {
        // Expects exactly the one value pushed in OnFreshGiftListUI.
        if (null == callbackData || 1 != callbackData.GetCount())
        { return; }

        // -1 is the default when the value cannot be read, and any negative value is ignored.
        int index = callbackData.GetInt(0, -1);
        if (index < 0)
        { return; }

		CTaskManager.GetInstance().AcceptDailyAward(index);
		CGiftListWnd.GetInstance().CloseGiftListWnd();
    }
}
