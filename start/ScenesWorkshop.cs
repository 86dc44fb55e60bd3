// The magic workshop and title windows: what their prefabs hold, as a scene's scripts (a prefab's paths start with its name).
using System.Linq;
using UnityEngine;

public static class CScenesWorkshop
{
    const string Book = "wnd_MagicWorkShopHandBook", Choose = "wnd_MagicChooseItem", Row = "magicChooseRow", Title = "TileList",
        Wear = Title + "/TitleMenu/leftPanel/peidaiPanel/btn",
        Info = Title + "/TitleMenu/leftPanel/peidaiPanel/btn_close";

    public static void Register()
    {
        // The upgrade page's five material cells.
        EngineHost.RegisterInactivePrefab("wnd_MagicUpgrade", Enumerable.Range(1, 5).Select(i => "wnd_MagicUpgrade/uiRootMin/AdvancedMagic/icon/icon " + i + ":UpgradeMaterialCell").ToArray());
        // The picker: its sub-type buttons and its list of rows of three cells, each pressed to be chosen.
        EngineHost.RegisterInactivePrefab(Choose, Choose + "/buttonlist:DMListView", Choose + "/buttonlist:DMListView.m_childPath=Prefab/ui/avatar/btnItem",
            Choose + "/buttonlist:uiBtnList", Choose + "/PanelListView:DMListView", Choose + "/PanelListView:DMListView.m_childPath=Prefab/ui/magic/" + Row,
            Choose + "/buttonlist:UIPanel.clipRange=0,0,900,900", Choose + "/PanelListView:UIPanel.clipRange=0,0,900,600");
        EngineHost.RegisterInactivePrefab(Row, new string[] { Row + ":DMListViewItem", Row + ":uiMagicWrokShopChooseItemGroup" }
            .Concat(new string[] { "1", "2", "3" }.SelectMany(c => new string[] { Row + "/" + c + ":uiMagicWorkShopChooseItemCell", Row + "/" + c + ":UIButtonMessage",
                Row + "/" + c + ":UIButtonMessage.target=" + Row + "/" + c, Row + "/" + c + ":UIButtonMessage.functionName=OnItemPress" })).ToArray());
        // The handbook (page 114, the magic workshop's third icon): the jewels and their levels, a row chosen as the pointer picks it.
        EngineHost.RegisterInactivePrefab(Book, Book + "/Right/jewelList:DMListView", Book + "/Right/jewelList:DMListView.m_childPath=Prefab/ui/magic/jewelItem",
            Book + "/Right/jewelList:UIPanel.clipRange=0,0,300,300", Book + "/Left/Left:DMListView",
            Book + "/Left/Left:DMListView.m_childPath=Prefab/ui/magic/jewelLevelItem", Book + "/Left/Left:UIPanel.clipRange=0,0,200,600");
        EngineHost.RegisterInactivePrefab("jewelItem", "jewelItem:DMListViewItem", "jewelItem:uiJewelItem");
        EngineHost.RegisterInactivePrefab("jewelLevelItem", "jewelLevelItem:DMListViewItem", "jewelLevelItem:uiJewelLevelItem");
        // The title list (a cell clicked is looked at, the button wears it or takes it off), its close button and the
        // close of the title's detail panel.
        EngineHost.RegisterInactivePrefab(Title, Title + ":uiTitleSeletect", Title + "/ItemList/ItemDMViewList:DMListView",
            Title + "/ItemList/ItemDMViewList:DMListView.m_childPath=Prefab/ui/card/titleCell", Title + "/ItemList/ItemDMViewList:UIPanel.clipRange=0,0,900,600",
            Wear + ":UIButtonMessage", Wear + ":UIButtonMessage.target=" + Title,
            Wear + ":UIButtonMessage.functionName=OnClickWearButton", Title + "/btn_close:UIButtonMessage", Title + "/btn_close:UIButtonMessage.target=" + Title,
            Title + "/btn_close:UIButtonMessage.functionName=OnCloseTitleList", Info + ":UIButtonMessage", Info + ":UIButtonMessage.target=" + Title,
            Info + ":UIButtonMessage.functionName=OnHideInformationWnd");
        EngineHost.RegisterInactivePrefab("titleCell", "titleCell:uiTitleCell", "titleCell:UIButtonMessage", "titleCell:UIButtonMessage.target=titleCell",
            "titleCell:UIButtonMessage.functionName=OnClickTitleItem");
    }
}
