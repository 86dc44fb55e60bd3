/*
 * One shared controller: the caller sets the item info and one listener kind, ShowUI opens the
 * amount page with the amount reset, and the page writes Amount and CashType. The page's confirm
 * and cancel buttons end in IsOnClickConfirm or OnClickCancelAndExit. Listeners stay set after
 * confirm or cancel until another setter replaces them.
 */
namespace ZaldaDor.Logic
{
    /// <summary>
    /// Opens the number picker page for one item and hands the chosen amount to the caller's buy,
    /// use or recycle listener (the last one set), or tells it the picker was closed.
    /// </summary>
    public class ChooseBuyUseNumBoxController
    {
        public delegate void OnConfirmBuyAmount(int configId, long amount, int index, int cashType);
        public delegate void OnConfirmUseAmount(int configId, long amount, int index);
        public delegate void OnconfirmRecycleAmount(int configId, int severId, int amount, bool isRecycle);
        public delegate void OnCancelAndExit();

        static ChooseBuyUseNumBoxController s_Instance;
        ChooseBuyUseBoxInfo m_BoxInfo;
        OnConfirmBuyAmount m_OnBuy;
        OnConfirmUseAmount m_OnUse;
        OnconfirmRecycleAmount m_OnRecycle;
        OnCancelAndExit m_OnCancel;

        public long Amount;
        public int CashType;

        public static ChooseBuyUseNumBoxController GetInstance()
        {
            return s_Instance ?? (s_Instance = new ChooseBuyUseNumBoxController());
        }

        public void SetOpenChooseNumBox(ChooseBuyUseBoxInfo info)
        {
            m_BoxInfo = info;
        }

        public ChooseBuyUseBoxInfo GetOpenChooseNumBox()
        {
            return m_BoxInfo;
        }

        public void SetBuyListener(OnConfirmBuyAmount onBuy, OnCancelAndExit onCancel)
        {
            SetListeners(onBuy, null, null, onCancel);
        }

        public void SetUseListener(OnConfirmUseAmount onUse, OnCancelAndExit onCancel)
        {
            SetListeners(null, onUse, null, onCancel);
        }

        public void SetRecycleListener(OnconfirmRecycleAmount onRecycle, OnCancelAndExit onCancel)
        {
            SetListeners(null, null, onRecycle, onCancel);
        }

        /// <summary>
        /// Each public setter passes nulls for the two other kinds, so setting one clears the rest
        /// and confirm never reaches a listener left from an earlier page.
        /// </summary>
        void SetListeners(OnConfirmBuyAmount onBuy, OnConfirmUseAmount onUse, OnconfirmRecycleAmount onRecycle, OnCancelAndExit onCancel)
        {
            m_OnBuy = onBuy;
            m_OnUse = onUse;
            m_OnRecycle = onRecycle;
            m_OnCancel = onCancel;
        }

        public void ShowUI()
        {
            // Reset so an amount from the last opening does not carry over.
            Amount = 0;
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Amount);
        }

        public long GetTotalValue()
        {
            // Amount times the item price, so 3 at price 50 gives 150; 0 when no item info is set.
            return m_BoxInfo == null ? 0 : Amount * m_BoxInfo.Price;
        }

        // The confirm button: the amount goes to the listener of the kind last set.
        public void IsOnClickConfirm()
        {
            if (m_BoxInfo == null)
            {
                return;
            }
            if (m_OnBuy != null)
            {
                // The index argument is always 0 here, and only the buy listener gets CashType.
                m_OnBuy(m_BoxInfo.Configid, Amount, 0, CashType);
            }
            else if (m_OnUse != null)
            {
                m_OnUse(m_BoxInfo.Configid, Amount, 0);
            }
            else if (m_OnRecycle != null)
            {
                // The amount is cast to int for the recycle listener, which also gets the server
                // id and the recycle flag from the item info.
                m_OnRecycle(m_BoxInfo.Configid, m_BoxInfo.severId, (int)Amount, m_BoxInfo.isRecycle);
            }
        }

        public void OnClickCancelAndExit()
        {
            if (m_OnCancel != null)
            {
                m_OnCancel();
            }
        }
    }
}
