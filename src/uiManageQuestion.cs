/*
 * Switches the question window between three sub-views: the submit form, the question list and one
 * question's chat detail. SetActiveQuestionUI is the single switch (0 form, 1 list, 2 detail, any
 * other value the form), and OnClose steps back through them: detail to list, list to form, form
 * to closed window. ShowChatDetail moves to the detail view, and SetClose closes the window after
 * a successful submission.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
public class uiManageQuestion : MonoBehaviour
{
	//提交Bug界面
	private uiSubmitQuestion m_uiSubmitQuestion;
	//问题列表界面
	private uiQuestionList m_QuestionList;
	//某问题详细滑动列表
	private uiChatDetail m_chatDetail;
	//输入框
	private UIInput m_Input;
    public void OnPageInit()
    {
		m_uiSubmitQuestion = transform.Find ("root/SubmitUI").GetComponent<uiSubmitQuestion> ();
		m_QuestionList = transform.Find ("root/QuestionList").GetComponent<uiQuestionList> ();
		m_chatDetail = transform.Find ("root/ChatList").GetComponent<uiChatDetail> ();
		m_Input = transform.Find("root/SubmitUI/contactStyle").GetComponent<UIInput>();
		//"emailLengthMax": "30","type"
		string maxValue = CMiscConfig.GetInstance().GetValue("emailLengthMax", "30,0") ;
		CMiscHelp.SetInputLimit(m_Input, maxValue);

    }
	///显示聊天详情
	private void ShowChatDetail (int questionNumber)
	{
		SetActiveQuestionUI (2);
		m_chatDetail.SetCurrentQuestionID (questionNumber);
		CQuestionManger.GetInstance ().SetActiveQuestionID (questionNumber);
		CQuestionManger.GetInstance ().RequestQuestionDetail (questionNumber);
		m_chatDetail.InitPage (questionNumber);
	}
	private void OnClose ()
    {
        // Checks the views in this order, and the first active one decides the step back.
        if (m_uiSubmitQuestion.gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
			return;
        }
        if (m_QuestionList.gameObject.activeInHierarchy)
        {
            SetActiveQuestionUI(0);
            return;
        }

        if (m_chatDetail.gameObject.activeInHierarchy)
        {
            SetActiveQuestionUI(1);
            return;
        }
    }
	public void SetClose()
    {
        // Acts only while the submit form is active: it shows the success hint, clears the form
        // and hides the window.
        if (null != m_uiSubmitQuestion && m_uiSubmitQuestion.gameObject.activeInHierarchy)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("BugSubmitSuccess", true);
            ResetUI();
            gameObject.SetActive(false);
        }
    }

	private void ResetUI()
	{
		m_uiSubmitQuestion.ResetUI ();
    }
	public void SetActiveQuestionUI (int flag)
	{
		// Beyond toggling the sub-view objects, each case also toggles the list views. The chat
		// list lives outside uiChatDetail's own object, so hiding that object alone would leave
		// the list visible.
		switch (flag) {
		case 0:
			m_uiSubmitQuestion.gameObject.SetActive (true);
			m_QuestionList.gameObject.SetActive (false);
			m_chatDetail.gameObject.SetActive (false);
			m_QuestionList.ChangeQuestionListActive (false);
			m_chatDetail.ChangeChatListActive (false);
				break;
		case 1:
			m_uiSubmitQuestion.gameObject.SetActive (false);
			m_QuestionList.gameObject.SetActive (true);
			m_chatDetail.gameObject.SetActive (false);
			m_QuestionList.ChangeQuestionListActive (true);
			m_chatDetail.ChangeChatListActive (false);
			break;
		case 2:
			m_uiSubmitQuestion.gameObject.SetActive (false);
			m_QuestionList.gameObject.SetActive (false);
			m_chatDetail.gameObject.SetActive (true);
			m_QuestionList.ChangeQuestionListActive (false);
			m_chatDetail.ChangeChatListActive (true);
				break;
		default:
			m_uiSubmitQuestion.gameObject.SetActive (true);
			m_QuestionList.gameObject.SetActive (false);
			m_chatDetail.gameObject.SetActive (false);
			m_QuestionList.ChangeQuestionListActive (false);
			m_chatDetail.ChangeChatListActive (false);
			break;
		}
	}
}
