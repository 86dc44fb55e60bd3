/*
 * Keeps a list of distinct items and lets a Foreach callback remove any item, including the
 * current one, while the walk goes on. Remove and Foreach share the cursor m_itor and the flag
 * m_removeFlag to stay aligned.
 */
using System;

//集合（去重复、遍历时可随意删除自身）
public class CBetterSet<T>
{
    public delegate void Func_Each(T item);
    //////////////////////////////////////////////////////////////////////////
    BetterList<T> m_array; int m_itor; bool m_removeFlag;
    public void Foreach(Func_Each ptrFunc)
    {
        if (ptrFunc == null) return;

        m_itor = 0;
        m_removeFlag = false;
        while (m_itor < m_array.size)
        {
            ptrFunc(m_array[m_itor]);
            // A removed current item lets the next one shift into m_itor, so the cursor stays put;
            // in [a,b,c], removing b at index 1 leaves c at index 1.
            if (m_removeFlag == true)
                m_removeFlag = false;
            else
                ++m_itor;
        }
        m_itor = 0;
    }

    public int GetCount() { return m_array.size; }
    public T this[int i] { get { return m_array[i]; } set { m_array[i] = value; } }

    public bool Contains(T item) { return m_array.Contains(item); }
    /// <summary>
    /// Duplicates are rejected by a Contains scan first, and false is returned for them.
    /// </summary>
    public bool Add(T item)
    {
        if (m_array.Contains(item) == false)
        {
            m_array.Add(item);
            return true;
        }
        return false;
    }
    public bool Remove(T item)
    {
        int index = m_array.IndexOf(item);
        if (0 <= index)
        {
            m_array.RemoveAt(index);
            // Removing an item before the cursor shifts the current item down one slot, so the
            // cursor follows it and no item is skipped.
            if (m_itor > index)
            {
                --m_itor;
            }
            else if (m_itor == index)
            {
                m_removeFlag = true;
            }
            return true;
        }
        return false;
    }
    public void Clear() { m_itor = 0; m_removeFlag = false; m_array.Clear(); }

    public CBetterSet()
    {
        m_itor = 0;
        m_removeFlag = false;
        m_array = new BetterList<T>();
    }
}
