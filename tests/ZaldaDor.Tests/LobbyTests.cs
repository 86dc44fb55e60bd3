using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Tests;
using static ZaldaDor.Tests.CNetHarness;

/// <summary>
/// The lobby jobs: the lobby scene and the windows its buttons open, clicked as the start clicks
/// them, against the game-server stand-in run in-process on free ports.
/// </summary>
[Collection("Engine")]
public class LobbyTests : IDisposable
{
    const string Cam = "UI Root/Camera";
    CNetHarness m_Harness;

    public LobbyTests()
    {
        // Each test's stand-in numbers its items and counts its sales afresh, so the bag and the shop
        // pages the client kept go.
        CItemManager.GetInstance().ClearAll();
        CShopManager.GetInstance().ClearAll();
        CPropManager.GetInstance().ClearAll();
        CPropItemPool.GetInstance().ClearAll();
        m_Harness = new CNetHarness();
        CScenes.Register();
    }

    public void Dispose()
    {
        CWndController.GetInstance().Clear();
        // The workshop keeps the formulas it was told, the contribution shop its goods and window;
        // others' tests ask for them afresh.
        foreach (System.Type t in new System.Type[] { typeof(CFragmentManager), typeof(ContriShopManager) })
        {
            t.GetField("s_Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
        m_Harness.Dispose();
    }

    static void Click(string path)
    {
        GameObject go = EngineHost.Find(Cam + "/" + path);
        Assert.NotNull(go);
        Tap(go);
    }

    // The lobby shows the main page and the role's gold in the top bar's currency window; its
    // buttons open their windows; the shop's small shop and its page 71 show the special offers.
    [Fact]
    public void LobbyMainPageShowsRoleAndButtonsOpenWindows()
    {
        m_Harness.EnterLobbyScene("p07lobby");
        CWndController wnd = CWndController.GetInstance();
        Assert.True(Frames(1, () => enumPersonPage.PersonPage_Main == wnd.ActivePage));
        Assert.True(Frames(1, () => "1,000" == EngineHost.Find(Cam + "/topShared/uiRootMin/anchorRT/gold/Label_Gold").GetComponent<UILabel>().text));
        Click("wnd_Main/btn_shop");
        Assert.True(Frames(3, () => enumPersonPage.PersonPage_SmallShop == wnd.ActivePage));
        Assert.True(Frames(3, () => EngineHost.Tree(Cam + "/wnd_SmallShop/LimitRoot").Contains("Label_Remaining \"5 left\"")));
        Assert.Contains("Label_Price \"32\"", EngineHost.Tree(Cam + "/wnd_SmallShop/ForsaleRoot"));
        // Two of the limited offer bought from its cart: the open small shop, then page 71, show two fewer left.
        const string offer = "wnd_SmallShop/LimitRoot/Controler/item0";
        Click(offer);
        Click(offer + "/root/itemUIRoot/activeRoot/Btn_shopcart");
        Frames(2);
        Click("wnd_Amount/uiRootMin/addButton");
        Click("wnd_Amount/uiRootMin/confirmButton");
        Frames(2);
        Click("wnd_Balance/uiRootMin/btn_ok");
        Assert.True(Frames(3, () => 840 == Gold()));
        Assert.True(Frames(3, () => EngineHost.Tree(Cam + "/wnd_SmallShop/LimitRoot").Contains("Label_Remaining \"3 left\"")));
        // The offer, shown again after the sale, keeps one effect under its background.
        Assert.Equal(1, EngineHost.Find(Cam + "/" + offer + "/root/Background").transform.Cast<Transform>().Count(t => "1268" == t.name));
        Click("wnd_SmallShop/Panel/uiRootMin/closebutton/btn");
        Assert.True(Frames(3, () => enumPersonPage.PersonPage_Shop == wnd.ActivePage));
        Click("wnd_Shop/anchorRight/WndListShop/PageGroup/Head_Mark_activity");
        Assert.True(Frames(3, () => EngineHost.Tree(Cam + "/wnd_Shop/anchorRight/WndListShop/PanelListView").Contains("\"Star Jewel II\"")));
        Assert.Contains("Label_Remaining \"3 left\"", EngineHost.Tree(Cam + "/wnd_Shop/anchorRight/WndListShop/PanelListView"));
        Click("topShared/uiRootMin/anchorLT/btn_return");
        Assert.True(Frames(3, () => enumPersonPage.PersonPage_Main == wnd.ActivePage));
        Click("wnd_Main/btn_package");
        Assert.True(Frames(3, () => enumPersonPage.PersonPage_MyPackage == wnd.ActivePage));
    }

    // The shop lists the server's goods in rows, props on the tool tab with their price; a good
    // clicked shows its buttons; the cart button asks the amount, the balance buys it (the top bar's
    // gold goes down), and an amount the role cannot pay for is stopped there. The tab's list, dragged
    // up a row, shows its fourth row, the tab's 10th good (a page is 9: the list asked for the next).
    // The gift pack's detail shows what it holds (page 141): its goods and counts, four to a row.
    [Fact]
    public void ShopBuysAGoodAndStopsWhatTheRoleCannotPay()
    {
        m_Harness.EnterLobbyScene("p07shop");
        Click("wnd_Main/btn_shop");
        Click(Tools);
        const string good = "wnd_Shop/anchorRight/WndListShop/PanelListView/Controler/item0/000/Btn0";
        Assert.True(Frames(0, () => Gold() > 0 && null != EngineHost.Find(Cam + "/" + good + "/itemUIRoot/Label_Name")));
        Assert.Contains("\"Rose\"", EngineHost.Tree(Cam + "/" + good + "/itemUIRoot/Label_Name"));
        // Pressed at the clip's middle, moved 200 up (10 a frame, too slow for a flick), released.
        Drag(320, 520);
        Transform fourth = EngineHost.Find(Cam + "/wnd_Shop/anchorRight/WndListShop/PanelListView/Controler/item3").transform;
        Assert.True(Frames(0, () => "Star Jewel I" == fourth.Find("000/Btn0/itemUIRoot/Label_Name")?.GetComponent<UILabel>().text));
        // The row's top shows in the list's clip (600 high about its middle): it stood at its bottom edge.
        float top = fourth.localPosition.y + fourth.parent.localPosition.y;
        Assert.True(-300f < top && top <= 300f, top.ToString());
        Assert.Equal("20", EngineHost.Find(Cam + "/" + good + "/itemUIRoot/Label_Price").GetComponent<UILabel>().text);
        const string pack = "wnd_Shop/anchorRight/WndListShop/PanelListView/Controler/item2/000/Btn2", row = Cam + "/wnd_GiftPreview/GiftList/Controler/item0/";
        Assert.True(Frames(0, () => EngineHost.Tree(Cam + "/" + pack + "/itemUIRoot/Label_Name").Contains("\"Dance Gift Pack\"")));
        Click(pack);
        Click(pack + "/itemUIRoot/activeRoot/Btn_detail");
        Assert.True(Frames(0, () => "2" == EngineHost.Find(row + "box1/count")?.GetComponent<UILabel>().text));
        Assert.Equal("5 1", EngineHost.Find(row + "box2/count").GetComponent<UILabel>().text + " " + EngineHost.Find(row + "box3/count").GetComponent<UILabel>().text);
        Assert.False(EngineHost.Find(row + "box4").activeSelf);
        Click("wnd_GiftPreview/uiRootMin/btnClose");
        long gold = Gold();
        int roses = CPropManager.GetInstance().GetPropAmount(30001);
        BuyFromCart(good, false);
        Assert.True(Frames(0, () => roses < CPropManager.GetInstance().GetPropAmount(30001) && Gold() < gold));
        Assert.Equal(gold - 20, Gold());
        Assert.True(Frames(0, () => (gold - 20).ToString("N0") == EngineHost.Find(Cam + "/topShared/uiRootMin/anchorRT/gold/Label_Gold").GetComponent<UILabel>().text));
        BuyFromCart(good, true);
        Frames(10);
        Assert.Equal(enumPersonPage.PersonPage_Blance, CWndController.GetInstance().ActivePage);
        Assert.Equal(gold - 20, Gold());
    }

    const string Tools = "wnd_Shop/anchorRight/WndListShop/PageGroup/Head_Mark_Tool";

    static long Gold()
    {
        return IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0);
    }

    // A good's cart button, its amount (one, or as many as may be) and the balance's OK.
    void BuyFromCart(string good, bool max)
    {
        Click(good);
        Click(good + "/itemUIRoot/activeRoot/Btn_shopcart");
        Frames(2);
        Assert.Equal(enumPersonPage.PersonPage_Amount, CWndController.GetInstance().ActivePage);
        if (max)
        {
            Click("wnd_Amount/uiRootMin/button_Max");
        }
        Click("wnd_Amount/uiRootMin/confirmButton");
        Frames(2);
        Click("wnd_Balance/uiRootMin/btn_ok");
    }

    // The package lists the items the server says the role owns, by tab (a coat bought for its 7 days); a coat clicked is put on
    // (the fashion rise shows the fashion stars) and clicked again taken off; a prop clicked is put
    // on, its use button uses one.
    [Fact]
    public void PackageWearsTakesOffAndUsesItems()
    {
        m_Harness.EnterLobbyScene("p07bag");
        typeof(FashionStarsManager).GetField("s_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        CShopManager.GetInstance().SendBuyRequestToServer(false, 10700001, 1, 0, 0);
        CShopManager.GetInstance().SendBuyRequestToServer(false, 10001, 2, 0, 0);
        Assert.True(Frames(0, () => 2 == CPropManager.GetInstance().GetPropAmount(10001)));
        // The bag the client kept goes, as at a new login: the window asks the server's list.
        CItemManager.GetInstance().ClearAll();
        CPropManager.GetInstance().ClearAll();
        CPropItemPool.GetInstance().ClearAll();
        cbPackage.ResetRequestState();
        Click("wnd_Main/btn_package");
        const string item = "wnd_MyPackage/anchorRight/PanelListView/Controler/item0/Btn0";
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/" + item + "/itemUIRoot/Label_Name")));
        Assert.Contains("\"Blue Coat\"", EngineHost.Tree(Cam + "/" + item + "/itemUIRoot/Label_Name"));
        Assert.Equal("7 days", EngineHost.Find(Cam + "/" + item + "/itemUIRoot/Label_DayLeft").GetComponent<UILabel>().text);
        GameObject worn = EngineHost.Find(Cam + "/" + item + "/itemUIRoot/Equiped");
        Click(item);
        Assert.True(Frames(0, () => worn.activeSelf && true == EngineHost.Find(Cam + "/wnd_FashionStars")?.activeSelf));
        Click(item);
        Assert.True(Frames(0, () => !worn.activeSelf));
        Click("wnd_MyPackage/anchorRight/PageGroup/Head_Mark_Tool");
        Frames(5);
        Click(item);
        Assert.True(Frames(0, () => EngineHost.Find(Cam + "/" + item + "/itemUIRoot/Equiped").activeSelf));
        Click(item + "/itemUIRoot/activeRoot/Btn_use");
        Assert.True(Frames(0, () => 1 == CPropManager.GetInstance().GetPropAmount(10001)));
    }

    // A role with that many of a prop bought in the shop opens the package on its tool tab.
    void OpenToolTabWith(string account, int configID, int count)
    {
        m_Harness.EnterLobbyScene(account);
        CShopManager.GetInstance().SendBuyRequestToServer(false, configID, count, 0, 0);
        Assert.True(Frames(0, () => count == CPropManager.GetInstance().GetPropAmount(configID)));
        Click("wnd_Main/btn_package");
        Frames(5);
        Click("wnd_MyPackage/anchorRight/PageGroup/Head_Mark_Tool");
    }

    // A prop recycled from the package's tool tab leaves the bag and pays the amount page's 100 gold
    // each: one of two horns leaves one, the last one leaves no row.
    [Fact]
    public void PackageRecyclesAPropForGold()
    {
        OpenToolTabWith("p07recycle", 10001, 2);
        const string item = "wnd_MyPackage/anchorRight/PanelListView/Controler/item0/Btn0";
        for (int left = 1; left >= 0; --left)
        {
            long gold = Gold();
            Click(item);
            Click(item + "/itemUIRoot/activeRoot/Btn_recycle");
            Frames(2);
            Click("wnd_Amount/uiRootMin/confirmButton");
            Frames(2);
            Click("wnd_Balance/uiRootMin/btn_ok");
            Assert.True(Frames(0, () => left == CPropManager.GetInstance().GetPropAmount(10001) && gold + 100 == Gold()));
        }
        Assert.True(Frames(0, () => !EngineHost.Find(Cam + "/" + item + "/itemUIRoot").activeSelf));
    }

    // A timed coat's renew button in the bag opens the renew box with its name, days and cost; OK pays the cost and adds the days.
    [Fact]
    public void TimedCoatRenewedFromTheBag()
    {
        m_Harness.EnterLobbyScene("p07renew");
        CShopManager.GetInstance().SendBuyRequestToServer(false, 10700001, 1, 0, 0);
        Assert.True(Frames(0, () => 700 == Gold()));
        Click("wnd_Main/btn_package");
        const string item = "wnd_MyPackage/anchorRight/PanelListView/Controler/item0/Btn0", box = "Wnd_RenewBox/uiRootMin/uiRoot/";
        Assert.True(Frames(0, () => "7 days" == EngineHost.Find(Cam + "/" + item + "/itemUIRoot/Label_DayLeft")?.GetComponent<UILabel>().text));
        Click(item);
        Click(item + "/itemUIRoot/activeRoot/Btn_shopcart");
        Assert.True(Frames(0, () => "300" == EngineHost.Find(Cam + "/" + box + "content/Information/GameObject/renew_cost")?.GetComponent<UILabel>().text));
        Assert.Equal("Blue Coat (7 days)", EngineHost.Find(Cam + "/" + box + "content/Information/goods_name").GetComponent<UILabel>().text);
        Click(box + "Button/btnOK");
        Assert.True(Frames(0, () => "14 days" == EngineHost.Find(Cam + "/" + item + "/itemUIRoot/Label_DayLeft").GetComponent<UILabel>().text && 400 == Gold()));
    }

    // A rose is sent from the shop to a followed role: the gift button opens the send window, the
    // role is picked from the followed list, the count chosen and the present confirmed; the sender
    // pays.
    [Fact]
    public void GiftBoughtInTheShopAndSentToAFollowedRole()
    {
        m_Harness.EnterLobby("p07friend", "p07friend", 0);
        long friendID = IHelp.GetMainRole().GetUserId();
        m_Harness.m_Net.Close();
        m_Harness.m_Net.Link("127.0.0.1", m_Harness.m_Server.TcpPort);
        Assert.True(m_Harness.Pump(enumNetState.enumNetStateLinked));
        m_Harness.EnterLobbyScene("p07giver");
        CDataArray follow = new CDataArray();
        follow.Push((int)enumChatOption.enumAddFocusMember);
        follow.Push(friendID);
        follow.Flush();
        Click("wnd_Main/btn_shop");
        Click(Tools);
        const string good = "wnd_Shop/anchorRight/WndListShop/PanelListView/Controler/item0/000/Btn0";
        Assert.True(Frames(0, () => Gold() > 0 && null != EngineHost.Find(Cam + "/" + good + "/itemUIRoot/Label_Name")));
        long gold = Gold();
        Click(good);
        Click(good + "/itemUIRoot/activeRoot/Btn_gift");
        Frames(5);
        Assert.Equal(enumPersonPage.PersonPage_SendEquip, CWndController.GetInstance().ActivePage);
        Click("Wnd_SendEquip/subWnd_main/uiRootMin/label/btnFocused");
        const string targets = Cam + "/Wnd_SendEquip/subWnd_TargetList";
        Assert.True(Frames(0, () => null != EngineHost.Find(targets + "/Controler/item0/root/lblName")));
        EngineHost.Find(targets).GetComponent<DMListView>().SetActive(0);
        Assert.True(Frames(0, () => enumPersonPage.PersonPage_Amount == CWndController.GetInstance().ActivePage));
        Assert.Equal("p07friend", shopSendGiftTarget.GetInstance().TargetUserName);
        Click("wnd_Amount/uiRootMin/confirmButton");
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/wnd_MessageBox")));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(0, () => Gold() == gold - 20));
        // The sender is told of the present in a box of its own.
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/wnd_MessageBox") && EngineHost.Tree(Cam + "/wnd_MessageBox").Contains("p07giver sent Rose X 1 to p07friend.")));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnClose");
    }

    // A rename card used from the package opens the name window; the name typed there is the
    // role's new name.
    [Fact]
    public void NameChangedWithARenameCardFromThePackage()
    {
        OpenToolTabWith("p07name", 6, 1);
        const string item = "wnd_MyPackage/anchorRight/PanelListView/Controler/item0/Btn0";
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/" + item + "/itemUIRoot/Label_Name")));
        Click(item);
        Click(item + "/itemUIRoot/activeRoot/Btn_use");
        Frames(2);
        Assert.Equal(enumPersonPage.PersonPage_ChangeName, CWndController.GetInstance().ActivePage);
        EngineHost.Find(Cam + "/wnd_ChangeName/Panel/root/Min/Button/InputRandom/inputbox").GetComponent<UILabel>().text = "P07New";
        Click("wnd_ChangeName/Panel/root/Min/Button/Confirm");
        Assert.True(Frames(0, () => "P07New" == IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "")));
    }

