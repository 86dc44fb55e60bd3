/*
 * Defines the effect-window categories that a central manager polls each frame. Each category has
 * three parts: IsOnShow reads a showing flag, TryExcute may start its effect, and ForceStop clears
 * the flag. Most categories simply forward to a singleton manager. The Fashion and Level
 * categories instead read the newest entry from a named property site's history and push it into
 * the manager that plays the effect.
 */
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CEffectWndCategory_Fashion : IEffectWndBase
    {
        /// <summary>
        /// The history count already handled, shared by all instances because it is static. -1
        /// means nothing has been handled yet, so the first positive count always passes the change
        /// check.
        /// </summary>
        private static int m_lastFashionSiteCount = -1;

        public override bool IsOnShow()
        {
            return FashionStarsManager.GetInstance().IsShowingEffect;
        }
        public override void TryExcute()
        {
            CPropertySite m_fashionSite;
            m_fashionSite = CPropertySiteManager.GetInstance().FindSite("Fashion");

            if (m_fashionSite != null)
            {
                int historyCount = m_fashionSite.GetPropHistoryCount();
                // Acts only when history exists and its length differs from the last one handled,
                // so ticks with no new entry do nothing. Example: counts 1, 1, 2 seed the star on
                // the first tick, do nothing on the second and report a change on the third.
                if (historyCount > 0 && historyCount != m_lastFashionSiteCount)
                {
                    m_lastFashionSiteCount = historyCount;
                    // Two or more entries mean a later value has arrived, so the newest one is
                    // reported as a possible change. A single entry is treated as the starting
                    // value.
                    if (historyCount >= 2)
                    {
                        int newValueFashionStar = m_fashionSite.GetPropData(m_fashionSite.GetPropHistoryCount() - 1).GetInt();
                        FashionStarsManager.GetInstance().IsFashionStarChanged(newValueFashionStar);
                    }
                    else
                    {
                        // Seeds the current star only once, so a later return to a one-entry
                        // history does not overwrite it.
                        if (!FashionStarsManager.GetInstance().IsInitialized)
                        {
                            FashionStarsManager.GetInstance().IsInitialized = true;
                            FashionStarsManager.GetInstance().CurrentFashionStar = m_fashionSite.GetPropData(m_fashionSite.GetPropHistoryCount() - 1).GetInt();
                        }
                    }
                }
            }
        }
        public override void ForceStop()
        {
            FashionStarsManager.GetInstance().IsShowingEffect = false;
        }
    }

    public class CEffectWndCategory_Level : IEffectWndBase
    {
        public override bool IsOnShow()
        {
            return CAniTipManager.IsShowingLevelEffect;
        }
        public override void TryExcute()
        {
            CPropertySite m_JinBiSite;
            m_JinBiSite = CPropertySiteManager.GetInstance().FindSite("Level");

            // Needs at least two history entries, so the first value recorded is never copied.
            // From then on, the newest entry becomes LevelNumber.
            if (m_JinBiSite != null && 2 <= m_JinBiSite.GetPropHistoryCount())
            {
                CAniTipManager.LevelNumber = m_JinBiSite.GetPropData(m_JinBiSite.GetPropHistoryCount() - 1).GetInt();
            }
        }
        public override void ForceStop()
        {
            CAniTipManager.IsShowingLevelEffect = false;
        }
    }

    /// <summary>
    /// 礼包协议属性驱动
    /// 在多个窗口中驱动挂件特效，但是需要集中驱动底层数据。
    /// </summary>
    public class CEffectWndCategory_Gift : IEffectWndBase
    {
        public override bool IsOnShow()
        {
            return CGiftManager.isShow;
        }
        public override void TryExcute()
        {
            CGiftManager.GetInstance().OnTryExecuteHead();
        }
        public override void ForceStop()
        {
            CGiftManager.isShow = false;
        }
    }

    public class CEffectWndCategory_ResetLottery : IEffectWndBase
    {
        public override bool IsOnShow()
        {
            return CLottery.GetInstance().IsLevelUpFxShow;
        }
        public override void TryExcute()
        {
            GameObject go = CLottery.GetInstance().GetUI();
            // Without the lottery UI object there is nothing to animate, so the call is skipped.
            if (null == go)
            {
                return;
            }
            // DontRequireReceiver stops Unity from raising an error when no component on the
            // object handles the message.
            go.SendMessage("ShowLevelUpAnimation", SendMessageOptions.DontRequireReceiver);
        }
        public override void ForceStop()
        {
            CLottery.GetInstance().IsLevelUpFxShow = false;
        }
    }

    public class CEffectWndCategory_PveStar : IEffectWndBase
    {
        public override bool IsOnShow()
        {
            return CPveManager.GetInstance().IsShowPveStar;
        }
        public override void TryExcute()
        {
            CPveManager.GetInstance().PlayAni();
        }
        public override void ForceStop()
        {
            CPveManager.GetInstance().IsShowPveStar = false;
        }
    }

    public class CEffectWndCategory_ActivePet : IEffectWndBase
    {
        public override bool IsOnShow()
        {
            return CPetManager.GetInstance().IsShowActivePet;
        }
        public override void TryExcute()
        {
            CPetManager.GetInstance().ShowActiveEffect();
        }
        public override void ForceStop()
        {
            CPetManager.GetInstance().IsShowActivePet = false;
        }
    }
}
