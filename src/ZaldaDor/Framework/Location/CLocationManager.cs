/*
 * Runs a one-shot device location request and sends the result to the server once login has
 * finished. InitLocation starts the location plugin, offers a prompt to open system settings if
 * that fails, and adds itself as a CRoot child. OnUpdate then polls the plugin state and waits
 * while it is initialising. After that it sends via TrySendMyLocation and removes itself, marks a
 * pending send to retry later, or stops and removes itself on failure. The flags m_bStarted,
 * m_bSuccess, m_bSendMyLocation and m_ReadySend carry this state between calls, and Clear resets
 * them.
 */
using ZaldaDor;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Misc;
using UnityEngine;


namespace ZaldaDor.Framework.Location
{
    public class CLocationManager : ILogicBase
    {
        public CLocationManager()
        {
            // m_bHasOpenSetting is reset only here and Clear leaves it alone, so the settings
            // prompt appears at most once per instance.
            m_bHasOpenSetting = false;
            Clear();
        }
        //-------插口-------------------
        public void Clear()
        {
            //---非法退出?-------

            if (m_bStarted && !m_bSendMyLocation)
            {
                // Location was started but never sent, so the plugin is stopped here; a completed
                // send has already stopped it.
                StopLocation();
            }            
            m_bStarted      = false;
            m_bSuccess         = false;
            m_bSendMyLocation   = false;
            m_ReadySend = false;
        }


        public void InitLocation( )
        {
            // A second call while started returns at once, so the plugin is not initialised twice
            // and the object is not added again.
            if (m_bStarted)
                return;

            m_bStarted = true;
            bool ret = CLocationPlugin.GetInstance().InitLocation( );
            // The confirm box calls back OnMsgBoxClkCallBack, which opens the settings only when
            // the user confirms.
            if( (!ret) && (!this.m_bHasOpenSetting) )
            {
                Debug.Log("InitLocation_Failed");
                this.m_bHasOpenSetting = true;
                CMsgBoxControl.GetInstance().Push(
                                    enumMsgBoxType.enumMsgBox_Confirm,
                                    CTextHelp.GetInstance().GetText("Please_Check_LBS_Setting"),
                                    this.OnMsgBoxClkCallBack,
                                    null);
            }
            // Added whether or not initialisation succeeded, so OnUpdate runs in both cases.
            CRoot.GetInstance().AddChild(this);
        }


        public  void StopLocation()
        {
            CLocationPlugin.GetInstance( ).StopLocation();
        }

        public double GetLatitude()
        {
            return CLocationPlugin.GetInstance().GetLatitude();
        }
        public double GetLongtitude()
        {
            return CLocationPlugin.GetInstance().GetLongtitude();
        }

        /// <summary>
        /// m_bSuccess becomes true the first time the plugin reports success, and only Clear resets
        /// it. TrySendMyLocation depends on it, so the flag is set only through this method.
        /// </summary>
        public enumLocationState GetState()
        {
            enumLocationState locationState = CLocationPlugin.GetInstance().GetState();
            if( enumLocationState.enumLocationStatus_Success == locationState )
            {
                this.m_bSuccess     = true;
            }
            return locationState;
        }

        //------行为-------------------
        public bool TrySendMyLocation()
        {

            // 如果已经发送过，则不再发第二次
            if (m_bSendMyLocation)
                return true;

            // 定位需要等到登录完成后再发
            if (!IfCanSendLBS())
                return false;

            // 定位成功且网络已连接时才发送
            if (m_bSuccess && CRoot.GetInstance().GetNetControl().GetNetState() >= ZaldaDor.Net.enumNetState.enumNetStateLogonLobby)
            {
                this.m_bSendMyLocation = true;
                // 定位成功后停止
                StopLocation();

                // 发包
                CDataArray pack = new CDataArray();
                // The packet holds 1009, the latitude and the longitude, pushed in that order
                // before Flush.
                pack.Push(1009);
                pack.Push(GetLatitude());
                pack.Push(GetLongtitude());
                pack.Flush();
            }
            return true;
        }

        void OpenSetting()
        {
            CLocationPlugin.GetInstance().OpenSetting();
        }
        // 主逻辑循环
        protected override void OnUpdate() 
        {
            // GetState runs first on each update so that m_bSuccess is refreshed before any send
            // attempt.
            enumLocationState locationState = GetState();
            if (enumLocationState.enumLocationStatus_Initing == locationState)
            {
                return;
            }
            // A pending send from an earlier update is retried until TrySendMyLocation returns
            // true, which it does once the login check passes.
            if (m_ReadySend)
            {
                if (TrySendMyLocation())
                {
                    m_ReadySend = false;
                    CRoot.GetInstance().RemoveChild(this);  // 发送成功，可以移除了
                    return;
                }
            }

            if (enumLocationState.enumLocationStatus_Success == locationState)
            {
                if (TrySendMyLocation())
                {
                    CRoot.GetInstance().RemoveChild(this);  // 发送成功，可以移除了
                    return;
                }
                else
                {
                    // Login has not finished yet, so the send is marked pending and the
                    // m_ReadySend branch retries it on later updates.
                    m_ReadySend = true;
                }
            }
            else if (enumLocationState.enumLocationStatus_Failed == locationState )
            {
                // 定位失败
                Debug.Log( "enumLocationStatus_Failed");
                StopLocation();
                CRoot.GetInstance().RemoveChild( this);  
            }
        }

        /// <summary>
        /// On confirm, the object is added back to CRoot before the settings open, so polling
        /// resumes.
        /// </summary>
        public void OnMsgBoxClkCallBack(bool bConfirmed, CDataArray userData)
        {
            if (bConfirmed)
            {
                CRoot.GetInstance().AddChild(this);
                this.OpenSetting();
            }
            return;
        }

        //------私有成员---------------
        private bool        m_bSendMyLocation;
        private bool        m_bHasOpenSetting;
        private bool        m_bStarted;     // 是否已经开始定位
        private bool        m_bSuccess;     // 是否定位成功了
        private bool        m_ReadySend;    // 准备发包中
        private bool IfCanSendLBS()
        {
            return ( IHelp.GetMainRole().GetNetProperty().Check( "Sex" ) );      // 取到性别，说明登录已经完成
        }
    }
}
