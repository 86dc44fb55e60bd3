/// <summary>
/// Root kinds of events; the same values as EVENT_ROOT.
/// </summary>
public enum EnumEventType
{
    DataEvent = EVENT_ROOT.EVENT_DATA,
    UIEvent = EVENT_ROOT.EVENT_UI,
    UserEvent = EVENT_ROOT.EVENT_USER,
}

/// <summary>
/// Kinds of data events, by the numbers their watchers switch on.
/// </summary>
public enum EnumDataEventType
{
    Add = 1,
    Change = 2,
    AddRange = 10,
    ChangeAll = 100,
    RemoveAll = 101,
}

/// <summary>
/// Main types of the shop and package pages, in the order of their tabs.
/// </summary>
public enum ShoworInvn
{
    ACTIVIYT,
    VIP,
    EQUIP,
    JEWELER,
    PROP,
    PERSONAL,
}

public enum Sex
{
    Boy,
    Girl,
}
