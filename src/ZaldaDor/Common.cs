/*
 * Holds fixed values used across the game: ID and level bounds, the config ID that separates props
 * from clothes, timings, speeds, and the text colours for broadcasts and player names.
 */
using UnityEngine;

namespace ZaldaDor
{
    /// <summary>
    /// Game-wide constants.
    /// </summary>
    public static class Common
    {
        public const int INVALID_ID = -1;
        public const int PROTECTED_LEVEL = 5;
        public const int MIN_LEVEL_NUMBER = 1;
        public const int MAX_LEVEL_NUMBER = 100;
        // Config ids from here on are clothes; lower ones are props.
        public const int MIN_CLOTH_CONFIG_ID = 10000000;
        public const int MAX_SEND_INVITED_TIMES = 3;
        public const int CLASSICAL_USER_RANDOM_KEY = 0;
        public const float SINGLE_PAGE_DEPTH = 10f;
        // Seconds.
        public const float MAX_SPEAKER_LIFE_TIME = 10f;
        public const float CHAT_REFRESH_ONLINESTATE = 60f;
        public const float NET_MESSAGE_OVER_TIME = 15f;
        // Pixels a second.
        public const float SYSTEMBROAD_ROLL_SPEED = 100f;
        // Metres a second and metres.
        public const float PET_DEFAULT_WALK_SPEED = 3f;
        public const float PET_DEFAULT_SAFE_DISTANCE = 1.5f;
        /// <summary>
        /// Vector3 and Color are structs and cannot be const, so these are static readonly fields,
        /// each built once when the class is first used.
        /// </summary>
        public static readonly Vector3 PET_DEFAULT_SHOW_POSITION = Vector3.zero;

        /// <summary>
        /// Channels run from 0 to 1, and the three-channel Color constructor sets alpha to 1.
        /// </summary>
        public static readonly Color COLOR_SYSTEM_BROADCAST = new Color(1f, 0.85f, 0.2f);
        public static readonly Color COLOR_SYSTEM_BROADCAST_RED = Color.red;
        public static readonly Color COLOR_PLAYER_BROADCAST = Color.white;
        public static readonly Color COLOR_MAIN_PLAYER = Color.green;
        public static readonly Color COLOR_MALE_PLAYER = new Color(0.4f, 0.7f, 1f);
        public static readonly Color COLOR_FEMALE_PLAYER = new Color(1f, 0.5f, 0.75f);
        public static readonly Color COLOR_GRAY = Color.gray;
    }
}
