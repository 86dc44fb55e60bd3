/*
 * Drives a level-award activity page with seven fixed gift slots. OnPageInit caches the slot
 * components and the description label once. OnEnable hides the content and requests the current
 * activity's details. Each frame, Update checks whether the shared current activity detail is a
 * level activity with new, ready data; if so, it clears the new-update flag and refreshes the
 * slots and description. Each slot gets AcceptAward as its callback, which maps the slot index
 * back to that award's level and asks the activity manager to accept it.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class uiLevelAward : MonoBehaviour
{
    public void OnPageInit()
    {
        // The guard makes the child lookups run only once, even if OnPageInit is called again.
        if (m_isPageInit)
            return;

        m_isPageInit = true;

        m_uiActivity = transform.Find("2").gameObject;
        // Slot i is child gift(i+1) under "2/awardList". OnFreshPage fills only the first
        // AwardCount slots and clears the rest.
        m_uiAwardArr = new uiLevelAwardItem[7];
        m_uiAwardArr[0] = transform.Find("2/awardList/gift1").GetComponent<uiLevelAwardItem>();
        m_uiAwardArr[1] = transform.Find("2/awardList/gift2").GetComponent<uiLevelAwardItem>();
        m_uiAwardArr[2] = transform.Find("2/awardList/gift3").GetComponent<uiLevelAwardItem>();
        m_uiAwardArr[3] = transform.Find("2/awardList/gift4").GetComponent<uiLevelAwardItem>();
        m_uiAwardArr[4] = transform.Find("2/awardList/gift5").GetComponent<uiLevelAwardItem>();
        m_uiAwardArr[5] = transform.Find("2/awardList/gift6").GetComponent<uiLevelAwardItem>();
        m_uiAwardArr[6] = transform.Find("2/awardList/gift7").GetComponent<uiLevelAwardItem>();

        Transform trans = transform.Find("LabelDescription");
        // The description label is optional; OnFreshPage skips setting its text when it is null.
        m_labelDescription = (null != trans) ? trans.GetComponent<UILabel>() : null;
    }

    void Update()
    {
        var activityInfo = CActivityManager.CurrentActivityDetail;
        CLevelActivity levelActivity = activityInfo as CLevelActivity;
        if (levelActivity == null)
            return;
        if (levelActivity.IsNewUpdate && levelActivity.IsDataReady)
        {
            // Clearing the flag before refreshing makes each new update render once rather than
            // every frame.
            levelActivity.IsNewUpdate = false;
            OnFreshPage(levelActivity);
        }
    }

    void OnFreshPage(CLevelActivity activityInfo)
    {
        if (null != m_uiActivity)
        {
            m_uiActivity.SetActive(true);
        }

        for (int i = 0; i < m_uiAwardArr.Length; i++)
        {
            // Example: with AwardCount 4, slots 0 to 3 get data and callbacks, while slots 4 to 6
            // are cleared and hidden.
            if ((null != m_uiAwardArr[i]) && (i < activityInfo.AwardCount))
            {
                m_uiAwardArr[i].SetData(i, new uiLevelAwardItem.AcceptAwardHandle(AcceptAward));
            }
            else if (null != m_uiAwardArr[i])
            {
                m_uiAwardArr[i].ClearData();
            }
        }

        if (null != m_labelDescription)
        {
            m_labelDescription.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activityInfo.ActivityID, activityInfo.startTime, activityInfo.endTime);
        }
    }

    void AcceptAward(int award_index)
    {
        CLevelActivity levelActivity = CActivityManager.CurrentActivityDetail as CLevelActivity;
        if (levelActivity == null)
            return;
        CLevelActivity.LevelAward award = levelActivity.GetLevelAwardByIndex(award_index);
        if (award == null)
            return;
        // The manager receives the award's level, not the slot index, so the slot order only needs
        // to match GetLevelAwardByIndex.
        CActivityManager.GetInstance().AcceptAward(award.m_level);
    }

    void OnEnable()
    {
        if (null != m_uiActivity)
        {
            // The content stays hidden until Update sees fresh data and OnFreshPage shows it
            // again.
            m_uiActivity.SetActive(false);
        }

        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        if (null != m_uiActivity)
        {
            m_uiActivity.SetActive(false);
        }
    }

    private GameObject m_uiActivity;
    private uiLevelAwardItem[] m_uiAwardArr;
    private UILabel m_labelDescription;
    private bool m_isPageInit = false;

}
