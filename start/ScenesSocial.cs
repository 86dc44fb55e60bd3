// The social windows (chat, messages, friends, guilds, couples, marriage): what their prefabs hold,
// as a scene's scripts ("object path:script type", paths from the prefab's name; "path:type.field=value").
using UnityEngine;

public static class CScenesSocial
{
    const string Chat = "wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/";

    public static void Register()
    {
        EngineHost.RegisterInactivePrefab("wnd_Chat", Join(CScenes.Scripts("wnd_Chat", "uiChatManager"), CScenes.Scripts(Chat + "voiceInputTips", "uiVoiceInputTips"),
            Buttons("wnd_Chat", Chat + "btn_Send:OnClkSend", Chat + "Emoticon:OnClkEmoticon", Chat + "btn_Redbag:OnClkRedbag", Chat + "Channel/btn_Channel:OnClkChooseChannel",
                "Panel/anchorCenter/btn_Close:OnClkClosePage"),
            // The world channel's number button opens the channel box, whose button enters the channel typed.
            Buttons("wnd_Chat", Chat + "1/btn_Channel:OnClkShowChannelFrame", "pindaotanchu/panel/btn_ok:OnSubmitChannel",
                "pindaotanchu/panel/btn_close:OnClkHideChannelFrame"), new[] { "wnd_Chat/pindaotanchu:GameObject.activeSelf=false" },
            // The contact tabs: friends, followed, recent, guild (the window lets a member alone tap it) and red bags.
            Buttons("wnd_Chat", System.Array.ConvertAll(new[] { "Friend", "Concern", "Recent", "Guild", "Redbag" },
                t => "Panel/anchorCenter/SubWnd_Contact/lbl_" + t + ":OnClk" + t + "Label")),
            Join(System.Array.ConvertAll(new[] { "1/btn_Selection1", "1/btn_Selection2", "2/btn_Selection1", "2/btn_Selection2",
                "2/btn_Selection3", "3/btn_Selection1", "3/btn_Selection2", "3/btn_Selection3", "3/btn_Selection4" },
                b => Buttons("wnd_Chat", Chat + "Channel/wnd_Choose" + b + ":OnClkChangeChannel"))),
            List("wnd_Chat/anchorCenter/ChatContentList", "wnd_ChatCell"), List("wnd_Chat/anchorCenter/ContactsList", "contactListCell")));
        EngineHost.RegisterInactivePrefab("contactListCell", "contactListCell:uiContactListCell", "contactListCell:DMListViewItem",
            "contactListCell:UIButtonMessage", "contactListCell:UIButtonMessage.functionName=OnClickedProc");
        EngineHost.RegisterInactivePrefab("wnd_Emoticons", Join(CScenes.Scripts("wnd_Emoticons", "uiChatEmoticons"),
            Buttons("wnd_Emoticons", "GameObject/main/page0/icon01:ClickEmotionIcon")));
        EngineHost.RegisterInactivePrefab("Redbag", "Redbag:uiRedBagItem", "Redbag:UIButtonMessage", "Redbag:UIButtonMessage.functionName=OnClkRedbag");
        EngineHost.RegisterInactivePrefab("wnd_SpeakerBox", Join(CScenes.Scripts("wnd_SpeakerBox", "uiSpeakBox"), Buttons("wnd_SpeakerBox", "anchorT/box:OnOpenChat")));
        EngineHost.RegisterInactivePrefab("wnd_ChatCell", "wnd_ChatCell:uiChatCellMgr", "wnd_ChatCell:DMListViewItem");
        // A chat line's head photo opens its sender's card.
        EngineHost.RegisterInactivePrefab("wnd_ChatMe", Join(new[] { "wnd_ChatMe:uiChatCell" }, Buttons("wnd_ChatMe", "photo:OnHeadPhotoClick")));
        EngineHost.RegisterInactivePrefab("wnd_ChatOther", Join(new[] { "wnd_ChatOther:uiChatCell" }, Buttons("wnd_ChatOther", "photo:OnHeadPhotoClick")));
        const string Friends = "Panel/uiRootMin/anchorRight/UIFriends/", Search = "Panel/uiRootMin/anchorRight/UISearch/";
        EngineHost.RegisterInactivePrefab("wnd_Friend", Join(CScenes.Scripts("wnd_Friend", "ScenePersonalWndFriends"),
            Buttons("wnd_Friend", Friends + "Btn_Friends:ClkShowFriends", Friends + "Btn_Focus:ClkShowFocus", Friends + "Btn_Fans:ClkShowFans",
                Friends + "Btn_Black:ClkShowBlack", Friends + "Btn_AddFriend:OnClkAddFriend", Search + "Btn_Search:OnClkSearch",
                "Panel/uiRootMin/anchorLT/btn_return:OnClkReturn"),
            List("wnd_Friend/anchorRight/PanelListViewFriends", "friendItem", "wnd_Friend:OnShowMenu"),
            List("wnd_Friend/anchorRight/PanelListViewSearch", "searchItem", "wnd_Friend:OnShowMenu")));
        EngineHost.RegisterInactivePrefab("friendItem", Join(new[] { "friendItem:LogicFriendItem", "friendItem:DMListViewItem" }, Row("friendItem"),
            Buttons("friendItem", "btn_chat:OnClkChatPrivate", "btn_gift:OnClkSendGift", "btn_delete:OnClkDelete", "HeadPhoto:OnClkShowBusinessCard")));
        // The gift window (page 24): the four gifts (one chosen goes to the amount box, or to the quick buy first) and its close.
        // Its three boxes, their backdrop and the gifts' count rows are saved hidden (the window only ever hides them).
        const string Gift = "wnd_Gift/Panel/", Box = Gift + "uiRootMin/";
        EngineHost.RegisterInactivePrefab("wnd_Gift", Join(new[] { "wnd_Gift:uiGiftManager", Box + "Wnd_Enough:uiGiftEnough", Box + "Wnd_BuyAndSend:uiGiftBuyAndSend",
                Box + "Wnd_NotEnough:uiGiftNotEnough" },
            Buttons("wnd_Gift", Gift + "btn_Rose:OnClkRose", Gift + "btn_Lily:OnClkLily", Gift + "btn_Perfume:OnClkPerfume", Gift + "btn_Crystal:OnClkCryStal",
                Gift + "btn_Close:OnCloseGiftWnd", Box + "Wnd_Enough/btn_Send:OnClkDirGiveGift", Box + "Wnd_Enough/btn_Cancel:OnClkBuyCancel",
                Box + "Wnd_BuyAndSend/btn_BuyAndSend:OnClkBuyAndSend", Box + "Wnd_BuyAndSend/btn_Cancel:OnClkBuyCancel",
                Box + "Wnd_NotEnough/btn_Recharge:OnClkRecharge", Box + "Wnd_NotEnough/btn_Cancel:OnClkBuyCancel"),
            System.Array.ConvertAll(new[] { Box + "Wnd_Enough", Box + "Wnd_BuyAndSend", Box + "Wnd_NotEnough", Gift + "uiRootBoth/bg", Gift + "btn_Rose/Quantity",
                Gift + "btn_Lily/Quantity", Gift + "btn_Perfume/Quantity", Gift + "btn_Crystal/Quantity" }, o => o + ":GameObject.activeSelf=false")));
        // The players' menu that a friend's or found role's row opens: its items' rows, each clicked through to the menu; its
        // background closes it with no choice.
        EngineHost.RegisterInactivePrefab("wnd_MenuList", Join(CScenes.Scripts("wnd_MenuList", "uiMonoMenu"), Buttons("wnd_MenuList", "AnchorCenter/BoxClideerBG:OnHideMenu"),
            List("wnd_MenuList/ItemList/Root/FirstItemList", "menuItem"), List("wnd_MenuList/ItemList/Root/SecondItemList", "menuItem")));
        EngineHost.RegisterInactivePrefab("menuItem", Join(new[] { "menuItem:uiMonoMenuItem", "menuItem:DMListViewItem" },
            CScenes.Scripts("menuItem", "UIButtonMessage", "target=menuItem", "functionName=OnClickItem")));
        EngineHost.RegisterInactivePrefab("wnd_CoupleWall", Join(List("wnd_CoupleWall/CoupleWallList", "coupleWallItem"),
            List("wnd_CoupleWall/MessageLogList", "messageLogItem")));
        EngineHost.RegisterInactivePrefab("coupleWallItem", Join(new[] { "coupleWallItem:uiCoupleWallItem", "coupleWallItem:DMListViewItem" },
            Buttons("coupleWallItem", "root/btn1:OnClickExpressBtn", "root/btn2:OnClickFollowBtn", "root/btn4:OnClickDeleteBtn", "root/yuyinButton:OnClickPlayAudioBtn",
                "root/name1/photo:OnClickPhoto")));
        EngineHost.RegisterInactivePrefab("messageLogItem", Join(new[] { "messageLogItem:uiMessageLogItem", "messageLogItem:DMListViewItem" },
            Buttons("messageLogItem", "root 1/btn2:OnClickCheckBtn", "root 1/name1/photo:OnClickPhoto", "root 1/name2/photo:OnClickMyPhoto")));
        EngineHost.RegisterInactivePrefab("wnd_PublishCoupleWallInfo", Join(CScenes.Scripts("wnd_PublishCoupleWallInfo", "uiPublishCoupleWallInfo"),
            CScenes.Scripts("wnd_PublishCoupleWallInfo/uiRootMin/uiRoot/voiceInputTips", "uiVoiceInputTips"),
            Buttons("wnd_PublishCoupleWallInfo", "uiRootMin/uiRoot/btnGold:OnClickGoldPublishBtn", "uiRootMin/uiRoot/btnDiamond:OnClickDiamondPublishBtn",
                "uiRootMin/uiRoot/Button/wenben:OnClickTextModeBtn", "uiRootMin/uiRoot/Button/zhidingka:OnClickTopCardBtn", "uiRootMin/uiRoot/btnClose:CloseUI")));
        EngineHost.RegisterInactivePrefab("wnd_CoupleWallExpress", Join(CScenes.Scripts("wnd_CoupleWallExpress", "uiCoupleWallExpress"),
            CScenes.Scripts("wnd_CoupleWallExpress/uiRootMin/uiRoot/voiceInputTips", "uiVoiceInputTips"),
            Buttons("wnd_CoupleWallExpress", "uiRootMin/uiRoot/btnSend:OnClickSendBtn", "uiRootMin/uiRoot/Button/text:OnClickTextMode",
                "uiRootMin/uiRoot/btnClose:OnClickCloseBtn")));
        const string Marry = "Pannel/uiRootMin/MarryList/other/";
        EngineHost.RegisterInactivePrefab("wnd_MarryList", Join(CScenes.Scripts("wnd_MarryList", "uiMarryList"),
            Buttons("wnd_MarryList", Marry + "labe1:OnClickMarryList", Marry + "labe2:OnClickBlessList", Marry + "btnApply:OnClickApply",
                Marry + "btnHelp:OnClickHelp"),
            List("wnd_MarryList/MarryList", "marryListCell"), CScenes.Scrolled("wnd_MarryList/MarryList", "wnd_MarryList"),
            List("wnd_MarryList/WishList", "blessListCell")));
        // A row of three wedding rooms, 300 high: the list's clip shows two of its three.
        EngineHost.RegisterInactivePrefab("marryListCell", Join(new[] { "marryListCell:MarryListCell", "marryListCell:DMListViewItem",
                "marryListCell:DMListViewItem.m_ActiveLength=300", "marryListCell:DMListViewItem.m_DisactiveLength=300" },
            Join(System.Array.ConvertAll(new[] { "room0", "room1", "room2" }, r => Join(CScenes.Scripts("marryListCell/" + r, "MarryListCellItem"),
                Buttons("marryListCell/" + r, "bg:OnClickThis", "selected/btnWish:OnClickBless", "selected/btnVisit:OnClickGetIn"))))));
        EngineHost.RegisterInactivePrefab("blessListCell", "blessListCell:BlessListCell", "blessListCell:DMListViewItem");
        // The wedding room's candy window (page 41): the room's candies and the button that takes one.
        EngineHost.RegisterInactivePrefab("wnd_Candies", Join(CScenes.Scripts("wnd_Candies", "uiCandies"), Buttons("wnd_Candies", "btnGet:OnClickGetCandies")));
        EngineHost.RegisterInactivePrefab("wnd_Bless", Join(CScenes.Scripts("wnd_Bless", "uiMarryBless"),
            Buttons("wnd_Bless", "Pannel/root/gift1:OnClickSmall", "Pannel/root/gift2:OnClickBig", "Pannel/btnClose:OnClickCloseBless")));
        EngineHost.RegisterInactivePrefab("wnd_LoveCard", Join(CScenes.Scripts("wnd_LoveCard", "uiCouples"),
            Buttons("wnd_LoveCard", "Panel/btn_loveHis:OnClickLoveHis", "Panel/Kettle/btn_gift:OnClickTree")));
        EngineHost.RegisterInactivePrefab("wnd_LoveHis", Join(CScenes.Scripts("wnd_LoveHis", "uiLoveHis"), Buttons("wnd_LoveHis", "GameObject/Pannel/btnClose:OnClickClose"),
            List("wnd_LoveHis/GameObject/PanelList", "loveHisItem")));
        EngineHost.RegisterInactivePrefab("loveHisItem", "loveHisItem:uiLoveHisItem", "loveHisItem:DMListViewItem");
        EngineHost.RegisterInactivePrefab("wnd_Profess", Join(CScenes.Scripts("wnd_Profess", "uiProfess"),
            Buttons("wnd_Profess", "Panel/uiRootMin/Center/Buttons/Btn_Accept:OnClickBtn", "Panel/uiRootMin/Center/Buttons/Btn_Refuse:OnClickBtn",
                "Panel/uiRootMin/uiRoot/btn_close:OnClickBtn", "Panel/uiRootMin/Left/Buttons/1001:OnClickBtn", "Panel/uiRootMin/Left/Buttons/1002:OnClickBtn",
                "Panel/uiRootMin/Left/Buttons/1003:OnClickBtn", "Panel/uiRootMin/Left/Buttons/1004:OnClickBtn",
                "Panel/uiRootMin/Right/Buttons/2001:OnClickBtn", "Panel/uiRootMin/Right/Buttons/2002:OnClickBtn"),
            List("wnd_Profess/Panel/Buttom/PanelList", "professItem")));
        // The profess room's lines: the row's first child shows the line.
        EngineHost.RegisterInactivePrefab("professItem", "professItem/Label:UILabel");
        EngineHost.RegisterInactivePrefab("wnd_Member", Join(CScenes.Scripts("wnd_Member", "uiMember"),
            Buttons("wnd_Member", "Panal/uiRootMin/YQ/BY:OnClickBY", "Panal/uiRootMin/YQ/HJ:OnClickHJ", "Panal/uiRootMin/YQ/ZS:OnClickZS",
                "Panal/uiRootMin/buttonbuy:OnClickBuy", "Panal/uiRootMin/buttoncontinue:OnClickContinue", "Panal/uiRootMin/buttonupdate:OnClickUpdate",
                "Panal/uiRootMin/buttonbuygray:OnClickBuyGray", "Panal/uiRootMin/buttongetgift:OnClickGift"),
            List("wnd_Member/GameObject/PanelList", "memberDescItem")));
        EngineHost.RegisterInactivePrefab("memberDescItem", "memberDescItem:DMListViewItem");
        EngineHost.RegisterInactivePrefab("wnd_Constellation", Join(CScenes.Scripts("wnd_Constellation", "uiConstellation"),
            Buttons("wnd_Constellation", "Panel/btnClose:OnClkHideStarSign"), Join(System.Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 },
                i => Buttons("wnd_Constellation", "Panel/signs/star" + i + ":OnStarSignChanged")))));
        const string Create = "root/CreateGuild/";
        EngineHost.RegisterInactivePrefab("wnd_Guild", "wnd_Guild:ScenePersonalWndGuild");
        EngineHost.RegisterInactivePrefab("GuildList", Join(CScenes.Scripts("GuildList", "uiGuildList"),
            Buttons("GuildList", "Common/WndMain/btnSearch:OnSearchGuildProc", "Common/WndMain/btnCreate:OnRequestCreateGuildProc",
                "Common/WndMain/btnJoin:OnRequestJoinInProc", Create + "btnCreate:OnCreateGuildProc", Create + "btnClose:OnCloseCreateWndProc",
                Create + "guildInfor/1:OnDistrict1SelectedProc", Create + "guildInfor/2:OnDistrict2SelectedProc", Create + "guildInfor/3:OnDistrict3SelectedProc",
                Create + "guildInfor/4:OnDistrict4SelectedProc", Create + "guildInfor/5:OnDistrict5SelectedProc"),
            CScenes.Scripts("GuildList/" + Create + "guildInfor/input_GuildName", "UIInput", "m_label=GuildList/" + Create + "guildInfor/input_GuildName/GuildName"),
            List("GuildList/GuildListView", "guildListItem", "GuildList:OnActiveStateChangedProc"), CScenes.Scrolled("GuildList/GuildListView", "GuildList"),
            // Five rows show, one fewer than a page of guilds.
            new[] { "GuildList/GuildListView:UIPanel.clipRange=0,0,900,500" }));
        EngineHost.RegisterInactivePrefab("guildListItem", Join(new[] { "guildListItem:uiGuildListCell", "guildListItem:DMListViewItem" }, Row("guildListItem"),
            CScenes.Pooled("guildListItem", 100)));
        // The guild detail (page 38, from a guild list row or the players' menu): its join button and its background, which closes it.
        EngineHost.RegisterInactivePrefab("wnd_GuildInfo", Join(CScenes.Scripts("wnd_GuildInfo", "uiTopGuildInfoWnd"),
            Buttons("wnd_GuildInfo", "uiRootMin/button_Apply:OnRequestJoinInProc", "uiRootBoth/Background:OnCloseDetailWndProc")));
        const string Sub = "Common/anchorCenterMin/", Menu = "Common/anchorRT/MenuMgr/";
        EngineHost.RegisterInactivePrefab("MyGuild", Join(CScenes.Scripts("MyGuild", "uiMyGuild"), CScenes.Scripts("MyGuild", "uiMyGuildSubWndMgr"),
            Buttons("MyGuild", "Common/anchorRT/MenuStatic/btnChallenge:OnOpenGuildChallenge", "Common/anchorRT/MenuStatic/btnShop:OnOpenShop",
                "Common/anchorRT/MenuStatic/btnLog:OnOpenLogWndProc", "Common/anchorRT/MenuStatic/btnSign:OnOpenSignWndProc",
                "Common/anchorRB/btnGuildMgr:OnShowMenuProc", Menu + "btnInvite:OnInviteProc", Menu + "btnQuit:OnQuitProc", Menu + "btnDissolve:OnDissolveProc",
                Menu + "btnChangeLogo:OnChangeLogoProc",
                Sub + "memberMgr/btnInvite:OnInviteProc", Sub + "memberMgr/btnJoinInfo:OnJoinRequestProc",
                Sub + "memberMgr/wndInvite/btnSend:OnSendInviteProc", Sub + "memberMgr/wndInvite/btnClose:OnCloseInviteWndProc",
                Sub + "memberMgr/wndJoinRequest/btnClose:OnCloseJoinRequestWndProc", Sub + "quit/btnOK:OnDoQuitProc", Sub + "quit/btnCancel:OnCancelQuitProc",
                Sub + "dissolve/request/btnOK:OnDoDissolveProc", Sub + "dissolve/request/btnCancel:OnCancelDoDissolveProc",
                Sub + "dissolve/waiting/btnOK:OnUnDoDissolveProc", Sub + "dissolve/waiting/btnCancel:OnCloseUnDoDissolveProc", Sub + "Log/btnClose:OnCloseLogWndProc"),
            List("MyGuild/Common/MemberListRoot/MemeberListView", "memberListCell", "MyGuild:OnShowMenu"), List("MyGuild/LogListView", "logListCell"),
            List("MyGuild/JoinRequestListView", "joinRequestListCell")));
        // The guild challenge (page 152, binding its own buttons): its rank list (rows guildChallengeCell) and the boss's picture.
        const string Boss = "wnd_NewGuildChallenge";
        EngineHost.RegisterInactivePrefab(Boss, Join(List(Boss + "/RankList", "guildChallengeCell"), new[] { Boss + "/Pannel/uiRootMin/center/BOSS3/star:UITexture" }));
        EngineHost.RegisterInactivePrefab("guildChallengeCell", "guildChallengeCell:uiGuildChallengeCell", "guildChallengeCell:DMListViewItem");
        // The boss's prizes (page 156): the personal and boss rows and the 21 rank rows (saved hidden: the page shows as many as the
        // boss has), each of three goods (saved hidden likewise; a good tapped shows its preview), and the close.
        const string Help = "wnd_GuideHelp/uiRootMin/Wnd/ItemList/";
        string[] ranks = new string[21], rows;
        for (int i = 0; i < ranks.Length; i++)
        {
            ranks[i] = Help + "Item" + i;
        }
        rows = Join(new[] { Help + "ItemPersonal", Help + "ItemBOSS" }, ranks);
        EngineHost.RegisterInactivePrefab("wnd_GuideHelp", Join(new[] { "wnd_GuideHelp:uiGuideHelp" }, Buttons("wnd_GuideHelp", "uiRootMin/btnClose:OnClkClose"),
            System.Array.ConvertAll(ranks, r => r + ":GameObject.activeSelf=false"),
            Join(System.Array.ConvertAll(rows, r => Join(System.Array.ConvertAll(new[] { "/Cell0", "/Cell1", "/Cell2" }, c => Join(new[] { r + c + ":GameObject.activeSelf=false" },
                CScenes.Scripts(r + c, "UIButtonMessage", "target=" + r + c, "functionName=OnClickItem")))))),
            // The personal and boss rows hold their goods alone: no rank label (the row's code skips a missing one).
            new[] { Help + "ItemPersonal:Transform.childCount=0", Help + "ItemBOSS:Transform.childCount=0" }));
        EngineHost.RegisterInactivePrefab("joinRequestListCell", "joinRequestListCell:uiJoinRequstListCell", "joinRequestListCell:DMListViewItem");
        EngineHost.RegisterInactivePrefab("memberListCell", Join(new[] { "memberListCell:uiMemberListCell", "memberListCell:DMListViewItem" }, Row("memberListCell")));
        EngineHost.RegisterInactivePrefab("logListCell", "logListCell:uiLogListCell", "logListCell:DMListViewItem");
        // The wedding room: the couple's room window, the scene's tick, the return to the lobby, the storyboard's control and
        // the storyboard (saved hidden; CMarriageCtrl shows it when the wedding starts).
        const string Cam = "UI Root/Camera", Wedding = Cam + "/Wnd_WaittingMarriage", RB = "MainUI/uiRootMin/anchorRB/";
        EngineHost.RegisterScene("marriage", Join(new[] { "UI Root:CScenePages", Cam + ":UICamera", "GameMain:CSceneTick",
                "LogicRoot:uiMarryRoomReturn", Wedding + ":uiMarryRoom", Cam + "/chatShortcut:uiChatShortcut", "UI Root:DMUIContainer" },
            CScenes.Scripts("LogicRoot", "CMarriageCtrl", "StoryBoard=LogicRoot/StoryBoard", "CameraUI=" + Cam, "Camera3D=Scene3D/Camera"),
            Buttons(Wedding, RB + "Btn_Start:OnStartMarry", RB + "Btn_Bless:OnBless", RB + "Btn_invite:OnClkShowInvite", RB + "Btn_Joyful:OnClickShowCandy",
                "ShortcutMenu/anchorTR/btn_Bag:OpenBag", "ShortcutMenu/anchorTR/btn_Shop:OpenShop", "MainUI/uiRootMin/anchorTL/btn_return:OnClick",
                "bagAndShopPanel/uiRootMin/anchorLT/btn_return:CloseBagOrShop"),
            // UI Root holds no LogicRoot (the room's look-up under it finds none and takes the scene's, as in the game).
            // The bag and shop's panel (its return) is saved hidden: the room's bag or shop shows it.
            new[] { "LogicRoot/StoryBoard:CStoryBoard", "LogicRoot/StoryBoard:GameObject.activeSelf=false", "UI Root:Transform.childCount=0",
                Wedding + "/bagAndShopPanel:GameObject.activeSelf=false" }));
        const string Mail = "Panel/uiRootMin/anchorRight/wnd_Main/";
        EngineHost.RegisterInactivePrefab("wnd_Message", Join(CScenes.Scripts("wnd_Message", "ScenePersonalWndMessage"),
            Buttons("wnd_Message", Mail + "btnSystemMsg:OnOpenSystemMsgProc", Mail + "btnPlayerMsg:OnOpenPlayerMsgProc", "Panel/uiRootMin/anchorLT/btn_return:OnClkReturn"),
            List("wnd_Message/anchorRight/PanelListView", "msgCell", "wnd_Message:OnShowMenu"), CScenes.Scrolled("wnd_Message/anchorRight/PanelListView", "wnd_Message")));
        EngineHost.RegisterInactivePrefab("msgCell", Join(new[] { "msgCell:uiMsgCell", "msgCell:DMListViewItem" }, Row("msgCell"), CScenes.Pooled("msgCell", 100),
            Buttons("msgCell", "contentR/Btn_Get:OnClkGet")));
        EngineHost.RegisterInactivePrefab("wnd_FamilyPing", List("wnd_FamilyPing/List1", "familyPingItem"));
        // The family's peer places, each item holding its place (the prefab sets it); a filled place tapped shows its buttons
        // (saved hidden): parting, gift, chat and card.
        EngineHost.RegisterInactivePrefab("wnd_FamilyWnd", Join(System.Array.ConvertAll(new[] { 200, 201, 202, 203, 204, 205, 206, 207, 208 },
            t => Join(CScenes.Scripts("wnd_FamilyWnd/uiRootMin/Peers/peopleitem" + t, "uiFamilyitem", "m_familyType=" + t),
                new[] { "wnd_FamilyWnd/uiRootMin/Peers/peopleitem" + t + "/activeRoot:GameObject.activeSelf=false" },
                Buttons("wnd_FamilyWnd/uiRootMin/Peers/peopleitem" + t, "activeRoot/btn_polie:OnClkPolie", "activeRoot/Btn_send:OnClkSendGift",
                    "activeRoot/Btn_chat:OnClkChat", "activeRoot/Btn_detail:OnClickDetail")))));
        // A place row of the ask (a horizontal list: its 100 wide, from the row's place) is chosen by a tap.
        EngineHost.RegisterInactivePrefab("familyPingItem", "familyPingItem:uiFamilyPingitem", "familyPingItem:DMListViewItem",
            "familyPingItem:BoxCollider.center=50,0,0", "familyPingItem:BoxCollider.size=100,100,1");
        EngineHost.RegisterInactivePrefab("searchItem", Join(new[] { "searchItem:logicSearchItem", "searchItem:DMListViewItem" }, Row("searchItem"),
            Buttons("searchItem", "btn_focus:OnClkFocus", "photoHead:OnClkViewCard")));
    }

    // Buttons of a window ("path:message", path from the window or full) whose clicks send the message to the window's scripts.
    static string[] Buttons(string wnd, params string[] buttons)
    {
        return Join(System.Array.ConvertAll(buttons, b =>
        {
            string path = b.Substring(0, b.LastIndexOf(':'));
            return CScenes.Scripts(path.StartsWith(wnd + "/") ? path : wnd + "/" + path, "UIButtonMessage", "target=" + wnd, "functionName=" + b.Substring(b.LastIndexOf(':') + 1));
        }));
    }

    // A list view (its clip range the screen's middle) whose rows are made from the named prefab; a row chosen is
    // told to "object:message" when given.
    static string[] List(string path, string row, string chosen = null)
    {
        string[] fields = null == chosen ? new[] { "m_childPath=Prefab/" + row }
            : new[] { "m_childPath=Prefab/" + row, "m_ActiveReceiver=" + chosen.Split(':')[0], "m_ActiveReceiverName=" + chosen.Split(':')[1] };
        return Join(CScenes.Scripts(path, "UIPanel", "clipRange=0,0,900,600"), CScenes.Scripts(path, "DMListView", fields));
    }

    // A row a tap picks: its collider covers the row's 100 high (its top at the row's place).
    static string[] Row(string row)
    {
        return new[] { row + ":BoxCollider.center=0,-50,0", row + ":BoxCollider.size=900,100,1" };
    }

    static string[] Join(params string[][] lists)
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(lists, l => l));
    }
}

// The wedding's storyboard: art, a blank placeholder here. Shown, it plays for ten seconds; its end tells LogicRoot
// (CMarriageCtrl.OnStoryBoardEnd), as the storyboard's end does in the game.
public class CStoryBoard : MonoBehaviour
{
    const float LENGTH = 10f;

    void OnEnable()
    {
        Invoke("OnEnd", LENGTH);
    }

    void OnEnd()
    {
        transform.parent.SendMessage("OnStoryBoardEnd", SendMessageOptions.DontRequireReceiver);
    }
}
