/*
 * Lazily created singleton behind the profess window. It forwards text and names to a uiProfess
 * component bound on demand from PersonPage_Profess, and sends accept or reject replies. It also
 * sends gift or boo messages aimed at the user stored by SetToUserId. Quitting asks for
 * confirmation first; the callback either closes an open view card, or hides the window and leaves
 * the room.
 */
using System;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CProfessManager
    {
        private uiProfess mUIProfess;
        private static CProfessManager s_Instance;
        /// <summary>
        /// Target of Gift and Boo; it stays 0 until SetToUserId is called.
        /// </summary>
        private Int64 mToUserId = 0;
        public static CProfessManager GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CProfessManager();
            return s_Instance;
        }
        private  CProfessManager()   
        {
        }
        /// <summary>
        /// Returns quietly when the window cannot be created.
        /// </summary>
        public void SetTxtInfo(String txt)
        {
            if (this.ProfessInstance == null)
            {
                return;
            }
            this.ProfessInstance.SetTxtInfo(txt);
        }
        public void SetProfessInfo(long toId, string toName, long fromId, string fromName)
        {
            ProfessInstance.SetProfessNames(toId, toName, fromId, fromName);
        }

        /// <summary>
        /// Sends 2 after the message id for accept and 3 for reject, then the target user id.
        /// </summary>
        public void ProfessRequest(long toUserId,bool acc)
        {
            CDataArray arry = new CDataArray();
            arry.Push((int)D2S_MSGID.D2S_MSGID_MASTER);
            if (acc) 
                arry.Push(2);
            else
                arry.Push(3);
            arry.Push(toUserId);
            arry.Flush();
        }

        /// <summary>
        /// Gift and Boo share one message id and differ only in the leading action value, 1 here
        /// and 2 in Boo. That value is followed by the type and the stored target.
        /// </summary>
        public void Gift(int type)
        {
            CDataArray arry = new CDataArray();
            
            arry.Push((int)D2S_MSGID.MSGID_SHIT);
           
            arry.Push(1);
            arry.Push(type);
            arry.Push(mToUserId);
            arry.Flush();

        }

        public void Boo(int type)
        {
            CDataArray arry = new CDataArray();

            arry.Push((int)D2S_MSGID.MSGID_SHIT);

            arry.Push(2);
            arry.Push(type);
            arry.Push(mToUserId);
            arry.Flush();
        }

        public void QuiteRoom()
        {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "waitingRoom_quit_confirm_tips", OnQuitConfirmCallBack);
        }

        private void OnQuitConfirmCallBack(bool bConfirmed, CDataArray userData)
        {
            if (false == bConfirmed)
            {
                return;
            }

            // An open SubWnd_ViewCard under the UI camera takes priority: it is destroyed and
            // nothing else happens. Otherwise the profess window is hidden. Unless the state
            // already waits for lobby login, the state is switched before the leave message is
            // sent, so a second confirm does not send it again.
            Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
            Transform viewCardTransform = null != uiCamera ? uiCamera.transform.Find("SubWnd_ViewCard") : null;
            if (null == viewCardTransform)
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Profess);
            }
            if (null != viewCardTransform)
            {
                CMiscHelp.Destroy(viewCardTransform.gameObject);
            }
            else if (enumNetState.enumNetStateWaittingLoginLobby != CRoot.GetInstance().GetNetControl().GetNetState())
            {
                CRoot.GetInstance().GetNetControl().SetNetState(enumNetState.enumNetStateWaittingLoginLobby);

                CDataArray arry = new CDataArray();
                arry.Push((int)D2S_MSGID.D2S_MSGID_ROLE_LEAVE);
                arry.Flush();
            }
            return;

        }

        private uiProfess ProfessInstance
        {
            get {
                // Binding is retried on each access until it succeeds, then the cached component
                // is reused.
                if (null == mUIProfess)
                {
                    GameObject obj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_Profess);
                    if (null != obj)
                    {
                        mUIProfess = obj.GetComponent<uiProfess>();
                    }
                }

                return mUIProfess;
            }
            set { mUIProfess = value; }
        }

        public void SetToUserId(Int64 userId)
        {
            mToUserId = userId;
        }
    }

}
