using System;
using System.Threading;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Framework.Level;

/// <summary>
/// From the start to the login page, run as the start runs it (its scenes and clicks) against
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

    // The version check passes, the broadcast shows and closes, and the login page opens.
    void ToLogin()
    {
        Assert.True(Until(() => Shown("Welcome to the stand-in server.")));
        UICamera.Click(Named("uiRootBoth", "Sprite (bg)"));
        Assert.True(Until(() => CLevelManager.GetInstance().IsLevel("login")));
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
}
