/*
 * Shows one stage as a row: OnPageInit looks up the label and go-to button once, then SetData
 * turns a stage ID into main and sub levels, writes them into a localized description and enables
 * the button only for an unlocked stage. SetData must run after OnPageInit and before any click.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiMaterialStageCell : MonoBehaviour{
    UILabel m_SectionStageName;
    UIButton m_BtnGoTo;

    bool isPageInit = false;

    /// <summary>
    /// 主关卡等级
    /// </summary>
    int m_MainLevel;

    /// <summary>
    /// 副关卡等级
    /// </summary>
    int m_SubLevel;

    /// <summary>
    /// 界面初始化
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_SectionStageName = transform.Find("root/section_stage").GetComponent<UILabel>();
            m_BtnGoTo = transform.Find("root/btnGetMore").GetComponent<UIButton>();
        }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="stageID"></param>
    public void SetData(int stageID)
    {
        // StageIDToLevel returns the main level and fills m_SubLevel through the ref argument;
        // both are kept for the click handler.
        m_MainLevel = CPveManager.StageIDToLevel(stageID, ref m_SubLevel);

        m_SectionStageName.text = string.Format(CTextHelp.GetInstance().GetText("workshop_material_stage_desc"), m_MainLevel, m_SubLevel);

        m_BtnGoTo.isEnabled = CPveManager.GetInstance().IsUnlockedAlready(stageID);

    }

    #region 按钮动作

    /// <summary>
    /// 按钮点击处理
    /// </summary>
    private void OnButtonClickProc(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }


        switch (destObj.name)
        {
            //去副本通关
            case "btnGetMore":
                // Uses the cached levels, not the stage ID, so the jump follows whatever stage
                // SetData last received.
                CPveManager.GetInstance().SwitchToSpecifiedStage(m_MainLevel,m_SubLevel);
                break;
        }
    }


    #endregion
}
