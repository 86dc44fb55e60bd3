/*
 * Adapts the item-gain window manager to the effect interface by delegating the showing state and
 * per-call work to GetItemWndManager. ForceStop hides the effect and also clears the pending
 * items, except while the "stage" level is loaded.
 */
using UnityEngine;

namespace ZaldaDor.Logic
{
    /*!
      *  @brief 
      *  物品效果显示类
      */
    public class CEffectWndCategory_Item : IEffectWndBase
    {
        public override bool IsOnShow()
        {
            return GetItemWndManager.GetInstance().IsItemEffectShowing;
        }
        public override void TryExcute()
        {
            GetItemWndManager.GetInstance().OnTryExecuteHead();
        }

        public override void ForceStop()
        {
            GetItemWndManager.GetInstance().IsItemEffectShowing = false;

            //剧情下不清除奖励
            if (!Framework.Level.CLevelManager.GetInstance().IsLevel("stage"))
            {
                GetItemWndManager.GetInstance().Clear();
            }
        }

        // 构造函数
        public CEffectWndCategory_Item()
        {
        }
    }
}
