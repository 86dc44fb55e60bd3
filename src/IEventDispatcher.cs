/// <summary>
/// Keeps the watchers of a data model and hands each dispatched event to all of them.
/// </summary>
public class IEventDispatcher
{
    public delegate void OnEventCallBack(IEventBase evt);

    OnEventCallBack m_Watchers;

    public void AddWatcher(OnEventCallBack site)
    {
        m_Watchers += site;
    }

    public void RemoveWatcher(OnEventCallBack site)
    {
        m_Watchers -= site;
    }

    public void Dispatch(IEventBase evt)
    {
        if (null != m_Watchers)
        {
            m_Watchers(evt);
        }
    }
}
