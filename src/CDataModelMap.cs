/*
 * Wraps an object-keyed dictionary and turns each write into a data event. A new key raises an add
 * event and an existing key raises a change event, both carrying the key. Removing a key and
 * clearing the map announce whole-model changes.
 */
using System;
using System.Collections.Generic;
using ZaldaDor;

public class CDataModelMap : IDataModel
{
    Dictionary<object, object> m_mapVal;

    public CDataModelMap()
    {
        m_mapVal = new Dictionary<object, object>();
    }
    public override int GetCount()
    {
        return m_mapVal.Count;
    }

    /// <summary>
    /// 获取一个值
    /// </summary>
    public object GetValue(object key)
    {
        // A missing key yields null, as does a stored null; a null key makes the dictionary throw.
        if (m_mapVal.ContainsKey(key))
        {
            return m_mapVal[key];
        }
        return null;
    }

    /// <summary>
    /// 设置一个值在字典里
    /// </summary>
    public void Set(object key, object val)
    {
        if (m_mapVal.ContainsKey(key))
        {
            m_mapVal[key] = val;

            //生成事件并派发
            CEventChangeOne evt1 = new CEventChangeOne();
            evt1.DataModel = this;
            evt1.KeyID = key;

            Dispatch(evt1);
        }
        else
        {
            m_mapVal.Add(key, val);

            // 触发添加一个事件
            CEventAddOne evt2 = new CEventAddOne();
            evt2.DataModel = this;
            evt2.KeyID = key;

            Dispatch(evt2);
        }
    }

    public void Remove(Object key)
    {
        if (m_mapVal.ContainsKey(key))
        {
            // Only a key that is present is removed and announced, and the event carries no key.
            m_mapVal.Remove(key);

            //生成事件并派发
            CEventChangeAll evt1 = new CEventChangeAll();
            evt1.DataModel = this;
            Dispatch(evt1);
        }
    }

    public override void Clear()
    {
        // Clearing raises the remove-all event even when the map is already empty.
        m_mapVal.Clear();
        //生成事件并派发
        CEventRemoveAll evt = new CEventRemoveAll();
        evt.DataModel = this;

        Dispatch(evt);
    }
}
