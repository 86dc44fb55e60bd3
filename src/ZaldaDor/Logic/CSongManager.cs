/*
 * Keeps the song-selection catalogue as a lazily created singleton made of six CSongGroup lists of
 * unique song ids. The constructor fills five of them once from CMusicManager, and OnFreshHotSong
 * rebuilds the Hot list from server replies. Requests are built as CDataArray messages: 1015 for
 * hot songs, 1501 for the player's score and 1500 for song detail. The OnFresh handlers store each
 * reply, and CurSongMyScore and CurSongDetail hand a stored reply out once and then reset it. The
 * remaining properties hold the selected groups and flags that callers read and write.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.DanceMode;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Select Song Data
    /// </summary>
    public class CSongManager
    {
        /// <summary>
        /// Ordered list of song ids with no duplicates. AddSong and Insert both ignore an id that
        /// is already present, so an existing id keeps its position. GroupId holds the array slot
        /// the manager built it for.
        /// </summary>
        public class CSongGroup
        {
            List<int> m_songList;
            int m_groupId;

            public CSongGroup(int id)
            {
                m_songList = new List<int>();
                m_groupId = id;
            }

            public int GroupId
            {
                get
                {
                    return m_groupId;
                }
                set
                {
                    m_groupId = value;
                }
            }

            public int Count
            {
                get
                {
                    return m_songList.Count;
                }
            }

            public void AddSong(int songId)
            {
                if (_IsExist(songId))
                {
                    return;
                }

                m_songList.Add(songId);
            }

            /// <summary>
            /// The index must lie in 0..Count or List.Insert throws ArgumentOutOfRangeException;
            /// the manager only ever passes 0, which is always valid.
            /// </summary>
            public void Insert(int songId, int index)
            {
                if (_IsExist(songId))
                {
                    return;
                }

                m_songList.Insert(index, songId);   
            }

            /// <summary>
            /// Uniqueness kept by AddSong and Insert means List.Remove's single removal leaves no
            /// other copy behind.
            /// </summary>
            public void Remove(int songId)
            {
                if (!_IsExist(songId))
                {
                    return;
                }

                m_songList.Remove(songId);
            }

            public void RemoveAll()
            {
                m_songList.Clear();
            }

            /// <summary>
            /// Any index outside 0..Count-1 gives -1 instead of throwing.
            /// </summary>
            public int GetSongId(int index)
            {
                if (index < 0 || index >= m_songList.Count)
                {
                    return -1;
                }

                return m_songList[index];
            }

            public int GetSongIndex(int songId)
            {
                if (!m_songList.Contains(songId))
                {
                    return -1;
                }

                return m_songList.IndexOf(songId);
            }

            /// <summary>
            /// Linear scan, so every add or insert costs time proportional to the group's size.
            /// </summary>
            private bool _IsExist(int destID)
            {
                return m_songList.Exists(delegate(int curId) { return curId == destID; });
            }
        }

        private CSongGroup[] m_groupArr;
        /// <summary>
        /// 手动选歌曲的当前分类组
        /// </summary>
        private enumSongGroup m_SelectedGroup;
        /// <summary>
        /// 选歌列表页的当前分类组
        /// </summary>
        private enumSongGroup m_SelectedSongGroup;
        /// <summary>
        /// 随机出歌范围（左下角显示图标）
        /// </summary>
        private enumRandomMusicRange m_RandomRange;
        /// <summary>
        /// Hot-list version: sent with each 1015 request and replaced from index 1 of each hot-song
        /// reply.
        /// </summary>
        private int m_version;
        /// <summary>
        /// -1 means no score reply is waiting; CurSongMyScore restores -1 after each read.
        /// </summary>
        private int m_myScore;
        /// <summary>
        /// Last song-detail reply; null until OnFreshSongDetail runs, and null again after
        /// CurSongDetail takes it.
        /// </summary>
        private CDataArray m_songDetail;
        private bool m_isNeedMoveToCurrentSong;
        private bool m_isEnableSwitchSong;

        private static CSongManager s_instance = null;

        /// <summary>
        /// Static detail version: sent with each 1500 request and updated from index 1 of each
        /// detail reply.
        /// </summary>
        private static int s_songScoreVersion = 0;

        /// <summary>
        /// Maps a random range to the group it draws from; None and any unlisted value fall back to
        /// the All group.
        /// </summary>
        public static enumSongGroup RandomMusicRangeToSongGroup(enumRandomMusicRange musicRange)
        {
            switch (musicRange)
            {
                case enumRandomMusicRange.All:
                case enumRandomMusicRange.None:
                    {
                        return enumSongGroup.enumSongGroup_All;
                    }
                case enumRandomMusicRange.Hot:
                    {
                        return enumSongGroup.enumSongGroup_Hot;
                    }
                case enumRandomMusicRange.New:
                    {
                        return enumSongGroup.enumSongGroup_New;
                    }
                case enumRandomMusicRange.CN:
                    {
                        return enumSongGroup.enumSongGroup_Chinese;
                    }
                case enumRandomMusicRange.EU:
                    {
                        return enumSongGroup.enumSongGroup_United;
                    }
                case enumRandomMusicRange.JK:
                    {
                        return enumSongGroup.enumSongGroup_Japan;
                    }
                default:
                    {
                        return enumSongGroup.enumSongGroup_All;
                    }
            }
        }
        /// <summary>
        /// get the single instance
        /// </summary>
        /// <returns></returns>
        public static CSongManager GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CSongManager();
            }

            return s_instance;
        }

        /// <summary>
        /// Builds six groups whose array index equals their id, so m_groupArr is indexed by casting
        /// enumSongGroup; the group lookups bound-check against enumSongGroup_Count, which must not
        /// exceed 6.
        /// </summary>
        private CSongManager()
        {
            m_myScore = -1;
            m_version = 0;
            m_songDetail = null;

            m_groupArr = new CSongGroup[6];
            for (int i = 0; i < 6; ++i)
            {
                m_groupArr[i] = new CSongGroup(i);
            }

            RankShow = false;
            m_isEnableSwitchSong = false;
            m_isNeedMoveToCurrentSong = false;
            IsRefreshAtOnce = false;
            m_SelectedSongGroup = enumSongGroup.enumSongGroup_All;
            ResetRandomVar();

            LoadConfig();
        }
        public bool IsNeedAutoMoveToCurrentSong()
        {
            return m_isNeedMoveToCurrentSong;
        }
        public void SetEnableAutoMoveToCurrentSong(bool bEnable)
        {
            m_isNeedMoveToCurrentSong = bEnable;
        }
        /// <summary>
        /// load catalogues for music
        /// （右侧hot功能由服务器维护，4个常规catalogues用表格）
        /// </summary>
        private void LoadConfig()
        {
            // The random-music id is kept out of the loop and inserted at the front of each
            // table-built list afterwards. Because Insert skips ids already present, leaving it
            // out first makes sure it lands at index 0 rather than staying wherever the music
            // table lists it.
            int curChart = CMusicManager.GetInstance().GetRandomMusicID();
            int count = CMusicManager.GetInstance().GetMusicCount();
            int musicId = -1;

            for (int i = 0; i < count; ++i)
            {
                musicId = CMusicManager.GetInstance().GetMusicIDByIndex(i);
                if (musicId == curChart)
                {
                    continue;
                }

                CMusicDescription musicDes = CMusicManager.GetInstance().GetMusicDescription(musicId);

                // Excepted songs join no group at all.
                if (musicDes._IsExcepted)
                {
                    continue;
                }
                m_groupArr[(int)enumSongGroup.enumSongGroup_All].AddSong(musicId);

                if (musicDes._IfNew)
                {
                    m_groupArr[(int)enumSongGroup.enumSongGroup_New].AddSong(musicId);
                }

                // A song in All may also join New and at most one area group; Other and unknown
                // areas add nothing more.
                switch (musicDes._MusicArea)
                {
                    case enumMusicArea.enumMusicArea_Other:
                        {
                                continue;
                        }
                    case enumMusicArea.enumMusicArea_CN:
                        {
                                m_groupArr[(int)enumSongGroup.enumSongGroup_Chinese].AddSong(musicId);
                                continue;
                        }
                    case enumMusicArea.enumMusicArea_EN:
                        {
                                m_groupArr[(int)enumSongGroup.enumSongGroup_United].AddSong(musicId);
                                continue;
                        }
                    case enumMusicArea.enumMusicArea_JK:
                        {
                                m_groupArr[(int)enumSongGroup.enumSongGroup_Japan].AddSong(musicId);
                                continue;
                        }
                    default: { continue; }
                }
            }

            // Hot is left out here; OnFreshHotSong empties and rebuilds it and adds the
            // random-music id itself.
            m_groupArr[(int)enumSongGroup.enumSongGroup_All].Insert(curChart, 0);
            m_groupArr[(int)enumSongGroup.enumSongGroup_New].Insert(curChart, 0);
            m_groupArr[(int)enumSongGroup.enumSongGroup_Chinese].Insert(curChart, 0);
            m_groupArr[(int)enumSongGroup.enumSongGroup_United].Insert(curChart, 0);
            m_groupArr[(int)enumSongGroup.enumSongGroup_Japan].Insert(curChart, 0);
        }

        private void RequireHotSong()
        {
            // The request is built only when the current level is "waitingroom"; otherwise the Hot
            // list keeps its previous contents.
            if (!Framework.Level.CLevelManager.GetInstance().IsLevel("waitingroom"))
            {
                return;
            }

            // Message layout: code 1015, then the known hot-list version.
            CDataArray msg = new CDataArray();
            msg.Push(1015);
            msg.Push(m_version);

            msg.Flush();
        }

        /// <summary>
        /// Reply layout: index 1 holds the version, indices 2 to Count-1 hold song ids, and index 0
        /// is not read. For example, a reply with Count 5 sets m_version from index 1 and reads ids
        /// from indices 2, 3 and 4 (total = 3). Negative ids are dropped, and duplicates collapse
        /// through AddSong.
        /// </summary>
        public void OnFreshHotSong(CDataArray hotSong)
        {
            m_groupArr[(int)enumSongGroup.enumSongGroup_Hot].RemoveAll();

            int i = 0;
            int id = -1;

            m_version = hotSong.GetInt(++i, -1);
            for (int total = hotSong.GetCount() - 2, k = 0; k < total; ++k)
            {
                id = hotSong.GetInt(++i, -1);
                if (id >= 0)
                {
                    m_groupArr[(int)enumSongGroup.enumSongGroup_Hot].AddSong(id);
                }
            }

            // Puts the random-music id first unless the reply already listed it; in that case
            // Insert leaves it where it is.
            m_groupArr[(int)enumSongGroup.enumSongGroup_Hot].Insert(CMusicManager.GetInstance().GetRandomMusicID(), 0);

            // Signals readers that the Hot list changed; nothing in this class clears the flag.
            IsRefreshAtOnce = true;
        }

        /// <summary>
        /// Message layout: code 1501, the song id, then the difficulty, which is replaced by 10 in
        /// classic key mode.
        /// </summary>
        public void RequestMyScore(int songId, int diff)
        {
            CDataArray msg = new CDataArray();
            msg.Push(1501);
            msg.Push(songId);

            // 古典苦逼做的，还好要走array打包
            msg.Push(ENUM_KEY_MODE.KEY_MODE_CLASSICS != CDanceModeManager.KeyMode ? diff : 10);
            msg.Flush();
        }

        public void OnFreshMyScore(CDataArray msg)
        {
            // The score sits at index 3 of the reply; 0 is the fallback passed to GetInt.
            m_myScore = msg.GetInt(3, 0);
        }

        /// <summary>
        /// Read-once: returns the stored score and resets it to -1, so a second call without a new
        /// reply gives -1.
        /// </summary>
        public int CurSongMyScore()
        {
            int score = m_myScore;
            m_myScore = -1;
            return score;
        }

        /// <summary>
        /// Message layout: code 1500, the static detail version, the song id, then the difficulty
        /// (10 in classic key mode).
        /// </summary>
        public void RequestSongDetail(int songId, int diff)
        {
            CDataArray msg = new CDataArray();
            msg.Push(1500);
            msg.Push(s_songScoreVersion);
            msg.Push(songId);

            // 古典苦逼做的，还好要走array打包
            msg.Push(ENUM_KEY_MODE.KEY_MODE_CLASSICS != CDanceModeManager.KeyMode ? diff : 10);
            msg.Flush();
        }

        public void OnFreshSongDetail(CDataArray msg)
        {
            // Keeps the whole reply for CurSongDetail and takes the version from index 1 for the
            // next request.
            m_songDetail = msg;
            s_songScoreVersion = msg.GetInt(1, 0);

            RankShow = true;
        }

        /// <summary>
        /// Read-once like CurSongMyScore: a second call returns null until another detail reply is
        /// stored.
        /// </summary>
        public CDataArray CurSongDetail()
        {
            CDataArray song = m_songDetail;
            m_songDetail = null;
            return song;
        }

        #region Data Access
        /// <summary>
        /// A group index outside 0..enumSongGroup_Count-1 returns 0, so an unknown group reads as
        /// empty.
        /// </summary>
        public int GetGroupSize(int groupIdx)
        {
            if (groupIdx < 0 || groupIdx >= (int)enumSongGroup.enumSongGroup_Count)
            {
                return 0;
            }

            return m_groupArr[groupIdx].Count;
        }

        /// <summary>
        /// Only the upper bound is checked here. An index at or past the group's size gives -100,
        /// which covers every non-negative index when catalogue is out of range, because that size
        /// reads as 0. A negative index in a valid catalogue reaches CSongGroup.GetSongId and
        /// yields -1.
        /// </summary>
        public int GetSongId(int catalogue, int index)
        {
            if (index >= GetGroupSize(catalogue))
            {
                return -100;
            }

            return m_groupArr[catalogue].GetSongId(index);
        }

        /// <summary>
        /// Returns -1 both for an out-of-range catalogue and for a song that is not in the group.
        /// </summary>
        public int GetSongIndex(int catalogue, int songId)
        {
            if (catalogue < 0 || catalogue >= (int)enumSongGroup.enumSongGroup_Count)
            {
                return -1;
            }
            return m_groupArr[catalogue].GetSongIndex(songId);
        }
        #endregion

        /// <summary>
        /// 回归登录大厅、房间重置变量
        /// </summary>
        public void ResetRandomVar()
        {
            // Uses the property setters; because the value is All, the SelectedGroup setter sends
            // no hot-song request, including during construction.
            SelectedGroup = enumSongGroup.enumSongGroup_All;
            SelectedSongGroup = enumSongGroup.enumSongGroup_All;
            RandomRange = enumRandomMusicRange.All;
            IsRandomLocal = true;
        }
        /// <summary>
        /// 手动选歌专用
        /// </summary>
        public enumSongGroup SelectedGroup
        {
            get
            {
                return m_SelectedGroup;
            }
            set
            {
                m_SelectedGroup = value;
                // Every assignment of Hot, even when Hot is already selected, asks for a fresh hot
                // list.
                if (enumSongGroup.enumSongGroup_Hot == m_SelectedGroup)
                {
                    RequireHotSong();
                }
            }
        }
        /// <summary>
        /// 选歌专用
        /// </summary>
        public enumSongGroup SelectedSongGroup
        {
            get
            {
                return m_SelectedSongGroup;
            }
            set
            {
                m_SelectedSongGroup = value;
            }
        }
        /// <summary>
        /// 出歌用
        /// </summary>
        public enumRandomMusicRange RandomRange
        {
            get
            {
                // Derives the range from m_SelectedGroup, the reverse of
                // RandomMusicRangeToSongGroup; None comes only from values outside the six groups.
                switch (m_SelectedGroup)
                {
                    case enumSongGroup.enumSongGroup_All:
                        {
                            return enumRandomMusicRange.All;
                        }
                    case enumSongGroup.enumSongGroup_Hot:
                        {
                            return enumRandomMusicRange.Hot;
                        }
                    case enumSongGroup.enumSongGroup_New:
                        {
                            return enumRandomMusicRange.New;
                        }
                    case enumSongGroup.enumSongGroup_Chinese:
                        {
                            return enumRandomMusicRange.CN;
                        }
                    case enumSongGroup.enumSongGroup_United:
                        {
                            return enumRandomMusicRange.EU;
                        }
                    case enumSongGroup.enumSongGroup_Japan:
                        {
                            return enumRandomMusicRange.JK;
                        }
                    default: { return enumRandomMusicRange.None; }
                }
            }
            set
            {
                m_RandomRange = value;
            }
        }

        public bool IsRandomSuccess { get; set; }
        public bool IsRandomLocal { get; set; }
        public bool IsRefreshAtOnce { get; set; }
        /// <summary>
        /// Set false at construction and true by OnFreshSongDetail; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool RankShow { get; set; }
        public bool EnableSwitchSong
        {
            get
            {
                return m_isEnableSwitchSong;
            }
            set
            {
                m_isEnableSwitchSong = value;
            }
        }
    }
}
