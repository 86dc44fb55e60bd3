/*
 * Keeps two callback lists, one for the default look and one for show time, and a flag for which
 * one is active. CallShowTimeEffect or CallDefaultEffect sets the flag and then runs its list with
 * the given duration. UnRegisterAll empties both lists and goes back to default.
 */
using System;
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Switches the dance scene between its default look and show time, telling every registered
    /// view; the registrations live until the scene changes.
    /// </summary>
    public class CSceneEffectManager
    {
        private static CSceneEffectManager s_Instance;
        private List<Action<float>> m_DefaultCallbacks = new List<Action<float>>();
        private List<Action<float>> m_ShowTimeCallbacks = new List<Action<float>>();
        /// <summary>
        /// Set before the callbacks run, so a callback that asks IsInShowTime already sees the new
        /// state.
        /// </summary>
        private bool m_IsInShowTime;

        public static CSceneEffectManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CSceneEffectManager();
            }
            return s_Instance;
        }

        public void RegisterDefaultTimeCallback(Action<float> callback)
        {
            m_DefaultCallbacks.Add(callback);
        }

        public void RegisterShowTimeCallback(Action<float> callback)
        {
            m_ShowTimeCallbacks.Add(callback);
        }

        public void UnRegisterAll()
        {
            m_DefaultCallbacks.Clear();
            m_ShowTimeCallbacks.Clear();
            m_IsInShowTime = false;
        }

        public bool IsInShowTime()
        {
            return m_IsInShowTime;
        }

        public void CallShowTimeEffect(float fTimeDuration)
        {
            m_IsInShowTime = true;
            Call(m_ShowTimeCallbacks, fTimeDuration);
        }

        public void CallDefaultEffect(float fTimeDuration)
        {
            m_IsInShowTime = false;
            Call(m_DefaultCallbacks, fTimeDuration);
        }

        private static void Call(List<Action<float>> callbacks, float fTimeDuration)
        {
            // Count is read on each pass, so a callback registered during the call also runs now,
            // and one that calls UnRegisterAll ends the loop. A callback registered twice runs
            // twice.
            for (int i = 0; i < callbacks.Count; ++i)
            {
                callbacks[i](fTimeDuration);
            }
        }
    }
}
