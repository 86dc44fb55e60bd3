/*
 * Modal message box view fed by CMsgBoxControl. Each show reads the head message, fills the title,
 * text and OK label, grows the frame for long text, and shows the close button only for the two
 * cancel-style types. A positive time limit counts down once per second next to the OK text and
 * cancels at zero. OK, cancel and destruction report a result to CMsgBoxControl, and m_bUserClked
 * limits OnDestroy to reporting only when no click already did.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiMessageBox : MonoBehaviour
{

    GameObject  m_uiRoot;
    UILabel     m_LabelTitle;
    UILabel     m_LabelText;
    GameObject  m_BtnOK;
    UILabel     m_LabelBtnOK;
    GameObject  m_BtnClose;
    GameObject[] m_AutfixTop;
    GameObject[] m_AutofixScale;
    GameObject[] m_AutofixBottom;
    /// <summary>
    /// Whole seconds left on the countdown despite its float prefix; zero or less disables the
    /// countdown in Update.
    /// </summary>
    int         m_fTimeTotal;
    string      m_RawButtonText;
    /// <summary>
    /// Seconds gathered toward the next one-second tick; it is reset to zero at each tick.
    /// </summary>
    float       m_fTimeLabor;
    bool        m_bUserClked;
    /// <summary>
    /// The content label's y scale as captured at init; later shows use it as the base height when
    /// working out growth.
    /// </summary>
    float       m_fOrignalHeight;
    /// <summary>
    /// Growth already applied to the moved and scaled objects, which are never reset. Later shows
    /// only add growth beyond this, so a shorter message keeps the larger frame.
    /// </summary>
    float       m_fAppliedDelta;

    void Awake()
    {
        m_bUserClked = false;
        m_fTimeTotal = 0;
        m_RawButtonText = "";
        m_fTimeLabor = 0.0f;
        m_fOrignalHeight = 0;
    }

    bool m_isPageInit;
    /// <summary>
    /// Resolves widgets once and registers uiRoot as this page's animation root with
    /// CWndController.
    /// </summary>
    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return; 
        }
        m_isPageInit = true;

        m_uiRoot        = transform.Find("uiRootMin/uiRoot").gameObject;
        m_LabelTitle    = transform.Find("uiRootMin/uiRoot/title").GetComponent<UILabel>();
        m_LabelText     = transform.Find("uiRootMin/uiRoot/content").GetComponent<UILabel>();
        m_BtnOK         = transform.Find("uiRootMin/uiRoot/Button/btnOK").gameObject;
        m_LabelBtnOK    = transform.Find("uiRootMin/uiRoot/Button/btnOK/root/WndMsgBox_LabelItem_000").GetComponent<UILabel>();
        m_BtnClose      = transform.Find("uiRootMin/uiRoot/Button/btnClose").gameObject;

        // Top items move up and bottom items move down by half the extra height, and the two
        // background layers scale by all of it.
        m_AutfixTop     = new GameObject[2]{ m_LabelTitle.gameObject, m_BtnClose};
        m_AutofixScale  = new GameObject[2] { 
            transform.Find("uiRootMin/uiRoot/bg/outer").gameObject,
            transform.Find("uiRootMin/uiRoot/bg/inner").gameObject,
        };
        m_AutofixBottom = new GameObject[1]{ m_BtnOK };

        m_fOrignalHeight = m_LabelText.transform.localScale.y;

        CWndController.GetInstance().SetAnimationRoot(enumPersonPage.PersonPage_MessageBox, new GameObject[] { m_uiRoot });
    }

	void OnDestroy()
	{
        // Destruction without a click reports a cancel with false as the second argument, whereas
        // both click handlers pass true.
        if (!m_bUserClked)
        {
            m_bUserClked = true;
            CMsgBoxControl.GetInstance().OnClkResult(false, false);           
        }
    }

	// Update is called once per frame
	void Update () 
    {
        if (0 >= m_fTimeTotal)
        {
            return;
        }

        m_fTimeLabor += Time.deltaTime;
        if (m_fTimeLabor >= 1.0f)
        {
            m_fTimeLabor = 0.0f;
            m_fTimeTotal--;
            // A limit of 3 ticks down to 2 and 1, and at the third second it cancels.
            // RefreshButtonText then shows the plain OK text because the count is no longer
            // positive.
            if (0 >= m_fTimeTotal)
            {
                OnClkCancel();
            }
            RefreshButtonText();
        }
    }

    void OnPageShow()
    {
        m_bUserClked = false;
        // The avatar is hidden while the box shows only when the illustrated workshop page exists
        // with a model, and the click handlers restore it under the same test.
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_MagicWorkShopIllustrated)
            && MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel() != null)
        {
            CMiscHelp.SetAvatarVisible(false);
        }

        CMsgBoxControl.msgBoxData hData = CMsgBoxControl.GetInstance().GetHead();
        enumMsgBoxType enType = hData._type;      
        string sText    = hData._text;
        float timeLimit = hData._timeLimit;
        string title    = hData._title;
        string btnOkText = hData._btnOKText;
        UIWidget.Pivot pivotType = hData._pivot;

        // The title is cut to at most 10 characters.
        m_LabelTitle.text = string.IsNullOrEmpty(hData._title) ? "" : hData._title.Substring(0, Mathf.Min(title.Length, 10));

        m_LabelText.pivot = pivotType;
        m_LabelText.text = sText;
        
        float fRealHeight = CFontHelp.GetDrawPixelHeight(m_LabelText);
        // Extra height beyond the base height plus 120 and beyond what earlier shows already added.
        // Example: drawn height 300 with base 100 on a first show gives 80, so top items rise 40,
        // the background grows 80 and the OK button drops 40.
        float fDeltaHeight = fRealHeight - m_fOrignalHeight - 120f - m_fAppliedDelta;
        if (0 < fDeltaHeight)
        {
            m_fAppliedDelta += fDeltaHeight;
            float fHalf = fDeltaHeight * 0.5f;
            for (int i = 0, c = m_AutfixTop.Length; i != c; ++i)
            {
                CMiscHelp.AdjustObjectPositionY(m_AutfixTop[i], fHalf);
            }

            for (int i = 0, c = m_AutofixScale.Length; i != c; ++i)
            {
                CMiscHelp.SetObjectScaleY(m_AutofixScale[i], m_AutofixScale[i].transform.localScale.y + fDeltaHeight);
            }

            for (int i = 0, c = m_AutofixBottom.Length; i != c; ++i)
            {
                CMiscHelp.AdjustObjectPositionY(m_AutofixBottom[i], -fHalf);
            }
        }
        
        CMiscHelp.SetActive(m_BtnOK, true);
        m_LabelBtnOK.text = btnOkText;
        // The close button appears only for ConfirmCancel and AcceptCancel.
        CMiscHelp.SetActive(m_BtnClose, enumMsgBoxType.enumMsgBox_ConfirmCancel == enType || enumMsgBoxType.enumMsgBox_AcceptCancel == enType);

        // The limit is rounded to whole seconds, so 2.6 becomes 3.
        m_fTimeTotal = Mathf.RoundToInt(timeLimit);

        m_RawButtonText = btnOkText;
        RefreshButtonText();

        if (null != UserGuideManager.Instance && UserGuideManager.Instance.gameObject.activeSelf && CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            CMiscHelp.SetLayer(gameObject, "userguide"); 
        }
    }

    void RefreshButtonText()
    {
        // While seconds remain, the count is appended in a red markup span, e.g. "OK [#red]5[-]";
        // otherwise the raw text is shown.
        m_LabelBtnOK.text = m_fTimeTotal <= 0 ? m_RawButtonText : string.Format("{0} [#red]{1}[-]", m_RawButtonText, m_fTimeTotal);
    }

    void OnClkOK()
    {
        m_bUserClked = true;
        CMsgBoxControl.GetInstance().OnClkResult(true, true);
        if(CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_MagicWorkShopIllustrated)
            && MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel()!=null)
        {
            CMiscHelp.SetAvatarVisible(true);
        }
    }

    void OnClkCancel()
    {
        m_bUserClked = true;
        CMsgBoxControl.GetInstance().OnClkResult(false, true);
        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_MagicWorkShopIllustrated)
            && MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel()!=null)
        {
            CMiscHelp.SetAvatarVisible(true);
        }
    }
}
