/*
 * New-player package page that shows one award package through a uiActivityAward widget.
 * OnPageInit wires the widget to its gift and button children. OnEnable hides the widget and
 * requests details. When the current activity is a new-player award with new, ready data, Update
 * fills the widget and shows it. Its accept callback asks the manager to accept with no argument.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiNewPlayerPackage : MonoBehaviour
{
    public void OnPageInit()
    {
        if (m_isPageInit)
            return;

        m_isPageInit = true;

        m_uiDescription = transform.Find("LabelDescription").GetComponent<UILabel>();

        m_uiAward = transform.Find("Awards").GetComponent<uiActivityAward>();
        // Child paths passed to the widget: five gift slots and three button parts.
        var Icons = new List<string>() { "gift1", "gift2", "gift3", "gift4", "gift5" };
        var Descs = new List<string>() { "btn", "btn/root/title", "btn/root/bg3" };
        m_uiAward.OnPageInit(Icons, Descs);
    }

    void Update()
    {
        var activityInfo = CActivityManager.CurrentActivityDetail;
        CActivityNewPlayerAward activity = activityInfo as CActivityNewPlayerAward;
        if (activity == null)
        {
            return;
        }

        if (activity.IsNewUpdate && activity.IsDataReady)
        {
            m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activity.ActivityID, activity.startTime, activity.endTime);

            CAwardInfo<int> commAward = activity.AwardPackage;

            // Without a package, the widget stays hidden as OnEnable left it.
            if ((null != m_uiAward) && (null != commAward))
            {
                m_uiAward.InitAward(commAward.AwardState, commAward.AwardList, new uiActivityAward.OnAcceptAward(OnAcceptAward));
                CMiscHelp.SetActive(m_uiAward, true);
            }

            // The flag is cleared even when no package came, so that update is not retried.
            activity.IsNewUpdate = false;
        }
    }

    void OnEnable()
    {
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID);
        CMiscHelp.SetActive(m_uiAward, false);
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        CMiscHelp.SetActive(m_uiAward, false);
    }

    void OnAcceptAward()
    {
        CActivityManager.GetInstance().AcceptAward();
    }

    private UILabel m_uiDescription;
    private uiActivityAward m_uiAward;
    private bool m_isPageInit = false;

}
