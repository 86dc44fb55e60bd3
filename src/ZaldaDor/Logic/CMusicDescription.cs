namespace ZaldaDor.Logic
{
    /// <summary>
    /// One song of the music list: name, singer, tempo, star rating per difficulty and group.
    /// </summary>
    public class CMusicDescription
    {
        public int _MusicId;
        public string _MusicName = string.Empty;
        public string _Singer = string.Empty;
        public int _Bpm;
        public int _StarEasy;
        public int _StarNormal;
        public int _StarHard;
        public enumMusicArea _MusicArea;
        public bool _IfNew;
        // Kept out of every song group
        public bool _IsExcepted;
    }
}
