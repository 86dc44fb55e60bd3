/*
 * Shows the in-guild activity page. OnPageInit hands the award widget three image paths and three
 * button-state paths, and OnEnable shows it and requests detail for the current activity. Update
 * polls the current detail and, when it is ready and flagged new, OnFreshPage writes the time
 * range and description, passes the award state, list and accept callback, and clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class uiActivityInGuild : MonoBehaviour
{
    uiActivityAward m_uiAward;
	UILabel m_ShowDateAndDeclare;

    bool m_isPageInit = false;
    public void OnPageInit()
	{
        if (m_isPageInit)
        {
            return;
        }
        else 
        {
            m_isPageInit = true;
        }

		// 奖励领取
        m_uiAward = this.transform.Find("1").GetComponent<uiActivityAward>();
		m_ShowDateAndDeclare = this.transform.Find("2/LabelDescription").GetComponent<UILabel>();

        List<string> imagePath = new List<string>();
        imagePath.Add("WP/gift1");    // 奖励1显示的图片path
        imagePath.Add("WP/gift2");    // 奖励2显示的图片path
        imagePath.Add("WP/gift3");    // 奖励3显示的图片path

        List<string> btnState = new List<string>();       // 按钮状态
        btnState.Add("btn_accept");    // 按钮状态 0
        btnState.Add("btn_accept/root/title");  // 按钮状态 1
        btnState.Add("btn_accept/root/jlbutton");  // 按钮状态 2

        m_uiAward.OnPageInit(imagePath, btnState);
    }

    void Update()
    {
        IActivityDetail activityDetail = CActivityManager.CurrentActivityDetail;
        if (activityDetail == null)
        {
            return;
        }

        // Both flags must hold; a detail still loading is skipped until a later frame.
        if (activityDetail.IsNewUpdate && activityDetail.IsDataReady)
        {
            OnFreshPage(activityDetail);
        }
    }

    void OnEnable()
    {
        // 显示活动详情
        if (null != m_uiAward)
        { 
            m_uiAward.gameObject.SetActive(true);

        }

        // 请求活动详情数据
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
        if (null != m_uiAward)
        {
            m_uiAward.gameObject.SetActive(false);
        }
    }

    protected void OnFreshPage(IActivityDetail activityInfo)
    {
		CActivityInGuild activityInGuild = (CActivityInGuild)activityInfo;
		if (activityInGuild == null)
			return;

		// The text template receives the time range as its first argument and the description as
		// its second.
		m_ShowDateAndDeclare.text = string.Format(CTextHelp.GetInstance().GetText("InGuild_Activety_ShowAndDaclare"),
		        CActivityManager.GetInstance().GetCommonTimeRange(activityInfo.startTime, activityInfo.endTime),
		        CActivityManager.GetInstance().GetCommonDescText(CActivityManager.CurrentActivityID));

        CAwardInfo<int> awardInfo = activityInGuild.AwardPackage;
		if(null != m_uiAward && awardInfo != null)
        {
            // OnAcceptAward is passed as the callback, so claiming calls
            // CActivityManager.AcceptAward.
            m_uiAward.InitAward(awardInfo.AwardState, awardInfo.AwardList, OnAcceptAward);
            m_uiAward.gameObject.SetActive(true);
        }
        
        // The flag is cleared even when no award package is present, so each update refreshes the
        // text once.
        activityInGuild.IsNewUpdate = false;
    }

    void OnAcceptAward()
    {
        CActivityManager.GetInstance().AcceptAward();
    }
}
