using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Friend, fan, black list, search and invite replies, handed to CFriendManager and the
    /// search and invite tables.
    /// </summary>
    public static class CCustomMsgProcFriend
    {
        // One player row: id, name, sex, level, vip level, online state, photo, lover state,
        // member level, special mark and head box.
        static CFriendInfo ReadPlayer(CDataArray msg, ref int pos, enumFriendType type)
        {
            CFriendInfo info = new CFriendInfo();
            info._FriendType = type;
            info._userID = msg.GetLong(++pos, 0);
            info._name = msg.GetWideStr(++pos, "");
            info._sex = msg.GetInt(++pos, 0);
            info._Level = msg.GetInt(++pos, 0);
            info._VipLevel = msg.GetInt(++pos, 0);
            info._OnlineState = (enumOnlineState)msg.GetInt(++pos, 0);
            info._photoHeadID = msg.GetLong(++pos, 0);
            info._isLover = msg.GetInt(++pos, 0);
            info._member_level = msg.GetInt(++pos, 0);
            info._isSpecial = 0 != msg.GetInt(++pos, 0);
            info._headbox_id = msg.GetInt(++pos, 0);
            info._IsBlack = enumFriendType.enumFriendType_Black == type;
            return info;
        }

        /// <summary>
        /// One page of a list: the server's list type, a count, then the players. A short page
        /// ends the list.
        /// </summary>
        public static void OnFriendsList(CDataArray msg)
        {
            int pos = 0;
            enumFriendType type = CFriendManager.ToClientType(msg.GetInt(++pos, 0));
            CFriendInfo[] friends = new CFriendInfo[System.Math.Max(0, msg.GetInt(++pos, 0))];
            for (int i = 0; i < friends.Length; ++i)
            {
                friends[i] = ReadPlayer(msg, ref pos, type);
            }
            CFriendManager.GetInstance().AddFriends(friends, type);
            CFriendManager.GetInstance().SetRequestOverFlag(type, friends.Length < CFriendManager.PAGE_SIZE);
        }

        /// <summary>
        /// A player who made friends with this one: the list type, then the player.
        /// </summary>
        public static void OnPushAddFriend(CDataArray msg)
        {
            int pos = 0;
            enumFriendType type = CFriendManager.ToClientType(msg.GetInt(++pos, 0));
            CFriendManager.GetInstance().AddFriend(ReadPlayer(msg, ref pos, type));
        }

        public static void OnPushSearchPlayers(CDataArray msg)
        {
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            CPlayerSearchTable.GetInstance().ClearAll();
            for (int i = 0; i < count; ++i)
            {
                CFriendInfo info = ReadPlayer(msg, ref pos, enumFriendType.enumFriendType_Max);
                info._Distance = msg.GetInt(++pos, 0);
                CPlayerSearchTable.GetInstance().Add(info);
            }
            CPlayerSearchTable.GetInstance().SetChanged(true);
        }

        public static void OnPushInvitePlayers(CDataArray msg)
        {
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            CPlayerInviteTable.GetInstance().ClearAll();
            for (int i = 0; i < count; ++i)
            {
                CPlayerInviteTable.GetInstance().Add(ReadPlayer(msg, ref pos, enumFriendType.enumFriendType_Friend));
            }
            CPlayerInviteTable.GetInstance().SetChanged(true);
        }

        /// <summary>
        /// A room invitation: the inviter's id and name, the room's main type (0, 5; 1 a wedding room), id and level; the
        /// accept/cancel box's answer goes back with this data.
        /// </summary>
        public static void OnGetInvitePlayGame(CDataArray msg)
        {
            string text = string.Format(CTextHelp.GetInstance().GetText("room_invite_tip"), msg.GetWideStr(2, ""), msg.GetInt(4, 0));
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_AcceptCancel, text, AckInvitePlayGame, msg);
        }

        // 1006: 1 accepts (0 refuses), the inviter, the room's main type and id. An accepted invitation enters the room as
        // the card's follow does (uiCardWndView.OnClkFollow).
        static void AckInvitePlayGame(bool bConfirmed, CDataArray invite)
        {
            CDataArray buffer = new CDataArray();
            buffer.Push((int)CustomClient.CustomClient_SetInvitePlayGameResult);
            buffer.Push(bConfirmed ? 1 : 0);
            buffer.Push(invite.GetLong(1, 0));
            buffer.Push(invite.GetInt(3, 0));
            buffer.Push(invite.GetInt(4, 0));
            buffer.Flush();
            if (bConfirmed && 1 == invite.GetInt(3, 0))
            {
                CMarryListManager.GetInstance().RequestEntryMarryRoom(0, 1, invite.GetInt(4, 0));
            }
            else if (bConfirmed)
            {
                CRoomMananger.GetInstance().EntryRoom(0, invite.GetInt(3, 0), invite.GetInt(5, 0), invite.GetInt(4, 0), "");
            }
        }

        /// <summary>
        /// Result (0 is done), then the player now on the black list.
        /// </summary>
        public static void OnAddBlackUser(CDataArray msg)
        {
            int pos = 0;
            if (0 == msg.GetInt(++pos, -1))
            {
                CFriendManager.GetInstance().AddFriend(ReadPlayer(msg, ref pos, enumFriendType.enumFriendType_Black));
            }
        }

        public static void OnDeleteBlackUser(CDataArray msg)
        {
            if (0 == msg.GetInt(1, -1))
            {
                CFriendManager.GetInstance().DelFriend(msg.GetLong(2, 0), enumFriendType.enumFriendType_Black);
            }
        }

        /// <summary>
        /// Result, the server's list type and the player taken off it.
        /// </summary>
        public static void OnDeleteFriend(CDataArray msg)
        {
            if (0 == msg.GetInt(1, -1))
            {
                CFriendManager.GetInstance().DelFriend(msg.GetLong(3, 0), CFriendManager.ToClientType(msg.GetInt(2, 0)));
            }
        }

        public static void OnFriendPropertyChanged(CDataArray msg)
        {
            CFriendManager.GetInstance().SetFriendProperty(msg.GetLong(1, 0), msg.GetWideStr(2, ""), msg.GetInt(3, 0));
        }

        public static void OnFriendChangeState(CDataArray msg)
        {
            CFriendManager.GetInstance().SetFriendState(msg.GetLong(1, 0), (enumOnlineState)msg.GetInt(2, 0));
        }

        /// <summary>
        /// The server's list type, the friend and the operation (0 marks special).
        /// </summary>
        public static void OnAttentionFriendResult(CDataArray msg)
        {
            CFriendManager.GetInstance().RefreshAttentionState(CFriendManager.ToClientType(msg.GetInt(1, 0)), msg.GetLong(2, 0), msg.GetInt(3, 0));
        }
    }
}
