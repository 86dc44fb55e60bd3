/*
 * Fills the question list view from the question manager and shows the listed count against a
 * localized maximum. OnPageInit runs its setup once, guarded by isPageInit. It finds the list view
 * two levels up the hierarchy, sets the static header texts and sets the view to vertical layout.
 * Update polls the manager's isRefresh flag each frame and only rebuilds while the list is active
 * in the hierarchy. A refresh raised while the list is hidden therefore waits until the list is
 * shown again.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Logic;

public class uiQuestionList : MonoBehaviour {

    private DMListView m_QuestionList;
    private UILabel m_NumCount;
    private bool isPageInit = false;
    private UILabel m_BugIDDesc;
    private UILabel m_BugSimpleContentDesc;
    private UILabel m_BugCreateTimeDesc;
    private UILabel m_BugStateDesc;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            
            // The list view sits under the grandparent rather than under this object, which is why
            // ChangeQuestionListActive toggles it directly.
            m_QuestionList = transform.parent.parent.Find("ListRoot/QuestionList").GetComponent<DMListView>();
            m_NumCount = transform.Find("selection/numCount").GetComponent<UILabel>();
            m_BugIDDesc = transform.Find("selection/dnahao/ID").GetComponent<UILabel>();
            m_BugIDDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("BugIDDesc");
            m_BugSimpleContentDesc = transform.Find("selection/fankui/Content").GetComponent<UILabel>();
            m_BugSimpleContentDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("BugSimpleContentDesc");
            m_BugCreateTimeDesc = transform.Find("selection/chuanjianshijian/time").GetComponent<UILabel>();
            m_BugCreateTimeDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("BugCreateTimeDesc");
            m_BugStateDesc = transform.Find("selection/state/state").GetComponent<UILabel>();
            m_BugStateDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("BugStateDesc");
            m_QuestionList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            // Until the first refresh the counter reads "0 / " followed by the localized maximum
            // text.
            m_NumCount.text = ("0" + " / " + ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("MaxShowQuestionNum"));
        }
    }

    public void ChangeQuestionListActive(bool b)
    {
        // Before OnPageInit the list view is unset and the call does nothing.
        if (m_QuestionList != null)
        {
            m_QuestionList.gameObject.SetActive(b);
        }
    }

    void Update()
    {
        if (CQuestionManger.GetInstance().isRefresh)
        {
            if (m_QuestionList.gameObject.activeInHierarchy)
            {
                // The flag is cleared before the list is read, so one refresh request rebuilds the
                // rows once.
                CQuestionManger.GetInstance().isRefresh = false;
                List<CQuestionDetail> lstQuestionDetail = CQuestionManger.GetInstance().GetQuestionList();

                // SetCount sizes the view to the question count, and rows are then matched by
                // position: child i shows entry i.
                m_QuestionList.SetCount(lstQuestionDetail.Count);

                m_NumCount.text = lstQuestionDetail.Count + " / " + ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("MaxShowQuestionNum");

                for (int i = 0; i < lstQuestionDetail.Count; i++)
                {
                    uiQuestionItem item = m_QuestionList.GetChild(i).GetComponent<uiQuestionItem>();

                    if (item != null)
                    {
                        // The same question number goes to SetIndex and InitUI, so the click
                        // message and the sign lookups use one value; children without a
                        // uiQuestionItem are skipped.
                        item.SetIndex(lstQuestionDetail[i].QuestionNumber);
                        item.InitUI(lstQuestionDetail[i]);
                    }
                }
            }
        }
    }
}
