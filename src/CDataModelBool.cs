/*
 * Holds one bool and raises a change event from this model each time Data is assigned, even when
 * the value is unchanged.
 */
using ZaldaDor;

public class CDataModelBool : IDataModel
{
    private bool m_Val;
    public bool Data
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
