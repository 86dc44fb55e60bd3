/*
 * Names the game's scenes and wraps Unity's scene loading so that
 * CGameFuncAdapter.OnLevelLoadBefore runs before every load; the blocking load also calls
 * OnLevelLoadEnd, but the async load does not.
 */
using UnityEngine;

namespace ZaldaDor.Framework.Level
{
    /// <summary>
    /// Scene names and scene changes; the scene work before a change is done here.
    /// </summary>
    public class CLevelManager
    {
        public const string stLogin = "login";
        public const string stStage = "stage";
        public const string stPersonal = "personal";
        public const string stWaitingroom = "waitingroom";
        public const string stCharacter = "character";
        public const string stIntroduction = "introduction";
        public const string stRehearse = "rehearse";

        /// <summary>
        /// Created by GetInstance on its first call and reused after that.
        /// </summary>
        static CLevelManager s_Instance = null;

        public static CLevelManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CLevelManager();
            }
            return s_Instance;
        }

        public string loadedLevelName
        {
            get { return Application.loadedLevelName; }
        }

        public bool IsLevel(string levelName)
        {
            // The comparison is ordinal and case-sensitive, so "Stage" does not match "stage".
            return string.Equals(levelName, loadedLevelName);
        }

        // The game's work before and after a scene change (CGameFuncAdapter) runs around it.
        public void LoadLevel(string levelName)
        {
            CGameFuncAdapter.OnLevelLoadBefore(levelName);
            Application.LoadLevel(levelName);
            CGameFuncAdapter.OnLevelLoadEnd(levelName, true);
        }

        public AsyncOperation LoadLevelAsync(string levelName)
        {
            CGameFuncAdapter.OnLevelLoadBefore(levelName);
            // Gives back as soon as the load starts, with OnLevelLoadEnd not yet called; the
            // returned operation reports when the load is done.
            return Application.LoadLevelAsync(levelName);
        }
    }
}
