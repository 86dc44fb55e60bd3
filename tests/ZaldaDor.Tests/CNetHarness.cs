using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Tests
{
    /// <summary>
    /// Resets the engine, starts the game-server stand-in on free ports and links the client's net control to it.
    /// </summary>
    public class CNetHarness : IDisposable
    {
        public readonly CGameServer m_Server = new CGameServer();
        public readonly CNetMainLogic m_Net;

        public CNetHarness()
        {
            EngineHost.Reset();
            // The lobby's activity posters count as shown (closed), so no test's lobby opens on them (the login tests assert them).
            CActivityManager.HasActivityBillShowOver = true;
            // The other roles a former test left on its stage go, as the stage's return takes them (a room's stage waits for each),
            // and so does its song: the lobby's ticks would play it on, its sections' results sent into this test's room.
            IHelp.GetSceneManager().DestroyRoles();
            IHelp.GetMovieSystem().DelSequenceAll();
            m_Server.Start(0, 0);
            m_Net = CRoot.GetInstance().GetNetControl();
            m_Net.Link("127.0.0.1", m_Server.TcpPort);
            Assert.True(Pump(enumNetState.enumNetStateLinked));
        }

        public void Dispose()
        {
            m_Net.Close();
            m_Server.Stop();
            // The speaker's queue and timer would outlive the test's engine.
            CTimerManager.GetInstance().KillTimer((int)typeof(CSpeaker).GetField("m_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CSpeaker.GetInstance()));
            typeof(CSpeaker).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // So would the root's timed events (a top bar's count-up), as the program's scene change drops them.
            CRoot.GetInstance().GetEventManager().Reset();
        }

        // Runs the net service's part of each frame until done() holds.
        public bool Until(Func<bool> done)
        {
            for (int t0 = Environment.TickCount; Environment.TickCount - t0 < 20000 && !done(); )
            {
                CRoot.GetInstance().GetNetService().OnUpdate();
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }

        // Reads the client's server setting afresh, as the program's first look-up does, and points its
        // addresses at the server's ports (hosts swapped as the program's proxy swaps them).
        public static void UseServer(CGameServer server)
        {
            foreach (Type t in new Type[] { typeof(CNetServerConfig), typeof(CServerChoice), typeof(logicServerList), typeof(logicLoginBroadCast) })
            {
                t.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            CDataProperty prop = (CDataProperty)typeof(CNetServerConfig).GetField("m_prop", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CNetServerConfig.GetInstance());
            for (int i = 0; i < prop.GetCount(); ++i)
            {
                string key = prop.GetItemKey(i), url = CNetServerConfig.ReplaceServerURL(prop.GetWideStr(key, ""), "127.0.0.1:" + server.HttpPort);
                if (url.Length > 0)
                {
                    prop.Add(key, url);
                }
            }
            prop.Add("logicServerPort", server.TcpPort);
        }

        public bool Pump(enumNetState state)
        {
            return Until(() => state == m_Net.GetNetState());
        }

        // Registers the account, logs in and creates the role, as far as the lobby.
        public void EnterLobby(string account, string name, short sex = 1)
        {
            m_Net.Register(account, "secret");
            Assert.True(Pump(enumNetState.enumNetStateRegisterAccSuccess));
            m_Net.SetUserACC(account, "secret");
            Assert.True(Pump(enumNetState.enumNetStateFirstLogin));
            m_Net.RegisterRole(new CMsgCreateRole { Sex = sex, Name = name, PrironorChannelId = "", GameVersion = "", DevicesId = "", OSVersion = "", MobileModel = "", ServiceProvider = "", NetType = "" });
            Assert.True(Pump(enumNetState.enumNetStateLogonLobby));
        }

        // Enters the lobby and opens its scene, as the loading scene does before it opens it.
        public void EnterLobbyScene(string name)
        {
            EnterLobby(name, name, 0);
            logicActivityPic.GetInstance().Init();
            EngineHost.LoadScene("personal");
            Frames(5);
        }

        // The first online grade's diamonds, claimed as its window claims them: once the award's data is in.
        public static void ClaimFirstOnlineAward()
        {
            CActivityManager.CurrentActivityID = 5;
            CActivityManager.GetInstance().RequestIndependentActivityDetail();
            Assert.True(Frames(0, () => true == CActivityManager.GetInstance().GetActivityDetail(5)?.IsDataReady));
            CActivityManager.GetInstance().AcceptAward(0);
            CActivityManager.CurrentActivityID = -1;
        }

        // Runs at least n frames (logic ticks and net included), then until done holds.
        public static bool Frames(int n, Func<bool> done = null)
        {
            for (int i = 0, t0 = Environment.TickCount; i < n || (done != null && !done() && Environment.TickCount - t0 < 20000); ++i)
            {
                EngineHost.Frame();
                CRoot.GetInstance().GetNetService().OnUpdate();
                System.Threading.Thread.Sleep(2);
            }
            return done == null || done();
        }

        // Taps the control once it takes a tap (shown, its buttons enabled), as a player taps what he sees: a control that an
        // Update turns on comes on a frame after the state it shows, so a tap right after a wait on that state can be lost.
        public static void Tap(GameObject go)
        {
            Assert.True(Frames(0, () => go.activeInHierarchy && Array.TrueForAll(go.GetComponents<UIButton>(), b => b.isEnabled)), go.name + " takes no tap");
            UICamera.Click(go);
        }

        // Presses the pointer at 480,fromY, moves it 10 pixels a frame to toY (too slow for a flick) and lets go.
        public static void Drag(int fromY, int toY)
        {
            Input.SetMouseButton(0, true);
            for (int y = fromY; y <= toY; y += 10)
            {
                Input.mousePosition = new Vector3(480f, y, 0f);
                Frames(1);
            }
            Input.SetMouseButton(0, false);
        }
    }

    /// <summary>
    /// Another player: its own link to the stand-in, a role made on it, the messages it gets
    /// (custom replies whole, other messages by id).
    /// </summary>
    public class COtherRole
    {
        public CServerLink Link;
        public long UserID;
        public List<List<object>> Customs = new List<List<object>>();
        List<short> m_Ids = new List<short>();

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
                    m_Ids.Add((short)enumS2C.SERVER_CUSTOM == id ? (short)(int)Customs[Customs.Count - 1][0] : id);
                }
            })) { IsBackground = true }.Start();
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_REGISTER).Str(name).Str("secret"));
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_VALID_ACC).Int(0).Str(name).Str("secret"));
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_LOGIN));
            Assert.True(Wait(() => 0 != UserID));
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_CREATE_ROLE).Long(UserID).Short(sex).Int(0).Str(name));
        }

        public void Custom(params object[] units)
        {
            Link.Send(new CWireWriter((short)enumC2S.CLIENT_CUSTOM).Units(units));
        }

        // Confesses to a role with the express card it buys first (a confession spends one).
        public void Confess(long target)
        {
            Custom((int)CustomClient.CustomClient_BUY_SHOP_ITEM, 0, 0, 1, (int)enumDistribution.DISTRIBUTION_TYPE_CONFIG_ID, 20004, 1, 0, 0, 0);
            Custom((int)CustomClient.CLIENT_CUSTOMMSG_LOVEWALL_CONFESSION, target, "be mine", "");
        }

        // Whether a custom reply with this id (and matching) has come.
        public bool Got(CustomServer id, Func<List<object>, bool> match = null)
        {
            lock (Customs)
            {
                return Customs.Exists(u => (int)id == (int)u[0] && (null == match || match(u)));
            }
        }

        // Waits for a message (or custom reply) with this id.
        public bool Has(int id)
        {
            return Wait(() => { lock (Customs) { return m_Ids.Contains((short)id); } });
        }

        static bool Wait(Func<bool> done)
        {
            for (int t0 = Environment.TickCount; Environment.TickCount - t0 < 20000 && !done(); )
            {
                Thread.Sleep(5);
            }
            return done();
        }
    }
}
