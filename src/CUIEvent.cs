/*
 * Describes a UI event whose kind is always UIEvent; whoever raises it fills in the numeric UI
 * event ID and the target GameObject.
 */
using UnityEngine;

/// <summary>
/// 描述UI事件
/// </summary>
public class CUIEvent : IEventBase
{
    /// <summary>
    /// 事件类型
    /// </summary>
    public int GetEventType()
    {
        return (int)EnumEventType.UIEvent;
    }

    /// <summary>
    /// UI事件ID
    /// </summary>
    public int UIEventID
    {
        get; set;
    }

    /// <summary>
    /// 触发的目标节点
    /// </summary>
    public UnityEngine.GameObject Target
    {
        get; set;
    }
}
