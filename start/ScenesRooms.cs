// The rooms scene and windows: the waiting room (`waitingroom`), the room hall, the room's
// setting windows, the play modes, the PVE sections, qualifying, the idol show and its gift window, the top lists, the fashion stars' effect and the big winners; what their prefabs hold, as a scene's scripts ("object path:script type",
// "path:type.field=value"; a prefab's paths start with its name).
using System.Linq;
using UnityEngine;

public static class CScenesRooms
{
    const string Cam = "UI Root/Camera", Room = Cam + "/Wnd_WaitingRoom", Main = Room + "/MainUI/uiRootMin", Chat = Main + "/anchorLB/quickChat";

    public static void Register()
    {
        EngineHost.RegisterScene("waitingroom", Join(
            new string[] { "UI Root:CScenePages", Cam + ":UICamera", "GameMain:CSceneTick", Room + ":uiWaitingRoom", Chat + ":uiWaitingRoomChat",
                Chat + "/root/Input_Other:UIInput", Main + "/anchorTL/btn_Return:uiDanceScoreReturn",
                // The member panel (its slots bind their own clicks) and the markers over the roles' heads, one a seat.
                Main + "/anchorLeft/member:uiWaitingRoomMember", Cam + "/readyItems:uiReadyItemManager", Cam + "/readyItems/item:uiReadyItem",
                Cam + "/readyItems/item1:uiReadyItem", Cam + "/readyItems/item2:uiReadyItem", Cam + "/readyItems/item3:uiReadyItem",
                // The scene's 3D camera, which a tap on a role (its players' menu) and the head markers project through.
                "Scene3D/Camera:Camera" },
            PropsBar(Room + "/MainUI/PropsEquipBar"), new string[] { "UI Root:DMUIContainer" },
            // The member panel's slots past a dance room's four, and each slot's black-list mark, are saved hidden.
            System.Array.ConvertAll(new int[] { 5, 6, 7, 8, 9, 10 }, i => Main + "/anchorLeft/member/rootMember/" + i + ":GameObject.activeSelf=false"),
            System.Array.ConvertAll(new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, i => Main + "/anchorLeft/member/rootMember/" + i + "/SpriteBG 1:GameObject.activeSelf=false"),
            Buttons(Room, Main + "/anchorRB/Btn_Ready:OnReadyClked", Main + "/anchorRB/Btn_Start:OnStartDance",
                Main + "/anchorTR/btnRoomSetting:OnClkShowRoomSetting", Main + "/anchorTop/btnChooseMusic:OnClkChooseMusic",
                Main + "/anchorTop/btnChooseScene:OnClkChooseScene", Main + "/anchorTop/btnChooseMode:OnClkChooseMode",
                Main + "/anchorTR/btnInvite:OnClkShowInvite", Main + "/anchorRB/rootHeart/Btn_Red:OnClkChooseHeartRed",
                Main + "/anchorRB/rootHeart/Btn_Blue:OnClkChooseHeartBlue", Room + "/ShortcutMenu/anchorTR/btn_Bag:OpenBag", Room + "/ShortcutMenu/anchorTR/btn_Shop:OpenShop",
                Room + "/ShopBagPanel/uiRootMin/anchorLT/btn_return:CloseBagOrShop", Main + "/anchorTR/btn_displayMode:OnClkDownMode",
                Main + "/anchorTL/shareBtn:OnShareClick"),
            // The bag and shop's panel (its return), saved hidden: the room's bag or shop shows it.
            new string[] { Room + "/ShopBagPanel:GameObject.activeSelf=false" },
            Buttons(Chat, Chat + "/root/Btn_Send:OnClickCallback", Chat + "/root/Btn_ChooseMsg:OnClickCallback", Chat + "/root/Btn_Emoticons:OnClickCallback",
                Chat + "/root/Btn_Chat:OnClickCallback"),
            new string[] { Cam + "/chatShortcut:uiChatShortcut" }, // the pop-up of a new world line or private message
            CScenesActivities.List(Room + "/anchorLB/ChatContentListView", "roomChatCell"), CScenesActivities.List(Room + "/anchorLB/MessageListView", "roomMessageCell"),
            new string[] { Room + "/anchorLB/MessageListView:UIPanel.clipRange=0,0,200,240", Room + "/anchorLB/MessageListView:GameObject.activeSelf=false",
                Room + "/anchorLB/ChatContentListView:UIPanel.clipRange=0,0,200,240" }));
        // The role models' bones that the room finds: the feet (a tap's hit box) and the head (its marker).
        foreach (string model in new string[] { "boy", "girl" })
        {
            EngineHost.RegisterPrefab(model, model + "/Bip01/Bip01 Footsteps:GameObject.activeSelf=true", model + "/Bip01/Bip01 Head:GameObject.activeSelf=true");
        }
        // The waiting room's scene: its roles' points stand before the scene camera (the head markers show only there).
        EngineHost.RegisterPrefab("S2000", "S2000/stagePos:Transform.localPosition=0,0,5");
        EngineHost.RegisterPrefab("roomChatCell", "roomChatCell:uiWaitingRoomChatCell", "roomChatCell:DMListViewItem");
        // A quick chat phrase row: 24 high with a collider, so a click picks it in the list (its clip 200x240, as the chat's:
        // rows outside a list's clip are hidden).
        EngineHost.RegisterInactivePrefab("roomMessageCell", "roomMessageCell:uiMessageCell", "roomMessageCell:DMListViewItem",
            "roomMessageCell:DMListViewItem.m_ActiveLength=24", "roomMessageCell:DMListViewItem.m_DisactiveLength=24",
            "roomMessageCell:BoxCollider.center=0,-12,0", "roomMessageCell:BoxCollider.size=200,24,1");
        const string Pwd = "wnd_CreateRoom/Panel/uiPasswordCheck", Sel = "wnd_CreateRoom/Panel/uiRoomselection", Tabs = "wnd_CreateRoom/Panel/PageGroup/uiRootMin/anchorRight/PageGroup";
        EngineHost.RegisterPrefab("wnd_CreateRoom", Join(
            new string[] { "wnd_CreateRoom:ScenePersonalDanceHall", "wnd_CreateRoom/Panel/details:uiRoomDetail",
                "wnd_CreateRoom/Panel/searchRoom:uiSearchRoom", "wnd_CreateRoom/Panel/createRoom:uiCreateRoom",
                "wnd_CreateRoom/Panel/PageGroup/uiRootMin/anchorRight/PageGroup:ItemPageGroup",
                "wnd_CreateRoom/Panel/searchRoom/uiRootMin/searchBox/input_SearchKey:UIInput",
                "wnd_CreateRoom/Panel/searchRoom:GameObject.activeSelf=false", "wnd_CreateRoom/Panel/createRoom:GameObject.activeSelf=false",
                Sel + ":uiDanceModeSelect", Sel + ":GameObject.activeSelf=false" },
            CScenesActivities.List("wnd_CreateRoom/GameObject/anchorRight/roomListView", "roomRow"),
            // The room list tells the page where it was scrolled to and where a drag let it go (a page up or down).
            CScenes.Scrolled("wnd_CreateRoom/GameObject/anchorRight/roomListView", "wnd_CreateRoom"),
            Buttons("wnd_CreateRoom", "wnd_CreateRoom/Panel/rommList/btn_create:OnCreateRoom", "wnd_CreateRoom/Panel/rommList/btn_search:OnSearchRoom",
                "wnd_CreateRoom/Panel/rommList/btn_quickJoin:OnQuickJoin", "wnd_CreateRoom/Panel/rommList/btn_refresh:OnRefreash",
                "wnd_CreateRoom/Panel/rommList/uiRootMin/anchorRight/roomBG/root/screesingButton:OnShowSelection"),
            // The newcomer, common and chat room tabs.
            Buttons(Tabs, Tabs + "/btn_newplayer:OnClickPage", Tabs + "/btn_common:OnClickPage", Tabs + "/btn_chat:OnClickPage"),
            // The mode filter: its pages of six modes, the free-rooms check, confirm and close.
            CScenesActivities.List(Sel + "/uiRootMin/ShownModeList", "danceModeRow"),
            Buttons(Sel, Sel + "/uiRootMin/root/checkBox/kong:OnIsShowFree", Sel + "/uiRootMin/root/btn_ok:OnConfirm", Sel + "/uiRootMin/root/btn_close:OnClkClose"),
            Buttons("wnd_CreateRoom/Panel/createRoom", "wnd_CreateRoom/Panel/createRoom/uiRootMin/createBox/btn_ok:OnConfirm",
                "wnd_CreateRoom/Panel/createRoom/uiRootMin/createBox/btn_close:OnClose",
                "wnd_CreateRoom/Panel/createRoom/uiRootMin/createBox/3/box:OnUseTopCard"),
            Buttons("wnd_CreateRoom/Panel/searchRoom", "wnd_CreateRoom/Panel/searchRoom/uiRootMin/searchBox/btn_ok:OnConfirm"),
            Buttons("wnd_CreateRoom/Panel/details", "wnd_CreateRoom/Panel/details/uiRootMin/roomDetail/btn_ok:OnConfirm"),
            // A locked room's password box (beside the detail, which opens it).
            PasswordBox(Pwd)));
        // A page of the mode filter: six mode cells, each a click to check or uncheck it.
        EngineHost.RegisterInactivePrefab("danceModeRow", Join(new string[] { "danceModeRow:uiDanceModeItemRoot", "danceModeRow:DMListViewItem" },
            Join(System.Array.ConvertAll(new int[] { 1, 2, 3, 4, 5, 6 }, i => Join(new string[] { "danceModeRow/DanceModeCell" + i + ":uiDanceModeItem" },
                Buttons("danceModeRow/DanceModeCell" + i, "danceModeRow/DanceModeCell" + i + ":OnClkCheck"))))));
        // A row of three rooms, 300 high: the list's clip shows two, a page of six rooms, and the list rests at row 1 (row 0
        // above it and row 3 below are blank, to drag to).
        EngineHost.RegisterPrefab("roomRow", Join(new string[] { "roomRow:uiRoomRow", "roomRow:DMListViewItem", "roomRow:DMListViewItem.m_ActiveLength=300",
                "roomRow:DMListViewItem.m_DisactiveLength=300" },
            Cell("roomRow/root/room1"), Cell("roomRow/root/room2"), Cell("roomRow/root/room3")));
        EngineHost.RegisterInactivePrefab("wnd_RoomSetting", Join(new string[] { "wnd_RoomSetting:uiRoomSetting" },
            Buttons("wnd_RoomSetting", "wnd_RoomSetting/uiRootMin/btnOK:OnButtonClickedProc", "wnd_RoomSetting/uiRootMin/btnClose:OnButtonClickedProc",
                // The song, stage and mode rows open their windows.
                "wnd_RoomSetting/uiRootMin/musicinfo/1:OnClkChooseMusic", "wnd_RoomSetting/uiRootMin/musicinfo/2:OnClkChooseScene",
                "wnd_RoomSetting/uiRootMin/musicinfo/3:OnClkChooseMode")));
        // Another role's card (page 90) from the room's players' menu; its mask closes it; its follow (focus) and gift buttons.
        const string View = "SubWnd_ViewCard";
        EngineHost.RegisterInactivePrefab(View, Join(new string[] { View + ":uiCardWndView", View + "/panel1/wnd/infomation/album:uiPhotoRoot" },
            Buttons(View, View + "/clider:OnCloseWndProc", View + "/panel0/bg/ButtonAnchor/Btn_FamilyPing:OnClkPing", View + "/panel0/bg/ButtonAnchor/Btn_Follow:OnClkFollow",
                View + "/panel0/bg/ButtonAnchor/Btn_Focus:OnClkFocus", View + "/panel0/bg/ButtonAnchor/Btn_Gift:OnClkGift", View + "/panel0/bg/shareBtn:OnShareClick"),
            PasswordBox(View + "/uiPasswordCheck")));
        // The interactions (page 126): the free ones and the members' ones, each a click to ask the role for it.
        EngineHost.RegisterInactivePrefab("wnd_InterActive", Join(CScenesActivities.List("wnd_InterActive/List1", "activeItem"), CScenesActivities.List("wnd_InterActive/List2", "activeItem")));
        EngineHost.RegisterInactivePrefab("activeItem", Join(new string[] { "activeItem:uiActiveItem", "activeItem:DMListViewItem" },
            Buttons("activeItem", "activeItem/Item:OnClickItem")));
        EngineHost.RegisterInactivePrefab("wnd_ChooseSong", Join(new string[] { "wnd_ChooseSong:uiSongList", "wnd_ChooseSong/details:uiSongDetail" },
            CScenesActivities.List("wnd_ChooseSong/chooseSongs/listPanel/songList", "songRow"),
            // The song tabs (all, hot, new, the three areas) and the song's levels (easy, normal, hard).
            Buttons("wnd_ChooseSong", System.Array.ConvertAll(new int[] { 0, 1, 2, 3, 4, 5 }, i => "wnd_ChooseSong/chooseSongs/listPanel/panelItem/root/catalogue_" + i + ":OnSelectMainType")),
            Buttons("wnd_ChooseSong/details", System.Array.ConvertAll(new string[] { "Easy", "Normal", "Hard" }, l => "wnd_ChooseSong/details/uiRootMin/root/rootDifficulty/" + l + ":OnSwitchDiffcult")),
            Buttons("wnd_ChooseSong/details", "wnd_ChooseSong/details/uiRootMin/root/btnOK:OnConfirm")));
        EngineHost.RegisterInactivePrefab("songRow", Join(new string[] { "songRow:uiSongRow", "songRow:DMListViewItem" },
            Song("songRow/cd/cd1"), Song("songRow/cd/cd2"), Song("songRow/cd/cd3"), Song("songRow/cd/cd4")));
        EngineHost.RegisterPrefab("wnd_ChooseMode", Join(new string[] { "wnd_ChooseMode:uiChooseMode" },
            Buttons("wnd_ChooseMode", "wnd_ChooseMode/uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoBattle:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoNormal:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/anchorCenter/jingdianModel/btnModeClassicalNormal:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/btnOK:OnButtonClickProc", "wnd_ChooseMode/uiRootMin/anchorLeft/paopaoBtn:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/anchorLeft/jingdianBtn:OnButtonClickProc", "wnd_ChooseMode/uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoHeart:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/anchorCenter/PaopaoModel/btnModePaopaoCrown:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/anchorCenter/jingdianModel/btnModeCrownlNormal:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/anchorCenter/jingdianModel/btnModeClassicalBattle:OnButtonClickProc",
                "wnd_ChooseMode/uiRootMin/anchorCenter/jingdianModel/btnModeClassicalHeart:OnButtonClickProc")));
        // The scene choice: five scene slots turned by the last/next buttons; OK sends the scene in the middle.
        const string Scene = "wnd_ChooseScene";
        EngineHost.RegisterInactivePrefab(Scene, Join(new string[] { Scene + ":uiChooseScene", Scene + ":DMCDCirculateScrollView" },
            System.Array.ConvertAll(new int[] { 0, 1, 2, 3, 4 }, i => Scene + "/Panel/scene/scene" + i + ":DMCDScrollViewItem"),
            Buttons(Scene, Scene + "/Panel/btnOK:OnButtonClicked", Scene + "/Panel/btnClose:OnButtonClicked",
                Scene + "/Panel/btnLastScene:OnButtonClicked", Scene + "/Panel/btnNextScene:OnButtonClicked")));
        // The invite window: its system and friend tabs, rows of invitees, select all and invite.
        const string Invite = "wnd_WaitingRoomInvite";
        EngineHost.RegisterPrefab(Invite, Join(new string[] { Invite + ":uiWaitingRoomInvite" }, CScenesActivities.List(Invite + "/InviteeListView", "inviteeRow"),
            Buttons(Invite, Invite + "/uiRootMin/lblSystem:OnClkInviteLabel", Invite + "/uiRootMin/lblFriend:OnClkInviteLabel",
                Invite + "/uiRootMin/btnSelectAll:OnClkSelectAll", Invite + "/uiRootMin/btnInvite:OnClkInvite", Invite + "/uiRootMin/btnClose:OnClkHideInvite")));
        // An invitee row: a tap (press and release) on its unselected face selects it, on its selected face unselects it.
        EngineHost.RegisterInactivePrefab("inviteeRow", "inviteeRow:uiWaitingRoomInviteItem", "inviteeRow:DMListViewItem",
            "inviteeRow/root/subWndNotSelected:UIButtonMessage", "inviteeRow/root/subWndNotSelected:UIButtonMessage.target=inviteeRow",
            "inviteeRow/root/subWndNotSelected:UIButtonMessage.trigger=OnPress", "inviteeRow/root/subWndNotSelected:UIButtonMessage.functionName=OnPressItem",
            "inviteeRow/root/subWndNotSelected:UIButtonMessage", "inviteeRow/root/subWndNotSelected:UIButtonMessage.target=inviteeRow",
            "inviteeRow/root/subWndNotSelected:UIButtonMessage.trigger=OnRelease", "inviteeRow/root/subWndNotSelected:UIButtonMessage.functionName=OnReleaseItemSel",
            "inviteeRow/root/subWndSelected:UIButtonMessage", "inviteeRow/root/subWndSelected:UIButtonMessage.target=inviteeRow",
            "inviteeRow/root/subWndSelected:UIButtonMessage.trigger=OnPress", "inviteeRow/root/subWndSelected:UIButtonMessage.functionName=OnPressItem",
            "inviteeRow/root/subWndSelected:UIButtonMessage", "inviteeRow/root/subWndSelected:UIButtonMessage.target=inviteeRow",
            "inviteeRow/root/subWndSelected:UIButtonMessage.trigger=OnRelease", "inviteeRow/root/subWndSelected:UIButtonMessage.functionName=OnReleaseItemUnSel");
        const string Top = "wnd_TopList/RankWindowPanel/anchorRight/Buttons/";
        EngineHost.RegisterPrefab("wnd_TopList", Join(new string[] { "wnd_TopList:uiTopListWnd", "wnd_TopList/RewardWindow:uiTopRewardWnd" },
            CScenesActivities.List("wnd_TopList/RewardWindow/ItemListRoot/PanelListItem", "topRewardItem"),
            Join(System.Array.ConvertAll(new string[] { "Level", "Fashion", "Charm", "Music", "Money", "Score", "WeekWin", "Fans", "Guild", "Magnate",
                "WeekConsume", "GuildWeek", "WeekCouple", "WeekHorn", "WeekRecharge" }, l => CScenesActivities.List("wnd_TopList/AnchorRight/PanelList" + l, "WeekCouple" == l ? "topListCoupleItem" : "topListPage"))),
            Buttons("wnd_TopList", Top + "btn_growth:OnClickGrowth", Top + "btn_power:OnClickPower", Top + "btn_interactivity:OnClickInteractivity",
                Top + "New1-week/child_button_root/score:OnClkShowWeekScore", Top + "New1-week/child_button_root/charm:OnClkShowWeekCharm",
                Top + "New1-week/child_button_root/consume:OnClkShowWeekConsume", Top + "New1-week/child_button_root/guild_contribution:OnClkShowWeekGuildContribution",
                Top + "New1-week/child_button_root/horn:OnClkShowWeekHorn", Top + "New1-week/child_button_root/couple:OnClkShowWeekLovers",
                Top + "New2-total/child_button_root/level:OnClkShowTotalLevel", Top + "New2-total/child_button_root/fashion:OnClkShowTotalFashion",
                Top + "New2-total/child_button_root/consume:OnClkShowTotalConsume", Top + "New2-total/child_button_root/guild:OnClkShowTotalGuild",
                "wnd_TopList/RankWindowPanel/anchorRight/btn_tips:OnClkTips", "wnd_TopList/RewardWindow/btn_close:OnClickCloseRewardBtn")));
        // The play modes page hides the top bar and its return: its own return asks the UI camera to close it.
        EngineHost.RegisterPrefab("wnd_PlayMode", Join(new string[] { "wnd_PlayMode:ScenePersonalWndPlayMode" },
            Buttons("wnd_PlayMode", "wnd_PlayMode/btn_pve:OnClkStartPVE", "wnd_PlayMode/btn_qualifying:OnCllStartLabbr",
                "wnd_PlayMode/root/BTList/Btn_PVE:OnClickBt", "wnd_PlayMode/root/BTList/Btn_Laddr:OnClickBt"),
            Buttons(Cam, "wnd_PlayMode/btn_return:Return2MainPage")));
        const string Info = "wnd_PVE/Wnd_PVENEW_details";
        EngineHost.RegisterPrefab("wnd_PVE", Join(new string[] { "wnd_PVE:ScenePersonalWndPVE", Info + ":uiLogicStageInfo", "wnd_PVE/ui_gift:uiLogicSectionAward",
                "wnd_PVE/ui_gift:GameObject.activeSelf=false", "wnd_PVE/Panel/PropsEquipBar:GameObject.activeSelf=false" }, PropsBar("wnd_PVE/Panel/PropsEquipBar"),
            // The section's star award: its gift opens it, its claim asks for the award.
            Buttons("wnd_PVE", "wnd_PVE/Panel/uiRootMin/anchorRB/gift/btn_Award:ShowSectionAward"),
            Buttons("wnd_PVE/ui_gift", "wnd_PVE/ui_gift/uiRootMin/uiRoot/btnGetAward:OnGetAwardProc"),
            // Its return: from the stage info back to the sections, from there to the lobby (the stage info's own, shown where a stage cannot start, too).
            Buttons("wnd_PVE", "wnd_PVE/Panel/uiRootMin/anchorLeft/Btn_Pre:MovePreSection", "wnd_PVE/Panel/uiRootMin/anchorRight/Btn_Next:MoveNextSection",
                "wnd_PVE/Panel/uiRootMin/anchorLT/btn_return:OnClkReturn", Info + "/Panel/uiRootMin/Btn_Return:OnClkReturn"),
            Buttons(Info, Info + "/Panel/uiRootMin/Btn_Start:OnClkStart", Info + "/Panel/uiRootMin/Btn_Sweep:OnClkSweep")));
        for (int c = 1; c <= 8; ++c)
        {
            string chapter = "chapter" + c;
            EngineHost.RegisterPrefab(chapter, Join(new string[] { chapter + ":uiLogicSection" },
                Buttons(chapter, System.Array.ConvertAll(new int[] { 1, 2, 3, 4, 5, 6, 7, 8 }, i => chapter + "/Panal/" + i + ":OnClkStage"))));
        }
        const string Qf = "wnd_Qualifying/", Match = Qf + "match/uiRootMin/", Rank = Qf + "rankingList/uiRootMin/uiRoot/";
        EngineHost.RegisterInactivePrefab("wnd_Qualifying", Join(new string[] { "wnd_Qualifying:ScenePersonalQualifyingWnd", Qf + "match:uiQualifyingMatching",
                Qf + "rankingList:uiQualifyingRankPanel", Qf + "help:uiQuailfingAwardDescription", Match + "matchsimulate/left/LeftMatchInfoItem:uiQuailfyMatchSucessInfoCell",
                Match + "matchsimulate/right/RightMatchInfoItem:uiQuailfyMatchSucessInfoCell",
                Match + "matchsuccess/left/LeftMatchInfoItem:uiQuailfyMatchSucessInfoCell", Match + "matchsuccess/right/RightMatchInfoItem:uiQuailfyMatchSucessInfoCell" },
            // The awards' twenty rows (the page shows those the data fills).
            Enumerable.Range(0, 20).Select(i => Qf + "help/uiRootMin/Wnd/ItemList/Item" + i + ":GameObject.activeSelf=true").ToArray(),
            CScenesActivities.List(Qf + "modeList", "qualifyingMode"), CScenesActivities.List(Qf + "rankingList/rankList", "qualifyingRank"),
            Buttons("wnd_Qualifying", Qf + "select/uiRootMin/btn_rank:OpenRankListPanel", Qf + "select/uiRootMin/btn_rule:OpenRulerPanel",
                Qf + "help/btn_close:CloseRulerPanel", Qf + "rankingList/btn_close:OnPressCloseRankPanelBt"),
            Buttons(Qf + "rankingList", Rank + "classicTap:OnPressClassicTap", Rank + "bubbleTap:OnPressBubbleTap", Rank + "btn_Now:RequestLastOrThisRankList"),
            Buttons(Qf + "match", Match + "matchsimulate/btn_leave:OnCancelBtClick", Match + "matchsuccess/btn_leave:OnQuitBtClick")));
        EngineHost.RegisterInactivePrefab("qualifyingMode", Join(new string[] { "qualifyingMode:DMListViewItem", "qualifyingMode/modeCell:uiQualifyingModeItem" },
            Buttons("qualifyingMode/modeCell", "qualifyingMode/modeCell/btn_start:MatchPrepare")));
        EngineHost.RegisterInactivePrefab("qualifyingRank", "qualifyingRank:uiQualifyingRankItem", "qualifyingRank:DMListViewItem");
        EngineHost.RegisterInactivePrefab("wnd_QualifyingComplete", "wnd_QualifyingComplete:QualifyingStageComplete");
        const string Idols = "Wnd_IdolShow/anchoCenter/main/", Rules = "Wnd_IdolShow/Pop_Describe/uiRootMin/AwardDescription/";
        EngineHost.RegisterPrefab("Wnd_IdolShow", Join(new string[] { "Wnd_IdolShow:ScenePersonalWndIdols", "Wnd_IdolShow/SubWnd_ViewPhoto:uiIdolPhotoView", "Wnd_IdolShow/anchoCenter/main/Title 1/ChooseSex/man:UISprite",
                "Wnd_IdolShow/anchoCenter/main/Title 1/ChooseSex/woman:UISprite", "Wnd_IdolShow/SubWnd_EditPhoto:uiPhotoEdit",
                "Wnd_IdolShow/XXPanel:GameObject.activeSelf=false", "Wnd_IdolShow/SubWnd_EditPhoto:GameObject.activeSelf=false",
                "Wnd_IdolShow/Search/RealSearch/main/INput:UIInput",
                // The rules: the top ten's and the day's awards (a row each) and the rest, from idolCfg.
                "Wnd_IdolShow/Pop_Describe:uiIdolShowDescribe", "Wnd_IdolShow/Pop_Describe:uiIdolShowDescribe.m_top10awardDesc=" + Rules + "top10/desc",
                "Wnd_IdolShow/Pop_Describe:uiIdolShowDescribe.m_everydayAwardDesc=" + Rules + "everyday/desc",
                "Wnd_IdolShow/Pop_Describe:uiIdolShowDescribe.ohterAwardDesc=" + Rules + "other/desc",
                "Wnd_IdolShow/Pop_Describe:uiIdolShowDescribe.top10ItemList=" + Rules + "top10/list", Rules + "top10/list/award0/content:UILabel",
                "Wnd_IdolShow/Pop_Describe:uiIdolShowDescribe.everyDayAwardItemList=" + Rules + "everyday/list", Rules + "everyday/list/award0/content:UILabel",
                "Wnd_IdolShow/Pop_Describe:GameObject.activeSelf=false" },
            // A row tapped in the list unfolds its card.
            CScenesActivities.List("Wnd_IdolShow/LB", "idolRow"), new string[] { "Wnd_IdolShow/LB:DMListView.m_ActiveReceiver=Wnd_IdolShow", "Wnd_IdolShow/LB:DMListView.m_ActiveReceiverName=OnUnfold" },
            CScenesActivities.List("Wnd_IdolShow/Search/LB", "idolRow"),
            // The sex tab shown switches to the other sex; the own card's upload opens the camera/album choice, whose photo is cropped and sent.
            // The tabs (popularity, the week's top ten with its weeks before and after, favourites), the refresh, the search
            // and its confirm, the rules and their close.
            Buttons("Wnd_IdolShow", "Wnd_IdolShow/anchoCenter/main/Title 1/ChooseSex/man:ChooseWomanOrManData",
                "Wnd_IdolShow/anchoCenter/main/Title 1/ChooseSex/woman:ChooseWomanOrManData", "Wnd_IdolShow/XXPanel/btn_camera:OnClkPhotoDeviceCamera",
                "Wnd_IdolShow/XXPanel/btn_album:OnClkPhotoDevicePhotoLib", "Wnd_IdolShow/XXPanel/btn_cancel:OnClkCanclePhotoDevice",
                Idols + "YQ/hitRank:ClkShowHitRankList", Idols + "YQ/top10:ClkShowTop10", Idols + "YQ/wodsc:ClkShowCollect",
                Idols + "TitleTop10/previous:Top10ListPre", Idols + "TitleTop10/next:Top10ListNext", Idols + "btn_refresh:Refresh", Idols + "btn_search:ChangeSearchPanel",
                "Wnd_IdolShow/Search/RealSearch/main/btn_ok:SearchId", Idols + "btn_rule:OnShowRule", "Wnd_IdolShow/Pop_Describe/uiRootMin/btn_close:CloseRulePanel"),
            Buttons("Wnd_IdolShow/SubWnd_EditPhoto", "Wnd_IdolShow/SubWnd_EditPhoto/Panel/rootMin/btn_ok:OnClkOK",
                "Wnd_IdolShow/SubWnd_EditPhoto/Panel/rootMin/btn_rechoose:OnClkRechoose"),
            Buttons("Wnd_IdolShow/SubWnd_ViewPhoto", "Wnd_IdolShow/SubWnd_ViewPhoto/PanelRight/anchorRight/rootMin/btn_cancel:OnClkCancel",
                "Wnd_IdolShow/SubWnd_ViewPhoto/PanelRight/anchorRight/rootMin/btn_AsHead:OnClkSetAsHead",
                "Wnd_IdolShow/SubWnd_ViewPhoto/PanelRight/anchorRight/rootMin/btn_Delete:OnClkDelete")));
        EngineHost.RegisterPrefab("idolRow", "idolRow:uiIdolCellMng", "idolRow:DMListViewItem", "idolRow:BoxCollider.center=0,-50,0", "idolRow:BoxCollider.size=900,100,1");
        // The gift window: two pages of eight gift cells, each a click to give it.
        const string Gift = "wnd_IdolShowGift";
        EngineHost.RegisterPrefab(Gift, Join(new string[] { Gift + ":uiIdolShowGift", Gift + ":uiIdolShowGift.m_GiftList0=" + Gift + "/list0",
                Gift + ":uiIdolShowGift.m_GiftList1=" + Gift + "/list1", Gift + ":uiIdolShowGift.m_PanelCliper=" + Gift,
                Gift + ":uiIdolShowGift.pointIndex0=" + Gift + "/point0", Gift + ":uiIdolShowGift.pointIndex1=" + Gift + "/point1",
                Gift + ":uiIdolShowGift.pointIndex2=" + Gift + "/point2" }, Buttons(Gift, Gift + "/btn_close:CloseSendGiftPanel"),
            Join(System.Array.ConvertAll(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13, 14, 15, 16, 17 }, i => GiftCell(Gift + "/list" + i / 10 + "/gift" + i % 10)))));
        // A folded idol card: its delete takes a favourite off.
        EngineHost.RegisterInactivePrefab("LBB", Join(new string[] { "LBB/card:uiIdolCell" }, Buttons("LBB/card", "LBB/card/NR/deleteBt:DeleteCollect")));
        // An unfolded idol card: its collect button's two states (collected first), the photo albums' slots (5, own 4), its
        // praise, clothes, gift, upload, avatar (the players' menu) and fold arrow (the card sends them to the window), its collect.
        EngineHost.RegisterInactivePrefab("LBZ", Join(new string[] { "LBZ/card/NR/shoucang/on:UISprite", "LBZ/card/NR/shoucang/off:UISprite" },
            Album("LBZ/card/photoAlbum", 5), Album("LBZ/card/photoSelfAlbum", 4), new string[] { "LBZ/card:uiIdolCell",
                "LBZ/card/NR/jdt/Gifts/button:UIButtonMessage.functionName=OnGiveGift", "LBZ/card/NR/upLoadBt:UIButtonMessage.functionName=UpLoadPhoto",
                "LBZ/card/NR/jdt/praise/button:UIButtonMessage.functionName=OnGivePraise", "LBZ/card/NR/jdt/clothes/button:UIButtonMessage.functionName=OnGiveClothes",
                "LBZ/card/NR/photo/Head/texture:UIButtonMessage.functionName=ShowRightMenu", "LBZ/card/NR/xl:UIButtonMessage.functionName=OnFold" },
            Buttons("LBZ/card", "LBZ/card/NR/shoucang:CollectIdol")));
        // A top list page: a press and release on one of its roles (three on the first page, four on
        // the others) opens the players' menu for it.
        EngineHost.RegisterPrefab("topListPage", Join(new string[] { "topListPage:uiTopListOnePage", "topListPage:DMListViewItem" },
            Join(System.Array.ConvertAll(new string[] { "Special/RankItem0", "Special/RankItem1", "Special/RankItem2", "Common/RankItem0", "Common/RankItem1",
                "Common/RankItem2", "Common/RankItem3" }, r => Join(CScenesActivities.Press("topListPage/root/RankItem" + r, "OnPress", "OnPressButton", "topListPage"),
                    CScenesActivities.Press("topListPage/root/RankItem" + r, "OnRelease", "OnReleaseButton", "topListPage"))))));
        // A couple's row: a lover's photo opens the players' menu for that lover.
        const string Couple = "topListCoupleItem";
        EngineHost.RegisterPrefab(Couple, Join(new string[] { Couple + ":uiTopListCoupleItem", Couple + ":DMListViewItem" }, Buttons(Couple,
            Couple + "/special/HeadPhoto1:OnClickItem", Couple + "/special/HeadPhoto2:OnClickItem", Couple + "/commom/disactive/HeadPhoto1:OnClickItem",
            Couple + "/commom/disactive/HeadPhoto2:OnClickItem")));
        // A reward row: its arrows page a rank range's goods, four at a time.
        EngineHost.RegisterPrefab("topRewardItem", Join(new string[] { "topRewardItem:uiTopRewardItem", "topRewardItem:DMListViewItem" }, Buttons("topRewardItem",
            "topRewardItem/root/rankitems/icons/BtnLeft:OnClickLRBtn", "topRewardItem/root/rankitems/icons/BtnRight:OnClickLRBtn")));
        EngineHost.RegisterInactivePrefab("wnd_FashionStars", "wnd_FashionStars:uiFashionStar");
        EngineHost.RegisterPrefab("wnd_BigWinners", CScenesActivities.List("wnd_BigWinners/Panelist", "bigWinnerRow"));
        EngineHost.RegisterPrefab("bigWinnerRow", "bigWinnerRow:DMListViewItem");
    }

    // Buttons ("path:message") whose click sends the message to the target.
    internal static string[] Buttons(string target, params string[] buttons)
    {
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        foreach (string b in buttons)
        {
            string at = b.Substring(0, b.IndexOf(':')) + ":UIButtonMessage";
            list.Add(at + ".target=" + target);
            list.Add(at + ".functionName=" + b.Substring(b.IndexOf(':') + 1));
        }
        return list.ToArray();
    }

    // The props bar at BAR: its three props (each a button to put it on or take it off); a tap on the small bar opens the full
    // one, a tap on the background (saved hidden) closes it.
    static string[] PropsBar(string bar)
    {
        string props = bar + "/uiRootMin/anchorRB/props/";
        return Join(new string[] { bar + ":uiPropEquipList", bar + "/uiRootBoth/bk:GameObject.activeSelf=false" },
            Join(System.Array.ConvertAll(new string[] { "", "1", "2" }, i => Join(new string[] { props + "panel2/PropsEquipItem" + i + ":uiPropEquipItem" },
                Buttons(props + "panel2/PropsEquipItem" + i, props + "panel2/PropsEquipItem" + i + "/btn:OnEquipOrNo")))),
            Buttons(bar, props + "propsPanel1:OnToFull", bar + "/uiRootBoth/bk:OnToSmall"));
    }

    // A locked room's password box at PWD (saved inactive): its input, confirm and close.
    internal static string[] PasswordBox(string pwd)
    {
        return Join(new string[] { pwd + ":uiPassWordCheck", pwd + "/uiRootMin/checkBox/input_SearchKey:UIInput", pwd + ":GameObject.activeSelf=false" },
            Buttons(pwd, pwd + "/uiRootMin/checkBox/btn_ok:OnConfirm", pwd + "/uiRootMin/checkBox/btn_close:OnClose"));
    }

    // A room cell of the hall's list; a click asks for the room's detail.
    static string[] Cell(string path)
    {
        return Join(new string[] { path + ":uiRoomCell" }, Buttons(path, path + ":OnRoomDetail"));
    }

    // A song cell of the song list; a click opens the song's detail.
    static string[] Song(string path)
    {
        return Join(new string[] { path + ":uiSongCell" }, Buttons(path, path + ":OnSongDetail"));
    }

    // A gift cell: its labels and icon; a click gives the gift.
    static string[] GiftCell(string path)
    {
        return Join(new string[] { path + ":uiIdolGiftCell", path + ":uiIdolGiftCell.m_name=" + path + "/name", path + ":uiIdolGiftCell.icon=" + path + "/icon",
            path + ":uiIdolGiftCell.num=" + path + "/num", path + ":uiIdolGiftCell.popularValueAdd=" + path + "/add" }, Buttons(path, path + ":UseGift"));
    }

    // An idol's photo album: its slots (each a photo) first, then its script; a slot's click shows the photo big; its arrows
    // turn its pages.
    static string[] Album(string path, int slots)
    {
        string[] list = new string[slots + 1], clicks = new string[slots];
        for (int i = 0; i < slots; ++i)
        {
            list[i] = path + "/photoSlot" + i + "/photo:UISprite";
            clicks[i] = path + "/photoSlot" + i + "/photo/avatarBox1:OnShowBigPhoto";
        }
        list[slots] = path + ":uiIdolAlbum";
        return Join(list, Buttons("LBZ/card", clicks), Buttons(path, path + "/Left:OnClkPreBt", path + "/Right:OnClkNextBt"));
    }

    static string[] Join(params string[][] lists)
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(lists, l => l));
    }
}

