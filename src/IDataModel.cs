/*
 * Base for event-dispatching models: Count forwards to GetCount, which defaults to zero, and Clear
 * does nothing by default.
 */
using ZaldaDor;

public class IDataModel : IEventDispatcher
{
    public virtual void Clear() { }


    public int Count
    {
        get
        {
            return GetCount();
        }
        private set { }
    }
    public virtual int GetCount()
    {
        return 0;
    }

}
