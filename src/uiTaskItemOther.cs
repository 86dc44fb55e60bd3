/*
 * Fills one row of the daily, weekly or couple task lists. The row shows the task's description,
 * an extra info line, progress, up to three gift cells and one of four buttons. SetTaskOtherId
 * binds the row to a task type and config ID and fills the parts that do not change. Update looks
 * the task up again on each frame and picks the visible button from the task's state.
 * OnButtonClicked routes clicks by the clicked object's name, either to navigation or to claiming
 * the award. OnPageInit must run first, since it resolves every child and loads the progress
 * format.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiTaskItemOther : MonoBehaviour 
{
    #region 类PAGE
    public void OnPageInit()
    {
        if (m_isPageInit) return;
        m_isPageInit = true;

        m_BgCompleted = transform.Find("bg/complete");
        m_Description = transform.Find("description").GetComponent<UILabel>();
        m_ActiveValue = transform.Find("activeVal").GetComponent<UILabel>();
        m_Step = transform.Find("progress").GetComponent<UILabel>();

        m_btnGo = transform.Find("button/btn_Go");
        m_btnCanGet = transform.Find("button/btn_CanGet");
        m_btnGetted = transform.Find("button/btn_Getted");
        m_btnUnDo = CMiscHelp.GetChildComponent<Transform>(transform, "button/btn_UnDo");

        // There are three fixed gift slots, so awards beyond the third are not shown.
        m_wndGifts = new Transform[3];
        m_wndGifts[0] = transform.Find("gift1");
        m_wndGifts[1] = transform.Find("gift2");
        m_wndGifts[2] = transform.Find("gift3");

        // The format is read once. Update passes the current and pass values to it as its first
        // two arguments.
        m_stepTipFormat = CTextHelp.GetInstance().GetText("task_step_tip");
    }
    #endregion

    private string m_stepTipFormat = "";

    // 这个是 每一项的 配置ID。不是物品ID
    public void SetTaskOtherId(enumTaskType type, int taskId)
    {
        // Any other type returns before anything is stored, so the row keeps its previous type and
        // ID.
        if (enumTaskType.enumTaskType_Daily != type
            && enumTaskType.enumTaskType_Weekly != type
            && enumTaskType.enumTaskType_Couple != type)
        {
            return;
        }

        m_type = type;
        m_taskId = taskId;
        m_Description.text = CTaskConfig.GetInstance().GetTaskDescription(taskId);

        // 活跃度＋的显示
        CTaskItem _item = CTaskManager.GetInstance().FindTaskItem(type, taskId);
        if (_item == null)
        {
            // When no live task is found, the info line is left blank.
            m_ActiveValue.text = "";
        }
        else
        {
            if(m_type == enumTaskType.enumTaskType_Couple)
            {
                // For couple tasks the text key is built from the ID, so 305 gives
                // "task_detail_desc_305". Other types format the task's ActiveValue into a tip.
                string key = "task_detail_desc_" + m_taskId;
                m_ActiveValue.text = CTextHelp.GetInstance().GetText(key, key);
            }
            else
                m_ActiveValue.text = string.Format(CTextHelp.GetInstance().GetText("task_activation_value_tip"), _item.ActiveValue);
        }
        CTaskAwardGroup pGroup = CTaskCommonAward.GetInstance().Get(taskId);
        if (null != pGroup)
        {
            int i = 0;
            // Fills the first StaticCount slots, up to three of them. StaticCount 2 fills gift1
            // and gift2 and hides gift3, while StaticCount 5 fills all three.
            for (; i < pGroup.StaticCount && i<m_wndGifts.Length; ++i)
            {
                uiAwardcell pCell =
                    m_wndGifts[i].GetComponent<uiAwardcell>();
                if (null != pCell)
                {
                    pCell.InitPage(pGroup.GetByIndex(i));
                }
            }

            for (; i < m_wndGifts.Length; ++i)
            {
                m_wndGifts[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < m_wndGifts.Length; ++i)
            {
                m_wndGifts[i].gameObject.SetActive(false);
            }
        }

        // Sets the progress and buttons in this call instead of waiting for the next frame.
        Update();
    }

    void Update()
    {
        CTaskItem _item = CTaskManager.GetInstance().FindTaskItem(m_type, m_taskId);
        if (_item == null)
        {
            // An unbound row (ID -1) or a task no longer found leaves the widgets as they are.
            return;
        }

        CMiscHelp.SetActive(m_BgCompleted, _item.IfDone);
        m_Step.text = string.Format(m_stepTipFormat, _item.GetCurValue(), _item.GetPassValue());

        enumTaskState state = _item.GetState();

        // The Completed state shows only Getted, and the GetAward state shows only CanGet. Any
        // other state shows UnDo for couple tasks and Go for the rest. Each branch sets all four
        // buttons.
        if (enumTaskState.enumTaskState_Completed == state)
        {
            CMiscHelp.SetActive(m_btnGo, false);
            CMiscHelp.SetActive(m_btnCanGet, false);
            CMiscHelp.SetActive(m_btnGetted, true);
            CMiscHelp.SetActive(m_btnUnDo, false);
        }
        else if (enumTaskState.enumTaskState_GetAward == state)
        {
            CMiscHelp.SetActive(m_btnGo, false);
            CMiscHelp.SetActive(m_btnCanGet, true);
            CMiscHelp.SetActive(m_btnUnDo, false);
            CMiscHelp.SetActive(m_btnGetted, false);
        }
        else
        {
            if (_item.TaskType == enumTaskType.enumTaskType_Couple)
            {
                CMiscHelp.SetActive(m_btnGo, false);
                CMiscHelp.SetActive(m_btnUnDo, true);
            }
            else
            {
                CMiscHelp.SetActive(m_btnUnDo, false);
                CMiscHelp.SetActive(m_btnGo, true);
            }
            CMiscHelp.SetActive(m_btnCanGet, false);
            CMiscHelp.SetActive(m_btnGetted, false);
        }
    }

    void OnButtonClicked(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }

        CTaskItem _item = CTaskManager.GetInstance().FindTaskItem(m_type, m_taskId);
        if (_item == null)
        {
            return;
        }

        string objName = destObj.name;

        // 按钮状态更新
        CMiscHelp.SetActive(m_btnGo, "btn_Go" == objName);
        CMiscHelp.SetActive(m_btnCanGet, "btn_CanGet" == objName);
        CMiscHelp.SetActive(m_btnGetted, "btn_Getted" == objName);

        switch (objName)
        {
            case "btn_Go":
                {
                    // Navigates to the task's GoID target.
                    CTaskNavigator.Go(_item.GoID);
                }
                break;
            case "btn_CanGet":
                {
                    // Claims with award ID 0.
                    _item.DoGetAward(0);
                }
                break;
            case "btn_Getted":
                {
                    // Turns off the Getted button's collider.
                    m_btnGetted.GetComponent<BoxCollider>().enabled = false;
                }
                break;
        }
    }

    private Transform    m_BgCompleted = null;
    private UILabel      m_Description = null;
    private UILabel      m_ActiveValue = null;
    private UILabel      m_Step = null;
    private Transform    m_btnGo = null;
    private Transform    m_btnCanGet = null;
    private Transform    m_btnGetted = null;

    private Transform    m_btnUnDo = null;

    private Transform[]  m_wndGifts = null;

    private bool                m_isPageInit = false;
    /// <summary>
    /// Stays Daily with ID -1 until SetTaskOtherId accepts a type. Until then Update finds no task
    /// and returns.
    /// </summary>
    private enumTaskType        m_type = enumTaskType.enumTaskType_Daily;
    private int                 m_taskId = -1;
}
