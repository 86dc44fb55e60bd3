/*
 * Holds one value of any type and, on every assignment, raises a change event that names this
 * model as its source.
 */
using ZaldaDor;

/// <summary>
/// 万能模型
/// </summary>
public class CDataModelAny : IDataModel
{
    object m_Val;

    public object Data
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
