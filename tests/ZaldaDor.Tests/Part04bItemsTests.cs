using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Tests;

/// <summary>
/// Part 04b's jobs: items, shop, gifts, lottery, fruit machine, workshop, activities, tasks,
/// achievements and recharge, against the game-server stand-in run in-process on free ports.
/// </summary>
[Collection("Engine")]
public class Part04bItemsTests : IDisposable
{
    CNetHarness m_Harness;
    CNetMainLogic m_Net;

    public Part04bItemsTests()
    {
        // Each test's stand-in numbers its items afresh, so the bag the client kept goes.
        CItemManager.GetInstance().ClearAll();
        CPropManager.GetInstance().ClearAll();
        CPropItemPool.GetInstance().ClearAll();
        m_Harness = new CNetHarness();
        m_Net = m_Harness.m_Net;
    }

    public void Dispose()
    {
        m_Harness.Dispose();
    }

    bool Pump(Func<bool> done)
    {
        return m_Harness.Until(done);
    }

    long EnterLobby(string account)
    {
        m_Harness.EnterLobby(account, account, 0);
        return IHelp.GetMainRole().GetUserId();
    }

    long Gold()
    {
        return IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0);
    }

    // Buys goods by config id and waits until the bag holds them.
    void Buy(int configID, int amount)
    {
        long gold = Gold();
        CShopManager.GetInstance().SendBuyRequestToServer(false, configID, amount, 0, 0);
        Assert.True(Pump(() => Gold() < gold));
    }

    static CShopItemData Goods(int serverID, int price, int diamond, int amount)
    {
        CShopItemData data = new CShopItemData();
        data.itemServerID = serverID;
        data.itemPrice = price;
        data.itemDiamond = diamond;
        data.itemAmount = amount;
        return data;
    }

    // The prop table and the shop table load from data/, and each finds its entries by id.
    [Fact]
    public void ItemAndPropConfigsLoadAndFindById()
    {
        Assert.Equal("Rose", CPropManager.GetName(30001));
        Assert.Equal("Blue Coat", CShopConfig.GetInstance().GetName(10700001));
        Assert.Equal("Rose", CShopConfig.GetInstance().GetName(30001));
        Assert.Equal(ItemQuality.USUAL, CShopConfig.GetInstance().GetQualityLevel(10700001));
        Assert.True(CShopConfig.GetInstance().CanEmbed_Gem(10700001));
        Assert.False(CShopConfig.GetInstance().CanEmbed_Gem(11300001));
        Assert.Null(CPropManager.GetLocalProperty(99999));
    }

    // What the server says the role owns lands in the package; a prop is put on and used up.
    [Fact]
    public void PackageListsOwnedItemsOneWornAndUsed()
    {
        EnterLobby("p04bbag");
        Buy(10001, 2);
        Buy(10700001, 1);
        CItemManager.GetInstance().ClearAll();
        CPropManager.GetInstance().ClearAll();
        CPropItemPool.GetInstance().ClearAll();
        cbPackage.ResetRequestState();
        cbPackage.RequestPackageItems();
        Assert.True(Pump(() => 2 == CPropManager.GetInstance().GetPropAmount(10001) && null != CItemManager.GetInstance().GetItemByID(10700001)));

        CPropItem horn = CPropManager.GetInstance().GetPropItem(CPropManager.GetInstance().GetGroup(enumPropType.enumPropType_Function).GetItemByIndex(0));
        Assert.Equal(10001, horn.configID);
        Assert.True(CPropEquipManager.GetInstance().GetEquipPropInfoByConfig(10001).EquipProp(horn.serverID));
        Assert.True(Pump(() => 1 == horn.GetNetProperty().GetInt("EquipState", 0)));

        CPropManager.RequestUseItem(false, horn.serverID, 1);
        Assert.True(Pump(() => 1 == CPropManager.GetInstance().GetPropAmount(10001)));
    }

    // The shop asks for a page of an equip type and for a brand's page; a purchase is answered,
    // and one the role cannot pay for is stopped before it is sent.
    [Fact]
    public void ShopListsPagesBuysAndStopsWhatTheRoleCannotPay()
    {
        EnterLobby("p04bshop");
        List<CShopItemData> coats = new List<CShopItemData>();
        CShopManager.GetInstance().SendRequestNextPageInfoToServer((int)enumShopClothingType.EquipCoat, true);
        Assert.True(Pump(() => CShopManager.GetInstance().GetItems(ref coats, enumShopClothingType.EquipCoat, 0, 9, true) && coats.Count > 0));
        Assert.Equal(10700001, coats[0].modelID);
        Assert.Single(coats);

        BrandData brand = new BrandData();
        brand.ID = "78";
        ShopBrandRegion.GetInstance().AddBrandData(brand);
        List<CShopItemData> brandGoods = new List<CShopItemData>();
        CShopManager.GetInstance().SendRequestNextPageInfoToServer(78, true);
        Assert.True(Pump(() => CShopManager.GetInstance().GetItems(ref brandGoods, (enumShopClothingType)78, 0, 9, true)));
        Assert.Equal(10700002, brandGoods[0].modelID);

        long gold = Gold();
        Assert.False(CurrencyGetManager.CheckCurrencyState(enumCurrencyType.GOLD, (int)gold + 1));
        Buy(10700001, 1);
        Assert.Equal(gold - 300, Gold());
    }

    // The cart merges goods of one server id, splits a row past 999, removes rows and keeps
    // both totals.
    [Fact]
    public void ShopCartAddsRemovesAndTotals()
    {
        CShopCartManager cart = CShopCartManager.GetInstance();
        cart.Clear();
        cart.Push(Goods(1, 300, 0, 1));
        cart.Push(Goods(3, 0, 50, 2));
        cart.Push(Goods(1, 300, 0, 1));
        Assert.Equal(2, cart.GetCount());
        Assert.Equal(600, cart.GetTotalPrice());
        Assert.Equal(100, cart.GetTotalDiamond());
        cart.Remove(0);
        Assert.Equal(1, cart.GetCount());
        Assert.Equal(0, cart.GetTotalPrice());
        cart.Push(Goods(3, 0, 50, 998));
        Assert.Equal(2, cart.GetCount());
        Assert.Equal(999, cart.GetItem(0).itemAmount);
        Assert.Equal(1, cart.GetItem(1).itemAmount);
        Assert.Equal(50000, cart.GetTotalDiamond());
    }

    // Roses the sender lacks are bought as they are sent to a friend.
    [Fact]
    public void GiftBoughtAndSentToAFriend()
    {
        long friendID = EnterLobby("p04bfriend");
        m_Net.Close();
        m_Net.Link("127.0.0.1", m_Harness.m_Server.TcpPort);
        Assert.True(Pump(() => enumNetState.enumNetStateLinked == m_Net.GetNetState()));
        EnterLobby("p04bgiver");
        CGiftManager gifts = CGiftManager.GetInstance();
        gifts.SetTarget("p04bfriend", friendID);
        gifts.SetActiveGift(enumGift.GIFT_ROSE);
        gifts.SetSendCount(3);
        long gold = Gold();
        CDataArray request = new CDataArray();
        request.Push((int)CustomClient.CustomClient_Give_Gift);
        request.Push(gifts.GetTargetUserID());
        request.Push((int)gifts.GetActiveGift());
        request.Push(gifts.GetSendCount());
        request.Flush();
        Assert.True(Pump(() => Gold() == gold - 60));
    }

    // The lottery wheel is listed, drawn, and the draw shows in the winners' log.
    [Fact]
    public void LotteryDrawsAndLogs()
    {
        EnterLobby("p04blottery");
        CLottery lottery = CLottery.GetInstance();
        lottery.RequestAwardListInfo();
        Assert.True(Pump(() => lottery.IsAwardListOK));
        Assert.Equal(10001, lottery.GetAwardInfo(0)._goodsId);
        lottery.RequestLotteryResult();
        Assert.True(Pump(() => 1 == lottery.GetCurrentLotteryCount()));
        Assert.Equal(0, lottery.GetCurDiceIndex());
        Assert.Equal(10001, lottery.GetAwardID());
        lottery.RequestAwardGetInfo();
        Assert.True(Pump(() => lottery.IsInfoOK));
        Assert.Equal("p04blottery", lottery.GetShowInfo(0).player_name);
        Assert.Equal("Small Horn", lottery.GetShowInfo(0).item_name);
    }

    // The fruit machine takes the role, runs with a bet and pays out as the server answers.
    [Fact]
    public void FruitMachineBetsAndPaysOut()
    {
        EnterLobby("p04bfruit");
        CFruitMachineCtrllor fruit = CFruitMachineCtrllor.GetInstance();
        fruit.OnReset();
        Assert.False(fruit.IsReady());
        Assert.True(Pump(() => fruit.IsReady()));
        Assert.True(fruit.CallServerInOut(true));
        Assert.True(Pump(() => CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallJoin_SUCCESS == fruit.GetFruitMachineState().Data));
        long gold = Gold();
        Assert.False(fruit.CallServerRun(new List<int> { 100 }));
        Assert.True(fruit.CallServerRun(new List<int> { 100, 0, 0, 0, 0, 0, 0, 0 }));
        Assert.True(Pump(() => CFruitMachineCtrllor.enumFruitMachineState.State_ServerResult == fruit.GetFruitMachineState().Data));
        Assert.Equal(500, fruit.GetFruitIssueResult().resultGold);
        Assert.Equal(gold - 100 + 500, fruit.GetFruitIssueResult().curGold);
        Assert.True(fruit.GetFruitIssueResult().resultArray[0]);
    }

    // Fragments bought are composed into a coat by its blueprint, and the coat is taken apart.
    [Fact]
    public void FragmentsComposedAndDecomposed()
    {
        EnterLobby("p04bworkshop");
        Buy(80001, 1);
        Buy(80101, 3);
        CFragmentManager workshop = CFragmentManager.GetInstance();
        Assert.Null(workshop.GetFormula(80001));
        Assert.True(Pump(() => null != workshop.GetFormula(80001)));
        Assert.Equal(3, workshop.GetFragmentNeedCount(80001, 80101));
        workshop.RequestCompose(80001, 1);
        Assert.True(Pump(() => null != CItemManager.GetInstance().GetItemByID(10700001)));
        Assert.Equal(0, CPropManager.GetInstance().GetPropAmount(80101));
        workshop.RequestDecompose(CItemManager.GetInstance().GetItemByID(10700001).serverID);
        Assert.True(Pump(() => 3 == CPropManager.GetInstance().GetPropAmount(80101)));
        Assert.Null(CItemManager.GetInstance().GetItemByID(10700001));
    }

    // An activity's award is claimed once; a second claim the server refuses leaves it taken.
    [Fact]
    public void ActivityAwardClaimedOnceNotTwice()
    {
        EnterLobby("p04bactivity");
        CActivityManager activities = CActivityManager.GetInstance();
        activities.RequestActivityList();
        Assert.True(Pump(() => activities.IsActivityListReady()));
        CActivityManager.CurrentActivityID = 6;
        activities.RequestActivityDetail(6);
        CActivityFirstWinAward firstWin = (CActivityFirstWinAward)activities.GetActivityDetail(6);
        Assert.True(Pump(() => firstWin.IsDataReady));
        Assert.Equal((int)enumAwardState.EnableAccept, firstWin.AwardState);
        activities.AcceptAward();
        Assert.True(Pump(() => (int)enumAwardState.Accepted == firstWin.AwardState));
        firstWin.IsNewUpdate = false;
        activities.AcceptAward();
        activities.RequestActivityDetail(6);
        Assert.True(Pump(() => firstWin.IsNewUpdate));
        Assert.Equal((int)enumAwardState.Accepted, firstWin.AwardState);
    }

    // Signing in marks today: it can no longer sign, and the day is counted.
    [Fact]
    public void SignInMarksToday()
    {
        EnterLobby("p04bsign");
        CActivityManager activities = CActivityManager.GetInstance();
        activities.RequestActivityList();
        Assert.True(Pump(() => activities.IsActivityListReady()));
        CActivityManager.CurrentActivityID = 9;
        activities.RequestActivityDetail(9);
        CSignActivity sign = (CSignActivity)activities.GetActivityDetail(9);
        Assert.True(Pump(() => sign.IsDataReady && sign.EnableSign));
        activities.AcceptAward();
        Assert.True(Pump(() => !sign.EnableSign));
        sign.IsDataReady = false;
        activities.RequestActivityDetail(9);
        Assert.True(Pump(() => sign.IsDataReady));
        Assert.False(sign.EnableSign);
        Assert.Equal(1, sign.HasSignedDays);
    }

    // The shop task advances with a purchase, and its award is taken.
    [Fact]
    public void TaskProgressesAndAwards()
    {
        CTaskManager tasks = CTaskManager.GetInstance();
        tasks.ClearAll();
        EnterLobby("p04btask");
        Assert.True(Pump(() => null != tasks.FindTaskItem(enumTaskType.enumTaskType_Main, 102)));
        CTaskItem task = tasks.FindTaskItem(enumTaskType.enumTaskType_Main, 102);
        Assert.False(task.IfDone);
        Assert.False(task.DoGetAward(0));
        Buy(10001, 1);
        Assert.True(Pump(() => task.IfDone));
        Assert.True(task.DoGetAward(0));
        Assert.True(Pump(() => null == tasks.FindTaskItem(enumTaskType.enumTaskType_Main, 102)));
    }

    // An achievement is listed completed and not yet awarded; its award taken changes its state.
    [Fact]
    public void AchievementStateFollowsTheServer()
    {
        long userID = EnterLobby("p04bach");
        CAchievementDataMgr achievements = CAchievementDataMgr.GetInstance();
        achievements.RequestAchItemList(userID);
        Assert.True(Pump(() => null != achievements.GetMainRoleList()));
        CAchItem done = achievements.GetMainRoleList().FindItemByID(1001);
        Assert.True(done.isComp);
        Assert.False(done.IsGot);
        Assert.False(achievements.GetMainRoleList().FindItemByID(1002).isComp);
        CAchievementMgr.GetInstance().SetCurGroup(enumGroupType.enumGroupType_growth);
        CAchievementMgr.GetInstance().SetActiveItem(0);
        Assert.Same(done, CAchievementMgr.GetInstance().GetActiveData());
        CAchievementMgr.GetInstance().OnDrawAward();
        Assert.True(Pump(() => done.IsGot));
    }

    // The recharge goods come from the config; a purchase goes to the store, which answers
    // unpaid: no diamonds come of it.
    [Fact]
    public void RechargeListsGoodsAndTheStoreAnswersUnpaid()
    {
        EnterLobby("p04brecharge");
        Assert.Equal(3, CRechargeConfig.GetUnitCount());
        CRechargeUnit unit = CRechargeConfig.GetUnitByID(2);
        Assert.Equal(300, unit.DiamondCount);
        CPriroNorApi store = new GameObject("prironorApi").AddComponent<CPriroNorApi>();
        try
        {
            store.SetEnable(true);
            CRechargeManager.GetInstance().ProcessRecharge(unit);
            for (int i = 0; i < 20; ++i)
            {
                CRoot.GetInstance().GetNetService().OnUpdate();
            }
            Assert.Equal(0, IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0));
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(store.gameObject);
        }
    }
}
