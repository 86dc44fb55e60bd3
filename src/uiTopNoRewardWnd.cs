/*
 * Shows a title and a description for whichever leaderboard type is currently selected. Update
 * polls CTopListItemManager every frame, compares its TopListType with the cached
 * _current_rank_type, and on a change rewrites both labels from the two key arrays. Start,
 * OnEnable and OnDisable all reset the cache to enumTopList_Max. The next Update then sees a
 * mismatch and refreshes, unless the manager's type is itself enumTopList_Max. OnPageInit must run
 * before the first refresh, because it looks up the labels.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
public class uiTopNoRewardWnd : MonoBehaviour
{
    /// <summary>
    /// The title and info arrays are parallel and indexed by the integer value of enumTopListType,
    /// so their order must follow the enum's order; uiTopRewardWnd reads the same arrays.
    /// </summary>
    public static string[] reward_info_title = new string[]{
        "level_rank_title",
        "fashion_rank_title",
        "charm_rank_title",
        "music_rank_title",
        "money_rank_title",
        "score_rank_title",
        "win_rank_title",
        "fans_rank_title",
        "guild_rank_title",
        "magnate_rank_title",
	    "weekconsume_rank_title",
	    "guildweekcontributiong_rank_title",
        "lover_rank_title",
        "weekhorn_title",
        "weekrecharge_title"
    };
    public static string[] reward_info_content = new string[]{
        "level_rank_info",
        "fashion_rank_info",
        "charm_rank_info",
        "music_rank_info",
        "money_rank_info",
        "score_rank_info",
        "win_rank_info",
        "fans_rank_info",
        "guild_rank_info",
        "magnate_rank_info",
	    "weekconsume_rank_info",
		"guildweekcontributiong_info",
        "lover_rank_info",
        "weekhorn_info",
        "weekrecharge_info"
    };

    private UILabel m_RewardTitle;
    private UILabel m_RewardContent;

    private ZaldaDor.Logic.enumTopListType _current_rank_type;

    public void OnPageInit()
    {
        m_RewardTitle = transform.Find("uiRootMin/AwardDescription/title").GetComponent<UILabel>();
        m_RewardContent = transform.Find("uiRootMin/AwardDescription/content").GetComponent<UILabel>();
    }
    void Start()
    {

        _current_rank_type = ZaldaDor.Logic.enumTopListType.enumTopList_Max;
    }
    //根据每次排行榜切换改变奖励描述
    void Update()
    {
        if (_current_rank_type != ZaldaDor.Logic.CTopListItemManager.GetInstance().TopListType)
        {
            _current_rank_type = ZaldaDor.Logic.CTopListItemManager.GetInstance().TopListType;
            SetRewardContent();
        }
    }

    void OnEnable()
    {
        _current_rank_type = ZaldaDor.Logic.enumTopListType.enumTopList_Max;
    }

    void OnDisable()
    {
        _current_rank_type = ZaldaDor.Logic.enumTopListType.enumTopList_Max;
    }

    void SetRewardContent()
    {
        // For example, a type whose integer value is 2 reads "charm_rank_title" and
        // "charm_rank_info", then passes both keys through CTextHelp to get the displayed text.
        m_RewardTitle.text = CTextHelp.GetInstance().GetText(reward_info_title[(int)_current_rank_type]);
        m_RewardContent.text = CTextHelp.GetInstance().GetText(reward_info_content[(int)_current_rank_type]);
    }
}