    // A setting turned over in the settings window is kept when the window closes.
    [Fact]
    public void SystemSettingChangedAndKept()
    {
        m_Harness.EnterLobbyScene("p07set");
        Click("wnd_Main/btn_systemSet");
        Frames(3);
        bool midi = IHelp.GetAccManager().IfPlayMidi();
        Click("wnd_SystemSet/Root/anchorCenter/cb_Midi");
        Click("topShared/uiRootMin/anchorLT/btn_return");
        Frames(3);
        Assert.Equal(midi ? 0 : 1, PlayerPrefs.GetInt("acc_playMidi", -1));
    }

    // The workshop, from the lobby's button and its entrance: a blueprint chosen in the list shows
    // its fragments (owned/needed) and is composed into a coat; on the other tab the coat chosen shows
    // what it gives and is taken apart; on the upgrade tab three Star Dust chosen make one Bright Star Dust.
    [Fact]
    public void FragmentsComposedAndDecomposedInTheWorkshop()
    {
        m_Harness.EnterLobbyScene("p07frag");
        CShopManager.GetInstance().SendBuyRequestToServer(false, 80001, 1, 0, 0);
        CShopManager.GetInstance().SendBuyRequestToServer(false, 80101, 3, 0, 0);
        Assert.True(Frames(0, () => 3 == CPropManager.GetInstance().GetPropAmount(80101)));
        Click("wnd_Main/btn_workShop");
        Frames(2);
        Click("wnd_WorkShopSelect/uiRootMin/icon/icon1");
        Frames(2);
        Assert.Equal(enumPersonPage.PersonPage_WorkShop, CWndController.GetInstance().ActivePage);
        const string shop = Cam + "/wnd_WorkShop/subWnd_";
        EngineHost.Find(shop + "Compose/BlueprintList").GetComponent<DMListView>().SetActive(0);
        Assert.Equal(80001, CFragmentManager.GetInstance().SelectedPrintID);
        Assert.True(Frames(0, () => null != CFragmentManager.GetInstance().GetFormula(80001, false)));
        Assert.True(Frames(0, () => "3/3" == EngineHost.Find(shop + "Compose/subWnd_Main/top/MaterialLeft/count").GetComponent<UILabel>().text));
        Click("wnd_WorkShop/subWnd_Compose/subWnd_Main/btnCompose");
        Assert.True(Frames(0, () => null != CItemManager.GetInstance().GetItemByID(10700001)));
        Assert.Equal(0, CPropManager.GetInstance().GetPropAmount(80101));
        Click("wnd_WorkShop/subWnd_Common/btnTabDecompose");
        Frames(2);
        EngineHost.Find(shop + "Decompose/EquipItemList").GetComponent<DMListView>().SetActive(0);
        Assert.True(Frames(0, () => EngineHost.Tree(shop + "Decompose/subWnd_Main/product_0").Contains("\"Coat Fragment\"")));
        Click("wnd_WorkShop/subWnd_Decompose/subWnd_Main/btnDecompose");
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/wnd_MessageBox")));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(0, () => 3 == CPropManager.GetInstance().GetPropAmount(80101)));
        Assert.Null(CItemManager.GetInstance().GetItemByID(10700001));
        CShopManager.GetInstance().SendBuyRequestToServer(false, 70011, 3, 0, 0);
        Assert.True(Frames(0, () => 3 == CPropManager.GetInstance().GetPropAmount(70011)));
        Click("wnd_WorkShop/subWnd_Common/btnTabHeCheng");
        Frames(2);
        EngineHost.Find(shop + "HeCheng/HeChengList").GetComponent<DMListView>().SetActive(0);
        Assert.True(Frames(0, () => null != CFragmentManager.GetInstance().GetFormula(70021, false)));
        Click("wnd_WorkShop/subWnd_HeCheng/subWnd_Main/btnAdd");
        Frames(1);
        Click("wnd_WorkShop/subWnd_HeCheng/subWnd_Main/btnCompose");
        Assert.True(Frames(0, () => 1 == CPropManager.GetInstance().GetPropAmount(70021)));
    }

