/*
 * Login-award page that lists award grades in a shared vertical list view. Grades are ordered so
 * those in EnableAccept come first, then DisableAccept, then all other states. OnEnable uses the
 * label and list cached by OnPageInit, so OnPageInit must have run first; OnEnable then clears the
 * list and requests details. Update rebuilds the rows once for each new, ready update. Rows are
 * given a condition plus one, which OnAcceptAward turns back before asking the manager to accept.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiLoginAward : MonoBehaviour
{
    public void OnPageInit()
    {
        if (m_isPageInit)
            return;

        m_isPageInit = true;

        m_uiDescription = transform.Find("LabelDescription").GetComponent<UILabel>();
        // The list view comes from the activity manager rather than this page's children.
        m_uiAwardList = CActivityManager.CommonActivityAwardList;
        m_uiAwardList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }

    void Update()
    {
        var activityInfo = CActivityManager.CurrentActivityDetail;
        CActivityLoginAward activityData = activityInfo as CActivityLoginAward;
        if (activityData == null)
        {
            return;
        }

        if (activityData.IsNewUpdate && activityData.IsDataReady)
        {
            m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activityData.ActivityID, activityData.startTime, activityData.endTime);

            // With zero grades, the flag stays set, so the description is rewritten and this check
            // repeats every frame until grades appear.
            if ((activityData.AwardGradeCount == 0) || (null == m_uiAwardList))
            {
                return;
            }

            activityData.IsNewUpdate = false;

            m_uiAwardList.gameObject.SetActive(true);
            m_uiAwardList.Reset();
            m_uiAwardList.SetCount(activityData.AwardGradeCount, activityData.CellResPath);

            // Bucket start rows: availableCount starts at 0, unAvailableCount after the
            // EnableAccept grades, and disableCount after both. Example: 2 EnableAccept, 3
            // DisableAccept and 1 other grade go to rows 0-1, 2-4 and 5, each bucket keeping the
            // grade order.
            int availableCount = 0;
            int unAvailableCount = activityData.GetAwardStateCount(enumAwardState.EnableAccept);
            int disableCount = activityData.GetAwardStateCount(enumAwardState.DisableAccept) + unAvailableCount;

            for (int awardIndex = 0; awardIndex < activityData.AwardGradeCount; awardIndex++)
            {
                int targetIndex = 0;
                if (activityData.GetAcceptStateByIndex(awardIndex) == enumAwardState.EnableAccept)
                {
                    targetIndex = availableCount++;
                }
                else if (activityData.GetAcceptStateByIndex(awardIndex) == enumAwardState.DisableAccept)
                {
                    targetIndex = unAvailableCount++;
                }
                else
                {
                    targetIndex = disableCount++;
                }

                // targetIndex is the sorted row, while awardIndex still selects the data, so each
                // row shows its own grade's data.
                uiAwardItem awardItem = m_uiAwardList.GetChild(targetIndex).GetComponent<uiAwardItem>();
                if (null == awardItem)
                {
                    continue;
                }

                CAwardInfo<int> awardData = activityData.GetAwardInfoByIndex(awardIndex);

                // One is added to the condition here, and OnAcceptAward subtracts it again before
                // calling the manager.
                awardItem.InitAward(awardData.AwardState, awardData.AwardList, new uiAwardItem.OnAcceptItem(OnAcceptAward), awardData.Condition + 1);
            }

            m_uiAwardList.SetActive(0);
        }
    }

    void OnEnable()
    {
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID);
        // Old rows are deleted so stale grades do not show while the new request is pending.
        m_uiAwardList.DeleteAll();
        CMiscHelp.SetActive(m_uiAwardList, true);
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        CMiscHelp.SetActive(m_uiAwardList, false);
    }

    void OnAcceptAward(int condition)
    {
        // Undoes the offset of one added in InitAward.
        CActivityManager.GetInstance().AcceptAward(condition - 1);
    }

    private UILabel m_uiDescription;
    private DMListView m_uiAwardList;
    private bool m_isPageInit = false;

}
