using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Tests;

/// <summary>
/// Part 08's jobs: chat, messages, friends, guilds, couples and marriage, each through the windows
/// the lobby opens, against the game-server stand-in; the other role is a second player's link.
/// </summary>
[Collection("Engine")]
public class Part08SocialTests : IDisposable
{
    const string Cam = "UI Root (2D)/Camera";
    CNetHarness m_Harness;
    List<COtherRole> m_Others = new List<COtherRole>();

    public Part08SocialTests()
    {
        m_Harness = new CNetHarness();
        CScenes.Register();
    }

    public void Dispose()
    {
        CWndController.GetInstance().Clear();
        m_Others.ForEach(o => o.Link.Close());
        m_Harness.Dispose();
    }

    /// <summary>
    /// Another player: its own link to the stand-in, a role made on it, the custom replies it gets.
    /// </summary>
    class COtherRole
    {
        public CServerLink Link;
        public long UserID;
        public List<List<object>> Customs = new List<List<object>>();

        public COtherRole(int port, string name, short sex)
        {
            Link = new CServerLink(new TcpClient("127.0.0.1", port));
            new Thread(() => Link.Run((l, body) =>
            {
                CWireReader r = new CWireReader(body);
                short id = r.Short();
                lock (Customs)
                {
                    if ((short)enumS2C.SERVER_LOGIN == id && 0 == r.Byte())
                    {
                        UserID = r.Long();
                    }
                    else if ((short)enumS2C.SERVER_CUSTOM == id)
                    {
                        Customs.Add(r.Units());
                    }
                }
            })) { IsBackground = true }.Start();
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_REGISTER).Str(name).Str("secret"));
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_VALID_ACC).Int(0).Str(name).Str("secret"));
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_LOGIN));
            for (int i = 0; i < 500 && 0 == UserID; ++i)
            {
                Thread.Sleep(5);
            }
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_CREATE_ROLE).Long(UserID).Short(sex).Int(0).Str(name));
        }

        public void Custom(params object[] units)
        {
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_CUSTOM).Units(units));
        }

        public bool Got(CustomServer id, Func<List<object>, bool> match = null)
        {
            lock (Customs)
            {
                return Customs.Exists(u => (int)id == (int)u[0] && (null == match || match(u)));
            }
        }
    }

    COtherRole Other(string name, short sex = 1)
    {
        COtherRole other = new COtherRole(m_Harness.m_Server.TcpPort, name, sex);
        m_Others.Add(other);
        return other;
    }

    // Logs in as far as the lobby and opens its scene.
    void EnterLobby(string name, short sex = 0)
    {
        m_Harness.EnterLobby(name, name, sex);
        logicActivityPic.GetInstance().Init();
        EngineHost.LoadScene("personal");
        Frames(5);
    }

    // Runs frames (logic ticks and net included) until done.
    static bool Frames(int n, Func<bool> done = null)
    {
        for (int i = 0; i < n || (done != null && !done() && i < 1000); ++i)
        {
            EngineHost.Frame();
            Thread.Sleep(2);
        }
        return done == null || done();
    }

    static GameObject Find(string path)
    {
        GameObject go = EngineHost.Find(Cam + "/" + path);
        Assert.NotNull(go);
        return go;
    }

    static void Click(string path)
    {
        UICamera.Click(Find(path));
        Frames(2);
    }

    static void Type(string path, string text)
    {
        Find(path).GetComponent<UILabel>().text = text;
    }

    // Chat in the lobby: an empty message is not sent; the speaker channel (after its cost is
    // accepted) reaches the other role, a private message reaches only the partner.
    [Fact]
    public void ChatSendsInEachChannelButNotEmpty()
    {
        EnterLobby("p08chatA");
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
        // No box driver runs the queue in the lobby yet: the cost box is shown and accepted here.
        CMsgBoxControl.GetInstance().OnTryExecuteHead();
        CMsgBoxControl.GetInstance().OnClkResult(true, true);
        Assert.True(Frames(1, () => speaker.GetCount() == before + 1));
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_CHAT_PUBLIC, u => "hello lobby".Equals(u[9]))));
        Assert.True(Frames(1, () => null != chat.GetChatUser(b.UserID) || 0 < b.Customs.Count && Send(b)));
        chat.PrivateTargetID = b.UserID;
        chat.SwitchChannelForced(enumChatChannel.enumChatChannel_Private);
        Frames(60);
        Type(Input + "input_Private/Label", "just you");
        Click(Root + "btn_Send");
        Assert.True(Frames(1, () => b.Got(CustomServer.CustomServer_CHAT_PRIVATE_CALL, u => ((string)u[2]).Contains("just you"))));
    }

    // The other role speaks on the speaker channel, so the lobby knows it as a chat user.
    static bool Send(COtherRole b)
    {
        b.Custom(1016, "hi", 1);
        Frames(20);
        return false;
    }
}
