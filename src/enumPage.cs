/// <summary>
/// Sub windows of the guild window that uiMyGuildSubWndMgr shows and hides.
/// </summary>
public enum enumPage
{
    InfoPage,
    MemberListPage,
    LogPage,
    LogListPage,
    MenuPage,
    BtnMgr,
    MyPackage,
    Count,
}
