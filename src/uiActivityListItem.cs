/*
 * Represents one entry in the activity list. InitItem stores the activity ID and selection
 * callback, applies the selected or unselected style, sets the name and decides whether the
 * new-message sign shows. OnActive applies the selected style and reports the item's activity ID
 * to the callback; OnDisactive only restyles it.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiActivityListItem : MonoBehaviour
{
    private GameObject m_bgActive;		// 当选中时显示的bg
    private GameObject m_bgDisactive;	// 当不选中时阳高速bg
    private UILabel m_Description;	// 标题名称

    bool m_isPageInit;
    int m_curActivityID;
    /// <summary>
    /// Called with m_curActivityID when the item becomes active.
    /// </summary>
    OnSelectedCallback m_selectedCallback;

	/// <summary>
	/// 选择回调
	/// </summary>
    public delegate void OnSelectedCallback(int index);

    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }

        m_isPageInit = true;

        m_isPageInit = true;
        m_bgActive = transform.Find("bgActive").gameObject;
        m_bgDisactive = transform.Find("bgDisactive").gameObject;
        m_Description = transform.Find("Label").GetComponent<UILabel>();
		m_Description.transform.localScale = new Vector3(20, 20, 1);

		m_Description.effectDistance = new Vector2(1.5f, 1.5f);

        m_curActivityID = -1;
        m_selectedCallback = null;
    }

	/// <summary>
	/// 初始化Item
	/// </summary>
    public void InitItem(int activityID, string activityName, bool bActive, OnSelectedCallback listener)
    {
        m_curActivityID = activityID;
        m_selectedCallback = listener;
        SetStyle(bActive);

		m_Description.text = activityName;

		// 标记检查
		ControlSign();
    }

    // 检查活动的标记
    void ControlSign()
    {
        // Items without a NewMessageSign child skip the check.
        Transform trans = CMiscHelp.GetChildComponent<Transform>(transform, "NewMessageSign");
        if (null != trans)
        {
            bool isSign = false;
            // The "ActivityMemberID" value (default 1000) is tested first, so if both config
            // values matched, the exit-notice check wins; with defaults, ID 1000 takes this
            // branch.
            if (m_curActivityID == CMiscConfig.GetInstance().GetInt("ActivityMemberID", 1000))
            {// 检查点击隐藏菜单栏处显示的标记
                ExitGameNoticeData exitData = ExitGameNoticeConfig.GetInstance().GetExitGameData(m_curActivityID);
                if (exitData != null)
                {
                    // The sign follows the exit-notice main and sub type rather than the activity
                    // ID; with no exit data it stays hidden.
                    isSign = CSignsManager.GetInstance().ExitSign(exitData.m_signMainType, exitData.m_signSubType);
                }
            }
            else if (m_curActivityID == CMiscConfig.GetInstance().GetInt("ActivityWaitMore", -1))
            {// 静待更新，暂时不用改内容
                isSign = false;
            }
            else
            {// 检查主界面活动列表中的标记
                // Every other ID checks the activity sign list by its own ID.
                isSign = CSignsManager.GetInstance().IsExistActivity(m_curActivityID);
            }

            if (isSign)
            {
                CMiscHelp.SetActive(trans, true);
            }
            else
            {
                CMiscHelp.SetActive(trans, false);
            }
        }
    }
    
    void OnActive()
    {
        SetStyle(true);
        if (null != m_selectedCallback)
            m_selectedCallback(m_curActivityID);
    }

    void OnDisactive()
    {
        SetStyle(false);
    }

    /// <summary>
    /// Both backgrounds are toggled together, so exactly one shows. Color components are byte
    /// values divided by 255, so 153f / 255f is 0.6.
    /// </summary>
    void SetStyle(bool isActive)
	{
		CMiscHelp.SetActive(m_bgActive, isActive);
		CMiscHelp.SetActive(m_bgDisactive, !isActive);
		if (isActive)
		{
			// Selected: orange text with a white outline.
			m_Description.color = new Color(255f / 255f, 153f / 255f, 0f/ 255f, 255f / 255f);
			
			m_Description.effectStyle = UILabel.Effect.Outline;
			m_Description.effectColor = new Color(255f / 255f, 255f/ 255f, 255f / 255f, 255f / 255f);
			m_Description.insideEffectStyle = UILabel.InsideEffect.Outline;
			m_Description.insideEffectColor = new Color(1f, 0.15f, 0f, 1f);
		}
		else
		{
			// Unselected: white text with a purple outline.
			m_Description.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
			m_Description.effectStyle = UILabel.Effect.Outline;
			m_Description.effectColor = new Color(0.494f, 0.035f, 0.9f, 1f);
			m_Description.insideEffectStyle = UILabel.InsideEffect.Outline;
			m_Description.insideEffectColor = new Color(1f, 0.682f, 0.965f, 1f);
		}
	}
}
