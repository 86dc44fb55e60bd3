using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Tests;
using static ZaldaDor.Tests.CNetHarness;

/// <summary>
/// The social jobs: chat, messages, friends, guilds, couples and marriage, each through the windows
/// the lobby opens, against the game-server stand-in; the other role is a second player's link.
/// </summary>
[Collection("Engine")]
public class SocialTests : IDisposable
{
    const string Cam = "UI Root/Camera";
    CNetHarness m_Harness;
    List<COtherRole> m_Others = new List<COtherRole>();

    public SocialTests()
    {
        m_Harness = new CNetHarness();
        CScenes.Register();
    }

    public void Dispose()
    {
        CWndController.GetInstance().Clear();
        m_Others.ForEach(o => o.Link.Close());
        m_Harness.Dispose();
        // The page the lobby opens, the scene, the chat's channel and tab, the friends, a guild founded and
        // the guild list's page (its scroll asks for the next) outlive the test's engine.
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Main);
        IHelp.GetSceneManager().SetSceneID(0);
        CChatManager.GetInstance().ActiveChannel = enumChatChannel.enumChatChannel_Count;
        CChatManager.GetInstance().ActiveContactLabel = enumChatContactLabel.enumChatContactLabel_Friend;
        CFriendManager.GetInstance().DelFriendAll();
        CGuildManager.GetInstance().IsCreateGuildSuccess = false;
        CGuildManager.GetInstance().CurrentPage = 1;
        CPveManager.CurMode = PVE_MODE.PVE_MODE_PERSONAL;
        CPveManager.GetInstance().IsPaoPaoMode = false;
    }

    COtherRole Other(string name, short sex = 1)
    {
        COtherRole other = new COtherRole(m_Harness.m_Server.TcpPort, name, sex);
        m_Others.Add(other);
        return other;
    }

    static GameObject Find(string path)
    {
        GameObject go = EngineHost.Find(Cam + "/" + path);
        Assert.NotNull(go);
        return go;
    }

    static void Click(string path)
    {
        Tap(Find(path));
        Frames(2);
    }

    // Types into an input (path ends at the input) or sets a label's text.
    static void Type(string path, string text)
    {
        if (path.EndsWith("/Label"))
        {
            Find(path).GetComponent<UILabel>().text = text;
        }
        else
        {
            Find(path).GetComponent<UIInput>().value = text;
        }
    }

    // The first row of the friends window's list, and the players' menu's rows.
    const string FriendRow = "wnd_Friend/anchorRight/PanelListViewFriends/Controler/item0/";
    const string MenuRow = "wnd_MenuList/ItemList/Root/FirstItemList/Controler/item";

    // The role follows another, as a search row's btn_focus sends it (logicSearchItem).
    static void Follow(long userID)
    {
        CDataArray follow = new CDataArray();
        follow.Push((int)CustomClient.CustomClient_Add_Player_Focus);
        follow.Push(userID);
        follow.Flush();
    }

    // The role (its name a) and another (b) follow each other; the role's friends window shows b's row.
    COtherRole Friends(string a, string b)
    {
        m_Harness.EnterLobbyScene(a);
        COtherRole other = Other(b);
        other.Custom((int)CustomClient.CustomClient_Add_Player_Focus, IHelp.GetMainRole().GetUserId());
        Assert.True(other.Has((int)CustomServer.CustomServer_PUSH_ADD_FRIEND));
        Follow(other.UserID);
        Assert.True(Frames(1, () => 1 == CFriendManager.GetInstance().GetFriendCount(enumFriendType.enumFriendType_Friend)));
        Click("wnd_Main/btn_friends");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + FriendRow)));
        return other;
    }

    // Chat in the lobby: an empty message is not sent; the speaker channel (after its cost is
    // accepted) reaches the other role, a world line the role's channel, a private message only the partner.
    [Fact]
    public void ChatSendsInEachChannelButNotEmpty()
    {
        m_Harness.EnterLobbyScene("p08chatA");
        COtherRole b = Other("p08chatB");
        CChatManager chat = CChatManager.GetInstance();
        CChatGroup speaker = chat.GetChatGroup(enumChatChannel.enumChatChannel_Public);
        int before = speaker.GetCount();
        Click("btn_openChat");
        Assert.Equal(enumPersonPage.PersonPage_Chat, CWndController.GetInstance().ActivePage);
        const string Root = "wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/", Input = Root + "1/Input/";
        Type(Input + "input_Other/Label", "");
        Click(Root + "btn_Send");
        Frames(20);
        Assert.Equal(before, speaker.GetCount());
        Type(Input + "input_Other/Label", "hello lobby");
        Frames(60);
        Click(Root + "btn_Send");
        Accept();
        Assert.True(Frames(1, () => speaker.GetCount() == before + 1));
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_CHAT_PUBLIC, u => "hello lobby".Equals(u[9]))));
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_Chat/anchorCenter/ChatContentList").Contains("hello lobby")));
        // The role's line shows no VIP badge: the stand-in makes no role VIP.
        Transform line = Find("wnd_Chat/anchorCenter/ChatContentList/Controler").transform.Cast<Transform>().Select(r => r.GetChild(0))
            .First(c => "hello lobby" == c.Find("ChatBubble/messageContent").GetComponent<UILabel>().text);
        Assert.False(line.Find("vip1").gameObject.activeSelf);
        Assert.True(Frames(1, () => null != chat.GetChatUser(b.UserID) || 0 < b.Customs.Count && Send(b)));
        // World chosen in the channel list (its second choice in the lobby) and channel 1 entered in its box: another
        // role's world line in that channel shows in the World list.
        Click(Root + "Channel/btn_Channel");
        Click(Root + "Channel/wnd_Choose1/btn_Selection2");
        Click(Root + "1/btn_Channel");
        Find("wnd_Chat/pindaotanchu/panel/Input/channel").GetComponent<UILabel>().text = "1";
        Click("wnd_Chat/pindaotanchu/panel/btn_ok");
        b.Custom((int)CustomClient.CustomClient_ENTRY_CHNL, 0);
        Assert.True(Frames(1, () => 2 == chat.GetCurChannelNum()));
        b.Custom(1021, "hello world");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_Chat/anchorCenter/ChatContentList").Contains("hello world")));
        // The line's head photo opens its sender's card; the card's return goes back to the chat.
        Click("wnd_Chat/anchorCenter/ChatContentList/Controler/item0/wnd_ChatOther/photo");
        Assert.Equal(b.UserID, logicCardManager.GetInstance().GetTargetUserID());
        Click("topShared/uiRootMin/anchorLT/btn_return");
        chat.PrivateTargetID = b.UserID;
        chat.SwitchChannelForced(enumChatChannel.enumChatChannel_Private);
        Frames(60);
        Type(Input + "input_Private/Label", "just you");
        Click(Root + "btn_Send");
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_CHAT_PRIVATE_CALL, u => ((string)u[2]).Contains("just you"))));
        // A picture from the partner (its small picture a file here) is loaded into its line's image.
        long a = IHelp.GetMainRole().GetUserId();
        string info = "1&0&0&0&0&" + b.UserID + "&p08chatB", pic = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p08chatpic" + b.UserID);
        System.IO.File.WriteAllBytes(pic, new byte[64]);
        b.Custom(1022, a, a.ToString(), "false|" + a + "|IMAGE|2026-12-13 18:00:00|" + b.UserID + "|" + pic + "|" + info.Length + "|" + info + "|");
        Assert.True(Frames(1, () => Find("wnd_Chat/anchorCenter/ChatContentList/Controler").transform.Cast<Transform>()
            .Select(r => r.GetChild(0).Find("ChatBubble/imageContainer")).Any(i => i.gameObject.activeSelf && null != i.GetComponent<UITexture>().mainTexture)));
    }

    // Emoticons chosen in the emoticon window the chat window opens (the first and the page's last) go
    // into the message sent and shown.
    [Fact]
    public void ChatSendsAnEmoticon()
    {
        m_Harness.EnterLobbyScene("p08emoA");
        COtherRole b = Other("p08emoB");
        const string Root = "wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/";
        Click("btn_openChat");
        Click(Root + "Emoticon");
        Click("wnd_Emoticons/GameObject/main/page0/icon01");
        Click("wnd_Emoticons/GameObject/main/page0/icon27");
        Frames(60);
        Click(Root + "btn_Send");
        Accept();
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_CHAT_PUBLIC, u => "/smile/yes".Equals(u[9]))));
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_Chat/anchorCenter/ChatContentList").Contains("/smile/yes")));
    }

    // A speaker quantity that is not a number is not sent: its hint shows and the box is 1 again.
    [Fact]
    public void SpeakerQuantityNotANumberShowsItsHint()
    {
        m_Harness.EnterLobbyScene("p08qtyA");
        const string Root = "wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/";
        Click("btn_openChat");
        Type(Root + "1/Input/input_Other/Label", "hello");
        Type(Root + "MsgNum/input_Num", "x");
        Frames(60);
        Click(Root + "btn_Send");
        Assert.True(Frames(1, () => "Enter a number." == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text));
        Assert.Equal("1", Find(Root + "MsgNum/input_Num").GetComponent<UIInput>().text);
    }

    // Another role's speaker message shows in the lobby's speaker box under its name; the chat closed
    // under the box returns to the lobby.
    [Fact]
    public void SpeakerMessageShowsInSpeakerBox()
    {
        m_Harness.EnterLobbyScene("p08speakA");
        COtherRole b = Other("p08speakB");
        b.Custom(1016, "hear me", 1);
        const string Box = "wnd_SpeakerBox/anchorT/box/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Box + "content/root/content") && "hear me" == Find(Box + "content/root/content").GetComponent<UILabel>().text));
        Assert.Equal("p08speakB", Find(Box + "bg/root/name").GetComponent<UILabel>().text);
        // A line that comes while the chat is open: the chat closed under its box returns to the lobby.
        Click("btn_openChat");
        b.Custom(1016, "again", 1);
        Assert.True(Frames(1, () => CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_SpeakerBox)));
        // The second line shows in the box after the first's; the box goes at the end of its life
        // (no game controller runs the timers here: the life passes at once).
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Box + "content/root/content") && "again" == Find(Box + "content/root/content").GetComponent<UILabel>().text));
        CTimerManager.GetInstance().RefreshTimer(3f);
        Assert.False(CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_SpeakerBox));
        Click("wnd_Chat/Panel/anchorCenter/btn_Close");
        Assert.True(Find("wnd_Main").activeSelf);
    }

    // A private message from a friend's row: the line is drawn in the chat window and reaches the friend;
    // the friend's answer is drawn and listed in the message list, where the letter tapped is read; the
    // list scrolled shows the friend's 11th letter.
    [Fact]
    public void PrivateMessageToFriendIsDrawn()
    {
        COtherRole b = Friends("p08privA", "p08privB");
        Click(FriendRow + "btn_chat");
        const string Root = "wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/";
        Assert.True(Frames(60, () => "@p08privB: " == Find(Root + "1/Input/input_Private/name").GetComponent<UILabel>().text));
        Type(Root + "1/Input/input_Private/Label", "just you");
        Click(Root + "btn_Send");
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_CHAT_PRIVATE_CALL, u => ((string)u[2]).Contains("just you"))));
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_Chat/anchorCenter/ChatContentList").Contains("\"just you\"")));
        // The friend answers, and writes ten more: the message list (mailbox) lists its letters.
        long a = IHelp.GetMainRole().GetUserId();
        string info = "1&0&0&0&0&" + b.UserID + "&p08privB";
        foreach (string text in new[] { "you too" }.Concat(Enumerable.Range(1, 10).Select(i => "more " + i)))
        {
            b.Custom(1022, a, a.ToString(), "false|" + a + "|TEXT|2026-12-13 18:00:00|" + b.UserID + "||" + info.Length + "|" + info + "|" + text);
        }
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_Chat/anchorCenter/ChatContentList").Contains("\"more 10\"")));
        Click("wnd_Chat/Panel/anchorCenter/btn_Close");
        Click("wnd_Main/btn_message");
        Assert.True(Frames(1, () => EngineHost.Tree(Cam + "/wnd_Message/anchorRight/PanelListView").Contains("txtDesc \"you too\"")));
        const string Letter = "wnd_Message/anchorRight/PanelListView/Controler/item0";
        Assert.True(Find(Letter + "/contentL/new").activeSelf);
        Click(Letter);
        Assert.True(Frames(1, () => !Find(Letter + "/contentL/new").activeSelf));
        // The list is as long as the mailbox (a page is ten): dragged up, its row 10 shows the 11th letter, of the page it
        // asked for ahead.
        Drag(120, 520);
        Assert.True(Frames(1, () => "more 10" == EngineHost.Find(Cam + "/wnd_Message/anchorRight/PanelListView/Controler/item10/txtDesc")?.GetComponent<UILabel>().text));
    }

    // A red bag sent from the chat window (only members send one: the test makes the role one)
    // reaches the other role in public chat, and it grabs its share; the chat's red bag tab lists it,
    // and the other's bag, which the role claims.
    [Fact]
    public void RedBagSentAndGrabbed()
    {
        m_Harness.EnterLobbyScene("p08bagA");
        COtherRole b = Other("p08bagB");
        IHelp.GetMainRole().GetNetProperty().SetInt("Vip", 1);
        Click("btn_openChat");
        Click("wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/btn_Redbag");
        Click("wnd_RedbagSend/panel/jinrubtn");
        Accept();
        Accept();
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_CHAT_PUBLIC, u => 1 == (int)u[1])));
        Click("wnd_Chat/Panel/anchorCenter/SubWnd_Contact/lbl_Redbag");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_Chat/anchorCenter/ChatContentList/Controler/item0/wnd_ChatMe/ChatBubble/Redbag(Clone)")));
        b.Custom((int)CustomClient.CLIENT_CUSTOMMSG_RED_PKT_GET, 1);
        Assert.True(Frames(1, () => b.Got(CustomServer.SERVER_CUSTOMMSG_RED_PKT_RESULT, u => 2 == (int)u[2] && 10 == (int)u[3])));
        // The other's bag, opened from its bubble, is claimed by a tap on the open page's background: the coins page shows the share.
        new GameObject("GameController").AddComponent<CGameController>();
        b.Custom((int)CustomClient.CLIENT_CUSTOMMSG_RED_PKT_SEND, 1, 200, 10, "from b");
        const string Bubble = "wnd_Chat/anchorCenter/ChatContentList/Controler/item1/wnd_ChatOther/ChatBubble/Redbag(Clone)";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Bubble)));
        Click(Bubble);
        Assert.True(Frames(1, () => 1 == CRedBagManager.GetInstance().GetRedBagResultByID(2)?.Result));
        Click("wnd_RedbagOpen/uiRootBoth/bk");
        Assert.True(Frames(1, () => "20" == EngineHost.Find(Cam + "/wnd_RedbagGet/hongbao/text/text 2")?.GetComponent<UILabel>().text));
    }

    // A friend is searched by name and followed; following back makes both friends, and the
    // friend is invited to the guild from its row's menu.
    [Fact]
    public void FriendIsSearchedAddedAndInvited()
    {
        m_Harness.EnterLobbyScene("p08friendA");
        COtherRole b = Other("p08friendB");
        Click("wnd_Main/btn_friends");
        Assert.Equal(enumPersonPage.PersonPage_Friend, CWndController.GetInstance().ActivePage);
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UIFriends/Btn_AddFriend");
        Type("wnd_Friend/Panel/uiRootMin/anchorRight/UISearch/input_SearchKey/Label", "friendB");
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UISearch/Btn_Search");
        const string Row = "wnd_Friend/anchorRight/PanelListViewSearch/Controler/item0/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Row + "labelName") && "p08friendB" == Find(Row + "labelName").GetComponent<UILabel>().text));
        Click(Row + "btn_focus");
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_PUSH_ADD_FRIEND)));
        // The friend's head photo (its card's field 16, as its photo view's btn_AsHead sets it) comes in its friend row.
        b.Custom(1012, 16, 7L);
        b.Custom((int)CustomClient.CustomClient_Add_Player_Focus, IHelp.GetMainRole().GetUserId());
        CFriendManager friends = CFriendManager.GetInstance();
        Assert.True(Frames(1, () => 1 == friends.GetFriendCount(enumFriendType.enumFriendType_Friend)));
        Assert.Equal(7L, friends.FindFriend("p08friendB")._photoHeadID);
        CGuildManager.GetInstance().RequestCreateGuild("Friends of p08", 1);
        Assert.True(Frames(1, () => CGuildManager.GetInstance().IsCreateGuildSuccess));
        // Taken, as the guild list would take it (it would close a later test's founding form).
        CGuildManager.GetInstance().IsCreateGuildSuccess = false;
        Click("wnd_Friend/Panel/uiRootMin/anchorLT/btn_return");
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UIFriends/Btn_Friends");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_Friend/anchorRight/PanelListViewFriends/Controler/item0")));
        // A tap on the friend's row: the list tells the window where and which row, and its menu opens.
        Find("wnd_Friend").SendMessage("OnShowMenu", new Vector3(100f, 100f, 0f));
        CMenuManager.GetInstance().OnClickItem(MenuItemID.MENU_ITEM_TYPE_INVITE_JOIN_GUILD);
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_BEINVITED_JOININ_GUILD, u => "Friends of p08".Equals(u[2]))));
        // The row's gift button: a rose the role owns, chosen in the gift window and its amount confirmed, reaches the friend.
        CShopManager.GetInstance().SendBuyRequestToServer(false, 30001, 1, 0, 0);
        Assert.True(Frames(1, () => 0 < CPropManager.GetInstance().GetPropAmount(30001)));
        Click("wnd_Friend/anchorRight/PanelListViewFriends/Controler/item0/btn_gift");
        Click("wnd_Gift/Panel/btn_Rose");
        // The enough box, filled (as its OnInit fills it), names the gift chosen and its receiver.
        Find("wnd_Gift/Panel/uiRootMin/Wnd_Enough").SendMessage("OnInit");
        Assert.Equal("Send Rose to p08friendB?", Find("wnd_Gift/Panel/uiRootMin/Wnd_Enough/text/Label_SendTarget").GetComponent<UILabel>().text);
        Click("wnd_Amount/uiRootMin/confirmButton");
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_GIVE_ITEM_GLAMOUR)));
    }

    // A friend blocked from its row's menu (its 8th row, after a drag) shows under Blacklist, with "Unblock" in its
    // menu, and its private line is dropped; unblocked, it leaves the tab and its next line shows.
    [Fact]
    public void FriendIsBlockedAndUnblocked()
    {
        COtherRole b = Friends("p08blockA", "p08blockB");
        Click(FriendRow);
        Drag(200, 500);
        Click(MenuRow + "7");
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UIFriends/Btn_Black");
        Assert.True(Frames(1, () => "p08blockB" == EngineHost.Find(Cam + "/" + FriendRow + "labelName")?.GetComponent<UILabel>().text));
        Click(FriendRow);
        Assert.Equal("Unblock", Find(MenuRow + "1/Item/name_woman").GetComponent<UILabel>().text);
        long a = IHelp.GetMainRole().GetUserId();
        string info = "1&0&0&0&0&" + b.UserID + "&p08blockB";
        b.Custom(1022, a, a.ToString(), "false|" + a + "|TEXT|2026-12-13 18:00:00|" + b.UserID + "||" + info.Length + "|" + info + "|blocked");
        Assert.True(b.Has((int)CustomServer.CustomServer_CHAT_PRIVATE_ME));
        Click(MenuRow + "1");
        Assert.True(Frames(1, () => null == EngineHost.Find(Cam + "/" + FriendRow)));
        b.Custom(1022, a, a.ToString(), "false|" + a + "|TEXT|2026-12-13 18:00:01|" + b.UserID + "||" + info.Length + "|" + info + "|unblocked");
        Assert.True(Frames(1, () => "unblocked" == Find("chatShortcut/Wnd_SpeakerSmall/root/anchorBL/root/content").GetComponent<UILabel>().text));
        Assert.Equal(1, CChatManager.GetInstance().GetUnreadChatCount(b.UserID));
    }

    // A friend marked special from its row's menu shows its care sign, and the menu then offers the unmark, which
    // takes the sign away; the menu gone, one tap on the top bar's return leaves the friends for the main page.
    [Fact]
    public void FriendIsMarkedSpecial()
    {
        Friends("p08specA", "p08specB");
        Click(FriendRow);
        Click(MenuRow + "5");
        Assert.True(Frames(1, () => Find(FriendRow + "SpriteIconcare1").activeSelf));
        Click(FriendRow);
        Assert.Equal("Unmark special", Find(MenuRow + "5/Item/name_woman").GetComponent<UILabel>().text);
        Click(MenuRow + "5");
        Assert.True(Frames(1, () => !Find(FriendRow + "SpriteIconcare1").activeSelf));
        Click("topShared/uiRootMin/anchorLT/btn_return");
        Assert.Equal(enumPersonPage.PersonPage_Main, CWndController.GetInstance().ActivePage);
    }

    // From the rows' menu (4th row): a friend removed leaves the Friends tab; a role unfollowed leaves the Focused
    // tab and the role leaves its fans; the lists asked again, as a new login asks them, hold neither.
    [Fact]
    public void FriendRemovedAndRoleUnfollowed()
    {
        Friends("p08delA", "p08delB");
        COtherRole c = Other("p08delC");
        Click(FriendRow);
        Click(MenuRow + "3");
        Assert.True(Frames(1, () => null == EngineHost.Find(Cam + "/" + FriendRow)));
        Follow(c.UserID);
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UIFriends/Btn_Focus");
        Assert.True(Frames(1, () => "p08delC" == EngineHost.Find(Cam + "/" + FriendRow + "labelName")?.GetComponent<UILabel>().text));
        Click(FriendRow);
        Click(MenuRow + "3");
        Assert.True(Frames(1, () => null == EngineHost.Find(Cam + "/" + FriendRow)));
        Assert.True(Frames(1, () => c.Got(CustomServer.CustomServer_DELETE_FRIEND, u => 3 == (int)u[2])));
        // The lists asked afresh, as a new login asks them: both rows stay gone.
        CFriendManager friends = CFriendManager.GetInstance();
        friends.DelFriendAll();
        enumFriendType[] types = { enumFriendType.enumFriendType_Friend, enumFriendType.enumFriendType_Focused };
        Array.ForEach(types, t => friends.SetRequestOverFlag(t, false));
        Array.ForEach(types, friends.SendServerListRequest);
        Assert.True(Frames(1, () => Array.TrueForAll(types, friends.IsRequestOverAlready)));
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UIFriends/Btn_Focus");
        Assert.Null(EngineHost.Find(Cam + "/" + FriendRow));
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UIFriends/Btn_Friends");
        Assert.Null(EngineHost.Find(Cam + "/" + FriendRow));
    }

    // Clicks OK on the message box the window opened.
    static void Accept()
    {
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK")));
        Click("wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
    }

    // The couple wall takes the role's post; its filters show the role's own and the girls' posts, and
    // the role confesses to the other's post with a love letter; the other confesses to the role, which
    // agrees in the letter's detail: the two are lovers.
    [Fact]
    public void CoupleWallTakesPostAndExpressFormsCouple()
    {
        m_Harness.EnterLobbyScene("p08wallA");
        COtherRole b = Other("p08wallB");
        b.Custom((int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALL_ISSUE_INFO, 0, 0, "", "dance with me");
        CShopManager.GetInstance().SendBuyRequestToServer(false, 20004, 1, 0, 0);
        Assert.True(Frames(1, () => 1 == CPropManager.GetInstance().GetPropAmount(20004)));
        Click("wnd_Main/btn_marry");
        Click("wnd_CoupleEntrance/uiRootMin/icon/icon1");
        Assert.Equal(enumPersonPage.PersonPage_CoupleWall, CWndController.GetInstance().ActivePage);
        Click("wnd_CoupleWall/Pannel/uiRootMin/MarryList/other/btnPublish");
        Type("wnd_PublishCoupleWallInfo/uiRootMin/uiRoot/text_Input", "looking for a partner");
        Click("wnd_PublishCoupleWallInfo/uiRootMin/uiRoot/btnGold");
        Accept();
        const string Post = "wnd_CoupleWall/CoupleWallList/Controler/item0/root/name1/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Post + "context") && "looking for a partner" == Find(Post + "context").GetComponent<UILabel>().text));
        Assert.Equal("p08wallA", Find(Post + "userName").GetComponent<UILabel>().text);
        const string Filter = "wnd_CoupleWall/Pannel/uiRootMin/MarryList/other/btn", Row = "wnd_CoupleWall/CoupleWallList/Controler/item0/root/";
        DMListView posts = Find("wnd_CoupleWall/CoupleWallList").GetComponent<DMListView>();
        Click(Filter + "4");
        Assert.True(Frames(1, () => 1 == posts.GetCount() && "p08wallA" == Find(Post + "userName").GetComponent<UILabel>().text));
        Click(Filter + "3");
        Assert.True(Frames(1, () => 1 == posts.GetCount() && "p08wallB" == Find(Post + "userName").GetComponent<UILabel>().text));
        Click(Row + "btn1");
        Accept();
        Type("wnd_CoupleWallExpress/uiRootMin/uiRoot/text_Input", "me!");
        Click("wnd_CoupleWallExpress/uiRootMin/uiRoot/btnSend");
        Assert.True(Frames(1, () => Find(Row + "btn5").activeSelf && 0 == CPropManager.GetInstance().GetPropAmount(20004)));
        Click(Filter + "1");
        b.Confess(IHelp.GetMainRole().GetUserId());
        Assert.True(Frames(1, () => b.Got(CustomServer.SERVER_CUSTOMMSG_LOVEWALL_CONFESSION_ACK, u => 1 == (int)u[1])));
        Click("wnd_CoupleWall/Pannel/uiRootMin/MarryList/other/labe2");
        const string Letter = "wnd_CoupleWall/MessageLogList/Controler/item0/root 1/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Letter + "name1/userName") && "p08wallB" == Find(Letter + "name1/userName").GetComponent<UILabel>().text));
        Click(Letter + "btn2");
        Click("wnd_SeeCoupleWallExpressDetail/uiRootMin/uiRoot/Button/btnAgree");
        // The letter reads as agreed once the stand-in has taken the answer; then the other asks for its lover.
        Assert.True(Frames(1, () => Find(Letter + "success").activeSelf));
        b.Custom((int)CustomClient.CustomClient_REQUEST_LOVERS_DATA, b.UserID);
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_RESPONSE_LOVERS_DATA, u => IHelp.GetMainRole().GetUserId() == (long)u[8])));
        // The lovers follow each other: the role's friend row reads the other as its lover.
        b.Custom((int)CustomClient.CustomClient_Add_Player_Focus, IHelp.GetMainRole().GetUserId());
        Follow(b.UserID);
        Assert.True(Frames(1, () => (int)enumLoveType.enumLover == CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, b.UserID)?._isLover));
    }

    // The role and another become a couple: the other confesses, the role agrees.
    COtherRole Couple(string name)
    {
        COtherRole b = Other(name, 0);
        b.Confess(IHelp.GetMainRole().GetUserId());
        Assert.True(Frames(1, () => b.Got(CustomServer.SERVER_CUSTOMMSG_LOVEWALL_CONFESSION_ACK)));
        CoupleWallManager.GetInstance().CurCheckedMessageLogDetail = new MessageLogInfoUnit { userID = b.UserID };
        CoupleWallManager.GetInstance().SetExpressDetailResult(2);
        // The agreement is answered (the letters come back agreed) before the other asks for the lovers.
        CDataModelList letters = CoupleWallManager.GetInstance().GetMessageLogDataList();
        Assert.True(Frames(1, () => Enumerable.Range(0, letters.GetCount()).Any(i => letters.GetValue(i) is MessageLogInfoUnit u && b.UserID == u.userID && 2 == u.process)));
        b.Custom((int)CustomClient.CustomClient_REQUEST_LOVERS_DATA, b.UserID);
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_RESPONSE_LOVERS_DATA)));
        return b;
    }

    // A couple applies to marry: its wedding room is listed (and stays so dragged past its page), another
    // role's blessing shows in the blessing list, the love history lists both, the couple enters the room,
    // where candies are taken.
    [Fact]
    public void MarriageListRoomBlessingAndLoveHistory()
    {
        m_Harness.EnterLobbyScene("p08marryA");
        COtherRole b = Couple("p08marryB");
        Click("wnd_Main/btn_marry");
        Click("wnd_CoupleEntrance/uiRootMin/icon/icon2");
        Assert.Equal(enumPersonPage.PersonPage_MarryList, CWndController.GetInstance().ActivePage);
        Click("wnd_MarryList/Pannel/uiRootMin/MarryList/other/btnApply");
        const string Room = "wnd_MarryList/MarryList/Controler/item0/room0/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Room + "LabelMale") && Find(Room + "LabelMale").GetComponent<UILabel>().text.Contains("p08marry")));
        // Dragged up, the one page's list asks for page 2: answered with the last page, its room stays shown.
        Drag(200, 520);
        Frames(20);
        Assert.True(Find(Room + "LabelMale").activeInHierarchy);
        const int roomID = 1; // the stand-in's first room
        COtherRole guest = Other("p08marryGuest");
        guest.Custom((int)CustomClient.CustomClient_REQUEST_MARRAY_BLESS, 30006, 3, roomID);
        Assert.True(Frames(1, () => guest.Got(CustomServer.CustomServer_RESPONSE_MARRAY_BLESS, u => 0 == (int)u[1])));
        Click("wnd_MarryList/Pannel/uiRootMin/MarryList/other/labe2");
        const string Bless = "wnd_MarryList/WishList/Controler/item0/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Bless + "name1/Label") && "p08marryGuest" == Find(Bless + "name1/Label").GetComponent<UILabel>().text));
        // The love history, as the couple card's button asks it: lovers, then the wedding.
        CoupleCardManager.GetInstance().RequestLoveLog();
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_LoveHis/GameObject/PanelList/Controler/item1")));
        Assert.Equal("p08marryB and p08marryA became lovers.", Find("wnd_LoveHis/GameObject/PanelList/Controler/item0/NR").GetComponent<UILabel>().text);
        Click("wnd_MarryList/Pannel/uiRootMin/MarryList/other/labe1");
        // With a guest in the room, the list's row tells how long ago it opened: moments ago.
        guest.Link.Send(new CWireWriter((short)enumC2S.CLIENT_ENTRY_MARRYROOM).Int(0).Int(0).Int(0).Int(roomID));
        Frames(25);
        CMarryListManager.GetInstance().RequestRoomPage(1);
        Assert.True(Frames(1, () => System.Text.RegularExpressions.Regex.IsMatch(Find(Room + "starttime").GetComponent<UILabel>().text, "^Opened [0-9]{1,2} seconds ago$")));
        // The couple enters its room: the lobby leaves through the loading scene for the wedding
        // scene, whose room names the couple.
        UICamera.Click(Find(Room + "bg"));
        const string Info = "Wnd_WaittingMarriage/MainUI/uiRootMin/anchorTL/roomInfo/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Info + "boyName") && "p08marryA" == Find(Info + "boyName").GetComponent<UILabel>().text));
        Assert.Equal("p08marryB", Find(Info + "name2").GetComponent<UILabel>().text);
        // The other host comes in and hands out two candies, 10 diamonds each: the candy window shows
        // them, and its button takes one into the bag.
        b.Link.Send(new CWireWriter((short)enumC2S.CLIENT_ENTRY_MARRYROOM).Int(0).Int(0).Int(0).Int(roomID));
        Assert.True(m_Harness.m_Server.SetDiamonds("p08marryB", 20));
        b.Custom((int)CustomClient.CustomClient_REQUEST_GIVE_CANDIES, 2);
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_Candies/numbers") && "X2" == Find("wnd_Candies/numbers").GetComponent<UILabel>().text));
        Click("wnd_Candies/btnGet");
        Assert.True(Frames(1, () => "X1" == Find("wnd_Candies/numbers").GetComponent<UILabel>().text));
        Assert.Equal(1, CPropManager.GetInstance().GetPropAmount(30005));
    }

    // The couple's host taps Start in its wedding room: the ceremony's storyboard plays with the UI camera off, a guest
    // in the room is told the wedding is on, and at the storyboard's end the room shows again with Start hidden.
    [Fact]
    public void WeddingStartRunsTheCeremonyToItsEnd()
    {
        m_Harness.EnterLobbyScene("p08weddingA");
        Couple("p08weddingB");
        Click("wnd_Main/btn_marry");
        Click("wnd_CoupleEntrance/uiRootMin/icon/icon2");
        Click("wnd_MarryList/Pannel/uiRootMin/MarryList/other/btnApply");
        const string Room = "wnd_MarryList/MarryList/Controler/item0/room0/", RB = "Wnd_WaittingMarriage/MainUI/uiRootMin/anchorRB/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Room + "LabelMale") && Find(Room + "LabelMale").GetComponent<UILabel>().text.Contains("p08wedding")));
        UICamera.Click(Find(Room + "bg"));
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + RB + "Btn_Start") && Find(RB + "Btn_Start").activeSelf));
        // The room's shop left shows the avatar; the chat opened from the room (its chat button) and closed leaves it shown.
        Click("Wnd_WaittingMarriage/ShortcutMenu/anchorTR/btn_Shop");
        Assert.True(Frames(1, () => Find("Wnd_WaittingMarriage/bagAndShopPanel").activeSelf));
        Click("Wnd_WaittingMarriage/bagAndShopPanel/uiRootMin/anchorLT/btn_return");
        Assert.True(shopModel.GetInstance().IfAvatarEnable());
        uiWaitingRoomChat.ChangeWaittingRoomChat();
        Click("wnd_Chat/Panel/anchorCenter/btn_Close");
        Assert.True(shopModel.GetInstance().IfAvatarEnable());
        COtherRole guest = Other("p08weddingG");
        // The guest enters the stand-in's first room.
        guest.Link.Send(new CWireWriter((short)enumC2S.CLIENT_ENTRY_MARRYROOM).Int(0).Int(0).Int(0).Int(1));
        Assert.True(guest.Has((short)enumS2C.SERVER_ENTRY_SCENE));
        GameObject ui = EngineHost.Find(Cam), storyBoard = EngineHost.Find("LogicRoot/StoryBoard");
        Click(RB + "Btn_Start");
        Assert.True(Frames(1, () => !ui.activeSelf && storyBoard.activeSelf));
        Assert.True(Frames(0, () => guest.Got(CustomServer.CustomServer_RESPONSE_REFRESH_MARRAY_TAG, u => 1 == (int)u[1])));
        // The storyboard's end brings the room back once: the camera on, Start hidden, no second ceremony.
        Assert.True(Frames(1, () => !storyBoard.activeSelf));
        Frames(2);
        Assert.True(ui.activeSelf && !storyBoard.activeSelf && !Find(RB + "Btn_Start").activeSelf);
    }

    // A profession of love from a found role's menu: confirmed, it reaches the other role and the
    // profess window names both; another's profession in the lobby shows it the onlooker's view.
    [Fact]
    public void ProfessionOfLoveIsSent()
    {
        m_Harness.EnterLobbyScene("p08professA");
        COtherRole b = Other("p08professB", 0);
        Click("wnd_Main/btn_friends");
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UIFriends/Btn_AddFriend");
        Type("wnd_Friend/Panel/uiRootMin/anchorRight/UISearch/input_SearchKey/Label", "professB");
        Click("wnd_Friend/Panel/uiRootMin/anchorRight/UISearch/Btn_Search");
        Assert.True(Frames(1, () => 1 == CPlayerSearchTable.GetInstance().GetCount()));
        Find("wnd_Friend").SendMessage("OnShowMenu", new Vector3(100f, 100f, 0f));
        CMenuManager.GetInstance().OnClickItem(MenuItemID.MENU_ITEM_TYPE_SAY_LOVE);
        Accept();
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_RESPONSE_PROFESS, u => b.UserID == (long)u[1])));
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_Profess/Panel/uiRootMin/Center/LabelTo")
            && Find("wnd_Profess/Panel/uiRootMin/Center/LabelTo").GetComponent<UILabel>().text.Contains("p08professB")));
        Assert.Contains("p08professA", Find("wnd_Profess/Panel/uiRootMin/Center/LabelFrom").GetComponent<UILabel>().text);
        // B professes to C in the lobby: the role is an onlooker, whose cheer is a line in the room.
        COtherRole c = Other("p08professC");
        Assert.True(c.Has((short)enumS2C.SERVER_CREATE_ROLE));
        b.Custom((int)CustomClient.CustomClient_REQUEST_PROFESS, 1, c.UserID);
        const string Room = "wnd_Profess/Panel/uiRootMin/";
        Assert.True(Frames(1, () => Find(Room + "Center/LabelTo").GetComponent<UILabel>().text.Contains("p08professC")));
        Assert.Equal("p08professB professes love to p08professC.", Find(Room + "Center/NR").GetComponent<UILabel>().text);
        Click(Room + "Right/Buttons/2001");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_Profess/Panel/Buttom/PanelList/Controler/item1")));
        Assert.Equal("p08professA cheers for p08professB and p08professC.", Find("wnd_Profess/Panel/Buttom/PanelList/Controler/item1/Label").GetComponent<UILabel>().text);
        // The onlooker leaves the room (the stand-in has taken it once the role is back in the lobby's net
        // state): B's gift reaches C, and opens no window on the role.
        UILabel countdown = Find(Room + "Center/NR1").GetComponent<UILabel>();
        // With a card open over the page, the quit confirmed closes the card alone.
        CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SubViewCard);
        Click(Room + "uiRoot/btn_close");
        Accept();
        Assert.True(Frames(1, () => null == EngineHost.Find(Cam + "/SubWnd_ViewCard")));
        Assert.True(true == EngineHost.Find(Cam + "/wnd_Profess")?.activeSelf);
        Click(Room + "uiRoot/btn_close");
        Accept();
        Assert.True(Frames(1, () => enumNetState.enumNetStateLogonLobby == m_Harness.m_Net.GetNetState()));
        b.Custom((int)CustomClient.CustomClient_REQUEST_LOVERS_DECLARATION, 1, 1, c.UserID);
        Assert.True(Frames(1, () => c.Got(CustomServer.CustomServer_LOVERS_DECLARATION_ACK, u => "p08professB gives p08professC a rose.".Equals(u[1]))));
        Frames(20);
        Assert.False(true == EngineHost.Find(Cam + "/wnd_Profess")?.activeSelf);
        // The room left is gone and its countdown with it: the timers' tick (the game controller's, in the game) leaves it be.
        string left = countdown.text;
        CTimerManager.GetInstance().RefreshTimer(1f);
        Assert.Equal(left, countdown.text);
    }

    // The membership window shows the role is no member and each level's rights by its tab; the
    // gift button tells a non-member so.
    [Fact]
    public void MembershipWindowShowsItsLevels()
    {
        m_Harness.EnterLobbyScene("p08member");
        Click("wnd_Main/uiRootMin/anchorRT/root/btn_huiyuan");
        Assert.Equal(enumPersonPage.PersonPage_Member, CWndController.GetInstance().ActivePage);
        Assert.True(Frames(1, () => CTextHelp.GetInstance().GetText("NotMember") == Find("wnd_Member/Panal/uiRootMin/Llabel 2").GetComponent<UILabel>().text));
        foreach (string level in new[] { "HJ:2", "ZS:3", "BY:1" })
        {
            Click("wnd_Member/Panal/uiRootMin/YQ/" + level.Split(':')[0]);
            string n = level.Split(':')[1];
            Assert.Equal(CTextHelp.GetInstance().GetText("member_" + n + "_1_label"), Find("wnd_Member/Panal/uiRootMin/right/1/Llabel_" + n + "_1").GetComponent<UILabel>().text);
        }
        Click("wnd_Member/Panal/uiRootMin/buttongetgift");
        Assert.True(Frames(1, () => "Only members can claim the member gift." == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text));
    }

    // The constellation picker, opened as the card editor opens it, hands back the sign chosen
    // and closes.
    [Fact]
    public void ConstellationWindowGivesTheRolesSign()
    {
        m_Harness.EnterLobbyScene("p08star");
        int sign = -1;
        CConstellationManager.getInstance().changeStatSign += i => sign = i;
        CConstellationManager.getInstance().OpenStarPage();
        Frames(2);
        Assert.Equal(enumPersonPage.PersonPage_Constellation, CWndController.GetInstance().ActivePage);
        Click("wnd_Constellation/Panel/signs/star5");
        Assert.Equal(5, sign);
        Assert.Equal(5, CConstellationManager.getInstance().starIndex);
        Assert.False(CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_Constellation));
    }

    // A guild founded in the guild window (name, district, terms accepted); two roles apply, the
    // president refuses one and takes the other in from the join requests, the member list shows
    // both, and the guild challenge opens; a challenge's ratification reaches its page.
    [Fact]
    public void GuildFoundedJoinedMembersListedAndChallengeShown()
    {
        m_Harness.EnterLobbyScene("p08guildA");
        COtherRole b = Other("p08guildB");
        Click("wnd_Main/btn_guild");
        // The list is clicked once it has started (its start hides the founding page).
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_Guild/GuildList")));
        // The list closes the founding form when it starts (its first frame): the form opens after.
        Frames(2);
        const string Create = "wnd_Guild/GuildList/root/CreateGuild/";
        Frames(2);
        Click("wnd_Guild/GuildList/Common/WndMain/btnCreate");
        Type(Create + "guildInfor/input_GuildName", "Dance8");
        Click(Create + "guildInfor/1");
        Click(Create + "btnCreate");
        Accept();
        Assert.True(Frames(1, () => CGuildManager.GetInstance().IsAlreayInGuild() && null != CGuildManager.GetInstance().GetSelfGuild()));
        COtherRole c = Other("p08guildC");
        b.Custom((int)CustomClient.CustomClient_Request_JoinIn_Guild, CGuildManager.GetInstance().GetSelfGuild().Data.GuildID, 1);
        c.Custom((int)CustomClient.CustomClient_Request_JoinIn_Guild, CGuildManager.GetInstance().GetSelfGuild().Data.GuildID, 1);
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_REQUEST_JOININ_RESULT, u => 0 == (int)u[1]) && c.Has((int)CustomServer.CustomServer_REQUEST_JOININ_RESULT)));
        Click("topShared/uiRootMin/anchorLT/btn_return");
        Click("wnd_Main/btn_guild");
        // The applicants wait in the join requests: the president refuses the second, takes the first in.
        const string G = "wnd_Guild/MyGuild/", Requests = G + "JoinRequestListView/Controler/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + G + "Common/anchorRB/btnGuildMgr")));
        Click(G + "Common/anchorRB/btnGuildMgr");
        Click(G + "Common/anchorRT/MenuMgr/btnInvite");
        Click(G + "Common/anchorCenterMin/memberMgr/btnJoinInfo");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Requests + "item1/name")));
        Click(Requests + ("p08guildC" == Find(Requests + "item1/name").GetComponent<UILabel>().text ? "item1" : "item0") + "/btnRefuse");
        Assert.True(Frames(1, () => null == EngineHost.Find(Cam + "/" + Requests + "item1")));
        Click(Requests + "item0/btnAgree");
        const string Members = "wnd_Guild/MyGuild/Common/MemberListRoot/MemeberListView/Controler/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Members + "item1/name")));
        Assert.Equal("p08guildA", Find(Members + "item0/name").GetComponent<UILabel>().text);
        Assert.Equal("p08guildB", Find(Members + "item1/name").GetComponent<UILabel>().text);
        Assert.Null(EngineHost.Find(Cam + "/" + Members + "item2"));
        Click(G + "Common/anchorCenterMin/memberMgr/wndJoinRequest/btnClose");
        Click(G + "Common/anchorRB/btnGuildMgr");
        Click(G + "Common/anchorRT/MenuStatic/btnChallenge");
        Assert.Equal(enumPersonPage.PersonPage_NewGuildChallenge, CWndController.GetInstance().ActivePage);
        // The boss page shows the guild's first boss, no try used; a challenge in bubble keys is danced to its result, whose
        // return brings the page back with the try used, the ratification on the boss and the role first in the rank list.
        const string Boss = "wnd_NewGuildChallenge/Pannel/uiRootMin/center/";
        Assert.True(Frames(1, () => "Disco Queen" == EngineHost.Find(Cam + "/" + Boss + "BOSS3/title")?.GetComponent<UILabel>().text));
        Assert.Equal("0/1", Find(Boss + "ChallengeButton/jindu").GetComponent<UILabel>().text);
        Click(Boss + "gerenJL/paopao");
        Click(Boss + "ChallengeButton");
        // The loading back to the lobby waits on the fruit machine's state, which the start scene's game controller brings.
        CFruitMachineCtrllor.GetInstance().OnReset();
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameController").AddComponent<CGameController>().gameObject);
        DanceTests.DanceToTheResult(m_Harness);
        UICamera.Click(EngineHost.Find("DanceScoreRoot/score/btn_Return"));
        Accept();
        Assert.True(Frames(1, () => "1/1" == EngineHost.Find(Cam + "/" + Boss + "ChallengeButton/jindu")?.GetComponent<UILabel>().text));
        Assert.Equal("10/20", Find(Boss + "BOSS1/label").GetComponent<UILabel>().text);
        Assert.Equal("p08guildA", Find("wnd_NewGuildChallenge/RankList/Controler/item0/root/name").GetComponent<UILabel>().text);
        Assert.Equal("10", Find("wnd_NewGuildChallenge/RankList/Controler/item0/root/score").GetComponent<UILabel>().text);
        Assert.Equal("1", Find(Boss + "renkedu/danqianPM/paiming/title 1").GetComponent<UILabel>().text);
    }

    // The president's members' menu in manage mode: its own row gets the no-right hint; one member is promoted, the
    // other expelled (and told), and the guild handed on to the vice president.
    [Fact]
    public void GuildMembersPromotedExpelledAndHandedOn()
    {
        m_Harness.EnterLobbyScene("p08mgrA");
        COtherRole b = Other("p08mgrB"), c = Other("p08mgrC");
        CGuildManager.GetInstance().RequestCreateGuild("Mgr8", 1);
        Assert.True(Frames(1, () => null != CGuildManager.GetInstance().GetSelfGuild()));
        CGuildManager.GetInstance().IsCreateGuildSuccess = false;
        int id = CGuildManager.GetInstance().GetSelfGuild().Data.GuildID;
        // Each takes an invitation in, the first before the second.
        b.Custom((int)CustomClient.CustomClient_Ack_Invite_JoinIn_Guild, id, 1, 0L);
        b.Custom((int)CustomClient.CustomClient_Request_Guild_Member_Info);
        Assert.True(b.Has((int)CustomServer.CustomServer_SELF_GUILD_MEMBER_INFO));
        c.Custom((int)CustomClient.CustomClient_Ack_Invite_JoinIn_Guild, id, 1, 0L);
        Click("wnd_Main/btn_guild");
        const string G = "wnd_Guild/MyGuild/", Rows = G + "Common/MemberListRoot/MemeberListView/Controler/", Menu = "wnd_MenuList/ItemList/Root/FirstItemList/Controler/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Rows + "item2/name")));
        Click(G + "Common/anchorRB/btnGuildMgr");
        Click(Rows + "item0");
        Assert.True(Frames(1, () => "You can only manage members below your own duty." == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text));
        // Promote, then Expel, then Make president (the vice president's menu: Demote, Make president, Expel).
        Click(Rows + "item1");
        Click(Menu + "item0");
        Accept();
        Assert.True(Frames(1, () => "Vice president" == Find(Rows + "item1/duty").GetComponent<UILabel>().text));
        Click(Rows + "item2");
        Click(Menu + "item1");
        Accept();
        Assert.True(Frames(1, () => null == EngineHost.Find(Cam + "/" + Rows + "item2") && c.Got(CustomServer.KickOutGuild)));
        Click(Rows + "item1");
        Click(Menu + "item1");
        Accept();
        Assert.True(Frames(1, () => "President" == Find(Rows + "item1/duty").GetComponent<UILabel>().text && "Member" == Find(Rows + "item0/duty").GetComponent<UILabel>().text));
    }

    // The role asks another role from that role's card as the place chosen (younger sister); a request
    // from the other is accepted in the box: each is in the other's family, which the family window shows; parting there frees the place.
    [Fact]
    public void FamilyIsChosenByARequestTheOtherAccepts()
    {
        m_Harness.EnterLobbyScene("p08famA");
        COtherRole b = Other("p08famB");
        // The start scene's game controller updates the windows that ask for frames.
        new GameObject("GameController").AddComponent<CGameController>();
        long a = IHelp.GetMainRole().GetUserId();
        // The other role's card (as a found role's head opens it) asks it from its ping button.
        IHelp.GetUICamera().SendMessage("OnShowOtherCard", b.UserID);
        Click("Wnd_Card/SubWnd_Main/viewCard/panel0/bg/ButtonAnchor/Btn_FamilyPing");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_FamilyPing/List1/Controler/item1")));
        Click("wnd_FamilyPing/List1/Controler/item1");
        Click("wnd_FamilyPing/uiRootMin/root/btn");
        Assert.True(Frames(1, () => b.Got(CustomServer.SERVER_CUSTOMMSG_FAMILY_ADD_REQUEST, u => 207 == (int)u[2])));
        // The other role asks back: the role accepts in the box.
        b.Custom(991, 0, 200, a, "");
        Accept();
        Assert.True(Frames(1, () => b.UserID == CFamilyManager.GetInstance().GetFamilyDataItem(a, enumFamilyType.enumFamilyType_younger_sister)?._userID));
        Assert.True(CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_FamilyConclude));
        Assert.True(Frames(1, () => b.Got(CustomServer.SERVER_CUSTOMMSG_FAMILY_INFO_ACK, u => a == (long)u[4])));
        // The other role's card, still open, filled again shows the family mark that its first filling hid.
        logicCardManager.GetInstance().RequestCardInfo(b.UserID, true);
        Assert.True(Frames(1, () => Find("Wnd_Card/SubWnd_Main/viewCard/panel1/wnd/infomation/SpriteFamily").activeSelf));
        // Back on the main page, the family window shows the other role in its place.
        Click("wnd_FamilyConclude/uiRootBoth/bgClider/bg");
        Click("topShared/uiRootMin/anchorLT/btn_return");
        Click("wnd_Main/btn_family");
        Click("wnd_FamilySelect/Button/button_PB");
        const string Place = "wnd_FamilyWnd/uiRootMin/Peers/peopleitem207/";
        Assert.True(Frames(1, () => "p08famB" == Find(Place + "root/LabelName 3").GetComponent<UILabel>().text));
        // Parting with no break card costs diamonds: the first online grade's are taken first.
        CNetHarness.ClaimFirstOnlineAward();
        Click(Place.TrimEnd('/'));
        Click(Place + "activeRoot/btn_polie");
        Accept();
        Accept();
        Assert.True(Frames(1, () => CTextHelp.GetInstance().GetText("PingBtn") == Find(Place + "root/LabelName 3").GetComponent<UILabel>().text));
        // The free place asks on the speaker channel: the chat input holds the ask's text.
        Click(Place.TrimEnd('/'));
        Accept();
        Assert.True(Frames(1, () => "Looking for a younger sister to join my family." == Find("wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/1/Input/input_Other/Label").GetComponent<UILabel>().text));
    }

    // The role enters the lobby, and another role founds a guild.
    COtherRole Founder(string role, string president, string guild)
    {
        m_Harness.EnterLobbyScene(role);
        COtherRole b = Other(president);
        b.Custom((int)CustomClient.CustomClient_Request_Create_Guild, guild, 1);
        Assert.True(b.Has((int)CustomServer.CustomServer_CREATE_GUILD_RESULT));
        return b;
    }

    // A guild chosen in the guild list shows its detail and is asked with the list's join button;
    // the role is in once its president takes it in.
    [Fact]
    public void GuildJoinedFromItsList()
    {
        COtherRole b = Founder("p08listA", "p08listB", "List8");
        Click("wnd_Main/btn_guild");
        const string Row = "wnd_Guild/GuildList/GuildListView/Controler/item0";
        // With the list's end in view (one guild), the list has asked for the next page too: it is chosen once that is in.
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Row + "/name") && 2 == CGuildManager.GetInstance().CurrentGuildPage));
        Click(Row);
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/wnd_GuildInfo/uiRootMin/title/GuildName")
            && Find("wnd_GuildInfo/uiRootMin/title/GuildName").GetComponent<UILabel>().text.StartsWith("List8")));
        Click("wnd_Guild/GuildList/Common/WndMain/btnJoin");
        // The role waits till the president takes it in.
        Assert.True(Frames(1, () => true == CGuildManager.GetInstance().GetGuildByIndex(0)?.Data.IsBeApplying));
        Assert.False(CGuildManager.GetInstance().IsAlreayInGuild());
        b.Custom((int)CustomClient.CustomClient_Process_JoinIn_Request, IHelp.GetMainRole().GetUserId(), 1);
        Assert.True(Frames(1, () => CGuildManager.GetInstance().IsAlreayInGuild()));
    }

    // Invited into a guild it has not looked at, the role's chat lists the members once they come, named from their
    // short profiles, which make none of them a recent contact.
    [Fact]
    public void GuildMembersListedInTheChat()
    {
        COtherRole b = Founder("p08chatA", "p08chatB", "Chat8");
        b.Custom((int)CustomClient.CustomClient_Invite_JoinIn_Guild, IHelp.GetMainRole().GetUserId(), "");
        Accept();
        Assert.True(Frames(1, () => CGuildManager.GetInstance().IsAlreayInGuild()));
        // No guild known, as on a new client (earlier tests' guilds have the same ids).
        CGuildManager.GetInstance().ClearAll();
        Click("btn_openChat");
        // The newest recent contact (none, or one an earlier test left) stays the newest.
        long latest = CRecentInteractiveObj.GetRecentInteractiveID(0);
        Click("wnd_Chat/Panel/anchorCenter/SubWnd_Contact/lbl_Guild");
        // The tab asks for the guild, then its members: they are listed as they come, and named.
        const string Row = Cam + "/wnd_Chat/anchorCenter/ContactsList/Controler/item0/userName";
        Assert.True(Frames(1, () => 2 == CGuildManager.GetInstance().GetSelfGuild()?.GetMemberCount()));
        Assert.NotNull(EngineHost.Find(Row));
        Assert.True(Frames(1, () => "p08chatB" == EngineHost.Find(Row).GetComponent<UILabel>().text));
        Assert.Equal(latest, CRecentInteractiveObj.GetRecentInteractiveID(0));
    }

    // The president renames the guild in manage mode, types the guild's signature and notice and saves both (a box
    // each); the stand-in keeps them: the reopened window and another role's base info show them.
    [Fact]
    public void GuildSignatureAndNoticeKept()
    {
        m_Harness.EnterLobbyScene("p08noteA");
        COtherRole b = Other("p08noteB");
        CGuildManager.GetInstance().RequestCreateGuild("Note8", 1);
        Assert.True(Frames(1, () => CGuildManager.GetInstance().IsCreateGuildSuccess));
        CGuildManager.GetInstance().IsCreateGuildSuccess = false;
        Click("wnd_Main/btn_guild");
        const string G = "wnd_Guild/MyGuild/Common/", Info = G + "anchorCenterMin/MainWnd/baseInfo/";
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + G + "anchorRB/btnGuildMgr")));
        Click(G + "anchorRB/btnGuildMgr");
        // The manage menu's rename box: another guild's name is refused (its hint, the name kept); a new one costs 599
        // diamonds and shows on the page and in the other role's guild list.
        b.Custom((int)CustomClient.CustomClient_Request_Create_Guild, "Taken8", 1);
        Assert.True(b.Has((int)CustomServer.CustomServer_CREATE_GUILD_RESULT) && m_Harness.m_Server.SetDiamonds("p08noteA", 600));
        UILabel guildName = Find(Info + "lblGuildName").GetComponent<UILabel>();
        Rename("Taken8");
        Assert.True(Frames(1, () => "That guild name is taken." == EngineHost.Find(Cam + "/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text));
        Assert.Equal("Note8", guildName.text);
        Rename("Renamed8");
        Assert.True(Frames(1, () => "Renamed8" == guildName.text && "1" == Find("topShared/uiRootMin/anchorRT/diamond/Label_Gold").GetComponent<UILabel>().text));
        b.Custom((int)CustomClient.CustomClient_Request_Guild_List_Data, 1, 10);
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_REPONSE_GUILD_LIST, u => u.Contains("Renamed8"))));
        Type(Info + "sign/input_Signature", "We dance");
        Type(Info + "notice/input_Notice", "Friday at eight");
        Click(G + "anchorRB/btnGuildMgr");
        Assert.True(Frames(1, () => "Save the guild's signature?" == EngineHost.Find(Cam + "/wnd_MessageBox/uiRootMin/uiRoot/content")?.GetComponent<UILabel>().text));
        Accept();
        Accept();
        Click("topShared/uiRootMin/anchorLT/btn_return");
        Click("wnd_Main/btn_guild");
        Assert.True(Frames(1, () => null != EngineHost.Find(Cam + "/" + Info + "notice/input_Notice/noticeContent")));
        Frames(20);
        Assert.Equal("We dance", Find(Info + "sign/input_Signature/signContent").GetComponent<UILabel>().text);
        Assert.Equal("Friday at eight", Find(Info + "notice/input_Notice/noticeContent").GetComponent<UILabel>().text);
        b.Custom((int)CustomClient.CustomClient_Request_Guild_Base_Info, CGuildManager.GetInstance().GetSelfGuild().Data.GuildID);
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_SELF_GUILD_BASE_INFO, u => "We dance".Equals(u[12]) && "Friday at eight".Equals(u[13]))));
    }

    // The guild's rename box, from the manage menu (shown), confirmed with the name typed.
    static void Rename(string name)
    {
        Click("wnd_Guild/MyGuild/Common/anchorRT/MenuMgr/btnChangeLogo");
        Find("wnd_ChangeName/Panel/root/Min/Button/Input/inputbox").GetComponent<UILabel>().text = name;
        Click("wnd_ChangeName/Panel/root/Min/Button/Confirm");
    }

    // The other role speaks on the speaker channel, so the lobby knows it as a chat user.
    static bool Send(COtherRole b)
    {
        b.Custom(1016, "hi", 1);
        Frames(20);
        return false;
    }
}
