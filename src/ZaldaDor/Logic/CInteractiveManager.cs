/*
 * Sends an interaction action to the player currently selected in the menu, along with a duration
 * taken from the paired animation clips. PressAction compares the action's required member level
 * with the main role's mbship_lv. If the level is allowed, it hides the interaction page and calls
 * OnSendInteractionMsg. Otherwise it shows a confirm/cancel box whose confirm requests member info
 * and opens the membership page. OnSendInteractionMsg reads both roles' Sex values, fetches the
 * clip pair for the action and pushes the target id, action number, single flag and duration. One
 * lazily created instance is shared through GetInstance.
 */
using System;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.IO;

namespace ZaldaDor.Logic
{
    public class CInteractiveManager
    {
        static private CInteractiveManager s_Instance;
        static public CInteractiveManager GetInstance() 
        { 
            if(s_Instance == null)
            {
                s_Instance = new CInteractiveManager();
            }
            return s_Instance;
        }
        public void OnSendInteractionMsg(string action_id, int is_single)
        {    
            // The target is whatever user id the menu manager holds; if no scene role has that id,
            // nothing is sent.
            long otherUserId = CMenuManager.GetInstance().userID;
            ISceneBaseObj role = IHelp.GetSceneManager().FindRoleByUserID(otherUserId);
            if(null == role)
                return;

            int otherSex = role.GetNetProperty().GetInt("Sex",0);
            int mySex = IHelp.GetMainRole().GetNetProperty().GetInt("Sex",0);
            UnityEngine.AnimationClip myAnimationClip =null;
            UnityEngine.AnimationClip otherAnimationClip =null;
            
            // The other role's clip is passed before the main role's. If either clip is missing
            // for this pair of sexes, no message is sent.
            CMutualAnimManager.GetInstance().GetMutualAnimClip(action_id, mySex, otherSex, ref otherAnimationClip, ref myAnimationClip);
            if (null == myAnimationClip || null == otherAnimationClip)
                return;
            float length = null != myAnimationClip ? myAnimationClip.length : 0;
            // The duration is the longer clip plus one second, e.g. clips of 2.4 and 3.1 seconds
            // give 4.1.
            length = UnityEngine.Mathf.Max(length, null != otherAnimationClip ? otherAnimationClip.length : 0) + 1;
                        
            int nAciton = Convert.ToInt32(action_id);
            CDataArray sendData = new CDataArray();
            sendData.Push(1080);
            sendData.Push(otherUserId);
            sendData.Push(nAciton);
            sendData.Push(is_single);
            // Convert.ToInt32 rounds to the nearest integer, with ties to even, so 4.1 is sent as
            // 4 and 4.5 also as 4.
            sendData.Push(Convert.ToInt32(length));
            sendData.Flush();
        }	

        public void  PressAction(int id)
        {
            enumMemberLevel level = CInteractiveConfig.GetInstance().GetActionLevel(id);
            int mbShip = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
            // The comparison is on enum values, so the action is allowed when its required level
            // is at or below mbship_lv (default 0).
            if( level <= (enumMemberLevel)mbShip)
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_InterActive);
                GetInstance().OnSendInteractionMsg(id.ToString(), 0);
            }
            else
            {
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel,CTextHelp.GetInstance().GetText("interactive_action_forbidden","???"),OnMsgBoxClk);
            }
        }
        static void OnMsgBoxClk(bool isConfirmed, CDataArray userData)
        {
            if(isConfirmed)
            {
                MemberManager.GetInstance().RequestMemberInfo();                    
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Member);
            }
        }
        private CInteractiveManager()
        { 
            
        }


    }
}
