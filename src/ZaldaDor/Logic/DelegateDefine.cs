
/*
 * Declares which modules a name change can target, plus callback signatures. One takes a module
 * and a CDataArray, and others take nothing, a visibility flag or a MenuItemID.
 */
namespace ZaldaDor.Logic
{
    public enum enumChangeNameModule
    {
        PlayerName = 0,
        GuildName,
        PetName,
        Count,
    }

    public delegate void OnChangeNameCallback(enumChangeNameModule moduleID, CDataArray userData);

    public delegate void OnItemClickBefore();
    public delegate void OnItemClickEnd();
    public delegate void OnTipsWndVisibleChanged(bool visible);

    public delegate void OnRecieveGuide(MenuItemID id);
}
