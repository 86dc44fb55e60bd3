/*
 * Shows the daily recharge activity: one to three reward cells and one of three button groups
 * chosen by the award state. Start sets the current activity id and requests its detail. Update
 * waits for ready data, refreshes the page when it is new, and re-requests the detail whenever the
 * player's IsRecharge net property changes. OnClickAccept either opens the recharge page or
 * accepts the award, depending on the stored state.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiActivityDayRecharge : MonoBehaviour
{
    /// <summary>
    /// Cell groups of sizes 1, 2 and 3, matching the Award1 to Award3 layouts; OnFreshPage uses the
    /// group whose size equals the award count.
    /// </summary>
    uiActivityDayRechargeCell[] m_AwardArray1;
    uiActivityDayRechargeCell[] m_AwardArray2;
    uiActivityDayRechargeCell[] m_AwardArray3;

    Transform m_WantRoot;
    Transform m_GetRoot;
    Transform m_TomorrowRoot;

    Transform m_AwardRoot1;
    Transform m_AwardRoot2;
    Transform m_AwardRoot3;

    bool isPageInit = false;
    /// <summary>
    /// Last seen IsRecharge value, compared in Update each frame.
    /// </summary>
    float m_recharge;
    /// <summary>
    /// Award state from the last refresh; OnClickAccept branches on it.
    /// </summary>
    enumAwardState m_state;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_AwardArray1 = new uiActivityDayRechargeCell[1];
            m_AwardArray1[0] = CMiscHelp.GetChildComponent<uiActivityDayRechargeCell>(base.transform, "AwardContent/Award1/gift1new");

            m_AwardArray2 = new uiActivityDayRechargeCell[2];
            m_AwardArray2[0] = CMiscHelp.GetChildComponent<uiActivityDayRechargeCell>(base.transform, "AwardContent/Award2/gift1new");
            m_AwardArray2[1] = CMiscHelp.GetChildComponent<uiActivityDayRechargeCell>(base.transform, "AwardContent/Award2/gift2new");

            m_AwardArray3 = new uiActivityDayRechargeCell[3];
            m_AwardArray3[0] = CMiscHelp.GetChildComponent<uiActivityDayRechargeCell>(base.transform, "AwardContent/Award3/gift1new");
            m_AwardArray3[1] = CMiscHelp.GetChildComponent<uiActivityDayRechargeCell>(base.transform, "AwardContent/Award3/gift2new");
            m_AwardArray3[2] = CMiscHelp.GetChildComponent<uiActivityDayRechargeCell>(base.transform, "AwardContent/Award3/gift3new");

            m_AwardRoot1 = CMiscHelp.GetChildComponent<Transform>(base.transform, "AwardContent/Award1");
            m_AwardRoot2 = CMiscHelp.GetChildComponent<Transform>(base.transform, "AwardContent/Award2");
            m_AwardRoot3 = CMiscHelp.GetChildComponent<Transform>(base.transform, "AwardContent/Award3");

            m_WantRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "BtnRoot/WantRoot");
            m_GetRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "BtnRoot/GetRoot");
            m_TomorrowRoot = CMiscHelp.GetChildComponent<Transform>(base.transform, "BtnRoot/Tomorrow");
        }
    }



    void Start()
    {
        // Sets which activity this page works with before the detail request.
        CActivityManager.CurrentActivityID = 14;

        CActivityManager.GetInstance().RequestIndependentActivityDetail();
    }

    void Update()
    {
        IActivityDetail detail = CActivityManager.CurrentActivityDetail;

        if (detail == null)
            return;
        if (detail.IsDataReady == false)
            return;

        if (detail.IsNewUpdate)
        {
            OnFreshPage(detail);
        }
        // A changed value re-requests the detail, and the value is stored at once, so one request
        // goes out per change.
        if(m_recharge != IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f))
        {
            m_recharge = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f);
            CActivityManager.GetInstance().RequestIndependentActivityDetail();
        }
    }

    void OnFreshPage(IActivityDetail activityInfo)
    {
        // This is a direct cast, so a detail of another type throws here instead of yielding null.
        // Only a null AwardArray ends the refresh quietly.
        CActivityDayRechargeAward dayReChargeAward = (CActivityDayRechargeAward)activityInfo;
        CAwardInfo<int> awardsInfo = dayReChargeAward == null ? null : dayReChargeAward.AwardArray;
        if (awardsInfo == null)
            return;
        this.m_state = awardsInfo.AwardState;
        // Each known state shows one button group: DisableAccept shows WantRoot, EnableAccept
        // shows GetRoot and Accepted shows Tomorrow. Any other state leaves the groups as they
        // were.
        switch (m_state)
        {
            case enumAwardState.DisableAccept:
                CMiscHelp.SetActive(m_WantRoot, true);
                CMiscHelp.SetActive(m_GetRoot, false);
                CMiscHelp.SetActive(m_TomorrowRoot, false);
                break;
            case enumAwardState.EnableAccept:
                CMiscHelp.SetActive(m_WantRoot, false);
                CMiscHelp.SetActive(m_GetRoot, true);
                CMiscHelp.SetActive(m_TomorrowRoot, false);
                break;
            case enumAwardState.Accepted:
                CMiscHelp.SetActive(m_WantRoot, false);
                CMiscHelp.SetActive(m_GetRoot, false);
                CMiscHelp.SetActive(m_TomorrowRoot, true);
                break;
        }

        uiActivityDayRechargeCell[] infos = null;
        // Counts outside 1 to 3 hide every award group and fill no cells.
        switch (awardsInfo.AwardCount)
        {
            case 1:
                CMiscHelp.SetActive(m_AwardRoot1, true);
                CMiscHelp.SetActive(m_AwardRoot2, false);
                CMiscHelp.SetActive(m_AwardRoot3, false);
                infos = m_AwardArray1;
                break;
            case 2:
                CMiscHelp.SetActive(m_AwardRoot1, false);
                CMiscHelp.SetActive(m_AwardRoot2, true);
                CMiscHelp.SetActive(m_AwardRoot3, false);
                infos = m_AwardArray2;
                break;
            case 3:
                CMiscHelp.SetActive(m_AwardRoot1, false);
                CMiscHelp.SetActive(m_AwardRoot2, false);
                CMiscHelp.SetActive(m_AwardRoot3, true);
                infos = m_AwardArray3;
                break;
            default:
                CMiscHelp.SetActive(m_AwardRoot1, false);
                CMiscHelp.SetActive(m_AwardRoot2, false);
                CMiscHelp.SetActive(m_AwardRoot3, false);
                infos = null;
                break;

        }
        if (infos != null)
        {
            // Each chosen group has exactly AwardCount cells. So every cell in it is shown and
            // given its item's id, amount and shop name.
            for (int i = 0; i < infos.Length; i++)
            {
                infos[i].gameObject.SetActive(i < awardsInfo.AwardCount);
                if (i < awardsInfo.AwardCount)
                {
                    CAwardItem info = awardsInfo.GetAwardItem(i);
                    infos[i].Init(info.ConfigId, info.Amount, CShopConfig.GetInstance().GetName(info.ConfigId));
                }
            }
        }
        // Stored after the refresh so Update does not re-request for the value the page was just
        // built from.
        m_recharge = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f);

        // Cleared last, so the page is rebuilt once per new detail.
        activityInfo.IsNewUpdate = false;
    }

    void OnClickAccept()
    {
        // In every state other than DisableAccept, including Accepted, the click asks the manager
        // to accept the award.
        if (m_state == enumAwardState.DisableAccept)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
        }
        else
        {
            CActivityManager.GetInstance().AcceptAward();
        }
    }
}
