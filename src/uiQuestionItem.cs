/*
 * Shows one row of the feedback question list. OnPageInit caches the child labels and the sign
 * texture. InitUI then records the question number and fills the labels. Update polls the question
 * manager each frame and shows or hides the new-message sign whenever the manager flags a change.
 * The press and release handlers time the touch and track its vertical drift, so only a short,
 * nearly still tap opens the detail. Such a tap first clears the sign through the manager, then
 * sends the index given to SetIndex up the hierarchy. OnPageInit must run before InitUI or
 * RefreshUI, since both use the cached components.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;

public class uiQuestionItem : MonoBehaviour
{
    private UILabel m_QuestionNumber;
    private UILabel m_QuestionContent;
    private UILabel m_QuestionTime;
    private UILabel m_QuestionState;
    /// <summary>
    /// m_CurrentQuestionID is set by SetIndex and is the value sent with ShowChatDetail, while
    /// m_CurrrentID is set by InitUI and used for every manager lookup; the list page passes the
    /// same QuestionNumber to both.
    /// </summary>
    private int m_CurrentQuestionID;

    private UITexture m_SignsTexture;

    /// <summary>
    /// Press tracking: screen position at press, largest vertical drift since then, press start in
    /// seconds since level load, and whether a press is in progress.
    /// </summary>
    Vector3 m_vPressPos;
    float m_fMaxOffsetY;
    float m_dPressTime;
    bool m_bPressed;
    int m_CurrrentID;

    public void OnPageInit()
    {
        m_QuestionNumber = transform.Find("root/QuestionID").GetComponent<UILabel>();
        m_QuestionContent = transform.Find("root/content").GetComponent<UILabel>();
        m_QuestionTime = transform.Find("root/createTime").GetComponent<UILabel>();
        m_QuestionState = transform.Find("root/questionState").GetComponent<UILabel>();
        m_SignsTexture = transform.Find("root/signsImage").GetComponent<UITexture>();
        // -1 marks a row not yet bound to a question until InitUI assigns its number.
        m_CurrrentID = -1;
    }

    public void InitUI(CQuestionDetail questionDetail)
    {
        m_CurrrentID = questionDetail.QuestionNumber;
        RefreshUI(questionDetail);
    }

    public void RefreshUI(CQuestionDetail questionDetail)
    {
        m_QuestionNumber.text = questionDetail.QuestionNumber.ToString();
        m_QuestionContent.text = questionDetail.QuestionContent;
        m_QuestionTime.text = questionDetail.QuestionSendTime;

        // The state's integer value selects the text key, e.g. state 2 reads "QuestionState_2".
        m_QuestionState.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("QuestionState_" + (int)questionDetail.QuestionState);
        // The sign texture is loaded on the first refresh and reused; later refreshes only toggle
        // its visibility.
        if (m_SignsTexture.mainTexture == null)
        {
            m_SignsTexture.mainTexture = IResourceManager.GetInstance().GetTexture("Texture/other/NewMessageSign");
        }
        m_SignsTexture.gameObject.SetActive(questionDetail.IsNeedShowSigns);
    }

    public void SetIndex(int _index)
    {
        m_CurrentQuestionID = _index;
    }

    void DetailClicked()
    {
        // A missing question still opens the detail; the sign removal request is sent only when
        // the sign is currently showing.
        CQuestionDetail detail = CQuestionManger.GetInstance().GetQuestiondetailByNumber(m_CurrrentID);

        if (detail != null && detail.IsNeedShowSigns)
        {
            CQuestionManger.GetInstance().RequestionRemoveSigns(m_CurrrentID);
        }

        // SendMessageUpwards calls ShowChatDetail on components of this object and its ancestors,
        // passing the SetIndex value.
        SendMessageUpwards("ShowChatDetail", m_CurrentQuestionID);
    }


    void Update()
	{
		if (m_bPressed)
		{
			// Keeps the largest absolute distance from the press point, so a drag that comes back
			// to its start still counts as a scroll.
			m_fMaxOffsetY = Mathf.Max(m_fMaxOffsetY, Mathf.Abs(Input.mousePosition.y - m_vPressPos.y));
		}


        //检测消息是否改变
	    CQuestionDetail detail = CQuestionManger.GetInstance().GetQuestiondetailByNumber(m_CurrrentID);
        if (detail != null)
        {
            if (detail.SignsChanged)
            {
                // Clearing the flag means the texture is toggled once per change instead of every
                // frame.
                CQuestionManger.GetInstance().GetQuestiondetailByNumber(m_CurrrentID).SignsChanged = false;
                this.m_SignsTexture.gameObject.SetActive(detail.IsNeedShowSigns);
            }
        }
	}


    void OnPressItem()
    {
        m_bPressed = true;
        m_fMaxOffsetY = 0;
        m_vPressPos = Input.mousePosition;

        m_dPressTime = Time.timeSinceLevelLoad;
    }

    void OnReleaseItem()
    {
        m_bPressed = false;

        float fPressLen = Time.timeSinceLevelLoad - m_dPressTime;

        // Presses longer than one second are treated as holds and never open the detail.
        if (fPressLen > 1)
        {
            return ;
        }

        //考虑retina设备，上下滑动超过30像素，即不响应点击
        float fRetinaFactor = Mathf.Max(1, ZaldaDor.Framework.Misc.CAppOSHelp.GetRealScaleY());

        // Example: with a real Y scale of 2 the limit is 60 pixels, so a drift of 45 still clicks;
        // a scale below 1 is raised to 1, keeping the limit at 30.
        if (m_fMaxOffsetY < 30 * fRetinaFactor)
        {
            DetailClicked();
        }
    }


}
