/*
 * Shows a page that has only a description label, filled each time the page is enabled with the
 * current activity's common description text. OnPageInit must run first, because the label is
 * found there.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

public class uiWaitForMore : MonoBehaviour {

    private UILabel m_uiDescription;
    private bool m_isPageInit = false;
    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }
        m_isPageInit = true;

        m_uiDescription = transform.Find("desc").GetComponent<UILabel>();
        if (null != m_uiDescription)
        {
            m_uiDescription.text = "";
        }
    }
    void OnEnable()
    {
        if (null != m_uiDescription)
        {
            m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID);
        }
    }
}
