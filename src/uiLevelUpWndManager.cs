/*
 * Sets the labels and background of the level-up window's root for three states: membership
 * invite, no membership awards, and already a member. uiLevelUpRewardWnd calls SetNoMenberui and
 * ChangeBtnSta on this component after OnPageInit has looked up its children.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiLevelUpWndManager : MonoBehaviour
{
    bool isPageInit = false;
    UISprite m_SprBigBg;
    GameObject m_LevelUpBg;
    UISprite m_SprLevelUpBg;
    UILabel m_LabTitleLevelup;
    UILabel m_LabTitleLevelupBg;
    UILabel m_LabDredge1;
    UILabel m_LabDredge2;
    Transform m_TraMember;
    int m_MemberLevel;
    bool isChangeBtnSta = false;
    public void OnPageInit()
    {
        
        if (isPageInit == false)
        {
            isPageInit = true;
            isChangeBtnSta = false;
            m_SprBigBg = transform.Find("bg/bg").GetComponent<UISprite>();
            m_LevelUpBg = transform.Find("list/levelupbg").gameObject;
            m_TraMember = transform.Find("list/memberbg");
            m_LabTitleLevelup = transform.Find("TITLE/label1").GetComponent<UILabel>();
            m_LabTitleLevelupBg = transform.Find("TITLE/label2").GetComponent<UILabel>();
            m_SprLevelUpBg = transform.Find("list/levelupbg/bg").GetComponent<UISprite>();
            m_LabDredge1 = transform.Find("list/memberbg/label1").GetComponent<UILabel>();
            m_LabDredge2 = transform.Find("list/memberbg/label2").GetComponent<UILabel>();
            InitPage();
        }
    }
    /// <summary>
    /// Default state: the member section and both invite labels are visible, and both title labels
    /// use the same text.
    /// </summary>
    public void InitPage()
    {
        m_LabDredge1.gameObject.SetActive(true);
        m_LabDredge2.gameObject.SetActive(true);
        m_TraMember.gameObject.SetActive(true);
        m_LabDredge1.text = CTextHelp.GetInstance().GetText("Dredgememberhavereward");
        m_LabDredge2.text = CTextHelp.GetInstance().GetText("Rewardandprivilege");
        m_LabTitleLevelup.text = CTextHelp.GetInstance().GetText("UpGradeLa");
        m_LabTitleLevelupBg.text = CTextHelp.GetInstance().GetText("UpGradeLa");
    }
    /// <summary>
    /// Hides the whole member section and sets the large background's scale to 554 by 280.
    /// </summary>
    public void SetNoMenberui()
    {
       m_TraMember.gameObject.SetActive(false);
       m_SprBigBg.transform.localScale = new Vector3(554,280,0);

    }
    /// <summary>
    /// Already-member state: only the first label stays, now with the extra-reward text, and the
    /// second is hidden.
    /// </summary>
    public void ChangeBtnSta()
    {
        m_LabDredge1.gameObject.SetActive(true);
        m_LabDredge2.gameObject.SetActive(false);
        m_TraMember.gameObject.SetActive(true);
        m_LabDredge1.text = CTextHelp.GetInstance().GetText("Alreadymemberextrareward");
    }
	void Start () {
	
	}
	void Update () {
	
	}
}
