using System;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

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

    CGameServer m_Server = new CGameServer();
    CNetMainLogic m_Net;

    public Part03NetTests()
    {
        m_Server.Start(0, 0);
        m_Net = CRoot.GetInstance().GetNetControl();
        m_Net.Link("127.0.0.1", m_Server.TcpPort);
        Assert.True(Pump(enumNetState.enumNetStateLinked));
    }

    public void Dispose()
    {
        m_Net.Close();
        m_Server.Stop();
    }

    // Runs the net service's part of each frame until the state is reached.
    bool Pump(enumNetState state)
    {
        for (int i = 0; i < 1000 && state != m_Net.GetNetState(); ++i)
        {
            CRoot.GetInstance().GetNetService().OnUpdate();
            System.Threading.Thread.Sleep(5);
        }
        return state == m_Net.GetNetState();
    }

    void EnterLobby(string account, string name)
    {
        m_Net.Register(account, "secret");
        Assert.True(Pump(enumNetState.enumNetStateRegisterAccSuccess));
        m_Net.SetUserACC(account, "secret");
        Assert.True(Pump(enumNetState.enumNetStateFirstLogin));
        m_Net.RegisterRole(new CMsgCreateRole { Sex = 1, Name = name, PrironorChannelId = "", GameVersion = "", DevicesId = "", OSVersion = "", MobileModel = "", ServiceProvider = "", NetType = "" });
        Assert.True(Pump(enumNetState.enumNetStateLogonLobby));
    }

    [Fact]
    public void LoginWithAccountAndPassword()
    {
        CLoginProbe probe = new GameObject("UI Root (2D)").AddComponent<CLoginProbe>();
        try
        {
            m_Net.Register("p03login", "secret");
            Assert.True(Pump(enumNetState.enumNetStateRegisterAccSuccess));
            m_Net.SetUserACC("p03login", "wrong");
            Assert.True(Pump(enumNetState.enumNetStateLinked));
            Assert.Equal(0, probe.m_Result);
            m_Net.SetUserACC("p03login", "secret");
            Assert.True(Pump(enumNetState.enumNetStateFirstLogin));
            Assert.Equal(1, probe.m_Result);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(probe.gameObject);
        }
        m_Net.RegisterRole(new CMsgCreateRole { Sex = 0, Name = "P03Login", PrironorChannelId = "", GameVersion = "", DevicesId = "", OSVersion = "", MobileModel = "", ServiceProvider = "", NetType = "" });
        Assert.True(Pump(enumNetState.enumNetStateLogonLobby));
        Assert.Equal("P03Login", IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", ""));
    }

    [Fact]
    public void DroppedLinkIsReportedAndRelinked()
    {
        EnterLobby("p03relink", "P03Relink");
        long userID = IHelp.GetMainRole().GetUserId();
        m_Server.CloseLinks();
        Assert.True(Pump(enumNetState.enumNetStateWaittingLoginLobby));
        Assert.True(Pump(enumNetState.enumNetStateLogonLobby));
        Assert.True(m_Net.IsLinkAlive());
        Assert.Equal(userID, IHelp.GetMainRole().GetUserId());
    }

    [Fact]
    public void ChatComesBackToTheSendersList()
    {
        EnterLobby("p03chat", "P03Chat");
        CChatGroup group = CChatManager.GetInstance().GetChatGroup(enumChatChannel.enumChatChannel_Public);
        int count = group.GetCount();
        CDataArray data = new CDataArray();
        data.Push(1021);
        data.Push("hello from p03");
        data.Flush();
        for (int i = 0; i < 1000 && group.GetCount() == count; ++i)
        {
            CRoot.GetInstance().GetNetService().OnUpdate();
            System.Threading.Thread.Sleep(5);
        }
        CChatInfo info = group.GetInfo(group.GetCount() - 1);
        Assert.Equal("hello from p03", info.MessageInfo.ChatContent);
        Assert.Equal(IHelp.GetMainRole().GetUserId(), info.UserInfo.SenderID);
    }
}