// The waiting and wedding rooms' tick: the scene's loaded end, the game's logic, net and timers each frame, and the
// models put in as they load (the scene, then each role on its scene point, and the pets), as the lobby's and the stage's
// main scripts do (the rooms' own are not in the first commit).
public class CSceneTick : MonoBehaviour
{
    void Start()
    {
        ZaldaDor.CRoot.GetInstance().OnSceneLoadedEnd();
    }

    void Update()
    {
        ZaldaDor.CRoot.GetInstance().OnTick(Time.deltaTime);
        ZaldaDor.Framework.Scene.CSceneService scene = ZaldaDor.CRoot.GetInstance().GetSceneService();
        ZaldaDor.Framework.Scene.ISceneBaseObj obj = scene.GetSceneObj();
        if (!Submit(obj) && !obj.IsValid())
        {
            return;
        }
        for (int i = 0; null != (obj = scene.GetRoleObj(i)); ++i)
        {
            // A member who came in after the loading has no model yet: load it, as the stage's CGameMain does.
            if (!obj.IsValid() && !obj.IsReady() && obj is ZaldaDor.Framework.Scene.ISceneRole other)
            {
                other.LoadRoleModel();
            }
            if (Submit(obj) && obj is ZaldaDor.Framework.Scene.ISceneRole role)
            {
                role.SetScenePoint(role.GetNetProperty().GetInt("PosPoint", 0));
            }
        }
        for (int i = 0; null != (obj = scene.GetSceneBaseObj(i, ZaldaDor.Framework.Scene.enumSceneObjType.SCENE_OBJ_PET)); ++i)
        {
            Submit(obj);
        }
    }

    static bool Submit(ZaldaDor.Framework.Scene.ISceneBaseObj obj)
    {
        if (obj.IsValid() || !obj.IsReady())
        {
            return false;
        }
        obj.SubmitToScene();
        return obj.IsValid();
    }

    void LateUpdate()
    {
        ZaldaDor.CRoot.GetInstance().OnAfterAnim();
    }
}
