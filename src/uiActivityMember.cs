/*
 * Shows the membership reward tiers as a vertical list that has a fixed three rows. Start builds
 * the rows and asks the member manager for fresh member info. The list view is shown and hidden
 * together with this page.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiActivityMember : MonoBehaviour
{
    private bool isPageInit = false;

    private DMListView m_DMListView;
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;

            m_DMListView = CActivityManager.MemberAwardList;
            m_DMListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        }
    }
    private void Start()
    {
        InitUI();
        MemberManager.GetInstance().RequestMemberInfo();
    }
    
    void OnEnable()
    {
        CMiscHelp.SetActive(m_DMListView, true);
    }
    void OnDisable()
    {
        CMiscHelp.SetActive(m_DMListView, false);
    }

    /// <summary>
    /// Three rows are generated regardless of configuration, and each row covers one membership
    /// level.
    /// </summary>
    private void InitUI()
    {
        CMiscConfig.GetInstance().GetInt("memberTypeCount", 3);
        m_DMListView.GenerateItemList(3);
    }

    /// <summary>
    /// Refreshes member info before opening the member page, so that the page can show current
    /// data.
    /// </summary>
    private void ClickMemberBtn()
    {
        MemberManager.GetInstance().RequestMemberInfo();
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Member);
    }
}
