/*
 * Runs the leaderboard reward window: a vertical DMListView of uiTopRewardItem rows, one per
 * reward grade, plus title and weekly-description labels for the current leaderboard type. Update
 * polls TopListType, and a change marks the list content as pending. The list is refilled only
 * once CTopRewardManager reports its data ready. The labels are rewritten every frame from
 * uiTopNoRewardWnd's key arrays. OnDisable clears everything and resets the cached type, so a
 * window that is enabled again refreshes on its next Update.
 */
using UnityEngine;
using System;

using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
public class uiTopRewardWnd : MonoBehaviour
{
    private DMListView m_RewardList;
    private UILabel m_RewardTitle;
    private UILabel m_RewardWeekContent;
    private ZaldaDor.Logic.enumTopListType _current_rank_type;
    private bool _reward_content_pending;

    public void OnPageInit()
    {
        m_RewardList = transform.Find("ItemListRoot/PanelListItem").GetComponent<DMListView>();
        m_RewardTitle = transform.Find("Panel/uiRootMin/anchorRT/Panel/Txt/title").GetComponent<UILabel>();
        m_RewardWeekContent = transform.Find("Panel/uiRootMin/anchorRT/Panel/Txt/week_rank_content").GetComponent<UILabel>();
        m_RewardList.SetEnumInfo(DMListView.Type.Vertical,DMListView.Allign.Min);

    }
    void Start()
    {
        _current_rank_type = ZaldaDor.Logic.enumTopListType.enumTopList_Max;
        m_RewardList.SetCount(3);
    }
    //根据每次排行榜切换改变奖励描述
    void Update()
    {

        if (_current_rank_type != ZaldaDor.Logic.CTopListItemManager.GetInstance().TopListType)
        {
            _current_rank_type = ZaldaDor.Logic.CTopListItemManager.GetInstance().TopListType;
            // If reward data is not ready when the type changes, the list is refilled once it is.
            _reward_content_pending = true;
        }
        if (_reward_content_pending && CTopRewardManager.GetInstance().IsRewardsDataReady)
        {
            _reward_content_pending = false;
            SetRewardContent();
        }
        SetRewardTitle();
    }

    void OnEnable()
    {
        _current_rank_type = ZaldaDor.Logic.enumTopListType.enumTopList_Max;
    }

    void OnDisable()
    {
        ClearAll();
    }

    void SetRewardContent()
    {
        // One row per grade: row i is given grade i, so five grades fill rows 0 to 4, and zero
        // grades hide the list.
        int count = CTopRewardManager.GetInstance().GetTotalRewardsCount((int)_current_rank_type);
        if (count == 0)
        {
            m_RewardList.gameObject.SetActive(false);
            return;
        }
        m_RewardList.gameObject.SetActive(true);
        m_RewardList.SetCount(count);
        for (int i=0;i< count;i++)
        {
            m_RewardList.GetChild(i).GetComponent<uiTopRewardItem>().SetItem((int)_current_rank_type, i);
        }
    }
    void SetRewardTitle()
    {
        m_RewardTitle.text = CTextHelp.GetInstance().GetText(uiTopNoRewardWnd.reward_info_title[(int)_current_rank_type]);
        m_RewardWeekContent.text = CTextHelp.GetInstance().GetText(uiTopNoRewardWnd.reward_info_content[(int)_current_rank_type]);
    }

    public void ClearAll()
    {
        m_RewardTitle.text = "";
        m_RewardList.DeleteAll();
        // Forces the next Update to see a type change and rebuild the list.
        _current_rank_type = ZaldaDor.Logic.enumTopListType.enumTopList_Max;
       
    }
}
