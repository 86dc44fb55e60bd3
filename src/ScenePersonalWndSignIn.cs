/*
 * Drives the daily sign-in page: it caches its child widgets on the first OnPageInit, lays the
 * days out as rows of five in a vertical list view, and polls the current activity detail every
 * frame to refresh the labels and the make-up sign-in button. OnPageShow makes activity 13
 * current, requests its detail and fades in the two roots. The first root's fade-in end sets
 * m_bIsRequestSignIn and plays the seal animation on today's cell, or leaves the flag set so a
 * later OnFreshPage plays it. Child cells reach the page through the static instance, which Awake
 * sets and OnDestroy clears, to read day data, open details and accept the award.
 */
using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using Object = UnityEngine.Object;
using UnityEngine;
using ZaldaDor.Logic;

/// <summary>
/// 界面中部分对应的结构。
/// </summary>
public class ScenePersonalWndSignIn : MonoBehaviour
{
    /// <summary>
    /// Null whenever no page exists, so every caller of GetInstance checks for null before use.
    /// </summary>
    private static ScenePersonalWndSignIn s_instance;

    /// <summary>
    /// Index 0 is the list root, whose fade-in end callback drives the automatic seal animation;
    /// index 1 fades in with no callback.
    /// </summary>
    private GameObject[] m_uiRoot;
    private DMListView m_Viewlist;

    private GameObject m_Description;
    private uiItemDetail m_itemDetail;

    private UILabel m_AwardDescription;
    private UILabel m_AwardDescriptionTitle;

    private UILabel m_uiSignInMonthLabel;
    private UILabel m_uiSignNum;
    private UILabel m_uiSignAgain;
    private UILabel m_uiSignAgainLabel;
    private UISprite m_uiSignAgainSprite;
    private string monthStr;
    private string signNumStr;
    /// <summary>
    /// Set when the fade-in ends and cleared only when OnFadeInEnd finds today's cell; while it
    /// stays true, each OnFreshPage with a signed-in or compensated state plays the seal on today's
    /// cell.
    /// </summary>
    private bool m_bIsRequestSignIn; 
    private bool isPageInit = false;

    /// <summary>
    /// Update lowers this by the frame time, so it goes negative between clicks; only a value above
    /// zero blocks a request.
    /// </summary>
    private float cdTime = 2;               // 补签按钮cd在2秒内避免多次点击消息发送

    public static ScenePersonalWndSignIn GetInstance()
    {
        return s_instance;
    }

