/*
 * Runs the feedback submission form, which has a question type picked by four checkmarks, a
 * required content field and a contact field. OnPageInit caches the widgets, sets the localized
 * texts and placeholders, and selects the bug type. Start fills the contact label, but only if
 * OnPageInit has already cached it. SubmitQuestion validates the input and respects the manager's
 * cooldown. It then hands a new CQuestionDetail to the question manager and schedules one-shot
 * events for the cooldown reset and the timeout check. MyQuestionClicked switches the parent UI to
 * the list and asks the manager for the question list.
 */
using System.Text;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

public class uiSubmitQuestion : MonoBehaviour
{

    private UISprite m_BugsCheck;
    private UISprite m_ProposalCheck;
    private UISprite m_ComplaintCheck;
    private UISprite m_OtherCheck;
    private UILabel m_QQContact;
    private UIInput m_ContactStyle;
    private UIInput m_BugContent;
    private UILabel m_BugDesc;
    private UILabel m_SuggestDesc;
    private UILabel m_ComplaintDesc;
    private UILabel m_Oher;
    private UILabel m_ContactStyleDesc;
    private UILabel m_BugContentDesc;
    private UILabel m_MyQuestion;
    private UILabel m_Submit;

    /// <summary>
    /// Starts as Other so the Bugs selection in OnPageInit is not skipped by SetBugTypeUI's early
    /// return, which would leave all four checkmarks in their scene state.
    /// </summary>
    private QuestionType m_CurrentSelectType = QuestionType.Other;

    void Start()
    {
        // If OnPageInit has not run yet, the label is unset and the contact text stays as it is.
        if (m_QQContact != null)
        {
            //获取渠道配置中的问题板块文字代理的配置,如果有直接使用这些配置
            //用于文字代理的设置
            string strTeletextProxyConfig = CChannelManager.GetInstance().GetChannelVal("ManagerQuestionText");
            // A non-empty channel value replaces the built-in contact text entirely.
            if (!string.IsNullOrEmpty(strTeletextProxyConfig))
            {
                m_QQContact.text = strTeletextProxyConfig;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // A nonzero QuestionList server setting shows the GM contact line, otherwise the
                // telephone line; the email line follows in both cases, each ended by AppendLine.
                if (ZaldaDor.Net.CNetServerConfig.GetInstance().GetConfigInt("QuestionList", 0) != 0)
                {
                    sb.AppendLine(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("customer_service_GM_QQ"));
                }
                else
                {
                    sb.AppendLine(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("customer_service_telephone"));
                }
                sb.AppendLine(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("customer_service_email"));
                m_QQContact.text = sb.ToString();
            }
        }
    }

    public void OnPageInit()
    {

        m_BugDesc = transform.Find("selection/bug/desc").GetComponent<UILabel>();
        m_BugDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("QuestionType_0");
        m_SuggestDesc = transform.Find("selection/Proposal/desc").GetComponent<UILabel>();
        m_SuggestDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("QuestionType_1");
        m_ComplaintDesc = transform.Find("selection/Complaint/desc").GetComponent<UILabel>();
        m_ComplaintDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("QuestionType_2");
        m_Oher = transform.Find("selection/Other/desc").GetComponent<UILabel>();
        m_Oher.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("QuestionType_3");
        m_ContactStyleDesc = transform.Find("contactStyle/contactDesc").GetComponent<UILabel>();
        m_ContactStyleDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("ContactStyleDesc");
        m_BugContentDesc = transform.Find("bugContent/bugContent").GetComponent<UILabel>();
        m_BugContentDesc.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("ButContentDesc");
        m_MyQuestion = transform.Find("Button/feedback/root/label").GetComponent<UILabel>();
        m_MyQuestion.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("MyQuestionDesc");
        m_Submit = transform.Find("Button/send/root/submit").GetComponent<UILabel>();
        m_Submit.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("SubmitDesc");

        m_BugsCheck = transform.Find("selection/bug/duigou").GetComponent<UISprite>();
        m_ProposalCheck = transform.Find("selection/Proposal/duigou").GetComponent<UISprite>();
        m_ComplaintCheck = transform.Find("selection/Complaint/duigou").GetComponent<UISprite>();
        m_OtherCheck = transform.Find("selection/Other/duigou").GetComponent<UISprite>();
        m_QQContact = transform.Find("QQ/label").GetComponent<UILabel>();
        m_BugContent = transform.Find("bugContent").GetComponent<UIInput>();
        m_ContactStyle = transform.Find("contactStyle").GetComponent<UIInput>();

        ZaldaDor.Framework.Misc.CMiscHelp.EnableDefaultValue(m_ContactStyle);
        m_ContactStyle.defaultText = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("ContactStyleShowText");

        ZaldaDor.Framework.Misc.CMiscHelp.EnableDefaultValue(m_BugContent);
        m_BugContent.defaultText = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("ContentBugShowText");

        // Works on first init only because m_CurrentSelectType starts as Other.
        SetBugTypeUI(QuestionType.Bugs);
    }

    /// <summary>
    /// Needs OnPageInit first; if the type is already Bugs, the selection call returns early and
    /// the checkmarks stay as they are.
    /// </summary>
    public void ResetUI()
    {
        m_BugContent.text = "";
        SetBugTypeUI(QuestionType.Bugs);
        // The contact field is filled with its placeholder text itself rather than emptied.
        m_ContactStyle.text = m_ContactStyle.defaultText;
    }

