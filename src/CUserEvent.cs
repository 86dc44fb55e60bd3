/*
 * Gives all user events the UserEvent kind; the concrete event carries a main ID, a sub ID and an
 * arbitrary payload object set by whoever raises it.
 */
using System;

public abstract class CUserEvent : IEventBase
{
    /// <summary>
    /// 事件类型
    /// </summary>
    public int GetEventType()
    {
        return (int)EnumEventType.UserEvent;
    }
    
}



/// <summary>
/// 用来测试过渡的
/// </summary>
public class CUserEventUgly : CUserEvent
{
    public int MainID
    {
        get;
        set;
    }
    public int SubID
    {
        get;
        set;
    }

    public System.Object UserData
    {
        get;
        set;
    }
}
