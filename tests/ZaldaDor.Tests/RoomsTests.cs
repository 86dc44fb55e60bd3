using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Tests;
using static ZaldaDor.Tests.CNetHarness;

/// <summary>
/// The room jobs through the windows, clicked as the start clicks them: the room hall, the
/// waiting room and its windows, against the stand-in run in-process; another player is a plain
/// link of its own.
/// </summary>
[Collection("Engine")]
public class RoomsTests : IDisposable
{
    const string Cam = "UI Root/Camera", Hall = "wnd_CreateRoom/Panel/", Room = "Wnd_WaitingRoom/MainUI/uiRootMin/";
    CNetHarness m_Harness;
    List<COtherRole> m_Others = new List<COtherRole>();

    public RoomsTests()
    {
        m_Harness = new CNetHarness();
        CScenes.Register();
    }

    public void Dispose()
    {
        CWndController.GetInstance().Clear();
        m_Others.ForEach(o => o.Link.Close());
        m_Harness.Dispose();
        // A song's continue goes through the lobby's loading: its page (the room hall) and friend lists outlive the test.
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Main);
        CFriendManager.GetInstance().DelFriendAll();
        CRoomMananger.GetInstance().ClearCurModeList();
        // The scene's roles go, as a new login takes them (CLogin): a role seen in one test is not the next one's.
        IHelp.GetSceneManager().DestroyAll(false);
    }

    COtherRole Other(string name)
    {
        COtherRole other = new COtherRole(m_Harness.m_Server.TcpPort, name, 1);
        m_Others.Add(other);
        return other;
    }

    static void Click(string path)
    {
        GameObject go = EngineHost.Find(Cam + "/" + path);
        Assert.NotNull(go);
        Tap(go);
        Frames(3);
    }

    static void Type(string path, string text)
    {
        EngineHost.Find(Cam + "/" + path).GetComponent<UILabel>().text = text;
    }

    static bool InLevel(string name)
    {
        return CLevelManager.GetInstance().IsLevel(name);
    }

    // The hint shown, as the root's tick (the game controller's, in the game) shows it.
    static bool Hint(string text)
    {
        CRoot.GetInstance().OnTick(0.05f);
        return text == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text;
    }

    static string SceneText(string name)
    {
        return IHelp.GetSceneManager().GetSceneNetProperty().GetWideStr(name, "");
    }

    // The host makes a room in the hall, sets its song (easy only in a newcomer room), stage, mode (the classic tab's hearts) and name,
    // chats; another player enters (its model shown), takes blue and readies, the host red; the host's start takes both into the stage,
    // each on a card of its team's; the result window's blue row follows the guest; back in the room, the host kicks the guest out and leaves it.
    [Fact]
    public void RoomIsCreatedSetChattedAndStartedIntoTheStage()
    {
        m_Harness.EnterLobbyScene("p09host");
        Click("wnd_Main/btn_createRoom");
        Click(Hall + "rommList/btn_create");
        Type(Hall + "createRoom/uiRootMin/createBox/input_name/Label", "Hall Nine");
        Click(Hall + "createRoom/uiRootMin/createBox/btn_ok");
        Assert.True(Frames(1, () => InLevel("waitingroom")));
        Frames(5);
        Assert.Equal("Hall Nine", EngineHost.Find(Cam + "/" + Room + "anchorTL/roomInfo/lblRoomName").GetComponent<UILabel>().text);

        Click(Room + "anchorTR/btnRoomSetting");
        Type("wnd_RoomSetting/uiRootMin/inputName/Label", "Hall Ten");
        Click("wnd_RoomSetting/uiRootMin/btnOK");
        Click(Room + "anchorTop/btnChooseMusic");
        Frames(20);
        Click("wnd_ChooseSong/chooseSongs/listPanel/songList/Controler/item0/cd/cd2");
        Click("wnd_ChooseSong/details/uiRootMin/root/btnOK");
        CProperty scene = IHelp.GetSceneManager().GetSceneNetProperty();
        Assert.True(Frames(1, () => 101 == scene.GetInt("MusicId", 0) && 0 == scene.GetInt("MusicLevel", -1)));
        Click(Room + "anchorTop/btnChooseScene");
        Click("wnd_ChooseScene/Panel/btnNextScene");
        Frames(10); // a turn of the scenes takes a quarter second
        Click("wnd_ChooseScene/Panel/btnNextScene");
        Assert.Equal("Garden Stage", EngineHost.Find(Cam + "/wnd_ChooseScene/Panel/scene/sceneName").GetComponent<UILabel>().text);
        Click("wnd_ChooseScene/Panel/btnOK");
        Click(Room + "anchorTop/btnChooseMode");
        Click("wnd_ChooseMode/uiRootMin/anchorLeft/jingdianBtn");
        Click("wnd_ChooseMode/uiRootMin/anchorCenter/jingdianModel/btnModeClassicalHeart");
        Click("wnd_ChooseMode/uiRootMin/btnOK");
        Assert.True(Frames(1, () => "Hall Ten" == SceneText("RoomName") && (int)ENUM_KEY_MODE.KEY_MODE_CLASSICS == scene.GetInt("KeyMode", 0)
            && (int)ENUM_PLAY_MODE.PLAY_MODE_HEART == scene.GetInt("PlayMode", -1) && 2 == scene.GetInt("StageModel", 0)));
        Assert.Equal("Garden Stage", EngineHost.Find(Cam + "/" + Room + "anchorTop/btnChooseScene/root/Label").GetComponent<UILabel>().text);

        COtherRole guest = Other("p09guest");
        guest.Link.Send(new CWireWriter((short)enumC2S.CLIENT_ENTRY_ROOM).Int(0).Int(0).Int((int)CRoomMananger.GetInstance().CurRoomType)
            .Int(IHelp.GetMainRole().GetNetProperty().GetInt("RoomId", 0)).Int(0).Int(0).Str(""));
        Assert.True(Frames(1, () => 2 == IHelp.GetSceneManager().GetRoleNum() || null != IHelp.GetSceneManager().GetRoleObj(1)));
        Assert.True(Frames(1, () => null != EngineHost.Find(guest.UserID.ToString())));
        // A tap on the guest (mid-screen, where the stand-in's scene points put the roles) opens the players' menu; its card item
        // shows the guest's card (page 90), which its mask closes.
        Input.Tap(new Vector3(480, 321, 0));
        Frames(3);
        Click("wnd_MenuList/ItemList/Root/FirstItemList/Controler/item0");
        Assert.True(Frames(1, () => "p09guest" == EngineHost.Find(Cam + "/SubWnd_ViewCard/panel1/wnd/infomation/info/label(name)")?.GetComponent<UILabel>().text));
        Click("SubWnd_ViewCard/clider");

        Type(Room + "anchorLB/quickChat/root/Input_Other/Label", "hello room");
        Click(Room + "anchorLB/quickChat/root/Btn_Send");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/Wnd_WaitingRoom/anchorLB/ChatContentListView").Contains("hello room")));
        // A notice shown in that line's cell wraps at the width left where its content is placed.
        uiWaitingRoomChatCell cell = EngineHost.Find(Cam + "/Wnd_WaitingRoom/anchorLB/ChatContentListView").GetComponent<DMListView>().GetChild(0).GetComponent<uiWaitingRoomChatCell>();
        cell.AddSystemInfo(enumSystemNoticeType.enumSystemNoticeType_Notice, "room notice");
        UILabel content = cell.transform.Find("content").GetComponent<UILabel>();
        Assert.Equal(240 - (int)content.transform.localPosition.x, content.lineWidth);
        Assert.True(guest.Has((int)CustomServer.CustomServer_CHAT_SCENE));

        // A start while the guest is not ready is refused with a hint.
        Click(Room + "anchorRB/Btn_Start");
        Assert.True(Frames(1, () => Hint("Everyone must be ready before the start.")));
        // Blue seats are even (the guest's first seat, 1, is not), red ones odd: each member takes one of its team's.
        guest.Custom(1094, (int)enumTEAM_ID.TEAM_ID_BLUE);
        Assert.True(Frames(1, () => 2 == IHelp.GetSceneManager().FindRoleByUserID(guest.UserID).GetNetProperty().GetInt("TeamId", 0)));
        Click(Room + "anchorRB/rootHeart/Btn_Red");
        Assert.True(Frames(1, () => EngineHost.Find(Cam + "/" + Room + "anchorRB/rootHeart/Btn_Red/root/active").activeSelf));
        guest.Custom((int)MESSAGE_TYPE.MSG_REQUEST_CHANGESTATE, (int)enumWaitingRoomState.IsReadyState);
        Frames(10);
        Click(Room + "anchorRB/Btn_Start");
        Assert.True(guest.Has((int)CustomServer.CustomServer_CUSTOMMSG_RESTART_GAME));
        Assert.True(Frames(1, () => InLevel("stage")));
        // The guest loads too: the song starts (the roles' entry and the banner take 10 s), and the host's emote on its props bar
        // (up a frame on) reaches the guest with the host's name.
        guest.Custom((int)CustomClient.CLIENT_CUSTOMMSG_LOAD_COMPLETE);
        Assert.True(Frames(200, () => null != EngineHost.Find(Cam + "/uiEquipProp")));
        const string Cards = Cam + "/GameStage/Panel/DanceModeHeart/anchorTop/root/";
        Assert.Equal("p09host", EngineHost.Find(Cards + "teamRed/roleRed0/name").GetComponent<UILabel>().text);
        Assert.Equal("p09guest", EngineHost.Find(Cards + "teamBlue/roleBlue1/name").GetComponent<UILabel>().text);
        Frames(1);
        Click("uiEquipProp/Panel/uiRootMin/anchorRB/root/faceRoot/face0");
        Assert.True(Frames(1, () => guest.Got(CustomServer.CustomServer_CUSTOMMSG_BROADCAST_MSG, u => "p09host" == (string)u[2])));
        // The guest wins each section: the blue team's first row (role2) shows the guest, ranked first, and follows it.
        DanceSections(guest, 100);
        DanceTests.DanceToTheResult(m_Harness);
        Tap(EngineHost.Find("DanceScoreRoot/score/role2/root/Btn_Focus"));
        Assert.True(guest.Has((int)CustomServer.CustomServer_PUSH_ADD_FRIEND));

        // The result window's continue (101, as its countdown ends) goes back through the lobby into the room, the guest there.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameController").AddComponent<CGameController>().gameObject);
        CDataArray next = new CDataArray();
        next.Push(101);
        next.Flush();
        Assert.True(Frames(1, () => InLevel("waitingroom") && null != EngineHost.Find(guest.UserID.ToString())));
        // The players' menu's kick on the guest: the guest leaves the room, and once its lobby asks for the friends it is told
        // (a hint).
        Input.Tap(new Vector3(480, 321, 0));
        Frames(3);
        Click("wnd_MenuList/ItemList/Root/FirstItemList/Controler/item3");
        Assert.True(Frames(1, () => null == EngineHost.Find(guest.UserID.ToString())));
        guest.Custom((int)CustomClient.CustomClient_Request_Friends_List, 1, 1);
        Assert.True(guest.Has((short)enumS2C.SERVER_SYSTEM_INFO));

        // The room's return button, confirmed, leaves it for the lobby's room hall.
        Click(Room + "anchorTL/btn_Return");
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(1, () => InLevel("personal") && enumPersonPage.PersonPage_CreateRoom == CWndController.GetInstance().ActivePage));
        // The answers to the loading's last requests (the friends) come in before the test ends.
        Frames(20);
    }

    const string Songs = "wnd_ChooseSong/chooseSongs/listPanel/", Detail = "wnd_ChooseSong/details/uiRootMin/root/";

    // The player opens a room of the hall's tab (btn_newplayer, btn_common) and its song window.
    static void OpenRoomsSongs(string tab)
    {
        Click("wnd_Main/btn_createRoom");
        // Another tab is taken a second after the list's last request.
        System.Threading.Thread.Sleep(1000);
        Click("wnd_CreateRoom/Panel/PageGroup/uiRootMin/anchorRight/PageGroup/" + tab);
        Click(Hall + "rommList/btn_create");
        Type(Hall + "createRoom/uiRootMin/createBox/input_name/Label", "Song Hall");
        Click(Hall + "createRoom/uiRootMin/createBox/btn_ok");
        Assert.True(Frames(1, () => InLevel("waitingroom")));
        Frames(5);
        Click(Room + "anchorTop/btnChooseMusic");
        Frames(20);
    }

    // Another player dances SONG alone in a room of its own, to its end: each of the four sections scores SCORE.
    static void DanceAlone(COtherRole dancer, int song, int score)
    {
        dancer.Link.Send(new CWireWriter((short)enumC2S.CLIENT_CREATE_ROOM).Int(2000).Int(0).Int((int)CRoomMananger.RoomType.RoomType_Common)
            .Int(0).Int(0).Str("Dance Hall").Str(""));
        dancer.Custom((int)CustomClient.CustomClient_CHANGE_ROOM_INFO, 2, song, 1, 0, 0);
        dancer.Custom((int)CustomClient.CustomClient_START_DANCE_MANUAL);
        DanceSections(dancer, score);
        Assert.True(dancer.Has((int)CustomServer.CustomServer_MusicEndResult));
    }

    // Another player sends its four sections' results, each scoring SCORE.
    static void DanceSections(COtherRole dancer, int score)
    {
        for (int section = 0; section < 4; ++section)
        {
            dancer.Custom((int)CustomClient.CustomClient_MusicSectionResult, section, score, 1, 0, 0, 0, 1, 1);
        }
    }

    // Rooms dance 103, then 102 twice: the song window's hot tab lights and lists the songs danced, most danced first.
    [Fact]
    public void SongWindowsHotTabListsTheSongsRoomsDanced()
    {
        DanceAlone(Other("p09first"), 103, 0);
        DanceAlone(Other("p09second"), 102, 0);
        DanceAlone(Other("p09third"), 102, 0);
        m_Harness.EnterLobbyScene("p09tabs");
        OpenRoomsSongs("btn_newplayer");
        Click(Songs + "panelItem/root/catalogue_1");
        const string Row = Cam + "/" + Songs + "songList/Controler/item0/cd/";
        Assert.True(Frames(1, () => "Night Beat" == EngineHost.Find(Row + "cd2/root/SongName")?.GetComponent<UILabel>().text));
        Assert.Equal("Fast Lane", EngineHost.Find(Row + "cd3/root/SongName").GetComponent<UILabel>().text);
        Assert.False(EngineHost.Find(Row + "cd4").activeSelf);
        Assert.True(EngineHost.Find(Cam + "/" + Songs + "panelItem/root/catalogue_1/root/1").activeSelf);
    }

    // In a common room the song window's Hard is chosen and confirmed: the stage plays song 101's hard keys.
    [Fact]
    public void CommonRoomDancesTheHardSongChosen()
    {
        m_Harness.EnterLobbyScene("p09hard");
        OpenRoomsSongs("btn_common");
        Click(Songs + "songList/Controler/item0/cd/cd2");
        Click(Detail + "rootDifficulty/Hard");
        Click(Detail + "btnOK");
        Assert.True(Frames(1, () => 2 == IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicLevel", -1)));
        Click(Room + "anchorRB/Btn_Start");
        Assert.True(Frames(1, () => InLevel("stage") && CRoot.GetInstance().GetDanceManager().IfDancing()));
        Assert.True(IHelp.GetMovieSystem().GetSequence(ZaldaDor.Framework.Movie.MovieSeqKey.SEQ_BEATKEY_HARD).IsEnable());
    }

    // Another role scores 700 at song 101, the player 530 (its dance from the room): back in the room, the song window shows
    // the player's best and the top rows, best first.
    [Fact]
    public void SongWindowShowsMyBestAndTheTopScores()
    {
        DanceAlone(Other("p09best"), 101, 175);
        m_Harness.EnterLobbyScene("p09scorer");
        OpenRoomsSongs("btn_common");
        Click(Room + "anchorRB/Btn_Start");
        DanceTests.DanceToTheResult(m_Harness);
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameController").AddComponent<CGameController>().gameObject);
        CDataArray next = new CDataArray();
        next.Push(101);
        next.Flush();
        Assert.True(Frames(1, () => InLevel("waitingroom")));
        Frames(5);
        Click(Room + "anchorTop/btnChooseMusic");
        Frames(20);
        Click(Songs + "songList/Controler/item0/cd/cd2");
        Assert.True(Frames(1, () => EngineHost.Find(Cam + "/" + Detail + "right/list2").activeSelf));
        Assert.Equal(new[] { "530", "p09best", "700", "p09scorer", "530" }, Array.ConvertAll(new[] { "listme/Label_name", "list1/name", "list1/score",
            "list2/name", "list2/score" }, p => EngineHost.Find(Cam + "/" + Detail + "right/" + p).GetComponent<UILabel>().text));
    }

    // Another player creates a locked room of that name and password.
    COtherRole LockedRoomOf(string name, string title, string password)
    {
        COtherRole owner = Other(name);
        owner.Link.Send(new CWireWriter((short)enumC2S.CLIENT_CREATE_ROOM).Int(2000).Int(0).Int((int)CRoomMananger.RoomType.RoomType_NewPlayer)
            .Int(0).Int(0).Str(title).Str(password));
        Assert.True(owner.Has((short)enumS2C.SERVER_ENTRY_SCENE));
        return owner;
    }

    // Another player's locked room is in the hall's list and found by its number; its detail asks for
    // the password, which refuses a wrong one and enters with the right one; the ready button readies;
    // the owner's link drops, and the guest, host now, starts into the stage.
    [Fact]
    public void RoomIsListedFoundEnteredReadiedAndStarted()
    {
        m_Harness.EnterLobbyScene("p09guest");
        COtherRole owner = LockedRoomOf("p09owner", "Guest Hall", "12");
        Click("wnd_Main/btn_createRoom");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_CreateRoom/GameObject").Contains("\"Guest Hall\"")));
        // The mode filter with Classic alone checked asks for classic rooms (a second after the list's last request): the
        // bubble room's cell goes.
        const string Modes = Hall + "uiRoomselection/uiRootMin/";
        Click(Hall + "rommList/uiRootMin/anchorRight/roomBG/root/screesingButton");
        Click(Modes + "ShownModeList/Controler/item0/DanceModeCell5");
        System.Threading.Thread.Sleep(1000);
        Click(Modes + "root/btn_ok");
        Assert.True(Frames(1, () => !EngineHost.Find(Cam + "/wnd_CreateRoom/GameObject/anchorRight/roomListView/Controler/item1/root/room1/root").activeSelf));

        Click(Hall + "rommList/btn_search");
        EngineHost.Find(Cam + "/" + Hall + "searchRoom/uiRootMin/searchBox/input_SearchKey").GetComponent<UIInput>().value = "1";
        Click(Hall + "searchRoom/uiRootMin/searchBox/btn_ok");
        Assert.True(Frames(1, () => "Guest Hall" == EngineHost.Find(Cam + "/" + Hall + "details/uiRootMin/roomDetail/left/left3/name").GetComponent<UILabel>().text));
        Click(Hall + "details/uiRootMin/roomDetail/btn_ok");
        // The box takes one try in two seconds (of the clock since the start, whose frames the engine counts).
        const string Pwd = Hall + "uiPasswordCheck/uiRootMin/checkBox/";
        Frames(40);
        EngineHost.Find(Cam + "/" + Pwd + "input_SearchKey").GetComponent<UIInput>().value = "99";
        Click(Pwd + "btn_ok");
        Assert.True(Frames(1, () => Hint("Wrong password.")));
        Frames(40);
        EngineHost.Find(Cam + "/" + Pwd + "input_SearchKey").GetComponent<UIInput>().value = "12";
        Click(Pwd + "btn_ok");
        Assert.True(Frames(1, () => InLevel("waitingroom")));
        Frames(5);

        Click(Room + "anchorRB/Btn_Ready");
        Assert.True(Frames(1, () => 1 == IHelp.GetMainRole().GetNetProperty().GetInt("ReadyState", 0)));
        // The owner's link drops: it leaves the room, whose host the guest is now; its start takes it into the stage.
        owner.Link.Close();
        Assert.True(Frames(1, () => EngineHost.Find(Cam + "/" + Room + "anchorRB/Btn_Start").activeSelf));
        Click(Room + "anchorRB/Btn_Start");
        Assert.True(Frames(1, () => InLevel("loading") && "stage" == CRoot.GetInstance().GetLoadingSceneName()));
    }

    // A room list whose first room's name has braces keeps every room.
    [Fact]
    public void RoomListKeepsARoomNamedWithBraces()
    {
        SMsgRoomList list = new SMsgRoomList();
        list.nCurPage = 1;
        list.nRoomNum = 2;
        list.arrRoomInfo = new SMsgRoomList.RoomInfo[2];
        list.arrRoomInfo[0]._strRoomName = "{Brace} Hall";
        list.arrRoomInfo[1]._strRoomName = "Plain Hall";
        CRoomMananger.GetInstance().OnFreshRoomList(list);
        Assert.Equal(2, CRoomMananger.GetInstance().GetRoomInfoList().Count);
    }

    // The details searched for a listed page reach each of its rooms.
    [Fact]
    public void RoomListDetailsReachEveryRoom()
    {
        m_Harness.EnterLobbyScene("p38seeker");
        LockedRoomOf("p38first", "First Hall", "1");
        LockedRoomOf("p38second", "Second Hall", "2");
        Click("wnd_Main/btn_createRoom");
        Assert.True(Frames(1, () => 2 == CRoomMananger.GetInstance().GetRoomInfoList().Count));
        CRoomMananger.GetInstance().SearchRoomListDetail();
        Assert.True(Frames(1, () => CRoomMananger.GetInstance().GetRoomInfoList().TrueForAll(r => null != r._roomDetail)));
    }

    // A locked room's host is followed from its card: the card's password box enters with the password.
    [Fact]
    public void LockedRoomIsFollowedFromItsHostsCard()
    {
        m_Harness.EnterLobbyScene("p09fan");
        COtherRole owner = LockedRoomOf("p09followed", "Card Hall", "34");
        IHelp.GetUICamera().SendMessage("OnShowOtherCard", owner.UserID);
        const string View = "Wnd_Card/SubWnd_Main/viewCard/";
        Assert.True(Frames(1, () => EngineHost.Find(Cam + "/" + View + "panel0/bg/ButtonAnchor/Btn_Follow").activeInHierarchy));
        Click(View + "panel0/bg/ButtonAnchor/Btn_Follow");
        Frames(40);
        EngineHost.Find(Cam + "/" + View + "uiPasswordCheck/uiRootMin/checkBox/input_SearchKey").GetComponent<UIInput>().value = "34";
        Click(View + "uiPasswordCheck/uiRootMin/checkBox/btn_ok");
        Assert.True(Frames(1, () => InLevel("waitingroom")));
    }

    // A role invited into another's locked room (the invite window's 1005) accepts the box naming the inviter and room,
    // and enters the room without its password.
    [Fact]
    public void InvitedRoleAcceptsAndEntersTheRoom()
    {
        m_Harness.EnterLobbyScene("p09invited");
        COtherRole owner = LockedRoomOf("p09inviter", "Invite Hall", "56");
        owner.Custom((int)CustomClient.CustomClient_InviteRolePlayGame, IHelp.GetMainRole().GetUserId(), "p09invited", 0);
        Assert.True(Frames(1, () => "p09inviter invites you to dance in room 1. Join?" == EngineHost.Find(Cam + "/wnd_MessageBox/uiRootMin/uiRoot/content")?.GetComponent<UILabel>().text));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(1, () => InLevel("waitingroom") && null != EngineHost.Find(owner.UserID.ToString())));
    }

    // The top lists show the roles page by page (the first page holds the top three) and each
    // list's rewards by rank.
    [Fact]
    public void TopListsShowPagesAndRewards()
    {
        m_Harness.EnterLobbyScene("p09top");
        COtherRole second = Other("p09second");
        Click("wnd_Main/btn_topList");
        Click("wnd_TopList/RankWindowPanel/anchorRight/Buttons/btn_power");
        Click("wnd_TopList/RankWindowPanel/anchorRight/Buttons/New2-total/child_button_root/level");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_TopList/AnchorRight/PanelListLevel").Contains("\"p09second\"")));
        Assert.Equal(2, CTopListManager.GetInstance().GetCount(enumTopListType.enumTopList_TotalLevel));
        Assert.Equal(0L, CTopListManager.GetInstance().GetItem(enumTopListType.enumTopList_TotalLevel, 0)._value);

        Click("wnd_TopList/RankWindowPanel/anchorRight/Buttons/btn_growth");
        Click("wnd_TopList/RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/score");
        Click("wnd_TopList/RankWindowPanel/anchorRight/btn_tips");
        Assert.True(Frames(1, () => 2 == EngineHost.Find(Cam + "/wnd_TopList/RewardWindow/ItemListRoot/PanelListItem").GetComponent<DMListView>().GetCount()));
        // Opened again before the reward list is in (as on the first show): the list fills when it comes.
        Click("wnd_TopList/RewardWindow/btn_close");
        CTopRewardManager.GetInstance().IsRewardsDataReady = false;
        Click("wnd_TopList/RankWindowPanel/anchorRight/btn_tips");
        CTopRewardManager.GetInstance().RequestRewardList();
        Assert.True(Frames(1, () => 2 == EngineHost.Find(Cam + "/wnd_TopList/RewardWindow/ItemListRoot/PanelListItem").GetComponent<DMListView>().GetCount()));

        // Two others become a couple (one confesses, the other agrees): the couple board lists them.
        COtherRole lover = Other("p09lover");
        lover.Confess(second.UserID);
        Frames(1, () => lover.Got(CustomServer.SERVER_CUSTOMMSG_LOVEWALL_CONFESSION_ACK));
        second.Custom((int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALLRECORD_ISREAD, lover.UserID, 2);
        Frames(1, () => second.Got(CustomServer.SERVER_CUSTOMMSG_LOVEWALLRECORD_PROCESSACK));
        Click("wnd_TopList/RewardWindow/btn_close");
        Click("wnd_TopList/RankWindowPanel/anchorRight/Buttons/New1-week/child_button_root/couple");
        Assert.True(Frames(1, () => "p09lover" == EngineHost.Find(Cam + "/wnd_TopList/AnchorRight/PanelListWeekCouple/Controler/item0/special/labelNamemale2")?.GetComponent<UILabel>().text));

        // The lover follows the second: the fans board (the third tab's) ranks it first, with its one fan.
        lover.Custom((int)CustomClient.CustomClient_Add_Player_Focus, second.UserID);
        Frames(1, () => lover.Got(CustomServer.CustomServer_PUSH_ADD_FRIEND));
        Click("wnd_TopList/RankWindowPanel/anchorRight/Buttons/btn_interactivity");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_TopList/AnchorRight/PanelListFans").Contains("\"p09second\"")));
        ITopListItem fans = CTopListManager.GetInstance().GetItem(enumTopListType.enumTopList_TotalFans, 0);
        Assert.Equal(("p09second", 1L), (fans._name, fans._value));
    }

    // The top lists' reward rows: a row before its data, or set to a grade without goods after one with goods, loads
    // nothing and shows none of the old goods; a grade with a title and four goods takes two pages (the title takes a
    // slot of the first), so the right button shows; one of eight goods without a title takes two pages, and the right
    // button, tapped twice, stays on the second, where the left button shows in its place and leads back to the first;
    // a good of the second page whose icon is missing there is asked for again on the frames that follow.
    [Fact]
    public void TopRewardRowsPageTheirGoods()
    {
        uiTopRewardItem row = TopRewardRow(1, 1, 2, 1, 1, 1, 30001, 3, 7, 2, 2, 0, 0);
        typeof(uiTopRewardItem).GetMethod("Update", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(row, null);
        row.SetItem(0, 0);
        row.SetItem(0, 1);
        Frames(1);
        Assert.False(row.transform.Find("root/rankitems/icons/neikuang01").gameObject.activeSelf);
        UnityEngine.Object.Destroy(row.gameObject);

        row = TopRewardRow(1, 1, 1, 1, 1, 4, 30001, 1, 7, 30005, 1, 7, 30006, 1, 7, 30007, 1, 7, 1, 1, 101);
        row.SetItem(0, 0);
        Assert.True(row.transform.Find("root/rankitems/icons/BtnRight").gameObject.activeSelf);
        UnityEngine.Object.Destroy(row.gameObject);

        row = TopRewardRow(1, 1, 1, 1, 1, 8, 30001, 1, 7, 30005, 1, 7, 30006, 1, 7, 30007, 1, 7, 30001, 2, 7, 30005, 2, 7, 30006, 2, 7, 40001, 2, 7, 0);
        row.SetItem(0, 0);
        GameObject right = row.transform.Find("root/rankitems/icons/BtnRight").gameObject;
        row.SendMessage("OnClickLRBtn", right);
        row.SendMessage("OnClickLRBtn", right);
        Assert.True(row.transform.Find("root/rankitems/icons/neikuang01").gameObject.activeSelf);
        // The second page's last good has no icon (no such prop): each frame asks for it again.
        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        Console.SetOut(log);
        try
        {
            typeof(uiTopRewardItem).GetMethod("Update", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(row, null);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("nGoodsId = 40001", log.ToString());
        GameObject left = row.transform.Find("root/rankitems/icons/BtnLeft").gameObject;
        Assert.True(left.activeSelf && !right.activeSelf);
        row.SendMessage("OnClickLRBtn", left);
        Assert.True(!left.activeSelf && right.activeSelf);
        UnityEngine.Object.Destroy(row.gameObject);
    }

    // A row of the top lists' rewards, the list given as the units of the server's answer after its message.
    static uiTopRewardItem TopRewardRow(params int[] units)
    {
        CDataArray msg = new CDataArray();
        msg.Push(0);
        Array.ForEach(units, u => msg.Push(u));
        CTopRewardManager.GetInstance().PushRewardsList(msg);
        // The top lists' test waits for the server's list.
        CTopRewardManager.GetInstance().IsRewardsDataReady = false;
        uiTopRewardItem row = new GameObject("p09rewardrow").AddComponent<uiTopRewardItem>();
        row.OnPageInit();
        return row;
    }

    // The room's bag opens over the room (its UI hidden) once the stand-in allows the bag state; the panel's return brings the
    // room back.
    [Fact]
    public void RoomsBagOpensAndItsReturnBringsTheRoomBack()
    {
        m_Harness.EnterLobbyScene("p09bag");
        Click("wnd_Main/btn_createRoom");
        Click(Hall + "rommList/btn_create");
        Click(Hall + "createRoom/uiRootMin/createBox/btn_ok");
        Assert.True(Frames(1, () => InLevel("waitingroom")));
        Frames(5);
        GameObject room = EngineHost.Find(Cam + "/Wnd_WaitingRoom/MainUI");
        Click("Wnd_WaitingRoom/ShortcutMenu/anchorTR/btn_Bag");
        Assert.True(Frames(1, () => enumPersonPage.PersonPage_MyPackage == CWndController.GetInstance().ActivePage && !room.activeSelf));
        Click("Wnd_WaitingRoom/ShopBagPanel/uiRootMin/anchorLT/btn_return");
        Assert.True(room.activeSelf && !EngineHost.Find(Cam + "/Wnd_WaitingRoom/ShopBagPanel").activeSelf);
    }

    // The play modes page shows the top bar again as it goes: a shop opened next is left by the bar's return.
    [Fact]
    public void ShopAfterPlayModesIsLeftByTheTopBarsReturn()
    {
        m_Harness.EnterLobbyScene("p09bar");
        Click("wnd_Main/btn_start");
        Click("wnd_PlayMode/btn_return");
        Click("wnd_Main/btn_shop");
        Assert.True(Frames(3, () => enumPersonPage.PersonPage_SmallShop == CWndController.GetInstance().ActivePage));
        Click("wnd_SmallShop/Panel/uiRootMin/closebutton/btn");
        Click("topShared/uiRootMin/anchorLT/btn_return");
        Assert.Equal(enumPersonPage.PersonPage_Main, CWndController.GetInstance().ActivePage);
    }

    // An award row shows the role's own sex's rewards and leaves the other sex's in the awards data, for a role of that sex.
    [Fact]
    public void QualifyingAwardRowKeepsTheOtherSexsRewardsInItsData()
    {
        m_Harness.EnterLobbyScene("p09qfsex");
        QuailfingAwardItemData data = new QuailfingAwardItemData { ItemContext = "Rank 1 to 3" };
        data.CellListData.Add(new QuailfingAwardCellData { CellID = 30001, Amount = 1, Sex = 0 });
        data.CellListData.Add(new QuailfingAwardCellData { CellID = 30001, Amount = 2, Sex = 1 });
        GameObject row = new GameObject("p09awardrow");
        row.AddComponent<QuailfingAwardItem>().OnInit(data);
        Assert.Equal(2, data.CellListData.Count);
        UnityEngine.Object.Destroy(row);
    }

    // The play modes page is left by its own return and opened again; there a role of the open level finds the
    // rank list (its own rank among the roles) and the awards by rank in the rules; its match waits until a rival
    // seeks one too, then both are matched, play the song on the stage and get the ladder result, each its own.
    [Fact]
    public void QualifyingShowsRankAndAwardsAndMatchesTwoSeekers()
    {
        m_Harness.EnterLobbyScene("p09qf");
        Click("wnd_Main/btn_start");
        // The play modes page hides the top bar's return: its own return closes it.
        Click("wnd_PlayMode/btn_return");
        Assert.Equal(enumPersonPage.PersonPage_Main, CWndController.GetInstance().ActivePage);
        Assert.Null(EngineHost.Find(Cam + "/wnd_PlayMode"));
        IHelp.GetMainRole().GetNetProperty().SetInt("Level", CQualifyingManager.GetInstance().OpenLevel);
        COtherRole rival = Other("p09rival");
        Click("wnd_Main/btn_start");
        Click("wnd_PlayMode/btn_qualifying");
        const string Qf = "wnd_Qualifying/";
        Assert.True(Frames(1, () => 2 == EngineHost.Find(Cam + "/" + Qf + "modeList").GetComponent<DMListView>().GetCount()));

        Click(Qf + "select/uiRootMin/btn_rank");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/" + Qf + "rankingList/rankList").Contains("\"p09rival\"")));
        Assert.Equal("1", EngineHost.Find(Cam + "/" + Qf + "rankingList/uiRootMin/uiRoot/bg/information/rankNum").GetComponent<UILabel>().text);
        // The bubble tab lists the bubble ladder's standings; the list button turns to the last list.
        Click(Qf + "rankingList/uiRootMin/uiRoot/bubbleTap");
        Assert.True(Frames(1, () => CQualifyingManager.GetInstance().QualifyInfoList.Exists(x => "p09rival" == x.PlayerName && 0 == x.ModeName)));
        Click(Qf + "rankingList/uiRootMin/uiRoot/btn_Now");
        Assert.True(Frames(1, () => EngineHost.Find(Cam + "/" + Qf + "rankingList/uiRootMin/uiRoot/btn_Now/cur").activeSelf));
        Click(Qf + "rankingList/btn_close");
        Click(Qf + "select/uiRootMin/btn_rule");
        Assert.Contains("Rank 1 to 3", EngineHost.Tree(Cam + "/" + Qf + "help/uiRootMin/Wnd/ItemList/Item0"));
        Assert.Equal("3", EngineHost.Find(Cam + "/" + Qf + "help/uiRootMin/Wnd/ItemList/Item0/Cell0/Label_Num").GetComponent<UILabel>().text);
        // Only the data's two award rows show.
        Assert.False(EngineHost.Find(Cam + "/" + Qf + "help/uiRootMin/Wnd/ItemList/Item2").activeSelf);
        Click(Qf + "help/btn_close");

        Click(Qf + "modeList/Controler/item0/modeCell/btn_start");
        Assert.True(Frames(1, () => CQualifyingManager.GetInstance().IsInMatchQueue && EngineHost.Find(Cam + "/" + Qf + "match").activeSelf));
        rival.Custom(1552, 0, 0, 0);
        Assert.True(Frames(1, () => EngineHost.Find(Cam + "/" + Qf + "match/uiRootMin/matchsuccess").activeSelf));
        // The success picture goes as its (blank) clip ends.
        Assert.True(Frames(1, () => !EngineHost.Find(Cam + "/" + Qf + "match/uiRootMin/succeed/successful").activeSelf));
        Assert.Equal(rival.UserID, CQualifyingManager.GetInstance().MatchedQuailfyPlayerInfo("two", 0).UserID);
        // The rival's cell names its grade from the server's level table (level 0: Bronze 1).
        Assert.Equal("Bronze 1", EngineHost.Find(Cam + "/" + Qf + "match/uiRootMin/matchsuccess/right/RightMatchInfoItem/Information/gradeinfo").GetComponent<UILabel>().text);
        Assert.True(rival.Has((int)CustomServer.CustomServer_Start_RankedMatch_Ack));
        // "Give up" takes the role out of the arena (the rival hears it go); the seek it sends again 10 s on is cancelled,
        // and a new one and the rival's match them anew, the rival out of its old arena.
        Click(Qf + "match/uiRootMin/matchsuccess/btn_leave");
        Assert.True(rival.Has((short)enumS2C.SERVER_REMOVE_OBJECT));
        Assert.True(Frames(1, () => CQualifyingManager.GetInstance().IsInMatchQueue));
        Click(Qf + "match/uiRootMin/matchsimulate/btn_leave");
        Click(Qf + "modeList/Controler/item0/modeCell/btn_start");
        rival.Custom(1552, 0, 0, 0);
        Assert.True(Frames(1, () => !CQualifyingManager.GetInstance().IsInMatchQueue));
        // Both load in the arena and dance the song on the stage: the rival wins its four sections.
        rival.Custom(1092, 100);
        rival.Custom(103);
        DanceSections(rival, 100);
        Assert.True(Frames(1, () => CLevelManager.GetInstance().IsLevel("stage") && CRoot.GetInstance().GetDanceManager().IfDancing()));
        // The role the match screen hid dances in sight.
        Assert.True(IHelp.GetMainRole().GetTransform().gameObject.activeSelf);
        Assert.True(Frames(1, () => CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Determine)));
        Assert.True(EngineHost.Find(Cam + "/wnd_QualifyingComplete/defeat").activeSelf);
        Assert.True(Frames(1, () => "Your grade: Bronze 1" == EngineHost.Find(Cam + "/wnd_QualifyingComplete/defeat/gift/grade")?.GetComponent<UILabel>().text));
        // The role's first defeat moves from level 1 (its 0 before a match counts as 1) and stays there: the song's result
        // window shows no star lost.
        const string Score = "DanceScoreRoot/score/";
        Assert.True(Frames(1, () => "" != (EngineHost.Find(Score + "LadderLevel/duanweiSign")?.GetComponent<UILabel>().text ?? "")));
        Assert.Equal("[#red]+ 0[-]", EngineHost.Find(Score + "LadderLevel/duanweiSign").GetComponent<UILabel>().text);
        Assert.True(EngineHost.Find(Score + "lose").activeSelf && !EngineHost.Find(Score + "win").activeSelf);
        // The bubble ladder's rank list now ranks by grade: the rival, up with its win, before the role that came first.
        CQualifyingManager.GetInstance().RequestQualifyingRankList(0, 0);
        Assert.True(Frames(1, () => 2 == CQualifyingManager.GetInstance().CurrQualifyRankInfo.MyRankNum));
        Assert.Equal("p09rival", CQualifyingManager.GetInstance().QualifyInfoList[0].PlayerName);
        // The result's continue goes back to the ladder page, where the role seeks again; matched, it leaves the stage by its
        // return: the ladder page again, while the rival dances on to its result alone.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameController").AddComponent<CGameController>().gameObject);
        Tap(EngineHost.Find(Score + "continueButton"));
        Assert.True(Frames(1, () => InLevel("personal") && enumPersonPage.PersonPage_Qualifying == CWndController.GetInstance().ActivePage));
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Qf + "modeList/Controler/item0")));
        Click(Qf + "modeList/Controler/item0/modeCell/btn_start");
        Assert.True(Frames(1, () => CQualifyingManager.GetInstance().IsInMatchQueue));
        rival.Custom(1552, 0, 0, 0);
        Assert.True(Frames(1, () => !CQualifyingManager.GetInstance().IsInMatchQueue));
        rival.Custom(1092, 100);
        rival.Custom(103);
        Assert.True(Frames(1, () => CLevelManager.GetInstance().IsLevel("stage") && CRoot.GetInstance().GetDanceManager().IfDancing()));
        Click("GameStage/Panel/shared/uiRootMin/anchorTopRight/root/btn_Return");
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Frames(1, () => InLevel("personal") && enumPersonPage.PersonPage_Qualifying == CWndController.GetInstance().ActivePage));
        DanceSections(rival, 100);
        Assert.True(Frames(1, () => rival.Got(CustomServer.CustomServer_MusicEndResult, u => 1 == (int)u[1])));
        // The answers to the loading's last requests (the friends) come in before the test ends.
        Frames(20);
    }

    // Two players' winning fruit machine draws are big winners: the machine's winners button lists them, the biggest first.
    [Fact]
    public void BigWinnersListTheFruitMachinesWins()
    {
        CFruitMachineCtrllor.GetInstance().OnReset();
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameController").AddComponent<CGameController>().gameObject);
        m_Harness.EnterLobbyScene("p09lucky");
        COtherRole small = Other("p09small"), big = Other("p09big");
        small.Custom((int)CustomClient.CustomClient_FRUIT_LOTTERY_DRAW, 10, 0, 0);
        big.Custom((int)CustomClient.CustomClient_FRUIT_LOTTERY_DRAW, 20, 0, 0);
        Assert.True(small.Has((int)CustomServer.CustomServer_FRUIT_LOTTERY_DRAW_RESULT) && big.Has((int)CustomServer.CustomServer_FRUIT_LOTTERY_DRAW_RESULT));
        Assert.True(Frames(1, () => CFruitMachineCtrllor.GetInstance().IsReady()));
        Click("wnd_Main/uiRootMin/anchorRT/root/btn_Lottery");
        Click("wnd_LotterySelect/uiRootMin/button/button1");
        Assert.True(Frames(1, () => !EngineHost.Find(Cam + "/wnd_FruitMachine/bgBlack/bg").activeSelf));
        Click("wnd_FruitMachine/ROOT/anchor/button/btnWinner");
        const string Rows = Cam + "/wnd_BigWinners/Panelist/Controler/item";
        Assert.True(Frames(1, () => null != EngineHost.Find(Rows + "1/label/label 2")));
        Assert.True(EngineHost.Find(Rows + "1").activeInHierarchy);
        Assert.Equal(new[] { "p09big", "100", "p09small", "50" }, Array.ConvertAll(new[] { "0/label/label 2", "0/label/label 5", "1/label/label 2", "1/label/label 5" },
            p => EngineHost.Find(Rows + p).GetComponent<UILabel>().text));
    }

    // The idol show lists the women by popularity (the male fan is not there); a gift the fan lacks is
    // bought and given from the idol's unfolded card; the card counts it, and its praise.
    // A photo slot of the card opens the photo view (the idol has one); its cancel closes it.
    // The idol collected is on the favourites tab.
    [Fact]
    public void IdolIsGivenAGiftAndItsPhotoViewOpens()
    {
        m_Harness.EnterLobbyScene("p09giver");
        COtherRole star = Other("p09star");
        // The idol's one photo, posted as the client's upload posts it: an empty slot takes no tap.
        string part = "-----------------------------***********\r\nContent-Disposition: form-data; name=\"";
        string form = part + "userId\"\r\n\r\n" + star.UserID + "\r\n" + part + "bigFileData\"\r\n\r\nx\r\n" + part + "smallFileData\"\r\n\r\nx\r\n";
        new System.Net.Http.HttpClient().PostAsync("http://127.0.0.1:" + m_Harness.m_Server.HttpPort + "/photo/post", new System.Net.Http.StringContent(form)).Wait();
        Click("wnd_Main/uiRootMin/anchorRT/root/btn_Idolshow");
        const string Card = "Wnd_IdolShow/LB/Controler/item0/LBZ/card/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Card + "NR/jdt/Gifts/curNum")));
        Assert.Contains("\"p09star\"", EngineHost.Tree(Cam + "/Wnd_IdolShow/LB"));
        Assert.DoesNotContain("\"p09giver\"", EngineHost.Tree(Cam + "/Wnd_IdolShow/LB"));
        // The week's top ten of women is empty (no one has popularity yet): its sex switch asks the men's, where the fan
        // stands once the idol praises him. The switch back and the popularity tab show the women again.
        star.Custom((int)CustomClient.CustomClient_Prise_Player, IHelp.GetMainRole().GetUserId(), 1);
        const string Main = "Wnd_IdolShow/anchoCenter/main/";
        Frames(20);
        Click(Main + "YQ/top10");
        Frames(20);
        Click(Main + "Title 1/ChooseSex/woman");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/Wnd_IdolShow/LB").Contains("\"p09giver\"")));
        Frames(20);
        Click(Main + "Title 1/ChooseSex/man");
        Frames(20);
        Click(Main + "YQ/hitRank");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Card + "NR/jdt/Gifts/curNum") && EngineHost.Tree(Cam + "/Wnd_IdolShow/LB").Contains("\"p09star\"")));
        Click(Card + "NR/jdt/Gifts/button");
        Click("wnd_IdolShowGift/list0/gift0");
        if (null != EngineHost.Find(Cam + "/wnd_MessageBox"))
        {
            // None in the bag (an earlier test's client may still hold one): buy it.
            Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        }
        Click("wnd_Amount/uiRootMin/confirmButton");
        Assert.True(Frames(1, () => "1" == EngineHost.Find(Cam + "/" + Card + "NR/jdt/Gifts/curNum").GetComponent<UILabel>().text));
        Assert.Equal(980, IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0));

        Click("wnd_IdolShowGift/btn_close");
        Click(Card + "photoAlbum/photoSlot0/photo/avatarBox1");
        Assert.True(EngineHost.Find(Cam + "/Wnd_IdolShow/SubWnd_ViewPhoto").activeSelf);
        Assert.Equal("/1", EngineHost.Find(Cam + "/Wnd_IdolShow/SubWnd_ViewPhoto/PanelRight/anchorBottom/rootMin/NumTotal").GetComponent<UILabel>().text);
        Click("Wnd_IdolShow/SubWnd_ViewPhoto/PanelRight/anchorRight/rootMin/btn_cancel");
        Assert.False(EngineHost.Find(Cam + "/Wnd_IdolShow/SubWnd_ViewPhoto").activeSelf);
        Click(Card + "NR/jdt/praise/button");
        Assert.True(Frames(1, () => "1" == EngineHost.Find(Cam + "/" + Card + "NR/jdt/praise/curNum").GetComponent<UILabel>().text));

        Click(Card + "NR/shoucang");
        Click("Wnd_IdolShow/anchoCenter/main/YQ/wodsc");
        Assert.True(Frames(1, () => 1 == CIdolShowManager.GetInstance().GetIdolCount(enumIdolShowPage.enumIdolShowPageCollect)
            && EngineHost.Tree(Cam + "/Wnd_IdolShow/LB").Contains("\"p09star\"")));
        // The idol's photos updated (a count, then the ids): its popularity and its collected copies both take them.
        CDataArray photos = new CDataArray();
        photos.Push(0);
        photos.Push(2);
        photos.Push(21L);
        photos.Push(22L);
        CIdolShowManager.GetInstance().SetIdolPhoto(star.UserID, photos);
        Assert.Equal(new long[] { 21, 22 }, CIdolShowManager.GetInstance().GetIdol(enumIdolShowPage.enumIdolShowPageHitRankList, 0)._photoIds);
        Assert.Equal(new long[] { 21, 22 }, CIdolShowManager.GetInstance().GetIdol(enumIdolShowPage.enumIdolShowPageCollect, 0)._photoIds);
        // On the popularity page (HitRank, whose idols are kept as HitRankList) a row's idol is the one listed,
        // and a praise answer for it raises its praises there.
        enumIdolShowPage page = CIdolShowManager.GetInstance().CurrentPage;
        CIdolShowManager.GetInstance().CurrentPage = enumIdolShowPage.enumIdowShowPageHitRank;
        Assert.Equal(star.UserID, CIdolShowManager.GetInstance().GetIdolInfo(0)._userID);
        int praises = CIdolShowManager.GetInstance().GetIdolInfo(0)._nPraise;
        CIdolShowManager.GetInstance().GetPresent(1, star.UserID, 1, praises + 1);
        Assert.Equal(praises + 1, CIdolShowManager.GetInstance().GetIdolInfo(0)._nPraise);
        CIdolShowManager.GetInstance().CurrentPage = page;
        // The window left, an answer to a collect (added, the idol, one collected) still comes: the count is kept.
        Click("topShared/uiRootMin/anchorLT/btn_return");
        GameObject idols = EngineHost.Find(Cam + "/Wnd_IdolShow");
        Assert.True(null == idols || !idols.activeSelf);
        CDataArray collected = new CDataArray();
        collected.Push(0);
        collected.Push(1);
        collected.Push(star.UserID);
        collected.Push(1);
        cbIdolShow.OnAddOrDeleteIdol(collected);
        Assert.Equal(1, CIdolShowManager.GetInstance().CurrentCollectNum);
    }
}
