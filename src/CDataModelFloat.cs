/*
 * Holds one float that the constructor can seed without raising an event; every later assignment
 * to Data raises a change event with this model as its source.
 */
using ZaldaDor;

public class CDataModelFloat : IDataModel
{
    float m_Val;

    public CDataModelFloat(float initVal)
    {
        m_Val = initVal;
    }

    public CDataModelFloat() { }

    public float Data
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
