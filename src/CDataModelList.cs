/*
 * Keeps an ordered list of objects and reports each edit as a data event. Replacing or appending
 * an element names the affected index. Removing, inserting and sorting shift or reorder indices,
 * so they announce a full change instead. Clear announces that everything was removed.
 */
using System;
using System.Collections.Generic;
using ZaldaDor;

public class CDataModelList : IDataModel
{
    List<System.Object> m_listVal;

    public CDataModelList()
    {
        m_listVal = new List<System.Object>();
    }
    public override int GetCount()
    {
        return m_listVal.Count;
    }

    /// <summary>
    /// An index outside the list returns null, so a null result can also mean that a null was
    /// stored.
    /// </summary>
    public System.Object GetValue(int index)
    {
        if (0 > index
            || m_listVal.Count <= index)
        { return null; }

        return m_listVal[index];
    }


    /// <summary>
    /// 设置一个值在列表里
    /// </summary>
    public bool Set(System.Object val, int index)
    {
        // Only existing slots are replaced: an index equal to Count or beyond returns false and
        // raises no event.
        if (0 > index
            || m_listVal.Count <= index)
        { return false; }

        m_listVal[index] = val;

        //生成事件并派发
        CEventChangeOne evt = new CEventChangeOne();
        evt.DataModel = this;
        evt.KeyID = index;

        Dispatch(evt);

        return true;
    }

    public void Add(System.Object val)
    {
        m_listVal.Add(val);

        // 触发添加一个事件
        CEventAddOne evt = new CEventAddOne();
        evt.DataModel = this;
        // This is the new element's index; for example, it is 3 after adding to a list of three.
        evt.KeyID = m_listVal.Count - 1;

        Dispatch(evt);
    }

    public void RemoveAt(int index)
    {
        if (0 > index
            || m_listVal.Count <= index)
        { return; }

        // Removal shifts the later indices down, so listeners get a change-all event rather than a
        // single index.
        m_listVal.RemoveAt(index);

        //生成事件并派发
        CEventChangeAll evt = new CEventChangeAll();
        evt.DataModel = this;

        Dispatch(evt);
    }

    public override void Clear()
    {
        // The remove-all event is raised even when the list was already empty.
        m_listVal.Clear();
        //生成事件并派发
        CEventRemoveAll evt = new CEventRemoveAll();
        evt.DataModel = this;

        Dispatch(evt);
    }

    //插入某值
    public void Insert(int index, System.Object val)
    {
        if (m_listVal == null)
        {
            return;
        }
        // The index is not range-checked here. List.Insert throws for an index below zero or above
        // Count, and an index equal to Count appends.
        m_listVal.Insert(index, val);
        //生成事件并派发
        CEventChangeAll cea = new CEventChangeAll();
        cea.DataModel = this;
        Dispatch(cea);
    }

    //排序
    public void Sort(Comparison<System.Object> comparison)
    {
        // An empty list is left alone and raises no event.
        if (m_listVal == null || m_listVal.Count == 0)
        {
            return;
        }
        m_listVal.Sort(comparison);
        //生成事件并派发
        CEventChangeAll cea = new CEventChangeAll();
        cea.DataModel = this;
        Dispatch(cea);
    }
}
