// The trading windows (exchange, contribution shop, integral mall): what their prefabs hold, as a
// scene's scripts ("object path:script type", paths from the prefab's name; "path:type.field=value").
using System.Linq;
using UnityEngine;

public static class CScenesTrade
{
    public static void Register()
    {
        // Diamonds to gold, from the top bar's gold button: the amount's buttons (add and subtract also held) and the exchange.
        const string Ex = "wnd_Exchange/uiRootMin/root/cellLeft/";
        EngineHost.RegisterInactivePrefab("wnd_Exchange", new string[] { "wnd_Exchange:uiExchange" }.Concat(Buttons("wnd_Exchange",
            Ex + "btnExchange0:OnBtnClickCallback", "wnd_Exchange/uiRootMin/btnClose:OnBtnClickCallback", Ex + "btnAdd:OnAdd",
            Ex + "btnSubtract:OnSubtract", Ex + "btnMax:OnClickMaxButton", Ex + "btn100:OnClickOneButton",
            Ex + "btn200:OnClickTwoButton", Ex + "btn500:OnClickFiveButton"))
            .Concat(CScenesActivities.Press(Ex + "btnAdd", "OnPress", "OnPressAdd", "wnd_Exchange")).Concat(CScenesActivities.Press(Ex + "btnAdd", "OnRelease", "OnReleaseAdd", "wnd_Exchange"))
            .Concat(CScenesActivities.Press(Ex + "btnSubtract", "OnPress", "OnPressSubtract", "wnd_Exchange"))
            .Concat(CScenesActivities.Press(Ex + "btnSubtract", "OnRelease", "OnReleaseSubtract", "wnd_Exchange")).ToArray());
        // The guild's contribution shop (from the guild's shop button): goods two to a row, each bought with its buy
        // button through the amount window (props) or the window's own confirm (clothes).
        const string Contri = "wnd_ContriShop", Row = "contriShopCell";
        EngineHost.RegisterInactivePrefab(Contri, new string[] { Contri + ":uiContriShop", Contri + "/Panel/PanelList:DMListView",
            Contri + "/Panel/PanelList:DMListView.m_childPath=Prefab/ui/guild/" + Row, Contri + "/Panel/PanelList:UIPanel.clipRange=0,0,900,900" }
            // The list tells the page where it was scrolled to (the page asks for more goods past three quarters).
            .Concat(CScenes.Scrolled(Contri + "/Panel/PanelList", Contri))
            .Concat(Buttons(Contri, Contri + "/bancePanel/panel/uiRootMin/btn_ok:OnClickBuy", Contri + "/bancePanel/panel/uiRootMin/btn_close:OnCloseBuy",
                Contri + "/Panel/uiRootMin/btn_return:OnClkReturn", Contri + "/Panel/uiRootMin/btn_help:OnClickHelp")).ToArray());
        EngineHost.RegisterPrefab(Row, new string[] { Row + ":DMListViewItem", Row + ":ContriShopCell" }.Concat(new string[] { "WP1", "WP2" }
            .SelectMany(c => new string[] { Row + "/" + c + ":ContriShopCellItem" }.Concat(Buttons(Row + "/" + c, Row + "/" + c + "/buy:OnClickBuy",
                Row + "/" + c + "/detail:OnClickDetail")))).ToArray());
        // The fruit machine's integral mall (from the machine's shop button): goods three to a row, each bought with
        // its button (the rows bind their own clicks).
        EngineHost.RegisterInactivePrefab("wnd_FruitMachineIntegralMall", "wnd_FruitMachineIntegralMall/anchorR/list:DMListView",
            "wnd_FruitMachineIntegralMall/anchorR/list:DMListView.m_childPath=Prefab/ui/fruitmachine/integralMallRow",
            "wnd_FruitMachineIntegralMall/anchorR/list:UIPanel.clipRange=0,0,900,900");
        EngineHost.RegisterPrefab("integralMallRow", "integralMallRow:DMListViewItem", "integralMallRow:uiIntegraMallItem");
    }

    // Buttons ("path:message"), each sending its message (with the button) to the window.
    static string[] Buttons(string wnd, params string[] buttons)
    {
        return buttons.SelectMany(b => new string[] { b.Substring(0, b.IndexOf(':')) + ":UIButtonMessage.target=" + wnd,
            b.Substring(0, b.IndexOf(':')) + ":UIButtonMessage.functionName=" + b.Substring(b.IndexOf(':') + 1) }).ToArray();
    }
}