    #region 页面初始化函数
    public void OnPageInit()
    {
        // Guards the lookups so repeated calls keep the widgets found the first time.
        if(!isPageInit)
        {
            // Starts the cooldown at zero so the first confirmed make-up request is not rejected.
            cdTime = 0;
            isPageInit = true;
            m_uiRoot = new GameObject[2];
            m_uiRoot[0] = transform.Find("wndlist").gameObject;
            m_uiRoot[1] = transform.Find("panel/uiRootMin/root").gameObject;

            m_Description = transform.Find("panel/uiRootMin/root/AwardDescription").gameObject;
            m_itemDetail = transform.Find("panel/itemDesc/PropName").GetComponent<uiItemDetail>();

            m_AwardDescription = transform.Find("panel/uiRootMin/root/AwardDescription/GameObject/AwardDescription/NR").GetComponent<UILabel>();
            m_uiSignInMonthLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/uiRootMin/root/Title/title");
            m_uiSignNum = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/uiRootMin/root/Qiandaotxt/bgtxt01");
            m_uiSignAgain = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/uiRootMin/root/Qiandaotxt/bgtxt02");
            m_uiSignAgainSprite = CMiscHelp.GetChildComponent<UISprite>(transform, "panel/uiRootMin/root/Jianglismbtn/root/Btn");
            m_uiSignAgainLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "panel/uiRootMin/root/Jianglismbtn/root/GameObject");
            m_AwardDescriptionTitle = transform.Find("panel/uiRootMin/root/AwardDescription/GameObject/AwardDescription/title").GetComponent<UILabel>();
            m_AwardDescriptionTitle.text = CTextHelp.GetInstance().GetText("AttendancePanel_AwardDescription_title");

            m_Viewlist = transform.Find("wndlist/CellList").GetComponent<DMListView>();
            m_Viewlist.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        }
    }
    #endregion

    /// <summary>
    /// 初始化函数
    /// </summary>
    void Awake()
    {
        s_instance = this;
    }

    void Start()
    {
        if (m_uiSignInMonthLabel != null)
        {
            // Keeps the label's authored text as a format template before upataMonth overwrites
            // it; Start relies on OnPageInit having run first, since the labels are only looked up
            // there.
            monthStr = m_uiSignInMonthLabel.text;            
        }
        signNumStr = m_uiSignNum.text;
        
        // Shows the local month until the activity detail supplies its own month in OnFreshPage.
        upataMonth(System.DateTime.Now.Month);

        m_AwardDescription.text = CTextHelp.GetInstance().GetText("signin_Award_Description");
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    void Update()
    {
        cdTime -= Time.deltaTime;

        CSignInNewActivity activityInfo = CActivityManager.CurrentActivityDetail as CSignInNewActivity;
        if (activityInfo == null) return;

        // Zero or fewer make-up sign-ins left gives the "anniu00" sprite and the first color pair;
        // any positive count gives "anniu01" and the second pair.
        if (0 >=activityInfo.nSignInAgain)
        {
            m_uiSignAgainSprite.spriteName = "anniu00";
            m_uiSignAgainLabel.effectColor = new Color(97.0f/255.0f,86.0f/255.0f,109.0f/255.0f);
            m_uiSignAgainLabel.insideEffectColor = new Color(161.0f/255.0f,153.0f/255.0f,174.0f/255.0f);
        }
        else
        {
            m_uiSignAgainSprite.spriteName = "anniu01";
            m_uiSignAgainLabel.effectColor = new Color(14.0f/255.0f,113.0f/255.0f,195.0f/255.0f);
            m_uiSignAgainLabel.insideEffectColor = new Color(161.0f/255.0f,1.0f,1.0f);
        }

        // The flag is cleared before refreshing so each data update rebuilds the page only once.
        if (activityInfo.IsNewUpdate && activityInfo.IsDataReady)
        {
            activityInfo.IsNewUpdate = false;

            OnFreshPage( activityInfo );
        }    
    }


    /// <summary>
    /// 刷新页面
    /// </summary>
    private void OnFreshPage(CSignInNewActivity activityInfo)
    {
        int nlen = activityInfo.dataCount;
        if (nlen <= 0) return;
        // Rounds up to whole rows of five: 31 days gives (31-1)/5+1 = 7 rows, 30 days gives 29/5+1
        // = 6, and 5 days gives 1.
        nlen = (nlen-1) / 5 + 1;

        int viewCount = m_Viewlist.GetCount();

        // Only a change in row count resizes the list; after it grows or shrinks, every remaining
        // row is re-indexed so row i shows days 5i to 5i+4, while an equal count keeps the indices
        // set earlier.
        if (viewCount < nlen)
        {
            m_Viewlist.SetCount(nlen);

            for (int i = 0; i < nlen; ++i)
            {
                Transform childItem = m_Viewlist.GetChild(i);
                uiSignInGroup item = childItem != null ? childItem.GetComponent<uiSignInGroup>() : null;
                if (null != item)
                {
                    item.SetIndex(i);
                }
            }
        }
        else if(viewCount > nlen)
        {
            m_Viewlist.Remove(viewCount - nlen);

            for (int i = 0; i < nlen; ++i)
            {
                Transform childItem = m_Viewlist.GetChild(i);
                uiSignInGroup item = childItem != null ? childItem.GetComponent<uiSignInGroup>() : null;
                if (null != item)
                {
                    item.SetIndex(i);
                }
            }
        }

        upataMonth(activityInfo.nMonth);
        m_uiSignNum.text = string.Format(signNumStr, activityInfo.nSignInDay);
        m_uiSignAgain.text = string.Format(CTextHelp.GetInstance().GetText("sign_in_again"), activityInfo.nSignInAgain);
        if (activityInfo.bIsSignIn || activityInfo.bIsCompensate)
        {
            if (m_bIsRequestSignIn)
            {
                // With bIsSignIn true, nSignInDay is the zero-based cell; otherwise the cell
                // before it is. For nSignInDay = 8 that gives cell 8 (row 1, slot 3) or cell 7
                // (row 1, slot 2).
                int nSignInDay = activityInfo.bIsSignIn ? activityInfo.nSignInDay : (activityInfo.nSignInDay-1);
                int group = nSignInDay / 5;
                Transform itemTransform = m_Viewlist.GetChild(group);
                uiSignInGroup item = itemTransform != null ? itemTransform.GetComponent<uiSignInGroup>() : null;
                if (item != null)
                {
                    uiSignInItem dayItem = item.GetItem(nSignInDay - group * 5);
                    if (dayItem != null)
                    {
                        // Scrolls to the row before today's row, so for row 0 the index passed is
                        // -1.
                        m_Viewlist.MoveToIndex(group - 1);
                        dayItem.OnSignIn();
                    }
                }
            }
        }
    }

    void OnPageShow()
    {
        //打开页面就隐藏主界面的角色
        CMiscHelp.SetAvatarVisible(false);

        // OnPageHide puts this back to -1.
        CActivityManager.CurrentActivityID = 13;
        CActivityManager.GetInstance().RequestIndependentActivityDetail();

        if (m_uiRoot != null && m_uiRoot.Length != 0)
        {
            for (int i = 0; i < m_uiRoot.Length; i++)
            {
                // Only the first root gets OnFadeInEnd, so the sign-in check runs once per show.
                if (i == 0)
                {
                    CMiscHelp.PlayUIFadeInAnim(m_uiRoot[i], OnFadeInEnd);
                }
                else
                {
                    CMiscHelp.PlayUIFadeInAnim(m_uiRoot[i]);
                }
            }
        }

        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_SignIn);
    }

    /// <summary>
    /// Needs monthStr from Start; the month number fills the template's first placeholder.
    /// </summary>
    void  upataMonth(int month)
    {
        m_uiSignInMonthLabel.text = string.Format(monthStr,month.ToString());
    }

    private void OnFadeInEnd(bool firstCall, float fTimeDelta, int userData)
    {
        // 动画结束立刻补签
        m_bIsRequestSignIn = true;
        // The flag is set before this check, so a missing or unready detail leaves it for
        // OnFreshPage to act on.
        CSignInNewActivity activityInfo = CActivityManager.CurrentActivityDetail as CSignInNewActivity;
      
        if (activityInfo == null)   return;

        if (activityInfo.bIsSignIn || activityInfo.bIsCompensate)
        {
            // Same cell choice as in OnFreshPage; for example nSignInDay = 12 with only
            // bIsCompensate set gives cell 11, row 2, slot 1.
            int nSignInDay = activityInfo.bIsSignIn ? activityInfo.nSignInDay : activityInfo.nSignInDay-1;
            int group = nSignInDay / 5;
            Transform itemTransform = m_Viewlist.GetChild(group);
            uiSignInGroup item = itemTransform != null ? itemTransform.GetComponent<uiSignInGroup>() : null;
            if (item != null)
            {
                uiSignInItem dayItem = item.GetItem(nSignInDay - group * 5);
                if (dayItem != null)
                {
                    // Cleared only once the cell exists, so an unbuilt list defers the animation
                    // to the next refresh.
                    m_bIsRequestSignIn = false;
                    m_Viewlist.MoveToIndex(group - 1);
                    dayItem.OnSignIn();
                }
            }
        }

    }

    void OnPageHide()
    {
        CActivityManager.CurrentActivityID = -1;
    }

    #region 事件响应函数

    /// <summary>
    /// 领取礼物
    /// </summary>
    public void OnAcceptAward()
    { 
        // Called by a day cell once its seal animation finishes.
        CActivityManager.GetInstance().AcceptAward();             
    }

    public void ShowItemDetail(int index)
    {
        // The popup is activated before SetDetail fills it with the day at this zero-based index.
        m_itemDetail.gameObject.SetActive(true);
        m_itemDetail.SetDetail(index);
    }

    public CSignInNewActivity.DayData GetItemData(int index)
    {
        CSignInNewActivity activityInfo = CActivityManager.CurrentActivityDetail as CSignInNewActivity;
        // Returns null when the current detail is not a sign-in activity, the same as a missing
        // day.
        if (activityInfo == null) return null;
        CSignInNewActivity.DayData dayData = activityInfo.GetSignInData(index);
        return dayData;
    }
    #region 事件响应函数
    private void OnCloseCallBack()
    {
        Camera uiCamera = IHelp.GetUICamera();
        if (null != uiCamera)
        {
            // DontRequireReceiver keeps the message from raising an error when nothing on the
            // camera handles it.
            uiCamera.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnOpenDescription()
    {
        PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_SignIn);
    }

    private void OnCloseDescription()
    {
        PageTipsManager.GetInstance().HideTipWnd();
    }

    private void OnClkSignAgain()
    {
        // Only opens the confirmation; the request itself is built in OnMsgBoxClk.
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "SignConfirm", OnMsgBoxClk);
    }


    private void OnMsgBoxClk(bool isConfirm, CDataArray userData)
    {
        if (isConfirm)
        {
            // A confirm within two seconds of the last request shows a hint and sends nothing.
            if (cdTime > 0)
            {
                string str = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
                CMsgManager.GetInstance().PushHint(str, false);
                return;
            }
            cdTime = 2;

            // The message id, activity id and operation are pushed in this order before Flush.
            CDataArray pack = new CDataArray();

            pack.Push((int)enumMSG.MSG_REQUEST_SIGN_ACTIVITY);

            pack.Push(CActivityManager.CurrentActivityID);

            pack.Push((int)Enum_Activity_Opt.Activity_Sign);

            pack.Flush();
        }
    }
    #endregion

    #endregion
}
