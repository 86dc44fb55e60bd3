using System;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Tests;

/// <summary>
/// The net jobs against the game-server stand-in, run in-process on free ports.
/// </summary>
[Collection("Engine")]
public class NetTests : IDisposable
{
    CNetHarness m_Host = new CNetHarness();

    public NetTests()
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
        // The link keeps alive at 4 s, probing every 2 s.
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        object link = typeof(CNetService).GetField("m_pNetLink", flags).GetValue(CRoot.GetInstance().GetNetService());
        var socket = ((System.Net.Sockets.TcpClient)typeof(CNetLink).GetField("m_TcpClient", flags).GetValue(link)).Client;
        Assert.Equal(4, (int)socket.GetSocketOption(System.Net.Sockets.SocketOptionLevel.Tcp, System.Net.Sockets.SocketOptionName.TcpKeepAliveTime));
        Assert.Equal(2, (int)socket.GetSocketOption(System.Net.Sockets.SocketOptionLevel.Tcp, System.Net.Sockets.SocketOptionName.TcpKeepAliveInterval));
    }

    // A message's payload is the bytes after its header, to the message's end: an object message
    // that ends the buffer keeps its property bytes (two bytes more were read past the end).
    [Fact]
    public void ObjectMessageKeepsItsPropertyBytes()
    {
        var bytes = new System.Collections.Generic.List<byte>();
        bytes.AddRange(BitConverter.GetBytes((short)enumS2C.SERVER_ADD_OBJECT));
        bytes.AddRange(BitConverter.GetBytes(7L));
        bytes.AddRange(BitConverter.GetBytes((short)1));
        bytes.AddRange(BitConverter.GetBytes(5));
        bytes.AddRange(new byte[] { 1, 2, 3, 4 });
        byte[] buffer = bytes.ToArray();
        var msg = (SMsgAddObj)INetMsgBaseS2C.DeserialFromServer(buffer, 0, buffer.Length);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, msg.m_PropBuf);
    }
}
