/*
 * Keeps the songs of the music config in file order, the tempo thresholds for classic mode, the id
 * of the random placeholder entry, and an active index shared by the song browser and the
 * background player. GetCurMusicDescription uses the dance manager's song when that manager
 * exists. The step methods move the active index around the list as a ring and skip the
 * placeholder. Clear resets the list, the thresholds and the random id but leaves the active
 * index, so after a reload it may point at another song or past the end until it is set again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The music list from text/musicCfg, in file order, with the song now active. One entry
    /// flagged random stands for "pick a song at random"; the player never plays it.
    /// </summary>
    public class CMusicManager : ITextBase
    {
        private static CMusicManager s_Instance;
        private List<CMusicDescription> m_Musics = new List<CMusicDescription>();
        // Lowest BPM of each classic-mode star after the first
        private List<int> m_ClassicalStarBpm = new List<int>();
        private int m_RandomMusicID = -1;
        private int m_ActiveIndex;

        public static CMusicManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CMusicManager();
                s_Instance.PushTask("text/musicCfg", 0);
            }
            return s_Instance;
        }

        public override void Clear()
        {
            m_Musics.Clear();
            m_ClassicalStarBpm.Clear();
            m_RandomMusicID = -1;
        }

        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement elem = node as XmlElement;
                if (elem == null)
                {
                    continue;
                }
                // A classical element is not a song: its bpm list feeds the star thresholds, and
                // nothing is added to the song list.
                if (elem.Name == "classical")
                {
                    foreach (string bpm in elem.GetAttribute("bpm").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        m_ClassicalStarBpm.Add(Convert.ToInt32(bpm));
                    }
                    continue;
                }
                CMusicDescription desc = new CMusicDescription();
                desc._MusicId = CMiscHelp.GetXmlElemInt(elem, "id", 0);
                desc._MusicName = CMiscHelp.GetXmlElemString(elem, "name", "");
                desc._Singer = CMiscHelp.GetXmlElemString(elem, "singer", "");
                desc._Bpm = CMiscHelp.GetXmlElemInt(elem, "bpm", 120);
                desc._StarEasy = CMiscHelp.GetXmlElemInt(elem, "starEasy", 1);
                desc._StarNormal = CMiscHelp.GetXmlElemInt(elem, "starNormal", 2);
                desc._StarHard = CMiscHelp.GetXmlElemInt(elem, "starHard", 3);
                desc._MusicArea = (enumMusicArea)CMiscHelp.GetXmlElemInt(elem, "area", 0);
                desc._IfNew = 0 != CMiscHelp.GetXmlElemInt(elem, "new", 0);
                desc._IsExcepted = 0 != CMiscHelp.GetXmlElemInt(elem, "excepted", 0);
                if (0 != CMiscHelp.GetXmlElemInt(elem, "random", 0))
                {
                    // If several entries carry the flag, the last one read becomes the random id,
                    // and all of them stay in the list.
                    m_RandomMusicID = desc._MusicId;
                }
                m_Musics.Add(desc);
            }
            return true;
        }

        public bool IsReady()
        {
            return m_Musics.Count > 0;
        }

        public int GetMusicCount()
        {
            return m_Musics.Count;
        }

        public int GetMusicIDByIndex(int index)
        {
            return (index >= 0 && index < m_Musics.Count) ? m_Musics[index]._MusicId : -1;
        }

        public CMusicDescription GetMusicDescription(int musicID)
        {
            return m_Musics.Find(m => m._MusicId == musicID);
        }

        // The stage's song (the dance manager's), else, before that manager is made, the player's active song
        public CMusicDescription GetCurMusicDescription()
        {
            ZaldaDor.DanceMode.CDanceManager dance = CRoot.GetInstance().GetDanceManager();
            if (null != dance)
            {
                return GetMusicDescription(dance.GetCurMusicID());
            }
            // Without a dance manager, an active index outside the list gives null.
            return (m_ActiveIndex >= 0 && m_ActiveIndex < m_Musics.Count) ? m_Musics[m_ActiveIndex] : null;
        }

        public int GetMusicIndex(int musicID)
        {
            return m_Musics.FindIndex(m => m._MusicId == musicID);
        }

        public void SetActiveMusicIndex(int index)
        {
            m_ActiveIndex = index;
        }

        public int GetRandomMusicID()
        {
            return m_RandomMusicID;
        }

        // Classic mode rates a song by its tempo: one star, plus one per threshold reached
        public int GetClassicalKeyStarCount(int bpm)
        {
            int star = 1;
            for (int i = 0; i < m_ClassicalStarBpm.Count; ++i)
            {
                // Each threshold is tested on its own, so their order does not matter: with
                // bpm="100,140", tempo 90 gives 1 star, 120 gives 2 and 150 gives 3.
                if (bpm >= m_ClassicalStarBpm[i])
                {
                    ++star;
                }
            }
            return star;
        }

        public int GetMusicDifficutyStar(int musicID, enumDifficutyLevel level)
        {
            CMusicDescription desc = GetMusicDescription(musicID);
            if (desc == null)
            {
                // An unknown song rates 0 stars.
                return 0;
            }
            switch (level)
            {
                case enumDifficutyLevel.Easy:
                    return desc._StarEasy;
                case enumDifficutyLevel.Normal:
                    return desc._StarNormal;
                case enumDifficutyLevel.Hard:
                    return desc._StarHard;
                default:
                    // Any other level, such as classic mode, is rated by tempo instead of a
                    // configured star count.
                    return GetClassicalKeyStarCount(desc._Bpm);
            }
        }

        // The background player steps through the songs, passing over the random entry
        public int GetNextPlayMusicID()
        {
            return StepPlayMusic(1);
        }

        public int GetPrePlayMusicID()
        {
            return StepPlayMusic(-1);
        }

        public int GetRandomPlayMusicID()
        {
            // Unity's integer Range leaves out its upper bound, so the step lies between 1 and
            // count minus 1, and with more than one song the first move lands on a different
            // index. Math.Max keeps the range valid when the list is empty.
            return StepPlayMusic(UnityEngine.Random.Range(1, Math.Max(1, m_Musics.Count)));
        }

        private int StepPlayMusic(int step)
        {
            int count = m_Musics.Count;
            // At most count moves are made, so the loop ends even if every entry is the random
            // placeholder.
            for (int i = 0; i < count; ++i)
            {
                // The inner modulo is negative for a backward step past the start, so count is
                // added and the modulo taken again: with 5 songs, index 0 and step -1 give (-1 +
                // 5) % 5 = 4.
                m_ActiveIndex = ((m_ActiveIndex + step) % count + count) % count;
                if (m_Musics[m_ActiveIndex]._MusicId != m_RandomMusicID)
                {
                    return m_Musics[m_ActiveIndex]._MusicId;
                }
            }
            // This is reached for an empty list or one holding only the placeholder, and the
            // active index stays where the last move put it.
            return -1;
        }
    }
}
