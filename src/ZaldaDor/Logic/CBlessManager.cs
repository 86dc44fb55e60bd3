/*
 * Keeps the state of the marriage blessing window and computes blessing values. One shared
 * instance tracks the selected gift type, while a static send count multiplies each gift's
 * configured value in GetBless. Init hands a room id to the window component, which is fetched on
 * first use. RequestBless pushes its arguments into a CDataArray and flushes it.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CBlessManager
    {
        /// <summary>
        /// Reads the gift's value from the text table and multiplies it by the current send count.
        /// For example, a configured value of 5 with a send count of 3 gives 15. Unknown gifts
        /// return -1, and int.Parse throws if the text is not a whole number.
        /// </summary>
        public static int GetBless(enumBless gift)
        {
            int bless = 0;

            switch (gift)
            {
                case enumBless.Small_Red:
                    bless = int.Parse(CTextHelp.GetInstance().GetText("small_red_bless"));
                    return bless * s_SendCount;

                case enumBless.Big_Red:
                    bless = int.Parse(CTextHelp.GetInstance().GetText("big_red_bless"));
                    return bless * s_SendCount;

                default:
                    return -1;
            }
        }

        public static CBlessManager GetInstance()
        {
            if (s_Instance != null)
                return s_Instance;

            s_Instance = new CBlessManager();
            return s_Instance;
        }

        public void Init(int roomId)
        {
            MarryBlessInstance.Init(roomId);
        }
        public string GetTargetName()
        {
            return m_strUserName;
        }
        public void HideDetail()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Bless);
        }

        public void SetActiveGift(enumBless gift)
        {
            m_ActiveGift = gift;
        }
        public enumBless GetActiveGift()
        {
            return m_ActiveGift;
        }

        /// <summary>
        /// The count is static, so the static GetBless sees the same value, and it stays at 1 until
        /// set.
        /// </summary>
        public void SetSendCount(int newCount)
        {
            s_SendCount = newCount;
        }
        public int GetSendCount()
        {
            return s_SendCount;
        }

        //退单身丝带
        public void RequestBless(int configId, int num, int roomId)
        {
            var nBufferManager    = new CDataArray();
            // Push order sets field order in the buffer: the constant comes first, then configId,
            // num and roomId.
            nBufferManager.Push(961);
            nBufferManager.Push(configId);
            nBufferManager.Push(num);
            nBufferManager.Push(roomId);
            nBufferManager.Flush();
            IHelp.GetLogManager().Log("configId:" + configId + " num:" + num + " roomId:" + roomId);
        }
        #region Private
        //singleton
        private CBlessManager()
        {
            m_strUserName = string.Empty;
            m_ActiveGift  = enumBless.Small_Red;
        }

        /// <summary>
        /// The window component is looked up only while the field is null. If CWndController
        /// returns no object, the field stays null and the next access tries again.
        /// </summary>
        private uiMarryBless MarryBlessInstance
        {
            get
            {
                if (mUIMarryBless == null)
                {
                    GameObject instance = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_Bless);
                    if (instance != null)
                    {
                        mUIMarryBless = instance.GetComponent<uiMarryBless>();
                    }
                }
                return mUIMarryBless;
            }
            set { mUIMarryBless = value; }
        }
        #endregion
        private uiMarryBless mUIMarryBless;

        private string       m_strUserName;
        private enumBless    m_ActiveGift;

        private static CBlessManager s_Instance;
        
        private static int s_SendCount = 1;
    }
}
