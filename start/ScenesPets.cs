// The pet, wish fountain, level-up award and login award windows: what their prefabs hold
// (as in ScenesActivities.cs).
using System.Linq;
using UnityEngine;

public static partial class CScenesActivities
{
    public static void RegisterPetsWishesLevels()
    {
        string gold = "root0/WndGold/uiRootMin/root/CD/", diamond = "root0/WndDimond/uiRootMin/root/CD/";
        EngineHost.RegisterInactivePrefab("wnd_wish", Join(
            new string[] { "wnd_wish:WishFountainWnd", "wnd_wish/root0/WndGold:uiDrawItem", "wnd_wish/root0/WndDimond:uiDrawItem",
                "wnd_wish/Draw Panel:RewardWnd", "wnd_wish/Display:uiItemDisplay", "wnd_wish/Draw Panel/panel/boxrootone/box8:uiRewardItem" },
            List("wnd_wish/Display/ListContent", "legendrow"),
            Enumerable.Range(1, 10).Select(i => "wnd_wish/Draw Panel/panel/boxrootten/box" + i + ":uiRewardItem").ToArray(),
            Button("wnd_wish", gold + "onebutton", "OnGoldDrawOnceCallBack"),
            Button("wnd_wish", gold + "tenbutton", "OnGoldDrawTenCallBack"),
            Button("wnd_wish", diamond + "onebutton", "OnDiamondDrawOnceCallBack"),
            Button("wnd_wish", diamond + "tenbutton", "OnDiamondDrawTenCallBack"),
            Button("wnd_wish/Draw Panel", "panel/oneBtn", "OnOnceAgain"),
            Button("wnd_wish/Draw Panel", "panel/tenBtn", "OnTenTimeAgain"),
            Button("wnd_wish/Draw Panel", "panel/closeBtn", "OnCloseCallBack"),
            Button("wnd_wish/Draw Panel", "panel/shareBtn", "OnShareClick"),
            // The legend prizes (shown by their button, hidden by their close) and the help (the tips page).
            new string[] { "wnd_wish/Display:GameObject.activeSelf=false" },
            Button("wnd_wish", "Panel 1/anchorLT/btnDisplay", "OpenDisplay"),
            Button("wnd_wish/Display", "btnClose", "OnCloseCallBack"),
            Button("wnd_wish", "Panel 1/anchorLT/btnTips", "OnPageTips")));
        EngineHost.RegisterInactivePrefab("wnd_levelupreward", Join(
            new string[] { "wnd_levelupreward:uiLevelUpRewardWnd", "wnd_levelupreward/root:uiLevelUpWndManager" },
            List("wnd_levelupreward/leveluprewardlist", "levelupcell"),
            List("wnd_levelupreward/memberleveluplist", "levelupcell")));
        // The wish fountain's legend prizes, five a row.
        EngineHost.RegisterInactivePrefab("legendrow", new string[] { "legendrow:DMListViewItem" }
            .Concat(Enumerable.Range(1, 5).Select(i => "legendrow/box" + i + ":uiLendgeItem")).ToArray());
        EngineHost.RegisterInactivePrefab("levelupcell", "levelupcell:uiLevelUpCell", "levelupcell:DMListViewItem");
        string train = "UIPetMain/TrainRoot/HandleRoot/", potion = "UIPetMain/UpgradeRoot/MedicineRoot/experienceRoot/", model = "wnd_mainpet/UIPetMain/Pet/PetModelRoot";
        EngineHost.RegisterInactivePrefab("wnd_mainpet", Join(
            new string[] { "wnd_mainpet:petMainUI", "wnd_mainpet/HeartPopPanel:PetBuyEnergy", "wnd_mainpet/UIPetMain/Pet/PetModelRoot:PetRotation" },
            List("wnd_mainpet/PetList/pet", "petitem"),
            Button("wnd_mainpet", "UIPetMain/button/BtnFollow", "OnClickFollow"),
            Button("wnd_mainpet", "UIPetMain/button/BtnUnload", "OnClickUnload"),
            Button("wnd_mainpet", "UIPetMain/button/BtnRelease", "OnClickRelese"),
            // An egg's buttons (to follow, to hatch at once; saved hidden: SetNeedButton only hides them).
            new string[] { "wnd_mainpet/UIPetMain/button/BtnQuickHatch:GameObject.activeSelf=false",
                "wnd_mainpet/UIPetMain/button/BtnGetPet:GameObject.activeSelf=false" },
            Button("wnd_mainpet", "UIPetMain/button/BtnEggFollow", "OnClickEggFollow"),
            Button("wnd_mainpet", "UIPetMain/button/BtnQuickHatch", "OnClickQuickTime"),
            // A training's animation (saved hidden: the animation shows it) ends at a tap; the help opens the tips page.
            new string[] { "wnd_mainpet/UIPetMain/Pet/TextureAni:GameObject.activeSelf=false" },
            Button("wnd_mainpet", "UIPetMain/Pet/TextureAni", "StopGetAni"),
            Button("wnd_mainpet", "help", "OnPageTips"),
            // The pet's name is tapped to rename it.
            Button("wnd_mainpet", "UIPetMain/Pet/title/PetName", "OnClickChangeName"),
            Button("wnd_mainpet", "UIPetMain/tab/upgrade", "ChangeToUpgrade"),
            Button("wnd_mainpet", "UIPetMain/tab/train", "ChangeToUpQuality"),
            Button("wnd_mainpet", train + "trainHandle/MaterialsOne/EatMaterial", "OnClickGetMaterialByEat"),
            Button("wnd_mainpet", train + "trainHandle/MaterialsSecond/StudyMaterial", "OnClickGetMaterialByStudy"),
            Button("wnd_mainpet", train + "trainHandle/MaterialsTrd/DrillMaterial", "OnClickGetMaterialByDrill"),
            Button("wnd_mainpet", train + "trainHandle/btn_buyEnergy", "OnClickBuyEnergy"),
            Button("wnd_mainpet", train + "upgradeQuality", "OnClickUpQuality"),
            // The three experience potions: bought and used, the owned middle and big ones used.
            Button("wnd_mainpet", potion + "MedicineLittle", "OnClickUseGoldLevelupPetPress"),
            Button("wnd_mainpet", potion + "MedicineMore", "OnClickLittleLevelupPetPress"),
            Button("wnd_mainpet", potion + "MedicineMost", "OnClickBigLevelupPetPress"),
            Button("wnd_mainpet/HeartPopPanel", "root/Panel/btn_buy", "OnBtnClickCallback"),
            Button("wnd_mainpet/HeartPopPanel", "root/Panel/btn_close", "OnPageHide"),
            Press(model, "OnPress", "OnRootPress"), Press(model, "OnRelease", "OnRootRelese")));
        // A pet's cell, its children in the prefab's order (the page hides 1, 2 and 4-6 of the empty
        // slot and shows its add button, child 7, saved hidden).
        EngineHost.RegisterInactivePrefab("petitem", Join(new string[] { "petitem:petUI", "petitem:DMListViewItem", "petitem/bg:UISprite",
                "petitem/PetPhoto:UITexture", "petitem/PetFollow:UITexture", "petitem/BgSelect:UISprite", "petitem/PetLevel:UILabel",
                "petitem/PetStar:UILabel", "petitem/star:UISprite", "petitem/BtnAddPet:GameObject.activeSelf=false" },
            Button("petitem", "BtnAddPet", "OnClkAddPetBtn")));
        Activity(4, "uiLoginAward");
        // A login award row: its take button, and its goods' icons, each shown in its preview (OnClickItem0 reads the gift
        // slot above the icon).
        EngineHost.RegisterPrefab("awarditem", Join(new string[] { "awarditem:uiAwardItem", "awarditem:DMListViewItem" },
            Button("awarditem", "btn", "OnClickItem"), Join(Enumerable.Range(1, 3).Select(i => Button("awarditem", "gift" + i + "/icon", "OnClickItem0")).ToArray())));
    }

    // A message the object sends itself (or TARGET) on a press or a release (NGUI's UIButtonMessage trigger).
    internal static string[] Press(string path, string trigger, string message, string target = null)
    {
        string at = path + ":UIButtonMessage";
        return new string[] { at, at + ".target=" + (target ?? path), at + ".trigger=" + trigger, at + ".functionName=" + message };
    }
}
