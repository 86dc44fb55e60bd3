using System;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Tests;

/// <summary>
/// The net jobs against the game-server stand-in, run in-process on free ports.
/// </summary>
[Collection("Engine")]
public class Part03NetTests : IDisposable
{
    /// <summary>
    /// Stands where the login scene's CLogin gets the login result.
    /// </summary>
    public class CLoginProbe : MonoBehaviour
    {
        public int m_Result = -1;
        public void OnLoginAccResult(bool bSuccess) { m_Result = bSuccess ? 1 : 0; }
    }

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
    public void LoginWithAccountAndPassword()
    {
        CLoginProbe probe = new GameObject("UI Root (2D)").AddComponent<CLoginProbe>();
        try
        {
            m_Host.m_Net.Register("p03login", "secret");
            Assert.True(m_Host.Pump(enumNetState.enumNetStateRegisterAccSuccess));
            m_Host.m_Net.SetUserACC("p03login", "wrong");
            Assert.True(m_Host.Pump(enumNetState.enumNetStateLinked));
            Assert.Equal(0, probe.m_Result);
            Assert.True(HintShown("密码错误"));
            m_Host.m_Net.SetUserACC("p03login", "secret");
            Assert.True(m_Host.Pump(enumNetState.enumNetStateFirstLogin));
            Assert.Equal(1, probe.m_Result);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(probe.gameObject);
        }
        m_Host.m_Net.RegisterRole(new CMsgCreateRole { Sex = 0, Name = "P03Login", PrironorChannelId = "", GameVersion = "", DevicesId = "", OSVersion = "", MobileModel = "", ServiceProvider = "", NetType = "" });
        Assert.True(m_Host.Pump(enumNetState.enumNetStateLogonLobby));
        Assert.Equal("P03Login", IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", ""));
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

    [Fact]
    public void ChatComesBackToTheSendersList()
    {
        m_Host.EnterLobby("p03chat", "P03Chat");
        CChatGroup group = CChatManager.GetInstance().GetChatGroup(enumChatChannel.enumChatChannel_Public);
        int count = group.GetCount();
        CDataArray data = new CDataArray();
        data.Push(1021);
        data.Push("hello from p03");
        data.Flush();
        Assert.True(m_Host.Until(() => group.GetCount() > count));
        CChatInfo info = group.GetInfo(group.GetCount() - 1);
        Assert.Equal("hello from p03", info.MessageInfo.ChatContent);
        Assert.Equal(IHelp.GetMainRole().GetUserId(), info.UserInfo.SenderID);
    }
}
