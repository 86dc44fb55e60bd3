/*
 * Defines menu item groups, each holding a dictionary of MenuItemUnit entries keyed by MenuItemID
 * and filled through AddItem. A concrete group's FilterItem reads menu parameters from a
 * CDataArray indexed by enumMainMenuParam and switches items on or off. GetItemCount and
 * GetItemByIndex then expose only the enabled items, by position. Most filters start from
 * SetEnableAll(true) and turn items off; the guild filter starts from all off. Shared helpers
 * decide the guild and blacklist items from the chat-user cache and the friend manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One menu entry; item_enable is the flag the filters toggle and the group accessors count.
    /// </summary>
    public class MenuItemUnit
    {
        public MenuItemID item_id             = MenuItemID.MENU_ITEM_TYPE_MAX;
        public string     item_icon_name      = "???";
        public int        item_sign_level     = 0;
        public bool       item_enable         = true;
        /// <summary>
        /// The setter stores a text key; the getter looks up its localized text on every read.
        /// </summary>
        public string item_desc
        {
            set
            {
                m_descripOrg = value;
            }
            get
            {
                return ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText(m_descripOrg);
            }
        }
        private string    m_descripOrg        = "???";
    }

    public abstract class CMenuItemGroup
    {
        /// <summary>
        /// Filled by AddItem. Index-based access follows this dictionary's enumeration order.
        /// </summary>
        protected Dictionary<MenuItemID, MenuItemUnit> _menu_item_config; 

        public CMenuItemGroup()
        {
            _menu_item_config = new Dictionary<MenuItemID, MenuItemUnit>();
        }

        public abstract void FilterItem(CDataArray param);

        public void AddItem(MenuItemID itemID, MenuItemUnit itemInfo)
        {
            // Dictionary.Add throws if the same ID is added twice to one group.
            _menu_item_config.Add(itemID, itemInfo);
        }

        public int GetItemCount()
        {
            int iCount = 0;
            foreach (var item in _menu_item_config)
            {
                if (item.Value.item_enable)
                {
                    iCount++;
                }
            }
            return iCount;
        }

        /// <summary>
        /// Counts only enabled items in enumeration order. With A enabled, B disabled and C
        /// enabled, index 0 gives A, 1 gives C, and 2 gives null. The scan is linear on every call.
        /// </summary>
        public MenuItemUnit GetItemByIndex(int index)
        {
            int iCount = 0;
            foreach (var item in _menu_item_config)
            {
                if (item.Value.item_enable)
                {
                    if (iCount == index)
                    {
                        return item.Value;
                    }
                    ++iCount;
                }
            }
            return null;
        }

        public MenuItemUnit GetItemByID(MenuItemID item_id)
        {
            MenuItemUnit itemUnit = null;
            // Returns null for an ID the group does not contain.
            _menu_item_config.TryGetValue(item_id, out itemUnit);
            return itemUnit;
        }

        /// <summary>
        /// An unregistered ID reads as disabled.
        /// </summary>
        public bool IsEnable(MenuItemID item_id)
        {
            MenuItemUnit unit = GetItemByID(item_id);
            if (unit == null)
            {
                return false;
            }
            return unit.item_enable;
        }

        public void SetEnableAll(bool enable)
        {
            foreach (var item in _menu_item_config)
            {
                item.Value.item_enable = enable;
            }
        }

        /// <summary>
        /// Silently ignores IDs the group lacks, so filters can name items that a group never
        /// added.
        /// </summary>
        public void SetEnable(MenuItemID item_id, bool enable)
        {
            MenuItemUnit unit = GetItemByID(item_id);
            if (unit == null)
            {
                return;
            }
            unit.item_enable = enable;
        }

        /// <summary>
        /// Without a cached chat user, both guild items are hidden and the chat manager is flagged
        /// to repaint the menu. If the target has a guild, only guild info shows. If the target has
        /// none but the local player's GuildId is above 0, only the invite shows. Otherwise both
        /// are hidden.
        /// </summary>
        public void CheckIsShowGuildButton(long userID)
        {
            int guildID = IHelp.GetMainRole().GetNetProperty().GetInt("GuildId", 0);
            CChatUserInfo chatInfo = CChatManager.GetInstance().GetChatUser(userID);
            if (chatInfo == null)
            {
                Debug.Log("GuildID==null");
                SetEnable(MenuItemID.MENU_ITEM_TYPE_INVITE_JOIN_GUILD, false);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_GUILD_INFO, false);
                CChatManager.GetInstance().IsNeedRePainMenu = true;
                return;
            }

            // The repaint flag is cleared on every path where the chat user was found.
            CChatManager.GetInstance().IsNeedRePainMenu = false;
            if (chatInfo.GuildID > 0)
            {
                SetEnable(MenuItemID.MENU_ITEM_TYPE_INVITE_JOIN_GUILD, false);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_GUILD_INFO, true);
                return;
            }

            if (guildID > 0)
            {
                SetEnable(MenuItemID.MENU_ITEM_TYPE_INVITE_JOIN_GUILD, true);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_GUILD_INFO, false);
                return;
            }

            SetEnable(MenuItemID.MENU_ITEM_TYPE_INVITE_JOIN_GUILD, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_GUILD_INFO, false);
        }
        /// <summary>
        /// At most one of the add-black and delete-black items is enabled, chosen by whether the
        /// friend manager already lists the user as blacklisted.
        /// </summary>
        public void CheckIsShowBlackButton(long userID)
        {
            bool isBlack = CFriendManager.GetInstance().JudgeUserBlackByID(userID);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_BLACK, !isBlack);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_BLACK, isBlack);
        }
    }

    public class CMenuFriend : CMenuItemGroup
    {
        public CMenuFriend()
            : base()
        {
        }
        /// <summary>
        /// Enables everything, applies the guild and blacklist checks, then disables items by
        /// friend page and type; later SetEnable calls override earlier ones. For example, on the
        /// list page a Focused user with isSpecialFriend 1 keeps remove-special and loses
        /// add-special.
        /// </summary>
        public override void FilterItem(CDataArray param)
        {
            enumFriendPage friendPage = (enumFriendPage)param.GetInt((int)enumMainMenuParam.MAIN_MENU_PARAM_FRIENDPAGETYPE);
            enumFriendType friendType = (enumFriendType)param.GetInt((int)enumMainMenuParam.MAIN_MENU_PARAM_FRIENDTYPE);
            int isAdaptiveTeacher = param.GetInt((int)enumMainMenuParam.MAIN_MENU_PARAM_ISADAPTIVETEACHER);
            int isSpecialFriend = param.GetInt((int)enumMainMenuParam.MAIN_MENU_PARAM_ISSPECIALFRIEND);
            long userID = param.GetLong((int)enumMainMenuParam.MAIN_MENU_PARAM_USERID);

            SetEnableAll(true); 
            CheckIsShowGuildButton(userID);
            CheckIsShowBlackButton(userID);

            if (friendPage == enumFriendPage.enumPageList)
            {
                switch (friendType)
                {
                    case enumFriendType.enumFriendType_Friend:
                        {
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_ATTENTION, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, false);

                            // For a friend flagged as adaptive teacher, both special-friend items
                            // are hidden; otherwise exactly one shows, based on the special flag.
                            if (isAdaptiveTeacher != 0)
                            {
                                SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
                                SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
                            }
                            else
                            {
                                if (isSpecialFriend != 0)
                                {
                                    SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
                                }
                                else
                                {
                                    SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
                                }
                            }
                        }
                        break;
                    case enumFriendType.enumFriendType_Focused:
                        {
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_ATTENTION, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, false);

                            if (isSpecialFriend != 0)
                            {
                                SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
                            }
                            else
                            {
                                SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
                            }
                        }
                        break;
                    case enumFriendType.enumFriendType_Fans:
                        {
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_GIFT, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
                        }
                        break;
                    // The blacklist items are not touched here; CheckIsShowBlackButton already
                    // chose between them.
                    case enumFriendType.enumFriendType_Black:
                        {
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_CHAT, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_GIFT, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_ATTENTION, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_FAMILY_PING, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_SAY_LOVE, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
                            SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, false);
                        }
                        break;
                }
            }
            else
            {
                // Any page other than the list page drops the unfollow, delete and special-friend
                // items for every friend type.
                SetEnable(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, false);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, false);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
            }
        }
    }

    public class CMenuIdolShow : CMenuItemGroup
    {
        public CMenuIdolShow()
            : base()
        {
        }
        
        /// <summary>
        /// Enables all items, applies the guild check without the blacklist check, and removes the
        /// unfollow, delete and special-friend items.
        /// </summary>
        public override void FilterItem(CDataArray param)
        {
            long userID = param.GetLong((int)enumMainMenuParam.MAIN_MENU_PARAM_USERID);

            SetEnableAll(true);
            CheckIsShowGuildButton(userID);

            SetEnable(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
        }
    }

    public class CMenuCoupleWall : CMenuItemGroup
    {
        public CMenuCoupleWall()
            : base()
        {
        }
        /// <summary>
        /// Same filtering as CMenuIdolShow: all items on, guild check applied, then unfollow,
        /// delete and special-friend items off.
        /// </summary>
        public override void FilterItem(CDataArray param)
        {
            long userID = param.GetLong((int)enumMainMenuParam.MAIN_MENU_PARAM_USERID);
            SetEnableAll(true);
            CheckIsShowGuildButton(userID);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
        }
    }

    public class CMenuQualifying : CMenuItemGroup
    {
        public CMenuQualifying()
            : base()
        {
        }
        /// <summary>
        /// Same filtering as CMenuIdolShow and CMenuCoupleWall.
        /// </summary>
        public override void FilterItem(CDataArray param)
        {
            long userID = param.GetLong((int)enumMainMenuParam.MAIN_MENU_PARAM_USERID);
            SetEnableAll(true);
            CheckIsShowGuildButton(userID);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_UNATTENTION, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_DELETE_FRIEND, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_ADD_SPECIAL, false);
            SetEnable(MenuItemID.MENU_ITEM_TYPE_REMOVE_SPECIAL, false);
        }
    }

    public class CMenuMail : CMenuItemGroup
    {
        public CMenuMail()
            : base()
        {
        }
        /// <summary>
        /// Only the guild check narrows the fully enabled set.
        /// </summary>
        public override void FilterItem(CDataArray param)
        {
            long userID = param.GetLong((int)enumMainMenuParam.MAIN_MENU_PARAM_USERID);
            SetEnableAll(true);
            CheckIsShowGuildButton(userID);
        }
    }

    public class CMenuGuildCommon : CMenuItemGroup
    {
        public CMenuGuildCommon()
            : base()
        {
        }
        /// <summary>
        /// Starts with every item off. In edit state only guild actions can appear, chosen by the
        /// pair of identities; any pair not listed leaves the menu empty. Outside edit state only
        /// card, chat, gift and follow are enabled. No guild or blacklist check is run here.
        /// </summary>
        public override void FilterItem(CDataArray param)
        {
            enumGuildIndentity nativeGuildIndentity = (enumGuildIndentity)param.GetInt((int)enumMainMenuParam.MAIN_MENU_PARAM_NATIVEGUILDINDENTITY);
            enumGuildIndentity targetGuildIndentity = (enumGuildIndentity)param.GetInt((int)enumMainMenuParam.MAIN_MENU_PARAM_TARGETGUILDINDENTITY);

            SetEnableAll(false);
            bool isEditState = CGuildManager.GetInstance().IsInEditState();
            if (isEditState)
            {
                // Here the target identity is President and the native identity is VicePresident,
                // which enables demote, transfer and expel.
                if (targetGuildIndentity == enumGuildIndentity.enumGuildIndentity_President && nativeGuildIndentity == enumGuildIndentity.enumGuildIndentity_VicePresident)
                {
                    SetEnable(MenuItemID.MENU_ITEM_TYPE_DEGRADE, true);
                    SetEnable(MenuItemID.MENU_ITEM_TYPE_TRANSFER, true);
                    SetEnable(MenuItemID.MENU_ITEM_TYPE_EXPEL, true);
                }
                else if (targetGuildIndentity == enumGuildIndentity.enumGuildIndentity_President && nativeGuildIndentity == enumGuildIndentity.enumGuildIndentity_Member)
                {
                    SetEnable(MenuItemID.MENU_ITEM_TYPE_PROMOTION, true);
                    SetEnable(MenuItemID.MENU_ITEM_TYPE_EXPEL, true);
                }
                else if (targetGuildIndentity == enumGuildIndentity.enumGuildIndentity_VicePresident && nativeGuildIndentity == enumGuildIndentity.enumGuildIndentity_Member)
                {
                    SetEnable(MenuItemID.MENU_ITEM_TYPE_EXPEL, true);
                }
            }
            else
            {
                SetEnable(MenuItemID.MENU_ITEM_TYPE_CARD_INFO, true);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_CHAT, true);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_GIFT, true);
                SetEnable(MenuItemID.MENU_ITEM_TYPE_ATTENTION, true);
            }
        }
    }

    public class CMenuTopCommon : CMenuItemGroup
    {
        public CMenuTopCommon()
            : base()
        {
        }
        /// <summary>
        /// Enables everything, then sets guild info from the top-list type: on when the type is
        /// nonzero and off when it is 0.
        /// </summary>
        public override void FilterItem(CDataArray param)
        {
            long userID = param.GetLong((int)enumMainMenuParam.MAIN_MENU_PARAM_USERID);
            SetEnableAll(true);
            int nativeTab_type = param.GetInt((int)enumMainMenuParam.MAIN_MENU_PARAM_TOP_LIST_TYPE);
            bool isEnable = (nativeTab_type == 0) ? false : true;
            SetEnable(MenuItemID.MENU_ITEM_TYPE_GUILD_INFO, isEnable);
            // This check runs last and sets GUILD_INFO on each of its paths, so its result is the
            // one that remains for that item.
            CheckIsShowGuildButton(userID);
        }
    }

}