    // The magic workshop, from the lobby's workshop button: a coat and a jewel chosen in the picker,
    // the jewel put in; the jewel upgraded, its lacking material bought in diamonds from the box; taken out whole with the chisel.
    [Fact]
    public void MagicWorkshopFloodsUpgradesAndRemovesAJewel()
    {
        m_Harness.EnterLobbyScene("p07magic");
        // The controller that ticks the pages, as the start makes it.
        new GameObject("GameController").AddComponent<CGameController>();
        // A coat for ever (from the workshop: one bought is for 7 days), a jewel, the chisel.
        foreach (int goods in new int[] { 80001, 80101, 70001, 10403 })
        {
            CShopManager.GetInstance().SendBuyRequestToServer(false, goods, 80101 == goods ? 3 : 1, 0, 0);
        }
        Assert.True(Frames(0, () => 1 == CPropManager.GetInstance().GetPropAmount(10403)));
        CPropManager.GetInstance().RequestComposeCloth(80001);
        Assert.True(Frames(0, () => null != CItemManager.GetInstance().GetItemByID(10700001)));
        CItemData coat = CItemManager.GetInstance().GetItemByID(10700001);
        Click("wnd_Main/btn_workShop");
        Frames(2);
        Click("wnd_WorkShopSelect/uiRootMin/icon/icon2");
        Frames(2);
        Click("wnd_MagicWorkShop/uiRootMin/icon/icon1");
        Frames(2);
        Choose("wnd_MagicFlood/uiRootMin/MFQ/MFQ");
        Choose("wnd_MagicFlood/uiRootMin/MFQ/BSButton/button 1");
        Click("wnd_MagicFlood/uiRootMin/MFQ/GZButton/button 3");
        Assert.True(Frames(0, () => "1" == EngineHost.Find(Cam + "/wnd_MagicFlood/uiRootMin/MFQ/MFQ/icon/icon 1/label").GetComponent<UILabel>().text));
        Assert.Equal(70001, coat.property.GetInt("EmbedGemId", 0));
        Click("wnd_MagicFlood/uiRootMin/Closebutton");
        Frames(2);
        Click("wnd_MagicWorkShop/uiRootMin/icon/icon2");
        Frames(2);
        Choose("wnd_MagicUpgrade/uiRootMin/AdvancedMagic/MFQ/bg 3");
        Assert.True(Frames(0, () => null != MagicWorkShopConfig.GetInstance().GetMaterialList(coat.serverID)));
        Frames(2);
        ClaimFirstOnlineAward();
        Assert.True(Frames(0, () => 100 == IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0)));
        Click("wnd_MagicUpgrade/uiRootMin/AdvancedMagic/GZButton/button 3");
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/wnd_MessageBox")));
        Assert.Contains("Lacking Magic Powder x1, buy them for 2 diamonds?", EngineHost.Tree(Cam + "/wnd_MessageBox"));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(0, () => 70002 == coat.property.GetInt("EmbedGemId", 0)));
        Assert.Equal(98, IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0));
        Click("wnd_MagicUpgrade/uiRootMin/Closebutton");
        Frames(2);
        Click("wnd_MagicWorkShop/uiRootMin/icon/icon1");
        Frames(2);
        Choose("wnd_MagicFlood/uiRootMin/MFQ/MFQ");
        Click("wnd_MagicFlood/uiRootMin/MFQ/YCBSButton/button 2");
        Frames(2);
        Click("wnd_MagicRemove/uiRootMin/uiRoot/Select");
        Click("wnd_MagicRemove/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(0, () => 0 == coat.property.GetInt("EmbedGemId", -1) && 1 == CPropManager.GetInstance().GetPropAmount(70002)));
    }

    // A workshop button that opens the picker; its first item is chosen and confirmed.
    static void Choose(string button)
    {
        Click(button);
        Frames(3);
        Assert.Equal(enumPersonPage.PersonPage_MagicWorkShopChooseItem, CWndController.GetInstance().ActivePage);
        Click("wnd_MagicChooseItem/PanelListView/Controler/item0/1");
        Click("wnd_MagicChooseItem/uiRootMin/Surebutton");
        Frames(3);
    }

    // A group-buying good's row shows its stock left; its cart button opens the group window with the
    // server's offer; its confirm buys the good at the offer's price, and the row shows one fewer left.
    [Fact]
    public void GroupBuyingWindowShowsTheOfferAndBuys()
    {
        m_Harness.EnterLobbyScene("p07group");
        Click("wnd_Main/btn_shop");
        const string list = "wnd_Shop/anchorRight/WndListShop/", good = list + "PanelListView/Controler/item0/000/Btn0";
        Assert.True(Frames(0, () => Gold() > 0 && null != EngineHost.Find(Cam + "/" + good + "/itemUIRoot/Label_Name")));
        Click(list + "PanelBtnList/Controler/item3/Button");
        Assert.True(Frames(0, () => EngineHost.Tree(Cam + "/" + good + "/itemUIRoot/Label_Name").Contains("\"Blue Coat\"")));
        Assert.Equal("100 left", EngineHost.Find(Cam + "/" + good + "/itemUIRoot/Label_Remaining").GetComponent<UILabel>().text);
        Click(good);
        Click(good + "/itemUIRoot/activeRoot/Btn_shopcart");
        Assert.True(Frames(0, () => 10700001 == CShopManager.GetInstance().GetGroupBuyingData().nConfigid));
        Assert.Equal(300, CShopManager.GetInstance().GetGroupBuyingData().CurPrice);
        Assert.True(EngineHost.Find(Cam + "/wnd_Shop/Group-buying").activeSelf);
        Click("wnd_Shop/Group-buying/uiRootMin/btn_ok");
        Assert.True(Frames(0, () => null != CItemManager.GetInstance().GetItemByID(10700001) && 700 == Gold()));
        Assert.True(Frames(0, () => "99 left" == EngineHost.Find(Cam + "/" + good + "/itemUIRoot/Label_Remaining").GetComponent<UILabel>().text));
    }

    // The top bar's gold button opens the exchange: without diamonds the client's own check stops
    // it; with diamonds the amount chosen buys gold at the window's rate. Its heart button buys energy.
    [Fact]
    public void ExchangeTurnsDiamondsIntoGold()
    {
        m_Harness.EnterLobbyScene("p07exch");
        Click("topShared/uiRootMin/anchorRT/gold/btn_add");
        Frames(2);
        const string ex = "wnd_Exchange/uiRootMin/root/cellLeft/";
        Click(ex + "btnExchange0");
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/wnd_MessageBox")));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnClose");
        Assert.True(m_Harness.m_Server.SetDiamonds("p07exch", 5));
        Assert.True(Frames(0, () => 5 == IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0)));
        Click(ex + "btnAdd");
        Click(ex + "btnAdd");
        Assert.Contains("\"3\"", EngineHost.Tree(Cam + "/" + ex + "Exchangecon 1/exchangeTimes"));
        Click(ex + "btnExchange0");
        Assert.True(Frames(0, () => 2 == IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0) && 1300 == Gold()));
        // Shown again, it starts from one diamond and shows that one's gold.
        Click("wnd_Exchange/uiRootMin/btnClose");
        Click("topShared/uiRootMin/anchorRT/gold/btn_add");
        Frames(2);
        Assert.Contains("\"x100\"", EngineHost.Tree(Cam + "/" + ex + "Exchangebg 1/numbers2/cztxt 1"));
        // The heart's "+" buys energy at the page's price in diamonds (30 for 20).
        Assert.True(m_Harness.m_Server.SetDiamonds("p07exch", 20));
        Assert.True(Frames(0, () => 20 == IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0)));
        Click("topShared/uiRootMin/anchorRT/heart/btn_add");
        Frames(3);
        Click("wnd_EnergyValue/root/Panel/neirong/btnOK");
        Assert.True(Frames(0, () => 50 == IHelp.GetMainRole().GetNetProperty().GetInt("Tili", 0) && 0 == IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0)));
    }

    // Energy without diamonds: the refusal box leaves the lobby's role shown when it and the energy page close.
    [Fact]
    public void RoleShownAgainAfterARefusalBoxCloses()
    {
        m_Harness.EnterLobbyScene("p07box");
        Click("topShared/uiRootMin/anchorRT/heart/btn_add");
        Assert.True(Frames(0, () => true == EngineHost.Find(Cam + "/wnd_EnergyValue/root/Panel/neirong/btnOK")?.activeSelf));
        Click("wnd_EnergyValue/root/Panel/neirong/btnOK");
        Assert.True(Frames(0, () => EngineHost.Tree(Cam + "/wnd_MessageBox").Contains("\"Not enough diamonds. Recharge?\"")));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnClose");
        Assert.True(Frames(0, () => null == EngineHost.Find(Cam + "/wnd_EnergyValue")));
        Assert.True(EngineHost.Find(Cam + "/AvatarCenter").activeSelf);
    }

    // The guild's shop takes contribution, earned by a member's sign-in: a rose is bought through
    // the amount window; one the member cannot pay for is stopped by the client's own check.
    [Fact]
    public void ContributionShopBuysWithGuildContribution()
    {
        m_Harness.EnterLobbyScene("p07contri");
        CGuildManager.GetInstance().RequestCreateGuild("p07 guild", 1);
        Assert.True(Frames(1, () => CGuildManager.GetInstance().IsCreateGuildSuccess && null != CGuildManager.GetInstance().GetSelfGuild()));
        // Taken, as the guild list would take it (it would close a later test's founding form).
        CGuildManager.GetInstance().IsCreateGuildSuccess = false;
        Click("wnd_Main/btn_guild");
        const string menu = "wnd_Guild/MyGuild/Common/anchorRT/MenuStatic/", cell = "wnd_ContriShop/Panel/PanelList/Controler/item0/WP1";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + menu + "btnSign") && null != CGuildManager.GetInstance().GetSelfInfo()));
        Click(menu + "btnSign");
        Assert.True(Frames(0, () => 30 == Contribution()));
        Click(menu + "btnShop");
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/" + cell + "/WP/WPMC/WPMC")));
        Assert.Contains("\"Rose\"", EngineHost.Tree(Cam + "/" + cell + "/WP/WPMC/WPMC"));
        Click(cell + "/buy");
        Frames(2);
        Assert.Equal(enumPersonPage.PersonPage_Amount, CWndController.GetInstance().ActivePage);
        Click("wnd_Amount/uiRootMin/confirmButton");
        Assert.True(Frames(0, () => 1 == CPropManager.GetInstance().GetPropAmount(30001) && 10 == Contribution()));
        Click(cell + "/buy");
        Frames(2);
        Assert.Equal(enumPersonPage.PersonPage_ContriShop, CWndController.GetInstance().ActivePage);
    }

    static int Contribution()
    {
        return IHelp.GetMainRole().GetNetProperty().GetInt("GuildContribute", 0);
    }

    // The fruit machine's shop button leaves it for the integral mall, whose goods are paid with the
    // score the machine gave: the perfume, sent by post, asks the address (page 104), whose order takes
    // the score; a rose is bought; without score left the server refuses another.
    [Fact]
    public void IntegralMallBuysWithFruitMachineScore()
    {
        CFruitMachineCtrllor.GetInstance().OnReset();
        // What the start keeps: the controller that ticks the fruit machine's pages.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameController").AddComponent<CGameController>().gameObject);
        m_Harness.EnterLobbyScene("p07mall");
        Assert.True(Frames(0, () => CFruitMachineCtrllor.GetInstance().IsReady()));
        Click("wnd_Main/uiRootMin/anchorRT/root/btn_Lottery");
        Click("wnd_LotterySelect/uiRootMin/button/button1");
        const string fruit = "wnd_FruitMachine/ROOT/anchor/", buy = "wnd_FruitMachineIntegralMall/anchorR/list/Controler/item0/root/btn0/";
        Assert.True(Frames(0, () => !EngineHost.Find(Cam + "/wnd_FruitMachine/bgBlack/bg").activeSelf
            && EngineHost.Tree(Cam + "/" + fruit + "GroupMine/photo 1/labalGold").Contains("\"1,000\"")));
        Click(fruit + "GroupBuy/1/btn");
        Click(fruit + "GroupBuy/1/btn");
        Click(fruit + "GroupMine/buttonStart");
        Assert.True(Frames(0, () => 2 == Score() && null != EngineHost.Find(Cam + "/wnd_FruitMachineResult")));
        Click(fruit + "button/btnShop");
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/" + buy + "labal 6")));
        Assert.Contains("\"Rose\"", EngineHost.Tree(Cam + "/" + buy + "labal 6"));
        const string post = "wnd_FruitMachineIntegralMall/anchorR/list/Controler/item0/root/btn2/", order = "wnd_FruitMachineWriteOrder/uiRootMin/";
        Click(post + "button");
        Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/wnd_MessageBox")));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(2, () => enumPersonPage.PersonPage_FruiMachineWriteOrder == CWndController.GetInstance().ActivePage));
        foreach (string field in new string[] { "name", "phone", "mail", "addr" })
        {
            EngineHost.Find(Cam + "/" + order + "list/popularityrankingItem/" + field + "/input/Label").GetComponent<UILabel>().text = "p07 " + field;
        }
        Click(order + "button/button 1");
        Assert.True(Frames(10, () => 1 == Score()));
        Assert.Equal(0, CPropManager.GetInstance().GetPropAmount(30003));
        for (int i = 0; i < 2; ++i)
        {
            Click(buy + "button");
            Assert.True(Frames(0, () => null != EngineHost.Find(Cam + "/wnd_MessageBox")));
            Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
            Assert.True(Frames(10, () => 1 == CPropManager.GetInstance().GetPropAmount(30001) && 0 == Score()));
        }
    }

    static long Score()
    {
        return IHelp.GetMainRole().GetNetProperty().GetLong("FruitScore", 0);
    }

    // The card's title opens the title list; the title looked at is worn, shown on the card when the
    // list closes and kept on the card when it is saved.
    [Fact]
    public void TitleChosenInTheListAndWornOnTheCard()
    {
        m_Harness.EnterLobbyScene("p07title");
        new GameObject("GameController").AddComponent<CGameController>();
        Click("wnd_Main/btn_card");
        Frames(5);
        const string card = "Wnd_Card/SubWnd_Main/";
        Click(card + "viewCard/panel1/wnd/subWndMine/btn_edit");
        Click(card + "editCard/panel1/wndRoot/LabelTitle");
        Frames(3);
        Assert.Contains("\"Dance Star\"", EngineHost.Tree(Cam + "/TileList/ItemList/ItemDMViewList"));
        Click("TileList/ItemList/ItemDMViewList/Controler/item0");
        Click("TileList/TitleMenu/leftPanel/peidaiPanel/btn");
        Assert.Equal(1, uiTitleSeletect.SelectedTitleId);
        Click("TileList/btn_close");
        Assert.Equal("Dance Newcomer", EngineHost.Find(Cam + "/" + card + "editCard/panel1/wndRoot/LabelTitle").GetComponent<UILabel>().text);
        Click(card + "editCard/btn_save");
        long id = IHelp.GetMainRole().GetUserId();
        Assert.True(Frames(0, () => 1 == logicCardManager.GetInstance().GetUserCardInfo(id).GetPropPtr().GetInt(((int)enumCardParams.enumCardParam_TitleID).ToString(), 0)));
    }

    // The lobby with the stand-in's web, the phone's picker and the uploader; the role's card opened.
    void OpenOwnCard(string name)
    {
        m_Harness.EnterLobbyScene(name);
        UseServer(m_Harness.m_Server);
        new GameObject("GameController").AddComponent<CGameController>();
        GameObject snap = new GameObject("uiCamera");
        snap.AddComponent<CMonoSnapLib>();
        snap.AddComponent<CMonoWWW>();
        Click("wnd_Main/btn_card");
        Frames(5);
    }

    // A photo is taken from the edit card (the phone's stand-in gives a blank picture), cropped and
    // uploaded; the card's album shows it and a click on it opens it in the photo viewer.
    [Fact]
    public void PhotoTakenUploadedAndViewedOnTheCard()
    {
        OpenOwnCard("p07photo");
        const string card = "Wnd_Card/SubWnd_Main/";
        Click(card + "viewCard/panel1/wnd/subWndMine/btn_edit");
        Click(card + "editCard/panel1/wndRoot/btn_photo");
        Click(card + "editCard/XXPanel/btn_camera");
        Assert.NotNull(CPhotoManager.GetInstance().GetCurActivePhoto());
        Click("Wnd_Card/SubWnd_EditPhoto/Panel/rootMin/btn_ok");
        Assert.True(Frames(0, () => EngineHost.Find(Cam + "/" + card + "editCard").activeInHierarchy));
        Click(card + "editCard/btn_save");
        GameObject photo = EngineHost.Find(Cam + "/" + card + "viewCard/panel1/wnd/infomation/album/photo0/bg_photo_0");
        Assert.True(Frames(0, () => photo.activeSelf));
        Click(card + "viewCard/panel1/wnd/infomation/album/photo0");
        Assert.True(Frames(1, () => EngineHost.Find(Cam + "/Wnd_Card/SubWnd_ViewPhoto/PhotoPanel/Wnd/item_PhotoTarget0").activeSelf));
    }

    // Two photos uploaded (the source panel's cancel closes it first); the second set as the head is the card's
    // head photo and the role's HeadPhoto; the first deleted leaves one photo; the head deleted leaves none.
    [Fact]
    public void PhotoSetAsHeadAndDeleted()
    {
        OpenOwnCard("p07head");
        const string card = "Wnd_Card/SubWnd_Main/editCard/", view = "Wnd_Card/SubWnd_ViewPhoto/Panel/anchorRight/rootMin/";
        Click("Wnd_Card/SubWnd_Main/viewCard/panel1/wnd/subWndMine/btn_edit");
        Click(card + "panel1/wndRoot/btn_photo");
        Click(card + "XXPanel/btn_cancel");
        Assert.False(EngineHost.Find(Cam + "/" + card + "XXPanel").activeSelf);
        long id = IHelp.GetMainRole().GetUserId();
        CPlayerPhotoLib lib = CPhotoManager.GetInstance().GetPlayerPhotoLib(EPhotoType.EPhotoType_Card, id);
        for (int i = 1; i <= 2; i++)
        {
            Click(card + "panel1/wndRoot/btn_photo");
            Click(card + "XXPanel/btn_camera");
            Click("Wnd_Card/SubWnd_EditPhoto/Panel/rootMin/btn_ok");
            Assert.True(Frames(0, () => i == lib.GetPhotoCount()));
        }
        Click(card + "panel1/wndRoot/album/photo1/btn_ShowPhoto");
        Click(view + "btn_AsHead");
        Assert.True(Frames(0, () => lib.GetPhotoID(1) == logicCardManager.GetInstance().AllocUserCard(id).GetLong(enumCardParams.enumCardParam_HeadPhotoID, 0)));
        Assert.Equal(lib.GetPhotoID(1), IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0));
        Click(view + "btn_cancel");
        Click(card + "panel1/wndRoot/album/photo0/btn_ShowPhoto");
        Click(view + "btn_Delete");
        Assert.True(Frames(0, () => 1 == lib.GetPhotoCount()));
        // The one left, the head, deleted: the card's head and the role's HeadPhoto are none.
        Click(view + "btn_Delete");
        Assert.True(Frames(0, () => 0 == lib.GetPhotoCount()));
        Assert.Equal(0, logicCardManager.GetInstance().AllocUserCard(id).GetLong(enumCardParams.enumCardParam_HeadPhotoID, 0));
        Assert.Equal(0, IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0));
    }
}
