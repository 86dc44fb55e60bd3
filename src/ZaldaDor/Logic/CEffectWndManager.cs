/*
 * Runs effect categories one at a time from a single per-frame update. A lazily created singleton
 * holds the categories in a fixed priority list. It skips the whole update while paused or while
 * any category is still showing. Otherwise it lets each category try to start, in list order,
 * until one begins showing. ClearAll force-stops every category, and PauseOneTick reaches currency
 * categories by their list position.
 */
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    public class CEffectWndManager
    {
        private static CEffectWndManager s_instance;
        private List<IEffectWndBase> m_listArray;
        private bool m_IsPaused;

        public static CEffectWndManager GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CEffectWndManager();
            }
            return s_instance;
        }

        private CEffectWndManager()
        {
            // The Add order below is the priority order used by OnUpdate. PauseOneTick depends on
            // the four currency entries sitting at list positions 1 to 4.
            m_listArray = new List<IEffectWndBase>();
            m_IsPaused = false;
            m_listArray.Add(new CEffectWndCategory_Level());
            m_listArray.Add(new CEffectWndCategory_Currency(enumCurrencyType.GOLD));
            m_listArray.Add(new CEffectWndCategory_Currency(enumCurrencyType.DIAMOND));
            m_listArray.Add(new CEffectWndCategory_Currency(enumCurrencyType.ENERGY));
            m_listArray.Add(new CEffectWndCategory_Currency(enumCurrencyType.BINDDIAMOND));
            m_listArray.Add(new CEffectWndCategory_Item());
            m_listArray.Add(new CEffectWndCategory_Fashion());
            m_listArray.Add(new CEffectWndCategory_Gift());
            m_listArray.Add(new CEffectWndCategory_ResetLottery());
            m_listArray.Add(new CEffectWndCategory_PveStar());
            m_listArray.Add(new CEffectWndCategory_ActivePet());
        }

        public void PauseOneTick(enumCurrencyType currencyType)
        {
            // Enum values 0 to 3 map to list positions 1 to 4; for example, value 2 gives position
            // 3, the third currency entry. Any other value is ignored.
            int index = (int)currencyType;
            if (0 <= index && 4 > index)
            {
                CEffectWndCategory_Currency currency = (CEffectWndCategory_Currency)m_listArray[index + 1];
                currency.DisableOneTick();
            }
        }

        public void Pause()
        {
            m_IsPaused = true;
        }

        public void Resume()
        {
            m_IsPaused = false;
        }

        public void OnUpdate()
        {
            if (m_IsPaused)
            {
                return;
            }

            // While any effect is still showing, no other category may start.
            for (int i = 0; i < m_listArray.Count; i++)
            {
                if (m_listArray[i].IsOnShow())
                {
                    return;
                }
            }

            for (int i = 0; i < m_listArray.Count; i++)
            {
                m_listArray[i].TryExcute();
                // Stops at the first category that begins showing, so the later ones wait for a
                // following update.
                if (m_listArray[i].IsOnShow())
                {
                    return;
                }
            }
        }

        public void ClearAll()
        {
            for (int i = 0; i < m_listArray.Count; i++)
            {
                m_listArray[i].ForceStop();
            }
        }
    }
}
