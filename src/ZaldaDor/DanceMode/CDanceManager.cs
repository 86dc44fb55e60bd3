/*
 * Holds the state of the song being danced: its ID, difficulty, length in seconds and whether a
 * dance is running. It also owns the single CBeatKeyManager. The manager registers itself under
 * the CRoot instance as soon as it is built. The beat key manager is created in the constructor
 * but is attached as a child only when OnEndLoadLevel runs. GetCurMusicSection combines the static
 * key mode and the active dance mode's section counter to find the music section now playing.
 */
using System;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Movie;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;

using UnityEngine;
using ZaldaDor.DanceMode;

namespace ZaldaDor.DanceMode
{
    public class CDanceManager : ILogicBase  // 舞蹈管理器
    {
        //当前播放的音乐原始ID
        int             m_curMusicID = 0;
        //当前播放的音乐难度
        int             m_curMusicLevel = 0;
        //当前播放的音乐长度(单位：秒)
        Int32           m_curMusicLength = 0;
        //当前是否正在运行
        bool            m_bDancing = false;
        //当前点击控制器
        CBeatKeyManager m_BeatKeyManager = null;

        public CDanceManager()
        {
            m_bDancing          = false;
            m_curMusicID        = 0;
            m_curMusicLength    = 0;
            m_curMusicLevel     = 0;

            // Created with the manager so GetBeatkeyManager never returns null, but it is not a
            // child until OnEndLoadLevel runs.
            m_BeatKeyManager = new CBeatKeyManager();

            // Registers with the root so this logic object receives the root's lifecycle calls,
            // such as OnReset.
            CRoot.GetInstance().AddChild(this);
        }

        public void OnEndLoadLevel()
        {
            // Attaches the beat key manager built in the constructor once a level has loaded.
            AddChild(m_BeatKeyManager);
        }
        
		public CBeatKeyManager GetBeatkeyManager()
        {
            return m_BeatKeyManager;
        }
        // 是否正在播放
        public bool IfDancing()
        {
            return m_bDancing;
        }
        // 设置舞蹈状态
        public void SetDancing(bool bDance)
        {
            m_bDancing = bDance;
        }
        // 当前长度(s)
        public int GetCurMusicLength()
        {
            return m_curMusicLength;
        }
        // 设置当前长度
        public void SetCurMusicLength(int secondes)
        {
            m_curMusicLength = secondes;
        }
        // 当前ID
        public int GetCurMusicID()
        {
            return m_curMusicID;
        }
        // 当前难度
        public int GetCurMusicLevel()
        {
            return m_curMusicLevel;
        }
        // 设置当前ID
        public void SetCurMusicID(int musicID)
        {
            m_curMusicID = musicID;
        }
        // 设置当前难度
        public void SetCurMusicLevel(int musicLevel)
        {
            m_curMusicLevel = musicLevel;
        }

        /// <summary>
        /// 按当前按键模式取音乐片段序列，返回当前段落对应的片段
        /// </summary>
        /// <returns></returns>
        public CAnimMusicSection GetCurMusicSection()
        {
            // Classic key mode reads the "musicSectionClassical" sequence and every other key mode
            // reads "musicSection". If the sequence is missing, the method returns null.
            ZaldaDor.Framework.Movie.CAnimSequence s = IHelp.GetMovieSystem().GetSequence(ZaldaDor.DanceMode.CDanceModeManager.KeyMode == ENUM_KEY_MODE.KEY_MODE_CLASSICS ? "musicSectionClassical" : "musicSection");
            if (s == null)
            {
                return null;
            }

            // The index comes from the play mode instance chosen by CDanceModeManager. It is -1
            // before the first TriggerNewSection. If the node at that index is not a
            // CAnimMusicSection, the `as` cast yields null.
            int index = CDanceModeManager.GetDanceModeIns().GetSectionIndex();
            return s.GetNode(index) as CAnimMusicSection;
        }

        /// <summary>
        /// 索引->点击位置的转换
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int IndexToPos(int index)
        {
            // Fixed mapping from key index to click position: 0→2, 1→0, 2→1 and 3→3. Any other
            // index, including negative ones, gives -1.
            switch (index)
            {
                case 0: return 2;
                case 1: return 0;
                case 2: return 1;
                case 3: return 3;
            }
            return -1;
        }

        protected override void OnReset()
        {
            // Only the dancing flag is cleared. The song ID, difficulty and length keep their
            // values until set again.
            m_bDancing = false;
        }
    }
}
