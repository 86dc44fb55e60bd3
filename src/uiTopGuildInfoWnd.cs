/*
 * Shows details for one guild picked from a top list. OnPageShow takes the guild ID from
 * CTopListGuildInfoManager and draws the guild's name, owner, creation date, district, level,
 * member count and notice. When the guild's data or base info is not loaded yet, ShowDetailWindow
 * requests it and returns. Update then waits for the manager's IsSelfGuildBaseChanged flag. Once
 * the guild reports its base info ready, Update clears the flag and redraws. Applying to join
 * sends a request and closes the window through the same manager.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiTopGuildInfoWnd : MonoBehaviour
{
    public void OnPageInit()
    {
        if (isPageInit) return;
        isPageInit = true;

        m_DetailGuildName = transform.Find("uiRootMin/title/GuildName").GetComponent<UILabel>();
        m_DetailOwnerName = transform.Find("uiRootMin/details/ownerName").GetComponent<UILabel>();
        m_DetailCreateDate = transform.Find("uiRootMin/details/createDate").GetComponent<UILabel>();
        m_DetailDistrict = transform.Find("uiRootMin/details/district").GetComponent<UILabel>();
        m_DetailLevel = transform.Find("uiRootMin/details/level").GetComponent<UILabel>();
        m_DetailMemberCount = transform.Find("uiRootMin/details/memeberCount").GetComponent<UILabel>();
        m_DetailSignature = transform.Find("uiRootMin/boulletinBoard/content").GetComponent<UILabel>();
        m_DetailBtnApplyJoinIn = transform.Find("uiRootMin/button_Apply").gameObject;
        m_DetailBtnImage = transform.Find("uiRootMin/button_Apply/root/texture").GetComponent<UISprite>();
        m_Root = transform.Find("uiRootMin");
        m_Background = transform.Find("uiRootBoth/Background");
    }

    void OnPageShow()
    {
        // The ID is captured on each show, and Update and the join request both use it.
        _guild_id = CTopListGuildInfoManager.GetInstance().GuildID;
        ShowDetailWindow();
    }

    void OnPageHide()
    {
    }

    void Update()
    {
        // If the guild is missing or not ready, the flag is left set and checked again on the next
        // frame.
        if (CGuildManager.GetInstance().IsSelfGuildBaseChanged)
        {
            CGuild g = CGuildManager.GetInstance().GetGuildByID(_guild_id);
            if(g != null && g.IsBaseInfoReady)
            {
                CGuildManager.GetInstance().IsSelfGuildBaseChanged = false;
                ShowDetailWindow();
            }
        }
    }

    #region DetailWnd 相关处理
    private void ShowDetailWindow()
    {
        CGuild _guild = CGuildManager.GetInstance().GetGuildByID(_guild_id);
        CGuildData _data = _guild != null ? _guild.Data : null;
        // With no guild or no data, nothing is shown yet. Only a base info request is sent.
        if(_data == null)
        {
            CGuildManager.GetInstance().RequestGuildBaseInfo(_guild_id);
            return;
        }

        CMiscHelp.SetActive(m_Root, true);
        CMiscHelp.SetActive(m_Background, true);

        BoxCollider _applyJoinInBoxCollider = m_DetailBtnApplyJoinIn.GetComponent<BoxCollider>();
        // While IsBeApplying is set, the apply button's collider is off and its sprite is swapped.
        // Otherwise the collider is on.
        if (_data.IsBeApplying)
        {
            _applyJoinInBoxCollider.enabled = false;
            m_DetailBtnImage.spriteName = "anniu00";
        }
        else
        {
            _applyJoinInBoxCollider.enabled = true;
            m_DetailBtnImage.spriteName = "anniu02";
        }

        // The button state is set before this check, so it updates even while base info is
        // pending. The labels keep their previous text until the info is ready.
        if (!_guild.IsBaseInfoReady)
        {
            CGuildManager.GetInstance().RequestGuildBaseInfo(_guild.GuildID);
            return;
        }

        // Appends the ID to the name, for example "Name (ID: 1024)".
        m_DetailGuildName.text = _data.GuildName + " (ID: " +_data.GuildID + ")";
        m_DetailOwnerName.text = _data.OwnerName;
        m_DetailCreateDate.text = _data.CreateDate;
        m_DetailDistrict.text = CGuildManager.GetInstance().GetDistrictName(_data.DistrictID);
        m_DetailLevel.text = _data.GuildLevel.ToString();
        // Shows current over maximum members, for example "12/50".
        m_DetailMemberCount.text = _data.CurMemberCount + "/" + _data.MaxMemberCount;
        m_DetailSignature.text = _data.Signature;
    }

    private void OnRequestJoinInProc()
    {
        CGuildManager.GetInstance().RequestJoinInGuild(_guild_id, true);
        // Closes the window right after the join request is sent.
        OnCloseDetailWndProc();
    }

    private void OnCloseDetailWndProc()
    {
        CTopListGuildInfoManager.GetInstance().OnHideGuildInfo();
    }
    #endregion

    // UI相关
    private UILabel m_DetailGuildName = null;
    private UILabel m_DetailOwnerName = null;
    private UILabel m_DetailCreateDate = null;
    private UILabel m_DetailDistrict = null;
    private UILabel m_DetailLevel = null;
    private UILabel m_DetailMemberCount = null;
    private UILabel m_DetailSignature = null;
    private GameObject m_DetailBtnApplyJoinIn = null;
    private UISprite   m_DetailBtnImage = null;
    private Transform m_Root = null;
    private Transform m_Background = null;

    // 逻辑相关
    private bool isPageInit = false;
    /// <summary>
    /// Stays 0 until the first OnPageShow.
    /// </summary>
    int _guild_id = 0;
}
