/*
 * Fills one row of special awards: a name label and three column cells, all found once at init.
 * SetData writes the description, passes up to three award units to the columns and hides any
 * columns beyond the data count.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class UIHelpCell_Special_Row : MonoBehaviour
{
    // 奖励名称
    private UILabel m_uiAwardName;
    // 水果图标
    private UIHelpCell_Special_Column[] m_uiAwardList;
    // for embeded do not direct use
    private bool m_isPageInit;

    public void OnPageInit()
    {
        if (true == m_isPageInit)
            return;
        m_isPageInit = true;

        m_uiAwardName = base.transform.FindChild("root/name").GetComponent<UILabel>();
        // Fixed at three columns, award1 to award3, so SetData never shows more than three units.
        m_uiAwardList = new UIHelpCell_Special_Column[3];
        m_uiAwardList[0] = base.transform.FindChild("root/award1").GetComponent<UIHelpCell_Special_Column>();
        m_uiAwardList[1] = base.transform.FindChild("root/award2").GetComponent<UIHelpCell_Special_Column>();
        m_uiAwardList[2] = base.transform.FindChild("root/award3").GetComponent<UIHelpCell_Special_Column>();
    }

    public void SetData(CFruitAwardInfo info)
    {
        if (null == info)
            return;

        m_uiAwardName.text = info.Description;

        int dataCount = info.Data.Count;
        int maxIndex = m_uiAwardList.Length;

        for (int i = 0; i < dataCount && i < maxIndex; ++i)
        {
            // Cells with data are set active again here, so a reused row shows cells
            // hidden by an earlier, shorter set of data.
            CMiscHelp.SetActive(m_uiAwardList[i], true);
            // An entry that is not an AwardUnit becomes null, which the column's SetData ignores,
            // so that column keeps its old content.
            m_uiAwardList[i].SetData(info.Data.GetValue(i) as CFruitAwardInfo.AwardUnit);
        }

        // With 5 entries this loop starts past the end and hides nothing; with 1 entry it hides
        // columns 1 and 2.
        for (int i = dataCount; i < maxIndex; ++i)
        {
            CMiscHelp.SetActive(m_uiAwardList[i], false);
        }
    }
}
