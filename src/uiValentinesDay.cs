/*
 * Shows the Valentine's Day activity page: a title, a description with the activity's time range,
 * and an accept button. OnEnable requests the detail and disables the button until data arrives.
 * Update polls the shared current detail and refreshes the page once each time it is flagged as
 * new and ready.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

public class uiValentinesDay : MonoBehaviour {

    private UILabel m_uiTitle;
    private UILabel m_uiDescription;
    private Transform m_uiBtnRoot;
    private UILabel m_uiBtnDesc;
    private UISprite m_uiBtnState;

    private bool m_isPageInit = false;
    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }
        m_isPageInit = true;

        // The title and description are filled from config right away, so the page has text before
        // the detail arrives.
        m_uiTitle = transform.FindChild("2/title").GetComponent<UILabel>();
        m_uiDescription = transform.FindChild("2/LabelDescription").GetComponent<UILabel>();
        m_uiBtnRoot = transform.FindChild("1/btn_accept");
        m_uiBtnDesc = transform.FindChild("1/btn_accept/root/title").GetComponent<UILabel>();
        m_uiBtnState = transform.FindChild("1/btn_accept/root/jlbutton").GetComponent<UISprite>();

        m_uiTitle.text = CActivityConfig.GetInstance().GetString(CActivityManager.CurrentActivityID, "name_full");
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID);
    }

    void Update()
    {
        IActivityDetail activityInfo = CActivityManager.CurrentActivityDetail;
        if (activityInfo == null)
            return;
        // The flag is cleared before the refresh, so each update is shown once.
        if (activityInfo.IsNewUpdate && activityInfo.IsDataReady)
        {
            activityInfo.IsNewUpdate = false;
            OnFreshPage(activityInfo);
        }
    }
    void OnEnable()
    {
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
        CActivityManager.GetInstance().SetButtonState(enumAwardState.DisableAccept, m_uiBtnDesc, m_uiBtnState, m_uiBtnRoot);
    }

    void OnDisable()
    {
       
    }
    /// <summary>
    /// The button state comes from casting 0 when the award has already been accepted and 1 when it
    /// has not. If the current detail is not a Valentine's Day activity, the cast to it throws.
    /// </summary>
    void OnFreshPage(IActivityDetail activityInfo)
    {
        CValentineDayActivity valentine = (CValentineDayActivity)activityInfo;
        m_uiTitle.text = CActivityConfig.GetInstance().GetString(activityInfo.ActivityID, "name_full");
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activityInfo.ActivityID,  valentine.startTime,  valentine.endTime);
        CActivityManager.GetInstance().SetButtonState((enumAwardState)(valentine.HasAccepted ? 0 : 1), m_uiBtnDesc, m_uiBtnState, m_uiBtnRoot);
    }
    void OnValentineAward()
    {
        CActivityManager.GetInstance().AcceptAward();
    }
}
