/*
 * Shows the keep-login rewards as a vertical list whose rows each hold five award cells. Start
 * asks the activity manager for the detail, and Update polls the shared current detail each frame
 * until it is ready and flagged as new. OnPageInit must have run first, since the refresh and the
 * enable and disable hooks use the list view it fetches.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiActivityKeepLogin : MonoBehaviour
{
    private bool isPageInit = false;

    private DMListView m_DMListView;
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            m_DMListView = CActivityManager.KeepLoginList;
            m_DMListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        }
    }

    void Start()
    {
        CActivityManager.GetInstance().RequestIndependentActivityDetail();
    }
    void Update()
    {
        IActivityDetail detail = CActivityManager.CurrentActivityDetail;
        if (detail == null)
            return;
        if (!detail.IsDataReady)
            return;
        if (detail.IsNewUpdate)
        {
            OnFreshPage(detail);
        }
    }
    /// <summary>
    /// Rebuilds the list with one row per five awards, then clears IsNewUpdate so Update does not
    /// rebuild it again until the next update. For example, 12 awards give (12 - 1) / 5 + 1 = 3
    /// rows, and 0 awards still give 1 row because -1 / 5 truncates to 0.
    /// </summary>
    void OnFreshPage(IActivityDetail activityInfo)
    {
        CActivityKeepLogin info = (CActivityKeepLogin)activityInfo;
        int amount = info.GetCAwardInfoArray().AwardCount;

        int rowCount = (amount - 1) / 5 + 1;
        m_DMListView.GenerateItemList(rowCount);
        info.IsNewUpdate = false;
    }
    /// <summary>
    /// Shows and hides the shared list view together with this page.
    /// </summary>
    void OnEnable()
    {
        CMiscHelp.SetActive(m_DMListView, true);
    }
    void OnDisable()
    {
        CMiscHelp.SetActive(m_DMListView, false);
    }
}
