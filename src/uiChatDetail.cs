/*
 * Shows the conversation for one support question and lets the player reply to it. A parent first
 * stores the question number with SetCurrentQuestionID and then calls InitPage, which fills the
 * chat list view from the question manager's detail record. Update polls that record every frame
 * and redraws the page when its IsNeedFresh flag is set. SubmitReply validates the text, respects
 * the manager's cooldown, sends the reply and restarts the cooldown and timeout events.
 * OnTextInputChanged keeps the end of long input visible inside the clipped input panel.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
using System.Collections.Generic;
public class uiChatDetail : MonoBehaviour
{
	//聊天滑动列表
	private DMListView m_ChatList;
	//输入框
	private UIInput m_InputText;
	//问题Id
	private int m_CurrentUserQuestionID;
	private UIPanel m_BGPanel;
	private UILabel m_LabelQuestionID;
	private UILabel m_ShowOverLabel;
	private UILabel m_SendDesc;
	//按钮们
	private Transform m_btnRoot;
	//标志位
	private bool isPageInit = false;
	private Vector3 IfLeftAlign;
	private Vector3 IfRightAlign;
	/// <summary>
	/// Runs its lookups only once because of isPageInit. The chat list is found two levels up, at
	/// ListRoot/ChatItemList, so it sits outside this object, which is why ChangeChatListActive
	/// toggles it separately. IfLeftAlign and IfRightAlign are the label offsets that
	/// OnTextInputChanged switches between.
	/// </summary>
	public void OnPageInit ()
	{
		if (isPageInit)
            return;
		isPageInit = true;
		m_InputText = transform.Find ("Button/inputbox").GetComponent<UIInput> ();
		m_SendDesc = transform.Find ("Button/send/Send").GetComponent<UILabel> ();
		m_SendDesc.text = CTextHelp.GetInstance ().GetText ("SendDesc", null);
		m_BGPanel = transform.Find ("Button/inputbox/panel").GetComponent<UIPanel> ();
		m_LabelQuestionID = transform.Find ("CurQIDRoot/CurrentQuestionID").GetComponent<UILabel> ();
		m_ShowOverLabel = transform.Find ("ShowOverLabel").GetComponent<UILabel> ();
		m_btnRoot = transform.Find ("Button");
		//启确用默认值设置，设置默认值
        CMiscHelp.EnableDefaultValue(m_InputText);
		m_InputText.defaultText = CTextHelp.GetInstance ().GetText ("ContentReplyShowText", null);
		m_ChatList = transform.parent.parent.Find ("ListRoot/ChatItemList").GetComponent<DMListView> ();
		IfLeftAlign = new Vector3 (-318, 0, -1);
		IfRightAlign = new Vector3 (166, 0, -1);
		m_ChatList.SetEnumInfo (DMListView.Type.Vertical, DMListView.Allign.Min);
	}
	
	public void ChangeChatListActive (bool b)
	{
		m_ChatList.gameObject.SetActive (b);
	}
	void Update ()
	{
		CQuestionDetail cdl = CQuestionManger.GetInstance ().GetQuestiondetailByNumber (m_CurrentUserQuestionID);
		// The flag is cleared before InitPage runs, so one refresh request causes one redraw
		// rather than a redraw on every frame.
		if (cdl != null && cdl.IsNeedFresh == true) {
			CQuestionManger.GetInstance ().GetQuestiondetailByNumber (m_CurrentUserQuestionID).IsNeedFresh = false;
			InitPage (m_CurrentUserQuestionID);
		}
	}
	
	/// <summary>
	/// With no detail record, only the id label is set and the input is emptied. A Finished
	/// question hides the reply buttons and shows the over label. SetCount resizes the list to the
	/// chat count (3 chats give children 0 to 2), and each child with a uiChatItem is filled in
	/// order.
	/// </summary>
	public void InitPage (int questionNumber)
	{
		m_LabelQuestionID.text = string.Format (CTextHelp.GetInstance ().GetText ("CurrentQuestionID", null), questionNumber);
		m_InputText.text = "";

		CQuestionDetail currQuestiondetail = CQuestionManger.GetInstance ().GetQuestiondetailByNumber (questionNumber);
		if (currQuestiondetail != null) {
			if (currQuestiondetail.QuestionState == QuestionHandleState.Finished) {
				m_btnRoot.gameObject.SetActive (false);
				m_ShowOverLabel.gameObject.SetActive (true);

			} else {
				m_btnRoot.gameObject.SetActive (true);
				m_ShowOverLabel.gameObject.SetActive (false);
			}
			List<CQuestionChat> chatList = currQuestiondetail.GetChatList ();
			m_ChatList.SetCount (chatList.Count);
			for (int i=0; i<chatList.Count; i++) {
				uiChatItem item = m_ChatList.GetChild (i).GetComponent<uiChatItem> ();
				if (item != null) {
					item.InitUI (chatList [i]);
				}
			}
			// Scrolls to the newest message only when there is at least one, since an empty list
			// has no end to move to.
			if (chatList.Count != 0) {
				m_ChatList.MoveToEnd ();
			}
		}
	}
	
	public void SetCurrentQuestionID (int questionID)
	{
		m_CurrentUserQuestionID = questionID;
	}

	private bool CheckInputText (string inputText)
	{
		// The empty check runs before the sensitive-word check, so empty input gets the "cannot be
		// empty" hint. Either failure pushes one hint and returns false.
		if (inputText == "") {
			CMsgManager.GetInstance ().PushHintUseTextHelp ("BugContentCantNone", true);
			return false;
		}
		if (CSensitiveWordManager.GetInstance ().IfExistSensitiveWord (inputText)) {
			CMsgManager.GetInstance ().PushHintUseTextHelp ("BugContentExistSensitiveWord", true);
			return false;
		}
		return true;
	}
	
	private void SubmitReply ()
	{
		//提交评论
		if (CheckInputText (m_InputText.text)) {
			// The cooldown is checked only after validation, so invalid text still gets its own
			// hint during the cooldown.
			if(CQuestionManger.GetInstance().InCD)
			{
				CMsgManager.GetInstance().PushHintUseTextHelp("click_too_fast_to_response", true);
				return;
			}

			CQuestionManger.GetInstance ().RequestReplyQuestion (m_CurrentUserQuestionID, m_InputText.text);
			// Each event is stopped before it is pushed again, so one pending timer stays per
			// event: InitCheckState fires after BugSubmitCDTime and CheckTimeOut after BugTimeout.
			IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().InitCheckState);
			IHelp.GetEventManager().PushOnce(CQuestionManger.GetInstance().BugSubmitCDTime, CQuestionManger.GetInstance().InitCheckState);
			IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().CheckTimeOut);
			IHelp.GetEventManager().PushOnce(CQuestionManger.GetInstance().BugTimeout, CQuestionManger.GetInstance().CheckTimeOut);
		}
	}
	
	private void SubClose ()
	{
		// Value 1 selects the question-list view in uiManageQuestion.SetActiveQuestionUI.
		SendMessageUpwards ("SetActiveQuestionUI", 1);
	}
	private void OnTextInputChanged ()
	{
		// Compares the drawn text width with the panel's clip width (clipRange.z). Text that fits
		// is left-pivoted at x -318. Wider text is right-pivoted at x 166, so the newest
		// characters stay in view while older ones scroll out on the left.
		float textWidth = CFontHelp.GetDrawPixelWidth (m_InputText.label);
        float clipWidth = m_BGPanel.clipRange.z;
        if (textWidth <= clipWidth) {
				m_InputText.label.pivot = UIWidget.Pivot.Left;
				m_InputText.label.transform.localPosition = IfLeftAlign;
			} else {
				m_InputText.label.pivot = UIWidget.Pivot.Right;
				m_InputText.label.transform.localPosition = IfRightAlign;
			}
	}
}
