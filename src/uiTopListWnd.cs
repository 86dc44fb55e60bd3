/*
 * Drives a leaderboard window with weekly and all-time tabs. OnPageInit caches child nodes by path
 * once. OnPageShow either restores the tab the player last had open or resets everything and opens
 * the weekly recharge board. Tab clicks go through OnClkRankButton, which swaps the highlighted
 * buttons, the title texture and the visible list view. Rank data sits in the CTopListManager
 * singleton: Update polls its change flag, SetTopListInfo finds and shows the player's own rank,
 * and SetMyRankChangedHint compares that rank with the stored one to raise a popup. The static
 * m_activePage indexes both m_RankListViews and rank_info_list, so both must follow the
 * enumTopListType order.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework;

/// <summary>
/// All state is set up by OnPageInit; Update dereferences m_RankListViews every frame, so the
/// object must not run a frame before OnPageInit has been called.
/// </summary>
public class uiTopListWnd : MonoBehaviour {
    /// <summary>
    /// Each tab button owns four nodes: a01 with label2 is the highlighted look, and a02 with
    /// label1 is the dimmed look. OnClkRankButton shows exactly one of the two pairs. Some tabs are
    /// held as Transform and others as GameObject, which is why OnClkRankButton toggles them in two
    /// different ways.
    /// </summary>
    private Transform m_BtnWeekRechargeActive;
    private Transform m_BtnWeekRechargeActiveLabel;
    private Transform m_BtnWeekRechargeDisActive;
    private Transform m_BtnWeekRechargeDisActiveLabel;
    private Transform m_BtnWeekConsumeActive;
    private Transform m_BtnWeekConsumeActiveLabel;
    private Transform m_BtnWeekConsumeDisActive;
    private Transform m_BtnWeekConsumeDisActiveLabel;
    private GameObject m_BtnWeekCharmActive;
    private GameObject m_BtnWeekCharmActiveLabel;
    private GameObject m_BtnWeekCharmDisActive;
    private GameObject m_BtnWeekCharmDisActiveLabel;
    private GameObject m_BtnWeekHornActive;
    private GameObject m_BtnWeekHornActiveLabel;
    private GameObject m_BtnWeekHornDisActive;
    private GameObject m_BtnWeekHornDisActiveLabel;
    private GameObject m_BtnWeekScoreActive;
    private GameObject m_BtnWeekScoreActiveLabel;
    private GameObject m_BtnWeekScoreDisactive;
    private GameObject m_BtnWeekScoreDisactiveLabel;
    private Transform m_BtnWeekGuildContriActive;
    private Transform m_BtnWeekGuildContriActiveLabel;
    private Transform m_BtnWeekGuildContriDisActive;
    private Transform m_BtnWeekGuildContriDisActiveLabel;
    private Transform m_BtnWeekCoupleContriActive;
    private Transform m_BtnWeekCoupleContriActiveLabel;
    private Transform m_BtnWeekCoupleContriDisActive;
    private Transform m_BtnWeekCoupleContriDisActiveLabel;

    private Transform m_BtnTotalRechargeActive;
    private Transform m_BtnTotalRechargeActiveLabel;
    private Transform m_BtnTotalRechargeDisActive;
    private Transform m_BtnTotalRechargeDisActiveLabel;
    private GameObject m_BtnTotalConsumeActive;
    private GameObject m_BtnTotalConsumeActiveLabel;
    private GameObject m_BtnTotalConsumeDisactive;
    private GameObject m_BtnTotalConsumeDisactiveLabel;
    private GameObject m_BtnTotalFashionActive;
    private GameObject m_BtnTotalFashionActiveLabel;
    private GameObject m_BtnTotalFashionDisActive;
    private GameObject m_BtnTotalFashionDisActiveLabel;
    private GameObject m_BtnTotalFansActive;
    private GameObject m_BtnTotalFansActiveLabel;
    private GameObject m_BtnTotalFansDisActive;
    private GameObject m_BtnTotalFansDisActiveLabel;
    private GameObject m_BtnTotalLevelActive;
    private GameObject m_BtnTotalLevelActiveLabel;
    private GameObject m_BtnTotalLevelDisActive;
    private GameObject m_BtnTotalLevelDisActiveLabel;
    private GameObject m_BtnTotalGuildActive;
    private GameObject m_BtnTotalGuildActiveLabel;
    private GameObject m_BtnTotalGuildDisactive;
    private GameObject m_BtnTotalGuildDisactiveLabel;
    /// <summary>
    /// One list view per enumTopListType value, filled in OnPageInit in enum order and always
    /// indexed by (int)m_activePage.
    /// </summary>
    private DMListView[] m_RankListViews;
    /// <summary>
    /// Label shown in place of the rank number when the player is not on the current board.
    /// </summary>
    private UILabel m_LabelRankDescrip;

    /// <summary>
    /// Name of the title texture under ui/Ranking/. It keeps its last value across OnPageShow, so a
    /// restored page reloads the same icon.
    /// </summary>
    private string destTexuture = "";

    /// <summary>
    /// Holds the weekly tab buttons; the next field holds the all-time tab buttons. At most one of
    /// the two groups is visible at a time.
    /// </summary>
    private Transform m_GrowthButtonGroup;
    private Transform m_PowerButtonGroup;

    private UITexture m_RankIcon;
    private Transform m_RankTips;

    private UILabel m_RefreshTime;
    /// <summary>
    /// Parent of the "Numtxt" label and the "Number0" digit node that SetTopListInfo fills when the
    /// player has a positive rank.
    /// </summary>
    private Transform m_RankValueRoot;

    /// <summary>
    /// Placeholders shown by SetEmptyRankPage when the active board has no entries. One is for
    /// all-time boards and one is for weekly boards.
    /// </summary>
    private Transform m_ShowEmptyTotalRank;
    private Transform m_ShowEmptyWeekRank;

    // 排行榜活动简要介绍界面
    private Transform m_RankRewardInfo;
    private Transform m_RankNoRewardInfo;

    //领奖/加油提示界面
    private GameObject m_PopWndMask;
    /// <summary>
    /// Index is the win_type chosen in SetMyRankChangedHint (0 to 3), in the order the nodes are
    /// looked up in OnPageInit. m_PopBtnText and m_PopDescText use the same indexes.
    /// </summary>
    private Transform[] m_PopWindows;
    private UILabel[] m_PopBtnText;
    private UILabel[] m_PopDescText;
    /// <summary>
    /// Only the first popup shows a sprite, named after the new rank (for example "2Icon").
    /// </summary>
    private UISprite m_Top3Icon;

    /// <summary>
    /// Hidden together while a tip, the reward panel or guild info is open, and shown again by
    /// InitPageData, OnShowGuildInfoEnd and OnFadeOutEnd.
    /// </summary>
    private GameObject[] m_MainWndArray; // 窗口主节点:AnchorRight;RankingsPanel;RankWindowPanel 

    /// <summary>
    /// Time left until the next rank refresh, set in SetTopListInfo. A zero value stops the
    /// LateUpdate countdown; InitPageData sets it to zero.
    /// </summary>
    private TimeSpan _delta_time;

    // Use this for initialization.
    // init ui-object associate fields.
    private bool isPageInit = false;
    /// <summary>
    /// Safe to call any number of times, because the isPageInit flag makes the lookups run only
    /// once. A missing node makes a later Find result null, so the .gameObject and GetComponent
    /// calls fail at that point.
    /// </summary>
    public void OnPageInit() {
        if (!isPageInit) {
            isPageInit = true;

            // CMiscHelp.GetChildComponent is used for the Transform fields, while the GameObject
            // fields call transform.Find(...).gameObject directly. Either way, each path must
            // match the prefab hierarchy exactly.
            m_BtnWeekRechargeActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/recharge/a01");
            m_BtnWeekRechargeActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/recharge/label2");
            m_BtnWeekRechargeDisActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/recharge/a02");
            m_BtnWeekRechargeDisActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/recharge/label1");

            m_BtnWeekConsumeActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/consume/a01");
            m_BtnWeekConsumeActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/consume/label2");
            m_BtnWeekConsumeDisActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/consume/a02");
            m_BtnWeekConsumeDisActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/consume/label1");

            m_BtnWeekCharmActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/charm/a01").gameObject;
            m_BtnWeekCharmActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/charm/label2").gameObject;
            m_BtnWeekCharmDisActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/charm/a02").gameObject;
            m_BtnWeekCharmDisActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/charm/label1").gameObject;       
            
            m_BtnWeekHornActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/horn/a01").gameObject;
            m_BtnWeekHornActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/horn/label2").gameObject;
            m_BtnWeekHornDisActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/horn/a02").gameObject;
            m_BtnWeekHornDisActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/horn/label1").gameObject;

            m_BtnWeekScoreActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/score/a01").gameObject;
            m_BtnWeekScoreActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/score/label2").gameObject;
            m_BtnWeekScoreDisactive = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/score/a02").gameObject;
            m_BtnWeekScoreDisactiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/score/label1").gameObject;

            m_BtnWeekGuildContriActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/guild_contribution/a01");
            m_BtnWeekGuildContriActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/guild_contribution/label2");
            m_BtnWeekGuildContriDisActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/guild_contribution/a02");
            m_BtnWeekGuildContriDisActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/guild_contribution/label1");
            m_BtnWeekCoupleContriActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/couple/a01");
            m_BtnWeekCoupleContriActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/couple/label2");
            m_BtnWeekCoupleContriDisActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/couple/a02");
            m_BtnWeekCoupleContriDisActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/couple/label1");

            m_BtnTotalRechargeActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/recharge/a01");
            m_BtnTotalRechargeActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/recharge/label2");
            m_BtnTotalRechargeDisActive = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/recharge/a02");
            m_BtnTotalRechargeDisActiveLabel = CMiscHelp.GetChildComponent<Transform>(transform, "RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/recharge/label1");

            m_BtnTotalConsumeActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/consume/a01").gameObject;
            m_BtnTotalConsumeActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/consume/label2").gameObject;
            m_BtnTotalConsumeDisactive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/consume/a02").gameObject;
            m_BtnTotalConsumeDisactiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/consume/label1").gameObject;

            m_BtnTotalFashionActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fashion/a01").gameObject;
            m_BtnTotalFashionActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fashion/label2").gameObject;
            m_BtnTotalFashionDisActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fashion/a02").gameObject;
            m_BtnTotalFashionDisActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fashion/label1").gameObject;

            m_BtnTotalFansActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fans/a01").gameObject;
            m_BtnTotalFansActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fans/label2").gameObject;
            m_BtnTotalFansDisActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fans/a02").gameObject;
            m_BtnTotalFansDisActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/fans/label1").gameObject;

            m_BtnTotalLevelActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/level/a01").gameObject;
            m_BtnTotalLevelActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/level/label2").gameObject;
            m_BtnTotalLevelDisActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/level/a02").gameObject;
            m_BtnTotalLevelDisActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/level/label1").gameObject;

            m_BtnTotalGuildActive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/guild/a01").gameObject;
            m_BtnTotalGuildActiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/guild/label2").gameObject;
            m_BtnTotalGuildDisactive = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/guild/a02").gameObject;
            m_BtnTotalGuildDisactiveLabel = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/guild/label1").gameObject;

            // The slot numbers must equal the enumTopListType values. Slot 14 is also read
            // directly by Update.
            m_RankListViews = new DMListView[15];
            m_RankListViews[0] = transform.Find("AnchorRight/PanelListLevel").GetComponent<DMListView>();
            m_RankListViews[1] = transform.Find("AnchorRight/PanelListFashion").GetComponent<DMListView>();
            m_RankListViews[2] = transform.Find("AnchorRight/PanelListCharm").GetComponent<DMListView>();
            m_RankListViews[3] = transform.Find("AnchorRight/PanelListMusic").GetComponent<DMListView>();
            m_RankListViews[4] = transform.Find("AnchorRight/PanelListMoney").GetComponent<DMListView>();
            m_RankListViews[5] = transform.Find("AnchorRight/PanelListScore").GetComponent<DMListView>();
            m_RankListViews[6] = transform.Find("AnchorRight/PanelListWeekWin").GetComponent<DMListView>();
            m_RankListViews[7] = transform.Find("AnchorRight/PanelListFans").GetComponent<DMListView>();
            m_RankListViews[8] = transform.Find("AnchorRight/PanelListGuild").GetComponent<DMListView>();
            m_RankListViews[9] = transform.Find("AnchorRight/PanelListMagnate").GetComponent<DMListView>();
            m_RankListViews[10] = transform.Find("AnchorRight/PanelListWeekConsume").GetComponent<DMListView>();
            m_RankListViews[11] = CMiscHelp.GetChildComponent<DMListView>(transform, "AnchorRight/PanelListGuildWeek");
            m_RankListViews[12] = CMiscHelp.GetChildComponent<DMListView>(transform, "AnchorRight/PanelListWeekCouple");
            m_RankListViews[13] = CMiscHelp.GetChildComponent<DMListView>(transform, "AnchorRight/PanelListWeekHorn");
            m_RankListViews[14] = CMiscHelp.GetChildComponent<DMListView>(transform, "AnchorRight/PanelListWeekRecharge");

            // The same Atxt parent also holds the refresh-time label and the rank value root,
            // which are looked up below.
            m_LabelRankDescrip = transform.Find("RankWindowPanel/anchorRight/Backgrounds/OutterBackground/Atxt/MyLevel").GetComponent<UILabel>();

            m_GrowthButtonGroup = transform.Find("RankWindowPanel/anchorRight/Buttons/New1-week");
            m_PowerButtonGroup = transform.Find("RankWindowPanel/anchorRight/Buttons/New2-total");

            m_RankIcon = transform.Find("RankWindowPanel/anchorLT/TitleName/RankName").GetComponent<UITexture>();
            m_RankTips = transform.Find("RankWindowPanel/anchorLT/Tips");

            m_RefreshTime = transform.Find("RankWindowPanel/anchorRight/Backgrounds/OutterBackground/Atxt/Refreshtxt").GetComponent<UILabel>();

            m_RankValueRoot = transform.Find("RankWindowPanel/anchorRight/Backgrounds/OutterBackground/Atxt/RankValueRoot");
            m_ShowEmptyTotalRank = transform.Find("RankWindowPanel/anchorRight/kongbang/quanfupaihang");
            m_ShowEmptyWeekRank = transform.Find("RankWindowPanel/anchorRight/kongbang/meizhoutiaozhan");

            // RewardWindow is shown by OnClkTips for weekly boards. Pop_Rank is only ever hidden
            // or faded out in this class.
            m_RankRewardInfo = transform.Find("RewardWindow");
            m_RankNoRewardInfo = transform.Find("Pop_Rank");

            // Every path under the popup root starts with "RankingsPanel " including the trailing
            // space, because that is the node's actual name.
            m_PopWndMask = transform.Find("RankingsPanel /uiRootBoth").gameObject;
            m_PopWindows = new Transform[4];
            m_PopWindows[0] = transform.Find("RankingsPanel /Panel/Rank03");
            m_PopWindows[1] = transform.Find("RankingsPanel /Panel/Rank10");
            m_PopWindows[2] = transform.Find("RankingsPanel /Panel/Rank100");
            m_PopWindows[3] = transform.Find("RankingsPanel /Panel/Rank04");


            m_PopBtnText = new UILabel[4];
            m_PopBtnText[0] = transform.Find("RankingsPanel /Panel/Rank03/giftFX 1/giftFX1/button/title01").GetComponent<UILabel>();
            m_PopBtnText[1] = transform.Find("RankingsPanel /Panel/Rank10/giftFX 1/giftFX1/button/title01").GetComponent<UILabel>();
            m_PopBtnText[2] = transform.Find("RankingsPanel /Panel/Rank100/giftFX 1/giftFX1/button/title01").GetComponent<UILabel>();
            // The fourth popup has one level less nesting than the others: its button path skips
            // the inner "giftFX1" node.
            m_PopBtnText[3] = transform.Find("RankingsPanel /Panel/Rank04/giftFX 1/button/title01").GetComponent<UILabel>();

            m_PopDescText = new UILabel[4];
            m_PopDescText[0] = transform.Find("RankingsPanel /Panel/Rank03/giftFX 1/fx1/title01").GetComponent<UILabel>();
            m_PopDescText[1] = transform.Find("RankingsPanel /Panel/Rank10/giftFX 1/fx1/title01").GetComponent<UILabel>();
            m_PopDescText[2] = transform.Find("RankingsPanel /Panel/Rank100/giftFX 1/fx1/title01").GetComponent<UILabel>();
            m_PopDescText[3] = transform.Find("RankingsPanel /Panel/Rank04/giftFX 1/fx1/title01").GetComponent<UILabel>();

            m_Top3Icon = transform.Find("RankingsPanel /Panel/Rank03/giftFX 1/fx1/Mbtm 2").GetComponent<UISprite>();

            m_MainWndArray = new GameObject[3];
            m_MainWndArray[0] = transform.Find("AnchorRight").gameObject;
            m_MainWndArray[1] = transform.Find("RankingsPanel ").gameObject;                 //特别注意这个比较变态的空格
            m_MainWndArray[2] = transform.Find("RankWindowPanel").gameObject;

            // Layout is set on every list view before any of them is filled by GenerateItemList.
            for (int i = 0, icount = m_RankListViews.Length; i < icount; ++i) {
                m_RankListViews[i].SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            }
        }
    }

    /// <summary>
    /// Runs every frame. It copies the scroll controller's y position of list view 14 into
    /// _panel_pos_y, then rebuilds the rank header when new data has arrived, then makes sure the
    /// active list is filled.
    /// </summary>
    void Update() {
        Transform controler = m_RankListViews[14].transform.Find("Controler");
        if (controler.localPosition.y != _panel_pos_y) {
            _panel_pos_y = m_RankListViews[14].transform.Find("Controler").localPosition.y;
        }

        // The change flag is cleared before SetTopListInfo runs, so each data change is handled
        // exactly once, even though this is polled every frame.
        if (CTopListManager.GetInstance().IfChanged()) {
            CTopListManager.GetInstance().SetChanged(false);
            SetTopListInfo();
        }

        UpdateDMViewList();
    }

    /// <summary>
    /// Counts down the refresh label once per second. The fraction is accumulated in the manager's
    /// shared DeltaTime. Example: with RefreshTime 125, the label first shows 2 minutes 5 seconds,
    /// then 2:04 after the accumulated time passes 1.0. The countdown stops once _delta_time
    /// reaches zero.
    /// </summary>
    void LateUpdate() {
        if (TimeSpan.Zero != _delta_time) {
            CTopListManager.GetInstance().DeltaTime += Time.deltaTime;
            if (CTopListManager.GetInstance().DeltaTime > 1.0) {
                // Resetting to 0 rather than subtracting 1.0 drops the overshoot, so each
                // displayed second can last slightly more than one real second.
                CTopListManager.GetInstance().DeltaTime = 0;
                _delta_time = _delta_time - new TimeSpan(0, 0, 1);

                String str_time = CTextHelp.GetInstance().GetText("refreshRankTime");
                str_time = String.Format(str_time, _delta_time.Minutes, _delta_time.Seconds);
                m_RefreshTime.text = str_time;
            }
        }
    }

    /// <summary>
    /// Called every frame by Update, but a list view is only generated while it is empty.
    /// InitPageData calls DeleteAll, which lets a list be generated again after a reset.
    /// </summary>
    private void UpdateDMViewList() {
        int count = CTopListManager.GetInstance().GetCount(m_activePage);
        // An empty board shows the matching placeholder instead of a list and leaves the list view
        // untouched.
        if (count <= 0) {
            SetEmptyRankPage();
            return;
        }

        m_ShowEmptyTotalRank.gameObject.SetActive(false);
        m_ShowEmptyWeekRank.gameObject.SetActive(false);

        // Item count for most boards. Integer division truncates toward zero. Examples: 3 entries
        // give 0/4 + 2 = 2; 23 entries give 20/4 + 2 = 7; 100 entries give 97/4 + 2 = 26; 1 entry
        // gives -2/4 = 0, so 2.
        var number = (count - 3) / 4 + 2;
        // The weekly lovers board generates one item per entry instead.
        if (m_activePage == enumTopListType.enumTopList_WeekLovers)
            number = count;

        // Returning here when items already exist is what makes the once-per-load rule hold.
        int listview_count = m_RankListViews[(int)m_activePage].GetCount();
        if (listview_count > 0) return;

        m_RankListViews[(int)m_activePage].isCommonItemList = true;
        m_RankListViews[(int)m_activePage].GenerateItemList(number);
    }

    /// <summary>
    /// Chooses which empty-board placeholder to show. Any type not named in the switch, such as
    /// WeekWin or the Max value, keeps the default of 1 and gets the all-time placeholder.
    /// </summary>
    private void SetEmptyRankPage() {
        int empty_type = 1;
        switch (m_activePage) {
            case enumTopListType.enumTopList_WeekCharm:
            case enumTopListType.enumTopList_WeekScore:
            case enumTopListType.enumTopList_WeekConsume:
            case enumTopListType.enumTopList_WeekguildContribution:
            case enumTopListType.enumTopList_WeekLovers:
            case enumTopListType.enumTopList_WeekHorn:
            case enumTopListType.enumTopList_WeekRecharge:
                empty_type = 0;
                break;
            case enumTopListType.enumTopList_TotalLevel:
            case enumTopListType.enumTopList_TotalFashion:
            case enumTopListType.enumTopList_TotalConsume:
            case enumTopListType.enumTopList_TotalFans:
            case enumTopListType.enumTopList_TotalGuild:
            case enumTopListType.enumTopList_TotalRecharge:
                empty_type = 1;
                break;
        }
        if (empty_type == 1) {
            m_ShowEmptyTotalRank.gameObject.SetActive(true);
            m_ShowEmptyWeekRank.gameObject.SetActive(false);
        } else {
            m_ShowEmptyTotalRank.gameObject.SetActive(false);
            m_ShowEmptyWeekRank.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Two entry paths. Coming back from the Card or Chat page restores the board stored in
    /// CTopListItemManager.TopListType. Any other entry wipes the cached rank data and opens the
    /// weekly group on its recharge board. The Debug.Log calls only print diagnostics and change no
    /// state.
    /// </summary>
    public void OnPageShow() {
        if (CWndController.GetInstance().LastActivePage == enumPersonPage.PersonPage_Card || CWndController.GetInstance().LastActivePage == enumPersonPage.PersonPage_Chat) {
            // OnClkRankButton skips its same-tab early return while LastActivePage is Card or
            // Chat, so the restored board is rebuilt even though m_activePage already equals it.
            OnClkRankButton(CTopListItemManager.GetInstance().TopListType, true);
            OnClickTopBtn(CTopListItemManager.GetInstance().TopListType);
            Debug.Log(m_RankListViews[1]);
            Debug.Log(m_RankListViews[1].transform.Find("Controler"));
            Debug.Log(_panel_pos_y);
            Debug.Log(new Vector3(0.0f, _panel_pos_y, 0.0f));
        } else {
            // The flags and data are cleared before InitPageData and OnClickGrowth run. As a
            // result, SetTopListInfo sees an empty board rather than stale entries.
            CTopListManager.GetInstance().ClearALLChangeDataFlag();
            CTopListManager.GetInstance().ClearAllRankData();
            InitPageData();
            OnClickGrowth();
        }

        // Reloads the title texture from destTexuture, which OnClkRankButton has just set on both
        // paths.
        m_RankIcon.mainTexture = CMiscHelp.GetDestinationRes("ui/Ranking/" + destTexuture) as Texture;

        CMiscHelp.InitAvatarLocation(null);
        CMiscHelp.SetAvatarVisible(true);

        // Runs on both entry paths, after the board is chosen.
        CTopRewardManager.GetInstance().RequestRewardList();
    }

    /// <summary>
    /// Returns the window to a neutral state. All list views are hidden and emptied, no board is
    /// selected, the countdown stops, popups and info panels close, and the main nodes are visible
    /// again.
    /// </summary>
    private void InitPageData() {
        for (int i = 0, icount = m_RankListViews.Length; i < icount; ++i) {
            // Null check guards slots whose lookup found no DMListView component.
            if (m_RankListViews[i] != null) {
                m_RankListViews[i].gameObject.SetActive(false);
                m_RankListViews[i].DeleteAll();
            }
        }

        // Max works as the "no board" marker. OnClkRankButton will not index the list array with
        // it as the old type. Any real board differs from it, so the next tab click never takes
        // the same-tab early return.
        m_activePage = enumTopListType.enumTopList_Max;
        m_GrowthButtonGroup.gameObject.SetActive(true);
        m_PowerButtonGroup.gameObject.SetActive(false);
        m_RankValueRoot.gameObject.SetActive(false);
        m_RankTips.gameObject.SetActive(false);

        _delta_time = TimeSpan.Zero;

        m_ShowEmptyTotalRank.gameObject.SetActive(false);
        m_ShowEmptyWeekRank.gameObject.SetActive(false);

        m_RankRewardInfo.gameObject.SetActive(false);
        m_RankNoRewardInfo.gameObject.SetActive(false);

        OnClickClosePopWindow();

        for (int i = 0; i < m_MainWndArray.Length; ++i) {
            m_MainWndArray[i].gameObject.SetActive(true);                               // 确保窗口主节点状态
        }
    }

    public void OnPageHide() {

    }

    /// <summary>
    /// Scans the current board for the player's own entry and shows either the rank number or the
    /// "not in" text. It then hands the rank to SetMyRankChangedHint. A my_rank of -1 means not
    /// found.
    /// </summary>
    private void SetTopListInfo() {
        long userId = IHelp.GetMainRole().GetUserId();
        // Zero means the player has no guild, and the guild board scan then stops with no rank.
        int guildID = IHelp.GetMainRole().GetNetProperty().GetInt("GuildId", 0);     // 只有公会总贡献的排行才使用这个公会ID
        int my_rank = -1;
        int count = CTopListManager.GetInstance().GetCount(m_activePage);
        for (int i = 0; i < count; ++i) {
            ITopListItem item = CTopListManager.GetInstance().GetItem(m_activePage, i);
            if (item == null) continue;

            // The guild and lovers cases keep scanning after a match, so the last matching entry
            // wins. The default case stops at the first entry with the player's id.
            if (m_activePage == enumTopListType.enumTopList_TotalGuild) {
                if (guildID == 0) {
                    break;
                } else if (item._guildID == guildID) {
                    my_rank = item._rank;
                }
            } else if (m_activePage == enumTopListType.enumTopList_WeekLovers) {
                // A couple entry counts for either partner's user id.
                if (userId == item.lover_a_userId || userId == item.lover_b_userId) {
                    my_rank = item._rank;
                }
            } else {
                if (userId == item._userID) {
                    my_rank = item._rank;
                    break;
                }
            }
        }

        // Restarts the LateUpdate countdown from the manager's RefreshTime, in seconds, each time
        // the header is rebuilt.
        _delta_time = TimeSpan.FromSeconds(CTopListManager.GetInstance().RefreshTime);

        // Only ranks above zero count as being on the board. Both -1 and 0 show the "not in"
        // label.
        if ((0 < my_rank)) {
            m_LabelRankDescrip.gameObject.SetActive(false);
            m_RankValueRoot.gameObject.SetActive(true);
            if (m_RankValueRoot.FindChild("Numtxt")) {
                var numText = m_RankValueRoot.FindChild("Numtxt");
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    numText.GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("rank_desc_common_text");
                } else {
                    numText.GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("rank_desc_guild_text");
                }
            }
            CTopListItemManager manager = CTopListItemManager.GetInstance();
            Transform tmp;
            float next_pos = 0.0f;
            tmp = m_RankValueRoot.Find("Number0");
            // next_pos is passed by ref as required by AdjustNumberLocation; its value afterwards
            // is not used here.
            manager.AdjustNumberLocation(tmp, my_rank, "N", ref next_pos, false);
        } else {
            m_LabelRankDescrip.gameObject.SetActive(true);
            m_RankValueRoot.gameObject.SetActive(false);

            m_LabelRankDescrip.text = CTextHelp.GetInstance().GetText("rankShowNotIn");
        }

        // 检查自己的排行是否变化，然后做相应的弹窗提示
        SetMyRankChangedHint(my_rank);
    }

    /// <summary>
    /// Compares new_rank with the rank stored in CTopListManager for this board and may open one
    /// popup. Any popup already shown is closed first. The stored rank is then updated to new_rank
    /// even when no popup opens.
    /// </summary>
    private void SetMyRankChangedHint(int new_rank) {
        OnClickClosePopWindow();

        // A return value of 0 from IsRankDataOK skips the whole hint, including the SetMyRank call
        // at the end.
        if (CTopListManager.GetInstance().IsRankDataOK((int)m_activePage) == 0) return;

        int old_rank = CTopListManager.GetInstance().GetMyRank((int)m_activePage);
        if (old_rank == new_rank) return;

        // "Improved" means the player moved from unranked (negative) to ranked. "Promote" means a
        // smaller positive rank than before. Example: old -1, new 5 is improved; old 12, new 8 is
        // promoted.
        int is_improved = new_rank > 0 && old_rank < 0 ? 1 : 0;
        int is_promote = new_rank > 0 && new_rank < old_rank ? 1 : 0;
        // 判断前几
        String desc = "";
        String content = "";
        // rank_info_list is indexed by board type, so the board name in the message comes from the
        // same order as m_RankListViews.
        String type_name = CTextHelp.GetInstance().GetText(rank_info_list[(int)m_activePage]);
        int win_type = -1;

        // Entering the board. Rank 1-3 uses popup 0, rank 4-10 uses popup 1, and any rank above 10
        // uses popup 2. Example: old -1, new 5 opens popup 1 with the "enter top ten" text.
        if (is_improved == 1) { // 进步
            if (new_rank <= 3) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("up_to_top_3");
                    desc = String.Format(content, type_name, new_rank);
                } else {
                    content = CTextHelp.GetInstance().GetText("guild_up_to_top_3");
                    desc = String.Format(content, new_rank);
                }
                win_type = 0;
            } else if (new_rank <= 10) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("enter_top_ten");
                    desc = String.Format(content, type_name);
                } else {
                    desc = CTextHelp.GetInstance().GetText("guild_enter_top_ten");
                }
                win_type = 1;
            } else {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("enter_top_hundrund");
                    desc = String.Format(content, type_name);
                } else {
                    desc = CTextHelp.GetInstance().GetText("guild_enter_top_hundrund");
                }
                win_type = 2;
            }
        } else if (is_promote == 1) {
            if (new_rank <= 3) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("up_to_top_3");
                    desc = String.Format(content, type_name, new_rank);
                } else {
                    content = CTextHelp.GetInstance().GetText("guild_up_to_top_3");
                    desc = String.Format(content, new_rank);
                }
                win_type = 0;
            } else if (new_rank <= 10 && old_rank > 10) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("enter_top_ten");
                    desc = String.Format(content, type_name);
                } else {
                    desc = CTextHelp.GetInstance().GetText("guild_enter_top_ten");
                }
                win_type = 1;
            }
        } else { // 跌出
            // Example: old 40, new -1 gives the "out of top hundred" text.
            if (new_rank < 0 && old_rank > 0) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("out_top_hundrund");
                    desc = String.Format(content, type_name);
                } else {
                    desc = CTextHelp.GetInstance().GetText("guild_out_top_hundrund");
                }
            } else if (new_rank <= 3 && old_rank <= 3) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("out_top_3");
                    desc = String.Format(content, type_name, old_rank, new_rank);
                } else {
                    content = CTextHelp.GetInstance().GetText("guild_out_top_3");
                    desc = String.Format(content, old_rank, new_rank);
                }
            } else if (new_rank <= 10 && old_rank <= 3) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("out_top_three");
                    desc = string.Format(content, type_name);
                } else {
                    desc = CTextHelp.GetInstance().GetText("guild_out_top_three");
                }
            } else if (new_rank > 10 && old_rank <= 10) {
                if (m_activePage != enumTopListType.enumTopList_TotalGuild) {
                    content = CTextHelp.GetInstance().GetText("out_top_ten");
                    desc = String.Format(content, type_name);
                } else {
                    desc = CTextHelp.GetInstance().GetText("guild_out_top_ten");
                }
            }

            win_type = 3;
        }
        // A popup opens only when a window index was chosen and a message was built. The mask is
        // turned on with it.
        if (win_type >= 0 && win_type < m_PopWindows.Length && !String.IsNullOrEmpty(desc)) {
            CMiscHelp.SetActive(m_PopWndMask, true);
            CMiscHelp.SetActive(m_PopWindows[win_type], true);
            m_PopDescText[win_type].text = desc;
            m_PopBtnText[win_type].text = CTextHelp.GetInstance().GetText("ranking_pop_button_name");

            if (win_type == 0) { // top 3
                m_Top3Icon.spriteName = new_rank + "Icon";
            }
        }

        // Stored whether or not a popup opened, so the same change does not raise a second hint.
        CTopListManager.GetInstance().SetMyRank((int)m_activePage, new_rank);
    }

    /// <summary>
    /// Also called at the start of every rank-change check and by InitPageData, so at most one
    /// popup is shown at a time.
    /// </summary>
    private void OnClickClosePopWindow() {
        for (int i = 0; i < m_PopWindows.Length; ++i) {
            CMiscHelp.SetActive(m_PopWindows[i], false);
        }
        CMiscHelp.SetActive(m_PopWndMask, false);
    }

    /// <summary>
    /// Hides both tab groups and opens the all-time fans board.
    /// </summary>
    void OnClickInteractivity() {
        m_GrowthButtonGroup.gameObject.SetActive(false);
        m_PowerButtonGroup.gameObject.SetActive(false);
        OnClkShowTotalFans();
    }

    /// <summary>
    /// Shows the all-time group and opens its recharge board.
    /// </summary>
    void OnClickPower() {
        m_GrowthButtonGroup.gameObject.SetActive(false);
        m_PowerButtonGroup.gameObject.SetActive(true);
        OnClkShowTotalRecharge();
    }

    /// <summary>
    /// Shows the weekly group and opens its recharge board. OnPageShow uses this as the default
    /// view.
    /// </summary>
    void OnClickGrowth(){
        m_GrowthButtonGroup.gameObject.SetActive(true);
        m_PowerButtonGroup.gameObject.SetActive(false);
        OnClkShowWeekRecharge();
    }

    /// <summary>
    /// Only sets which tab group is visible for the given board; it selects no board. Types not
    /// listed, such as WeekWin, leave both groups as they were.
    /// </summary>
    private void OnClickTopBtn(enumTopListType active_type) {
        switch (active_type) {
            case enumTopListType.enumTopList_WeekCharm:
            case enumTopListType.enumTopList_WeekScore:
            case enumTopListType.enumTopList_WeekConsume:
            case enumTopListType.enumTopList_WeekguildContribution:
            case enumTopListType.enumTopList_WeekLovers:
            case enumTopListType.enumTopList_WeekHorn:
            case enumTopListType.enumTopList_WeekRecharge:
                m_GrowthButtonGroup.gameObject.SetActive(true);
                m_PowerButtonGroup.gameObject.SetActive(false);
                break;
            case enumTopListType.enumTopList_TotalLevel:
            case enumTopListType.enumTopList_TotalFashion:
            case enumTopListType.enumTopList_TotalConsume:
            case enumTopListType.enumTopList_TotalFans:
            case enumTopListType.enumTopList_TotalGuild:
            case enumTopListType.enumTopList_TotalRecharge:
                m_GrowthButtonGroup.gameObject.SetActive(false);
                m_PowerButtonGroup.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Each handler below opens one board and passes true, so a refresh can follow in
    /// OnClkRankButton.
    /// </summary>
    private void OnClkShowWeekRecharge() {
        OnClkRankButton(enumTopListType.enumTopList_WeekRecharge, true);
    }

    private void OnClkShowWeekConsume() {
        OnClkRankButton(enumTopListType.enumTopList_WeekConsume, true);
    }

    private void OnClkShowWeekCharm() {
        OnClkRankButton(enumTopListType.enumTopList_WeekCharm, true);
    }

    private void OnClkShowWeekHorn() {
        OnClkRankButton(enumTopListType.enumTopList_WeekHorn, true);
    }

    private void OnClkShowWeekScore() {
        OnClkRankButton(enumTopListType.enumTopList_WeekScore, true);
    }

    private void OnClkShowWeekGuildContribution() {
        OnClkRankButton(enumTopListType.enumTopList_WeekguildContribution, true);
    }

    private void OnClkShowWeekLovers() {
        OnClkRankButton(enumTopListType.enumTopList_WeekLovers, true);
    }

    private void OnClkShowTotalRecharge() {
        OnClkRankButton(enumTopListType.enumTopList_TotalRecharge, true);
    }

    private void OnClkShowTotalConsume() {
        OnClkRankButton(enumTopListType.enumTopList_TotalConsume, true);
    }

    private void OnClkShowTotalFashion() {
        OnClkRankButton(enumTopListType.enumTopList_TotalFashion, true);
    }

    private void OnClkShowTotalFans() {
        OnClkRankButton(enumTopListType.enumTopList_TotalFans, true);
    }

    private void OnClkShowTotalLevel() {
        OnClkRankButton(enumTopListType.enumTopList_TotalLevel, true);
    }

    private void OnClkShowTotalGuild() {
        OnClkRankButton(enumTopListType.enumTopList_TotalGuild, true);
    }

    /// <summary>
    /// Makes active_type the current board. It updates the shared type, title texture, button
    /// highlights and visible list view, then rebuilds the rank header.
    /// </summary>
    private void OnClkRankButton(enumTopListType active_type, bool is_send_to_server) {
        // Clicking the board that is already open does nothing. The exception is when the window
        // was reached from the Card or Chat page, where the restore path in OnPageShow needs the
        // full rebuild.
        if (CWndController.GetInstance().LastActivePage != enumPersonPage.PersonPage_Card && CWndController.GetInstance().LastActivePage != enumPersonPage.PersonPage_Chat
            && active_type == m_activePage) {
            return;
        }

        enumTopListType old_type = m_activePage;
        m_activePage = active_type;
        // Stored in CTopListItemManager so that OnPageShow can restore this board after a visit to
        // the Card or Chat page.
        CTopListItemManager.GetInstance().TopListType = m_activePage;

        // A board type not listed keeps the previous destTexuture. Some boards share a texture,
        // such as weekly and all-time recharge.
        switch (m_activePage) {
            case enumTopListType.enumTopList_WeekRecharge:
                destTexuture = "Ranking_magnate";
                break;
            case enumTopListType.enumTopList_WeekConsume:
                destTexuture = "Ranking_cost";
                break;
            case enumTopListType.enumTopList_WeekCharm:
                destTexuture = "Ranking_glamour";
                break;
            case enumTopListType.enumTopList_WeekHorn:
                destTexuture = "Ranking_horn";
                break;
            case enumTopListType.enumTopList_WeekScore:
                destTexuture = "Ranking_score";
                break;
            case enumTopListType.enumTopList_WeekguildContribution:
                destTexuture = "Ranking_dance";
                break;
            case enumTopListType.enumTopList_WeekWin:
                destTexuture = "Ranking_matchwon";
                break;
            case enumTopListType.enumTopList_WeekLovers:
                destTexuture = "Ranking_qinglv";
                break;
            case enumTopListType.enumTopList_TotalRecharge:
                destTexuture = "Ranking_magnate";
                break;
            case enumTopListType.enumTopList_TotalConsume:
                destTexuture = "Ranking_cost";
                break;
            case enumTopListType.enumTopList_TotalFashion:
                destTexuture = "Ranking_fashion";
                break;
            case enumTopListType.enumTopList_TotalFans:
                destTexuture = "Ranking_fans";
                break;
            case enumTopListType.enumTopList_TotalLevel:
                destTexuture = "Ranking_grade";
                break;
            case enumTopListType.enumTopList_TotalGuild:
                destTexuture = "Ranking_dance";
                break;
        }

        m_RankIcon.mainTexture = CMiscHelp.GetDestinationRes("ui/Ranking/" + destTexuture) as Texture;

        // Each board's highlighted pair is shown only when it is the current board, and its dimmed
        // pair only when it is not. Every button therefore shows exactly one look.
        CMiscHelp.SetActive(m_BtnWeekRechargeActive, m_activePage == enumTopListType.enumTopList_WeekRecharge);
        CMiscHelp.SetActive(m_BtnWeekRechargeActiveLabel, m_activePage == enumTopListType.enumTopList_WeekRecharge);
        CMiscHelp.SetActive(m_BtnWeekRechargeDisActive, m_activePage != enumTopListType.enumTopList_WeekRecharge);
        CMiscHelp.SetActive(m_BtnWeekRechargeDisActiveLabel, m_activePage != enumTopListType.enumTopList_WeekRecharge);

        CMiscHelp.SetActive(m_BtnWeekConsumeActive, m_activePage == enumTopListType.enumTopList_WeekConsume);
        CMiscHelp.SetActive(m_BtnWeekConsumeActiveLabel, m_activePage == enumTopListType.enumTopList_WeekConsume);
        CMiscHelp.SetActive(m_BtnWeekConsumeDisActive, m_activePage != enumTopListType.enumTopList_WeekConsume);
        CMiscHelp.SetActive(m_BtnWeekConsumeDisActiveLabel, m_activePage != enumTopListType.enumTopList_WeekConsume);

        m_BtnWeekCharmActive.SetActive(m_activePage == enumTopListType.enumTopList_WeekCharm);
        m_BtnWeekCharmActiveLabel.SetActive(m_activePage == enumTopListType.enumTopList_WeekCharm);
        m_BtnWeekCharmDisActive.SetActive(m_activePage != enumTopListType.enumTopList_WeekCharm);
        m_BtnWeekCharmDisActiveLabel.SetActive(m_activePage != enumTopListType.enumTopList_WeekCharm);

        m_BtnWeekHornActive.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_WeekHorn);
        m_BtnWeekHornActiveLabel.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_WeekHorn);
        m_BtnWeekHornDisActive.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_WeekHorn);
        m_BtnWeekHornDisActiveLabel.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_WeekHorn);

        m_BtnWeekScoreActive.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_WeekScore);
        m_BtnWeekScoreActiveLabel.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_WeekScore);
        m_BtnWeekScoreDisactive.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_WeekScore);
        m_BtnWeekScoreDisactiveLabel.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_WeekScore);

        CMiscHelp.SetActive(m_BtnWeekGuildContriActive, m_activePage == enumTopListType.enumTopList_WeekguildContribution);
        CMiscHelp.SetActive(m_BtnWeekGuildContriActiveLabel, m_activePage == enumTopListType.enumTopList_WeekguildContribution);
        CMiscHelp.SetActive(m_BtnWeekGuildContriDisActive, m_activePage != enumTopListType.enumTopList_WeekguildContribution);
        CMiscHelp.SetActive(m_BtnWeekGuildContriDisActiveLabel, m_activePage != enumTopListType.enumTopList_WeekguildContribution);

        CMiscHelp.SetActive(m_BtnWeekCoupleContriActive, m_activePage == enumTopListType.enumTopList_WeekLovers);
        CMiscHelp.SetActive(m_BtnWeekCoupleContriActiveLabel, m_activePage == enumTopListType.enumTopList_WeekLovers);
        CMiscHelp.SetActive(m_BtnWeekCoupleContriDisActive, m_activePage != enumTopListType.enumTopList_WeekLovers);
        CMiscHelp.SetActive(m_BtnWeekCoupleContriDisActiveLabel, m_activePage != enumTopListType.enumTopList_WeekLovers);

        CMiscHelp.SetActive(m_BtnTotalRechargeActive, m_activePage == enumTopListType.enumTopList_TotalRecharge);
        CMiscHelp.SetActive(m_BtnTotalRechargeActiveLabel, m_activePage == enumTopListType.enumTopList_TotalRecharge);
        CMiscHelp.SetActive(m_BtnTotalRechargeDisActive, m_activePage != enumTopListType.enumTopList_TotalRecharge);
        CMiscHelp.SetActive(m_BtnTotalRechargeDisActiveLabel, m_activePage != enumTopListType.enumTopList_TotalRecharge);

        m_BtnTotalConsumeActive.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_TotalConsume);
        m_BtnTotalConsumeActiveLabel.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_TotalConsume);
        m_BtnTotalConsumeDisactive.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_TotalConsume);
        m_BtnTotalConsumeDisactiveLabel.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_TotalConsume);

        m_BtnTotalFashionActive.SetActive(m_activePage == enumTopListType.enumTopList_TotalFashion);
        m_BtnTotalFashionActiveLabel.SetActive(m_activePage == enumTopListType.enumTopList_TotalFashion);
        m_BtnTotalFashionDisActive.SetActive(m_activePage != enumTopListType.enumTopList_TotalFashion);
        m_BtnTotalFashionDisActiveLabel.SetActive(m_activePage != enumTopListType.enumTopList_TotalFashion);

        m_BtnTotalFansActive.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_TotalFans);
        m_BtnTotalFansActiveLabel.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_TotalFans);
        m_BtnTotalFansDisActive.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_TotalFans);
        m_BtnTotalFansDisActiveLabel.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_TotalFans);

        m_BtnTotalLevelActive.SetActive(m_activePage == enumTopListType.enumTopList_TotalLevel);
        m_BtnTotalLevelActiveLabel.SetActive(m_activePage == enumTopListType.enumTopList_TotalLevel);
        m_BtnTotalLevelDisActive.SetActive(m_activePage != enumTopListType.enumTopList_TotalLevel);
        m_BtnTotalLevelDisActiveLabel.SetActive(m_activePage != enumTopListType.enumTopList_TotalLevel);

        m_BtnTotalGuildActive.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_TotalGuild);
        m_BtnTotalGuildActiveLabel.gameObject.SetActive(m_activePage == enumTopListType.enumTopList_TotalGuild);
        m_BtnTotalGuildDisactive.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_TotalGuild);
        m_BtnTotalGuildDisactiveLabel.gameObject.SetActive(m_activePage != enumTopListType.enumTopList_TotalGuild);

        // The Max marker left by InitPageData is not a valid list index, so the hide is skipped
        // for it.
        if (old_type != enumTopListType.enumTopList_Max) {
            m_RankListViews[(int)old_type].gameObject.SetActive(false);
        }
        m_RankListViews[(int)m_activePage].gameObject.SetActive(true);

        // The header is built from whatever data the manager already holds for this board. If none
        // is there yet, the player shows as not ranked until data arrives.
        SetTopListInfo();

        // When ReadyToUpdateRankData reports true for this board, Update runs at once instead of
        // waiting for the next frame. That processes the change flag and fills the list in the
        // same call.
        if (is_send_to_server && CTopListManager.GetInstance().ReadyToUpdateRankData((int)m_activePage)) {
            Update();
        }
    }

    /// <summary>
    /// Hides the three main nodes while guild info is shown. OnShowGuildInfoEnd shows them again
    /// and also restores the avatar.
    /// </summary>
    public void OnShowGuildInfoBefore() {
        for (int i = 0; i < m_MainWndArray.Length; ++i) {
           m_MainWndArray[i].gameObject.SetActive(false);                               // 排行榜主窗口
        }
    }

    public void OnShowGuildInfoEnd() {
        CMiscHelp.SetAvatarVisible(true);
        for (int i = 0; i < m_MainWndArray.Length; ++i) {
            m_MainWndArray[i].gameObject.SetActive(true);                               // 排行榜主窗口
        }
    }

    /// <summary>
    /// All-time boards open a tip window through PageTipsManager, passing the number given for each
    /// board and a callback that hides the avatar while the tip is up. Weekly boards and any other
    /// type instead hide the main nodes and avatar and show the reward panel.
    /// </summary>
    void OnClkTips() {
        switch (m_activePage) {
            case enumTopListType.enumTopList_TotalRecharge:
                PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_TopList, 6, OnTipsPanelVisibleChanged);
                break;
            case enumTopListType.enumTopList_TotalConsume:
                PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_TopList, 3, OnTipsPanelVisibleChanged);
                break;
            case enumTopListType.enumTopList_TotalFashion:
                PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_TopList, 2, OnTipsPanelVisibleChanged);
                break;
            case enumTopListType.enumTopList_TotalFans:
                PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_TopList, 4, OnTipsPanelVisibleChanged);
                break;
            case enumTopListType.enumTopList_TotalLevel:
                PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_TopList, 1, OnTipsPanelVisibleChanged);
                break;
            case enumTopListType.enumTopList_TotalGuild:
                PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_TopList, 5, OnTipsPanelVisibleChanged);
                break;
            default:
                for (int i = 0; i < m_MainWndArray.Length; ++i) {
                    m_MainWndArray[i].gameObject.SetActive(false);                      //隐藏除了弹出窗口本身之外的所有窗口的主节点
                }
                CMiscHelp.SetAvatarVisible(false);

                m_RankRewardInfo.gameObject.SetActive(true);
                // The scale is reset to one each time the panel is shown, so it opens at full size
                // whatever scale it was left at.
                m_RankRewardInfo.transform.localScale = Vector3.one;
                m_RankNoRewardInfo.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The callback receives true when the tip window hides, so the avatar is visible exactly while
    /// no tip is shown.
    /// </summary>
    private void OnTipsPanelVisibleChanged(bool isHide) {
        CMiscHelp.SetAvatarVisible(!isHide);
    }

    /// <summary>
    /// Fades out whichever info panel is open. Both fades end in OnFadeOutEnd, which only sets
    /// states, so running it twice when both panels are open gives the same result.
    /// </summary>
    void OnClickCloseRewardBtn() {
        if (m_RankRewardInfo.gameObject.activeSelf) {
            CMiscHelp.PlayUIFadeOutAnim(m_RankRewardInfo.gameObject, OnFadeOutEnd);
        }

        if (m_RankNoRewardInfo.gameObject.activeSelf) {
            CMiscHelp.PlayUIFadeOutAnim(m_RankNoRewardInfo.gameObject, OnFadeOutEnd);
        }
    }

    /// <summary>
    /// The callback arguments are ignored. Both info panels are hidden and the main nodes and
    /// avatar come back, which undoes the default branch of OnClkTips.
    /// </summary>
    private void OnFadeOutEnd(bool firstCall,float fTimeDelta,int userData) {
        m_RankRewardInfo.gameObject.SetActive(false);
        m_RankNoRewardInfo.gameObject.SetActive(false);
        for (int i = 0; i < m_MainWndArray.Length; ++i) {
            m_MainWndArray[i].gameObject.SetActive(true);
        }
        CMiscHelp.SetAvatarVisible(true);
    }

    /// <summary>
    /// Indexes with m_activePage, so it must only run while a real board is selected, not the Max
    /// marker.
    /// </summary>
    private void OnClearListItemActive() {
        m_RankListViews[(int)m_activePage].gameObject.SetActive(false);
    }

    /// <summary>
    /// Static, so the selected board persists across window instances and page shows until
    /// InitPageData sets it to Max. UpdateDMViewList, SetTopListInfo and the tip logic all read it.
    /// </summary>
    public static enumTopListType m_activePage;
    /// <summary>
    /// Text keys for board names, indexed by (int)m_activePage in SetMyRankChangedHint. There are
    /// 15 entries in the same order as the m_RankListViews slots.
    /// </summary>
    static string[] rank_info_list = new string[] {
	    "level_rank",
        "fashion_rank",
        "charm_rank",
        "music_rank",
        "money_rank",
        "score_rank",
	    "win_rank",
        "fans_rank",
        "guild_rank",
        "magnate_rank",
        "weakconsume_rank",
        "guildweekcontributiong_rank",
        "lover_rank",
        "weekhorn_rank",
        "weekrecharge_rank",
    };

    /// <summary>
    /// Starts at 323 and is overwritten by Update from the scroll controller of list view 14. Apart
    /// from that, it is only read by the Debug.Log calls in OnPageShow.
    /// </summary>
    private float _panel_pos_y = 323.0f;        
}
