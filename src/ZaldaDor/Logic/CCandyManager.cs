/*
 * Tracks the player's candy count on one shared instance. SetCandyInfo overwrites the count and
 * SetGiveNum adds to it. GetCandy only sends a request, so the count changes only through the two
 * setters.
 */
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class CCandyManager
    {
        public static CCandyManager GetInstance()
        {
            if (s_Instance != null)
                return s_Instance;

            s_Instance = new CCandyManager();
            return s_Instance;
        }

        #region Public Operation
        public void SetCandyInfo(int num)
        {
            mCandyNum = num;
        }

        /// <summary>
        /// Adds rather than replaces, so a negative num lowers the count; for example, a count of
        /// 10 followed by SetGiveNum(3) gives 13.
        /// </summary>
        public void SetGiveNum(int num)
        {
            mCandyNum += num;
        }
        public void GetCandy()
        {
            var Buffer = new CDataArray();
            // The request carries only the message code; nothing else is pushed before Flush.
            Buffer.Push((int)CustomClient.CustomClient_REQUEST_GET_CANDIES);
            Debug.Log("send request get candy");
            Buffer.Flush();
        }
        public int GetNum()
        {
            return mCandyNum;
        }
        #endregion

        #region Private Variables
        private CCandyManager()
        { }

        private uiCandies CandiesInstance
        {
            get
            {
                if (mUICandies == null)
                {
                    GameObject instance = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_MarryCandy);
                    if (instance != null)
                        mUICandies = instance.GetComponent<uiCandies>();
                }
                return mUICandies;
            }
            set { mUICandies = value; }
        }
        #endregion

        private static CCandyManager                 s_Instance;
        private uiCandies                            mUICandies;

        private int mCandyNum;
        public bool Changed;
        public bool IsMarriySceneReady;
    }
}
