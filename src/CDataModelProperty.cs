/// <summary>
/// Adapts outside data objects into data models. The message wrapper only holds a data array and
/// reports its count. The two property wrappers subscribe to their source's listener and turn each
/// named change into a change event whose key is the property name. Clear empties the wrapped
/// object itself and then raises remove-all. With nothing attached, the count is zero and Clear
/// does nothing.
/// </summary>
public class CDataModelNetMsg : IDataModel
{
    ZaldaDor.CDataArray m_msgVal;

    public void Attach(ZaldaDor.CDataArray msg)
    {
        // Attaching the same array again does nothing, and attaching never raises an event.
        if (msg == m_msgVal) return;

        m_msgVal = msg;

    }
    public override void Clear()
    {
        if (m_msgVal != null)
        {
            m_msgVal.Clear();

            //事件通知
            CEventRemoveAll evt = new CEventRemoveAll();
            evt.DataModel = this;

            this.Dispatch(evt);
        }
    }

    public override int GetCount()
    {
        if (null == m_msgVal)
        {
            return 0;
        }

        return m_msgVal.GetCount();
    }


    public ZaldaDor.CDataArray GetData()
    {
        return m_msgVal;
    }
}
public class CDataModelNetProperty : IDataModel
{
    ZaldaDor.Framework.Scene.CProperty m_netProperty;

    public void Bind(ZaldaDor.Framework.Scene.CProperty netProperty)
    {
        // Unregisters from the old property before switching so that it stops calling back into
        // this model; passing null only detaches.
        if (m_netProperty == netProperty) return;

        if (m_netProperty != null)
        {
            m_netProperty.OnUnRegisterListener(null, _OnEndChanged);
        }
        m_netProperty = netProperty;
        if (m_netProperty != null)
        {
            m_netProperty.OnRegisterListener(null, _OnEndChanged);
        }

    }
    public override void Clear()
    {
        if (m_netProperty != null)
        {
            // This clears the bound property itself, so every other holder of that property sees
            // it emptied as well.
            m_netProperty.Clear();

            //事件通知
            CEventRemoveAll evt = new CEventRemoveAll();
            evt.DataModel = this;

            this.Dispatch(evt);
        }
    }

    public override int GetCount()
    {
        if (null == m_netProperty)
        {
            return 0;
        }
       
        return m_netProperty.GetCount();
    }


    public ZaldaDor.Framework.Scene.CProperty GetData()
    {
        return m_netProperty;
    }

    /// <summary>
    /// The bound property calls this with the name of the changed entry, and that name becomes the
    /// event key.
    /// </summary>
    void _OnEndChanged(string strName)
    {
        CEventChangeOne evt = new CEventChangeOne();
        evt.DataModel = this;
        evt.KeyID = strName;

        this.Dispatch(evt);


    }
}
public class CDataModelProperty : IDataModel
{
    ZaldaDor.CDataProperty m_usrProperty;

    public void Attach( ZaldaDor.CDataProperty usrProperty)
    {
        // Follows the same order as Bind: drop the old listener, store the new source, then
        // register on it.
        if (m_usrProperty == usrProperty) return;

        if(m_usrProperty != null)
        {
            m_usrProperty.UnRegisterListener(null, _OnEndChanged);
        }
        m_usrProperty = usrProperty;
        if (m_usrProperty != null)
        {
            m_usrProperty.RegisterListener(null, _OnEndChanged);
        }
    }
    public override void Clear()
    {
        if (m_usrProperty != null)
        {
            m_usrProperty.Clear();

            //事件通知
            CEventRemoveAll evt = new CEventRemoveAll();
            evt.DataModel = this;

            this.Dispatch(evt);
        }
    }

    public override int GetCount()
    {
        if (null == m_usrProperty )
        {
            return 0;
        }
       

        return m_usrProperty.GetCount();
    }


    public ZaldaDor.CDataProperty GetData()
    {
        return m_usrProperty;
    }

    void _OnEndChanged(string strName)
    {
        CEventChangeOne evt = new CEventChangeOne();
        evt.DataModel = this;
        evt.KeyID = strName;

        this.Dispatch(evt);
    }
}
