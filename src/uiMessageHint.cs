/*
 * Short-lived hint popup. Init sets the text, places the icon to the left of it, shows the page
 * and restarts its animation, and Update hides it again after 1.8 seconds. While visible it
 * signals CMsgManager.SetHintItemEnd about every 0.1 seconds, again on hiding, and once more on
 * destroy.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
public class uiMessageHint : MonoBehaviour
{

    UILabel m_labelText;
    GameObject m_uiRoot;
    Transform m_uiIcon;
    bool isPageInit;
    bool m_bVisible;
    float m_timeLabor;
    float m_deltaTime;
    
    void Awake()
    {
        m_bVisible = false;
        m_timeLabor = 0.0f;
        m_deltaTime = 0;
    }   
	void OnDestroy()
	{
        CMsgManager.GetInstance().SetHintItemEnd();
	}

    /// <summary>
    /// Looks up the label, background and optional icon once, and puts the hint on the userguide
    /// layer if a guide currently locks the screen.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_labelText = transform.Find("Panel/bg/Label_Text").GetComponent<UILabel>();
            m_uiRoot = transform.Find("Panel/bg").gameObject;
			m_uiIcon = transform.Find("Panel/bg/SpriteIcon");
            CMiscHelp.SetActive(m_uiRoot, true);

            if (null != UserGuideManager.Instance && UserGuideManager.Instance.gameObject.activeSelf && CUserGuideHelp.GetInstance().CheckScreenLocked())
            {
                CMiscHelp.SetLayer(gameObject, "userguide");
            }
        }
    } 

    public void Init(string text)
    {
        m_bVisible = true;
        m_timeLabor = 0;
        m_labelText.text = text;
		if (null != m_uiIcon)
		{
			float width = CFontHelp.GetDrawPixelWidth(m_labelText);

			Vector3 position = m_uiIcon.localPosition;
			// The icon sits half the drawn text width left of the label's x, plus 4 more; a label
			// at x 0 with width 200 puts the icon at -104.
			position.x = m_labelText.transform.localPosition.x - 0.5f * width - 4f;
			m_uiIcon.localPosition = position;
        }
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MessageHint);
        CMiscHelp.ResetAnim(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_bVisible)
        {
            return;
        }

        // m_deltaTime is not reset by Init, so the first signal after a new Init can come sooner
        // than 0.1 seconds.
        m_deltaTime += Time.deltaTime;
        if (m_deltaTime > 0.1f)
        {
            m_deltaTime = 0;
            CMsgManager.GetInstance().SetHintItemEnd(); 
        }

        m_timeLabor += Time.deltaTime;
        // Visibility ends once 1.8 accumulated seconds are reached; a new Init restarts this
        // timer.
        if (1.8f <= m_timeLabor)
        {
            m_bVisible = false;
            m_timeLabor = 0.0f;
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MessageHint);
            CMsgManager.GetInstance().SetHintItemEnd(); 
        }
    }

}
