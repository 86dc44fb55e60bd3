/*
 * Single-button page for a New Year's Eve activity. OnPageInit caches the title, description and
 * button parts and fills the text from config. OnEnable requests details and shows the button as
 * disabled until data arrives. Update then clears the new-update flag and calls OnFreshPage, which
 * sets the description with the time range and shows the button as accepted or enabled according
 * to HasAccepted.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiNewYearEve : MonoBehaviour
{
	public void OnPageInit()
    {
        if (m_isPageInit)
            return;

        m_isPageInit = true;

        m_uiTitle = transform.FindChild("2/title").GetComponent<UILabel>();
        m_uiDescription = transform.FindChild("2/LabelDescription").GetComponent<UILabel>();

        m_uiBtnRoot = transform.FindChild("1/btn_accept");
        m_uiBtnDesc = transform.FindChild("1/btn_accept/root/title").GetComponent<UILabel>();
        m_uiBtnState = transform.FindChild("1/btn_accept/root/jlbutton").GetComponent<UISprite>();

        m_uiTitle.text = CActivityConfig.GetInstance().GetString(CActivityManager.CurrentActivityID, "name_full", "");
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID);

    }

    void Update()
    {
        // Unlike the other pages, there is no type check here. OnFreshPage casts directly, so the
        // current detail must be a CNewYearEveActivity whenever this page updates.
        var activityInfo = CActivityManager.CurrentActivityDetail;
        if (activityInfo == null)
        {
            return;
        }
        if (activityInfo.IsNewUpdate && activityInfo.IsDataReady)
        {
            activityInfo.IsNewUpdate = false;

			OnFreshPage(activityInfo);
        }
    }

    void OnEnable()
    {
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);

		// The disabled state covers the gap until the requested details arrive.
		CActivityManager.GetInstance().SetButtonState(enumAwardState.DisableAccept, m_uiBtnDesc, m_uiBtnState, m_uiBtnRoot);
    }

    void OnDisable()
    {

    }

	void OnFreshPage(IActivityDetail activityInfo)
	{
        CNewYearEveActivity act = (CNewYearEveActivity)activityInfo;
        m_uiTitle.text = CActivityConfig.GetInstance().GetString(activityInfo.ActivityID, "name_full", "");
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activityInfo.ActivityID, act.startTime, act.endTime);
        // Only Accepted and EnableAccept are chosen here; DisableAccept appears only before data
        // arrives.
        CActivityManager.GetInstance().SetButtonState((act.HasAccepted ? enumAwardState.Accepted : enumAwardState.EnableAccept), m_uiBtnDesc, m_uiBtnState, m_uiBtnRoot);
	}

    void OnNewYearAward()
    {
        CActivityManager.GetInstance().AcceptAward();
    }

    private UILabel m_uiTitle;
    private UILabel m_uiDescription;
    private Transform m_uiBtnRoot;
    private UILabel m_uiBtnDesc;
    private UISprite m_uiBtnState;

    private bool m_isPageInit = false;
}
