/*
 * Recharge reward page. OnPageShow hides the content, sets the current activity id and requests
 * the independent detail. Update shows a loading animation until that detail exists and is ready,
 * then redraws once per new update through OnFreshPage. OnFreshPage sets the button group from the
 * award state and picks a one-, two- or three-slot reward layout from the award count. Update also
 * watches the main role's IsRecharge property and requests fresh details whenever it changes.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiDayRecharge : MonoBehaviour
{
    GameObject      m_uiRoot;           // 根目录
    GameObject      m_uiContent;
    UITexture	    m_uiLoading;		// 读取条

    GameObject      m_uiBtnWant;
    GameObject      m_uiBtnGet;
    GameObject      m_uiBtnTomorrow;
    BoxCollider     m_uiBtnBox;

    uiItemIcon[]    m_uiAwardArr_3;     // 奖励
    uiItemIcon[]    m_uiAwardArr_2;     // 奖励
    uiItemIcon[]    m_uiAwardArr_1;     // 奖励
    GameObject      m_uiAward_3;        // 区域
    GameObject      m_uiAward_2;        // 区域
    GameObject      m_uiAward_1;        // 区域

    /// <summary>
    /// Last award state shown; OnClickAccept uses it to choose between opening recharge and
    /// claiming.
    /// </summary>
    enumAwardState  m_state;
    /// <summary>
    /// Last seen IsRecharge value, which Update compares with the live value to detect a change.
    /// </summary>
    float           m_recharge;

    bool isPageInit = false;
    /// <summary>
    /// Must run before OnPageShow or Update, which use the references found here.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;

            m_uiRoot = transform.Find("uiRootMin/root").gameObject;
            m_uiContent = transform.Find("uiRootMin/root/content").gameObject;
            m_uiLoading = transform.Find("uiRootMin/root/loading").GetComponent<UITexture>();
            m_uiBtnWant = transform.Find("uiRootMin/root/content/btn/root/Wantroot").gameObject;
            m_uiBtnGet = transform.Find("uiRootMin/root/content/btn/root/Getroot").gameObject;
            m_uiBtnTomorrow = transform.Find("uiRootMin/root/content/btn/root/tomorrow").gameObject;
            m_uiBtnBox = transform.Find("uiRootMin/root/content/btn").GetComponent<BoxCollider>();

            m_uiAwardArr_3 = new uiItemIcon[3];
            m_uiAwardArr_3[0] = transform.Find("uiRootMin/root/content/jiangli3/jiangli1").GetComponent<uiItemIcon>();
            m_uiAwardArr_3[1] = transform.Find("uiRootMin/root/content/jiangli3/jiangli2").GetComponent<uiItemIcon>();
            m_uiAwardArr_3[2] = transform.Find("uiRootMin/root/content/jiangli3/jiangli3").GetComponent<uiItemIcon>();

            m_uiAwardArr_2 = new uiItemIcon[2];
            m_uiAwardArr_2[0] = transform.Find("uiRootMin/root/content/jiangli2/jiangli1").GetComponent<uiItemIcon>();
            m_uiAwardArr_2[1] = transform.Find("uiRootMin/root/content/jiangli2/jiangli2").GetComponent<uiItemIcon>();

            m_uiAwardArr_1 = new uiItemIcon[1];
            m_uiAwardArr_1[0] = transform.Find("uiRootMin/root/content/jiangli1/jiangli1").GetComponent<uiItemIcon>();

            m_uiAward_3 = transform.Find("uiRootMin/root/content/jiangli3").gameObject;
            m_uiAward_2 = transform.Find("uiRootMin/root/content/jiangli2").gameObject;
            m_uiAward_1 = transform.Find("uiRootMin/root/content/jiangli1").gameObject;
        }
    }

    void Update()
    {
        IActivityDetail awardInfo = CActivityManager.CurrentActivityDetail;
        if (null == awardInfo)
        {
            // The loading animation runs while no detail exists or its data is not ready.
            CMiscHelp.SetLoadingAnim(m_uiLoading);
            return;
        }

        if (!awardInfo.IsDataReady)
        {
            CMiscHelp.SetLoadingAnim(m_uiLoading);
            return;
        }

        // Content is revealed only on a new update, so after OnPageShow it stays hidden until the
        // first fresh data arrives.
        if (awardInfo.IsNewUpdate)
        {
            m_uiContent.SetActive(true);
            m_uiLoading.gameObject.SetActive(false);
            OnFreshPage(awardInfo);
        }

        // 刷新
        if (m_recharge != IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0))
        {
            // The new value is stored before the request, so one request goes out per change, not
            // one per frame.
            m_recharge = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0);
            CActivityManager.GetInstance().RequestIndependentActivityDetail();
        }
    }
    public void OnPageShow()
    {
        m_uiContent.SetActive(false);
        m_uiLoading.gameObject.SetActive(true);
        CMiscHelp.SetAvatarVisible(false);

        // The id is set before the request is sent; OnPageHide puts it back to -1.
        CActivityManager.CurrentActivityID    = 14;
        CActivityManager.GetInstance().RequestIndependentActivityDetail();


        CMiscHelp.PlayUIFadeInAnim(m_uiRoot);
    }
    void OnPageHide()
    {
        CActivityManager.CurrentActivityID    = -1;
        CMiscHelp.PlayUIFadeOutAnim(m_uiRoot, enumPersonPage.PersonPage_DayRecharge);
    }

    void OnFreshPage(IActivityDetail activityInfo)
    {
        // The explicit cast throws if the detail is another type, so the null check below only
        // catches a null detail.
        CActivityDayRechargeAward  awardInfo   = (CActivityDayRechargeAward)activityInfo;
        if (null == awardInfo)
            return;

        CAwardInfo<int> awardAttrmation = awardInfo.AwardArray;
        if (null == awardAttrmation)
            return;

        m_state	= awardAttrmation.AwardState;
        // Each state shows one of three buttons, and Accepted also disables the box collider so
        // the button cannot be clicked. States outside these three leave the buttons as they were.
        switch (m_state)
        {
            case enumAwardState.DisableAccept:
                m_uiBtnWant.SetActive(true);
                m_uiBtnGet.SetActive(false);
                m_uiBtnTomorrow.SetActive(false);
                m_uiBtnBox.enabled = true;
                break;
            case enumAwardState.EnableAccept:
                m_uiBtnWant.SetActive(false);
                m_uiBtnGet.SetActive(true);
                m_uiBtnTomorrow.SetActive(false);
                m_uiBtnBox.enabled = true;
                break;
            case enumAwardState.Accepted:
                m_uiBtnWant.SetActive(false);
                m_uiBtnGet.SetActive(false);
                m_uiBtnTomorrow.SetActive(true);
                m_uiBtnBox.enabled = false;
                break;
        }

        // 设置内容
        uiItemIcon[] itemArr = null;
        // The count picks the visible layout; 2, for example, shows jiangli2 and hides the others.
        // Any other count hides all three and draws no icons.
        switch (awardAttrmation.AwardCount)
        {
            case 1:
                m_uiAward_1.gameObject.SetActive(true);
                m_uiAward_2.gameObject.SetActive(false);
                m_uiAward_3.gameObject.SetActive(false);
                itemArr         = m_uiAwardArr_1;
                break;
            case 2:
                m_uiAward_1.gameObject.SetActive(false);
                m_uiAward_2.gameObject.SetActive(true);
                m_uiAward_3.gameObject.SetActive(false);
                itemArr         = m_uiAwardArr_2;
                break;
            case 3:
                m_uiAward_1.gameObject.SetActive(false);
                m_uiAward_2.gameObject.SetActive(false);
                m_uiAward_3.gameObject.SetActive(true);
                itemArr         = m_uiAwardArr_3;
                break;
            default:
                m_uiAward_1.gameObject.SetActive(false);
                m_uiAward_2.gameObject.SetActive(false);
                m_uiAward_3.gameObject.SetActive(false);
                itemArr         = null;
                break;
        }

        if (null != itemArr)
        {
            // Each array's length equals the count that selected it, so every slot in the chosen
            // layout ends up active and initialised.
            for (int i = 0; i < itemArr.Length; ++i)
            {
                itemArr[i].gameObject.SetActive(i < awardAttrmation.AwardCount);
                if (i < awardAttrmation.AwardCount)
                {
                    ZaldaDor.Logic.CAwardItem awardInfoEx = awardAttrmation.GetAwardItem(i);
                    // Each icon gets the config id, the amount and the shop config name for that
                    // id.
                    itemArr[i].Init(awardInfoEx.ConfigId, awardInfoEx.Amount, ZaldaDor.Logic.CShopConfig.GetInstance().GetName(awardInfoEx.ConfigId));
                }
            }
        }

        // Recording IsRecharge here stops Update from sending another request for a change this
        // refresh already covers.
        m_recharge      = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0);

        // Clearing the flag stops Update from redrawing until the next update.
        awardInfo.IsNewUpdate = false;
    }
    
    void OnClickAccept()
    {
        // Before the award is claimable, the button opens the recharge window through a message to
        // the UI camera. Otherwise it sends an accept request, which in practice means
        // EnableAccept, since Accepted disables the collider.
        if (m_state == enumAwardState.DisableAccept)
        {
            Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
            // DontRequireReceiver lets the message go unhandled without an error.
            if( null != uiCamera ) 
                uiCamera.gameObject.SendMessage("ShowRechargeWnd", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            CActivityManager.GetInstance().AcceptAward();
        }
    }

    void OnClickToMainPage()
    {
        // Returning to the main page also goes through a message to the UI camera, skipped when no
        // camera is found.
        Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != uiCamera)
            uiCamera.gameObject.SendMessage("Return2MainPage", SendMessageOptions.DontRequireReceiver);
    }

}
