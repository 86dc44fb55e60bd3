/*
 * Static entry points that forward game-level requests to singletons reached through CRoot, IHelp,
 * CWalkManager and CMonoCtrllorManager. The BPM and combo queries fall back to fixed values when
 * no beat key manager exists. Around a scene change, OnLevelLoadBefore resets walking, turns the
 * walk camera on only for the waiting room, clears follow state on roles for the personal and
 * stage scenes, and then notifies the resource manager. OnLevelLoadEnd only reports that the level
 * changed.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;

/// <summary>
/// [Preserve] keeps Unity's managed code stripping from removing this class even though nothing
/// references it statically.
/// </summary>
[Preserve]
public static class CGameFuncAdapter
{
    public static void OnInitEnvironment()
    {
        // The returned instance is discarded, so this call matters only for what GetInstance does
        // when it is first reached.
        CRoot.GetInstance();
    }

    public static int GetCurMusicBpm()
    {
        var beatKeyManager = IHelp.GetBeatKeyManager();
        if (null == beatKeyManager)
        {
            // A missing beat key manager yields a default of 120 beats per minute.
            return 120;
        }

        return IHelp.GetBeatKeyManager().GetBpm();
    }

    public static int GetCurComboStep()
    {
        var beatKeyManager = IHelp.GetBeatKeyManager();
        if (null == beatKeyManager)
        {
            return 0;
        }

        return IHelp.GetBeatKeyManager().GetComboStep();
    }

    public static void PlayAudio(string resPath)
    {
        CRoot.GetInstance().GetSoundManager().PlayOnce(IHelp.GetResManager().GetAudioClip(resPath));
    }

    /// <summary>
    /// 播放指定音乐
    /// </summary>
    /// <param name="audioClip">要播放的音乐对应的音频</param>
    public static void PlayAudioClip(AudioClip audioClip)
    {
        CRoot.GetInstance().GetSoundManager().PlayOnce(audioClip);
    }

    public static bool IsHighQuality()
    {
        return CAppOSHelp.IsHighQuality();
    }

    public static Camera GetUICamera()
    {
        return IHelp.GetUICamera();
    }

    public static void Log(string logText)
    {
        IHelp.GetLogManager().LogAuto(logText);
    }

    public static void AddRootChild(ILogicBase child)
    {
        // A null child is ignored and never reaches the root.
        if (null != child)
        {
            CRoot.GetInstance().AddChild(child);
        }
    }

    /// <summary>
    /// 在即将切换场景之前做的事情（比如清空场景后台任务缓存等操作）
    /// </summary>
    /// <param name="levelName"></param>
    public static void OnLevelLoadBefore(string levelName)
    {
        CWalkManager.GetInstance().OnReset();
        // The comparison is exact and case-sensitive, so only the literal "waitingroom" turns the
        // walk camera on.
        bool isWaitingRoom = string.Equals("waitingroom", levelName);
        CWalkManager.GetInstance().GetWalkCamera().SetEnable(isWaitingRoom);
        if (string.Equals("personal", levelName) || 
            string.Equals("stage", levelName))
        {
            ISceneBaseObj role = null;
            int index = 0;
            // Indices are tried from 0 upward until GetRoleObj returns null, so the first null
            // ends the scan.
            while (null != (role = IHelp.GetSceneManager().GetRoleObj(index++)))
            {
                if(role.CheckRoleState(enumRoleState.enumWalkRole_Follow))
                    role.RemoveRoleState(enumRoleState.enumWalkRole_Follow);
            }
        }
        // The resource manager is notified last, after walk and role state have been reset.
        IHelp.GetResManager().OnBeforeSceneChanged(levelName);
    }

    /// <summary>
    /// 在切换场景已经加载完毕后做的事情（比如清空场景后台任务缓存等操作）
    /// </summary>
    /// <param name="levelName"></param>
    public static void OnLevelLoadEnd(string levelName, bool bSuccess)
    {
        // Neither levelName nor bSuccess is used, so the controllers are notified even when the
        // load failed.
        CMonoCtrllorManager.CallLevelChanged();
    }
}
