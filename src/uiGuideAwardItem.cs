/*
 * Fills one reward row: a rank-range caption chosen from text templates, plus up to three
 * uiGuideAwardCell slots that receive the row's prize cells in order.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiGuideAwardItem : MonoBehaviour
{
    void Awake()
    {
        m_LabelName = CMiscHelp.GetChildComponent<UILabel>(transform, "Label_Context");
        m_AwardList = new List<uiGuideAwardCell>();
        // Expects child objects named Cell0, Cell1 and Cell2 and attaches a cell script to each.
        for(int index = 0; index < 3; ++index)
        {
            uiGuideAwardCell item = transform.Find("Cell" + index).gameObject.AddComponent<uiGuideAwardCell>();
            m_AwardList.Add(item);
        }
    }
    public void OnInit(GuidePriseItem item)
    {
        if (null != m_LabelName)
        {
            // MaxRank 999 picks the fixed last-prize text. MinRank 4 with MaxRank 10 formats the
            // range template with 4 and 10. Equal ranks, or 0 and 0, use the single-rank template
            // with MinRank.
            if (999 == item.MaxRank)
                m_LabelName.text = CTextHelp.GetInstance().GetText("last_prise_tips");
            else if (item.MaxRank > item.MinRank)
                m_LabelName.text = string.Format(CTextHelp.GetInstance().GetText("second_prise_tips"), item.MinRank, item.MaxRank);
            else
                m_LabelName.text = string.Format(CTextHelp.GetInstance().GetText("first_prise_tips"), item.MinRank);
        }

        // Prize i goes to cell i; cells beyond the prize count keep their current state.
        for (int index = 0; index < item.PriseItem.Count; ++index)
        {
            CMiscHelp.SetActive(m_AwardList[index], true);
            m_AwardList[index].OnInit(item.PriseItem[index]);
        }
    }

    private UILabel                      m_LabelName;
    private List<uiGuideAwardCell>       m_AwardList;
}
