using Xunit;
using ZaldaDor.Logic;

/// <summary>
/// Part 04b's shop cart (the items and achievements are walked from their windows in Parts 07 and 10).
/// </summary>
[Collection("Engine")]
public class Part04bItemsTests
{
    static CShopItemData Goods(int serverID, int price, int diamond, int amount)
    {
        CShopItemData data = new CShopItemData();
        data.itemServerID = serverID;
        data.itemPrice = price;
        data.itemDiamond = diamond;
        data.itemAmount = amount;
        return data;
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
}