    void MyQuestionClicked()
    {
        // SetActiveQuestionUI is called with 1 on this object and its ancestors before the list
        // request goes out.
        SendMessageUpwards("SetActiveQuestionUI", 1);
        CQuestionManger.GetInstance().RequestQuestionList();
    }

    bool CheckMustInput()
    {
        // A Begin check state refuses a new submission with the BugSubmitIng hint.
        if (CQuestionManger.GetInstance().m_checkState == enumCheckState.enumCheckState_Begin)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("BugSubmitIng", true);
            return false;
        }


        // Only the empty string is refused here; the contact field is never required.
        if (m_BugContent.text == "")
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("BugContentCantNone", true);
            return false;
        }


        // The sensitive word check runs only on content already known to be non-empty.
        if (ZaldaDor.Framework.Misc.CSensitiveWordManager.GetInstance().IfExistSensitiveWord(m_BugContent.text))
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("BugContentExistSensitiveWord", true);
            return false;
        }


        return true;
    }

    void SubmitQuestion()
    {
        if (!CheckMustInput())
        {
            return;
        }

        //判断cd时间
        if (CQuestionManger.GetInstance().InCD)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("click_too_fast_to_response", true);
            return;
        }

        // The input checks run before the cooldown check, so an invalid form shows its input hint
        // even during the cooldown.
        CQuestionDetail detail = new CQuestionDetail();
        // Only the type, content and contact text are set on the new detail before it is passed to
        // the manager.
        detail.QuestionType = m_CurrentSelectType;
        detail.QuestionContent = m_BugContent.text;
        detail.QuestionContactContent = m_ContactStyle.text;
        CQuestionManger.GetInstance().SubmitQuestion(detail);


        // Each event is stopped before it is pushed again, so both are scheduled from this
        // submission: InitCheckState after BugSubmitCDTime and CheckTimeOut after BugTimeout.
        IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().InitCheckState);
        IHelp.GetEventManager().PushOnce(CQuestionManger.GetInstance().BugSubmitCDTime, CQuestionManger.GetInstance().InitCheckState);
        IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().CheckTimeOut);
        IHelp.GetEventManager().PushOnce(CQuestionManger.GetInstance().BugTimeout, CQuestionManger.GetInstance().CheckTimeOut);



    }

    /// <summary>
    /// Each select handler forwards one type to SetBugTypeUI.
    /// </summary>
    void SelectTypeBug()
    {
        SetBugTypeUI(QuestionType.Bugs);
    }

    void SelectTypeProposal()
    {

        SetBugTypeUI(QuestionType.Proposal);
    }

    void SelectTypeComplaint()
    {
        SetBugTypeUI(QuestionType.Complaint);
    }

    void SelectTypeOther()
    {
        SetBugTypeUI(QuestionType.Other);
    }

    // 根据反馈类型设置界面的改变: 主要包括红色的对号.
    void SetBugTypeUI(QuestionType questionType)
    {

        // Reselecting the current type does nothing, so a repeat click leaves the checkmarks
        // unchanged.
        if (questionType == m_CurrentSelectType)
        {
            return;
        }

        // Each case shows one checkmark, hides the other three and stores the matching type, so
        // the visible mark and m_CurrentSelectType stay in step.
        switch (questionType)
        {
            case QuestionType.Bugs:
                {
                    m_CurrentSelectType = QuestionType.Bugs;
                    m_BugsCheck.gameObject.SetActive(true);
                    m_ProposalCheck.gameObject.SetActive(false);
                    m_ComplaintCheck.gameObject.SetActive(false);
                    m_OtherCheck.gameObject.SetActive(false);
                }
                break;
            case QuestionType.Complaint:
                {
                    m_CurrentSelectType = QuestionType.Complaint;
                    m_BugsCheck.gameObject.SetActive(false);
                    m_ProposalCheck.gameObject.SetActive(false);
                    m_ComplaintCheck.gameObject.SetActive(true);
                    m_OtherCheck.gameObject.SetActive(false);
                }
                break;
            case QuestionType.Other:
                {
                    m_CurrentSelectType = QuestionType.Other;
                    m_BugsCheck.gameObject.SetActive(false);
                    m_ProposalCheck.gameObject.SetActive(false);
                    m_ComplaintCheck.gameObject.SetActive(false);
                    m_OtherCheck.gameObject.SetActive(true);
                }
                break;
            case QuestionType.Proposal:
                {
                    m_CurrentSelectType = QuestionType.Proposal;

                    m_BugsCheck.gameObject.SetActive(false);
                    m_ProposalCheck.gameObject.SetActive(true);
                    m_ComplaintCheck.gameObject.SetActive(false);
                    m_OtherCheck.gameObject.SetActive(false);
                }
                break;
            // Any other QuestionType value falls back to Bugs.
            default:
                {
                    m_CurrentSelectType = QuestionType.Bugs;

                    m_BugsCheck.gameObject.SetActive(true);
                    m_ProposalCheck.gameObject.SetActive(false);
                    m_ComplaintCheck.gameObject.SetActive(false);
                    m_OtherCheck.gameObject.SetActive(false);
                }
                break;
        }

    }

}
