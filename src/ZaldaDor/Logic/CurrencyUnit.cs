/*
 * Tracks one currency amount for display. The first SetValue fixes both the previous and the
 * current value, later calls move only the current one, and every call raises IsChanged.
 * DisplayChangeAni opens the currency-get window and passes it the change. Destroy and
 * IsAnimationPlaying find the animation object by name under the UI camera.
 */
using System;
using ZaldaDor.Framework.Misc;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    public class CurrencyUnit
    {
        public CurrencyUnit(string path, string name)
        {
            m_PreValue = 0;
            m_CurValue = 0;
            m_IsFirstTime = true;
            m_IsChanged = false;
            m_AniPath = path;
            m_AniName = name;
            IsShowing = false;
        }

        public CurrencyUnit()
            : this("", "")
        {
        }


        /// <summary>
        /// For example, SetValue(100) then SetValue(150) leaves PreValue 100 and CurValue 150.
        /// PreValue only moves again through its setter, or on the next call after Destroy has
        /// re-armed the first-call case.
        /// </summary>
        public void SetValue( long curValue )
        {
            if( IsFirstTime )
            {
                IsFirstTime = false;
                PreValue = curValue;
                CurValue = curValue;
            }
            else
            {
                CurValue = curValue;
            }
            IsChanged = true;
        }

        /// <summary>
        /// Sends the window the three numbers joined by underscores; for example, delta 50, current
        /// 150 and type 2 give "50_150_2". Returns false when the window object could not be made.
        /// DontRequireReceiver means no error is raised if no component handles the message.
        /// </summary>
        public bool DisplayChangeAni(long deltaVal, long curVal, enumCurrencyType type)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_CurrencyGet);

            GameObject uiTemp = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_CurrencyGet);
            if( null == uiTemp )
            {
                return false;
            }

            uiTemp.SendMessage("InitCurrencyVal", String.Format("{0:D}_{1:D}_{2:D}", deltaVal, curVal, (int)type), SendMessageOptions.DontRequireReceiver);

            return true;
        }

        /// <summary>
        /// Removes the animation object if it exists and re-arms SetValue's first-call behaviour.
        /// </summary>
        public void Destroy()
        {
            GameObject ani = _GetUI(m_AniName);
            if (null != ani)
            {
                CMiscHelp.Destroy(ani);
            }

            m_IsFirstTime = true;
            IsShowing = false;
        }

        /// <summary>
        /// True only while the object exists and is active in the hierarchy.
        /// </summary>
        public bool IsAnimationPlaying
        {
            get
            {
                GameObject ani = _GetUI(m_AniName);
                if (null == ani || !ani.activeInHierarchy)
                    return false;
                return true;
            }
        }

        public long PreValue
        {
            get { return m_PreValue; }
            set { m_PreValue = value; }
        }

        public long CurValue
        {
            get { return m_CurValue; }
            set { m_CurValue = value; }
        }
        public bool IsFirstTime
        {
            get { return m_IsFirstTime; }
            set { m_IsFirstTime = value; }
        }

        public bool IsChanged
        {
            get { return m_IsChanged; }
            set { m_IsChanged = value; }
        }

        public bool IsNeedSynchData
        {
            get { return m_IsNeedSynchData; }
            set { m_IsNeedSynchData = value; }
        }
        public bool IsShowing
        {
            get;
            set;
        }

        private long m_PreValue;
        private long m_CurValue;
        private bool m_IsFirstTime;
        private bool m_IsChanged;
        private bool m_IsNeedSynchData;
        private string m_AniPath;
        private string m_AniName;

        /// <summary>
        /// Looks only under the UI camera's transform, by name. Returns null when there is no UI
        /// camera or no match.
        /// </summary>
        private static GameObject _GetUI(string name)
        {
            Camera uiCamera = IHelp.GetUICamera();
            if (null == uiCamera)
            {
                return null;
            }
            Transform ctrl = uiCamera.transform.Find(name);
            if (null == ctrl)
                return null;
            return ctrl.gameObject;
        }
    }

}
