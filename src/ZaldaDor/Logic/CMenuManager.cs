/*
 * Builds one menu item group per menu type from the menu config, choosing the group class by type
 * so each can filter its own items, and keeps one active group for the menu UI to read. OnShowMenu
 * records the target player and parameters, picks and filters the group, then opens the menu page.
 * The page reads its items through GetMenuItemCount and GetMenuItemByIndex. OnClickItem closes the
 * page and passes the click, with the stored parameters and delegates, to CMenuItemCallback. All
 * of this state sits on the singleton, so each OnShowMenu replaces what the previous one stored.
 */
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The pop-up menu of actions on another player. Each menu type lists its items in
    /// text/menuCfg; its group hides those that do not fit the player it is opened on, and a
    /// clicked item runs the handler CMenuItemCallback holds for it.
    /// </summary>
    public class CMenuManager : ITextBase
    {
        // Menus with no rules of their own show every item
        private class CMenuPlain : CMenuItemGroup
        {
            public override void FilterItem(CDataArray param)
            {
                // Turns every item on, whatever param holds.
                SetEnableAll(true);
            }
        }

        private static CMenuManager s_Instance;
        private Dictionary<MainMenuType, CMenuItemGroup> m_Groups = new Dictionary<MainMenuType, CMenuItemGroup>();
        private CMenuItemGroup m_ActiveGroup;
        private OnItemClickBefore m_Before;
        private OnItemClickEnd m_End;

        public MainMenuType menuType;
        public MenuLevel menuLevel = MenuLevel.Menu_List_Max;
        public CDataArray menuParam;
        public long userID;
        public string userName = string.Empty;

        public static CMenuManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CMenuManager();
                // Item handlers are registered once, when the singleton is first created, before
                // the config load is queued.
                CMenuItemCallback.RegisterItemCallback();
                s_Instance.PushTask("text/menuCfg", 0);
            }
            return s_Instance;
        }

        public override void Clear()
        {
            m_Groups.Clear();
            // With no active group the menu reports no items until the next OnShowMenu picks one.
            m_ActiveGroup = null;
        }

        // <menu type="MainMenuType"><item id="MenuItemID" icon="" desc="text key" sign="0"/></menu>
        protected override bool OnLoad(XmlElement rootNode, int userData)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement menu = node as XmlElement;
                if (menu == null)
                {
                    continue;
                }
                MainMenuType type = (MainMenuType)CMiscHelp.GetXmlElemInt(menu, "type", 0);
                CMenuItemGroup group = NewGroup(type);
                foreach (XmlNode itemNode in menu.ChildNodes)
                {
                    XmlElement item = itemNode as XmlElement;
                    if (item != null)
                    {
                        MenuItemID id = (MenuItemID)CMiscHelp.GetXmlElemInt(item, "id", 0);
                        group.AddItem(id, new MenuItemUnit { item_id = id, item_icon_name = CMiscHelp.GetXmlElemString(item, "icon", ""),
                            item_desc = CMiscHelp.GetXmlElemString(item, "desc", ""), item_sign_level = CMiscHelp.GetXmlElemInt(item, "sign", 0) });
                    }
                }
                // A menu type listed twice keeps only its last menu, and the items within one menu
                // are added in file order.
                m_Groups[type] = group;
            }
            return true;
        }

        private static CMenuItemGroup NewGroup(MainMenuType type)
        {
            switch (type)
            {
                case MainMenuType.MAIN_MENU_TYPE_FRIEND: return new CMenuFriend();
                case MainMenuType.MAIN_MENU_TYPE_TOP_COMMON: return new CMenuTopCommon();
                case MainMenuType.MAIN_MENU_TYPE_MAIL: return new CMenuMail();
                case MainMenuType.MAIN_MENU_TYPE_GUILD_COMMON: return new CMenuGuildCommon();
                case MainMenuType.MAIN_MENU_TYPE_IDOL: return new CMenuIdolShow();
                case MainMenuType.MAIN_MENU_TYPE_QUALIFYING: return new CMenuQualifying();
                case MainMenuType.MAIN_MENU_TYPE_COUPLEWALL: return new CMenuCoupleWall();
                // Types without their own class fall back to CMenuPlain, which enables every item.
                default: return new CMenuPlain();
            }
        }

        /// <summary>
        /// param holds the player's id first and name second, then what the menu type reads.
        /// </summary>
        public void OnShowMenu(MainMenuType type, MenuLevel level, CDataArray param, OnItemClickBefore before = null, OnItemClickEnd end = null)
        {
            menuType = type;
            menuLevel = level;
            menuParam = param;
            // The id comes from the slot named by MAIN_MENU_PARAM_USERID and the name from slot 1,
            // so callers must fill both slots before showing the menu.
            userID = param.GetLong((int)enumMainMenuParam.MAIN_MENU_PARAM_USERID);
            userName = param.GetWideStr(1);
            m_Before = before;
            m_End = end;
            // An unconfigured type leaves m_ActiveGroup null, and the page still opens but lists
            // no items.
            m_Groups.TryGetValue(type, out m_ActiveGroup);
            if (m_ActiveGroup != null)
            {
                m_ActiveGroup.FilterItem(param);
            }
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MenuList);
        }

        public void OnHideMenu()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MenuList);
        }

        public void OnClickItem(MenuItemID itemID)
        {
            // The menu is hidden before the handler runs, so a handler that opens another menu is
            // not closed straight after. The handler receives the parameters and delegates of the
            // most recent OnShowMenu.
            OnHideMenu();
            CMenuItemCallback.Invoke(itemID, menuParam, m_Before, m_End);
        }

        public int GetMenuItemCount()
        {
            return m_ActiveGroup != null ? m_ActiveGroup.GetItemCount() : 0;
        }

        public MenuItemUnit GetMenuItemByIndex(int index)
        {
            return m_ActiveGroup != null ? m_ActiveGroup.GetItemByIndex(index) : null;
        }
    }
}
