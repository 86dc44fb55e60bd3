/*
 * Shows the cumulative recharge activity: a description, the player's current recharge amount and
 * a list of award cells. OnEnable clears the list and requests details for the current activity.
 * Update waits until that detail is both new and ready, then InitUI fills the list and clears the
 * new flag, so the list is rebuilt once per update. OnPageInit must run before OnEnable uses the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiActivityComulRecharge : MonoBehaviour
{
    DMListView mDMList;
    UILabel mLabelCurrent;
    UILabel mLabelDes;

    bool m_isPageInit = false;

    public void OnPageInit()
    {
        if (m_isPageInit)
            return;
        m_isPageInit = true;

        mLabelCurrent = transform.FindChild("part1/LabelRecharge").GetComponent<UILabel>();
        mLabelDes = transform.FindChild("part1/LabelDescription").GetComponent<UILabel>();
        // The list view is taken from CActivityManager rather than found under this page.
        mDMList = CActivityManager.CommonActivityAwardList;
        mDMList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }


    // Update is called once per frame
    void Update()
    {
        IActivityDetail detail = CActivityManager.CurrentActivityDetail;
        if (detail == null)
            return;

        if (detail.IsNewUpdate && detail.IsDataReady)
        {
            CActivityComulRechargeAward arard = detail as CActivityComulRechargeAward;
            InitUI(arard);
        }
    }

    void InitUI(CActivityComulRechargeAward activityComulRechargeAward)
    {
        if (mLabelDes != null)
        {
            mLabelDes.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activityComulRechargeAward.ActivityID,
                                                                                        activityComulRechargeAward.startTime,
                                                                                        activityComulRechargeAward.endTime);
        }

        CMiscHelp.SetActive(mDMList, true);
        List<CAwardInfo<float>> awards = activityComulRechargeAward.Detail;
        mDMList.SetCount(awards.Count, activityComulRechargeAward.CellResPath);

        string strTextCurrent = CTextHelp.GetInstance().GetText("activity_comul_current");
        mLabelCurrent.text = string.Format(strTextCurrent, CMiscHelp.ToMoneyFormat(activityComulRechargeAward.Rmb.ToString()));
        int enableCount = 0;
        // Cells are ordered by state: EnableAccept awards first, then DisableAccept awards, then
        // all others. disableCount starts at the EnableAccept count, and acceptedCount starts at
        // the EnableAccept plus DisableAccept count. For example, states [Accepted, Enable,
        // Disable, Enable] put the two Enable awards in slots 0 and 1, Disable in slot 2 and
        // Accepted in slot 3.
        int disableCount = activityComulRechargeAward.GetAwardStateCount(enumAwardState.EnableAccept);
        int acceptedCount = activityComulRechargeAward.GetAwardStateCount(enumAwardState.DisableAccept) + disableCount;
        for (int i = 0; i < awards.Count; i++)
        {
            int startIndex = 0;

            if (awards[i].AwardState == enumAwardState.EnableAccept)
            {
                startIndex = enableCount;
                enableCount++;
            }
            else if (awards[i].AwardState == enumAwardState.DisableAccept)
            {
                startIndex = disableCount;
                disableCount++;
            }
            else
            {
                startIndex = acceptedCount;
                acceptedCount++;
            }
            this.mDMList.GetChild(startIndex).GetComponent<uiComulRechargeItem>().Init(awards[i]);
        }

        activityComulRechargeAward.IsNewUpdate = false;
    }

    void OnClickRecharge()
    {
        // When CanDo refuses diamonds, no recharge window is requested.
        if (!CurrencyGetManager.CanDo(enumCurrencyType.DIAMOND))
            return;

        Camera cam = IHelp.GetUICamera();
        if (cam != null)
        {
            // DontRequireReceiver means no error is raised if nothing on the camera handles the
            // message.
            cam.transform.SendMessage("ShowRechargeWnd", SendMessageOptions.DontRequireReceiver);
        }

    }

    void OnEnable()
    {
        mDMList.DeleteAll();
        CMiscHelp.SetActive(mDMList, true);
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        CMiscHelp.SetActive(mDMList, false);
    }

}
