/*
 * Shows one multi-level award activity backed by CActivityAwardTempleteWithMoney detail: title,
 * time range, description and a vertical award list. It follows the same steps as
 * uiMultiLevelTemplete: one-time lookups in OnPageInit, a cleared list and a detail request in
 * OnEnable, and per-frame polling in Update. Update redraws through _SetData on new ready detail
 * or on a full refresh request. Cell values go through SetData<float>, and the activity id is cast
 * to int for config and description lookups.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiMultiLevelTempleteWithMoney : MonoBehaviour
{
    private UILabel m_resTitle;
    private UILabel m_resTime;
    private UILabel m_resDesc;

    private DMListView m_resAwardList;
    private bool m_isPageInit = false;
    protected CActivityAwardTempleteWithMoney m_CurrentActivityInfo = null;

    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }

        // Once set, repeated OnPageInit calls return early and keep the first references.
        m_isPageInit = true;

        //首次打开界面或者从不显示到显示状态时，从子节点取UI元素
        m_resTitle = transform.Find("bg/title").GetComponent<UILabel>();
        m_resTime = transform.Find("time").GetComponent<UILabel>();
        m_resDesc = transform.Find("description").GetComponent<UILabel>();

        m_resAwardList = CActivityManager.CommonActivityAwardList;
        m_resAwardList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }

    void OnEnable()
    {
        // Old cells are removed before requesting detail, so nothing from the previous activity
        // shows while waiting.
        m_resAwardList.DeleteAll();

        //右边面板打开时，激活滚动列表
        CMiscHelp.SetActive(m_resAwardList, true);

        m_CurrentActivityInfo = null;

        //请求活动详细信息
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        //右边面板关闭时，反激活滚动列表，以销毁其中的CELL，防止中间层继续向其中的CELL发送数据，而CELL已经被销毁产生空指针
        CMiscHelp.SetActive(m_resAwardList, false);
    }

    void Update()
    {
        //逻辑数据类型转换
        IActivityDetail temp = CActivityManager.CurrentActivityDetail;
        // The cast gives null for any other detail type, and Update then does nothing until a
        // matching detail is current.
        m_CurrentActivityInfo = temp != null ? temp as CActivityAwardTempleteWithMoney : null;
        if (null == m_CurrentActivityInfo)
        {
            return;
        }

        //从详细查询指令返回时，设置一次界面数据
        if (m_CurrentActivityInfo.IsNewUpdate && m_CurrentActivityInfo.IsDataReady)
        {
            // Reset before _SetData, so one arrival of detail draws the page once.
            m_CurrentActivityInfo.IsNewUpdate = false;
            _SetData();
        }

        if (CActivityManager.GetInstance().IsNeedRefreshAll == true)
        {
            // This flag sits on the shared manager and is cleared after use, giving one redraw per
            // raise.
            CActivityManager.GetInstance().IsNeedRefreshAll = false;
            _SetData();
        }
    }

    protected virtual void SetAwardData()
    {
        //未初始化完成时不赋值
        if (null == m_CurrentActivityInfo)
        {
            // With no matching detail the award list is hidden and not rebuilt.
            CMiscHelp.SetActive(m_resAwardList, false);
            return;
        }

        CMiscHelp.SetActive(m_resAwardList, true);

        int iTmpCount = m_CurrentActivityInfo.AwardGradeCount;

        //将列表中的CELL对象全部删除
        m_resAwardList.DeleteAll();

        //根据奖励个数，生成相应个数的CELL
        m_resAwardList.SetCount(iTmpCount, m_CurrentActivityInfo.CellResPath);

        //先把状态是可领取的按顺序往前放
        //再把状态是不可领取的按顺序往后放
        //最后把状态是已经领取的按顺序往后放

        //列表索引
        int index0 = 0;

        //可领取个数
        int index1 = m_CurrentActivityInfo.GetAwardStateCount(enumAwardState.EnableAccept);

        //不可领取个数
        int index2 = m_CurrentActivityInfo.GetAwardStateCount(enumAwardState.DisableAccept) + index1;

        // Rows are filled per group. Example: states Enable, Accepted, Disable, Disable give 1
        // claimable and 2 unclaimable, so index1 = 1 and index2 = 3. Award 0 goes to row 0, award
        // 1 to row 3, award 2 to row 1 and award 3 to row 2.
        for (int i = 0; i < iTmpCount; ++i)
        {
            int j = 0;
            if (m_CurrentActivityInfo.GetAcceptStateByIndex(i) == enumAwardState.EnableAccept)
            {
                j = index0;
                index0 += 1;
            }
            else if (m_CurrentActivityInfo.GetAcceptStateByIndex(i) == enumAwardState.DisableAccept)
            {
                j = index1;
                index1 += 1;
            }
            else
            {
                // Any state that is neither EnableAccept nor DisableAccept goes after both other
                // groups.
                j = index2;
                index2 += 1;
            }

            // j chooses the row only. The data and the index handed to the cell still come from i,
            // and the current value and conditions are passed as float.
            uiMultiLevelCell tmpComponent = m_resAwardList.GetChild(j).GetComponent<uiMultiLevelCell>();
            if (null == tmpComponent)
            {
                continue;
            }

            //初始化Cell
            tmpComponent.OnPageInit(m_CurrentActivityInfo.BindPath_Gift, m_CurrentActivityInfo.BindPath_Other);

            //给CELL赋值
            tmpComponent.SetData<float>(
                GetItemName(), 
                m_CurrentActivityInfo.CurrentValue, 
                m_CurrentActivityInfo.GetConditionByIndex(i), 
                m_CurrentActivityInfo.GetAwardInfoByIndex(i),
                m_CurrentActivityInfo.GetAcceptStateByIndex(i),
                i,
                m_CurrentActivityInfo.NeedAcceptConfirm);
        }

        
    }

    //界面更新总函数
    private void _SetData()
    {
        //设置每个页签标题
        m_resTitle.text = CActivityManager.CurrentActivityDetail.ActivityName;

        //设置每个页签活动时间
        m_resTime.text = GetTimeRange();

        //设置每个页签活动描述
        m_resDesc.text = GetDescText();

        //设置每个页签滚动列表玩家状态
        SetAwardData();
    }

    private string GetTitleRes()
    {
        return CActivityConfig.GetInstance().GetString(
            (int)CActivityManager.CurrentActivityID,
            "name_full",
            "name_full_" + CActivityManager.CurrentActivityID);
    }

    private string GetTimeRange()
    {
        if (null != m_CurrentActivityInfo)
        {
            return CActivityManager.GetInstance().GetCommonTimeRange(
            m_CurrentActivityInfo.startTime,
            m_CurrentActivityInfo.endTime);
        }

        return "";
    }

    private string GetDescText()
    {
        return CActivityManager.GetInstance().GetCommonDescText(
            (int)CActivityManager.CurrentActivityID);
    }

    private string GetItemName()
    {
        // The default is "description_cell_" followed by the activity id, e.g. id 7 gives
        // "description_cell_7".
        return CActivityConfig.GetInstance().GetString(
            (int)CActivityManager.CurrentActivityID,
            "description_cell",
            "description_cell_" + CActivityManager.CurrentActivityID);
    }
}
