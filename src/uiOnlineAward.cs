/*
 * Online-time reward page with five award slots along a progress bar. OnPageShow resets the timer,
 * shows the loading texture, sets the current activity ID and requests details. Update animates
 * the loading texture until the detail is ready, then OnFreshPage sets the elapsed time in
 * milliseconds from the detail's CurrentValue in minutes. From then on, Update adds frame time to
 * m_onlineTime and, while it lies between 0 and AWARD_MAX_ONLINE, refreshes the slot states and
 * the bar every frame. OnPageHide resets the activity ID to -1 and fades the root out.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;

public class uiOnlineAward : MonoBehaviour
{
    /// <summary>
    /// 241 minutes in milliseconds, 14,460,000; past this, Update stops refreshing slots and the
    /// bar.
    /// </summary>
    private const float AWARD_MAX_ONLINE = 241 * 60 * 1000;
    /// <summary>
    /// Upper limit, in minutes, of the online time shown in the label.
    /// </summary>
    private const int MAX_ONLINE = 120;

    public void OnPageInit()
    {
        if (isPageInit)
            return;

        isPageInit = true;

        m_uiRoot = transform.Find("uiRootMin/root").gameObject;
        m_uiCurProgress = transform.Find("uiRootMin/root/content/progressbarPanel/ligntPanel/bar");
        m_uiTotalProgress = transform.Find("uiRootMin/root/content/progressbarPanel/dibuPanel/bar01");
        m_uiAwardArr = new uiAcceptAward[5];
        m_uiAwardArr[0] = transform.Find("uiRootMin/root/content/progressbarPanel/0").GetComponent<uiAcceptAward>();
        m_uiAwardArr[1] = transform.Find("uiRootMin/root/content/progressbarPanel/1").GetComponent<uiAcceptAward>();
        m_uiAwardArr[2] = transform.Find("uiRootMin/root/content/progressbarPanel/2").GetComponent<uiAcceptAward>();
        m_uiAwardArr[3] = transform.Find("uiRootMin/root/content/progressbarPanel/3").GetComponent<uiAcceptAward>();
        m_uiAwardArr[4] = transform.Find("uiRootMin/root/content/progressbarPanel/4").GetComponent<uiAcceptAward>();
        m_uiContent = transform.Find("uiRootMin/root/content").gameObject;
        m_uiLoading = transform.Find("uiRootMin/root/loading").GetComponent<UITexture>();

        m_uiProgressNode = new GameObject[5];
        m_uiProgressNode[0] = transform.Find("uiRootMin/root/content/progressbarPanel/ligntPanel/node01").gameObject;
        m_uiProgressNode[1] = transform.Find("uiRootMin/root/content/progressbarPanel/ligntPanel/node02").gameObject;
        m_uiProgressNode[2] = transform.Find("uiRootMin/root/content/progressbarPanel/ligntPanel/node03").gameObject;
        m_uiProgressNode[3] = transform.Find("uiRootMin/root/content/progressbarPanel/ligntPanel/node04").gameObject;
        m_uiProgressNode[4] = transform.Find("uiRootMin/root/content/progressbarPanel/ligntPanel/node06").gameObject;

        m_uiOnlineTime = transform.Find("uiRootMin/root/content/progressbarPanel/time_desc_label").GetComponent<UILabel>();

        m_uiLabelTime = new UILabel[5];
        m_uiLabelTime[0] = transform.Find("uiRootMin/root/content/progressbarPanel/timePanel/Label0").GetComponent<UILabel>();
        m_uiLabelTime[1] = transform.Find("uiRootMin/root/content/progressbarPanel/timePanel/Label1").GetComponent<UILabel>();
        m_uiLabelTime[2] = transform.Find("uiRootMin/root/content/progressbarPanel/timePanel/Label2").GetComponent<UILabel>();
        m_uiLabelTime[3] = transform.Find("uiRootMin/root/content/progressbarPanel/timePanel/Label3").GetComponent<UILabel>();
        m_uiLabelTime[4] = transform.Find("uiRootMin/root/content/progressbarPanel/timePanel/Label4").GetComponent<UILabel>();

        // Each time label gets its text from a per-index key, OnlineBonusPanel_timePanel_0 to _4.
        for (int i = 0; i < m_uiLabelTime.Length; ++i)
        {
            m_uiLabelTime[i].text = CTextHelp.GetInstance().GetText("OnlineBonusPanel_timePanel_" + i);
        }
    }

    void Update()
    {
        var activityInfo = CActivityManager.CurrentActivityDetail;
        CActivityOnlineAward activityData = activityInfo as CActivityOnlineAward;
        if (activityData == null)
        {
            CMiscHelp.SetLoadingAnim(m_uiLoading);
            return;
        }

        // A detail that is not ready does not return, so the timer below still advances from its
        // reset value.
        if(!activityData.IsDataReady)
        {
            CMiscHelp.SetLoadingAnim(m_uiLoading);
        }
        if (activityData.IsNewUpdate && activityData.IsDataReady)
        {
            m_uiContent.SetActive(true);

            m_uiLoading.gameObject.SetActive(false);

            OnFreshPage(activityData);
        }

        // Frame time is added in whole milliseconds; the cast drops the fractional part each
        // frame.
        m_onlineTime += (long)(Time.deltaTime * 1000);

        // Outside this range, slots and bar keep their last drawn state.
        if (0 <= m_onlineTime && AWARD_MAX_ONLINE >= m_onlineTime)
        {
            UpdateAwardState(activityData);
            UpdateOnlineProgress(m_onlineTime);
        }
    }

    public void OnPageShow()
    {
        // -1 marks a reset timer; OnFreshPage later replaces it with the server value.
        m_onlineTime = -1;
        m_uiContent.SetActive(false);
        m_uiLoading.gameObject.SetActive(true);
        CMiscHelp.SetAvatarVisible(false);
        CActivityManager.CurrentActivityID = 5;
        CActivityManager.GetInstance().RequestIndependentActivityDetail();
        CMiscHelp.PlayUIFadeInAnim(m_uiRoot);
    }

    public void OnPageHide()
    {
        CActivityManager.CurrentActivityID = -1;
        CMiscHelp.PlayUIFadeOutAnim(m_uiRoot, enumPersonPage.PersonPage_OnlineReward);
    }

    void OnClickToMainPage()
    {
        Camera ui_camera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != ui_camera)
        {
            ui_camera.gameObject.SendMessage("Return2MainPage", SendMessageOptions.RequireReceiver);
        }
    }

    protected void OnFreshPage(CActivityOnlineAward activityData)
    {
        if (null == activityData)
        {
            return;
        }

        activityData.IsNewUpdate = false;
        // CurrentValue is in minutes, so 30 becomes 1,800,000 ms.
        m_onlineTime = activityData.CurrentValue * 1000 * 60;
        UpdateAwardState(activityData);
        UpdateOnlineProgress(m_onlineTime);
    }

    //m_onlineTime单位为毫秒，有问题容易导致显示有问题
    private void UpdateOnlineProgress(long onlineTime)
    {
        //按分钟计算玩家的在线时间
        onlineTime /= 60 * 1000;

        //在线时间进度
        if (null != m_uiOnlineTime)
        {
            // onlineTime is now whole minutes from integer division, so 119,999 ms shows as 1.
            m_uiOnlineTime.gameObject.SetActive(true);
            // The displayed minutes stop at MAX_ONLINE, so 150 minutes shows 120.
            m_uiOnlineTime.text = string.Format(CTextHelp.GetInstance().GetText("online_time"), onlineTime > MAX_ONLINE ? MAX_ONLINE : onlineTime);
        }

        // 进度条
        if ((null != m_uiCurProgress) && (null != m_uiTotalProgress))
        {
            // The first 60 minutes fill 80% of the bar, and minutes 60 to 120 fill the last 20%.
            // Examples: 30 min gives 0.5 * 0.8 = 0.4; 90 min gives 30/60/5 + 0.8 = 0.9; 200 min
            // gives 1.27, clamped to 1. Exactly 60 min gives 0.8, so the two pieces meet.
            float rate = onlineTime / 60.0f;
            if (rate < 0.001f)
            {
                // A floor of 0.001 keeps the bar from shrinking to zero width at zero minutes.
                rate = 0.001f;
            }
            else if (rate > 1f)
            {
                rate = (onlineTime - 60.0f) / 60.0f / 5.0f + 0.8f;
            }
            else
            {
                rate *= 0.8f;
            }

            if (rate > 1f)
            {
                rate = 1;
            }

            Vector3 cur_scale = m_uiCurProgress.localScale;
            // The current bar's x scale is the total bar's x scale minus 3, times the rate.
            cur_scale.x = (m_uiTotalProgress.localScale.x - 3) * rate;
            m_uiCurProgress.localScale = cur_scale;
        }
    }

    private void UpdateAwardState(CActivityOnlineAward activityData)
    {
        if (null == activityData)
        {
            return;
        }

        for (int awardIndex = 0; awardIndex < activityData.AwardGradeCount; awardIndex++)
        {
            CAwardInfo<int> awardData = activityData.GetAwardInfoByIndex(awardIndex);
            if (null != awardData)
            {
                enumAwardState awardState = awardData.AwardState;
                string strCondition = CTextHelp.GetInstance().GetText("OnlineBonusPanel_progressbarPanel_" + awardIndex);

                // awardIndex indexes the fixed five-slot array, so AwardGradeCount must not exceed
                // five. Each slot receives only the first award item's config ID and amount.
                m_uiAwardArr[awardIndex].Init(awardState, strCondition, awardData.GetAwardItem(0).ConfigId, awardData.GetAwardItem(0).Amount, 
                    new uiAcceptAward.OnAccept(OnAcceptOnlineAward), awardIndex);
            }
        }
    }

    private void OnAcceptOnlineAward(int awardIndex)
    {
        // The slot index goes to the manager directly, with no offset.
        CActivityManager.GetInstance().AcceptAward(awardIndex);
    }

    private bool IsEnableAccept(long onlineTime, long condition)
    {
        // True once the whole minutes of online time reach the condition; 299,999 ms counts as 4
        // minutes.
        return (onlineTime / (1000 * 60) >= condition);
    }

    void OnClkClose()
    {
        Camera ui_camera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != ui_camera)
        {
            // With RequireReceiver, Unity logs an error if no component on the camera object
            // handles Return2MainPage.
            ui_camera.gameObject.SendMessage("Return2MainPage", SendMessageOptions.RequireReceiver);
        }
    }

    private long                         m_onlineTime = -1;            //当前在线时间
    private GameObject                   m_uiRoot;
    private Transform                    m_uiCurProgress;
    private Transform                    m_uiTotalProgress;
    private uiAcceptAward[]              m_uiAwardArr;
    private GameObject                   m_uiContent;
    private UITexture m_uiLoading;
    private GameObject[] m_uiProgressNode;
    private UILabel[] m_uiLabelTime;
    private UILabel m_uiOnlineTime;
    private bool isPageInit = false;
}
