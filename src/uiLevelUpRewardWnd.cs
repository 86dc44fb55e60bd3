/*
 * Shows the rewards for reaching a new level: a regular list and, if the level has one, a
 * membership list. OnPageInit must run first, since it looks up the buttons, lists and title label
 * that OnPageShow and every later method use. OnPageShow fills both lists and then sets the member
 * button, and Update keeps checking the membership level so the member button can switch over
 * after a purchase. Layout changes go to the uiLevelUpWndManager on the "root" child.
 */
using UnityEngine;
using System;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;

public class uiLevelUpRewardWnd : MonoBehaviour
{
    GameObject m_CloseBtn;
    GameObject m_MemberBtn;
    DMListView m_LevelUpRewardList;
    DMListView m_MemberLevelUpList;
    UILabel m_LabTitle;
    string m_LevelUpStr;
    string[] m_LevelUpArray;
    int m_CurrentLevel;
    int m_CurrentMemberLevel;
    LevelUpAwardList levelupawardlist;
    LevelUpAwardList memberawardlist;
    /// <summary>
    /// Makes OnPageInit run only once, so repeated calls do not look up the children again or reset
    /// the list layout.
    /// </summary>
    bool isPageInit = false;
    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;
            // Turns the shop avatar off while this window is open.
            shopModel.GetInstance().SetAvatarEnable(false);
            m_CloseBtn = transform.Find("root/closeButton").gameObject;
            m_MemberBtn = transform.Find("root/list/memberbg/button").gameObject;
            m_LevelUpRewardList = transform.Find("leveluprewardlist").GetComponent<DMListView>();
            m_MemberLevelUpList = transform.Find("memberleveluplist").GetComponent<DMListView>();
            m_LabTitle = transform.Find("root/bg/label").GetComponent<UILabel>();
            m_LevelUpRewardList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
            m_MemberLevelUpList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        }
    }
    /// <summary>
    /// Reads the current level and membership level into fields that SetMemberLevelUpListData and
    /// SetMemberSta then use, so it must run before both.
    /// </summary>
    private void SetLevelUpRewardListData()
    {
        m_CurrentLevel = CLeveluprewardConfig.GetInstance().ProcessedLevel;
        m_CurrentMemberLevel = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
        m_LabTitle.text = string.Format(CTextHelp.GetInstance().GetText("Happylevelupto"), m_CurrentLevel);
        levelupawardlist = CLeveluprewardConfig.GetInstance().GetAwardInfo(m_CurrentLevel, LevelUpAwardType.Level);
        // If this level has no regular awards, the list is left as it is.
        if (levelupawardlist == null)
            return;
        int count = levelupawardlist.AwardList.Count;
        // Dragging is enabled only at four or more items: 3 awards give a fixed row and 4 give a
        // draggable one.
        if (count >= 4)
            m_LevelUpRewardList.EnableDrag(true);
        else
            m_LevelUpRewardList.EnableDrag(false);
        m_LevelUpRewardList.SetCount(count);
        for (int i = 0; i < count; i++)
        {
            uiLevelUpCell cell = m_LevelUpRewardList.GetChild(i).GetComponent<uiLevelUpCell>();
            CAwardItem item = levelupawardlist.GetItemByIndex(i);
            // A missing cell or item is skipped, so that slot stays as it was.
            if (cell != null && item != null)
                cell.InitPage(item.ConfigId, item.Amount, item.Valid);
        }

    }

    private void SetMemberLevelUpListData()
    {
        memberawardlist = CLeveluprewardConfig.GetInstance().GetAwardInfo(m_CurrentLevel, LevelUpAwardType.Member);
        // With no membership awards, the member section is hidden and both the root and the
        // regular list move to y = -60.
        if (memberawardlist == null)
        {
            transform.Find("root").GetComponent<uiLevelUpWndManager>().SetNoMenberui();
            transform.Find("root").transform.localPosition=new Vector3(0,-60,0);
            m_LevelUpRewardList.transform.localPosition = new Vector3(0, -60, 0);
            return;
        }
        int count = memberawardlist.AwardList.Count;
        if (count >= 4)
            m_MemberLevelUpList.EnableDrag(true);
        else
            m_MemberLevelUpList.EnableDrag(false);
        m_MemberLevelUpList.SetCount(count);

        for (int i = 0; i < memberawardlist.AwardList.Count; i++)
        {
            uiLevelUpCell cell = m_MemberLevelUpList.GetChild(i).GetComponent<uiLevelUpCell>();
            CAwardItem item = memberawardlist.GetItemByIndex(i);
            if (cell != null && item != null)
                cell.InitPage(item.ConfigId, item.Amount, item.Valid);
        }
    }
    /// <summary>
    /// Keeps polling the membership level while it is zero or less, and stops once it is positive.
    /// </summary>
    void Update()
    {
        if (m_CurrentMemberLevel > 0)
            return;
        m_CurrentMemberLevel = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
        // An "ExperienceMbShip" value of 1 does not count as membership here, so the button stays
        // up.
        if (m_CurrentMemberLevel != 0 && IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
        {
            m_MemberBtn.gameObject.SetActive(false);
            transform.Find("root").GetComponent<uiLevelUpWndManager>().ChangeBtnSta();
        }
    }
    /// <summary>
    /// Shows the member button first, then hides it and switches to the already-member text only
    /// when the level has membership awards and the player has a real membership.
    /// </summary>
    private void SetMemberSta()
    {
        m_MemberBtn.gameObject.SetActive(true);
        LevelUpAwardList memberawardlist = CLeveluprewardConfig.GetInstance().GetAwardInfo(m_CurrentLevel, LevelUpAwardType.Member);
        if (memberawardlist != null &&m_CurrentMemberLevel != 0 && IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
        {
            m_MemberBtn.gameObject.SetActive(false);
            transform.Find("root").GetComponent<uiLevelUpWndManager>().ChangeBtnSta();
        }

    }
    /// <summary>
    /// Only shows the list after OnPageInit; the calls run in this order because of the fields they
    /// share.
    /// </summary>
    private void OnPageShow()
    {
        // Hides the user guide while the screen is locked, and Destroy turns it back on.
        if (CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            CMiscHelp.SetActive(UserGuideManager.Instance, false);
        }
        RisEventListener();
        SetLevelUpRewardListData();
        SetMemberLevelUpListData();
        SetMemberSta();
        
    }

    void RisEventListener()
    {
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = this.OnClickClose;
        UIEventListener.Get(m_MemberBtn.gameObject).onClick = this.OnClickMember;
    }

    void Removelistener()
    {
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        UIEventListener.Get(m_MemberBtn.gameObject).onClick = null;
    }

    void OnClickMember(GameObject go)
    {
        // Asks for membership info before opening the member page, passing the active page as the
        // page to go back to.
        MemberManager.GetInstance().RequestMemberInfo();
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Member, CWndController.GetInstance().ActivePage);
    }
    /// <summary>
    /// Clears both award lists, then turns the user guide back on if the screen is still locked.
    /// </summary>
    void Destroy()
    {
        if (this.levelupawardlist != null)
        {
            this.levelupawardlist.Clear();
        }
        if (this.memberawardlist != null)
        {
            this.memberawardlist.Clear();
        }
        if (CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            CMiscHelp.SetActive(UserGuideManager.Instance, true);
        }
    }
    void OnClickClose(GameObject go)
    {
        Destroy();
        CLeveluprewardConfig.GetInstance().CloseUI();
    }
}
