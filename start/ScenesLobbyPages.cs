// The lobby pages (first recharge, day recharge, small shop): what their prefabs hold, as a scene's
// scripts ("object path:script type", paths from the prefab's name; "path:type.field=value").
using System.Linq;
using UnityEngine;

public static class CScenesLobbyPages
{
    const string Fst = "wnd_FstRecharge", Day = "wnd_DayRecharge", Small = "wnd_SmallShop", Cell = "smallShopItemCell", Energy = "wnd_EnergyValue";

    public static void Register()
    {
        // First recharge (the lobby's btn_firstRecharge): three award units, the want/get button and the close button.
        EngineHost.RegisterInactivePrefab(Fst, new string[] { Fst + ":uiFstRechargeAward" }
            .Concat(new string[] { "baoxiang", "baoxiang1", "baoxiang2" }.SelectMany(b => Fields(Fst + "/uiRootMin/root/baoxiang/" + b, "uiAwardUnit",
                "m_resIcon=icon", "m_resName=name", "m_resCount=count")))
            .Concat(Buttons(Fst, "uiRootMin/root/bg3new:OnClickAccept", "uiRootMin/root/btn_close:OnClickToMainPage")).ToArray());
        // Day recharge (the lobby's btn_dayRecharge): award icons for one, two or three awards, the button and the close button.
        EngineHost.RegisterInactivePrefab(Day, new string[] { Day + ":uiDayRecharge" }
            .Concat(new int[] { 1, 2, 3 }.SelectMany(n => Enumerable.Range(1, n).Select(i => Day + "/uiRootMin/root/content/jiangli" + n + "/jiangli" + i + ":uiItemIcon")))
            .Concat(Buttons(Day, "uiRootMin/root/content/btn:OnClickAccept", "uiRootMin/root/btn_close:OnClickToMainPage")).ToArray());
        // Energy bought (page 28, the top bar's heart "+"): buy, get more (recharge) or OK, one of them shown by the
        // purchases left; and the close button.
        EngineHost.RegisterInactivePrefab(Energy, new string[] { Energy + ":uiEnergyValue" }
            .Concat(new string[] { "btnOK", "btnGetMore", "btnNGOK" }.Select(b => Energy + "/root/Panel/neirong/" + b + ":GameObject.activeSelf=false"))
            .Concat(Buttons(Energy, "root/Panel/neirong/btnOK:OnBtnClickCallback", "root/Panel/neirong/btnGetMore:OnBtnClickCallback",
                "root/Panel/neirong/btnNGOK:OnBtnClickCallback", "root/Panel/btnClose:OnBtnClickCallback")).ToArray());
        // The small shop (uiSmallShop, from the lobby's shop button and the package's): its limited and for-sale lists,
        // the detail window; it binds its close button itself.
        EngineHost.RegisterInactivePrefab(Small, new string[] { "LimitRoot", "ForsaleRoot" }.SelectMany(l => new string[] { Small + "/" + l + ":DMListView",
                Small + "/" + l + ":DMListView.m_childPath=Prefab/ui/avatar/" + Cell, Small + "/" + l + ":UIPanel", Small + "/" + l + ":UIPanel.clipRange=0,0,900,300" })
            .Concat(new string[] { Small + "/wnd_Detail:DetailWnd" }).ToArray());
        EngineHost.RegisterInactivePrefab(Cell, new string[] { Cell + ":DMListViewItem", Cell + ":uiSmallShopItemCell" }.Concat(Buttons(Cell, ":OnItemClickedProc",
            "root/itemUIRoot/activeRoot/Btn_shopcart:OnClkShopCart", "root/itemUIRoot/activeRoot/Btn_gift:OnClkSendGift",
            "root/itemUIRoot/activeRoot/Btn_detail:OnClickDetail")).ToArray());
    }

    // Buttons ("path:message", path under the window, empty for the window itself), each sending its message to the window.
    static string[] Buttons(string wnd, params string[] buttons)
    {
        return buttons.SelectMany(b =>
        {
            string at = (b.StartsWith(":") ? wnd : wnd + "/" + b.Substring(0, b.IndexOf(':'))) + ":UIButtonMessage";
            return new string[] { at + ".target=" + wnd, at + ".functionName=" + b.Substring(b.IndexOf(':') + 1) };
        }).ToArray();
    }

    // A script on an object and its fields ("field=child path" under the object).
    static string[] Fields(string path, string script, params string[] fields)
    {
        return new string[] { path + ":" + script }.Concat(fields.Select(f => path + ":" + script + "." + f.Replace("=", "=" + path + "/"))).ToArray();
    }
}
