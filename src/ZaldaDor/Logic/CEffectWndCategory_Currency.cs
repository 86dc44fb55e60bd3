/*
 * Refreshes the display of one currency each time TryExcute is called, using the CurrencyUnit
 * picked by the type given to the constructor. TryExcute acts only while the unit reports
 * IsChanged. It compares CurValue with PreValue: a rise calls DisplayChangeAni with the
 * difference, and a drop or an equal value sends the new value to the currency's logic script
 * through SendMessage. DisableOneTick makes the next rise skip the animation and fall through to
 * the direct refresh on the following call. IsOnShow and ForceStop only read and clear the unit's
 * IsShowing flag.
 */
using UnityEngine;

namespace ZaldaDor.Logic
{
    /*!
      *  @brief 
      *  数值效果显示类
      */
    public class CEffectWndCategory_Currency : IEffectWndBase
    {
        // 使效果消失一帧-让玩家看得清楚
        private bool m_bDisableOneTick;
        /// <summary>
        /// Fixed at construction, this type chooses both the CurrencyUnit returned by Currency and
        /// the message name returned by FunctionName.
        /// </summary>
        private enumCurrencyType m_CurrencyType;

        // 构造函数
        public CEffectWndCategory_Currency(enumCurrencyType type)
        {
            m_bDisableOneTick = false;
            m_CurrencyType = type;
        }

        public void DisableOneTick()
        {
            // Only a rise consumes this flag. If the next change is a drop or no change, the flag
            // stays set for a later rise.
            m_bDisableOneTick = true;
        }

        // 特效是否正在显示
        public override bool IsOnShow()
        {
            if (Currency == null)
                return false;

            return Currency.IsShowing;
        }

        // Tick执行预留接口
        public override void TryExcute()
        {
            // An unmapped type makes Currency return null, so nothing happens for it.
            if (Currency == null || !Currency.IsChanged)
            {
                return;
            }
            // 在这里判断当前数值与上次数值相比高了还是低了
            // 数值变小直接刷新 
            // 数值变大执行翻滚效果
            long nCurCurr = Currency.CurValue;
            long nPreCurr = Currency.PreValue;

            // 使其消失一帧
            if (m_bDisableOneTick && nPreCurr < nCurCurr)
            {
                m_bDisableOneTick = false;
                // 直接刷新
                Currency.PreValue = nCurCurr;
                return;
            }

            if (nPreCurr < nCurCurr)
            {
                // For example, with Pre 100 and Cur 150 this passes a delta of 50 and a final
                // value of 150.
                Currency.DisplayChangeAni(nCurCurr - nPreCurr, nCurCurr,m_CurrencyType);
                Currency.PreValue = nCurCurr;
                Currency.IsChanged = false;
            }
            else
            {
                // When no logic script is found, PreValue and IsChanged stay as they are, so the
                // same change is retried on the next call.
                MonoBehaviour behaviour = CurrencyGetManager.GetLogicScript(m_CurrencyType);
                if (null != behaviour)
                {
                    // An empty name skips the message, but the value is still recorded and
                    // IsChanged cleared. DontRequireReceiver keeps a missing handler from raising
                    // an error.
                    if(!string.IsNullOrEmpty(FunctionName))
                        behaviour.transform.SendMessage(FunctionName, nCurCurr, SendMessageOptions.DontRequireReceiver);
                    Currency.PreValue = nCurCurr;
                    Currency.IsChanged = false;
                }
            }
        }

        // 强制停止效果显示
        public override void ForceStop()
        {
            if (Currency != null)
            {
                Currency.IsShowing = false;
            }
        }

        /// <summary>
        /// Maps the type to its shared CurrencyUnit from CurrencyGetManager. Any other type yields
        /// null, which every caller here checks.
        /// </summary>
        private CurrencyUnit Currency
        {
            get
            {
                switch (m_CurrencyType)
                {
                    case enumCurrencyType.GOLD:
                        return CurrencyGetManager.Gold;
                    case enumCurrencyType.DIAMOND:
                        return CurrencyGetManager.Diamond;
                    case enumCurrencyType.ENERGY:
                        return CurrencyGetManager.Energy;
                    case enumCurrencyType.BINDDIAMOND:
                        return CurrencyGetManager.BindDiamond;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Message name matching the currency type. Any other type gets an empty string, which
        /// TryExcute treats as "send nothing".
        /// </summary>
        private string FunctionName
        {
            get
            {
                switch (m_CurrencyType)
                {
                    case enumCurrencyType.GOLD:
                        return "DirectChangeGold";
                    case enumCurrencyType.DIAMOND:
                        return "DirectChangeDiamond";
                    case enumCurrencyType.BINDDIAMOND:
                        return "DirectChangeBindDiamond";
                    case enumCurrencyType.ENERGY:
                        return "DirectChangeEnergy";
                    default:
                        return "";
                }
            }
        }
    }
}
