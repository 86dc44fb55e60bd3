using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;

namespace ZaldaDor.Tests
{
    /// <summary>
    /// The core managers' jobs, each reached as CRoot joins them.
    /// </summary>
    [Collection("Engine")]
    public class Part04aCoreTests
    {
        public Part04aCoreTests()
        {
            EngineHost.Reset();
        }

        // Ticks the logic tree (timers, web replies, net) a frame at a time until done.
        static bool Until(Func<bool> done)
        {
            for (int t0 = Environment.TickCount; Environment.TickCount - t0 < 20000 && !done(); )
            {
                EngineHost.Frames(1);
                CRoot.GetInstance().OnTick(0.02f);
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }

        // What the setting read from data/ and the web look-ups fill; a test that pointed them at its
        // server drops them, so later look-ups read data/ again.
        static readonly Type[] s_Fetched = { typeof(CNetServerConfig), typeof(CServerChoice), typeof(logicServerList), typeof(logicLoginBroadCast) };

        // Drops the singletons so the next call builds them again as the program's first call does.
        static void Renew(params Type[] types)
        {
            foreach (Type t in types)
            {
                t.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // The objects the version check makes at the start (CVersionWWW.InitAllMonoComponents): the
        // platform API and the game controller, which hands web replies back each frame.
        static void StartObjects()
        {
            new GameObject("prironorApi").AddComponent<CPriroNorApi>();
            new GameObject("GameController").AddComponent<CGameController>();
        }

        [Fact]
        public void StartSceneScriptTicksTheWholeLogicTreeEachFrame()
        {
            // logicRoot/logoState: the start scene's script that ticks CRoot each frame.
            new GameObject("logicRoot").AddComponent<logoState>();
            bool fired = false;
            IHelp.GetEventManager().PushOnce(0f, (first, delta, data) => fired = true);
            float root = CRoot.GetInstance().Tell();
            EngineHost.Frame();
            Assert.Equal(root + Time.deltaTime, CRoot.GetInstance().Tell(), 3);
            Assert.True(fired);
        }

        [Fact]
        public void WindowOpensClosesByTypeAndKeepsItsStack()
        {
            GameObject cam = new GameObject("UICamera");
            cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            CWndController wnd = CWndController.GetInstance();
            try
            {
                wnd.Clear();
                Assert.True(wnd.ShowUI(enumPersonPage.PersonPage_Main));
                Assert.True(wnd.ShowUI(enumPersonPage.PersonPage_Popularity));
                Assert.Equal(enumPersonPage.PersonPage_Popularity, wnd.ActivePage);
                Assert.True(wnd.IsExist(enumPersonPage.PersonPage_Main) && wnd.IsExist(enumPersonPage.PersonPage_Popularity));
                wnd.HideUI(enumPersonPage.PersonPage_Popularity);
                Assert.False(wnd.IsExist(enumPersonPage.PersonPage_Popularity));
                Assert.Equal(enumPersonPage.PersonPage_Main, wnd.ActivePage);
                Assert.False(wnd.ShowUI(enumPersonPage.PersonPage_MaxVal));
            }
            finally
            {
                wnd.Clear();
                UnityEngine.Object.DestroyImmediate(cam);
            }
        }

        [Fact]
        public void RandomRoleNameTakesOnePartFromEachList()
        {
            string[][] parts = { new[] { "Star", "Moon", "Sun" }, new[] { "light", "beat", "step" }, new[] { "er", "y", "o" } };
            string name = CRandomRoleName.GetInstance().GetName(2);
            bool found = false;
            foreach (int[] order in new[] { new[] { 0, 1, 2 }, new[] { 0, 2, 1 }, new[] { 1, 0, 2 }, new[] { 1, 2, 0 }, new[] { 2, 0, 1 }, new[] { 2, 1, 0 } })
            {
                foreach (string a in parts[order[0]])
                    foreach (string b in parts[order[1]])
                        foreach (string c in parts[order[2]])
                            found |= name == a + b + c;
            }
            Assert.True(found, name);
        }

        [Fact]
        public void PveStagesAreListedAndEntered()
        {
            CPveManager pve = CPveManager.GetInstance();
            Assert.Equal(1, pve.GetSectionCount());
            Assert.Equal(2, pve.GetSubLevelCount(1));
            Assert.NotNull(pve.GetStage(1, 2));
            pve.SetCurLevel(1, 2);
            pve.StartPveMode();
            try
            {
                Assert.True(pve.IsPveMode());
                Assert.Same(pve.GetStage(1, 2), pve.GetCurStage());
            }
            finally
            {
                pve.StopPveMode();
            }
            Assert.False(pve.IsPveMode());
        }

        [Fact]
        public void ServerListAndLoginBroadcastComeFromTheWebServer()
        {
            CGameServer server = new CGameServer();
            server.Start(0, 0);
            try
            {
                CNetHarness.UseServer(server);
                StartObjects();
                string notice = null;
                Assert.True(Until(() => logicServerList.GetInstance().IsReady() && logicLoginBroadCast.GetInstance().IsReady(ref notice)));
                Assert.Equal("Welcome to the stand-in server.", notice);
                ServerInfo info = CServerChoice.GetInstance().GetServerInfoByIndex(0);
                Assert.Equal("stand-in", info.Name);
                Assert.Equal(server.TcpPort, info.GameServerPort);
                Assert.Equal(ServerState.CROWD, info.State);
            }
            finally
            {
                server.Stop();
                Renew(s_Fetched);
            }
        }

        [Fact]
        public void QuestionsAreSubmittedAndReadBackOverTheWeb()
        {
            CGameServer server = new CGameServer();
            server.Start(0, 0);
            try
            {
                CNetHarness.UseServer(server);
                StartObjects();
                CQuestionManger questions = CQuestionManger.GetInstance();
                questions.SubmitQuestion(new CQuestionDetail { QuestionType = QuestionType.Bugs, QuestionContent = "the music stops", QuestionContactContent = "mail" });
                Assert.True(Until(() => !questions.InCD));
                questions.RequestQuestionList(IHelp.GetMainRole().GetUserId());
                Assert.True(Until(() => questions.GetQuestionList().Exists(q => q.QuestionContent == "the music stops")));
            }
            finally
            {
                server.Stop();
                Renew(s_Fetched);
            }
        }

        [Fact]
        public void RoomIsOpenedListedAndLeft()
        {
            using (CNetHarness net = new CNetHarness())
            {
                net.EnterLobby("p04aroom", "P04aRoom");
                CRoomMananger rooms = CRoomMananger.GetInstance();
                rooms.CreateRoom("Dance Hall", "", false);
                rooms.RequestRoomPage(0);
                Assert.True(Until(() => null != rooms.GetRoomInfo(0)));
                Assert.Equal("Dance Hall", rooms.GetRoomInfo(0)._strRoomName);
                CDataArray leave = new CDataArray();
                leave.Push((int)CustomClient.CustomClient_ReturnLobby);
                leave.Flush();
                System.Threading.Thread.Sleep(1100);
                rooms.RequestRoomPage(0);
                Assert.True(Until(() => null == rooms.GetRoomInfo(0)));
            }
        }
    }
}
