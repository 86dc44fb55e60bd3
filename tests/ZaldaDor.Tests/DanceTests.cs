using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor.Net;

namespace ZaldaDor.Tests
{
    [Collection("Engine")]
    public class DanceTests
    {
        // data/SoundInfo/101.xml: four sections of 4 s, eight bubble keys at these judge times
        static readonly float[] s_KeyTimes = { 2f, 3f, 4.5f, 5f, 10f, 11f, 12.5f, 13f };
        static readonly float[] s_KeyX = { 0.2f, 0.4f, 0.6f, 0.8f, 0.2f, 0.4f, 0.6f, 0.8f };

        // Loads song 101 as the stage loading does and starts it as CGameMain does.
        static CBeatKeyManager StartSong(ENUM_KEY_MODE keyMode, ENUM_PLAY_MODE playMode)
        {
            EngineHost.Reset();
            Input.SetMouseButton(0, false);
            SongOfTheList();
            CDanceModeManager.KeyMode = keyMode;
            CDanceModeManager.PlayMode = playMode;
            CRoot root = CRoot.GetInstance();
            root.SetLoadingSceneName("stage");
            CAnimSystem movie = root.GetMovieSystem();
            movie.DelSequenceAll();
            movie.LoadFromXmlByMusicID(101);
            for (int i = 0; i < 100 && !movie.IsReady(); ++i)
            {
                IResourceManager.GetInstance().PopAsyncTask();
            }
            Assert.True(movie.IsReady());
            movie.ChooseMusicSection();
            movie.ChooseBeatKeyData(1);
            root.GetDanceManager().OnEndLoadLevel();
            root.GetDanceManager().SetCurMusicID(101);
            root.GetDanceManager().SetCurMusicLevel(1);
            CDanceModeManager.GetDanceModeIns().Clear();
            IHelp.GetBeatKeyManager().OnPreImplementMusicCfg();
            root.Reset();
            movie.Reset();
            movie.Resume();
            root.GetDanceManager().SetDancing(true);
            return IHelp.GetBeatKeyManager();
        }

        // Waits until the music list is read (the stage's song, 101, is the dance manager's).
        static void SongOfTheList()
        {
            for (int i = 0; i < 100 && !CMusicManager.GetInstance().IsReady(); ++i)
            {
                IResourceManager.GetInstance().PopAsyncTask();
            }
        }

        // Runs the song's frames; key i is tapped at its centre taps[i] seconds after its judge time (no tap if NaN).
        static void Play(float[] taps)
        {
            float step = EngineHost.FrameStep;
            for (float t = step; t < 16.5f; t += step)
            {
                Input.SetMouseButton(0, false);
                for (int i = 0; i < taps.Length; ++i)
                {
                    if (Mathf.Abs(s_KeyTimes[i] + taps[i] - t) < 0.5f * step)
                    {
                        Input.mousePosition = new Vector3(s_KeyX[i] * Screen.width, 0.5f * Screen.height, 0f);
                        Input.SetMouseButton(0, true);
                    }
                }
                CRoot.GetInstance().OnTick(step);
                EngineHost.Frame();
            }
            Input.SetMouseButton(0, false);
        }

        // Right keys on time, one a little late (cool), one later (hit), one too late (miss), one never.
        static readonly float[] s_Taps = { 0f, 0.15f, 0f, 0.3f, 0f, 0f, 0.45f, float.NaN };

