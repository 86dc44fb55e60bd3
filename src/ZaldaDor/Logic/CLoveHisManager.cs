/*
 * Lazily created singleton that passes love history lists to a uiLoveHis component. It binds that
 * component from the PersonPage_LoveHis delay-bind window the first time it is needed, then caches
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;

namespace ZaldaDor.Logic
{
    public class CLoveHisManager
    {
        private uiLoveHis mUILoveHis;

        private static CLoveHisManager s_Instance;

        public static CLoveHisManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }

            s_Instance = new CLoveHisManager();

            return s_Instance;
        }

        /// <summary>
        /// When the window cannot be created, the list is dropped without error.
        /// </summary>
        public void SetLoveHisInfo(List<LoveHisData> list)
        {
            if (null != LoveHisInstance)
            {
                LoveHisInstance.SetDMListInfo(list);
            }
        }

        private CLoveHisManager()
        {
            LoveHisInstance = null;
        }

        private uiLoveHis LoveHisInstance
        {
            get
            {
                // Binding is retried on each access until it succeeds, then the cached component
                // is reused.
                if (mUILoveHis == null)
                {
                    GameObject obj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_LoveHis);
                    if (obj != null)
                    {
                        mUILoveHis = obj.GetComponent<uiLoveHis>();
                    }
                }

                return mUILoveHis;
            }

            set { mUILoveHis = value; }
        }
    }
}
