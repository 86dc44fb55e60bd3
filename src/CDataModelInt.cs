/*
 * Holds one int that the constructor seeds silently; every assignment to Data, whether or not the
 * value changes, raises a change event with this model as its source.
 */
using ZaldaDor;

public class CDataModelInt : IDataModel
{
    int m_Val;
    public CDataModelInt(int initVal)
    {
        m_Val = initVal;
    }

    public CDataModelInt()
    {
    }


    public int Data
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