        [Theory]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_NORMAL)]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_HEART)]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_SCORE)]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_SWING, ENUM_PLAY_MODE.PLAY_MODE_NORMAL)]
        public void ShortSongJudgesKeysAddsComboAndScore(ENUM_KEY_MODE keyMode, ENUM_PLAY_MODE playMode)
        {
            CBeatKeyManager keys = StartSong(keyMode, playMode);
            Play(s_Taps);

            BeatKeyResult total = keys.GetCtrlNode().GetBeatkeyTotalResult();
            Assert.Equal(4, total.m_PerfectCnt);
            Assert.Equal(1, total.m_CoolCnt);
            Assert.Equal(1, total.m_NiceCnt);
            Assert.Equal(2, total.m_MissCnt);
            Assert.Equal(8, keys.GetJudgedBeatKeyCnt());
            Assert.Equal(6, keys.GetCtrlNode().GetComboMax());
            Assert.Equal(0, keys.GetCombo());
            // 4 perfect 100, cool 80, hit 50 at the default dance ratio (x1)
            Assert.Equal(530, keys.GetScore());
            Assert.Equal(3, CDanceModeManager.GetDanceModeIns().GetSectionIndex());
        }
    
        // A room property as the server's property table and the room's values give it.
        static void SetRoomProperty(string name, int value)
        {
            if (0 > CPropDictionary.FindIndex(name))
            {
                CPropDictionary.Push(emUnitType.UNIT_TYPE_DWORD, name);
            }
            IHelp.GetSceneManager().GetSceneNetProperty().SetInt(CPropDictionary.FindIndex(name), value);
        }

        // Runs the stage's frames up to the movie time t.
        static void RunTo(float t)
        {
            while (IHelp.GetMovieSystem().Tell() < t - 0.001f)
            {
                EngineHost.Frame();
            }
        }

        static void Press(string key)
        {
            UICamera.Click(EngineHost.Find("UI Root/Camera/wnd_BeatKeyClassical/rootOther/anchor" + key));
        }

        // Classic keys in the stage scene: each queue's direction keys, then the judge key at its judge time
        // (queue 1 on time, 2 a little late, 3 after a wrong key, 4 later still); a score room's queues are its own sequence.
        [Theory]
        [InlineData(ENUM_PLAY_MODE.PLAY_MODE_NORMAL)]
        [InlineData(ENUM_PLAY_MODE.PLAY_MODE_SCORE)]
        public void ClassicQueuesJudgeTheBeatPressAfterTheRightKeys(ENUM_PLAY_MODE playMode)
        {
            EngineHost.Reset();
            CScenes.Register();
            SongOfTheList();
            SetRoomProperty("KeyMode", (int)ENUM_KEY_MODE.KEY_MODE_CLASSICS);
            SetRoomProperty("PlayMode", (int)playMode);
            CDanceModeManager.KeyMode = ENUM_KEY_MODE.KEY_MODE_CLASSICS;
            CDanceModeManager.PlayMode = playMode;
            CRoot.GetInstance().SetLoadingSceneName("stage");
            CAnimSystem movie = CRoot.GetInstance().GetMovieSystem();
            movie.DelSequenceAll();
            movie.LoadFromXmlByMusicID(101);
            for (int i = 0; i < 100 && !movie.IsReady(); ++i)
            {
                IResourceManager.GetInstance().PopAsyncTask();
            }
            movie.ChooseMusicSection();
            movie.ChooseBeatKeyData(10);
            CRoot.GetInstance().GetDanceManager().SetCurMusicID(101);
            CRoot.GetInstance().GetDanceManager().SetCurMusicLevel(10);
            EngineHost.LoadScene("stage");
            EngineHost.Frames(3);
            CCustomMsgProc._StartGame(true, 0f, 0);
            string up = "Right/btnKeyUp/triggerKeyUp", left = "Right/btnKeyLeft/triggerKeyLeft", down = "Right/btnKeyDown/triggerKeyDown", beat = "Left/btnJudgement/triggerJudgement";
            string[][] keys = { new[] { up, left, down }, new[] { down, up, left }, new[] { left, up, left }, new[] { up, down, left } };
            float[] starts = { 1f, 4f, 9f, 12f }, beats = { 3f, 6.1f, 11f, 14.3f };
            for (int q = 0; q < 4; ++q)
            {
                RunTo(starts[q] + 0.5f);
                foreach (string k in keys[q])
                {
                    Press(k);
                }
                RunTo(beats[q]);
                Press(beat);
            }
            RunTo(16f);
            // The stage made the qualifying manager, which asks for its config as it is made: here, with no server, a later
            // test's ladder would never have it.
            typeof(CQualifyingManager).GetField("s_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);

            CBeatKeyManager mgr = IHelp.GetBeatKeyManager();
            BeatKeyResult total = mgr.GetCtrlNode().GetBeatkeyTotalResult();
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { total.m_PerfectCnt, total.m_CoolCnt, total.m_NiceCnt, total.m_MissCnt });
            Assert.Equal(2, mgr.GetCtrlNode().GetComboMax());
            Assert.Equal(1, mgr.GetCombo());
            // three keys a queue: perfect 3 x 100, cool 3 x 80, hit 3 x 50
            Assert.Equal(690, mgr.GetScore());
        }
    
        // Runs frames (logic, net and timers) until done, giving the stand-in time to answer.
        static bool Frames(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); ++i)
            {
                EngineHost.Frame();
                Thread.Sleep(2);
            }
            return done();
        }

        const string Cam = "UI Root/Camera/", Room = "Wnd_WaitingRoom/MainUI/uiRootMin/";

        // A click, then frames for the windows and the stand-in to answer.
        static void Click(string path, int frames = 0)
        {
            UICamera.Click(EngineHost.Find(Cam + path));
            Frames(() => 0 > --frames);
        }

        // A newcomer enters the lobby and opens a room of his own.
        static void OpenRoom(CNetHarness h, string account)
        {
            h.EnterLobby(account, "Dancer", 0);
            CScenes.Register();
            logicActivityPic.GetInstance().Init();
            EngineHost.LoadScene("personal");
            Frames(() => null != EngineHost.Find(Cam + "wnd_Main/btn_createRoom"));
            Click("wnd_Main/btn_createRoom");
            Click("wnd_CreateRoom/Panel/rommList/btn_create");
            EngineHost.Find(Cam + "wnd_CreateRoom/Panel/createRoom/uiRootMin/createBox/input_name/Label").GetComponent<UILabel>().text = "Five";
            Click("wnd_CreateRoom/Panel/createRoom/uiRootMin/createBox/btn_ok");
            Assert.True(Frames(() => CLevelManager.GetInstance().IsLevel("waitingroom")));
        }

        // Once the stage dances, taps the short-song keys as s_Taps until the result window shows the scores. A section's
        // result, asked 0.4 s before its end, comes back in time to a real-time client: the frames, far faster, wait for it
        // at the section's end (outside score mode, which asks one result at the song's end).
        internal static void DanceToTheResult(CNetHarness h)
        {
            Assert.True(Frames(() => CLevelManager.GetInstance().IsLevel("stage") && CRoot.GetInstance().GetDanceManager().IfDancing()));
            CAnimSystem movie = IHelp.GetMovieSystem();
            Frames(() =>
            {
                float next = movie.Tell() + EngineHost.FrameStep;
                CAnimMusicSection section = CRoot.GetInstance().GetDanceManager().GetCurMusicSection();
                CDanceMode mode = CDanceModeManager.GetDanceModeIns();
                if (ENUM_PLAY_MODE.PLAY_MODE_SCORE != CDanceModeManager.PlayMode && null != section && next >= section.GetTimeRange().y)
                {
                    Assert.True(h.Until(() => mode.GetServerSectionIndex() >= mode.GetSectionIndex()));
                }
                int i = System.Array.FindIndex(s_KeyTimes, k => Mathf.Abs(k + s_Taps[System.Array.IndexOf(s_KeyTimes, k)] - next) < 0.5f * EngineHost.FrameStep);
                Input.mousePosition = 0 > i ? Vector3.zero : new Vector3(s_KeyX[i] * Screen.width, 0.5f * Screen.height, 0f);
                Input.SetMouseButton(0, 0 <= i);
                return null != EngineHost.Find("DanceScoreRoot");
            });
            Input.SetMouseButton(0, false);
            Frames(() => "" != EngineHost.Find("DanceScoreRoot/score/role0/root/LabelScore").GetComponent<UILabel>().text);
        }

        // From the room to the result: the host alone picks song 101 in the song window (a newcomer's room plays
        // it easy), the play mode in the mode window, and starts it; on the stage the keys are tapped as in the
        // short-song test; the stand-in's section and end results bring the result window with the song, the
        // role's name and score (score mode's one part also its best combo, battle mode the sections won, under their column's
        // title); the battle panel's crown shows the sections won, and its ranking, after the third section, the dancer's score;
        // the song's experience takes the newcomer to level 2, which its card then shows.
        [Theory]
        [InlineData(null, "", "")]
        [InlineData("btnModePaopaoCrown", "6", "Best combo")]
        [InlineData("btnModePaopaoBattle", "", "Sections won")]
        public void RoomSongIsDancedToTheResultWindow(string mode, string maxCombo, string column)
        {
            using (CNetHarness h = new CNetHarness())
            {
                OpenRoom(h, "dance_result");
                if (null != mode)
                {
                    Click(Room + "anchorTop/btnChooseMode", 10);
                    Click("wnd_ChooseMode/uiRootMin/anchorCenter/PaopaoModel/" + mode, 2);
                    Click("wnd_ChooseMode/uiRootMin/btnOK", 20);
                }
                StartFirstStep(h);

                Transform row = EngineHost.Find("DanceScoreRoot/score/role0").transform;
                Assert.Equal("Dancer", row.Find("root/LabelName").GetComponent<UILabel>().text);
                Assert.Equal("530", row.Find("root/LabelScore").GetComponent<UILabel>().text);
                Assert.Equal(maxCombo, row.Find("root/numberPerfect").GetComponent<UILabel>().text);
                Assert.Equal(column, EngineHost.Find("DanceScoreRoot/score/static/SpriteResultAllBG/type").GetComponent<UILabel>().text);
                Assert.Equal("btnModePaopaoBattle" == mode, EngineHost.Find(Cam + "GameStage/Panel/DanceModeBattle/uiRootMin/anchorBottom/scoreRoot/score1").activeSelf);
                Assert.Equal("btnModePaopaoBattle" == mode ? "530" : "", EngineHost.Find(Cam + "GameStage/Panel/DanceModeBattle/uiRootMin/anchorLeft/StageRanking/ranking1/score").GetComponent<UILabel>().text);
                Assert.Equal("First Step", EngineHost.Find("DanceScoreRoot/score/Label Song").GetComponent<UILabel>().text);
                Assert.False(EngineHost.Find("DanceScoreRoot/score/role1").activeSelf);
                Assert.Equal("+100 ", EngineHost.Find("DanceScoreRoot/score/earnings/exp/Label exp").GetComponent<UILabel>().text);
                long id = IHelp.GetMainRole().GetUserId();
                logicCardManager.GetInstance().RequestCardInfo(id, false);
                Assert.True(Frames(() => 2 == IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0)
                    && 2 == logicCardManager.GetInstance().AllocUserCard(id).GetInt(enumCardParams.enumCardParam_Level, 0)));
            }
        }

        // The host picks song 101 in the song window and starts it, danced as the short-song test taps it.
        static void StartFirstStep(CNetHarness h)
        {
            Click(Room + "anchorTop/btnChooseMusic");
            const string Song = "wnd_ChooseSong/chooseSongs/listPanel/songList/Controler/item0/cd/cd2";
            Frames(() => null != EngineHost.Find(Cam + Song + "/root/SongName") && "First Step" == EngineHost.Find(Cam + Song + "/root/SongName").GetComponent<UILabel>().text);
            Click(Song, 10);
            Click("wnd_ChooseSong/details/uiRootMin/root/btnOK", 20);
            Assert.True(Frames(() => 101 == IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicId", 0)));
            Click(Room + "anchorRB/Btn_Start");
            DanceToTheResult(h);
        }

        // Small Horns put on in the room's props bar are used in the song: the key tapped too late and the one left untapped
        // count as hits (630, where the song without horns scores 530), and the bag holds a horn fewer for each.
        [Fact]
        public void HornPutOnTurnsTheMissedKeyIntoAHit()
        {
            using (CNetHarness h = new CNetHarness())
            {
                OpenRoom(h, "dance_horn");
                // The horns an earlier test's role kept go, as at a new login.
                CPropManager.GetInstance().GetAllItemByConfigId(10001, (int)enumPropType.enumPropType_All).ForEach(p => CPropManager.GetInstance().DelPropItem(p.serverID));
                CShopManager.GetInstance().SendBuyRequestToServer(false, 10001, 2, 0, 0);
                Assert.True(Frames(() => 2 == CPropManager.GetInstance().GetPropAmount(10001)));
                const string Props = "Wnd_WaitingRoom/MainUI/PropsEquipBar/uiRootMin/anchorRB/props/";
                Click(Props + "propsPanel1", 2);
                Click(Props + "panel2/PropsEquipItem/btn", 10);
                StartFirstStep(h);
                Assert.Equal("630", EngineHost.Find("DanceScoreRoot/score/role0/root/LabelScore").GetComponent<UILabel>().text);
                // Both used; the day's first win pays one.
                Assert.True(h.Until(() => 1 == CPropManager.GetInstance().GetPropAmount(10001)));
            }
        }

        // PVE section 1 from its window lists its stages (the first open, the second locked); stage 1-1's info shows its song, its
        // sweep is for VIP roles only (none is: the store never charges), its return goes back to the stages. Its start places the
        // NPC rival (its ready notice goes to the simulator, which says all ready), the song is danced as above and the simulator's
        // end result brings the result window with the player's own score; the stage is passed with one star (at 50/70/90 % of the
        // song's 800 most).
        [Fact]
        public void PveStageFromItsWindowIsDancedToTheResultWindow()
        {
            using (CNetHarness h = new CNetHarness())
            {
                CScenes.Register();
                h.EnterLobbyScene("dance_pve");
                Click("wnd_Main/btn_start", 3);
                Click("wnd_PlayMode/btn_pve");
                const string Stage = "wnd_PVE/Panel/uiRootMin/anchorCenter/chapter1/Panal/", Details = "wnd_PVE/Wnd_PVENEW_details/Panel/uiRootMin/";
                Assert.True(Frames(() => true == EngineHost.Find(Cam + Stage + "1/pass")?.activeSelf && true == EngineHost.Find(Cam + Stage + "2/miss")?.activeSelf));
                Click(Stage + "1", 3);
                Assert.Equal("First Step", EngineHost.Find(Cam + Details + "middle/Label_MusicName").GetComponent<UILabel>().text);
                Click(Details + "Btn_Sweep");
                // The root's tick (the game controller's, in the game) shows the hint.
                Assert.True(Frames(() =>
                {
                    CRoot.GetInstance().OnTick(0.05f);
                    return "Sweeping is for VIP members." == EngineHost.Find(Cam + "wnd_MessageHint/Panel/bg/Label_Text")?.GetComponent<UILabel>().text;
                }));
                Click("wnd_PVE/Panel/uiRootMin/anchorLT/btn_return", 3);
                Assert.False(EngineHost.Find(Cam + "wnd_PVE/Wnd_PVENEW_details").activeSelf);
                Click(Stage + "1", 3);
                Click(Details + "Btn_Start");
                try
                {
                    DanceToTheResult(h);
                    string me = "dance_pve" == EngineHost.Find("DanceScoreRoot/score/role0/root/LabelName").GetComponent<UILabel>().text ? "role0" : "role1";
                    Assert.Equal("dance_pve", EngineHost.Find("DanceScoreRoot/score/" + me + "/root/LabelName").GetComponent<UILabel>().text);
                    Assert.Equal("530", EngineHost.Find("DanceScoreRoot/score/" + me + "/root/LabelScore").GetComponent<UILabel>().text);
                    Assert.True(CPveManager.GetInstance().GetCurStage().IsPassed());
                    Assert.Equal(1, CPveManager.GetInstance().GetCurStage().GetPassStarCount());
                }
                finally
                {
                    CPveManager.GetInstance().StopPveMode();
                }
            }
        }
    }
}
