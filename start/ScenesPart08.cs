// Part 08's windows (chat, messages, friends, guilds, couples, marriage): what their prefabs hold,
// as a scene's scripts ("object path:script type", paths from the prefab's name; "path:type.field=value").
using UnityEngine;

public static class CScenesPart08
{
    const string Chat = "wnd_Chat/Panel/anchorCenter/SubWnd_Main/root/";

    public static void Register()
    {
        EngineHost.RegisterInactivePrefab("wnd_Chat", Join(Scripts("wnd_Chat", "uiChatManager"), Scripts(Chat + "voiceInputTips", "uiVoiceInputTips"),
            Buttons("wnd_Chat", Chat + "btn_Send:OnClkSend", Chat + "Emoticon:OnClkEmoticon", Chat + "Channel/btn_Channel:OnClkChooseChannel",
                "Panel/anchorCenter/btn_Close:OnClkClosePage"),
            Join(System.Array.ConvertAll(new[] { "1/btn_Selection1", "1/btn_Selection2", "2/btn_Selection1", "2/btn_Selection2",
                "2/btn_Selection3", "3/btn_Selection1", "3/btn_Selection2", "3/btn_Selection3", "3/btn_Selection4" },
                b => Buttons("wnd_Chat", Chat + "Channel/wnd_Choose" + b + ":OnClkChangeChannel"))),
            List("wnd_Chat/anchorCenter/ChatContentList", "wnd_ChatCell")));
        EngineHost.RegisterInactivePrefab("wnd_ChatCell", "wnd_ChatCell:uiChatCellMgr", "wnd_ChatCell:DMListViewItem");
        EngineHost.RegisterInactivePrefab("wnd_ChatMe", "wnd_ChatMe:uiChatCell");
        EngineHost.RegisterInactivePrefab("wnd_ChatOther", "wnd_ChatOther:uiChatCell");
    }

    // A script on an object of the prefab, then its fields ("field=object path or text").
    static string[] Scripts(string path, string type, params string[] fields)
    {
        string[] list = new string[fields.Length + 1];
        list[0] = path + ":" + type;
        for (int i = 0; i < fields.Length; i++)
        {
            list[i + 1] = list[0] + "." + fields[i];
        }
        return list;
    }

    // Buttons of a window ("path:message", path from the window or full) whose clicks send the message to the window's scripts.
    static string[] Buttons(string wnd, params string[] buttons)
    {
        return Join(System.Array.ConvertAll(buttons, b =>
        {
            string path = b.Substring(0, b.LastIndexOf(':'));
            return Scripts(path.StartsWith(wnd + "/") ? path : wnd + "/" + path, "UIButtonMessage", "target=" + wnd, "functionName=" + b.Substring(b.LastIndexOf(':') + 1));
        }));
    }

    // A list view whose rows are made from the named prefab.
    static string[] List(string path, string row)
    {
        return Join(Scripts(path, "UIPanel"), Scripts(path, "DMListView", "m_childPath=Prefab/" + row));
    }

    static string[] Join(params string[][] lists)
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(lists, l => l));
    }
}
