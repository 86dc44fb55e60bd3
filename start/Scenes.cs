// Which scripts each scene name creates (scenes themselves are not written): "object path:script type",
// or the script type alone for an object named after it; "path:type.field=value" sets a field as the scene
// does (an object path or text). Found from what the scripts load and find.
using UnityEngine;

public static class CScenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("start", "logicRoot:logoState", "versionRoot:CAutoUpdate", "versionRoot:CVersionWWW",
            "versionRoot:CVersionWWW.m_AutoUpdate=versionRoot", Login + "/Camera:UICamera");
        EngineHost.RegisterScene("login", Join(
            Scripts(Login, "CScenePages"),
            Scripts(Login, "UIRoot"),
            Scripts(Login + "/Camera", "UICamera"),
            Scripts(Panel, "logicLogin_main_page", "m_pageMain=" + Panel + "/main", "m_pageAccount=" + Panel + "/account",
                "m_pageRegister=" + Panel + "/register", "m_pageActivation=" + Panel + "/activation",
                "m_pageServerChoice=" + Panel + "/serverChoice", "m_effectRoot=" + Panel + "/effect"),
            Scripts(Login, "CLogin", "m_logicMainPage=" + Panel, "m_btnLoginStart=" + Panel + "/main/otherRoot/GroupBottom/btn_start",
                "m_btnLoginManager=" + Panel + "/main/otherRoot/GroupRight/btn_account"),
            Scripts(Panel + "/main", "uiLoginMain"),
            Scripts(Panel + "/account", "uiWndLoginAcc", "m_Account=" + Panel + "/account/input_account/Label",
                "m_Secret=" + Panel + "/account/input_secret/Label"),
            Scripts(Panel + "/register", "uiWndRegister", "m_Account=" + Panel + "/register/input_account/Label",
                "m_Secret0=" + Panel + "/register/input_secret0/Label", "m_Secret1=" + Panel + "/register/input_secret1/Label"),
            Scripts(Panel + "/activation", "uiWndActivation"),
            Scripts(Panel + "/serverChoice", "uiServerChoice"),
            Scripts(Panel + "/serverChoice/serverList", "DMListView", "m_childPath=Prefab/ui/login/serveritem"),
            Scripts(Panel + "/serverChoice/serverList", "UIPanel", "clipRange=0,0,900,600"),
            Button("main/otherRoot/GroupBottom/btn_start", "/main", "OnClickGoLoginInGame"),
            Button("main/otherRoot/GroupRight/btn_account", "/main", "OnClkOpenAccPage"),
            Button("main/otherRoot/GroupBottom/btn_Server", "/main", "OnClickServerList"),
            Button("account/btn_login", "/account", "OnClickLonginAcc"),
            Button("account/btn_register", "", "OnReturnRegister"),
            Button("account/btn_close", "", "OnReturnMainPage"),
            Button("register/btn_register", "/register", "OnClkRegister"),
            Button("register/btn_back", "", "OnReturnLogin"),
            Button("activation/btnOK", "/activation", "OnBtnClickProc"),
            Button("activation/btnClose", "/activation", "OnBtnClickProc"),
            Button("serverChoice/btn_ok", "/serverChoice", "OnClkOk"),
            Button("serverChoice/btn_close", "/serverChoice", "OnClkClose")));
        // A server in the list (its path as the resource manager gives it, lower case): pressed and released, it is chosen.
        EngineHost.RegisterPrefab("serveritem", Join(Scripts("serveritem", "uiSreverChoiceItem"),
            Scripts("serveritem", "UIButtonMessage", "trigger=OnPress", "functionName=OnPressItem"),
            Scripts("serveritem", "UIButtonMessage", "trigger=OnRelease", "functionName=OnReleaseItem")));
        EngineHost.RegisterScene("loading", Join(
            Scripts(Login + "/Camera", "UICamera"),
            Scripts(Login + "/Camera", "CLoadingWatch", "m_LBTips=" + Panel + "/tips", "m_panelClipStep=" + Panel + "/step",
                "m_labelTotalTips=" + Panel + "/step/tips", "m_stepObj=" + Panel + "/step/bar", "m_spriteStep=" + Panel + "/step/bar/sprite",
                "m_bg1=" + Panel + "/step/bg", "m_FullDownRoot=" + Panel + "/fullDown", "background=" + Panel + "/background")));
        EngineHost.RegisterScene("createrole", Join(
            Scripts(Login, "UIRoot"),
            Scripts(Login + "/Camera", "UICamera"),
            Scripts(Panel, "uiLoginAvatar", "LabelName=" + Panel + "/inputName/Label", "Obj3DRoot=" + Login + "/Camera3D",
                "BtnRandomName=" + Panel + "/btn_random"),
            Scripts(Login + "/Camera3D", "uiLogin3DAvatar", "m_TransMale=" + Login + "/Camera3D/male",
                "m_TransFemale=" + Login + "/Camera3D/female", "m_EffectMale=" + Login + "/Camera3D/male/effect",
                "m_EffectFemale=" + Login + "/Camera3D/female/effect"),
            Button("btn_male", "", "OnClkChooseMale"),
            Button("btn_female", "", "OnClkChooseFemale"),
            Button("btn_random", "", "OnClkRandom"),
            Button("btn_submit", "", "OnClkSubmit")));
        EngineHost.RegisterScene("introduction", Join(
            Scripts(Login, "CScenePages"),
            Scripts(Login + "/Camera", "UICamera"),
            Scripts(Panel, "monoIntroduction"),
            Button("planStart", "", "CallScenePageEnd"),
            Button("planKeys/key", "", "CallUIPageEnd"),
            Button("planKeys/DoubleKey", "", "CallUIPageEnd"),
            Button("planKeys/Ball", "", "CallUIPageEnd"),
            Button("planKeys/Hold", "", "CallUIPageEnd"),
            Button("planEnd/btn_ok", "", "OnFinishStudy"),
            Button("userExecute/PauseButton", "", "OnClkPause"),
            Button("userExecute/pauseWnd/btn_continue", "", "OnClkContinue"),
            Button("userExecute/pauseWnd/btn_restart", "", "OnClkRestart"),
            Button("userExecute/pauseWnd/btn_end", "", "OnClkEnd"),
            // The pause window is saved hidden: the pause button shows it.
            new string[] { Panel + "/userExecute/pauseWnd:GameObject.activeSelf=false" }));
        EngineHost.RegisterScene("personal", Join(
            Scripts(Root, "UIRoot"),
            Scripts(Root, "CScenePages"),
            Scripts(Cam, "UICamera"),
            Scripts(Cam, "ScenePersonalBtnCallBack"),
            Scripts(Cam, "ScenePersonalMainPage", "m_WndUIScene=" + Cam + "/uiScene", "m_WndTopShared=" + Top,
                "m_WndReturnObj=" + Top + "/uiRootMin/anchorLT/btn_return", "m_BtnOpenChat=" + Cam + "/btn_openChat",
                "m_bgNormal=" + Cam + "/uiScene/normal", "m_bgShopPackage=" + Cam + "/uiScene/shopPackage", "m_bgFamily=" + Cam + "/uiScene/family"),
            Scripts(Top, "uiMyGoldWnd"),
            Scripts(Top, "uiMyDiamondWnd"),
            Scripts(Top, "uiMyBindDiamondWnd"),
            Scripts(Top, "uiMyEnergyWnd"),
            Scripts("Scene3D/Camera", "Camera"),
            Scripts("3DRoot/Camera", "Camera"),
            Scripts("Scene3D/role", "ScenePersonalMainRole"),
            // The role's avatar keeper finds its marker under the UI camera (Scene3D holds no such child; its page init places it).
            Scripts("Scene3D", "CScenePages"),
            new string[] { "Scene3D:Transform.childCount=0", Cam + "/AvatarCenter/posRoleCenter0:GameObject.activeSelf=true" },
            Scripts("Scene3D/role", "DanceScoreRole"),
            Scripts(Cam, "uiMusicPlayer"),
            Scripts(Cam + "/wnd_Main", "ScenePersonalWndGameStart"),
            Scripts(Cam + "/wnd_Main/clkRole", "ScenePersonalClkRole"),
            CamButton("topShared/uiRootMin/anchorLT/btn_return", "OnClkReturn2MainPage"),
            CamButton("topShared/uiRootMin/anchorRT/gold/btn_add", "ShowExchangeWnd"),
            CamButton("topShared/uiRootMin/anchorRT/diamond/btn_add", "ShowRechargeWnd"),
            CamButton("topShared/uiRootMin/anchorRT/heart/btn_add", "ShowEnergyValueWnd"),
            CamButton("btn_openChat", "OnClkToChatPage"),
            // The pop-up of a new world line or private message.
            Scripts(Cam + "/chatShortcut", "uiChatShortcut"),
            MainButtons("btn_start:OnClkBeginGame", "btn_createRoom:OnClkToCreateRoom", "btn_shop:OnClkToShop",
                "btn_package:OnClkToMyPackage", "btn_friends:OnClkToFriends", "btn_message:OnClkToMessage",
                "btn_systemSet:OnClkToSystemSet", "btn_workShop:OnClkToWorkShop",
                "btn_topList:OnClkToTopList", "btn_guild:OnClkToGuild",
                "btn_achievement:OnClkToAchievement", "btn_family:OnClkToFamily",
                "btn_marry:OnClkToMarry", "btn_card:OnClkMyCard", "btn_contriShop:OnClkToContriShop"),
            // The top-right icons that ScenePersonalWndGameStart shows or hides by the role's state.
            MainButtons(System.Array.ConvertAll(new string[] { "btn_Singin:OnClkToSignIn", "btn_Vip:OnClkToVIP", "btn_Task:OnClkToTask",
                "btn_Pet:OnClkToPet", "btn_Lottery:OnClkToLottery", "btn_Wish:OnClkToWish", "btn_huiyuan:OnClkMember",
                "btn_First:OnClkFirstRecharge", "btn_DayRecharge:OnClkDayRecharge", "btn_Activity:OnClkToActivity",
                "btn_OnlineAward:OnClkOnlineReward", "btn_Idolshow:OnClkToIdols", "btn_Download:OnClkFullDown",
                "btn_GetTili:OnClkGetEnergy" }, b => "uiRootMin/anchorRT/root/" + b)),
            new string[] { Cam + "/wnd_Main/uiRootMin/anchorRT/root/btn_Download:GameObject.activeSelf=false" },
            // The top-left icons that wnd_Main's own script answers: the limited gift pack (shown while activity 48 is
            // held), the activity posters (page 27) and the screenshot share.
            Buttons(Cam + "/wnd_Main", "uiRootMin/anchorLT/root/btnBuyGiftPackage:OnClickBuyGiftPackage",
                "uiRootMin/anchorLT/root/btnActivityNotice:OnClickActivityNotice", "uiRootMin/anchorLT/root/btnShare:OnClickShare",
                // The main page's switches: the menu button slides the menu (anchorRB/MENU) out and back; the start button shows
                // the play modes (Wnd_PlayMode, saved hidden: rooms, the modes page, back to the start button).
                "uiRootMin/anchorRB/btn_Menu:AutoShowMenu", "uiRootMin/anchorRight/uiStartButtonFX:OnChoosePlayMode",
                "Wnd_PlayMode/btn_return:OnReturnToStartBtn"),
            new string[] { Cam + "/wnd_Main/Wnd_PlayMode:GameObject.activeSelf=false" },
            MainButtons("Wnd_PlayMode/btn_room:OnClkToCreateRoom", "Wnd_PlayMode/btn_modes:OnClkBeginGame")));
        EngineHost.RegisterInactivePrefab("wnd_Shop", Join(
            // The list tells its page where it was scrolled to (its page asks for more goods as it nears their end).
            Scripts(ShopList + "/PanelListView", "DMListView", "m_childPath=Prefab/ui/avatar/shopItemRow"),
            Scrolled(ShopList + "/PanelListView", ShopList + "/PanelListView"),
            Scripts(ShopList + "/PanelListView", "UIPanel", "clipRange=0,0,900,600"),
            Scripts(ShopList + "/PanelListView", "ScenePersonalShopList"),
            Scripts(ShopList + "/PanelListView", "ScenePersonalShopListViewAnim"),
            Scripts(ShopList + "/PanelBtnList", "DMListView", "m_childPath=Prefab/ui/avatar/btnItem"),
            Scripts(ShopList + "/PanelBtnList", "uiBtnList"),
            Scripts(ShopList + "/PanelBtnList", "UIPanel", "clipRange=0,0,900,900"),
            Scripts(ShopList + "/PageGroup", "ItemPageGroup"),
            Scripts("wnd_Shop/Group-buying", "ScenePersonalShopGroupbuying"),
            Buttons("wnd_Shop/Group-buying", "uiRootMin/btn_ok:OnConfirm", "uiRootMin/btn_close:OnClose"),
            Scripts("wnd_Shop/acitivtyBuying", "ScenePersonalShopActivitybuying"),
            Scripts("wnd_Shop/subWndQuickBuy", "ScenePersonalShopQuickBuy"),
            Buttons("wnd_Shop/subWndQuickBuy", "panel/uiRootMin/Btn_Buy:OnClkBuy"),
            new string[] { "wnd_Shop/Group-buying:GameObject.activeSelf=false", "wnd_Shop/acitivtyBuying:GameObject.activeSelf=false",
                "wnd_Shop/subWndQuickBuy:GameObject.activeSelf=false" },
            Scripts("wnd_Shop", "ScenePersonalWndShop"),
            Buttons("wnd_Shop", "Panel/uiRootMin/anchorRight/Shop/Btn_QuickBuy:OnClkQuickBuy", "Panel/uiRootMin/anchorRight/Shop/Btn_Sex:OnClkChangeShowModel",
                "Panel/uiRootMin/anchorRight/Shop/Wnd_ShopCartCnt:OnShowShopCartWnd", "Panel/uiRootMin/anchorLT/static_Shop:OnShowShopWnd",
                "Panel/uiRootMin/anchorRight/Shop/Btn_Temai:OnClkGuideShop", "Panel/uiRootMin/anchorRight/Shop/Btn_Huiyuan:OnClkMember",
                "Panel/uiRootMin/anchorLT/shareBtn:OnShareClick"),
            Buttons(ShopList + "/PageGroup", "Head_Mark_activity:OnClickActivity", "Head_Mark_VIP:OnClickVip", "Head_Mark_Dress:OnClickEquip",
                "Head_Mark_Ornament:OnClickJeweler", "Head_Mark_Tool:OnClickProp", "Head_Mark_Personal:OnClickPersonal")));
        // A shop row holds no child of its own: its "000" is the goods group or brand showcase it makes. It is 200 high (its
        // invoker tells the list, which makes only the rows it shows): the list's clip shows three rows, a page of nine goods.
        EngineHost.RegisterPrefab("shopItemRow", Join(Scripts("shopItemRow", "DMListViewItem", "m_ActiveLength=200", "m_DisactiveLength=200"),
            Pooled("shopItemRow", 200),
            Scripts("shopItemRow", "ScenePersonalShopItemGroup"),
            new string[] { "shopItemRow:Transform.childCount=0" }));
        EngineHost.RegisterPrefab("btnItem", Join(Scripts("btnItem", "DMListViewItem"), Scripts("btnItem", "uiButtonItem"), Buttons("btnItem", "Button:OnBtnClick")));
        EngineHost.RegisterInactivePrefab("ui_ItemGroup", Join(ShopItem("Btn0"), ShopItem("Btn1"), ShopItem("Btn2")));
        EngineHost.RegisterInactivePrefab("wnd_ShopBuying", Join(Scripts("wnd_ShopBuying", "ScenePersonalShopbuying"), Buttons("wnd_ShopBuying",
            "uiRootMin/btn_ok:OnConfirm", "uiRootMin/btn_close:OnClose", "uiRootMin/Infor/day7:OnClk7", "uiRootMin/Infor/day999:OnClkForever",
            "uiRootMin/Infor/paywayroot/point1BT:OnClkDimond", "uiRootMin/Infor/paywayroot/point2BT:OnClkBindDimond")));
        // The present's target list: a role's cell clicked (the list's clip range picks the row under the pointer) is the target.
        EngineHost.RegisterInactivePrefab("wnd_SendEquip", Join(Scripts("wnd_SendEquip/subWnd_TargetList", "DMListView", "m_childPath=Prefab/ui/avatar/sendEquipCell"),
            Scripts("wnd_SendEquip/subWnd_TargetList", "UIPanel", "clipRange=0,0,200,600"),
            Scripts("wnd_SendEquip", "ScenePersonalSendEquip"), Buttons("wnd_SendEquip", "subWnd_main/uiRootMin/btnSearch:OnBtnClickedProc",
            "subWnd_main/uiRootMin/btnOK:OnBtnClickedProc", "subWnd_main/uiRootMin/btnCancel:OnBtnClickedProc",
            "subWnd_main/uiRootMin/label/btnFriend:OnBtnClickedProc", "subWnd_main/uiRootMin/label/btnFocused:OnBtnClickedProc",
            "subWnd_main/uiRootMin/label/btnFans:OnBtnClickedProc")));
        EngineHost.RegisterInactivePrefab("sendEquipCell", Join(Scripts("sendEquipCell", "DMListViewItem", "m_ActiveLength=24", "m_DisactiveLength=24"),
            Scripts("sendEquipCell", "ScenePersonalSendEquipCell"), Scripts("sendEquipCell", "BoxCollider", "center=0,-12,0", "size=200,24,1")));
        EngineHost.RegisterInactivePrefab("wnd_ChangeName", Join(Scripts("wnd_ChangeName", "uiChangeName"), Buttons("wnd_ChangeName",
            "Panel/root/Min/Button/Random:OnClickButton", "Panel/root/Min/Button/Confirm:OnClickButton", "Panel/root/Min/Button/Cancel:OnClickButton")));
        EngineHost.RegisterInactivePrefab("wnd_Balance", Scripts("wnd_Balance", "BalanceWnd"));
        EngineHost.RegisterInactivePrefab("wnd_MyPackage", Join(
            Scripts(PkgList + "/PanelListView", "DMListView", "m_childPath=Prefab/ui/avatar/pkgItemRow"),
            Scripts(PkgList + "/PanelListView", "UIPanel", "clipRange=0,0,900,600"),
            Scripts(PkgList + "/PanelListView", "ScenePersonalPkgList"),
            Scripts(PkgList + "/PanelBtnList", "DMListView", "m_childPath=Prefab/ui/avatar/btnItem"),
            Scripts(PkgList + "/PanelBtnList", "uiBtnList"),
            Scripts(PkgList + "/PanelBtnList", "UIPanel", "clipRange=0,0,900,900"),
            Scripts(PkgList + "/PageGroup", "ItemPageGroup"),
            Scripts("wnd_MyPackage", "ScenePersonalWndMyPackage"),
            // Its shop button opens the shop and the small shop over it.
            Buttons("wnd_MyPackage", "Panel/Wnd_PkgRoot/anchorRight/btn_shop:OnClkToShop", "Panel/Wnd_PkgRoot/anchorLT/shareBtn:OnShareClick"),
            Buttons(PkgList + "/PageGroup", "Head_Mark_Tool:OnClickProp", "Head_Mark_Dress:OnClickEquip", "Head_Mark_Ornament:OnClickJeweler")));
        EngineHost.RegisterInactivePrefab("pkgItemRow", Join(Scripts("pkgItemRow", "DMListViewItem"), PkgItem("Btn0"), PkgItem("Btn1"), PkgItem("Btn2"),
            Scripts("pkgItemRow", "ScenePersonalPkgItemGroup")));
        // The renew box (page 87, from a timed item's renew button): the item's name and days, icon, price and cost, OK and cancel.
        const string Renew = "Wnd_RenewBox/uiRootMin/uiRoot/content/";
        EngineHost.RegisterInactivePrefab("Wnd_RenewBox", Join(Scripts("Wnd_RenewBox", "uiRenewBox"),
            new string[] { Renew + "Information/goods_name:UILabel", Renew + "Information/goods_price:UILabel", Renew + "Information/GameObject/renew_cost:UILabel",
                Renew + "Information/rank/level:UILabel", Renew + "Information/price:UILabel", Renew + "Information/icon:UISprite",
                Renew + "Information/GameObject/icon1:UISprite", Renew + "Pic/goods_icon:UITexture" },
            Buttons("Wnd_RenewBox", "uiRootMin/uiRoot/Button/btnOK:OnConfirm", "uiRootMin/uiRoot/Button/btnClose:OnCancel")));
        EngineHost.RegisterInactivePrefab("wnd_SystemSet", Join(Scripts("wnd_SystemSet", "ScenePersonalWndSystemSet"),
            Check("cb_Vibrator", "OnClkVibrator"), Check("cb_Midi", "OnClkMidi"), Check("cb_DownMode", "OnClkDownMode"), Check("cb_Accept", "OnClkAccept"), CScenesActivities.ContactCustomer("wnd_SystemSet"),
            // The question pages are hidden until the contact button opens them.
            new string[] { "wnd_SystemSet/ContactCustomer:GameObject.activeSelf=false" },
            Buttons("wnd_SystemSet", "Root/anchorRB/btn_ChangeAccout:OnClickChangeAccout", "Root/anchorRB/btn_LanguageSelect:OnClkLanguageSelect",
                "Root/anchorRB/btn_Introduction:OnClkIntroduction", "Root/anchorRB/btn_OfficialReport:OnClkOfficialReport",
                "Root/anchorRB/btn_TrueNameAuthenticate:OnClkTrueNameAuthenticate", "Root/anchorRB/btn_DownLoadFull:OnClkDownLoadFull")));
        // The language list: its first entry, which the page copies for each further language.
        EngineHost.RegisterPrefab("wnd_LanguageSelect", "wnd_LanguageSelect/uiMin/lanItem0/Text:UILabel");
        EngineHost.RegisterPrefab("wnd_MessageBox", Join(Scripts("wnd_MessageBox", "uiMessageBox"),
            Buttons("wnd_MessageBox", "uiRootMin/uiRoot/Button/btnOK:OnClkOK", "uiRootMin/uiRoot/Button/btnClose:OnClkCancel")));
        EngineHost.RegisterPrefab("wnd_MessageHint", Scripts("wnd_MessageHint", "uiMessageHint"));
        EngineHost.RegisterInactivePrefab("wnd_WorkShop", Join(Scripts("wnd_WorkShop", "uiFragmentManager"),
            Scripts("wnd_WorkShop/subWnd_Compose/BlueprintList", "DMListView", "m_childPath=Prefab/ui/workshop/blueprintCell"),
            Scripts("wnd_WorkShop/subWnd_Compose/BlueprintList", "UIPanel", "clipRange=0,0,200,200"),
            Scripts("wnd_WorkShop/subWnd_Compose", "uiFragmentCompose"), Buttons("wnd_WorkShop/subWnd_Compose", "subWnd_Main/btnCompose:OnButtonClickProc",
                "subWnd_Main/btnBuyMore:OnButtonClickProc"),
            // The material cells of both tabs and the upgrade tab, which their pages find by name; a compose cell's
            // get-more button opens where the material comes from.
            Scripts("wnd_WorkShop/subWnd_Compose/subWnd_Main/top/MaterialLeft", "uiComposeMaterialCell"),
            Buttons("wnd_WorkShop/subWnd_Compose/subWnd_Main/top/MaterialLeft", "btnGetMore:OnButtonClickProc"),
            Scripts("wnd_WorkShop/subWnd_Compose/subWnd_Main/top/MaterialRight", "uiComposeMaterialCell"),
            Buttons("wnd_WorkShop/subWnd_Compose/subWnd_Main/top/MaterialRight", "btnGetMore:OnButtonClickProc"),
            Scripts("wnd_WorkShop/subWnd_Decompose/subWnd_Main/product_0", "uiDecomposeMaterialCell"),
            Scripts("wnd_WorkShop/subWnd_Decompose/subWnd_Main/product_1", "uiDecomposeMaterialCell"),
            Scripts("wnd_WorkShop/subWnd_HeCheng", "uiFragmentHeCheng"),
            // The upgrade tab: its list of the materials that upgrade, its two material cells, the amount and upgrade buttons.
            Scripts("wnd_WorkShop/subWnd_HeCheng/HeChengList", "DMListView", "m_childPath=Prefab/ui/workshop/heChengCell"),
            Scripts("wnd_WorkShop/subWnd_HeCheng/HeChengList", "UIPanel", "clipRange=0,0,200,200"),
            Scripts("wnd_WorkShop/subWnd_HeCheng/subWnd_Main/top/MaterialLeft", "uiHeChengMaterialCell"),
            Scripts("wnd_WorkShop/subWnd_HeCheng/subWnd_Main/top/MaterialRight", "uiHeChengMaterialCell"),
            Buttons("wnd_WorkShop/subWnd_HeCheng", "subWnd_Main/btnAdd:OnButtonClickProc", "subWnd_Main/btnReduce:OnButtonClickProc",
                "subWnd_Main/btnMax:OnButtonClickProc", "subWnd_Main/btnCompose:OnButtonClickProc"),
            Scripts("wnd_WorkShop/subWnd_Decompose/EquipItemList", "DMListView", "m_childPath=Prefab/ui/workshop/equipListCell"),
            Scripts("wnd_WorkShop/subWnd_Decompose/EquipItemList", "UIPanel", "clipRange=0,0,200,200"),
            Scripts("wnd_WorkShop/subWnd_Decompose", "uiFragmentDecompose"), Buttons("wnd_WorkShop/subWnd_Decompose", "subWnd_Main/btnDecompose:OnButtonClickProc",
                "subWnd_Main/btnDecomposeSevenDaysClothes:OnButtonClickProc"),
            Buttons("wnd_WorkShop", "subWnd_Common/btnTabCompose:OnButtonClickProc", "subWnd_Common/btnTabDecompose:OnButtonClickProc",
                "subWnd_Common/btnTabHeCheng:OnButtonClickProc")));
        EngineHost.RegisterInactivePrefab("blueprintCell", Join(Scripts("blueprintCell", "DMListViewItem"), Scripts("blueprintCell", "uiBlueprintCell")));
        EngineHost.RegisterInactivePrefab("heChengCell", Join(Scripts("heChengCell", "DMListViewItem"), Scripts("heChengCell", "uiHeChengCell")));
        // Where a material comes from (page 107, from a compose cell's get-more): the stages that drop it, each with its
        // go button, its upgrade (page 108) and the take-apart tab.
        EngineHost.RegisterInactivePrefab("wnd_MaterialGet", Join(Scripts("wnd_MaterialGet", "uiMaterialGet"),
            Scripts("wnd_MaterialGet/MaterialStageList", "DMListView", "m_childPath=Prefab/ui/workshop/materialStageCell"),
            Scripts("wnd_MaterialGet/MaterialStageList", "UIPanel", "clipRange=0,0,900,600"),
            Buttons("wnd_MaterialGet", "main/uiRootMin/btnCloseGetMore:OnButtonClickProc", "main/uiRootMin/goUpdate/btnGoUpdate:OnButtonClickProc",
                "main/uiRootMin/goDecompose/btnGoDecompose:OnButtonClickProc")));
        EngineHost.RegisterInactivePrefab("materialStageCell", Join(Scripts("materialStageCell", "DMListViewItem"),
            Scripts("materialStageCell", "uiMaterialStageCell"), Buttons("materialStageCell", "root/btnGetMore:OnButtonClickProc")));
        // A material's upgrade (page 108): the amount's buttons, the upgrade and the close.
        EngineHost.RegisterInactivePrefab("wnd_MaterialUpdate", Join(Scripts("wnd_MaterialUpdate", "uiMaterialUpdate"),
            Buttons("wnd_MaterialUpdate", "uiRootMin/materialNew/btnDecreaseNewM:OnButtonClickProc", "uiRootMin/materialNew/btnIncreaseNewM:OnButtonClickProc",
                "uiRootMin/btnUpdateConfirm:OnButtonClickProc", "uiRootMin/btnCloseUpdate:OnButtonClickProc")));
        EngineHost.RegisterInactivePrefab("equipListCell", Join(Scripts("equipListCell", "DMListViewItem"), Scripts("equipListCell", "uiEquipListCell")));
        EngineHost.RegisterScene("stage", Join(
            Scripts(Root, "CScenePages"),
            Scripts(Root + "/Camera", "UICamera"),
            Scripts("MainCamera/Audio", "AudioSource"),
            Scripts(Root + "/Camera/GameStage", "CGameDancing"),
            CScenesStage.ModePanels(Root + "/Camera/GameStage"), CScenesStage.TopRight(Root + "/Camera/GameStage"),
            Scripts(Root, "DMUIContainer"),
            Scripts("LogicRoot", "CGameMain", "m_GameStage=" + Root + "/Camera/GameStage"),
            // The PVE overlay updates after the stage's tick (the net's answers with it), so that it sees the lobby reached in
            // the frame the result window's return does.
            CScenesStage.PveOverlay(Root + "/Camera/GameStage")));
        CScenesStage.Register();
        CScenesWorkshop.Register();
        CScenesActivities.Register();
        CScenesActivities.RegisterPetsWishesLevels();
        CScenesRooms.Register();
        CScenesSocial.Register();
        CScenesTrade.Register();
        CScenesLobbyPages.Register();
    }

    // The start, login, loading, create-role and introduction scenes' root is "UI Root (2D)", as their scripts find it;
    // the lobby's, rooms' and stage's is "UI Root".
    const string Login = "UI Root (2D)", Panel = Login + "/Camera/Panel", Root = "UI Root", Cam = Root + "/Camera", Top = Cam + "/topShared";

    // A script on an object, then its fields as the scene sets them ("field=object path or text").
    internal static string[] Scripts(string path, string type, params string[] fields)
    {
        string[] list = new string[fields.Length + 1];
        list[0] = path + ":" + type;
        for (int i = 0; i < fields.Length; i++)
        {
            list[i + 1] = list[0] + "." + fields[i];
        }
        return list;
    }

    // A button under the panel whose click sends a message to the panel's page (target under the panel).
    static string[] Button(string path, string target, string message)
    {
        return Scripts(Panel + "/" + path, "UIButtonMessage", "target=" + Panel + target, "functionName=" + message);
    }

    const string ShopList = "wnd_Shop/anchorRight/WndListShop", PkgList = "wnd_MyPackage/anchorRight";

    // One item of a package row: clicked to put it on or take it off, its buttons use, show, renew, recycle or compose it.
    static string[] PkgItem(string btn)
    {
        string item = "pkgItemRow/" + btn;
        return Join(Scripts(item, "ScenePersonalPkgItem"), Buttons(item, ":OnItemPress", "itemUIRoot/activeRoot/Btn_use:OnClkPropCart",
            "itemUIRoot/activeRoot/Btn_detail:OnClickDetail", "itemUIRoot/activeRoot/Btn_shopcart:OnClkShopCart",
            "itemUIRoot/activeRoot/Btn_recycle:OnClickRecycle", "itemUIRoot/activeRoot/Btn_compose:OnClkCompose"));
    }

    // A window's buttons ("path:message" under the window), each sending its message to the window or the object named.
    static string[] Buttons(string wnd, params string[] buttons)
    {
        return Join(System.Array.ConvertAll(buttons, b => Scripts(b.StartsWith(":") ? wnd : wnd + "/" + b.Substring(0, b.IndexOf(':')), "UIButtonMessage",
            "target=" + wnd, "functionName=" + b.Substring(b.IndexOf(':') + 1))));
    }

    // One good of a shop row: clicked to try it on, its buttons put it in the cart, send it or show it.
    static string[] ShopItem(string btn)
    {
        string item = "ui_ItemGroup/" + btn;
        return Join(Scripts(item, "ScenePersonalShopItem"), Buttons(item, ":OnItemClickedProc", "itemUIRoot/activeRoot/Btn_shopcart:OnClkShopCart",
            "itemUIRoot/activeRoot/Btn_gift:OnClkSendGift", "itemUIRoot/activeRoot/Btn_detail:OnClickDetail"));
    }

    // A settings check box that tells the settings window its state.
    static string[] Check(string name, string message)
    {
        return Scripts("wnd_SystemSet/Root/anchorCenter/" + name, "UICheckButton", "eventReceiver=wnd_SystemSet", "functionName=" + message);
    }

    // A button under the UI camera whose click calls the lobby's button callbacks on the camera.
    static string[] CamButton(string path, string message)
    {
        return Scripts(Cam + "/" + path, "UIButtonMessage", "target=" + Cam, "functionName=" + message);
    }

    // The lobby main page's buttons ("name:callback"), under wnd_Main.
    static string[] MainButtons(params string[] buttons)
    {
        return Join(System.Array.ConvertAll(buttons, b => CamButton("wnd_Main/" + b.Substring(0, b.IndexOf(':')), b.Substring(b.IndexOf(':') + 1))));
    }

    // A list view that tells the page where it was scrolled to (the page asks for more as its end nears).
    internal static string[] Scrolled(string list, string page)
    {
        return new[] { list + ":DMListView.m_ReceiveTarget=" + page, list + ":DMListView.m_ReceiveProcName=OnScrollPosChanged" };
    }

    // A row of a list that makes only the rows it shows: its invoker tells the list how high the row is.
    internal static string[] Pooled(string row, int length)
    {
        return Scripts(row, "UIMonoInvoker", "m_ParamNames=DMListViewItem.m_DisactiveLength", "m_ParamVals=" + length);
    }

    static string[] Join(params string[][] lists)
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(lists, l => l));
    }
}

// A scene's UI root: its pages get OnPageInit before they wake, as CMiscHelp.Instantiate gives a prefab's.
public class CScenePages : MonoBehaviour
{
    void Awake()
    {
        System.Type help = System.Type.GetType("ZaldaDor.Framework.Misc.CMiscHelp, ZaldaDor");
        help?.GetMethod("BindPageVariable")?.Invoke(null, new object[] { transform });
    }
}
