using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Tests;

/// <summary>
/// The activity jobs through their windows: activities, lottery, fruit machine, sign-in, tasks,
/// achievements, VIP, recharge, cards, pets, guide and questions, against the server stand-in.
/// </summary>
[Collection("Engine")]
public class ActivitiesTests : IDisposable
{
    const string Cam = "UI Root/Camera";
    // The lobby's top-right icons, under its main page.
    const string Icons = "uiRootMin/anchorRT/root/";
    CNetHarness m_Harness;

    public ActivitiesTests()
    {
        m_Harness = new CNetHarness();
        CScenes.Register();
    }

    public void Dispose()
    {
        CWndController.GetInstance().Clear();
        m_Harness.Dispose();
    }

    // Runs frames (and the net) until done() holds.
    bool Frames(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); ++i)
        {
            EngineHost.Frame();
            CRoot.GetInstance().GetNetService().OnUpdate();
            System.Threading.Thread.Sleep(2);
        }
        return done();
    }

    // Enters the lobby scene and clicks the main page's button that opens the window.
    GameObject Open(string account, string button, enumPersonPage? page, bool guide = false)
    {
        m_Harness.EnterLobby(account, account);
        // What the start makes and keeps (CVersionWWW.InitAllMonoComponents): the platform API, and
        // the controller that ticks the pages and hands web replies back.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("prironorApi").AddComponent<CPriroNorApi>().gameObject);
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameController").AddComponent<CGameController>().gameObject);
        if (guide)
        {
            // As the start's version check makes it (CVersionWWW.OnInitGuideUI).
            ((GameObject)ZaldaDor.Framework.Misc.CMiscHelp.Instantiate("Prefab/ui/UserGuide/UserGuide")).name = "UserGuide";
        }
        logicActivityPic.GetInstance().Init();
        EngineHost.LoadScene("personal");
        EngineHost.Frames(5);
        if (null == page && null == button)
        {
            return null;
        }
        // The main page's own ask for the activity list is answered first: a late answer rebuilt an open activity list.
        Frames(() => CActivityManager.GetInstance().IsActivityListReady());
        UICamera.Click(EngineHost.Find(Cam + (button == null ? "/topShared/uiRootMin/anchorRT/diamond/btn_add" : "/wnd_Main/" + button)));
        EngineHost.Frames(2);
        if (null == page)
        {
            return null;
        }
        Assert.Equal(page, CWndController.GetInstance().ActivePage);
        return EngineHost.Find(Cam + "/" + CWndConfig.GetInstance().GetWndName(page.Value));
    }

    // Each tab lists the activities of its kind; a row clicked opens its page, which shows its data;
    // an award is claimed once, the level award from its cell; a gift code pays its goods once.
    [Fact]
    public void ActivityListOpensEachActivityAndAnAwardIsClaimedOnce()
    {
        GameObject wnd = Open("p10act", Icons + "btn_Activity", enumPersonPage.PersonPage_Activity);
        CActivityManager activities = CActivityManager.GetInstance();
        DMListView list = wnd.transform.Find("innerList/uiNewServerActivities").GetComponent<DMListView>();
        Frames(() => activities.IsActivityListReady() && list.GetCount() > 8);
        Assert.True(activities.IsActivityListReady() && list.GetCount() > 8);
        for (int tab = 0; tab < s_Tabs.Length; ++tab)
        {
            UICamera.Click(wnd.transform.Find(TabPath + s_Tabs[tab]).gameObject);
            EngineHost.Frames(2);
            string ids = "";
            for (int i = 0; i < activities.GetActiviCountByActivityType(tab); ++i)
            {
                ids += activities.GetActivityDetailByMainTypeAndIndex(tab, i).ActivityID + " ";
            }
            string rows = "";
            for (int i = 0; i < list.GetCount(); ++i)
            {
                rows += list.GetChild(i).name + " ";
            }
            Assert.Equal(ids, rows);
            for (int i = 0; i < list.GetCount(); ++i)
            {
                int id = activities.GetActivityDetailByMainTypeAndIndex(tab, i).ActivityID;
                if (-1 == id || 9 == id)
                {
                    continue;
                }
                UICamera.Click(list.GetChild(i).gameObject);
                EngineHost.Frames(2);
                Transform page = wnd.transform.Find("main/uiRootMin/uiActivityPage/activity_" + id);
                Assert.True(page != null && page.gameObject.activeSelf, "activity " + id);
                if (1 != id && 48 != id && 52 != id && 1000 != id)
                {
                    Assert.True(Frames(() => activities.GetActivityDetail(id).IsDataReady), "activity " + id);
                }
            }
        }

        // New year's eve: its award is taken once; a second claim leaves it taken.
        Select(wnd, list, 12);
        CNewYearEveActivity eve = (CNewYearEveActivity)activities.GetActivityDetail(12);
        Assert.False(eve.HasAccepted);
        UICamera.Click(wnd.transform.Find("main/uiRootMin/uiActivityPage/activity_12/1/btn_accept").gameObject);
        Assert.True(Frames(() => eve.HasAccepted));
        eve.IsDataReady = false;
        UICamera.Click(wnd.transform.Find("main/uiRootMin/uiActivityPage/activity_12/1/btn_accept").gameObject);
        activities.RequestActivityDetail(12);
        Assert.True(Frames(() => eve.IsDataReady));
        Assert.True(eve.HasAccepted);

        // Level award: its first cell shows the level's goods and is claimed from its button.
        Select(wnd, list, 10);
        Transform gift = wnd.transform.Find("main/uiRootMin/uiActivityPage/activity_10/2/awardList/gift1");
        Assert.True(Frames(() => gift.gameObject.activeInHierarchy && "X1" == gift.Find("count").GetComponent<UILabel>().text));
        UICamera.Click(gift.Find("btn_accept").gameObject);
        Assert.True(Frames(() => gift.Find("desc_accepted").gameObject.activeSelf));

        // Welcome gift: its claim pays its Small Horn into the bag, which the reward pop-up shows ("x1").
        IActivityDetail welcome = activities.GetActivityDetail(100);
        welcome.IsDataReady = false;
        Select(wnd, list, 100);
        Assert.True(Frames(() => welcome.IsDataReady && !welcome.IsNewUpdate));
        int horns = CPropManager.GetInstance().GetPropAmount(10001);
        UICamera.Click(wnd.transform.Find("main/uiRootMin/uiActivityPage/activity_100/Awards/btn/root").gameObject);
        Assert.True(Frames(() => horns + 1 == CPropManager.GetInstance().GetPropAmount(10001)));
        GameObject cell = null;
        Assert.True(Frames(() => true == (cell = EngineHost.Find(Cam + "/uiItemGet/panel/uiRootMin/CommonGetItem/Odd/obj0"))?.activeSelf));
        Assert.Equal("1", cell.transform.Find("gift/GameObject/count4").GetComponent<UISprite>().spriteName);
        Assert.Equal("x", cell.transform.Find("gift/GameObject/count3").GetComponent<UISprite>().spriteName);

        // Gift code: an empty code is refused before anything is sent, a wrong one by the server with
        // the client's text; the right one lists its goods, whose confirm pays them into the bag once.
        Select(wnd, list, 1);
        Transform code = wnd.transform.Find("main/uiRootMin/uiActivityPage/activity_1");
        UICamera.Click(code.Find("1/btn_exchange").gameObject);
        EngineHost.Frames(20);
        Assert.False(activities.GetActivityDetail(1).IsDataReady);
        UILabel input = code.Find("1/input_giftCode/Label").GetComponent<UILabel>();
        input.text = "WRONG123";
        UICamera.Click(code.Find("1/btn_exchange").gameObject);
        Assert.True(Frames(() => "Invalid gift code." == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text));
        input.text = "DANCE2026";
        UICamera.Click(code.Find("1/btn_exchange").gameObject);
        GameObject confirm = null;
        Assert.True(Frames(() => null != (confirm = EngineHost.Find(Cam + "/wnd_GiftList/uiRoot/uiRootGiftWnd/uiRoot/confirm"))));
        int roses = CPropManager.GetInstance().GetPropAmount(30001);
        UICamera.Click(confirm);
        Assert.True(Frames(() => roses + 2 == CPropManager.GetInstance().GetPropAmount(30001)));
        // The small horn lasts its 7 days in the bag, as the list shows it.
        Assert.Contains(7, CPropManager.GetInstance().GetAllItemByConfigId(10001, (int)enumPropType.enumPropType_All).ConvertAll(i => i.validation));
        UICamera.Click(confirm);
        Frames(() => false);
        Assert.Equal(roses + 2, CPropManager.GetInstance().GetPropAmount(30001));
    }

    // The task window shows the main task's progress and award; a purchase completes it, and its
    // award, claimed with the goods chosen of two, is paid into the bag.
    [Fact]
    public void TaskWindowShowsProgressAndPaysTheAward()
    {
        CTaskManager.GetInstance().ClearAll();
        CItemManager.GetInstance().ClearAll();
        CPropManager.GetInstance().ClearAll();
        GameObject wnd = Open("p10task", Icons + "btn_Task", enumPersonPage.PersonPage_Task);
        Transform right = wnd.transform.Find("PanelShared/uiRootMin/uiRoot/wndMain/right");
        Assert.True(Frames(() => "0/1" == right.Find("LabelFactor").GetComponent<UILabel>().text));
        Assert.Equal(10700001, CTaskCommonAward.GetInstance().Get(102).GetByIndex(0).AwardID);
        CShopManager.GetInstance().SendBuyRequestToServer(false, 10001, 1, 0, 0);
        Assert.True(Frames(() => "1/1" == right.Find("LabelFactor").GetComponent<UILabel>().text && right.Find("btn_GetAward/root/canGetRoot").gameObject.activeSelf));
        UICamera.Click(right.Find("btn_GetAward").gameObject);
        Assert.Equal(enumPersonPage.PersonPage_TaskRewardChoose, CWndController.GetInstance().ActivePage);
        Transform choice = EngineHost.Find(Cam + "/wnd_SelectAward/uiRootMin").transform;
        UICamera.Click(choice.Find("lightRoot/content").GetComponent<DMListView>().GetChild(1).gameObject);
        UICamera.Click(choice.Find("uiRoot/btn_ok").gameObject);
        Assert.True(Frames(() => null != CItemManager.GetInstance().GetItemByID(10700001) && 2 == CPropManager.GetInstance().GetPropAmount(30001)));
        Assert.Equal(1, CPropManager.GetInstance().GetPropAmount(10001));
    }

    // The recharge window lists the goods two to a row; a row asks to confirm, and the confirmed
    // purchase goes to the store (which answers unpaid: nothing comes back to show).
    [Fact]
    public void RechargeWindowListsGoodsAndAPurchaseEndsUnpaid()
    {
        GameObject wnd = Open("p10pay", null, enumPersonPage.PersonPage_Recharge);
        CPriroNorApi.GetInstance().SetEnable(true);
        DMListView rows = wnd.transform.Find("RechargeCellList").GetComponent<DMListView>();
        Assert.True(Frames(() => 2 == rows.GetCount()));
        Assert.Equal("300 diamonds", rows.GetChild(0).Find("cellRight/Infor/diamondCnt").GetComponent<UILabel>().text);
        UICamera.Click(rows.GetChild(0).Find("cellRight").gameObject);
        EngineHost.Frames(3);
        Assert.True(CMsgBoxControl.GetInstance().IsMsgBoxActive());
        UICamera.Click(EngineHost.Find(Cam + "/wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK"));
        Assert.False(CMsgBoxControl.GetInstance().IsMsgBoxActive());
    }

    // The VIP window shows a tier's privileges and steps to the next tier, not past the last.
    [Fact]
    public void VipWindowShowsPrivileges()
    {
        GameObject wnd = Open("p10vip", Icons + "btn_Vip", enumPersonPage.PersonPage_VIP);
        DMListView list = wnd.transform.Find("privilegeList").GetComponent<DMListView>();
        Assert.Equal(1, list.GetCount());
        Assert.Equal("More experience after each dance", list.GetChild(0).Find("Label_MyGold").GetComponent<UILabel>().text);
        // The tier's gift detail lists its goods; its close goes back to the privileges.
        UICamera.Click(wnd.transform.Find("Pannel/uiRootMin/center/gift/btnDetail").gameObject);
        Assert.Equal("X 2", wnd.transform.Find("Pannel/giftDetail/uiRootMin/gift/gift0/Label_Name").GetComponent<UILabel>().text);
        UICamera.Click(wnd.transform.Find("Pannel/giftDetail/uiRootMin/btnClose").gameObject);
        UICamera.Click(wnd.transform.Find("Pannel/uiRootMin/center/btnNextLevel").gameObject);
        Assert.Equal(2, list.GetCount());
        Assert.Equal("A golden name in chat", list.GetChild(1).Find("Label_MyGold").GetComponent<UILabel>().text);
        // Tier 2 is the last: next (its collider turned off) stays on it, and pre goes back in one tap.
        UICamera.Click(wnd.transform.Find("Pannel/uiRootMin/center/btnNextLevel").gameObject);
        Assert.Equal(2, list.GetCount());
        UICamera.Click(wnd.transform.Find("Pannel/uiRootMin/center/btnPreLevel").gameObject);
        Assert.Equal(1, list.GetCount());
    }

    // The achievement window lists the growth achievement, done, which offers its award and pays
    // it into the bag; the museum shows the done one, not the special one still under way.
    [Fact]
    public void AchievementWindowAndMuseumShowTheirState()
    {
        GameObject wnd = Open("p10ach", "btn_achievement", enumPersonPage.PersonPage_Achievement);
        DMListView list = wnd.transform.Find("middle/WndItemList").GetComponent<DMListView>();
        Assert.True(Frames(() => 1 == list.GetCount()));
        GameObject canGet = list.GetChild(0).Find("ToReach 1").gameObject;
        Assert.True(Frames(() => canGet.activeSelf));
        int roses = CPropManager.GetInstance().GetPropAmount(30001);
        GameObject draw = wnd.transform.Find("middle/detail/root/drawbtn").gameObject;
        UICamera.Click(draw);
        Assert.True(Frames(() => !canGet.activeSelf && roses + 1 == CPropManager.GetInstance().GetPropAmount(30001)));
        // The award drawn, its draw button is gone.
        Assert.True(Frames(() => !draw.activeSelf));
        UICamera.Click(wnd.transform.Find("btnPanel/root/btn/museum").gameObject);
        Assert.Equal(enumPersonPage.PersonPage_AchievementMuseum, CWndController.GetInstance().ActivePage);
        UITexture first = EngineHost.Find(Cam + "/wnd_AchievementMuseum/Panel/blue/box/1/iconTexture").GetComponent<UITexture>();
        Assert.True(Frames(() => first.mainTexture != null && "1001" == first.mainTexture.name));
        Assert.False(EngineHost.Find(Cam + "/wnd_AchievementMuseum/Panel/pink/box/1/iconTexture").activeSelf);
    }

    // The card window shows the role's card; its sign edited and saved shows on the card.
    [Fact]
    public void CardEditedAndViewed()
    {
        GameObject wnd = Open("p10card", "btn_card", enumPersonPage.PersonPage_Card);
        Transform info = wnd.transform.Find("SubWnd_Main/viewCard/panel1/wnd/infomation/info");
        Assert.True(Frames(() => "p10card" == info.Find("label(name)").GetComponent<UILabel>().text));
        UICamera.Click(wnd.transform.Find("SubWnd_Main/viewCard/panel1/wnd/subWndMine/btn_edit").gameObject);
        wnd.transform.Find("SubWnd_Main/editCard/panel1/wndRoot/info/Input_Sign").GetComponent<UIInput>().value = "Dance all night";
        UICamera.Click(wnd.transform.Find("SubWnd_Main/editCard/btn_save").gameObject);
        Assert.True(Frames(() => "Dance all night" == info.Find("label_Sign").GetComponent<UILabel>().text));
    }

    // The online award window offers the first grade at once and pays it once (100 diamonds, shown
    // by the currency pop-up, then on the top bar); later grades wait.
    [Fact]
    public void OnlineAwardPaysOnce()
    {
        GameObject wnd = Open("p10online", Icons + "btn_OnlineAward", enumPersonPage.PersonPage_OnlineReward);
        Transform first = wnd.transform.Find("uiRootMin/root/content/progressbarPanel/0/btn/root");
        Assert.True(Frames(() => first.Find("btn").gameObject.activeSelf && !first.Find("ylq").gameObject.activeSelf));
        Assert.True(wnd.transform.Find("uiRootMin/root/content/progressbarPanel/1/btn/root/btnDis").gameObject.activeSelf);
        UILabel diamonds = EngineHost.Find(Cam + "/topShared/uiRootMin/anchorRT/diamond/Label_Gold").GetComponent<UILabel>();
        Assert.Equal("0", diamonds.text);
        UICamera.Click(first.Find("btn").gameObject);
        Assert.True(Frames(() => first.Find("ylq").gameObject.activeSelf));
        Assert.True(Frames(() => "100" == diamonds.text));
        CActivityManager.GetInstance().GetActivityDetail(5).IsDataReady = false;
        CActivityManager.GetInstance().RequestActivityDetail(5);
        Assert.True(Frames(() => CActivityManager.GetInstance().GetActivityDetail(5).IsDataReady));
        Assert.Equal(enumAwardState.Accepted, ((CActivityOnlineAward)CActivityManager.GetInstance().GetActivityDetail(5)).GetAwardInfoByIndex(0).AwardState);
    }

    // A question is written and sent (of the type chosen) from the settings window's contact page, shows in the list of
    // the role's questions (not another role's), its thread is read, and a reply typed there is sent and shows in it.
    [Fact]
    public void QuestionWrittenSubmittedItsThreadReadAndReplied()
    {
        GameObject wnd = Open("p10ask", "btn_systemSet", enumPersonPage.PersonPage_SystemSet);
        CNetHarness.UseServer(m_Harness.m_Server);
        try
        {
            // Another role's question is not listed.
            new System.Net.Http.HttpClient().GetStringAsync("http://127.0.0.1:" + m_Harness.m_Server.HttpPort + "/question/add?userId=1&content=Other").Wait();
            UICamera.Click(wnd.transform.Find("Root/anchorRB/btn_Contact").gameObject);
            Transform contact = wnd.transform.Find("ContactCustomer");
            contact.Find("root/SubmitUI/bugContent").GetComponent<UIInput>().value = "The music stops";
            UICamera.Click(contact.Find("root/SubmitUI/selection/Complaint").gameObject);
            UICamera.Click(contact.Find("root/SubmitUI/Button/send").gameObject);
            Assert.True(Frames(() => !contact.gameObject.activeSelf));
            UICamera.Click(wnd.transform.Find("Root/anchorRB/btn_Contact").gameObject);
            UICamera.Click(contact.Find("root/SubmitUI/Button/feedback").gameObject);
            DMListView list = contact.Find("ListRoot/QuestionList").GetComponent<DMListView>();
            Assert.True(Frames(() => 1 == list.GetCount() && "The music stops" == list.GetChild(0).Find("root/content").GetComponent<UILabel>().text));
            Assert.Equal(QuestionType.Complaint, CQuestionManger.GetInstance().GetQuestionList()[0].QuestionType);
            UICamera.Click(list.GetChild(0).Find("root").gameObject);
            DMListView thread = contact.Find("ListRoot/ChatItemList").GetComponent<DMListView>();
            Assert.True(Frames(() => 1 == thread.GetCount()));
            Assert.Equal("The music stops", thread.GetChild(0).Find("root/ChatItemRight/GamerMsg").GetComponent<UILabel>().text);
            Assert.Equal("Me", thread.GetChild(0).Find("root/ChatItemRight/GamerName").GetComponent<UILabel>().text);
            contact.Find("root/ChatList/Button/inputbox").GetComponent<UIInput>().value = "Still silent";
            UICamera.Click(contact.Find("root/ChatList/Button/send").gameObject);
            Assert.True(Frames(() => 2 == thread.GetCount() && "Still silent" == thread.GetChild(1).Find("root/ChatItemRight/GamerMsg").GetComponent<UILabel>().text));
            // A reply holding "&" arrives whole.
            contact.Find("root/ChatList/Button/inputbox").GetComponent<UIInput>().value = "Music & sound";
            UICamera.Click(contact.Find("root/ChatList/Button/send").gameObject);
            Assert.True(Frames(() => 3 == thread.GetCount() && "Music & sound" == thread.GetChild(2).Find("root/ChatItemRight/GamerMsg").GetComponent<UILabel>().text));
            // The thread's back shows the list; back again the form, then closes.
            UICamera.Click(contact.Find("root/ChatList/btnBack").gameObject);
            Assert.True(list.gameObject.activeSelf && !thread.gameObject.activeSelf);
            UICamera.Click(contact.Find("root/btnClose").gameObject);
            Assert.True(contact.Find("root/SubmitUI").gameObject.activeSelf && !list.gameObject.activeSelf);
            UICamera.Click(contact.Find("root/btnClose").gameObject);
            Assert.False(contact.gameObject.activeSelf);
        }
        finally
        {
            typeof(CNetServerConfig).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    // The new player's guide points at the lobby's buttons one step after another; a step is taken
    // by clicking what it points at, which still does its own work, and the guide ends after the last.
    [Fact]
    public void GuideStepsThrough()
    {
        CUserGuideHelp.GetInstance().ResetGuide();
        Open("p10guide", null, null, true);
        UILabel text = EngineHost.Find("UserGuide/Camera/AnchorCenter/GuidePage/other/Label").GetComponent<UILabel>();
        Assert.True(Frames(() => "Sign in every day" == text.text));
        UICamera.Click(EngineHost.Find(Cam + "/wnd_Main/" + Icons + "btn_Singin"));
        Assert.Equal(enumPersonPage.PersonPage_SignIn, CWndController.GetInstance().ActivePage);
        UICamera.Click(EngineHost.Find(Cam + "/topShared/uiRootMin/anchorLT/btn_return"));
        Assert.True(Frames(() => "Your tasks" == text.text));
        UICamera.Click(EngineHost.Find(Cam + "/wnd_Main/" + Icons + "btn_Task"));
        Assert.Equal(enumPersonPage.PersonPage_Task, CWndController.GetInstance().ActivePage);
        Assert.True(CUserGuideHelp.GetInstance().CheckStepOver(0));
    }

    // The lobby's sign-in icon opens the month's days: today is signed on opening, its cell stamped.
    [Fact]
    public void SignInIconStampsToday()
    {
        int roses = CPropManager.GetInstance().GetPropAmount(30001);
        GameObject wnd = Open("p10sign", Icons + "btn_Singin", enumPersonPage.PersonPage_SignIn);
        Assert.True(Frames(() => CActivityManager.GetInstance().GetActivityDetail(13) is CSignInNewActivity s && s.nSignInDay == 1 && !s.bIsSignIn));
        DMListView days = wnd.transform.Find("wndlist/CellList").GetComponent<DMListView>();
        Assert.Equal(1, days.GetCount());
        Assert.True(Frames(() => days.GetChild(0).Find("box1/zhang").gameObject.activeSelf));
        // A day's box opens its award's detail; its close hides it.
        GameObject detail = wnd.transform.Find("panel/itemDesc/PropName").gameObject;
        Assert.False(detail.activeSelf);
        UICamera.Click(days.GetChild(0).Find("box1").gameObject);
        Assert.True(detail.activeSelf);
        Assert.Equal("Rose", detail.transform.Find("uiRootMin/GameObject/NR/NR/title/BT").GetComponent<UILabel>().text);
        UICamera.Click(detail.transform.Find("uiRootMin/GameObject/btnClose").gameObject);
        Assert.False(detail.activeSelf);
        // A make-up sign-in, confirmed, signs a missed day: the next cell is stamped. Each pays its row's Roses (1, then 2).
        UICamera.Click(wnd.transform.Find("panel/uiRootMin/root/Jianglismbtn").gameObject);
        EngineHost.Frames(3);
        UICamera.Click(EngineHost.Find(Cam + "/wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK"));
        Assert.True(Frames(() => days.GetChild(0).Find("box2/zhang").gameObject.activeSelf));
        Assert.True(Frames(() => roses + 3 == CPropManager.GetInstance().GetPropAmount(30001)));
    }

    // The treasure wheel shows its fourteen goods; a draw the role cannot pay for (a new role has
    // no diamonds, the store never charges) is not made; with the diamonds of the first online
    // award it is, and its prize shows; the wheel's shop opens on its first page, with the crystals the draw earned,
    // and a good bought there with them lands in the bag; bought again, above the crystals left, it is refused with a hint.
    [Fact]
    public void LotteryDrawsWithAwardedDiamondsAndItsShopSellsForCrystals()
    {
        Open("p10lottery", Icons + "btn_Lottery", null);
        if (CWndController.GetInstance().ActivePage == enumPersonPage.PersonPage_LotterySelect)
        {
            UICamera.Click(EngineHost.Find(Cam + "/wnd_LotterySelect/uiRootMin/button/button2"));
        }
        EngineHost.Frames(2);
        Assert.Equal(enumPersonPage.PersonPage_Indiana, CWndController.GetInstance().ActivePage);
        Transform wheel = EngineHost.Find(Cam + "/wnd_Indiana/uiRootMin/left").transform;
        Assert.True(Frames(() => CShopConfig.GetInstance().GetName(30001) == wheel.Find("BAO/item14/name/name").GetComponent<UILabel>().text));
        Assert.Equal(CShopConfig.GetInstance().GetName(10001), wheel.Find("BAO/item1/name/name").GetComponent<UILabel>().text);
        UICamera.Click(wheel.Find("middle/BUTTON 1").gameObject);
        Frames(() => false);
        Assert.False(EngineHost.Find(Cam + "/wnd_Indiana/uiRootMin/result").activeSelf);
        GainDiamonds();
        UICamera.Click(wheel.Find("middle/BUTTON 1").gameObject);
        Transform result = EngineHost.Find(Cam + "/wnd_Indiana/uiRootMin/result").transform;
        Assert.True(Frames(() => result.gameObject.activeSelf));
        Assert.Equal(CShopConfig.GetInstance().GetName(10001), result.Find("item3/name/name").GetComponent<UILabel>().text);
        Assert.Equal(7, CPropManager.GetInstance().GetAllItemByConfigId(10001, (int)enumPropType.enumPropType_All)[^1].validation);
        Assert.Equal(80, IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0));
        Assert.True(Frames(() => CLotteryNew.enumLotteryState.enumLotteryState_Waiting == CLotteryNew.GetInstance().curState));
        UICamera.Click(wheel.Find("SJSC").gameObject);
        DMListView shop = EngineHost.Find(Cam + "/wnd_LotteryShop/BAO/List").GetComponent<DMListView>();
        Assert.True(Frames(() => 1 == shop.GetCount()));
        UILabel crystals = EngineHost.Find(Cam + "/wnd_LotteryShop/uiRootMin/neirong/yeqian/count").GetComponent<UILabel>();
        Assert.True(Frames(() => "X5" == crystals.text));
        int horns = CPropManager.GetInstance().GetPropAmount(10001);
        UICamera.Click(shop.GetChild(0).transform.Find("Item/btn_buy").gameObject);
        Assert.True(Frames(() => "X0" == crystals.text && horns + 1 == CPropManager.GetInstance().GetPropAmount(10001)));
        UICamera.Click(shop.GetChild(0).transform.Find("Item/btn_buy").gameObject);
        Assert.True(Frames(() => "Not enough crystals for this good." == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text));
        Assert.Equal("X0", crystals.text);
        Assert.Equal(horns + 1, CPropManager.GetInstance().GetPropAmount(10001));
    }

    // The fruit machine, opened from the lobby's lottery button, takes bets on its eight fruits; the
    // server runs it and the result window shows the winnings, the machine the gold now; its history
    // shows the run (every role's and the role's own bets) and its ranking the role's score; its shop's popularity prizes list the mall's goods.
    [Fact]
    public void FruitMachineBetsRunsAndShowsWinningsHistoryAndRanking()
    {
        CFruitMachineCtrllor.GetInstance().OnReset();
        Open("p10fruit", null, null);
        Assert.True(Frames(() => CFruitMachineCtrllor.GetInstance().IsReady()));
        UICamera.Click(EngineHost.Find(Cam + "/wnd_Main/" + Icons + "btn_Lottery"));
        UICamera.Click(EngineHost.Find(Cam + "/wnd_LotterySelect/uiRootMin/button/button1"));
        Transform wnd = EngineHost.Find(Cam + "/wnd_FruitMachine").transform;
        UILabel gold = wnd.Find("ROOT/anchor/GroupMine/photo 1/labalGold").GetComponent<UILabel>();
        Assert.True(Frames(() => "1,000" == gold.text && !wnd.Find("bgBlack/bg").gameObject.activeSelf));
        Assert.Equal(8, wnd.Find("ROOT/anchor/GroupBuy").childCount);
        UICamera.Click(wnd.Find("ROOT/anchor/GroupBuy/1/btn").gameObject);
        UICamera.Click(wnd.Find("ROOT/anchor/GroupMine/buttonStart").gameObject);
        Assert.True(Frames(() => null != EngineHost.Find(Cam + "/wnd_FruitMachineResult")));
        Assert.Equal(string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("fruitResultText"), 500, 1),
            EngineHost.Find(Cam + "/wnd_FruitMachineResult/uiRootMin/success/label/count 3").GetComponent<UILabel>().text);
        Assert.Equal("1,400", gold.text);
        UICamera.Click(wnd.Find("ROOT/anchor/button/btnHistory").gameObject);
        Transform history = EngineHost.Find(Cam + "/wnd_FruitMachineHistory").transform;
        DMListView runs = history.Find("recordListView").GetComponent<DMListView>();
        Assert.True(Frames(() => 1 == runs.GetCount()));
        UICamera.Click(history.Find("main/uiRootMin/button/btnSelfRecord").gameObject);
        Assert.True(Frames(() => 1 == runs.GetCount() && "500" == runs.GetChild(0).transform.Find("root/gold").GetComponent<UILabel>().text));
        // A row of three fruits paid has them a spacing apart about its middle; set again with one, it shows
        // that one only.
        Transform payed = runs.GetChild(0).transform.Find("root/payed");
        CFruitMachineHistoryUnit unit = new CFruitMachineHistoryUnit();
        unit.payedID.AddRange(new[] { 1, 1, 1 });
        runs.GetChild(0).GetComponent<UIHistoryCell_Self>().SetData(0, unit);
        float[] x = Array.ConvertAll(new[] { 0, 1, 2 }, i => payed.Find(CFruitMachineConfig.GetInstance().GetFruitInfo(i).spriteName).localPosition.x);
        Assert.True(x[0] < x[1] && Mathf.Abs(x[1] - x[0] - (x[2] - x[1])) < 0.001f, string.Join(" ", x));
        unit.payedID[1] = unit.payedID[2] = 0;
        runs.GetChild(0).GetComponent<UIHistoryCell_Self>().SetData(0, unit);
        Assert.Equal(1, Array.FindAll(new[] { 0, 1, 2 }, i => payed.Find(CFruitMachineConfig.GetInstance().GetFruitInfo(i).spriteName).gameObject.activeSelf).Length);
        UICamera.Click(history.Find("main/uiRootMin/button/btnClose").gameObject);
        UICamera.Click(wnd.Find("ROOT/anchor/button/btnScore").gameObject);
        DMListView ranks = EngineHost.Find(Cam + "/wnd_IntegralRanking/list").GetComponent<DMListView>();
        Assert.True(Frames(() => 1 == ranks.GetCount()));
        Assert.Equal("p10fruit 1", ranks.GetChild(0).transform.Find("name").GetComponent<UILabel>().text + " "
            + ranks.GetChild(0).transform.Find("integral").GetComponent<UILabel>().text);
        // The machine's shop, its integral mall, shows the popularity prizes: the mall's three goods.
        UICamera.Click(wnd.Find("ROOT/anchor/button/btnShop").gameObject);
        Assert.True(Frames(() => null != EngineHost.Find(Cam + "/wnd_FruitMachineIntegralMall")));
        UICamera.Click(EngineHost.Find(Cam + "/wnd_FruitMachineIntegralMall/uiRootBoth/AnchorRight/popularityPrizeBtn"));
        Assert.True(Frames(() => 3 == EngineHost.Find(Cam + "/wnd_FruitMachinePopAward/list")?.GetComponent<DMListView>().GetCount()));
    }

    // A level gained in the lobby opens the level-up window with the stand-in's awards of that level;
    // the login award offers the first day's grade, which is claimed once and pays its Small Horn into the bag.
    [Fact]
    public void LevelUpAndLoginAwardWindowsOpenAndPay()
    {
        Open("p10level", null, null, true);
        Assert.True(Frames(() => null != CLeveluprewardConfig.GetInstance().GetAwardInfo(2, LevelUpAwardType.Level)));
        IHelp.GetMainRole().GetNetProperty().SetInt("Level", 2);
        Transform up = null;
        Assert.True(Frames(() => null != (up = EngineHost.Find(Cam + "/wnd_LevelUpReward")?.transform) && up.gameObject.activeSelf));
        Assert.Equal("Level 2 reached!", up.Find("root/bg/label").GetComponent<UILabel>().text);
        Assert.Equal(2, up.Find("leveluprewardlist").GetComponent<DMListView>().GetCount());
        UICamera.Click(up.Find("root/closeButton").gameObject);
        EngineHost.Frames(2);
        Assert.Null(EngineHost.Find(Cam + "/wnd_LevelUpReward"));

        UICamera.Click(EngineHost.Find(Cam + "/wnd_Main/" + Icons + "btn_Activity"));
        GameObject wnd = EngineHost.Find(Cam + "/wnd_Activity");
        DMListView list = wnd.transform.Find("innerList/uiNewServerActivities").GetComponent<DMListView>();
        Assert.True(Frames(() => CActivityManager.GetInstance().IsActivityListReady() && list.GetCount() > 8));
        Select(wnd, list, 4);
        CActivityLoginAward login = (CActivityLoginAward)CActivityManager.GetInstance().GetActivityDetail(4);
        Assert.True(Frames(() => login.IsDataReady && 3 == CActivityManager.CommonActivityAwardList.GetCount()));
        Assert.Equal(enumAwardState.DisableAccept, login.GetAwardInfoByIndex(1).AwardState);
        int horns = CPropManager.GetInstance().GetPropAmount(10001);
        UICamera.Click(CActivityManager.CommonActivityAwardList.GetChild(0).Find("btn").gameObject);
        Assert.True(Frames(() => enumAwardState.Accepted == login.GetAwardInfoByIndex(0).AwardState && horns + 1 == CPropManager.GetInstance().GetPropAmount(10001)));
        login.IsDataReady = false;
        CActivityManager.GetInstance().RequestActivityDetail(4);
        Assert.True(Frames(() => login.IsDataReady));
        Assert.Equal(enumAwardState.Accepted, login.GetAwardInfoByIndex(0).AwardState);
    }

    // The pet window shows the role's pet and its model, which a drag turns; the train tab's first view holds the quality's
    // energy and costs; eating spends its energy for a material, its animation (the model hidden) ends at a tap, the model
    // shown again; an energy purchase (it costs diamonds, which the role lacks) is refused; potions raise its level;
    // its name tapped renames it.
    [Fact]
    public void PetShownTurnedEatsEnergyAndAnUnpaidEnergyPurchaseIsRefused()
    {
        CPetManager.GetInstance().IsDataReady = false;
        Open("p10pet", null, null);
        Assert.True(Frames(() => CPetManager.GetInstance().IsDataReady));
        UICamera.Click(EngineHost.Find(Cam + "/wnd_Main/" + Icons + "btn_Pet"));
        Assert.Equal(enumPersonPage.PersonPage_MainPet, CWndController.GetInstance().ActivePage);
        Transform pet = EngineHost.Find(Cam + "/wnd_MainPet").transform, handle = pet.Find("UIPetMain/TrainRoot/HandleRoot/trainHandle");
        UILabel energy = handle.Find("NextQuality 1").GetComponent<UILabel>();
        Assert.True(Frames(() => energy.text.StartsWith("30/")));
        Assert.Equal("30/100", energy.text);
        Assert.Equal(new[] { "10", "20", "30" }, Array.ConvertAll(new[] { "MaterialsOne/EatMaterial", "MaterialsSecond/StudyMaterial", "MaterialsTrd/DrillMaterial" },
            m => handle.Find(m + "/energy").GetComponent<UILabel>().text));
        Assert.Equal("Pet", pet.Find("UIPetMain/Pet/title/PetName").GetComponent<UILabel>().text);
        Assert.True(Frames(() => CPetManager.GetInstance().CurrentSelectedPetObj.IsSubmitAlready));
        Transform model = CPetManager.GetInstance().CurrentSelectedPetObj.GetTransform();
        GameObject root = pet.Find("UIPetMain/Pet/PetModelRoot").gameObject;
        Assert.Equal(180f, model.eulerAngles.y, 1);
        UICamera.hoveredObject = root;
        Input.mousePosition = new Vector3(100f, 100f, 0f);
        Input.SetMouseButton(0, true);
        root.SendMessage("OnPress", true);
        EngineHost.Frames(2);
        Input.mousePosition = new Vector3(200f, 100f, 0f);
        EngineHost.Frames(2);
        root.SendMessage("OnPress", false);
        Input.SetMouseButton(0, false);
        UICamera.hoveredObject = null;
        Assert.NotEqual(180f, model.eulerAngles.y, 1);
        UICamera.Click(pet.Find("UIPetMain/tab/train").gameObject);
        UICamera.Click(handle.Find("MaterialsOne/EatMaterial").gameObject);
        GameObject ani = pet.Find("UIPetMain/Pet/TextureAni").gameObject;
        Assert.True(Frames(() => ani.activeSelf));
        Assert.False(model.gameObject.activeSelf);
        UICamera.Click(ani);
        EngineHost.Frames(11);
        Assert.True(model.gameObject.activeSelf);
        Assert.True(Frames(() => "20/100" == energy.text));
        UICamera.Click(handle.Find("btn_buyEnergy").gameObject);
        Assert.Equal("10", pet.Find("HeartPopPanel/root/Panel/neirong/txt03").GetComponent<UILabel>().text);
        UICamera.Click(pet.Find("HeartPopPanel/root/Panel/btn_buy").gameObject);
        Frames(() => false);
        Assert.Equal("20/100", energy.text);
        // Twelve small potions, paid in diamonds for the bound diamonds the role lacks: refused with a
        // hint while it has no diamonds, then they raise its level.
        UICamera.Click(pet.Find("UIPetMain/tab/upgrade").gameObject);
        foreach (bool paid in new[] { false, true })
        {
            if (paid)
            {
                GainDiamonds();
            }
            UICamera.Click(pet.Find("UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/MedicineLittle").gameObject);
            EngineHost.Find(Cam + "/wnd_Amount/uiRootMin/box3").GetComponent<UIInput>().text = "12";
            UICamera.Click(EngineHost.Find(Cam + "/wnd_Amount/uiRootMin/confirmButton"));
            EngineHost.Frames(3);
            UICamera.Click(EngineHost.Find(Cam + "/wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK"));
            Assert.True(Frames(() => paid ? 2 == CPetManager.GetInstance().GetCurrentSelectPet().Level
                : "Not enough gold or diamonds." == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text));
        }
        UICamera.Click(pet.Find("UIPetMain/Pet/title/PetName").gameObject);
        EngineHost.Find(Cam + "/wnd_ChangeName/Panel/root/Min/Button/Input/inputbox").GetComponent<UILabel>().text = "Fluffy";
        UICamera.Click(EngineHost.Find(Cam + "/wnd_ChangeName/Panel/root/Min/Button/Confirm"));
        Assert.True(Frames(() => "Fluffy" == pet.Find("UIPetMain/Pet/title/PetName").GetComponent<UILabel>().text));
    }

    // The wish fountain shows its free wishes; a free gold wish brings a prize, shown in the result panel. The
    // wishes activity's (38) first grade, tapped, is claimed, and its page stays (the tap is not an activity row's).
    [Fact]
    public void WishMadeAndItsPrizeShown()
    {
        GameObject wnd = Open("p10wish", Icons + "btn_Wish", enumPersonPage.PersonPage_Wish);
        UILabel free = wnd.transform.Find("root0/WndGold/uiRootMin/root/CD/time").GetComponent<UILabel>();
        Assert.True(Frames(() => "Free wishes 5/5" == free.text));
        UICamera.Click(wnd.transform.Find("root0/WndGold/uiRootMin/root/CD/onebutton").gameObject);
        Transform result = wnd.transform.Find("Draw Panel");
        Assert.True(Frames(() => result.gameObject.activeSelf && "Free wishes 4/5" == free.text));
        Assert.Equal("x1", result.Find("panel/boxrootone/box8/count").GetComponent<UILabel>().text);
        UICamera.Click(EngineHost.Find(Cam + "/topShared/uiRootMin/anchorLT/btn_return"));
        EngineHost.Frames(2);
        UICamera.Click(EngineHost.Find(Cam + "/wnd_Main/" + Icons + "btn_Activity"));
        GameObject activity = EngineHost.Find(Cam + "/wnd_Activity");
        DMListView list = activity.transform.Find("innerList/uiNewServerActivities").GetComponent<DMListView>();
        Assert.True(Frames(() => CActivityManager.GetInstance().IsActivityListReady() && list.GetCount() > 1));
        Select(activity, list, 38);
        DMListView grades = CActivityManager.CommonActivityAwardList;
        Assert.True(Frames(() => 2 == grades.GetCount() && EngineHost.Tree(Cam + "/wnd_Activity/innerList/uiCommonAwardList").Contains("\"Claim\"")));
        UICamera.Click(grades.GetChild(0).Find("root/state").gameObject);
        Assert.True(Frames(() => EngineHost.Tree(Cam + "/wnd_Activity/innerList/uiCommonAwardList").Contains("\"Claimed\"")));
        Assert.True(activity.transform.Find("main/uiRootMin/uiActivityPage/activity_38").gameObject.activeSelf);
    }

    // Takes the first online award's 100 diamonds.
    void GainDiamonds()
    {
        CNetHarness.ClaimFirstOnlineAward();
        Assert.True(Frames(() => 100 == IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0)));
    }

    // The activity window's tabs (eActivtyType).
    static readonly string[] s_Tabs = { "Marvellous", "NewPlayer", "NewServer", "Special" };
    const string TabPath = "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/";

    // Clicks the activity's tab, then its row in the list.
    static void Select(GameObject wnd, DMListView list, int id)
    {
        int tab = CActivityManager.GetInstance().GetActivityDetail(id).ActivityType;
        UICamera.Click(wnd.transform.Find(TabPath + s_Tabs[tab]).gameObject);
        EngineHost.Frames(2);
        for (int i = 0; i < list.GetCount(); ++i)
        {
            if (CActivityManager.GetInstance().GetActivityDetailByMainTypeAndIndex(tab, i).ActivityID == id)
            {
                UICamera.Click(list.GetChild(i).gameObject);
                EngineHost.Frames(2);
            }
        }
    }
}
