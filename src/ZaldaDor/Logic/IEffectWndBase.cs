/*
 * Contract for effects driven by repeated calls: IsOnShow reports whether the effect is visible,
 * TryExcute does one call's work, and ForceStop ends the effect.
 */
using UnityEngine;

namespace ZaldaDor.Logic
{
    /*!
      *  @brief 
      *  显示特效基类
      */
    public abstract class IEffectWndBase
    {

        // 特效是否正在显示

        public abstract bool IsOnShow();
        public abstract void TryExcute();
        public abstract void ForceStop();
    }
}
