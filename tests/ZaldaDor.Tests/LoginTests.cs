using System;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Tests;

/// <summary>
/// From the start to the lobby, run as the start runs it (its scenes, clicks and typing) against
/// the game-server stand-in on free ports.
/// </summary>
[Collection("Engine")]
public class LoginTests : IDisposable
{
    const string Cam = "UI Root/Camera", Panel = "UI Root (2D)/Camera/Panel";
    CGameServer m_Server = new CGameServer();

    public LoginTests()
    {
        m_Server.Start(0, 0);
        Net.Close();
        IHelp.GetSceneManager().DestroyAll(true);
        EngineHost.Reset();
        CActivityManager.HasActivityBillShowOver = true;
        CScenes.Register();
        CNetHarness.UseServer(m_Server);
        EngineHost.LoadScene("start");
    }

    public void Dispose()
    {
        Net.Close();
        m_Server.Stop();
    }

    static CNetMainLogic Net
    {
        get { return CRoot.GetInstance().GetNetControl(); }
    }

    // Runs frames, giving the web and net threads time, until the condition holds.
    static bool Until(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); ++i)
        {
            EngineHost.Frame();
            Thread.Sleep(2);
        }
        return done();
    }

    static bool Shown(string text)
    {
        return EngineHost.Tree(null).Contains("\"" + text + "\"");
    }

    static void Click(string path)
    {
        UICamera.Click(EngineHost.Find(path));
    }

    static void Type(string path, string text)
    {
        EngineHost.Find(path).GetComponent<UILabel>().text = text;
    }

    // The version check passes, the broadcast shows and closes, and the login page opens.
    static void ToLogin()
    {
        Assert.True(Until(() => Shown("Welcome to the stand-in server.")));
        Click("UI Root (2D)/Camera/wnd_NewMessageBox/uiRootBoth/Sprite (bg)");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("login")));
        EngineHost.Frames(2);
    }

    // The slide-in pages take clicks once they stand still (0.3 s).
    static void Register(string account, string secret)
    {
        Click(Panel + "/main/otherRoot/GroupRight/btn_account");
        Click(Panel + "/account/btn_register");
        Type(Panel + "/register/input_account/Label", account);
        Type(Panel + "/register/input_secret0/Label", secret);
        Type(Panel + "/register/input_secret1/Label", secret);
        EngineHost.Frames(8);
        Click(Panel + "/register/btn_register");
        Assert.True(Until(() => !EngineHost.Find(Panel + "/register").activeSelf));
    }

    static void Login(string account, string secret)
    {
        Click(Panel + "/main/otherRoot/GroupRight/btn_account");
        Type(Panel + "/account/input_account/Label", account);
        Type(Panel + "/account/input_secret/Label", secret);
        EngineHost.Frames(8);
        Click(Panel + "/account/btn_login");
    }

    static void ToLobby(string account, string name)
    {
        ToLogin();
        Register(account, "pw06");
        Login(account, "pw06");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("createrole")));
        Click(Panel + "/btn_male");
        MakeRole(name);
    }

    // A new role of the name typed goes through loading and the tutorial (skipped from its pause
    // window) to the lobby.
    static void MakeRole(string name)
    {
        Type(Panel + "/inputName/Label", name);
        Click(Panel + "/btn_submit");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("introduction")));
        EngineHost.Frames(2);
        Click(Panel + "/userExecute/PauseButton");
        Click(Panel + "/userExecute/pauseWnd/btn_end");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("personal")));
        EngineHost.Frames(2);
    }

    // The list shows the stand-in's server and its state; the one chosen is the one the client links to.
    [Fact]
    public void ServerIsChosenFromTheList()
    {
        ToLogin();
        CServerChoice.GetInstance().AddServerInfo("2", "elsewhere", "127.0.0.1", 1, "", "t", ServerState.FREE, ServerLabel.NORMAL);
        CServerChoice.GetInstance().selectedServerID = "2";
        Click(Panel + "/main/otherRoot/GroupBottom/btn_Server");
        const string Item = Panel + "/serverChoice/serverList/Controler/item0";
        Assert.True(Until(() => null != EngineHost.Find(Panel + "/serverChoice/serverList/Controler/item1")));
        Assert.Equal("stand-in", EngineHost.Find(Item + "/root/Label").GetComponent<UILabel>().text);
        Assert.Equal("Crowded", EngineHost.Find(Item + "/root/lbl").GetComponent<UILabel>().text);
        Click(Item);
        Click(Panel + "/serverChoice/btn_ok");
        EngineHost.Frames(2);
        Assert.Equal(m_Server.TcpPort, CNetServerConfig.GetInstance().GetConfigInt("logicServerPort", 0));
        Assert.Equal("stand-in", EngineHost.Find(Panel + "/main/otherRoot/GroupBottom/btn_Server/root/djname").GetComponent<UILabel>().text);
    }

    // A new account: an empty secret is stopped by the page, a wrong one refused by the server (its
    // hint shown), the right one logs in; a role is made with a random name (one part of each list),
    // then a typed one; loading and the tutorial lead to the lobby showing the role, whose logout
    // returns to the start. The lobby opens on the stand-in's two activity posters: each close shows the next, the
    // last closes the page, which the main page's notice button opens again.
    [Fact]
    public void AccountLogsInMakesARoleEntersTheLobbyAndLogsOut()
    {
        // As at the program's start: the loading fetches the posters afresh, and none has been shown.
        logicActivityPic.GetInstance().Reset();
        CActivityManager.HasActivityBillShowOver = false;
        ToLogin();
        Register("p06login", "pw06");
        Login("p06login", "");
        EngineHost.Frames(10);
        Assert.Equal(enumNetState.enumNetStateRegisterAccSuccess, Net.GetNetState());
        Login("p06login", "wrong");
        Assert.True(Until(() => Shown("密码错误")));
        Login("p06login", "pw06");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("createrole")));
        string acc = "", pwd = "";
        CRoot.GetInstance().GetAccManager().GetCurAcc(ref acc, ref pwd);
        Assert.Equal("p06login", acc);

        Click(Panel + "/btn_female");
        Click(Panel + "/btn_random");
        UILabel name = EngineHost.Find(Panel + "/inputName/Label").GetComponent<UILabel>();
        Assert.True(Until(() => !string.IsNullOrEmpty(name.text)));
        Match parts = Regex.Match(name.text, "^(?:(Star|Moon|Sun)|(light|beat|step)|(er|y|o)){3}$");
        Assert.True(parts.Groups[1].Success && parts.Groups[2].Success && parts.Groups[3].Success, name.text);
        MakeRole("P06Lobby");
        const string Bill = Cam + "/wnd_ActivityBill/billPanel/panelOther/uiRootMin/uiCenterAnchor/";
        Assert.True(Until(() => enumPersonPage.PersonPage_ActivityBill == CWndController.GetInstance().ActivePage));
        Assert.Equal("[ffff00]1[-]/2", EngineHost.Find(Bill + "count").GetComponent<UILabel>().text);
        Click(Bill + "btnClose");
        Assert.Equal("[ffff00]2[-]/2", EngineHost.Find(Bill + "count").GetComponent<UILabel>().text);
        Click(Bill + "btnClose");
        Assert.True(Until(() => null == EngineHost.Find(Cam + "/wnd_ActivityBill") && enumPersonPage.PersonPage_Main == CWndController.GetInstance().ActivePage));
        Click(Cam + "/wnd_Main/uiRootMin/anchorLT/root/btnActivityNotice");
        Assert.Equal(enumPersonPage.PersonPage_ActivityBill, CWndController.GetInstance().ActivePage);
        Assert.Equal(1, IHelp.GetMainRole().GetSex());
        Assert.Equal("P06Lobby", EngineHost.Find(Cam + "/wnd_Main/uiRootMin/anchorLT/root/Game hall/Label_Name").GetComponent<UILabel>().text);
        Assert.Equal("1", EngineHost.Find(Cam + "/wnd_Main/uiRootMin/anchorLT/root/Game hall/Label_Level").GetComponent<UILabel>().text);
        Assert.True(Until(() => null != EngineHost.Find("Scene3D/role/mainRole")));

        Click(Cam + "/wnd_Main/btn_systemSet");
        EngineHost.Frames(2);
        Click(Cam + "/wnd_SystemSet/Root/anchorRB/btn_ChangeAccout");
        EngineHost.Frames(2);
        Click(Cam + "/wnd_MessageBox/uiRootMin/uiRoot/Button/btnOK");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("start")));
        Assert.False(Net.IsLinkAlive());
    }

    // The settings' language list: the other language reloads the lobby through loading and is kept for the next start.
    [Fact]
    public void OtherLanguageReloadsTheLobbyAndIsKept()
    {
        ToLobby("p06lan", "P06Lan");
        try
        {
            Click(Cam + "/wnd_Main/btn_systemSet");
            EngineHost.Frames(2);
            Click(Cam + "/wnd_SystemSet/Root/anchorRB/btn_LanguageSelect");
            EngineHost.Frames(2);
            Click(Cam + "/wnd_LanguageSelect/uiMin/lanItem1");
            Assert.True(CLevelManager.GetInstance().IsLevel("loading"));
            Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("personal") && Shown("P06Lan")));
            Assert.Equal("CN_TRADITIONAL", CLocalizationManager.currentLanguage);
            Assert.Equal("CN_TRADITIONAL", Encoding.UTF8.GetString(CReadVar.ReadFile("GameSetting/UserLan.cfg")));
        }
        finally
        {
            CLocalizationManager.currentLanguage = "CN_SIMPLIFIED";
        }
    }

    // A second login of the same account puts the first out: server text 2 in a box, its link closed.
    [Fact]
    public void SecondLoginPutsTheFirstOut()
    {
        ToLobby("p06twice", "P06Twice");
        CServerLink other = new CServerLink(new TcpClient("127.0.0.1", m_Server.TcpPort));
        new Thread(() => other.Run((link, body) => { })) { IsBackground = true }.Start();
        other.Send(new CWireWriter((short)enumC2S.CLIENT_VALID_ACC).Int(0).Str("p06twice").Str("pw06"));
        other.Send(new CWireWriter((short)enumC2S.CLIENT_LOGIN));
        Assert.True(Until(() => Shown(CTextHelp.GetInstance().GetText("2"))));
        Assert.False(Net.IsLinkAlive());
        other.Close();
    }
}
