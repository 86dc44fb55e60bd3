/*
 * Shows one row of the shared draw history. OnPageInit caches three labels once. SetData writes a
 * one-based rank, the time string and the result name, and places the result label at an x
 * position the controller derives from the result id and gold count.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class UIHistoryCell_All : MonoBehaviour
{
    // 排行
    private UILabel m_uiIndex;
    // 传输的时间字符串
    private UILabel m_uiTime;
    // 抽取的奖项
    private UILabel m_uiResult;

    // for embeded do not direct use
    private bool m_isPageInit;

    public void OnPageInit()
    {
        if (true == m_isPageInit)
            return;
        m_isPageInit = true;

        m_uiIndex = base.transform.FindChild("root/index").GetComponent<UILabel>();
        m_uiTime = base.transform.FindChild("root/time").GetComponent<UILabel>();
        m_uiResult = base.transform.FindChild("root/result").GetComponent<UILabel>();
    }

    public void SetData(int index, CFruitMachineHistoryUnit unit)
    {
        if (null == unit)
            return;

        // index is zero-based, so index 0 shows as 1.
        m_uiIndex.text = (index + 1).ToString();
        m_uiTime.text = unit.time;
        m_uiResult.pivot = UIWidget.Pivot.Left;
        CMiscHelp.SetObjectPositionX(m_uiResult.gameObject, CFruitMachineCtrllor.GetInstance().GetResultShowPos(unit.resultID, unit.goldCount));
        m_uiResult.text = CFruitMachineCtrllor.GetInstance().GetResultName(unit.resultID, unit.goldCount);
    }

}
