/*
 * Shows the CLevelFastActivity page: a time-range description and up to two award slots. OnEnable
 * hides the content root and requests the current activity's detail. Update waits for a new, ready
 * detail of that type, clears its new flag and calls OnFreshPage, which shows the root again and
 * binds the slots. A slot's callback reaches AcceptAward, which turns the slot index into a level
 * award.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiActivityFastLevel : MonoBehaviour
{
    GameObject m_uiActivity;

    uiLevelFastAwardItem[] m_uiAwardArr;

    UILabel m_ShowDateAndDeclare;

    bool m_isPageInit = false;

    public void OnPageInit()
    {
        if (m_isPageInit)
            return;
        m_isPageInit = true;

        m_uiActivity = transform.Find("1").gameObject;

        m_uiAwardArr = new uiLevelFastAwardItem[2];
        m_uiAwardArr[0] = transform.Find("1/WP/WP1").GetComponent<uiLevelFastAwardItem>();
        m_uiAwardArr[1] = transform.Find("1/WP/WP2").GetComponent<uiLevelFastAwardItem>();

        m_ShowDateAndDeclare = transform.Find("2/LabelDescription").GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update()
    {
        IActivityDetail detail = CActivityManager.CurrentActivityDetail;
        // A detail of any other activity type leaves the page unchanged this frame.
        CLevelFastActivity LevelFastActivity = detail != null ? detail as CLevelFastActivity : null;

        if (LevelFastActivity == null)
            return;
        if (LevelFastActivity.IsNewUpdate && LevelFastActivity.IsDataReady)
        {
            // Cleared before the refresh, so the page is rebuilt only once per new detail.
            LevelFastActivity.IsNewUpdate = false;
            OnFreshPage(LevelFastActivity);
        }
    }

    void OnFreshPage(CLevelFastActivity activityInfo)
    {
        if (null != m_uiActivity)
        {
            m_uiActivity.SetActive(true);
        }

        m_ShowDateAndDeclare.text = string.Format(CTextHelp.GetInstance().GetText("FastLevel_Activety_ShowAndDaclare"),
                                                   CActivityManager.GetInstance().GetCommonTimeRange(activityInfo.startTime, activityInfo.endTime),
                                                   CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID));

        // Slots within the award count get their index and AcceptAward as the callback; slots
        // beyond it are cleared.
        for (int i = 0; i < this.m_uiAwardArr.Length; ++i)
        {
            if (null != m_uiAwardArr[i] && i < activityInfo.AwardCount)
            {
                this.m_uiAwardArr[i].SetData(i, this.AcceptAward);
            }
            else
            {
                this.m_uiAwardArr[i].ClearData();
            }
        }
    }

    void AcceptAward(int award_index)
    {
        CLevelFastActivity detail = CActivityManager.CurrentActivityDetail as CLevelFastActivity;
        if (detail == null)
        {
            return;
        }
        // A null level award for the index ends the call without a request. Otherwise the award's
        // level, not the slot index, is sent.
        CLevelFastActivity.LevelAward levelAward = detail.GetLevelAwardByIndex(award_index);
        if (levelAward == null)
        {
            return;
        }
        CActivityManager.GetInstance().AcceptAward(levelAward.m_level);
    }

    void OnEnable()
    {
        if (null != m_uiActivity)
        {
            m_uiActivity.SetActive(false);
        }

        // The content stays hidden until the requested detail is ready and OnFreshPage shows it.
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        if (null != m_uiActivity)
        {
            m_uiActivity.SetActive(false);
        }
    }
}
