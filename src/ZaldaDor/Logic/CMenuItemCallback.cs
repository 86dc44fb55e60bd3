/*
 * Maps each context-menu item ID to a static handler and runs the handler for a clicked item.
 * RegisterItemCallback fills the shared dictionary once, including one entry per interaction
 * action from CInteractiveConfig. Invoke looks up the handler, records the clicked ID in _item_ID
 * and calls it. Handlers take their target from the CMenuManager singleton (userID, userName,
 * menuType) rather than from their own arguments. Many send a CDataArray whose first value is a
 * CustomClient code. The guild power actions first show a confirm box and act only in the
 * _On…ConfirmProc callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public static class CMenuItemCallback
    {
        /// <summary>
        /// Set by Invoke just before each handler runs; OnProcessAction reads it to know which
        /// interaction action was clicked. Holds MENU_ITEM_TYPE_MAX until the first successful
        /// Invoke.
        /// </summary>
        private static MenuItemID _item_ID = MenuItemID.MENU_ITEM_TYPE_MAX;
        /// <summary>
        /// Filled only by RegisterItemCallback; Dictionary.Add throws on a repeated key, so each
        /// menu ID can map to only one handler.
        /// </summary>
        private static Dictionary<MenuItemID, ItemClickCallBack> _item_call_back = new Dictionary<MenuItemID, ItemClickCallBack>();


        /// <summary>
        /// In the waiting room the target must exist as a role in the scene; its card data is
        /// requested, the card subview is opened and sent OnOpen, and the open time is recorded.
        /// Elsewhere the UI camera is asked to show the other user's card. The data and callback
        /// arguments are not read.
        /// </summary>
        public static void OnProcessCardCallBack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            // The handler stops here when there is no UI camera, even in the waiting-room branch,
            // which does not use the camera.
            Camera UICam = CRoot.GetInstance().GetCamera().GetUICamera();
            if (UICam == null)
            {
                return;
            }

            // Both a nonzero user ID and a non-empty name are required before anything is shown.
            if (CMenuManager.GetInstance().userID == 0
                || string.IsNullOrEmpty(CMenuManager.GetInstance().userName))
            {
                return;
            }

            if (CMenuManager.GetInstance().menuType == MainMenuType.MAIN_MENU_TYPE_WAITING_COMMON)
            {
                ZaldaDor.Framework.Scene.ISceneBaseObj curObj = IHelp.GetSceneManager().FindRoleByUserID(CMenuManager.GetInstance().userID);
                if (curObj == null)
                {
                    return;
                }

                // The card request and target are set before the window is shown and bound.
                logicCardManager.GetInstance().RequestCardInfo(CMenuManager.GetInstance().userID, true);
                logicCardManager.GetInstance().SetTarget(CMenuManager.GetInstance().userID);

                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SubViewCard);
                GameObject go = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_SubViewCard);
                // If binding fails, ShowUI has already run, so the page is shown but gets no
                // OnOpen message and SetActiveCardTime is not called.
                if (go == null)
                {
                    return;
                }
                go.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
                uiWaitingRoom.SetActiveCardTime(Time.timeSinceLevelLoad);
            }
            else
            {
                // The current page is saved as CustomReturnPage before the camera message opens a
                // different page.
                CWndController.GetInstance().CustomReturnPage = CWndController.GetInstance().ActivePage;
                // The target user ID travels as the SendMessage argument; DontRequireReceiver
                // means no error is raised when nothing handles it.
                UICam.gameObject.SendMessage("OnShowOtherCard", CMenuManager.GetInstance().userID,
                                             SendMessageOptions.DontRequireReceiver);
            }
        }

        // 聊天
        public static void OnProcessChatCallBack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            Camera UICam = CRoot.GetInstance().GetCamera().GetUICamera();
            if (UICam == null)
            {
                return;
            }

            if (CMenuManager.GetInstance().userID == 0 || string.IsNullOrEmpty(CMenuManager.GetInstance().userName))
            {
                return;
            }

            if (CMenuManager.GetInstance().menuType == MainMenuType.MAIN_MENU_TYPE_WAITING_COMMON)
            {
                ZaldaDor.Framework.Scene.ISceneBaseObj curObj = IHelp.GetSceneManager().FindRoleByUserID(CMenuManager.GetInstance().userID);
                if (curObj == null)
                {
                    return;
                }

                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat);

                WaitingRoomHelper.SetWaitingRoomUIVisible(false);

                CChatManager.GetInstance().PrivateTargetID = CMenuManager.GetInstance().userID;
                CChatManager.GetInstance().SwitchChannelForced(enumChatChannel.enumChatChannel_Private);
            }
            else
            {
                CWndController.GetInstance().CustomReturnPage = CWndController.GetInstance().ActivePage;
                UICam.gameObject.SendMessage("OnOpenPrivateChatPage", CMenuManager.GetInstance().userID,
                                             SendMessageOptions.DontRequireReceiver);
            }
        }

        // 送礼物
        public static void OnProcessGiftCallBack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0 || string.IsNullOrEmpty(CMenuManager.GetInstance().userName))
            {
                return;
            }

            CGiftManager.GetInstance().SetTarget(CMenuManager.GetInstance().userName,
                                                 CMenuManager.GetInstance().userID);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Gift);
        }

        // 加关注
        public static void OnProcessAttentionCallBack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            if (CMenuManager.GetInstance().menuType == MainMenuType.MAIN_MENU_TYPE_WAITING_COMMON)
            {
                ZaldaDor.Framework.Scene.ISceneBaseObj curObj = IHelp.GetSceneManager().FindRoleByUserID(CMenuManager.GetInstance().userID);
                if (curObj == null)
                {
                    return;
                }
            }

            // Message layout: [Add_Player_Focus code, target user ID]; Flush hands the array off
            // once filled.
            CDataArray dataUI = new CDataArray();
            dataUI.Push((int)CustomClient.CustomClient_Add_Player_Focus);
            dataUI.Push(CMenuManager.GetInstance().userID);
            dataUI.Flush();
        }

        // 取关
        public static void OnProcessDisattentionCallBack(CDataArray data, OnItemClickBefore cbBefore,
                                                         OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            CDataArray dataUI = new CDataArray();
            dataUI.Push((int)CustomClient.CustomClient_Delete_Friend);
            dataUI.Push(CFriendManager.ToServerType(CFriendManager.GetInstance().CurrentFriendType));
            dataUI.Push(CMenuManager.GetInstance().userID);
            dataUI.Flush();
        }

        // 踢出
        public static void OnProcessKickOutCallBack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            ZaldaDor.Framework.Scene.ISceneBaseObj curObj = IHelp.GetSceneManager().FindRoleByUserID(CMenuManager.GetInstance().userID);
            if (curObj == null)
            {
                return;
            }

            CDataArray dataMsg = new CDataArray();
            dataMsg.Push((int)CustomClient.CustomClient_KICKOUT_PLAYER);
            dataMsg.Push(CMenuManager.GetInstance().userID);
            dataMsg.Flush();
        }

        // 删除好友
        public static void OnProcessDeleteFriend(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            OnProcessDisattentionCallBack(data, cbBefore, cbEnd);
        }

        // 升职
        public static void OnProcessPromotion(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            CDataArray dataMsg = new CDataArray();
            if (dataMsg == null)
            {
                return;
            }

            dataMsg.Push(1);
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "guild_promotion_confirm_tip",
                                     _OnChangeGuildPowerConfirmProc, dataMsg);
        }

        // 降职
        public static void OnProcessDegrade(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            CDataArray dataMsg = new CDataArray();
            if (dataMsg == null)
            {
                return;
            }

            dataMsg.Push(2);
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "guild_demotion_confirm_tip",
                                     _OnChangeGuildPowerConfirmProc, dataMsg);
        }

        // 移交帮主
        public static void OnProcessTransfer(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "guild_transfer_confirm_tip",
                                     _OnTransferConfirmProc);
        }

        // 逐出帮派
        public static void OnProcessExpel(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, "guild_expel_confirm_tip",
                                     _OnExpelConfirmProc);
        }

        // 查看帮派
        public static void OnProcessGuildInfo(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            CDataArray dataUI = CMenuManager.GetInstance().menuParam;

            int guildID = 0;
            if (guildID == 0)
            {
                //Chat用
                CChatUserInfo chatUserInfo = CChatManager.GetInstance().GetChatUser(CMenuManager.GetInstance().userID);
                if (chatUserInfo == null)
                {
                    return;
                }
                guildID = chatUserInfo.GuildID;

                // The entry is deleted after its guild ID is read. A second click for the same
                // user finds no entry and returns early unless the user has been added to the
                // cache again.
                CChatManager.GetInstance().DeleteChatUser(chatUserInfo);
            }

            CTopListGuildInfoManager.GetInstance().OnShowGuildInfo(guildID, cbBefore, cbEnd);
        }

        // 表白
        public static void OnProcessSayLove(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            string text = string.Format(CTextHelp.GetInstance().GetText("say_love_confirm"), CMenuManager.GetInstance().userName);
            CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, text, OnSayLoveConfirmCallback);
        }

        /// <summary>
        /// On confirmation it records the target in CProfessManager, then sends [REQUEST_PROFESS
        /// code, 1, user ID]. Cancelling does nothing.
        /// </summary>
        public static void OnSayLoveConfirmCallback(bool bConfirmed, CDataArray userData)
        {
            if (bConfirmed)
            {
                CProfessManager.GetInstance().SetToUserId(CMenuManager.GetInstance().userID);
                CDataArray dataMsg = new CDataArray();
                dataMsg.Push((int)CustomClient.CustomClient_REQUEST_PROFESS);
                dataMsg.Push(1);                // 试探期
                dataMsg.Push(CMenuManager.GetInstance().userID);
                dataMsg.Flush();
            }
        }

        // 邀请加入帮派
        public static void OnProcessInviteJoinGuild(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            string message = CTextHelp.GetInstance().GetText("quick_join_guild_message");
            CGuildManager.GetInstance().InviteJoinInGuild(CMenuManager.GetInstance().userID, message);
        }

        //房主
        public static void OnProcessChangeRoomOwner(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            CDataArray dataMsg = new CDataArray();
            dataMsg.Push((int)CustomClient.CustomClient_CHANGE_ROOM_INFO);
            dataMsg.Push(7);
            dataMsg.Push(CMenuManager.GetInstance().userID);
            dataMsg.Flush();
        }

        //加唯一好友
        public static void OnProcessAddSpecialFriend(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            Debug.Log("add_special");
            CFriendManager.GetInstance().SetSpecialFriendState(CMenuManager.GetInstance().userID, true);
        }

        //减唯一好友
        public static void OnProcessRemoveSpecialFriend(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            Debug.Log("remove_special");
            CFriendManager.GetInstance().SetSpecialFriendState(CMenuManager.GetInstance().userID, false);
        }

        //邀请互动
        public static void OnProcessDoInteraction(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_InterActive);
        }

        //互动动作
        public static void OnProcessAction(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            enumMemberLevel need_level = CInteractiveConfig.GetInstance().GetActionLevel((int)_item_ID);
            int level = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);

            if ((int)need_level <= level)
            {
                CInteractiveManager.GetInstance().OnSendInteractionMsg(((int)_item_ID).ToString(), 0);
            }
            else
            {
                CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText("interactive_action_forbidden", "???"), OnMsgBoxClk);
            }
        }

        /// <summary>
        /// Confirming the forbidden-action box requests membership info and opens the member page.
        /// </summary>
        private static void OnMsgBoxClk(bool isConfirmed, CDataArray userData)
        {
            if (isConfirmed)
            {
                MemberManager.GetInstance().RequestMemberInfo();
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Member);
            }
        }

        //家族评测
        public static void OnProcessFamilyPing(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (CMenuManager.GetInstance().userID == 0)
            {
                return;
            }

            long nOtherUserID = CMenuManager.GetInstance().userID;
            CFamilyManager.GetInstance().RequsetPingData(nOtherUserID);
        }

        //加入黑名单
        public static void OnProcessAddBlack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            CFriendManager.GetInstance().RequestAddBlackUser(CMenuManager.GetInstance().userID);
        }

        //删除黑名单
        public static void OnProcessDeleteBlack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            CFriendManager.GetInstance().RequestDeleteBlackUser(CMenuManager.GetInstance().userID);
        }

        /// <summary>
        /// op is the int at index 0, defaulting to 0 if absent: 1 comes from OnProcessPromotion and
        /// 2 from OnProcessDegrade. The target is read at confirm time, not when the box opened.
        /// </summary>
        private static void _OnChangeGuildPowerConfirmProc(bool result, CDataArray data)
        {
            if (result)
            {
                int op = data.GetInt(0, 0);
                CGuildManager.GetInstance().DistributeGuildRight(CMenuManager.GetInstance().userID, op);
            }
        }

        private static void _OnTransferConfirmProc(bool result, CDataArray data)
        {
            if (result)
            {
                CGuildManager.GetInstance().TransferGuildOwner(CMenuManager.GetInstance().userID);
            }
        }

        private static void _OnExpelConfirmProc(bool result, CDataArray data)
        {
            if (result)
            {
                CGuildManager.GetInstance().ExpelGuildMember(CMenuManager.GetInstance().userID);
            }
        }


        /// <summary>
        /// Returns false when the ID is unregistered or maps to a null delegate; otherwise it runs
        /// the handler and returns true. True means only that a handler ran, because handlers
        /// return silently on failed guards.
        /// </summary>
        public static bool Invoke(MenuItemID item_id, CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            if (!_item_call_back.ContainsKey(item_id))
            {
                return false;
            }
            ItemClickCallBack itemCallBack = null;
            _item_call_back.TryGetValue(item_id, out itemCallBack);
            if (itemCallBack == null)
            {
                return false;
            }
            // Must be set before the call, because OnProcessAction depends on it.
            _item_ID = item_id;
            itemCallBack(data, cbBefore, cbEnd);
            return true;
        }


        /// <summary>
        /// Must run before any Invoke, and only once. A second call, a config action ID that equals
        /// a fixed menu ID, or a repeated action ID makes Add throw ArgumentException.
        /// </summary>
        public static void RegisterItemCallback()
        {
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_CARD_INFO, new ItemClickCallBack(OnProcessCardCallBack));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_CHAT, new ItemClickCallBack(OnProcessChatCallBack));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_GIFT, new ItemClickCallBack(OnProcessGiftCallBack));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_ATTENTION, new ItemClickCallBack(OnProcessAttentionCallBack));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, new ItemClickCallBack(OnProcessDisattentionCallBack));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_KICK_OUT, new ItemClickCallBack(OnProcessKickOutCallBack));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_INTERACTION, new ItemClickCallBack(OnProcessDoInteraction));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, new ItemClickCallBack(OnProcessDeleteFriend));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_PROMOTION, new ItemClickCallBack(OnProcessPromotion));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_DEGRADE, new ItemClickCallBack(OnProcessDegrade));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_TRANSFER, new ItemClickCallBack(OnProcessTransfer));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_EXPEL, new ItemClickCallBack(OnProcessExpel));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_GUILD_INFO, new ItemClickCallBack(OnProcessGuildInfo));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_SAY_LOVE, new ItemClickCallBack(OnProcessSayLove));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_INVITE_JOIN_GUILD, new ItemClickCallBack(OnProcessInviteJoinGuild));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_CHANGE_ROOM_OWNER, new ItemClickCallBack(OnProcessChangeRoomOwner));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, new ItemClickCallBack(OnProcessAddSpecialFriend));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, new ItemClickCallBack(OnProcessRemoveSpecialFriend));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_FAMILY_PING, new ItemClickCallBack(OnProcessFamilyPing));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_ADD_BLACK, new ItemClickCallBack(OnProcessAddBlack));
            _item_call_back.Add(MenuItemID.MENU_ITEM_TYPE_DELETE_BLACK, new ItemClickCallBack(OnProcessDeleteBlack));

            // Each configured action ID is cast directly to MenuItemID, and every one of them maps
            // to OnProcessAction.
            List<int> InteractionList = CInteractiveConfig.GetInstance().GetActionList();
            if (InteractionList.Count != 0)
            {
                for (int i = 0; i < InteractionList.Count; ++i)
                {
                    _item_call_back.Add((MenuItemID)InteractionList[i], new ItemClickCallBack(OnProcessAction));
                }
            }

        }
    }
}
