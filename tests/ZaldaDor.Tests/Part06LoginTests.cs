using System;
using System.Threading;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;
using ZaldaDor.Net;

/// <summary>
/// From the start to the lobby, run as the start runs it (its scenes, clicks and typing) against
/// the game-server stand-in on the addresses data/ names.
/// </summary>
[Collection("Engine")]
public class Part06LoginTests : IDisposable
{
    const string Panel = "UI Root (2D)/Camera/Panel";
    CGameServer m_Server = new CGameServer();

    public Part06LoginTests()
    {
        m_Server.Start(2001, 8080);
        CRoot.GetInstance().GetNetControl().Close();
        EngineHost.Reset();
        CScenes.Register();
        EngineHost.LoadScene("start");
    }

    public void Dispose()
    {
        CRoot.GetInstance().GetNetControl().Close();
        m_Server.Stop();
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

    static GameObject Named(string parent, string name)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name == name && null != t.parent && t.parent.name == parent)
            {
                return t.gameObject;
            }
        }
        return null;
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
    void ToLogin()
    {
        Assert.True(Until(() => Shown("Welcome to the stand-in server.")));
        UICamera.Click(Named("uiRootBoth", "Sprite (bg)"));
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("login")));
    }

    // The slide-in pages take clicks once they stand still (0.3 s, 8 frames).
    void Register(string account, string secret)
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

    void Login(string account, string secret)
    {
        Click(Panel + "/main/otherRoot/GroupRight/btn_account");
        Type(Panel + "/account/input_account/Label", account);
        Type(Panel + "/account/input_secret/Label", secret);
        EngineHost.Frames(8);
        Click(Panel + "/account/btn_login");
    }

    [Fact]
    public void StartChecksVersionShowsBroadcastAndServerList()
    {
        ToLogin();
        Click(Panel + "/main/otherRoot/GroupBottom/btn_Server");
        Assert.True(Until(() => Shown("stand-in")));
        Click(Panel + "/serverChoice/btn_ok");
        Assert.Equal("stand-in", EngineHost.Find(Panel + "/main/otherRoot/GroupBottom/btn_Server/root/djname").GetComponent<UILabel>().text);
    }

    [Fact]
    public void EmptySecretIsRefusedThenAccountLogsIn()
    {
        ToLogin();
        Register("p06login", "pw06");
        Login("p06login", "");
        EngineHost.Frames(10);
        Assert.False(CRoot.GetInstance().GetNetControl().IsLinkAlive());
        Login("p06login", "pw06");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("createrole")));
        string acc = "", pwd = "";
        CRoot.GetInstance().GetAccManager().GetCurAcc(ref acc, ref pwd);
        Assert.Equal("p06login", acc);
    }

    [Fact]
    public void RoleCreatedWithRandomThenTypedNameReachesTheLobby()
    {
        ToLogin();
        Register("p06role", "pw06");
        Login("p06role", "pw06");
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("createrole")));
        Click(Panel + "/btn_female");
        Click(Panel + "/btn_random");
        Assert.True(Until(() => !string.IsNullOrEmpty(EngineHost.Find(Panel + "/inputName/Label").GetComponent<UILabel>().text)));
        Type(Panel + "/inputName/Label", "P06Typed");
        Click(Panel + "/btn_submit");
        Assert.True(Until(() => enumNetState.enumNetStateLogonLobby == CRoot.GetInstance().GetNetControl().GetNetState()));
        Assert.Equal("P06Typed", IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", ""));
        Assert.Equal(1000L, IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0));
    }
}
