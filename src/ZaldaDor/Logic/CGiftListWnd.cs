/*
 * Keeps the arguments for one gift-list page in a lazily created singleton and then asks the
 * window controller to show that page. The page reads the mode, description and award list back
 * through the read-only properties. OpenGiftListWnd must therefore run before the page reads them.
 * OnAcceptAward hands the stored callback data to the stored callback. ClearData restores the
 * defaults, and the constructor calls it so a new instance starts from them.
 */
using ZaldaDor.Framework.Level;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor;



namespace ZaldaDor.Logic
{
    public class CGiftListWnd
    {
        private enumGiftListMode m_mode;
        private string m_desc;
        private CAwardList m_awardArr;
        private CDataArray m_callbackData;
        private OnAccetpGiftsCallback m_acceptCallback;

        private static CGiftListWnd s_instance;
        public static CGiftListWnd GetInstance() {
            if (s_instance == null) {
                s_instance = new CGiftListWnd();
            }

            return s_instance;
        }

        
        protected CGiftListWnd()
        {
            ClearData();
        }

        /// <summary>
        /// Each call overwrites all five fields, so any earlier, unaccepted list and its callback
        /// are replaced.
        /// </summary>
        public void OpenGiftListWnd(enumGiftListMode mode, string desc, CAwardList giftArray, CDataArray callbackData, OnAccetpGiftsCallback callback)
        {
            m_mode = mode;
            m_desc = desc;
            m_awardArr = giftArray;
            m_callbackData = callbackData;
            m_acceptCallback = callback;

            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_GiftList);
        }

        /// <summary>
        /// Hiding the page leaves the stored fields in place; only ClearData resets them.
        /// </summary>
        public void CloseGiftListWnd()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_GiftList);
        }

        public void OnAcceptAward()
        {
            // When no callback is stored, for example after ClearData, accepting does nothing.
            if (null != m_acceptCallback)
            {
                m_acceptCallback(m_callbackData);
            }
        }

        public void ClearData()
        {
            m_mode = enumGiftListMode.enumGiftList_NoConfirm;
            m_desc = "";
            m_awardArr = null;
            m_callbackData = null;
            m_acceptCallback = null;
        }

        public CAwardList GiftArray
        {
            get { return m_awardArr; }
        }

        public string GiftListDesc
        {
            get { return m_desc; }
        }

        public enumGiftListMode WndMode
        {
            get { return m_mode; }
        }
    }
}
