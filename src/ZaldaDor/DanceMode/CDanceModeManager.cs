
//! 舞蹈模式总管理器
namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// Stores the key mode and play mode in statics and holds one prebuilt instance per play mode.
    /// GetDanceModeIns returns the instance that matches the current play mode.
    /// </summary>
    public class CDanceModeManager
    {
        // Dance类型 SParam1
        private static ENUM_KEY_MODE      s_keyMode               = ENUM_KEY_MODE.KEY_MODE_MAX;
        /// <summary>
        /// Both modes start at their MAX value, which matches no case, so GetDanceModeIns returns
        /// the normal instance until PlayMode is set.
        /// </summary>
        private static ENUM_PLAY_MODE     s_playMode              = ENUM_PLAY_MODE.PLAY_MODE_MAX;
        private static ENUM_KEY_MODE      s_localKeyMode          = ENUM_KEY_MODE.KEY_MODE_MAX;
        private static ENUM_PLAY_MODE     s_localPlayMode         = ENUM_PLAY_MODE.PLAY_MODE_MAX;
        /// <summary>
        /// Starts true, so the first check always reports a needed change. Only the local setters
        /// set it again, and callers reset it through IsNeedChangeDanceMode.
        /// </summary>
        private static bool               s_isNeedChangeDanceMode = true;
        //舞蹈模式各类型类
        private static CDanceMode_Normal  s_insModeNormal         = new CDanceMode_Normal();
        private static CDanceMode_Heart   s_insModeHeart          = new CDanceMode_Heart();
        private static CDanceMode_Score   s_insModeScore          = new CDanceMode_Score();
        private static CDanceMode_Battle  s_insModeBattle         = new CDanceMode_Battle();

        // 获取舞蹈类型
        public static CDanceMode GetDanceModeIns()
        {
            switch (s_playMode)
            {
            case ENUM_PLAY_MODE.PLAY_MODE_NORMAL : return s_insModeNormal;
            case ENUM_PLAY_MODE.PLAY_MODE_HEART  : return s_insModeHeart;
            case ENUM_PLAY_MODE.PLAY_MODE_SCORE  : return s_insModeScore;
            case ENUM_PLAY_MODE.PLAY_MODE_BATTLE : return s_insModeBattle;
            }
            // Any play mode outside the four cases falls back to the normal instance.
            return s_insModeNormal;
        }
        // ClearAll
        public static void ClearAll()
        {
            // Clears the normal and heart instances. The score and battle instances are left as
            // they are.
            s_insModeNormal.Clear();
            s_insModeHeart.Clear();
        }

        // KeyMode
        public static ENUM_KEY_MODE KeyMode
        {
            get { return s_keyMode; }
            set
            {
                // Setting the key mode copies it to the local key mode without raising the change
                // flag. Setting the same value again does nothing.
                if (value != s_keyMode)
                {
                    s_keyMode       = value;
                    s_localKeyMode  = s_keyMode;
                }
            }
        }

        // PlayMode
        public static ENUM_PLAY_MODE PlayMode
        {
            get { return s_playMode; }
            set
            {
                if (value != s_playMode)
                {
                    s_playMode      = value;
                    s_localPlayMode = s_playMode;
                    // A real change of play mode also clears stored results through ClearAll.
                    ClearAll();
                }
            }
        }

        // Local KeyMode
        public static ENUM_KEY_MODE LocalKeyMode
        {
            get { return s_localKeyMode; }
            set 
            {
                // The local setters raise the change flag only when the value differs.
                if (value != s_localKeyMode)
                {
                    s_isNeedChangeDanceMode = true;
                    s_localKeyMode = value;
                }
            }
        }

        // Local PlayMode
        public static ENUM_PLAY_MODE LocalPlayMode
        {
            get { return s_localPlayMode; }
            set 
            {
                if (value != s_localPlayMode)
                {
                    s_isNeedChangeDanceMode = true;
                    s_localPlayMode = value;
                }
            }
        }

        // 是否需要修改DanceMode
        public static bool IsNeedChangeDanceMode
        {
            get { return s_isNeedChangeDanceMode; }
            set { s_isNeedChangeDanceMode = value; }
        }

        // 创建单个类型(SParam1)
        public static int MakeDanceMode(int keyMode, int playMode)
        {
            // Packs both modes into one number. Key mode 2 with play mode 3 gives 203. The
            // decoders recover 203/100 = 2 and 203%100 = 3. The round trip holds only while the
            // play mode is between 0 and 99.
            return keyMode * 100 + playMode;
        }

        // 读取SParam1的KeyMode
        public static ENUM_KEY_MODE GetKeyModeFromDanceMode(int danceMode)
        {
            return (ENUM_KEY_MODE)(danceMode / 100);
        }

        // 读取SParam1的PlayMode
        public static ENUM_PLAY_MODE GetPlayModeFromDanceMode(int danceMode)
        {
            return (ENUM_PLAY_MODE)(danceMode % 100);
        }
    }
}
