/*
 * Holds one string that the constructor seeds without an event; every assignment to Data,
 * including null or an unchanged value, raises a change event.
 */
using ZaldaDor;

public class CDataModelString
    : IDataModel
{
    string m_Val;

    public CDataModelString(string initVal)
    {
        m_Val = initVal;
    }

    public CDataModelString() { }

    public string Data
    {
        get
        {
            return m_Val;
        }
        set
        {
            m_Val = value;
            //生成事件并派发
            CEventChangeOne evt = new CEventChangeOne();
            evt.DataModel = this;

            Dispatch(evt);
        }
    }
}
