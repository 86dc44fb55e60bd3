using System;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Tests;

/// <summary>
/// Part 04b's jobs: items, the shop cart and achievements, against the game-server stand-in run
/// in-process on free ports.
/// </summary>
[Collection("Engine")]
public class Part04bItemsTests : IDisposable
{
    CNetHarness m_Harness;

    public Part04bItemsTests()
    {
        // Each test's stand-in numbers its items afresh, so the bag the client kept goes.
        CItemManager.GetInstance().ClearAll();
        CPropManager.GetInstance().ClearAll();
        CPropItemPool.GetInstance().ClearAll();
        m_Harness = new CNetHarness();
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
}
