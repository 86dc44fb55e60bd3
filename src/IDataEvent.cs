/*
 * Defines the data events that models dispatch. Each reports the DataEvent kind and names its
 * source model. Each also reports its subtype through GetDataEventType, so listeners can tell add,
 * change, add-range, change-all and remove-all apart.
 */
using System;
using ZaldaDor;

public abstract class IDataEvent : IEventBase
{
    /// <summary>
    /// 事件源
    /// 谁出发的该事件
    /// </summary>
    public IDataModel DataModel
    {
        get;
        set;
    }
    public int GetEventType()
    {
        return (int)EnumEventType.DataEvent;
    }


    /// <summary>
    /// Each subtype returns its own EnumDataEventType value, cast to int.
    /// </summary>
    public abstract int GetDataEventType();

}



/// <summary>
/// 添加一个元素事件
/// </summary>
public class CEventAddOne : IDataEvent
{
    public override int GetDataEventType()
    {
        return (int)EnumDataEventType.Add;
    }

    /// <summary>
    /// Carries the new element's list index or the new map key.
    /// </summary>
    public System.Object KeyID
    {
        get;
        set;
    }
}


/// <summary>
/// 改变一个元素事件
/// </summary>
public class CEventChangeOne : IDataEvent
{
    public override int GetDataEventType()
    {
        return (int)EnumDataEventType.Change;
    }

    /// <summary>
    /// Holds the list index, map key or property name that changed; single-value models leave it
    /// null.
    /// </summary>
    public System.Object KeyID
    {
        get;
        set;
    }
}

/// <summary>
/// 范围内增加事件
/// </summary>
public class CEventAddRange : IDataEvent
{
    /// <summary>
    /// 开始添加的 位置
    /// </summary>
    public int Start
    {
        get;
        set;
    }
    /// <summary>
    /// 添加的个数
    /// </summary>
    public int Count
    {
        get;
        set;
    }

    public override int GetDataEventType()
    {
        return (int)EnumDataEventType.AddRange;
    }
}

/// <summary>
/// 改变所有数据
/// </summary>
public class CEventChangeAll : IDataEvent
{
    public override int GetDataEventType()
    {
        return (int)EnumDataEventType.ChangeAll;
    }
}


/// <summary>
/// 移除所有元素
/// </summary>
public class CEventRemoveAll : IDataEvent
{
    public override int GetDataEventType()
    {
        return (int)EnumDataEventType.RemoveAll;
    }
}
