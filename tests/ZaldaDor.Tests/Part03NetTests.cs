using System;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Tests;

/// <summary>
/// The net jobs against the game-server stand-in, run in-process on free ports.
/// </summary>
[Collection("Engine")]
public class Part03NetTests : IDisposable
{
    CNetHarness m_Host = new CNetHarness();

    public Part03NetTests()
    {
        CScenes.Register();
        new GameObject("Camera").AddComponent<UICamera>();
    }

    // Frames (hints shown one by one) and root ticks (timers) until the hint window shows the text.
    bool HintShown(string text)
    {
        return m_Host.Until(() =>
        {
            EngineHost.Frame();
            CRoot.GetInstance().OnTick(0.1f);
            return text == EngineHost.Find("Camera/wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text;
        });
    }

    public void Dispose()
    {
        m_Host.Dispose();
    }

    [Fact]
    public void DroppedLinkIsReportedAndRelinked()
    {
        m_Host.EnterLobby("p03relink", "P03Relink");
        long userID = IHelp.GetMainRole().GetUserId();
        m_Host.m_Server.CloseLinks();
        Assert.True(HintShown("网络连接已断开，正在重新连接"));
        Assert.True(m_Host.Until(() => { CRoot.GetInstance().OnTick(0.1f); return enumNetState.enumNetStateLogonLobby == m_Host.m_Net.GetNetState(); }));
        Assert.True(m_Host.m_Net.IsLinkAlive());
        Assert.Equal(userID, IHelp.GetMainRole().GetUserId());
    }
}
