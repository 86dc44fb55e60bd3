using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

namespace ZaldaDor.Tests
{
    [Collection("Engine")]
    public class Part05DanceTests
    {
        // data/SoundInfo/101.xml: two sections of 8 s, eight bubble keys at these judge times
        static readonly float[] s_KeyTimes = { 2f, 3f, 4f, 5f, 10f, 11f, 12f, 13f };
        static readonly float[] s_KeyX = { 0.2f, 0.4f, 0.6f, 0.8f, 0.2f, 0.4f, 0.6f, 0.8f };

        // Loads song 101 as the stage loading does and starts it as CGameMain does.
        static CBeatKeyManager StartSong(ENUM_KEY_MODE keyMode, ENUM_PLAY_MODE playMode)
        {
            EngineHost.Reset();
            Input.SetMouseButton(0, false);
            CMusicManager.GetInstance().SetActiveMusicIndex(1);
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
        static readonly float[] s_Taps = { 0f, 0f, 0.15f, 0.3f, 0f, 0f, 0.45f, float.NaN };

        [Theory]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_NORMAL)]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_1V1)]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_HEART)]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_SCORE)]
        [InlineData(ENUM_KEY_MODE.KEY_MODE_PAOPAO, ENUM_PLAY_MODE.PLAY_MODE_BATTLE)]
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
            Assert.Equal(1, CDanceModeManager.GetDanceModeIns().GetSectionIndex());
        }
    }
}
