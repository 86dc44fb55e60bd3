/*
 * Guild list sub-window for a player outside any guild. It shows guild entries, searches by name,
 * requests further pages as the list scrolls, and hosts a create-guild form with five selectable
 * districts. Almost all state lives in the guild manager singleton: Update polls its flags, clears
 * them, and then rebuilds the list view, asks the player to confirm the creation conditions, or
 * closes the form on success. Creation runs in order: OnRequestCreateGuildProc opens the form, the
 * district handlers set m_DistrictID, OnCreateGuildProc validates and requests the conditions, and
 * OnCreateConfirmResult sends the create request.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiGuildList : MonoBehaviour
{
    UILabel       m_SearchKey;
    DMListView    m_GuildList;

    Transform     m_createRoot;
    Transform     m_common;
    UIInput       m_CreateGuildNameInput;
    UILabel       m_CreateGuildName;
    UILabel       m_CreateInputInvalidTip;
    /// <summary>
    /// Parallel arrays indexed by district minus one. The Disactive entries are the unselected
    /// markers and the Active entries the selected ones. OnPageInit fills them, and
    /// OnRequestCreateGuildProc and _DistrictSelectedHandler toggle them.
    /// </summary>
    Transform[]   m_CreateDisactiveState = null;
    Transform[]   m_CreateActiveState = null;

    bool          m_IsPageInit = false;
    /// <summary>
    /// -1 means no district chosen. The selection handlers set it to 1–5, and OnCreateGuildProc
    /// rejects any value of zero or below.
    /// </summary>
    int           m_DistrictID = -1;

    /// <summary>
    /// m_AnimationTime becomes 3 when a creation is submitted and goes back to 0 on success.
    /// GetAnimReduceTime turns it into the remaining delay that ScenePersonalWndGuild waits for.
    /// </summary>
    private float    m_AnimationTime = 0.0f;
    private DateTime m_SuccessTime;

    // Do Initialize
    public void OnPageInit()
    {
        // The method is public and also called from Start, so this guard makes the lookups run
        // once whichever call comes first.
        if (m_IsPageInit)
        {
            return;
        }
        m_IsPageInit = true;

        m_SearchKey       = CMiscHelp.GetChildComponent<UILabel>(transform, "Common/WndMain/input_SearchKey/Label");
        m_GuildList       = CMiscHelp.GetChildComponent<DMListView>(transform, "GuildListView");
        m_createRoot      = transform.Find("root");
        m_common          = transform.Find("Common");

        m_CreateGuildNameInput  = CMiscHelp.GetChildComponent<UIInput>(transform, "root/CreateGuild/guildInfor/input_GuildName");
        m_CreateGuildName       = CMiscHelp.GetChildComponent<UILabel>(transform, "root/CreateGuild/guildInfor/input_GuildName/GuildName");
        m_CreateInputInvalidTip = CMiscHelp.GetChildComponent<UILabel>(transform, "root/CreateGuild/guildInfor/formatErrorLabel");

        // A Find that matches nothing leaves a null entry; ParseAreaText and CMiscHelp.SetActive
        // are handed these entries, and ParseAreaText returns early on null.
        m_CreateDisactiveState       = new Transform[5];
        m_CreateDisactiveState[0]    = transform.Find("root/CreateGuild/guildInfor/1/east1");
        m_CreateDisactiveState[1]    = transform.Find("root/CreateGuild/guildInfor/2/south1");
        m_CreateDisactiveState[2]    = transform.Find("root/CreateGuild/guildInfor/3/west1");
        m_CreateDisactiveState[3]    = transform.Find("root/CreateGuild/guildInfor/4/north1");
        m_CreateDisactiveState[4]    = transform.Find("root/CreateGuild/guildInfor/5/center1");

        m_CreateActiveState       = new Transform[5];
        m_CreateActiveState[0]    = transform.Find("root/CreateGuild/guildInfor/1/east2");
        m_CreateActiveState[1]    = transform.Find("root/CreateGuild/guildInfor/2/south2");
        m_CreateActiveState[2]    = transform.Find("root/CreateGuild/guildInfor/3/west2");
        m_CreateActiveState[3]    = transform.Find("root/CreateGuild/guildInfor/4/north2");
        m_CreateActiveState[4]    = transform.Find("root/CreateGuild/guildInfor/5/center2");

        // Both markers of a district show the same name; i = 0 labels district 1, up to i = 4 for
        // district 5.
        for (int i = 0; i < 5; i++)
        {
            ParseAreaText(m_CreateDisactiveState[i], i + 1);
            ParseAreaText(m_CreateActiveState[i], i + 1);
        }

        if (null != m_GuildList)
        {
            m_GuildList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        }

        // The name length limit comes from config under a language-specific key, with a built-in
        // default string for each; CMiscHelp.SetInputLimit interprets that string.
        string limitStr;
        if ("CN_SIMPLIFIED" == DMResourceInterface.GetCurrentLanguage())
        {
            limitStr = CMiscConfig.GetInstance().GetValue("GuildNameMaxCharCount", "6,0");
            CMiscHelp.SetInputLimit(m_CreateGuildNameInput, limitStr);
        }
        else
        {
            limitStr = CMiscConfig.GetInstance().GetValue("GuildNameMaxCharCountEN", "14,0");
            CMiscHelp.SetInputLimit(m_CreateGuildNameInput, limitStr);
        }

    }

    /// <summary>
    /// Writes the district's display name into every UILabel that is a direct child of trans;
    /// deeper descendants are not touched.
    /// </summary>
    private static void ParseAreaText(Transform trans, int destID)
    {
        if (null == trans)
        {
            return;
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            UILabel cLabel = trans.GetChild(i).GetComponent<UILabel>();
            if (null != cLabel)
            {
                cLabel.text = CGuildManager.GetInstance().GetDistrictName(destID);
            }
        }
    }

    /// <summary>
    /// Initialization runs first so the lookups exist, then the create form and error tip are
    /// hidden so the window opens on the list.
    /// </summary>
    void Start()
    {
        this.OnPageInit();

        CMiscHelp.SetActive(m_createRoot, false);
        CMiscHelp.SetActive(m_CreateInputInvalidTip, false);
    }

    /// <summary>
    /// Asks for the next page when the visible position plus one page reaches the loaded count. An
    /// empty list resets CurrentPage to 1 and requests nothing. At fValue 1 the offset is count +
    /// PAGE_SIZE, which always reaches the count, so a request goes out while CurrentPage &lt;
    /// reqPage + 1. At fValue 0 the offset is PAGE_SIZE, so a request fires only once no more than
    /// one page is loaded.
    /// </summary>
    private void OnScrollPosChanged(float fValue)
    {
        int guildCount = 0;
        int reqPage = 0;

        guildCount = CGuildManager.GetInstance().GetGuildCount();
        if (0 >= guildCount)
        {
            CGuildManager.GetInstance().CurrentPage = 1;
            return;
        }

        int offset = Mathf.CeilToInt(fValue * guildCount) + CGuildManager.PAGE_SIZE;
        guildCount = CGuildManager.GetInstance().GetGuildCount();
        reqPage = Mathf.CeilToInt(guildCount / (float)CGuildManager.PAGE_SIZE);

        if (guildCount <= offset
            && CGuildManager.GetInstance().CurrentPage < reqPage + 1)
        {
            CGuildManager.GetInstance().CurrentPage++;
            CGuildManager.GetInstance().RequestNextPageGuildMemberInfo();
        }
    }

    void Update()
    {
        // The list is rebuilt when base-info data is ready in list mode or search results changed
        // in search mode. Both flags are cleared either way, so each change triggers exactly one
        // rebuild.
        if ((CGuildManager.GetInstance().IsGuildListChangedReady
            && enumGuildListState.GUILD_LIST_BASE_INFO == CGuildManager.GetInstance().GuildListState)
            || (CGuildManager.GetInstance().IsGuildListChanged
            && enumGuildListState.GUILD_LIST_SEARCH_RESULT == CGuildManager.GetInstance().GuildListState)
            )
        {
            int itemCount = CGuildManager.GetInstance().GetGuildCount();

            CGuildManager.GetInstance().IsGuildListChangedReady = false;
            CGuildManager.GetInstance().IsGuildListChanged = false;

            m_GuildList.isCommonItemList = true;
            m_GuildList.GenerateItemList(itemCount);
        }

        // The conditions reply arrives after OnCreateGuildProc: gold and level fill the localized
        // template in that order, and the confirm/cancel box routes its answer to
        // OnCreateConfirmResult.
        if (CGuildManager.GetInstance().IsCreateConditonChanged)
        {
            CGuildManager.GetInstance().IsCreateConditonChanged = false;

            string tip = string.Format(CTextHelp.GetInstance().GetText("guild_create_guild_condition"), CGuildManager.GetInstance().GetCreateCondtion.NeedGold,
                        CGuildManager.GetInstance().GetCreateCondtion.NeedLevel);
            CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_ConfirmCancel, tip, new OnMsgBoxClkCallBack(OnCreateConfirmResult), null);
        }

        // On success the form closes and m_AnimationTime returns to 0, so GetAnimReduceTime
        // reports no remaining delay.
        if (CGuildManager.GetInstance().IsCreateGuildSuccess)
        {
            CGuildManager.GetInstance().IsCreateGuildSuccess = false;
            OnCloseCreateWndProc();
            CMiscHelp.ShowMessageHint("creat_guild_success", true);
            m_AnimationTime = 0.0f;
        }
    }

	/// <summary>
	/// Clearing the last search key makes the next non-empty search always send a request, and
	/// makes an empty search after re-enabling skip the reload.
	/// </summary>
	private void OnEnable()
	{
	    CMiscHelp.SetActive(m_GuildList, true);
        CGuildManager.GetInstance().LastGuildSearchKey = "";
	}

	private void OnDisable()
	{
        CMiscHelp.SetActive(m_GuildList, false);
	}

    /// <summary>
    /// An empty key shows a hint and, only if a search was active, goes back to the plain list. It
    /// clears the ready flag so Update waits for the fresh list. A non-empty key is sent only when
    /// it differs from the last one, so repeating the same search does nothing.
    /// </summary>
    private void OnSearchGuildProc()
    {
        string searchKey = m_SearchKey.text;
        if (string.IsNullOrEmpty(searchKey))
        {
            CMiscHelp.ShowMessageHint("guild_search_key_invalid", true);
            if (!string.IsNullOrEmpty(CGuildManager.GetInstance().LastGuildSearchKey))
            {
                CGuildManager.GetInstance().LastGuildSearchKey = "";

                CGuildManager.GetInstance().GuildListState = enumGuildListState.GUILD_LIST_BASE_INFO;
                CGuildManager.GetInstance().RequestGuildListData();

                CGuildManager.GetInstance().IsGuildListChangedReady = false;
            }
        }
        else if (0 != searchKey.CompareTo(CGuildManager.GetInstance().LastGuildSearchKey))
        {
            CGuildManager.GetInstance().LastGuildSearchKey = searchKey;

            CGuildManager.GetInstance().GuildListState = enumGuildListState.GUILD_LIST_SEARCH_RESULT;
            CGuildManager.GetInstance().SearchTargetGuild(searchKey);
        }
    }

    /// <summary>
    /// Resets the form before showing it: no district selected, empty name, tip hidden and reset to
    /// its default text. The district count comes from the text table with "5" as default; only the
    /// first that many unselected markers are shown, and the loop never goes past five.
    /// </summary>
    private void OnRequestCreateGuildProc()
    {
        m_DistrictID = -1;
        if (null != m_CreateGuildName)
        {
            m_CreateGuildName.text = string.Empty;
        }
        if (null != m_CreateInputInvalidTip)
        {
            m_CreateInputInvalidTip.gameObject.SetActive(false);
            m_CreateInputInvalidTip.text = CTextHelp.GetInstance().GetText("Wnd_Guild_GuildList_formatErrorLabel");
        }

        int districtCount = int.Parse(CTextHelp.GetInstance().GetText("guild_area_count", "5"));
        for (int i = 0; i < 5; i++)
        {
            CMiscHelp.SetActive(m_CreateActiveState[i], false);
            CMiscHelp.SetActive(m_CreateDisactiveState[i], i < districtCount);
        }

        CMiscHelp.SetActive(m_createRoot, true);
        CMiscHelp.SetActive(m_common, false);
        CMiscHelp.SetActive(m_GuildList.transform, false);
    }

    /// <summary>
    /// Reverses OnRequestCreateGuildProc: the form is hidden and the search area and list come
    /// back.
    /// </summary>
    private void OnCloseCreateWndProc()
    {
        CMiscHelp.SetActive(m_createRoot, false);
        CMiscHelp.SetActive(m_common, true);
        CMiscHelp.SetActive(m_GuildList.transform, true);
    }

    /// <summary>
    /// Checks run in order: empty name, sensitive words, then district. The first failure shows its
    /// tip and stops. Without the tip label nothing is checked or sent. m_AnimationTime is set to 3
    /// before the conditions are requested.
    /// </summary>
    private void OnCreateGuildProc()
    {
        if (null == m_CreateInputInvalidTip)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_CreateGuildName.text))
        {
            m_CreateInputInvalidTip.gameObject.SetActive(true);
            m_CreateInputInvalidTip.text = CTextHelp.GetInstance().GetText("guild_create_name_is_invalid");
            return;
        }
        if ( CSensitiveWordManager.GetInstance().IfExistSensitiveWord(m_CreateGuildName.text))
        {
            m_CreateInputInvalidTip.gameObject.SetActive(true);
            m_CreateInputInvalidTip.text = CTextHelp.GetInstance().GetText("guild_name_invalid_client");
            return;
        }
        if (0 >= m_DistrictID)
        {
            m_CreateInputInvalidTip.gameObject.SetActive(true);
            m_CreateInputInvalidTip.text = CTextHelp.GetInstance().GetText("guild_create_selected_district_at_first");
            return;
        }

        m_AnimationTime = 3.0f;
        CGuildManager.GetInstance().GetCreateGuildCondtion();
    }

    /// <summary>
    /// Cancel closes the form without sending anything; confirm sends the name as typed and the
    /// chosen district.
    /// </summary>
    private void OnCreateConfirmResult(bool result, CDataArray userData)
    {
        if (!result)
        {
            OnCloseCreateWndProc();
            return;
        }
        CGuildManager.GetInstance().RequestCreateGuild(m_CreateGuildName.text, m_DistrictID);
    }

    /// <summary>
    /// Returns 0 when no creation is pending. Otherwise it subtracts the seconds component of the
    /// time elapsed since m_SuccessTime. Example: 3 s of animation and 1.6 s elapsed gives Seconds
    /// = 1, so it returns 2. Zero or negative elapsed seconds return the full time.
    /// </summary>
    public float GetAnimReduceTime()
    {
        if (m_AnimationTime == 0f)
        {
            return 0.0f;
        }

        TimeSpan t0 = DateTime.Now - m_SuccessTime;
        int iSec = t0.Seconds;
        if (iSec <= 0)
        {
            return m_AnimationTime;
        }
        return m_AnimationTime - iSec;
    }

    /// <summary>
    /// Once a name has been typed, submitting the input hides any earlier error tip; an empty name
    /// leaves the tip as it is.
    /// </summary>
    private void OnSubmit()
    {
        if (string.IsNullOrEmpty(m_CreateGuildName.text))
        {
            return;
        }

        m_CreateInputInvalidTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each of the five district buttons maps to its 1-based district number.
    /// </summary>
    private void OnDistrict1SelectedProc()
    {
        _DistrictSelectedHandler(1);
    }

    private void OnDistrict2SelectedProc()
    {
        _DistrictSelectedHandler(2);
    }

    private void OnDistrict3SelectedProc()
    {
        _DistrictSelectedHandler(3);
    }

    private void OnDistrict4SelectedProc()
    {
        _DistrictSelectedHandler(4);
    }

    private void OnDistrict5SelectedProc()
    {
        _DistrictSelectedHandler(5);
    }

    /// <summary>
    /// Reverts the previous selection's markers, then marks the new one. Example: selecting 2 and
    /// then 4 restores index 1, activates index 3 and leaves m_DistrictID at 4. selectedIndex must
    /// be 1–5 to stay inside the arrays.
    /// </summary>
    private void _DistrictSelectedHandler(int selectedIndex)
    {
        if (m_DistrictID > 0)
        {
            int tmpDstIndex = m_DistrictID - 1;
            CMiscHelp.SetActive(m_CreateDisactiveState[tmpDstIndex], true);
            CMiscHelp.SetActive(m_CreateActiveState[tmpDstIndex], false);
        }
        m_DistrictID = selectedIndex;

        int realIndex = selectedIndex - 1;
        CMiscHelp.SetActive(m_CreateDisactiveState[realIndex], false);
        CMiscHelp.SetActive(m_CreateActiveState[realIndex], true);
    }

    /// <summary>
    /// The rounded z component is only used to check that a matching entry and list child exist;
    /// the guild shown comes from the manager's ActiveGuildID.
    /// </summary>
    private void OnActiveStateChangedProc(Vector3 v3Index)
    {
        int index = Mathf.RoundToInt(v3Index.z);
        int guildCount = CGuildManager.GetInstance().GetGuildCount();
        if (index < 0 || index >= guildCount)
        {
            return;
        }

        Transform tr = (null != m_GuildList)?m_GuildList.GetChild(index):null;
        if (null == tr)
        {
            return;
        }
        CTopListGuildInfoManager.GetInstance().OnShowGuildInfo(CGuildManager.GetInstance().ActiveGuildID, null, null);
    }

    /// <summary>
    /// Does nothing if the active guild or its data is missing. Otherwise it sends a join request
    /// for that guild ID and closes the detail panel.
    /// </summary>
    private void OnRequestJoinInProc()
    {
        CGuild tmpGuild = CGuildManager.GetInstance().GetGuildByID(CGuildManager.GetInstance().ActiveGuildID);
        if (null == tmpGuild || null == tmpGuild.Data)
        {
            return;
        }
        CDataArray userData = new CDataArray();
        userData.Push(tmpGuild.Data.GuildID);
        CGuildManager.GetInstance().RequestJoinInGuild(tmpGuild.Data.GuildID, true);
        OnCloseDetailWndProc();
    }

    private void OnCloseDetailWndProc()
    {
        CTopListGuildInfoManager.GetInstance().OnHideGuildInfo();
    }
}
